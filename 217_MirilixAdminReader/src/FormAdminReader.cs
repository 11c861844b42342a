/*
 * Backs the administrator settings window for the PDF viewer and the silent command-line setup
 * path. The form keeps one AdminSubManager that is loaded in the constructor. Each control handler
 * writes its value into that manager, Save persists it on Apply or OK, and RefreshDisplay copies
 * the manager's values back into the controls. ProcessInstallSetupArgs is static and never shows
 * the form: it turns setup switches into flags for a silent manager. The logging and help handlers
 * browse, clear, show or email the log files in the manager's TempPath, or open help files.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Utilities;
using Mirilix.Utilities.Admin;
using Mirilix.Utilities.Brand;
using Mirilix.Admin.Reader.Properties;
using Mirilix.Registration;

namespace Mirilix.Admin.Reader
{
    public partial class FormAdminReader : Form
    {
        /// <summary>
        /// Holds every setting the form edits. Control handlers write into it, RefreshDisplay reads
        /// from it, and Save on Apply or OK persists it.
        /// </summary>
        private AdminSubManager m_oAdminSubManager;
        /// <summary>
        /// Used here only to read product and version information for the About title and the
        /// support email.
        /// </summary>
        private RegStein m_oRegStein;
        /// <summary>
        /// True while RefreshDisplay runs, so a nested call returns at once. It does not stop
        /// control handlers from firing.
        /// </summary>
        private bool m_bRefreshingDisplay;
        public FormAdminReader()
        {
            AdminSubManager.log.Log("FormAdminReader.Constructor");
            m_bRefreshingDisplay = false;
            InitializeComponent();
            // Created after InitializeComponent and loaded before the Load event, so
            // RefreshDisplay in FormAdminReader_Load already sees the saved values.
            m_oAdminSubManager = new AdminSubManager(this);
            m_oAdminSubManager.Load();

            m_oRegStein = new RegStein(false, false);
            // IntPtr.Size is 8 only in a 64-bit process, so the choice between the 32-bit and
            // 64-bit viewer is shown only there.
            bool is64Bit = IntPtr.Size == 8;
            radioButtonDefaultPDFViewer32.Visible = is64Bit;
            radioButtonDefaultPDFViewer64.Visible = is64Bit;
            if (!is64Bit)
            {
                // In a 32-bit process the two hidden radio buttons leave a gap, so the quick
                // launch box moves up to the row of the 64-bit radio button.
                checkBoxQuickLaunch.Location = new System.Drawing.Point(checkBoxQuickLaunch.Location.X, radioButtonDefaultPDFViewer64.Location.Y);
            }
            
            bool isInternational = LocalizationUtil.IsInternational;
            if (isInternational)
            {
                // The combo box is filled only in international builds. RefreshDisplay later
                // selects the saved language from these same items.
                LocalizationUtil.LanguageItem[] languageOptions = LocalizationUtil.SupportedLanguages;
                comboBoxLanguage.Items.AddRange(languageOptions);
            }
            else
            {
                groupBoxLanguage.Visible = false;
                // With the language group hidden, the icon colour group is stretched so that its
                // bottom lines up with the bottom of groupBoxMirilixVu.
                groupBoxPDFIconColor.Height = groupBoxMirilixVu.Bottom - groupBoxPDFIconColor.Top;
            }
        }

        private void FormAdminReader_Load(object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        #region utilities
        /// <summary>
        /// Parses setup switches into local flags and applies them through a silent AdminSubManager
        /// without a window. Switches it does not recognise are ignored.
        /// </summary>
        internal static void ProcessInstallSetupArgs(string[] args)
        {
            // These are the defaults when no switch says otherwise: the viewer is on for both
            // bitnesses, the icon is blue, quick launch is off and the desktop item is on.
            bool enableDefaultPdfViewer = true;
            bool enableDefaultPdfViewer64Bit = true;
            bool isRevuBlue = true;
            bool isRevuQuickLaunchChecked = false;
            bool isDeskRevu = true;

            int ifMask = 0;
            string prefsPath = String.Empty;

            // Parsing starts at index 1, so args[0] is never read as a switch. When switches
            // repeat, the last one wins.
            for (int iArg = 1; iArg < args.Length; iArg++)
            {
                string arg = args[iArg];
                string sArgVal = null;
                // Only the first colon splits the argument. For example, "/prefspath:C:\p.xml"
                // gives the switch "/PREFSPATH" and the value "C:\p.xml".
                int iSplit = arg.IndexOf(':');
                if (iSplit == -1)
                {
                    iSplit = arg.Length;
                }
                else
                {
                    sArgVal = arg.Substring(iSplit + 1, arg.Length - (iSplit + 1));
                }
                // The switch name is upper-cased, so "/dvon" and "/DVON" match the same case.
                string sArg = arg.Substring(0, iSplit).ToUpper();
                switch (sArg)
                {
                    case "/DVON":
                        {
                            enableDefaultPdfViewer = true;
                            break;
                        }
                    case "/DVOFF":
                        {
                            enableDefaultPdfViewer = false;
                            break;
                        }
                    case "/DVON32":
                        {
                            // this is the 32 bit installer, do not turn someone elses, 64 bit value on
                            enableDefaultPdfViewer = true;
                            // Nothing sets this flag back to true, so a later /DVON does not undo
                            // the 64-bit part of /DVON32.
                            enableDefaultPdfViewer64Bit = false;
                            break;
                        }
                    case "/IF":
                        {
                            // TryParse leaves ifMask at 0 when the value is missing or not a
                            // number, as with "/IF" or "/IF:abc".
                            Int32.TryParse(sArgVal, out ifMask);
                            break;
                        }
                    case "/PREFSPATH":
                        {
                            prefsPath = sArgVal;
                            break;
                        }
                    case "/RED":
                        {
                            isRevuBlue = false;
                            break;
                        }
                    case "/BLUE":
                        {
                            isRevuBlue = true;
                            break;
                        }
                    case "/QL":
                        {
                            isRevuQuickLaunchChecked = true;
                            break;
                        }
                    case "/NODESKREVU":
                        {
                            isDeskRevu = false;
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            // The manager has no owner form and is set to Silent before Load. CommonDesktopFolder
            // is assigned before the options are processed.
            AdminSubManager adminSubManager = new AdminSubManager(null);
            adminSubManager.Silent = true;
            adminSubManager.Load();

            adminSubManager.CommonDesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            // Only bit 32 of the /IF mask counts. /IF:32 or /IF:33 passes true, and /IF:0 or /IF:1
            // passes false.
            adminSubManager.ProcessInstallRevuOptions(
                ((ifMask & 32) > 0),
                isRevuQuickLaunchChecked,
                enableDefaultPdfViewer,
                enableDefaultPdfViewer64Bit,
                isRevuBlue, prefsPath, isDeskRevu
                );
        }
        /// <summary>
        /// Writes a text summary of the command-line switches to a temporary file and opens it. Any
        /// failure is swallowed and no help appears.
        /// </summary>
        internal static void ShowCmdLineHelp()
        {
            try
            {
                string cmdHelpPath = Path.Combine(Path.Combine(Path.GetTempPath(), "Mirilix Software"), "Vu Admin Help.Txt");
                // The second argument, false, overwrites an existing file rather than appending to
                // it.
                StreamWriter cmdHelpFile = new StreamWriter(cmdHelpPath, false, Encoding.ASCII);
                cmdHelpFile.WriteLine("Mirilix Vu Administrator help");
                cmdHelpFile.WriteLine();
                cmdHelpFile.WriteLine("/help  or /?                  Shows command line help for Mirilix Vu Administrator.exe.");
                cmdHelpFile.WriteLine("/about                        Displays about screen for Mirilix Vu.");
                cmdHelpFile.WriteLine("/dvon                         Makes Mirilix Revu the default pdf editor.");
                cmdHelpFile.WriteLine("/dvoff                        Resets the default pdf editor.");
                cmdHelpFile.WriteLine();
                cmdHelpFile.WriteLine("/setup [parameters]           Setup is used to initialize the Mirilix Vu products.");
                cmdHelpFile.WriteLine("        /DVON                 Makes Mirilix Vu the default pdf editor.");
                // /DVON32 is listed only in a 64-bit process, the same rule that shows the bitness
                // radio buttons.
                if (IntPtr.Size == 8)
                {
                    cmdHelpFile.WriteLine("        /DVON32               Makes Mirilix Vu 32 bit the default pdf editor.");
                }
                cmdHelpFile.WriteLine("        /DVOFF                Resets the default pdf editor.");
                cmdHelpFile.WriteLine("        /IF:0                 Disable Vu browser plugins");
                cmdHelpFile.WriteLine("        /IF:32                Enable Vu browser plugins");
                cmdHelpFile.WriteLine("        /PREFSPATH:<path>     Path to a Mirilix Vu preferences setup file.");
                cmdHelpFile.WriteLine("        /RED                  Use Red icon for pdf files.");
                cmdHelpFile.WriteLine("        /BLUE                 Use Blue icon for pdf files.");
                cmdHelpFile.Flush();
                cmdHelpFile.Close();
                // Starting a .txt path opens it with the program the shell associates with that
                // file type.
                System.Diagnostics.Process.Start(cmdHelpPath);
            }
            catch
            {
            }
        }
        #endregion

        #region handlers
        private void showLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AdminSubManager.log.Show(String.Empty);
        }

        /// <summary>
        /// The designer also wires buttonOK to this handler, so OK and File &gt; Save both save and
        /// then end the application.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            m_oAdminSubManager.Save();
            this.Cursor = Cursors.Arrow;
            Application.Exit();
        }

        private void commandLineOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowCmdLineHelp();
        }

        private void administratorHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ShowHelp looks for this key under HKEY_LOCAL_MACHINE.
            string sHelpKey = "Software\\Mirilix Software\\Pushbutton PDF\\Administrator";
            ShowHelp("AdminHelp", sHelpKey);
        }

        internal void aboutAdministratorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The About title joins the manager's VersionString and the admin reader version from
            // RegStein with a space.
            string sTitle = string.Format("{0} {1}", m_oAdminSubManager.VersionString, m_oRegStein.GetVersionNumber(BB_PRODUCTS.ADMIN_READER));
            FormAdminReaderAbout aboutBox = new FormAdminReaderAbout(sTitle);
            aboutBox.ShowDialog(this);
        }




        /// <summary>
        /// The icon colour and bitness radio buttons can be used only while this box is checked.
        /// Quick launch stays enabled either way.
        /// </summary>
        private void checkBoxRevuDefaultPDFViewer_CheckedChanged(object sender, EventArgs e)
        {
            m_oAdminSubManager.IsRevuChecked = checkBoxRevuDefaultPDFViewer.Checked;
            radioButtonRevuDocBlue.Enabled = m_oAdminSubManager.IsRevuChecked;
            radioButtonRevuDocRed.Enabled = m_oAdminSubManager.IsRevuChecked;
            radioButtonDefaultPDFViewer32.Enabled = m_oAdminSubManager.IsRevuChecked;
            radioButtonDefaultPDFViewer64.Enabled = m_oAdminSubManager.IsRevuChecked;
        }

        /// <summary>
        /// Both bitness handlers read the 64-bit button, so IsRevu64Bit stays consistent whichever
        /// button raised the event.
        /// </summary>
        private void radioButtonDefaultPDFViewer64_CheckedChanged(object sender, EventArgs e)
        {
            m_oAdminSubManager.IsRevu64Bit = radioButtonDefaultPDFViewer64.Checked;
        }

        private void radioButtonDefaultPDFViewer32_CheckedChanged(object sender, EventArgs e)
        {
            m_oAdminSubManager.IsRevu64Bit = radioButtonDefaultPDFViewer64.Checked;
        }

        private void checkBoxQuickLaunch_CheckedChanged(object sender, EventArgs e)
        {
            m_oAdminSubManager.IsRevuQuickLaunch = checkBoxQuickLaunch.Checked;
        }

        private void buttonResetVuSettings_Click(object sender, EventArgs e)
        {
            m_oAdminSubManager.ResetRevuSettings(false);
        }

        /// <summary>
        /// The default file name carries the current local time to the second, so backups taken at
        /// different times do not share a name.
        /// </summary>
        private void buttonBackupVuSettings_Click(object sender, EventArgs e)
        {
            string fileName = "Vu Settings Backup " + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".zip";
            saveFileDialogSettingsBackup.FileName = fileName;
            DialogResult result = saveFileDialogSettingsBackup.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                m_oAdminSubManager.BackupRevuSettings(saveFileDialogSettingsBackup.FileName);
            }
        }
        private void buttonRestoreVuSettings_Click(object sender, EventArgs e)
        {
            // The designer presets this dialog's file name to Backup.zip.
            DialogResult result = openFileDialogSettingsRestore.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                m_oAdminSubManager.RestoreRevuSettings(openFileDialogSettingsRestore.FileName);
            }
        }

        private void checkBoxDisplayPDFInBrowser_CheckedChanged(object sender, EventArgs e)
        {
            m_oAdminSubManager.IsBrowserPluginChecked = checkBoxDisplayPDFInBrowser.Checked;
        }


        private void radioButtonRevuDocBlue_CheckedChanged(object sender, EventArgs e)
        {
            m_oAdminSubManager.IsRevuBlue = radioButtonRevuDocBlue.Checked;
        }

        private void radioButtonRevuDocRed_CheckedChanged(object sender, EventArgs e)
        {
            // Red and blue share one flag, so red being checked means IsRevuBlue is false.
            m_oAdminSubManager.IsRevuBlue = !radioButtonRevuDocRed.Checked;
        }

        private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The "as" cast yields null when nothing is selected, and that null is stored as the
            // language.
            LocalizationUtil.LanguageItem selectedItem = comboBoxLanguage.SelectedItem as LocalizationUtil.LanguageItem;
            m_oAdminSubManager.Language = selectedItem;
        }

		/// <summary>
		/// Saves like OK does but keeps the window open, then re-reads the manager into the
		/// controls.
		/// </summary>
		private void buttonApply_Click(object sender, EventArgs e)
		{
            this.Cursor = Cursors.WaitCursor;
            m_oAdminSubManager.Save();
            this.Cursor = Cursors.Arrow;
            RefreshDisplay();
		}

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Ends the application without calling Save.
            Application.Exit();
        }

        #region Logging
        private void buttonLogExplore_Click(object sender, EventArgs e)
        {
            try
            {
                Process processExplorer = new Process();
                processExplorer.StartInfo.FileName = "Explorer.exe";
                processExplorer.StartInfo.Arguments = m_oAdminSubManager.TempPath;
                processExplorer.Start();
            }
            catch (Exception ex)
            {
                AdminSubManager.log.Err("FormAdminReader.buttonLogExplore_Click", null, ex);
            }
        }

        private void buttonClearAll_Click(object sender, EventArgs e)
        {
            try
            {
                // The log is closed first so that the admin log file can be deleted along with the
                // others.
                AdminSubManager.log.Close();

                // Only *.log files directly inside TempPath are removed. Subfolders are not
                // searched.
                string[] logFiles = Directory.GetFiles(m_oAdminSubManager.TempPath, "*.log");
                foreach (string file in logFiles)
                {
                    try
                    {
                        if (File.Exists(file))
                            File.Delete(file);
                    }
                    catch (Exception)
                    {
                        // nothing to do
                    }
                }
                // The admin log is reopened after deletion so that later logging still has a file
                // to write to.
                UtilitiesFactory.Worker.OpenLog(AdminSubManager.log, "Mirilix Vu Admin.log", BrandManager.SubProductAdmin);
                LogLinkRefresh();
            }
            catch (Exception ex)
            {
                AdminSubManager.log.Err("FormAdminReader.buttonClearAll_Click", null, ex);
            }
        }

        private void buttonSendLogs_Click(object sender, EventArgs e)
        {
            try
            {
                // The email is sent only when ZipLogFiles returns a path that exists on disk.
                string fileToAttach = m_oAdminSubManager.ZipLogFiles(false);
                if (fileToAttach != null && File.Exists(fileToAttach))
                {
                    string sProduct = String.Empty, sMajorVersion = String.Empty, sMinorVersion = String.Empty;
                    m_oRegStein.GetInfo(BB_PRODUCTS.ADMIN_READER, out sProduct, out sMajorVersion, out sMinorVersion);

                    m_oAdminSubManager.PopulateAndSendSupportEmail(this.Handle, fileToAttach, sProduct, sMajorVersion, sMinorVersion);
                }
            }
            catch (Exception ex)
            {
                AdminSubManager.log.Err("FormAdminReader.buttonSendLogs_Click", null, ex);
            }
        }

        private void linkLabelVu_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AdminSubManager.log.Show("Vu.log");
        }

        private void linkLabelLogAdmin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AdminSubManager.log.Show("Mirilix Vu Admin.log");
        }

        private void LogLinkRefresh()
        {
            string logFolder = m_oAdminSubManager.TempPath;
            // The file name is appended with no separator, so TempPath must end with one, as in
            // "C:\Logs\" plus "Vu.log".
            linkLabelLogAdmin.Enabled = File.Exists(logFolder + "Mirilix Vu Admin.log");
            linkLabelVu.Enabled = File.Exists(logFolder + "Vu.log");
        }

        #endregion

        #endregion

        /// <summary>
        /// Opens the help file whose path is stored in the HelpFile value of the given
        /// HKEY_LOCAL_MACHINE key. A missing key or file does nothing, and errors are logged.
        /// </summary>
        private void ShowHelp(string pHelpType, string pHelpKey)
        {
            try
            {
                AdminSubManager.log.Begin("FormAdminReader." + pHelpType);
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pHelpKey))
                {
                    if (regKey != null)
                    {
                        // A missing value gives null, and File.Exists(null) returns false. A value
                        // that is not a string throws here and is logged by the catch.
                        string CHMFile = (string)regKey.GetValue("HelpFile");
                        if (File.Exists(CHMFile))
                        {
                            Process CHMProc = new Process();
                            CHMProc.StartInfo.FileName = CHMFile;
                            CHMProc.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AdminSubManager.log.Err(null, null, ex);
            }
            finally
            {
                // End runs on every path, so it always pairs with the Begin above.
                AdminSubManager.log.End();
            }
        }

		#region private utilities
		/// <summary>
		/// Copies the manager's values into the controls. Each Checked change still fires its
		/// handler, which writes the same value back into the manager.
		/// </summary>
		private void RefreshDisplay()
		{
            try
            {
                if (m_bRefreshingDisplay)
                    return;

                m_bRefreshingDisplay = true;

                textBoxLogFolder.Text = m_oAdminSubManager.TempPath;

                checkBoxRevuDefaultPDFViewer.Checked = m_oAdminSubManager.IsRevuChecked;
                // The 32-bit button is set before the 64-bit one. The second line derives from the
                // first, so exactly one of them ends up checked.
                radioButtonDefaultPDFViewer32.Checked = !m_oAdminSubManager.IsRevu64Bit;
                radioButtonDefaultPDFViewer64.Checked = !radioButtonDefaultPDFViewer32.Checked;
                checkBoxQuickLaunch.Checked = m_oAdminSubManager.IsRevuQuickLaunch;

                checkBoxDisplayPDFInBrowser.Checked = m_oAdminSubManager.IsBrowserPluginChecked;

                radioButtonRevuDocBlue.Checked = m_oAdminSubManager.IsRevuBlue;
                radioButtonRevuDocRed.Checked = !m_oAdminSubManager.IsRevuBlue;

                // Enabled is set directly because CheckedChanged does not fire when the check box
                // value is unchanged, for example when it stays unchecked on first load.
                radioButtonRevuDocBlue.Enabled = m_oAdminSubManager.IsRevuChecked;
                radioButtonRevuDocRed.Enabled = m_oAdminSubManager.IsRevuChecked;
                radioButtonDefaultPDFViewer32.Enabled = m_oAdminSubManager.IsRevuChecked;
                radioButtonDefaultPDFViewer64.Enabled = m_oAdminSubManager.IsRevuChecked;

                // Outside international builds the combo box has no items, so no selection is
                // attempted.
                if (LocalizationUtil.IsInternational)
                {
                    comboBoxLanguage.SelectedItem = m_oAdminSubManager.Language;
                }
            }
            catch (Exception ex)
            {
                AdminSubManager.log.Err("FormAdminReader.RefreshDisplay", null, ex);
            }
            finally
            {
                m_bRefreshingDisplay = false;
            }
		}

		#endregion
	}
}
