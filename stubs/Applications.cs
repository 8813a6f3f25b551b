// Stand-in for Tizen.Applications (the platform is not on these machines). The installed apps are
// read from apps.txt beside the binaries, one a line: app id, package id, icon path.
using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Linq;
using global::System.Threading.Tasks;

namespace Tizen.Applications
{
    public class Application
    {
        public Application() => Current = this;

        public static Application Current { get; private set; }
        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();
    }

    public class DirectoryInfo
    {
        public string Resource => AppContext.BaseDirectory + "res/";
        public string Data => Directory.CreateDirectory(AppContext.BaseDirectory + "data/").FullName;
    }

    public record ApplicationInfo(string ApplicationId, string PackageId, string IconPath);

    public class ApplicationLaunchedEventArgs : EventArgs
    {
        public ApplicationRunningContext ApplicationRunningContext { get; internal set; }
    }

    public class ApplicationTerminatedEventArgs : EventArgs
    {
        public ApplicationRunningContext ApplicationRunningContext { get; internal set; }
    }

    public static class ApplicationManager
    {
        private static readonly Dictionary<string, ApplicationInfo> installed = new Dictionary<string, ApplicationInfo>();
        private static readonly List<string> running = new List<string>();
        public static event EventHandler<ApplicationLaunchedEventArgs> ApplicationLaunched;
        public static event EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminated;
        public static ApplicationInfo GetInstalledApplication(string applicationId) => installed.GetValueOrDefault(applicationId);

        /// <summary>
        /// In this stub the task completes at once and lists only the apps started through it,
        /// whereas Tizen queries the device's running apps.
        /// </summary>
        public static Task<IEnumerable<ApplicationRunningContext>> GetRunningApplicationsAsync() =>
            Task.FromResult<IEnumerable<ApplicationRunningContext>>(running.Select(id => new ApplicationRunningContext(id)).ToList());

        internal static void Reset()
        {
            installed.Clear();
            running.Clear();
            foreach (string[] fields in File.ReadAllLines(AppContext.BaseDirectory + "apps.txt").Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(fields => fields.Length == 3))
            {
                installed[fields[0]] = new ApplicationInfo(fields[0], fields[1], fields[2]);
            }
        }

        internal static void Start(string applicationId)
        {
            if (!running.Contains(applicationId))
            {
                running.Add(applicationId);
                ApplicationLaunched?.Invoke(null, new ApplicationLaunchedEventArgs { ApplicationRunningContext = new ApplicationRunningContext(applicationId) });
            }
        }

        internal static void End(string applicationId)
        {
            if (running.Remove(applicationId))
            {
                ApplicationTerminated?.Invoke(null, new ApplicationTerminatedEventArgs { ApplicationRunningContext = new ApplicationRunningContext(applicationId) });
            }
        }

        internal static bool Uninstall(string packageId)
        {
            List<ApplicationInfo> apps = installed.Values.Where(app => app.PackageId == packageId).ToList();
            foreach (ApplicationInfo app in apps)
            {
                End(app.ApplicationId);
                installed.Remove(app.ApplicationId);
            }

            return apps.Count > 0;
        }
    }

    public class ApplicationRunningContext
    {
        public ApplicationRunningContext(string applicationId) => ApplicationId = applicationId;

        public string ApplicationId { get; }

        public void Terminate() => ApplicationManager.End(ApplicationId);
    }

    public class AppControl
    {
        public string ApplicationId { get; set; }

        public static void SendLaunchRequest(AppControl launchRequest)
        {
            // In this stub an id that is not installed is silently ignored, unlike Tizen, where
            // the launch request fails with an exception.
            if (ApplicationManager.GetInstalledApplication(launchRequest.ApplicationId) != null)
            {
                ApplicationManager.Start(launchRequest.ApplicationId);
            }
        }
    }

    public static class PackageManager
    {
        public static bool Uninstall(string packageId) => ApplicationManager.Uninstall(packageId);
    }
}
