using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using BBColor = Mirilix.Core.Graphics.BBColor;
using BBPoint = Mirilix.Core.Graphics.BBPoint;
using Application = System.Windows.Application;
using DradeZa.Util;

namespace Mirilix.Revu.ViewModel.Core
{
	/// <summary>
	/// Dialog position and size are kept in 96-DPI units, matching WPF window coordinates. The
	/// working-area limits are applied only once, in the constructor.
	/// </summary>
	public class WindowViewModelWithPositionTracking : WindowViewModel
	{   //  It applies to wpf window dialogs that present themselves centered over the application
		//  main window, there are a few initial parameters that manage two levels of desired size:
		//  "prefered" and "minimum", the width and height,
		//  and the dialog is kept inside the working area of the screen that holds the main window

        #region public/protected/private fields

        /// <summary>
        /// some parameter setting must have default values
        /// </summary>
        /// <param name="pPreferedWidth"></param>
        /// <param name="pPreferedHeight"></param>
        /// <param name="pMinScaleFactor"></param> clamped to [0.25 --> 1.00]
        /// <param name="pApplicationHandle"></param> serve to obtain the working(screen) area constrain to the dialog
        /// <param name="pRightShift"></param> in Pixels
        /// <param name="pDownShift"></param> in Pixels

        private WindowState  _windowState;
		private double _dialogHeight;
		private double _dialogWidth;
		private double _MinScaleFactor;
		private double _dialogMinHeight;
		private double _dialogMinWidth;
		private double _dialogTop;				
		private double _dialogLeft;
    private double _windowScaleX;
    private double _windowScaleY;

        #endregion

        #region constructors

        public WindowViewModelWithPositionTracking( double pPreferedWidth, double pPreferedHeight, double pMinScaleFactor,
                                                    IntPtr pApplicationHandle, double pRightShift = 0, double pDownShift = 0)
		{
			_windowState = WindowState.Normal;

			_dialogHeight = pPreferedHeight;
			_dialogWidth = pPreferedWidth;
			// For example, 0.1 becomes 0.25 and 1.5 becomes 1.
			_MinScaleFactor = Math.Max( Math.Min( pMinScaleFactor, 1), 0.25);					//	garanty the boundary of [0.25 --> 1.00]
			_dialogTop = 0.0;
			_dialogLeft = 0.0;

      // The scale must be set before GetMainWindowRect runs, because that method divides by it.
      // For example, at 144 DPI the scale is 1.5, so a 1920-pixel working area becomes 1280 units.
      System.Drawing.Size lscreenDPI = FormsUtil.ScreenDPI;
      _windowScaleX = lscreenDPI.Width / 96f;
      _windowScaleY = lscreenDPI.Height / 96f;

      var lscreen = System.Windows.Forms.Screen.FromHandle(pApplicationHandle);
      var lscreenBoundsRect = BBRectangleF.Scale(lscreen.Bounds.ToBB(), (float)(1 / _windowScaleX), (float)(1 / _windowScaleY));
      var lscreenRect = BBRectangleF.Scale(lscreen.WorkingArea.ToBB(), (float)(1 / _windowScaleX), (float)(1 / _windowScaleY));

			//	Variables that hold the main application Form rectangle + position relative to scrren
      var mainAppFormRectFO = GetMainWindowRect(pApplicationHandle);

  	  // Size is clamped before the minimum and the centre are worked out, so both use the final
  	  // size. For example, preferred 1400 on a 1280 area gives 1280, and with a factor of 0.5 the
  	  // minimum is 640.
  	  _dialogHeight =   Math.Min(_dialogHeight, lscreenRect.Height);
      _dialogWidth =    Math.Min(_dialogWidth, lscreenRect.Width);
			_dialogMinHeight =  Math.Min( _MinScaleFactor * _dialogHeight, lscreenRect.Height);
			_dialogMinWidth =   Math.Min( _MinScaleFactor * _dialogWidth, lscreenRect.Width);
			// Main window left 100, width 1000, dialog 600: 100 + (1000 - 600) / 2 = 300.
			_dialogLeft = mainAppFormRectFO.Left +      ((mainAppFormRectFO.Width  - _dialogWidth)/2)  + pRightShift;		//	in 100% DPI space
			_dialogTop =  mainAppFormRectFO.Top +       ((mainAppFormRectFO.Height - _dialogHeight)/2) + pDownShift;	//	in 100% DPI space

			//	check if the dialog is hanging outside of the screen on any of its bounderies and correct it - down, up, right, left:
      BBRectangleF dialogRect = new BBRectangleF((float) _dialogLeft, (float) _dialogTop, (float) _dialogWidth, (float) _dialogHeight);
      // All four checks read the uncorrected rectangle. Because the size already fits the working
      // area, at most one check in each pair fires. If both fired, the later top or left
      // assignment would win.
      if ( dialogRect.Bottom > lscreenRect.Bottom)
				_dialogTop = lscreenRect.Bottom - _dialogHeight;
      if ( dialogRect.Top < lscreenRect.Top)
				_dialogTop = lscreenRect.Top;
      if ( dialogRect.Right > lscreenRect.Right)
				_dialogLeft = lscreenRect.Right - _dialogWidth;
      if ( dialogRect.Left < lscreenRect.Left)
				_dialogLeft = lscreenRect.Left;
		}

		/// <summary>
		/// WPF Left/Top/Width/Height are already in 96-DPI units, so only the WinForms bounds are
		/// scaled. If neither window is found, the result is 1000 x 700 at the screen origin.
		/// </summary>
		private BBRectangleF GetMainWindowRect(IntPtr pApplicationHandle)
		{
		  Window lwpfWindow = Application.Current.MainWindow;
      BBRectangleF mainWindowRectFO = BBRectangleF.Empty;

      if (lwpfWindow != null)
      {
        PDFUtil.Report.Msg($"WindowVMWithPositionTracking - WPF main window");
        mainWindowRectFO = new BBRectangleF((float) lwpfWindow.Left, (float) lwpfWindow.Top, (float) lwpfWindow.Width, (float) lwpfWindow.Height);

      }
      else
      {
        PDFUtil.Report.Msg($"WindowVMWithPositionTracking - WinForms main window");

        // Control.FromHandle gives null for a handle that is not a WinForms control, and the
        // null-conditional carries that through.
        Form lcurForm = Control.FromHandle(pApplicationHandle)
          ?.FindForm();

        if (lcurForm != null)
        {

          mainWindowRectFO = BBRectangleF.Scale(lcurForm.Bounds.ToBB(), (float)(1 / _windowScaleX), (float)(1 / _windowScaleY));
        }

        else mainWindowRectFO = new BBRectangleF(0, 0, 1000, 700);
      }

      return mainWindowRectFO;
		}

    #endregion

    /// <summary>
    /// This is the ratio of screen DPI to 96. For example, 1.5 at 144 DPI.
    /// </summary>
    public double WindowScaleX
    {
      get { return _windowScaleX; }
    }

    public double WindowScaleY
    {
      get { return _windowScaleY; }
    }

    #region common Win32 UI properties
    /// <summary>
    /// These setters do not re-clamp to the working area. They raise a notification only when the
    /// value actually changes.
    /// </summary>
    public double DialogHeight
		{
			get 
			{
				return _dialogHeight;
			}
			set
			{
				if( _dialogHeight != value)
				{
					_dialogHeight = value;
					RaisePropertyChanged( "DialogHeight");				
				}
			}
		}

		public double DialogWidth
		{
			get
			{
				return _dialogWidth;
			}
			set
			{
				if( _dialogWidth != value)
				{
					_dialogWidth = value;
					RaisePropertyChanged( "DialogWidth");				
				}
			}
		}

	  public double DialogTop
	  {
	    get
	    {
	      return _dialogTop;
	    }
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
	    get
	    {
	      return _dialogLeft;
	    }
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
	    get
	    {
	      return _dialogMinHeight;
	    }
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
	    get 
			{
				return _dialogMinWidth;
			}
			set
			{
				if( _dialogMinWidth != value)
				{
					_dialogMinWidth = value;
					RaisePropertyChanged( "DialogMinWidth");
				}
			}			
		}

	  public WindowState WindowState
	  {
	    get
	    {
	      return _windowState;
	    }
	    set
	    {
	      if (_windowState != value)
	      {
	        _windowState = value;
	        RaisePropertyChanged("WindowState");
	      }
	    }
	  }

	  #endregion

    }
}
