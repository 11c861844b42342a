/*
 * Builds the toolbar shown for a document opened from a studio project. It contains an info
 * component, rows for project name, project ID and document name, a file status component, a page
 * count row, an insert blank page component and a document security component. Most components
 * bind to the document model. Status, page count and security bind to DocumentSource, Pages and
 * DocumentSecurity, which are read from the document once at construction. Blank-page insertion
 * also reads view mode from the application context.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System;
    using System.Collections.Generic;

    using Components;

    using global::Mirilix.Core.Localization;

    using global::Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using global::Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using global::Mirilix.Studio.Client.SDK.Projects;

    /// <summary>
    /// Dynamic Properties Toolbar for a Studio Project Document.
    /// </summary>
    public class StudioProjectDocumentDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Components in display order; Components returns this list itself.
        /// </summary>
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components;

        /// <summary>
        /// Constructor
        /// </summary> 
        /// <param name="document">Studio Project Session</param>
        /// <param name="revuContext">Revu Application Context</param>
        public StudioProjectDocumentDynamicPropertiesToolbar(
            IStudioProjectDocumentModel document,
            IRevuContextModel revuContext
        )
        {
            {
                // As the field is null on entry, ??= always assigns this new list. The status path
                // is composed with nameof and evaluates to "ProjectFile.ProjectFile.Info.Status",
                // resolved against document.DocumentSource. The page row binds "Count" on the
                // pages collection. The insert component draws on two separate sources:
                // "IsEditable" on the document and IsViewMode on the Revu context.
                _components ??= new List<BaseDynamicPropertiesToolbarComponent>
                {
                    new StudioProjectDocumentInfoDynamicPropertiesToolbarComponent(
                        document,
                        isEditableBindingPath: "IsEditable"
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        bindingPath: nameof(IStudioProjectDocumentModel.ProjectName),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrProjectColon)
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        bindingPath: nameof(IStudioProjectDocumentModel.ProjectId),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrIDColon)
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        bindingPath: nameof(IStudioProjectDocumentModel.Name),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrNameColon)
                    ),
                    new StudioProjectDocumentStatusDynamicPropertiesToolbarComponent(
                        document.DocumentSource,
                        statusBindingPath: $"{nameof(IProjectFileNode.ProjectFile)}"
                                           + $".{nameof(IProjectFileNode.ProjectFile)}"
                                           + $".{nameof(IStudioProjectFile.Info)}"
                                           + $".{nameof(StudioProjectFileInfo.Status)}"
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document.Pages,
                        bindingPath: nameof(IPagesCollection.Count),
                        localizationSource: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrPagesColon)
                    ),
                    new InsertBlankPageComponent(
                        source: document,
                        canEditPath: "IsEditable",
                        viewModePath: nameof(IRevuContextModel.IsViewMode),
                        viewModeSource: revuContext
                    ),
                    new DocumentSecurityDynamicPropertiesToolbarComponent(
                        document.DocumentSecurity,
                        canEdithPath: "TODO"
                    )
                };
            }
        }

        /// <summary>
        /// Components to be displayed in the toolbar
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components => _components;

        /// <summary>
        /// Components to be displayed in the toolbar after the others and it can grow to fill space
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
