/*
 * Shows a stamp file inside a Windows Forms control. LoadStamp opens a StampWrapper on the calling
 * thread and LoadStampAsync opens one on a pool thread. OnPaint draws it at the client size with
 * the current rotation, and lays translucent white over it when opacity is below one. The wrapper,
 * its loaded flag, its path and its recorded write time are shared state, and the async loader,
 * OnPaint and CloseStamp touch them under one lock. Unless KeepAnnotAlive is set, the stamp is
 * closed when the hosting form closes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System;
using System.IO;
using Mirilix.Fonts;

namespace Mirilix.Stamp
{

    /// <summary>
    /// User control used to draw stamp previews for the stamp manager, stamp tool, and stamp composer
    /// </summary>
    public class StampPreviewer : UserControl
    {

        private StampWrapper mStampWrapper;
        private bool mIsStampArtLoaded;
        /// <summary>
        /// Rotation in degrees, handed to the wrapper when painting and building bitmaps.
        /// </summary>
        private double mRotation;
        private double mOpacity;
        /// <summary>
        /// When true, closing the hosting form leaves the wrapper open.
        /// </summary>
        private bool mKeepAnnotAlive;
        private string mStampFilePath;
        /// <summary>
        /// Write time of the loaded file. A reload is skipped while the file's current write time
        /// stays within 100 ms of it.
        /// </summary>
        private DateTime mDate;
        private ToolTip mToolTip;
        /// <summary>
        /// Starts signalled, so the first async load passes at once. Each later load waits until
        /// the previous worker's finally sets it again.
        /// </summary>
        private AutoResetEvent mWaitHandle = new AutoResetEvent(true);
        /// <summary>
        /// True only while the async worker is opening a file. A repeat request for that path then
        /// returns without a callback.
        /// </summary>
        private bool mIsAsyncLoading = false;
        /// <summary>
        /// Guards the wrapper swap in the async worker against OnPaint and CloseStamp.
        /// </summary>
        private Object mThreadLock = new Object();
        private System.ComponentModel.IContainer components;

        public StampPreviewer()
        {
            InitializeComponent();

            mStampWrapper = null;
            mIsStampArtLoaded = false;
            mRotation = 0.0;
            mOpacity = 1.0;
            mKeepAnnotAlive = false;
            mStampFilePath = null;
            mDate = DateTime.MinValue;
            // Owns the tooltip, so Dispose releases both.
            components = new System.ComponentModel.Container();
            mToolTip = new ToolTip(components);
            // FindForm returns null until the control sits on a form, so hooking FormClosed waits
            // for Load.
            this.Load += CloseForm;

        }

        private void CloseForm(object sender, EventArgs e)
        {
            try
            {
                Form form = this.FindForm();
                if (form != null)
                {
                    // Overload resolution picks the FormClosedEventArgs overload of CloseForm
                    // here, because it is the closer match for FormClosedEventHandler.
                    form.FormClosed += CloseForm;
                }
            }
            catch (Exception)
            {
                // can't close the stamp
            }
        }

        private void CloseForm(object sender, FormClosedEventArgs e)
        {
            if (mKeepAnnotAlive == false)
            {
                CloseStamp();
            }
        }

        public StampWrapper StampWrapper
        {
            get
            {
                return mStampWrapper;
            }
        }

        public Point HotSpot
        {
            get
            {
                // The cast truncates toward zero, and 360 is added only once, so -90 becomes 270.
                int lRotation = (int)Rotation;
                if (lRotation < 0) lRotation += 360;

                int lX = 0, lY = 0, lWidth = 0, lHeight = 0;
                if (mStampWrapper != null)
                {
                    // The stamp's height goes into lWidth and its width into lHeight.
                    lWidth = (int)mStampWrapper.StampHeight;
                    lHeight = (int)mStampWrapper.StampWidth;
                }

                double lDegreeInRadians = lRotation * Math.PI / 180.0; //convert to radians
                // Each quadrant branch flips signs so both terms stay non-negative, giving lX =
                // |lWidth·cos| + |lHeight·sin|. At 90° with lWidth 100 and lHeight 40, lX is 40.
                if (lDegreeInRadians >= 0 && lDegreeInRadians <= Math.PI / 2.0) 
                {
                    lX = (int)(lWidth * Math.Cos(lDegreeInRadians) + lHeight * Math.Sin(lDegreeInRadians));
                }
                else if (lDegreeInRadians > Math.PI / 2.0 && lDegreeInRadians <= Math.PI)
                {
                    lX = (int)(-1.0 * lWidth * Math.Cos(lDegreeInRadians) + lHeight * Math.Sin(lDegreeInRadians));
                }
                else if (lDegreeInRadians > Math.PI && lDegreeInRadians <= 1.5 * Math.PI)
                {
                    lX = (int)(-1.0 * lWidth * Math.Cos(lDegreeInRadians) +
                        -1.0 * lHeight * Math.Sin(lDegreeInRadians));
                }
                else // lDegreeInRadians > 1.5 * Math.PI
                {
                    lX = (int)(lWidth * Math.Cos(lDegreeInRadians) +
                        -1.0 * lHeight * Math.Sin(lDegreeInRadians));
                }


                // Only the Y coordinate carries the computed extent, and X is always zero.
                return new Point(0, lX);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Holding the lock stops the async worker from closing or replacing the wrapper
            // mid-paint.
            lock (mThreadLock)
            if (mIsStampArtLoaded)
            {
                Size lSize = ClientSize;
                mStampWrapper.Paint(e.Graphics, lSize.Width, lSize.Height, mRotation);
                if (mOpacity < 1)
                {
                    // Clearing the transform and clip lets the wash cover the whole control in
                    // unrotated coordinates.
                    e.Graphics.ResetTransform();
                    e.Graphics.ResetClip();
                    Rectangle lRect = new Rectangle(0, 0, this.Width, this.Height);
                    // Alpha is (1 - opacity) * 255. An opacity of 0.25 gives alpha 191, so most of
                    // the stamp is whitened out.
                    SolidBrush lBrush = new SolidBrush(Color.FromArgb((byte)((1.0 - mOpacity) * 255.0), Color.White));
                    e.Graphics.FillRectangle(lBrush, lRect);
                    lBrush.Dispose();
                }
            }
        }

        public System.Drawing.Bitmap GetGDIBitmap()
        {
            // After CloseStamp the path is still kept, so the stamp is reopened from it here.
            if (mStampWrapper == null && !string.IsNullOrEmpty(mStampFilePath))
            {
                LoadStamp(mStampFilePath);
            }

            int width = (int)mStampWrapper.StampWidth;
            int height = (int)mStampWrapper.StampHeight;
            // The bitmap is built at the stamp's own width and height, with the current rotation.
            return mStampWrapper.GetBitmap(width, height, mRotation, false);
        }

        public bool KeepAnnotAlive
        {
            get
            {
                return mKeepAnnotAlive;
            }
            set
            {
                mKeepAnnotAlive = value;
            }
        }


        public bool LoadStamp(string pFileName)
        {
            if (String.IsNullOrEmpty(pFileName) == true)
                return false;

            // Only reload the stamp if the file name has changed or it hasnt been loaded before
            if (mStampWrapper != null && mIsStampArtLoaded && mStampFilePath == pFileName)
            {
                DateTime modifiedTime = File.GetLastWriteTime(pFileName);
                if (Math.Abs((modifiedTime - mDate).TotalMilliseconds) < 100)
                {
                    return mIsStampArtLoaded;
                }
            }
            if (mStampWrapper != null)
            {
                // The previous wrapper is closed before a new one replaces it, whether or not the
                // new open succeeds.
                mStampWrapper.Close();
            }
            mStampWrapper = new StampWrapper(pFileName);
            mIsStampArtLoaded = mStampWrapper.Open();
            // If the open fails, the path and time still describe the previous file, so the next
            // call with this path reloads it.
            if (mIsStampArtLoaded)
            {
                mStampFilePath = pFileName;
                mDate = File.GetLastWriteTime(pFileName);
                // Requests a repaint so OnPaint draws the new art.
                this.Invalidate();
            }
            return mIsStampArtLoaded;
        }

        public bool Loaded
        {
            get
            {
                return mIsStampArtLoaded;
            }
        }

        /// <summary>
        /// Asynchronously loaded the stamp image with the passed in path
        /// </summary>
        /// <param name="pFileName">the file path to load from</param>
        /// <param name="pOnStampLoaded">the callback for when the stamp art has been loaded</param>
        public void LoadStampAsync(string pFileName, Handler pOnStampLoaded)
        {
            if (String.IsNullOrEmpty(pFileName) == true)
            {
                if (pOnStampLoaded != null)
                {
                    // With no file there is nothing to load, so the callback runs at once on the
                    // caller's thread.
                    pOnStampLoaded();
                }
                return;
            }

            // Only reload the stamp if the file name has changed or it hasnt been loaded before
            if (mStampFilePath == pFileName)
            {
                DateTime modifiedTime = File.GetLastWriteTime(pFileName);
                if (Math.Abs((modifiedTime - mDate).TotalMilliseconds) < 100)
                {
                    // when loading thumnails, we use the thumbnail cache instead, so
                    // don't need to call back
                    if (mIsAsyncLoading)
                    {
                        return;
                    }

                    if (mIsStampArtLoaded)
                    {
                        if (pOnStampLoaded != null)
                        {
                            pOnStampLoaded();
                        }
                        return;
                    }
                }
            }
            // Blocks the calling thread until any earlier async load has finished, so only one
            // worker runs at a time.
            mWaitHandle.WaitOne();
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    lock (mThreadLock)
                    {
                        mIsStampArtLoaded = false;
                        if (mStampWrapper != null)
                        {
                            mStampWrapper.Close();
                        }
                        // Path and time are recorded before opening, so a request for the same
                        // path during the open sees mIsAsyncLoading and returns.
                        mStampFilePath = pFileName;
                        mDate = File.GetLastWriteTime(pFileName);
                        mIsAsyncLoading = true;
                        mStampWrapper = new StampWrapper(pFileName);
                        mIsStampArtLoaded = mStampWrapper.Open();
                        mIsAsyncLoading = false;
                    }
                    if (mIsStampArtLoaded)
                    {
                        // Invalidate is marshalled to the control's thread, since the worker may
                        // not touch the control directly.
                        this.BeginInvoke(new Handler(this.Invalidate));
                    }
                    if (pOnStampLoaded != null)
                    {
                        // The callback runs on the pool thread, after the lock is released and
                        // even when the open failed.
                        pOnStampLoaded();
                    }
                }
                catch (Exception)
                {
                    // the stamp could not be loaded
                    mIsAsyncLoading = false;
                }
                finally
                {
                    // allow another thread to proceed
                    mWaitHandle.Set();
                }
            });
        }

        public string ToolTip
        {
            get 
            {
                return mToolTip.GetToolTip(this);
            }
            set
            {
                // A null tooltip is stored as an empty string.
                if (value == null) value = "";
                mToolTip.SetToolTip(this, value);
            }
        }

        public double Rotation
        {
            get
            {
                return mRotation;
            }
            set
            {
                mRotation = value;
                // Repaints so the new angle shows.
                this.Invalidate();
            }
        }

        public double Opacity
        {
            get
            {
                return mOpacity;
            }
            set
            {
                mOpacity = value;
                // Repaints so the white wash matches the new value.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Method to close our stamp. This is important when saving the pdf or exiting.
        /// </summary>
        public void CloseStamp()
        {
            // Locking keeps this from racing the async worker or OnPaint. Path and date stay set,
            // so GetGDIBitmap can reopen the file.
            lock (mThreadLock)
            {
                if (mStampWrapper != null)
                {
                    mStampWrapper.Close();
                    mStampWrapper = null;
                    mIsStampArtLoaded = false;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default size to 146 by 146 on a white, bordered surface. Double buffering lets
        /// OnPaint draw off screen first.
        /// </summary>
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
    }
}
