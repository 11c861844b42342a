/*
 * Backs the advanced document-comparison settings dialog by mirroring each field of the comparison
 * settings manager's working copy into bindable properties. Each editable setter returns early on
 * an unchanged value. Otherwise it writes the new value into PresetSelectedWorkingCopy, asks
 * PresetSelected to update its modified status against that copy, and raises change notification.
 * UpdateAllValuesFromTemp pulls the working copy back into the fields when the dialog opens, when
 * defaults are restored and when the manager reports a new working copy. Opening takes a snapshot
 * of the working copy; closing either saves to preferences, if OK was pressed, or reselects the
 * initial preset and restores the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Page margin and offsets are stored in inches and converted to the chosen display unit only
    /// in their getters and setters, so switching units never changes the stored value.
    /// </summary>
    public class CompareDocumentsSettingsViewModel :WindowViewModel
    {
        /// <summary>
        /// Bounds of the color sensitivity range; ColorSensitivityToString splits the span between
        /// them into thirds.
        /// </summary>
        private const int SENSITIVITY_MAX = 250;
        private const int SENSITIVITY_MIN = 1;
        /// <summary>
        /// Control groups the caller asked to show; kept so the same list is passed as extra fields
        /// to save when the dialog closes after OK.
        /// </summary>
        private readonly List<CompareDocsSettings> _hiddenControlsShown;

        /// <summary>
        /// Set only by OnOkExecute and reset on each open; OnWindowClosing uses it to choose
        /// between saving and discarding.
        /// </summary>
        private bool _changesAccepted = false;
        private int _colorSensitivity;
        private string _colorSensitivityText;
        private int _dpiSelected;
        private string _filenameSuffix;
        private BBColor _fillColor;
        private int _fillOpacity;
        private float _gridSize;
        private bool _includeFlattenedMarkups;
        private bool _includeMarkups;
        /// <summary>
        /// Clone of the working copy taken when the dialog opens, paired with the name of the
        /// preset it came from; DiscardChanges uses both to undo edits made in the dialog.
        /// </summary>
        private IComparisonSettingsModel _initialSettings;
        private string _initialSettingsName;
        private bool _isAutoAlignToDrawingFrame;
        private bool _isMarkupCloud;
        private bool _isMarkupLocked;
        private BBColor _outlineColor;
        private int _outlineOpacity;
        private float _outlineWidth;
        /// <summary>
        /// Held in inches whatever display unit is selected.
        /// </summary>
        private float _pageMarginInch;
        private float _pageOffsetXinch;
        private float _pageOffsetYinch;
        private int _pixelDensity;
        private int _pixelProximity;
        /// <summary>
        /// Used to move lengths between inches and the selected display unit by way of points.
        /// </summary>
        private IAppUnitConverter UnitConverter => Redline.Core.UnitsManager;

        #region Properties

        /// <summary>
        /// Presets and the working copy live in the shared application manager rather than in this
        /// view model.
        /// </summary>
        private ComparisonSettingsManager SettingsManager => Revu.Application.ComparisonSettingsManager;

        /// <summary>
        /// Besides the usual sync into the working copy, also refreshes ColorSensitivityText so the
        /// category label follows the slider value.
        /// </summary>
        public int ColorSensitivity
        {
            get { return _colorSensitivity; }
            set
            {
                if (value == _colorSensitivity) return;
                _colorSensitivity = value;
                PresetSelectedWorkingCopy.Sensitivity = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
                ColorSensitivityText = ColorSensitivityToString(value);
            }
        }

        public int ColorSensitivityMax => SENSITIVITY_MAX;

        public int ColorSensitivityMin => SENSITIVITY_MIN;

        /// <summary>
        /// Set from ColorSensitivity after each change, so it always shows the category of the
        /// current sensitivity.
        /// </summary>
        public string ColorSensitivityText
        {
            get { return _colorSensitivityText; }
            set
            {
                if (value != _colorSensitivityText)
                {
                    _colorSensitivityText = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Enabled only while the selected preset is not hardcoded; its state is re-queried
        /// whenever the manager reports a new PresetSelected.
        /// </summary>
        public IBBCommand DeleteSelectedPresetCommand { get; }

        /// <summary>
        /// Fixed choices built by GenerateDpiItems.
        /// </summary>
        public ReadOnlyObservableCollection<int> DpiItems { get; }

        /// <summary>
        /// Follows the shared setter pattern: an unchanged value returns before the working copy,
        /// the modified status or notification are touched.
        /// </summary>
        public int DpiSelected
        {
            get { return _dpiSelected; }
            set
            {
                if (value == _dpiSelected) return;
                _dpiSelected = value;
                PresetSelectedWorkingCopy.Dpi = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public string FilenameSuffix
        {
            get { return _filenameSuffix; }
            set
            {
                if (value == _filenameSuffix) return;
                _filenameSuffix = value;
                PresetSelectedWorkingCopy.FileSuffix = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public BBColor FillColor
        {
            get { return _fillColor; }
            set
            {
                if (value == _fillColor)
                    return;
                _fillColor = value;
                PresetSelectedWorkingCopy.MarkupFillColorInt = value.ColorInt;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public int FillOpacity
        {
            get { return _fillOpacity; }
            set
            {
                if (value == _fillOpacity)
                    return;
                _fillOpacity = value;
                PresetSelectedWorkingCopy.MarkupFillOpacity = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public float GridSize
        {
            get { return _gridSize; }
            set
            {
                // Float settings compare through BBMath.Equals rather than ==.
                if (BBMath.Equals(value, _gridSize)) return;
                _gridSize = value;
                PresetSelectedWorkingCopy.GridSize = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public bool IncludeFlattenedMarkups
        {
            get { return _includeFlattenedMarkups; }
            set
            {
                if (value == _includeFlattenedMarkups)
                    return;
                _includeFlattenedMarkups = value;
                PresetSelectedWorkingCopy.IncludeFlattenedMarkups = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public bool IncludeMarkups
        {
            get { return _includeMarkups; }
            set
            {
                if (value == _includeMarkups)
                    return;
                _includeMarkups = value;
                PresetSelectedWorkingCopy.RenderMarkups = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public bool IsAutoAlignToDrawingFrame
        {
            get { return _isAutoAlignToDrawingFrame; }
            set
            {
                if (value == _isAutoAlignToDrawingFrame) return;
                _isAutoAlignToDrawingFrame = value;
                PresetSelectedWorkingCopy.CompareAutoAlign = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Turned on in the constructor only when the caller's list contains BatchMarkupApply; the
        /// setter is private and nothing else changes it.
        /// </summary>
        public bool IsBatchMarkupApplyToVisible { get; private set; }

        /// <summary>
        /// True only for the two new-copy modes; it depends on MarkupApplyToSelected alone,
        /// although both markup-apply setters raise its change.
        /// </summary>
        public bool IsFilenameSuffixEnabled => MarkupApplyToSelected.Mode == MarkupApplyEnu.NewCopyDocA || MarkupApplyToSelected.Mode == MarkupApplyEnu.NewCopyDocB;

        public bool IsMarkupCloud
        {
            get { return _isMarkupCloud; }
            set
            {
                if (value == _isMarkupCloud) return;
                _isMarkupCloud = value;
                PresetSelectedWorkingCopy.MarkupCloud = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public bool IsMarkupLocked
        {
            get { return _isMarkupLocked; }
            set
            {
                if (value == _isMarkupLocked)
                    return;
                _isMarkupLocked = value;
                PresetSelectedWorkingCopy.MarkupLock = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public ReadOnlyObservableCollection<MarkupApplyToItem> MarkupApplyToItems { get; }

        /// <summary>
        /// Writes the batch mode into the working copy; value.Mode is read unguarded, so assigning
        /// null after a non-null item throws.
        /// </summary>
        public MarkupApplyToItem MarkupApplyToBatchSelected
        {
            get { return _markupApplyToBatchSelected; }
            set
            {
                if (value == _markupApplyToBatchSelected) return;
                _markupApplyToBatchSelected = value;
                PresetSelectedWorkingCopy.BatchMarkupApply = value.Mode;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsFilenameSuffixEnabled));
            }
        }

        /// <summary>
        /// Same as the batch variant but writes MarkupApply; null is not accepted here either.
        /// </summary>
        public MarkupApplyToItem MarkupApplyToSelected
        {
            get { return _markupApplyToSelected; }
            set
            {
                if (value == _markupApplyToSelected) return;
                _markupApplyToSelected = value;
                PresetSelectedWorkingCopy.MarkupApply = value.Mode;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsFilenameSuffixEnabled));
            }
        }

        public string MarkupSubject
        {
            get { return _markupSubject; }
            set
            {
                if (value == _markupSubject)
                    return;
                _markupSubject = value;
                PresetSelectedWorkingCopy.MarkupSubject = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public BBColor OutlineColor
        {
            get { return _outlineColor; }
            set
            {
                if (value == _outlineColor) return;
                _outlineColor = value;
                PresetSelectedWorkingCopy.MarkupColorInt = value.ColorInt;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public int OutlineOpacity
        {
            get { return _outlineOpacity; }
            set
            {
                if (value == _outlineOpacity)
                    return;
                _outlineOpacity = value;
                PresetSelectedWorkingCopy.MarkupLineOpacity = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public float OutlineWidth
        {
            get { return _outlineWidth; }
            set
            {
                if (BBMath.Equals(value, _outlineWidth))
                    return;
                _outlineWidth = value;
                PresetSelectedWorkingCopy.MarkupWidth = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public ReadOnlyObservableCollection<global::Mirilix.Types.Core.LengthUnitItem> LengthUnitItems { get; }

        /// <summary>
        /// Changing a display unit leaves the inch value untouched and only raises PageMargin, so
        /// bound controls reread it converted into the new unit.
        /// </summary>
        public global::Mirilix.Types.Core.LengthUnitItem LengthUnitSelectedMargin
        {
            get { return _lengthUnitSelectedMargin; }
            set
            {
                if (value == _lengthUnitSelectedMargin) return;
                _lengthUnitSelectedMargin = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(PageMargin));
            }
        }

        public global::Mirilix.Types.Core.LengthUnitItem LengthUnitSelectedOffsetX
        {
            get { return _lengthUnitSelectedOffsetX; }
            set
            {
                if (value == _lengthUnitSelectedOffsetX) return;
                _lengthUnitSelectedOffsetX = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(PageOffsetX));
            }
        }

        public global::Mirilix.Types.Core.LengthUnitItem LengthUnitSelectedOffsetY
        {
            get { return _lengthUnitSelectedOffsetY; }
            set
            {
                if (value == _lengthUnitSelectedOffsetY) return;
                _lengthUnitSelectedOffsetY = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(PageOffsetY));
            }
        }

        /// <summary>
        /// Converts in two steps through points, so any pair of supported units needs only the
        /// converter's point conversions.
        /// </summary>
        private float ConvertFromInches(float pValue, UnitsEnu pToUnit)
        {
            float points = UnitConverter.ConvertUnitsToPoints(UnitsEnu.Inches, pValue);
            return UnitConverter.ConvertPointsToUnits(pToUnit, points);
        }

        /// <summary>
        /// Inverse of ConvertFromInches; the length setters use it so comparison and storage stay
        /// in inches.
        /// </summary>
        private float ConvertToInches(float pValue, UnitsEnu pFromUnit)
        {
            float points = UnitConverter.ConvertUnitsToPoints(pFromUnit, pValue);
            return UnitConverter.ConvertPointsToUnits(UnitsEnu.Inches, points);
        }

        /// <summary>
        /// The getter converts stored inches into the margin's selected unit; the setter converts
        /// back first and compares in inches, so entering the same length in another unit counts as
        /// unchanged.
        /// </summary>
        public float PageMargin
        {
            get { return ConvertFromInches(_pageMarginInch, LengthUnitSelectedMargin.Unit); }
            set
            {
                float converted = ConvertToInches(value, LengthUnitSelectedMargin.Unit);
                if (BBMath.Equals(converted, _pageMarginInch))
                    return;
                _pageMarginInch = converted;
                PresetSelectedWorkingCopy.MarginIgnore = converted;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Write-only entry used when loading from the working copy: it sets the inch value
        /// directly, without writing back or updating modified status, and then notifies PageMargin
        /// so the displayed value is reconverted.
        /// </summary>
        public float PageMarginInch
        {
            set
            {
                _pageMarginInch = value;
                RaisePropertyChanged(nameof(PageMargin));
            }
        }

        /// <summary>
        /// Same inch-based conversion and comparison as PageMargin, using the X offset's unit and
        /// writing CompareOffsetX.
        /// </summary>
        public float PageOffsetX
        {
            get { return ConvertFromInches(_pageOffsetXinch, LengthUnitSelectedOffsetX.Unit); }
            set
            {
                float converted = ConvertToInches(value, LengthUnitSelectedOffsetX.Unit);
                if (BBMath.Equals(converted, _pageOffsetXinch))
                    return;
                _pageOffsetXinch = converted;
                PresetSelectedWorkingCopy.CompareOffsetX = converted;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Load-only setter like PageMarginInch, for the X offset.
        /// </summary>
        public float PageOffsetXinch
        {
            set
            {
                _pageOffsetXinch = value;
                RaisePropertyChanged(nameof(PageOffsetX));
            }
        }

        /// <summary>
        /// Same as PageOffsetX but for the Y offset and CompareOffsetY.
        /// </summary>
        public float PageOffsetY
        {
            get { return ConvertFromInches(_pageOffsetYinch, LengthUnitSelectedOffsetY.Unit); }
            set
            {
                float converted = ConvertToInches(value, LengthUnitSelectedOffsetY.Unit);
                if (BBMath.Equals(converted, _pageOffsetYinch))
                    return;
                _pageOffsetYinch = converted;
                PresetSelectedWorkingCopy.CompareOffsetY = converted;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Load-only setter like PageMarginInch, for the Y offset.
        /// </summary>
        public float PageOffsetYinch
        {
            set
            {
                _pageOffsetYinch = value;
                RaisePropertyChanged(nameof(PageOffsetY));
            }
        }

        public int PixelDensity
        {
            get { return _pixelDensity; }
            set
            {
                if (value == _pixelDensity) return;
                _pixelDensity = value;
                PresetSelectedWorkingCopy.DensityThreshold = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        public int PixelProximity
        {
            get { return _pixelProximity; }
            set
            {
                if (value == _pixelProximity)
                    return;
                _pixelProximity = value;
                PresetSelectedWorkingCopy.ProxDetect = value;
                PresetSelected.UpdateModifiedStatus(PresetSelectedWorkingCopy);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pass-through to the manager; its changes surface here through
        /// SettingsManagerOnPropertyChanged.
        /// </summary>
        public ObservableCollection<IComparisonSettingsModel> PresetItems => SettingsManager.PresetItems;

        public IComparisonSettingsModel PresetSelected
        {
            get => SettingsManager.PresetSelected;
            set => SettingsManager.PresetSelected = value;
        }

        /// <summary>
        /// The editable copy that every setter writes into; the selected preset is compared against
        /// it rather than edited directly.
        /// </summary>
        public IComparisonSettingsModel PresetSelectedWorkingCopy => SettingsManager.PresetSelectedWorkingCopy;

        public IBBCommand RestoreDefaultsCommand { get; }

        public IBBCommand SaveNewPresetCommand { get; }

        public IBBCommand SavePresetCommand { get; }

        public override string Title => CoreLoc.Translated.StrAdvancedComparisonOptions;

        #endregion

        /// <summary>
        /// Shows no hidden controls.
        /// </summary>
        public CompareDocumentsSettingsViewModel() : this(new List<CompareDocsSettings>())
        {
        }

        /// <summary>
        /// Order matters: the item lists must exist before Initialize looks up units and markup
        /// modes, and SettingsManager.Initialize runs before Initialize reads the working copy.
        /// </summary>
        public CompareDocumentsSettingsViewModel(List<CompareDocsSettings> pShowHiddenControls)
        {
            MarkupApplyToItems = new ReadOnlyObservableCollection<MarkupApplyToItem>(GenerateMarkupApplyToItems());


            DpiItems = new ReadOnlyObservableCollection<int>(GenerateDpiItems());
            LengthUnitItems = new ReadOnlyObservableCollection<global::Mirilix.Types.Core.LengthUnitItem>(new ObservableCollection<global::Mirilix.Types.Core.LengthUnitItem>(LengthUnits.SupportedLengthUnits));

            DeleteSelectedPresetCommand = new RelayCommand<object>(DeleteSelectedPresetExecute, CanDeleteSelectedPreset);
            SavePresetCommand = new RelayCommand<object>(SavePresetExecute);
            SaveNewPresetCommand = new RelayCommand<object>(SaveNewPresetExecute);
            RestoreDefaultsCommand = new RelayCommand<object>(RestoreDefaultsExecute);

            // Visibility is decided once here from the caller's list; the list is kept for
            // SaveChanges on close.
            EnableHiddenControls(pShowHiddenControls);
            _hiddenControlsShown = pShowHiddenControls;

            SettingsManager.Initialize();
            Initialize();
        }

        #region Execution Methods

        /// <summary>
        /// Hardcoded presets can never be deleted.
        /// </summary>
        public bool CanDeleteSelectedPreset(object obj)
        {
            return !PresetSelected.IsHardcoded;
        }

        /// <summary>
        /// The unsubscribe pairs with the subscription renewed in OnWindowOpened, so a closed
        /// dialog stops reacting to manager changes.
        /// </summary>
        public override void OnWindowClosing(CancelEventArgs e)
        {
            if (_changesAccepted)
            {
                SaveChanges(_hiddenControlsShown);
            }
            else
            {
                DiscardChanges();
            }

            SettingsManager.PropertyChanged -= SettingsManagerOnPropertyChanged;
            base.OnWindowClosing(e);
        }

        public override void OnWindowOpened()
        {
            _changesAccepted = false;
            // Removing before adding keeps a single subscription, because Initialize already
            // subscribed in the constructor and the window may be opened more than once.
            SettingsManager.PropertyChanged -= SettingsManagerOnPropertyChanged;
            SettingsManager.PropertyChanged += SettingsManagerOnPropertyChanged;
            // Refreshes first and takes the snapshot after, so the snapshot matches what the
            // dialog shows.
            UpdateAllValuesFromTemp();
            CopyCurrentSettings();
            base.OnWindowOpened();
        }

        /// <summary>
        /// A null list becomes empty, so the manager always receives a list.
        /// </summary>
        public void SaveChanges(List<CompareDocsSettings> pAdditionalFieldsToSave)
        {
            if (pAdditionalFieldsToSave == null)
            {
                pAdditionalFieldsToSave = new List<CompareDocsSettings>();
            }

            SettingsManager.SaveCurrentSettingsToPrefKeg(pAdditionalFieldsToSave);
        }

        protected override void OnOkExecute(object obj)
        {
            // Set before the base call so that OnWindowClosing, when it runs, saves instead of
            // discarding.
            _changesAccepted = true;
            base.OnOkExecute(obj);
        }

        private string ColorSensitivityToString(float pSensitivity)
        {
            // we want 3 SensivityTypes spread across the full range of sensitivities, so we need to scale how we convert at the "thirds"
            int scale = (ColorSensitivityMax - ColorSensitivityMin) / 3;

            // Example: scale is (250 − 1) / 3 = 83 with integer division, so 50 gives the high
            // string, 100 gives medium (83 ≤ 100 < 166) and 200 gives low; lower sensitivity
            // values map to the high label.
            if (pSensitivity < scale)
                return CoreLoc.Translated.StrCameraResHigh;
            if (pSensitivity < 2 * scale)
                return CoreLoc.Translated.StrMedium;
            return CoreLoc.Translated.StrCameraResLow;
        }

        /// <summary>
        /// The name is kept apart from the clone: the name finds the preset to reselect, and the
        /// clone resets the working copy.
        /// </summary>
        private void CopyCurrentSettings()
        {
            _initialSettingsName = PresetSelectedWorkingCopy.Name;
            _initialSettings = PresetSelectedWorkingCopy.Clone();
        }

        /// <summary>
        /// Deletes only after a Yes answer in a modal warning that names the preset; any other
        /// result leaves presets untouched.
        /// </summary>
        private void DeleteSelectedPresetExecute(object obj)
        {
            var msgBox = new MessageBoxViewModel(CoreLoc.Translated.StrCompareDocuments,
                CoreLoc.Translated.StrDeleteSettings,
                string.Format(CoreLoc.Translated.StrAreYouSureDeleteSaveComparisonSettings, PresetSelected.Name),
                AlertButtons.YesNo, AlertIcons.Warning);
            var result = msgBox.DialogService.ShowModal(msgBox);
            if (result == BBDialogResult.Yes)
                SettingsManager.DeletePreset();
        }

        private void DiscardChanges()
        {
            // Matches by name with ordinal string equality.
            var preset = PresetItems.FirstOrDefault(p => string.Equals(p.Name, _initialSettingsName));
            if (preset == null)
            {
                // The initial preset is no longer in the list, so the first preset is chosen and
                // the snapshot is not restored; First throws if the list is empty.
                PresetSelected = PresetItems.First();
            }
            else
            {
                // The preset is selected first and the working copy is reset from the snapshot
                // afterwards.
                PresetSelected = preset;
                SettingsManager.ResetWorkingCopy(_initialSettings);
            }
        }

        private void EnableHiddenControls(List<CompareDocsSettings> pShowHiddenControls)
        {
            foreach (var setting in pShowHiddenControls)
            {
                // Only BatchMarkupApply changes visibility; other entries are ignored here but are
                // still passed to SaveChanges.
                if (setting == CompareDocsSettings.BatchMarkupApply)
                    IsBatchMarkupApplyToVisible = true;
            }
        }

        private ObservableCollection<int> GenerateDpiItems()
        {
            return new ObservableCollection<int>
            {
                18,
                36,
                72,
                144,
            };
        }

        /// <summary>
        /// One item per mode; UpdateAllValuesFromTemp looks modes up here with First, so a
        /// working-copy mode missing from this list throws InvalidOperationException.
        /// </summary>
        private ObservableCollection<MarkupApplyToItem> GenerateMarkupApplyToItems()
        {
            return new ObservableCollection<MarkupApplyToItem>
            {
                new MarkupApplyToItem(MarkupApplyEnu.NewCopyDocA),
                new MarkupApplyToItem(MarkupApplyEnu.NewCopyDocB),
                new MarkupApplyToItem(MarkupApplyEnu.DocAandB),
                new MarkupApplyToItem(MarkupApplyEnu.DocA),
                new MarkupApplyToItem(MarkupApplyEnu.DocB)
            };
        }

        private void Initialize()
        {
            SettingsManager.PropertyChanged += SettingsManagerOnPropertyChanged;

            // Falls back to the first supported unit and reports a debug break when the
            // application's unit is absent; First throws if no units are supported.
            var defaultLengthUnit = LengthUnitItems.First();
            if (LengthUnitItems.Any(l => l.Unit == APreferences.Keg.ApplicationUnits))
            {
                defaultLengthUnit = LengthUnitItems.First(l => l.Unit == APreferences.Keg.ApplicationUnits);
            }
            else
            {
                PDFUtil.Report.DebugBreak(nameof(CompareDocumentsSettingsViewModel), $"Default application unit {APreferences.Keg.ApplicationUnits} is not present");
            }

            // Units must be set before UpdateAllValuesFromTemp, because the length getters
            // dereference them when the inch setters raise notifications.
            LengthUnitSelectedMargin = defaultLengthUnit;
            LengthUnitSelectedOffsetX = defaultLengthUnit;
            LengthUnitSelectedOffsetY = defaultLengthUnit;

            UpdateAllValuesFromTemp();
        }

        /// <summary>
        /// Only a ComparisonSettingsItem working copy can be reset; for any other implementation
        /// the command does nothing.
        /// </summary>
        private void RestoreDefaultsExecute(object obj)
        {
            if (PresetSelectedWorkingCopy is ComparisonSettingsItem settings)
            {
                settings.ResetToDefaults();
                // Resetting changes the working copy directly, so the fields must be reloaded to
                // show the defaults.
                UpdateAllValuesFromTemp();
            }
        }

        /// <summary>
        /// Passes string.Empty instead of the selected preset's name, unlike SavePresetExecute;
        /// what name results is decided by the manager.
        /// </summary>
        private void SaveNewPresetExecute(object obj)
        {
            SettingsManager.SavePreset(string.Empty);
        }

        private void SavePresetExecute(object obj)
        {
            SettingsManager.SavePreset(PresetSelected.Name);
        }

        /// <summary>
        /// Forwards manager notifications under this view model's property names; a null event or
        /// an unlisted property name is ignored.
        /// </summary>
        private void SettingsManagerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e?.PropertyName)
            {
                case nameof(SettingsManager.PresetItems):
                    RaisePropertyChanged(nameof(PresetItems));
                    break;
                case nameof(SettingsManager.PresetSelected):
                    RaisePropertyChanged(nameof(PresetSelected));
                    DeleteSelectedPresetCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(SettingsManager.PresetSelectedWorkingCopy):
                    RaisePropertyChanged(nameof(PresetSelectedWorkingCopy));
                    // A new working copy invalidates every mirrored field, so all of them are
                    // reloaded.
                    UpdateAllValuesFromTemp();
                    break;
            }
        }

        /// <summary>
        /// Assigns through the public setters, so each changed value is written back into the
        /// working copy as the same value and the modified status is re-evaluated, while unchanged
        /// values return early; the three inch properties bypass that path.
        /// </summary>
        private void UpdateAllValuesFromTemp()
        {
            GridSize = PresetSelectedWorkingCopy.GridSize;
            ColorSensitivity = PresetSelectedWorkingCopy.Sensitivity;
            PixelDensity = PresetSelectedWorkingCopy.DensityThreshold;
            IsAutoAlignToDrawingFrame = PresetSelectedWorkingCopy.CompareAutoAlign;
            PageOffsetXinch = PresetSelectedWorkingCopy.CompareOffsetX;
            PageOffsetYinch = PresetSelectedWorkingCopy.CompareOffsetY;
            PixelProximity = PresetSelectedWorkingCopy.ProxDetect;
            DpiSelected = PresetSelectedWorkingCopy.Dpi;
            IncludeMarkups = PresetSelectedWorkingCopy.RenderMarkups;
            IncludeFlattenedMarkups = PresetSelectedWorkingCopy.IncludeFlattenedMarkups;
            PageMarginInch = PresetSelectedWorkingCopy.MarginIgnore;

            OutlineColor =  BBColor.FromArgb(PresetSelectedWorkingCopy.MarkupColorInt);
            FillColor = BBColor.FromArgb(PresetSelectedWorkingCopy.MarkupFillColorInt);
            OutlineOpacity = PresetSelectedWorkingCopy.MarkupLineOpacity;
            FillOpacity = PresetSelectedWorkingCopy.MarkupFillOpacity;
            OutlineWidth = PresetSelectedWorkingCopy.MarkupWidth;
            IsMarkupCloud = PresetSelectedWorkingCopy.MarkupCloud;
            IsMarkupLocked = PresetSelectedWorkingCopy.MarkupLock;
            MarkupSubject = PresetSelectedWorkingCopy.MarkupSubject;

            // First throws if no item carries the stored mode.
            MarkupApplyToSelected = MarkupApplyToItems.First(m => m.Mode == PresetSelectedWorkingCopy.MarkupApply);
            MarkupApplyToBatchSelected = MarkupApplyToItems.First(m => m.Mode == PresetSelectedWorkingCopy.BatchMarkupApply);

            FilenameSuffix = PresetSelectedWorkingCopy.FileSuffix;
        }

        #endregion

        #region Private Fields

        private MarkupApplyToItem _markupApplyToBatchSelected;
        private MarkupApplyToItem _markupApplyToSelected;
        private global::Mirilix.Types.Core.LengthUnitItem _lengthUnitSelectedMargin;
        private global::Mirilix.Types.Core.LengthUnitItem _lengthUnitSelectedOffsetX;
        private global::Mirilix.Types.Core.LengthUnitItem _lengthUnitSelectedOffsetY;
        private string _markupSubject;

        #endregion

        /// <summary>
        /// Names optional control groups a caller may request; the list is passed both to
        /// EnableHiddenControls and, after OK, to the manager as extra fields to save.
        /// </summary>
        public enum CompareDocsSettings
        {
            MarkupApply,
            BatchMarkupApply,
            FilenameSuffix
        }
    }
}
