/*
 * Turns a numeric language code into a CultureInfo with a single switch. Codes 2 to 28 each map to
 * one culture name, and any other value, including 0, 1 or a negative number, returns US English.
 */
using System.Globalization;

namespace DaldaNix
{
	/// <summary>
	/// Maps a language number to its culture.
	/// </summary>
	public class FenritorKInfoClass
	{
		public FenritorKInfoClass()
		{
		}

		public CultureInfo GetCultureInfo(int language)
		{
			// The default is built before the switch, so an unmatched code returns it. A matched
			// code builds a second CultureInfo and drops this one.
			CultureInfo culture = new CultureInfo("en-us");

			switch (language)
			{
				// Example: GetCultureInfo(3) returns the "de" culture, and GetCultureInfo(29)
				// falls through every case and returns "en-us".
				case 2:  culture = new CultureInfo("fr");     break;
				case 3:  culture = new CultureInfo("de");     break;
				case 4:  culture = new CultureInfo("it");     break;
				case 5:  culture = new CultureInfo("es");     break;
				case 6:  culture = new CultureInfo("da");     break;
				case 7:  culture = new CultureInfo("sv");     break;
				case 8:  culture = new CultureInfo("ja");     break;
				case 9:  culture = new CultureInfo("hu");     break;
				case 10: culture = new CultureInfo("nl");     break;
				case 11: culture = new CultureInfo("cs");     break;
				case 12: culture = new CultureInfo("no");     break;
				case 13: culture = new CultureInfo("fi");     break;
				case 14: culture = new CultureInfo("pt");     break;
				case 15: culture = new CultureInfo("zh-CHS"); break;
				case 16: culture = new CultureInfo("zh-CHT"); break;
				case 17: culture = new CultureInfo("ko");     break;
				case 18: culture = new CultureInfo("pl");     break;
				case 19: culture = new CultureInfo("tr");     break;
				case 20: culture = new CultureInfo("ar");     break;
				case 21: culture = new CultureInfo("he");     break;
				case 22: culture = new CultureInfo("ru");     break;
				case 23: culture = new CultureInfo("pt-BR");  break;
				case 24: culture = new CultureInfo("hr");     break;
				case 25: culture = new CultureInfo("et");     break;
				case 26: culture = new CultureInfo("lv");     break;
				case 27: culture = new CultureInfo("lt");     break;
				case 28: culture = new CultureInfo("sl");     break;
			}
			return culture;
		}

		~FenritorKInfoClass()
		{
		}
	}
}
