/*
 * Builds a 64 sp tall bar across the bottom of the display and keeps one AppItemView per app id in
 * a dictionary, adding each item as a child too. The constructor first adds items for the pinned
 * apps read from the database, then subscribes to launch and terminate events, then adds the
 * running apps asynchronously. Every change goes through UpdateAppItem, which rereads the pinned
 * list and then removes, creates or updates the item. Menu choices write the database and then
 * call UpdateAppItem again. Explicit disposal unsubscribes and disposes every item.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace TaskBar.Views
{
    /// <summary>
    /// The bar along the window's bottom edge: an AppItemView for each pinned app, in pin order, then
    /// for each running app that isn't pinned.
    /// </summary>
    internal class MainView : View
    {
        private readonly Dictionary<string, AppItemView> appItems = new Dictionary<string, AppItemView>();

        public MainView()
        {
            Layout = new LinearLayout();
            // Runs before any item exists, so it only sizes and places the bar itself.
            UpdateView();

            foreach (string appId in Core.PinnedAppsDataBase.Instance.GetPinnedApps())
            {
                // Pinned apps start without the indicator; AddRunningApps sets it later for those
                // that are running.
                UpdateAppItem(appId, false);
            }

            // Subscribing before the running apps are listed means a launch in between is not
            // lost; a launch reported twice only updates the existing item.
            ApplicationManager.ApplicationLaunched += OnApplicationLaunched;
            ApplicationManager.ApplicationTerminated += OnApplicationTerminated;
            AddRunningApps();
        }

        public void UpdateView()
        {
            // Size and position come from DeviceInfo's cached display size, so it must be updated
            // first after a rotation; at 1920 x 1080 with one pixel per sp the bar is 1920x64 at
            // 0,1016.
            Size2D = new Size2D(Common.DeviceInfo.Instance.DisplayWidth, 64.SpToPx());
            Position2D = new Position2D(0, Common.DeviceInfo.Instance.DisplayHeight - 64.SpToPx());
            foreach (AppItemView appItem in appItems.Values)
            {
                appItem.UpdateView();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                ApplicationManager.ApplicationLaunched -= OnApplicationLaunched;
                ApplicationManager.ApplicationTerminated -= OnApplicationTerminated;
                // The keys are copied because RemoveAppItem removes entries from the dictionary
                // while the loop runs.
                foreach (string appId in new List<string>(appItems.Keys))
                {
                    RemoveAppItem(appId);
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Being async void, this returns to the constructor at the first await, and the
        /// constructor cannot catch an exception thrown here.
        /// </summary>
        private async void AddRunningApps()
        {
            foreach (ApplicationRunningContext context in await ApplicationManager.GetRunningApplicationsAsync())
            {
                UpdateAppItem(context.ApplicationId, true);
            }
        }

        private void OnApplicationLaunched(object sender, ApplicationLaunchedEventArgs e)
        {
            UpdateAppItem(e.ApplicationRunningContext.ApplicationId, true);
        }

        private void OnApplicationTerminated(object sender, ApplicationTerminatedEventArgs e)
        {
            UpdateAppItem(e.ApplicationRunningContext.ApplicationId, false);
        }

        /// <summary>
        /// An app has an item while it runs or is pinned: the indicator shows that it runs, and the
        /// menu offers Unpin or Pin.
        /// </summary>
        private void UpdateAppItem(string appId, bool running)
        {
            // The whole table is read on every update, so the pin state is always current.
            bool pinned = Core.PinnedAppsDataBase.Instance.GetPinnedApps().Contains(appId);
            // Neither running nor pinned drops any item. Otherwise the existing item is reused or
            // a new one is created; an app that is not installed gets none, because AddAppItem
            // returns null and the branch is skipped.
            if (!running && !pinned)
            {
                RemoveAppItem(appId);
            }
            else if (appItems.TryGetValue(appId, out AppItemView appItem) || (appItem = AddAppItem(appId)) != null)
            {
                string pinItemName = pinned ? "IDS_UNPIN" : "IDS_PIN";
                appItem.ShowIndicator = running;
                // An item with no names yet gives null here, so the list is set. After that the
                // list is replaced only when the pin state changes its first entry, for example
                // from IDS_PIN to IDS_UNPIN.
                if (appItem.MenuItemNames?[0] != pinItemName)
                {
                    appItem.MenuItemNames = new List<string>() { pinItemName, "IDS_CLOSE", "IDS_UNINSTALL" };
                }
            }
        }

        private AppItemView AddAppItem(string appId)
        {
            ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appId);
            if (appInfo == null)
            {
                Tizen.Log.Info("TaskBar", $"{appId} is not installed");
                return null;
            }

            // appInfo is captured when the item is created, and the command's parameter is cast to
            // the selected item name.
            var appItem = new AppItemView()
            {
                BackgroundChangeRequired = true,
                MenuItemSelectCommand = new Command(itemName => OnMenuItemSelected(appInfo, (string)itemName)),
            };
            appItem.AppIcon.IconURL = appInfo.IconPath;
            // The lambda captures appId, so each icon launches its own app.
            appItem.AppIcon.Clicked += (sender, e) => AppControl.SendLaunchRequest(new AppControl() { ApplicationId = appId });

            // The dictionary entry and the child are added together, and RemoveAppItem undoes
            // both.
            appItems.Add(appId, appItem);
            Add(appItem);
            return appItem;
        }

        private void RemoveAppItem(string appId)
        {
            if (appItems.Remove(appId, out AppItemView appItem))
            {
                Remove(appItem);
                appItem.Dispose();
            }
        }

        private void OnMenuItemSelected(ApplicationInfo appInfo, string itemName)
        {
            string appId = appInfo.ApplicationId;
            if (itemName == "IDS_CLOSE")
            {
                // This returns without updating the item; the indicator changes only when the
                // terminate event reaches OnApplicationTerminated.
                new ApplicationRunningContext(appId).Terminate();
                return;
            }

            if (itemName == "IDS_PIN")
            {
                Core.PinnedAppsDataBase.Instance.AddPinnedApp(appId);
            }
            else if (itemName == "IDS_UNPIN" || PackageManager.Uninstall(appInfo.PackageId))
            {
                // An app that is uninstalled no longer runs, and once unpinned its item goes.
                Core.PinnedAppsDataBase.Instance.RemovePinnedApp(appId);
            }

            // Whether the app runs is taken from its item's indicator, and a missing item counts
            // as not running.
            UpdateAppItem(appId, appItems.GetValueOrDefault(appId)?.ShowIndicator == true);
        }
    }
}
