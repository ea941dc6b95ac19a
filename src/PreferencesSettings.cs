/*
 * Holds user preferences as public fields and resets them to defaults in the constructor. The
 * nested FontSettings stores a font as plain values and rebuilds a System.Drawing.Font from them
 * on demand. That lets the settings be copied and stored without keeping a live Font object, whose
 * default here is 8.25 points.
 */
using System;
using System.Drawing;

namespace DaldaNix
{
	/// <summary>
	/// Summary description for PreferencesSettings.
	/// </summary>
	public class PreferencesSettings
	{
		public PreferencesSettings()
		{
			ResetToDefault();
		}

		private void ResetToDefault()
		{

			UsePrintOption		= true;
			UpdateViewWhenPrinting = true;
			UpdateViewWhenRecordChange = true;

			Font = new FontSettings();
			Font.Name = "Microsoft Sans Serif";
			Font.Size = 8.25F;
			Font.Unit = GraphicsUnit.Point;
		}

		public bool UsePrintOption;
		public bool UpdateViewWhenPrinting;
		public bool UpdateViewWhenRecordChange;
		public FontSettings Font;
	}

	/// <summary>
	/// Summary description for FontSetting.
	/// </summary>
	public class FontSettings
	{
		public FontSettings(){}

		/// <summary>
		/// Each true flag is ORed into the style, so Bold and Underline both true give Bold |
		/// Underline.
		/// </summary>
		public Font GetFont(){
			FontStyle style = FontStyle.Regular;
			if( Bold )		style |= FontStyle.Bold;
			if( Italic )	style |= FontStyle.Italic;
			if( Underline )	style |= FontStyle.Underline;
			if( Strikeout )	style |= FontStyle.Strikeout;
			// A Size of 0 or less returns null instead of a Font, so callers must handle null.
			if( Size > 0 )
			{
				// The last two arguments set the GDI character set to 0 and turn off vertical font
				// layout.
				return new Font(Name, Size, style, Unit, new Byte(), false);
			}
			else{
				return null;
			}
		}

		/// <summary>
		/// A null font leaves every field unchanged.
		/// </summary>
		public void SetFont(Font Font){
			if (Font != null)
			{
				Name	  = Font.Name;
				Size	  = Font.Size;
				Unit	  = Font.Unit;
				Bold	  = Font.Bold;
				Italic	  = Font.Italic;
				Underline = Font.Underline;
				Strikeout = Font.Strikeout;
			}
		}

		/// <summary>
		/// Every field is a value type or a string, so the copy shares no mutable state with the
		/// original.
		/// </summary>
		public FontSettings Clone(){
			FontSettings fs = new FontSettings();
			
			fs.Name = Name;
			fs.Size = Size;
			fs.Unit = Unit;
			fs.Bold = Bold;
			fs.Italic = Italic;
			fs.Underline = Underline;
			fs.Strikeout = Strikeout;

			return fs;
		}

		public string GetDisplayName(){
			// Example: Name "X", Size 8.25 and Unit Point give "X 8.25 Point". Size is formatted
			// with the current culture, so the decimal separator can differ.
			return Name + " " + Size + " " + Unit.ToString();
		}

		public string Name;
		public Single Size;
		public GraphicsUnit Unit;

		public bool Bold;
		public bool Italic;
		public bool Underline;
		public bool Strikeout;
	}
}
