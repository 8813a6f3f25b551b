/*
 * Shows one taskbar entry: a square app button with a small running indicator below it, and a
 * long-press menu whose entries come from MenuItemNames. Four bindable properties copy bound
 * values into private fields. ShowIndicator changes refresh the indicator, the icon background and
 * the close entry's enabled state, while MenuItemNames changes rebuild the menu entries. A long
 * press creates or moves a CustomMenu, fills it, and widens the input region so a tap anywhere can
 * dismiss it; hiding the menu restores the region and frees its entries. Choosing an entry closes
 * the menu and runs MenuItemSelectCommand with that entry's resource key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using TextResources = TaskBar.TextResources;

namespace TaskBar.Views
{
    /// <summary>
    /// AppItemView
    /// </summary>
    internal class AppItemView : View
    {
        /// <summary>
        /// Icon edge length in sp. It is converted with SpToPx wherever it is used, and it sets
        /// both the item width and the button size.
        /// </summary>
        private const int IconSize = 48;

        /// <summary>
        /// Created on the first long press and set back to null when dismissed, so a later long
        /// press builds a new one.
        /// </summary>
        private CustomMenu moreMenu;
        private int moreMenuWidth;
        private int moreMenuHeight;
        private int moreMenuPositionX;
        private int moreMenuPositionY;
        private LongPressGestureDetector longPressGestureDetector;

        /// <summary>
        /// Backing fields that mirror the bindable properties; the defaultValueCreator delegates
        /// read them back.
        /// </summary>
        private bool showIndicator;
        private bool backgroundChangeRequired;
        private List<string> menuItemNames;
        private ICommand menuItemSelectCommand;

        //properties
        /// <summary>
        /// Define the (Attached)Property of ShowIndicator.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorProperty = BindableProperty.Create(
        propertyName: nameof(ShowIndicator),
        returnType: typeof(bool),
        declaringType: typeof(AppItemView),
        defaultValue: false,
        defaultBindingMode: BindingMode.TwoWay,
        validateValueDelegate: null,
        propertyChangedDelegate: (bindable, oldValue, newValue) =>
        {
            // The field is updated when the values differ. UpdateIndicator runs on every change
            // notification, so the indicator, close entry and icon background all follow the new
            // state.
            var view = bindable as AppItemView;
            if (oldValue != newValue)
            {
                view.showIndicator = (bool)newValue;
            }
            view.UpdateIndicator();
        },
         propertyChangingHandler: null,
         coerceValueDelegate: null,
         defaultValueCreator: (bindable) => { return (bindable as AppItemView).showIndicator; });

        /// <summary>
        /// Define the (Attached)Property of BackgroundChnageRequired.
        /// </summary>
        public static readonly BindableProperty BackgroundChangeRequiredProperty = BindableProperty.Create(
        propertyName: nameof(BackgroundChangeRequired),
        returnType: typeof(bool),
        declaringType: typeof(AppItemView),
        defaultValue: false,
        defaultBindingMode: BindingMode.TwoWay,
        validateValueDelegate: null,
        propertyChangedDelegate: (bindable, oldValue, newValue) =>
        {
            var view = bindable as AppItemView;
            if (oldValue != newValue)
            {
                // Only the field is stored here. The icon background picks up the new value the
                // next time UpdateIndicatorTheme runs, on an indicator update or a theme change.
                view.backgroundChangeRequired = (bool)newValue;
            }
        },
         propertyChangingHandler: null,
         coerceValueDelegate: null,
         defaultValueCreator: (bindable) => { return (bindable as AppItemView).backgroundChangeRequired; });

        /// <summary>
        /// Define the (Attached)Property of MenuItemNames.
        /// </summary>
        public static readonly BindableProperty MenuItemNamesProperty = BindableProperty.Create(
        propertyName: nameof(MenuItemNames),
        returnType: typeof(List<string>),
        declaringType: typeof(AppItemView),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay,
        validateValueDelegate: null,
        propertyChangedDelegate: (bindable, oldValue, newValue) =>
        {
            var view = bindable as AppItemView;
            if (oldValue != newValue)
            {
                view.menuItemNames = newValue as List<string>;
            }
            // Rebuilds the menu entries. While no menu exists the built list is not attached, so
            // the long-press path rebuilds the entries after it creates the menu.
            view.UpdateMenuItems();
        },
        propertyChangingHandler: null,
        coerceValueDelegate: null,
        defaultValueCreator: (bindable) => { return (bindable as AppItemView).menuItemNames; });

        /// <summary>
        /// Define the (Attached)Property of MenuItemSelectCommand.
        /// </summary>
        public static readonly BindableProperty MenuItemSelectCommandProperty = BindableProperty.Create(
        propertyName: nameof(MenuItemSelectCommand),
        returnType: typeof(ICommand),
        declaringType: typeof(AppItemView),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay,
        validateValueDelegate: null,
        propertyChangedDelegate: (bindable, oldValue, newValue) =>
        {
            var view = bindable as AppItemView;
            if (oldValue != newValue)
            {
                // OnItemClicked runs this command through the MenuItemSelectCommand property.
                view.menuItemSelectCommand = newValue as ICommand;
            }
        },
        propertyChangingHandler: null,
        coerceValueDelegate: null,
        defaultValueCreator: (bindable) => { return (bindable as AppItemView).menuItemSelectCommand; });

        public AppItemView()
        {
            // Width is fixed at the icon size and height fills the parent, so RelativeLayout can
            // center the button vertically and pin the indicator to the bottom edge.
            WidthSpecification = IconSize.SpToPx();
            HeightSpecification = LayoutParamPolicies.MatchParent;

            Layout = new RelativeLayout();
            AddButton();
            AddIndicator();
            // No menu exists yet, so only the indicator is themed. The menu is themed once it has
            // items.
            UpdateTheme();

            // The detector is attached to the whole item view; its Detected handler opens the menu
            // and toggles the button.
            longPressGestureDetector = new LongPressGestureDetector();
            longPressGestureDetector.Attach(this);
            longPressGestureDetector.Detected += OnLongPressGestureDetected;

            ThemeManager.ThemeChanged += OnAppItemViewThemeChanged;
        }

        /// <summary>
        /// Update view based on the changed orientation
        /// </summary>
        public void UpdateView()
        {
            // An orientation change only drops the open menu; the next long press recomputes its
            // size and position for the new layout.
            DisposeMoreMenu();
        }

        private void OnAppItemViewThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            UpdateTheme();
        }

        /// <summary>
        /// Apply theme to view based on the internal defined theme
        /// </summary>
        private void UpdateTheme()
        {
            UpdateIndicatorTheme();
            UpdateMenuTheme();
        }

        private void UpdateIndicatorTheme()
        {
            if (RunningAppIndicator != null)
            {
                // The indicator image is reapplied so a theme change picks up the current
                // resource.
                RunningAppIndicator.BackgroundImage = Common.Resources.AppIndicatorURL;
            }

            if (BackgroundChangeRequired)
            {
                // With BackgroundChangeRequired set, a running app (ShowIndicator true) gets a
                // tinted icon background and a stopped one gets a transparent background.
                // Otherwise the background is left alone.
                AppIcon.BackgroundColor = ShowIndicator ? Common.Resources.RunningAppBackgroundColor : Color.Transparent;
            }
        }

        private void UpdateMenuTheme()
        {
            // There is nothing to theme until a menu exists and holds entries.
            if (moreMenu?.Items == null) return;

            List<MenuItem> items = moreMenu.Items as List<MenuItem>;
            moreMenu.BackgroundColor = Common.Resources.MenuBackgroundColor;
            foreach (MenuItem item in items)
            {
                // Each entry gets a new selector for its pressed, disabled and normal text colors.
                item.TextColorSelector = new ColorSelector
                {
                    Pressed = Common.Resources.PressedMenuItemTextColor,
                    Disabled = Common.Resources.DisabledMenuItemTextColor,
                    Normal = Common.Resources.NormalMenuItemTextColor,
                };

                // The uninstall entry gets its own text color after the selector is set. It is
                // matched by its resource key, not by the text shown.
                if (item.TranslatableText == "IDS_UNINSTALL")
                {
                    item.TextColor = Common.Resources.UninstallMenuItemTextColor;
                }
            }
        }

        private void OnLongPressGestureDetected(object source, LongPressGestureDetector.DetectedEventArgs e)
        {
            Tizen.Log.Info("TaskBar", $"LongPress Detected" + e.LongPressGesture.State);
            // Only the Started state opens the menu. Any other state, such as the press ending,
            // takes the else branch and re-enables the button.
            if (e.LongPressGesture.State == Gesture.StateType.Started)
            {
                if (menuItemNames != null && menuItemNames.Count > 0)
                {
                    // AddMoreMenu runs first because UpdateMenuItems attaches the new entries only
                    // when moreMenu is set.
                    AddMoreMenu();
                    UpdateMenuItems();
                    moreMenu.SetScrimAttributes();
                    moreMenu.Post(null);

                    // Set full input region for dismiss when menu is opened.
                    Common.DeviceInfo.Instance.SetFullInputRegion();

                    // Disabled button click
                    AppIcon.IsEnabled = false;
                }
            }
            else
            {
                // Re-enabling on any non-Started state undoes the disable applied when the menu
                // opened, once the gesture moves on.
                AppIcon.IsEnabled = true;
            }
        }

        private void AddButton()
        {
            // Makes a square button IconSize sp wide with corner radius 8; the icon image is
            // capped at the same size.
            ButtonStyle style = new ButtonStyle()
            {
                Size = new Size2D(IconSize, IconSize).SpToPx(),
                CornerRadius = 8,

                Icon = new ImageViewStyle
                {
                    MaximumSize = new Size2D(IconSize, IconSize).SpToPx(),
                },

                IsEnabled = true,
                IsSelectable = true,
            };

            AppIcon = new Button(style);

            Add(AppIcon);
            RelativeLayout.SetVerticalAlignment(AppIcon, RelativeLayout.Alignment.Center);
        }

        /// <summary>
        /// Add RunningAppIndicator
        /// </summary>
        private void AddIndicator()
        {
            // The indicator's size comes from the shared resources and is converted from sp.
            RunningAppIndicator = new View()
            {
                Size2D = Common.Resources.IndicatorSize.SpToPx(),
            };

            Add(RunningAppIndicator);
            // Hidden until ShowIndicator becomes true. It is centered horizontally and aligned to
            // the bottom of the item, under the button.
            RunningAppIndicator.Hide();
            RelativeLayout.SetHorizontalAlignment(RunningAppIndicator, RelativeLayout.Alignment.Center);
            RelativeLayout.SetVerticalAlignment(RunningAppIndicator, RelativeLayout.Alignment.End);
        }

        /// <summary>
        /// Update RunningAppIndicator based on RunningApp state
        /// Update Close Menu enable state based on RunningApp state
        /// </summary>
        private void UpdateIndicator()
        {
            Tizen.Log.Info("TaskBar", $"Update Indicator");
            if (ShowIndicator)
            {
                RunningAppIndicator?.Show();
            }
            else
            {
                RunningAppIndicator?.Hide();
            }

            // In an open menu, the close entry is enabled only while the app runs.
            if (moreMenu != null && moreMenu.Items != null)
            {
                foreach (MenuItem item in moreMenu.Items as List<MenuItem>)
                {
                    if (item.TranslatableText == "IDS_CLOSE")
                    {
                        item.IsEnabled = showIndicator;
                    }
                }
            }

            // The icon background depends on ShowIndicator, so it is refreshed here as well.
            UpdateIndicatorTheme();
        }

        /// <summary>
        /// Create moreMenu
        /// If moreMenu exist, it disposed in UpdateView task.
        /// By doing this, moreMenu can be updated when orientation changed.
        /// </summary>
        private void AddMoreMenu()
        {
            // Sizes are in sp before conversion. Each entry is 44 sp high, so three names give a
            // 132 sp tall menu. Its top is placed 64 sp plus that height above the display bottom,
            // so the menu sits just above the bar, starting at the item's own screen X.
            moreMenuWidth = 220.SpToPx();
            moreMenuHeight = (menuItemNames.Count * 44).SpToPx();
            moreMenuPositionX = (int)ScreenPosition.X;
            moreMenuPositionY = Common.DeviceInfo.Instance.DisplayHeight - 64.SpToPx() - moreMenuHeight;

            // Handlers are attached only when the menu is created; a reused menu is only moved.
            if (moreMenu == null)
            {
                var style = new MenuStyle()
                {
                    CornerRadius = 8.SpToPx(),
                    MinimumSize = Common.Resources.MinimumMenuSize.SpToPx(),
                };
                Tizen.Log.Info("TaskBar", "Custom Menu");
                moreMenu = new CustomMenu(style);
                // AddedToWindow and RemovedFromWindow are forwarded as MoreMenuAdded and
                // MoreMenuRemoved, with this item as the argument.
                moreMenu.AddedToWindow += (sender, e) =>
                {
                    MoreMenuAdded?.Invoke(this);
                };

                moreMenu.RemovedFromWindow += (sender, e) =>
                {
                    MoreMenuRemoved?.Invoke(this);
                };

                moreMenu.VisibilityChanged += (sender, e) =>
                {
                    // When the menu closes, input goes back to the bar region and the entries are
                    // freed. The menu object itself stays until DisposeMoreMenu runs.
                    if (e.Visibility == false)
                    {
                        // Reset Taskbar input region when menu is closed.
                        Common.DeviceInfo.Instance.SetTaskbarInputRegion();
                        DisposeMenuItems();
                    }
                };
            }

            moreMenu.Position2D = new Position2D(moreMenuPositionX, moreMenuPositionY);
        }

        /// <summary>
        /// Update MenuItems based on RunningApp State
        /// </summary>
        private void UpdateMenuItems()
        {
            Tizen.Log.Info("TaskBar", $"Update MenuItems");
            // Old entries are disposed and unhooked before new ones are built, so repeated updates
            // don't stack click handlers.
            DisposeMenuItems();

            var newMenuItems = new List<MenuItem>();
            if (menuItemNames != null)
            {
                // A null or empty name list produces an empty entry list.
                if (menuItemNames.Count > 0)
                {
                    foreach (var item in menuItemNames)
                    {
                        // Each name is used as a TranslatableText key, so the label shown follows
                        // the current language resources.
                        ButtonStyle menuStyle = new ButtonStyle()
                        {
                            SizeHeight = 44.SpToPx(),
                            Padding = new Extents(10, 10, 0, 0).SpToPx(),
                            Text = new TextLabelStyle()
                            {
                                PixelSize = 20.SpToPx(),
                                FontFamily = "BreezeSans",
                                HorizontalAlignment = HorizontalAlignment.Begin,
                                VerticalAlignment = VerticalAlignment.Center,
                                TranslatableText = item,
                            },

                            IsSelectable = false,
                        };

                        var menuItem = new MenuItem(menuStyle);

                        // The close entry starts enabled only while the app runs; UpdateIndicator
                        // keeps it in step afterwards.
                        if(item == "IDS_CLOSE")
                        {
                            menuItem.IsEnabled = showIndicator;
                        }

                        menuItem.Clicked += OnItemClicked;
                        newMenuItems.Add(menuItem);

                        Tizen.Log.Info("TaskBar", $"more menu Item: {item}");
                    }
                }
            }

            // Without a menu the new entries are left unattached.
            if(moreMenu!=null)
            {
                moreMenu.Items = newMenuItems;
            }

            UpdateMenuTheme();
        }

        private void OnItemClicked(object sender, ClickedEventArgs e)
        {
            MenuItem currentItem = sender as MenuItem;

            // The key is read before the entries are disposed, because the clicked item is one of
            // them. The command then receives that key, for example "IDS_CLOSE".
            string selectedItemName = currentItem.TranslatableText;
            DisposeMenuItems();
            // The menu is dismissed and its reference dropped before the command runs.
            DisposeMoreMenu();

            MenuItemSelectCommand.Execute(selectedItemName);
        }

        /// <summary>
        /// Dispose MenuItems and its event handler
        /// This is called when menu is dismissed or orientation is changed
        /// </summary>
        private void DisposeMenuItems()
        {
            // The cast gives null when there is no menu or no entry list, so the call does
            // nothing.
            List<MenuItem> items = moreMenu?.Items as List<MenuItem>;
            if (items != null)
            {
                foreach (MenuItem item in items)
                {
                    item.Dispose();
                    item.Clicked -= OnItemClicked;
                }

                items.Clear();
                // Setting Items to null marks the menu as empty, so UpdateMenuTheme and
                // UpdateIndicator skip it.
                moreMenu.Items = null;
            }
        }

        /// <summary>
        /// Dispose MoreMenu
        /// This is called when menu is dismissed or orientation is changed
        /// </summary>
        private void DisposeMoreMenu()
        {
            if (moreMenu != null)
            {
                // Dismiss closes the menu; dropping the reference makes the next long press create
                // and wire a new one.
                moreMenu.Dismiss();
                moreMenu = null;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A repeated Dispose call returns at once.
            if (Disposed)
            {
                return;
            }

            // Theme handler, menu, children and detector are released only on explicit disposal;
            // the base call runs in both cases.
            if (type == DisposeTypes.Explicit)
            {
                // Unsubscribing stops theme changes from reaching a disposed view.
                ThemeManager.ThemeChanged -= OnAppItemViewThemeChanged;

                DisposeMenuItems();
                DisposeMoreMenu();

                Remove(AppIcon);
                AppIcon?.Dispose();
                AppIcon = null;

                Remove(RunningAppIndicator);
                RunningAppIndicator?.Dispose();
                RunningAppIndicator = null;

                // The detector is detached before it is disposed, so it no longer points at this
                // view.
                longPressGestureDetector?.Detach(this);
                longPressGestureDetector?.Dispose();
                longPressGestureDetector = null;
            }

            Tizen.Log.Info("TaskBar", $"Dispose AppItemView");
            base.Dispose(type);
        }

        /// <summary>
        /// Get/Set ShowIndicator.<br />
        /// ShowIndicator will be true, if Runnning App on AppItemView is running.<br />
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool ShowIndicator
        {
            get
            {
                return (bool)GetValue(ShowIndicatorProperty);
            }
            set
            {
                SetValue(ShowIndicatorProperty, value);
            }
        }

        /// <summary>
        /// Get/Set BackgroundChangeRequired.<br />
        /// If true, the icon background changes when AppItemView shows indicator<br />
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool BackgroundChangeRequired
        {
            get
            {
                return (bool)GetValue(BackgroundChangeRequiredProperty);
            }
            set
            {
                SetValue(BackgroundChangeRequiredProperty, value);
            }
        }

        /// <summary>
        /// Get/Set MenuItems. MenuItems is a Items of shortcutMenu.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public List<string> MenuItemNames
        {
            get
            {
                return GetValue(MenuItemNamesProperty) as List<string>;
            }
            set
            {
                SetValue(MenuItemNamesProperty, value);
            }
        }

        /// <summary>
        /// Created in AddButton and cleared on explicit disposal; the long-press handler toggles
        /// its IsEnabled.
        /// </summary>
        public Button AppIcon { get; set; }

        /// <summary>
        /// Created in AddIndicator and shown or hidden by UpdateIndicator.
        /// </summary>
        public View RunningAppIndicator { get; set; }

        public ICommand MenuItemSelectCommand
        {
            get
            {
                return GetValue(MenuItemSelectCommandProperty) as ICommand;
            }

            set
            {
                SetValue(MenuItemSelectCommandProperty, value);
            }
        }

        /// <summary>
        /// Raised when the long-press menu is added to the window; the argument is this item.
        /// </summary>
        public event Action<AppItemView> MoreMenuAdded;

        /// <summary>
        /// Raised when the long-press menu is removed from the window; the argument is this item.
        /// </summary>
        public event Action<AppItemView> MoreMenuRemoved;
    }
}
