/*
 * Holds the print options of the main form as public fields. The constructor fills them with
 * defaults, so a new instance is usable without further setup.
 */
namespace DaldaNix
{
	/// <summary>
	/// Print options of the main form.
	/// </summary>
	public class FormPrintSettings
	{
		public string Prompt;
		public string LabelName;
		public bool IsLabelFromField;
		public string PrinterName;
		public bool IsPrinterFromField;
		public string Quantity;
		public string SerialQty;
		public string LabelCpy;
		public string PageCpy;
		public bool IsPrintDlgBetweenRecord;
		public bool IsUpdateVariables;
		public bool IsMergeDatabase;
		public bool IsDatabaseEdition;
		public bool DisplaySettings;
		public bool DisplayPreview;
		public int splitGridPosition;
		public int splitPreviewPosition;
		public int TabPage;
		public bool UnSelectRecordsAfterPrinting;

		public FormPrintSettings()
		{
			ResetToDefault();
		}

		private void ResetToDefault()
		{
			Prompt = "";
			LabelName = "";
			PrinterName = "";
			// Quantity holds text, and its default is the word SERIALQTY rather than a count. The
			// copy counts below are also text and default to "1".
			Quantity = "SERIALQTY";
			SerialQty = "1";
			LabelCpy = "1";
			PageCpy = "1";
			IsPrintDlgBetweenRecord = false;
			IsUpdateVariables = true;
			IsMergeDatabase = false;
			IsDatabaseEdition = false;
			DisplaySettings = false;
			DisplayPreview = false;
			// Both splitter positions start at -1 rather than at a real position.
			splitGridPosition = -1;
			splitPreviewPosition = -1;
			TabPage = 0;
			UnSelectRecordsAfterPrinting = false;
		}
	}
}
