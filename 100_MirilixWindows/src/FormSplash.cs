using Mirilix.Core.Utilities.Interop;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows
{
    class FormSplash : Form
    {
        #region Variables and Constants

        public const int ULW_COLORKEY = 0x00000001;
        public const int ULW_ALPHA = 0x00000002;
        public const int ULW_OPAQUE = 0x00000004;
        public const byte AC_SRC_OVER = 0x00;
        public const byte AC_SRC_ALPHA = 0x01;

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Constructs a new FormSplash.
        /// </summary>
        public FormSplash(string image)
            : base()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;

            LoadImage(image);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the desired image into the form, or as a fallback, the default splash image.
        /// </summary>
        /// <param name="image">The name of the image as it appears in resource files.</param>
        public void LoadImage(string image)
        {
            // The image is looked up by resource name. A null name or an unknown resource falls
            // back to the built-in Splash bitmap.
            string desiredName = image ?? "Splash";

            Bitmap hiResImage = Properties.Resources.ResourceManager.GetObject(desiredName) as Bitmap ?? 
                Properties.Resources.Splash;

            IntPtr ptrScreen = User32.GetDC(IntPtr.Zero); // Handle screen device context
            IntPtr memdc = GDI32.CreateCompatibleDC(ptrScreen);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr hOldBitmap = IntPtr.Zero;

            try
            {
                // The transparent background color keeps per-pixel alpha in the HBITMAP that
                // UpdateLayeredWindow blends with.
                hBitmap = hiResImage.GetHbitmap(Color.FromArgb(0)); // Grab a bitmap that we can update
                hOldBitmap = GDI32.SelectObject(memdc, hBitmap);

                // Window dimensions to convert
                User32.SIZE size = new User32.SIZE(hiResImage.Width, hiResImage.Height);
                // The image is centered on the primary screen. For example, a 600×400 image on a
                // 1920×1080 screen starts at (660, 340).
                int startX = (Screen.PrimaryScreen.Bounds.Width - hiResImage.Width) / 2;
                int startY = (Screen.PrimaryScreen.Bounds.Height - hiResImage.Height) / 2;

                // Update form location
                Location = new Point(startX, startY);

                // Convert source to 0,0 base
                User32.POINT srcLocation = new User32.POINT(0, 0);

                // New window postition on screen
                User32.POINT pos = new User32.POINT(startX, startY);

                User32.BLENDFUNCTION blend = new User32.BLENDFUNCTION();
                blend.BlendOp = AC_SRC_OVER;
                blend.BlendFlags = 0;
                // A constant alpha of 0xFF leaves each pixel's own alpha unscaled.
                blend.SourceConstantAlpha = 0xFF;
                blend.AlphaFormat = AC_SRC_ALPHA;

                User32.UpdateLayeredWindow(
                    Handle,     		// Destination window
                    ptrScreen,   		// Source DC (Screen)
                    ref pos,     		// Position of window
                    ref size,    		// Window dimensions
                    memdc,        	// Our updated image
                    ref srcLocation,    // Source surface 0,0 point
                    0,        	        // Pick color to be masked out. 
                    ref blend,   		// Blend instructions
                    ULW_ALPHA   		// Use per-pixel alpha
                    );
            }
            finally
            {
                User32.ReleaseDC(IntPtr.Zero, ptrScreen);
                // The original bitmap is selected back into the DC before the HBITMAP is deleted,
                // because GDI cannot delete an object that is still selected. The memory DC is
                // always deleted.
                if (hBitmap != IntPtr.Zero)
                {
                    GDI32.SelectObject(memdc, hOldBitmap);
                    GDI32.DeleteObject(hBitmap);
                }
                GDI32.DeleteDC(memdc);
                hiResImage.Dispose();
            }
        }

        #endregion

        #region Overridden Methods

        protected override void WndProc(ref Message m)
        {
            // Returning 2 (HTCAPTION) makes a drag anywhere on the borderless splash move it like
            // a title bar.
            if (m.Msg == 0x84) // WM_NCHITTEST
                m.Result = (IntPtr)2; // Allow form to be moved
            else
                base.WndProc(ref m);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // UpdateLayeredWindow in LoadImage works only on a window created with this
                // extended style.
                cp.ExStyle |= 0x80000; // WS_EX_LAYERED
                return cp;
            }
        }

        #endregion
    }
}
