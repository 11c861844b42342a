/*
 * Runs a modal dialog in which a user completes license authorization by hand: it shows a
 * DataLicense's UserKey, FullKey and KeyComputerID, offers to send them through a web link or a
 * mail link, and accepts a typed authorization code. DoIt is the entry point: it stores the
 * license, restarts it and fills the controls through InitScreen, then either shows the dialog or
 * returns Retry with CheckForScreen set so the caller moves to another screen. Inside the dialog,
 * buttonConfirm_Click normalizes the typed code and passes it to SetComputerKey. A rejected code
 * starts a timed lockout run by EnableControls and timer1_Tick. SaveListOfResults writes the same
 * data to a text file, with one section for each enabled authorization channel, and opens it.
 * Every handler reads the shared m_dlLicense field, so DoIt must set it before the form is shown.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Utilities.Brand;

using Microsoft.Win32;

#endregion

namespace Mirilix.Registration
{
    /// <summary>
    /// The form returns its outcome to DoIt's caller through DialogResult, together with the
    /// CheckForScreen value it writes on the license.
    /// </summary>
    public class FormAuthManual2 : Form
    {
        #region Constants

        #endregion

        #region Fields

        /// <summary>
        /// This stays null until DoIt assigns it. Nearly every handler dereferences it without
        /// checking, so the form is only usable through DoIt.
        /// </summary>
        internal DataLicense          m_dlLicense;
        private  System.ComponentModel.IContainer components;
        private  Panel                panel1;
        protected Panel               panelIMageLogo;
        protected PictureBox          pictureBoxLogo;
        private  Button               buttonOk;
        private  Button               buttonRevert;
        private  TextBox              textBoxAuthCode;
        private  TextBox              textBoxRequired;
        private  TextBox              textBoxConfirm;
        private  TextBox              textBoxName;
        private  Button               buttonSendMail;
        private  Button               buttonCancel;
        private  Button               buttonSendHttp;
        private  Button               buttonCheck;
        private  LinkLabel            linkLabelSendMail;
        private  LinkLabel            linkLabelSendHttp;
        private  Label                labelTop;
        /// <summary>
        /// The designer sets Maximum to 30 and Step to 1. A lockout therefore lasts 30 timer ticks,
        /// about three seconds at the Timer's default 100 ms interval.
        /// </summary>
        private  ProgressBar          progressBar1;
        private  Label                label1;
        private  Label                label2;
        private  Label                label3;
        private  Label                label4;
        private  SaveFileDialog       saveFileDialog1;
        /// <summary>
        /// This timer is created with the components container, so Dispose releases it. It only
        /// runs while EnableControls(false) is in effect.
        /// </summary>
        private  System.Windows.Forms.Timer          timer1;
        /// <summary>
        /// This label is drawn in red. It shows the license's RegistrationMessage after InitScreen
        /// runs and again when a lockout ends.
        /// </summary>
        private  Label                labelError;
        #endregion

        public    FormAuthManual2()
        {
            m_dlLicense = null;

            // The controls are built here, but no license data is shown until DoIt supplies a
            // license and calls InitScreen.
            InitializeComponent();
        }

        #region Event Handling 

        /// <summary>
        /// Both the logo panel and its picture box are wired to this handler. It hands CompanyURL
        /// to the shell, which opens it in the associated program. Failures are only logged.
        /// </summary>
        private void panelIMageLogo_Click(Object sender, EventArgs e)
        {
            try {
                if (m_dlLicense!=null) {
                    Process Process1 = new Process();
                    Process1.StartInfo.FileName = m_dlLicense.CompanyURL;
                    Process1.Start();
                }
            }
            catch (Exception ex) {
                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒵᓘᓐᓘᓈᒬᓕᓒᓌᓔ"), null, ex);
            }
        }

        #endregion

        #region Class Specific Logic

        // Kick off initial screen.
        private void InitScreen()
        {

            // The logo load has its own try block, so a missing brand image is logged and the rest
            // of the screen still fills. The outer try logs any failure while reading the license.
            try {
                // Load light brand image, if possible.
                try {
                    pictureBoxLogo.Image = (Image)Mirilix.Utilities.Brand.BrandManager.RegistrationLogo;
                }
                catch (Exception ex) {
                    RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒭᓒᓜᓙᓕᓊᓢ"), null, ex);
                }

                // Re-enabling is needed because PostHttp and PostMail disable their controls on
                // failure, and InitScreen runs again after a successful SetComputerKey.
                buttonSendHttp.Enabled = true;
                linkLabelSendMail.Enabled = true;
                buttonSendMail.Enabled    = true;
                linkLabelSendHttp.Enabled = true;

                // Show license.
                labelError.Text       = m_dlLicense.RegistrationMessage;
                // These three boxes are read-only, so the user can copy the values but not change
                // them.
                textBoxName.Text      = m_dlLicense.UserKey;
                textBoxConfirm.Text   = m_dlLicense.FullKey;
                textBoxRequired.Text  = m_dlLicense.KeyComputerID;

                // The ONLINE flag decides whether the web channel appears. Nothing in this form
                // sets Visible back to true, so hidden controls stay hidden for the form's life.
                if (m_dlLicense.DisplayAuth(DataLicenseDisplayAuthFlags.ONLINE))
                    linkLabelSendHttp.Text = m_dlLicense.CompanyURL;
                else {
                    linkLabelSendHttp.Visible = false;
                    buttonSendHttp.Visible    = false;
                }

                // The mail channel follows the same rule under the EMAIL flag, and the link text
                // is set to the license's mail address.
                if (m_dlLicense.DisplayAuth(DataLicenseDisplayAuthFlags.EMAIL))
                    linkLabelSendMail.Text = m_dlLicense.GetLicenseMail();
                else {
                    linkLabelSendMail.Visible = false;
                    buttonSendMail.Visible    = false;
                }

            }
            catch (Exception ex) {
                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒭᓒᓜᓙᓕᓊᓢ"), null, ex);
            }
        }

        /// <summary>
        /// This switches the form between normal mode (true) and lockout mode (false). In lockout
        /// mode the timer runs, the progress bar is shown, and Ok, Revert, Cancel and Check are
        /// disabled. The bar is reset to Minimum in both directions, so each lockout starts from
        /// the beginning. The send buttons and links are not touched.
        /// </summary>
        private void EnableControls(bool isEnabled)
        {
            timer1.Enabled       = !isEnabled;
            progressBar1.Value   = progressBar1.Minimum;
            progressBar1.Visible = !isEnabled;
            buttonRevert.Enabled = isEnabled;
            buttonCancel.Enabled = isEnabled;
            buttonOk.Enabled     = isEnabled;
            buttonCheck.Enabled  = isEnabled;
        }

        // Public interface to have the module do it's work.
        internal DialogResult DoIt(IWin32Window win, DataLicense l)
        {
            try {
                // The license is stored before InitScreen because InitScreen reads it.
                m_dlLicense = l;

                if (m_dlLicense!=null) {

                    // If RestartLicense returns false, the dialog is skipped entirely. The code
                    // falls through, sets REGISTRATION and returns Retry so the caller can show
                    // the registration screen.
                    if (m_dlLicense.RestartLicense()) {

                        this.InitScreen();

                        // If we need to go online after email verification, skip
                        // the authorization code input and check their internet connection
                        if (m_dlLicense.WebAuthMode)
                        {
                            // In WebAuthMode the form is filled but never shown. FINISH_REG plus
                            // Retry sends the caller straight to the next step.
                            m_dlLicense.CheckForScreen = DataLicenseScreens.FINISH_REG;
                            return DialogResult.Retry;
                        }
                        else
                        {
                            // The modal result comes from the buttons. Cancel comes from
                            // buttonCancel or Escape. Retry comes from buttonRevert, or from a
                            // successful confirm in WebAuthMode.
                            return ShowDialog(win);
                        }
                    }
                    m_dlLicense.CheckForScreen = DataLicenseScreens.REGISTRATION;

                    return DialogResult.Retry;
                }
                // A null license gets a message box and Cancel. An exception gets Abort, so the
                // caller can tell these cases apart from a Retry or a normal dialog result.
                RegStein.BBMsgBox(win, Demeanor.StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒹᒻᒸᒬᓈᒵᒲᒬᒮᒷᒼᒮᓈᒯᒲᒵᒮ"));
                return DialogResult.Cancel;
            }
            catch (Exception ex) {
                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒹᓛᓘᓌᓎᓜᓜᒼᓑᓘᓠ"), null, ex);
                return DialogResult.Abort;
            }
        }


        #endregion

        #region Misc Event Handling

        private void buttonRevert_Click(object sender, EventArgs e)
        {
            try {
                // buttonRevert carries DialogResult.Retry, so clicking it closes the dialog. This
                // line records AUTHORIZATION as the screen the caller should show next.
                m_dlLicense.CheckForScreen = DataLicenseScreens.AUTHORIZATION;
            }
            catch (Exception ex) {
                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒫᓞᓝᓝᓘᓗᒫᓊᓌᓔᓈᒬᓕᓒᓌᓔ"), null, ex);
            }
        }

        private void buttonConfirm_Click(object sender, EventArgs e)
        {
            try {
                // The trimmed text is written back into the box, so the user sees the cleaned
                // value.
                textBoxAuthCode.Text = textBoxAuthCode.Text.Trim();
                if (textBoxAuthCode.Text.Length==0) {
                    // An empty code makes the button act as a send. It tries the web channel first
                    // and falls back to mail only when PostHttp returns false, which happens only
                    // if starting the process throws. This path ignores the DisplayAuth flags.
                    if (PostHttp()==false) {
                        PostMail();
                    }
                }
                else {
                    // The separator literal is removed and the text is uppercased, so any grouping
                    // the user pasted or typed collapses to bare characters before the length
                    // check.
                    string strAuthCode = textBoxAuthCode.Text.Replace(Demeanor.StringEncryptor.ᐁ("ᒖ"), Demeanor.StringEncryptor.ᐁ("")).ToUpper();

                    // A wrong length triggers the lockout without any message.
                    if (strAuthCode.Length!=21) {
                        EnableControls(false);
                        return;
                    }

                    // The second insert index counts the separator added by the first insert.
                    // Together they rebuild one canonical grouped form, which both
                    // IsOldComputerKey and SetComputerKey receive.
                    strAuthCode = strAuthCode.Insert(7, Demeanor.StringEncryptor.ᐁ("ᒖ"));
                    strAuthCode = strAuthCode.Insert(15, Demeanor.StringEncryptor.ᐁ("ᒖ"));

                    // A code the license recognizes as already used gets a message and returns at
                    // once, without starting a lockout.
                    if (m_dlLicense.IsOldComputerKey(strAuthCode)) {
                        RegStein.BBMsgBox(this, Demeanor.StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒾᒷᒻᒮᒰᓈᒴᒮᓂ"));
                        return;
                    }

                    if (m_dlLicense!=null) {
                        // If the license class authenticates.
                        if (m_dlLicense.SetComputerKey(strAuthCode)) {
                            // If we need to go online after email verification, skip
                            // the authorization code input and check their internet connection
                            if (m_dlLicense.WebAuthMode)
                            {
                                // Setting DialogResult on a modal form closes it, so DoIt's
                                // ShowDialog returns Retry and the caller goes on with FINISH_REG.
                                m_dlLicense.CheckForScreen = DataLicenseScreens.FINISH_REG;
                                this.DialogResult = DialogResult.Retry;
                            }
                            else
                            {
                                // Outside WebAuthMode the dialog stays open, and InitScreen
                                // refreshes the keys and the RegistrationMessage after the
                                // accepted code.
                                InitScreen();
                            }
                        }
                        else if (m_dlLicense.ErrorCode==DataLicense.INSUFFICIENT_UPGRADE_FROM_OTHER) {
                            // This error code gets its own message and no lockout. Every other
                            // rejection falls to the lockout below.
                            RegStein.BBMsgBox(this, Demeanor.StringEncryptor.ᐁ("ᒮᒻᒻᓈᒾᒼᒮᒻᓈᒹᒻᒲᒿᒲᒵᒮᒰᒮᒼ"));
                        }
                        else
                            EnableControls(false);
                    }
                }
            }
            catch (Exception ex) {
                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒫᓞᓝᓝᓘᓗᒪᓞᓝᓑᓈᒬᓕᓒᓌᓔ"), null, ex);
            }
        }
        
        /// <summary>
        /// This filter is attached only to textBoxAuthCode's KeyPress event. Setting Handled
        /// swallows the keystroke. Text pasted with Ctrl+V does not raise KeyPress, which is why
        /// buttonConfirm_Click cleans the text again.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Ignore ctrl+c and ctrl+v, ctrl+x.
            if (e.KeyChar==22 || e.KeyChar==3 || e.KeyChar==24) {
                // The control characters 22, 3 and 24 are returned unhandled, so the clipboard
                // shortcuts still reach the text box.
                return;
            }

            if (e.KeyChar=='O' || e.KeyChar=='o') {
                // The letter O is refused in either case, while the digit 0 is accepted by the
                // range test below.
                e.Handled = true;
                return;
            }
            // Only digits, ASCII letters, '-' and backspace (8) pass. For example, '#' fails all
            // three ranges and is not '-' or 8, so it is swallowed. Letters show uppercase because
            // CharacterCasing is Upper.
            if (e.KeyChar<'0' || e.KeyChar>'9') {
                if (e.KeyChar<'a' || e.KeyChar>'z') {
                    if (e.KeyChar<'A' || e.KeyChar>'Z') {
                        if (e.KeyChar!='-' && e.KeyChar!=8) {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Each tick adds 1. Going from Minimum to 30 takes 30 ticks, and the 31st tick ends
            // the lockout.
            if (progressBar1.Value<progressBar1.Maximum) {
                progressBar1.Value++;
            }
            else {
                // Ending the lockout re-enables the buttons, stops the timer, refreshes the
                // license message and shows a notice.
                EnableControls(true);

                labelError.Text = m_dlLicense.RegistrationMessage;
                RegStein.BBMsgBox(this, Demeanor.StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒲᒷᒿᒪᒵᒲᒭᓈᒪᒾᒽᒱ"));
            }
        }

        // Open a file save dialog and save list to a progress file.
        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            // The designer wires this handler to buttonOk. TopMost is saved and turned off so the
            // save dialog cannot be hidden behind the form, then restored whatever the user picks.
            // If the user cancels, nothing is written.
            bool tmp = this.TopMost;
            this.TopMost = false; // The dialog window should't be on top.

            if (saveFileDialog1.ShowDialog(this) == DialogResult.OK) {
                SaveListOfResults(saveFileDialog1.FileName);
            }

            this.TopMost = tmp; // Revert to original process state.
        }

        private Boolean PostHttp()
        {
            try {
                // The address is CompanyURL followed by literal separators and the UserKey,
                // FullKey, KeyComputerID, version number and UserName, appended in that order.
                StringBuilder sb = new StringBuilder();
                
                sb.Append(m_dlLicense.CompanyURL);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒨᒼᒷᒦ"));
                sb.Append(m_dlLicense.UserKey);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒹᒴᒦ"));
                sb.Append(m_dlLicense.FullKey);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒬᒲᒭᒦ"));
                sb.Append(m_dlLicense.KeyComputerID);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒮᒶᒦ"));
                sb.Append(RegStein.getVersionNumber());
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒸᒯᒦᒷ"));
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒿᒷᒦ"));
                sb.Append(m_dlLicense.UserName);

                Process process = new Process();
                // The built address is handed to the shell as a file name, so the system's
                // associated program opens it.
                process.StartInfo.FileName = sb.ToString();
                process.Start();
            }
            catch (Exception ex) {
                // On failure the web button and link are disabled for the rest of the session,
                // unless InitScreen runs again. Returning false is what lets buttonConfirm_Click
                // fall back to mail.
                buttonSendHttp.Enabled     = false;
                linkLabelSendHttp.Enabled  = false;

                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒰᓘᒽᓘᒶᓊᓗᓞᓊᓕᒾᒻᒵ"), null, ex);
                return false;
            }
            return true;
        }

        // Insert a subject header into the email program
        private Boolean PostMail()
        {
            try {
                // The string is addressed to GetLicenseMail(). Its subject carries CompanyName and
                // UserName, and its body repeats those values with UserKey, FullKey, KeyComputerID
                // and the version number.
                StringBuilder sb = new StringBuilder();
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᓖᓊᓒᓕᓝᓘᒣ"));
                sb.Append(m_dlLicense.GetLicenseMail());
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒨᒼᓞᓋᓓᓎᓌᓝᒦ"));
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉ"));
                sb.Append(m_dlLicense.CompanyName);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒉᓟᓎᓛᓜᓒᓘᓗᒉ"));
                sb.Append(m_dlLicense.UserName);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒫᓘᓍᓢᒦ"));

                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉᓖᓢᒉᓌᓘᓖᓙᓞᓝᓎᓛᒗᒎᒙᓊ"));
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒎᒙᓊᒉᒉᒹᓛᓘᓍᓞᓌᓝᒉᒉᒉᒉᒉᒉᒎᒙᒢᒣᒉ"));
                sb.Append(m_dlLicense.CompanyName);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒉᓟᓎᓛᓜᓒᓘᓗᒉ"));
                sb.Append(m_dlLicense.UserName);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒎᒙᓊᒉᒉᒼᓎᓛᓒᓊᓕᒉᒷᓞᓖᓋᓎᓛᒎᒙᒢᒣᒉ"));
                sb.Append(m_dlLicense.UserKey);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒎᒙᓊᒉᒉᒹᓛᓘᓍᓞᓌᓝᒉᒴᓎᓢᒉᒉᒎᒙᒢᒣᒉ"));
                sb.Append(m_dlLicense.FullKey);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒎᒙᓊᒉᒉᒼᓎᓌᓞᓛᓒᓝᓢᒉᒲᒭᒉᒉᒎᒙᒢᒣᒉ"));
                sb.Append(m_dlLicense.KeyComputerID);
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒎᒙᓊᒉᒉᒬᓘᓖᓙᓞᓝᓎᓛᒉᒉᒉᒉᒉᒎᒙᒢᒣᒉ"));
                sb.Append(RegStein.getVersionNumber());
                sb.Append(Demeanor.StringEncryptor.ᐁ("ᒎᒙᓊᒎᒙᓊ"));

                // The shell interprets the string and opens the associated program.
                Process.Start(sb.ToString());
            }
            catch (Exception ex) {
                // A failure disables the mail controls. The false result is ignored by every
                // caller shown here.
                buttonSendMail.Enabled    = false;
                linkLabelSendMail.Enabled = false;

                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒰᓘᒽᓘᒶᓊᓗᓞᓊᓕᒮᓖᓊᓒᓕ"), null, ex);
                return false;
            }
            return true;
        }

        // Process Web queries button
        private void buttonSendHttp_Click (object sender, EventArgs e)
        {
            // The four send handlers ignore the result. A failure is visible only through the
            // controls that PostHttp or PostMail disable.
            PostHttp();
        }

        private void buttonSendMail_Click(object sender, EventArgs e)
        {
            PostMail();
        }

        private void linkLabelSendHttp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PostHttp();
        }

        private void linkLabelSendMail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PostMail();
        }

        // Write a license progress file with a known format and
        // open the file in the default text editing program.
        private void SaveListOfResults(string strFileName)
        {
            try {
                // The file is overwritten, not appended to. It is written as ASCII, so characters
                // outside that range in names or keys are replaced.
                StreamWriter file = new StreamWriter(strFileName, false, Encoding.ASCII);

                // A header with the product, company and user name comes first. One section
                // follows for each of EMAIL, PHONE and MAIL whose DisplayAuth flag is set, so a
                // file can hold zero to three sections.
                file.WriteLine(m_dlLicense.ProductName);
                file.WriteLine(m_dlLicense.CompanyName + Demeanor.StringEncryptor.ᐁ("ᒉᓟᓎᓛᓜᓒᓘᓗᒉ")+m_dlLicense.UserName);
                file.WriteLine();
                file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᓌᓑᓘᓘᓜᓎᒉᓘᓗᓎᒉᓘᓏᒉᓝᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓖᓎᓝᓑᓘᓍᓜᒉᓝᓘᒉᓘᓋᓝᓊᓒᓗᒉᓊᓗ"));
                file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒉᒬᓘᓍᓎᒗ"));

                // The email section gives the address, the subject and a body listing the version,
                // user, keys and computer ID, followed by instructions for entering the returned
                // code.
                if (m_dlLicense.DisplayAuth(DataLicenseDisplayAuthFlags.EMAIL)) {
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉᓋᓢᒉᒮᓖᓊᓒᓕᒣᒉ"));
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᓌᓘᓖᓙᓘᓜᓎᒉᓊᓗᒉᓎᓖᓊᓒᓕᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒗ"));
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒮᓖᓊᓒᓕᒉᒽᓘᒉᒣᒉ")+m_dlLicense.GetLicenseMail());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒼᓞᓋᓓᓎᓌᓝᒉᒉᒣᒉᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉ")+m_dlLicense.CompanyName+Demeanor.StringEncryptor.ᐁ("ᒉᓟᓎᓛᓜᓒᓘᓗᒉ")+m_dlLicense.UserName);
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒮᓖᓊᓒᓕᒉᒫᓘᓍᓢᒉᒣ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒹᓕᓎᓊᓜᓎᒉᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉᓖᓢᒉᓌᓘᓖᓙᓞᓝᓎᓛᒗ"));
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒬᓘᓖᓙᓞᓝᓎᓛᒉᒷᓊᓖᓎᒉᒦᒉ")+RegStein.getVersionNumber());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒿᓎᓛᓜᓒᓘᓗᒉᒉᒉᒉᒉᒉᒉᒦᒉ")+m_dlLicense.UserName);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒼᓎᓛᓒᓊᓕᒉᒷᓞᓖᓋᓎᓛᒉᒦᒉ")+m_dlLicense.UserKey);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒹᓛᓘᓍᓞᓌᓝᒉᒴᓎᓢᒉᒉᒉᒦᒉ")+m_dlLicense.FullKey);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒼᓎᓌᓞᓛᓒᓝᓢᒉᒲᒭᒉᒉᒉᒦᒉ")+m_dlLicense.KeyComputerID);
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒪᒉᓛᓎᓙᓕᓢᒉᓠᓒᓕᓕᒉᓏᓘᓕᓕᓘᓠᒉᓌᓘᓗᓝᓊᓒᓗᓒᓗᓐᒉᓢᓘᓞᓛᒉᒋᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒉᒬᓘᓍᓎᒋᒗ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓝᓑᓎᒉᓊᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒉᓌᓘᓍᓎᒉᓝᓘᒉᓞᓗᓕᓘᓌᓔᒉᓝᓑᓎᒉᓜᓘᓏᓝᓠᓊᓛᓎᒉᓘᓗᒉᓝᓑᓒᓜᒉ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᓌᓘᓖᓙᓞᓝᓎᓛᒗ"));
                    file.WriteLine();
                }
                // The phone section lists the three name and number pairs from the license, then
                // the values the caller must have ready.
                if (m_dlLicense.DisplayAuth(DataLicenseDisplayAuthFlags.PHONE)) {
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉᓋᓢᒉᒹᓑᓘᓗᓎᒣ"));
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᓌᓊᓕᓕᒉᓏᓘᓛᒉᓢᓘᓞᓛᒉᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒉᒬᓘᓍᓎᒗ"));
                    file.WriteLine();                                
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetNameOne());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒉᒉᒉᒉ")+m_dlLicense.GetNumberOne());
                    file.WriteLine();                                
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetNameTwo());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒉᒉᒉᒉ")+m_dlLicense.GetNumberTwo());
                    file.WriteLine();                                
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetNameThree());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒉᒉᒉᒉ")+m_dlLicense.GetNumberThree());
                    file.WriteLine();                                
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒱᓊᓟᓎᒉᓝᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒉᓛᓎᓊᓍᓢᒗ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒹᓛᓘᓍᓞᓌᓝᒉᒷᓊᓖᓎᒉᒉᒦᒉ")+m_dlLicense.CompanyName);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒬᓘᓖᓙᓞᓝᓎᓛᒉᒷᓊᓖᓎᒉᒦᒉ")+RegStein.getVersionNumber());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒿᓎᓛᓜᓒᓘᓗᒉᒉᒉᒉᒉᒉᒉᒦᒉ")+m_dlLicense.UserName);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒼᓎᓛᓒᓊᓕᒉᒷᓞᓖᓋᓎᓛᒉᒦᒉ")+m_dlLicense.UserKey);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒹᓛᓘᓍᓞᓌᓝᒉᒴᓎᓢᒉᒉᒉᒦᒉ")+m_dlLicense.FullKey);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒼᓎᓌᓞᓛᓒᓝᓢᒉᒲᒭᒉᒉᒉᒦᒉ")+m_dlLicense.KeyComputerID);
                    file.WriteLine();
                }
                // The postal section prints the five address lines from the license, then a
                // numbered list of items the letter must include.
                if (m_dlLicense.DisplayAuth(DataLicenseDisplayAuthFlags.MAIL)) {
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖᒖ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒪᓞᓝᓑᓘᓛᓒᓣᓎᒉᓋᓢᒉᓙᓘᓜᓝᓊᓕᒉᓖᓊᓒᓕᒣᒉ"));
                    file.WriteLine();
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒹᓕᓎᓊᓜᓎᒉᓌᓘᓖᓙᓘᓜᓎᒉᓊᒉᓕᓎᓝᓝᓎᓛᒉᓝᓘᒉᓝᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓊᓍᓍᓛᓎᓜᓜᒗ"));
                    file.WriteLine();                                          
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetAddressLineOne());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetAddressLineTwo());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetAddressLineThree());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetAddressLineFour());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉ")+m_dlLicense.GetAddressLineFive());
                    file.WriteLine();                                          
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒲᓗᒉᓢᓘᓞᓛᒉᓕᓎᓝᓝᓎᓛᒉᓙᓕᓎᓊᓜᓎᒉᓒᓗᓌᓕᓞᓍᓎᒉᓝᓑᓎᒉᓏᓘᓕᓕᓘᓠᓒᓗᓐᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒗ"));
                    file.WriteLine();                                          
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒚᒒᒉᓂᓘᓞᓛᒉᓗᓊᓖᓎᒉᓊᓗᓍᒉᓛᓎᓝᓞᓛᓗᒉᓊᓍᓍᓛᓎᓜᓜᒉᒑᓒᓗᓌᓕᓞᓍᓒᓗᓐᒉᓌᓘᓞᓗᓝᓛᓢᒒ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒛᒒᒉᒹᓑᓘᓗᓎᒉᒷᓞᓖᓋᓎᓛ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒜᒒᒉᒹᓛᓘᓍᓞᓌᓝᒉᒷᓊᓖᓎᒉᒉᒦᒉ")+m_dlLicense.CompanyName);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒝᒒᒉᒬᓘᓖᓙᓞᓝᓎᓛᒉᒷᓊᓖᓎᒉᒦᒉ")+RegStein.getVersionNumber());
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒞᒒᒉᒿᓎᓛᓜᓒᓘᓗᒉᒉᒉᒉᒉᒉᒉᒦᒉ")+m_dlLicense.UserName);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒟᒒᒉᒼᓎᓛᓒᓊᓕᒉᒷᓞᓖᓋᓎᓛᒉᒦᒉ")+m_dlLicense.UserKey);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒠᒒᒉᒹᓛᓘᓍᓞᓌᓝᒉᒴᓎᓢᒉᒉᒉᒦᒉ")+m_dlLicense.FullKey);
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒉᒉᒡᒒᒉᒼᓎᓌᓞᓛᓒᓝᓢᒉᒲᒭᒉᒉᒉᒦᒉ")+m_dlLicense.KeyComputerID);
                    file.WriteLine();                                
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒪᒉᓛᓎᓙᓕᓢᒉᓠᓒᓕᓕᒉᓏᓘᓕᓕᓘᓠᒉᓌᓘᓗᓝᓊᓒᓗᓒᓗᓐᒉᓢᓘᓞᓛᒉᒋᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒉᒬᓘᓍᓎᒋᒗ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᒮᓗᓝᓎᓛᒉᓝᓑᓎᒉᓊᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒉᓌᓘᓍᓎᒉᓝᓘᒉᓞᓗᓕᓘᓌᓔᒉᓝᓑᓎᒉᓜᓘᓏᓝᓠᓊᓛᓎᒉᓘᓗᒉᓝᓑᓒᓜᒉ"));
                    file.WriteLine(Demeanor.StringEncryptor.ᐁ("ᓌᓘᓖᓙᓞᓝᓎᓛᒗ"));
                    file.WriteLine();
                }
                // The writer is closed before the file is opened, so the buffered text is flushed
                // and the file is released for the editor.
                file.Close();

                Process process1 = new Process();
                process1.StartInfo.FileName = strFileName;
                // Opening the saved file through the shell shows it in the program associated with
                // its extension.
                process1.Start();
            }
            catch (Exception ex) {
                RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒗᒼᓊᓟᓎᒬᓘᓗᓜᓝᓊᓌᓝᒲᓗᓏᓘ"), null, ex);
            }
        }

        /// <summary>
        /// This handler is attached to the form and to most of its controls, so Escape and Enter
        /// work wherever the focus is. Escape sets Cancel, which closes the modal dialog. Enter
        /// runs the same path as the Check button.
        /// </summary>
        private void FormAuthManual2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode==Keys.Escape) {
                this.DialogResult = DialogResult.Cancel;
            }
            if (e.KeyCode==Keys.Return) {
                buttonConfirm_Click(sender, e);
            }
        }


        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The components container owns timer1, so disposing it here also stops and releases the
        /// timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components!=null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout whose text and positions come from resources. Note the wiring:
        /// buttonOk runs buttonSaveAs_Click, buttonCheck runs buttonConfirm_Click, and buttonRevert
        /// and buttonCancel carry fixed DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAuthManual2));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonRevert = new System.Windows.Forms.Button();
            this.textBoxAuthCode = new System.Windows.Forms.TextBox();
            this.textBoxRequired = new System.Windows.Forms.TextBox();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonSendMail = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSendHttp = new System.Windows.Forms.Button();
            this.buttonCheck = new System.Windows.Forms.Button();
            this.linkLabelSendMail = new System.Windows.Forms.LinkLabel();
            this.linkLabelSendHttp = new System.Windows.Forms.LinkLabel();
            this.labelTop = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.labelError = new System.Windows.Forms.Label();
            this.panelIMageLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel1, Demeanor.StringEncryptor.ᐁ("ᓙᓊᓗᓎᓕᓕᓒᓗᓎ"));
            this.panel1.Name = Demeanor.StringEncryptor.ᐁ("ᓙᓊᓗᓎᓕᓕᓒᓗᓎ");
            // 
            // panelIMageLogo
            // 
            this.panelIMageLogo.BackColor = System.Drawing.Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, Demeanor.StringEncryptor.ᐁ("ᓙᓊᓗᓎᓕᒲᒶᓊᓐᓎᒵᓘᓐᓘ"));
            this.panelIMageLogo.Name = Demeanor.StringEncryptor.ᐁ("ᓙᓊᓗᓎᓕᒲᒶᓊᓐᓎᒵᓘᓐᓘ");
            this.panelIMageLogo.Click += new System.EventHandler(this.panelIMageLogo_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, Demeanor.StringEncryptor.ᐁ("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒵᓘᓐᓘ"));
            this.pictureBoxLogo.Name = Demeanor.StringEncryptor.ᐁ("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒵᓘᓐᓘ");
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.panelIMageLogo_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒬᓘᓗᓝᓊᓌᓝᒲᓗᓏᓘ"));
            this.buttonOk.Name = Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒬᓘᓗᓝᓊᓌᓝᒲᓗᓏᓘ");
            this.buttonOk.Click += new System.EventHandler(this.buttonSaveAs_Click);
            this.buttonOk.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // buttonRevert
            // 
            this.buttonRevert.DialogResult = System.Windows.Forms.DialogResult.Retry;
            resources.ApplyResources(this.buttonRevert, Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒫᓊᓌᓔ"));
            this.buttonRevert.Name = Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒫᓊᓌᓔ");
            this.buttonRevert.Click += new System.EventHandler(this.buttonRevert_Click);
            this.buttonRevert.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // textBoxAuthCode
            // 
            this.textBoxAuthCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxAuthCode, Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒪᓞᓝᓑᒬᓘᓍᓎ"));
            this.textBoxAuthCode.Name = Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒪᓞᓝᓑᒬᓘᓍᓎ");
            this.textBoxAuthCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            this.textBoxAuthCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // textBoxRequired
            // 
            resources.ApplyResources(this.textBoxRequired, Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒼᓎᓌᓞᓛᓒᓝᓢᒲᒭ"));
            this.textBoxRequired.Name = Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒼᓎᓌᓞᓛᓒᓝᓢᒲᒭ");
            this.textBoxRequired.ReadOnly = true;
            this.textBoxRequired.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // textBoxConfirm
            // 
            resources.ApplyResources(this.textBoxConfirm, Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒹᓛᓘᓍᓞᓌᓝᒴᓎᓢ"));
            this.textBoxConfirm.Name = Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒹᓛᓘᓍᓞᓌᓝᒴᓎᓢ");
            this.textBoxConfirm.ReadOnly = true;
            this.textBoxConfirm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ"));
            this.textBoxName.Name = Demeanor.StringEncryptor.ᐁ("ᓝᓎᓡᓝᒫᓘᓡᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ");
            this.textBoxName.ReadOnly = true;
            this.textBoxName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // buttonSendMail
            // 
            resources.ApplyResources(this.buttonSendMail, Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒶᓊᓗᓞᓊᓕᒮᓖᓊᓒᓕ"));
            this.buttonSendMail.Name = Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒶᓊᓗᓞᓊᓕᒮᓖᓊᓒᓕ");
            this.buttonSendMail.Click += new System.EventHandler(this.buttonSendMail_Click);
            this.buttonSendMail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒬᓊᓗᓌᓎᓕ"));
            this.buttonCancel.Name = Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒬᓊᓗᓌᓎᓕ");
            this.buttonCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // buttonSendHttp
            // 
            resources.ApplyResources(this.buttonSendHttp, Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒶᓊᓗᓞᓊᓕᒾᒻᒵ"));
            this.buttonSendHttp.Name = Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒶᓊᓗᓞᓊᓕᒾᒻᒵ");
            this.buttonSendHttp.Click += new System.EventHandler(this.buttonSendHttp_Click);
            this.buttonSendHttp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // buttonCheck
            // 
            resources.ApplyResources(this.buttonCheck, Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒪᓞᓝᓑᓘᓛᓒᓣᓎ"));
            this.buttonCheck.Name = Demeanor.StringEncryptor.ᐁ("ᓋᓞᓝᓝᓘᓗᒪᓞᓝᓑᓘᓛᓒᓣᓎ");
            this.buttonCheck.Click += new System.EventHandler(this.buttonConfirm_Click);
            this.buttonCheck.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            // 
            // linkLabelSendMail
            // 
            this.linkLabelSendMail.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.linkLabelSendMail, Demeanor.StringEncryptor.ᐁ("ᓕᓒᓗᓔᒵᓊᓋᓎᓕᒶᓊᓗᓞᓊᓕᒮᓖᓊᓒᓕ"));
            this.linkLabelSendMail.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓒᓗᓔᒵᓊᓋᓎᓕᒶᓊᓗᓞᓊᓕᒮᓖᓊᓒᓕ");
            this.linkLabelSendMail.TabStop = true;
            this.linkLabelSendMail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSendMail_LinkClicked);
            // 
            // linkLabelSendHttp
            // 
            this.linkLabelSendHttp.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.linkLabelSendHttp, Demeanor.StringEncryptor.ᐁ("ᓕᓒᓗᓔᒵᓊᓋᓎᓕᒶᓊᓗᓞᓊᓕᒾᒻᒵ"));
            this.linkLabelSendHttp.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓒᓗᓔᒵᓊᓋᓎᓕᒶᓊᓗᓞᓊᓕᒾᒻᒵ");
            this.linkLabelSendHttp.TabStop = true;
            this.linkLabelSendHttp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSendHttp_LinkClicked);
            // 
            // labelTop
            // 
            resources.ApplyResources(this.labelTop, Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒶᓊᓗᓞᓊᓕᒭᓎᓜᓌ"));
            this.labelTop.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒶᓊᓗᓞᓊᓕᒭᓎᓜᓌ");
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, Demeanor.StringEncryptor.ᐁ("ᓙᓛᓘᓐᓛᓎᓜᓜᒫᓊᓛ"));
            this.progressBar1.Maximum = 30;
            this.progressBar1.Name = Demeanor.StringEncryptor.ᐁ("ᓙᓛᓘᓐᓛᓎᓜᓜᒫᓊᓛ");
            this.progressBar1.Step = 1;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒬᓘᓍᓎ"));
            this.label1.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒪᓞᓝᓑᓘᓛᓒᓣᓊᓝᓒᓘᓗᒬᓘᓍᓎ");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒼᓎᓌᓞᓛᓒᓝᓢᒲᒭ"));
            this.label2.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒼᓎᓌᓞᓛᓒᓝᓢᒲᒭ");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒹᓛᓘᓍᓞᓌᓝᒴᓎᓢ"));
            this.label3.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒹᓛᓘᓍᓞᓌᓝᒴᓎᓢ");
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ"));
            this.label4.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒼᓎᓛᓒᓊᓕᒷᓞᓖᓋᓎᓛ");
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = Demeanor.StringEncryptor.ᐁ("ᓝᓡᓝ");
            this.saveFileDialog1.FileName = Demeanor.StringEncryptor.ᐁ("ᒬᓘᓗᓝᓊᓌᓝᒲᓗᓏᓘᒗᓝᓡᓝ");
            resources.ApplyResources(this.saveFileDialog1, Demeanor.StringEncryptor.ᐁ("ᓜᓊᓟᓎᒯᓒᓕᓎᒭᓒᓊᓕᓘᓐ"));
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // labelError
            // 
            this.labelError.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelError, Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒼᓝᓊᓝᓞᓜᒶᓎᓜᓜᓊᓐᓎ"));
            this.labelError.Name = Demeanor.StringEncryptor.ᐁ("ᓕᓊᓋᓎᓕᒼᓝᓊᓝᓞᓜᒶᓎᓜᓜᓊᓐᓎ");
            // 
            // FormAuthManual2
            // 
            resources.ApplyResources(this, Demeanor.StringEncryptor.ᐁ("ᒍᓝᓑᓒᓜ"));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonRevert);
            this.Controls.Add(this.textBoxAuthCode);
            this.Controls.Add(this.textBoxRequired);
            this.Controls.Add(this.textBoxConfirm);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonSendMail);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSendHttp);
            this.Controls.Add(this.buttonCheck);
            this.Controls.Add(this.linkLabelSendMail);
            this.Controls.Add(this.linkLabelSendHttp);
            this.Controls.Add(this.labelTop);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = Demeanor.StringEncryptor.ᐁ("ᒯᓘᓛᓖᒪᓞᓝᓑᒶᓊᓗᓞᓊᓕᒛ");
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAuthManual2_KeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
