/*
 * Looks up strings in the main bundle's localizations. GetText and the t extension translate a
 * key, and Format translates a format string before filling its placeholders.
 */
using MonoMac.Foundation;

namespace CaldeLia
{
	public static class Locale
	{
		public static string GetText (string str)
		{
			return NSBundle.MainBundle.LocalizedString (str, string.Empty);
		}

		public static string Format (string fmt, params object [] args)
		{
			fmt = NSBundle.MainBundle.LocalizedString (fmt, string.Empty);
			return string.Format (fmt, args);
		}
	}

	public static class LocalizationHelper
	{
		public static string t (this string translate)
		{
			return NSBundle.MainBundle.LocalizedString (translate, string.Empty, string.Empty);
		}
	}
}
