/*
 * Renders a signature appearance into an off-screen bitmap on a timer thread and paints that
 * bitmap in a WinForms control. Setting Appearance or calling SetAppearance drops the cached
 * bitmap and calls StartRefreshPreview. StartRefreshPreview aborts any drawing in progress on the
 * appearance's preview document and restarts a 250 ms timer, so a burst of changes produces a
 * single render. The Elapsed handler takes m_PreviewLock, redraws when the appearance is invalid
 * or the control size changed, swaps in the new bitmap and marshals Invalidate to the UI thread.
 * Paint only blits the cached bitmap, and closing the hosting form cancels pending and running
 * renders.
 */
namespace Mirilix.Framework.Dialogs.Signatures {
    using System;

    /// <summary>
    /// Interfaces with the SignatureAppearance object, just to provide a simple method
    /// to preview generated appearance info without impacting the closed/live area
    /// </summary>
    public class SignaturePreview : System.Windows.Forms.UserControl {
        /// <summary>
        /// Obtained once per class and shared by every instance; it is passed to DrawAppearance as
        /// the render's priority key.
        /// </summary>
        private static readonly int m_PriorityKey = DradeZa.UniqueID.Get();

        private DradeZa.Forms.Signature.SignatureAppearance m_PreviewAppearance;
        private System.Timers.Timer m_PreviewTimer;
        private System.Drawing.Bitmap m_PreviewBitmap;
        /// <summary>
        /// A null certificate is passed to DrawAppearance as a true flag (m_CurrentCert == null).
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 m_CurrentCert;

        /// <summary>
        /// Serializes renders between timer callbacks, which run on thread-pool threads and can
        /// overlap.
        /// </summary>
        private object m_PreviewLock = new object();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar;

        public SignaturePreview() {
            InitializeComponent();

            m_PreviewBitmap = null;
            m_CurrentCert = null;

            // Restarting this timer in StartRefreshPreview means only the last change in a 250 ms
            // burst triggers a render.
            m_PreviewTimer = new System.Timers.Timer(250);
            m_PreviewTimer.Enabled = false;
            m_PreviewTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_PreviewTimer_Elapsed);
        }
        
        /// <summary>
        /// Current appearance used on preview
        /// </summary>
        public DradeZa.Forms.Signature.SignatureAppearance Appearance {
            get {
                return m_PreviewAppearance;
            }
            set {
                // Reference comparison: assigning the same instance again neither discards the
                // bitmap nor refreshes; call StartRefreshPreview to force a redraw.
                if (m_PreviewAppearance != value) {
                    m_PreviewAppearance = value;
                    if(m_PreviewBitmap!=null){
                        m_PreviewBitmap.Dispose();
                        m_PreviewBitmap=null;
                    }
                    StartRefreshPreview();
                }
            }
        }

        /// <summary>
        /// Set the current appearance and signature properties to generate and display the preview with
        /// </summary>
        public void SetAppearance(DradeZa.Forms.Signature.SignatureAppearance pAppearance, System.Security.Cryptography.X509Certificates.X509Certificate2 pCert, string pContactInfo, string pLocation, string pReason) {
            // Assigns the field directly rather than through Appearance, so the bitmap is disposed
            // and the refresh started only once, in SetData; pAppearance must be non-null because
            // SetData calls into it.
            m_PreviewAppearance = pAppearance;
            SetData(pCert, pContactInfo, pLocation, pReason);
        }

        private void SetData(System.Security.Cryptography.X509Certificates.X509Certificate2 pCert, string pContactInfo, string pLocation, string pReason) {
            m_CurrentCert = pCert;
            // With a null certificate the null-conditional operators pass null for both subject
            // values.
            m_PreviewAppearance.SetData(pCert?.Subject, pCert?.SubjectName.Name, pContactInfo, pLocation, pReason);

            if(m_PreviewBitmap!=null){
                m_PreviewBitmap.Dispose();
                m_PreviewBitmap=null;
            }
            StartRefreshPreview();
        }

        /// <summary>
        /// Refreshes the display based on the current appearance. may timeout if called too frequently
        /// and may not update the display
        /// </summary>
		public void StartRefreshPreview(){
            // Stopping first keeps a queued render from firing; the aborts then make any render
            // already running yield its lock and stop drawing page 0.
            m_PreviewTimer.Stop();
            if (m_PreviewAppearance != null) {
                if (m_PreviewAppearance.PreviewDoc != null) {
                    m_PreviewAppearance.PreviewDoc.PriorityLockAbort(1f, false);
                    m_PreviewAppearance.PreviewDoc.DocCatalog.Pages[0].AbortDrawing(false);
                }

                // The timer is restarted only when there is an appearance to draw.
                m_PreviewTimer.Start();
            }
		}

        /// <summary>
        /// Aborts refreshing the preview
        /// </summary>
		public void StopRefreshPreview(){
            m_PreviewTimer.Stop();
            if (m_PreviewAppearance != null && m_PreviewAppearance.PreviewDoc != null) {
                m_PreviewAppearance.PreviewDoc.PriorityLockAbort(1f, false);
                m_PreviewAppearance.PreviewDoc.DocCatalog.Pages[0].AbortDrawing(false);
            }
		}

        private void m_PreviewTimer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e) {
            // The timer auto-resets, so it is stopped here to render once per request rather than
            // every 250 ms.
            m_PreviewTimer.Stop();

            try {
                // Instead of queueing behind an older render, this repeatedly asks the lock holder
                // to abort, every 10 ms, until the lock is free.
                while (!System.Threading.Monitor.TryEnter(m_PreviewLock)) {
                    m_PreviewAppearance.PreviewDoc.PriorityLockAbort(1.0f, false);
                    System.Threading.Thread.Sleep(10);
                }

                // If the preview size changed, or no longer valid
                if (!m_PreviewAppearance.PreviewValid || m_PreviewBitmap == null || m_PreviewBitmap.Width != this.Width || m_PreviewBitmap.Height != this.Height) {
                    // The new bitmap is sized to the control's current Width and Height, so the
                    // size check above passes on the next tick unless the control is resized.
                    var bitmap = new DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI(this.Width, this.Height, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
                    var g = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Normal);
                    g.Clear(Core.Graphics.BBColor.Transparent);

                    g.SmoothingMode = DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.AntiAlias;
                    g.InterpolationMode = DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.Bilinear;
                    g.PixelOffsetMode = DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.Half;

                    // Only a successful draw replaces m_PreviewBitmap; when DrawAppearance returns
                    // false the new bitmap is not shown and the current field is kept.
                    if (m_PreviewAppearance.DrawAppearance(Redline.Core.Documents, g, Size.ToBB(), Redline.BaseScaleX, m_CurrentCert == null, m_PriorityKey)) {
                        if(m_PreviewBitmap!=null){
                            m_PreviewBitmap.Dispose();
                            m_PreviewBitmap=null;
                        }
                        m_PreviewBitmap = bitmap.Bitmap;
                        if (this.IsHandleCreated) {
                            // Invalidate must run on the UI thread; Invoke needs a window handle,
                            // so the call is skipped before the handle exists.
                            this.Invoke(new DradeZa.Handler(this.Invalidate));
                        }
                    }
                }
            } catch (Exception ex) {
                ex.ToString();
            } finally {
                System.Threading.Monitor.Exit(m_PreviewLock);
            }
        }
        /// <summary>
        /// Draws the cached bitmap at its native size at the top-left; without a bitmap only the
        /// white BackColor shows.
        /// </summary>
        private void SignaturePreview_Paint(Object sender, System.Windows.Forms.PaintEventArgs e) {
            if (m_PreviewBitmap != null) {
                e.Graphics.DrawImage(m_PreviewBitmap, System.Drawing.Point.Empty);
            }
        }

        private void SignaturePreview_Load(Object sender, System.EventArgs e) {
            // FindForm returns null when the control is not yet on a form, in which case no close
            // hook is installed.
            var form = FindForm();
            if (form != null) {
                form.FormClosing += new System.Windows.Forms.FormClosingEventHandler(form_FormClosing);
            }
        }
        private void form_FormClosing(Object sender, System.Windows.Forms.FormClosingEventArgs e) {
            // Cancels pending and in-flight rendering so no timer callback keeps drawing while the
            // form closes.
            StopRefreshPreview();
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The progress bar starts hidden and is anchored bottom-right; DoubleBuffered reduces
        /// flicker when the bitmap is repainted.
        /// </summary>
        private void InitializeComponent() {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Right|System.Windows.Forms.AnchorStyles.Bottom;
            this.progressBar.Location = new System.Drawing.Point(303, 130);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(100, 20);
            this.progressBar.Step = 1;
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 0;
            this.progressBar.Visible = false;
            // 
            // SignaturePreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.progressBar);
            this.DoubleBuffered = true;
            this.Name = "SignaturePreview";
            this.Size = new System.Drawing.Size(403, 150);
            this.Load += new System.EventHandler(this.SignaturePreview_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SignaturePreview_Paint);
            this.ResumeLayout(false);
        }
    }
}
