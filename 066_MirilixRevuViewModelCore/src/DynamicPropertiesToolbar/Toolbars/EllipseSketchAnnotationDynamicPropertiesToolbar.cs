/*
 * Assembles the properties toolbar for an ellipse sketch annotation as an ordered list of editing
 * components, each bound to the ellipse through property-name strings. The constructor adds a
 * fixed sequence in this order: subject, layer and label flyout, line style, fill style, hatch,
 * highlight, segment display, caption, and then two font groups. It inserts a measure-units
 * component into the middle only when the ellipse has a length unit. It appends a
 * measurement-totals component only when the totals view model is not detached. The line, fill,
 * hatch and compound font components share the batch source's transaction manager, and every
 * component is given the IsEditable property name.
 */
#region

using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

#endregion

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Implements IDynamicPropertiesToolbar by exposing components built once in the constructor.
    /// Nothing is rebuilt afterwards, so a later change to LengthUnit or IsDetached does not change
    /// which components appear.
    /// </summary>
    public class EllipseSketchAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// activeDocument supplies the layer list, and its type decides the last flag of the first
        /// component. batchManager and batchSource feed the caption and measure-units view models.
        /// </summary>
        public EllipseSketchAnnotationDynamicPropertiesToolbar(IAnnotationSketchEllipseModel? ellipse,
                                                               IDocumentModel? activeDocument,
                                                               IBatchDataManager? batchManager,
                                                               IDocumentModel? batchSource,
                                                               IMeasurementTotalsViewModel? measurementTotals,
                                                               bool canAddToToolChest,
                                                               bool canSelectLayer)
        {
            // A List is used rather than an array because the measure-units component is inserted
            // into the middle after the fixed entries have been added.
            var dynamicComponents = new List<BaseDynamicPropertiesToolbarComponent>();

            // The final argument is true unless the active document is a studio session document,
            // while canAddToToolChest and canSelectLayer are passed through unchanged. The layers
            // data source and the new-layer dialog view model are both built for the active
            // document, and the dialog also receives the ellipse.
            dynamicComponents.Add(new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(ellipse,
                                                                                               nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                               CoreLoc.Translated.StrFeatureEllipseSketchToScale,
                                                                                               new LayersDataSource(activeDocument),
                                                                                               new CreateNewLayerDialogViewModel(activeDocument, ellipse),
                                                                                               SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.EllipseSketchToScale,
                                                                                               nameof(IAnnotationSketchEllipseModel.Subject),
                                                                                               nameof(IAnnotationSketchEllipseModel.Layer),
                                                                                               nameof(LayersDataSource.Items),
                                                                                               nameof(IAnnotationSketchEllipseModel.Label),
                                                                                               canAddToToolChest,
                                                                                               canSelectLayer,
                                                                                               activeDocument is not IStudioSessionDocumentModel));

            // Property names are passed with nameof, so renaming a model member breaks the build
            // instead of silently leaving the component unbound.
            dynamicComponents.Add(new CompositeLineStyleDynamicPropertiesToolbarComponent(ellipse,
                                                                                          nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                          nameof(IAnnotationSketchEllipseModel.LineColor),
                                                                                          nameof(IAnnotationSketchEllipseModel.LineStyle),
                                                                                          nameof(IAnnotationSketchEllipseModel.LineStyleOptions),
                                                                                          nameof(IAnnotationSketchEllipseModel.LineOpacity),
                                                                                          nameof(IAnnotationSketchEllipseModel.LineWeight),
                                                                                          batchSource.TransactionManager));

            dynamicComponents.Add(new CompositeFillStyleDynamicPropertiesToolbarComponent(ellipse,
                                                                                          nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                          nameof(IAnnotationSketchEllipseModel.FillColor),
                                                                                          nameof(IAnnotationSketchEllipseModel.FillOpacity),
                                                                                          batchSource.TransactionManager));

            // Here the HatchPattern name comes before IsEditable, unlike in the line and fill
            // components, because the positional order follows each component's own constructor.
            dynamicComponents.Add(new HatchPatternDynamicPropertiesToolbarComponent(ellipse,
                                                                                    nameof(IAnnotationSketchEllipseModel.HatchPattern),
                                                                                    nameof(IAnnotationSketchEllipseModel.IsEditable), 
                                                                                    nameof(IAnnotationSketchEllipseModel.HatchColor),
                                                                                    nameof(IAnnotationSketchEllipseModel.HatchScale),
                                                                                    batchSource.TransactionManager));

            dynamicComponents.Add(new HighlightDynamicPropertiesToolbarComponent(ellipse,
                                                                                 nameof(IAnnotationSketchEllipseModel.Highlight),
                                                                                 nameof(IAnnotationSketchEllipseModel.IsEditable)));

            // Besides its own ShowSegments flag, the segment component is also given the Slope
            // property name.
            dynamicComponents.Add(new ShowSegmentsDynamicPropertiesToolbarComponent(ellipse,
                                                                                    nameof(IAnnotationSketchEllipseModel.ShowSegments),
                                                                                    nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                    nameof(IAnnotationSketchEllipseModel.Slope)));

            // The last argument is the literal "CaptionOptions" rather than a nameof expression,
            // so the compiler does not catch a rename of the member it names. The caption data
            // source receives the ellipse together with the batch manager and batch source.
            dynamicComponents.Add(new CaptionFlyoutDynamicPropertiesToolbarComponent(ellipse,
                                                                                     nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                     CoreLoc.Translated.StrShowCaption,
                                                                                     nameof(IAnnotationSketchEllipseModel.ShowCaption),
                                                                                     new CaptionOptionsDataSource(ellipse, batchManager, batchSource),
                                                                                     "CaptionOptions"));

            // Font properties live on the nested TextStyle object, so the names are dotted paths
            // such as "TextStyle.FontItem", "TextStyle.Size" and "TextStyle.Color". The ellipse is
            // passed a second time in a later position. It is followed by the shared transaction
            // manager, two literal flags, and the ShowCaption and ShowSegments names packed into
            // an array.
            dynamicComponents.Add(new CompositeFontStyleDynamicPropertiesToolbarComponent(ellipse,
                                                                                          nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                          nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.FontItem),
                                                                                          nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.Size),
                                                                                          nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.Color),
                                                                                          ellipse,
                                                                                          batchSource.TransactionManager,
                                                                                          false,
                                                                                          true,
                                                                                          new[] { nameof(IAnnotationSketchEllipseModel.ShowCaption),
                                                                                          nameof(IAnnotationSketchEllipseModel.ShowSegments) }));

            // The bold, italic, underline and strikethrough flags are bound the same way through
            // TextStyle paths. Unlike the compound font component, this one gets no transaction
            // manager and receives ShowCaption and ShowSegments as two separate arguments.
            dynamicComponents.Add(new SimpleFontStyleDynamicPropertiesToolbarComponent(ellipse,
                                                                                       nameof(IAnnotationSketchEllipseModel.IsEditable),
                                                                                       nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.IsBold),
                                                                                       nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.IsItalic),
                                                                                       nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.IsUnderline),
                                                                                       nameof(IAnnotationSketchEllipseModel.TextStyle) + "." + nameof(ITextStyleModel.IsStrikeThrough),
                                                                                       ellipse,
                                                                                       nameof(IAnnotationSketchEllipseModel.ShowCaption),
                                                                                       nameof(IAnnotationSketchEllipseModel.ShowSegments)));

            // The measure-units component is offered only for ellipses whose LengthUnit is set. A
            // null unit leaves the list at nine entries at this point.
            if (ellipse.LengthUnit != null)
            {
                // The units view model receives the ellipse twice: once inside a one-element
                // collection built by the collection expression, and again as a separate argument.
                MeasureUnitsViewModel measureUnitsViewModel = new MeasureUnitsViewModel([ellipse], batchManager, activeDocument, ellipse);

                // Index 6 places the component after subject, line, fill, hatch, highlight and
                // segments, and before the caption flyout, which moves from position 6 to 7. The
                // list already holds nine entries here, so the index is in range. Adding or
                // removing components above this point shifts where it lands.
                dynamicComponents.Insert(6, new MeasureUnitsDynamicPropertiesToolbarComponent(measureUnitsViewModel, nameof(IAnnotationSketchEllipseModel.IsEditable)));
            }

            // The totals component is appended last, and only when the totals view model is not
            // detached. The list therefore ends with eleven entries when both branches run, ten
            // when only one runs, and nine when neither runs.
            if (!measurementTotals.IsDetached)
            {
                dynamicComponents.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(ellipse, nameof(IAnnotationSketchEllipseModel.IsEditable), measurementTotals));
            }

            // The list is exposed through an IEnumerable property, so callers see the final order
            // but get no add or insert members from that type.
            Components = dynamicComponents;
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
