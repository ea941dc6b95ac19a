using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace DaldaNix
{
	/// <summary>
	/// Features enabled in the product.
	/// </summary>
	public class ProductSettings
	{
		public bool AllowDbConnection;
		public bool AllowDbStructure;
		public bool AllowDbEdit;
		public bool AllowDbQuery;
		public bool AllowDbPrint;

		public static string FileName = "ProductSettings.cfg";

		public ProductSettings()
		{
			AllowDbConnection = true;
			AllowDbStructure = true;
			AllowDbEdit = true;
			AllowDbQuery = true;
			AllowDbPrint = true;
		}
	}

	/// <summary>
	/// Reads and writes the product settings beside the executable.
	/// </summary>
	public class ProductSettingsSerializer
	{
		private static string PathName;

		static ProductSettingsSerializer()
		{
			// The settings file sits beside the executable. LastIndexOf keeps the trailing
			// backslash, so the file name can be appended directly.
			string location = Assembly.GetExecutingAssembly().Location;
			location = location.Substring(0, location.LastIndexOf('\\') + 1);
			PathName = location + ProductSettings.FileName;
		}

		public ProductSettingsSerializer()
		{
		}

		/// <summary>
		/// Returns null when the file is missing or cannot be deserialized, so callers must supply
		/// defaults themselves.
		/// </summary>
		public static ProductSettings Load()
		{
			ProductSettings settings = null;
			if (File.Exists(PathName))
			{
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(ProductSettings));
					// The reader is closed even when the file cannot be deserialized, so Save can
					// write it again.
					using (TextReader reader = new StreamReader(PathName))
					{
						settings = (ProductSettings)serializer.Deserialize(reader);
					}
				}
				catch (Exception)
				{
				}
			}
			return settings;
		}

		/// <summary>
		/// Write errors, such as no write access to the program folder, are silently ignored.
		/// </summary>
		public static void Save(ProductSettings ProductSettings)
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ProductSettings));
				TextWriter writer = new StreamWriter(PathName);
				serializer.Serialize(writer, ProductSettings);
				writer.Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
