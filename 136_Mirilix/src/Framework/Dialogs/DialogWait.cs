/*
 * Shows a wait dialog that animates a progress spinner beside a word-wrapped message. A WinForms
 * timer ticks every 80 milliseconds, advances the spinner and repaints the form, and OnPaint draws
 * both the spinner and the text. UpdateSize measures the message, sizes the client area to fit it
 * and shows or hides the OK and Cancel buttons. It runs on load and whenever ShowOK or ShowCancel
 * changes. Hiding Cancel also disables the window's close box, through the class style at handle
 * creation and through the system menu afterwards. The timer starts when the dialog is shown and
 * stops when it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

using Mirilix.Framework.Support;

using Mirilix.Utilities;
using Mirilix.Utilities.Interop;

using Mirilix.Framework.DMS;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Framework.Dialogs
{
    public class DialogWait : Dialog
    {
        #region Class Members

        /// <summary>
        /// Pixel layout: the text starts 76 pixels from the left and 24 from the top, and wraps 8
        /// pixels short of the right edge. The spinner is 30 pixels across, and its left edge sits
        /// 23 pixels in.
        /// </summary>
        private const int textRightMargin = 8;
        private const int animCanvaLeft = 76;
        private const int spinnerTop = 24;
        private const int animHeight = 30;
        private const int animTipeDistance = 23;

        /// <summary>
        /// System menu command of the close box (SC_CLOSE).
        /// </summary>
        private enum SystemMenuFlag
        {
            /// <summary>
            /// Passed to EnableMenuItem by command. A flag of 1 (MF_GRAYED) grays the close item
            /// and 0 enables it.
            /// </summary>
            Close = 0xF060
        }

        /// <summary>
        /// Window class style without a close box (CS_NOCLOSE).
        /// </summary>
        private enum ClassStyle
        {
            /// <summary>
            /// OR-ed into the class style only when the window handle is created, so later changes
            /// to ShowCancel go through the system menu instead.
            /// </summary>
            NoClose = 0x0200
        }

        private ProgressSpinner m_ProgressSpinner;
        private System.Windows.Forms.Timer m_timer;
        private string m_strMessage;
        /// <summary>
        /// Stays empty until UpdateSize runs, so an earlier paint draws the spinner centred at y 0
        /// with no text area.
        /// </summary>
        private Rectangle m_rectTextCanvas;

        #endregion

        #region Fields
        protected bool m_bShowOK;
        protected bool m_bShowCancel;

        private System.ComponentModel.IContainer components;
        #endregion
        /// <summary>
        /// The timer is created here but started only in OnShown. Both buttons are shown by
        /// default.
        /// </summary>
        public DialogWait()
        {
            m_strMessage = string.Empty;

            InitializeComponent();

            m_timer = new System.Windows.Forms.Timer();
            m_timer.Interval = 80;
            m_timer.Tick += new System.EventHandler(this.OnTick);
            m_rectTextCanvas = Rectangle.Empty;

            m_ProgressSpinner = new ProgressSpinner();

            m_bShowOK = true;
            m_bShowCancel = true;
        }

        #region GET/SET
        /// <summary>
        /// Setting a different value re-lays out the dialog at once; setting the same value does
        /// nothing.
        /// </summary>
        public bool ShowOK
        {
            get
            {
                return m_bShowOK;
            }

            set
            {
                if (m_bShowOK != value)
                {
                    m_bShowOK = value;
                    UpdateSize();
                }
            }
        }


        /// <summary>
        /// Besides re-laying out, toggles the close item of the system menu when the handle already
        /// exists. Before that, CreateParams applies the no-close class style at creation.
        /// </summary>
        public bool ShowCancel
        {
            get
            {
                return m_bShowCancel;
            }

            set
            {
                if (m_bShowCancel != value)
                {
                    m_bShowCancel = value;
                    UpdateSize();
                    if (this.IsHandleCreated)
                    {
                        if (m_bShowCancel)
                            User32.EnableMenuItem(User32.GetSystemMenu(this.Handle, false), (int)SystemMenuFlag.Close, 0);
                        else
                            User32.EnableMenuItem(User32.GetSystemMenu(this.Handle, false), (int)SystemMenuFlag.Close, 1);
                    }
                }
            }
        }

        /// <summary>
        /// The setter neither re-measures nor repaints, so once the dialog is loaded UpdateSize
        /// must be called after changing the text.
        /// </summary>
        [Localizable(true)]
        public string Message { get { return m_strMessage; } set { m_strMessage = value; } }
        #endregion

        #region Methods
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!this.ShowCancel)
                    cp.ClassStyle |= (int)ClassStyle.NoClose;
                return cp;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.DesignMode)
            { UpdateSize(); }

            if (LocalizationUtil.IsInternational == true)
            {
                int height, otherHeight;

                height = buttonCancel.PreferredSize.Width;
                otherHeight = buttonOK.PreferredSize.Width;

                if (height > 75)
                {
                    buttonCancel.Width = height;
                    // Cancel's right edge is placed 18 pixels inside the form's outer width. OK is
                    // moved only when it is widened itself.
                    buttonCancel.Left = this.Width - (buttonCancel.Width + 18);
                }
                if (otherHeight > buttonOK.Width)
                {
                    buttonOK.Width = otherHeight;
                    buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
                }
            }
        }

        #region Win Form Tool Operations
        public void UpdateSize()
        {
            this.buttonOK.Visible = this.ShowOK;
            this.buttonCancel.Visible = this.ShowCancel;
            Size clientSize = this.ClientSize;
            Size textSize = TextRenderer.MeasureText(m_strMessage, this.Font, new Size(clientSize.Width - textRightMargin - animCanvaLeft, int.MaxValue), TextFormatFlags.WordBreak);
            m_rectTextCanvas = new Rectangle(new System.Drawing.Point(animCanvaLeft, spinnerTop), textSize);

            int height = spinnerTop * 2 + textSize.Height;
            if (this.ShowOK || this.ShowCancel)
            {
                height += this.ClientRectangle.Bottom - this.buttonOK.Top;
            }

            this.ClientSize = new Size(clientSize.Width, height);
        }
        #endregion

        #region Event Handling
		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);

            if (!this.DesignMode)
            { m_timer.Start(); }
		}


		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			StopTimer();
		}

        /// <summary>
        /// Refresh repaints synchronously, so each tick draws the next spinner frame at once.
        /// </summary>
        void OnTick(object sender, System.EventArgs e)
        {
            m_ProgressSpinner.Tick();
            this.Refresh();
        }

        /// <summary>
        /// A WinForms timer must be stopped on its own UI thread, so calls from other threads are
        /// posted back with BeginInvoke and return immediately.
        /// </summary>
        protected void StopTimer()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Handler(StopTimer));
                return;
            }

            if (m_timer.Enabled)
            { m_timer.Stop(); }
        }
        #endregion

        #region Rendering
        /// <summary>
        /// The spinner centre is x = 23 + 15 = 38, level with the middle of the text. For a text
        /// area at y 24 with height 30, the centre is y = 24 + 15 = 39.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int radius = animHeight / 2;
            System.Drawing.Point center = new System.Drawing.Point(animTipeDistance + radius, m_rectTextCanvas.Y + (m_rectTextCanvas.Height / 2));
            m_ProgressSpinner.Draw(e.Graphics, this.BackColor, radius * 2, center);

            TextRenderer.DrawText(e.Graphics, m_strMessage, Font, m_rectTextCanvas, SystemColors.ControlText, this.BackColor, TextFormatFlags.WordBreak);
        }
        #endregion
		#region IDisposable
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion


        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogWait));
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.DoubleBuffered = true;
            this.Name = "DialogWait";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
