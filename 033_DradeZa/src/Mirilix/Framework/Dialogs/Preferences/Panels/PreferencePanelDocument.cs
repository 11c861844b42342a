/*
 * Shows the document settings page of the preferences dialog: combo boxes, check boxes and a
 * numeric up-down, each mirroring one static PreferenceKeg property. The constructor builds the
 * controls, and only after that can the host dialog call LoadSettings to copy the stored values
 * into them. The dialog in DialogPreferences2 calls LoadSettings when it adds the panel and again
 * after a successful import. It calls SaveSettings on OK and before export, once every panel has
 * validated. Combo boxes store their selected index as is, and the zoom box shows the stored
 * factor multiplied by 100 as a percent.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Properties;
using DradeZa;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  /// <summary>
  /// The panel holds no state of its own beyond its controls, so the PreferenceKeg properties are
  /// the only record of its values between loads and saves.
  /// </summary>
  public class PreferencePanelDocument : APreferencePanel
  {
    #region Private Fields
    private IContainer    components;
    private GroupBox      groupBoxDocument;
    private Label         labelSaveMode;
    private ComboBox      comboBoxSaveMode;
    private Label         labelPageLayout;
    private ComboBox      comboBoxPageLayout;
    private ComboBox      comboBoxSingleDisplay;
    private Label         labelSingleDisplay;
    private CheckBox      checkBoxRotateAllPagesByDefault;
    private CheckBox      checkBoxDocumentAllowSavingToTemp;
    private ComboBox      comboBoxContinuousDisplay;
    private Label         labelContinuousDisplay;
    private CheckBox      checkBoxPromptUserIfFileIsLocked;
    private CheckBox      checkBoxOpenFileToLastPagePosition;
    private CheckBox      checkBoxFindHyperlinksInPDF;
    private CheckBox      checkBoxAutoReorderBookmarks;
    private Label         labelMaxZoomPercent;
    private Label         labelMaxZoom;
    private NumericUpDown numericUpDownMaximumZoom;
    #endregion

    #region Inherited from APreferencePanel
    /// <summary>
    /// The dialog uses this text as the list item caption and sorts the categories by comparing
    /// these strings.
    /// </summary>
    public override string Category
    {
      get { return Resources.StrPreferencePanelDocument; }
    }
    /// <summary>
    /// The dialog compares this fixed string with PreferenceKegManager.ActivePanel to reselect the
    /// page on reopening, so renaming it loses the remembered selection once.
    /// </summary>
    public override string Key
    {
      get { return "Document"; }
    }

    /// <summary>
    /// Each combo box takes its stored integer directly as SelectedIndex, so a stored value outside
    /// -1 to item count minus one makes the assignment throw ArgumentOutOfRangeException. The save
    /// mode, single display and continuous display boxes hold three items each, and page layout
    /// holds six.
    /// </summary>
    public override void LoadSettings()
    {
      // The enum is cast to its number, so the order of the three save mode items must match the
      // enum's numeric order, with the item at index 0 showing the member whose value is 0.
      comboBoxSaveMode.SelectedIndex = ( int )PreferenceKeg.DocumentSaveMode;
      comboBoxSingleDisplay.SelectedIndex = PreferenceKeg.DocumentSingleDisplay;
      comboBoxContinuousDisplay.SelectedIndex = PreferenceKeg.DocumentContinuousDisplay;
      comboBoxPageLayout.SelectedIndex = PreferenceKeg.DocumentPageLayout;
      checkBoxRotateAllPagesByDefault.Checked = PreferenceKeg.DocumentRotateAllPagesByDefault;
      checkBoxAutoReorderBookmarks.Checked = PreferenceKeg.DocumentAutoReorderBookmarks;
      checkBoxDocumentAllowSavingToTemp.Checked = PreferenceKeg.DocumentAllowSaveToTempFolder;
      checkBoxPromptUserIfFileIsLocked.Checked = PreferenceKeg.DocumentPromptLockedFiles;
      checkBoxOpenFileToLastPagePosition.Checked = PreferenceKeg.DocumentOpenToLastPagePostion;
      checkBoxFindHyperlinksInPDF.Checked = PreferenceKeg.FindHyperlinksInPDF;
      // The stored zoom is a factor that is shown as a percent, so a factor of 64 becomes 6400.
      // NumericUpDown throws if Value is outside Minimum to Maximum, which means the stored factor
      // must lie between 64 and 128 or loading fails.
      numericUpDownMaximumZoom.Value = ( decimal )( PreferenceKeg.MaximumZoom * 100 );
    }

    /// <summary>
    /// Writes every control back to PreferenceKeg in the same pairing as LoadSettings. Any control
    /// added to one method needs the matching line in the other, or its value is shown but never
    /// saved, or saved but never shown.
    /// </summary>
    public override void SaveSettings()
    {
      // The int to enum cast does no range check. Because the combo box uses DropDownList, the
      // index is one of its three items, or -1 if nothing was ever selected.
      PreferenceKeg.DocumentSaveMode = ( Document.SaveTypeEnum )comboBoxSaveMode.SelectedIndex;
      PreferenceKeg.DocumentSingleDisplay = comboBoxSingleDisplay.SelectedIndex;
      PreferenceKeg.DocumentContinuousDisplay = comboBoxContinuousDisplay.SelectedIndex;
      PreferenceKeg.DocumentPageLayout = comboBoxPageLayout.SelectedIndex;
      PreferenceKeg.DocumentRotateAllPagesByDefault = checkBoxRotateAllPagesByDefault.Checked;
      PreferenceKeg.DocumentAutoReorderBookmarks = checkBoxAutoReorderBookmarks.Checked;
      PreferenceKeg.DocumentAllowSaveToTempFolder = checkBoxDocumentAllowSavingToTemp.Checked;
      PreferenceKeg.DocumentPromptLockedFiles = checkBoxPromptUserIfFileIsLocked.Checked;
      PreferenceKeg.DocumentOpenToLastPagePostion = checkBoxOpenFileToLastPagePosition.Checked;
      PreferenceKeg.FindHyperlinksInPDF = checkBoxFindHyperlinksInPDF.Checked;
      // This is the reverse of the load conversion: 6400 percent is stored as 64.0 and 12800 as
      // 128.0. The decimal to float cast happens before the division.
      PreferenceKeg.MaximumZoom = (float)numericUpDownMaximumZoom.Value / 100;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The controls must exist before LoadSettings runs, because it writes straight into them and
    /// would otherwise hit null fields.
    /// </summary>
    public PreferencePanelDocument()
    {
      InitializeControl();
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Disposes the designer container only for an explicit Dispose, not during finalization, and
    /// then lets the base class release the child controls.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// The layout calls are in pairs: SuspendLayout and BeginInit here are matched by EndInit and
    /// ResumeLayout at the end, so that setting many properties does not relayout after each one.
    /// </summary>
    private void InitializeControl()
    {
      ComponentResourceManager resources = new ComponentResourceManager( typeof( PreferencePanelDocument ) );
      this.groupBoxDocument                   = new GroupBox();
      this.checkBoxAutoReorderBookmarks       = new CheckBox();
      this.checkBoxOpenFileToLastPagePosition = new CheckBox();
      this.checkBoxFindHyperlinksInPDF        = new CheckBox();
      this.checkBoxPromptUserIfFileIsLocked   = new CheckBox();
      this.comboBoxContinuousDisplay          = new ComboBox();
      this.labelContinuousDisplay             = new Label();
      this.checkBoxDocumentAllowSavingToTemp  = new CheckBox();
      this.checkBoxRotateAllPagesByDefault    = new CheckBox();
      this.labelSaveMode                      = new Label();
      this.comboBoxSaveMode                   = new ComboBox();
      this.labelPageLayout                    = new Label();
      this.comboBoxPageLayout                 = new ComboBox();
      this.comboBoxSingleDisplay              = new ComboBox();
      this.labelSingleDisplay                 = new Label();
      this.labelMaxZoom                       = new Label();
      this.numericUpDownMaximumZoom           = new NumericUpDown();
      this.labelMaxZoomPercent                = new Label();
      // Matched by ResumeLayout and PerformLayout on the group box once all of its children are
      // added.
      this.groupBoxDocument.SuspendLayout();
      ( ( ISupportInitialize )this.numericUpDownMaximumZoom ).BeginInit();
      this.SuspendLayout();
      // 
      // groupBoxDocument
      // 
      this.groupBoxDocument.Controls.Add( this.checkBoxAutoReorderBookmarks );
      this.groupBoxDocument.Controls.Add( this.checkBoxOpenFileToLastPagePosition );
      this.groupBoxDocument.Controls.Add( this.checkBoxFindHyperlinksInPDF );
      this.groupBoxDocument.Controls.Add( this.checkBoxPromptUserIfFileIsLocked );
      this.groupBoxDocument.Controls.Add( this.comboBoxContinuousDisplay );
      this.groupBoxDocument.Controls.Add( this.labelMaxZoomPercent );
      this.groupBoxDocument.Controls.Add( this.labelContinuousDisplay );
      this.groupBoxDocument.Controls.Add( this.labelMaxZoom );
      this.groupBoxDocument.Controls.Add( this.numericUpDownMaximumZoom );
      this.groupBoxDocument.Controls.Add( this.checkBoxDocumentAllowSavingToTemp );
      this.groupBoxDocument.Controls.Add( this.checkBoxRotateAllPagesByDefault );
      this.groupBoxDocument.Controls.Add( this.labelSaveMode );
      this.groupBoxDocument.Controls.Add( this.comboBoxSaveMode );
      this.groupBoxDocument.Controls.Add( this.labelPageLayout );
      this.groupBoxDocument.Controls.Add( this.comboBoxPageLayout );
      this.groupBoxDocument.Controls.Add( this.comboBoxSingleDisplay );
      this.groupBoxDocument.Controls.Add( this.labelSingleDisplay );
      resources.ApplyResources( this.groupBoxDocument, "groupBoxDocument" );
      this.groupBoxDocument.Name    = "groupBoxDocument";
      this.groupBoxDocument.TabStop = false;
      // 
      // checkBoxAutoReorderBookmarks
      // 
      resources.ApplyResources( this.checkBoxAutoReorderBookmarks, "checkBoxAutoReorderBookmarks" );
      this.checkBoxAutoReorderBookmarks.Name                    = "checkBoxAutoReorderBookmarks";
      this.checkBoxAutoReorderBookmarks.UseVisualStyleBackColor = true;
      // 
      // checkBoxOpenFileToLastPagePosition
      // 
      resources.ApplyResources( this.checkBoxOpenFileToLastPagePosition, "checkBoxOpenFileToLastPagePosition" );
      this.checkBoxOpenFileToLastPagePosition.Name                    = "checkBoxOpenFileToLastPagePosition";
      this.checkBoxOpenFileToLastPagePosition.UseVisualStyleBackColor = true;
      // 
      // checkBoxFindHyperlinksInPDF
      // 
      resources.ApplyResources( this.checkBoxFindHyperlinksInPDF, "checkBoxFindHyperlinksInPDF" );
      this.checkBoxFindHyperlinksInPDF.Name                    = "checkBoxFindHyperlinksInPDF";
      this.checkBoxFindHyperlinksInPDF.UseVisualStyleBackColor = true;
      // 
      // checkBoxPromptUserIfFileIsLocked
      // 
      resources.ApplyResources( this.checkBoxPromptUserIfFileIsLocked, "checkBoxPromptUserIfFileIsLocked" );
      this.checkBoxPromptUserIfFileIsLocked.Name                    = "checkBoxPromptUserIfFileIsLocked";
      this.checkBoxPromptUserIfFileIsLocked.UseVisualStyleBackColor = true;
      // 
      // comboBoxContinuousDisplay
      // 
      this.comboBoxContinuousDisplay.DropDownStyle     = ComboBoxStyle.DropDownList;
      this.comboBoxContinuousDisplay.FormattingEnabled = true;
      // The order of these three items fixes the meaning of the integer stored in
      // DocumentContinuousDisplay, so reordering them changes how existing saved values are read.
      this.comboBoxContinuousDisplay.Items.AddRange( new object[] {
        resources.GetString( "comboBoxContinuousDisplay.Items" ),
        resources.GetString( "comboBoxContinuousDisplay.Items1" ),
        resources.GetString( "comboBoxContinuousDisplay.Items2" ) } );
      resources.ApplyResources( this.comboBoxContinuousDisplay, "comboBoxContinuousDisplay" );
      this.comboBoxContinuousDisplay.Name = "comboBoxContinuousDisplay";
      // 
      // labelContinuousDisplay
      // 
      resources.ApplyResources( this.labelContinuousDisplay, "labelContinuousDisplay" );
      this.labelContinuousDisplay.Name = "labelContinuousDisplay";
      // 
      // checkBoxDocumentAllowSavingToTemp
      // 
      resources.ApplyResources( this.checkBoxDocumentAllowSavingToTemp, "checkBoxDocumentAllowSavingToTemp" );
      this.checkBoxDocumentAllowSavingToTemp.Name                    = "checkBoxDocumentAllowSavingToTemp";
      this.checkBoxDocumentAllowSavingToTemp.UseVisualStyleBackColor = true;
      // 
      // checkBoxRotateAllPagesByDefault
      // 
      resources.ApplyResources( this.checkBoxRotateAllPagesByDefault, "checkBoxRotateAllPagesByDefault" );
      this.checkBoxRotateAllPagesByDefault.Name                    = "checkBoxRotateAllPagesByDefault";
      this.checkBoxRotateAllPagesByDefault.UseVisualStyleBackColor = true;
      // 
      // labelSaveMode
      // 
      resources.ApplyResources( this.labelSaveMode, "labelSaveMode" );
      this.labelSaveMode.Name = "labelSaveMode";
      // 
      // comboBoxSaveMode
      // 
      this.comboBoxSaveMode.DropDownStyle     = ComboBoxStyle.DropDownList;
      this.comboBoxSaveMode.FormattingEnabled = true;
      // These three items map by position to the save mode enum values cast in LoadSettings and
      // SaveSettings.
      this.comboBoxSaveMode.Items.AddRange( new object[] {
        resources.GetString( "comboBoxSaveMode.Items" ),
        resources.GetString( "comboBoxSaveMode.Items1" ),
        resources.GetString( "comboBoxSaveMode.Items2" ) } );
      resources.ApplyResources( this.comboBoxSaveMode, "comboBoxSaveMode" );
      this.comboBoxSaveMode.Name = "comboBoxSaveMode";
      // 
      // labelPageLayout
      // 
      resources.ApplyResources( this.labelPageLayout, "labelPageLayout" );
      this.labelPageLayout.Name = "labelPageLayout";
      // 
      // comboBoxPageLayout
      // 
      this.comboBoxPageLayout.DropDownStyle     = ComboBoxStyle.DropDownList;
      this.comboBoxPageLayout.FormattingEnabled = true;
      // The six page layout items map by position to the stored DocumentPageLayout integer, so the
      // valid stored range is 0 to 5.
      this.comboBoxPageLayout.Items.AddRange( new object[] {
        resources.GetString( "comboBoxPageLayout.Items" ),
        resources.GetString( "comboBoxPageLayout.Items1" ),
        resources.GetString( "comboBoxPageLayout.Items2" ),
        resources.GetString( "comboBoxPageLayout.Items3" ),
        resources.GetString( "comboBoxPageLayout.Items4" ),
        resources.GetString( "comboBoxPageLayout.Items5" ) } );
      resources.ApplyResources( this.comboBoxPageLayout, "comboBoxPageLayout" );
      this.comboBoxPageLayout.Name = "comboBoxPageLayout";
      // 
      // comboBoxSingleDisplay
      // 
      this.comboBoxSingleDisplay.DropDownStyle     = ComboBoxStyle.DropDownList;
      this.comboBoxSingleDisplay.FormattingEnabled = true;
      this.comboBoxSingleDisplay.Items.AddRange( new object[] {
        resources.GetString( "comboBoxSingleDisplay.Items" ),
        resources.GetString( "comboBoxSingleDisplay.Items1" ),
        resources.GetString( "comboBoxSingleDisplay.Items2" ) } );
      resources.ApplyResources( this.comboBoxSingleDisplay, "comboBoxSingleDisplay" );
      this.comboBoxSingleDisplay.Name = "comboBoxSingleDisplay";
      // 
      // labelSingleDisplay
      // 
      resources.ApplyResources( this.labelSingleDisplay, "labelSingleDisplay" );
      this.labelSingleDisplay.Name = "labelSingleDisplay";
      // 
      // labelMaxZoom
      // 
      resources.ApplyResources( this.labelMaxZoom, "labelMaxZoom" );
      this.labelMaxZoom.Name = "labelMaxZoom";
      // 
      // numericUpDownMaximumZoom
      // 
      this.numericUpDownMaximumZoom.Increment = new decimal( new int[] { 100, 0, 0, 0 } );
      resources.ApplyResources( this.numericUpDownMaximumZoom, "numericUpDownMaximumZoom" );
      // Sets the upper bound to 12800 before the lower bound of 6400, so the minimum never exceeds
      // the maximum while the range is being raised from its defaults.
      this.numericUpDownMaximumZoom.Maximum = new decimal( new int[] { 12800, 0, 0, 0 } );
      this.numericUpDownMaximumZoom.Minimum = new decimal( new int[] { 6400, 0, 0, 0 } );
      this.numericUpDownMaximumZoom.Name    = "numericUpDownMaximumZoom";
      // Value is set only after the range is in place, because setting a value outside Minimum to
      // Maximum throws. Later, LoadSettings replaces this default with the stored zoom.
      this.numericUpDownMaximumZoom.Value   = new decimal( new int[] { 6400, 0, 0, 0 } );
      // 
      // labelMaxZoomPercent
      // 
      resources.ApplyResources( this.labelMaxZoomPercent, "labelMaxZoomPercent" );
      this.labelMaxZoomPercent.Name = "labelMaxZoomPercent";
      // 
      // PreferencePanelDocument
      // 
      resources.ApplyResources( this, "$this" );
      // The group box is the only direct child of the panel, and every setting control sits inside
      // it.
      this.Controls.Add( this.groupBoxDocument );
      this.Name = "PreferencePanelDocument";
      // ResumeLayout(false) skips the pending layout, and PerformLayout then lays out the group
      // box children once.
      this.groupBoxDocument.ResumeLayout( false );
      this.groupBoxDocument.PerformLayout();
      ( ( ISupportInitialize )this.numericUpDownMaximumZoom ).EndInit();
      // The panel's own layout is resumed without an immediate layout pass. The dialog later docks
      // the panel to fill its host, and the layout happens then.
      this.ResumeLayout( false );
    }
    #endregion
  }
}
