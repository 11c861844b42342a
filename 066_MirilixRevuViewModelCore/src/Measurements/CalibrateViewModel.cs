/*
 * View model for the calibration dialog. It holds the measured distance and unit the user enters,
 * the base distance in points, and a page range naming the pages the scale applies to. Given a
 * document context, page saving starts on only for an editable document that is not a studio
 * session, and the page range is filled from the document; without one the range has zero pages.
 * OK is refused with an alert when the distance is not positive or, when pages exist, when the
 * range yields no usable page list.
 */
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.PageRange;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class CalibrateViewModel : WindowViewModel, ICalibrateViewModel
    {
        private IDocumentContextModel _documentContextModel;
        private float _measuredDistance;
        private MeasureUnit _selectedUnits;
        private readonly List<MeasureUnit> _unitOptions;
        private bool _saveScaleInPage = false;


      

        /// <summary>
        /// The precision defaults to 4 and is stored as given for formatting.
        /// </summary>
        public CalibrateViewModel(List<MeasureUnit> pMeasureUnits, MeasureUnit pSelectedMeasureUnit, int pFormattedDistancePrecision=4, IDocumentContextModel pDocumentContextModel = null)
        {
            if (pDocumentContextModel != null)
            {
                _saveScaleInPage = pDocumentContextModel.DocumentModel.IsEditable == true && 
                                    (pDocumentContextModel.DocumentModel is IStudioSessionDocumentModel == false);                
            }
            // Without a document, MaxPages is 0, so HasPages is false and OnOkExecute skips the
            // page check.
            CurrentPageRangeViewModel = pDocumentContextModel == null ? new PageRangeViewModel(0)
                                                            : new PageRangeViewModel(pDocumentContextModel);
            _unitOptions = pMeasureUnits;
            _selectedUnits = pSelectedMeasureUnit;
            FormattedDistancePrecision = pFormattedDistancePrecision;
            _documentContextModel = pDocumentContextModel;
        }

        /// <summary>
        /// Page range view model exposed through its interface
        /// </summary>
        public IPageRangeViewModel PageRangeViewModel => CurrentPageRangeViewModel;

        public bool HasPages => CurrentPageRangeViewModel.MaxPages > 0;


        public override string Title => CoreLoc.Translated.StrCalibrate;

        public int FormattedDistancePrecision { get; }

        /// <summary>
        /// Store measured distance
        /// </summary>
        public float MeasuredDistance 
        {
            get { return _measuredDistance; }
            set 
            {
                // Changes of 0.0001 or less are ignored and raise no notification. For example,
                // setting 2.00005 over 2 keeps 2.
                if (Math.Abs(value - _measuredDistance) > .0001f)
                {
                    _measuredDistance = value;
                    RaisePropertyChanged("MeasuredDistance");
                }
            }
        }
        
        /// <summary>
        /// Store selected measured unit
        /// </summary>
        public MeasureUnit SelectedUnits 
        {  
            get { return _selectedUnits; }
            set 
            {
                // Listeners are notified only when the unit actually changes.
                if (_selectedUnits != value)
                {
                    _selectedUnits = value;
                    RaisePropertyChanged("SelectedUnits");
                }
            }
        }
        
        /// <summary>
        /// Store selected measured unit options
        /// </summary>
        public List<MeasureUnit> UnitOptions => _unitOptions;

        /// <summary>
        /// Whether to save the scale in the page
        /// </summary>
        public bool SaveScaleInPage 
        {
            get { return _saveScaleInPage; }
            set 
            {
                if (_saveScaleInPage != value)
                {
                    _saveScaleInPage = value;
                    RaisePropertyChanged("SaveScaleInPage");
                }
            }
        }

        /// <summary>
        /// The helper multiplies this by the base unit's conversion to form the scale's base value.
        /// </summary>
        public float BaseDistanceInPoints { get; set; }

        public PageRangeViewModel CurrentPageRangeViewModel { get; }
       
        /// <summary>
        /// Each failed check shows an alert and returns without calling the base OK handler.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (MeasuredDistance <= 0)
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.StrMeasuredDistanceError, AlertButtons.Ok,
                    AlertIcons.Error);
                return;
            }
            // The list fails for an empty custom range, for negative pages or for pages at or past
            // MaxPages. The list itself is not used here.
            if (HasPages &&
                CurrentPageRangeViewModel.TryGetPageIndexList(out List<int> pages) == false)
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.StrThereAreNoPagesToOperate, AlertButtons.Ok,
                    AlertIcons.Error);
                return; //can't calibrate with improper set of pages be it null or empty
            }
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Applies the same rule as the initial SaveScaleInPage value, evaluated against the stored
        /// document context each time it is read.
        /// </summary>
        public bool CanSaveScaleInPage => _documentContextModel != null
                                          && _documentContextModel.DocumentModel.IsEditable
                                          && !(_documentContextModel.DocumentModel is IStudioSessionDocumentModel);
    }
}
