/*
 * Shows an About dialog with the product's registration status, and lets the user register, read
 * the license text or open the log file. The constructor stores the registration object, builds
 * the license and log paths, creates the controls and applies the brand logo and product name. On
 * Load, and again after the registration dialog closes, UpdateDisplay asks the registration object
 * for serial, version and product name across the Redline product codes. The license, log and
 * register handlers pass any exception to PDFUtil.Report.Err rather than letting it leave the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Reflection;

using Mirilix.Registration;

using DradeZa.Util;
using Mirilix.Utilities.Brand;

namespace Mirilix.Redline.Dialogs
{
	/// <summary>
	/// Summary description for DialogAbout.
	/// </summary>
	internal class DialogAbout : Dialog, IRedlineControl
	{
		private Button buttonLog;
		private string m_sEULAPath;
		private string m_sLogfilePath;
		private Button buttonRegister;
		private PictureBox pictureBoxMirilix;
		private TextBox textLicense;
		private Label labelVersion;
		private Label labelSerialNumber;
		private Label labelCompver;
		private Label labelApplication;
		private PictureBox pictureBoxPbIcon;
		private Button buttonEula;
		private RegStein m_RegStein;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAbout));
			this.buttonRegister = new System.Windows.Forms.Button();
			this.pictureBoxMirilix = new System.Windows.Forms.PictureBox();
			this.textLicense = new System.Windows.Forms.TextBox();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelSerialNumber = new System.Windows.Forms.Label();
			this.labelCompver = new System.Windows.Forms.Label();
			this.labelApplication = new System.Windows.Forms.Label();
			this.pictureBoxPbIcon = new System.Windows.Forms.PictureBox();
			this.buttonEula = new System.Windows.Forms.Button();
			this.buttonLog = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMirilix)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPbIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.UseVisualStyleBackColor = false;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.TabStop = false;
			this.buttonCancel.UseVisualStyleBackColor = false;
			// 
			// buttonRegister
			// 
			this.buttonRegister.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.buttonRegister, "buttonRegister");
			this.buttonRegister.Name = "buttonRegister";
			this.buttonRegister.UseVisualStyleBackColor = false;
			this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
			// 
			// pictureBoxMirilix
			// 
			resources.ApplyResources(this.pictureBoxMirilix, "pictureBoxMirilix");
			this.pictureBoxMirilix.Name = "pictureBoxMirilix";
			this.pictureBoxMirilix.TabStop = false;
			// 
			// textLicense
			// 
			this.textLicense.BackColor = System.Drawing.Color.White;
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
			this.pictureBoxPbIcon.Image = global::Mirilix.Redline.Properties.Resources.PbIcon;
			resources.ApplyResources(this.pictureBoxPbIcon, "pictureBoxPbIcon");
			this.pictureBoxPbIcon.Name = "pictureBoxPbIcon";
			this.pictureBoxPbIcon.TabStop = false;
			// 
			// buttonEula
			// 
			this.buttonEula.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.buttonEula, "buttonEula");
			this.buttonEula.Name = "buttonEula";
			this.buttonEula.UseVisualStyleBackColor = false;
			this.buttonEula.Click += new System.EventHandler(this.buttonEula_Click);
			// 
			// buttonLog
			// 
			this.buttonLog.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.buttonLog, "buttonLog");
			this.buttonLog.Name = "buttonLog";
			this.buttonLog.UseVisualStyleBackColor = false;
			this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
			// 
			// DialogAbout
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.buttonLog);
			this.Controls.Add(this.buttonEula);
			this.Controls.Add(this.pictureBoxPbIcon);
			this.Controls.Add(this.labelApplication);
			this.Controls.Add(this.labelCompver);
			this.Controls.Add(this.labelSerialNumber);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.textLicense);
			this.Controls.Add(this.pictureBoxMirilix);
			this.Controls.Add(this.buttonRegister);
			this.Name = "DialogAbout";
			this.Load += new System.EventHandler(this.DialogAbout_Load);
			this.Controls.SetChildIndex(this.buttonRegister, 0);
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
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMirilix)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPbIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#region Construction and destruction

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pRegStein">The registration object.</param>
		public DialogAbout(RegStein pRegStein)
		{
			// UpdateDisplay reads this on Load and after registering, so it must not be null.
			this.m_RegStein = pRegStein;

			// paths
			m_sLogfilePath = Path.GetTempPath() + @"Mirilix Software\Revu.log";
			// The parent of the startup folder is used, so a StartupPath of C:\App\Bin gives
			// C:\App\Help\License.txt; the temp path above already ends in a separator, so plain
			// concatenation works.
			m_sEULAPath = Path.GetDirectoryName(Application.StartupPath) + @"\Help\License.txt";

			// Controls exist only after this call, so the brand image and names below must come
			// after it.
			this.InitializeComponent();

			// Set after the resources are applied in InitializeComponent, so these brand values
			// replace whatever the resources held.
			pictureBoxMirilix.Image = BrandManager.LogoLong;

			this.Text = BrandManager.ProductNameShort;
			labelApplication.Text = BrandManager.ProductNameShort;
		}
		#endregion

		#region Assembly properties for configured UI

		/// <summary>
		/// Falls back to the file name from CodeBase when the title attribute is absent or empty.
		/// </summary>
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
					if (titleAttribute.Title != "") return titleAttribute.Title;
				}
				// If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
				return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
			}
		}
		public string AssemblyVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
		}
		public string AssemblyDescription
		{
			get
			{
				// Get all Description attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				// If there aren't any Description attributes, return an empty string
				if (attributes.Length == 0) return "";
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
				if (attributes.Length == 0) return "";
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
				if (attributes.Length == 0) return "";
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
				if (attributes.Length == 0) return "";
				// If there is a Company attribute, return its value
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
		#endregion

		#region Control event handlers

		/// <summary>
		/// After registering, UpdateDisplay runs again so the new serial and the disabled Register
		/// button show at once.
		/// </summary>
		private void buttonRegister_Click(Object sender, EventArgs e)
		{
			try
			{
				// show ReKey dialog and wait to close
				m_RegStein.ShowInProcess(this.Handle, false, Redline.PRODUCT_CODES, true);

				// update display after it closes
				this.UpdateDisplay();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void buttonEula_Click(object sender, EventArgs e)
		{
			try
			{
				// A missing license file is ignored with no message.
				if (!File.Exists(m_sEULAPath)) return;

				// Starting a file path opens it in the program the shell associates with its type.
				System.Diagnostics.Process.Start(m_sEULAPath);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void DialogAbout_Load(object sender, EventArgs e)
		{
			this.UpdateDisplay();
		}
		#endregion

		/// <summary>
		/// Fills the labels from the registration state; both branches set serialNum and versionNum
		/// before the text is built at the end.
		/// </summary>
		private void UpdateDisplay()
		{
			string serialNum = null;
			string versionNum = null;

			bool b = m_RegStein.IsRegistered(Redline.PRODUCT_CODES);

			// Update the serial number
			if (b)
			{
				// The first product code is passed as the preferred one; the returned index then
				// selects the serial, version and product name.
				int iBest = m_RegStein.FindBestCode(Redline.PRODUCT_CODES[0], Redline.PRODUCT_CODES);

				serialNum = m_RegStein.GetSerialNumber(iBest);
				versionNum = m_RegStein.GetVersionNumber(iBest);

				// No upgradeing from a full version to an encrypted version.
				buttonRegister.Enabled = false;

				string prodName = m_RegStein.GetProductName(iBest);
				labelApplication.Text = prodName;
			}
			else
			{
				// Without registration, the serial label shows the resource text for unregistered
				// instead of a number.
				serialNum = Properties.Resources.Unregistered;
				versionNum = m_RegStein.GetVersionNumber(Redline.PRODUCT_CODES[0]);

				buttonRegister.Enabled = true;

				// Index 0 was already tried, so the search starts at 1 and stops at the first
				// non-empty version. With codes {A, B, C} where A gives "" and B gives "2.0", the
				// label shows 2.0. If every code gives "", the label ends with an empty version.
				if (versionNum == "")
				{
					for (int ii = 1; ii < Redline.PRODUCT_CODES.Length; ++ii)
					{
						versionNum = m_RegStein.GetVersionNumber(Redline.PRODUCT_CODES[ii]);
						if (versionNum != "") break;
					}
				}
			}
			labelCompver.Text = BrandManager.SubProductPSEngine + " " + this.AssemblyVersion;
			labelVersion.Text = Properties.Resources.VersionLabel + " " + versionNum;
			labelSerialNumber.Text = Properties.Resources.SerialNumberLabel + " " + serialNum;
			textLicense.Text = BrandManager.EULAShort;
		}

		private void buttonLog_Click(object sender, EventArgs e)
		{
			try
			{
				// As with the license, a missing log file is ignored without a message.
				if (!File.Exists(m_sLogfilePath)) return;

				System.Diagnostics.Process.Start(m_sLogfilePath);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}
	}
}
