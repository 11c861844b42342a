/*
 * Builds the property toolbar for a cloud-plus markup, which consists of two annotations: a cloud
 * polygon and a callout. A private view model joins the two, so the subject and layer flyout edits
 * both inside a single batch and reports one change afterward. The other components each bind
 * directly to one annotation. First come an image marker and the polygon's line, fill, hatch and
 * highlight controls, then a second marker and the callout's line, fill, shape and text controls,
 * with text settings coming from a separate style model. Edits go through the batch source's
 * transaction manager, and the toolbar must be disposed to detach the view model from both
 * annotations' PropertyChanged events.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Core.Utilities.Eventing.Weak;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Implements IDisposable because the combined view model it owns subscribes to events on both
    /// annotations.
    /// </summary>
    public class CloudPlusDynamicPropertiesToolbar : IDynamicPropertiesToolbar, IDisposable
    {
        /// <summary>
        /// Lives as long as the toolbar and is the only object here that Dispose releases.
        /// </summary>
        private readonly CloudPlusDynamicPropertiesToolbarViewModel _cloudPlusViewModel;

        /// <summary>
        /// batchSource is the document whose batch manager groups subject and layer edits, and its
        /// transaction manager is the one every component uses. activeDocument only feeds the layer
        /// list, the new-layer dialog and the studio-session check.
        /// </summary>
        public CloudPlusDynamicPropertiesToolbar(
            IAnnotationCloudPlusCalloutModel callout, 
            IAnnotationCloudPlusPolygonModel polygon,
            ITextStyleExtendedModel textStyleModel,
            IDocumentModel activeDocument,
            IBatchDataManager batchManager,
            IDocumentModel batchSource,
            bool canAddToToolChest, 
            bool canSelectLayer)
        {
            // Must be created before Components is built, because the flyout and the new-layer
            // dialog are handed this instance rather than either annotation.
            _cloudPlusViewModel = new CloudPlusDynamicPropertiesToolbarViewModel(callout, polygon, batchManager, batchSource);

            // The flyout gets the combined view model with its IsEditable, Subject and Layer
            // names, so it sees the callout's subject and layer and is editable only when both
            // parts are. The two ImageDynamicPropertiesToolbarComponent entries, Cloud then
            // Callout, divide the list into polygon controls and callout controls, and the list is
            // shown in this order. The flyout's third-from-last argument is true only when
            // activeDocument is not an IStudioSessionDocumentModel.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(
                    _cloudPlusViewModel,
                    nameof(CloudPlusDynamicPropertiesToolbarViewModel.IsEditable),
                    CoreLoc.Translated.StrFeatureCloud9,
                    new LayersDataSource(activeDocument),
                    new CreateNewLayerDialogViewModel(activeDocument,_cloudPlusViewModel),
                    SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.CloudPlus,
                    nameof(CloudPlusDynamicPropertiesToolbarViewModel.Subject),
                    nameof(CloudPlusDynamicPropertiesToolbarViewModel.Layer),
                    "Items",
                    canAddToToolChest,
                    canSelectLayer,
                    !(activeDocument is IStudioSessionDocumentModel),
                    true),
                new ImageDynamicPropertiesToolbarComponent(
                    ImageDynamicPropertiesToolbarComponent.ImageType.Cloud),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    polygon,
                    nameof(IAnnotationCloudPlusPolygonModel.IsEditable),
                    nameof(IAnnotationCloudPlusPolygonModel.LineColor),
                    nameof(IAnnotationCloudPlusPolygonModel.LineStyle),
                    nameof(IAnnotationCloudPlusPolygonModel.LineStyleOptions),
                    nameof(IAnnotationCloudPlusPolygonModel.LineOpacity),
                    nameof(IAnnotationCloudPlusPolygonModel.LineWeight),
                    batchSource.TransactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    polygon,
                    nameof(IAnnotationCloudPlusPolygonModel.IsEditable),
                    nameof(IAnnotationCloudPlusPolygonModel.FillColor),
                    nameof(IAnnotationCloudPlusPolygonModel.FillOpacity),
                    batchSource.TransactionManager),
                new HatchPatternDynamicPropertiesToolbarComponent(
                    polygon,
                    nameof(IAnnotationCloudPlusPolygonModel.HatchPattern),
                    nameof(IAnnotationCloudPlusPolygonModel.IsEditable),
                    nameof(IAnnotationCloudPlusPolygonModel.HatchColor),
                    nameof(IAnnotationCloudPlusPolygonModel.HatchScale),
                    batchSource.TransactionManager),
                new HighlightDynamicPropertiesToolbarComponent(
                    polygon,
                    nameof(IAnnotationCloudPlusPolygonModel.Highlight),
                    nameof(IAnnotationCloudPlusPolygonModel.IsEditable)),
                new ImageDynamicPropertiesToolbarComponent(
                    ImageDynamicPropertiesToolbarComponent.ImageType.Callout),
                new CompositeLineStyleDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    nameof(IAnnotationCalloutModel.LineColor),
                    nameof(IAnnotationCalloutModel.LineStyle),
                    nameof(IAnnotationCalloutModel.LineStyleOptions),
                    nameof(IAnnotationCalloutModel.LineOpacity),
                    nameof(IAnnotationCalloutModel.LineWeight),
                    batchSource.TransactionManager),
                new CompositeFillStyleDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    nameof(IAnnotationCalloutModel.FillColor),
                    nameof(IAnnotationCalloutModel.FillOpacity),
                    batchSource.TransactionManager),
                new ShapeDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.Shape),
                    nameof(IAnnotationCalloutModel.IsEditable)
                    ),
                new AutoSizeTextBoxDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.IsEditable),
                    nameof(IAnnotationCalloutModel.AutoSizeText),
                    callout),
                new FontPickerDynamicPropertisToolbarComponent(
                    textStyleModel,
                    nameof(ITextStyleExtendedModel.FontItem),
                    nameof(ITextStyleExtendedModel.IsEditable),
                    CoreLoc.Translated.StrFont,
                    true,
                    callout),
                new FontSizeDynamicToolbarComponent(
                    textStyleModel,
                    nameof(ITextStyleExtendedModel.Size),
                    nameof(ITextStyleExtendedModel.IsEditable),
                    CoreLoc.Translated.StrFontSize,
                    true,
                    nameof(IAnnotationCalloutModel.AutoSizeText),
                    callout,
                    callout),
                new AutoSizeTextDynamicPropertiesToolbarComponent(
                    callout,
                    nameof(IAnnotationCalloutModel.AutoSizeText),
                    nameof(IAnnotationCalloutModel.IsEditable)),
                new ColorPickerDynamicPropertiesToolbarComponent(
                    textStyleModel,
                    nameof(ITextStyleExtendedModel.Color),
                    nameof(ITextStyleExtendedModel.IsEditable),
                    CoreLoc.Translated.StrFontColor,
                    textStyleModel,
                    batchSource.TransactionManager,
                    false,
                    Revu.Model.Core.Enums.ColorSourceEnum.DocumentColors),
                new ComplexFontStyleDynamicPropertiesToolbarComponent(
                    textStyleModel, 
                    nameof(ITextStyleExtendedModel.IsEditable),
                    nameof(ITextStyleExtendedModel.IsBold),
                    nameof(ITextStyleExtendedModel.IsItalic), 
                    nameof(ITextStyleExtendedModel.IsUnderline), 
                    nameof(ITextStyleExtendedModel.IsStrikeThrough), 
                    nameof(ITextStyleExtendedModel.Justification),
                    nameof(ITextStyleExtendedModel.VerticalAlignment), 
                    nameof(ITextStyleExtendedModel.IsSuperScript), 
                    nameof(ITextStyleExtendedModel.IsSubscript), 
                    nameof(ITextStyleExtendedModel.LineHeight), 
                    nameof(ITextStyleExtendedModel.Margin),
                    true,  
                    callout, 
                    batchSource.TransactionManager,
                    callout,
                    true,
                    true),
            };
        }

        /// <summary>
        /// The fixed component array built in the constructor.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }

        /// <summary>
        /// Detaches the combined view model from both annotations. The components in the array are
        /// not disposed by this method.
        /// </summary>
        public void Dispose()
        {
            _cloudPlusViewModel.Dispose();
        }

        // Combined properties for Layer and Subject
        // Layer and Subject are two properties defined on different structures: callout & polygon
        // This class is used so that we can synchronize modification of these two properties together
        private class CloudPlusDynamicPropertiesToolbarViewModel : 
            WeakPropertyChangedNotifier, IDisposable, ILayerable
        {
            /// <summary>
            /// The two parts of the markup. Subject and Layer are written to both but read back
            /// from the callout only.
            /// </summary>
            private readonly IAnnotationCloudPlusCalloutModel _callout;
            private readonly IAnnotationCloudPlusPolygonModel _polygon;
            /// <summary>
            /// Groups the two writes made by each Subject or Layer set into one batch on _document,
            /// which is the batch source given to the toolbar.
            /// </summary>
            private readonly IBatchDataManager _batchManager;
            private readonly IDocumentModel _document;

            /// <summary>
            /// Separate listeners for the polygon and the callout both call HandlePropertyChanged.
            /// Dispose removes each subscription through the same listener object that added it.
            /// </summary>
            private readonly WeakEventListener<PropertyChangedEventArgs> _polygonPropertyChanged;
            private readonly WeakEventListener<PropertyChangedEventArgs> _calloutPropertyChanged;

            /// <summary>
            /// While this is true, RaisePropertyChanged drops every notification, including those
            /// forwarded from either annotation. Only the Subject and Layer setters set it.
            /// </summary>
            private bool _suspendNotification;

            /// <summary>
            /// Subscribes to PropertyChanged on both annotations immediately, so the instance is
            /// already listening when the toolbar builds its components.
            /// </summary>
            public CloudPlusDynamicPropertiesToolbarViewModel(
                IAnnotationCloudPlusCalloutModel callout, 
                IAnnotationCloudPlusPolygonModel polygon,
                IBatchDataManager batchManager,
                IDocumentModel document)
            {
                _callout = callout;
                _polygon = polygon;
                _batchManager = batchManager;
                _document = document;

                _polygonPropertyChanged = new WeakEventListener<PropertyChangedEventArgs>(HandlePropertyChanged);
                _calloutPropertyChanged = new WeakEventListener<PropertyChangedEventArgs>(HandlePropertyChanged);
                _polygon.PropertyChanged += _polygonPropertyChanged.HandleEvent;
                _callout.PropertyChanged += _calloutPropertyChanged.HandleEvent;

                _suspendNotification = false;
            }

            /// <summary>
            /// Removes the two subscriptions added in the constructor; after this, changes to
            /// either annotation are no longer forwarded.
            /// </summary>
            public virtual void Dispose()
            {
                _polygon.PropertyChanged -= _polygonPropertyChanged.HandleEvent;
                _callout.PropertyChanged -= _calloutPropertyChanged.HandleEvent;
            }

            /// <summary>
            /// Reads the callout's subject, so a polygon subject that differs is not seen here.
            /// </summary>
            public string Subject
            {
                get => _callout.Subject;
                set
                {
                    // Begin sits outside the try, so if it throws, nothing is suspended or
                    // cancelled and the exception reaches the caller. The batch label is built by
                    // inserting the localized cloud-plus feature name into the localized
                    // edit-label format string.
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.StrFeatureCloud9));
                    try
                    {
                        // Each annotation raises its own Subject change as it is set. Suspension
                        // keeps those forwarded events from reaching subscribers in between, when
                        // only the callout has the new value.
                        SuspendNotification();
                        _callout.Subject = value;
                        _polygon.Subject = value;
                        // End runs only if both writes succeed, so the two subjects commit
                        // together.
                        _batchManager.End(_document);
                    }
                    catch (Exception)
                    {
                        // A failure in either write or in End cancels the batch and is swallowed,
                        // and the setter then carries on as if it had returned normally.
                        _batchManager.Cancel(_document);
                    }
                    // Runs on success and on a caught failure alike, so notifications do not stay
                    // suspended after a write that threw inside the try.
                    ResumeNotification();
                    // Raises one notification for the whole change, only after suspension is
                    // lifted. For example, setting "A" produces a Subject event from the callout
                    // and one from the polygon; both are dropped, and only this single event is
                    // seen.
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Follows the same pattern as Subject: the callout's layer is read, and a set writes
            /// both annotations' layers in one batch, cancels on failure and raises one change
            /// afterward.
            /// </summary>
            public ILayerModel Layer
            {
                get => _callout.Layer;
                set
                {
                    _batchManager.Begin(_document, string.Format(CoreLoc.Translated.StrEditX, CoreLoc.Translated.StrFeatureCloud9));
                    try
                    {
                        SuspendNotification();
                        _callout.Layer = value;
                        _polygon.Layer = value;
                        _batchManager.End(_document);
                    }
                    catch (Exception)
                    {
                        _batchManager.Cancel(_document);
                    }
                    ResumeNotification();
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// True only if both annotations are editable; a change to either part's IsEditable is
            /// forwarded under the same name by HandlePropertyChanged.
            /// </summary>
            public bool IsEditable => _callout.IsEditable && _polygon.IsEditable;

            /// <summary>
            /// Forwards a change from either annotation under the same name for IsEditable, Layer
            /// and Subject, the three properties this class exposes, and forwards any other
            /// property with no name argument. For example, when the polygon raises "Layer", this
            /// raises "Layer", and Layer here still returns the callout's layer.
            /// </summary>
            private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(IEditable.IsEditable):
                        RaisePropertyChanged(nameof(IEditable.IsEditable));
                        break;
                    case nameof(ILayerable.Layer):
                        RaisePropertyChanged(nameof(ILayerable.Layer));
                        break;
                    case nameof(IAnnotationMarkupModel.Subject):
                        RaisePropertyChanged(nameof(IAnnotationMarkupModel.Subject));
                        break;
                    default:
                        RaisePropertyChanged();
                        break;
                }
            }

            /// <summary>
            /// Every raise from this class passes through here, so one flag check covers both the
            /// forwarded events and the setters' own notifications.
            /// </summary>
            protected override void RaisePropertyChanged(string pPropertyName = null)
            {
                if (!_suspendNotification)
                {
                    base.RaisePropertyChanged(pPropertyName);
                }
            }

            /// <summary>
            /// The flag is not nested or counted, so a single ResumeNotification call clears it
            /// however many times it was set.
            /// </summary>
            protected void SuspendNotification()
            {
                _suspendNotification = true;
            }

            protected void ResumeNotification()
            {
                _suspendNotification = false;
            }
        }
    }
}
