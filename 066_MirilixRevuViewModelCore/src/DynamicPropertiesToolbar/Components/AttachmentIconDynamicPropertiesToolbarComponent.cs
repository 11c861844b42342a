/*
 * Describes an attachment-icon picker for the properties toolbar. It holds a source object and
 * separate property paths for the icon, its color, its opacity and the show-file-name flag, in
 * place of one binding path, and it carries the transaction manager handed to it. The tooltip is
 * the localized image string, read once at construction, and the list of icon choices is fixed.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class AttachmentIconDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The base call passes null as the binding path, so BindingPath is always null here and
        /// the four specific paths take its place.
        /// </summary>
        public AttachmentIconDynamicPropertiesToolbarComponent(object sourceObject,
                                                               string canEditPath,
                                                               string iconPath,
                                                               string iconColorPath,
                                                               string iconOpacityPath,
                                                               string showFileNamePath,
                                                               ITransactionManager transactionManager) : base(sourceObject, null, canEditPath, CoreLoc.Translated.StrImage)
        {
            IconPath = iconPath;
            IconColorPath = iconColorPath;
            IconOpacityPath = iconOpacityPath;
            ShowFileNamePath = showFileNamePath;
            TransactionManager = transactionManager;

            // Five fixed choices, in the order listed here.
            Items = new List<FileAttachmentIconEnum>
            {
                FileAttachmentIconEnum.PushPin,
                FileAttachmentIconEnum.Paperclip,
                FileAttachmentIconEnum.Graph,
                FileAttachmentIconEnum.Tag,
                FileAttachmentIconEnum.FileIcon,
            };
        }

        public string IconPath { get; }
        public string IconColorPath { get; }
        public string IconOpacityPath { get; }
        public string ShowFileNamePath { get; }
        public List<FileAttachmentIconEnum> Items { get; }
        public ITransactionManager TransactionManager { get; }
    }
}
