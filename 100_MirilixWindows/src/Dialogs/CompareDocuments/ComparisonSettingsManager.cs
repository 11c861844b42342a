/*
 * Keeps the named document-comparison presets in a dictionary keyed by name, reads and writes them
 * as XML child elements, and copies settings between a preset and the flat preference values in
 * Keg. Initialize seeds three localized built-in names with one-based preset indexes, and user
 * presets are numbered after them. The UI binds to PresetItems, PresetSelected and an editable
 * clone in PresetSelectedWorkingCopy, while CurrentItem and TempItem hold separate copies for the
 * active and scratch settings. Every change to the dictionary is followed by UpdateSavedPresets so
 * the bound collections are rebuilt.
 */
#region Using statements
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs.CompareDocuments;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework.Dialogs;
#endregion

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Implements IUserSettings so it can be registered with the preference manager.
    /// RaisePropertyChanged comes from the base class, and every bound property raises it only when
    /// its reference actually changes.
    /// </summary>
    internal class ComparisonSettingsManager : WeakPropertyChangedNotifier, IComparisonSettingsManager, IUserSettings
    {
        #region Members
        public const string SETTINGS_MOD_STRING = "*";
        /// <summary>
        /// Key under which the constructor registers this instance with the preference manager.
        /// </summary>
        private const string KEY_COMPARISON_SETTINGS = "ComparisonSettings";
        /// <summary>
        /// Element name for each preset. LoadUserSettings reads it and SaveUserSettings writes it,
        /// so the two must stay the same.
        /// </summary>
        private const string KEY_COMPARISON_SETTINGS_ITEM = "ComparisonSettingsItem";
        #endregion

        /// <summary>
        /// Only builds the empty dictionary and the built-in name list. No presets exist until
        /// LoadUserSettings or Initialize fills the dictionary.
        /// </summary>
        internal ComparisonSettingsManager()
        {
            _savedConfigsDict = new Dictionary<string, ComparisonSettingsItem>();
            // Order matters: position i gives the built-in its preset index i + 1 and its defaults
            // via SetVariableDefaults(i) in Initialize, and it is also the order in which
            // SaveUserSettings writes the built-ins.
            HardCodedConfigNames = new List<string> { CoreLoc.Translated.StrCompareConfigPrintedSame, CoreLoc.Translated.StrCompareConfigPrintedDifferent, CoreLoc.Translated.StrCompareConfigScanned };

            // Registers this instance, as IUserSettings, under KEY_COMPARISON_SETTINGS.
            Redline.Core.PreferenceManager.Register(KEY_COMPARISON_SETTINGS, this, false);
        }

        /// <summary>
        /// Fills in missing built-ins, rebuilds CurrentItem from Keg, then selects a preset and
        /// overwrites its working copy with the Keg values. Entries already in the dictionary are
        /// kept, so presets loaded earlier take precedence over the built-in defaults.
        /// </summary>
        public void Initialize()
        {
            for (var i = 0; i < HardCodedConfigNames.Count(); i++)
            {
                if (!_savedConfigsDict.Keys.Contains(HardCodedConfigNames[i]))
                {
                    // TempItem serves as the scratch object for each default built here, so after
                    // the loop it refers to the last built-in that was created.
                    TempItem = new ComparisonSettingsItem(i + 1, HardCodedConfigNames[i]);
                    TempItem.SetVariableDefaults(i);
                    _savedConfigsDict[HardCodedConfigNames[i]] = TempItem;
                }
            }
            // Keg holds the name of the last used configuration. If that name is still a known
            // preset, CurrentItem takes that preset's index.
            if (_savedConfigsDict.Keys.Contains(Keg.CompareConfigName))
            {
                var presetIndex = _savedConfigsDict[Keg.CompareConfigName].PresetIndex;

                // A modified configuration is not restored from the saved preset. A fresh item
                // with the same name and index is created and flagged dirty instead.
                if (Keg.CompareSettingsModified)
                {
                    CurrentItem = new ComparisonSettingsItem(presetIndex, Keg.CompareConfigName);
                    CurrentItem.IsDirty = true;
                }
                else
                {
                    CurrentItem = _savedConfigsDict[Keg.CompareConfigName].Clone() as ComparisonSettingsItem;
                }
            }
            else
            {
                // Keg stores the index zero-based, and SaveCurrentSettingsToPrefKeg writes
                // PresetIndex - 1. For example, a stored 1 becomes index 2. With three entries, a
                // stored 5 becomes 6, which exceeds the count and falls back to 0.
                var presetIndex = Keg.ComparePresetIndex + 1;
                if (_savedConfigsDict.Count < presetIndex)
                {
                    presetIndex = 0;
                }
                CurrentItem = new ComparisonSettingsItem(presetIndex);
                // Every saved item whose index matches gets its name saved into CurrentItem. If
                // several match, the last one visited wins.
                foreach(var item in _savedConfigsDict.Values)
                {
                    if(item.PresetIndex == presetIndex)
                    {
                        CurrentItem.Save(item.Name);
                    }
                }
            }

            UpdateSavedPresets();

            var preset = Keg.CompareConfigName;
            // Selection prefers the preset named in Keg and otherwise takes the first rebuilt
            // item. The PresetSelected setter ignores null, so an empty list leaves no selection.
            if (_savedConfigsDict.TryGetValue(preset, out ComparisonSettingsItem parsedPreset))
            {
                PresetSelected = parsedPreset;
            }
            else
            {
                PresetSelected = PresetItems.FirstOrDefault();
            }

            // The setter recorded the preset itself as the previous one on the first assignment.
            // Setting it again here makes that explicit for DeletePreset's fallback.
            PresetSelectedPreviously = PresetSelected;
            // Runs after the setter's Clone, so the working copy shows the last values written to
            // Keg, not the preset's stored values.
            UpdateWorkingCopy();
            RaisePropertyChanged(nameof(PresetSelectedWorkingCopy));
        }

        /// <summary>
        /// Iterates over a snapshot because RemoveItem changes the dictionary. Each removal also
        /// rebuilds the lists and reselects the first item.
        /// </summary>
        public void ClearAllNonHardcodedConfigs()
        {
            foreach (var key in _savedConfigsDict.Keys.ToList())
            {
                if (!HardCodedConfigNames.Contains(key))
                {
                    RemoveItem(key);
                }
            }
        }
        /// <summary>
        /// Reads in two passes so built-ins get the lowest indexes. The first pass accepts only
        /// built-in names, numbering them from 1 in XML order and marking them hardcoded. The
        /// second pass adds every other name not already present. Duplicate names keep their first
        /// occurrence.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            var compSettingsItems = pXel.Elements(KEY_COMPARISON_SETTINGS_ITEM);
            if (compSettingsItems != null)
            {
                var i = 1;
                foreach (var item in compSettingsItems)
                {
                    // The counter i goes to FromXML and advances only when an item is accepted.
                    var newItem = ComparisonSettingsItem.FromXML(item, i);
                    if (newItem != null && HardCodedConfigNames.Contains(newItem.Name) && !_savedConfigsDict.Keys.Contains(newItem.Name))
                    {
                        newItem.IsHardcoded = true;
                        _savedConfigsDict[newItem.Name] = newItem;
                        i++;
                    }
                }

                // Reserves slots for all built-ins even if some were absent from the XML. For
                // example, if two built-ins were read, i is 3 and is raised to 4, so the first
                // user preset gets 4.
                if (i < HardCodedConfigNames.Count + 1)
                {
                    i = HardCodedConfigNames.Count + 1;
                }

                // FromXML runs again for every element. Built-ins added in the first pass are
                // skipped because their names are already keys.
                foreach (var item in compSettingsItems)
                {
                    var newItem = ComparisonSettingsItem.FromXML(item, i);
                    if (newItem != null && !_savedConfigsDict.Keys.Contains(newItem.Name))
                    {
                        _savedConfigsDict[newItem.Name] = newItem;
                        i++;
                    }
                }
            }

            UpdateSavedPresets();
        }

        /// <summary>
        /// Writes built-ins first, in HardCodedConfigNames order, so a later LoadUserSettings gives
        /// them indexes 1 to 3 in that order. All other named presets follow.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // Copies the items in Presets back into the dictionary first, so entries added to that
            // public collection are persisted too.
            SavePresetsToSavedItemsDict();
            foreach (var name in HardCodedConfigNames)
            {
                if (_savedConfigsDict.Keys.Contains(name))
                {
                    var item = _savedConfigsDict[name];
                    if (item != null)
                    {
                        pXmlTextWriter.WriteStartElement(KEY_COMPARISON_SETTINGS_ITEM);
                        item.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }

            foreach (var name in _savedConfigsDict.Keys)
            {
                // Entries with an empty name and built-ins are skipped, the built-ins because the
                // first loop already wrote them.
                if (name != "" && !HardCodedConfigNames.Contains(name))
                {
                    var item = _savedConfigsDict[name];
                    if (item != null)
                    {
                        pXmlTextWriter.WriteStartElement(KEY_COMPARISON_SETTINGS_ITEM);
                        item.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces or adds each entry by name. A preset that is not a ComparisonSettingsItem
        /// becomes null through the cast, and SaveUserSettings skips null entries.
        /// </summary>
        private void SavePresetsToSavedItemsDict()
        {
            foreach (var preset in Presets)
            {
                if (_savedConfigsDict.ContainsKey(preset.Name))
                {
                    _savedConfigsDict[preset.Name] = preset as ComparisonSettingsItem;
                }
                else
                {
                    _savedConfigsDict.Add(preset.Name, preset as ComparisonSettingsItem);
                }
            }
            UpdateSavedPresets();
        }
        /// <summary>
        /// The active settings, replaced by clones in SetItem, CloneCurrentFromTemp and Initialize,
        /// so edits never reach the dictionary entries.
        /// </summary>
        public ComparisonSettingsItem CurrentItem { get; private set; }
        /// <summary>
        /// Scratch settings that SaveItem names and stores. It must be set, by Initialize, SetItem
        /// or CloneTempFromCurrent, before SaveItem runs.
        /// </summary>
        public ComparisonSettingsItem TempItem { get; private set; }
        public List<string> HardCodedConfigNames { get; }
        /// <summary>
        /// Returns a new list on each call, so callers may modify it without affecting the
        /// dictionary.
        /// </summary>
        public List<string> ComparisonSettingsItemNames
        {
            get
            {
                List<string> ret = new List<string>();
                ret.AddRange(_savedConfigsDict.Keys);
                return ret;
            }
        }

        public ObservableCollection<IComparisonSettingsModel> Presets
        {
            get
            {
                // Presets is built from the dictionary on first access and rebuilt after
                // UpdateSavedPresets clears it on every change.
                if (_presets == null)
                {
                    _presets = new ObservableCollection<IComparisonSettingsModel>(_savedConfigsDict.Values);
                }
                return _presets;
            }
        }

        /// <summary>
        /// Always assigns a new collection, so PresetItems raises its change event even when the
        /// contents are unchanged. Clearing _presets makes the next Presets access rebuild it.
        /// </summary>
        private void UpdateSavedPresets()
        {
            PresetItems = new ObservableCollection<IComparisonSettingsModel>(_savedConfigsDict.Values);
            _presets = null;
        }


        /// <summary>
        /// Items are the dictionary's own values, not copies, so selecting one and editing it
        /// through PresetSelected changes the stored preset.
        /// </summary>
        public ObservableCollection<IComparisonSettingsModel> PresetItems
        {
            get => _presetItems;
            private set
            {
                if (!ReferenceEquals(value, _presetItems))
                {
                    _presetItems = value;
                    RaisePropertyChanged(nameof(PresetItems));
                }
            }
        }
        ObservableCollection<IComparisonSettingsModel> _presetItems = null;

        //SelectedPreset
        private IComparisonSettingsModel PresetSelectedPreviously
        {
            get;
            set;
        }

        /// <summary>
        /// The setter ignores null and the current reference. Otherwise it remembers the old
        /// selection and clears its IsActive flag, activates the new one, replaces the working copy
        /// with a clone, and lets the preset compare itself against that clone.
        /// </summary>
        public IComparisonSettingsModel PresetSelected
        {
            get
            {
                return _presetSelected;
            }
            set
            {
                if (value != null && !ReferenceEquals(value, _presetSelected))
                {
                    // On the first assignment there is no old selection, so the new value is also
                    // recorded as the previous one.
                    if (_presetSelected == null)
                    {
                        PresetSelectedPreviously = value;
                    }
                    else
                    {
                        PresetSelectedPreviously = _presetSelected;
                        PresetSelectedPreviously.IsActive = false;
                    }
                    _presetSelected = value;
                    _presetSelected.IsActive = true;
                    PresetSelectedWorkingCopy = value.Clone();
                    PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                    RaisePropertyChanged(nameof(PresetSelected));
                }
            }
        }
        IComparisonSettingsModel _presetSelected = null;
        IComparisonSettingsModel _presetSelectedWorkingCopy = null;
        /// <summary>
        /// The editable copy bound to the dialog. Changing it leaves the selected preset untouched
        /// until SavePreset stores a clone.
        /// </summary>
        public IComparisonSettingsModel PresetSelectedWorkingCopy
        {
            get => _presetSelectedWorkingCopy;
            set
            {
                if (!ReferenceEquals(value, _presetSelectedWorkingCopy))
                {
                    _presetSelectedWorkingCopy = value;
                    RaisePropertyChanged(nameof(PresetSelectedWorkingCopy));
                }
            }
        }

        /// <summary>
        /// Exposes CurrentItem. Values that are not ComparisonSettingsItem instances are ignored
        /// without notice.
        /// </summary>
        public IComparisonSettingsModel Active
        {
            get
            {
                return CurrentItem;
            }
            set
            {
                if (value is ComparisonSettingsItem pCI && !ReferenceEquals(CurrentItem, pCI))
                {
                    CurrentItem = pCI;
                    RaisePropertyChanged(nameof(Active));
                }
            }
        }
        /// <summary>
        /// Asks for a name and stores a clone of TempItem under it. Returns false if the dialog is
        /// cancelled. pAdded reports whether the name is new, and pRtnName holds the chosen name.
        /// </summary>
        internal bool SaveItem(System.Windows.Forms.IWin32Window pOwner, string pName, int pIndex, out bool pAdded, out string pRtnName)
        {
            pRtnName = null;
            pAdded = false;
            pOwner = pOwner ?? Redline.Core.ParentWindow;
            using DialogSaveName dcs = new DialogSaveName();
            dcs.SetSaveSettingList(CoreLoc.Translated.StrSaveDocumentComparisonSettings, CoreLoc.Translated.StrSaveDocumentComparisonSettingsAs, new List<string>(_savedConfigsDict.Keys), pName, false, true);
            if (dcs.ShowDialog(pOwner) == System.Windows.Forms.DialogResult.OK)
            {
                pRtnName = dcs.SaveName;
                pAdded = !_savedConfigsDict.ContainsKey(pRtnName);
                if (pAdded)
                {
                    // A new name takes the next slot after all existing entries. For example, with
                    // five entries it gets 6. An existing name keeps the index the caller passed.
                    pIndex = _savedConfigsDict.Count + 1;
                }
                TempItem.Save(pRtnName, pIndex);
                // The dictionary stores a clone so later edits to TempItem do not change the
                // stored preset.
                _savedConfigsDict[pRtnName] = TempItem.Clone() as ComparisonSettingsItem;
                UpdateSavedPresets();
                // Only a newly added name is selected. Overwriting an existing name leaves the
                // current selection as it is.
                if (pAdded)
                {
                    PresetSelected = PresetItems.FirstOrDefault(p => string.Equals(p.Name, dcs.SaveName));
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Saves the working copy under a name chosen in the dialog, then selects the stored clone.
        /// Returns false if the dialog is cancelled or the working copy is of an unexpected type.
        /// </summary>
        internal bool SavePreset(string pNewName)
        {
            if (!(PresetSelectedWorkingCopy is ComparisonSettingsItem sci))
            {
                PDFUtil.Report.DebugBreak(nameof(ComparisonSettingsManager), "Unexpected interface instance: IComparisonSettingsModel");
                return false;
            }

            using DialogSaveName dcs = new DialogSaveName();
            dcs.SetSaveSettingList(CoreLoc.Translated.StrSaveDocumentComparisonSettings, CoreLoc.Translated.StrSaveDocumentComparisonSettingsAs, _savedConfigsDict.Keys.ToList(), pNewName, false, true);
            if (dcs.ShowDialog(Redline.Core.ParentWindow) == System.Windows.Forms.DialogResult.OK)
            {
                var presetIndex = -1;
                var newName = dcs.SaveName;
                // A new name gets index Count + 1. An existing name keeps the working copy's own
                // index.
                var isNew = !_savedConfigsDict.ContainsKey(newName);
                if (isNew)
                {
                    presetIndex = _savedConfigsDict.Count + 1;
                }
                else
                {
                    presetIndex = sci.PresetIndex;
                }

                // Locking applies only when a built-in working copy is saved over an existing
                // name.
                var shouldLock = !isNew && sci.IsHardcoded;

                sci.Update(newName, presetIndex, shouldLock);

                _savedConfigsDict[newName] = sci.Clone() as ComparisonSettingsItem;
                UpdateSavedPresets();
                // PresetItems was rebuilt from the new clone, so the found item is a new
                // reference. The setter therefore runs and creates a fresh working copy.
                PresetSelected = PresetItems.FirstOrDefault(p => string.Equals(p.Name, newName));
                return true;
            }
            return false;
        }

        /// <summary>
        /// In advanced mode, TempItem takes a clone of the named preset, except when pIndex is 0,
        /// in which case TempItem is left unchanged. Otherwise CurrentItem takes the clone.
        /// </summary>
        internal void SetItem(int pIndex, string pName, bool pAdvanced)
        {
            try
            {
                if (pAdvanced)
                {
                    if (pIndex != 0)
                    {
                        TempItem = _savedConfigsDict[pName].Clone() as ComparisonSettingsItem;
                    }
                }
                else
                {
                    CurrentItem = _savedConfigsDict[pName].Clone() as ComparisonSettingsItem;
                }
            }
            catch (Exception ex)
            {
                // A name that is not in the dictionary throws KeyNotFoundException. The exception
                // is reported here and the items are left as they were.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Removing a name that is not present changes nothing but still rebuilds the lists.
        /// </summary>
        internal void RemoveItem(string pName)
        {
            try
            {
                _savedConfigsDict.Remove(pName);
                UpdateSavedPresets();
                // If the list is now empty, FirstOrDefault returns null, which the setter ignores.
                PresetSelected = PresetItems.FirstOrDefault();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Removes the selected user preset and picks a replacement. Returns true only when a new
        /// selection is made, in which case its name is written to Keg. It does not renumber
        /// indexes; FixTypesAfterDelete does that separately.
        /// </summary>
        internal bool DeletePreset()
        {
            if (PresetSelected.IsHardcoded)
            {
                PDFUtil.Report.DebugBreak(nameof(ComparisonSettingsManager), "Hardcoded preset " + PresetSelected.Name + " could not be deleted");
                return false;
            }

            if (!_savedConfigsDict.TryGetValue(PresetSelected.Name, out ComparisonSettingsItem comparisonPreset) || comparisonPreset == null)
            {
                PDFUtil.Report.DebugBreak(nameof(ComparisonSettingsManager), "Unable to delete preset " + PresetSelected.Name + ". No preset with this name");
                return false;
            }

            var removedSelection = false;
            // Index of the slot just before the deleted preset. Deleting index 5 makes 4 the
            // second fallback.
            var prevIndex = comparisonPreset.PresetIndex - 1;

            _savedConfigsDict.Remove(PresetSelected.Name);
            UpdateSavedPresets();

            // Fallback order: the preset selected before this one, then the preset at the lower
            // index, then the first item. After the switch, the setter records the deleted preset
            // as the previous one.
            if (PresetItems.Contains(PresetSelectedPreviously))
            {
                PresetSelected = PresetSelectedPreviously;
                removedSelection = true;
            }
            else if (_savedConfigsDict.Values.Any(p => p.PresetIndex == prevIndex))
            {
                PresetSelected = _savedConfigsDict.Values.First(p => p.PresetIndex == prevIndex);
                removedSelection = true;
            }
            else if (PresetItems.Any())
            {
                PresetSelected = PresetItems.First();
                removedSelection = true;
            }

            if (removedSelection)
            {
                Keg.CompareConfigName = PresetSelected.Name;
            }
            return removedSelection;
        }

        /// <summary>
        /// Closes the gap left by a deletion. If index 4 was removed, presets 5 and 6 become 4 and
        /// 5, and lower indexes are unchanged.
        /// </summary>
        internal void FixTypesAfterDelete(int pRemovedIndex)
        {
            foreach (var preset in _savedConfigsDict.Values)
            {
                if (preset.PresetIndex > pRemovedIndex)
                {
                    preset.PresetIndex--;
                }
            }
        }

        /// <summary>
        /// The clone keeps edits to TempItem from reaching CurrentItem. CurrentItem must not be
        /// null.
        /// </summary>
        internal void CloneTempFromCurrent()
        {
            TempItem = CurrentItem.Clone() as ComparisonSettingsItem;
        }

        internal void CloneCurrentFromTemp()
        {
            CurrentItem = TempItem.Clone() as ComparisonSettingsItem;
        }

        /// <summary>
        /// Writes every setting of CurrentItem to Keg, including the dirty flag that Initialize
        /// reads back.
        /// </summary>
        internal void SaveCurrentSettingsToPrefKeg()
        {
            Keg.CompareConfigName = CurrentItem.Name;
            // Stored zero-based. Initialize adds 1 when it reads the value back.
            Keg.ComparePresetIndex = CurrentItem.PresetIndex - 1;
            Keg.CompareSettingsModified = CurrentItem.IsDirty;
            Keg.CompareGrid = CurrentItem.GridSize;
            Keg.CompareSensitivity = CurrentItem.Sensitivity;
            Keg.CompareDensity = CurrentItem.DensityThreshold;
            Keg.CompareAutoAlign = CurrentItem.CompareAutoAlign;
            Keg.CompareOffsetX = CurrentItem.CompareOffsetX;
            Keg.CompareOffsetY = CurrentItem.CompareOffsetY;
            Keg.CompareProximityRange = CurrentItem.ProxDetect;
            Keg.CompareMarginIgnore = CurrentItem.MarginIgnore;
            Keg.CompareRenderDPI = CurrentItem.Dpi;
            Keg.CompareIncludeFlattenedMarkups = CurrentItem.IncludeFlattenedMarkups;
            Keg.CompareRenderMarkups = CurrentItem.RenderMarkups;
            Keg.CompareMarkupColor = CurrentItem.MarkupColorInt;
            Keg.CompareMarkupFillColor = CurrentItem.MarkupFillColorInt;
            Keg.CompareMarkupApply = (int)CurrentItem.MarkupApply;
            Keg.CompareBatchMarkupApply = (int)CurrentItem.BatchMarkupApply;
            Keg.CompareMarkupFillOpacity = CurrentItem.MarkupFillOpacity;
            Keg.CompareMarkupLineOpacity = CurrentItem.MarkupLineOpacity;
            Keg.CompareMarkupWidth = CurrentItem.MarkupWidth;
            Keg.CompareMarkupCloud = CurrentItem.MarkupCloud;
            Keg.CompareMarkupLock = CurrentItem.MarkupLock;
            Keg.CompareMarkupSubject = CurrentItem.MarkupSubject;
            Keg.CompareUseCustomSavePath = CurrentItem.UseCustomSavePath;
            Keg.CompareCustomSavePath = CurrentItem.CustomSavePath;
            Keg.CompareFileSuffix = CurrentItem.FileSuffix;
        }

        /// <summary>
        /// The reverse of SaveCurrentSettingsToPrefKeg, applied to the working copy. It requires a
        /// non-null working copy and leaves its name and preset index as cloned from the selected
        /// preset.
        /// </summary>
        private void UpdateWorkingCopy()
        {
            PresetSelectedWorkingCopy.GridSize = Keg.CompareGrid;
            PresetSelectedWorkingCopy.Sensitivity = Keg.CompareSensitivity;
            PresetSelectedWorkingCopy.DensityThreshold = Keg.CompareDensity;
            PresetSelectedWorkingCopy.CompareAutoAlign = Keg.CompareAutoAlign;
            PresetSelectedWorkingCopy.CompareOffsetX = Keg.CompareOffsetX;
            PresetSelectedWorkingCopy.CompareOffsetY = Keg.CompareOffsetY;
            PresetSelectedWorkingCopy.ProxDetect = Keg.CompareProximityRange;
            PresetSelectedWorkingCopy.MarginIgnore = Keg.CompareMarginIgnore;
            PresetSelectedWorkingCopy.Dpi = Keg.CompareRenderDPI;
            PresetSelectedWorkingCopy.IncludeFlattenedMarkups = Keg.CompareIncludeFlattenedMarkups;
            PresetSelectedWorkingCopy.RenderMarkups = Keg.CompareRenderMarkups;
            PresetSelectedWorkingCopy.MarkupColorInt = Keg.CompareMarkupColor;
            PresetSelectedWorkingCopy.MarkupFillColorInt = Keg.CompareMarkupFillColor;
            PresetSelectedWorkingCopy.MarkupApply = (MarkupApplyEnu)Keg.CompareMarkupApply;
            PresetSelectedWorkingCopy.MarkupFillOpacity = Keg.CompareMarkupFillOpacity;
            PresetSelectedWorkingCopy.MarkupLineOpacity = Keg.CompareMarkupLineOpacity;
            PresetSelectedWorkingCopy.MarkupWidth = Keg.CompareMarkupWidth;
            PresetSelectedWorkingCopy.MarkupCloud = Keg.CompareMarkupCloud;
            PresetSelectedWorkingCopy.MarkupLock = Keg.CompareMarkupLock;
            PresetSelectedWorkingCopy.MarkupSubject = Keg.CompareMarkupSubject;
            PresetSelectedWorkingCopy.UseCustomSavePath = Keg.CompareUseCustomSavePath;
            PresetSelectedWorkingCopy.CustomSavePath = Keg.CompareCustomSavePath;
            PresetSelectedWorkingCopy.FileSuffix = Keg.CompareFileSuffix;
        }

        /// <summary>
        /// Writes the working copy to Keg. Markup apply, file suffix and batch markup apply are
        /// written only when listed in pAdditionalFieldsToSave. The dirty flag is not written.
        /// </summary>
        internal void SaveCurrentSettingsToPrefKeg(List<CompareDocumentsSettingsViewModel.CompareDocsSettings> pAdditionalFieldsToSave)
        {
            // A direct cast, so the working copy must be a non-null ComparisonSettingsItem.
            var workingCopy = (ComparisonSettingsItem)PresetSelectedWorkingCopy;

            if (pAdditionalFieldsToSave.Contains(CompareDocumentsSettingsViewModel.CompareDocsSettings.MarkupApply))
            {
                Keg.CompareMarkupApply = (int)workingCopy.MarkupApply;
            }

            if (pAdditionalFieldsToSave.Contains(CompareDocumentsSettingsViewModel.CompareDocsSettings.FilenameSuffix))
            {
                Keg.CompareFileSuffix = workingCopy.FileSuffix;
            }

            if (pAdditionalFieldsToSave.Contains(CompareDocumentsSettingsViewModel.CompareDocsSettings.BatchMarkupApply))
            {
                Keg.CompareBatchMarkupApply = (int)workingCopy.BatchMarkupApply;
            }

            Keg.CompareConfigName = workingCopy.Name;
            Keg.ComparePresetIndex = workingCopy.PresetIndex - 1;
            Keg.CompareGrid = workingCopy.GridSize;
            Keg.CompareSensitivity = workingCopy.Sensitivity;
            Keg.CompareDensity = workingCopy.DensityThreshold;
            Keg.CompareAutoAlign = workingCopy.CompareAutoAlign;
            Keg.CompareOffsetX = workingCopy.CompareOffsetX;
            Keg.CompareOffsetY = workingCopy.CompareOffsetY;
            Keg.CompareProximityRange = workingCopy.ProxDetect;
            Keg.CompareMarginIgnore = workingCopy.MarginIgnore;
            Keg.CompareRenderDPI = workingCopy.Dpi;
            Keg.CompareIncludeFlattenedMarkups = workingCopy.IncludeFlattenedMarkups;
            Keg.CompareRenderMarkups = workingCopy.RenderMarkups;
            Keg.CompareMarkupColor = workingCopy.MarkupColorInt;
            Keg.CompareMarkupFillColor = workingCopy.MarkupFillColorInt;
            Keg.CompareMarkupFillOpacity = workingCopy.MarkupFillOpacity;
            Keg.CompareMarkupLineOpacity = workingCopy.MarkupLineOpacity;
            Keg.CompareMarkupWidth = workingCopy.MarkupWidth;
            Keg.CompareMarkupCloud = workingCopy.MarkupCloud;
            Keg.CompareMarkupLock = workingCopy.MarkupLock;
            Keg.CompareMarkupSubject = workingCopy.MarkupSubject;
            Keg.CompareUseCustomSavePath = workingCopy.UseCustomSavePath;
            Keg.CompareCustomSavePath = workingCopy.CustomSavePath;
        }

        /// <summary>
        /// Cloning keeps later edits in the dialog from changing pNewSettings. The setter raises
        /// the change event.
        /// </summary>
        public void ResetWorkingCopy(IComparisonSettingsModel pNewSettings)
        {
            PresetSelectedWorkingCopy = pNewSettings.Clone();
        }

        #region SavedStuff
        /// <summary>
        /// The only store of presets, keyed by name. PresetItems, Presets and the XML are all built
        /// from its values.
        /// </summary>
        private readonly Dictionary<string, ComparisonSettingsItem> _savedConfigsDict;
        /// <summary>
        /// Lazy cache behind Presets. UpdateSavedPresets resets it to null.
        /// </summary>
        private ObservableCollection<IComparisonSettingsModel> _presets;

        #endregion
    }
}
