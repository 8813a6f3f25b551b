using Tizen.NUI;
using Tizen.NUI.Components;

namespace TaskBar.Views
{
    /// <summary>
    /// An item's menu, whose scrim dismisses it on a touch anywhere outside without dimming the screen.
    /// </summary>
    internal class CustomMenu : Menu
    {
        public CustomMenu(MenuStyle style) : base(style)
        {
        }

        public void SetScrimAttributes()
        {
            Scrim.BackgroundColor = Color.Transparent;
            Scrim.Size2D = new Size2D(Common.DeviceInfo.Instance.DisplayWidth, Common.DeviceInfo.Instance.DisplayHeight);
        }
    }
}
