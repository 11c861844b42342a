/*
 * Backs the dialog that edits one LayerModel's settings for placing a document's pages as a layer:
 * layer name and type, color, background, opacity, blend mode, page range, rotation, scale and
 * offset. Most properties read and write the shared LayerModel directly, so edits reach it at
 * once. The constructor copies the model's values into private fields, and OnWindowClosed writes
 * them back unless OK was pressed or the dialog closed to let the user pick a region.
 * ResetLayerItem refills the model from defaults chosen by the item's DLIType. Offsets are stored
 * in points and converted to the chosen unit by the Formatted members, and scale is shown relative
 * to the target page when the scale type asks for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using static Mirilix.Windows.Dialogs.PagesManagement.InsertFiles.DocumentLayerItem;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.Model.PDF.Core;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary>
    /// Edits a LayerModel in place. The snapshot taken in the constructor is the only way edits are
    /// undone, and only OnOkExecute keeps them.
    /// </summary>
    public class LayerEditViewModel : WindowViewModelWithPositionTracking
    {
        #region Constructors

        /// <summary>
        /// Takes the model to edit and subscribes to its PropertyChanged so that any model change
        /// rechecks the page range warning. It then copies every value that OnWindowClosed may
        /// restore, and builds the region and reset commands.
        /// </summary>
        public LayerEditViewModel(LayerModel pLayerModel):base(550, 425, 0.8, Revu.Application.ApplicationHandle, 100, 0)
        {
            // Starts true, so closing the window by any route other than OK restores the snapshot;
            // only OnOkExecute clears it.
            _canceled = true;


            _layerModel = pLayerModel;
            _layerModel.PropertyChanged += _layerModel_PropertyChanged;


            _pageRange = _layerModel.PageRange;
            _invalidPages = _layerModel.InvalidPages;
            _selectedFlags = _layerModel.SelectedPageRangeOption;

            _layerType = _layerModel.LayerType;
            _layerName = _layerModel.LayerName;
            _layerColor = _layerModel.LayerColor;
            _backgroundColor = _layerModel.BackgroundColor;
            // Kept as a percentage to match the Opacity property, so a model opacity of 0.75 is
            // stored as 75; OnWindowClosed divides by 100 again when restoring.
            _opacity = _layerModel.Opacity * 100.0f;
            _blendModeIndex = (int)_layerModel.BlendMode;
            // A target item gets an empty list. Any other item asks the parent for the target's
            // layer names, which feed the existing-layer choice.
            _targetLayers = _layerModel.IsTarget ? new string[] { } : _layerModel.Parent.GetTargetLayers();
            // True only for a non-target item whose document has at least one optional content
            // group. A null anywhere in the chain makes the lifted comparison null > 0, which is
            // false.
            _hasLayers = _layerModel.IsTarget ? false : _layerModel.Document?.DocCatalog?.OCProperties?.GetOCGroups().Count > 0;

            // For an existing layer, the model's LayerName holds the chosen target layer, so it
            // goes to _targetLayerName, and _layerName takes the default name in case the user
            // switches to a new layer. Otherwise the first target layer is preselected, or an
            // empty string when there are none.
            if (_layerType == LayerTypeEnum.UseExistingLayer)
            {
                _targetLayerName = _layerModel.LayerName;
                _layerName = _layerModel.DefaultLayerName;
            }
            else
            {
                if (_targetLayers?.Length > 0)
                {
                    _targetLayerName = _targetLayers[0];
                }
                else
                {
                    _targetLayerName = String.Empty;
                }
            }
            _positionExpanded = _layerModel.PositionExpanded;
            _rotation = _layerModel.Rotation;
            _scale = _layerModel.Scale;
            _scaleType = _layerModel.ScaleType;
            _xOffset = _layerModel.XOffset;
            _yOffset = _layerModel.YOffset;
            _offsetUnits = _layerModel.OffsetUnits;
            _offsetHorizontalStart = _layerModel.OffsetHorizontalStart;
            _offsetVerticalStart = _layerModel.OffsetVerticalStart;
            // The point collections are cast to arrays and kept as references. OnWindowClosed
            // assigns these same arrays back on cancel.
            _alignPoints = (BBPointF[])_layerModel.AlignPoints;
            _region = (BBPointF[])_layerModel.Region;
            _previousRegion = _region;
           
            // An empty message means no warning, because HasWarning tests this field with
            // IsNullOrEmpty.
            _warningMessage = String.Empty;

            // Both commands can always execute; what they do depends on the model's state when
            // they run.
            SelectRegionCommand= new RelayCommand<object>(SelectRegionExecute, param =>  true);

            ResetCommand = new RelayCommand<object>(ResetDefaultsExec, param =>  true);

            // Lets the OK button query OnOkCanExecute, and with it the page range check, as soon
            // as the dialog is built.
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Any model property change, including those made by this view model's own setters, reruns
        /// the page range check and updates the warning.
        /// </summary>
        private void _layerModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CheckAddLayersIntegrity();
        }

        #endregion

       #region "Public API Properties"

        /// <summary>
        /// The Reset button restores all defaults, appearance included, and then replaces the
        /// default layer name with one the parent makes unique within the document.
        /// RaisePropertyChanged(null) refreshes every binding, and the region command is
        /// re-evaluated.
        /// </summary>
        private void ResetDefaultsExec(object obj)
        {
            ResetLayerItem(true);
            LayerName = _layerModel.Parent.GetUniqueLayerName(_layerModel.Document);
            
            RaisePropertyChanged(null);
            SelectRegionCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rewrites the model from defaults chosen by item kind. A target item gets fixed neutral
        /// values, while added and overlaid items read the matching add-pages or overlay-pages
        /// preferences. When pResetAppearance is false, opacity, background, blend mode and layer
        /// color keep their current values. Any other DLIType skips the switch and only gets the
        /// shared steps at the end.
        /// </summary>
        public void ResetLayerItem(bool pResetAppearance)
        {
            DLIType lType = _layerModel.GetDLIType();
            switch (lType)
            {
                case DLIType.Target:
                    _layerModel.LayerType = LayerTypeEnum.MergeDocumentLayers;
                    if (pResetAppearance)
                    {
                        _layerModel.Opacity = 1.0f;
                        _layerModel.BackgroundColor = BBColor.Transparent;
                    }
                    _layerModel.Rotation = 0;
                    _layerModel.Scale = 1;
                    _layerModel.ScaleType = ScaleTypeEnum.RelativeToTarget;
                    _layerModel.XOffset = 0;
                    _layerModel.YOffset = 0;
                    _layerModel.OffsetUnits = OffsetUnitsEnum.Inches;
                    _layerModel.OffsetVerticalStart = OffsetVerticalStartEnum.Center;
                    _layerModel.OffsetHorizontalStart = OffsetHorizontalStartEnum.Center;
                    // If the stored active page index is past the document's last page, the
                    // selection is reset with an empty range. For example, a 3-page document with
                    // index 3 passes the test 3 <= 3.
                    if (_layerModel.Document != null && _layerModel.Document.DocCatalog.Pages.Count <= _layerModel.ActivePageIndex)
                    {
                        _layerModel.UpdateSelection(String.Empty, true);
                    }
                    // A target item always ends with a custom page range.
                    _layerModel.SelectedFlags = PageRangeFlags.Custom;
                    break;
                case DLIType.AddLayer:
                    // A preference of 0 creates a new layer unless the model forces layer import,
                    // and 1 merges the document's layers. Any other value leaves LayerType as it
                    // was.
                    switch (APreferences.Keg.LayerAddPagesLayerNameType)
                    {
                        case 0:
                            _layerModel.LayerType = _layerModel.ForceLayerImport ? LayerTypeEnum.MergeDocumentLayers : LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            _layerModel.LayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // Merging needs source layers, so a non-target document with no optional
                    // content groups falls back to creating a new layer. The ?? 0 makes a missing
                    // catalog or missing properties count as no groups.
                    if ((_layerModel.Document?.DocCatalog?.OCProperties?.GetOCGroups().Count ?? 0) == 0 && !IsTarget && _layerModel.LayerType == LayerTypeEnum.MergeDocumentLayers)
                    {
                        _layerModel.LayerType = LayerTypeEnum.CreateNewLayer;
                    }
                    if (pResetAppearance)
                    {
                        _layerModel.BlendMode = APreferences.Keg.LayerAddPagesBlendMode;
                        _layerModel.Opacity = APreferences.Keg.LayerAddPagesDefaultOpacity;
                        _layerModel.BackgroundColor = BBColor.FromArgb(APreferences.Keg.LayerAddPagesBackgroundColor);
                    }
                    _layerModel.Rotation = APreferences.Keg.LayerAddPagesRotation;
                    // The preferred scale applies only when scale adjustment is turned on in
                    // preferences; otherwise the page is placed at its natural size of 1.
                    if (APreferences.Keg.LayerAddPagesScaleAdjustment)
                    {
                        _layerModel.Scale = APreferences.Keg.LayerAddPagesScale;
                    }
                    else
                    {
                        _layerModel.Scale = 1.0f;
                    }

                    // A value of 0 selects absolute scale and 1 selects scale relative to the
                    // target. Any other value keeps the current scale type.
                    switch (APreferences.Keg.LayerAddPagesScaleRelative)
                    {
                        case 0:
                            _layerModel.ScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            _layerModel.ScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }
                    // Units must be set before the offsets, because SetXOffsetFormatted and
                    // SetYOffsetFormatted convert the preference values to points using the
                    // model's current units. For example, a preferred X of 1 in inches becomes 72
                    // points.
                    _layerModel.OffsetUnits = (OffsetUnitsEnum)(byte)APreferences.Keg.LayerAddPagesOffsetUnits;
                    SetXOffsetFormatted(APreferences.Keg.LayerAddPagesOffsetX);
                    SetYOffsetFormatted(APreferences.Keg.LayerAddPagesOffsetY);
                    _layerModel.OffsetVerticalStart = (OffsetVerticalStartEnum)(byte)APreferences.Keg.LayerAddPagesOffsetYFrom;
                    _layerModel.OffsetHorizontalStart = (OffsetHorizontalStartEnum)(byte)APreferences.Keg.LayerAddPagesOffsetXFrom;
                    // Maps the stored range preference 0, 1 and 2 to all pages, current page and
                    // custom. Other values leave SelectedFlags unchanged.
                    switch (APreferences.Keg.LayerAddPagesPageRangeType)
                    {
                        case 0:
                            _layerModel.SelectedFlags = PageRangeFlags.All;
                            break;
                        case 1:
                            _layerModel.SelectedFlags = PageRangeFlags.Current;
                            break;
                        case 2:
                            _layerModel.SelectedFlags = PageRangeFlags.Custom;
                            break;
                    }
                    break;
                // Base and normal overlay items share the overlay preferences. Unlike added
                // layers, a name type of 0 always creates a new layer and ignores
                // ForceLayerImport.
                case DLIType.OverlayBase:
                case DLIType.OverlayNormal:
                    switch (APreferences.Keg.OverlayPagesLayerNameType)
                    {
                        case 0:
                            _layerModel.LayerType = LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            _layerModel.LayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // Same fallback as for added layers: without any optional content groups in
                    // the document there is nothing to merge.
                    if ((_layerModel.Document?.DocCatalog?.OCProperties?.GetOCGroups().Count ?? 0) == 0 && !IsTarget && _layerModel.LayerType == LayerTypeEnum.MergeDocumentLayers)
                    {
                        _layerModel.LayerType = LayerTypeEnum.CreateNewLayer;
                    }
                    if (pResetAppearance)
                    {
                        _layerModel.BlendMode = APreferences.Keg.OverlayPagesBlendMode;
                        _layerModel.Opacity = APreferences.Keg.OverlayPagesDefaultOpacity;
                        _layerModel.BackgroundColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesBackgroundColor);
                    }
                    _layerModel.Rotation = APreferences.Keg.OverlayPagesRotation;
                    if (APreferences.Keg.OverlayPagesScaleAdjustment)
                    {
                        _layerModel.Scale = APreferences.Keg.OverlayPagesScale;
                    }
                    else
                    {
                        _layerModel.Scale = 1.0f;
                    }
                    switch (APreferences.Keg.OverlayPagesScaleRelative)
                    {
                        case 0:
                            _layerModel.ScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            _layerModel.ScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }
                    _layerModel.OffsetUnits = (OffsetUnitsEnum)(byte)APreferences.Keg.OverlayPagesOffsetUnits;
                    SetXOffsetFormatted(APreferences.Keg.OverlayPagesOffsetX);
                    SetYOffsetFormatted(APreferences.Keg.OverlayPagesOffsetY);
                    _layerModel.OffsetVerticalStart = (OffsetVerticalStartEnum)(byte)APreferences.Keg.OverlayPagesOffsetYFrom;
                    _layerModel.OffsetHorizontalStart = (OffsetHorizontalStartEnum)(byte)APreferences.Keg.OverlayPagesOffsetXFrom;
                    switch (APreferences.Keg.OverlayPagesPageRangeType)
                    {
                        case 0:
                            _layerModel.SelectedFlags = PageRangeFlags.All;
                            break;
                        case 1:
                            _layerModel.SelectedFlags = PageRangeFlags.Current;
                            break;
                        case 2:
                            _layerModel.SelectedFlags = PageRangeFlags.Custom;
                            break;
                    }
                    break;
            }
            // The default name is restored even when appearance is kept. ResetDefaultsExec
            // overwrites it afterwards with a unique name.
            _layerModel.LayerName = _layerModel.DefaultLayerName;
            if (pResetAppearance)
            {
                _layerModel.LayerColor = _layerModel.DefaultLayerColor;
            }
            // Clearing the region makes SelectRegionText offer region selection again.
            _layerModel.AlignPoints = null;
            _layerModel.Region = null;

            RaisePropertyChanged(null);
        }

        public LayersAddViewModel Parent
        {
            get { return _layerModel?.Parent; }
        }

        /// <summary>
        /// Sets or clears the invalid page range warning and returns true when no warning remains.
        /// An empty page list and the model's InvalidPages flag both count as invalid. It runs on
        /// every model property change and as the OK button's can-execute test.
        /// </summary>
        internal bool CheckAddLayersIntegrity()
        {
            if (_layerModel.Pages.Count == 0 || _layerModel.InvalidPages)
            {
                WarningMessage = CoreLoc.Translated.StrInvalidPageRange;
            }
            else
            {
                WarningMessage = String.Empty;
            }
            return !HasWarning;
        }


        /// <summary>
        /// Toggles the region. With no region, the parent is switched to region picking and the
        /// dialog closes with the Help result, which OnWindowClosed treats as not canceled, so the
        /// edits survive while the user picks on the page. With a region already set, the region is
        /// cleared.
        /// </summary>
        private void SelectRegionExecute(object obj)
        {
            if (_layerModel.Region == null)
            {
                _previousRegion = _layerModel.Region;
                this._layerModel.Parent.PickPointsInteraction = LayersAddViewModel.PickPointsInteractionEnum.SelectRegion;
                RequestClose(BBDialogResult.Help);
            }
            else
            {
                _layerModel.Region = null;
            }
            // The button caption depends on whether a region exists, so it is refreshed after
            // either branch.
            RaisePropertyChanged("SelectRegionText");
        }



        /// <summary>
        /// Offers to select a region when none is set and to clear it otherwise.
        /// </summary>
        public string SelectRegionText
        {
            get { return _layerModel.Region == null ? CoreLoc.Translated.StrSelectRegion : CoreLoc.Translated.StrClearRegion; }
        }
        public IBBCommand SelectRegionCommand { get; }
        public IBBCommand ResetCommand { get; }

        public override string Title
        {
            get { return CoreLoc.Translated.StrEditLayer; }
        }

        /// <summary>
        /// Derived from _warningMessage, which is why the WarningMessage setter also raises
        /// HasWarning.
        /// </summary>
        public bool HasWarning => !string.IsNullOrEmpty(_warningMessage);

        /// <summary>
        /// Notifies only on an actual change, and then for both the message and HasWarning.
        /// </summary>
        public string WarningMessage
        {
            get { return _warningMessage; }
            set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;
                    RaisePropertyChanged();
                    RaisePropertyChanged("HasWarning");
                }
            }
        }

        public LayerModel LayerModel => _layerModel;

        /// <summary>
        /// The tooltip shows the full stored file name, while FileName below shows only its last
        /// path segment through Path.GetFileName.
        /// </summary>
        public String FileNameToolTip => _layerModel.FileName;

        public String FileName => Path.GetFileName(_layerModel.FileName);

        /// <summary>
        /// Compares items by reference, so a different item instance with the same values still
        /// counts as a change. Each change also re-evaluates the OK button.
        /// </summary>
        public DropDownItem<PageRangeFlags> SelectedPageRangeOption
        {
            get { return _layerModel.SelectedPageRangeOption; }
            set
            {
                if (!ReferenceEquals(_layerModel.SelectedPageRangeOption, value))
                {
                    _layerModel.SelectedPageRangeOption = value;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<DropDownItem<PageRangeFlags>> PageRangeChoices => _layerModel.PageRangeChoices;

        /// <summary>
        /// Stores the raw text first. UpdateDropDownChoiceAndSelectedFlags then matches it to a
        /// drop-down item and replaces it with the model's normalised selection text.
        /// </summary>
        public string PageRange
        {
            get { return _layerModel.PageRange; }
            set
            {
                if (value != _layerModel.PageRange)
                {
                    _layerModel.PageRange = value;
                    RaisePropertyChanged();
                    UpdateDropDownChoiceAndSelectedFlags(_layerModel.PageRange);
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Shows "0" when there is no document or no page collection.
        /// </summary>
        public String NumberOfPages => (_layerModel?.Document?.Pages?.Count ?? 0).ToString();

        /// <summary>
        /// Matches typed range text to a drop-down item by its display text. Text that starts with
        /// the all-pages or current-view label falls back to the all-pages item, and any other text
        /// falls back to the custom item. For example, text such as 1-3 that equals no item's
        /// display text and starts with neither label selects the custom item and is then passed to
        /// UpdateSelection.
        /// </summary>
        protected void UpdateDropDownChoiceAndSelectedFlags(String pPageRange)
        {
            var lFlag = PageRangeChoices.FirstOrDefault(e => e.DisplayValue == pPageRange);
            
            // move on if the specified page range matches exactly with what's in the drowpdown
            if (lFlag != null)
            {
                SelectedPageRangeOption = lFlag;
            }
            // we don't appear to have a match but this is one of the all pages or current view options
            // even if it's not an exact match we probably want to just default to these as is instead
            // of going to custom. An example is secondary languages for all pages or current view shift the drops around.
            else if (pPageRange.StartsWith(CoreLoc.Translated.StrAllPages) || pPageRange.StartsWith(CoreLoc.Translated.StrCurrentView))
            {
                // search for the drop down by flag value, DO NOT STORE THIS VALUE. It may be null and 'unavailable' 
                // in this version if we were previously failing on the custom option. if we try to set the page range
                // without first checking for null we would cause an exception setting it to null.
                lFlag = PageRangeChoices.FirstOrDefault(e => e.Value == PageRangeFlags.All);

                if (lFlag != null)
                {
                    // Assigning PageRange re-enters this method through the setter with the item's
                    // exact display text, which then matches in the first branch. The return skips
                    // a second UpdateSelection here, because the re-entered call already did it.
                    PageRange = lFlag.DisplayValue;
                    return;
                }
            }
            // it may be lame or it may be great, it's whatever but this hack makes the drop down reselect to custom when the page range is nonsense or 'blank'
            else
            {
                SelectedPageRangeOption = PageRangeChoices.FirstOrDefault(e => e.Value == PageRangeFlags.Custom);
            }

            // Runs on every branch that did not re-enter above, so the stored range text is always
            // the normalised result of UpdateSelection rather than the raw input.
            _layerModel.PageRange = _layerModel.UpdateSelection(pPageRange, false);

        }

        /// <summary>
        /// Exposes the layer type to the UI as an integer, compared and converted through byte.
        /// Switching to an existing layer loads the remembered target layer name, or else the first
        /// target layer, or else an empty string. Switching to a new layer restores the name
        /// captured at construction, and merging leaves the name untouched. The name, target and
        /// visibility properties are re-raised because they all derive from the type and LayerName.
        /// </summary>
        public int LayerType
        {
            get { return (byte)_layerModel.LayerType; }
            set
            {
                if ((byte)_layerModel.LayerType != (byte)value)
                {
                    _layerModel.LayerType = (LayerTypeEnum)(byte)value;
                    if (_layerModel.LayerType == LayerTypeEnum.UseExistingLayer)
                    {
                        if (!String.IsNullOrEmpty(_targetLayerName))
                        {
                            _layerModel.LayerName = _targetLayerName;
                        }
                        else
                        {
                            if (_targetLayers?.Length > 0)
                            {
                                _layerModel.LayerName = _targetLayers[0];
                            }
                            else
                            {
                                _layerModel.LayerName = String.Empty;
                            }
                        }
                    }
                    else if (_layerModel.LayerType == LayerTypeEnum.CreateNewLayer)
                    {
                        _layerModel.LayerName = _layerName;
                    }
                    RaisePropertyChanged();
                    RaisePropertyChanged("LayerName");
                    RaisePropertyChanged("TargetLayerName");
                    RaisePropertyChanged("UseLayerName");
                    RaisePropertyChanged("UseTargetLayer");
                }
            }
        }

        public bool IsTarget
        {
            get { return _layerModel.IsTarget; }
        }

        /// <summary>
        /// True only when creating a new layer, which is when the free-text name applies.
        /// </summary>
        public bool UseLayerName
        {
            get { return _layerModel.LayerType == LayerTypeEnum.CreateNewLayer; }
        }

        /// <summary>
        /// True only when using an existing layer, which is when the target layer list applies.
        /// </summary>
        public bool UseTargetLayer
        {
            get { return _layerModel.LayerType == LayerTypeEnum.UseExistingLayer; }
        }

        public bool HasLayers => _hasLayers;

        /// <summary>
        /// True when the parent supplied at least one target layer; false for a target item, whose
        /// list is empty.
        /// </summary>
        public bool TargetHasLayers => _targetLayers?.Length > 0;

        /// <summary>
        /// For a non-target item, exactly one of IsSimpleLayerChoice and IsComplexLayerChoice is
        /// true: the simple choice applies when there are neither target layers nor document
        /// layers. Both are false for a target item.
        /// </summary>
        public bool IsSimpleLayerChoice => !IsTarget && (_targetLayers?.Length ?? 0) == 0 && !_hasLayers;

        public bool IsComplexLayerChoice => !IsTarget && (_targetLayers?.Length > 0 || _hasLayers);

        public string LayerName
        {
            get { return _layerModel.LayerName; }
            set
            {
                if (_layerModel.LayerName != value)
                {
                     _layerModel.LayerName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string[] TargetLayers => _targetLayers;

        /// <summary>
        /// Reads and writes the same model LayerName as LayerName does. UseLayerName and
        /// UseTargetLayer decide which of the two the UI presents.
        /// </summary>
        public string TargetLayerName
        {
            get { return _layerModel.LayerName; }
            set
            {
                if (_layerModel.LayerName != value)
                {
                    _layerModel.LayerName = value;
                    RaisePropertyChanged();
                }
            }
                           
        }

        /// <summary>
        /// The setter stores and notifies only when the color differs from the current one.
        /// </summary>
        public BBColor LayerColor
        {
            get { return _layerModel.LayerColor; }
            set
            {
                if (_layerModel.LayerColor != value)
                {
                    _layerModel.LayerColor = value;
                    RaisePropertyChanged();
                }
            }
        }

        public BBColor BackgroundColor
        {
            get { return _layerModel.BackgroundColor; }
            set
            {
                if (_layerModel.BackgroundColor != value)
                {
                    _layerModel.BackgroundColor = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Shown only for added layers and normal overlays; the blend mode and position sections
        /// use the same rule.
        /// </summary>
        public bool IsOpacityVisible
        {
            get
            {
                DLIType lType = _layerModel.GetDLIType();
                if (lType == DLIType.AddLayer || lType == DLIType.OverlayNormal)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The UI works in percent while the model holds a fraction. A model opacity of 0.5 reads
        /// as 50, and setting 25 stores 0.25.
        /// </summary>
        public float Opacity
        {
            get { return _layerModel.Opacity * 100.0f; }
            set
            {
                if (value != _layerModel.Opacity * 100.0f)
                {
                    _layerModel.Opacity = value / 100.0f;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsBlendModeVisible
        {
            get
            {
                DLIType lType = _layerModel.GetDLIType();
                if (lType == DLIType.AddLayer || lType == DLIType.OverlayNormal)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The drop-down index is cast straight to and from BlendModeEnum, so the order of the list
        /// items must follow the enum's values.
        /// </summary>
        public int BlendModeSelectedIndex
        {
            get { return (int)_layerModel.BlendMode; }
            set
            {
                if ((int)_layerModel.BlendMode != value)
                {
                    _layerModel.BlendMode = (BlendModeEnum)value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Positioning is enabled only when the parent is in page alignment mode.
        /// </summary>
        public bool PositionEnabled => _layerModel.Parent.IsPageAlignment;
        
        /// <summary>
        /// Kept locally and copied into the model only in OnOkExecute, so a canceled dialog never
        /// changes the model's expanded state.
        /// </summary>
        public bool PositionExpanded
        {
            get { return _positionExpanded; }
            set
            {
                if (_positionExpanded != value)
                {
                    _positionExpanded = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsPositionVisible
        {
            get
            {
                DLIType lType = _layerModel.GetDLIType();
                if (lType == DLIType.AddLayer || lType == DLIType.OverlayNormal)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Target and base overlay items always read 0 whatever is stored. The setter still writes
        /// the model for every kind.
        /// </summary>
        public float Rotation
        {
            get
            {
                switch (_layerModel.GetDLIType())
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0;
                    case DLIType.AddLayer:
                    case DLIType.OverlayNormal:
                    default:
                        return _layerModel.Rotation;
                }
            }
            set
            {
                if (_layerModel.Rotation != value)
                {
                    _layerModel.Rotation = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Target and base overlay items always read a scale of 1. Added and normal overlay items
        /// read the stored scale.
        /// </summary>
        public float Scale
        {
            get
            {
                switch (_layerModel.GetDLIType())
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 1;
                    case DLIType.AddLayer:
                    case DLIType.OverlayNormal:
                    default:
                        return _layerModel.Scale;
                }
            }
            set
            {
                if (_layerModel.Scale != value)
                {
                    _layerModel.Scale = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// For a scale relative to the target, the stored absolute scale is divided by the smaller
        /// of the width and height ratios between the target page and this document's page. For
        /// example, with a 612x792 target and a 1224x792 page, the ratios are 0.5 and 1, so a
        /// stored 0.5 shows as 1. When the target size is unknown (zero or less), the stored scale
        /// is shown unchanged.
        /// </summary>
        public float GetScaleFormatted()
        {
            Single lTargetWidth = _layerModel.Parent.ActivePageWidth;
            Single lTargetHeight = _layerModel.Parent.ActivePageHeight;
            if (lTargetWidth <= 0 || lTargetHeight <= 0)
            {
                return _layerModel.Scale;
            }

            switch (_layerModel.ScaleType)
            {
                case ScaleTypeEnum.RelativeToTarget:
                    // The document's page at the model's active page index is the page being
                    // scaled.
                    Page lPage = _layerModel.Document.DocCatalog.Pages[_layerModel.ActivePageIndex];
                    Single lPageWidth = lPage.Width;
                    Single lPageHeight = lPage.Height;
                    Single lWidthRatio = lTargetWidth / lPageWidth;
                    Single lHeightRatio = lTargetHeight / lPageHeight;
                    // The smaller ratio is the one that fits the page inside the target. Dividing
                    // by it expresses the stored absolute scale relative to that fit.
                    if (lWidthRatio > lHeightRatio)
                    {
                        return _layerModel.Scale / lHeightRatio;
                    }
                    return _layerModel.Scale / lWidthRatio;
                case ScaleTypeEnum.Absolute:
                default:
                    return _layerModel.Scale;
            }
        }

        /// <summary>
        /// This is the inverse of GetScaleFormatted. With ratios of 0.5 and 1, entering 1 stores
        /// 0.5. When the target size is unknown, or the scale type is absolute, the value is stored
        /// unchanged; any other scale type leaves Scale as it is.
        /// </summary>
        public void SetScaleFormatted(float pValue)
        {
            Single lTargetWidth = _layerModel.Parent.ActivePageWidth;
            Single lTargetHeight = _layerModel.Parent.ActivePageHeight;
            if (lTargetWidth <= 0 || lTargetHeight <= 0)
            {
                _layerModel.Scale = pValue;
                return;
            }
            switch (_layerModel.ScaleType)
            {
                case ScaleTypeEnum.Absolute:
                    _layerModel.Scale = pValue;
                    break;
                case ScaleTypeEnum.RelativeToTarget:
                    Page lPage = _layerModel.Document.DocCatalog.Pages[_layerModel.ActivePageIndex];
                    Single lPageWidth = lPage.Width;
                    Single lPageHeight = lPage.Height;
                    Single lWidthRatio = lTargetWidth / lPageWidth;
                    Single lHeightRatio = lTargetHeight / lPageHeight;
                    if (lWidthRatio > lHeightRatio)
                    {
                        _layerModel.Scale = pValue * lHeightRatio;
                        return;
                    }
                    _layerModel.Scale = pValue * lWidthRatio;
                    break;
            }
        }

        /// <summary>
        /// Compares in display terms through the getter. It raises Scale as well, because the
        /// stored scale changes underneath.
        /// </summary>
        public float ScaleFormatted
        {
            get { return GetScaleFormatted(); }
            set
            {
                if (ScaleFormatted != value)
                {
                    SetScaleFormatted(value);
                    RaisePropertyChanged();
                    RaisePropertyChanged("Scale");
                }
            }
        }

        /// <summary>
        /// Changing the type changes how the same stored scale is displayed, so ScaleFormatted is
        /// re-raised.
        /// </summary>
        public int ScaleType
        {
            get { return (byte)_layerModel.ScaleType; }
            set
            {
                if ((byte)_layerModel.ScaleType != (byte)value)
                {
                    _layerModel.ScaleType = (ScaleTypeEnum)(byte)value;
                    RaisePropertyChanged();
                    RaisePropertyChanged("ScaleFormatted");
                }
            }
        }

        /// <summary>
        /// Reads 0 for target and base overlay items. Its setter ignores writes for those kinds, so
        /// their stored offset stays whatever reset or construction left.
        /// </summary>
        public float XOffset
        {
            get
            {
                switch (_layerModel.GetDLIType())
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0;
                    case DLIType.AddLayer:
                    case DLIType.OverlayNormal:
                    default:
                        return _layerModel.XOffset;
                }
            }
            set
            {
                if (_layerModel.XOffset != value)
                {
                    switch (_layerModel.GetDLIType())
                    {
                        case DLIType.Target:
                        case DLIType.OverlayBase:
                            break;
                        default:
                            _layerModel.XOffset = value;
                            RaisePropertyChanged();
                            break;
                    }
                }
            }
        }

        public float YOffset
        {
            get
            {
                switch (_layerModel.GetDLIType())
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0;
                    case DLIType.AddLayer:
                    case DLIType.OverlayNormal:
                    default:
                        return _layerModel.YOffset;
                }
            }
            set
            {
                if (value != _layerModel.YOffset)
                {
                    switch (_layerModel.GetDLIType())
                    {
                        case DLIType.Target:
                        case DLIType.OverlayBase:
                            break;
                        default:
                            _layerModel.YOffset = value;
                            RaisePropertyChanged();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the horizontal placement of the scaled page on the target in points. Center adds
        /// half the leftover width, Right adds all of it, and any other start uses the offset
        /// alone. For example, a 612-wide target and a 306-wide page at scale 1 with offset 10 give
        /// (612-306)/2+10 = 163 for Center and 316 for Right.
        /// </summary>
        public float GetXOffset()
        {
            Single lTargetWidth = _layerModel.Parent.ActivePageWidth;
            Single lPageWidth = _layerModel.Document.Pages[_layerModel.ActivePageIndex].Width;
            switch (_layerModel.OffsetHorizontalStart)
            {
                case OffsetHorizontalStartEnum.Center:
                    return (lTargetWidth - lPageWidth * _layerModel.Scale) / 2 + XOffset;
                case OffsetHorizontalStartEnum.Right:
                    return lTargetWidth - lPageWidth * _layerModel.Scale + XOffset;
            }
            return XOffset;
        }


        /// <summary>
        /// Converts a value in the current units to points. Percent is taken of the parent's active
        /// page width and falls back to 612 when no page is known, so 10 percent becomes 61.2
        /// points. This writes the model directly, bypassing the XOffset setter's item-kind check,
        /// and raises no notification.
        /// </summary>
        public void SetXOffsetFormatted(float pValue)
        {
            switch (_layerModel.OffsetUnits)
            {
                case OffsetUnitsEnum.Inches:
                    _layerModel.XOffset = pValue * 72; // 72pt = 1in
                    return;
                case OffsetUnitsEnum.Millimeters:
                    _layerModel.XOffset = pValue * 2.8346457f; // 2.8346457pt = 1mm
                    return;
                case OffsetUnitsEnum.Centimeters:
                    _layerModel.XOffset = pValue * 28.346457f; // 28.346457pt = 1cm
                    return;
                case OffsetUnitsEnum.Picas:
                    _layerModel.XOffset = pValue * 12; // 12pt = 1pica
                    return;
                case OffsetUnitsEnum.Percent:
                    Single lPageWidth = _layerModel?.Parent?.ActivePage?.Width ?? 612;
                    _layerModel.XOffset = pValue * lPageWidth / 100;
                    return;
                case OffsetUnitsEnum.Points:
                default:
                    _layerModel.XOffset = pValue;
                    return;
            }
        }

        /// <summary>
        /// The getter divides the stored points by the same factors SetXOffsetFormatted multiplies
        /// by, so 108 points in inches reads as 1.5. Percent uses the parent's active page width
        /// with the same 612 fallback.
        /// </summary>
        public float XOffsetFormatted
        {
            get
            {
                Single lPageWidth = _layerModel.Document.Pages[_layerModel.ActivePageIndex].Width;
                switch (_layerModel.OffsetUnits)
                {
                    case OffsetUnitsEnum.Inches:
                        return XOffset / 72; // 72pt = 1in
                    case OffsetUnitsEnum.Millimeters:
                        return XOffset / 2.8346457f; // 2.8346457pt = 1mm
                    case OffsetUnitsEnum.Centimeters:
                        return XOffset / 28.346457f; // 28.346457pt = 1cm
                    case OffsetUnitsEnum.Picas:
                        return XOffset / 12; // 12pt = 1pica
                    case OffsetUnitsEnum.Percent:
                        Single lWidth = _layerModel?.Parent?.ActivePage?.Width ?? 612;
                        return XOffset / lWidth * 100;
                    case OffsetUnitsEnum.Points:
                    default:
                        return XOffset;
                }
            }
            set
            {
                // The comparison is made in display units. Both the formatted value and XOffset
                // are raised because the stored points change.
                if (XOffsetFormatted != value)
                {
                    SetXOffsetFormatted(value);
                    RaisePropertyChanged("XOffsetFormatted");
                    RaisePropertyChanged("XOffset");
                }
            }
        }


        /// <summary>
        /// Returns the vertical placement of the scaled page on the target in points. Top adds the
        /// full leftover height, Center adds half of it, and any other start uses the offset alone.
        /// For example, a 792-high target and a 396-high page at scale 1 with offset 0 give 396 for
        /// Top and 198 for Center.
        /// </summary>
        public float GetYOffset()
        {
            Single lTargetHeight = _layerModel.Parent.ActivePageHeight;
            Single lPageHeight = _layerModel.Document.Pages[_layerModel.ActivePageIndex].Height;
            switch (_layerModel.OffsetVerticalStart)
            {
                case OffsetVerticalStartEnum.Top:
                    return lTargetHeight - lPageHeight * _layerModel.Scale + YOffset;
                case OffsetVerticalStartEnum.Center:
                    return (lTargetHeight - lPageHeight * _layerModel.Scale) / 2 + YOffset;
            }
            return YOffset;
        }

        /// <summary>
        /// The vertical mirror of XOffsetFormatted. Percent is taken of the parent's active page
        /// height and falls back to 792.
        /// </summary>
        public float YOffsetFormatted
        {
            get
            {
                switch (_layerModel.OffsetUnits)
                {
                    case OffsetUnitsEnum.Inches:
                        return YOffset / 72; // 72pt = 1in
                    case OffsetUnitsEnum.Millimeters:
                        return YOffset / 2.8346457f; // 2.8346457pt = 1mm
                    case OffsetUnitsEnum.Centimeters:
                        return YOffset / 28.346457f; // 28.346457pt = 1cm
                    case OffsetUnitsEnum.Picas:
                        return YOffset / 12; // 12pt = 1pica
                    case OffsetUnitsEnum.Percent:
                        Single lPageHeight = _layerModel?.Parent?.ActivePage?.Height ?? 792;
                        return YOffset / lPageHeight * 100;
                    case OffsetUnitsEnum.Points:
                    default:
                        return YOffset;
                }
            }
            set
            {
                if (YOffsetFormatted != value)
                {
                    SetYOffsetFormatted(value);
                    RaisePropertyChanged("YOffsetFormatted");
                    RaisePropertyChanged("YOffset");
                }
            }
        }

        /// <summary>
        /// Converts a value in the current units to points, as SetXOffsetFormatted does, with
        /// percent based on the active page height or 792. It writes the model directly and raises
        /// no notification.
        /// </summary>
        public void SetYOffsetFormatted(float pValue)
        {
            switch (_layerModel.OffsetUnits)
            {
                case OffsetUnitsEnum.Inches:
                    _layerModel.YOffset = pValue * 72; // 72pt = 1in
                    return;
                case OffsetUnitsEnum.Millimeters:
                    _layerModel.YOffset = pValue * 2.8346457f; // 2.8346457pt = 1mm
                    return;
                case OffsetUnitsEnum.Centimeters:
                    _layerModel.YOffset = pValue * 28.346457f; // 28.346457pt = 1cm
                    return;
                case OffsetUnitsEnum.Picas:
                    _layerModel.YOffset = pValue * 12; // 12pt = 1pica
                    return;
                case OffsetUnitsEnum.Percent:
                    Single lPageHeight = _layerModel?.Parent?.ActivePage?.Height ?? 792;
                    _layerModel.YOffset = pValue * lPageHeight / 100;
                    return;
                case OffsetUnitsEnum.Points:
                default:
                    _layerModel.YOffset = pValue;
                    return;
            }
        }

        /// <summary>
        /// Changing units keeps the stored points and changes only how they are shown, so the
        /// formatted values and the unit label are re-raised. For example, 72 points shows as 1 in
        /// inches and as 25.4 in millimeters.
        /// </summary>
        public int OffsetUnits
        {
            get { return (byte)_layerModel.OffsetUnits; }
            set
            {
                if ((byte)_layerModel.OffsetUnits != value)
                {
                    _layerModel.OffsetUnits = (OffsetUnitsEnum)(byte)value;

                    RaisePropertyChanged();
                    RaisePropertyChanged("OffsetUnitsText");
                    RaisePropertyChanged("XOffset");
                    RaisePropertyChanged("YOffset");
                    RaisePropertyChanged("XOffsetFormatted");
                    RaisePropertyChanged("YOffsetFormatted");
                }
            }
        }

        /// <summary>
        /// Any unit value outside the listed cases falls back to the inches label.
        /// </summary>
        public string OffsetUnitsText
        {
            get
            {
                switch (_layerModel.OffsetUnits)
                {
                    case OffsetUnitsEnum.Points:
                        return CoreLoc.Translated.StrPoints;
                    case OffsetUnitsEnum.Inches:
                        return CoreLoc.Translated.strInches;
                    case OffsetUnitsEnum.Millimeters:
                        return CoreLoc.Translated.StrMillimeters;
                    case OffsetUnitsEnum.Centimeters:
                        return CoreLoc.Translated.StrCentimeters;
                    case OffsetUnitsEnum.Picas:
                        return CoreLoc.Translated.StrPicas;
                    case OffsetUnitsEnum.Percent:
                        return CoreLoc.Translated.StrPercent;
                }
                return CoreLoc.Translated.strInches;
            }
        }

        /// <summary>
        /// The horizontal start is stored as an enum and exposed as an integer through byte.
        /// GetXOffset reads it.
        /// </summary>
        public int OffsetHorizontalStart
        {
            get { return (byte)_layerModel.OffsetHorizontalStart; }
            set
            {
                if ((byte)_layerModel.OffsetHorizontalStart != (byte)value)
                {
                    _layerModel.OffsetHorizontalStart = (OffsetHorizontalStartEnum)(byte)value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The vertical start is stored as an enum and exposed as an integer through byte.
        /// GetYOffset reads it.
        /// </summary>
        public int OffsetVerticalStart
        {
            get { return (byte)_layerModel.OffsetVerticalStart; }
            set
            {
                if ((byte)_layerModel.OffsetVerticalStart != (byte)value)
                {
                    _layerModel.OffsetVerticalStart = (OffsetVerticalStartEnum)(byte)value;
                    RaisePropertyChanged();
                }
            }
        }


        #endregion

        #region "Public Overrides"

        /// <summary>
        /// Resets the result to Cancel and clears any pending pick interaction on the parent. The
        /// unsubscribe before subscribing leaves exactly one handler from this instance, including
        /// when the dialog reopens after region picking.
        /// </summary>
        public override void OnWindowOpened()
        {
            base.ResetResult(BBDialogResult.Cancel);
            base.OnWindowOpened();
            this._layerModel.Parent.PickPointsInteraction = LayersAddViewModel.PickPointsInteractionEnum.None;
            _layerModel.PropertyChanged -= _layerModel_PropertyChanged;
            _layerModel.PropertyChanged += _layerModel_PropertyChanged;
        }

        /// <summary>
        /// Unsubscribes and then, unless OK was pressed or the dialog closed with Help for region
        /// picking, writes the constructor snapshot back into the model.
        /// </summary>
        public override void OnWindowClosed()
        {
            base.OnWindowClosed();
            _layerModel.PropertyChanged -= _layerModel_PropertyChanged;
            if (_canceled && Result != BBDialogResult.Help)
            {
                _layerModel.InvalidPages = _invalidPages;
                _layerModel.PageRange = _pageRange;
                _layerModel.SelectedPageRangeOption = _selectedFlags;
                _layerModel.LayerType = _layerType;
                // The original name was split by layer type in the constructor, so it is read back
                // from the field that matches the original type.
                switch (_layerType)
                {
                    case LayerTypeEnum.UseExistingLayer:
                        _layerModel.LayerName = _targetLayerName;
                        break;
                    default:
                        _layerModel.LayerName = _layerName;
                        break;
                }
                _layerModel.LayerColor = _layerColor;
                _layerModel.BackgroundColor = _backgroundColor;
                // Converts the percentage snapshot back to the model's fraction.
                _layerModel.Opacity = _opacity / 100.0f;
                _layerModel.BlendMode = (BlendModeEnum)_blendModeIndex;
                _layerModel.Rotation = _rotation;
                _layerModel.Scale = _scale;
                _layerModel.ScaleType = _scaleType;
                _layerModel.XOffset = _xOffset;
                _layerModel.YOffset = _yOffset;
                _layerModel.OffsetUnits = _offsetUnits;
                _layerModel.OffsetHorizontalStart = _offsetHorizontalStart;
                _layerModel.OffsetVerticalStart = _offsetVerticalStart;
                _layerModel.Region = _region;
                _layerModel.AlignPoints = _alignPoints;
            }
        }

        /// <summary>
        /// Marks the dialog as canceled and normalises the current range text against the
        /// drop-down.
        /// </summary>
        protected override void OnCancelExecute(object arg)
        {
            base.OnCancelExecute(arg);
            _canceled = true;
            UpdateDropDownChoiceAndSelectedFlags(_layerModel.PageRange);
        }

        /// <summary>
        /// OK is enabled only while there is no page range warning.
        /// </summary>
        protected override bool OnOkCanExecute(object arg) => CheckAddLayersIntegrity();

        /// <summary>
        /// _canceled is cleared before the base runs, so that if the base closes the window,
        /// OnWindowClosed already sees the confirmation and skips the restore. The position state
        /// is copied in, and the model is asked to refresh.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            _canceled = false;
            base.OnOkExecute(arg);
           _layerModel.PositionExpanded = _positionExpanded;
           _layerModel.RaiseRefresh();
        }

        #endregion

        #region Private Members
        /// <summary>
        /// The model shared with the parent and edited in place by nearly every property.
        /// </summary>
        readonly LayerModel _layerModel;
        private bool _canceled;
        /// <summary>
        /// This field and the ones that follow hold the constructor's copy of the model for
        /// OnWindowClosed to restore. _targetLayers, _hasLayers, _positionExpanded, _previousRegion
        /// and _warningMessage are exceptions.
        /// </summary>
        private string _pageRange;
        private readonly bool _invalidPages;
        private DropDownItem<PageRangeFlags> _selectedFlags;

        private LayerTypeEnum _layerType;
        private string _layerName;
        /// <summary>
        /// Computed once in the constructor and not refreshed while the dialog is open.
        /// </summary>
        private string[] _targetLayers;
        /// <summary>
        /// Used both as the restore value for an existing layer and as the preferred name when
        /// LayerType switches to an existing layer.
        /// </summary>
        private string _targetLayerName;
        /// <summary>
        /// Computed once in the constructor; it drives HasLayers and the layer choice properties.
        /// </summary>
        private readonly bool _hasLayers;
        private BBColor _layerColor;
        private BBColor _backgroundColor;
        /// <summary>
        /// Stored as a percentage, not as the model's fraction.
        /// </summary>
        private float _opacity;
        private int _blendModeIndex;
        private BBPointF[] _alignPoints;

        private BBPointF[]  _region;
        private BBPointF[] _previousRegion;

        /// <summary>
        /// The live expanded state of the position section, copied to the model only on OK.
        /// </summary>
        private bool _positionExpanded;
        private float _rotation;
        private float _scale;
        private ScaleTypeEnum _scaleType;

        private float _xOffset;
        private float _yOffset;
        private OffsetUnitsEnum _offsetUnits;
        private OffsetHorizontalStartEnum _offsetHorizontalStart;
        private OffsetVerticalStartEnum _offsetVerticalStart;
        /// <summary>
        /// Empty when there is no warning; only the WarningMessage setter changes it after
        /// construction.
        /// </summary>
        private string _warningMessage;
        #endregion Private Members
    }
}
