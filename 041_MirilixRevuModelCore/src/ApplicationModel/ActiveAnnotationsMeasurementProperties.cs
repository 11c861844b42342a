using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    /// <summary>
    /// The measurement settings (units, depth, slope, size) shared by a set of markups: the active
    /// markups of the application, or a given selection. A value reads as null when the markups
    /// that have it differ; setting it writes every markup that has it in one batch.
    /// </summary>
    public class ActiveAnnotationsMeasurementProperties : PropertyChangedNotifier
    {
        private readonly IRevuContextModel _revuContextModel;
        private readonly IEnumerable<IAnnotationModel> _items;
        private readonly IDocumentModel _document;
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// Works on the active markups of the active document.
        /// </summary>
        public ActiveAnnotationsMeasurementProperties(IRevuContextModel pRevuContextModel, IBatchDataManager pBatchManager)
        {
            _revuContextModel = pRevuContextModel;
            _batchManager = pBatchManager;
        }

        /// <summary>
        /// Works on the given markups of a document.
        /// </summary>
        public ActiveAnnotationsMeasurementProperties(IEnumerable<IAnnotationModel> pItems, IDocumentModel pDocument, IBatchDataManager pBatchManager)
        {
            _items = pItems;
            _document = pDocument;
            _batchManager = pBatchManager;
        }

        /// <summary>
        /// Returns whether a markup is a sketch to scale markup.
        /// </summary>
        public static bool AnnotationIsSketchToScale(IAnnotationModel pAnnotation)
        {
            return pAnnotation is IAnnotationSketchPolygonModel || pAnnotation is IAnnotationSketchRectangleModel
                || pAnnotation is IAnnotationSketchEllipseModel || pAnnotation is IAnnotationSketchPolylineModel;
        }

        private IEnumerable<IAnnotationModel> Items
        {
            get
            {
                return _items ?? (IEnumerable<IAnnotationModel>)_revuContextModel?.ActiveDocumentContextModel?.ActiveAnnotations
                    ?? Enumerable.Empty<IAnnotationModel>();
            }
        }

        private IDocumentModel Document
        {
            get { return _document ?? _revuContextModel?.ActiveDocumentContextModel?.DocumentModel; }
        }

        public MeasureUnit LengthUnit
        {
            get { return Common<ILengthMeasurable, MeasureUnit>(x => x.LengthUnit); }
            set { Apply<ILengthMeasurable>(x => x.LengthUnit = value); }
        }

        public MeasureUnit AreaUnit
        {
            get { return Common<IAreaMeasurable, MeasureUnit>(x => x.AreaUnit); }
            set { Apply<IAreaMeasurable>(x => x.AreaUnit = value); }
        }

        public MeasureUnit VolumeUnit
        {
            get { return Common<IVolumeMeasurable, MeasureUnit>(x => x.VolumeUnit); }
            set { Apply<IVolumeMeasurable>(x => x.VolumeUnit = value); }
        }

        public MeasureUnit DepthUnit
        {
            get { return Common<ISupportsDepth, MeasureUnit>(x => x.DepthUnit); }
            set { Apply<ISupportsDepth>(x => x.DepthUnit = value); }
        }

        /// <summary>Gets the length unit of the markups that have a rise or drop.</summary>
        public MeasureUnit RiseDropUnit
        {
            get { return Common<ISupportsRiseDrop, MeasureUnit>(x => x.LengthUnit); }
        }

        /// <summary>Gets the length unit of the markups that have a width and height.</summary>
        public MeasureUnit WidthAndHeightUnit
        {
            get { return Common<IContainsWidthAndHeight, MeasureUnit>(x => x.LengthUnit); }
        }

        public SlopeTypeEnum? SlopeType
        {
            get { return CommonValue<ISupportsSlope, SlopeTypeEnum>(x => x.SlopeType); }
            set
            {
                if (value.HasValue)
                    Apply<ISupportsSlope>(x => x.SlopeType = value.Value);
            }
        }

        public float? Depth
        {
            get { return CommonValue<ISupportsDepth, float>(x => x.Depth); }
            set
            {
                if (value.HasValue)
                    Apply<ISupportsDepth>(x => x.Depth = value.Value);
            }
        }

        public float? RiseDrop
        {
            get { return CommonValue<ISupportsRiseDrop, float>(x => x.RiseDrop); }
            set
            {
                if (value.HasValue)
                    Apply<ISupportsRiseDrop>(x => x.RiseDrop = value.Value);
            }
        }

        public float? Slope
        {
            get { return CommonValue<ISupportsSlope, float>(x => x.Slope); }
            set
            {
                if (value.HasValue)
                    Apply<ISupportsSlope>(x => x.Slope = value.Value);
            }
        }

        public float? PitchRun
        {
            get { return CommonValue<ISupportsSlope, float>(x => x.PitchRun); }
            set
            {
                if (value.HasValue)
                    Apply<ISupportsSlope>(x => x.PitchRun = value.Value);
            }
        }

        public float? Width
        {
            get { return CommonValue<ICountMeasurable, float>(x => x.Width); }
            set
            {
                if (value.HasValue)
                    Apply<ICountMeasurable>(x => x.Width = value.Value);
            }
        }

        public float? Height
        {
            get { return CommonValue<ICountMeasurable, float>(x => x.Height); }
            set
            {
                if (value.HasValue)
                    Apply<ICountMeasurable>(x => x.Height = value.Value);
            }
        }

        /// <summary>Gets the precision the measured markups share, or null when they differ.</summary>
        public APrecision AnnotationPrecision
        {
            get { return Common<IMeasurable, APrecision>(x => x.Precision); }
        }

        private TValue Common<TItem, TValue>(Func<TItem, TValue> pGet) where TValue : class
        {
            var values = Items.OfType<TItem>().Select(pGet).ToList();
            if (values.Count == 0)
                return null;
            var first = values[0];
            return values.All(x => Equals(x, first)) ? first : null;
        }

        private TValue? CommonValue<TItem, TValue>(Func<TItem, TValue> pGet) where TValue : struct
        {
            var values = Items.OfType<TItem>().Select(pGet).ToList();
            if (values.Count == 0)
                return null;
            var first = values[0];
            return values.All(x => x.Equals(first)) ? first : (TValue?)null;
        }

        private void Apply<TItem>(Action<TItem> pSet, [System.Runtime.CompilerServices.CallerMemberName] string pPropertyName = null)
        {
            var items = Items.OfType<TItem>().ToList();
            if (items.Count == 0)
                return;
            var document = Document;
            var inBatch = document != null && _batchManager != null;
            if (inBatch)
                _batchManager.Begin(document, pPropertyName);
            try
            {
                foreach (var item in items)
                    pSet(item);
            }
            finally
            {
                if (inBatch)
                    _batchManager.End(document);
            }
            NotifyPropertyChanged(pPropertyName);
        }
    }
}
