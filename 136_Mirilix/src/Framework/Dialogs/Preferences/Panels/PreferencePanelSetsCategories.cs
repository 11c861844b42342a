/*
 * Shows the default page-set options stored in WinPreferences.Keg as combo boxes and check boxes.
 * LoadSettings turns stored enum values into combo indices and SaveSettings casts the indices
 * straight back, so each combo's item order must match its enum's numeric order. The revision
 * filter combo drives the rest: its change handler enables or disables the dependent controls and
 * swaps the addendum key text, keeping what was typed under the wildcard filter in
 * mPageDefaultKey. The copy-markups box gates the flatten and unflatten boxes, and the addendum
 * field combo is set through the two public Update methods.
 */
using System;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  /// <summary> Set category tab preferences
  /// </summary>
  public class PreferencePanelSetsCategories : APreferencePanel
  {
    // Constants
    public const string KEY = "SetsCategories";

    // Variables
    private int mLastComboIndex;
    /// <summary>
    /// Addendum key shown in the key box whenever the revision filter changes; it starts as the
    /// stored default and takes the typed text when the user leaves the wildcard filter.
    /// </summary>
    private string mPageDefaultKey;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxSetsAdvanced;
    private System.Windows.Forms.ComboBox comboBoxRevisionFilter;
    private System.Windows.Forms.Label labelRevisionFilter;
    private System.Windows.Forms.ComboBox comboBoxAddendumField;
    private System.Windows.Forms.Label labelAddendumField;
    private System.Windows.Forms.ComboBox comboBoxAddendum;
    private System.Windows.Forms.Label labelAddendumAction;
    private System.Windows.Forms.ComboBox comboBoxPreviousRevistion;
    private System.Windows.Forms.TextBox textBoxAddendumKey;
    private System.Windows.Forms.Label labelPreviousRevisions;
    private System.Windows.Forms.Label labelAddendumFilter;
    private System.Windows.Forms.CheckBox checkBoxStampPrevious;
    private System.Windows.Forms.CheckBox checkBoxCopyMarkups;
    private System.Windows.Forms.CheckBox checkBoxFlattenMarkups;
    private System.Windows.Forms.CheckBox checkBoxUnflattenMarkups;

    // Construct and destruct

    public PreferencePanelSetsCategories()
    {
      // -1 marks that no filter has been selected yet, so the first change event shows
      // mPageDefaultKey instead of overwriting it with the key box's text.
      mLastComboIndex = -1;
      mPageDefaultKey = WinPreferences.Keg.PageSetDefaultAddendumKey;

      InitializeComponent();

      // When a core exists and its container is in reader mode, the four markup boxes are hidden,
      // though LoadSettings and SaveSettings still read and write them.
      if ( Redline.Core != null && Redline.Core.Container.Reader )
      {
        checkBoxCopyMarkups.Visible = false;
        checkBoxUnflattenMarkups.Visible = false;
        checkBoxFlattenMarkups.Visible = false;
        checkBoxStampPrevious.Visible = false;
      }
    }

    // APreferencePanel members

    public override String Category
    {
      get { return Resources.StrPreferencePanelSetsCategories; }
    }

    public override String Key
    {
      get { return KEY; }
    }

    public override void LoadSettings()
    {
      // Auto and any unrecognised stored value show index 0, Wildcard shows 1 and Off shows 2;
      // when this changes the selection, comboBoxRevisionFilter_SelectedIndexChanged runs and sets
      // the enabled states and the key box text.
      switch ( (PageSetBEXFile.RevisionFilter)WinPreferences.Keg.PageSetDefaultRevisionFilter )
      {
        case PageSetBEXFile.RevisionFilter.Auto:
        default:
          comboBoxRevisionFilter.SelectedIndex = 0;
          break;

        case PageSetBEXFile.RevisionFilter.Wildcard:
          comboBoxRevisionFilter.SelectedIndex = 1;
          break;

        case PageSetBEXFile.RevisionFilter.Off:
          comboBoxRevisionFilter.SelectedIndex = 2;
          break;
      }

      // Default and unrecognised values show 0, then Hide 1, GrayOut 2, CrossOut 3, Show 4.
      switch ( (PageSetBEXFile.PreviousRevisionAction)WinPreferences.Keg.PageSetDefaultPreviousRevisionAction )
      {
        case PageSetBEXFile.PreviousRevisionAction.Default:
        default:
          comboBoxPreviousRevistion.SelectedIndex = 0;
          break;
        case PageSetBEXFile.PreviousRevisionAction.Hide:
          comboBoxPreviousRevistion.SelectedIndex = 1;
          break;
        case PageSetBEXFile.PreviousRevisionAction.GrayOut:
          comboBoxPreviousRevistion.SelectedIndex = 2;
          break;
        case PageSetBEXFile.PreviousRevisionAction.CrossOut:
          comboBoxPreviousRevistion.SelectedIndex = 3;
          break;
        case PageSetBEXFile.PreviousRevisionAction.Show:
          comboBoxPreviousRevistion.SelectedIndex = 4;
          break;
      }

      switch ( (PageSetBEXFile.AddendumAction)WinPreferences.Keg.PageSetDefaultAddendumAction )
      {
        case PageSetBEXFile.AddendumAction.Default:
        default:
          comboBoxAddendum.SelectedIndex = 0;
          break;
        case PageSetBEXFile.AddendumAction.Highlight:
          comboBoxAddendum.SelectedIndex = 1;
          break;
        case PageSetBEXFile.AddendumAction.Stack:
          comboBoxAddendum.SelectedIndex = 2;
          break;
      }

      // The copy box is set first so that, if its CheckedChanged handler fires and clears flatten
      // and unflatten, their stored values are applied afterwards and not wiped.
      checkBoxCopyMarkups.Checked = WinPreferences.Keg.PageSetDefaultCopyMarkups;
      checkBoxUnflattenMarkups.Checked = WinPreferences.Keg.PageSetDefaultUnflattenMarkups;
      checkBoxFlattenMarkups.Checked = WinPreferences.Keg.PageSetDefaultFlattenMarkups;
      checkBoxStampPrevious.Checked = WinPreferences.Keg.PageSetDefaultStampPrevious;
    }

    public override void SaveSettings()
    {
      WinPreferences.Keg.PageSetDefaultAddendumField = (PageSetBEXFile.AddendumFieldType)comboBoxAddendumField.SelectedIndex;
      // Saves the key box text even when the box is disabled; outside the wildcard filter that
      // text is mPageDefaultKey, either the last key typed under wildcard or the stored default.
      WinPreferences.Keg.PageSetDefaultAddendumKey = textBoxAddendumKey.Text;
      WinPreferences.Keg.PageSetDefaultAutoRevisionFilter = WinPreferences.Keg.PageSetDefaultAutoRevisionFilter;
      WinPreferences.Keg.PageSetDefaultPreviousRevisionAction = (PageSetBEXFile.PreviousRevisionAction)comboBoxPreviousRevistion.SelectedIndex;
      WinPreferences.Keg.PageSetDefaultAddendumAction = (PageSetBEXFile.AddendumAction)comboBoxAddendum.SelectedIndex;
      WinPreferences.Keg.PageSetDefaultRevisionFilter = (PageSetBEXFile.RevisionFilter)comboBoxRevisionFilter.SelectedIndex;
      WinPreferences.Keg.PageSetDefaultCopyMarkups = checkBoxCopyMarkups.Checked;
      WinPreferences.Keg.PageSetDefaultUnflattenMarkups = checkBoxUnflattenMarkups.Checked;
      WinPreferences.Keg.PageSetDefaultFlattenMarkups = checkBoxFlattenMarkups.Checked;
      WinPreferences.Keg.PageSetDefaultStampPrevious = checkBoxStampPrevious.Checked;
      WinPreferences.Keg.PageSetDefaultCloseFiles = WinPreferences.Keg.PageSetDefaultCloseFiles;
      WinPreferences.Keg.PageSetUpdateFilesInBackground = WinPreferences.Keg.PageSetUpdateFilesInBackground;
    }

    // Event handlers

    private void comboBoxRevisionFilter_SelectedIndexChanged( Object sender, EventArgs e )
    {
      // Index 2 (Off) disables every dependent control; the key box is editable only under index 1
      // (Wildcard).
      comboBoxPreviousRevistion.Enabled = ( comboBoxRevisionFilter.SelectedIndex != 2 );
      textBoxAddendumKey.Enabled = comboBoxRevisionFilter.SelectedIndex == 1;
      comboBoxAddendum.Enabled = ( comboBoxRevisionFilter.SelectedIndex != 2 );
      checkBoxCopyMarkups.Enabled = ( comboBoxRevisionFilter.SelectedIndex != 2 );
      // Flatten and unflatten stay enabled only while the copy box is both enabled and checked.
      checkBoxUnflattenMarkups.Enabled = ( checkBoxCopyMarkups.Enabled ) ? checkBoxCopyMarkups.Checked : false;
      checkBoxFlattenMarkups.Enabled = ( checkBoxCopyMarkups.Enabled ) ? checkBoxCopyMarkups.Checked : false;
      checkBoxStampPrevious.Enabled = ( comboBoxRevisionFilter.SelectedIndex != 2 );

      // Leaving the wildcard filter saves the typed key first, so switching from Wildcard to Off
      // and back shows the same key again.
      if ( mLastComboIndex == 1 ) // wildcard
      {
        mPageDefaultKey = textBoxAddendumKey.Text;
      }

      textBoxAddendumKey.Text = mPageDefaultKey;
      mLastComboIndex = comboBoxRevisionFilter.SelectedIndex;
    }

    // Class methods

    public void UpdateSelectedAddendumField()
    {
      // FileName and unrecognised values show index 0; PageLabel shows index 1.
      switch ( (PageSetBEXFile.AddendumFieldType)WinPreferences.Keg.PageSetDefaultAddendumField )
      {
        case PageSetBEXFile.AddendumFieldType.FileName:
        default:
          comboBoxAddendumField.SelectedIndex = 0;
          break;
        case PageSetBEXFile.AddendumFieldType.PageLabel:
          comboBoxAddendumField.SelectedIndex = 1;
          break;
      }
    }

    public void UpdateComboBoxAddendumField( PageSetBEXFile.PageSortBy pPageSortBy )
    {
      // PageLabelOnly and unrecognised orders force index 1 and lock the combo, and
      // FileNamePageIndex forces index 0 and locks it; only FileNamePageLabel leaves the choice to
      // the user and keeps the current selection.
      switch ( pPageSortBy )
      {
        case PageSetBEXFile.PageSortBy.PageLabelOnly:
        default:
          comboBoxAddendumField.SelectedIndex = 1;
          comboBoxAddendumField.Enabled = false;
          break;
        case PageSetBEXFile.PageSortBy.FileNamePageLabel:
          comboBoxAddendumField.Enabled = true;
          break;
        case PageSetBEXFile.PageSortBy.FileNamePageIndex:
          comboBoxAddendumField.SelectedIndex = 0;
          comboBoxAddendumField.Enabled = false;
          break;
      }
    }

    private void checkBoxCopyMarkups_CheckedChanged( Object sender, EventArgs e )
    {
      // Unchecking copy also unchecks flatten and unflatten before they are disabled, so they are
      // not left checked while greyed out.
      if ( !checkBoxCopyMarkups.Checked )
      {
        checkBoxUnflattenMarkups.Checked = false;
        checkBoxFlattenMarkups.Checked = false;
      }

      checkBoxUnflattenMarkups.Enabled = checkBoxCopyMarkups.Enabled && checkBoxCopyMarkups.Checked;
      checkBoxFlattenMarkups.Enabled = checkBoxCopyMarkups.Enabled && checkBoxCopyMarkups.Checked;
    }

    /// <summary> Clean up any resources being used
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
    protected override void Dispose( Boolean disposing )
    {
      if ( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary> Required method for Designer support - do not modify the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSetsCategories));
      this.groupBoxSetsAdvanced = new System.Windows.Forms.GroupBox();
      this.checkBoxFlattenMarkups = new System.Windows.Forms.CheckBox();
      this.checkBoxUnflattenMarkups = new System.Windows.Forms.CheckBox();
      this.checkBoxStampPrevious = new System.Windows.Forms.CheckBox();
      this.checkBoxCopyMarkups = new System.Windows.Forms.CheckBox();
      this.comboBoxAddendumField = new System.Windows.Forms.ComboBox();
      this.labelAddendumField = new System.Windows.Forms.Label();
      this.comboBoxAddendum = new System.Windows.Forms.ComboBox();
      this.labelAddendumAction = new System.Windows.Forms.Label();
      this.comboBoxPreviousRevistion = new System.Windows.Forms.ComboBox();
      this.textBoxAddendumKey = new System.Windows.Forms.TextBox();
      this.labelPreviousRevisions = new System.Windows.Forms.Label();
      this.labelAddendumFilter = new System.Windows.Forms.Label();
      this.comboBoxRevisionFilter = new System.Windows.Forms.ComboBox();
      this.labelRevisionFilter = new System.Windows.Forms.Label();
      this.groupBoxSetsAdvanced.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxSetsAdvanced
      // 
      this.groupBoxSetsAdvanced.Controls.Add(this.checkBoxFlattenMarkups);
      this.groupBoxSetsAdvanced.Controls.Add(this.checkBoxUnflattenMarkups);
      this.groupBoxSetsAdvanced.Controls.Add(this.checkBoxStampPrevious);
      this.groupBoxSetsAdvanced.Controls.Add(this.checkBoxCopyMarkups);
      this.groupBoxSetsAdvanced.Controls.Add(this.comboBoxAddendumField);
      this.groupBoxSetsAdvanced.Controls.Add(this.labelAddendumField);
      this.groupBoxSetsAdvanced.Controls.Add(this.comboBoxAddendum);
      this.groupBoxSetsAdvanced.Controls.Add(this.labelAddendumAction);
      this.groupBoxSetsAdvanced.Controls.Add(this.comboBoxPreviousRevistion);
      this.groupBoxSetsAdvanced.Controls.Add(this.textBoxAddendumKey);
      this.groupBoxSetsAdvanced.Controls.Add(this.labelPreviousRevisions);
      this.groupBoxSetsAdvanced.Controls.Add(this.labelAddendumFilter);
      this.groupBoxSetsAdvanced.Controls.Add(this.comboBoxRevisionFilter);
      this.groupBoxSetsAdvanced.Controls.Add(this.labelRevisionFilter);
      resources.ApplyResources(this.groupBoxSetsAdvanced, "groupBoxSetsAdvanced");
      this.groupBoxSetsAdvanced.Name = "groupBoxSetsAdvanced";
      this.groupBoxSetsAdvanced.TabStop = false;
      // 
      // checkBoxFlattenMarkups
      // 
      resources.ApplyResources(this.checkBoxFlattenMarkups, "checkBoxFlattenMarkups");
      this.checkBoxFlattenMarkups.Name = "checkBoxFlattenMarkups";
      this.checkBoxFlattenMarkups.UseVisualStyleBackColor = true;
      // 
      // checkBoxUnflattenMarkups
      // 
      resources.ApplyResources(this.checkBoxUnflattenMarkups, "checkBoxUnflattenMarkups");
      this.checkBoxUnflattenMarkups.Name = "checkBoxUnflattenMarkups";
      this.checkBoxUnflattenMarkups.UseVisualStyleBackColor = true;
      // 
      // checkBoxStampPrevious
      // 
      resources.ApplyResources(this.checkBoxStampPrevious, "checkBoxStampPrevious");
      this.checkBoxStampPrevious.Name = "checkBoxStampPrevious";
      this.checkBoxStampPrevious.UseVisualStyleBackColor = true;
      // 
      // checkBoxCopyMarkups
      // 
      resources.ApplyResources(this.checkBoxCopyMarkups, "checkBoxCopyMarkups");
      this.checkBoxCopyMarkups.Name = "checkBoxCopyMarkups";
      this.checkBoxCopyMarkups.UseVisualStyleBackColor = true;
      this.checkBoxCopyMarkups.CheckedChanged += new System.EventHandler(this.checkBoxCopyMarkups_CheckedChanged);
      // 
      // comboBoxAddendumField
      // 
      this.comboBoxAddendumField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxAddendumField.FormattingEnabled = true;
      this.comboBoxAddendumField.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddendumField.Items"),
            resources.GetString("comboBoxAddendumField.Items1")});
      resources.ApplyResources(this.comboBoxAddendumField, "comboBoxAddendumField");
      this.comboBoxAddendumField.Name = "comboBoxAddendumField";
      // 
      // labelAddendumField
      // 
      resources.ApplyResources(this.labelAddendumField, "labelAddendumField");
      this.labelAddendumField.Name = "labelAddendumField";
      // 
      // comboBoxAddendum
      // 
      this.comboBoxAddendum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxAddendum.FormattingEnabled = true;
      this.comboBoxAddendum.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddendum.Items"),
            resources.GetString("comboBoxAddendum.Items1"),
            resources.GetString("comboBoxAddendum.Items2")});
      resources.ApplyResources(this.comboBoxAddendum, "comboBoxAddendum");
      this.comboBoxAddendum.Name = "comboBoxAddendum";
      // 
      // labelAddendumAction
      // 
      resources.ApplyResources(this.labelAddendumAction, "labelAddendumAction");
      this.labelAddendumAction.Name = "labelAddendumAction";
      // 
      // comboBoxPreviousRevistion
      // 
      this.comboBoxPreviousRevistion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPreviousRevistion.FormattingEnabled = true;
      this.comboBoxPreviousRevistion.Items.AddRange(new object[] {
            resources.GetString("comboBoxPreviousRevistion.Items"),
            resources.GetString("comboBoxPreviousRevistion.Items1"),
            resources.GetString("comboBoxPreviousRevistion.Items2"),
            resources.GetString("comboBoxPreviousRevistion.Items3"),
            resources.GetString("comboBoxPreviousRevistion.Items4")});
      resources.ApplyResources(this.comboBoxPreviousRevistion, "comboBoxPreviousRevistion");
      this.comboBoxPreviousRevistion.Name = "comboBoxPreviousRevistion";
      // 
      // textBoxAddendumKey
      // 
      resources.ApplyResources(this.textBoxAddendumKey, "textBoxAddendumKey");
      this.textBoxAddendumKey.Name = "textBoxAddendumKey";
      // 
      // labelPreviousRevisions
      // 
      resources.ApplyResources(this.labelPreviousRevisions, "labelPreviousRevisions");
      this.labelPreviousRevisions.Name = "labelPreviousRevisions";
      // 
      // labelAddendumFilter
      // 
      resources.ApplyResources(this.labelAddendumFilter, "labelAddendumFilter");
      this.labelAddendumFilter.Name = "labelAddendumFilter";
      // 
      // comboBoxRevisionFilter
      // 
      this.comboBoxRevisionFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxRevisionFilter.FormattingEnabled = true;
      this.comboBoxRevisionFilter.Items.AddRange(new object[] {
            resources.GetString("comboBoxRevisionFilter.Items"),
            resources.GetString("comboBoxRevisionFilter.Items1"),
            resources.GetString("comboBoxRevisionFilter.Items2")});
      resources.ApplyResources(this.comboBoxRevisionFilter, "comboBoxRevisionFilter");
      this.comboBoxRevisionFilter.Name = "comboBoxRevisionFilter";
      this.comboBoxRevisionFilter.SelectedIndexChanged += new System.EventHandler(this.comboBoxRevisionFilter_SelectedIndexChanged);
      // 
      // labelRevisionFilter
      // 
      resources.ApplyResources(this.labelRevisionFilter, "labelRevisionFilter");
      this.labelRevisionFilter.Name = "labelRevisionFilter";
      // 
      // PreferencePanelSetsCategories
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBoxSetsAdvanced);
      this.Name = "PreferencePanelSetsCategories";
      this.groupBoxSetsAdvanced.ResumeLayout(false);
      this.groupBoxSetsAdvanced.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

  }
}
