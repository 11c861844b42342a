/*
 * Close, maximize/restore and minimize buttons for a custom-framed window. Each button acts only
 * when the left button is pressed and released on it without the pointer leaving in between; this
 * is tracked by one flag per button. The visibility and enablement properties are computed from
 * the parent window's WindowState and ResizeMode, and the StateChanged handler raises change
 * notifications so bound XAML refreshes. The ParentWindow setter moves the StateChanged handler
 * and registers the window with a WindowStateHelper. Destroy unregisters the helper and removes
 * the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Mirilix.Windows.UI.Controls.CustomFrame
{
    /// <summary>
    /// Interaction logic for TitleBarButtons.xaml
    /// </summary>
    public partial class TitleBarButtons : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Registered with each non-null window assigned to ParentWindow, and unregistered in
        /// Destroy.
        /// </summary>
        private WindowStateHelper m_oStateHelper = new WindowStateHelper();

        private Window m_oParentWindow;

        public TitleBarButtons()
        {
            InitializeComponent();
            // XAML bindings resolve the visibility and CanMaximize properties against this
            // control.
            this.DataContext = this;
        }

        public void Destroy()
        {
            // Destroy also removes the StateChanged handler, so the window no longer holds a
            // reference to this control afterwards.
            m_oStateHelper.UnregisterWindow();
            if (m_oParentWindow != null)
            {
                m_oParentWindow.StateChanged -= ParentWindow_StateChanged;
            }
        }
        

        public Window ParentWindow
        {
            get
            {
                return m_oParentWindow;
            }
            set
            {
                if (m_oParentWindow != null)
                {
                    // The handler is detached from the old window first, so a replaced window no
                    // longer raises events into this control.
                    m_oParentWindow.StateChanged -= ParentWindow_StateChanged;
                }
                m_oParentWindow = value;
                // Assigning null keeps the old helper registration in place; the StateChanged
                // handler is moved from the previous window to the new one.
                if (m_oParentWindow != null)
                {
                    m_oStateHelper.RegisterWindow(m_oParentWindow);
                    m_oParentWindow.StateChanged += ParentWindow_StateChanged;

                    // Only the ResizeMode-based properties are refreshed here. The
                    // maximize/restore glyphs refresh on the next StateChanged.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MaxMinButtonVisibility"));
                        PropertyChanged(this, new PropertyChangedEventArgs("CanMaximize"));
                    }
                }
            }
        }

        
        private void ParentWindow_StateChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("MaximizeMaxVisibility"));
                PropertyChanged(this, new PropertyChangedEventArgs("MaximizeNormalVisibility"));
                PropertyChanged(this, new PropertyChangedEventArgs("MaxMinButtonVisibility"));
                PropertyChanged(this, new PropertyChangedEventArgs("CanMaximize"));
            }
        }

        /// <summary>
        /// Returns Visible when the window is Normal or there is no window, and Hidden otherwise.
        /// Hidden, unlike Collapsed, keeps the element's layout space.
        /// </summary>
        public Visibility MaximizeMaxVisibility
        {
            get
            {
                if (ParentWindow != null)
                {
                    if (ParentWindow.WindowState == WindowState.Normal)
                    {
                        return Visibility.Visible;
                    }
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns Visible only for a maximized window. For example, a minimized window gets Hidden
        /// from both this property and MaximizeMaxVisibility.
        /// </summary>
        public Visibility MaximizeNormalVisibility
        {
            get
            {
                if (ParentWindow != null)
                {
                    if (ParentWindow.WindowState == WindowState.Maximized)
                    {
                        return Visibility.Visible;
                    }
                    return Visibility.Hidden;
                }
                return Visibility.Hidden;
            }
        }

        #region Window Mouse Over Events

        /// <summary>
        /// NoResize collapses the maximize and minimize buttons. Every other ResizeMode, and a
        /// missing window, shows them.
        /// </summary>
        public Visibility MaxMinButtonVisibility
        {
            get
            {
                if (ParentWindow != null)
                {
                    if (ParentWindow.ResizeMode == ResizeMode.NoResize)
                    {
                        return Visibility.Collapsed;
                    }
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Only ResizeMode.CanMinimize disables maximize. NoResize returns true, but
        /// MaxMinButtonVisibility already collapses those buttons in that mode.
        /// </summary>
        public bool CanMaximize
        {
            get
            {

                if (ParentWindow != null)
                {
                    if (ParentWindow.ResizeMode == ResizeMode.CanMinimize)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Each flag is set on press and cleared on MouseLeave, so a release counts as a click only
        /// if the pointer stayed over that button since the press.
        /// </summary>
        bool m_bMouseDownOnClose = false;
        bool m_bMouseDownOnMax = false;
        bool m_bMouseDownOnMin = false;

        private void BtnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bMouseDownOnClose = true;
        }

        private void BtnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_bMouseDownOnClose)
            {
                if (ParentWindow != null)
                {
                    m_oParentWindow.Close();
                }
            }
        }

        private void BtnClose_MouseLeave(object sender, MouseEventArgs e)
        {
            m_bMouseDownOnClose = false;
        }

        private void BtnMaximize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bMouseDownOnMax = true;
        }

        private void BtnMaximize_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_bMouseDownOnMax == true)
            {
                // Cleared before acting, so a second release without a new press does nothing.
                m_bMouseDownOnMax = false;
                if (ParentWindow != null)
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
            }
        }

        /// <summary>
        /// Leaving the button cancels a pending press. Pressing, dragging out and releasing
        /// therefore does not maximize.
        /// </summary>
        private void BtnMaximize_MouseLeave(object sender, MouseEventArgs e)
        {
            m_bMouseDownOnMax = false;
        }

        private void BtnMinimize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bMouseDownOnMin = true;
        }

        private void BtnMinimize_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_bMouseDownOnMin == true)
            {
                m_bMouseDownOnMin = false;
                if (ParentWindow != null)
                {
                    ParentWindow.WindowState = WindowState.Minimized;
                }
            }
        }

        private void BtnMinimize_MouseLeave(object sender, MouseEventArgs e)
        {
            m_bMouseDownOnMin = false;
        }

        #endregion


    }
}
