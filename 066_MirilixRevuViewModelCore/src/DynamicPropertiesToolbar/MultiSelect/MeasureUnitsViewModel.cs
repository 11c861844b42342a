/*
 * Exposes the measurement settings of a multi-selection of annotations by delegating every value
 * to an ActiveAnnotationsMeasurementProperties built over the same items, document and batch
 * manager. Change notifications from that object are raised again under the same property names. A
 * binding therefore refreshes only when its name matches a name the wrapped object raises. Most
 * setters record an analytics event before forwarding the value. Dispose must be called to detach
 * from the wrapped object's event.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    public class MeasureUnitsViewModel : BaseMultiSelectViewModel
    {
        private readonly ActiveAnnotationsMeasurementProperties _measurementProperties;

        /// <summary>
        /// The analytics service is looked up from the factory on every access rather than cached.
        /// </summary>
        private IAnalytics _analytics => UtilitiesFactory.Worker.GetAnalytics();

        public MeasureUnitsViewModel(IEnumerable<IAnnotationModel> allItems, IBatchDataManager batchManager, 
            IDocumentModel document, IEditable editableHelper) : base(editableHelper, allItems, batchManager, document)
        {
            
            _measurementProperties = new ActiveAnnotationsMeasurementProperties(allItems, document, batchManager);
            _measurementProperties.PropertyChanged += OnMeasurementPropertiesChanged;
            // This is fixed at construction. It is true only when every item is ICountMeasurable,
            // and also true for an empty selection because All returns true when there are no
            // items.
            ShowWidthAndHeight = allItems.All(x => x is ICountMeasurable);
        }

        public override void Dispose()
        {
            // Removing the handler means the wrapped object's event no longer holds a reference to
            // this view model.
            _measurementProperties.PropertyChanged -= OnMeasurementPropertiesChanged;
            base.Dispose();
        }

        /// <summary>
        /// The property name is passed through unchanged, so a null name from the wrapped object
        /// refreshes every binding here too.
        /// </summary>
        public void OnMeasurementPropertiesChanged(object sender, PropertyChangedEventArgs args)
        {
            RaisePropertyChanged(args.PropertyName);
        }

        public bool ShowWidthAndHeight { get; }

        public ActiveAnnotationsMeasurementProperties MeasurementProperties { get { return _measurementProperties; } }

        public MeasureUnit LengthUnit
        {
            get { return _measurementProperties.LengthUnit; }
            // This is forwarded without an analytics event, unlike the other unit setters.
            set { _measurementProperties.LengthUnit = value; }
        }

        public MeasureUnit AreaUnit
        {
            get { return _measurementProperties.AreaUnit; }
            set
            {
                // The event is tracked on every assignment, even when the unit does not change.
                // Spaces become underscores, so a unit whose text is "sq ft" logs
                // "SelectAreaUnit.DPT.sq_ft". A null unit interpolates as empty, so the logged
                // name ends in "DPT.".
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"SelectAreaUnit.DPT.{value?.ToString().Replace(" ", "_")}");
                _measurementProperties.AreaUnit = value;
            }
        }

        public MeasureUnit VolumeUnit
        {
            get { return _measurementProperties.VolumeUnit; }
            set
            {
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"SelectVolumeUnit.DPT.{value?.ToString().Replace(" ", "_")}");
                _measurementProperties.VolumeUnit = value;
            }
        }

        public MeasureUnit DepthUnit
        {
            get { return _measurementProperties.DepthUnit; }
            set
            {
                // Double quotes are replaced before spaces, so a unit whose text is 1" logs as
                // "SelectDepthUnit.DPT.1_IN_".
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"SelectDepthUnit.DPT.{value?.ToString().Replace("\"", "_IN_").Replace(" ", "_")}");
                _measurementProperties.DepthUnit = value;
            }
        }
        /// <summary>
        /// This is read-only here; the unit follows whatever the wrapped object reports.
        /// </summary>
        public MeasureUnit RiseDropUnit { get { return _measurementProperties.RiseDropUnit; } }

        public SlopeTypeEnum? SlopeType
        {
            get { return _measurementProperties.SlopeType; }
            // SlopeType is forwarded without an analytics event.
            set { _measurementProperties.SlopeType = value; }
        }

        public float? Depth
        {
            get { return _measurementProperties.Depth; }
            set
            {
                // The event name carries no value, so only the fact that Depth was edited is
                // recorded, even when the new value equals the old one.
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"DepthModified.DPT");
                _measurementProperties.Depth = value;
            }
        }

        public float? RiseDrop
        {
            get { return _measurementProperties.RiseDrop; }
            set
            {
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"RiseDropModified.DPT");
                _measurementProperties.RiseDrop = value;
            }
        }

        public float? Slope
        {
            get { return _measurementProperties.Slope; }
            set
            {
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"SlopeModified.DPT");
                _measurementProperties.Slope = value;
            }
        }

        public float? PitchRun
        {
            get { return _measurementProperties.PitchRun; }
            set
            {
                // PitchRun is forwarded without an analytics event, unlike Depth, RiseDrop, Slope,
                // Width and Height.
                _measurementProperties.PitchRun = value;
            }
        }

        public float? Width
        {
            get { return _measurementProperties.Width; }
            set
            {
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"WidthModified.DPT");
                _measurementProperties.Width = value;
            }
        }

        public float? Height
        {
            get { return _measurementProperties.Height; }
            set
            {
                _analytics.EventTrack(AnalyticsCategory.AnnotationAction, $"HeightModified.DPT");
                _measurementProperties.Height = value;
            }
        }

        /// <summary>
        /// Like RiseDropUnit and Precision, this has no setter, so it can only change through the
        /// wrapped object.
        /// </summary>
        public MeasureUnit WidthAndHeightUnit { get { return _measurementProperties.WidthAndHeightUnit; } }

        public APrecision Precision
        {
            get { return _measurementProperties.AnnotationPrecision; }
        }

        protected override void UpdateDisplayedData()
        {
            // Nothing is cached here, because every getter reads the wrapped object live.
            // Refreshing therefore only needs a change notification for all properties.
            RaisePropertyChanged(null);
        }
    }
}
