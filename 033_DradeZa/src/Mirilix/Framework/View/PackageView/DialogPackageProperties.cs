/*
 * Shows and edits the name and description of one package entry. SetFARow copies the row's name,
 * sizes, date and description into the form and makes the text boxes read-only when the document's
 * security flags forbid editing. Each name change runs ValidChars, which strips disallowed
 * characters and keeps the caret in place. OK trims the name and keeps the dialog open on a blank
 * or invalid name; callers then read FileName and Description. SetFARow must run before OK,
 * because OnClickOK reads the stored document.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using DradeZa;

namespace Mirilix.Framework.View.PackageView
{
    public partial class DialogPackageProperties : Dialog
    {
        #region Member Variables -----------------------------------------------

        /// <summary>
        /// Document whose edit permission sets the read-only state and the OK outcome; SetFARow
        /// stores it even when the row is null.
        /// </summary>
        private Document m_cDocument;
        private FARow m_cRow;

        /// <summary>
        /// Set while ValidChars runs, because its writes to textBoxName.Text raise TextChanged and
        /// re-enter it; the nested call then skips the check and returns true.
        /// </summary>
        private bool m_bRecursionChecker;
        #endregion//--------------------------------------------------------------
        #region Constructor ----------------------------------------------------

        /// <summary>
        /// Constructor for the DialogPackageProperties class
        /// </summary>
        public DialogPackageProperties()
        {
            m_cRow = null;
            InitializeComponent();
        }
        #endregion//--------------------------------------------------------------
        #region Properties -----------------------------------------------------

        /// <summary>
        /// Gets the FileName edited in the Dialog
        /// </summary>
        public String FileName
        {
            get { return textBoxName.Text; }
        }

        /// <summary>
        /// Gets the FileName edited in the Description
        /// </summary>
        public String Description
        {
            get { return textBoxDescription.Text; }
        }
        #endregion//--------------------------------------------------------------
        #region Methods --------------------------------------------------------

        /// <summary>
        /// This function is used to set up the row
        /// </summary>
        public void SetFARow(Document pDocument, FARow pRow)
        {
            m_cDocument = pDocument;
            m_cRow = pRow;
            // A null row leaves the controls as the designer set them.
            if (m_cRow == null)
            {
                return;
            }

            textBoxName.Text = m_cRow.FileName;
            labelSizeValue.Text = m_cRow.FileSizeFormated;
            labelCompressedSizeValue.Text = m_cRow.CompressedFileSizeFormated;
            labelModifiedDateValue.Text = m_cRow.ModDateFormated;
            textBoxDescription.Text = m_cRow.Description;

            // Without edit permission both boxes still show the values but cannot be changed.
            if (!m_cDocument.DocSecurityFlags.CanEdit)
            {
                textBoxDescription.ReadOnly = true;
                textBoxName.ReadOnly = true;
            }
            else
            {
                textBoxDescription.ReadOnly = false;
                textBoxName.ReadOnly = false;
            }
        }

        /// <summary>
        /// this function is called by the system to allow us to respond to the OK button
        /// being clicked.
        /// </summary>
        private void OnClickOK(object pSender, EventArgs pArgs)
        {
            // Without edit permission the dialog closes as cancelled, so an OK never reports names
            // from a document that cannot be edited.
            if (!m_cDocument.DocSecurityFlags.CanEdit)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            if (!ValidChars(true))
            {
                // DialogResult None keeps the modal form open, showing the name with the bad
                // characters already removed.
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// This function determines if the FileName typed has invalid character in it and removes
        /// them. It also removes leading and trailing spaces if specified
        /// </summary>
        /// <param name="pBTrim">true if leading and trailing characters should be removed</param>
        private bool ValidChars(bool pBTrim)
        {
            bool bReturn = false;

            if (!m_bRecursionChecker)
            {
                try
                {
                    m_bRecursionChecker = true;

                    if (pBTrim)
                    {
                        // Trimming happens only on OK, so spaces typed while editing stay; a name
                        // that is empty after trimming is reported and rejected.
                        textBoxName.Text = textBoxName.Text.Trim();
                        if (textBoxName.Text.Length == 0)
                        {
                            DialogMessage Dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Err,
                                Mirilix.Properties.Resources.StrBlankSettings);
                            Dlg.ShowDialog(this);

                            return false;
                        }
                    }

                    List<char> invalidFileNameChars = new List<char>();

                    foreach (char c in textBoxName.Text)
                    {
                        // Letters, digits, Unicode separators such as space, and the punctuation
                        // listed below are kept; every other character is collected once into the
                        // list.
                        if (!Char.IsLetterOrDigit(c) && !Char.IsSeparator(c))
                        {
                            switch (c)
                            {
                                case '!':
                                case '#':
                                case '(':
                                case ')':
                                case '+':
                                case '-':
                                case '.':
                                case ':':
                                case ';':
                                case '=':
                                case '@':
                                case '[':
                                case ']':
                                case '_':
                                case '{':
                                case '|':
                                case '}':
                                    break;

                                default:
                                    bReturn = true;
                                    if (!invalidFileNameChars.Contains(c))
                                    {
                                        invalidFileNameChars.Add(c);
                                    }
                                    break;
                            }
                        }
                    }

                    if (bReturn == true)
                    {
                        DialogMessage Dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Err, 
                            Mirilix.Properties.Resources.StrInvalidCharacterSave);
                        Dlg.ShowDialog(this);

                        // The caret is restored by stripping the same characters from the text
                        // before it; e.g. "ab*c" with the caret after "*" becomes "abc" with the
                        // caret at 2.
                        int iCaret = this.textBoxName.SelectionStart;
                        String sPrefix = this.textBoxName.Text.Substring(0, Math.Min(iCaret, this.textBoxName.Text.Length));
                        foreach (char c in invalidFileNameChars)
                        {
                            this.textBoxName.Text = this.textBoxName.Text.Replace(new String(c, 1), "");
                            sPrefix = sPrefix.Replace(new String(c, 1), "");
                        }
                        this.textBoxName.Select(sPrefix.Length, 0);
                    }
                }
                finally
                {
                    m_bRecursionChecker = false;
                }
            }

            // True when no disallowed character was found, which includes the nested call skipped
            // by the guard.
            return !bReturn;
        }

        /// <summary>
        /// Respond to the name box change
        /// </summary>
        private void OnTextBoxNameChanged(object pSender, EventArgs pArgs)
        {
            // Checks on every keystroke without trimming, so leading and trailing spaces last
            // until OK.
            ValidChars(false);
        }
        #endregion//--------------------------------------------------------------
    }
}
