using System;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using DradeZa;
using static DradeZa.Documents;
using Mirilix.Windows.UI.WinForms.Controls;
using DradeZa.Stamp;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Rendering.RenderServices;
using System.IO;

namespace Mirilix.Windows.StampPreviewer
{
	public class StampPreviewer : UserControl
    {
		private object m_oSyncRoot = new object();
		#region Data Members

		private StampWrapper	m_oStampWrapper			= null;
		private bool			m_bLoaded				= false;
		private double			m_dRotation				= 0.0;
		private double			m_dOpacity				= 1.0;
		public int				applyWidth = 0;
		public int				applyHeight = 0;
        private RenderService               m_oRenderService;
		private bool			m_bKeepAnnotAlive		= false;
		private string m_sCachedFileName = null;
		private DateTime m_oCachedDateTime = DateTime.MinValue;
		private BBToolTip		m_oToolTip				= new BBToolTip();
		private AutoResetEvent	m_oResetEvent			= new AutoResetEvent(true);
		private bool m_bLoading = false;

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors/Destructors

		public StampPreviewer()
		{
			InitializeComponent();

			Load += new System.EventHandler(StampPreviewer_Load);
		}


		/// <summary>
		/// The parent form is looked up here because FindForm can return null before the control is
		/// loaded.
		/// </summary>
		private void StampPreviewer_Load(object sender, System.EventArgs e)
		{
			try
			{
				Form oForm = this.FindForm();
				if (oForm != null)
				{
					oForm.FormClosed += new FormClosedEventHandler(form_FormClosed);
				}
			}
			catch
			{
			}
		}

		private void form_FormClosed(object sender, FormClosedEventArgs e)
		{
			// With KeepAnnotAlive set, the stamp stays open after the form closes and the caller
			// must close it.
			if (m_bKeepAnnotAlive == false)
			{
				CloseStamp();
			}
		}

		#endregion

        #region Methods

        public DradeZa.Stamp.StampWrapper StampWrapper
        {
            get 
            {
                return m_oStampWrapper;
            }
        }

        public void  SetRenderService(RenderService renderService)
        {
            m_oRenderService = renderService;
        }

        /// <summary>
        /// Y is the vertical extent of the rotated stamp box, height*|cos| + width*|sin|, with X
        /// always 0. Example: width 100, height 50 gives 50 at 0 degrees, 100 at 90 and about 106
        /// at 45.
        /// </summary>
        public Point HotSpot
        {
            get
            {
                // The fraction is truncated, and only one 360 is added, so the quadrant branches
                // assume Rotation lies between -360 and 360.
                int rotation = (int) this.Rotation;
                    
                if(rotation < 0)
                    rotation += 360;

                int hotSpotY = 0;
                int stampHeight = 0, stampWidth = 0;

                if (m_oStampWrapper != null)
                {
                    stampHeight = (int)m_oStampWrapper.StampHeight;
                    stampWidth = (int)m_oStampWrapper.StampWidth;
                }

                double degree = rotation * Math.PI / 180.0;

                if(degree >= 0 && degree <= Math.PI/2)
                    hotSpotY = (int)(stampHeight * Math.Cos(degree) + stampWidth * Math.Sin(degree));
                else if(degree > Math.PI/2 && degree <= Math.PI)
                    hotSpotY = (int)(-1 * stampHeight * Math.Cos(degree) + stampWidth * Math.Sin(degree));
                else if(degree > Math.PI && degree <= 3*Math.PI/2)
                    hotSpotY = (int)(-1 * stampHeight * Math.Cos(degree) + -1 * stampWidth * Math.Sin(degree));
                else //degree > 3 PI/2 && degree <= 2*PI
                    hotSpotY = (int)(stampHeight * Math.Cos(degree) + -1 * stampWidth * Math.Sin(degree));


                return new Point(0, hotSpotY);
            }
        }
		#endregion

		#region Events

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The wrapper is read once, before the flag: a background load nulls it and closes the
			// old one on this thread, so the copy stays open for the whole paint.
			StampWrapper oStampWrapper = m_oStampWrapper;
			if (m_bLoaded && oStampWrapper != null)
			{
				Size 			oClientSize		= this.ClientSize;
				APDFGraphics	oPDFGraphics	= new PDFGraphicsGDI(e.Graphics, APDFGraphicsType.Normal);
                m_oRenderService.DrawStampWrapper(oStampWrapper, oPDFGraphics, oClientSize.Width, oClientSize.Height, m_dRotation, false);

				// Fading is drawn as a white overlay with alpha (1 - Opacity) * 255; Opacity 0.6
				// gives alpha 102.
				if (m_dOpacity < 1.0)
				{
					// The transform and clip are reset so the wash covers the whole control
					// whatever state the stamp drawing left on the Graphics.
					e.Graphics.ResetTransform();
					e.Graphics.ResetClip();
					Rectangle oRect = new Rectangle(0, 0, Width, Height);

					SolidBrush oBrush = new SolidBrush(Color.FromArgb((byte)((1d - this.Opacity) * 255),
					Color.White));

					e.Graphics.FillRectangle(oBrush, oRect);
					oBrush.Dispose();
				}
			}
		}

        /// <summary>
        /// Renders the stamp into a new 32bpp ARGB bitmap at 96 DPI, which the caller owns and must
        /// dispose. The apply size is used only when this is called with pFromApplyStampViewModel
        /// true and both applyWidth and applyHeight are nonzero; otherwise the stamp's own size is
        /// used.
        /// </summary>
        public Bitmap GetGDIBitmap(bool pFromApplyStampViewModel = false)
		{
            // A stamp released by CloseStamp is reopened synchronously from the cached file name
            // before rendering.
            if (m_oStampWrapper == null && !string.IsNullOrEmpty(m_sCachedFileName))
            {
                LoadStamp(m_sCachedFileName,null);	
            }

            int iWidth;
            int iHeight;

            if (pFromApplyStampViewModel && applyWidth != 0 && applyHeight != 0)
            { 
                iWidth = applyWidth;
                iHeight = applyHeight;
            }
            else
            { 
                iWidth = (int)m_oStampWrapper.StampWidth;
                iHeight = (int)m_oStampWrapper.StampHeight;
            }

            Bitmap oCacheBitmap = new Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			BitmapData tData = oCacheBitmap.LockBits(new Rectangle(0, 0, iWidth, iHeight),
														System.Drawing.Imaging.ImageLockMode.WriteOnly,
														System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		    // The surface draws straight into the locked bitmap memory through Scan0 and Stride.
		    using(IRenderSurface oSurface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(tData.Width, tData.Height, tData.Stride, tData.Scan0))
		    {
                oCacheBitmap.SetResolution(96f, 96f);
			    using(APDFGraphics oCachePDFGraphics = oSurface.PDFGraphicsFactory.CreatePDFGraphics(oSurface, APDFGraphicsType.Normal, 1f))
			    {
					m_oRenderService.DrawStampWrapper(m_oStampWrapper, oCachePDFGraphics, oSurface.Width, oSurface.Height, m_dRotation, false); 
			    }
		    }
			// UnlockBits comes only after the surface and graphics are disposed, so the drawing is
			// finished before the bitmap is used again.
			oCacheBitmap.UnlockBits(tData);

			// The white wash is added here only for the apply path; the preview control applies
			// its own wash in OnPaint.
			if (pFromApplyStampViewModel && m_dOpacity < 1.0)
			{
				using (Graphics oGraphics = Graphics.FromImage(oCacheBitmap))
				{
					oGraphics.ResetTransform();
					oGraphics.ResetClip();
					Rectangle oRect = new Rectangle(0, 0, iWidth, iHeight);

					SolidBrush oBrush = new SolidBrush(Color.FromArgb((byte)((1d - m_dOpacity) * 255),
					Color.White));

					oGraphics.FillRectangle(oBrush, oRect);
					oBrush.Dispose();
				}
			}

            return oCacheBitmap;
		}

		public bool KeepAnnotAlive
		{
			get
			{
				return m_bKeepAnnotAlive;
			}
			set
			{
				m_bKeepAnnotAlive = value;
			}
		}

		private void UpdateStampWrapper(string pFileName, HandlerDocumentPassword pwdHandler)
		{
			m_oStampWrapper = new StampWrapper(pFileName, pwdHandler);
		}
		public bool LoadStamp(string pFileName, HandlerDocumentPassword pwdHandler, string pDocumentFileName = "", string pDocumentPath = "")
		{
			if (string.IsNullOrEmpty(pFileName))
			{
				return false;
			}

			// The file is reopened only when it is not loaded, the name differs or its write time
			// moved by 100 ms or more.
			if (m_oStampWrapper != null && m_bLoaded && m_sCachedFileName == pFileName)
			{
				// Make a check to see if the modified time has changed.  We were running into a problem where
				// when using a VPN or Citrix server the stamps would not show up in thumbnails.  What happened
				// is the calculation of the file date/time here compared to the file creation date returned
				// through the server would give us a stamp not found type error.  However we want to keep
				// the caching of the date/time here so that the performance performance hit of checking
				// for the date/time stamp isn't hit.  So since we fail to find the file in the above such
				// that we don't cache we check to see if the time stamps differ by less than 100ms.  This
				// essentially ensures that it's the same file.
				if (Math.Abs((File.GetLastWriteTime(pFileName) - m_oCachedDateTime).TotalMilliseconds) < 100)
				{
                    return m_bLoaded;
				}
			}
            if (m_oStampWrapper != null)
            {
                m_oStampWrapper.Close();
            }

			UpdateStampWrapper(pFileName, pwdHandler);
            DocumentOpenResultEnu dOpenStamp;

			m_bLoaded = m_oStampWrapper.Open(pDocumentFileName, pDocumentPath, APreferences.Keg.UserName, new Dictionary<string, string> (), out dOpenStamp);

			// The name and time are cached only on success, so a failed load is retried on the
			// next call.
			if (m_bLoaded)
            { 
				m_sCachedFileName = pFileName;
				m_oCachedDateTime = File.GetLastWriteTime(pFileName);
                Invalidate();
            }
        
			return m_bLoaded;
		}

		public bool Loaded
		{
			get
			{
				return m_bLoaded;
			}
		}


		/// <summary>
		/// The callback runs on a thread pool thread after a background load, or synchronously for
		/// an empty name or an already loaded file.
		/// </summary>
		public void LoadStampAsync(string pFileName, Handler pOnStampLoaded, HandlerDocumentPassword pwdHandler)
		{
			if (string.IsNullOrEmpty(pFileName))
			{
				if (pOnStampLoaded != null)
				{
					pOnStampLoaded();
				}
				return;
			}

			if (m_sCachedFileName == pFileName)
			{
                // Make a check to see if the modified time has changed.  We were running into a problem where
                // when using a VPN or Citrix server the stamps would not show up in thumbnails.  What happened
                // is the calculation of the file date/time here compared to the file creation date returned
                // through the server would give us a stamp not found type error.  However we want to keep
                // the caching of the date/time here so that the performance performance hit of checking
                // for the date/time stamp isn't hit.  So since we fail to find the file in the above such
                // that we don't cache we check to see if the time stamps differ by less than 100ms.  This
                // essentially ensures that it's the same file.
                if (Math.Abs((File.GetLastWriteTime(pFileName) - m_oCachedDateTime).TotalMilliseconds) < 100)
				{
					// A second request for a file that is still loading returns without ever
					// calling its callback.
					if (m_bLoading)
					{
						return;
					}

					if (m_bLoaded)
					{
						if (pOnStampLoaded != null)
						{
							pOnStampLoaded();
						}
						return;
					}
				}
			}


			// The event starts signaled, so this blocks the calling thread until the previous
			// background load has called Set; only one load runs at a time.
			m_oResetEvent.WaitOne();
			ThreadPool.QueueUserWorkItem(o =>
			{
				try
				{
					m_bLoaded = false;
					StampWrapper oToClose = m_oStampWrapper;
					m_oStampWrapper = null;
					if (oToClose != null && IsHandleCreated)
					{
						// The old wrapper is closed on the UI thread, not on the worker.
						BeginInvoke(new Action(oToClose.Close));
					}


					// Unlike LoadStamp, the name and time are cached before Open, so a failed load
					// still matches the cache; m_bLoaded stays false and the next call loads again.
					m_sCachedFileName = pFileName;
					m_oCachedDateTime = File.GetLastWriteTime(pFileName);

					// This shares a lock with CloseStamp, so a stamp cannot be closed while it is
					// being opened.
					lock(m_oSyncRoot)
					{
						m_bLoading = true;
						UpdateStampWrapper(pFileName, pwdHandler);
	                    DocumentOpenResultEnu dOpenStamp;
	    				m_bLoaded = m_oStampWrapper.Open(out dOpenStamp);
						m_bLoading = false;
					}



					if (m_bLoaded)
					{
						BeginInvoke(new Handler(this.Invalidate));
					}

					if (pOnStampLoaded != null)
					{
						pOnStampLoaded();
					}
				}
				catch (Exception)
				{
					// the stamp could not be loaded
					m_bLoading = false;
				}
				finally
				{
					m_oResetEvent.Set();
				}
			});
		}

		public string ToolTip
		{
			get
			{
				return m_oToolTip.GetToolTip(this);
			}
			set
			{
				// A null tooltip is stored as an empty string.
				if (value == null)
				{
					value = "";
				}
				m_oToolTip.SetToolTip(this, value);
			}
		}

		public double Rotation
		{
			get
			{
				return m_dRotation;
			}
			set
			{
				m_dRotation = value;
				Invalidate();
			}
		}

		public double Opacity
		{
			get
			{
				return m_dOpacity;
			}
			set
			{
				m_dOpacity = value;
				Invalidate();
			}
		}

		public void CloseStamp()
		{
			lock (m_oSyncRoot)
			{

			if (m_oStampWrapper != null)
			{
				m_oStampWrapper.Close();
				m_oStampWrapper = null;
				m_bLoaded = false;
			}
			}
		}

		#endregion

		#region Protected Methods

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				m_oToolTip.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// StampPreviewer
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DoubleBuffered = true;
			this.Name = "StampPreviewer";
			this.Size = new System.Drawing.Size(146, 146);
			this.ResumeLayout(false);

		}

		#endregion
    }
}
