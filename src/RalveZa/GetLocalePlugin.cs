using System.Globalization;

namespace RalveZa
{
    /// <summary>
    /// The device's language settings, as the operating system gives them: language codes such as
    /// "en_US", the preferred language first. On .NET the device's one language is the current UI
    /// culture; a culture with no name (the invariant one) reads as "en_US".
    /// </summary>
    public static class GetLocalePlugin
    {
        static CultureInfo culture
        {
            get { return string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? new CultureInfo("en-US") : CultureInfo.CurrentUICulture; }
        }

        public static string GetCurrentLanguage()
        {
            return culture.Name.Replace('-', '_');
        }

        public static int GetLanguageCount()
        {
            return 1;
        }

        public static string GetLanguageAtIndex(int index)
        {
            return GetCurrentLanguage();
        }

        /// <summary>
        /// The locale, with its region ("en_US") or without ("en").
        /// </summary>
        public static string GetLocaleIdentifier(bool withRegion)
        {
            return withRegion ? GetCurrentLanguage() : culture.TwoLetterISOLanguageName;
        }
    }
}
