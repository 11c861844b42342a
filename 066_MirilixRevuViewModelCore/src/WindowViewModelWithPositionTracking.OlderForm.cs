/*
 * Window view model that computes an initial dialog size and position once, in its constructor. It
 * reads the screen DPI and converts the screen's working area and the application's main window
 * into 96-DPI units. It then caps the preferred size to the working area, derives minimum sizes,
 * centers the dialog on the application window with optional shifts, and pushes it back inside the
 * working area. The results are exposed as change-notifying properties that a view can bind and
 * update.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Util;

namespace Mirilix.Revu.ViewModel.Core
{
    public class WindowViewModelWithPositionTracking : WindowViewModel
    {
	    public WindowViewModelWithPositionTracking(
            double pPreferedWidth,
            double pPreferedHeight,
            double pMinScaleFactor, 
            IntPtr pApplicationHandle,
            double pRightShift = 0.0,
            double pDownShift = 0.0)
            : base()
	    {
            _windowState = WindowState.Normal;
            _dialogHeight = pPreferedHeight;
		    _dialogWidth = pPreferedWidth;
		    // Clamps the factor to between 0.25 and 1; for example, 0.1 becomes 0.25 and 2 becomes
		    // 1.
		    _MinScaleFactor = Math.Max(Math.Min(pMinScaleFactor, 1), 0.25);
            _dialogTop = 0;
            _dialogLeft = 0;
            var s = FormsUtil.ScreenDPI;
            // Scale relative to 96 DPI; for example, 144 DPI gives 1.5, and dividing pixel values
            // by it gives device-independent units.
            _windowScaleX = (float)s.Width / 96;
            _windowScaleY = (float)s.Height / 96;

            var screen = Screen.FromHandle(pApplicationHandle);
            BBRectangleF screenRect = (BBRectangleF) screen.Bounds.ToBB();
            BBRectangleF.Scale(screenRect, (float)(1.0 / WindowScaleX), (float)(1.0 / WindowScaleY));

            BBRectangleF screenWorkingAreaRect = (BBRectangleF) screen.WorkingArea.ToBB();
            screenWorkingAreaRect = BBRectangleF.Scale(screenWorkingAreaRect, (float)(1.0 / WindowScaleX), (float)(1.0 / WindowScaleY));

            BBRectangleF appWindowRect = GetMainWindowRect(pApplicationHandle);

            // The preferred size never exceeds the working area, so the later edge checks can fit
            // the dialog fully inside it.
            _dialogHeight = Math.Min(_dialogHeight, screenWorkingAreaRect.Height);
            _dialogWidth = Math.Min(_dialogWidth, screenWorkingAreaRect.Width);

            // Example: height 800 with factor 0.5 gives a minimum of 400, capped by the working
            // area height.
            _dialogMinHeight = Math.Min(_MinScaleFactor * _dialogHeight, screenWorkingAreaRect.Height);
            _dialogMinWidth = Math.Min(_MinScaleFactor * _dialogWidth, screenWorkingAreaRect.Width);

            // center on application
            _dialogLeft = appWindowRect.Left + (appWindowRect.Width - _dialogWidth) / 2 + pRightShift;
            // Example: app window top 100 and height 900 with dialog height 500 gives top 100 +
            // 200, plus the down shift.
            _dialogTop = appWindowRect.Top + (appWindowRect.Height - _dialogHeight) / 2 + pDownShift;

            // Each check reads this rectangle as it was before any adjustment. Because the size
            // already fits the working area, at most one check of each vertical or horizontal pair
            // can trigger, and moving to an edge keeps the dialog inside.
            BBRectangleF dialogRect = new BBRectangleF((float)_dialogLeft, (float)_dialogTop, (float)_dialogWidth, (float)_dialogHeight);
            if (dialogRect.Bottom > screenWorkingAreaRect.Bottom) 
                _dialogTop = screenWorkingAreaRect.Bottom - _dialogHeight;
            if (dialogRect.Top < screenWorkingAreaRect.Top) 
                _dialogTop = screenWorkingAreaRect.Top;
            if (dialogRect.Right > screenWorkingAreaRect.Right) 
                _dialogLeft = screenWorkingAreaRect.Right - _dialogWidth;
            if (dialogRect.Left < screenWorkingAreaRect.Left) 
                _dialogLeft = screenWorkingAreaRect.Left;

        }

        /// <summary>
        /// Returns the application window rectangle in device-independent units, trying the WPF
        /// main window first and then the form that owns the handle.
        /// </summary>
        private BBRectangleF GetMainWindowRect(IntPtr pApplicationHandle)
        {
            // A WPF main window already reports device-independent units, so its bounds are used
            // without scaling.
            var appMainWindow = System.Windows.Application.Current.MainWindow;
            BBRectangleF appWindowRect = BBRectangleF.Empty;
            if (appMainWindow != null)
            {
                PDFUtil.Report.Msg("WindowVMWithPositionTracking - WPF main window");
                appWindowRect = new BBRectangleF((float)appMainWindow.Left, (float)(appMainWindow.Top), (float)appMainWindow.Width, (float)appMainWindow.Height);
            }
            else
            {
                PDFUtil.Report.Msg("WindowVMWithPositionTracking - WinForms main window");
                // Falls back to the default area if the handle does not belong to a WinForms control,
                // because FromHandle then returns null.
                var control = Control.FromHandle(pApplicationHandle);
                var myForm = control != null ? control.FindForm() : null;
                if (myForm != null)
                {
                    appWindowRect = (BBRectangleF) myForm.Bounds.ToBB();
                    // WinForms bounds are in pixels and are divided by the DPI scale to match the
                    // working area units.
                    appWindowRect = BBRectangleF.Scale(appWindowRect, (float)(1.0 / WindowScaleX), (float)(1.0 / WindowScaleY));
                }
                else
                {
                    // Last resort: a 1000 by 700 area at the origin, used when no form is found.
                    appWindowRect = new BBRectangleF(0, 0, 1000, 700);
                }
            }
            return appWindowRect;
        }

	    public double WindowScaleX { get { return _windowScaleX; } }
        public double WindowScaleY { get { return _windowScaleY; } }

        /// <summary>
        /// Each dialog property raises a change notification only when the value actually changes.
        /// </summary>
        public double DialogHeight
        {
            get { return _dialogHeight; }
            set
            {
                if (_dialogHeight != value)
                {
                    _dialogHeight = value;
                    RaisePropertyChanged("DialogHeight");
                }
            }
        }

        public double DialogWidth
        {
            get { return _dialogWidth; }
            set
            {
                if (_dialogWidth != value)
                {
                    _dialogWidth = value;
                    RaisePropertyChanged("DialogWidth");
                }
            }
        }

        public double DialogTop
        {
            get { return _dialogTop; }
            set
            {
                if (_dialogTop != value)
                {
                    _dialogTop = value;
                    RaisePropertyChanged("DialogTop");
                }
            }
        }

        public double DialogLeft
        {
            get { return _dialogLeft; }
            set
            {
                if (_dialogLeft != value)
                {
                    _dialogLeft = value;
                    RaisePropertyChanged("DialogLeft");
                }
            }
        }

        public double DialogMinHeight
        {
            get { return _dialogMinHeight; }
            set
            {
                if (_dialogMinHeight != value)
                {
                    _dialogMinHeight = value;
                    RaisePropertyChanged("DialogMinHeight");
                }
            }
        }

        public double DialogMinWidth
        {
            get { return _dialogMinWidth; }
            set
            {
                if (_dialogMinWidth != value)
                {
                    _dialogMinWidth = value;
                    RaisePropertyChanged("DialogMinWidth");
                }
            }
        }

        public WindowState WindowState
        {
            get { return _windowState; }
            set
            {
                if (_windowState != value)
                {
                    _windowState = value;
                    RaisePropertyChanged("WindowState");
                }
            }
        }


        private WindowState _windowState;

        private double _dialogHeight;
        private double _dialogWidth;
        private double _MinScaleFactor;
        private double _dialogMinHeight;
        private double _dialogMinWidth;
        private double _dialogTop;
        private double _dialogLeft;
        private double _windowScaleX;
        private double _windowScaleY;
    }
}
