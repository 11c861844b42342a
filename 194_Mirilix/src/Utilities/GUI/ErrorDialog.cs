using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using Mirilix.Utilities.Properties;

namespace Mirilix.Utilities.GUI
{
    /// <summary>
    /// <para>Displays a message box with additional error info and an OK and a Cancel button.</para>
    /// </summary>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using System;
    /// using System.Windows.Forms;
    /// using Mirilix.Utilities.GUI;
    ///
    /// static class Program
    /// {
    ///     static void Main()
    ///     {
    ///         	Exception e = null;
    ///				try
    ///				{
    ///					throw new InvalidOperationException("Error message.");
    ///				}
    ///				catch(Exception x)
    ///				{
    ///					e = x;
    ///				}
    ///
    ///				ErrorDialog.Show(null, "Operation failed.", "Caption.", 
    ///					e, MessageBoxButtons.OKCancel, MessageBoxIcon.Error, null);
    ///      }
    /// }
    /// ]]>
    /// </code>
    /// </example>
    public class ErrorDialog : System.Windows.Forms.Form
    {
        #region Variable declarations

        private System.Exception m_Exception;
        private System.Windows.Forms.MessageBoxButtons m_Buttons;
        private System.Windows.Forms.MessageBoxIcon m_Icon;

        /// <summary>
        /// Shared by every dialog created afterwards; changing it does not affect dialogs already
        /// constructed.
        /// </summary>
        private static Icon s_Icon;
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnAbort;
        private System.Windows.Forms.Label m_lblText;
        private System.Windows.Forms.RichTextBox m_txtError;
        private System.Windows.Forms.PictureBox m_picIcon;
        private System.Windows.Forms.Button m_btnDetails;

        #region Constructor

        private ErrorDialog(string text, string caption, Exception error,
            MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon mbIcon,
            Icon icon)
        {
            //
            // Required for Windows Form Designer support
            // 
            InitializeComponent();

            this.Text = caption;
            m_lblText.Text = text;

            m_Exception = error;
            m_Buttons = buttons;
            m_Icon = mbIcon;

            // A null icon falls back to the shared default set through IconStatic, which may
            // itself be null.
            if (icon == null)
            {
                this.Icon = s_Icon;
            }
            else
            {
                this.Icon = icon;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// <para>Sets the default Icon for the new created <see cref="ErrorDialog"/> instances.</para>
        /// </summary>
        public static Icon IconStatic
        {
            get { return s_Icon; }
            set { s_Icon = value; }
        }

        #endregion

        #region Public Methods: Show

        #region Overloads without owner

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="text">The text to display in the message box</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string text)
        {
            // All overloads default to OKCancel with no icon and funnel into the seven-argument
            // owner overload, so behaviour lives in one place.
            return Show(null, text, null, null, MessageBoxButtons.OKCancel,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string text, string caption)
        {
            return Show(null, text, caption, null, MessageBoxButtons.OKCancel,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string text, string caption, Exception error)
        {
            return Show(null, text, caption, error, MessageBoxButtons.OKCancel,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <param name="buttons">One of the MessageBoxButtons values that
        /// specifies which buttons to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string text, string caption, Exception error,
            MessageBoxButtons buttons)
        {
            return Show(null, text, caption, error, buttons,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para> 
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <param name="buttons">One of the MessageBoxButtons values that
        /// specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the MessageBoxIcon values that specifies
        /// which icon to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string text, string caption, Exception error,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, error, buttons,
                icon, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <param name="buttons">One of the MessageBoxButtons values that
        /// specifies which buttons to display in the message box.</param>
        /// <param name="mbIcon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="icon">An icon that specifies which image  to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string text, string caption, Exception error,
            MessageBoxButtons buttons, MessageBoxIcon mbIcon, Icon icon)
        {
            return Show(null, text, caption, error, buttons,
                mbIcon, icon);
        }

        #endregion

        #region Overloads with owner

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own this message box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text)
        {
            return Show(owner, text, null, null, MessageBoxButtons.OKCancel,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own this message box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, null, MessageBoxButtons.OKCancel,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own this message box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            Exception error)
        {
            return Show(owner, text, caption, error, MessageBoxButtons.OKCancel,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own this message box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <param name="buttons">One of the MessageBoxButtons values that
        /// specifies which buttons to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption, 
            Exception error, MessageBoxButtons buttons)
        {
            return Show(owner, text, caption, error, buttons,
                MessageBoxIcon.None, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own this message box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <param name="buttons">One of the <see cref="MessageBoxButtons"/> values that
        /// specifies which buttons to display in the message box.</param>
        /// <param name="mbIcon">One of the MessageBoxIcon values that
        /// specifies which icon to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon)
        {
            return Show(owner, text, caption, error, buttons,
                mbIcon, null);
        }

        /// <summary>
        /// <para>Displays a message box with specified text...
        /// </para>
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own this message box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="error">The <see cref="Exception"/> instance.</param>
        /// <param name="buttons">One of the <see cref="MessageBoxButtons"/> values that
        /// specifies which buttons to display in the message box.</param>
        /// <param name="mbIcon">One of the MessageBoxIcon values that
        /// specifies which icon to display in the message box.</param>
        /// <param name="icon">An icon that will be displayed.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
            Exception error, MessageBoxButtons buttons, MessageBoxIcon mbIcon,
            Icon icon)
        {
            ErrorDialog dlg = new ErrorDialog(text, caption, error, buttons,
                mbIcon, icon);

            // Only a Form owner can be checked for cross-thread access; any other IWin32Window is
            // shown directly on the calling thread.
            Form ownerForm = owner as Form;
            if (ownerForm != null)
                return ConformDialog(dlg, ownerForm);

            using (dlg)
                return dlg.ShowDialog(owner);
        }

        #endregion

        #endregion

        #region Delegates
        /// <summary>
        /// Signature matches ConformDialog so Invoke can re-enter it on the owner's thread.
        /// </summary>
        delegate System.Windows.Forms.DialogResult ShowDialogDelegate(Form window, Form parent);
        #endregion
	
        #region Conform Dialog
        private static System.Windows.Forms.DialogResult ConformDialog(Form window, Form parent)
        {
            // Showing a modal dialog owned by a form from another thread must be marshalled to the
            // thread that created the owner; Invoke blocks until the dialog closes and returns its
            // result.
            if (parent.InvokeRequired)
            {
                return (System.Windows.Forms.DialogResult)parent.Invoke(
                    new ShowDialogDelegate(ConformDialog), window, parent);
            }

            using (window)
                return window.ShowDialog(parent);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Layout is adjusted here rather than in the constructor because the button and icon
        /// settings are only applied once the designer layout exists.
        /// </summary>
        private void MessageBoxShowWindow_Load(object sender, System.EventArgs e)
        {
            // An empty caption or message falls back to localized defaults, so Show(null) still
            // produces a meaningful dialog.
            if (this.Text == null || this.Text.Length == 0)
                this.Text = Resources.Error;

            if (m_lblText.Text == null || m_lblText.Text.Length == 0)
                m_lblText.Text = Resources.UnexpectedError;

            switch (m_Icon)
            {
                case MessageBoxIcon.Error:
                    m_picIcon.Image = Resources.ErrorIcon;
                    break;
                case MessageBoxIcon.Warning:
                    m_picIcon.Image = Resources.ExclamationMarkIcon;
                    break;
                case MessageBoxIcon.Question:
                    m_picIcon.Image = Resources.QuestionMarkIcon;
                    break;
                // With no icon (None, Information, or any other value) the label is widened
                // leftwards to take over the icon's column, keeping its right edge fixed.
                default:
                    m_lblText.Size = new Size(m_lblText.Location.X - m_picIcon.Location.X + m_lblText.Width,
                        m_lblText.Height);
                    m_lblText.Location = new Point(m_picIcon.Location.X, m_lblText.Location.Y);
                    m_picIcon.Hide();
                    break;
            }

            // The three physical buttons are reused: m_btnOk is always the leftmost visible
            // choice, m_btnAbort the rightmost; the click handlers map them back to results using
            // the same table.
            switch (m_Buttons)
            {
                case MessageBoxButtons.OK:
                    this.m_btnOk.Text = Resources.Ok;
                    this.m_btnCancel.Hide();
                    this.m_btnAbort.Hide();
                    this.AcceptButton = m_btnOk;
                    break;
                case MessageBoxButtons.OKCancel:
                    this.m_btnOk.Text = Resources.Ok;
                    this.m_btnCancel.Text = Resources.Cancel;
                    this.m_btnAbort.Hide();
                    this.AcceptButton = m_btnOk;
                    this.CancelButton = m_btnCancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    m_btnOk.Text = Resources.Retry;
                    m_btnCancel.Text = Resources.Cancel;
                    m_btnAbort.Hide();
                    CancelButton = m_btnCancel;
                    break;
                // AbortRetryIgnore sets neither AcceptButton nor CancelButton, so Enter and Escape
                // do not pick a choice.
                case MessageBoxButtons.AbortRetryIgnore:
                    m_btnOk.Text = Resources.Abort;
                    m_btnCancel.Text = Resources.Retry;
                    m_btnAbort.Text = Resources.Ignore;
                    break;
                case MessageBoxButtons.YesNo:
                    m_btnOk.Text = Resources.Yes;
                    m_btnCancel.Text = Resources.No;
                    m_btnAbort.Hide();
                    this.AcceptButton = m_btnOk;
                    this.CancelButton = m_btnCancel;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    m_btnOk.Text = Resources.Yes;
                    m_btnCancel.Text = Resources.No;
                    m_btnAbort.Text = Resources.Cancel;
                    this.AcceptButton = m_btnOk;
                    this.CancelButton = m_btnAbort;
                    break;
            }

            // Hidden buttons leave a gap on the right; shifting by the hidden width plus a 6 pixel
            // spacing packs the remaining buttons against the right edge. Abort is handled first
            // so the Cancel check sees the already moved OK button.
            if (!m_btnAbort.Visible)
            {
                m_btnCancel.SetBounds(m_btnCancel.Location.X + m_btnAbort.Width + 6,
                    m_btnCancel.Location.Y, 0, 0, BoundsSpecified.X);
                m_btnOk.SetBounds(m_btnOk.Location.X + m_btnAbort.Width + 6,
                    m_btnOk.Location.Y, 0, 0, BoundsSpecified.X);
            }

            if (!m_btnCancel.Visible)
            {
                m_btnOk.SetBounds(m_btnOk.Location.X + m_btnCancel.Width + 6,
                    m_btnOk.Location.Y, 0, 0, BoundsSpecified.X);
            }

            // Widening runs right to left so each delta also moves every button further left,
            // preserving spacing. Example: Cancel preferred 90 against 75 gives delta 15, Cancel
            // widens to 90 and both Cancel and OK move left by 15.
            if (LocalizationUtil.IsInternational)
            {
                // For international users, buttons can become too small for the localized text.
                // Widen them as needed, keeping their right edges in place and
                // shifting the buttons to their left.
                int preferredWidth;
                int delta;

                if (m_btnAbort.Visible)
                {
                    preferredWidth = m_btnAbort.PreferredSize.Width;
                    if (preferredWidth > m_btnAbort.Width)
                    {
                        delta = preferredWidth - m_btnAbort.Width;
                        m_btnAbort.Width = preferredWidth;
                        m_btnAbort.Left -= delta;
                        m_btnCancel.Left -= delta;
                        m_btnOk.Left -= delta;
                    }
                }

                if (m_btnCancel.Visible)
                {
                    preferredWidth = m_btnCancel.PreferredSize.Width;
                    if (preferredWidth > m_btnCancel.Width)
                    {
                        delta = preferredWidth - m_btnCancel.Width;
                        m_btnCancel.Width = preferredWidth;
                        m_btnCancel.Left -= delta;
                        m_btnOk.Left -= delta;
                    }
                }

                preferredWidth = m_btnOk.PreferredSize.Width;
                if (preferredWidth > m_btnOk.Width)
                {
                    delta = preferredWidth - m_btnOk.Width;
                    m_btnOk.Width = preferredWidth;
                    m_btnOk.Left -= delta;
                }
            }

            // The details pane starts collapsed: its height is given to the label and removed from
            // the form, and the label is anchored on all sides so it absorbs later resizing.
            int heightDelta = m_txtError.Height;
            m_txtError.Hide();
            m_lblText.Height += heightDelta;
            m_lblText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Size = new Size(Width, Height - heightDelta);
            

            // Fill the error message gathered from the original exception.
            // The levels of exception message are appended to the
            // error message in the reverse chronological order.
            if (m_Exception != null)
            {
                // Each level of the chain becomes "Type: message" then its stack trace, outermost
                // exception first; a null StackTrace yields an empty line.
                const string format = "{0}: {1}\n{2}\n";
                Exception ex = m_Exception;
                StringBuilder strRslt = new StringBuilder();
                while (ex != null)
                {
                    // DON'T localize format above because it follows a convention found 
                    // in the documentation of Exception.ToString().
                    strRslt.AppendFormat(format, ex.GetType().Name, ex.Message, ex.StackTrace);
                    ex = ex.InnerException;
                }
                m_txtError.Text = strRslt.ToString();
            }
            else
            {
                // Without an exception there are no details to toggle, so the button is hidden and
                // the border made fixed.
                FormBorderStyle = FormBorderStyle.FixedDialog;
                m_btnDetails.Hide();
            }
        }

        /// <summary>
        /// Mirrors the caption table in the Load handler; a value outside the listed enum members
        /// leaves DialogResult unset before closing.
        /// </summary>
        private void m_btnOk_Click(object sender, System.EventArgs e)
        {
            switch (m_Buttons)
            {
                case MessageBoxButtons.OK:
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    break;
                case MessageBoxButtons.RetryCancel:
                    DialogResult = System.Windows.Forms.DialogResult.Retry;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    DialogResult = System.Windows.Forms.DialogResult.Abort;
                    break;
                case MessageBoxButtons.YesNo:
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    break;
            }
            Close();
        }

        /// <summary>
        /// The OK case is absent because Cancel is hidden for that button set.
        /// </summary>
        private void m_btnCancel_Click(object sender, System.EventArgs e)
        {
            switch (m_Buttons)
            {
                case MessageBoxButtons.OKCancel:
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    DialogResult = System.Windows.Forms.DialogResult.Retry;
                    break;
                case MessageBoxButtons.YesNo:
                    DialogResult = System.Windows.Forms.DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    DialogResult = System.Windows.Forms.DialogResult.No;
                    break;
            }
            Close();
        }

        private void m_btnAbort_Click(object sender, System.EventArgs e)
        {
            // The Abort button is hidden for these sets, so a click here is unexpected and raises
            // InvalidOperationException.
            switch (m_Buttons)
            {
                case MessageBoxButtons.OK:
                case MessageBoxButtons.OKCancel:
                case MessageBoxButtons.YesNo:
                case MessageBoxButtons.RetryCancel:
                    throw new System.InvalidOperationException();
                case MessageBoxButtons.AbortRetryIgnore:
                    DialogResult = System.Windows.Forms.DialogResult.Ignore;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;
            }
            Close();
        }

        private void m_btnDetails_Click(object sender, System.EventArgs e)
        {
            // A zero height, as after an earlier collapse left nothing to measure, falls back to
            // 100 pixels so toggling still opens a usable pane.
            int paneHeight = this.m_txtError.Height;
            if (paneHeight == 0)
            {
                paneHeight = 100;
            }

            // Collapse and expand are exact inverses: the same height moves between the label and
            // the form, and the label's bottom anchor is dropped while the pane is shown so it
            // does not stretch over it.
            if (this.m_txtError.Visible)
            {
                this.m_txtError.Hide();
                this.m_lblText.Height += paneHeight;
                this.m_lblText.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                this.Size = new Size(this.Width, this.Height - paneHeight);
            }
            else
            {
                // The form grows before the label shrinks and the pane appears, so the pane's
                // anchored space exists when it becomes visible.
                this.Size = new Size(this.Width, this.Height + paneHeight);
                this.m_lblText.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                this.m_lblText.Height -= paneHeight;
                this.m_txtError.Show();
            }
        }
        #endregion

        /// <summary>
        /// <para>Clean things up.</para>
        /// </summary>
        /// <param name="disposing">Set to true if disposing(set to false 
        /// if finalizing)</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorDialog));
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnAbort = new System.Windows.Forms.Button();
            this.m_lblText = new System.Windows.Forms.Label();
            this.m_txtError = new System.Windows.Forms.RichTextBox();
            this.m_picIcon = new System.Windows.Forms.PictureBox();
            this.m_btnDetails = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnAbort
            // 
            resources.ApplyResources(this.m_btnAbort, "m_btnAbort");
            this.m_btnAbort.Name = "m_btnAbort";
            this.m_btnAbort.UseVisualStyleBackColor = true;
            this.m_btnAbort.Click += new System.EventHandler(this.m_btnAbort_Click);
            // 
            // m_lblText
            // 
            resources.ApplyResources(this.m_lblText, "m_lblText");
            this.m_lblText.Name = "m_lblText";
            // 
            // m_txtError
            // 
            resources.ApplyResources(this.m_txtError, "m_txtError");
            this.m_txtError.Name = "m_txtError";
            this.m_txtError.ReadOnly = true;
            // 
            // m_picIcon
            // 
            resources.ApplyResources(this.m_picIcon, "m_picIcon");
            this.m_picIcon.Name = "m_picIcon";
            this.m_picIcon.TabStop = false;
            // 
            // m_btnDetails
            // 
            resources.ApplyResources(this.m_btnDetails, "m_btnDetails");
            this.m_btnDetails.Name = "m_btnDetails";
            this.m_btnDetails.UseVisualStyleBackColor = true;
            this.m_btnDetails.Click += new System.EventHandler(this.m_btnDetails_Click);
            // 
            // ErrorDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btnDetails);
            this.Controls.Add(this.m_picIcon);
            this.Controls.Add(this.m_txtError);
            this.Controls.Add(this.m_lblText);
            this.Controls.Add(this.m_btnAbort);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Name = "ErrorDialog";
            this.Load += new System.EventHandler(this.MessageBoxShowWindow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_picIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
