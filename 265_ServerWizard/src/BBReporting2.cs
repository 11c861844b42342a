/*
 * Wizard page where the user edits a list of login name and password pairs and chooses whether
 * those logins are updated and whether their passwords are encrypted. The list and its buttons
 * stay disabled until the update checkbox is ticked. Rows are added and edited through an
 * AddLoginForm dialog, rows are deleted by button or the Delete key, and the password column is
 * hidden while encryption is checked. On Next, UpdateData copies both flags into the shared wizard
 * data and, only when updating is on, rebuilds its login table from the list rows.
 */
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.Drawing;
using System.Data;
using System.Xml.XPath;
using System.DirectoryServices;






namespace Server_Wizard
{
    public class BBReporting2 : ABB
    {
        #region Component Declarations
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelReporting2;
        private System.Windows.Forms.ListView listViewLogins;
        private System.Windows.Forms.ColumnHeader columnHeaderLogin;
        private System.Windows.Forms.ColumnHeader columnHeaderPassword;
        private System.Windows.Forms.CheckBox checkBoxChangeAccounts;
        private System.Windows.Forms.Button buttonAddLogin;
        private System.Windows.Forms.CheckBox checkBoxEncryptPw;
        private System.Windows.Forms.Button buttonDeleteLogin;
        #endregion

        #region Initialization
		public BBReporting2( ABB pParent, SrvWizData pData ) : base( pParent, pData )
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.labelTitle.Text = "Configure Web Reporting Tools    (Step 2 of 3)";
		}

		#endregion



		#region Public interface

		// called by Next to port BB info into data
		public override void UpdateData()
		{
            try
            {
                // Both flags are stored even when updating is off; the encrypt flag then keeps
                // whatever state the disabled box was left in.
                this.m_oData.bEnableLoginUpdating = this.checkBoxChangeAccounts.Checked;
                this.m_oData.bEncryptLoginPasswords = this.checkBoxEncryptPw.Checked;
                if (this.checkBoxChangeAccounts.Checked == true)
                {
                    // The table is cleared first so rows deleted since the last Next do not
                    // linger; when updating is off it is left holding whatever it had before.
                    this.m_oData.LoginsHash.Clear();
                    // Each row's column 0 text becomes the key and its column 1 text becomes the
                    // value.
                    foreach (ListViewItem item in this.listViewLogins.Items)
                    {
                        // Add throws on a login name that appears twice; the catch below logs it,
                        // tells the user and throws on, so the wizard stays on this page.
                        this.m_oData.LoginsHash.Add(item.Text, item.SubItems[1].Text);
                    }
                }
            }
            catch (Exception e)
            {
                SrvWizard.log.Err( "BBReporting2__UpdateData", "There is a problem with the login accounts.", e );
                MessageBox.Show( "There is a problem with the login accounts.\nPlease return to the previous screen." );
                throw;
            }
		} // end UpdateData()

		#endregion

		#region Private methods

        private void checkBoxChangeAccounts_CheckedChanged(object sender, System.EventArgs e)
        {
            this.listViewLogins.Enabled = this.checkBoxChangeAccounts.Checked;
            this.buttonAddLogin.Enabled = this.checkBoxChangeAccounts.Checked;
            // Delete needs both the feature turned on and a selected row; with MultiSelect off
            // there is at most one selected row.
            this.buttonDeleteLogin.Enabled = this.checkBoxChangeAccounts.Checked && this.listViewLogins.SelectedItems.Count > 0;
            this.checkBoxEncryptPw.Enabled = this.checkBoxChangeAccounts.Checked;
        } // end checkBoxChangeAccounts_CheckedChanged()

        private void checkBoxEncryptPw_CheckedChanged(object sender, System.EventArgs e)
        {
            //redraw passwords hidden or as text
            this.listViewLogins.Invalidate();
        } // end checkBoxEncryptPw_CheckedChanged()

        private void listViewLogins_DoubleClick( object sender, System.EventArgs e )
        {
            // Double-clicking with a row selected edits that row; double-clicking with nothing
            // selected adds a new row instead.
            if (this.listViewLogins.SelectedItems.Count > 0)
            {
                //open dialog for existing login with values filled
                try
                {
                    // Any exception while reading the row or showing the dialog is swallowed by
                    // the empty catch below, so the edit silently does nothing.
                    string login = listViewLogins.SelectedItems[0].Text;
                    string pw = this.listViewLogins.SelectedItems[0].SubItems[1].Text;
                    AddLoginForm alf = new AddLoginForm(this.checkBoxEncryptPw.Checked, login, pw);
                    //if user selects ok, replace old values with new
                    if (alf.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        // The row is changed only on OK; cancelling keeps the old values.
                        this.listViewLogins.SelectedItems[0].Text = alf.LoginName;
                        this.listViewLogins.SelectedItems[0].SubItems[1].Text = alf.Password;
                    }
                    alf.Dispose();
                }
                catch
                {
                }
            }
            else //no selection, open dialog for new login to add
            {
                this.addLogin();
            }
        } // end listViewLogins_DoubleClick()

        private void buttonAddLogin_Click(object sender, System.EventArgs e)
        {
            this.addLogin();
            // Focus returns to the list so the Delete key acts on it right away.
            this.listViewLogins.Focus();
        } // end buttonAddLogin_Click()

        private void addLogin()
        {
            AddLoginForm alf = new AddLoginForm(this.checkBoxEncryptPw.Checked);
            if (alf.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Column 0 holds the login name and column 1 the password, the layout that
                // UpdateData and DrawSubItem rely on.
                string[] pair = new string[2];
                pair[0] = alf.LoginName;
                pair[1] = alf.Password;
                // Names are not checked for duplicates here; a repeated name is caught only when
                // UpdateData adds it to the table.
                this.listViewLogins.Items.Add( new ListViewItem(pair) );
            }
            alf.Dispose();
        } // end addLogin()

        private void buttonDeleteLogin_Click(object sender, System.EventArgs e)
        {
            this.deleteSelectedLogin();
            this.listViewLogins.Focus();
        } // end buttonDeleteLogin_Click()

        private void listViewLogins_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyData includes modifiers, so only a plain Delete matches and Shift+Delete does
            // nothing.
            if (e.KeyData == Keys.Delete)
            {
                this.deleteSelectedLogin();
            }
        } // end listViewLogins_KeyDown()

        private void deleteSelectedLogin()
        {
            try
            {
                // SelectedItems[0] throws when nothing is selected; the empty catch turns that
                // into a no-op, which covers Delete pressed with no selection.
                this.listViewLogins.Items.Remove(this.listViewLogins.SelectedItems[0]);
            }
            catch
            {
            }
        } //end deleteSelectedLogin

        private void listViewLogins_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e)
        {
            // With OwnerDraw on and no drawing code here, DrawDefault false leaves the password
            // text undrawn while encryption is checked; every other cell uses the default
            // rendering.
            if (this.checkBoxEncryptPw.Checked && e.ColumnIndex == 1)
            {
                e.DrawDefault = false;
            }
            else
            {
                e.DrawDefault = true;
            }
        } // end listViewLogins_DrawSubItem()

        private void listViewLogins_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
        {
            // OwnerDraw applies to the headers too, so without this handler the column titles
            // would not be drawn.
            e.DrawDefault = true;
        } // end listViewLogins_DrawColumnHeader()

        private void listViewLogins_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only the selection is tested here; the list is disabled while updating is off, so
            // the user cannot select rows then.
            this.buttonDeleteLogin.Enabled = this.listViewLogins.SelectedItems.Count > 0;
        } // end listViewLogins_SelectedIndexChanged()
		
		#endregion



		#region Component designer generated method

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( BBReporting2 ) );
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem( new string[] {
            "admin",
            "admin"} , -1 );
			this.labelReporting2 = new System.Windows.Forms.Label();
			this.listViewLogins = new System.Windows.Forms.ListView();
			this.columnHeaderLogin = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPassword = new System.Windows.Forms.ColumnHeader();
			this.checkBoxChangeAccounts = new System.Windows.Forms.CheckBox();
			this.buttonAddLogin = new System.Windows.Forms.Button();
			this.checkBoxEncryptPw = new System.Windows.Forms.CheckBox();
			this.buttonDeleteLogin = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelReporting2
			// 
			this.labelReporting2.Location = new System.Drawing.Point( 16, 44 );
			this.labelReporting2.Name = "labelReporting2";
			this.labelReporting2.Size = new System.Drawing.Size( 399, 47 );
			this.labelReporting2.TabIndex = 8;
			this.labelReporting2.Text = resources.GetString( "labelReporting2.Text" );
			// 
			// listViewLogins
			// 
			this.listViewLogins.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderLogin,
            this.columnHeaderPassword} );
			this.listViewLogins.Enabled = false;
			this.listViewLogins.FullRowSelect = true;
			this.listViewLogins.GridLines = true;
			this.listViewLogins.Items.AddRange( new System.Windows.Forms.ListViewItem[] {
            listViewItem1} );
			this.listViewLogins.Location = new System.Drawing.Point( 61, 97 );
			this.listViewLogins.Margin = new System.Windows.Forms.Padding( 2, 2, 2, 2 );
			this.listViewLogins.MultiSelect = false;
			this.listViewLogins.Name = "listViewLogins";
			this.listViewLogins.OwnerDraw = true;
			this.listViewLogins.Size = new System.Drawing.Size( 312, 80 );
			this.listViewLogins.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewLogins.TabIndex = 9;
			this.listViewLogins.UseCompatibleStateImageBehavior = false;
			this.listViewLogins.View = System.Windows.Forms.View.Details;
			this.listViewLogins.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler( this.listViewLogins_DrawColumnHeader );
			this.listViewLogins.SelectedIndexChanged += new System.EventHandler( this.listViewLogins_SelectedIndexChanged );
			this.listViewLogins.DoubleClick += new System.EventHandler( this.listViewLogins_DoubleClick );
			this.listViewLogins.KeyDown += new System.Windows.Forms.KeyEventHandler( this.listViewLogins_KeyDown );
			this.listViewLogins.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler( this.listViewLogins_DrawSubItem );
			// 
			// columnHeaderLogin
			// 
			this.columnHeaderLogin.Text = "Login";
			this.columnHeaderLogin.Width = 150;
			// 
			// columnHeaderPassword
			// 
			this.columnHeaderPassword.Text = "Password";
			this.columnHeaderPassword.Width = 150;
			// 
			// checkBoxChangeAccounts
			// 
			this.checkBoxChangeAccounts.AutoSize = true;
			this.checkBoxChangeAccounts.Location = new System.Drawing.Point( 61, 180 );
			this.checkBoxChangeAccounts.Margin = new System.Windows.Forms.Padding( 2, 2, 2, 2 );
			this.checkBoxChangeAccounts.Name = "checkBoxChangeAccounts";
			this.checkBoxChangeAccounts.Size = new System.Drawing.Size( 218, 17 );
			this.checkBoxChangeAccounts.TabIndex = 10;
			this.checkBoxChangeAccounts.Text = "Update login accounts in Web.config file";
			this.checkBoxChangeAccounts.UseVisualStyleBackColor = true;
			this.checkBoxChangeAccounts.CheckedChanged += new System.EventHandler( this.checkBoxChangeAccounts_CheckedChanged );
			// 
			// buttonAddLogin
			// 
			this.buttonAddLogin.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonAddLogin.Enabled = false;
			this.buttonAddLogin.Image = ( (System.Drawing.Image)( resources.GetObject( "buttonAddLogin.Image" ) ) );
			this.buttonAddLogin.Location = new System.Drawing.Point( 34, 97 );
			this.buttonAddLogin.Margin = new System.Windows.Forms.Padding( 2, 2, 2, 2 );
			this.buttonAddLogin.Name = "buttonAddLogin";
			this.buttonAddLogin.Size = new System.Drawing.Size( 23, 23 );
			this.buttonAddLogin.TabIndex = 11;
			this.buttonAddLogin.UseVisualStyleBackColor = true;
			this.buttonAddLogin.Click += new System.EventHandler( this.buttonAddLogin_Click );
			// 
			// checkBoxEncryptPw
			// 
			this.checkBoxEncryptPw.AutoSize = true;
			this.checkBoxEncryptPw.Enabled = false;
			this.checkBoxEncryptPw.Location = new System.Drawing.Point( 61, 200 );
			this.checkBoxEncryptPw.Margin = new System.Windows.Forms.Padding( 2, 2, 2, 2 );
			this.checkBoxEncryptPw.Name = "checkBoxEncryptPw";
			this.checkBoxEncryptPw.Size = new System.Drawing.Size( 116, 17 );
			this.checkBoxEncryptPw.TabIndex = 12;
			this.checkBoxEncryptPw.Text = "Encrypt Passwords";
			this.checkBoxEncryptPw.UseVisualStyleBackColor = true;
			this.checkBoxEncryptPw.CheckedChanged += new System.EventHandler( this.checkBoxEncryptPw_CheckedChanged );
			// 
			// buttonDeleteLogin
			// 
			this.buttonDeleteLogin.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonDeleteLogin.Enabled = false;
			this.buttonDeleteLogin.Image = ( (System.Drawing.Image)( resources.GetObject( "buttonDeleteLogin.Image" ) ) );
			this.buttonDeleteLogin.Location = new System.Drawing.Point( 34, 124 );
			this.buttonDeleteLogin.Margin = new System.Windows.Forms.Padding( 2 );
			this.buttonDeleteLogin.Name = "buttonDeleteLogin";
			this.buttonDeleteLogin.Size = new System.Drawing.Size( 23, 23 );
			this.buttonDeleteLogin.TabIndex = 13;
			this.buttonDeleteLogin.UseVisualStyleBackColor = true;
			this.buttonDeleteLogin.Click += new System.EventHandler( this.buttonDeleteLogin_Click );
			// 
			// BBReporting2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.Controls.Add( this.buttonDeleteLogin );
			this.Controls.Add( this.checkBoxEncryptPw );
			this.Controls.Add( this.buttonAddLogin );
			this.Controls.Add( this.checkBoxChangeAccounts );
			this.Controls.Add( this.listViewLogins );
			this.Controls.Add( this.labelReporting2 );
			this.Margin = new System.Windows.Forms.Padding( 2, 2, 2, 2 );
			this.Name = "BBReporting2";
			this.Controls.SetChildIndex( this.labelReporting2, 0 );
			this.Controls.SetChildIndex( this.listViewLogins, 0 );
			this.Controls.SetChildIndex( this.checkBoxChangeAccounts, 0 );
			this.Controls.SetChildIndex( this.buttonAddLogin, 0 );
			this.Controls.SetChildIndex( this.checkBoxEncryptPw, 0 );
			this.Controls.SetChildIndex( this.buttonDeleteLogin, 0 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

		#endregion
	} // end class
}
