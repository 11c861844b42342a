/*
 * Exports the public certificate of a digital ID when the user confirms the dialog. Do_Dialog_OK
 * first makes sure the certificate can be read: a PFX ID that is unavailable cancels the dialog,
 * and one that is logged out must log in first. The certificate is then written as a .cer file,
 * either into a temporary folder and attached to a new email, or to a path the user picks in a
 * save dialog. Any exception during the export is logged and shown as an error message.
 */
#region

using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Mirilix.MirilixUI;
using DradeZa.Util;
using Mirilix.Redline.Support.Security.DigitalIDManager;
using Mirilix.Utilities;
using Mirilix.BBForms;
using Mirilix.Redline.Properties;
using Mirilix.SystemUtil;
using System.IO;

#endregion

namespace Mirilix.Redline.Dialogs.Signatures
{
    /// <summary>
    /// Represents the export certiificate dialog
    /// </summary>
    internal partial class DialogExportCertificate : BBForms.Dialog
    {
        #region Constructor

        /// <summary>
        /// Create a new instance of this class
        /// </summary>
        /// <param name="pDigitalID">The Digital ID to export the certificate form</param>
        public DialogExportCertificate(ADigitalID pDigitalID)
        {
            InitializeComponent();
            // The ID is only stored here. It is read when the user clicks OK.
            m_DigitalID = pDigitalID;
        }

        #endregion

        #region Fields

        private ADigitalID m_DigitalID;

        #endregion

        #region Private Methods

        private void Do_Dialog_OK(object sender, EventArgs e)
        {
            // Get the cert
            if (m_DigitalID.Certificate == null)
            {
                // Try to get the Pfx Dig ID
                DigitalIDPFX pfx = m_DigitalID as DigitalIDPFX;
                // Statuses other than these two fall through and the export is attempted.
                switch (pfx.Status)
                {
                    case DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable:
                        m_oRedline.DoErrorMessage(Resources.ErrorMessageCredentialNotAvailable);
                        // Setting DialogResult closes the modal dialog with nothing exported.
                        DialogResult = DialogResult.Cancel;
                        return;

                    case DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedOut:
                        // Login gets this dialog as its owner window. A failed or abandoned login
                        // cancels the export.
                        if (!pfx.Login(this))
                        {
                            DialogResult = DialogResult.Cancel;
                            return;
                        }
                        break;
                }
            }
            try
            {
                // Read again here, because a successful login above may have made the certificate
                // available.
                X509Certificate2 cert = m_DigitalID.Certificate;
                // Use a temp folder to exchange the cert
                if (radioButtonEmail.Checked)
                {
                    string sTempFolderPath = Path.GetTempPath() + @"\Mirilix Software";
                    // CreateDirectory does nothing if the folder already exists.
                    Directory.CreateDirectory(sTempFolderPath);
                    // A missing common name gives an empty base name, so the file is just ".cer".
                    string sCertName = m_DigitalID.Subject.CommonName ?? string.Empty;
                    // The name is passed by ref so the call can rewrite it in place before it
                    // becomes part of the path.
                    Mirilix.Core.Utilities.Win32Util.RemoveInvalidFilenameCharacters(ref sCertName);
                    string sTempCertPath = Path.Combine(sTempFolderPath, sCertName + ".cer");
                    // X509ContentType.Cert exports only the public certificate, without any
                    // private key.
                    byte[] certData = cert.Export(X509ContentType.Cert);
                    using FileStream fs = new FileStream(sTempCertPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    fs.Write(certData, 0, certData.Length);
                    // The file is closed before it is handed to the email call so that all bytes
                    // are on disk. FileMode.Create overwrites an earlier export with the same
                    // name.
                    fs.Close();
                    // The subject uses the unmodified common name, not the sanitized file name.
                    EmailAttachment.Email(this.Handle, "Exported Certificate (" + m_DigitalID.Subject.CommonName + ")", "Message", sTempCertPath);
                }
                // Save the cert in a place of their choosing
                else
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.Filter = Resources.FilterCertificates;
                    // The suggested file name is the common name with a .cer extension.
                    dlg.FileName = m_DigitalID.Subject.CommonName + ".cer";
                    // If the user cancels the save dialog, nothing is written.
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        byte[] certData = cert.Export(X509ContentType.Cert);
                        using FileStream fs = new FileStream(dlg.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                        fs.Write(certData, 0, certData.Length);
                        fs.Close();
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The exception is logged first. The user then sees only a generic localized
                // message.
                PDFUtil.Report.Err(ex);
                m_oRedline.DoErrorMessage(Resources.ErrorMessageCouldNotExportCertificate);
            }
        }

        #endregion

    }
}
