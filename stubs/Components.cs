// Stand-in for Tizen.NUI.Components (the platform is not on these machines): buttons, menu items and
// the menu with its scrim.
using global::System;
using global::System.Collections.Generic;
using global::System.Globalization;
using global::System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Components
{
    public class ClickedEventArgs : EventArgs { }

    public class ButtonStyle : ViewStyle
    {
        public ImageViewStyle Icon { get; set; }
        public TextLabelStyle Text { get; set; }
        public bool? IsSelectable { get; set; }
    }

    public class MenuStyle : ViewStyle { }

    public class Button : View
    {
        private Color textColor;

        /// <summary>
        /// From the style, this stub takes only the size, enabled state and text; the icon,
        /// padding, corner radius and other settings that NUI applies are ignored.
        /// </summary>
        public Button(ButtonStyle style)
        {
            Size2D = style.Size ?? new Size2D(0, (int)(style.SizeHeight ?? 0));
            IsEnabled = style.IsEnabled ?? true;
            TranslatableText = style.Text?.TranslatableText;
        }

        public event EventHandler<ClickedEventArgs> Clicked;

        public bool IsEnabled { get; set; }
        public string IconURL { get; set; }
        public string TranslatableText { get; set; }
        public string Text => TranslatableText == null ? null : NUIApplication.MultilingualResourceManager?.GetString(TranslatableText, CultureInfo.CurrentCulture) ?? TranslatableText;

        public Color TextColor
        {
            get => TextColorSelector == null ? textColor : IsEnabled ? TextColorSelector.Normal : TextColorSelector.Disabled;
            set
            {
                textColor = value;
                TextColorSelector = null;
            }
        }

        public ColorSelector TextColorSelector { get; set; }
        internal override bool TakesTouch => true;

        internal override void Touch()
        {
            if (IsEnabled)
            {
                Clicked?.Invoke(this, new ClickedEventArgs());
            }
        }

        internal override string Shows() => base.Shows() + (IconURL == null ? "" : $" icon={IconURL}") + (Text == null ? "" : $" text=\"{Text}\" textColor={TextColor}") + (IsEnabled ? "" : " disabled");
    }

    public class MenuItem : Button
    {
        public MenuItem(ButtonStyle style) : base(style) { }
    }

    public class Menu : View
    {
        private readonly Size2D minimumSize;
        private IEnumerable<MenuItem> items;
        private Window window;

        public Menu(MenuStyle style)
        {
            minimumSize = style.MinimumSize ?? new Size2D(0, 0);
            Scrim = new ScrimView(this) { BackgroundColor = new Color(0, 0, 0, 0.5f) };
        }

        public IEnumerable<MenuItem> Items
        {
            get => items;
            set
            {
                Children.ToList().ForEach(Remove);
                items = value;
                value?.ToList().ForEach(Add);
            }
        }

        protected View Scrim { get; }

        internal override bool TakesTouch => true;

        public void Post(Window window = null)
        {
            this.window = window ?? NUIApplication.GetDefaultWindow();
            this.window.Add(Scrim);
            this.window.Add(this);
            Scrim.Show();
            Show();
        }

        public void Dismiss()
        {
            Hide();
            window?.Remove(Scrim);
            window?.Remove(this);
        }

        internal override void Arrange()
        {
            int height = 0;
            foreach (View child in Children)
            {
                child.Position2D = new Position2D(0, height);
                child.Size2D = new Size2D(minimumSize.Width, child.Size2D.Height);
                height += child.Size2D.Height;
            }

            Size2D = new Size2D(minimumSize.Width, Math.Max(minimumSize.Height, height));
            base.Arrange();
        }

        private class ScrimView : View
        {
            private readonly Menu menu;

            public ScrimView(Menu menu) => this.menu = menu;

            internal override bool TakesTouch => true;

            internal override void Touch() => menu.Dismiss();
        }
    }
}
