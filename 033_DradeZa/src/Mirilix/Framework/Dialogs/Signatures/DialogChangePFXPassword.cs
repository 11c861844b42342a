/*
 * Re-encrypts a PFX digital ID file under a new password. SetID must supply the ID before OK is
 * pressed. On OK the dialog checks the new password and its confirmation, opens the file with the
 * old password, exports it again under the new password, overwrites the file and logs the ID in
 * with the new password. On any validation failure it sets DialogResult to None, so the dialog
 * stays open for the user to correct the input.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using static Mirilix.Framework.Support.Security.DigitalIDManager;
using DradeZa.Util;
using Mirilix.Utilities;

using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Signatures
{
  internal class DialogChangePFXPassword : Dialog
  {

    #region Fields
    /// <summary>
    /// Set by SetID; buttonOK_Click uses its Path and Login.
    /// </summary>
    private DigitalIDPFX oPFXID;
    #endregion


    #region Constructors
    public DialogChangePFXPassword()
    {
      InitializeComponent();
    }
    #endregion


    #region Public Methods
    public void SetID(DigitalIDPFX pPFXID)
    {
      oPFXID = pPFXID;
    }
    #endregion


    #region Event Handlers
    private void buttonOK_Click(object sender, EventArgs e)
    {
      if (String.IsNullOrEmpty(textBoxNewPassword.Text))
      {
        Redline.Core.DoErrorMessage(Resources.ErrStrPasswordRequiredPCKS12);
        // DialogResult None stops the modal dialog from closing.
        this.DialogResult = DialogResult.None;
        return;
      }

      // This is an ordinal, case-sensitive comparison.
      if (!textBoxNewPassword.Text.Equals(textBoxNewPasswordConfirm.Text))
      {
        Redline.Core.DoErrorMessage(Resources.ErrStrPasswordConfirmation);
        this.DialogResult = DialogResult.None;
        return;
      }

      // validate old password
      X509Certificate2 oPFX = null;
      try
      {
        // Exportable is needed so Export can write the private key under the new password. Any
        // exception here is treated as a wrong old password.
        oPFX = new X509Certificate2(oPFXID.Path, textBoxOldPassword.Text, X509KeyStorageFlags.Exportable);
      }
      catch
      {
        this.DialogResult = DialogResult.None;

        Redline.Core.DoErrorMessage(Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
        textBoxOldPassword.Text = "";
        textBoxOldPassword.Focus();
        return;
      }


      // Export with the new password
      byte[] pNewData = oPFX.Export(X509ContentType.Pfx, textBoxNewPassword.Text);
      // Releases the loaded certificate once the new bytes exist.
      oPFX.Reset();

      // Write the file & cache the new password
      try
      {
        // FileMode.Create truncates and replaces the existing file in place.
        using (FileStream oStream = new FileStream(oPFXID.Path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
        {
          oStream.Write(pNewData, 0, pNewData.Length);
        }

        // Login receives the new password only after the file has been written.
        oPFXID.Login(textBoxNewPassword.Text);
      }
      catch (Exception pEx)
      {
        // A write or login failure is logged and reported; DialogResult is not changed here.
        PDFUtil.Report.Err(pEx);
        Redline.Core.DoErrorMessage(Resources.ErrStrErrorChangingPassword);
      }
    }
    #endregion


    #region Component Designer generated code
    private IContainer components = null;


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogChangePFXPassword));
      this.labelOldPassword = new System.Windows.Forms.Label();
      this.textBoxOldPassword = new System.Windows.Forms.TextBox();
      this.labelNewPassword = new System.Windows.Forms.Label();
      this.labelNewPasswordConfirm = new System.Windows.Forms.Label();
      this.textBoxNewPassword = new System.Windows.Forms.TextBox();
      this.textBoxNewPasswordConfirm = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      //
      // buttonOK
      //
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      //
      // buttonCancel
      //
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      //
      // labelOldPassword
      //
      resources.ApplyResources(this.labelOldPassword, "labelOldPassword");
      this.labelOldPassword.Name = "labelOldPassword";
      //
      // textBoxOldPassword
      //
      resources.ApplyResources(this.textBoxOldPassword, "textBoxOldPassword");
      this.textBoxOldPassword.Name = "textBoxOldPassword";
      this.textBoxOldPassword.UseSystemPasswordChar = true;
      //
      // labelNewPassword
      //
      resources.ApplyResources(this.labelNewPassword, "labelNewPassword");
      this.labelNewPassword.Name = "labelNewPassword";
      //
      // labelNewPasswordConfirm
      //
      resources.ApplyResources(this.labelNewPasswordConfirm, "labelNewPasswordConfirm");
      this.labelNewPasswordConfirm.Name = "labelNewPasswordConfirm";
      //
      // textBoxNewPassword
      //
      resources.ApplyResources(this.textBoxNewPassword, "textBoxNewPassword");
      this.textBoxNewPassword.Name = "textBoxNewPassword";
      this.textBoxNewPassword.UseSystemPasswordChar = true;
      //
      // textBoxNewPasswordConfirm
      //
      resources.ApplyResources(this.textBoxNewPasswordConfirm, "textBoxNewPasswordConfirm");
      this.textBoxNewPasswordConfirm.Name = "textBoxNewPasswordConfirm";
      this.textBoxNewPasswordConfirm.UseSystemPasswordChar = true;
      //
      // DialogChangePFXPassword
      //
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.textBoxNewPasswordConfirm);
      this.Controls.Add(this.textBoxOldPassword);
      this.Controls.Add(this.textBoxNewPassword);
      this.Controls.Add(this.labelNewPasswordConfirm);
      this.Controls.Add(this.labelNewPassword);
      this.Controls.Add(this.labelOldPassword);
      this.Name = "DialogChangePFXPassword";
      this.Controls.SetChildIndex(this.labelOldPassword, 0);
      this.Controls.SetChildIndex(this.labelNewPassword, 0);
      this.Controls.SetChildIndex(this.labelNewPasswordConfirm, 0);
      this.Controls.SetChildIndex(this.textBoxNewPassword, 0);
      this.Controls.SetChildIndex(this.textBoxOldPassword, 0);
      this.Controls.SetChildIndex(this.textBoxNewPasswordConfirm, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region Controls
    private Label labelOldPassword;
    private TextBox textBoxOldPassword;
    private Label labelNewPassword;
    private Label labelNewPasswordConfirm;
    private TextBox textBoxNewPassword;
    private TextBox textBoxNewPasswordConfirm;
    #endregion

  }
}
