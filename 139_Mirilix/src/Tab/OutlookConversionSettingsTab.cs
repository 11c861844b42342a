/*
 * A settings tab that copies values from the plugin's shared GlobalConversionSettings into its
 * check boxes and combo boxes, writes them back on OK and calls Restore on Cancel. LoadSettings
 * fills the image-resolution list from the stored list and selects the stored value, falling back
 * to the last item; InitSortOptions fills the sort choices from a localized pipe-separated string
 * and selects the stored index. SaveSettings writes each control under the same keys LoadSettings
 * reads, and OnOk calls it before Update. The Advanced button writes the resolution and line-merge
 * choices into the settings first, so the advanced form starts from them, and reads both back only
 * if that form returns OK.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelviDex;
using SelviDex.GUI;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.CalsaNia;

namespace Mirilix.Tab
{
    public partial class OutlookConversionSettingsTab : ATabin
    {
        /// <summary>
        /// Looked up again on every access and may be null when Worker or its analytics is absent,
        /// which is why callers use ?.
        /// </summary>
        protected static IAnalytics _analytics { get { return UtilitiesFactory.Worker?.GetAnalytics(); } }
        /// <summary>
        /// Passed to FolderOptionsForm together with the shared settings object.
        /// </summary>
        public const string USE_LAST_FOLDER = "UseLastFolder";

        private const string SORT_OPTIONS = "[ReceivedTime]|[SenderName]|[Subject]|[To]|[Size]";
        
        public object BrandManager { get; }

        public OutlookConversionSettingsTab()
            : base()
        {
            // Must run first: every later line and LocalizeTextContent use controls created here.
            InitializeComponent();
            LocalizeTextContent();
            HelpContextID = 26;
            this.pictureBoxGraphic.Image = (Image)UtilitiesFactory.Worker.GetBrand().LogoLong;
            this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
            // Routes clicks on the logo image itself to the same URL handler.
            this.pictureBoxGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
        }

        private void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.GroupBox1;
            this.checkBoxDescending.Text = CoreLoc.Translated.CheckBoxDescending;
            this.checkBoxSingleDigest.Text = CoreLoc.Translated.CheckBoxSingleDigest;
            // Replaces the seven designer placeholder items by index, so the designer must add at
            // least seven; LoadSettings later clears and refills this list from the settings
            // anyway.
            this.comboBoxRasterImageQuality.Items[0] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems;
            this.comboBoxRasterImageQuality.Items[1] = CoreLoc.Translated.ComboBoxRasterImageQualityItems1;
            this.comboBoxRasterImageQuality.Items[2] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems2;
            this.comboBoxRasterImageQuality.Items[3] = CoreLoc.Translated.ComboBoxReduce3DContentDPIItems3;
            this.comboBoxRasterImageQuality.Items[4] = CoreLoc.Translated.ComboBoxRasterImageQualityItems4;
            this.comboBoxRasterImageQuality.Items[5] = CoreLoc.Translated.ComboBoxRasterImageQualityItems5;
            this.comboBoxRasterImageQuality.Items[6] = CoreLoc.Translated.ComboBoxRasterImageQualityItems6;
            this.labeldpi.Text = CoreLoc.Translated.LabelDPI;
            this.labelImage.Text = CoreLoc.Translated.LabelImage;
            this.labelSort.Text = CoreLoc.Translated.LabelSort;
            this.buttonAdvanced.Text = CoreLoc.Translated.ButtonLineMergeAdvanced;
            this.buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
            this.checkBoxDeleteTemporaryPostscriptFiles.Text = CoreLoc.Translated.CheckBoxDeleteTempFiles;
            this.checkBoxLineMerge.Text = CoreLoc.Translated.SaveAsDialogGroupBoxLineMerge;
            this.checkBoxPromptForFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
            this.checkBoxViewResultsInPDFReader.Text = CoreLoc.Translated.CheckBoxViewResultsInPDFReader;
            this.groupBoxGeneral.Text = CoreLoc.Translated.GroupBoxGeneral;
            this.groupBoxPlotQuality.Text = CoreLoc.Translated.GroupBoxPlotQuality;
        }

        #region Setup / loading tab controls
        public override void OnOk(object sender, System.EventArgs e)
        {
            _analytics?.EventTrack(AnalyticsCategory.OfficeOutlook, OutlookConstants.SAVE_SETTINGS); // the enum names the Outlook category OfficeOutlook
            // SaveSettings writes the controls into GlobalConversionSettings before Update is
            // called on it.
            SaveSettings();
            m_oPlugin.GlobalConversionSettings.Update();
        } // override OnOk

        public override void OnCancel(object sender, System.EventArgs e)
        {
            // No control values are written here, so edits made on the tab are not saved.
            m_oPlugin.GlobalConversionSettings.Restore();
        }

		public override void LoadSettings()
        {
			PushbuttonPub.log.Log("Tab.OutlookConversionSettingsTab.LoadSettings()", "Loading...");
			// Keeps the logo's aspect ratio at the control's current width; e.g. a 400x100 image
			// gives 0.25, so a 200-pixel-wide box becomes 50 pixels high.
			float Ratio = (float)pictureBoxGraphic.Image.Height / (float)pictureBoxGraphic.Image.Width;
            this.pictureBoxGraphic.Height = (int)(this.pictureBoxGraphic.Width * Ratio);

            this.checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool("PromptForFileName");
            this.checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool("OpenInViewer");
            this.checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool("DeleteTargetPs");
            this.checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
            this.comboBoxRasterImageQuality.Items.Clear();
            // Blank text lets the check below tell whether any list item matched the stored value.
            this.comboBoxRasterImageQuality.Text = "";

            string ImageResolutionString = this.m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
            if (ImageResolutionString != null)
            {
                // Trimmed so it compares equal to the trimmed list items below.
                ImageResolutionString = ImageResolutionString.Trim();
            }

            string[] ResolutionList = null;
            // The stored list may come back as either a string array or a List<string>; both
            // become an array.
            object resolutionList = m_oPlugin.GlobalConversionSettings.Get("ImageResolutionList");
            if (resolutionList is string[])
            {
                ResolutionList = (string[])resolutionList;
            }
            else if (resolutionList is List<string>)
            {
                ResolutionList = ((List<string>)resolutionList).ToArray();
            }

            foreach (string listItem in ResolutionList)
            {
                this.comboBoxRasterImageQuality.Items.Add(listItem);
                // Both sides are trimmed, so " 300" matches "300 "; if several items match, the
                // last one stays selected.
                if (listItem.Trim() == ImageResolutionString)
                {
                    this.comboBoxRasterImageQuality.Text = listItem;
                }
            }
            // No match selects the last item; e.g. with five items SelectedIndex becomes 4, the
            // same choice buttonAdvanced_Click makes for the stored value "-1".
            if (this.comboBoxRasterImageQuality.Text.Length == 0 && this.comboBoxRasterImageQuality.Items.Count > 0)
            {
                this.comboBoxRasterImageQuality.SelectedIndex = this.comboBoxRasterImageQuality.Items.Count - 1;
            }

            InitSortOptions();
        }

        private void InitSortOptions()
        {
            this.comboBoxSort.Items.Clear();
            this.comboBoxSort.Text = "";
            // The displayed order sets the meaning of the saved index, so translations must keep
            // the same number and order of entries.
            string[] displayedOptions = CoreLoc.Translated.DisplayedSortOptions.Split('|'); 
            this.comboBoxSort.Items.AddRange(displayedOptions);
            int sortOrderIndex = m_oPlugin.GlobalConversionSettings.GetInt("OutlookSortOrderIndex");
            // -1 falls back to the first option; any other value must be a valid index into
            // displayedOptions, since both SelectedIndex and the array lookup use it.
            sortOrderIndex = (sortOrderIndex == -1 ? 0 : sortOrderIndex);

            this.comboBoxSort.SelectedIndex = sortOrderIndex;
            this.comboBoxSort.Text = displayedOptions[sortOrderIndex];
            
            this.checkBoxDescending.Checked = m_oPlugin.GlobalConversionSettings.GetBool("OutlookSortDescending");
            this.checkBoxSingleDigest.Checked = m_oPlugin.GlobalConversionSettings.GetBool("SingleDigest");
        }

        public override void SaveSettings()
        {
			PushbuttonPub.log.Log("Tab.WordConversionSettingsTab.SaveSettings()", "Saving...");
            // Each value goes in under the key that LoadSettings or InitSortOptions reads back
            // with GetBool, GetString or GetInt.
            this.m_oPlugin.GlobalConversionSettings.SetString("PromptForFileName", this.checkBoxPromptForFileName.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("OpenInViewer", this.checkBoxViewResultsInPDFReader.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("DeleteTargetPs", this.checkBoxDeleteTemporaryPostscriptFiles.Checked);
            // The localized Default entry is stored as "-1" rather than as its display text.
            if (this.comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", this.comboBoxRasterImageQuality.Text);
            }
            this.m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);
            // Stores -1 when nothing is selected, which InitSortOptions maps back to the first
            // option.
            this.m_oPlugin.GlobalConversionSettings.SetString("OutlookSortOrderIndex", this.comboBoxSort.SelectedIndex);
            this.m_oPlugin.GlobalConversionSettings.SetString("OutlookSortDescending", this.checkBoxDescending.Checked);
            this.m_oPlugin.GlobalConversionSettings.SetString("SingleDigest", this.checkBoxSingleDigest.Checked);
        }

        #endregion

        private void buttonFolderOptions_Click(object sender, EventArgs e)
        {
            FolderOptionsForm form = new FolderOptionsForm(m_oPlugin.GlobalConversionSettings, USE_LAST_FOLDER);
            form.ShowDialog(this);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            form.Dispose();
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            // The current resolution and line-merge choices go into the shared settings before the
            // advanced form opens, even though OK has not been pressed on this tab.
            if (this.comboBoxRasterImageQuality.Text == CoreLoc.Translated.Default)
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", "-1");
            }
            else
            {
                this.m_oPlugin.GlobalConversionSettings.SetString("ImageResDPI", this.comboBoxRasterImageQuality.Text);
            }
            this.m_oPlugin.GlobalConversionSettings.SetString("LineMergeOn", this.checkBoxLineMerge.Checked);
            AdvancedSettingsForm form = new AdvancedSettingsForm(this.m_oPlugin.GlobalConversionSettings, null, false, null);
            form.SetHelpCode(521);
            // Only an OK result copies the advanced form's line-merge and resolution values back
            // into the controls.
            if (form.ShowDialog() == DialogResult.OK)
            {
                this.checkBoxLineMerge.Checked = this.m_oPlugin.GlobalConversionSettings.GetBool("LineMergeOn");
                // Any exception while applying the resolution is swallowed, leaving the combo box
                // as it was.
                try
                {
                    string selectedImageRes = this.m_oPlugin.GlobalConversionSettings.GetString("ImageResDPI");
                    // "-1" selects the last list item, matching the fallback used by LoadSettings.
                    if (selectedImageRes == "-1")
                    {
                        this.comboBoxRasterImageQuality.SelectedIndex = this.comboBoxRasterImageQuality.Items.Count - 1;
                    }
                    else
                    {
                        this.comboBoxRasterImageQuality.Text = selectedImageRes;
                    }
                }
                catch (Exception) { }
            }
            form.Dispose();
        }

        private void panelGraphic_Click(object sender, EventArgs e)
        {
            // Opens the localized company address with the system's default handler.
            Process.Start(CoreLoc.Translated.CompanyURL);
        }
    }
}
