/*
 * Checks the settings types: a damaged product settings file loads as null and every flag survives
 * a save, font settings build a Font and copy their fields, and the culture lookup falls back to
 * en-US.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace DaldaNix.Tests
{
	[Collection("Files")]
	public class SettingsTests
	{
		[Fact]
		public void ProductSettingsLoadGivesNullForADamagedFileAndKeepsEveryFlagSaved()
		{
			try
			{
				// An unclosed element makes Load return null instead of throwing.
				File.WriteAllText(ProductSettings.FileName, "<ProductSettings>");
				Assert.Null(ProductSettingsSerializer.Load());

				ProductSettings settings = new ProductSettings();
				settings.AllowDbConnection = false;
				settings.AllowDbEdit = false;
				settings.AllowDbPrint = false;
				ProductSettingsSerializer.Save(settings);
				settings = ProductSettingsSerializer.Load();
				// The order is Connection, Structure, Edit, Query, Print; the flags left unset
				// keep their default of true.
				Assert.Equal(new[] { false, true, false, true, false }, new[] { settings.AllowDbConnection, settings.AllowDbStructure, settings.AllowDbEdit, settings.AllowDbQuery, settings.AllowDbPrint });
			}
			finally
			{
				File.Delete(ProductSettings.FileName);
			}
		}

		/// <summary>
		/// Gathers every field, so a single comparison covers them all.
		/// </summary>
		private static object[] Fields(FontSettings settings)
		{
			return new object[] { settings.Name, settings.Size, settings.Unit, settings.Bold, settings.Italic, settings.Underline, settings.Strikeout };
		}

		[Fact]
		public void FontSettingsMakeTheFontKeepItOnNullAndCopyEveryField()
		{
			FontSettings settings = new PreferencesSettings().Font;
			Assert.Equal("Microsoft Sans Serif 8.25 Point", settings.GetDisplayName());
			settings.Bold = true;
			settings.Strikeout = true;
			Assert.Equal(FontStyle.Bold | FontStyle.Strikeout, settings.GetFont().Style);

			object[] fields = Fields(settings);
			// SetFont(null) changes none of the fields, and Clone copies every one of them.
			settings.SetFont(null);
			Assert.Equal(fields, Fields(settings));
			Assert.Equal(fields, Fields(settings.Clone()));

			// A size of 0 makes GetFont give null, which the form takes as keeping the grid's
			// font.
			settings.Size = 0;
			Assert.Null(settings.GetFont());
		}

		[Fact]
		public void GetCultureInfoGivesTheListedCultureAndEnUsOtherwise()
		{
			// Index 2 gives fr, while 1 and the unlisted 99 both give en-US.
			FenritorKInfoClass info = new FenritorKInfoClass();
			Assert.Equal("fr", info.GetCultureInfo(2).Name);
			Assert.Equal("en-US", info.GetCultureInfo(1).Name);
			Assert.Equal("en-US", info.GetCultureInfo(99).Name);
		}
	}
}
