/*
 * Tests that drive the taskbar program through text commands to the device and check the text dump
 * of its screen. xUnit builds a new instance for each test, so the constructor's reset of the
 * error log, the database file and the device info happens before every test. A test seeds state
 * and creates the program with Start, sends commands with Run, and compares each screen string
 * with expected text built from the constants and the Resources colours. Parallel runs are
 * switched off because the tests share static state: Console's error stream, the database
 * singleton, the device and the current culture.
 */
using System;
using System.Globalization;
using System.IO;
using TaskBar;
using TaskBar.Common;
using TaskBar.Core;
using Tizen.Applications;
using Tizen.NUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Taskbar.Tests
{
    // Runs the program on the stand-in device, from a fresh database file and a landscape window.
    public class TaskbarTests : IDisposable
    {
        private const string Browser = "org.example.browser";
        private const string Camera = "org.example.camera";
        /// <summary>
        /// The expected bar line: y 1016 is the 1080-pixel screen height minus the 64-pixel bar.
        /// </summary>
        private const string Bar = "MainView 0,1016 1920x64\n";
        private const string Icon = "icon=/usr/share/icons/";
        /// <summary>
        /// Not a const because it includes a Resources colour; it is the prefix printed for the
        /// icon of a running app.
        /// </summary>
        private static readonly string Running = $"background={Resources.RunningAppBackgroundColor} {Icon}";
        private readonly StringWriter log = new StringWriter();
        private TestProgram program = new TestProgram();

        public TaskbarTests()
        {
            // Captures what the program writes to standard error, which the locale and terminate
            // tests search.
            Console.SetError(log);
            // Each test starts with no pinned apps. File.Delete does not throw when the file is
            // missing.
            File.Delete(Path.Combine(Application.Current.DirectoryInfo.Data, "pinnedapps.db"));
            DeviceInfo.Instance.UpdateDeviceInfo();
        }

        [Fact]
        public void StartShowsThePinnedAppsInPinOrderThenTheRunningOnes()
        {
            string screen = Start(new[] { Camera, Browser }, "org.example.gallery", Browser);

            // The input region matches the bar, so touches outside the bar do not reach the
            // window.
            Assert.StartsWith("window 1920x1080 Landscape transparent, input region 0,1016 1920x64, taskbar Bottom 1920x64\n" + Bar, screen);
            // Pinned apps come first in pin order. Buttons are 48 wide at x 0, 48 and 96, and y
            // 1024 puts them 8 pixels into the 64-pixel bar.
            Assert.Contains($"Button 0,1024 48x48 {Icon}{Camera}.png\n", screen);
            // The browser is both pinned and running, so it keeps a single item at its pinned
            // place. The indicator x of 66 is 48 plus (48 − 12) / 2.
            Assert.Contains($"Button 48,1024 48x48 {Running}{Browser}.png\n    View 66,1076 12x4 image={Resources.AppIndicatorURL}\n", screen);
            Assert.EndsWith($"Button 96,1024 48x48 {Running}org.example.gallery.png\n    View 114,1076 12x4 image={Resources.AppIndicatorURL}\n", screen);
        }

        [Fact]
        public void AStartedAppShowsItsIndicatorAndWhenItEndsOnlyAPinnedItemStays()
        {
            Start(new[] { Camera });

            string screen = Run("launch " + Camera, "launch " + Browser);
            Assert.Contains($"{Running}{Camera}.png\n    View 18,1076", screen);
            Assert.Contains($"{Running}{Browser}.png\n    View 66,1076", screen);
            // After both exits, the unpinned browser is gone and the pinned camera stays with a
            // transparent background and no indicator.
            Assert.EndsWith($"{Bar}  AppItemView 0,1016 48x64\n    Button 0,1024 48x48 background={Color.Transparent} {Icon}{Camera}.png\n", Run("exit " + Camera, "exit " + Browser));
        }

        [Fact]
        public void AClickOnTheIconLaunchesTheApp()
        {
            Start(new[] { Camera });

            // The point (24, 1040) lies inside the first button, 0–48 by 1024–1072.
            Assert.Contains(Running + Camera, Run("touch 24 1040"));
        }

        [Fact]
        public void AnAppThatIsNotInstalledGetsNoItem()
        {
            Start();

            Assert.EndsWith(Bar, Run("launch org.example.missing"));
        }

        [Fact]
        public void ALongPressOnAnItemOpensItsMenuOnTheBar()
        {
            Start(null, Browser, Camera);

            // x 500 hits no item, so no menu opens; x 60 hits the second item, the camera.
            Assert.DoesNotContain("CustomMenu", Run("longpress 500 1040"));
            string screen = Run("longpress 60 1040");
            // While the menu is open, the input region covers the whole screen, so a touch outside
            // the menu can still close it.
            Assert.Contains("input region 0,0 1920x1080", screen);
            // The menu sits above its item: y 884 is 1016 − 132, and each of the three rows is 44
            // high (884, 928, 972).
            Assert.EndsWith(
                $"CustomMenu 48,884 220x132 background={Resources.MenuBackgroundColor}\n" +
                $"  MenuItem 48,884 220x44 text=\"Pin\" textColor={Resources.NormalMenuItemTextColor}\n" +
                $"  MenuItem 48,928 220x44 text=\"Close\" textColor={Resources.NormalMenuItemTextColor}\n" +
                $"  MenuItem 48,972 220x44 text=\"Uninstall\" textColor={Resources.UninstallMenuItemTextColor}\n", screen);
        }

        [Fact]
        public void ATouchOutsideTheMenuDismissesIt()
        {
            Start(null, Browser);

            string screen = Run("longpress 10 1040", "touch 1500 300");
            Assert.DoesNotContain("CustomMenu", screen);
            Assert.Contains("input region 0,1016 1920x64", screen);
        }

        [Fact]
        public void PinStoresTheAppAndUnpinRemovesItsRowAndItem()
        {
            Start(null, Browser);

            // y 900 falls in the first row (884–928), which is Pin. Afterwards the input region
            // shrinks back to the bar.
            Assert.Contains("input region 0,1016 1920x64, taskbar Bottom 1920x64\n" + Bar, Run("longpress 10 1040", "touch 100 900"));
            Assert.Equal(new[] { Browser }, PinnedAppsDataBase.Instance.GetPinnedApps());

            string screen = Run("exit " + Browser, "longpress 10 1040");
            Assert.Contains($"text=\"Unpin\" textColor={Resources.NormalMenuItemTextColor}\n", screen);
            // Once the app has exited, its first row reads Unpin and Close is disabled.
            Assert.Contains($"text=\"Close\" textColor={Resources.DisabledMenuItemTextColor} disabled\n", screen);

            // Unpinning an app that is not running removes its item as well as its database row.
            Assert.EndsWith(Bar, Run("touch 100 900"));
            Assert.Empty(PinnedAppsDataBase.Instance.GetPinnedApps());
        }

        [Fact]
        public void CloseEndsTheAppAndUninstallRemovesIt()
        {
            Start(new[] { Camera }, Browser, Camera);

            // The browser sits at x 48 after the pinned camera. y 950 is the Close row and y 990
            // the Uninstall row.
            Assert.DoesNotContain(Browser, Run("longpress 60 1040", "touch 100 950"));
            Assert.EndsWith(Bar, Run("longpress 10 1040", "touch 100 990"));
            Assert.Empty(PinnedAppsDataBase.Instance.GetPinnedApps());
            Assert.Null(ApplicationManager.GetInstalledApplication(Camera));
        }

        [Fact]
        public void AThemeChangeRecoloursTheOpenMenu()
        {
            Start(null, Browser);
            string light = Run("longpress 10 1040");

            string dark = Run("theme org.tizen.default-dark-theme");
            Assert.Contains($"220x132 background={Resources.MenuBackgroundColor}\n", dark);
            Assert.Contains($"text=\"Uninstall\" textColor={Resources.UninstallMenuItemTextColor}\n", dark);
            // Resources colours are read after the theme command here, so they hold the dark
            // values, and the screen taken before the change must not contain them.
            Assert.DoesNotContain($"background={Resources.MenuBackgroundColor}", light);
        }

        [Fact]
        public void RotationPlacesTheBarAndDropsAnOpenMenu()
        {
            Start(null, Browser);

            // In portrait the bar's y of 1856 is 1920 − 64, and the menu's y of 1724 is 1856 −
            // 132.
            Assert.StartsWith("window 1080x1920 Portrait transparent, input region 0,1856 1080x64, taskbar Right 64x1080\nMainView 0,1856 1080x64\n", Run("rotate Portrait"));
            Assert.Contains("CustomMenu 0,1724", Run("longpress 10 1900"));
            Assert.StartsWith("window 1920x1080 LandscapeInverse transparent, input region 0,1016 1920x64, taskbar Top 1920x64\n" + Bar, Run("rotate LandscapeInverse"));
            // Run with no commands only reads the screen.
            Assert.DoesNotContain("CustomMenu", Run());
        }

        [Fact]
        public void TheMenuFollowsTheLocaleAndALocaleThatIsNoCultureKeepsIt()
        {
            Start(null, Browser);

            Run("locale ko_KR");
            Assert.DoesNotContain("Setting Language failed", log.ToString());
            Run("locale !!");
            // The bad locale is reported on the captured error stream, and the culture set by the
            // first command stays.
            Assert.Contains("Setting Language failed", log.ToString());
            Assert.Equal("ko-KR", CultureInfo.CurrentCulture.Name);
            Assert.Contains("text=\"고정\"", Run("longpress 10 1040"));
        }

        [Fact]
        public void APinnedAppIsOnTheBarAfterARestart()
        {
            Start(null, Browser);
            Run("longpress 10 1040", "touch 100 900");
            Quit();

            program = new TestProgram();
            // Start with no arguments adds no pins, so this item comes from the row stored before
            // Quit.
            Assert.Contains($"Button 0,1024 48x48 {Icon}{Browser}.png", Start());
        }

        [Fact]
        public void TerminateDisconnectsTheDatabaseAndDisposesTheViews()
        {
            Start(null, Browser);

            Quit();
            Assert.Contains("Dispose AppItemView", log.ToString());
            // After termination the database singleton refuses queries.
            Assert.Throws<InvalidOperationException>(() => PinnedAppsDataBase.Instance.GetPinnedApps());
            // A handler left on the disposed bar would add an item to it and be refused.
            Assert.DoesNotContain("MainView", Run("launch " + Camera));
        }

        /// <summary>
        /// After Quit the field is null, so the program is not terminated a second time.
        /// </summary>
        public void Dispose() => program?.Terminate();

        // Pins the apps, starts the running ones, then the program, and returns its first screen.
        private string Start(string[] pinned = null, params string[] running)
        {
            // The database must be initialized before pins are added. It is disconnected again
            // before Create, and a null pinned list adds nothing.
            PinnedAppsDataBase.Instance.InitializeDataBase();
            Array.ForEach(pinned ?? Array.Empty<string>(), PinnedAppsDataBase.Instance.AddPinnedApp);
            PinnedAppsDataBase.Instance.Disconnect();
            // Apps are launched before Create, so they are already running at startup. With no
            // arguments this only reads the screen.
            Run(Array.ConvertAll(running, appId => "launch " + appId));
            program.Create();
            return Device.Screen();
        }

        private void Quit()
        {
            program.Terminate();
            program = null;
        }

        private static string Run(params string[] commands)
        {
            Array.ForEach(commands, command => Device.Run(command));
            return Device.Screen();
        }

        /// <summary>
        /// Lets tests call the program's lifecycle callbacks directly, without an application loop.
        /// </summary>
        private class TestProgram : Program
        {
            public void Create() => OnCreate();
            public void Terminate() => OnTerminate();
        }
    }
}
