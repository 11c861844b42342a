/*
 * Builds the property-toolbar components for a multi-selection of annotations.
 * LoadCommonComponents filters the selection by capability interface, creates one view model for
 * each capability that at least one annotation has, and appends toolbar components to the caller's
 * list in a fixed order: line, line ends, fill and hatch, opacity and highlight, segments, measure
 * units, caption, text style, then measurement totals. Many of these view models are recorded in
 * _disposableViewModels, which Dispose releases and empties. Derived classes construct the
 * toolbar, call LoadCommonComponents with their own list and assign Components and AddOns.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Base for multi-select toolbars. It holds no selection state of its own, only the view models
    /// it must dispose.
    /// </summary>
    public class BaseMultiSelectDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        #region Member Variables

        /// <summary>
        /// LoadCommonComponents appends to this list and Dispose empties it. Calling
        /// LoadCommonComponents twice without disposing keeps the earlier view models alongside the
        /// new ones.
        /// </summary>
        protected readonly List<IDisposable> _disposableViewModels = new List<IDisposable>();

        #endregion

        #region Constructor
        /// <summary>
        /// Protected, so only derived toolbars can create an instance.
        /// </summary>
        protected BaseMultiSelectDynamicPropertiesToolbar()
        {
        }

        #endregion

        #region IDynamicPropertiesToolbar Implemetation

        /// <summary>
        /// Only appends to components and never clears it, so the caller controls what comes
        /// before. The filtered sequences handed to the view models are deferred LINQ queries over
        /// annotations, so they are re-evaluated each time they are enumerated. measurementTotals
        /// is dereferenced on every call and must not be null; batchSource and textStyleModel are
        /// used only inside branches that match something. An empty selection adds no components.
        /// </summary>
        protected void LoadCommonComponents(IEnumerable<IAnnotationModel> annotations, List<BaseDynamicPropertiesToolbarComponent> components, SecurityViewModel securityVM, IBatchDataManager batchManager, IDocumentModel batchSource, ITextStyleModel textStyleModel, IMeasurementTotalsViewModel measurementTotals)
        {
            LineColorableViewModel lineColorableVM = null;
            // Any stops at the first matching annotation, so probing every capability costs little
            // even for a large selection.
            IEnumerable<ILineColorable> lineColorables = annotations.OfType<ILineColorable>();
            if (lineColorables.Any())
            {
                lineColorableVM = new LineColorableViewModel(lineColorables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(lineColorableVM);
            }

            LineWeightableViewModel lineThicknessVM = null;
            IEnumerable<ILineWeightable> lineThicknessables = annotations.OfType<ILineWeightable>();
            if (lineThicknessables.Any())
            {
                lineThicknessVM = new LineWeightableViewModel(lineThicknessables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(lineThicknessVM);
            }

            LineStyleableViewModel lineStyleVM = null;
            IEnumerable<ILineStyleable> lineStyleables = annotations.OfType<ILineStyleable>();
            if (lineStyleables.Any())
            {
                lineStyleVM = new LineStyleableViewModel(lineStyleables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(lineStyleVM);
            }

            LineOpacitableViewModel lineOpacityVM = null;

            IEnumerable<ILineOpacitable> lineOpacitables = annotations.OfType<ILineOpacitable>();

            if (lineOpacitables.Any())
            {
                lineOpacityVM = new LineOpacitableViewModel(lineOpacitables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(lineOpacityVM);
            }

            FillColorableViewModel fillColorVM = null;
            IEnumerable<IFillColorable> fillColorables = annotations.OfType<IFillColorable>();
            if (fillColorables.Any())
            {
                fillColorVM = new FillColorableViewModel(fillColorables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(fillColorVM);
            }

            FillOpacitableViewModel fillOpacityVM = null;
            IEnumerable<IFillOpacitable> fillOpacitables = annotations.OfType<IFillOpacitable>();
            if (fillOpacitables.Any())
            {
                fillOpacityVM = new FillOpacitableViewModel(fillOpacitables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(fillOpacityVM);
            }


            // The combined opacity view model also receives the line-only and fill-only
            // opacitables. When it exists, the separate line and fill opacity sliders below are
            // skipped, so only one opacity control appears. For example, a selection of one
            // IOpacitable and one ILineOpacitable shows just the combined "Opacity" control.
            OpacitableViewModel opacityVM = null;
            IEnumerable<IOpacitable> opacitables = annotations.OfType<IOpacitable>();
            if (opacitables.Any())
            {
                opacityVM = new OpacitableViewModel(opacitables, lineOpacitables, fillOpacitables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(opacityVM);
            }

            CaptionableViewModel captionVM = null;
            IEnumerable<ICaptionable> captionables = annotations.OfType<ICaptionable>();
            if (captionables.Any())
            {
                captionVM = new CaptionableViewModel(captionables, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(captionVM);
            }

            #region line
            // The "Line:" label appears when any line view model exists.
            if (lineColorableVM != null || lineStyleVM != null || lineOpacityVM != null || lineThicknessVM != null)
            {
                // The label's IsEditable binding uses the first non-null view model in the order
                // color, style, opacity, weight. For example, a selection that only supports
                // weight binds the label to lineThicknessVM. The cast gives the ?? chain the
                // common type IEditable.
                IEditable vm = lineColorableVM ?? lineStyleVM ?? lineOpacityVM ?? (IEditable)lineThicknessVM;
                components.Add(new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrLineColon", "IsEditable", vm));
            }

            if (lineColorableVM != null)
            {
                components.Add(new ColorPickerDynamicPropertiesToolbarComponent(lineColorableVM, "LineColor", "IsEditable", CoreLoc.Translated.StrLineColor, lineColorableVM, batchSource.TransactionManager, false, Model.Core.Enums.ColorSourceEnum.Line));
            }

            // Suppressed when opacityVM exists, because the combined control already covers line
            // opacity.
            if (lineOpacityVM != null && opacityVM == null)
            {
                components.Add(new OpacityDynamicPropertiesToolbarComponent(lineOpacityVM, "LineOpacity", "IsEditable", CoreLoc.Translated.StrLineOpacity, batchSource.TransactionManager));
            }

            if (lineStyleVM != null)
            {
                components.Add(new LineStyleDynamicPropertiesToolbarComponent(lineStyleVM, "LineStyle", "IsEditable", CoreLoc.Translated.StrLineStyle, nameof(LineStyleableViewModel.LineStyleOptions)));
            }

            if (lineThicknessVM != null)
            {
                components.Add(new LineThicknessDynamicProperitesToolbarComponent(lineThicknessVM, "LineWeight", "IsEditable", CoreLoc.Translated.StrLineWeight, batchSource.TransactionManager));
            }

            //Line Ends
            IEnumerable<IStartLineEndable> startLines = annotations.OfType<IStartLineEndable>();
            // Start endings appear whenever any annotation supports them. End endings below also
            // require at least one annotation to have LineEndEnabled set.
            if (startLines.Any())
            {
                var startLinesVM = new StartLineEndingViewModel(startLines, securityVM, batchManager, batchSource);
                components.Add(new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrStartColon", "IsEditable", startLinesVM));
                // The boolean distinguishes the start ending (true) from the end ending (false,
                // passed below).
                components.Add(new LineEndingStyleDynamicPropertiesToolbarComponent(startLinesVM, "LineStyle", "IsEditable", true));
                components.Add(new LineEndingScaleDynamicPropertiesToolbarComponent(startLinesVM, "LineScale", "IsEditable", CoreLoc.Translated.StrLineStyle, "LineStyle"));
            }

            //Line Ends
            IEnumerable<IEndLineEndable> endLineEndables = annotations.OfType<IEndLineEndable>();
            // The test needs only one enabled annotation. The view model then receives every
            // IEndLineEndable in the selection, including those with LineEndEnabled false.
            if (endLineEndables.Any(x => x.LineEndEnabled))
            {
                var endLinesVM = new EndLineEndingViewModel(endLineEndables, securityVM, batchManager, batchSource);
                components.Add(new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrEndColon", "IsEditable", endLinesVM));
                components.Add(new LineEndingStyleDynamicPropertiesToolbarComponent(endLinesVM, "LineStyle", "IsEditable", false));
                components.Add(new LineEndingScaleDynamicPropertiesToolbarComponent(endLinesVM, "LineScale", "IsEditable", CoreLoc.Translated.StrLineStyle, "LineStyle"));
            }
            #endregion

            #region Fill

            // Same label rule as the line section: the fill color view model is preferred and the
            // fill opacity view model is used only when there is no fill color.
            if (fillColorVM != null || fillOpacityVM != null)
            {
                IEditable vm = fillColorVM ?? (IEditable)fillOpacityVM;
                components.Add(new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrFillColon", "IsEditable", vm));
            }

            if (fillColorVM != null)
            {
                components.Add(new ColorPickerDynamicPropertiesToolbarComponent(fillColorVM, "FillColor", "IsEditable", CoreLoc.Translated.StrFillColor, fillColorVM, batchSource.TransactionManager, true, Model.Core.Enums.ColorSourceEnum.Fill));
            }


            // Skipped when opacityVM exists, so fill opacity is then edited only through the
            // combined control.
            if (fillOpacityVM != null && opacityVM == null)
            {
                components.Add(new OpacityDynamicPropertiesToolbarComponent(fillOpacityVM, "FillOpacity", "IsEditable", CoreLoc.Translated.StrFillOpacity, batchSource.TransactionManager));
            }

            // Hatch pattern, color and scale share one component. They are bound by the
            // IHatchPatternable member names, so renaming those members changes the bindings
            // automatically.
            IEnumerable<IHatchPatternable> hatchPatterns = annotations.OfType<IHatchPatternable>();
            if (hatchPatterns.Any())
            {
                var hatchPatternableViewModel = new HatchPatternableViewModel(hatchPatterns, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(hatchPatternableViewModel);
                components.Add(new HatchPatternDynamicPropertiesToolbarComponent(hatchPatternableViewModel, nameof(IHatchPatternable.HatchPattern), nameof(IEditable.IsEditable), nameof(IHatchPatternable.HatchColor), nameof(IHatchPatternable.HatchScale), batchSource.TransactionManager));
            }

            #endregion

            #region Opacity

            // The combined opacity label and slider sit after the fill section, so they are the
            // only opacity controls when opacityVM exists.
            if (opacityVM != null)
            {
                components.Add(new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrOpacityColon", "IsEditable", opacityVM));
                components.Add(new OpacityDynamicPropertiesToolbarComponent(opacityVM, "Opacity", "IsEditable", CoreLoc.Translated.StrOpacity, batchSource.TransactionManager));
            }
            IEnumerable<IHighlightable> textHighlights = annotations.OfType<IHighlightable>();
            if (textHighlights.Any())
            {
                var highlightVM = new HighlightableViewModel(textHighlights, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(highlightVM);
                components.Add(new HighlightDynamicPropertiesToolbarComponent(highlightVM, "Highlight", "IsEditable"));
            }

            #endregion

            #region Segments

            // One component toggles segment display for every annotation in the selection that can
            // show segments.
            IEnumerable<ICanShowSegments> canShowSegments = annotations.OfType<ICanShowSegments>();
            if (canShowSegments.Any())
            {
                var canShowSegmentsVM = new ShowSegmentsMultiSelectViewModel(canShowSegments, securityVM, batchManager, batchSource);
                _disposableViewModels.Add(canShowSegmentsVM);
                components.Add(new ShowSegmentsDynamicPropertiesToolbarComponent(canShowSegmentsVM, nameof(ShowSegmentsMultiSelectViewModel.ShowSegments), nameof(ShowSegmentsMultiSelectViewModel.IsEditable), "Slope"));
            }
            #endregion

            #region Measure Units

            // This measure-unit filter covers volume, area and length measurements only. Count
            // measurements are left out here but are included in the totals check at the end.
            IEnumerable<IAnnotationModel> measurables = annotations.Where(x => x is IVolumeMeasurable || x is IAreaMeasurable || x is ILengthMeasurable);
            if (measurables.Any())
            {
                MeasureUnitsViewModel measureUnitsVM = new MeasureUnitsViewModel(measurables, batchManager, batchSource, securityVM);
                components.Add(new MeasureUnitsDynamicPropertiesToolbarComponent(measureUnitsVM, "IsEditable"));
            }

            #endregion

            #region Caption
            if (captionVM != null)
            {
                components.Add(new CaptionFlyoutDynamicPropertiesToolbarComponent(captionVM, "IsEditable", CoreLoc.Translated.StrShowCaption, "ShowCaption", captionVM.CaptionOptionsDataSource, "CaptionOptions"));
            }
            #endregion

            #region Text Style
            // Annotations with extended text styling take precedence. If any exist, the complex
            // style component (bold through margin, alignment and line height) is used; otherwise
            // plain text-styleable annotations get the simple style component with four toggles.
            IEnumerable<ITextStyleableExtended> textStyleExtended = annotations.OfType<ITextStyleableExtended>();
            IEnumerable<ITextStyleable> textStyleables = annotations.OfType<ITextStyleable>();

            // The auto-size view model is created whenever any annotation supports auto-sizing,
            // even if no font-size component ends up using it.
            AutoSizeTextViewModel autoSizeVM = null;
            var autoSizeEnabled = annotations.OfType<IAutoSizeTextable>();
            if (autoSizeEnabled.Any())
            {
                autoSizeVM = new AutoSizeTextViewModel(autoSizeEnabled, securityVM, batchManager, batchSource);
            }

            if (textStyleExtended.Any())
            {
                components.Add(new FontPickerDynamicPropertisToolbarComponent(textStyleModel, "FontItem", "IsEditable", CoreLoc.Translated.StrFont, true, securityVM));
                // Font size, and the auto-size toggle with it, is offered only if at least one
                // ITextStyleable is not a flag. A selection made only of flag annotations still
                // gets the font, color and style controls, but no size.
                if (textStyleables.Any(x => !(x is IAnnotationFlagModel)))
                {
                    // When there is no auto-size view model, the auto-size property name is passed
                    // as null as well.
                    components.Add(new FontSizeDynamicToolbarComponent(textStyleModel, "Size", "IsEditable", CoreLoc.Translated.StrFontSize, true, autoSizeVM == null ? null : "AutoSizeText", autoSizeVM, securityVM));
                    if (autoSizeVM != null)
                    {
                        components.Add(new AutoSizeTextDynamicPropertiesToolbarComponent(autoSizeVM, "AutoSizeText", "IsEditable"));
                    }
                }

                components.Add(new ColorPickerDynamicPropertiesToolbarComponent(textStyleModel, "Color", "IsEditable", CoreLoc.Translated.StrFontColor, securityVM, batchSource.TransactionManager, false, Model.Core.Enums.ColorSourceEnum.FontColor));
                components.Add(new ComplexFontStyleDynamicPropertiesToolbarComponent(textStyleModel, "IsEditable", "IsBold", "IsItalic", "IsUnderline", "IsStrikeThrough", "Justification", "VerticalAlignment", "IsSuperScript", "IsSubscript", "LineHeight", "Margin", true, securityVM, batchSource.TransactionManager, textStyleExtended, true, true));

            }
            else if (textStyleables.Any())
            {
                components.Add(new FontPickerDynamicPropertisToolbarComponent(textStyleModel, "FontItem", "IsEditable", CoreLoc.Translated.StrFont, true, securityVM));
                // Same flag rule as in the extended branch.
                if (textStyleables.Any(x => !(x is IAnnotationFlagModel)))
                {
                    components.Add(new FontSizeDynamicToolbarComponent(textStyleModel, "Size", "IsEditable", CoreLoc.Translated.StrFontSize, true, autoSizeVM == null ? null : "AutoSizeText", autoSizeVM, securityVM));
                    if (autoSizeVM != null)
                    {
                        components.Add(new AutoSizeTextDynamicPropertiesToolbarComponent(autoSizeVM, "AutoSizeText", "IsEditable"));
                    }
                }
                components.Add(new ColorPickerDynamicPropertiesToolbarComponent(textStyleModel, "Color", "IsEditable", CoreLoc.Translated.StrFontColor, securityVM, batchSource.TransactionManager, false, Model.Core.Enums.ColorSourceEnum.FontColor));
                // The simple style component is given null as its last argument, where the complex
                // one receives the transaction manager.
                components.Add(new SimpleFontStyleDynamicPropertiesToolbarComponent(textStyleModel, "IsEditable", "IsBold", "IsItalic", "IsUnderline", "IsStrikeThrough", securityVM, null));
            }
            #endregion

            // Totals are added only while the totals view model is not detached.
            if (!measurementTotals.IsDetached)
            {
                // At least one volume, area, length or count measurement must be selected for the
                // totals component to appear.
                if (annotations.Where(x => x is IVolumeMeasurable || x is IAreaMeasurable || x is ILengthMeasurable || x is IAnnotationMeasureCountModel).Any())
                {
                    components.Add(new CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(measurementTotals, "IsEditable", measurementTotals));
                }
            }
        }

        /// <summary>
        /// Neither property is assigned in this class; derived toolbars set them through the
        /// protected setters.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; protected set; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; protected set; }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes the view models in the order they were created, then clears the list, so a
        /// second call disposes nothing again. If one Dispose throws, the rest are not disposed and
        /// the list is not cleared.
        /// </summary>
        public void Dispose()
        {
            foreach (IDisposable vm in _disposableViewModels)
            {
                vm.Dispose();
            }
            _disposableViewModels.Clear();
        }

        #endregion
    }
}
