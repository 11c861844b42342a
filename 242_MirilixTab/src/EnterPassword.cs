using System;
using System.Windows.Forms;
using System.Drawing;
using SelviDex;
using System.Resources;

namespace Mirilix.Tab
{
	/// <summary>
	/// Summary description for EnterPassword Dialog
	/// </summary>
	public class EnterPassword : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOk;

		private System.ComponentModel.Container components = null;
		private string ownerPassword = null;
		private string permissionsPassword = null;
		private bool ownerEnabled = false;
		private System.Windows.Forms.GroupBox groupBoxOwner;
		private System.Windows.Forms.GroupBox groupBoxPermissionsPassword;
		private PasswordTextBox textBoxOwnerConfirm;
		private PasswordTextBox textBoxOwnerPassword;
		private System.Windows.Forms.Label labelEditConfirm;
		private System.Windows.Forms.Label labelOwnerPassword;
		private PasswordTextBox textBoxPermissionsConfirm;
		private PasswordTextBox textBoxPermissionsPassword;
		private System.Windows.Forms.Label labelOpenConfirm;
		private System.Windows.Forms.Label labelPermissionsPassword;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelNotice;
		private bool permissionsEnabled = false;

		/// <summary>
		/// Gets the owner password so PDF can be encrypted from outside the class
		/// </summary>
		public string OwnerPassword
		{
			get { return ownerPassword; }
		}

		/// <summary>
		/// Gets the permissions password so PDF can be encrypted from outside the class
		/// </summary>
		public string PermissionsPassword
		{
			get { return permissionsPassword; }
		}

		/// <summary>
		/// Constructor for a new form (aka constructor)
		/// </summary>
		/// <param name="permissions">True if permissions should be activated</param>
		/// <param name="owner">True if owner should be automatically set</param>
		/// <param name="permissionspw">permissionspw</param>
		/// <param name="ownerpw">ownerpw</param>
		public EnterPassword(bool permissions, bool owner, string permissionspw, string ownerpw)
		{
			InitializeComponent();
			
			// Only these flags, not the group boxes, decide which passwords are validated and
			// stored by OK.
			ownerEnabled=owner;
			permissionsEnabled=permissions;

			groupBoxOwner.Enabled = owner;
			groupBoxPermissionsPassword.Enabled = permissions;
			// Values passed in fill only the password boxes; the confirm boxes start empty, so OK
			// fails until each enabled password is typed again.
			textBoxPermissionsPassword.Text         = permissionspw;
			textBoxOwnerPassword.Text         = ownerpw;
		}

		/// <summary>
		/// Constructor that also says whether the notice that Cancel disables encryption is shown
		/// (when the passwords are asked for at save time).
		/// </summary>
		public EnterPassword(bool permissions, bool owner, string permissionspw, string ownerpw, bool showCancelNotice)
			: this(permissions, owner, permissionspw, ownerpw)
		{
			labelNotice.Visible = showCancelNotice;
		}

		/// <summary>
		/// Disposes 
		/// </summary>
		/// <param name="disposing">Is stuff being disposed of?</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initializes the components of the form
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxOwner = new System.Windows.Forms.GroupBox();
			this.textBoxOwnerConfirm = new PasswordTextBox();
			this.textBoxOwnerPassword = new PasswordTextBox();
			this.labelEditConfirm = new System.Windows.Forms.Label();
			this.labelOwnerPassword = new System.Windows.Forms.Label();
			this.groupBoxPermissionsPassword = new System.Windows.Forms.GroupBox();
			this.textBoxPermissionsConfirm = new PasswordTextBox();
			this.textBoxPermissionsPassword = new PasswordTextBox();
			this.labelOpenConfirm = new System.Windows.Forms.Label();
			this.labelPermissionsPassword = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelNotice = new System.Windows.Forms.Label();
			this.groupBoxOwner.SuspendLayout();
			this.groupBoxPermissionsPassword.SuspendLayout();
			this.SuspendLayout();

			this.buttonOk.Location = new System.Drawing.Point(272, 272);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 24);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);

			// 
			// groupBoxOwner
			// 
			this.groupBoxOwner.Controls.Add(this.textBoxOwnerConfirm);
			this.groupBoxOwner.Controls.Add(this.textBoxOwnerPassword);
			this.groupBoxOwner.Controls.Add(this.labelEditConfirm);
			this.groupBoxOwner.Controls.Add(this.labelOwnerPassword);
			this.groupBoxOwner.Location = new System.Drawing.Point(16, 16);
			this.groupBoxOwner.Name = "groupBoxOwner";
			this.groupBoxOwner.Size = new System.Drawing.Size(424, 96);
			this.groupBoxOwner.TabIndex = 12;
			this.groupBoxOwner.TabStop = false;
			this.groupBoxOwner.Text = "Open Password:";
			// 
			// textBoxOwnerConfirm
			// 
			this.textBoxOwnerConfirm.Location = new System.Drawing.Point(296, 40);
			this.textBoxOwnerConfirm.Name = "textBoxOwnerConfirm";
			this.textBoxOwnerConfirm.PasswordChar = '*';
			this.textBoxOwnerConfirm.Size = new System.Drawing.Size(104, 25);
			this.textBoxOwnerConfirm.TabIndex = 1;
			this.textBoxOwnerConfirm.Text = "";
			this.textBoxOwnerConfirm.KeyDown += new KeyEventHandler(this.textBoxOwnerConfirm_KeyDown);
			this.textBoxOwnerConfirm.KeyPress += new KeyPressEventHandler(this.textBoxOwnerConfirm_KeyPress);

			// 
			// textBoxOwnerPassword
			// 
			this.textBoxOwnerPassword.Location = new System.Drawing.Point(104, 40);
			this.textBoxOwnerPassword.Name = "textBoxOwnerPassword";
			this.textBoxOwnerPassword.PasswordChar = '*';
			this.textBoxOwnerPassword.Size = new System.Drawing.Size(104, 25);
			this.textBoxOwnerPassword.TabIndex = 0;
			this.textBoxOwnerPassword.Text = "";
			this.textBoxOwnerPassword.KeyDown += new KeyEventHandler(this.textBoxOwnerPassword_KeyDown);
			this.textBoxOwnerPassword.KeyPress += new KeyPressEventHandler(this.textBoxOwnerPassword_KeyPress);

			// 
			// labelEditConfirm
			// 
			this.labelEditConfirm.Location = new System.Drawing.Point(224, 40);
			this.labelEditConfirm.Name = "labelEditConfirm";
			this.labelEditConfirm.Size = new System.Drawing.Size(64, 24);
			this.labelEditConfirm.TabIndex = 13;
			this.labelEditConfirm.Text = "Confirm:";
			this.labelEditConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// labelOwnerPassword
			// 
			this.labelOwnerPassword.Location = new System.Drawing.Point(16, 40);
			this.labelOwnerPassword.Name = "labelOwnerPassword";
			this.labelOwnerPassword.Size = new System.Drawing.Size(80, 24);
			this.labelOwnerPassword.TabIndex = 12;
			this.labelOwnerPassword.Text = "Password:";
			this.labelOwnerPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// groupBoxPermissionsPassword
			// 
			this.groupBoxPermissionsPassword.Controls.Add(this.textBoxPermissionsConfirm);
			this.groupBoxPermissionsPassword.Controls.Add(this.textBoxPermissionsPassword);
			this.groupBoxPermissionsPassword.Controls.Add(this.labelOpenConfirm);
			this.groupBoxPermissionsPassword.Controls.Add(this.labelPermissionsPassword);
			this.groupBoxPermissionsPassword.Location = new System.Drawing.Point(16, 128);
			this.groupBoxPermissionsPassword.Name = "groupBoxPermissionsPassword";
			this.groupBoxPermissionsPassword.Size = new System.Drawing.Size(424, 96);
			this.groupBoxPermissionsPassword.TabIndex = 13;
			this.groupBoxPermissionsPassword.TabStop = false;
			this.groupBoxPermissionsPassword.Text = "Permissions Password:";
			// 
			// textBoxPermissionsConfirm
			// 
			this.textBoxPermissionsConfirm.Location = new System.Drawing.Point(296, 40);
			this.textBoxPermissionsConfirm.Name = "textBoxPermissionsConfirm";
			this.textBoxPermissionsConfirm.PasswordChar = '*';
			this.textBoxPermissionsConfirm.Size = new System.Drawing.Size(104, 25);
			this.textBoxPermissionsConfirm.TabIndex = 1;
			this.textBoxPermissionsConfirm.Text = "";
			this.textBoxPermissionsConfirm.KeyDown += new KeyEventHandler(this.textBoxPermissionsConfirm_KeyDown);
			this.textBoxPermissionsConfirm.KeyPress += new KeyPressEventHandler(this.textBoxPermissionsConfirm_KeyPress);

			// 
			// textBoxPermissionsPassword
			// 
			this.textBoxPermissionsPassword.Location = new System.Drawing.Point(104, 40);
			this.textBoxPermissionsPassword.Name = "textBoxPermissionsPassword";
			this.textBoxPermissionsPassword.PasswordChar = '*';
			this.textBoxPermissionsPassword.Size = new System.Drawing.Size(104, 25);
			this.textBoxPermissionsPassword.TabIndex = 0;
			this.textBoxPermissionsPassword.Text = "";
			this.textBoxPermissionsPassword.KeyDown += new KeyEventHandler(this.textBoxPermissionsPassword_KeyDown);
			this.textBoxPermissionsPassword.KeyPress += new KeyPressEventHandler(this.textBoxPermissionsPassword_KeyPress);

			// 
			// labelOpenConfirm
			// 
			this.labelOpenConfirm.Location = new System.Drawing.Point(224, 40);
			this.labelOpenConfirm.Name = "labelOpenConfirm";
			this.labelOpenConfirm.Size = new System.Drawing.Size(64, 24);
			this.labelOpenConfirm.TabIndex = 15;
			this.labelOpenConfirm.Text = "Confirm:";
			this.labelOpenConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// labelPermissionsPassword
			// 
			this.labelPermissionsPassword.Location = new System.Drawing.Point(16, 40);
			this.labelPermissionsPassword.Name = "labelPermissionsPassword";
			this.labelPermissionsPassword.Size = new System.Drawing.Size(80, 24);
			this.labelPermissionsPassword.TabIndex = 14;
			this.labelPermissionsPassword.Text = "Password:";
			this.labelPermissionsPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(368, 272);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.labelNotice.Location = new System.Drawing.Point(16, 240);
			this.labelNotice.Name = "labelNotice";
			this.labelNotice.Size = new System.Drawing.Size(424, 24);
			this.labelNotice.TabIndex = 14;
			this.labelNotice.Text = "Note: Clicking Cancel Will Disable Encryption";
			// 
			// EnterPassword
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(458, 310);
			this.ControlBox = false;
			this.Controls.Add(this.labelNotice);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxPermissionsPassword);
			this.Controls.Add(this.groupBoxOwner);
			this.Controls.Add(this.buttonOk);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterPassword";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Enter Passwords";
			this.Load += new System.EventHandler(this.EnterPassword_Load);
			this.groupBoxOwner.ResumeLayout(false);
			this.groupBoxPermissionsPassword.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Event hander for OK, if owner or permissions are wrong it will pop up a messagebox and retry
		/// if they are correct it stores the passwords of the enabled groups
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">EventArgs</param>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
      if (ownerEnabled)
      {
        if (!textBoxOwnerPassword.Text.Equals(textBoxOwnerConfirm.Text) || textBoxOwnerPassword.Text.Equals(""))
        {
          // Resetting DialogResult keeps the form open when OK fails validation, so the user can
          // retry without losing what was typed.
          DialogResult           = DialogResult.None;
          PushbuttonPub.MsgBox(Handle, "MSG_ERR_PASSWORD");

          return;
        }
      }

      // A group that is disabled is not checked at all, so its box may stay empty or hold the text
      // the constructor passed in.
      if (permissionsEnabled)
      {
        if (!textBoxPermissionsPassword.Text.Equals(textBoxPermissionsConfirm.Text) || textBoxPermissionsPassword.Text.Equals(""))
        {
          DialogResult           = DialogResult.None;
                    PushbuttonPub.MsgBox(Handle, "MSG_ERR_PASSWORD");

          return;
        }
      }

      //the open and permissions passwords must differ when both are enabled
      if ((textBoxPermissionsPassword.Enabled && textBoxOwnerPassword.Enabled) && textBoxPermissionsPassword.Text.Equals(textBoxOwnerPassword.Text))
      {
        DialogResult           = DialogResult.None;
                PushbuttonPub.MsgBox(Handle, "MSG_ERR_PASSWORD");

        return;
      }
			
	  		// Passwords are stored only after every check has passed, so a rejected attempt never
	  		// leaves a half-updated pair behind.
	  		if(permissionsEnabled)
			{
				permissionsPassword = textBoxPermissionsPassword.Text;
				
			}
      // The property of a disabled group keeps its null start value, which callers can use to tell
      // that this password was not set.
      if (ownerEnabled)
      {
        ownerPassword = textBoxOwnerPassword.Text;
      }

	  		// Setting DialogResult here closes a modal dialog; the Enter key handlers also arrive
	  		// here with null arguments, which this method never reads.
	  		DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Event hander for KeyDown, used for shortcut keys
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyEventArgs</param>
		private void textBoxOwnerConfirm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				buttonOk_Click(null, null);
			}
		}

		/// <summary>
		/// Event hander for KeyDown, used for shortcut keys
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyEventArgs</param>
		private void textBoxPermissionsConfirm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				buttonOk_Click(null, null);
			}
		}

		/// <summary>
		/// Event hander for KeyDown, used for shortcut keys
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyEventArgs</param>
		private void textBoxOwnerPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter moves on to the confirm box only when the password holds something other than
			// spaces, so an empty entry keeps focus where it is.
			if(textBoxOwnerPassword.Text.Trim() != "")
			{
				if(e.KeyCode == Keys.Return)
				{
					textBoxOwnerConfirm.Focus();
				}
			}
		}

		/// <summary>
		/// Event hander for KeyDown, used for shortcut keys
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyEventArgs</param>
		private void textBoxPermissionsPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(textBoxPermissionsPassword.Text.Trim() != "")
			{
				if(e.KeyCode == Keys.Return)
				{
					textBoxPermissionsConfirm.Focus();
				}
			}
		}

		/// <summary>
		/// Event hander for Keypress.  Filters the typed character and clears the confirmation
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyPressEventArgs</param>
		private void textBoxOwnerPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Backspace (8) is let through, and other control characters below 32 and characters
			// above 128 are swallowed, so only printable ASCII plus 128 reach the box.
			if(e.KeyChar == 8)
			{
				e.Handled = false;

			}
			else if(e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}
			// Every key, filtered or not, clears the confirm box, so changing the password always
			// forces it to be typed again.
			textBoxOwnerConfirm.Text = "";
		}

		/// <summary>
		/// Event hander for Keypress.  Filters the typed character and clears the confirmation
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyPressEventArgs</param>
		private void textBoxPermissionsPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 8)
			{
				e.Handled = false;
			}
			else if(e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}
			textBoxPermissionsConfirm.Text = "";
		}

		/// <summary>
		/// Event hander for Keypress.  Filters the typed character
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyPressEventArgs</param>
		private void textBoxOwnerConfirm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Returning right after backspace leaves the range check below unreached, so backspace
			// is never swallowed.
			if(e.KeyChar == 8)
			{
				e.Handled = false;
				return;
			}
			if(e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Event hander for Keypress.  Filters the typed character
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">KeyPressEventArgs</param>
		private void textBoxPermissionsConfirm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 8)
			{
				e.Handled = false;
				return;
			}
			if(e.KeyChar < 32 || e.KeyChar > 128)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Focuses the password box of the first enabled group
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">EventArgs</param>
		private void EnterPassword_Load(object sender, System.EventArgs e)
		{
			// Any failure while setting the first focus is ignored, so the dialog still opens with
			// the default focus.
			try
			{
				if(groupBoxOwner.Enabled)
					ActiveControl = textBoxOwnerPassword;
				else if(groupBoxPermissionsPassword.Enabled)
					ActiveControl = textBoxPermissionsPassword;
			}
			catch
			{ 
			}
		}
	}
}
