/*
 * Edge or corner handle that resizes its parent window. Hovering sets the window's cursor to the
 * double arrow matching ResizeDirection, and a left press hands the resize to Windows through
 * WM_SYSCOMMAND. The parent window is found at Loaded by walking to the root of the visual tree.
 * Until then, or if that root is not a Window, every handler does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.UI.Controls.CustomFrame
{
    /// <summary>
    /// Interaction logic for WindowResizeBorder.xaml
    /// </summary>
    public partial class WindowResizeBorder : UserControl
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
  	    private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
  	    /// <summary>
  	    /// SC_SIZE is 0xF000. The enum's numeric value is added to it, so the enum members must
  	    /// match the edge codes Windows reads from the low bits; a member with value 2 would send
  	    /// 0xF002.
  	    /// </summary>
  	    private const int WM_SYSCOMMAND = 0x112;
	    private const int SC_RESIZE = 0xF000;

        Window m_oParentWindow;
        /// <summary>
        /// Used when ResizeDirection is never set.
        /// </summary>
        WindowBorderResizeDirection m_eResizeDirection = WindowBorderResizeDirection.Right;

        public WindowResizeBorder()
        {
            InitializeComponent();
        }
        
        public WindowBorderResizeDirection ResizeDirection
        {
            get
            {
                return m_eResizeDirection;
            }
            set
            {
                m_eResizeDirection = value;
            }
        }

        private void ResizeHandle_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_oParentWindow != null)
            {
                switch (ResizeDirection)
                {
                    case WindowBorderResizeDirection.Left:
                    case WindowBorderResizeDirection.Right:
                        // The cursor is set on the window, not on the handle, so it shows over all
                        // of the window's content until MouseLeave resets it.
                        m_oParentWindow.Cursor = Cursors.SizeWE;
                        break;

                    case WindowBorderResizeDirection.Top:
                    case WindowBorderResizeDirection.Bottom:
                        m_oParentWindow.Cursor = Cursors.SizeNS;
                        break;

                    case WindowBorderResizeDirection.TopLeft:
                    case WindowBorderResizeDirection.BottomRight:
                        m_oParentWindow.Cursor = Cursors.SizeNWSE;
                        break;

                    case WindowBorderResizeDirection.TopRight:
                    case WindowBorderResizeDirection.BottomLeft:
                        m_oParentWindow.Cursor = Cursors.SizeNESW;
                        break;
                }

            }
        }

        private void ResizeHandle_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_oParentWindow != null)
            {
                // Resets to Arrow rather than restoring any cursor the window had before the
                // hover.
                m_oParentWindow.Cursor = Cursors.Arrow;
            }
        }

        private void ResizeHandle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_oParentWindow != null)
            {
                ResizeWindow(m_eResizeDirection);
            }
        }

        private void ResizeWindow(WindowBorderResizeDirection pDirection)
        {
            // SendMessage is synchronous and returns once the native resize loop ends.
            SendMessage(new System.Windows.Interop.WindowInteropHelper(m_oParentWindow).Handle, (uint)WM_SYSCOMMAND, (IntPtr)(SC_RESIZE + (int)pDirection), IntPtr.Zero);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject parent = this;
            DependencyObject previousParent = null;
            // After the loop, previousParent holds the topmost ancestor, or null if this control
            // has no parent.
            while ((parent = VisualTreeHelper.GetParent(parent)) != null)
            {
                previousParent = parent;
            }

            if (previousParent != null && previousParent is Window)
            {
                m_oParentWindow = previousParent as Window;
            }
        }
    }
}
