/*
 * Manages named comparison presets, held in a dictionary keyed by name, with three built-in names
 * taken from resources. CurrentItem holds the active settings and TempItem the ones being edited,
 * and the two are exchanged through CopyConfig. Presets are read from and written to XML.
 * CurrentItem is written to PreferenceKeg, and BuildFirstThreeSettingsGroups reads back its stored
 * name, type and modified flag. Call LoadUserSettings before BuildFirstThreeSettingsGroups, since
 * loading skips names already present and would drop the saved versions of the built-ins;
 * CurrentItem stays null until BuildFirstThreeSettingsGroups runs.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement.CompareDocuments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using DradeZa;
    using DradeZa.Compare;
    using DradeZa.Util;
    using Mirilix.Redline.DockTabs.Compare;
    using Mirilix.Utilities.Logging;
    using Properties;

    internal class ComparisonSettingsManager : IRedlineControl
    {
        public const String SETTINGS_MOD_STRING = "*";

        /// <summary>
        /// Presets by name. Built-ins get type numbers 1 to 3 and a newly named preset gets Count +
        /// 1, so deletions need ReduceAllConfigTypeIndexesAbove to keep the numbers contiguous.
        /// </summary>
        private Dictionary<String, ComparisonSettingsItem> _comparisonSettingsItems;
        /// <summary>
        /// Built-in names in fixed order; index + 1 is the type each gets when created.
        /// </summary>
        private List<String> _hardcodedComparisonSettingsItems;
        private ComparisonSettingsItem _comparisonSettingsItem;
        /// <summary>
        /// Set by BuildFirstThreeSettingsGroups, LoadTempItemForEditing and
        /// UpdateSettingsBasedOnSelectedColor; PreferencesElementsOperation needs it non-null.
        /// </summary>
        private ComparisonSettingsItem _activeTempComparisonSettingsItem;

        /// <summary>
        /// -1 until BuildFirstThreeSettingsGroups runs; 0 there means the stored preference type
        /// exceeded the preset count.
        /// </summary>
        internal Int32 CurrentlySelectedType;
        private Redline _pRedline;

        internal ComparisonSettingsManager()
        {
            this._comparisonSettingsItems = new Dictionary<String, ComparisonSettingsItem>();

            this._hardcodedComparisonSettingsItems = new List<String>();
            this._hardcodedComparisonSettingsItems.Add(Resources.DefaultSettingsText);
            this._hardcodedComparisonSettingsItems.Add(Resources.TopSettingsText);
            this._hardcodedComparisonSettingsItems.Add(Resources.SidebySettingsText);

            this._comparisonSettingsItem = null;
            this._activeTempComparisonSettingsItem = null;

            this.CurrentlySelectedType = -1;
        }

        /// <summary>
        /// Must run before PreferencesElementsOperation, which hands _pRedline to the save-name
        /// dialog.
        /// </summary>
        public void SetRedline(Redline pRedline)
        {
            this._pRedline = pRedline;
            this._pRedline.ContextRegistrar().Register("ComparisonSettings", this, false);
        }

        public void BuildFirstThreeSettingsGroups()
        {
            for (Int32 a = 0; a < this._hardcodedComparisonSettingsItems.Count; a++)
            {
                // Only missing built-ins are created, with their initial settings, so a built-in
                // already loaded from XML is kept as loaded.
                if (!this._comparisonSettingsItems.Keys.Contains(this._hardcodedComparisonSettingsItems[a]))
                {
                    // TempItem is left pointing at the last item created here, the same instance
                    // stored in the dictionary.
                    this._activeTempComparisonSettingsItem = new ComparisonSettingsItem((a + 1), this._hardcodedComparisonSettingsItems[a]);
                    this._activeTempComparisonSettingsItem.SetInitialSettings(a);
                    this._comparisonSettingsItems[this._hardcodedComparisonSettingsItems[a]] = this._activeTempComparisonSettingsItem;
                }
            }

            if (this._comparisonSettingsItems.Keys.Contains(PreferenceKeg.CompareConfigName))
            {
                this.CurrentlySelectedType = this._comparisonSettingsItems[PreferenceKeg.CompareConfigName].CompareType;

                // A modified configuration is not taken from the preset; a new item with the same
                // type and name is built and marked dirty.
                if (PreferenceKeg.CompareSettingsModified)
                {
                    this._comparisonSettingsItem = new ComparisonSettingsItem(this.CurrentlySelectedType, PreferenceKeg.CompareConfigName);
                    this._comparisonSettingsItem.IsDirty = true;
                }
                else { this._comparisonSettingsItem = this._comparisonSettingsItems[PreferenceKeg.CompareConfigName].CopyConfig(); }
            }
            else
            {
                // Preferences hold the type 0-based, hence + 1. E.g. stored 1 gives 2; with only
                // one preset, 1 < 2, so it falls back to 0.
                this.CurrentlySelectedType = (PreferenceKeg.CompareType + 1);
                if (this._comparisonSettingsItems.Count < this.CurrentlySelectedType) { this.CurrentlySelectedType = 0; }

                this._comparisonSettingsItem = new ComparisonSettingsItem(this.CurrentlySelectedType);

                foreach (ComparisonSettingsItem tempItem in this._comparisonSettingsItems.Values)
                {
                    // If several presets share the type, the last one enumerated names the item;
                    // if none does, e.g. type 0, the name is not set here.
                    if (tempItem.CompareType == this.CurrentlySelectedType) { this._comparisonSettingsItem.SetConfigName(tempItem.Name); }
                }
            }
        }

        public void ClearAllNonHardcodedConfigs()
        {
            // A snapshot of the keys is enumerated because DeleteComparisonSettingsItem removes
            // entries during the loop. Type numbers are not renumbered afterwards.
            foreach (String key in new List<String>(this._comparisonSettingsItems.Keys))
            {
                if (!this._hardcodedComparisonSettingsItems.Contains(key)) { this.DeleteComparisonSettingsItem(key); }
            }
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNodeList nodeList = pXmlNode.SelectNodes("ComparisonSettingsItem");

            if (nodeList != null)
            {
                // Two passes over the same nodes: the first keeps only built-in names, the second
                // everything else not yet present. startingPoint is given to each parse and
                // advances only for kept items, and between the passes it is raised to at least
                // the built-in count + 1. E.g. with Default and one user preset in the file, pass
                // one ends at 2, which is raised to 4, and the user preset is parsed with 4. Null
                // results and names already present are skipped, so the first occurrence of a
                // duplicate name wins.
                Int32 startingPoint = 1;

                foreach (XmlNode node in nodeList)
                {
                    ComparisonSettingsItem tempItem = ComparisonSettingsItem.LoadUserSettings(node, startingPoint);

                    if (tempItem != null && this._hardcodedComparisonSettingsItems.Contains(tempItem.Name) && !this._comparisonSettingsItems.Keys.Contains(tempItem.Name))
                    {
                        this._comparisonSettingsItems[tempItem.Name] = tempItem;
                        startingPoint += 1;
                    }
                }

                if (startingPoint < this._hardcodedComparisonSettingsItems.Count + 1) { startingPoint = this._hardcodedComparisonSettingsItems.Count + 1; }

                foreach (XmlNode node in nodeList)
                {
                    ComparisonSettingsItem tempItem = ComparisonSettingsItem.LoadUserSettings(node, startingPoint);

                    if (tempItem != null && !this._comparisonSettingsItems.Keys.Contains(tempItem.Name))
                    {
                        this._comparisonSettingsItems[tempItem.Name] = tempItem;
                        startingPoint += 1;
                    }
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Built-ins are written first in their fixed order, then every other preset except an
            // empty name, so LoadUserSettings meets them in that order.
            foreach (String configName in this._hardcodedComparisonSettingsItems)
            {
                if (this._comparisonSettingsItems.Keys.Contains(configName))
                {
                    ComparisonSettingsItem tempItem = this._comparisonSettingsItems[configName];

                    if (tempItem != null)
                    {
                        pXmlTextWriter.WriteStartElement("ComparisonSettingsItem");
                        tempItem.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }

            foreach (String itemKey in this._comparisonSettingsItems.Keys)
            {
                if (itemKey != "" && !this._hardcodedComparisonSettingsItems.Contains(itemKey))
                {
                    ComparisonSettingsItem tempItem = this._comparisonSettingsItems[itemKey];

                    if (tempItem != null)
                    {
                        pXmlTextWriter.WriteStartElement("ComparisonSettingsItem");
                        tempItem.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        public ComparisonSettingsItem CurrentItem { get { return this._comparisonSettingsItem; } }
        public ComparisonSettingsItem TempItem { get { return this._activeTempComparisonSettingsItem; } }
        /// <summary>
        /// Returns the internal list itself, so a caller's change alters which names count as
        /// built-in.
        /// </summary>
        public List<String> HardCodedConfigs { get { return this._hardcodedComparisonSettingsItems; } }

        public List<String> ComparisonSettingsItemNames
        {
            get
            {
                // A new list each call; changing it does not touch the dictionary.
                List<String> names = new List<string>();
                names.AddRange(this._comparisonSettingsItems.Keys);
                return names;
            }
        }

        /// <summary>
        /// On OK, TempItem takes the chosen name and type, and a CopyConfig of it is stored under
        /// that name, replacing any preset with that name. A new name gets type Count + 1, e.g. 3
        /// built-ins and 1 user preset give 5; an existing name keeps pCompareType. On cancel it
        /// returns false with the outs null and false.
        /// </summary>
        internal Boolean PreferencesElementsOperation(IWin32Window pVisual, String pConfigName, Int32 pCompareType, out Boolean pNewConfigAdded, out String pNewConfigName)
        {
            pNewConfigName = null;
            pNewConfigAdded = false;

            using DialogSaveName dialog = new DialogSaveName();
            dialog.SetSaveSettingList(this._pRedline, Resources.CompareSettingsText, new List<String>(this._comparisonSettingsItems.Keys), pConfigName, false, true);

            if (dialog.ShowDialog(pVisual) == DialogResult.OK)
            {
                pNewConfigName = dialog.SaveName;
                pNewConfigAdded = !this._comparisonSettingsItems.ContainsKey(pNewConfigName);

                if (pNewConfigAdded) { pCompareType = (this._comparisonSettingsItems.Count + 1); }

                this._activeTempComparisonSettingsItem.SetConfigNameGroupAndType(pNewConfigName, pCompareType);
                this._comparisonSettingsItems[pNewConfigName] = this._activeTempComparisonSettingsItem.CopyConfig();
                return true;
            }

            return false;
        }

        internal void UpdateSettingsBasedOnSelectedColor(Int32 pCompareType, String pConfigName, Boolean pChangingDialogItem)
        {
            try
            {
                // true refreshes TempItem from the named preset unless pCompareType is 0; false
                // refreshes CurrentItem. An unknown name throws KeyNotFoundException, which is
                // reported and leaves both items as they were.
                if (pChangingDialogItem)
                {
                    if (pCompareType != 0)
                    {
                        this._activeTempComparisonSettingsItem = this._comparisonSettingsItems[pConfigName].CopyConfig();
                    }
                }
                else { this._comparisonSettingsItem = this._comparisonSettingsItems[pConfigName].CopyConfig(); }
            }
            catch (Exception ex) { PDFUtil.Report.Err(ex); }
        }

        internal void DeleteComparisonSettingsItem(String pConfigName)
        {
            // Removing a missing name just returns false; a null name throws and is reported.
            // Other presets keep their type numbers.
            try { this._comparisonSettingsItems.Remove(pConfigName); }
            catch (Exception ex) { PDFUtil.Report.Err(ex); }
        }

        internal void ReduceAllConfigTypeIndexesAbove(Int32 pIndex)
        {
            // Closes the gap left by a deleted type, e.g. with pIndex 4, types 5 and 6 become 4
            // and 5 while 1 to 4 stay.
            foreach (ComparisonSettingsItem tempItem in this._comparisonSettingsItems.Values)
            {
                if (tempItem.CompareType > pIndex) { tempItem.CompareType = tempItem.CompareType - 1; }
            }
        }

        /// <summary>
        /// Throws NullReferenceException while CurrentItem is null, that is, before
        /// BuildFirstThreeSettingsGroups has run.
        /// </summary>
        internal void LoadTempItemForEditing() { this._activeTempComparisonSettingsItem = this._comparisonSettingsItem.CopyConfig(); }
        internal void LoadTempItemIntoCurrentSettings() { this._comparisonSettingsItem = this._activeTempComparisonSettingsItem.CopyConfig(); }

        internal void SaveComparisonConfigurationInPreferences()
        {
            // The type is stored 0-based, the inverse of the + 1 on load, e.g. type 2 is stored as
            // 1. IsDirty becomes the modified flag that makes the next load rebuild the item
            // instead of copying the preset.
            PreferenceKeg.CompareConfigName = this._comparisonSettingsItem.Name;
            PreferenceKeg.CompareType = (this._comparisonSettingsItem.CompareType - 1);
            PreferenceKeg.CompareSettingsModified = this._comparisonSettingsItem.IsDirty;

            PreferenceKeg.CompareGrid = this._comparisonSettingsItem.GridSize;
            PreferenceKeg.CompareSensitivity = this._comparisonSettingsItem.Sensitivity;
            PreferenceKeg.CompareDensity = this._comparisonSettingsItem.DensityThreshold;
            PreferenceKeg.CompareAutoAlign = this._comparisonSettingsItem.CompareAutoAlign;
            PreferenceKeg.CompareOffsetX = this._comparisonSettingsItem.CompareOffsetX;
            PreferenceKeg.CompareOffsetY = this._comparisonSettingsItem.CompareOffsetY;
            PreferenceKeg.CompareProximityRange = this._comparisonSettingsItem.ProxDetect;
            PreferenceKeg.CompareMarginIgnore = this._comparisonSettingsItem.MarginIgnore;
            PreferenceKeg.CompareRenderDPI = this._comparisonSettingsItem.Dpi;
            PreferenceKeg.CompareRenderMarkups = this._comparisonSettingsItem.RenderMarkups;

            PreferenceKeg.CompareMarkupColor = this._comparisonSettingsItem.MarkupColorInt;
            PreferenceKeg.CompareMarkupFillColor = this._comparisonSettingsItem.MarkupFillColorInt;
            // MarkupApply is stored as its integer value.
            PreferenceKeg.CompareMarkupApply = (Int32)this._comparisonSettingsItem.MarkupApply;
            PreferenceKeg.CompareMarkupOpacity = this._comparisonSettingsItem.MarkupOpacity;
            PreferenceKeg.CompareMarkupWidth = this._comparisonSettingsItem.MarkupWidth;
            PreferenceKeg.CompareMarkupCloud = this._comparisonSettingsItem.MarkupCloud;
            PreferenceKeg.CompareMarkupLock = this._comparisonSettingsItem.MarkupLock;
            PreferenceKeg.CompareMarkupSubject = this._comparisonSettingsItem.MarkupSubject;

            PreferenceKeg.CompareUseCustomSavePath = this._comparisonSettingsItem.UseCustomSavePath;
            PreferenceKeg.CompareCustomSavePath = this._comparisonSettingsItem.CustomSavePath;
            PreferenceKeg.CompareFileSuffix = this._comparisonSettingsItem.FileSuffix;
        }
    }
}
