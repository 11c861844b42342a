/*
 * Builds the toolbar for an image annotation as a fixed array of thirteen components. After the
 * subject and layer flyout, the controls are arranged in labelled groups, each text label followed
 * by its controls. The groups are line colour, style and weight; fill colour; opacity; and mask
 * colour with mask tolerance, and a crop control comes last. The colour, weight, opacity and
 * tolerance controls write through the caller's transaction manager.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class ImageAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public ImageAnnotationDynamicPropertiesToolbar(IAnnotationBBImageModel image, IDocumentModel activeDocument,
                                                       ITransactionManager transactionManager, 
                                                       bool canAddToToolChest, bool canSelectLayer)
        {
            // Each label is a TextDynamicPropertiesToolbarComponent given CoreLoc.Translated and
            // the name of a resource string such as StrLineColon, so its text is looked up by
            // property name on the translation object. The three colour pickers differ in flag and
            // colour source: line uses false with Disabled, fill uses true with Palette, and mask
            // uses true with Default. Mask tolerance also receives the MaskColor name, tying it to
            // the mask colour property. Crop takes only the IsEditable name, with no image or
            // transaction manager.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new SubjectLayerFlyoutDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.IsEditable), 
                                                                        CoreLoc.Translated.StrImage, new LayersDataSource(activeDocument),
                                                                        new CreateNewLayerDialogViewModel(activeDocument, image),
                                                                        SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Image,
                                                                        nameof(IAnnotationBBImageModel.Subject), nameof(IAnnotationBBImageModel.Layer), 
                                                                        nameof(LayersDataSource.Items), canAddToToolChest, canSelectLayer, 
                                                                        activeDocument is not IStudioSessionDocumentModel, true),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, nameof(CoreLoc.Translated.StrLineColon), nameof(IAnnotationBBImageModel.IsEditable), image),
                new ColorPickerDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.LineColor), nameof(IAnnotationBBImageModel.IsEditable),
                                                                  CoreLoc.Translated.StrLineColor, image, transactionManager, false, ColorSourceEnum.Disabled),
                new LineStyleDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.LineStyle), nameof(IAnnotationBBImageModel.IsEditable),
                                                                CoreLoc.Translated.StrLineStyle, nameof(IAnnotationBBImageModel.LineStyleOptions)),
                new LineThicknessDynamicProperitesToolbarComponent(image, nameof(IAnnotationBBImageModel.LineWeight), nameof(IAnnotationBBImageModel.IsEditable),
                                                                    CoreLoc.Translated.StrLineWeight, transactionManager),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, nameof(CoreLoc.Translated.StrFillColon), nameof(IAnnotationBBImageModel.IsEditable), image),
                new ColorPickerDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.FillColor), nameof(IAnnotationBBImageModel.IsEditable),
                                                                  CoreLoc.Translated.StrFillColor, image, transactionManager, true, ColorSourceEnum.Palette),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, nameof(CoreLoc.Translated.StrOpacityColon), nameof(IAnnotationBBImageModel.IsEditable), image),
                new OpacityDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.Opacity), nameof(IAnnotationBBImageModel.IsEditable),
                                                              CoreLoc.Translated.StrOpacity, transactionManager),
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, nameof(CoreLoc.Translated.StrMaskColon), nameof(IAnnotationBBImageModel.IsEditable), image),
                new ColorPickerDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.MaskColor), nameof(IAnnotationBBImageModel.IsEditable),
                                                                  CoreLoc.Translated.StrMaskColor, image, transactionManager, true, ColorSourceEnum.Default),
                new ImageMaskToleranceDynamicPropertiesToolbarComponent(image, nameof(IAnnotationBBImageModel.MaskTolerance), nameof(IAnnotationBBImageModel.IsEditable),
                                                                         nameof(IAnnotationBBImageModel.MaskColor), transactionManager),
                new CropImageDynamicPropertiesToolbarComponent(nameof(IAnnotationBBImageModel.IsEditable))
            };
        }

        /// <summary>
        /// The array is built once in the constructor, so the components and their order cannot
        /// change after construction.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
