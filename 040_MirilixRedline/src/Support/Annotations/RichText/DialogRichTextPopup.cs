using System;
using System.Windows.Forms;
using System.Drawing;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.Support.Annotations.RichText
{
    public partial class DialogRichTextPopup : Form
    {
        private static object LockObject;
        private static bool Closed;
        private static DialogRichTextPopup Current;

        private Redline redline;
        private Control popupControl;
        private bool cancelEdit;

        static DialogRichTextPopup()
        {
            LockObject = new object();
            Closed = true;
            Current = null;
        }

        /// <summary>
        /// Gets whether the rich text popup is visible.
        /// </summary>
        public static bool RichTextPopupVisible
        {
            get { return !Closed; }
        }

        /// <summary>
        /// Forces the RichText popup to close and discard the edits made in the popup.
        /// </summary>
        public static void ForceClosePopup()
        {
            if (Current != null)
                Current.ForcePopupClose();
        }

        public static void ClosePopup()
        {
            if (Current != null)
                Current.PopupClose();
        }

        /// <summary>
        /// Shows the rich text editor popup.
        /// </summary>
        /// <param name="pParent">The parent Window that should "own" this form.</param>
        /// <param name="pControl">The control that was used to show the popup form.</param>
        /// <param name="pRedline">A reference to the redline application.</param>
        /// <param name="pLocation">The position of the popup.</param>
        /// <param name="pAnnotation">The annotation used to tie this popup to.</param>
        public static bool ShowRichTextPopup
        (
            IWin32Window pParent,
            Control pControl,
            Redline pRedline,
            Point pLocation,
            AnnotationMarkup pAnnotation
        )
        {
            bool edited = false;

            // Only one popup can be open at a time. A second request while one is open returns
            // false and leaves the first popup alone.
            if (Current != null)
            {
                return false;
            }

            try
            {
                lock (LockObject)
                {
                    Current = new DialogRichTextPopup(pControl, pLocation, pRedline, pAnnotation.RichText);

                    Current.RichTextControl.RichTextEditor.OnForceUnregister += OnForceClose;
                    Current.FormClosed += OnClose;

                    // This must be reset before Show, because Closed is true while no popup is
                    // open. Otherwise the wait loop below would exit at once.
                    Closed = false;
                    Current.Show(pParent);
                    Current.Activate();

                    // Pumps messages until the form's FormClosed handler sets Closed, so this call
                    // blocks its caller while the popup stays modeless. Any window can get input
                    // meanwhile, and every 50 ms sleep adds up to that much delay before the edit
                    // is committed.
                    while (!Closed)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }

                    // Checked after the loop, once the form has closed. Dirty is read from the
                    // disposed form's control, so it must not depend on live window handles.
                    if (!Current.CanceledEdits && Current.RichTextControl.RichTextEditor.Dirty)
                    {
                        try
                        {
                            var docTab = pRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                            var range = docTab != null ? docTab.ContentView.GetSelectionRange() : null;

                            // Begin and End bracket the annotation change as one undo step. The
                            // finally block always calls End, even when Edit,
                            // UpdateContentsFromRichText or Rebuild throws.
                            pRedline.UndoManager.Begin(pAnnotation.Doc, Resources.UndoText_CreatePDFAnnotation, range);

                            pAnnotation.Edit();
                            pAnnotation.UpdateContentsFromRichText(Current.RichTextControl.RichText.GetFlatText());
                            pAnnotation.Rebuild();
                        }
                        finally
                        {
                            pRedline.UndoManager.End(pAnnotation.Doc);
                        }
                    }

                    // An Escape or forced close discards the edit above and reports false, so
                    // callers see no edit.
                    edited = (!Current.CanceledEdits && Current.RichTextControl.RichTextEditor.Dirty);
                }

            }
            finally
            {
                // Clearing Current in finally lets a new popup open even after an exception. A
                // later ForceClosePopup or ClosePopup call then does nothing.
                Current = null;
            }


            return edited;
        }

        private static void OnForceClose()
        {
            ForceClosePopup();
        }

        private static void OnClose(object sender, FormClosedEventArgs e)
        {
            Closed = true;
        }

        private DialogRichTextPopup
        (
            Control pControl,
            Point pLocation,
            Redline pRedline,
            PDF.Fonts.RichText.PDFRichText pRichText
        )
        {
            InitializeComponent();

            // Save off reference to control used for determine rectangle
            popupControl = pControl;

            // Save a reference to the redline application instance
            redline = pRedline;

            // Center popup at given position and let user pick size.
            this.Location = new Point(pLocation.X - (this.Width / 2), pLocation.Y - (this.Height / 2));

            // Shift position to remain in work area
            var workArea = Screen.GetWorkingArea(pControl);

            // The right and bottom edges are corrected first, then the left and top edges.
            if (this.Right > workArea.Right)
            {
                this.Location = new Point(this.Location.X - (this.Right - workArea.Right), this.Location.Y);
            }

            if (this.Bottom > workArea.Bottom)
            {
                this.Location = new Point(this.Location.X, this.Location.Y - (this.Bottom - workArea.Bottom));
            }

            if (this.Left < workArea.Left)
            {
                this.Location = new Point(workArea.Left, this.Location.Y);
            }

            if (this.Top < workArea.Top)
            {
                this.Location = new Point(this.Location.X, workArea.Top);
            }

            // Add the initial text
            this.richTextControl.SetRedline(pRedline);
            this.richTextControl.RichText = pRichText;
            this.richTextControl.OnBeforeFocusJump += OnBeforeFocusJump;
            richTextControl.KeyDown += OnKeyDown;

            cancelEdit = false;
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is the keyboard path to a canceling close.
            if (e.KeyCode == Keys.Escape)
            {
                ForcePopupClose();
            }
        }

        internal bool CanceledEdits
        {
            get { return cancelEdit; }
        }

        /// <summary>
        /// Marks the edit as canceled before closing so ShowRichTextPopup reports false. ForceLeave
        /// runs before Close so the control is left while it is still open.
        /// </summary>
        internal void ForcePopupClose()
        {
            cancelEdit = true;

            richTextControl.ForceLeave();
            this.Close();
        }

        internal void PopupClose()
        {
            richTextControl.ForceLeave();
            this.Close();
        }

        private void OnBeforeFocusJump()
        {
            FormsUtil.ActivateWindow(this);
        }

        public RichTextControl RichTextControl { get { return this.richTextControl; } }

        protected override CreateParams CreateParams
        {
            get { return FormsUtil.CreateParamsForDropShadow(base.CreateParams); }
        }

        private void DialogRichTextPopup_Deactivate(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
