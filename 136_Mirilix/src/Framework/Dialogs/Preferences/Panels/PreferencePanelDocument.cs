/*
 * Shows the document preferences of APreferences.Keg in a panel: LoadSettings copies each keg
 * value into its control and SaveSettings copies them back, using combo box indexes as enum values
 * and a percent box for the zoom factor. The dialog finds this panel by its Key and lists and
 * sorts it by Category.
 */
namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using DradeZa;
	using Mirilix.Utilities.GUI.Support;


	public class PreferencePanelDocument : APreferencePanel
	{
		private IContainer    components;
		private GroupBox      groupBoxDocument;
		private Label         labelSaveMode;
		private ComboBox      comboBoxSaveMode;
		private Label         labelPageLayout;
		private ComboBox      comboBoxPageLayout;
		private ComboBox      comboBoxSingleDisplay;
		private Label         labelSingleDisplay;
		private CheckBox      checkBoxRotateAllPagesByDefault;
		private ComboBox      comboBoxContinuousDisplay;
		private Label         labelContinuousDisplay;
		private CheckBox      checkBoxPromptUserIfFileIsLocked;
		private CheckBox      checkBoxOpenFileToLastPagePosition;
		private CheckBox      checkBoxFindHyperlinksInPDF;
		private CheckBox      checkBoxAutoReorderBookmarks;
		private Label         labelMaxZoomPercent;
		private Label         labelMaxZoom;
		/// <summary>
		/// Holds the maximum zoom in percent, while the keg stores it as a factor.
		/// </summary>
		private NumericUpDown numericUpDownMaximumZoom;


		public PreferencePanelDocument()
		{
			this.InitializeComponent();
		}


		public override string Category
		{
			get { return Properties.Resources.StrPreferencePanelDocument; }
		}


		/// <summary>
		/// Constant key compared with the stored active panel name when the dialog opens.
		/// </summary>
		public override string Key
		{
			get { return "Document"; }
		}


		/// <summary>
		/// Each combo box index is the integer value of its enum, so the item order in the
		/// resources must match the enum order. The zoom factor is scaled to percent, for example
		/// 64 becomes 6400; a factor outside 64 to 128 falls outside the control's range and the
		/// Value setter throws ArgumentOutOfRangeException.
		/// </summary>
		public override void LoadSettings()
		{
			this.comboBoxSaveMode.SelectedIndex = (int)APreferences.Keg.DocumentSaveMode;
			this.comboBoxSingleDisplay.SelectedIndex = (int)APreferences.Keg.DocumentSingleDisplay;
			this.comboBoxContinuousDisplay.SelectedIndex = (int)APreferences.Keg.DocumentContinuousDisplay;
			this.comboBoxPageLayout.SelectedIndex = (int)APreferences.Keg.DocumentPageLayout;
			this.checkBoxRotateAllPagesByDefault.Checked = APreferences.Keg.DocumentRotateAllPagesByDefault;
			this.checkBoxAutoReorderBookmarks.Checked = APreferences.Keg.DocumentAutoReorderBookmarks;
			this.checkBoxPromptUserIfFileIsLocked.Checked = APreferences.Keg.DocumentPromptLockedFiles;
			this.checkBoxOpenFileToLastPagePosition.Checked = APreferences.Keg.DocumentOpenToLastPagePostion;
			this.checkBoxFindHyperlinksInPDF.Checked = APreferences.Keg.FindHyperlinksInPDF;
			this.numericUpDownMaximumZoom.Value = (decimal)(APreferences.Keg.MaximumZoom * 100f);
		}


		/// <summary>
		/// Reverses LoadSettings: indexes are cast back to enums and the percent is divided by 100,
		/// so 6400 is stored as 64. No check runs here; the dialog calls ValidateSettings on every
		/// panel before any SaveSettings.
		/// </summary>
		public override void SaveSettings()
		{
			APreferences.Keg.DocumentSaveMode = (Document.SaveTypeEnum)this.comboBoxSaveMode.SelectedIndex;
			APreferences.Keg.DocumentSingleDisplay      = (APreferences.DocumentDisplayEnum)this.comboBoxSingleDisplay.SelectedIndex;
			APreferences.Keg.DocumentContinuousDisplay  = (APreferences.DocumentDisplayEnum)this.comboBoxContinuousDisplay.SelectedIndex;
			APreferences.Keg.DocumentPageLayout         = (APreferences.DocumentPageLayoutEnum)this.comboBoxPageLayout.SelectedIndex;
			APreferences.Keg.DocumentRotateAllPagesByDefault = this.checkBoxRotateAllPagesByDefault.Checked;
			APreferences.Keg.DocumentAutoReorderBookmarks    = this.checkBoxAutoReorderBookmarks.Checked;
			APreferences.Keg.DocumentPromptLockedFiles       = this.checkBoxPromptUserIfFileIsLocked.Checked;
			APreferences.Keg.DocumentOpenToLastPagePostion   = this.checkBoxOpenFileToLastPagePosition.Checked;
			APreferences.Keg.FindHyperlinksInPDF             = this.checkBoxFindHyperlinksInPDF.Checked;
			APreferences.Keg.MaximumZoom = (float)this.numericUpDownMaximumZoom.Value / 100f;
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) this.components.Dispose();
			base.Dispose(disposing);
		}


		/// <summary>
		/// The combo boxes are DropDownList with item lists from resources: three each for save
		/// mode, single and continuous display, six for page layout. The zoom box accepts 6400 to
		/// 12800 in steps of 100 and starts at 6400 until LoadSettings sets it.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelDocument));
			this.groupBoxDocument = new System.Windows.Forms.GroupBox();
			this.checkBoxAutoReorderBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxOpenFileToLastPagePosition = new System.Windows.Forms.CheckBox();
			this.checkBoxFindHyperlinksInPDF = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptUserIfFileIsLocked = new System.Windows.Forms.CheckBox();
			this.comboBoxContinuousDisplay = new System.Windows.Forms.ComboBox();
			this.labelMaxZoomPercent = new System.Windows.Forms.Label();
			this.labelContinuousDisplay = new System.Windows.Forms.Label();
			this.labelMaxZoom = new System.Windows.Forms.Label();
			this.numericUpDownMaximumZoom = new System.Windows.Forms.NumericUpDown();
			this.checkBoxRotateAllPagesByDefault = new System.Windows.Forms.CheckBox();
			this.labelSaveMode = new System.Windows.Forms.Label();
			this.comboBoxSaveMode = new System.Windows.Forms.ComboBox();
			this.labelPageLayout = new System.Windows.Forms.Label();
			this.comboBoxPageLayout = new System.Windows.Forms.ComboBox();
			this.comboBoxSingleDisplay = new System.Windows.Forms.ComboBox();
			this.labelSingleDisplay = new System.Windows.Forms.Label();
			this.groupBoxDocument.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumZoom)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxDocument
			// 
			this.groupBoxDocument.Controls.Add(this.checkBoxAutoReorderBookmarks);
			this.groupBoxDocument.Controls.Add(this.checkBoxOpenFileToLastPagePosition);
			this.groupBoxDocument.Controls.Add(this.checkBoxFindHyperlinksInPDF);
			this.groupBoxDocument.Controls.Add(this.checkBoxPromptUserIfFileIsLocked);
			this.groupBoxDocument.Controls.Add(this.comboBoxContinuousDisplay);
			this.groupBoxDocument.Controls.Add(this.labelMaxZoomPercent);
			this.groupBoxDocument.Controls.Add(this.labelContinuousDisplay);
			this.groupBoxDocument.Controls.Add(this.labelMaxZoom);
			this.groupBoxDocument.Controls.Add(this.numericUpDownMaximumZoom);
			this.groupBoxDocument.Controls.Add(this.checkBoxRotateAllPagesByDefault);
			this.groupBoxDocument.Controls.Add(this.labelSaveMode);
			this.groupBoxDocument.Controls.Add(this.comboBoxSaveMode);
			this.groupBoxDocument.Controls.Add(this.labelPageLayout);
			this.groupBoxDocument.Controls.Add(this.comboBoxPageLayout);
			this.groupBoxDocument.Controls.Add(this.comboBoxSingleDisplay);
			this.groupBoxDocument.Controls.Add(this.labelSingleDisplay);
			resources.ApplyResources(this.groupBoxDocument, "groupBoxDocument");
			this.groupBoxDocument.Name = "groupBoxDocument";
			this.groupBoxDocument.TabStop = false;
			// 
			// checkBoxAutoReorderBookmarks
			// 
			resources.ApplyResources(this.checkBoxAutoReorderBookmarks, "checkBoxAutoReorderBookmarks");
			this.checkBoxAutoReorderBookmarks.Name = "checkBoxAutoReorderBookmarks";
			this.checkBoxAutoReorderBookmarks.UseVisualStyleBackColor = true;
			// 
			// checkBoxOpenFileToLastPagePosition
			// 
			resources.ApplyResources(this.checkBoxOpenFileToLastPagePosition, "checkBoxOpenFileToLastPagePosition");
			this.checkBoxOpenFileToLastPagePosition.Name = "checkBoxOpenFileToLastPagePosition";
			this.checkBoxOpenFileToLastPagePosition.UseVisualStyleBackColor = true;
			// 
			// checkBoxFindHyperlinksInPDF
			// 
			resources.ApplyResources(this.checkBoxFindHyperlinksInPDF, "checkBoxFindHyperlinksInPDF");
			this.checkBoxFindHyperlinksInPDF.Name = "checkBoxFindHyperlinksInPDF";
			this.checkBoxFindHyperlinksInPDF.UseVisualStyleBackColor = true;
			// 
			// checkBoxPromptUserIfFileIsLocked
			// 
			resources.ApplyResources(this.checkBoxPromptUserIfFileIsLocked, "checkBoxPromptUserIfFileIsLocked");
			this.checkBoxPromptUserIfFileIsLocked.Name = "checkBoxPromptUserIfFileIsLocked";
			this.checkBoxPromptUserIfFileIsLocked.UseVisualStyleBackColor = true;
			// 
			// comboBoxContinuousDisplay
			// 
			this.comboBoxContinuousDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxContinuousDisplay.FormattingEnabled = true;
			this.comboBoxContinuousDisplay.Items.AddRange(new object[] {
            resources.GetString("comboBoxContinuousDisplay.Items"),
            resources.GetString("comboBoxContinuousDisplay.Items1"),
            resources.GetString("comboBoxContinuousDisplay.Items2")});
			resources.ApplyResources(this.comboBoxContinuousDisplay, "comboBoxContinuousDisplay");
			this.comboBoxContinuousDisplay.Name = "comboBoxContinuousDisplay";
			// 
			// labelMaxZoomPercent
			// 
			resources.ApplyResources(this.labelMaxZoomPercent, "labelMaxZoomPercent");
			this.labelMaxZoomPercent.Name = "labelMaxZoomPercent";
			// 
			// labelContinuousDisplay
			// 
			resources.ApplyResources(this.labelContinuousDisplay, "labelContinuousDisplay");
			this.labelContinuousDisplay.Name = "labelContinuousDisplay";
			// 
			// labelMaxZoom
			// 
			resources.ApplyResources(this.labelMaxZoom, "labelMaxZoom");
			this.labelMaxZoom.Name = "labelMaxZoom";
			// 
			// numericUpDownMaximumZoom
			// 
			this.numericUpDownMaximumZoom.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			resources.ApplyResources(this.numericUpDownMaximumZoom, "numericUpDownMaximumZoom");
			this.numericUpDownMaximumZoom.Maximum = new decimal(new int[] {
            12800,
            0,
            0,
            0});
			this.numericUpDownMaximumZoom.Minimum = new decimal(new int[] {
            6400,
            0,
            0,
            0});
			this.numericUpDownMaximumZoom.Name = "numericUpDownMaximumZoom";
			this.numericUpDownMaximumZoom.Value = new decimal(new int[] {
            6400,
            0,
            0,
            0});
			// 
			// checkBoxRotateAllPagesByDefault
			// 
			resources.ApplyResources(this.checkBoxRotateAllPagesByDefault, "checkBoxRotateAllPagesByDefault");
			this.checkBoxRotateAllPagesByDefault.Name = "checkBoxRotateAllPagesByDefault";
			this.checkBoxRotateAllPagesByDefault.UseVisualStyleBackColor = true;
			// 
			// labelSaveMode
			// 
			resources.ApplyResources(this.labelSaveMode, "labelSaveMode");
			this.labelSaveMode.Name = "labelSaveMode";
			// 
			// comboBoxSaveMode
			// 
			this.comboBoxSaveMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSaveMode.FormattingEnabled = true;
			this.comboBoxSaveMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxSaveMode.Items"),
            resources.GetString("comboBoxSaveMode.Items1"),
            resources.GetString("comboBoxSaveMode.Items2")});
			resources.ApplyResources(this.comboBoxSaveMode, "comboBoxSaveMode");
			this.comboBoxSaveMode.Name = "comboBoxSaveMode";
			// 
			// labelPageLayout
			// 
			resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
			this.labelPageLayout.Name = "labelPageLayout";
			// 
			// comboBoxPageLayout
			// 
			this.comboBoxPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageLayout.FormattingEnabled = true;
			this.comboBoxPageLayout.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageLayout.Items"),
            resources.GetString("comboBoxPageLayout.Items1"),
            resources.GetString("comboBoxPageLayout.Items2"),
            resources.GetString("comboBoxPageLayout.Items3"),
            resources.GetString("comboBoxPageLayout.Items4"),
            resources.GetString("comboBoxPageLayout.Items5")});
			resources.ApplyResources(this.comboBoxPageLayout, "comboBoxPageLayout");
			this.comboBoxPageLayout.Name = "comboBoxPageLayout";
			// 
			// comboBoxSingleDisplay
			// 
			this.comboBoxSingleDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSingleDisplay.FormattingEnabled = true;
			this.comboBoxSingleDisplay.Items.AddRange(new object[] {
            resources.GetString("comboBoxSingleDisplay.Items"),
            resources.GetString("comboBoxSingleDisplay.Items1"),
            resources.GetString("comboBoxSingleDisplay.Items2")});
			resources.ApplyResources(this.comboBoxSingleDisplay, "comboBoxSingleDisplay");
			this.comboBoxSingleDisplay.Name = "comboBoxSingleDisplay";
			// 
			// labelSingleDisplay
			// 
			resources.ApplyResources(this.labelSingleDisplay, "labelSingleDisplay");
			this.labelSingleDisplay.Name = "labelSingleDisplay";
			// 
			// PreferencePanelDocument
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxDocument);
			this.Name = "PreferencePanelDocument";
			this.groupBoxDocument.ResumeLayout(false);
			this.groupBoxDocument.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumZoom)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
