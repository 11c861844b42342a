#region Imports

using System;
using System.Windows.Forms;

#endregion

namespace Mirilix.Registration
{
    /// <summary>
    /// The authorization screen: the user chooses to authorize the registered licence online or
    /// manually. Each choice moves the licence to the matching screen and returns Retry, so the
    /// registration flow shows that screen next.
    /// </summary>
    public class FormSoftwareAuthorize2 : Form
    {
        private DataLicense DataRecord = null;

        private Label labelProduct;
        private Label labelText;
        private RadioButton radioButtonAutomatic;
        private RadioButton radioButtonManual;
        private Button buttonBack;
        private Button buttonContinue;
        private Button buttonCancel;

        public FormSoftwareAuthorize2()
        {
            InitializeComponent();
        }

        #region Interface

        /// <summary>
        /// OK when the licence is already authorized; Retry when the flow moves to another screen
        /// (Back, or Continue with the chosen method); Cancel when there is no licence or the user
        /// cancels; Abort on an error.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window pOwner, DataLicense pLicense)
        {
            try
            {
                DataRecord = pLicense;
                if (DataRecord == null)
                {
                    RegStein.BBMsgBox(pOwner, "A license for this product could not be found.");
                    return DialogResult.Cancel;
                }

                // A licence whose keys were not accepted goes back to the registration screen.
                if (!DataRecord.Registered)
                {
                    DataRecord.CheckForScreen = DataLicenseScreens.REGISTRATION;
                    return DialogResult.Retry;
                }
                if (DataRecord.WebAuthMode)
                {
                    return DialogResult.OK;
                }

                labelProduct.Text = DataRecord.ProductName;
                radioButtonAutomatic.Checked = DataRecord.DisplayAuth(DataLicenseDisplayAuthFlags.ONLINE) ||
                                               !DataRecord.DisplayAuth(DataLicenseDisplayAuthFlags.MANUAL);
                radioButtonManual.Checked = !radioButtonAutomatic.Checked;
                return ShowDialog(pOwner);
            }
            catch (Exception lError)
            {
                RegStein.getLog().Err("FormSoftwareAuthorize2.ShowDialog", null, lError);
                return DialogResult.Abort;
            }
        }

        #endregion

        #region Events

        private void buttonBack_Click(object sender, EventArgs e)
        {
            DataRecord.CheckForScreen = DataLicenseScreens.REGISTRATION;
        }

        private void buttonContinue_Click(object sender, EventArgs e)
        {
            DataRecord.CheckForScreen = radioButtonAutomatic.Checked ? DataLicenseScreens.WEB_AUTH
                                                                     : DataLicenseScreens.MANUAL_AUTH;
        }

        #endregion

        private void InitializeComponent()
        {
            this.labelProduct = new Label();
            this.labelText = new Label();
            this.radioButtonAutomatic = new RadioButton();
            this.radioButtonManual = new RadioButton();
            this.buttonBack = new Button();
            this.buttonContinue = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelProduct.Location = new System.Drawing.Point(12, 12);
            this.labelProduct.Size = new System.Drawing.Size(360, 20);
            this.labelText.Location = new System.Drawing.Point(12, 40);
            this.labelText.Size = new System.Drawing.Size(360, 20);
            this.labelText.Text = "Choose how to authorize this computer.";
            this.radioButtonAutomatic.Location = new System.Drawing.Point(24, 68);
            this.radioButtonAutomatic.Size = new System.Drawing.Size(340, 20);
            this.radioButtonAutomatic.Text = "Authorize online";
            this.radioButtonManual.Location = new System.Drawing.Point(24, 94);
            this.radioButtonManual.Size = new System.Drawing.Size(340, 20);
            this.radioButtonManual.Text = "Authorize manually";

            this.buttonBack.Location = new System.Drawing.Point(126, 130);
            this.buttonBack.Text = "Back";
            this.buttonBack.DialogResult = DialogResult.Retry;
            this.buttonBack.Click += new EventHandler(this.buttonBack_Click);
            this.buttonContinue.Location = new System.Drawing.Point(210, 130);
            this.buttonContinue.Text = "Continue";
            this.buttonContinue.DialogResult = DialogResult.Retry;
            this.buttonContinue.Click += new EventHandler(this.buttonContinue_Click);
            this.buttonCancel.Location = new System.Drawing.Point(294, 130);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonContinue;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 166);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.radioButtonAutomatic);
            this.Controls.Add(this.radioButtonManual);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonContinue);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Software Authorization";
            this.ResumeLayout(false);
        }
    }
}
