/*
 * Shows one borderless, top-most popup at a time for editing an annotation's rich text, and blocks
 * the calling code until that popup closes. ShowRichTextPopup builds the form and hooks three
 * things to static handlers: the editor's forced unregister, the control's focus loss and the
 * form's close. It then shows the form from a short timer and pumps messages until the shared flag
 * sDone turns true. Escape or a forced unregister closes through PrivateForceClosePopup, which
 * marks the close as forced, while focus loss closes normally. Only a normal close of a dirty
 * editor writes the text back to the annotation, inside one batch, and the static instance is
 * cleared on every exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Framework.Support.Annotations.RichText
{
    public class DialogRichTextPopup : Form
    {
        /// <summary>
        /// Serialises whole popup sessions across threads. Monitor locks are re-entrant, so a
        /// nested call on the same thread, coming from the message pump, is stopped by the
        /// sTheInstance check and not by this lock.
        /// </summary>
        private static Object lockDoNotUse = new object();
        /// <summary>
        /// True when no session is waiting. It turns false just before the wait loop starts and
        /// back to true from Form_Closed, or from the timer when the form was already disposed.
        /// </summary>
        private static bool sDone = true;
        /// <summary>
        /// The single live popup. A non-null value makes ShowRichTextPopup return false at once,
        /// and the static close methods act on it.
        /// </summary>
        private static DialogRichTextPopup sTheInstance = null;
        /// <summary>
        /// Set only by PrivateForceClosePopup and read through ForcedClose after the wait loop
        /// ends, so a forced close keeps the edits from being written back.
        /// </summary>
        private bool mPressedEscape = false;



        static DialogRichTextPopup()
        {

        }

        /// <summary>
        /// This is true while a popup is being shown.
        /// </summary>
        public static bool RichTextPopupVisible
        {
            get { return !sDone; }
        }

        /// <summary>
        /// Closes the current popup with the forced flag, so the waiting ShowRichTextPopup returns
        /// false and writes nothing; it does nothing when no popup exists.
        /// </summary>
        public static void ForceClosePopup()
        {
            if (sTheInstance != null)
            {
                sTheInstance.PrivateForceClosePopup();
            }
        }

        /// <summary>
        /// Closes the current popup without the forced flag, so a dirty editor is still written
        /// back to the annotation.
        /// </summary>
        public static void ClosePopup()
        {
            if (sTheInstance != null)
            {
                sTheInstance.PrivateClosePopup();
            }
        }

        /// <summary>
        /// Returns true only when the text was edited and the popup closed normally. It returns
        /// false when another popup is open, on a forced close, or when nothing changed. pParent
        /// owns the shown form, while pControl picks the screen used for positioning.
        /// </summary>
        public static bool ShowRichTextPopup(IWin32Window pParent, Control pControl, Point pLocation, AnnotationMarkup pAnnotation)
        {
            if (sTheInstance != null)
            {
                return false;
            }

            try
            {
                lock (lockDoNotUse)
                {
                    sTheInstance = new DialogRichTextPopup(pControl, pLocation, pAnnotation.RichText);
                    sTheInstance.RichTextControl.RichTextEditor.OnForceUnregister += Form_ForceClose;
                    sTheInstance.richTextControl.LostFocus += Form_ForceClose;
                    sTheInstance.FormClosed += new FormClosedEventHandler(Form_Closed);

                    sDone = false;

                    // Showing is deferred to a 50 ms timer tick, which is processed by the message
                    // pump below, so the wait loop is already running when the form appears.
                    Timer timer = new Timer();
                    timer.Interval = 50;
                    timer.Tick += (sender, e) =>
                    {
                        timer.Stop();

                        // A form disposed before the tick cannot be shown, so the tick clears the
                        // wait flag itself instead.
                        if (sTheInstance.IsDisposed)
                        {
                            sDone = true;
                            return;
                        }

                        sTheInstance.Show(pParent);
                        sTheInstance.Activate();
                    };
                    timer.Start();

                    // Keeps the caller blocked while the UI thread still processes input, painting
                    // and the timer. The 50 ms sleep limits how often the queue is polled.
                    while ( ! sDone )
                    {
                        Application.DoEvents();

                        System.Threading.Thread.Sleep(50);
                    }

                    // Read after the form has closed; the form object stays reachable through
                    // sTheInstance until the outer finally.
                    bool lResult = !sTheInstance.ForcedClose && sTheInstance.RichTextControl.RichTextEditor.Dirty;
                    if (lResult)
                    {
                        try
                        {
                            // Don't pass null to BeginTransaction, otherwise the operation won't be undo-able
                            var lDocContext = Redline.Core.ActiveDocumentContext;
                            var lDocPos = lDocContext != null ? lDocContext.GetPagePosition() : null;

                            // The flat text serves both as part of the undo label and as the
                            // annotation's plain contents.
                            string lText = sTheInstance.RichTextControl.RichText.GetFlatText();
                            Redline.Core.BatchAnnotationManager.Begin(pAnnotation.Document, Mirilix.Properties.Resources.StrEditComments+" ("+lText+")", lDocPos);
                            pAnnotation.Edit();

                            pAnnotation.UpdateContentsFromRichText(lText);

                            pAnnotation.Rebuild();
                        }
                        finally
                        {
                            // Ending in finally keeps the batch balanced even when Edit,
                            // UpdateContentsFromRichText or Rebuild throws.
                            Redline.Core.BatchAnnotationManager.End(pAnnotation.Document);
                        }
                    }

                    return lResult;
                }
            }
            finally
            {
                // Cleared on every exit, exceptions included, so a failed session does not block
                // later popups.
                sTheInstance = null;
            }
        }

        /// <summary>
        /// Hooked to the control's LostFocus. It closes without the forced flag, so losing focus
        /// keeps the edits. The Visible test skips the event while the form is not shown or is
        /// already hidden.
        /// </summary>
        private static void Form_ForceClose(object sender, EventArgs e)
        {
            if (sTheInstance != null && sTheInstance.Visible)
            {
                sTheInstance.PrivateClosePopup();
            }
        }

        /// <summary>
        /// This parameterless overload is the one that matches OnForceUnregister, the same shape as
        /// PrivateForceLeave in RichTextControl; it closes with the forced flag set.
        /// </summary>
        private static void Form_ForceClose()
        {
            // close the form, because the user escaped while editing text
            ForceClosePopup();
        }

        /// <summary>
        /// Releases the wait loop in ShowRichTextPopup.
        /// </summary>
        private static void Form_Closed(object sender, FormClosedEventArgs e)
        {
            sDone = true;
        }

        private readonly Control mControl = null;
        private DialogRichTextPopup(Control pControl, Point pLocation, PDFRichText pRichText)
        {
            InitializeComponent();

            mControl = pControl;

            // Centres the popup on the requested point, then pulls it left and up so that it fits
            // inside the screen working area. For example, a 308 px wide form centred at x=1800
            // would have Right=1954. On a 1920 px working area it is shifted 34 px left, to
            // X=1612. Left and top overflow are then corrected the same way.
            Location = new Point(pLocation.X - Width/2 , pLocation.Y - Height/2);

            // Uses the working area of the screen that holds pControl. Left and top are corrected
            // after right and bottom, so a form larger than the area keeps its top-left corner on
            // screen.
            Rectangle lRect = Screen.GetWorkingArea(pControl);
            if (Right > lRect.Right)
            {
                Location = new Point(Location.X - (Right - lRect.Right), Location.Y);
            }
            if (Bottom > lRect.Bottom)
            {
                Location = new Point(Location.X, Location.Y - (Bottom - lRect.Bottom));
            }
            if (Left < lRect.Left)
            {
                Location = new Point(lRect.Left, Location.Y);
            }
            if (Top < lRect.Top)
            {
                Location = new Point(Location.X, lRect.Top);
            }

            // Hands the annotation's text object to the control, which attaches its change handler
            // and picks the background colour.
            richTextControl.RichText = pRichText;

            // FocusJump calls PrepareFocusJump before focusing the control, so the popup window is
            // activated first.
            richTextControl.OnBeforeFocusJump += PrepareFocusJump;
            richTextControl.KeyDown += richTextControl_KeyDown;

            mPressedEscape = false;

        }

        /// <summary>
        /// Escape closes the popup and sets ForcedClose. RichTextControl.IsInputKey refuses
        /// Escape, so this handler sees the key.
        /// </summary>
        void richTextControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                PrivateForceClosePopup();
            }
        }

        internal bool ForcedClose
        {
            get { return mPressedEscape; }
        }

        internal void PrivateForceClosePopup()
        {
            // The flag is set first, so it is already true when Close triggers Form_Closed and the
            // wait loop reads ForcedClose.
            mPressedEscape = true;
            // ForceLeave unregisters the editor and fires the control's commit and leave handlers
            // before the form closes.
            richTextControl.ForceLeave();
            Close();
        }

        internal void PrivateClosePopup()
        {
            richTextControl.ForceLeave();
            Close();
        }


        private void PrepareFocusJump()
        {
            FormsUtil.ActivateWindow(this);
        }

        public RichTextControl RichTextControl
        {
            get { return richTextControl; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                return FormsUtil.CreateParamsForDropShadow(base.CreateParams);
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.richTextControl = new RichTextControl();
            this.SuspendLayout();
            // 
            // richTextControl
            // 
            this.richTextControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextControl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.richTextControl.ForceLeaveControl = null;
            this.richTextControl.Location = new System.Drawing.Point(0, 0);
            this.richTextControl.Name = "richTextControl";
            this.richTextControl.RichText = null;
            this.richTextControl.Size = new System.Drawing.Size(308, 196);
            this.richTextControl.TabIndex = 0;
            // 
            // DialogRichTextPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(308, 196);
            this.Controls.Add(this.richTextControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DialogRichTextPopup";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DialogRichTextPopup";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        private RichTextControl richTextControl;
    }
}
