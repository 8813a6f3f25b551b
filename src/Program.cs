/*
 * Runs the taskbar as an NUI application. On creation it applies the system language, makes the
 * default window transparent and able to rotate, and hands the window to a TaskbarService that
 * sizes and places it through the shell. The pinned-apps database is initialized before MainView
 * is built and added. On each orientation change the bar is placed and resized again, and then the
 * view is refreshed. Termination releases the database, view, service, shell and window in that
 * order, then runs the base shutdown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.WindowSystem.Shell;
using Tizen.System;
using TextResources = TaskBar.TextResources;


namespace TaskBar
{
    public class Program : NUIApplication
    {
        private static Window window;

        private Views.MainView mainView;
        private TizenShell tizenShell;
        private TaskbarService taskbarService;

        public Program() : base(ThemeOptions.PlatformThemeEnabled)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            SetupLanguage();

            window = GetDefaultWindow();

            List<Window.WindowOrientation> availableOrientations = new List<Window.WindowOrientation>()
            {
                Window.WindowOrientation.Landscape,
                Window.WindowOrientation.LandscapeInverse,
                Window.WindowOrientation.NoOrientationPreference,
                Window.WindowOrientation.Portrait,
                Window.WindowOrientation.PortraitInverse,
            };
            // Allowing all five orientations lets the window rotate with the device, which is what
            // drives OnOrientationChanged.
            window.SetAvailableOrientations(availableOrientations);
            window.SetTransparency(true);
            window.BackgroundColor = Color.Transparent;

            tizenShell = new TizenShell();
            taskbarService = new TaskbarService(tizenShell, window);      
            // The bar starts as a horizontal strip the full display width and 64 sp tall;
            // OnOrientationChanged recomputes this.
            taskbarService.SetSize((uint)Common.DeviceInfo.Instance.DisplayWidth, (uint)64.SpToPx());
            Common.DeviceInfo.Instance.SetTaskbarInputRegion();

            Core.PinnedAppsDataBase.Instance.InitializeDataBase();

            mainView = new Views.MainView();
            window.Add(mainView);
            window.OrientationChanged += OnOrientationChanged;
        }

        private void SetupLanguage()
        {
            MultilingualResourceManager = new Common.MultiResourceManager("Taskbar.TextResources.LanguageResources", typeof(TextResources.LanguageResources).Assembly);

            // Subscribing first and then calling SetLanguage once applies the current locale now
            // and again on every later change.
            SystemSettings.LocaleLanguageChanged += (s, e) => SetLanguage();
            SetLanguage();
        }

        private void OnOrientationChanged(object sender, WindowOrientationChangedEventArgs e)
        {
            // Device metrics are refreshed first because the input region, placement and size
            // below all read them.
            Common.DeviceInfo.Instance.UpdateDeviceInfo();
            Common.DeviceInfo.Instance.SetTaskbarInputRegion();
            taskbarService.SetPlaceType(Common.DeviceInfo.Instance.TaskbarPosition);

            // Top and bottom placement keep a 64 sp tall strip across DisplayWidth. Any other
            // placement swaps the axes to a 64 sp wide column whose length is DisplayWidth, read
            // after UpdateDeviceInfo refreshed it.
            if (Common.DeviceInfo.Instance.TaskbarPosition == TaskbarService.PlaceType.Top || Common.DeviceInfo.Instance.TaskbarPosition == TaskbarService.PlaceType.Bottom)
            {
                taskbarService.SetSize((uint)Common.DeviceInfo.Instance.DisplayWidth, (uint)64.SpToPx());
            }
            else
            {
                taskbarService.SetSize((uint)64.SpToPx(), (uint)Common.DeviceInfo.Instance.DisplayWidth);
            }

            mainView.UpdateView();
        }

        protected override void OnTerminate()
        {
            Core.PinnedAppsDataBase.Instance.Disconnect();

            // The view is detached from the window before it is disposed, and the window is
            // disposed only after the service and shell that were given it.
            window?.Remove(mainView);
            mainView?.Dispose();
            mainView = null;

            taskbarService?.Dispose();
            tizenShell?.Dispose();

            if (window != null)
            {
                window.OrientationChanged -= OnOrientationChanged;
                window.Dispose();
                window = null;
            }

            // Forces a collection and waits one second before the base termination runs.
            GC.Collect();
            Thread.Sleep(1000);

            base.OnTerminate();
        }

        private static void Main(string[] args)
        {
            Program app = new Program();
            app.Run(args);
        }

        internal static void SetLanguage()
        {
            try
            {
                // For example, a locale of "en_US" becomes "en-US", the form CreateSpecificCulture
                // expects. Any failure, such as a null locale or an unknown tag, is logged and
                // leaves the previous culture in place.
                string languageTag = SystemSettings.LocaleLanguage.Replace("_", "-");
                CultureInfo newCulture = CultureInfo.CreateSpecificCulture(languageTag);
                CultureInfo.CurrentCulture = newCulture;
                // Setting the resource class culture makes its string lookups use the new
                // language.
                TextResources.LanguageResources.Culture = newCulture;
            }
            catch (Exception e)
            {
                Tizen.Log.Error("TaskBar", $"Setting Language failed" + e.Message);
            }
        }
    }
}
