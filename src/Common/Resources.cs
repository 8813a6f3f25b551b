/*
 * Supplies the taskbar views' images, colours and sizes as properties that build a new value on
 * every read. Because of this, the menu colours follow whatever platform theme is in effect at the
 * moment of reading, not the one at startup. Only the exact dark theme id selects the dark
 * palette; any other id, null included, gives the light one.
 */
using Tizen.Applications;
using Tizen.NUI;

namespace TaskBar.Common
{
    /// <summary>
    /// Images, colours and sizes of the taskbar's views. The menu colours follow the platform theme.
    /// </summary>
    internal static class Resources
    {
        private static bool IsDarkTheme => ThemeManager.PlatformThemeId == "org.tizen.default-dark-theme";

        public static string AppIndicatorURL => Application.Current.DirectoryInfo.Resource + "images/indicator.png";

        public static Color RunningAppBackgroundColor => new Color(0.5f, 0.5f, 0.5f, 0.4f);

        public static Color MenuBackgroundColor => IsDarkTheme ? new Color(0.16f, 0.16f, 0.16f, 1) : new Color(0.98f, 0.98f, 0.98f, 1);

        public static Color NormalMenuItemTextColor => IsDarkTheme ? new Color(0.92f, 0.92f, 0.92f, 1) : new Color(0.04f, 0.04f, 0.04f, 1);

        public static Color PressedMenuItemTextColor => IsDarkTheme ? new Color(0.6f, 0.8f, 1, 1) : new Color(0, 0.3f, 0.8f, 1);

        public static Color DisabledMenuItemTextColor => IsDarkTheme ? new Color(0.92f, 0.92f, 0.92f, 0.4f) : new Color(0.04f, 0.04f, 0.04f, 0.4f);

        public static Color UninstallMenuItemTextColor => IsDarkTheme ? new Color(1, 0.4f, 0.4f, 1) : new Color(0.9f, 0.1f, 0.1f, 1);

        public static Size2D IndicatorSize => new Size2D(12, 4);

        public static Size2D MinimumMenuSize => new Size2D(220, 44);
    }
}
