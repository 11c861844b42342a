/*
 * Backs a dialog where the user sets a page or viewport scale, either by picking from a shared
 * preset list or by asking to calibrate, with an optional separate Y scale, a display precision
 * and, for documents, a page range. The constructors chain down to the last one, which seeds the
 * selection (possibly from last-used settings), builds the commands and subscribes to preset
 * changes; the page constructor then adds save-in-page and page-range setup, and the snapshot
 * constructor adds the viewport name and temp flag. Choosing calibrate or custom input closes the
 * dialog with Custom2 or Custom1 for the caller to act on, while OK validates, logs analytics,
 * stores last-used indexes and then defers to the base class. The scale setters keep PrecisionList
 * matched to the selected target unit's fraction or decimal kind and try to keep an equivalent
 * precision when that kind changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Measurements;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.ViewModel.Core.PageRange;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Revu.ViewModel.Core.Measurements;

/// <summary>
/// View model for the scale-not-set dialog.
/// </summary>
public class ScaleNotSetViewModel : WindowViewModel, ISetScale, ISuccessfulCalibration
{
    #region Constructors

    /// <summary>
    /// Viewport form: takes the scale source from the context's ActiveScaleModel (null when the
    /// context is null), marks the dialog as a viewport and passes no last-used settings. No page
    /// range model is built here, so CurrentPageRangeViewModel stays null and CanPageRange stays
    /// false. The name and temp flag are stored only after the chained constructor has run.
    /// </summary>
    public ScaleNotSetViewModel(string name, PageScaleSnapshot scale, bool hasTempScale, IDocumentContextModel documentContextModel, IRevuContextModel revuContextModel)
        : this(scale.Precision, scale.XScale, scale.YScale,
               documentContextModel, revuContextModel?.ActiveScaleModel, revuContextModel, true, false)
    {
        _name = name;
        _viewportHasTempScale = hasTempScale;
    }

    /// <summary>
    /// Page form: chains with isViewport false, then decides whether the scale can be saved into
    /// the page and which page-range choices to offer.
    /// </summary>
    public ScaleNotSetViewModel(APrecision pCurrentPrecision, Scale currentScale, Scale currentYScale,
        IDocumentContextModel pDocumentContextModel, bool pLimitPages, IScaleSource pScaleSource, IRevuContextModel pRevuContextModel, bool pPerformCalibrate = false, ILastUsedScaleSettings lastUsedScaleSettings = null)
        : this(pCurrentPrecision, currentScale, currentYScale, pDocumentContextModel, pScaleSource, pRevuContextModel, false, pPerformCalibrate, lastUsedScaleSettings)
    {
        // Same test as CanSaveScaleInPage, written straight to the field so no change
        // notifications fire during construction.
        _saveScaleInPage = pDocumentContextModel != null
                && pDocumentContextModel.DocumentModel.IsEditable
                && !(pDocumentContextModel.DocumentModel is IStudioSessionDocumentModel);

        if (pDocumentContextModel != null)
        {
            // Read-only or studio-session document: only a selection range is offered,
            // preselected, with the active page as the current page.
            if (!_saveScaleInPage)
            {
                CurrentPageRangeViewModel = new PageRangeViewModel(pDocumentContextModel.DocumentModel.Pages.Count, PageRangeFlags.Selection)
                {
                    CurrentPageIndex = pDocumentContextModel.ActivePageIndex
                };
                CurrentPageRangeViewModel.SetSelectedPageRange(PageRangeFlags.Selection);
            }
            else if (pLimitPages)
            {
                // Limited mode offers current and selection, adding all pages only when the
                // multipage entitlement is on; the current page is then required, which OK
                // enforces with the current-page-required alert.
                var flags = PageRangeFlags.Current | PageRangeFlags.Selection;
                if (_entitlementService.IsFeatureEnabled("Automation.MultipageSetScale"))
                {
                    flags |= PageRangeFlags.All;
                }
                CurrentPageRangeViewModel = new PageRangeViewModel(pDocumentContextModel.DocumentModel.Pages.Count, flags)
                {
                    CurrentPageIndex = pDocumentContextModel.ActivePageIndex
                };
                CurrentPageRangeViewModel.SetSelectedPageRange(PageRangeFlags.Selection);
                CurrentPageRangeViewModel.RequireCurrentPage = true;
            }
            else
            {
                // Unlimited mode builds the range from the document context, offering all pages
                // when entitled and otherwise current plus selection.
                CurrentPageRangeViewModel = _entitlementService.IsFeatureEnabled("Automation.MultipageSetScale")
                    ? new PageRangeViewModel(pDocumentContextModel, PageRangeFlags.All) 
                    : new PageRangeViewModel(pDocumentContextModel, PageRangeFlags.Current | PageRangeFlags.Selection);                    
            }
        }
        // Set even when no document was given, in which case no range model exists.
        CanPageRange = true;

        if (PresetScales != null && PresetScales.Scales != null)
        {
            // The chained constructor already subscribed, so removing first leaves exactly one
            // subscription instead of two handler calls per change.
            PresetScales.Scales.CollectionChanged -= PresetScales_CollectionChanged;
            PresetScales.Scales.CollectionChanged += PresetScales_CollectionChanged;
        }
    }

    /// <summary>
    /// Core constructor shared by both other forms; it runs before their bodies, so anything they
    /// set overrides what is set here.
    /// </summary>
    public ScaleNotSetViewModel(APrecision currentPrecision, Scale currentScale, Scale currentYScale,
        IDocumentContextModel documentContextModel, IScaleSource scaleSource, IRevuContextModel revuContextModel, 
        bool isViewport, bool performCalibrate = false, ILastUsedScaleSettings lastUsedScaleSettings = null)
    {
        _isViewport = isViewport;
        _documentContextModel = documentContextModel;
        _lastUsedScaleSettings = lastUsedScaleSettings;

        // Last-used values are restored only when the feature is enabled and the caller passed no
        // scale; stored indexes point into PresetScales and are ignored when -1 or out of range.
        if (_lastUsedScaleSettings?.EnableLastSelectedScale == true && currentScale == null)
        {
            int lastXScale = _lastUsedScaleSettings.LastSelectedScaleInt;
            if (lastXScale > -1 && lastXScale < PresetScales.Count)
            {
                currentScale = PresetScales[lastXScale];

                int lastSec = _lastUsedScaleSettings.LastSelectedPrecisionInt;
                // Precision is restored only if the caller gave none, from the fraction or decimal
                // list chosen by the restored scale's target unit, the same choice the
                // SelectedScale setter makes.
                if (currentPrecision == null && lastSec > -1)
                {
                    List<APrecision> precisions = currentScale.TargetUnit.LastMeasureUnit.Fraction
                            ? MeasureUnitHelper.PrecisionsFraction
                            : MeasureUnitHelper.PrecisionsDecimal;
                    if (lastSec < precisions.Count)
                    {
                        currentPrecision = precisions[lastSec];
                    }
                }

                if (_lastUsedScaleSettings.LastSelectedSeparateYScale && currentYScale == null)
                {
                    int lastYScale = _lastUsedScaleSettings.LastSelectedYScaleInt;
                    // An invalid stored Y index falls back to the X preset: with lastXScale 2 and
                    // lastYScale -1, the Y scale becomes PresetScales[2].
                    currentYScale = lastYScale > -1 && lastYScale < PresetScales.Count ? PresetScales[lastYScale] : PresetScales[lastXScale];
                }
            }
        }

        // X is set first so the Y setter sees a non-null X and does not copy itself into
        // SelectedScale; if currentScale is null, setting a Y scale also sets X through that path.
        SelectedScale = currentScale;
        SelectedYScale = currentYScale;
        // Written to the field so the PageSeparateScale setter does not reassign the Y scale.
        _separateScale = currentYScale != null;

        // Captured after any last-used restore, so IsTempScale compares later edits against the
        // restored scale.
        _initialScale = currentScale;
        _scaleSource = scaleSource;
        _revuContextModel = revuContextModel;

        PerformCalibrate = new RelayCommand<object>(
            x => DoPerformCalibrate(false)
        );

        if (performCalibrate)
        {
            // Only records the request; the caller reads PerformCalibrateRequested and can clear
            // it with ResetCalibrationRequest.
            _performCalibrateRequested = true;
        }

        // Closes with Custom1 so the caller can switch to entering a custom scale.
        SetCustomScale = new RelayCommand<object>(
            x =>
            {
                _analytics.EventTrack(AnalyticsCategory.Measurement, "SetScaleChoseInput");
                RequestClose(BBDialogResult.Custom1);
            }
        );

        MessageText = CoreLoc.Translated.StrSelectPresetOrCustomScale;

        //Precision
        Precision = currentPrecision;
        // Baseline for the precision part of IsTempScale.
        _initialPrecision = Precision;

        CanPrecision = true;
        // Calibration needs a document; the getter additionally hides it while a preset is in use.
        CanCalibrate = documentContextModel != null;
        ScaleValid = SelectedScale != null;

        // Separate Y scales and Y calibration likewise need a document.
        CanYCalibrate = CanSeparateYScale = documentContextModel != null;

        PerformYCalibrate = new RelayCommand<object>(
            x => DoPerformCalibrate(true)
        );

        if (PresetScales != null && PresetScales.Scales != null)
        {
            // Each add-preset command is enabled only when its scale is set and not already in the
            // preset list; CanExecute is re-queried by the scale and validity setters and by the
            // preset collection handler.
            AddPresetXScale = new RelayCommand<object>(
                x => PresetScales.Scales.AddPresetScale(SelectedScale),
                x => SelectedScale != null && PresetScales.Contains(SelectedScale) == false
            );

            AddPresetYScale = new RelayCommand<object>(
                x => PresetScales.Scales.AddPresetScale(SelectedYScale),
                x => SelectedYScale != null && PresetScales.Contains(SelectedYScale) == false
            );

            PresetScales.Scales.CollectionChanged += PresetScales_CollectionChanged;
        }
    }

    #endregion

    #region Properties
        
    /// <summary>
    /// False when no precision list exists yet, because the null-conditional comparison yields
    /// false.
    /// </summary>
    public bool CanEditPrecision => PrecisionList?.Count > 0;

    public bool CanCalibrate
    {
        // Combines the stored flag with preset mode; the UsePreset setter raises the change for
        // this property.
        get => _canCalibrate && !UsePreset;
        set
        {
            if (_canCalibrate != value)
            {
                _canCalibrate = value;
                RaisePropertyChanged(nameof(CanCalibrate));
            }
        }
    }

    public bool CanYCalibrate
    {
        // Also requires separate Y scaling; the UseYPreset and PageSeparateScale setters raise the
        // change.
        get => _canYCalibrate && !UseYPreset && PageSeparateScale;
        set
        {
            if (_canYCalibrate != value)
            {
                _canYCalibrate = value;
                RaisePropertyChanged(nameof(CanYCalibrate));
            }
        }
    }

    public bool CanSeparateYScale { get; }

    public bool CanPrecision { get; set; }

    public bool CanPageRange { get; set; }

    public bool CanSecondaryMessageText => !string.IsNullOrEmpty(SecondaryMessageText);

    /// <summary>
    /// True when the scale cannot be saved into the page while a page is active, i.e. the scale
    /// will not persist.
    /// </summary>
    public bool CanWarningProtectedPageScale => !CanSaveScaleInPage && _documentContextModel?.ActivePageModel != null;

    /// <summary>
    /// True if the scale is already temporary, or if it cannot persist and the user changed scale
    /// or precision from the initial values; for a protected page opened at one scale, picking a
    /// different preset makes this true. For pages, the temp state comes from the active scale
    /// model for the active page.
    /// </summary>
    public bool IsTempScale
    {
        get
        {
            if (IsViewport)
            {
                return _viewportHasTempScale || (CanWarningProtectedPageScale && (_selectedScale != null && !_selectedScale.Equals(_initialScale) ||
                    Precision != null && !Precision.Equals(_initialPrecision)));
            }
            return _revuContextModel?.ActiveScaleModel?.PageHasTempScale(_documentContextModel?.ActivePageModel) == true ||
                (CanWarningProtectedPageScale && (_selectedScale != null && !_selectedScale.Equals(_initialScale) ||
                Precision != null && !Precision.Equals(_initialPrecision)));
        }
    }

    /// <summary>
    /// Viewport title takes priority over the calibration title, which takes priority over the
    /// apply-to-pages title.
    /// </summary>
    public override string Title
    {
        get
        {
            if (IsViewport)
            {
                return CoreLoc.Translated.StrApplyScaleToViewport;
            }
            if (SuccessfulXCalibration || SuccessfulYCalibration)
            {
                return CoreLoc.Translated.StrCalibrate;
            }
            return CoreLoc.Translated.StrApplyScaleToPages;
        }
    }

    public string OkButtonText
    {
        get
        {
            if (IsViewport)
            {
                return CoreLoc.Translated.StrApply;
            }
            return CoreLoc.Translated.StrApplyScale;
        }
    }


    public virtual string MessageText {get; set; }

    public virtual string SecondaryMessageText { get; set; }

    /// <summary>
    /// Smaller font when a secondary message is shown: 12 with it, 14 without.
    /// </summary>
    public double MessageTextFontSize => CanSecondaryMessageText ? 12 : 14;

    public IBBCommand PerformCalibrate { get; }

    public IBBCommand PerformYCalibrate { get; }

    public ICommand SetCustomScale { get; }

    public IBBCommand AddPresetXScale { get; }

    public IBBCommand AddPresetYScale { get; }

    public bool IsSessionDocument => _documentContextModel?.DocumentModel?.IsStudioSessionDocument() == true;

    public bool TriedToApplyInvalidScale
    {
        get { return _triedToApplyInvalidScale; }
        // Raises on every assignment, even when the value is unchanged.
        private set
        {
            _triedToApplyInvalidScale = value;
            RaisePropertyChanged(nameof(TriedToApplyInvalidScale));
        }
    }

    /// <summary>
    /// Raised before any check, so subscribers run even when OK is then rejected.
    /// </summary>
    public event EventHandler BeforeOkCommandExecute;

    protected override void OnOkExecute(object arg)
    {
        BeforeOkCommandExecute?.Invoke(this, System.EventArgs.Empty);

        // Range check comes first; with no range model (viewport) it is skipped.
        if (CurrentPageRangeViewModel != null && !CurrentPageRangeViewModel.IsValidRange)
        {
            // Reports a missing required current page specifically; any other invalid range gets
            // the generic no-pages message.
            string message = CurrentPageRangeViewModel.RequireCurrentPage && !CurrentPageRangeViewModel.SelectedPages.Contains(CurrentPageRangeViewModel.CurrentPageIndex)
                ? CoreLoc.Translated.StrCurrentPageRequired
                : CoreLoc.Translated.StrThereAreNoPagesToOperate;

            DialogService.ShowAlert(Title, message, AlertButtons.Ok, AlertIcons.Error);
            return;
        }

        // The Y scale is validated only while one is selected.
        if (ScaleValid == false
            || (SelectedYScale != null && YScaleValid == false))
        {
            DialogService.ShowAlert(Title, CoreLoc.Translated.StrNegativeScaleError,
                AlertButtons.Ok,
                AlertIcons.Error);
            // Stays true after the alert so bindings can keep flagging the invalid input.
            TriedToApplyInvalidScale = true;
            return;
        }

        // PageRange is null when there is no range model.
        var evList = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("evName", "AppliedScale"),
            new KeyValuePair<string, string>("PageRange", CurrentPageRangeViewModel?.RangeType.ToAnalyticsString()),
            new KeyValuePair<string, string>("HasSeparateYScale", PageSeparateScale.ToString())
        };

        // IsXPreset counts only when preset mode is on and the scale is actually in the list;
        // IsYPreset is added only with a separate Y scale.
        if (PageSeparateScale == false)
        {
            evList.Add(new KeyValuePair<string, string>("IsXPreset", (UsePreset && PresetScales.Contains(SelectedScale)).ToString()));
        }
        else
        {
            evList.Add(new KeyValuePair<string, string>("IsXPreset", (UsePreset && PresetScales.Contains(SelectedScale)).ToString()));
            evList.Add(new KeyValuePair<string, string>("IsYPreset", (UseYPreset && PresetScales.Contains(SelectedYScale)).ToString()));
        }

        _analytics.EventTrack(AnalyticsCategory.Measurement, evList);

        // Each index is written only when found, so a custom scale leaves the previous stored
        // index in place; the separate-Y flag is always written.
        if (_lastUsedScaleSettings?.EnableLastSelectedScale == true)
        {
            if (UsePreset == true)
            {
                int indexScale = PresetScales.IndexOf(SelectedScale);
                if (indexScale > -1)
                {
                    _lastUsedScaleSettings.LastSelectedScaleInt = indexScale;
                }
            }

            int indexPrecision = PrecisionList.IndexOf(Precision);
            if (indexPrecision > -1)
            {
                _lastUsedScaleSettings.LastSelectedPrecisionInt = indexPrecision;
            }

            _lastUsedScaleSettings.LastSelectedSeparateYScale = PageSeparateScale;
            if (PageSeparateScale == true && UseYPreset == true)
            {
                int indexYScale = PresetScales.IndexOf(SelectedYScale);
                if (indexYScale > -1)
                {
                    _lastUsedScaleSettings.LastSelectedYScaleInt = indexYScale;
                }
            }
        }

        // Reached only after all checks pass; an early return leaves the dialog open.
        base.OnOkExecute(arg);
    }

    /// <summary>
    /// Switching preset mode changes which calibration options are available, so their dependents
    /// and the calibrate command's CanExecute are refreshed.
    /// </summary>
    public bool UsePreset
    {
        get { return _usePreset; }
        set
        {
            if (_usePreset != value)
            {
                _usePreset = value;
                RaisePropertyChanged(nameof(UsePreset));
                RaisePropertyChanged(nameof(CanCalibrate));
                RaisePropertyChanged(nameof(CanRecalibrate));
                PerformCalibrate.RaiseCanExecuteChanged();
            }
        }
    }

    public bool UseYPreset
    {
        get
        {
            return _useYPreset;
        }
        set
        {
            if (_useYPreset != value)
            {
                _useYPreset = value;
                RaisePropertyChanged(nameof(UseYPreset));
                RaisePropertyChanged(nameof(CanYCalibrate));
                RaisePropertyChanged(nameof(CanYRecalibrate));
                RaisePropertyChanged(nameof(CanAddYPreset));
            }
        }
    }

    /// <summary>
    /// A Y preset can be added only while separate Y scaling is on and Y is not in preset mode.
    /// </summary>
    public bool CanAddYPreset => PageSeparateScale && !UseYPreset;

    /// <summary>
    /// The precision list is rebuilt only for the first scale or when the fraction or decimal kind
    /// changes; the old precision is cached beforehand so DoSelectedScale can map it. Setting null
    /// keeps the current list.
    /// </summary>
    public Scale SelectedScale
    {
        get { return _selectedScale; }
        set
        {
            if (Equals(value, _selectedScale) == false)
            {
                var cachedChanged = false;
                var cachedPrecision = Precision;
                if (value != null && (_selectedScale == null || _selectedScale.TargetUnit.LastMeasureUnit.Fraction != value.TargetUnit.LastMeasureUnit.Fraction))
                {
                    cachedChanged = true;
                    PrecisionList = value.TargetUnit.LastMeasureUnit.Fraction
                        ? MeasureUnitHelper.PrecisionsFraction
                        : MeasureUnitHelper.PrecisionsDecimal;
                }

                _selectedScale = value;
                RaisePropertyChanged(nameof(SelectedScale));

                DoSelectedScale(cachedChanged, cachedPrecision);
                AddPresetXScale?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// The Y scale drives the precision list only while no X scale is set; in that case it is also
    /// copied into SelectedScale, which re-enters the X setter.
    /// </summary>
    public Scale SelectedYScale
    {
        get { return _selectedYScale; }
        set
        {
            if (Equals(value, _selectedYScale) == false)
            {
                var cachedChanged = false;
                var cachedPrecision = Precision;
                if (_selectedScale == null && value != null &&
                    _selectedYScale?.TargetUnit.LastMeasureUnit.Fraction != value.TargetUnit.LastMeasureUnit.Fraction)
                {
                    cachedChanged = true;
                    PrecisionList = value.TargetUnit.LastMeasureUnit.Fraction
                        ? MeasureUnitHelper.PrecisionsFraction
                        : MeasureUnitHelper.PrecisionsDecimal;
                }

                _selectedYScale = value;
                if (_selectedScale == null)
                {
                    SelectedScale = value;
                }

                RaisePropertyChanged(nameof(SelectedYScale));

                DoSelectedScale(cachedChanged, cachedPrecision);
                AddPresetYScale?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// After a kind change, picks the entry in the new list whose PrecisionDecimalAlternate matches
    /// the old precision's, so switching between fractional and decimal units keeps an equivalent
    /// precision; with no match it uses the default for the new kind. Without a kind change
    /// Precision is left alone.
    /// </summary>
    private void DoSelectedScale(bool pChangedPrecisionList, APrecision pCachedPrecision)
    {
        RaisePropertyChanged(nameof(CanEditPrecision));
        RaisePropertyChanged(nameof(IsTempScale));

        if (pChangedPrecisionList)
        {
            if (_selectedScale.TargetUnit.LastMeasureUnit.Fraction)
            {
                Precision = PrecisionList.FirstOrDefault(p => p.PrecisionDecimalAlternate == pCachedPrecision?.PrecisionDecimalAlternate) ??
                    MeasureUnitHelper.DefaultPrecisionFraction;
            }
            else
            {
                Precision = PrecisionList.FirstOrDefault(p => p.PrecisionDecimalAlternate == pCachedPrecision?.PrecisionDecimalAlternate) ??
                    MeasureUnitHelper.DefaultPrecisionDecimal;
            }
        }
    }

    /// <summary>
    /// Also refreshes the add-X-preset command whenever validity changes.
    /// </summary>
    public bool ScaleValid
    {
        get { return _scaleValid; }
        set
        {
            if (_scaleValid != value)
            {
                _scaleValid = value;
                RaisePropertyChanged(nameof(ScaleValid));
                AddPresetXScale?.RaiseCanExecuteChanged();
            }
        }
    }

    public bool YScaleValid
    {
        get { return _yScaleValid; }
        set
        {
            if (_yScaleValid != value)
            {
                _yScaleValid = value;
                RaisePropertyChanged(nameof(YScaleValid));
                AddPresetYScale?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Returns a new array on each read.
    /// </summary>
    public IEnumerable<MeasureUnit> BaseUnits => MeasureUnitHelper.BaseMeasureUnits.ToArray();

    public IEnumerable<MeasureUnit> TargetUnits => MeasureUnitHelper.TargetMeasureUnits.ToArray();

    /// <summary>
    /// Toggling persistence also changes whether the scale is temporary and which note is shown, so
    /// both are notified.
    /// </summary>
    public bool SaveScaleInPage
    {
        get { return _saveScaleInPage; }
        set
        {
            if (_saveScaleInPage != value)
            {
                _saveScaleInPage = value;
                RaisePropertyChanged(nameof(SaveScaleInPage));
                RaisePropertyChanged(nameof(IsScaleTemporary));
                RaisePropertyChanged(nameof(SetScaleNote));
            }
        }
    }

    /// <summary>
    /// Computed live from the document, whereas SaveScaleInPage is seeded once and then
    /// user-controlled.
    /// </summary>
    public bool CanSaveScaleInPage => _documentContextModel != null
        && _documentContextModel.DocumentModel.IsEditable
        && !(_documentContextModel.DocumentModel is IStudioSessionDocumentModel);

    /// <summary>
    /// Temporary when the user chose not to save or saving is impossible.
    /// </summary>
    public bool IsScaleTemporary => !SaveScaleInPage || !CanSaveScaleInPage;

    public PageRangeViewModel CurrentPageRangeViewModel { get; }

    public bool PerformCalibrateRequested => _performCalibrateRequested;

    /// <summary>
    /// X and Y success are mutually exclusive; the other flag is cleared through its field, so no
    /// notification is raised for it. The message switches to the two-point prompt on any change,
    /// including back to false.
    /// </summary>
    public bool SuccessfulXCalibration
    {
        get { return _successfulXCalibration; }
        set
        {
            if (value != _successfulXCalibration)
            {
                _successfulXCalibration = value;
                if (value)
                {
                    _successfulYCalibration = false;
                }
                MessageText = CoreLoc.Translated.StrEnterDistanceOnDrawingBetweenTwoPoints;
                RaisePropertyChanged(nameof(SuccessfulXCalibration));
                RaisePropertyChanged(nameof(MessageText));
            }
        }
    }

    public bool SuccessfulYCalibration
    {
        get { return _successfulYCalibration; }
        set
        {
            if (value != _successfulYCalibration)
            {
                _successfulYCalibration = value;
                if (value)
                {
                    _successfulXCalibration = false;
                }
                MessageText = CoreLoc.Translated.StrEnterDistanceOnDrawingBetweenTwoPoints;
                RaisePropertyChanged(nameof(SuccessfulYCalibration));
                RaisePropertyChanged(nameof(MessageText));
            }
        }
    }

    /// <summary>
    /// Recalibration of X is offered only after a successful X calibration and outside preset mode.
    /// </summary>
    public bool CanRecalibrate => _successfulXCalibration && !UsePreset;

    public bool CanYRecalibrate => _successfulYCalibration && !UseYPreset && PageSeparateScale;

    public bool IsViewport => _isViewport;

    /// <summary>
    /// Clears the flag set by the constructor or DoPerformCalibrate once the caller has handled it.
    /// </summary>
    public void ResetCalibrationRequest()
    {
        _performCalibrateRequested = false;
    }

    /// <summary>
    /// Note precedence: studio session, then read-only document, then not saving into the page;
    /// otherwise empty.
    /// </summary>
    public string SetScaleNote
    {
        get
        {
            if (_documentContextModel.DocumentModel is IStudioSessionDocumentModel)
            {
                return CoreLoc.Translated.StrSetScaleStudioSessionNote;
            }

            if (!_documentContextModel.DocumentModel.IsEditable)
            {
                return CoreLoc.Translated.StrSetScaleNote;
            }

            if (!SaveScaleInPage)
            {
                return CoreLoc.Translated.StrSaveScaleInPageNote;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Replaced by the scale setters when the fraction or decimal kind changes; notification fires
    /// on every assignment.
    /// </summary>
    public List<APrecision> PrecisionList
    {
        get => _precisionList;
        private set
        {
            _precisionList = value;
            RaisePropertyChanged(nameof(PrecisionList));
        }
    }

    public APrecision Precision
    {
        get => _precision;
        set
        {
            if (_precision != value)
            {
                // Notifies IsTempScale because a precision change alone can make an unsavable
                // scale temporary.
                _precision = value;
                RaisePropertyChanged(nameof(Precision));
                RaisePropertyChanged(nameof(IsTempScale));
            }
        }
    }

    /// <summary>
    /// Turning separate Y on seeds Y from X if none is set; turning it off clears Y. The Y setter
    /// runs before the flag changes, then the Y-dependent properties are notified.
    /// </summary>
    public bool PageSeparateScale
    {
        get => _separateScale;
        set
        {
            if (value != _separateScale)
            {
                if (value is true)
                {
                    if (SelectedYScale == null)
                    {
                        SelectedYScale = SelectedScale;
                    }
                }
                else
                {
                    SelectedYScale = null;
                }
                _separateScale = value;                
                RaisePropertyChanged(nameof(PageSeparateScale));
                RaisePropertyChanged(nameof(CanYCalibrate));
                RaisePropertyChanged(nameof(CanYRecalibrate));
                RaisePropertyChanged(nameof(CanAddYPreset));                
            }
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            if (value != _name)
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
    }

    /// <summary>
    /// Supplied by the caller; DoPerformCalibrate writes the X-or-Y choice onto it before closing.
    /// </summary>
    public ICheckScale CheckScale
    {
        get => _checkScale;
        set => _checkScale = value;
    }

    /// <summary>
    /// Records the request, tells CheckScale which axis to calibrate, and closes with Custom2 so
    /// the caller starts calibration.
    /// </summary>
    private void DoPerformCalibrate(bool pUpdateYScale)
    {
        _analytics.EventTrack(AnalyticsCategory.Measurement, "SetScaleChoseCalibrate");
        _performCalibrateRequested = true;
        if (CheckScale != null)
        {
            CheckScale.UpdateYScale = pUpdateYScale;
        }
        RequestClose(BBDialogResult.Custom2);
    }

    /// <summary>
    /// Shared preset collection that the restored indexes, the OK bookkeeping and the add-preset
    /// commands all refer to.
    /// </summary>
    public PresetScales PresetScales => PresetScales.Scales;
    
    private void PresetScales_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only structural changes affect membership, so Move is ignored.
        if (e.Action == NotifyCollectionChangedAction.Add || 
            e.Action == NotifyCollectionChangedAction.Remove || 
            e.Action == NotifyCollectionChangedAction.Reset ||
            e.Action == NotifyCollectionChangedAction.Replace)
        {
            AddPresetXScale?.RaiseCanExecuteChanged();
            AddPresetYScale?.RaiseCanExecuteChanged();
        }
    }

    #endregion Properties

    #region private
    
    /// <summary>
    /// Gets the analytics interface from utilities
    /// </summary>
    private IAnalytics _analytics => UtilitiesFactory.Worker.GetAnalytics();
    /// <summary>
    /// Resolved on each use rather than stored.
    /// </summary>
    private IEntitlementService _entitlementService => UtilitiesFactory.Worker.GetEntitlementService();

    private Scale _selectedScale;
    private Scale _selectedYScale;
    /// <summary>
    /// Baseline scale for IsTempScale, fixed at construction.
    /// </summary>
    private readonly Scale _initialScale;
    private readonly APrecision _initialPrecision;
    private bool _triedToApplyInvalidScale;
    private bool _viewportHasTempScale;

    private readonly IDocumentContextModel _documentContextModel;
    private readonly ILastUsedScaleSettings _lastUsedScaleSettings;
    private readonly IScaleSource _scaleSource;
    private readonly IRevuContextModel _revuContextModel;
    private bool _canCalibrate;
    private bool _canYCalibrate;
    private bool _usePreset;
    private bool _useYPreset;
    private bool _scaleValid;
    private bool _yScaleValid;
    /// <summary>
    /// Seeded by the page constructor and later toggled through SaveScaleInPage.
    /// </summary>
    private bool _saveScaleInPage;
    /// <summary>
    /// Set by the calibrate commands or the constructor flag, read through
    /// PerformCalibrateRequested and cleared by ResetCalibrationRequest.
    /// </summary>
    private bool _performCalibrateRequested = false;
    private bool _successfulXCalibration;
    private bool _successfulYCalibration;
    private bool _isViewport;

    private List<APrecision> _precisionList;
    private APrecision _precision;
    /// <summary>
    /// Backing flag for PageSeparateScale, seeded from whether a Y scale exists at construction.
    /// </summary>
    private bool _separateScale;
    private string _name;
    private ICheckScale _checkScale;
    
    #endregion private
}
