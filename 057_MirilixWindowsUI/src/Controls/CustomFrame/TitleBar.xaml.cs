/*
 * Title bar control that drives its parent window. A left drag starts the native caption move, a
 * double-click toggles maximized, and a right-click shows the window's system menu. The parent
 * window comes from the ParentWindow setter or, at Loaded, from a walk to the root of the visual
 * tree. Setting it forwards the window to TitleBarButtons and refreshes WindowTitle and
 * WindowIcon, which are read straight from the window. Destroy forwards to
 * TitleBarButtons.Destroy, which removes that control's StateChanged handler from the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Mirilix.Windows.UI.Controls.CustomFrame
{
    /// <summary>
    /// Interaction logic for TitleBar.xaml
    /// </summary>
    public partial class TitleBar : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// WM_NCLBUTTONDOWN with HT_CAPTION tells Windows that a left press landed on the caption,
        /// and Windows then runs its standard window move.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int HT_CAPTION = 0x0002;

        /// <summary>
        /// WM_SYSCOMMAND carries a system-menu command id in wParam. The three ids below are
        /// SC_CLOSE, SC_MAXIMIZE and SC_MINIMIZE.
        /// </summary>
        private const uint WM_SYSCOMMAND = 0x112;
        private const int MENU_CLOSE = 0xF060;
        private const int MENU_MAXIMIZE = 0xF030;
        private const int MENU_MINIMIZE = 0xF020;

        /// <summary>
        /// TPM_RETURNCMD makes TrackPopupMenuEx return the chosen id instead of posting WM_COMMAND.
        /// It returns 0 when the menu is dismissed.
        /// </summary>
        uint TPM_RETURNCMD = 0x0100;
        uint TPM_LEFTALIGN = 0x0000;

        Window m_oParentWindow = null;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);


        public TitleBar()
        {
            InitializeComponent();
            // Bindings in the XAML resolve WindowTitle and WindowIcon against this control.
            this.DataContext = this;
        }

        public void Destroy()
        {
            TitleBarButtons.Destroy();
        }

        public Window ParentWindow 
        { 
            get
            {
                return m_oParentWindow;
            }
            set
            {
                m_oParentWindow = value;
                TitleBarButtons.ParentWindow = m_oParentWindow;

                // WindowTitle and WindowIcon are computed from the window, and these notifications
                // are raised only when ParentWindow is set.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("WindowTitle"));
                    PropertyChanged(this, new PropertyChangedEventArgs("WindowIcon"));
                }
            }

        }

        public string WindowTitle
        {
            get
            {
                if (m_oParentWindow != null)
                {
                    return m_oParentWindow.Title;
                }
                return "";
            }
        }

        public ImageSource WindowIcon
        {
            get
            {
                if (m_oParentWindow != null)
                {
                    return m_oParentWindow.Icon;
                }
                return null;
            }
        }

        private void TitleBarRect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && ParentWindow != null)
            {
                // A ClickCount of 2 is a double-click. It toggles between maximized and normal,
                // and a minimized window goes to maximized.
                if (e.ClickCount == 2)
                {
                    if (ParentWindow.WindowState == WindowState.Maximized)
                    {
                        ParentWindow.WindowState = WindowState.Normal;
                    }
                    else
                    {
                        ParentWindow.WindowState = WindowState.Maximized;
                    }
                }
                else
                {
                    // WPF's mouse capture from this press is released before the message, so the
                    // native caption drag can take the mouse.
                    ReleaseCapture();
                    // SendMessage is synchronous, so this call returns once the move loop has
                    // ended.
                    SendMessage(new System.Windows.Interop.WindowInteropHelper(ParentWindow).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
                }
            }
        }

        private void TitleBarRect_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right && ParentWindow != null)
            {
                // TrackPopupMenuEx needs screen coordinates, so the click point is converted from
                // control coordinates.
                Point mousePos = TitleBarRect.PointToScreen(e.GetPosition(TitleBarRect));
                // Passing false to GetSystemMenu returns the window's current system menu rather
                // than resetting it. The TPM_RETURNCMD flag makes the selected id come back as the
                // return value.
                uint command = (uint)TrackPopupMenuEx(GetSystemMenu(new System.Windows.Interop.WindowInteropHelper(ParentWindow).Handle, false), TPM_LEFTALIGN | TPM_RETURNCMD, (int)mousePos.X, (int)mousePos.Y, (new System.Windows.Interop.WindowInteropHelper(ParentWindow).Handle), IntPtr.Zero);

                // Note - window has taken care of most system messages, just handling the ones for maximizing/minimizing/closing here
                switch (command)
                {
                    case MENU_MAXIMIZE:
                        ParentWindow.WindowState = WindowState.Maximized;
                        break;
                    case MENU_MINIMIZE:
                        ParentWindow.WindowState = WindowState.Minimized;
                        break;
                    case MENU_CLOSE:
                        ParentWindow.Close();
                        break;
                    // Other ids, such as restore, move or size, are posted so the window's own
                    // handling runs them after this handler returns.
                    default:
                        // If not handled here post a message back to the window so it's default sys message handling can take care of it
                        PostMessage(new System.Windows.Interop.WindowInteropHelper(ParentWindow).Handle, WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
                        break;
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ParentWindow == null)
            {
                // No parent window explicitly assigned, try to find it when this control has been loaded
                DependencyObject oVisual = this;
                DependencyObject oPreviousVisual = null;
                // When the loop ends, oPreviousVisual holds the topmost ancestor. It stays null if
                // this control has no parent.
                while((oVisual = VisualTreeHelper.GetParent(oVisual)) != null)
                {
                    oPreviousVisual = oVisual;
                }

                // If the root is not a Window, ParentWindow stays null and every mouse handler
                // does nothing.
                if (oPreviousVisual != null && oPreviousVisual is Window)
                {
                    this.ParentWindow = oPreviousVisual as Window;
                }
            }
        }
    }
}
