/*
 * Builds the PDF/A preferences panel: one read-only lock check box and five drop-down lists whose
 * items come from the form's resources. Each list's preference is stored as its SelectedIndex, an
 * integer, copied in directly by LoadSettings and out by SaveSettings. The item order in the
 * resources therefore defines what each stored number means.
 */
#region

using System;
using System.Windows.Forms;
using DradeZa;

#endregion

namespace Mirilix.Framework.Dialogs.Preferences
{
	public class PreferencePanelPDFArchive : Panels.APreferencePanel
	{
		#region Constructor

		public PreferencePanelPDFArchive() : base()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Properties

		public override string Category
		{
			get
			{
				return Mirilix.Properties.Resources.StrPreferencePanelPDFA;
			}
		}

		public override string Key
		{
			get
			{
				return KEY;
			}
		}

		#endregion

		#region Public Methods

		public override void LoadSettings()
		{
			this.checkBoxPDFAReadonlyLock.Checked = APreferences.Keg.PDFALockReadonly;
			// Indexes are assigned without checks: each stored value must be -1 or below its
			// list's item count, which is three for unsupported annotations and two for each other
			// list, or the assignment throws ArgumentOutOfRangeException.
			this.comboBoxFormate.SelectedIndex = APreferences.Keg.PDFAFormat;
			this.comboBoxUnsuportedAnnotations.SelectedIndex = APreferences.Keg.PDFAUnsuportedAnnotations;
			this.comboBox3DContent.SelectedIndex = APreferences.Keg.PDFA3DContent;
			this.comboBoxTransparency.SelectedIndex = APreferences.Keg.PDFATransparence;
			this.comboBoxEmbeddedFiles.SelectedIndex = APreferences.Keg.PDFAEmbeddedFiles;
		}

		public override void SaveSettings()
		{
			APreferences.Keg.PDFALockReadonly = this.checkBoxPDFAReadonlyLock.Checked;
			// A list with no selection is saved as -1.
			APreferences.Keg.PDFAFormat = this.comboBoxFormate.SelectedIndex;
			APreferences.Keg.PDFAUnsuportedAnnotations = this.comboBoxUnsuportedAnnotations.SelectedIndex;
			APreferences.Keg.PDFA3DContent = this.comboBox3DContent.SelectedIndex;
			APreferences.Keg.PDFATransparence = this.comboBoxTransparency.SelectedIndex;
			APreferences.Keg.PDFAEmbeddedFiles = this.comboBoxEmbeddedFiles.SelectedIndex;
		}
		#endregion
		#region Fields

		/// <summary>
		/// Public constant, so other code can name this panel's key without an instance; Key
		/// returns it.
		/// </summary>
		public const String KEY = "PDFArchive";

		#endregion

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if(disposing && m_owner != null)
			{
				m_owner.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion
		#region Fields

		private System.ComponentModel.IContainer m_owner;

		#endregion

		#region Windows Form Designer Generated Code


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelPDFArchive));
			this.groupBoxPDFAOptions = new System.Windows.Forms.GroupBox();
			this.labelDefaultFormatValue = new System.Windows.Forms.Label();
			this.checkBoxPDFAReadonlyLock = new System.Windows.Forms.CheckBox();
			this.labelEmbeddedFiles = new System.Windows.Forms.Label();
			this.comboBoxEmbeddedFiles = new System.Windows.Forms.ComboBox();
			this.comboBoxTransparency = new System.Windows.Forms.ComboBox();
			this.labelTransparency = new System.Windows.Forms.Label();
			this.comboBoxFormate = new System.Windows.Forms.ComboBox();
			this.comboBoxUnsuportedAnnotations = new System.Windows.Forms.ComboBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.labelUnsuportedAnnotations = new System.Windows.Forms.Label();
			this.comboBox3DContent = new System.Windows.Forms.ComboBox();
			this.label3DContent = new System.Windows.Forms.Label();
			this.groupBoxPDFAOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFAOptions
			// 
			this.groupBoxPDFAOptions.Controls.Add(this.comboBox3DContent);
			this.groupBoxPDFAOptions.Controls.Add(this.label3DContent);
			this.groupBoxPDFAOptions.Controls.Add(this.labelDefaultFormatValue);
			this.groupBoxPDFAOptions.Controls.Add(this.checkBoxPDFAReadonlyLock);
			this.groupBoxPDFAOptions.Controls.Add(this.labelEmbeddedFiles);
			this.groupBoxPDFAOptions.Controls.Add(this.comboBoxEmbeddedFiles);
			this.groupBoxPDFAOptions.Controls.Add(this.comboBoxTransparency);
			this.groupBoxPDFAOptions.Controls.Add(this.labelTransparency);
			this.groupBoxPDFAOptions.Controls.Add(this.comboBoxFormate);
			this.groupBoxPDFAOptions.Controls.Add(this.comboBoxUnsuportedAnnotations);
			this.groupBoxPDFAOptions.Controls.Add(this.labelFormat);
			this.groupBoxPDFAOptions.Controls.Add(this.labelUnsuportedAnnotations);
			resources.ApplyResources(this.groupBoxPDFAOptions, "groupBoxPDFAOptions");
			this.groupBoxPDFAOptions.Name = "groupBoxPDFAOptions";
			this.groupBoxPDFAOptions.TabStop = false;
			// 
			// labelDefaultFormatValue
			// 
			resources.ApplyResources(this.labelDefaultFormatValue, "labelDefaultFormatValue");
			this.labelDefaultFormatValue.Name = "labelDefaultFormatValue";
			// 
			// checkBoxPDFAReadonlyLock
			// 
			resources.ApplyResources(this.checkBoxPDFAReadonlyLock, "checkBoxPDFAReadonlyLock");
			this.checkBoxPDFAReadonlyLock.Name = "checkBoxPDFAReadonlyLock";
			this.checkBoxPDFAReadonlyLock.UseVisualStyleBackColor = true;
			// 
			// labelEmbeddedFiles
			// 
			resources.ApplyResources(this.labelEmbeddedFiles, "labelEmbeddedFiles");
			this.labelEmbeddedFiles.Name = "labelEmbeddedFiles";
			// 
			// comboBoxEmbeddedFiles
			// 
			this.comboBoxEmbeddedFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEmbeddedFiles.FormattingEnabled = true;
			this.comboBoxEmbeddedFiles.Items.AddRange(new object[] {
            resources.GetString("comboBoxEmbeddedFiles.Items"),
            resources.GetString("comboBoxEmbeddedFiles.Items1")});
			resources.ApplyResources(this.comboBoxEmbeddedFiles, "comboBoxEmbeddedFiles");
			this.comboBoxEmbeddedFiles.Name = "comboBoxEmbeddedFiles";
			// 
			// comboBoxTransparency
			// 
			this.comboBoxTransparency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTransparency.FormattingEnabled = true;
			this.comboBoxTransparency.Items.AddRange(new object[] {
            resources.GetString("comboBoxTransparency.Items"),
            resources.GetString("comboBoxTransparency.Items1")});
			resources.ApplyResources(this.comboBoxTransparency, "comboBoxTransparency");
			this.comboBoxTransparency.Name = "comboBoxTransparency";
			// 
			// labelTransparency
			// 
			resources.ApplyResources(this.labelTransparency, "labelTransparency");
			this.labelTransparency.Name = "labelTransparency";
			// 
			// comboBoxFormate
			// 
			this.comboBoxFormate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFormate.FormattingEnabled = true;
			this.comboBoxFormate.Items.AddRange(new object[] {
            resources.GetString("comboBoxFormate.Items"),
            resources.GetString("comboBoxFormate.Items1")});
			resources.ApplyResources(this.comboBoxFormate, "comboBoxFormate");
			this.comboBoxFormate.Name = "comboBoxFormate";
			// 
			// comboBoxUnsuportedAnnotations
			// 
			this.comboBoxUnsuportedAnnotations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUnsuportedAnnotations.FormattingEnabled = true;
			this.comboBoxUnsuportedAnnotations.Items.AddRange(new object[] {
            resources.GetString("comboBoxUnsuportedAnnotations.Items"),
            resources.GetString("comboBoxUnsuportedAnnotations.Items1"),
            resources.GetString("comboBoxUnsuportedAnnotations.Items2")});
			resources.ApplyResources(this.comboBoxUnsuportedAnnotations, "comboBoxUnsuportedAnnotations");
			this.comboBoxUnsuportedAnnotations.Name = "comboBoxUnsuportedAnnotations";
			// 
			// labelFormat
			// 
			resources.ApplyResources(this.labelFormat, "labelFormat");
			this.labelFormat.Name = "labelFormat";
			// 
			// labelUnsuportedAnnotations
			// 
			resources.ApplyResources(this.labelUnsuportedAnnotations, "labelUnsuportedAnnotations");
			this.labelUnsuportedAnnotations.Name = "labelUnsuportedAnnotations";
			// 
			// comboBox3DContent
			// 
			this.comboBox3DContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox3DContent.FormattingEnabled = true;
			this.comboBox3DContent.Items.AddRange(new object[] {
            resources.GetString("comboBox3DContent.Items"),
            resources.GetString("comboBox3DContent.Items1")});
			resources.ApplyResources(this.comboBox3DContent, "comboBox3DContent");
			this.comboBox3DContent.Name = "comboBox3DContent";
			// 
			// label3DContent
			// 
			resources.ApplyResources(this.label3DContent, "label3DContent");
			this.label3DContent.Name = "label3DContent";
			// 
			// PreferencePanelPDFArchive
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFAOptions);
			this.Name = "PreferencePanelPDFArchive";
			this.groupBoxPDFAOptions.ResumeLayout(false);
			this.groupBoxPDFAOptions.PerformLayout();
			this.ResumeLayout(false);

		}

		private GroupBox groupBoxPDFAOptions;
		private ComboBox comboBoxFormate;
		private ComboBox comboBoxUnsuportedAnnotations;
		private Label labelFormat;
		private Label labelUnsuportedAnnotations;
		private CheckBox checkBoxPDFAReadonlyLock;
		private ComboBox comboBoxTransparency;
		private Label labelTransparency;
		private ComboBox comboBoxEmbeddedFiles;
		private Label labelEmbeddedFiles;
		private Label labelDefaultFormatValue;
		private ComboBox comboBox3DContent;
		private Label label3DContent;
		#endregion
	}
}
