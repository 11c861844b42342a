using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// The totals of the active markups' measurements: one row for each kind of measurement the
    /// active markups hold (length, perimeter, diameter, area, volume, count), the sum over the
    /// markups of that kind. A sum is given in the unit and precision of the first of them; when
    /// their units differ no sum can be given and the row shows none (NaN). The rows are built
    /// again when the active markups change and when a batch edit ends. Detaching shows the totals
    /// in a window of their own (the dialog service's window for this view model); reattaching
    /// closes it.
    /// </summary>
    public class MeasurementTotalsViewModel : WindowViewModel, IMeasurementTotalsViewModel
    {
        private readonly IRevuContextModel _revuContextModel;
        private readonly IBatchDataManager _batchManager;
        private IDocumentContextModel _documentContextModel;
        private INotifyCollectionChanged _activeAnnotations;
        private List<IMeasurementItem> _measurementItemList = new List<IMeasurementItem>();
        private string _headerText;
        private bool _isDetached;

        public MeasurementTotalsViewModel(IRevuContextModel pRevuContextModel, IBatchDataManager pBatchManager)
        {
            _revuContextModel = pRevuContextModel;
            _batchManager = pBatchManager;
            DetachReattachCommand = new RelayCommand<object>(DetachReattachCommandExecute);

            _revuContextModel.PropertyChanged += RevuContextModel_PropertyChanged;
            if (_batchManager != null)
            {
                _batchManager.BatchEnded += BatchManager_BatchEnded;
            }
            WatchActiveAnnotations();
        }

        public override string Title => _headerText ?? string.Empty;

        public ICommand DetachReattachCommand { get; }

        public bool IsDetached
        {
            get { return _isDetached; }
            private set
            {
                if (_isDetached == value) return;
                _isDetached = value;
                RaisePropertyChanged(nameof(IsDetached));
            }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                if (_headerText == value) return;
                _headerText = value;
                RaisePropertyChanged(nameof(HeaderText));
                RaisePropertyChanged(nameof(Title));
            }
        }

        public List<IMeasurementItem> MeasurementItemList => _measurementItemList;

        private void DetachReattachCommandExecute(object pParameter)
        {
            if (IsDetached)
            {
                RequestClose(Mirilix.Core.Utilities.GUI.BBDialogResult.OK);
                return;
            }

            IsDetached = true;
            // The window closed by the user reattaches the totals as well.
            DialogService.Show(this, pArgs => IsDetached = false);
        }

        private void RevuContextModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(IRevuContextModel.ActiveDocumentContextModel))
            {
                WatchActiveAnnotations();
            }
        }

        private void DocumentContextModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(IDocumentContextModel.ActiveAnnotations))
            {
                WatchActiveAnnotations();
            }
        }

        private void ActiveAnnotations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RebuildMeasurementItemList();
        }

        private void BatchManager_BatchEnded(object sender, BatchEndedEventArgs e)
        {
            RebuildMeasurementItemList();
        }

        /// <summary>
        /// Follows the active markups of the active document context (the context and its markup
        /// collection are replaced as documents and views switch), then builds the rows anew.
        /// </summary>
        private void WatchActiveAnnotations()
        {
            IDocumentContextModel documentContextModel = _revuContextModel.ActiveDocumentContextModel;
            if (!ReferenceEquals(documentContextModel, _documentContextModel))
            {
                if (_documentContextModel != null)
                    _documentContextModel.PropertyChanged -= DocumentContextModel_PropertyChanged;
                _documentContextModel = documentContextModel;
                if (_documentContextModel != null)
                    _documentContextModel.PropertyChanged += DocumentContextModel_PropertyChanged;
            }

            INotifyCollectionChanged activeAnnotations = _documentContextModel?.ActiveAnnotations;
            if (!ReferenceEquals(activeAnnotations, _activeAnnotations))
            {
                if (_activeAnnotations != null)
                    _activeAnnotations.CollectionChanged -= ActiveAnnotations_CollectionChanged;
                _activeAnnotations = activeAnnotations;
                if (_activeAnnotations != null)
                    _activeAnnotations.CollectionChanged += ActiveAnnotations_CollectionChanged;
            }

            RebuildMeasurementItemList();
        }

        private void RebuildMeasurementItemList()
        {
            List<IAnnotationModel> annotations = _documentContextModel?.ActiveAnnotations?.ToList() ?? new List<IAnnotationModel>();
            var items = new List<IMeasurementItem>();

            // A count markup is measurable as an area and a volume too (ICountMeasurable), so it is
            // left out of those rows and counted in its own.
            AddTotal(items, MeasurementTypesEnu.Length, Resources.StrLengthColon,
                annotations.OfType<IAnnotationMeasureLengthModel>(), x => x.Length, x => x.LengthUnit);
            AddTotal(items, MeasurementTypesEnu.Perimeter, Resources.StrPerimeterColon,
                annotations.OfType<IAnnotationMeasurePerimeterModel>(), x => x.Length, x => x.LengthUnit);
            AddTotal(items, MeasurementTypesEnu.Diameter, Resources.StrDiameterColon,
                annotations.OfType<IAnnotationMeasureDiameterModel>(), x => x.Length, x => x.LengthUnit);
            AddTotal(items, MeasurementTypesEnu.Area, Resources.StrAreaColon,
                annotations.OfType<IAreaMeasurable>().Where(x => !(x is ICountMeasurable) && !(x is IAnnotationMeasureVolumeModel)),
                x => x.Area, x => x.AreaUnit);
            AddTotal(items, MeasurementTypesEnu.Volume, Resources.StrVolumeColon,
                annotations.OfType<IAnnotationMeasureVolumeModel>().OfType<IVolumeMeasurable>(), x => x.Volume, x => x.VolumeUnit);
            AddTotal(items, MeasurementTypesEnu.Count, Resources.StrCountColon,
                annotations.OfType<ICountMeasurable>(), x => x.Count, x => null);

            _measurementItemList = items;
            RaisePropertyChanged(nameof(MeasurementItemList));
        }

        private static void AddTotal<TItem>(List<IMeasurementItem> pItems, MeasurementTypesEnu pKey, string pTitle,
            IEnumerable<TItem> pAnnotations, Func<TItem, float> pValue, Func<TItem, MeasureUnit> pUnit)
        {
            List<TItem> annotations = pAnnotations.ToList();
            if (annotations.Count == 0)
                return;

            MeasureUnit unit = pUnit(annotations[0]);
            float total = annotations.All(x => Equals(pUnit(x), unit)) ? annotations.Sum(pValue) : float.NaN;
            APrecision precision = (annotations[0] as IMeasurable)?.Precision;
            pItems.Add(new MeasurementItem(pKey, pTitle, total, unit, precision));
        }
    }
}
