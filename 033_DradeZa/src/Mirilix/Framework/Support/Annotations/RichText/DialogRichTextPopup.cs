/*
 * Shows one borderless, topmost rich-text editor popup at a time for an annotation and blocks the
 * caller until the popup closes. ShowRichTextPopup builds the form, shows it after a short timer
 * delay, and pumps messages until FormClosed sets the static close flag. If the popup closed
 * without cancel and the editor reports changes, it writes the new text into the annotation inside
 * a batch. Escape and forced unregistering close with the cancel flag set. Losing focus closes
 * without it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Support.Annotations.RichText
{
    public class DialogRichTextPopup : Form
    {
        /// <summary>
        /// Lock object that the body of ShowRichTextPopup holds while the popup runs.
        /// </summary>
        private static object sPopupMonitor = new object();
        /// <summary>
        /// True when no popup is running. The wait loop in ShowRichTextPopup runs while it is
        /// false.
        /// </summary>
        private static bool sPopupCloseNow = true;
        /// <summary>
        /// The single current popup. It is cleared in ShowRichTextPopup's finally, so a new popup
        /// can open after the previous call returns.
        /// </summary>
        private static DialogRichTextPopup sPopup = null;

        private Control mControl;
        /// <summary>
        /// Set only by ForceClosePopup_Internal. When true, the edited text is not applied.
        /// </summary>
        private bool mCanceled;

        private IContainer components = null;
        private RichTextControl richTextControl;

        private DialogRichTextPopup(Control pControl, Point pLocation, PDFRichText pRichText)
        {
            InitializeComponent();

            mControl = pControl;
            // Centres the form on pLocation, then shifts it left and up to fit the working area.
            // For example, X 1000 and Width 300 give Left 850 and Right 1150; with a working-area
            // Right of 1100, the form moves 50 left to Left 800.
            Location = new Point(pLocation.X - Width / 2, pLocation.Y - Height / 2);

            Rectangle bounds = Screen.GetWorkingArea(pControl);
            if (Right > bounds.Right)
                Location = new Point(Location.X - (Right - bounds.Right), Location.Y);
            if (Bottom > bounds.Bottom)
                Location = new Point(Location.X, Location.Y - (Bottom - bounds.Bottom));

            // Register the dialog for focus leave so we can close cleanly
            richTextControl.RichText = pRichText;
            // Before the editor moves focus, the popup re-activates its own window.
            richTextControl.OnBeforeFocusJump += this.SetActiveWindow;
            // Escape closes with the cancel flag set, so the text is discarded.
            richTextControl.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Escape) ForceClosePopup_Internal(); };

            // setup inital variables
            mCanceled = false;
        }

        /// <summary>
        /// Losing focus closes without the cancel flag, so the edited text is kept and applied.
        /// </summary>
        private static void AnnotationRichTextEditor_OnRequestLeave(object sender, EventArgs e)
        {
            if (sPopup != null && sPopup.Visible)
                sPopup.ClosePopup_Internal();
        }

        /// <summary>
        /// When the editor reports a forced unregister, the popup closes as cancelled.
        /// </summary>
        private static void DialogRichTextPopup_OnForceClose()
        {
            DialogRichTextPopup.ForceClosePopup();
        }

        /// <summary>
        /// Also ends the wait loop when the form is closed by any other means.
        /// </summary>
        private static void DialogRichTextPopup_FormClosed(object sender, FormClosedEventArgs e)
        {
            // set the flag that will cancel the while loop running
            sPopupCloseNow = true;
        }

        /// <summary>
        /// True from the moment a popup is created until it closes, including the short delay
        /// before it is first shown.
        /// </summary>
        public static bool RichTextPopupVisible
        {
            get { return !sPopupCloseNow; }
        }

        public static void ForceClosePopup()
        {
            if (sPopup != null)
                sPopup.ForceClosePopup_Internal();
        }

        public static void ClosePopup()
        {
            if (sPopup != null)
                sPopup.ClosePopup_Internal();
        }

        /// <summary>
        /// Returns false at once if a popup already exists. Otherwise the call does not return
        /// until the popup closes, and returns true only when the annotation was updated.
        /// </summary>
        public static bool ShowRichTextPopup(IWin32Window pParent, Control pControl, Point pLocation, AnnotationMarkup pAnnotation)
        {
            // do not display if one is currently up
            if (sPopup != null)
                return false;

            try
            {
                lock (sPopupMonitor)
                {
                    sPopup = new DialogRichTextPopup(pControl, pLocation, pAnnotation.RichText);
                    sPopup.RichTextControl.RichTextEditor.OnForceUnregister += DialogRichTextPopup_OnForceClose;
                    sPopup.richTextControl.LostFocus += AnnotationRichTextEditor_OnRequestLeave;
                    sPopup.FormClosed += DialogRichTextPopup_FormClosed;
                    sPopupCloseNow = false;

                    // wait a small amount time between opening up the form so we don't get the canceling 
                    // of the modeless rename form on the main web form
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    // Showing is delayed 50 ms. If the popup has already been disposed when the
                    // tick fires, the close flag is set so the wait loop ends without showing
                    // anything.
                    timer.Interval = 50;
                    timer.Tick += delegate(object sender, EventArgs e)
                    {
                        timer.Stop();
                        if (sPopup.IsDisposed)
                        {
                            sPopupCloseNow = true;
                            return;
                        }
                        sPopup.Show(pParent);
                        sPopup.Activate();
                    };
                    timer.Start();

                    // while loop until we come out
                    while (!sPopupCloseNow)
                    {
                        // DoEvents keeps the UI thread processing messages, including the popup's
                        // own input, while this call waits; Sleep throttles the loop to about 50
                        // ms per pass.
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }

                    // look to see if this thing was not canceled
                    bool ret = !sPopup.Canceled && sPopup.RichTextControl.RichTextEditor.Dirty;
                    if (ret)
                    {
                        try
                        {
                            DocumentContext context = Redline.Core.ActiveDocumentContext;
                            // The page position is null when there is no active document context.
                            DocumentContext.PagePosition pagePosition = context == null ? null : context.GetPagePosition();

                            PDFRichText showText = sPopup.RichTextControl.RichText;
                            string text = showText.GetFlatText();
                            // The transaction text is the edit-comments resource string followed
                            // by the flat text in parentheses. End runs in finally, so the batch
                            // closes even if editing or rebuilding throws.
                            Redline.Core.BatchAnnotationManager.Begin(pAnnotation.Document, Mirilix.Properties.Resources.StrEditComments + " (" + text + ")", pagePosition);
                            pAnnotation.Edit();
                            pAnnotation.UpdateContentsFromRichText(text);
                            pAnnotation.Rebuild();
                        }
                        finally
                        {
                            // now we can close the batch annotation manager worked
                            Redline.Core.BatchAnnotationManager.End(pAnnotation.Document);
                        }
                    }

                    return ret;
                } // end locker  
            }
            finally
            {
                // Runs on every exit path, including the early return for a disposed popup.
                sPopup = null;
            }
        }

        internal bool Canceled
        {
            get { return mCanceled; }
        }

        /// <summary>
        /// Sets the cancel flag before closing, so ShowRichTextPopup discards the edit.
        /// </summary>
        internal void ForceClosePopup_Internal()
        {
            mCanceled = true;
            richTextControl.ForceLeave();
            Close();
        }

        /// <summary>
        /// Closes without the cancel flag, so a dirty edit is applied.
        /// </summary>
        internal void ClosePopup_Internal()
        {
            richTextControl.ForceLeave();
            Close();
        }

        private void SetActiveWindow()
        {
            FormsUtil.ActivateWindow(this);
        }

        public RichTextControl RichTextControl
        {
            get { return richTextControl; }
        }

        #region Form Overrides

        protected override CreateParams CreateParams
        {
            // The base CreateParams are passed through FormsUtil.CreateParamsForDropShadow before
            // use.
            get { return FormsUtil.CreateParamsForDropShadow(base.CreateParams); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// A manual start position lets the location set in the constructor take effect. No border,
        /// topmost and hidden from the taskbar make the form behave as a popup.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextControl = new RichTextControl();
            this.SuspendLayout();
            // 
            // richTextControl
            // 
            this.richTextControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextControl.Cursor = Cursors.IBeam;
            this.richTextControl.ForceLeaveControl = null;
            this.richTextControl.Location = new Point(0, 0);
            this.richTextControl.Name = "richTextControl";
            this.richTextControl.RichText = null;
            this.richTextControl.Size = new Size(308, 196);
            this.richTextControl.TabIndex = 0;
            // 
            // DialogRichTextPopup
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(308, 196);
            this.Controls.Add(this.richTextControl);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DialogRichTextPopup";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "DialogRichTextPopup";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
