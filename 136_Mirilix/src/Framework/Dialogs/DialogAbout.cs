/*
 * Shows an about box with the running application's name, version, serial number, engine version
 * and a short license text, plus buttons that open the full license file and the log file. The
 * constructor picks the title, icon and log path. The Load handler then calls LoadPicture, which
 * asks the registration object for the best matching product code and reads the serial, version
 * and product name for it. IsRegistered chooses between the registered and unregistered texts: it
 * prefers Redline.Core and otherwise caches one answer from the registration object. Without a
 * registration object, the labels keep the text the designer resources gave them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Drawing;
using System.Reflection;
using Mirilix.Core.Registration;
using Mirilix.Framework;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Properties;
using DradeZa.Util;
using DradeZa;
using Mirilix.Framework.User;
using System.Runtime.ExceptionServices;

namespace Mirilix.Framework.Dialogs
{
    public class DialogAbout : Dialog
    {
#region Static Fields


        /// <summary>
        /// Evaluated once, when the type is first used. If Redline.Core is still null at that
        /// moment, every dialog in the process uses Unknown.log. The constructor appends this name
        /// to the temp folder path.
        /// </summary>
        private static readonly String s_logFileName = @"Mirilix Software\" + (Redline.Core != null ? Redline.Core.Container.LogFileName : "Unknown.log");

        /// <summary>
        /// Gets the app's license path.
        ///  This is now found in the Help folder...
        /// </summary>
        private string LicensePath
        {
            get
            {
                // Cached in an instance field once found, so the registry is not read again for this dialog.
                if (String.IsNullOrEmpty(_licensePath))
                {
                    String helpFolder = null;
                    Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\");
                    if (localKey != null)
                    {
                        helpFolder = (String)localKey.GetValue("HelpFolder");
                        localKey.Close();
                    }

                    // A missing key or value returns null without caching, so the next access
                    // reads the registry again. buttonEula_Click then finds no file, because
                    // File.Exists returns false for null.
                    if (helpFolder == null)
                    {
                        return null;
                    }

                    // A Japanese UI gets its own license file from the same help folder.
                    if (LocalizationUtil.IsJapanese)
                    {
                        _licensePath = System.IO.Path.Combine(helpFolder, "License JA.txt"); ;
                    }
                    else
                    {
                        _licensePath = System.IO.Path.Combine(helpFolder, "License.txt");
                    }
                }

                return _licensePath;
            }
        }
#endregion Static Fields


        /// <summary>
        /// Full path of the license file; stays empty until LicensePath finds the help folder.
        /// </summary>
        private string _licensePath;
        /// <summary>
        /// Temp folder plus s_logFileName. Path.GetTempPath ends with a separator, so plain
        /// concatenation gives a well-formed path.
        /// </summary>
        private string _logFilePath;
        /// <summary>
        /// Source of the serial, version and product name. It is null when the parameterless
        /// constructor is used, and then LoadPicture does nothing.
        /// </summary>
        private RegistrationCoreVM _registrationStein;
        /// <summary>
        /// Candidate product codes. The first is passed to FindBestCode as the preferred one, and
        /// the later ones are tried in order when no version is found.
        /// </summary>
        private int[] _productCodes;
        /// <summary>
        /// Cached registration answer, where null means not yet asked. Only used when Redline.Core
        /// is null.
        /// </summary>
        private bool? _bIsRegistered;
        /// <summary>
        /// True for the reader edition. It picks the icon and the short license text, and it blanks
        /// the serial number label.
        /// </summary>
        private bool _isReader = false;

        #region Controls

        private PictureBox pictureBoxMirilix;
        private TextBox textLicense;
        private Label labelVersion;
        private Label labelSerialNumber;
        private Label labelCompver;
        private Label labelApplication;
        private PictureBox pictureBoxPbIcon;
        private Button buttonEula;
        private Button buttonLog;

        #endregion Controls

        #region Constructors
        public DialogAbout()
            : this(null, null, true)
        {
        }

        /// <summary>
        /// The controls exist only after InitializeComponent runs, so every control assignment in
        /// this constructor must come after that call.
        /// </summary>
        public DialogAbout(RegistrationCoreVM pRegStein, int[] pProductCodes, Boolean pShowLogButton)
        {
            _bIsRegistered = null;

            _registrationStein = pRegStein;
            _productCodes = pProductCodes;
            _logFilePath = Path.GetTempPath() + s_logFileName;

            InitializeComponent();

            buttonLog.Visible = pShowLogButton;
            pictureBoxMirilix.Image = BrandManager.LogoLong;

            string appName = string.Empty;
            _isReader = false;
            // The title and the reader flag come from Redline.Core when it is set. Otherwise the
            // brand's short product name is used and the dialog is treated as the full edition.
            if (Redline.Core != null)
            {
                appName = Redline.Core.Container.Title;
                _isReader = Redline.Core.Container.Reader;
            }
            else
            {
                appName = BrandManager.ProductNameShort;
            }

            pictureBoxPbIcon.Image = _isReader ? Resources.vu_icon_26x26 : Resources.revu_icon_26x26;
            this.Text = appName;
            labelApplication.Text = appName;
        }
        #endregion Constructors

        #region Assembly Attribute Accessors

        public string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }

                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion Assembly Attribute Accessors

        #region Event handlers

        private void buttonEula_Click(object sender, EventArgs e)
        {
            try
            {
                // LicensePath may be null, in which case File.Exists returns false and the handler
                // just returns. The second LicensePath read below hits the cached field.
                if (!File.Exists(LicensePath))
                {
                    return;
                }
                // Opens the text file with its associated program. Any failure is reported through
                // PDFUtil.Report.Err instead of escaping the click handler.
                System.Diagnostics.Process.Start(LicensePath);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }


        private void DialogAbout_Load(object sender, EventArgs e)
        {
            LoadPicture();
            // Scales the logo height to keep its aspect ratio at the current width: a 400 by 100
            // image in a 300 pixel wide box gets height 100 / 400 * 300 = 75. The float cast
            // avoids integer division, which would give 0 for any image wider than it is tall.
            pictureBoxMirilix.Height = (int)((float)pictureBoxMirilix.Image.Height / pictureBoxMirilix.Image.Width * pictureBoxMirilix.Width);
        }

        /// <summary>
        /// Fill in the version and serial numbers etc.
        /// </summary>
        private void LoadPicture()
        {
            if (_registrationStein == null)
            {
                return;
            }

            string serialNumber = null;
            string versionNumber = null;
            // The first code is offered as the preferred one, and the returned code is used for
            // the serial, version and product name.
            int iCodeBestGuess = _registrationStein.FindBestCode(_productCodes[0], _productCodes);
            if (IsRegistered())
            {
                serialNumber = _registrationStein.GetSerialNumber(iCodeBestGuess);
                versionNumber = _registrationStein.GetVersionNumber(iCodeBestGuess);
                string productName = _registrationStein.GetProductName(iCodeBestGuess);
                // QEDITION replaces the registration's product name with the brand's name for that
                // edition.
                if (Redline.Edition == EditionEnum.QEDITION)
                {
                    productName = BrandManager.ProductNameLongRevuQedition;
                }
                labelApplication.Text = productName;
            }
            else
            {
                serialNumber = Resources.StrUnregistered;
                versionNumber = _registrationStein.GetVersionNumber(iCodeBestGuess);
                // If the best code has no version, scan the codes from index 1 and keep the first
                // non-empty version found.
                if (versionNumber == "")
                {
                    for (int iCode = 1; iCode < _productCodes.Length; iCode++)
                    {
                        versionNumber = _registrationStein.GetVersionNumber(_productCodes[iCode]);
                        if (versionNumber != "")
                        {
                            break;
                        }
                    }
                }
            }

            // labelCompver shows the engine name with this assembly's version, whatever the
            // registration state.
            labelCompver.Text = BrandManager.SubProductPSEngine + " " + AssemblyVersion;
            labelVersion.Text = Resources.StrVersion + " " + versionNumber;
            // Reader editions show no serial number, even when registered.
            if (_isReader)
            {
                labelSerialNumber.Text = string.Empty;
            }
            else
            {
                labelSerialNumber.Text = Resources.StrSerialNumber + " " + serialNumber;
            }

            if (_isReader)
            {
                textLicense.Text = BrandManager.EULAShortReader;
            }
            else
            {
                textLicense.Text = BrandManager.EULAShort;
            }
        }

        #endregion Event handlers

        /// <summary>
        /// Returns true if any of our product codes are registered. Our product codes order is MFR based.
        /// Surpress this check if we are not dealing with the full version.
        /// </summary>
        /// <returns></returns>
        public bool IsRegistered()
        {
            // Redline.Core's answer wins and is not cached; the cached field is used only when no
            // core exists.
            if (Redline.Core != null)
            {
                return Redline.Core.IsRegistered();
            }

            if (_bIsRegistered == null)
            {
                // Locks the shared registration object, so this query does not overlap other code
                // that locks the same object.
                lock (_registrationStein)
                {
                    _bIsRegistered = new bool?(_registrationStein.IsRegistered(_productCodes));
                }
            }

            return _bIsRegistered.Value;
        }

        private void buttonLog_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the log in the temp folder only if it exists; otherwise the click does
                // nothing.
                if (!File.Exists(_logFilePath))
                {
                    return;
                }
                System.Diagnostics.Process.Start(_logFilePath);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-built layout; ApplyResources sets each control's text, position and size from
        /// the form's resources. Each SetChildIndex(x, 0) moves x to the front, so buttonLog, set
        /// last, ends up topmost. buttonOK and buttonCancel come from the Dialog base class.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogAbout));
            this.pictureBoxMirilix = new PictureBox();
            this.textLicense = new TextBox();
            this.labelVersion = new Label();
            this.labelSerialNumber = new Label();
            this.labelCompver = new Label();
            this.labelApplication = new Label();
            this.pictureBoxPbIcon = new PictureBox();
            this.buttonEula = new Button();
            this.buttonLog = new Button();
            ((ISupportInitialize)(this.pictureBoxMirilix)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxPbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = SystemColors.Control;
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = SystemColors.Control;
            this.buttonCancel.TabStop = false;
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // pictureBoxMirilix
            // 
            resources.ApplyResources(this.pictureBoxMirilix, "pictureBoxMirilix");
            this.pictureBoxMirilix.Name = "pictureBoxMirilix";
            this.pictureBoxMirilix.TabStop = false;
            // 
            // textLicense
            // 
            this.textLicense.BackColor = Color.White;
            resources.ApplyResources(this.textLicense, "textLicense");
            this.textLicense.Name = "textLicense";
            this.textLicense.ReadOnly = true;
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelSerialNumber
            // 
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // labelCompver
            // 
            resources.ApplyResources(this.labelCompver, "labelCompver");
            this.labelCompver.Name = "labelCompver";
            // 
            // labelApplication
            // 
            resources.ApplyResources(this.labelApplication, "labelApplication");
            this.labelApplication.Name = "labelApplication";
            // 
            // pictureBoxPbIcon
            // 
            resources.ApplyResources(this.pictureBoxPbIcon, "pictureBoxPbIcon");
            this.pictureBoxPbIcon.Name = "pictureBoxPbIcon";
            this.pictureBoxPbIcon.TabStop = false;
            // 
            // buttonEula
            // 
            this.buttonEula.BackColor = SystemColors.Control;
            resources.ApplyResources(this.buttonEula, "buttonEula");
            this.buttonEula.Name = "buttonEula";
            this.buttonEula.UseVisualStyleBackColor = false;
            this.buttonEula.Click += new EventHandler(this.buttonEula_Click);
            // 
            // buttonLog
            // 
            this.buttonLog.BackColor = SystemColors.Control;
            resources.ApplyResources(this.buttonLog, "buttonLog");
            this.buttonLog.Name = "buttonLog";
            this.buttonLog.UseVisualStyleBackColor = false;
            this.buttonLog.Click += new EventHandler(this.buttonLog_Click);
            // 
            // DialogAbout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.buttonLog);
            this.Controls.Add(this.buttonEula);
            this.Controls.Add(this.pictureBoxPbIcon);
            this.Controls.Add(this.labelApplication);
            this.Controls.Add(this.labelCompver);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.textLicense);
            this.Controls.Add(this.pictureBoxMirilix);
            this.Name = "DialogAbout";
            this.Load += new EventHandler(this.DialogAbout_Load);
            this.Controls.SetChildIndex(this.pictureBoxMirilix, 0);
            this.Controls.SetChildIndex(this.textLicense, 0);
            this.Controls.SetChildIndex(this.labelVersion, 0);
            this.Controls.SetChildIndex(this.labelSerialNumber, 0);
            this.Controls.SetChildIndex(this.labelCompver, 0);
            this.Controls.SetChildIndex(this.labelApplication, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.pictureBoxPbIcon, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonEula, 0);
            this.Controls.SetChildIndex(this.buttonLog, 0);
            ((ISupportInitialize)(this.pictureBoxMirilix)).EndInit();
            ((ISupportInitialize)(this.pictureBoxPbIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}
