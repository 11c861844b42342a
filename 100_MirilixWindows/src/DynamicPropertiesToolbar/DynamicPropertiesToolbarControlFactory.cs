/*
 * Turns a toolbar component from the view-model layer into the WPF element that shows it.
 * BuildControl is the single entry point: it tests the component's runtime type against a fixed
 * list of component classes and hands it to the matching Build method, which creates the element.
 * The chosen control depends only on the component's type, never on its property values. The
 * caller gets back one UIElement per component, or null when no type matches, so it needs to
 * handle a null result when it lays out the toolbar.
 */
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using System.Windows;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    /// <summary>
    /// Controls factory for LiquidMode's dynamic properties toolbar
    /// </summary>
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// Returns the element made by the first matching builder, and returns null when the
        /// component is null or matches none of the listed types, because an is test is false for
        /// null. Each is check is followed by an as cast to the same type, so the argument passed
        /// to a builder is never null. Two line-ending component types,
        /// LineEndingsDynamicPropertiesToolbarComponent and
        /// LineEndingStyleDynamicPropertiesToolbarComponent, both go to BuildLineEndingControl,
        /// with overload resolution picking the version for each type. The separator builder takes
        /// no argument, since the component object is not needed to build it.
        /// </summary>
        public UIElement BuildControl(BaseDynamicPropertiesToolbarComponent component)
        {
            // The checks run top to bottom and the first match wins. If a listed class derives
            // from another listed class, the derived one has to be tested first, or its instances
            // fall into the base class's builder. For example,
            // BaseCompositeDynamicPropertiesToolbarComponent is tested before
            // ComplexFontStyleDynamicPropertiesToolbarComponent and later types. A component that
            // is an instance of both would get the composite control, not its more specific one.
            // When adding a component type, place its check above any listed type it inherits
            // from. Otherwise the method quietly returns another control, or null if no check
            // matches at all.
            if (component is MeasureUnitsDynamicPropertiesToolbarComponent)
                return BuildMeasureUnitsControl(component as MeasureUnitsDynamicPropertiesToolbarComponent);
            else if (component is SubjectSourcePagesLayerDynamicPropertiesToolbarComonent)
                return BuildSubjectSourcePagesLayerControl(component as SubjectSourcePagesLayerDynamicPropertiesToolbarComonent);
            else if (component is LegendColumnStyleDynamicPropertiesToolbarComponent)
                return BuildLegendColumnControl(component as LegendColumnStyleDynamicPropertiesToolbarComponent);
            else if (component is LegendCellStyleDynamicPropertiesToolbarComponent)
                return BuildLegendCellControl(component as LegendCellStyleDynamicPropertiesToolbarComponent);
            else if (component is LegendTitleDynamicPropertiesToolbarComponent)
                return BuildLegendTitleControl(component as LegendTitleDynamicPropertiesToolbarComponent);
            else if (component is LegendTableStyleDynamicPropertiesToolbarComponent)
                return BuildLegendTableTypePickerControl(component as LegendTableStyleDynamicPropertiesToolbarComponent);
            else if (component is StudioProjectDocumentStatusDynamicPropertiesToolbarComponent)
                return BuildStudioProjectDocumentStatusControl(component as StudioProjectDocumentStatusDynamicPropertiesToolbarComponent);
            else if (component is SetAsDefaultDynamicPropertiesToolbarComponent)
                return BuildSetAsDefaultControl(component as SetAsDefaultDynamicPropertiesToolbarComponent);
            else if (component is AddToToolChestDynamicPropertiesToolbarComponent)
                return BuildAddToToolChestControl(component as AddToToolChestDynamicPropertiesToolbarComponent);
            else if (component is MultiSelectInfoDynamicPropertiesToolbarComponent)
                return BuildMultiSelectInfoControl(component as MultiSelectInfoDynamicPropertiesToolbarComponent);
            else if (component is AutoSizeTextDynamicPropertiesToolbarComponent)
                return BuildAutoSizeControl(component as AutoSizeTextDynamicPropertiesToolbarComponent);
            else if (component is StudioProjectDocumentInfoDynamicPropertiesToolbarComponent)
                return BuildStudioProjectDocInfoControl(component as StudioProjectDocumentInfoDynamicPropertiesToolbarComponent);
            else if (component is StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent)
                return BuildStudioProjectInfoControl(component as StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent);
            else if (component is CountStyleDynamicPropertiesToolbarComponent)
                return BuildCountStyleControl(component as CountStyleDynamicPropertiesToolbarComponent);
            else if (component is EraserDynamicPropertiesToolbarComponent)
                return BuildEraserControl(component as EraserDynamicPropertiesToolbarComponent);
            else if (component is CutoutDynamicPropertiesToolbarComponent)
                return BuildCutoutControl(component as CutoutDynamicPropertiesToolbarComponent);
            else if (component is ImageDynamicPropertiesToolbarComponent)
                return BuildImageControl(component as ImageDynamicPropertiesToolbarComponent);
            else if (component is ExtractAttachmentDynamicPropertiesToolbarComponent)
                return BuildExtractControl(component as ExtractAttachmentDynamicPropertiesToolbarComponent);
            else if (component is BlendModeDynamicPropertiesToolbarComponent)
                return BuildBlendModeControl(component as BlendModeDynamicPropertiesToolbarComponent);
            else if (component is ImageMaskToleranceDynamicPropertiesToolbarComponent)
                return BuildImageMaskToleranceControl(component as ImageMaskToleranceDynamicPropertiesToolbarComponent);
            else if (component is ChangeStampColorsDynamicPropertiesToolbarComponent)
                return BuildChangeColorsControl(component as ChangeStampColorsDynamicPropertiesToolbarComponent);
            else if (component is NoteIconDynamicPropertiesToolbarComponent)
                return BuildNoteIconControl(component as NoteIconDynamicPropertiesToolbarComponent);
            else if (component is InsertBlankPageComponent)
                return BuildInsertPageControl(component as InsertBlankPageComponent);
            else if (component is CropImageDynamicPropertiesToolbarComponent)
                return BuildCropControl(component as CropImageDynamicPropertiesToolbarComponent);
            else if (component is HyperlinkStyleDynamicPropertiesToolbarComponent)
                return BuildHyperlinkStyleControl(component as HyperlinkStyleDynamicPropertiesToolbarComponent);
            else if (component is AttachmentIconDynamicPropertiesToolbarComponent)
                return BuildAttachmentIconControl(component as AttachmentIconDynamicPropertiesToolbarComponent);
            else if (component is ShapeDynamicPropertiesToolbarComponent)
                return BuildShapeControl(component as ShapeDynamicPropertiesToolbarComponent);
            else if (component is HatchPatternDynamicPropertiesToolbarComponent)
                return BuildHatchPatternControl(component as HatchPatternDynamicPropertiesToolbarComponent);
            else if (component is LineEndingsDynamicPropertiesToolbarComponent)
                return BuildLineEndingControl(component as LineEndingsDynamicPropertiesToolbarComponent);
            else if (component is ShowSegmentsDynamicPropertiesToolbarComponent)
                return BuildShowSegmentsControl(component as ShowSegmentsDynamicPropertiesToolbarComponent);
            else if (component is CaptionFlyoutDynamicPropertiesToolbarComponent)
                return BuildCaptionControl(component as CaptionFlyoutDynamicPropertiesToolbarComponent);
            else if (component is MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent)
                return BuildMeasurementTotalsControl(component as MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent);
            else if (component is LineEndingScaleDynamicPropertiesToolbarComponent)
                return BuildLineEndScaleControl(component as LineEndingScaleDynamicPropertiesToolbarComponent);
            else if (component is LineEndingStyleDynamicPropertiesToolbarComponent)
                return BuildLineEndingControl(component as LineEndingStyleDynamicPropertiesToolbarComponent);
            else if (component is BaseCompositeDynamicPropertiesToolbarComponent)
                return BuildCompositeControl(component as BaseCompositeDynamicPropertiesToolbarComponent);
            else if (component is ComplexFontStyleDynamicPropertiesToolbarComponent)
                return BuildComplexFontStyleControl(component as ComplexFontStyleDynamicPropertiesToolbarComponent);
            else if (component is SimpleFontStyleDynamicPropertiesToolbarComponent)
                return BuildSimpleFontStyleControl(component as SimpleFontStyleDynamicPropertiesToolbarComponent);
            else if (component is CheckBoxDynamicPropertiesToolbarComponent)
                return BuildCheckboxControl(component as CheckBoxDynamicPropertiesToolbarComponent);
            else if (component is FontSizeDynamicToolbarComponent)
                return BuildFontSizeControl(component as FontSizeDynamicToolbarComponent);
            else if (component is GroupInfoDynamicPropertiesToolbarComponent)
                return BuildGroupInfoComponent(component as GroupInfoDynamicPropertiesToolbarComponent);
            else if (component is SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent)
                return BuildSubjectLabelLayerControl(component as SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent);
            else if (component is FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent)
                return BuildFileNameSubjectLayerControl(component as FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent);
            else if (component is SubjectLayerFlyoutDynamicPropertiesToolbarComponent)
                return BuildSubjectLayerFlyoutControl(component as SubjectLayerFlyoutDynamicPropertiesToolbarComponent);
            else if (component is TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent)
                return BuildTypeDescriptionLayerControl(component as TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent);
            else if (component is TextDynamicPropertiesToolbarComponent)
                return BuildTextControl(component as TextDynamicPropertiesToolbarComponent);
            else if (component is LabeledTextDynamicPropertiesToolbarComponent)
                return BuildLabeledTextControl(component as LabeledTextDynamicPropertiesToolbarComponent);
            else if (component is ColorPickerDynamicPropertiesToolbarComponent)
                return BuildColorPickerControl(component as ColorPickerDynamicPropertiesToolbarComponent);
            else if (component is SeparatorDynamicPropertiesToolbarComponent)
                return BuildSeparatorControl();
            else if (component is LocalOrNetworkPDFDocumentInfoComponent)
                return BuildLocalDocInfoControl(component as LocalOrNetworkPDFDocumentInfoComponent);
            else if (component is DocumentAttachmentsDynamicPropertiesToolbarComponent)
                return BuildDocumentAttachmentsControl(component as DocumentAttachmentsDynamicPropertiesToolbarComponent);
            else if (component is DocumentSecurityDynamicPropertiesToolbarComponent)
                return BuildDocumentSecurityControl(component as DocumentSecurityDynamicPropertiesToolbarComponent);
            else if (component is OpacityDynamicPropertiesToolbarComponent)
                return BuildOpacityControl(component as OpacityDynamicPropertiesToolbarComponent);
            else if (component is NumUpDownDynamicPropertiesToolbarComponent)
                return BuildNumUpDownControl(component as NumUpDownDynamicPropertiesToolbarComponent);
            else if (component is HighlightDynamicPropertiesToolbarComponent)
                return BuildHighlightControl(component as HighlightDynamicPropertiesToolbarComponent);
            else if (component is LineStyleDynamicPropertiesToolbarComponent)
                return BuildLineStyleControl(component as LineStyleDynamicPropertiesToolbarComponent);
            else if (component is WebTabComponent)
                return BuildWebTabControl(component as WebTabComponent);
            else if (component is FontPickerDynamicPropertisToolbarComponent)
                return BuildFontPickerControl(component as FontPickerDynamicPropertisToolbarComponent);
            else if (component is AutoSizeTextBoxDynamicPropertiesToolbarComponent)
                return BuildAutoSizeTextBoxControl(component as AutoSizeTextBoxDynamicPropertiesToolbarComponent);
            else if (component is FlagDirectionDynamicPropertiesToolbarComponent)
                return BuildFlagDirectionControl(component as FlagDirectionDynamicPropertiesToolbarComponent);
            else if (component is StudioProjectActivityDynamicPropertiesToolbarComponent)
                return BuildProjectActivityControl(component as StudioProjectActivityDynamicPropertiesToolbarComponent);
            else if (component is RefreshButtonDynamicPropertiesToolbarComponent)
                return BuildRefreshButtonControl(component as RefreshButtonDynamicPropertiesToolbarComponent);
            else if (component is StudioProjectInviteDynamicPropertiesToolbarComponent)
                return BuildProjectInviteControl(component as StudioProjectInviteDynamicPropertiesToolbarComponent);
            else if (component is ProgressSpinnerDynamicPropertiesToolbarComponent)
                return BuildSpinnerControl(component as ProgressSpinnerDynamicPropertiesToolbarComponent);
            else if (component is ButtonDynamicPropertiesToolbarComponent)
                return BuildButtonControl(component as ButtonDynamicPropertiesToolbarComponent);
            else
                return null;
        }
    }
}
