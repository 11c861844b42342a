/*
 * Backs the navigation preference panel. The constructor obtains the optional analytics service
 * and copies the mouse-wheel, scrollbar, view-synchronization and input settings from
 * APreferences.Keg into bindable properties, and UpdateSettings writes them back. Setters keep
 * dependent options consistent. Turning off the horizontal scrollbar clears and disables the
 * horizontal mouse-wheel option. A disabled vertical scrollbar, or full-screen mode, disables and
 * clears the left-side scrollbar option. UpdateSettings snapshots four scrollbar-related
 * preferences before writing and sends an analytics event for each one whose stored value changed.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using Redline = Mirilix.Framework.Redline;

    public class PreferencePanelNavigationViewModel : WindowViewModel
    {
        private bool _enableHorizontalMouseWheel;
        /// <summary>
        /// While false, EnableHorizontalMouseWheel cannot be turned on and is forced off.
        /// </summary>
        private bool _enableHorizontalMouseWheelEnabled;
        private bool _enableHorizontalScrollbar;
        private bool _enableVerticalScrollbar;
        private bool _showVerticalScrollbarOnLeft;
        /// <summary>
        /// While false, ShowVerticalScrollbarOnLeft is forced off by that flag's setter.
        /// </summary>
        private bool _showVerticalScrollbarOnLeftEnabled;
        /// <summary>
        /// Can be null when UtilitiesFactory.Worker is null, so UpdateSettings calls it only when it
        /// is set, whenever a tracked value changes.
        /// </summary>
        protected IAnalytics _analytics;

        private void LoadSettings()
        {
            // Range offered for SelectedSensitivity: 1 through 20.
            MaxSensitivity = 20;
            MinSensitivity = 1;
            ReverseMouseWheelWhenZooming = APreferences.Keg.MouseWheelInvert;
            // Loaded before the enable flags below, which can clear it again.
            ShowVerticalScrollbarOnLeft = APreferences.Keg.ShowVerticalScrollbarOnLeft;
            SynchronizeViews = APreferences.Keg.SynchronizeViews;
            SelectedSensitivity = APreferences.Keg.MouseWheelSensitivity;
            LockPanningInFitWidth = APreferences.Keg.LockPanningInFitWidth;
            // SingleOrDefault leaves a selection null when the stored value is not among the two
            // items of its list; UpdateSettings later reads .Value from all three.
            SelectedMode = Mode.SingleOrDefault(x => x.Value == APreferences.Keg.SynchronizeViewsMode);
            SelectedSinglePageMode = SinglePageMode.SingleOrDefault(x => x.Value == APreferences.Keg.MouseWheelZoomSingle);
            SelectedContinuousMode = ContinuousMode.SingleOrDefault(x => x.Value == APreferences.Keg.MouseWheelZoomContinuous);

            // The order is fixed: first the scrollbar, then the mouse-wheel enable flag, then the
            // wheel value, because the wheel setter discards any value while its enable flag is
            // false.
            var hScrollBarVisible = APreferences.Keg.HorizontalScrollbar;
            EnableHorizontalScrollBar = hScrollBarVisible;
            EnableHorizontalMouseWheelEnabled = hScrollBarVisible;
            // The && keeps a stored wheel setting from applying when the scrollbar is off; the
            // setter would drop it anyway, since its enable flag was just set to the same value.
            EnableHorizontalMouseWheel = hScrollBarVisible && APreferences.Keg.HorizontalMouseWheel;

            // In full screen both scrollbar options are disabled. Assigning false to
            // ShowVerticalScrollbarOnLeftEnabled clears the left-side choice loaded above, even
            // though the flag was already false, because that setter clears it on every false
            // assignment.
            if (Redline.FullScreen)
            {
                EnableHorizontalScrollBarEnabled = false;
                ShowVerticalScrollbarOnLeftEnabled = false;
            }
            else
            {
                EnableHorizontalScrollBarEnabled = true;
                ShowVerticalScrollbarOnLeftEnabled = true;
            }

            // This setter also sets ShowVerticalScrollbarOnLeftEnabled, keeping the full-screen
            // choice made above; if it ends up false, the left-side option is cleared
            // as well.
            EnableVerticalScrollBar = APreferences.Keg.VerticalScrollbar;
            Enable3DMouse = APreferences.Keg.Mouse3D;
            EnableAccessMenusViaKeyboardAccelerators = APreferences.Keg.AccessMenusViaKeyboardAccelerators;
        }

        public PreferencePanelNavigationViewModel()
        {
            _analytics = UtilitiesFactory.Worker?.GetAnalytics();
            LoadSettings();
        }

        public void UpdateSettings()
        {
            // The four tracked values are read from the store before anything is written, so each
            // comparison below is between stored values before and after the write, not between
            // panel state and store.
            var oldHorizontalMouseWheel = APreferences.Keg.HorizontalMouseWheel;
            var oldHorizontalScrollbar = APreferences.Keg.HorizontalScrollbar;
            var oldVerticalScrollbar = APreferences.Keg.VerticalScrollbar;
            var oldShowVerticalScrollbarOnLeft = APreferences.Keg.ShowVerticalScrollbarOnLeft;

            APreferences.Keg.MouseWheelInvert = ReverseMouseWheelWhenZooming;
            APreferences.Keg.HorizontalMouseWheel = EnableHorizontalMouseWheel;
            APreferences.Keg.HorizontalScrollbar = EnableHorizontalScrollBar;
            APreferences.Keg.VerticalScrollbar = EnableVerticalScrollBar;
            APreferences.Keg.ShowVerticalScrollbarOnLeft = ShowVerticalScrollbarOnLeft;
            APreferences.Keg.LockPanningInFitWidth = LockPanningInFitWidth;
            APreferences.Keg.SynchronizeViews = SynchronizeViews;
            APreferences.Keg.MouseWheelSensitivity = SelectedSensitivity;
            // These three read .Value from the selected items, so each selection must hold an item
            // by now.
            APreferences.Keg.MouseWheelZoomSingle = SelectedSinglePageMode.Value;
            APreferences.Keg.MouseWheelZoomContinuous = SelectedContinuousMode.Value;
            APreferences.Keg.SynchronizeViewsMode = SelectedMode.Value;
            APreferences.Keg.Mouse3D = Enable3DMouse;
            APreferences.Keg.AccessMenusViaKeyboardAccelerators = EnableAccessMenusViaKeyboardAccelerators;

            var newHorizontalMouseWheel = APreferences.Keg.HorizontalMouseWheel;
            var newHorizontalScrollbar = APreferences.Keg.HorizontalScrollbar;
            var newVerticalScrollbar = APreferences.Keg.VerticalScrollbar;
            var newShowVerticalScrollbarOnLeft = APreferences.Keg.ShowVerticalScrollbarOnLeft;

            // Each changed setting sends one event named after it with an _ON or _OFF suffix, for
            // example HorizontalScrollbar_OFF when the horizontal scrollbar was turned off; an
            // unchanged setting sends nothing.
            if (oldHorizontalMouseWheel != newHorizontalMouseWheel)
            {
                _analytics?.EventTrack(AnalyticsCategory.Settings, $"HorizontalMouseWheel_{(newHorizontalMouseWheel ? "ON" : "OFF")}");
            }
            
            if (oldHorizontalScrollbar != newHorizontalScrollbar)
            {
                _analytics?.EventTrack(AnalyticsCategory.Settings, $"HorizontalScrollbar_{(newHorizontalScrollbar ? "ON" : "OFF")}");
            }

            if (oldVerticalScrollbar != newVerticalScrollbar)
            {
                _analytics?.EventTrack(AnalyticsCategory.Settings, $"VerticalScrollbar_{(newVerticalScrollbar ? "ON" : "OFF")}");
            }

            if (oldShowVerticalScrollbarOnLeft != newShowVerticalScrollbarOnLeft)
            {
                _analytics?.EventTrack(AnalyticsCategory.Settings, $"ShowVerticalScrollbarOnLeft_{(newShowVerticalScrollbarOnLeft ? "ON" : "OFF")}");
            }
        }

        public bool ReverseMouseWheelWhenZooming { get; set; }

        public bool EnableHorizontalMouseWheel
        {
            get => _enableHorizontalMouseWheel;
            set
            {
                // While the option is enabled the value is taken as given. While it is disabled,
                // any assignment, true included, only turns a set flag off, so the wheel is never
                // on while its option is disabled.
                if (EnableHorizontalMouseWheelEnabled)
                {
                    if (_enableHorizontalMouseWheel != value)
                    {
                        _enableHorizontalMouseWheel = value;
                        RaisePropertyChanged(nameof(EnableHorizontalMouseWheel));
                    }
                }
                else if (_enableHorizontalMouseWheel)
                {
                    _enableHorizontalMouseWheel = false;
                    RaisePropertyChanged(nameof(EnableHorizontalMouseWheel));
                }
            }
        }

        public bool EnableHorizontalMouseWheelEnabled
        {
            get => _enableHorizontalMouseWheelEnabled;
            set
            {
                if (_enableHorizontalMouseWheelEnabled != value)
                {
                    _enableHorizontalMouseWheelEnabled = value;
                    RaisePropertyChanged(nameof(EnableHorizontalMouseWheelEnabled));
                }
            }
        }

        public bool EnableHorizontalScrollBar
        {
            get => _enableHorizontalScrollbar;
            set
            {
                // Turning the scrollbar off clears the wheel flag and then disables its option;
                // turning it on enables the option again but leaves the wheel flag off.
                if (_enableHorizontalScrollbar != value)
                {
                    _enableHorizontalScrollbar = value;
                    if (!_enableHorizontalScrollbar)
                    {
                        EnableHorizontalMouseWheel = false;
                    }
                    if (EnableHorizontalMouseWheelEnabled != _enableHorizontalScrollbar)
                    {
                        EnableHorizontalMouseWheelEnabled = _enableHorizontalScrollbar;
                    }
                }
            }
        }

        public bool EnableVerticalScrollBar
        {
            get => _enableVerticalScrollbar;
            set
            {
                // No change check and no notification: every assignment recomputes the left-side
                // enable flag, which is false in full screen whatever the value.
                _enableVerticalScrollbar = value;

                ShowVerticalScrollbarOnLeftEnabled = value && !Redline.FullScreen;
            }
        }

        /// <summary>
        /// LoadSettings sets this from the full-screen state; it has no effect on
        /// EnableHorizontalScrollBar by itself.
        /// </summary>
        public bool EnableHorizontalScrollBarEnabled { get; set; }

        public bool ShowVerticalScrollbarOnLeft
        {
            get => _showVerticalScrollbarOnLeft;
            set
            {
                if (_showVerticalScrollbarOnLeft != value)
                {
                    _showVerticalScrollbarOnLeft = value;
                    RaisePropertyChanged(nameof(ShowVerticalScrollbarOnLeft));
                }
            }
        }

        public bool ShowVerticalScrollbarOnLeftEnabled
        {
            get => _showVerticalScrollbarOnLeftEnabled;
            set
            {
                if (_showVerticalScrollbarOnLeftEnabled != value)
                {
                    _showVerticalScrollbarOnLeftEnabled = value;
                    RaisePropertyChanged(nameof(ShowVerticalScrollbarOnLeftEnabled));
                }

                // Runs even when the value did not change, so assigning false always clears the
                // left-side option.
                if (!_showVerticalScrollbarOnLeftEnabled)
                {
                    ShowVerticalScrollbarOnLeft = false;
                }
            }
        }

        public bool LockPanningInFitWidth { get; set; }

        public bool SynchronizeViews { get; set; }

        public bool Enable3DMouse { get; set; }

        public bool EnableAccessMenusViaKeyboardAccelerators { get; set; }

        public int SelectedSensitivity { get; set; }

        public int MaxSensitivity { get; private set; }

        public int MinSensitivity { get; private set; }

        public DropDownItem<MouseWheelZoomEnum> SelectedSinglePageMode { get; set; }

        /// <summary>
        /// Static lists shared by all instances; the single-page and continuous lists offer the
        /// same two choices but hold separate item objects.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<MouseWheelZoomEnum>> _singlePageMode = new List<DropDownItem<MouseWheelZoomEnum>>
        {
            new DropDownItem<MouseWheelZoomEnum>(MouseWheelZoomEnum.Scroll, CoreLoc.Translated.StrScroll),
            new DropDownItem<MouseWheelZoomEnum>(MouseWheelZoomEnum.Zoom, CoreLoc.Translated.StrToolStripZoom)
        };

        private static readonly List<DropDownItem<MouseWheelZoomEnum>> _continuousMode = new List<DropDownItem<MouseWheelZoomEnum>>
        {
            new DropDownItem<MouseWheelZoomEnum>(MouseWheelZoomEnum.Scroll, CoreLoc.Translated.StrScroll),
            new DropDownItem<MouseWheelZoomEnum>(MouseWheelZoomEnum.Zoom, CoreLoc.Translated.StrToolStripZoom)
        };

        public IEnumerable<DropDownItem<MouseWheelZoomEnum>> SinglePageMode => _singlePageMode;

        public DropDownItem<MouseWheelZoomEnum> SelectedContinuousMode { get; set; }

        public IEnumerable<DropDownItem<MouseWheelZoomEnum>> ContinuousMode => _continuousMode;

        public DropDownItem<SynchronizeViewsModeEnum> SelectedMode { get; set; }

        /// <summary>
        /// Document and Page are the only synchronization modes offered; a stored mode outside them
        /// leaves SelectedMode null.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<SynchronizeViewsModeEnum>> _mode = new List<DropDownItem<SynchronizeViewsModeEnum>>
        {
            new DropDownItem<SynchronizeViewsModeEnum>(SynchronizeViewsModeEnum.Document, CoreLoc.Translated.StrDocument),
            new DropDownItem<SynchronizeViewsModeEnum>(SynchronizeViewsModeEnum.Page, CoreLoc.Translated.StrPage)
        };

        public IEnumerable<DropDownItem<SynchronizeViewsModeEnum>> Mode => _mode;
    }
}
