/*
 * Builds the toolbar controls for editing one or more count annotations. Either constructor first
 * produces a layerable source object, a units view model and a caption options source, then hands
 * them to InitializeComponents, which builds the ordered component list and publishes it as
 * Components. The first constructor builds these helpers from raw count models; the second reuses
 * those already held by a count multi-select view model. Every component gets the same source
 * object and is enabled through its "IsEditable" path. Edits that go through a transaction manager
 * use the batch source document's manager, while layer lookups use the active document.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
    using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
    using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
    using Mirilix.Revu.ViewModel.Core.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Layers;
    using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

    /// <summary>
    /// Dynamic properties toolbar for count annotations.
    /// </summary>
    public class CountAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CountAnnotationDynamicPropertiesToolbar"/> class.
        /// </summary>
        /// <param name="counts">The selected counts.</param>
        /// <param name="activeDocument">The active document.</param>
        /// <param name="batchManager">The batch manager.</param>
        /// <param name="batchSource">The originating document for this batch.</param>
        /// <param name="measurementTotals">The measurement totals.</param>
        /// <param name="canAddToToolChest">Whether the "Add to Toolchest" button should be enabled.</param>
        /// <param name="canSelectLayer">Whether the layer combo can be changed.</param>
        public CountAnnotationDynamicPropertiesToolbar(
            IEnumerable<IAnnotationMeasureCountModel> counts,
            IDocumentModel activeDocument,
            IBatchDataManager batchManager,
            IDocumentModel batchSource,
            IMeasurementTotalsViewModel measurementTotals,
            bool canAddToToolChest,
            bool canSelectLayer)
        {
            // The raw counts are wrapped in a single view model that becomes the source object for
            // every component. It is tied to the batch manager and the batch source, so edits
            // apply to the batch of selected counts.
            var vm = new CountAnnotationDynamicPropertieToolbarViewModel(counts, batchManager, batchSource);
            // The security view model is checked against the active document rather than the batch
            // source. It is passed on to the units view model below in the slot that the
            // multi-select constructor fills with its EditableHelper.
            var securityVM = new SecurityViewModel(counts, batchManager, activeDocument);
            // The units view model gets the same counts, batch manager and active document as the
            // security view model, so both describe the same selection.
            var measureUnitsViewModel = new MeasureUnitsViewModel(counts, batchManager, activeDocument, securityVM);
            // Each count is cast to ICaptionable, and ToList takes a list snapshot of the
            // selection. A count that does not implement ICaptionable throws InvalidCastException
            // here, during construction.
            var captionOptionsDataSource = new CaptionOptionsDataSource(counts.Cast<ICaptionable>().ToList(), batchManager, batchSource);
            // Only the caption source and units view model differ between the two constructors.
            // All component wiring is shared through this call.
            this.InitializeComponents(
                sourceObject: vm,
                activeDocument: activeDocument,
                batchSource: batchSource,
                measurementTotals: measurementTotals,
                canAddToToolChest: canAddToToolChest,
                canSelectLayer: canSelectLayer,
                captionOptionsDataSource: captionOptionsDataSource,
                unitsViewModel: measureUnitsViewModel);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountAnnotationDynamicPropertiesToolbar"/> class.
        /// </summary>
        /// <param name="countMultiSelectVM">The associated count multi-select view model.</param>
        /// <param name="activeDocument">The active document.</param>
        /// <param name="batchManager">The batch manager.</param>
        /// <param name="batchSource">The originating document for this batch.</param>
        /// <param name="measurementTotals">The measurement totals.</param>
        /// <param name="canAddToToolChest">Whether the "Add to Toolchest" button should be enabled.</param>
        /// <param name="canSelectLayer">Whether the layer combo can be changed.</param>
        public CountAnnotationDynamicPropertiesToolbar(
            CountMultiSelectViewModel countMultiSelectVM,
            IDocumentModel activeDocument,
            IBatchDataManager batchManager,
            IDocumentModel batchSource,
            IMeasurementTotalsViewModel measurementTotals,
            bool canAddToToolChest,
            bool canSelectLayer)
        {
            // The multi-select view model already holds the counts and an editable helper, so only
            // the units view model is built here. Its editability comes from that helper rather
            // than from a new security view model.
            var measureUnitsViewModel = new MeasureUnitsViewModel(countMultiSelectVM.Counts, batchManager, activeDocument, countMultiSelectVM.EditableHelper);
            // The multi-select view model is itself the source object, and its existing caption
            // options source is reused rather than replaced.
            this.InitializeComponents(
                sourceObject: countMultiSelectVM,
                activeDocument: activeDocument,
                batchSource: batchSource,
                measurementTotals: measurementTotals,
                canAddToToolChest: canAddToToolChest,
                canSelectLayer: canSelectLayer,
                captionOptionsDataSource: countMultiSelectVM.CaptionOptionsDataSource,
                unitsViewModel: measureUnitsViewModel);
        }

        /// <summary>
        /// Gets the components for this dynamic properties toolbar.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; private set; }

        /// <summary>
        /// Gets the add-ons for this dynamic properties toolbar.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }

        /// <summary>
        /// Initializes the dynamic properties toolbar components.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <param name="activeDocument">The active document.</param>
        /// <param name="batchSource">The originating document for this batch.</param>
        /// <param name="measurementTotals">The measurement totals.</param>
        /// <param name="canAddToToolChest">Whether the "Add to Toolchest" button should be enabled.</param>
        /// <param name="canSelectLayer">Whether the layer combo can be changed.</param>
        /// <param name="captionOptionsDataSource">The captions data source.</param>
        /// <param name="unitsViewModel">The associated measure unit multi-select view model.</param>
        private void InitializeComponents(
            ILayerable sourceObject,
            IDocumentModel activeDocument,
            IDocumentModel batchSource,
            IMeasurementTotalsViewModel measurementTotals,
            bool canAddToToolChest,
            bool canSelectLayer,
            CaptionOptionsDataSource captionOptionsDataSource,
            MeasureUnitsViewModel unitsViewModel)
        {
            // The string paths name properties that the bindings look up on sourceObject at run
            // time, so both possible sources must expose every one of them. Because the paths are
            // plain strings, the compiler does not catch a renamed property. The list order is the
            // order in which the components appear. The new-layer option is turned off when the
            // active document is a studio session document.
            var dynamicPropertyComponentsList = new List<BaseDynamicPropertiesToolbarComponent>
            {
                new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrCount,
                    layersDataSourceObject: new LayersDataSource(activeDocument),
                    createNewLayerDialogViewModel: new CreateNewLayerDialogViewModel(activeDocument, sourceObject),
                    imageType: SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Count,
                    subjectPath: "Subject",
                    layerPath: "Layer",
                    layersDataSourcePath: "Items",
                    labelPath: "Label",
                    canAddToToolChest: canAddToToolChest,
                    canSelectLayer: canSelectLayer,
                    canAddNewLayer: !(activeDocument is IStudioSessionDocumentModel)),

                new CountStyleDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    stylePath: "Style",
                    colorPath: "Color",
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrIcon,
                    transactionManager: batchSource.TransactionManager),

                new OpacityDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    bindingPath: "Opacity",
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrOpacity,
                    transactionManager: batchSource.TransactionManager),

                new TextDynamicPropertiesToolbarComponent(
                    locale: CoreLoc.Translated,
                    locText: "StrScaleColon",
                    enabledPropertyName: "IsEditable",
                    sourceObject: sourceObject),

                new NumUpDownDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    bindingPath: "IconScale",
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrScale,
                    minimum: 10,
                    maximum: 500,
                    increment: 10D,
                    valueWraps: false,
                    precision: 0,
                    transactionManager: batchSource.TransactionManager,
                    stringFormat: "{0}",
                    factor: 100),

                new CaptionFlyoutDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    canEditPath: "IsEditable",
                    tooltipText: CoreLoc.Translated.StrShowCaption,
                    showCaptionPath: "ShowCaption",
                    captionOptionsDataSource: captionOptionsDataSource,
                    captionTypesPath: "CaptionOptions"),

                new CompositeFontStyleDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    canEditPath: "IsEditable",
                    selectedFontPath: "TextStyle.FontItem",
                    fontSizePath: "TextStyle.Size",
                    colorPath: "TextStyle.Color",
                    canEditSource: sourceObject,
                    transactionManager: batchSource.TransactionManager,
                    isRichText: false,
                    showFontSize: true,
                    isVisiblePath: new[] { "ShowCaption" }),

                new SimpleFontStyleDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    canEditPath: "IsEditable",
                    isBoldPath: "TextStyle.IsBold",
                    isItalicPath: "TextStyle.IsItalic",
                    isUnderlinedPath: "TextStyle.IsUnderline",
                    isStrikeThroughPath: "TextStyle.IsStrikeThrough",
                    canEditSource: sourceObject,
                    isVisiblePath: new[] { "ShowCaption" })
            };

            // The units component binds to the units view model and not to sourceObject, which is
            // why it is built outside the initializer.
            var measureComponent = new MeasureUnitsDynamicPropertiesToolbarComponent(unitsViewModel, "IsEditable");
            // Index 5 puts the units control right after the icon scale spinner and before the
            // caption flyout. The resulting order is subject/layer flyout, icon style, opacity,
            // scale label, scale spinner, units, caption flyout, composite font and simple font.
            // If the initializer gains or loses an entry ahead of the spinner, this index must
            // change, or the units control will land in the wrong place.
            dynamicPropertyComponentsList.Insert(5, measureComponent);

            // A detached totals view model adds no totals control. In that case the list ends with
            // the font components, with nine entries instead of ten.
            if (!measurementTotals.IsDetached)
            {
                // The totals component is appended at the end, so it always follows the font
                // components when present.
                dynamicPropertyComponentsList.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(
                    sourceObject: sourceObject,
                    canEditPath: "IsEditable",
                    measureTotals: measurementTotals));
            }

            // Components is assigned only after the list is complete, including the insert and the
            // optional totals. It is set once per instance, from whichever constructor ran.
            this.Components = dynamicPropertyComponentsList;
        }
    }
}
