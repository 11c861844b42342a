#region Imports

using System;
using System.Windows.Forms;

#endregion

namespace Mirilix.Registration
{
    /// <summary>
    /// The last screen of the registration flow: it tells the user that the licence is
    /// registered and authorized on this computer.
    /// </summary>
    public class FormFinishReg2 : Form
    {
        private DataLicense DataRecord = null;

        private Label labelProduct;
        private Label labelText;
        private Button buttonOK;

        public FormFinishReg2()
        {
            InitializeComponent();
        }

        #region Interface

        /// <summary>
        /// A licence that is not authorized goes back to the authorization screen (Retry). The
        /// finish message is shown once, when the licence has just reached this screen; closing it
        /// with Cancel returns Cancel only when pStopIfAbort is set.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window pOwner, DataLicense pLicense, bool pStopIfAbort)
        {
            try
            {
                DataRecord = pLicense;
                if (DataRecord == null)
                {
                    RegStein.BBMsgBox(pOwner, "A license for this product could not be found.");
                    return DialogResult.Cancel;
                }

                if (!DataRecord.WebAuthMode)
                {
                    DataRecord.CheckForScreen = DataLicenseScreens.AUTHORIZATION;
                    return DialogResult.Retry;
                }
                if (!DataRecord.ShowFinish)
                {
                    return DialogResult.OK;
                }

                labelProduct.Text = DataRecord.ProductName;
                DialogResult lResult = ShowDialog(pOwner);
                DataRecord.ShowFinish = false;
                DataRecord.WriteRegistration();
                if (lResult == DialogResult.Cancel && pStopIfAbort)
                {
                    return DialogResult.Cancel;
                }
                return DialogResult.OK;
            }
            catch (Exception lError)
            {
                RegStein.getLog().Err("FormFinishReg2.ShowDialog", null, lError);
                return DialogResult.Abort;
            }
        }

        #endregion

        private void InitializeComponent()
        {
            this.labelProduct = new Label();
            this.labelText = new Label();
            this.buttonOK = new Button();
            this.SuspendLayout();

            this.labelProduct.Location = new System.Drawing.Point(12, 12);
            this.labelProduct.Size = new System.Drawing.Size(360, 20);
            this.labelText.Location = new System.Drawing.Point(12, 40);
            this.labelText.Size = new System.Drawing.Size(360, 40);
            this.labelText.Text = "Thank you. This copy is registered and authorized on this computer.";
            this.buttonOK.Location = new System.Drawing.Point(294, 90);
            this.buttonOK.Text = "OK";
            this.buttonOK.DialogResult = DialogResult.OK;

            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(384, 126);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Registration Complete";
            this.ResumeLayout(false);
        }
    }
}
