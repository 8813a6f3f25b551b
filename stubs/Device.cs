// Stand-in for the display and its touch screen (the platform is not on these machines).
// NUIApplication.Run hands it one command a line from standard input; tests call it directly.
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.WindowSystem.Shell;
using Tizen.System;

namespace Tizen.NUI
{
    public static class Device
    {
        public static string Run(string command)
        {
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string said = words.Length < 2 ? "unknown command" : words[0] switch
            {
                "touch" or "longpress" when words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y) => Touch(x, y, words[0] == "longpress"),
                "rotate" => Rotate(words[1]),
                "locale" => Done(() => SystemSettings.LocaleLanguage = words[1]),
                "theme" => Done(() => ThemeManager.ApplyPlatformTheme(words[1])),
                "launch" => Done(() => ApplicationManager.Start(words[1])),
                "exit" => Done(() => ApplicationManager.End(words[1])),
                _ => "unknown command",
            };
            return (said == null ? "" : said + "\n") + Screen();
        }

        public static string Screen()
        {
            Window window = NUIApplication.GetDefaultWindow();
            string transparent = window.Transparent ? " transparent" : "";
            return $"window {window.WindowSize.Width}x{window.WindowSize.Height} {window.Orientation}{transparent}, input region {window.InputRegion}, taskbar {TaskbarService.Current?.ToString() ?? "none"}\n" +
                string.Concat(Drawn(window).Select(drawn => $"{drawn.Indent}{drawn.View.GetType().Name} {drawn.Area}{drawn.View.Shows()}\n"));
        }

        internal static void Boot()
        {
            ApplicationManager.Reset();
            SystemSettings.Reset();
            ThemeManager.Reset();
            NUIApplication.DefaultWindow = null;
        }

        private static string Done(Action action)
        {
            action();
            return null;
        }

        private static string Touch(int x, int y, bool longPress)
        {
            Window window = NUIApplication.GetDefaultWindow();
            if (!window.InputRegion.Contains(x, y))
            {
                return "outside the input region: the touch passes to the screen below and reaches no view";
            }

            View view = Drawn(window).LastOrDefault(drawn => drawn.Area.Contains(x, y) && (longPress ? drawn.View.Detectors.Count > 0 : drawn.View.TakesTouch)).View;
            if (view == null)
            {
                return "no view takes it";
            }
            else if (!longPress)
            {
                view.Touch();
            }
            else
            {
                Array.ForEach(view.Detectors.ToArray(), detector => detector.Raise(Gesture.StateType.Started));
                Array.ForEach(view.Detectors.ToArray(), detector => detector.Raise(Gesture.StateType.Finished));
            }

            return null;
        }

        private static string Rotate(string name)
        {
            Window window = NUIApplication.GetDefaultWindow();
            if (!Enum.TryParse(name, out Window.WindowOrientation orientation) || !window.AvailableOrientations.Contains(orientation))
            {
                return $"{name} is not an allowed orientation";
            }

            window.Rotate(orientation);
            return null;
        }

        // The visible views, laid out, in drawing order: each over its parent and the views before it.
        private static List<(View View, string Indent, Rectangle Area)> Drawn(Window window)
        {
            window.Views.ForEach(view => view.Arrange());
            var drawn = new List<(View, string, Rectangle)>();
            void Add(IEnumerable<View> views, string indent)
            {
                foreach (View view in views.Where(view => view.Visible))
                {
                    drawn.Add((view, indent, new Rectangle((int)view.ScreenPosition.X, (int)view.ScreenPosition.Y, view.Size2D.Width, view.Size2D.Height)));
                    Add(view.Children, indent + "  ");
                }
            }

            Add(window.Views, "");
            return drawn;
        }
    }
}
