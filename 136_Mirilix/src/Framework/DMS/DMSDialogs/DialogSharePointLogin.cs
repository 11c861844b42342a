using Mirilix.Framework.Dialogs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public partial class DialogSharePointLogin : Dialog
    {
        #region Private Fields
        /// <summary>
        /// The site name can be selected from a list
        /// </summary>
        private bool m_pSelectableSite;
        #endregion

        #region Public DialogSharePointLogin
        public DialogSharePointLogin( string pSiteName, bool pShowSkipButton )
        {
            InitializeComponent();

            SetupUI( pSiteName, pShowSkipButton );
        }

        /// <summary>
        /// Constructor with single site specified
        /// </summary>
        public DialogSharePointLogin( string pSiteName )
        {
            InitializeComponent();

            SetupUI( pSiteName, false );
        }

        private void SetupUI( string pSiteName, bool pShowSkipButton )
        {
            textBoxLibrarySite.Text = pSiteName;

            buttonNotSharePoint.Visible = pShowSkipButton;

            // Only single-site dialogs without the skip button shrink the form by 28 pixels; the
            // list constructor keeps the designer height.
            if( !pShowSkipButton )
                this.Height -= 28;

            textBoxLoginName.Text = Environment.UserName;
            // Leaves the prefilled Windows user name unselected.
            textBoxLoginName.SelectionLength = 0;
        }

        /// <summary>
        /// Constructor with multiple sites able to be selected
        /// </summary>
        public DialogSharePointLogin( List<string> pSiteNames )
        {
            InitializeComponent();

            textBoxLibrarySite.Visible = false;
            // Makes SiteName and EnableOK read the combo instead of the fixed text box.
            m_pSelectableSite = true;

            comboBoxLibrarySites.Visible = true;

            comboBoxLibrarySites.Items.AddRange( pSiteNames.ToArray() );
            // Throws if pSiteNames is empty, because index 0 must exist. Selecting it also raises
            // SelectedIndexChanged, which runs EnableOK.
            comboBoxLibrarySites.SelectedIndex = 0;
            ResizeComboBox();
            comboBoxLibrarySites.SelectionLength = 0;

            textBoxLoginName.Text = Environment.UserName;
            textBoxLoginName.SelectionLength = 0;
        }

        /// <summary>
        /// Leaves the site and login empty; SiteName reads the empty read-only text box.
        /// </summary>
        public DialogSharePointLogin()
        {
            InitializeComponent();
        }
        #endregion

        #region ResizeComboBox
        /// <summary>
        /// Resize drop-down list to fit largest string.
        /// </summary>
        private void ResizeComboBox()
        {
            int maxWidth = 0;

            /* Determine size of largest string */
            foreach( string itemText in comboBoxLibrarySites.Items ) {
                Size sz = TextRenderer.MeasureText( itemText, this.comboBoxLibrarySites.Font );
                if( sz.Width > maxWidth ) {
                    maxWidth = sz.Width;
                }
            }

            // The list only grows; it never shrinks below its current width. The width is capped
            // so the list ends 1024 pixels from the dialog's left edge. For example, a group at 12
            // and a combo at 80 cap it at 932.
            if( maxWidth > comboBoxLibrarySites.DropDownWidth ) {
                int maxAvailableDropDownWidth = 1024 - ( groupBoxLogin.Left + comboBoxLibrarySites.Left );
                comboBoxLibrarySites.DropDownWidth = Math.Min( maxAvailableDropDownWidth, maxWidth );
            }
        }
        #endregion

        #region Public Properties
        public string SiteName
        {
            get {
                // In the list form this returns whatever is in the combo's text, which may be
                // typed rather than picked from the list.
                if( m_pSelectableSite )
                    return comboBoxLibrarySites.Text;
                else
                    return textBoxLibrarySite.Text;
            }

        }
        
        /// <summary>
        /// The login name for the SharePoint site
        /// </summary>
        public string LoginName
        {
            get { return textBoxLoginName.Text; }
            set
            {
                textBoxLoginName.Text = value;
                textBoxLoginName.SelectionLength = 0;
            }
        }

        /// <summary>
        /// The password for the login name and SharePoint site
        /// </summary>
        public string PassWord
        {
            get { return textBoxPassword.Text; }
            set
            {
                textBoxPassword.Text = value;
                textBoxPassword.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Whether or not to save the login credentials
        /// </summary>
        public bool SaveCredentials
        {
            get { return checkBoxSaveCredentials.Checked; }
            set { checkBoxSaveCredentials.Checked = value; }
        }
        #endregion

        #region TextBox_TextChanged
        /// <summary>
        /// Event raised when the users input changes
        /// </summary>
        private void TextBox_TextChanged( Object sender, EventArgs e )
        {
            EnableOK();
        }
        private void textBoxPassword_TextChanged( Object sender, EventArgs e )
        {
            EnableOK();
        }
        private void ComboBoxLibrarySites_SelectedIndexChanged( Object sender, EventArgs e )
        {
            EnableOK();
        }
        
        private void comboBoxLibrarySites_TextUpdate( object sender, EventArgs e )
        {
            EnableOK();
        }

        /// <summary>
        /// Called when changes are made: Enables the OK button iff all the required fields are not empty
        /// </summary>
        private void EnableOK()
        {
            // Login and password must not be empty. The site is required only in the list form;
            // the fixed site box is never checked. Whitespace counts as filled in.
            if( String.IsNullOrEmpty( textBoxLoginName.Text ) ||
                String.IsNullOrEmpty( textBoxPassword.Text ) ||
                (m_pSelectableSite && String.IsNullOrEmpty( comboBoxLibrarySites.Text ) )) {
                buttonOK.Enabled = false;
            } else {
                buttonOK.Enabled = true;
            }
        }
        #endregion

        #region buttonNotSharePoint
        private void buttonNotSharePoint_Click( object sender, EventArgs e )
        {
            // Closes the modal dialog with Ignore, which the caller can tell apart from OK and
            // Cancel.
            DialogResult = DialogResult.Ignore;
        }
        #endregion
    }
}
