// Stand-in for Tizen.NUI.BaseComponents (the platform is not on these machines): a view is a plain
// object with a size, a position and children; Tizen.NUI.Device draws the views as lines of text.
using global::System;
using global::System.Collections.Generic;

namespace Tizen.NUI.BaseComponents
{
    public class View : Binding.BindableObject, IDisposable
    {
        internal readonly List<View> Children = new List<View>();
        internal readonly List<LongPressGestureDetector> Detectors = new List<LongPressGestureDetector>();
        internal RelativeLayout.Alignment AlignX;
        internal RelativeLayout.Alignment AlignY;
        internal bool Visible = true;
        private View parent;
        public event EventHandler AddedToWindow;
        public event EventHandler RemovedFromWindow;
        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;
        public Size2D Size2D { get; set; } = new Size2D(0, 0);

        public int WidthSpecification { get; set; }
        public int HeightSpecification { get; set; }
        public Position2D Position2D { get; set; } = new Position2D(0, 0);
        public Position ScreenPosition => parent == null ? new Position(Position2D.X, Position2D.Y) : new Position(parent.ScreenPosition.X + Position2D.X, parent.ScreenPosition.Y + Position2D.Y);

        public LayoutItem Layout { get; set; }

        public Color BackgroundColor { get; set; }

        public string BackgroundImage { get; set; }

        protected bool Disposed { get; private set; }
        internal virtual bool TakesTouch => false;

        public void Add(View child)
        {
            ObjectDisposedException.ThrowIf(Disposed, this);
            child.parent = this;
            Children.Add(child);
        }

        public void Remove(View child)
        {
            if (Children.Remove(child))
            {
                child.parent = null;
            }
        }

        public void Show() => SetVisible(true);
        public void Hide() => SetVisible(false);
        public void Dispose() => Dispose(DisposeTypes.Explicit);
        /// <summary>
        /// In this stub disposal only sets the flag, whereas NUI also releases the native view.
        /// </summary>
        protected virtual void Dispose(DisposeTypes type) => Disposed = true;
        internal void RaiseWindowEvent(bool added) => (added ? AddedToWindow : RemovedFromWindow)?.Invoke(this, EventArgs.Empty);
        internal virtual void Touch() { }
        internal void FitTo(View owner) => Size2D = new Size2D(Fit(WidthSpecification, owner.Size2D.Width, Size2D.Width), Fit(HeightSpecification, owner.Size2D.Height, Size2D.Height));

        internal virtual void Arrange()
        {
            Layout?.Arrange(this);
            foreach (View child in Children)
            {
                child.Arrange();
            }
        }

        internal virtual string Shows() => (BackgroundColor == null ? "" : $" background={BackgroundColor}") + (BackgroundImage == null ? "" : $" image={BackgroundImage}");

        private static int Fit(int specification, int parent, int size) => specification > 0 ? specification : specification == LayoutParamPolicies.MatchParent ? parent : size;

        private void SetVisible(bool visible)
        {
            if (Visible != visible)
            {
                Visible = visible;
                VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { Visibility = visible });
            }
        }

        public class VisibilityChangedEventArgs : EventArgs
        {
            public bool Visibility { get; internal set; }
        }
    }

    public class ViewStyle
    {
        public Size2D Size { get; set; }
        public float? SizeHeight { get; set; }
        public Size2D MinimumSize { get; set; }
        public Size2D MaximumSize { get; set; }
        public float? CornerRadius { get; set; }
        public Extents Padding { get; set; }
        public bool? IsEnabled { get; set; }
    }

    public class ImageViewStyle : ViewStyle { }

    public class TextLabelStyle : ViewStyle
    {
        public float? PixelSize { get; set; }
        public string FontFamily { get; set; }
        public HorizontalAlignment? HorizontalAlignment { get; set; }
        public VerticalAlignment? VerticalAlignment { get; set; }
        public string TranslatableText { get; set; }
    }

    public class ColorSelector
    {
        public Color Normal { get; set; }
        public Color Pressed { get; set; }
        public Color Disabled { get; set; }
    }
}
