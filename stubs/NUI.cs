// Stand-in for Tizen.NUI (the platform is not on these machines): the application, its window on a
// 1920 x 1080 display at scale 1, the value types, the theme, the layouts and the long-press detector.
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Resources;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum ThemeOptions { PlatformThemeEnabled }
    public enum DisposeTypes { Explicit }
    public enum HorizontalAlignment { Begin }
    public enum VerticalAlignment { Center }

    public class NUIApplication : Applications.Application
    {
        internal static Window DefaultWindow;

        /// <summary>
        /// The theme option is ignored here, and constructing the application resets all of the
        /// stub's state.
        /// </summary>
        public NUIApplication(ThemeOptions option) => Device.Boot();

        public static ResourceManager MultilingualResourceManager { get; set; }
        public static Window GetDefaultWindow() => DefaultWindow ??= new Window();

        public void Run(string[] args)
        {
            OnCreate();
            Console.Write(Device.Screen());
            string command;
            while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
            {
                Console.Write(Device.Run(command));
            }

            OnTerminate();
        }

        protected virtual void OnCreate() { }
        protected virtual void OnTerminate() { }
    }

    public class WindowOrientationChangedEventArgs : EventArgs { }

    public class Window : IDisposable
    {
        internal readonly List<View> Views = new List<View>();
        internal List<WindowOrientation> AvailableOrientations = new List<WindowOrientation>();
        internal WindowOrientation Orientation = WindowOrientation.Landscape;
        internal bool Transparent;
        internal Rectangle InputRegion = new Rectangle(0, 0, 1920, 1080);

        public enum WindowOrientation { Portrait, Landscape, PortraitInverse, LandscapeInverse, NoOrientationPreference }

        public event EventHandler<WindowOrientationChangedEventArgs> OrientationChanged;

        public Color BackgroundColor { get; set; }
        /// <summary>
        /// In this stub the display is fixed at 1920 x 1080, with width and height swapped in the
        /// portrait orientations, rather than taken from the real screen.
        /// </summary>
        public Size2D WindowSize => Orientation == WindowOrientation.Portrait || Orientation == WindowOrientation.PortraitInverse ? new Size2D(1080, 1920) : new Size2D(1920, 1080);
        public WindowOrientation GetCurrentOrientation() => Orientation;
        public void SetAvailableOrientations(List<WindowOrientation> orientations) => AvailableOrientations = orientations;
        public void SetTransparency(bool transparent) => Transparent = transparent;
        public void SetInputRegion(Rectangle inputRegion) => InputRegion = inputRegion;

        public void Add(View view)
        {
            Views.Add(view);
            view.RaiseWindowEvent(true);
        }

        public void Remove(View view)
        {
            if (Views.Remove(view))
            {
                view.RaiseWindowEvent(false);
            }
        }

        /// <summary>
        /// Here disposing the window only drops the default window reference, so the next
        /// GetDefaultWindow creates a new one.
        /// </summary>
        public void Dispose()
        {
            if (NUIApplication.DefaultWindow == this)
            {
                NUIApplication.DefaultWindow = null;
            }
        }

        internal void Rotate(WindowOrientation orientation)
        {
            Orientation = orientation;
            OrientationChanged?.Invoke(this, new WindowOrientationChangedEventArgs());
        }
    }

    public record Color(float R, float G, float B, float A)
    {
        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public override string ToString() => "#" + string.Concat(new[] { R, G, B, A }.Select(value => ((int)Math.Round(value * 255)).ToString("X2")));
    }

    public record Size2D(int Width, int Height);
    public record Position2D(int X, int Y);
    public record Position(float X, float Y);
    public record Extents(ushort Start, ushort End, ushort Top, ushort Bottom);

    public record Rectangle(int X, int Y, int Width, int Height)
    {
        public override string ToString() => $"{X},{Y} {Width}x{Height}";

        internal bool Contains(int x, int y) => x >= X && x < X + Width && y >= Y && y < Y + Height;
    }

    public static class GraphicsTypeExtensions
    {
        /// <summary>
        /// In this stub the value is returned unchanged, as at scale 1, whereas NUI scales it by
        /// the display density.
        /// </summary>
        public static int SpToPx(this int sp) => sp;
        public static Size2D SpToPx(this Size2D sp) => sp;
        public static Extents SpToPx(this Extents sp) => sp;
    }

    public class ThemeChangedEventArgs : EventArgs { }

    public static class ThemeManager
    {
        public static event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        public static string PlatformThemeId { get; private set; }

        public static void ApplyPlatformTheme(string themeId)
        {
            PlatformThemeId = themeId;
            ThemeChanged?.Invoke(null, new ThemeChangedEventArgs());
        }

        internal static void Reset() => PlatformThemeId = "org.tizen.default-light-theme";
    }

    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
    }

    public abstract class LayoutItem
    {
        internal abstract void Arrange(View owner);
    }

    public class LinearLayout : LayoutItem
    {
        /// <summary>
        /// This stub places children left to right from x 0 and ignores the orientation, alignment
        /// and padding settings that NUI's LinearLayout honours.
        /// </summary>
        internal override void Arrange(View owner)
        {
            int x = 0;
            foreach (View child in owner.Children)
            {
                child.FitTo(owner);
                child.Position2D = new Position2D(x, 0);
                x += child.Size2D.Width;
            }
        }
    }

    public class RelativeLayout : LayoutItem
    {
        public enum Alignment { Start, Center, End }

        public static void SetHorizontalAlignment(View view, Alignment alignment) => view.AlignX = alignment;
        public static void SetVerticalAlignment(View view, Alignment alignment) => view.AlignY = alignment;

        internal override void Arrange(View owner)
        {
            foreach (View child in owner.Children)
            {
                child.FitTo(owner);
                child.Position2D = new Position2D(Place(child.AlignX, owner.Size2D.Width, child.Size2D.Width), Place(child.AlignY, owner.Size2D.Height, child.Size2D.Height));
            }
        }

        private static int Place(Alignment alignment, int outer, int inner) => alignment == Alignment.Start ? 0 : alignment == Alignment.Center ? (outer - inner) / 2 : outer - inner;
    }

    public class Gesture
    {
        public enum StateType { Started, Finished }

        public StateType State { get; internal set; }
    }

    public class LongPressGesture : Gesture { }

    public class LongPressGestureDetector : IDisposable
    {
        public event EventHandler<DetectedEventArgs> Detected;
        public void Attach(View view) => view.Detectors.Add(this);
        public void Detach(View view) => view.Detectors.Remove(this);
        /// <summary>
        /// Disposal does nothing here, so an attached detector stays on its view until Detach.
        /// </summary>
        public void Dispose() { }
        internal void Raise(Gesture.StateType state) => Detected?.Invoke(this, new DetectedEventArgs { LongPressGesture = new LongPressGesture { State = state } });

        public class DetectedEventArgs : EventArgs
        {
            public LongPressGesture LongPressGesture { get; internal set; }
        }
    }
}
