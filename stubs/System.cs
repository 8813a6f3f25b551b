// Stand-in for Tizen.System.SystemSettings (the platform is not on these machines).
namespace Tizen.System
{
    public static class SystemSettings
    {
        private static string localeLanguage;
        public static event global::System.EventHandler LocaleLanguageChanged;

        public static string LocaleLanguage
        {
            get => localeLanguage;
            set
            {
                localeLanguage = value;
                // The event is raised directly by each set, with a null sender and empty
                // arguments; Tizen's class raises it with LocaleLanguageChangedEventArgs carrying
                // the new language.
                LocaleLanguageChanged?.Invoke(null, global::System.EventArgs.Empty);
            }
        }

        internal static void Reset() => localeLanguage = "en_US";
    }
}
