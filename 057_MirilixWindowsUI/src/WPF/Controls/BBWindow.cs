/*
 * A Window with its own default style, bindable properties for title-bar content, caption-button
 * visibility, resizing and a drop shadow, and command bindings that send the standard system
 * commands to SystemCommands. When the window is maximized, the StateChanged handler caps MinWidth
 * and MinHeight at the nearest monitor's work area and moves the window onto that area with Win32
 * calls; on return to Normal the saved minimums come back. ShowDialog overloads accept a native
 * handle, a WinForms owner or a WPF owner, and an attached ClosingCommand defaults to closing the
 * window that holds its command parameter.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBWindow : Window
    {
        /// <summary>
        /// Flag for MonitorFromWindow that picks the monitor nearest the window when the window
        /// lies on none.
        /// </summary>
        private const int MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);
        [DllImport("user32.dll")]
        public static extern bool GetMonitorInfo(IntPtr hmonitor, User32.MONITORINFO monitorInfo);
        [DllImport("user32.dll", SetLastError=true)] 
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        //3rd party styling dependency properties
        public static readonly DependencyProperty TitleBarContentProperty =
            DependencyProperty.Register(
                nameof(TitleBarContent),
                typeof(object),
                typeof(BBWindow));

        public static readonly DependencyProperty TitleBarContentTemplateProperty =
            DependencyProperty.Register(
                nameof(TitleBarContentTemplate),
                typeof(DataTemplate),
                typeof(BBWindow));

        public static readonly DependencyProperty MinimizeButtonVisibilityProperty =
            DependencyProperty.Register(
                nameof(MinimizeButtonVisibility),
                typeof(Visibility),
                typeof(BBWindow),
                new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty MaximizeRestoreButtonVisibilityProperty =
            DependencyProperty.Register(
                nameof(MaximizeRestoreButtonVisibility),
                typeof(Visibility),
                typeof(BBWindow),
                new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register(
                nameof(CloseButtonVisibility),
                typeof(Visibility),
                typeof(BBWindow),
                new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty AllowResizeProperty =
            DependencyProperty.Register(
                nameof(AllowResize),
                typeof(bool),
                typeof(BBWindow),
                new FrameworkPropertyMetadata(true));

        protected internal void BBWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                //Save the current minimum WxH
                if (!_minSizeSaved)
                {
                    _currentMinHeight = MinHeight;
                    _currentMinWidth = MinWidth;
                }
                _minSizeSaved = true;

                //get monitor information
                var monitor = MonitorFromWindow(new WindowInteropHelper(this).Handle, MONITOR_DEFAULTTONEAREST);
                var monitorInfo = new User32.MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);

                //Set the new minimum WxH <= desktop size
                var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                var workHeight = monitorInfo.rcWork.Height * fromDevice.M22;
                var workWidth = monitorInfo.rcWork.Width * fromDevice.M11;
                // Minimums only shrink: a MinHeight of 800 against a 693-unit work area becomes
                // 693, while a MinHeight of 400 is left alone.
                if (MinHeight > workHeight) MinHeight = workHeight;
                if (MinWidth > workWidth) MinWidth = workWidth;

                //Move the window to the desktop location, needed for multi-monitor setups
                MoveWindow(new WindowInteropHelper(this).Handle, monitorInfo.rcWork.left, monitorInfo.rcWork.top, monitorInfo.rcWork.Width, monitorInfo.rcWork.Height, false);
            }
            else if (WindowState == WindowState.Normal && _minSizeSaved)
            {
                MinWidth = _currentMinWidth;
                MinHeight = _currentMinHeight;
                _minSizeSaved = false;
            }
        }

        public BBWindow()
        {
            // Applies the style as a dynamic resource whose key is the default style key, set by
            // the static constructor to typeof(BBWindow), so a resource under that key is applied
            // and later replacements of it take effect.
            SetResourceReference(StyleProperty, GetValue(DefaultStyleKeyProperty));
            StateChanged += BBWindow_StateChanged;

            // Routes the four standard caption commands, when raised inside this window, to the
            // matching SystemCommands call on this window.
            CommandBindings.Add(
                new CommandBinding(
                    SystemCommands.CloseWindowCommand,
                    (sender, args) => SystemCommands.CloseWindow(this)));

            CommandBindings.Add(
                new CommandBinding(
                    SystemCommands.MaximizeWindowCommand,
                    (sender, args) => SystemCommands.MaximizeWindow(this)));

            CommandBindings.Add(
                new CommandBinding(
                    SystemCommands.MinimizeWindowCommand,
                    (sender, args) => SystemCommands.MinimizeWindow(this)));

            CommandBindings.Add(
                new CommandBinding(
                    SystemCommands.RestoreWindowCommand,
                    (sender, args) => SystemCommands.RestoreWindow(this)));
        }

        static BBWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BBWindow),
                new FrameworkPropertyMetadata(
                    typeof(BBWindow)));
        }

        /// <summary>
        /// Shows the window modally over a native owner window (a WinForms form's handle).
        /// </summary>
        public bool? ShowDialog(IntPtr pOwner)
        {
            // Sets the native owner before showing; IntPtr.Zero leaves the window unowned.
            new WindowInteropHelper(this).Owner = pOwner;
            return ShowDialog();
        }

        /// <summary>
        /// Shows the window modally over a WinForms owner; without one it shows unowned.
        /// </summary>
        public bool? ShowDialog(System.Windows.Forms.IWin32Window pOwner)
        {
            return ShowDialog(pOwner?.Handle ?? IntPtr.Zero);
        }

        /// <summary>
        /// Shows the window modally over another WPF window.
        /// </summary>
        public bool? ShowDialog(Window pOwner)
        {
            Owner = pOwner;
            return ShowDialog();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unhooks the handler attached in the constructor.
            StateChanged -= BBWindow_StateChanged;
            base.OnClosed(e);
        }

        /// <summary>
        /// Default value of the attached ClosingCommand, shared by all windows: a DependencyObject
        /// parameter is passed to FindAncestor&lt;Window&gt; and the window returned, if any, is
        /// closed; any other parameter does nothing.
        /// </summary>
        private static readonly ICommand DefaultClosingCommand = new RelayCommand<object>(
            args =>
            {
                if (args is DependencyObject obj && obj.FindAncestor<Window>() is { } wnd)
                {
                    SystemCommands.CloseWindow(wnd);
                }
            });

        /// <summary>
        /// Registered as attached, so the accessors below take any Window, not only a BBWindow; a
        /// window with no value set returns DefaultClosingCommand.
        /// </summary>
        public static readonly DependencyProperty ClosingCommandProperty =
            DependencyProperty.RegisterAttached(
                "ClosingCommand",
                typeof(ICommand),
                typeof(BBWindow),
                new UIPropertyMetadata(DefaultClosingCommand));

        public static ICommand GetClosingCommand(Window ctrl) =>
            (ICommand)ctrl.GetValue(ClosingCommandProperty);

        public static void SetClosingCommand(Window ctrl, ICommand value) =>
            ctrl.SetValue(ClosingCommandProperty, value);

        /// <summary>
        /// The minimums saved just before maximizing; meaningful only while _minSizeSaved is true.
        /// </summary>
        private double _currentMinHeight;
        private double _currentMinWidth;
        private bool _minSizeSaved;

        // Dependency properties
        public object TitleBarContent
        {
            get => GetValue(TitleBarContentProperty);
            set => SetValue(TitleBarContentProperty, value);
        }

        public DataTemplate TitleBarContentTemplate
        {
            get => (DataTemplate)GetValue(TitleBarContentTemplateProperty);
            set => SetValue(TitleBarContentTemplateProperty, value);
        }

        public Visibility MinimizeButtonVisibility
        {
            get => (Visibility)GetValue(MinimizeButtonVisibilityProperty);
            set => SetValue(MinimizeButtonVisibilityProperty, value);
        }

        public Visibility MaximizeRestoreButtonVisibility
        {
            get => (Visibility)GetValue(MaximizeRestoreButtonVisibilityProperty);
            set => SetValue(MaximizeRestoreButtonVisibilityProperty, value);
        }

        public Visibility CloseButtonVisibility
        {
            get => (Visibility)GetValue(CloseButtonVisibilityProperty);
            set => SetValue(CloseButtonVisibilityProperty, value);
        }

        public bool AllowResize
        {
            get => (bool)GetValue(AllowResizeProperty);
            set => SetValue(AllowResizeProperty, value);
        }
        /// <summary>
        /// Off by default; the class only stores the value.
        /// </summary>
        public static readonly DependencyProperty ShowDropShadowProperty = DependencyProperty.Register(
            nameof(ShowDropShadow),
            typeof(bool),
            typeof(BBWindow),
            new PropertyMetadata(false));

        public bool ShowDropShadow
        {
            get => (bool)GetValue(ShowDropShadowProperty);
            set => SetValue(ShowDropShadowProperty, value);
        }
    }
}
