/*
 * Wraps a viewport model for binding: reads of the scales, precision and name go through the
 * active scale model, and writes go back through it. Scale choices and renames are tracked as
 * analytics events. Each scale setter builds a new snapshot from the current values, so changing
 * one part keeps the others. Change notifications from the wrapped model are forwarded under the
 * same names, and any entitlement change raises a notification for all properties.
 */
using System;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;
using System.ComponentModel;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class ViewportViewModel : ViewModel
    {
        private IViewportModel _root;
        private ActiveScaleModel _scaleModel;
        private IAnalytics _analytics;
        private IBatchDataManager _batchManager;
        private IDocumentContextModel _documentContextModel;

        /// <summary>
        /// Resolved from the utilities factory on each access rather than held in a field.
        /// </summary>
        private IEntitlementService _entitlementService => UtilitiesFactory.Worker.GetEntitlementService();

        public ViewportViewModel(IViewportModel root, ActiveScaleModel asm, IDocumentContextModel docContext, IAnalytics analytics, IBatchDataManager batch)
        {
            _root = root;
            _scaleModel = asm;
            _batchManager = batch;
            _analytics = analytics;
            _documentContextModel = docContext;
            _root.PropertyChanged += _root_PropertyChanged;
            // A null property name signals that every property may have changed, which makes
            // bindings re-read CanEditViewportScale.
            _entitlementService.EntitlementChanged += (sender, args) => { RaisePropertyChanged(null); };
        }

        /// <summary>
        /// The same name is forwarded, so a model change reaches bindings only where its name
        /// matches a property here.
        /// </summary>
        private void _root_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        public IViewportModel Model => _root;

        public string Key => _root.Key;
        public bool HasTempScale=>_scaleModel.ViewportHasTempScale(this.Model);
        public Scale XScale
        {
            get => _scaleModel.GetViewportScale(_root).XScale;
            set
            {
                string kbJsonStr = string.Format("SelectPresetX.{0}", value);
                _analytics.EventTrack(AnalyticsCategory.Measurement, kbJsonStr.Replace("\"", "_IN_").Replace(" ", "").Replace("=", "~"));

                // The current snapshot is read first so the Y scale and precision carry over into
                // the new one.
                var scl = _scaleModel.GetViewportScale(_root);
                _scaleModel.SetViewportScale(_root,
                    new PageScaleSnapshot(value, scl.YScale, scl.Precision));

                RaisePropertyChanged(nameof(XScale));
                // HasTempScale depends on the viewport's scale, so it is raised after any scale
                // change.
                RaisePropertyChanged(nameof(HasTempScale));
            }
        }
        public Scale YScale
        {
            get => _scaleModel.GetViewportScale(_root).YScale;
            set
            {
                string kbJsonStr = string.Format("SelectPresetY.{0}", value);
                _analytics.EventTrack(AnalyticsCategory.Measurement, kbJsonStr.Replace("\"", "_IN_").Replace(" ", "").Replace("=", "~"));

                var scl = _scaleModel.GetViewportScale(_root);
                _scaleModel.SetViewportScale(_root,
                    new PageScaleSnapshot(scl.XScale, value, scl.Precision));

                RaisePropertyChanged(nameof(YScale));
                // IsSingleScale depends on whether YScale is null, so it is raised here but not in
                // the X setter.
                RaisePropertyChanged(nameof(IsSingleScale));
                RaisePropertyChanged(nameof(HasTempScale));
            }
        }
        public APrecision Precision
        {
            get => _scaleModel.GetViewportScale(_root).Precision;
            set
            {
                // Unlike the scale setters, this records no analytics event and raises no
                // notification of its own.
                var scl = _scaleModel.GetViewportScale(_root);
                _scaleModel.SetViewportScale(_root,
                    new PageScaleSnapshot(scl.XScale, scl.YScale, value));
            }
        }
        public string Name
        {
            get => _root.Name;
            set
            {
                // Assigning the current name does nothing, so no event is tracked and the model is
                // untouched.
                if (value == _root.Name) return;

                _analytics.EventTrack(AnalyticsCategory.Measurement, "RenameViewport");

                _scaleModel.SetViewportName(_root, value);
            }
        }
        /// <summary>
        /// A null Y scale means one scale covers both axes.
        /// </summary>
        public bool IsSingleScale => _scaleModel.GetViewportScale(_root).YScale == null;

        /// <summary>
        /// This is checked on every read, and the entitlement handler raises a refresh so bindings
        /// pick up the new result.
        /// </summary>
        public bool CanEditViewportScale => _entitlementService.IsFeatureEnabled("AdvancedMeasurement.ViewportSetScale21.0.20");
    }
}
