using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Revu.ViewModel.Core.Layers;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Toolbar for a file attachment markup: the flyout with its file name, subject and layer,
    /// the icon picker (icon, colour, opacity, file name shown) and the extract button, enabled
    /// while the markup holds an embedded file.
    /// </summary>
    public class AttachmentAnnotationDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public AttachmentAnnotationDynamicPropertiesToolbar(IAnnotationFileAttachmentModel attachment, IDocumentModel activeDocument, ITransactionManager transactionManager,
            bool canAddToToolChest, bool canSelectLayer)
        {
            this.Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent(attachment, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                CoreLoc.Translated.StrFileAttachment,
                new LayersDataSource(activeDocument),
                new CreateNewLayerDialogViewModel(activeDocument, attachment),
                SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Attachment,
                nameof(IAnnotationMarkupModel.Subject), nameof(ILayerable.Layer), nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.Items),
                nameof(IAnnotationFileAttachmentModel.FileName),
                canAddToToolChest,
                (!(activeDocument is IStudioSessionDocumentModel)),
                canSelectLayer),
                new AttachmentIconDynamicPropertiesToolbarComponent(attachment, nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable),
                nameof(IAnnotationFileAttachmentModel.Icon), nameof(IAnnotationFileAttachmentModel.IconColor),
                nameof(IOpacitable.Opacity), nameof(IAnnotationFileAttachmentModel.ShowFileName), transactionManager),
                new ExtractAttachmentDynamicPropertiesToolbarComponent(attachment, nameof(IAnnotationFileAttachmentModel.HasAttachment),
                nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable))
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
