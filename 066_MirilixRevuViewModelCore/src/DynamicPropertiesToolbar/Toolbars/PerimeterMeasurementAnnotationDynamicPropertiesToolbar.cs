/*
 * Assembles the property toolbar for a perimeter measurement by adding components to a list in a
 * fixed order and then adjusting the list under two conditions. Property names are string
 * constants, including dotted paths such as TextStyle.Size into the nested text style, so renaming
 * a model property is not caught at compile time. A measure units component is inserted mid-list
 * when the perimeter has a length unit, and a measurement totals component is appended when the
 * totals view model is not detached. Components that take a transaction manager all get
 * batchSource.TransactionManager.
 */
using System.Collections.Generic;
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
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class PerimeterMeasurementAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public PerimeterMeasurementAnnotationDynamicPropertiesToolbar(IAnnotationMeasurePerimeterModel perimeter, IDocumentModel activeDocument,
            IBatchDataManager batchManager, IDocumentModel batchSource, IMeasurementTotalsViewModel measurementTotals, bool canAddToToolChest, bool canSelectLayer)
        {
            // Every component gates editing on this name; a mismatch with the bound object's
            // property would go unnoticed by the compiler.
            const string editPropName = "IsEditable";
            const string LineColorProp = "LineColor";
            const string LineStyleProp = "LineStyle";
            const string LineStyleOptionsProp = "LineStyleOptions";
            const string LineOpacityProp = "LineOpacity";
            const string LineWeightProp = "LineWeight";
            const string LineStartStyleProp = "LineStartStyle";
            const string LineStartScaleProp = "LineStartScale";
            const string LineEndStyleProp = "LineEndStyle";
            const string LineEndScaleProp = "LineEndScale";
            const string FillColorProp = "FillColor";
            const string HighlightProp = "Highlight";
            const string ShowSegmentsProp = "ShowSegments";
            const string ShowCaptionProp = "ShowCaption";
            const string CaptionOptionsProp = "CaptionOptions";
            // The TextStyle. prefix addresses a member of the perimeter's text style object rather
            // than a property of the perimeter itself.
            const string TextStyleFontItemProp = "TextStyle.FontItem";
            const string TextStyleFontSizeProp = "TextStyle.Size";
            const string TextStyleColorProp = "TextStyle.Color";
            const string TextStyleFontBoldProp = "TextStyle.IsBold";
            const string TextStyleFontItalicProp = "TextStyle.IsItalic";
            const string TextStyleFontUnderlineProp = "TextStyle.IsUnderline";
            const string TextStyleFontStrikeThroughProp = "TextStyle.IsStrikeThrough";

            List<BaseDynamicPropertiesToolbarComponent> comps = new List<BaseDynamicPropertiesToolbarComponent>();

            // Unlike the plain subject and layer flyout, this variant also binds the Label
            // property and takes no trailing flag; its last argument is true only for documents
            // that are not studio session documents.
            comps.Add(new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent(perimeter, editPropName,
                CoreLoc.Translated.StrPerimeterMeasurement,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, perimeter),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Perimeter,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer),
                nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                nameof(ILabelable.Label),
                canAddToToolChest,
                canSelectLayer,
                (!(activeDocument is IStudioSessionDocumentModel))));

            comps.Add(new CompositeLineStyleDynamicPropertiesToolbarComponent(perimeter, editPropName,
                LineColorProp, LineStyleProp,
                LineStyleOptionsProp, LineOpacityProp,
                LineWeightProp, batchSource.TransactionManager));
            // Besides the start and end styles and scales, the endings component is given the
            // FillColor property name and a true flag.
            comps.Add(new LineEndingsDynamicPropertiesToolbarComponent(perimeter, editPropName,
                LineStartStyleProp,LineStartScaleProp,
                LineEndStyleProp, LineEndScaleProp,FillColorProp, true, batchSource.TransactionManager));

            comps.Add(new HighlightDynamicPropertiesToolbarComponent(perimeter, HighlightProp, editPropName));

            comps.Add(new ShowSegmentsDynamicPropertiesToolbarComponent(perimeter, ShowSegmentsProp, editPropName, null));

            // The caption data source is built from the perimeter with the same batch manager and
            // batch source that are later passed to the units view model.
            comps.Add(new CaptionFlyoutDynamicPropertiesToolbarComponent(perimeter, editPropName,
                CoreLoc.Translated.StrShowCaption, ShowCaptionProp,
                new CaptionOptionsDataSource(perimeter, batchManager, batchSource),
                CaptionOptionsProp));

            // Both font components receive the ShowCaption and ShowSegments property names, as an
            // array in the composite one and as two arguments in the simple one, plus a second
            // reference to the perimeter.
            comps.Add(new CompositeFontStyleDynamicPropertiesToolbarComponent(perimeter, editPropName,
                TextStyleFontItemProp, TextStyleFontSizeProp,
                TextStyleColorProp, perimeter, batchSource.TransactionManager, false, true, new[] { ShowCaptionProp, ShowSegmentsProp }));
            comps.Add(new SimpleFontStyleDynamicPropertiesToolbarComponent(perimeter, editPropName,
                TextStyleFontBoldProp, TextStyleFontItalicProp,
                TextStyleFontUnderlineProp, TextStyleFontStrikeThroughProp,
                perimeter, ShowCaptionProp, ShowSegmentsProp));

            // A perimeter without a length unit gets no units component, and the list stays at
            // eight entries before the totals check.
            if (perimeter.LengthUnit != null)
            {
                // The view model takes an array of perimeters; here it holds only this one.
                var measureUnitsViewModel = new MeasureUnitsViewModel( new IAnnotationMeasurePerimeterModel[] { perimeter }, batchManager, activeDocument, perimeter);

                MeasureUnitsDynamicPropertiesToolbarComponent component =
                   new MeasureUnitsDynamicPropertiesToolbarComponent(measureUnitsViewModel, editPropName);

                // Before this insert the list holds subject flyout, line style, line endings,
                // highlight, show segments, caption, composite font and simple font at 0 to 7.
                // Index 5 therefore places units after show segments and moves caption to 6.
                // Adding or removing any earlier component shifts the position this index lands
                // on.
                comps.Insert(5, component);
            }
            // Totals are appended last, after any inserted units component, giving at most ten
            // components.
            if (!measurementTotals.IsDetached)
            {
                comps.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(perimeter,  editPropName, measurementTotals));
            }

            // The list itself becomes the component sequence.
            this.Components = comps;
        }

        /// <summary>
        /// Holds the list built in the constructor, including any conditional components.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        /// <summary>
        /// Not assigned by the constructor, so it is null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
