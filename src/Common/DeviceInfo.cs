/*
 * Reads the default window's size and orientation into a lazily created singleton and maps the
 * orientation to the edge the taskbar is placed on. The values are cached at first use of
 * Instance, so after a rotation UpdateDeviceInfo must run again before anything reads them. The
 * two input-region methods build their rectangles from these cached values, limiting touches
 * either to the bar's strip along the bottom or to the whole display.
 */
using Tizen.NUI;
using Tizen.NUI.WindowSystem.Shell;

namespace TaskBar.Common
{
    /// <summary>
    /// The display's size and the bar's edge, read from the default window, and its input regions.
    /// </summary>
    internal class DeviceInfo
    {
        private static DeviceInfo instance;

        private DeviceInfo()
        {
            UpdateDeviceInfo();
        }

        public static DeviceInfo Instance => instance ??= new DeviceInfo();

        public int DisplayWidth { get; private set; }

        public int DisplayHeight { get; private set; }

        public TaskbarService.PlaceType TaskbarPosition { get; private set; }

        public void UpdateDeviceInfo()
        {
            Window window = NUIApplication.GetDefaultWindow();
            DisplayWidth = window.WindowSize.Width;
            DisplayHeight = window.WindowSize.Height;
            // Landscape and any orientation not listed here map to Bottom.
            TaskbarPosition = window.GetCurrentOrientation() switch
            {
                Window.WindowOrientation.LandscapeInverse => TaskbarService.PlaceType.Top,
                Window.WindowOrientation.Portrait => TaskbarService.PlaceType.Right,
                Window.WindowOrientation.PortraitInverse => TaskbarService.PlaceType.Left,
                _ => TaskbarService.PlaceType.Bottom,
            };
        }

        public void SetTaskbarInputRegion()
        {
            // The strip is the bottom 64 sp of the display; at 1920 x 1080 with one pixel per sp
            // it is 0,1016 1920x64.
            NUIApplication.GetDefaultWindow().SetInputRegion(new Rectangle(0, DisplayHeight - 64.SpToPx(), DisplayWidth, 64.SpToPx()));
        }

        public void SetFullInputRegion()
        {
            NUIApplication.GetDefaultWindow().SetInputRegion(new Rectangle(0, 0, DisplayWidth, DisplayHeight));
        }
    }
}
