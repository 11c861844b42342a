/*
 * Exports the public certificate of a digital ID, either as an email attachment or to a file the
 * user chooses. SetID must supply the ID before OK is pressed. If the ID has no certificate
 * loaded, it is treated as a PFX ID and must be available and logged in before exporting. The
 * email branch writes a .cer file into a temp folder, and the file branch writes to the path
 * picked in a save dialog.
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
  /// <summary>
  /// Export Certificate
  /// </summary>
  internal class DialogExportCertificate : Dialog
  {

    #region Fields
    /// <summary>
    /// Set by SetID; buttonOK_Click dereferences it without a null check.
    /// </summary>
    private ADigitalID oDigitalID;
    #endregion


    #region Constructors
    /// <summary>
    /// Create the dialog.
    /// </summary>
    public DialogExportCertificate()
    {
      InitializeComponent();
    }
    #endregion


    #region Public Methods

    /// <summary>
    /// Sets the digital ID whose certificate is exported.
    /// </summary>
    public void SetID(ADigitalID pDigitalID)
    {
      oDigitalID = pDigitalID;
    }
    #endregion


    #region Event Handlers

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // An Unavailable ID cancels the dialog, and a LoggedOut ID asks for a login and cancels if
      // it fails. Any other status goes on to the export.
      if (oDigitalID.Certificate == null)
      {
        DigitalIDPFX oPFX = oDigitalID as DigitalIDPFX;
        switch (oPFX.Status)
        {
          case DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable:
            Redline.Core.DoErrorMessage(Resources.ErrStrDigitalIDUnavailable);
            this.DialogResult = DialogResult.Cancel;
            return;
            

          case DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedOut:
            if (!oPFX.Login(this))
            {
              this.DialogResult = DialogResult.Cancel;
              return;
            }
            break;

        }
      }


      try
      {
        X509Certificate2 oCert = oDigitalID.Certificate;
        if (radioButtonEmail.Checked)
        {
          // CreateDirectory does nothing if the folder already exists.
          string sTempFolder = Path.GetTempPath() + "\\Mirilix Software";
          Directory.CreateDirectory(sTempFolder);
          // The CommonName becomes the file name, so characters that are invalid in file names
          // are replaced.
          string sCertName = oDigitalID.Subject.CommonName ?? string.Empty;
          Mirilix.Core.Utilities.Win32Util.RemoveInvalidFilenameCharacters(ref sCertName);
          // Example: a null CommonName gives the file name ".cer" in the temp folder.
          string sPath = Path.Combine(sTempFolder, sCertName + ".cer");
          // X509ContentType.Cert exports only the public certificate, without the private key.
          byte[] pData = oCert.Export(X509ContentType.Cert);

          using FileStream oStream = new FileStream(sPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
          oStream.Write(pData, 0, pData.Length);
          // Closing explicitly makes the file complete before it is attached. The using
          // declaration alone would not dispose the stream until after the Email call.
          oStream.Close();

          // The subject line uses the raw CommonName, not the cleaned file name.
          EmailAttachment.Email(this.Handle, "Exported Certificate (" + oDigitalID.Subject.CommonName + ")", "Message", sPath);
        }
        else
        {
          SaveFileDialog oSave = new SaveFileDialog();
          oSave.Filter = Resources.StrFilterCertificate;
          // This default name is not cleaned of invalid file name characters, unlike the email
          // path.
          oSave.FileName = oDigitalID.Subject.CommonName + ".cer";

          // Cancelling the save dialog writes nothing and raises no error.
          if (oSave.ShowDialog(this) == DialogResult.OK)
          {
            byte[] pData = oCert.Export(X509ContentType.Cert);

            using FileStream oStream = new FileStream(oSave.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            oStream.Write(pData, 0, pData.Length);
            oStream.Close();
          }

        }

      }
      catch(Exception pEx)
      {
        // Failures in either branch are logged and shown; DialogResult is left as it was.
        PDFUtil.Report.Err(pEx);
        Redline.Core.DoErrorMessage(Resources.ErrStrErrorExportingCertificate);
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
    /// The email option is checked by default, so pressing OK without a change takes the email
    /// branch.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogExportCertificate));
      this.labelDescription = new System.Windows.Forms.Label();
      this.radioButtonEmail = new System.Windows.Forms.RadioButton();
      this.radioButtonFile = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      //
      // buttonOK
      //
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      //
      // labelDescription
      //
      resources.ApplyResources(this.labelDescription, "labelDescription");
      this.labelDescription.Name = "labelDescription";
      //
      // radioButtonEmail
      //
      resources.ApplyResources(this.radioButtonEmail, "radioButtonEmail");
      this.radioButtonEmail.Checked = true;
      this.radioButtonEmail.Name = "radioButtonEmail";
      this.radioButtonEmail.TabStop = true;
      this.radioButtonEmail.UseVisualStyleBackColor = true;
      //
      // radioButtonFile
      //
      resources.ApplyResources(this.radioButtonFile, "radioButtonFile");
      this.radioButtonFile.Name = "radioButtonFile";
      this.radioButtonFile.TabStop = true;
      this.radioButtonFile.UseVisualStyleBackColor = true;
      //
      // DialogExportCertificate
      //
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.radioButtonEmail);
      this.Controls.Add(this.labelDescription);
      this.Controls.Add(this.radioButtonFile);
      this.Name = "DialogExportCertificate";
      this.Controls.SetChildIndex(this.radioButtonFile, 0);
      this.Controls.SetChildIndex(this.labelDescription, 0);
      this.Controls.SetChildIndex(this.radioButtonEmail, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion


    #region Controls
    private Label labelDescription;
    private RadioButton radioButtonEmail;
    private RadioButton radioButtonFile;
    #endregion


  }

}
