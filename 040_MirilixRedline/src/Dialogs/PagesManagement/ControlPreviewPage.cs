/*
 * Shows a scaled preview of one document page, rendering it on a timer thread and painting a
 * cached bitmap on the UI thread. When a paint finds the bitmap missing or at the wrong scale, it
 * calls StartSweeten, which restarts a 100 ms one-shot timer. The timer handler takes m_oSyncRoot,
 * SweetenPreview draws the page into a new bitmap and records its scale, and Refresh is posted
 * back so the next paint shows it. TryEnter asks the document to abort its current priority work
 * while the lock is busy. Progress events from the documents are filtered by PROGRESS_ID and
 * marshalled to the UI thread to drive the progress bar.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Timers;
	using System.Threading;

	using DradeZa;
	using DradeZa.Util;
	using DradeZa.PDFGraphics;
	using DradeZa.PDFGraphics.Rendering;

	using Redline = Mirilix.Framework.Redline;

	public class ControlPreviewPage : UserControl, IRedlineControl
	{
		protected Redline				m_oRedline;
		protected Documents				m_oTmpDocs;
		protected Page					m_oPreviewPage;
		protected bool					m_bFitWidth;
		/// <summary>
		/// Passed to Page.Draw and compared in the progress handlers, so only progress from this
		/// control's own renders moves its bar.
		/// </summary>
		protected int					PROGRESS_ID = UniqueID.Get();
		protected bool					m_bUseMediaBox;
		protected RectangleF			m_rMediaBox;
		protected PointF				m_oOffset;
		protected float					m_oScaleContent;
		protected float					m_oRotateContent;
		private System.Timers.Timer		m_oSweetenTimer;
		protected Bitmap				m_oPreviewImage;
		/// <summary>
		/// Scale the cached bitmap was drawn at; 0 marks it stale, because any real scale then
		/// differs by more than the paint handler's 0.01 tolerance.
		/// </summary>
		protected float					m_fPreviewImageScale;
		/// <summary>
		/// Shared by the UI-thread paint and the timer-thread render; Monitor is re-entrant, so
		/// StartSweeten can take it again while a paint already holds it.
		/// </summary>
		protected object				m_oSyncRoot;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ProgressBar progressBar;

		public ControlPreviewPage()
		{
			m_bUseMediaBox = false;
			m_rMediaBox = RectangleF.Empty;
			m_oOffset = PointF.Empty;
			m_oScaleContent = 1;
			m_oRotateContent = 0;
			m_bFitWidth = false;
			m_oTmpDocs = null;

			m_oSyncRoot = new object();

			InitializeComponent();

			m_oSweetenTimer = new System.Timers.Timer(100);
			m_oSweetenTimer.Enabled = false;
			m_oSweetenTimer.AutoReset = false;
			m_oSweetenTimer.Elapsed += new ElapsedEventHandler(m_oSweetenTimer_Elapsed);

			DoubleBuffered = true;
		}

		private void PreviewImage_ProgressDocHandler(Document pDocument, float pProgress, int pID)
		{
			if (progressBar.Visible)
			{
				progressBar.Visible = false;
			}
			progressBar.Value = 0;
		}

		/// <summary>
		/// Progress arrives on the rendering thread; only events carrying this control's id while
		/// it is visible are forwarded, blocking, through Invoke.
		/// </summary>
		private void PreviewImage_ProgressResetDocHandler(Document pDocument, float pProgress, int pID)
		{
			if (pID == PROGRESS_ID && Visible)
			{
				Invoke(new HandlerDocumentProgress(PreviewImage_ProgressDocHandler), new object[] { pDocument, pProgress, pID });
			}
		}

		private void PreviewImage_ProgressPageHandler(Page pPage, float pProgress, int pID)
		{
			if (!progressBar.Visible && Visible)
			{
				progressBar.Visible = true;
			}
			progressBar.Value = (int)(pProgress * progressBar.Maximum);
		}

		private void PreviewImage_ProgressPageResetHandler(Page pPage, float pProgress, int pID)
		{
			if (pID == PROGRESS_ID && Visible)
			{
				Invoke(new HandlerPageProgress(PreviewImage_ProgressPageHandler), new object[] { pPage, pProgress, pID });
			}
		}

		private void PreviewImage_ProgressLoadHandler(Page pPage, float pProgress, int pID)
		{
			if (!progressBar.Visible)
			{
				progressBar.Visible = true;
			}
			progressBar.Value = (int)(pProgress * progressBar.Maximum);
		}

		private void PreviewImage_ProgressLoadResetHandler(Page pPage, float pProgress, int pID)
		{
			if (pID == PROGRESS_ID && Visible)
			{
				Invoke(new HandlerPageProgress(PreviewImage_ProgressLoadHandler), new object[] { pPage, pProgress, pID });
			}
		}


		/// <summary>
		/// Drops the cached bitmap so the next paint schedules a fresh render; returns false and
		/// changes nothing when the lock is not won within two tries.
		/// </summary>
		internal bool Reset()
		{
			if (m_oPreviewImage != null)
			{
				if (TryEnter(2))
				{
					try
					{
						m_oPreviewImage.Dispose();
						m_oPreviewImage = null;
						m_fPreviewImageScale = 0;
					}
					finally
					{
						Monitor.Exit(m_oSyncRoot);
					}
				}
				else
				{
					return false;
				}
			}

			Invalidate();
			return true;
		}

		/// <summary>
		/// CleanupPreview detaches these handlers; removing a new delegate instance works because
		/// delegates compare equal by target and method.
		/// </summary>
		internal virtual void Reset(Documents pTempDocuments)
		{
			m_oPreviewImage = null;
			m_oPreviewPage = null;
			m_fPreviewImageScale = 0;
			m_oTmpDocs = pTempDocuments;

			m_oTmpDocs.OnProgressLoad += new HandlerPageProgress(PreviewImage_ProgressLoadResetHandler);
			m_oTmpDocs.OnProgressDraw += new HandlerPageProgress(PreviewImage_ProgressPageResetHandler);
			m_oTmpDocs.OnProgressReset += new HandlerDocumentProgress(PreviewImage_ProgressResetDocHandler);
		}

		internal void CleanupPreview()
		{
			if (m_oTmpDocs != null)
			{
				m_oTmpDocs.OnProgressLoad -= new HandlerPageProgress(PreviewImage_ProgressLoadResetHandler);
				m_oTmpDocs.OnProgressDraw -= new HandlerPageProgress(PreviewImage_ProgressPageResetHandler);
				m_oTmpDocs.OnProgressReset -= new HandlerDocumentProgress(PreviewImage_ProgressResetDocHandler);
				m_oTmpDocs = null;
			}
		}

		/// <summary>
		/// Media-box size when m_bUseMediaBox is set, otherwise the page size, which then needs
		/// m_oPreviewPage.
		/// </summary>
		protected float PageHeight
		{
			get { return (m_bUseMediaBox) ? m_rMediaBox.Height : m_oPreviewPage.Height; }
		}

		protected float PageWidth
		{
			get { return (m_bUseMediaBox) ? m_rMediaBox.Width : m_oPreviewPage.Width; }
		}

		public PointF Offset
		{
			get { return m_oOffset; }
			set { m_oOffset = value; }
		}

		public float ScaleContent
		{
			get { return m_oScaleContent; }
			set { m_oScaleContent = value; }
		}

		public float RotateContent
		{
			get { return m_oRotateContent; }
			set { m_oRotateContent = value; }
		}

		/// <summary>
		/// Returns true without changes for the same page, and false, keeping the old page, when
		/// the lock is busy.
		/// </summary>
		protected bool SetPage(Page pPage)
		{
			if (pPage != m_oPreviewPage)
			{
				if (m_oPreviewImage != null)
				{
					if (TryEnter(2))
					{
						try
						{
							m_oPreviewImage.Dispose();
							m_oPreviewImage = null;
							m_fPreviewImageScale = 0;
						}
						finally
						{
							Monitor.Exit(m_oSyncRoot);
						}
					}
					else
					{
						return false;
					}
				}
				m_oPreviewPage = pPage;
				Invalidate();
				return true;
			}

			return true;
		}

		/// <summary>
		/// Takes m_oSyncRoot for the caller, who must call Monitor.Exit when this returns true;
		/// with no page or no bitmap it returns false without locking. Each busy attempt requests a
		/// document abort and sleeps 1 ms, giving up when the abort fails. With iTries 2 the first
		/// failure leaves iTimeout at 1 and retries, the second reaches 0 and returns false; -1
		/// retries as long as aborts succeed.
		/// </summary>
		internal bool TryEnter(int iTries)
		{
			if (m_oPreviewPage == null || m_oPreviewImage == null)
			{
				return false;
			}

			int iTimeout = iTries;
			bool bNoContentRequetsIncoming = true;

			while (!Monitor.TryEnter(m_oSyncRoot))
			{
				bNoContentRequetsIncoming = m_oPreviewPage.Document.PriorityLockAbort(1, false);
				Thread.Sleep(1);

				if ((iTries <= -1) || (--iTimeout != 0))
				{
					if (bNoContentRequetsIncoming) continue;
				}

				return false;
			}

			if(!bNoContentRequetsIncoming) Monitor.Exit(m_oSyncRoot);

			return bNoContentRequetsIncoming;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{

		}

		protected virtual void PaintAfter(PaintEventArgs e, RectangleF pageRect, float pScale)
		{
		}

		/// <summary>
		/// Painting with the lock busy, no bitmap or a stale scale leaves only the cleared
		/// background and schedules a render, which is also how the first render is requested.
		/// </summary>
		protected void ControlPreviewPage_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			if (TryEnter(2))
			{
				try
				{
					int iWidth = Width;
					int iHeight = Height;

					float fScaleH = (float)iHeight / PageHeight;
					float fScaleW = (float)iWidth / PageWidth;

					// Fit-width uses the horizontal scale, otherwise the smaller one; a 300x400
					// control and a 600x600 page give 0.667 and 0.5, so a 300x300 image placed at
					// (0, 50).
					float fScale = m_bFitWidth ? fScaleW : (fScaleH < fScaleW ? fScaleH : fScaleW);
					if (Math.Abs(fScale - m_fPreviewImageScale) > 0.01f)
					{
						StartSweeten();
						return;
					}

					SizeF oSize = new SizeF(PageWidth * fScale, PageHeight * fScale);
					PointF oPos = new PointF((iWidth - oSize.Width) / 2, (iHeight - oSize.Height) / 2);

					e.Graphics.TranslateTransform(oPos.X, oPos.Y);
					RectangleF oPageRect = new RectangleF(0, 0, oSize.Width, oSize.Height);
					e.Graphics.FillRectangle(Brushes.White, oPageRect);
					
					// inflate by 1px to be able to draw a line along the border of the page
					oPageRect.Inflate(1, 1);
					e.Graphics.SetClip(oPageRect);

					// Offset in page units scaled to pixels, then zoom, then rotation about the
					// bitmap centre; drawing errors are swallowed so the frame still completes.
					Matrix oMatrix = e.Graphics.Transform;
					oMatrix.Translate(m_oOffset.X * fScale, m_oOffset.Y * fScale);
					oMatrix.Scale(m_oScaleContent, m_oScaleContent);
					oMatrix.RotateAt(m_oRotateContent, new PointF(m_oPreviewImage.Width / 2, m_oPreviewImage.Height / 2));
					try
					{
						e.Graphics.Transform = oMatrix;
						e.Graphics.DrawImage(m_oPreviewImage, Point.Empty);
					}
					catch
					{
					}
					// Reverses the three steps so the transform is back at the page origin for the
					// media-box shift and PaintAfter.
					oMatrix.RotateAt(-m_oRotateContent, new PointF(m_oPreviewImage.Width / 2, m_oPreviewImage.Height / 2));
					oMatrix.Scale(1 / m_oScaleContent, 1 / m_oScaleContent);
					oMatrix.Translate(-m_oOffset.X * fScale, -m_oOffset.Y * fScale);
					e.Graphics.Transform = oMatrix;

					// Moves the origin back by the scaled media box origin while shifting
					// oPageRect forward by the same amount, so the rectangle stays put on screen
					// and PaintAfter's boxes line up; X and Y swap for 90 and 270 degree pages.
					if (m_bUseMediaBox)
					{
						PointF oParentOffset = new PointF(m_oPreviewPage.MediaBox.X * fScale, m_oPreviewPage.MediaBox.Y * fScale);

						switch (m_oPreviewPage.Rotate % 360)
						{
							case 0:
							case 180:
								oPageRect.Location = oParentOffset;
								e.Graphics.TranslateTransform(-oParentOffset.X, -oParentOffset.Y);
								break;
							case 90:
							case 270:
								oPageRect.Location = new PointF(-oParentOffset.Y, -oParentOffset.X);
								e.Graphics.TranslateTransform(oParentOffset.Y, oParentOffset.X);
								break;
						}
					}

					// deflate back to size before painting the line around it
					oPageRect.Inflate(-1.5f, -1.5f);
					PaintAfter(e, oPageRect, fScale);
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			else
			{
				StartSweeten();
			}
		}

		private void AbortPreviewSweeten()
		{
			if (m_oSweetenTimer != null)
			{
				m_oSweetenTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Toggling Enabled off and on restarts the 100 ms countdown, so a burst of paints, as
		/// during a resize, collapses into one render.
		/// </summary>
		protected void StartSweeten()
		{
			if (m_oSweetenTimer != null && m_oRedline != null && m_oPreviewPage != null && Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					if (m_oPreviewPage.Document.PriorityLockAbort(1, false))
					{
						m_oSweetenTimer.Enabled = false;
						m_oSweetenTimer.Enabled = true;
					}
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
		}

		/// <summary>
		/// Runs on a timer thread; a busy lock re-arms the timer for another 100 ms, while an
		/// aborting redline leaves it off until a paint asks again. Refresh is posted only once the
		/// window handle exists.
		/// </summary>
		void m_oSweetenTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				m_oSweetenTimer.Enabled = false;

				if (m_oRedline.ShouldAbortDrawing() == false)
				{
					if (Monitor.TryEnter(m_oSyncRoot))
					{
						try
						{
							SweetenPreview();
							m_oSweetenTimer.Enabled = false;
							if (IsHandleCreated)
							{
								BeginInvoke(new RefreshHandler(Refresh));
							}
						}
						finally
						{
							Monitor.Exit(m_oSyncRoot);
						}
					}
					else
					{
						m_oSweetenTimer.Enabled = true;
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Uses the same scale formula as the paint handler, so the stored scale matches on the
		/// next paint, and holds the document's priority lock for this page throughout.
		/// </summary>
		private void SweetenPreview()
		{
			if (m_oPreviewPage == null)
			{
				return;
			}

			bool bEnter = false;
			try
			{
				var oList = new List<Page>();
				oList.Add(m_oPreviewPage);
				bEnter = m_oPreviewPage.Document.PriorityLockEnter(1, oList, true);

				if (!bEnter) return;

				bool bResult = true;
				Bitmap oNewBitmap = null;
				float fScaleH = (float)Height / PageHeight;
				float fScaleW = (float)Width / PageWidth;
				float fScale = m_bFitWidth ? fScaleW : (fScaleH < fScaleW ? fScaleH : fScaleW);
				if (m_oPreviewPage.IsDrawingAborted())
				{
					m_oPreviewPage.ResetAbortDrawing();
					return;
				}
				if (m_bUseMediaBox)
				{
					// Sizes truncate to whole pixels; a 612x792 media box at 0.5 gives 306x396.
					oNewBitmap = new Bitmap((int)(m_oPreviewPage.MediaWidth * fScale),	(int)(m_oPreviewPage.MediaHeight * fScale));
				}
				else
				{
					oNewBitmap = new Bitmap((int)(m_oPreviewPage.Width * fScale), (int)(m_oPreviewPage.Height * fScale));
				}

				APDFGraphics g = APDFGraphics.FromImage(new DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI(oNewBitmap), APDFGraphicsType.Normal);

				// Draws a white sheet with a thin border and moves the origin to the page area
				// inside the media area; Y counts from the far edge (MediaHeight - Height -
				// offset) at 0 and 270 degrees, X likewise at 180 and 270.
				if (m_bUseMediaBox)
				{
					g.Clear(Color.White.ToBBColor());
					var oPen = g.CreatePen(Color.DarkGray.ToBBColor(), .1f);

					var oTmp = new RectangleF(0, 0, (oNewBitmap.Width - 1), (oNewBitmap.Height - 1));
					g.DrawRectangle(oPen, oTmp.ToBB());

					PointF oPageOffset = m_oPreviewPage.PageOffset.ToGDI();
					PointF oMediaOffset = m_oPreviewPage.MediaOffset.ToGDI();
					switch (m_oPreviewPage.Rotate % 360)
					{
						case 0:
							oPageOffset = new PointF((oPageOffset.X - oMediaOffset.X) * fScale, (m_oPreviewPage.MediaHeight - m_oPreviewPage.Height - oPageOffset.Y + oMediaOffset.Y) * fScale);
							break;
						case 90:
							oPageOffset = new PointF((oPageOffset.X - oMediaOffset.X) * fScale, (oPageOffset.Y - oMediaOffset.Y) * fScale);
							break;
						case 180:
							oPageOffset = new PointF((m_oPreviewPage.MediaWidth - m_oPreviewPage.Width - oPageOffset.X + oMediaOffset.X) * fScale, (oPageOffset.Y - oMediaOffset.Y) * fScale);
							break;
						case 270:
							oPageOffset = new PointF((m_oPreviewPage.MediaWidth - m_oPreviewPage.Width - oPageOffset.X + oMediaOffset.X) * fScale, (m_oPreviewPage.MediaHeight - m_oPreviewPage.Height - oPageOffset.Y + oMediaOffset.Y) * fScale);
							break;
					}
					g.TranslateTransform(oPageOffset.X, oPageOffset.Y);
					oPen.Dispose();
				}

				if (!m_oRedline.ShouldAbortDrawing())
				{
					bResult = m_oPreviewPage.Draw(g, Mirilix.Core.Graphics.BBRectangleF.Empty, PROGRESS_ID, 0, fScale, Redline.BaseScaleX, true, false, true);
				}
				else
				{
					bResult = false;
				}
				// Only a complete draw replaces the old bitmap and its scale; otherwise the new
				// bitmap is disposed and the old preview remains.
				if (bResult)
				{
					g.ResetTransform();
					g.ResetClip();
					if (oNewBitmap != null)
					{
						if (m_oPreviewImage != null)
						{
							m_oPreviewImage.Dispose();
						}
						m_fPreviewImageScale = fScale;
						m_oPreviewImage = oNewBitmap;
					}
				}
				g.Dispose();
				if (!bResult)
				{
					oNewBitmap.Dispose();
				}
			}
			finally
			{
				if (bEnter)
				{
					m_oPreviewPage.Document.PriorityLockExit(1);
				}
			}
		}

		protected void Dispose()
		{
			AbortPreviewSweeten();
			// -1 keeps retrying for the lock while aborts succeed.
			if (TryEnter(-1))
			{
				try
				{
					if (m_oPreviewImage != null)
					{
						m_oPreviewImage.Dispose();
					}
					m_oPreviewImage = null;
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			base.Dispose();
		}

		public void SetRedline(Redline pRedline)
		{
			m_oRedline = pRedline;

			m_oRedline.Documents.OnProgressLoad += new HandlerPageProgress(PreviewImage_ProgressLoadResetHandler);
			m_oRedline.Documents.OnProgressDraw += new HandlerPageProgress(PreviewImage_ProgressPageResetHandler);
			m_oRedline.Documents.OnProgressReset += new HandlerDocumentProgress(PreviewImage_ProgressResetDocHandler);
		}

		public void CleanupRedline()
		{
			if (m_oRedline != null)
			{
				m_oRedline.Documents.OnProgressLoad -= new HandlerPageProgress(PreviewImage_ProgressLoadResetHandler);
				m_oRedline.Documents.OnProgressDraw -= new HandlerPageProgress(PreviewImage_ProgressPageResetHandler);
				m_oRedline.Documents.OnProgressReset -= new HandlerDocumentProgress(PreviewImage_ProgressResetDocHandler);
			}
		}

		public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
		{
		}

		public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
		{
		}

		internal delegate void RefreshHandler();

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				AbortPreviewSweeten();
				if (TryEnter(2))
				{
					try
					{
						if (m_oPreviewImage != null)
						{
							m_oPreviewImage.Dispose();
						}
						m_oPreviewImage = null;
					}
					finally
					{
						Monitor.Exit(m_oSyncRoot);
					}
				}
				if (m_oSweetenTimer != null)
				{
					m_oSweetenTimer.Dispose();
				}
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(0, 124);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(150, 23);
			this.progressBar.Step = 1;
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 1;
			// 
			// ControlPreviewPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.progressBar);
			this.Name = "ControlPreviewPage";
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
