using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Admin.Reader.Properties;
using Mirilix.Utilities.Brand;

namespace Mirilix.Admin.Reader
{
    /// <summary>
    /// About dialog
    /// </summary>
    public partial class FormAdminReaderAbout : Form
    {
        /// <summary>
        /// EULA editing purposes, using "\\" because Directory::Combine exhibits non-standard behavior
        /// </summary>
        private const string EULA_PATH_SUFFIX = "\\Help\\License.txt";

        /// <summary>
        /// EULA editing purposes
        /// </summary>
        private string m_oEulaPath;

        /// <summary>
        /// Constructor
        /// </summary>
        public FormAdminReaderAbout()
        {
            // This constructor leaves the labels at their designer values and the EULA path null;
            // File.Exists returns false for null, so the EULA button then does nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Gets assembly version
        /// </summary>
        public string AssemblyVersion
        {
            // This is the version of the assembly holding this form, which may differ from the
            // running executable.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Constructor with version string argument
        /// </summary>
        /// <param name="pVersionStr">The verison string</param>
        public FormAdminReaderAbout(string pVersionStr)
        {
            InitializeComponent();

            // Set the title to the product name
            Text = BrandManager.ProductNameShortReader;

            // Set up the about box with the specified version and license
            labelApplication.Text = BrandManager.ProductNameShortReader;
            labelVersion.Text = pVersionStr;
            textLicense.Text = BrandManager.EULAShortReader;
            labelCompver.Text = String.Format("{0} {1}", BrandManager.SubProductPSEngine, AssemblyVersion);
            pictureBoxMirilix.Image = BrandManager.LogoLong;

            // Set up EULA path when need to view EULA
            m_oEulaPath = Application.StartupPath + EULA_PATH_SUFFIX;

            // Prevent the default button from being selected every time the dialog pops up
            buttonOK.Focus();
        }

        /// <summary>
        /// Event handler to start EULA in default Text Editor
        /// </summary>
        /// <param name="sender">EULA button</param>
        /// <param name="e">Event arguments</param>
        private void buttonEula_Click(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(m_oEulaPath))
                {
                    return;
                }

                // With a file path, the file opens in the program the shell associates with .txt.
                // Any failure, such as no association or the file vanishing after the check, is
                // swallowed below.
                Process.Start(m_oEulaPath);
            }
            catch (Exception)
            {
                // Do nothing
            }
        }
    }
}
