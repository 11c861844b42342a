/*
 * Runs the modal license-registration dialog over a list of licenses, with one of them as the
 * current record. ShowDialog must run first: it stores the list, index and current record, fills
 * the labels through Display, and pre-fills the keys through Activate. It may return at once,
 * without showing the form, when the license restarts or no expiration screen is needed. While the
 * form is shown, buttonContinue_Click checks the typed serial and product key against the current
 * license and then against each other license. A failed check triggers a timed lockout that
 * ShowInvalidLicense starts and timerAnimation_Tick ends.
 */
#region Imports

using Mirilix.Utilities.Brand;
using System;
using System.Windows.Forms;

#endregion

namespace Mirilix.Registration
{
    public partial class FormRegistration2 : Form
    {
        /// <summary>
        /// The licenses handed to ShowDialog; Activate and buttonContinue_Click search them when
        /// the current record has no key or rejects it.
        /// </summary>
        private System.Collections.Generic.List<DataLicense> mDataLicenseList;
        /// <summary>
        /// Current license, taken from the list at the index passed to ShowDialog; most handlers do
        /// nothing or fall back to it when it is null.
        /// </summary>
        private DataLicense DataRecord = null;
        /// <summary>
        /// Index of the current license in the list; buttonContinue_Click moves it to another
        /// license that matched, and ShowDialog copies it back to the caller's ref parameter.
        /// </summary>
        private int mIndex;
        /// <summary>
        /// Full product key from a license, kept here so the text box can show a mask while
        /// buttonContinue_Click still uses the real key.
        /// </summary>
        private string mProductKey;

        public FormRegistration2()
        {
            InitializeComponent();
            // Prefills the computer name; Display writes it again on each refresh.
            textBoxMachineName.Text = Environment.MachineName;
        }

        #region Properties

        /// <summary>
        /// Returns whatever is in the machine-name box, which the user can edit, so it may differ
        /// from Environment.MachineName.
        /// </summary>
        internal string MachineName
        {
            get { return textBoxMachineName.Text; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Any pIndex outside the list, such as the -1 used by callers here, shows the current
        /// record instead of a list entry.
        /// </summary>
        protected void Display(int pIndex)
        {
            try
            {
                DataLicense lLicense = DataRecord;
                if (pIndex >= 0 && pIndex < mDataLicenseList.Count)
                {
                    lLicense = mDataLicenseList[pIndex];
                }

                // Inner try so that a failure while filling the product labels or logo is logged
                // and the title, message and key fields are still set.
                try
                {
                    labelProduct.Text = lLicense.ProductName;
                    labelSubTitle.Text = lLicense.TrialSubTitle;
                    // The expiration text carries "<br>" markers; they become newlines so the
                    // label wraps over several lines.
                    labelTrialLimit.Text = lLicense.TrialExpirationText
                                                       .Replace("<br>", "\n");
                    labelVersion.Text = Properties.Resources.VersionPrefix + " " +
                                        lLicense.ProductVersionStr;

                    pictureBoxLogo.Image = BrandManager.RegistrationLogo;
                }
                catch (Exception lError)
                {
                    RegStein.getLog().Err("Display", null, lError);
                }

                Text = string.Format(Properties.Resources.WindowTitle,
                                     BrandManager.CompanyNameShort,
                                     Properties.Resources.ProductNameShort);

                labelNotAuthorized.Text = lLicense.RegistrationMessage;
                // Continue, which closes the dialog with OK, is only offered while trial days
                // remain, e.g. 0 days left disables it.
                buttonContinue.Enabled = lLicense.TrialDaysLeft > 0;
                textBoxSerial.Text = lLicense.UserKey;
                // Writes the full key in clear text; in ShowDialog, Activate runs after this and
                // replaces it with the mask.
                textBoxAuthentic.Text = lLicense.FullKey;
                textBoxMachineName.Text = Environment.MachineName;
            }
            catch (Exception lError)
            {
                RegStein.getLog().Err("Display", null, lError);
            }
        }

        /// <summary>
        /// Pre-fills the serial box and hides any stored product key behind a mask, keeping the
        /// real key in mProductKey.
        /// </summary>
        private void Activate()
        {
            if (DataRecord != null)
            {
                string lSerial = DataRecord.UserKey;
                mProductKey = DataRecord.FullKey;

                // When the current license has no serial, the first license in the list with a
                // non-empty one supplies both serial and key; if none has one, the box is left
                // empty.
                if (string.IsNullOrEmpty(lSerial))
                {
                    foreach (DataLicense lDataLicense in mDataLicenseList)
                    {
                        if (!string.IsNullOrEmpty(lDataLicense.UserKey))
                        {
                            lSerial = lDataLicense.UserKey;
                            mProductKey = lDataLicense.FullKey;
                            break;
                        }
                    }
                }

                textBoxSerial.Text = lSerial;

                if (!string.IsNullOrEmpty(mProductKey))
                {
                    // The mask is 13 characters, which passes the 12 to 13 length check;
                    // buttonContinue_Click recognises it and uses mProductKey instead.
                    textBoxAuthentic.Text = "*****-*******";
                }
            }
        }

        /// <summary>
        /// Locks every input and starts the progress animation; timerAnimation_Tick unlocks the
        /// form once the bar is full.
        /// </summary>
        private void ShowInvalidLicense()
        {
            textBoxMachineName.Enabled = false;
            textBoxSerial.Enabled = false;
            textBoxAuthentic.Enabled = false;
            buttonOK.Enabled = false;
            buttonContinue.Enabled = false;
            buttonOffline.Enabled = false;
            progressBarModal.Value = progressBarModal.Minimum;
            progressBarModal.Visible = true;
            timerAnimation.Enabled = true;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Returns Retry when the license restarts (before or after showing), OK when no expiration
        /// screen is needed, Cancel when the record is null, and Abort on any exception, including
        /// an out-of-range pIndex.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window pOwner,
                                         System.Collections.Generic.List<DataLicense> pLicenses,
                                         ref int pIndex,
                                         bool pForced)
        {
            try
            {
                mDataLicenseList = pLicenses;
                mIndex = pIndex;
                DataRecord = pLicenses[pIndex];
                if (DataRecord != null)
                {
                    Display(-1);
                    // A license that restarts is sent to the authorization screen without this
                    // dialog ever being shown.
                    if (DataRecord.RestartLicense() == true)
                    {
                        DataRecord.CheckForScreen = DataLicenseScreens.AUTHORIZATION;
                        return DialogResult.Retry;
                    }
                    Activate();

                    DialogResult lResult = DialogResult.OK;
                    // Only shows the form when the license asks for its expiration screen; pForced
                    // is passed through to that decision.
                    if (DataRecord.ShowExpiration(pForced))
                    {
                        lResult = ShowDialog(pOwner);
                        // Reports back which license finally matched, since buttonContinue_Click
                        // may have switched mIndex.
                        pIndex = mIndex;
                    }
                    return lResult;
                }

                RegStein.BBMsgBox(pOwner, "A license for this product could not be found.");
                return DialogResult.Cancel;
            }
            catch (Exception lError)
            {
                RegStein.getLog().Err("ShowDialog", null, lError);
                return DialogResult.Abort;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Wired to the OK button and to Enter in any input, and validates the typed keys.
        /// </summary>
        private void buttonContinue_Click(object sender, EventArgs e)
        {
            try
            {
                if (DataRecord != null)
                {
                    // Clears the old message on every license first, so only messages from this
                    // attempt are left.
                    foreach (DataLicense lLicense in mDataLicenseList)
                    {
                        lLicense.ClearRegistrationMessage();
                    }

                    textBoxSerial.Text = textBoxSerial.Text.Trim();
                    textBoxAuthentic.Text = textBoxAuthentic.Text.Trim();

                    // Length rules: the serial must be exactly 7 characters and the product key 12
                    // or 13, e.g. 12 without its dash or 13 with it; anything else goes straight
                    // to the lockout.
                    if (textBoxSerial.Text.Length != 7 ||
                        textBoxAuthentic.Text.Length < 12 ||
                        textBoxAuthentic.Text.Length > 13)
                    {
                        ShowInvalidLicense();
                        return;
                    }

                    string lLocalKey1;
                    string lLocalKey2;

                    // Example: "ABCDE-1234567" gives key1 "ABCDE" and key2 "1234567"; the dash is
                    // dropped whether or not it is typed.
                    if (textBoxAuthentic.Text == "*****-*******")
                    {
                        // Take blocked key from license itself
                        lLocalKey1 = mProductKey.Substring(0, 5)
                                                .ToUpper();
                        lLocalKey2 = mProductKey.Substring(5)
                                                .Replace("-", "")
                                                .ToUpper();
                    }
                    else
                    {
                        lLocalKey1 = textBoxAuthentic.Text.Substring(0, 5)
                                                     .ToUpper();
                        lLocalKey2 = textBoxAuthentic.Text.Substring(5)
                                                     .Replace("-", "")
                                                     .ToUpper();
                    }

                    // On a match the license either restarts, and Retry closes the dialog, or
                    // stays and the form is refreshed from it.
                    if (DataRecord.SetKeys(textBoxSerial.Text, lLocalKey1, lLocalKey2))
                    {
                        if (DataRecord.RestartLicense() == true)
                        {
                            DataRecord.CheckForScreen = DataLicenseScreens.AUTHORIZATION;
                            DialogResult = DialogResult.Retry;
                        }
                        else
                        {
                            Display(-1);
                        }
                    }
                    else
                    {
                        // The other licenses that fail are collected by product code, so that
                        // IsValidForOtherProduct can tell a key meant for another product.
                        System.Collections.Generic.List<ProductCodeEnum> lLicenses = new System.Collections.Generic.List<ProductCodeEnum>();
                        // Starts with the current license's activation status; any later license
                        // with a non-empty status overwrites it, so the last non-empty one decides
                        // the message.
                        string lResult = DataRecord.ActivationCount();
                        for (int lIndex = 0; lIndex < mDataLicenseList.Count; lIndex++)
                        {
                            // Skips the current license, which was already tried above.
                            if (lIndex != mIndex)
                            {
                                DataLicense lLicense = mDataLicenseList[lIndex];
                                RegStein.getLog().Log("Trying to match license: " +
                                                      lLicense.ProductName);
                                if (lLicense.SetKeys(textBoxSerial.Text,
                                                              lLocalKey1,
                                                              lLocalKey2))
                                {
                                    if (lLicense.RestartLicense() == true)
                                    {
                                        lLicense.CheckForScreen = DataLicenseScreens.AUTHORIZATION;
                                        DialogResult = DialogResult.Retry;
                                        mIndex = lIndex;
                                        RegStein.getLog().Log("Matched license: " + lLicense.ProductName);
                                        return;
                                    }

                                    // A match that does not restart refreshes the form from that
                                    // license but leaves mIndex and DataRecord unchanged.
                                    Display(lIndex);
                                    return;
                                }

                                if (!string.IsNullOrEmpty(lLicense.ActivationCount()))
                                {
                                    lResult = lLicense.ActivationCount();
                                }
                                lLicenses.Add(lLicense.ProductCode);
                            }
                        }

                        // Specific messages for exceeded or expired activations take priority over
                        // the wrong-product check; the lockout is the fallback.
                        if (lResult == DataLicense.INVALID_ACTIVATION_COUNT)
                        {
                            RegStein.BBMsgBox(this, "The number of activations for this license has been exceeded.");
                        }
                        else if (lResult == DataLicense.ACTIVATION_EXPIRED)
                        {
                            RegStein.BBMsgBox(this, "The activation of this license has expired.");
                        }
                        else if (DataRecord.IsValidForOtherProduct(textBoxSerial.Text,
                                                              lLocalKey1,
                                                              lLocalKey2,
                                                              lLicenses))
                        {
                            RegStein.BBMsgBox(this, "The product key is not valid for this product.");
                        }
                        else
                        {
                            ShowInvalidLicense();
                        }
                    }
                }
            }
            catch (Exception lError)
            {
                RegStein.getLog().Err("AuthorizeLicense", null, lError);
            }
        }

        /// <summary>
        /// Adds one step per tick from Minimum to the designer's Maximum of 30, so the lockout
        /// lasts about 31 ticks before the inputs come back.
        /// </summary>
        private void timerAnimation_Tick(object sender, EventArgs e)
        {
            if (progressBarModal.Value < progressBarModal.Maximum)
            {
                progressBarModal.Value += 1;
            }
            else
            {
                timerAnimation.Enabled = false;
                progressBarModal.Visible = false;
                progressBarModal.Value = progressBarModal.Minimum;
                textBoxMachineName.Enabled = true;
                textBoxSerial.Enabled = true;
                textBoxAuthentic.Enabled = true;
                buttonOK.Enabled = true;
                // Continue again depends on remaining trial days, as in Display, rather than
                // simply being re-enabled.
                buttonContinue.Enabled = DataRecord.TrialDaysLeft > 0;
                buttonOffline.Enabled = true;
                labelNotAuthorized.Text = DataRecord.RegistrationMessage;
                RegStein.BBMsgBox(this, "No valid license was found.");
            }
        }

        /// <summary>
        /// Shared by the text boxes and buttons: Escape closes the modal form with Cancel, and
        /// Enter runs the same check as the OK button.
        /// </summary>
        private void FormRegistration_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
            if (e.KeyCode == Keys.Enter)
            {
                buttonContinue_Click(sender, (EventArgs)e);
            }
        }

        private void logoPicture_Click(object sender, EventArgs e)
        {
            try
            {
                if (DataRecord != null)
                {
                    System.Diagnostics.Process lProcess = new System.Diagnostics.Process();
                    // The record's company address is started as a process; any failure to launch
                    // is logged rather than shown.
                    lProcess.StartInfo.FileName = DataRecord.CompanyURL;
                    lProcess.Start();
                }
            }
            catch (Exception lError)
            {
                RegStein.getLog().Err("logoPicture_Click", null, lError);
            }
        }

        /// <summary>
        /// Product-key filter; the casing setting turns lower-case letters to upper case, so only
        /// the letter O is kept out.
        /// </summary>
        private void textBoxAuthentic_KeyPress(object sender, KeyPressEventArgs e)
        {
            // These three control codes are let through unfiltered before any character rule
            // applies.
            if (e.KeyChar == 22 || e.KeyChar == 3 || e.KeyChar == 24)
            {
                return;
            }

            if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                // deals with numbers
            }
            else if (e.KeyChar == 'O' || e.KeyChar == 'o')
            {
                e.Handled = true; // no letter o.
            }
            else if (e.KeyChar >= 'a' && e.KeyChar <= 'z')
            {
                // deals with small letters
            }
            else if (e.KeyChar >= 'A' && e.KeyChar <= 'Z')
            {
                // deals with big letters
            }
            else if (e.KeyChar == '-' || e.KeyChar == 8 || e.KeyChar == '*')
            {
                // deals with symbols
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Serial filter: only digits and code 8 pass, apart from the three control codes let
        /// through above.
        /// </summary>
        private void textBoxSerial_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 22 || e.KeyChar == 3 || e.KeyChar == 24)
            {
                return;
            }

            if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                // deals with numbers
            }
            else if (e.KeyChar != 8)
            {
                e.Handled = true;
            }
        }

        #endregion
    }
}
