namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    using System;
    using System.Collections.Generic;

    using Components;

    using global::Mirilix.Core.Localization;

    using global::Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
    using global::Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

    /// <summary>
    /// Dynamic Properties Toolbar for a Studio Project Document.
    /// </summary>
    public class StudioProjectDocumentDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Components returns this list directly, so whatever holds the toolbar sees this exact
        /// list and its order.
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
                // The field is always null when the constructor starts, so the ??= always assigns.
                _components ??= new List<BaseDynamicPropertiesToolbarComponent>
                {
                    new StudioProjectDocumentInfoDynamicPropertiesToolbarComponent(
                        document,
                        isEditableBindingPath: "IsEditable"
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        textBindingPath: nameof(IStudioProjectDocumentModel.ProjectName),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrProjectColon),
                        textLeftAligned: false
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        textBindingPath: nameof(IStudioProjectDocumentModel.ProjectId),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrIDColon),
                        textLeftAligned: false
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        textBindingPath: nameof(IStudioProjectDocumentModel.Name),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrNameColon),
                        textLeftAligned: false
                    ),
                    new StudioProjectDocumentStatusDynamicPropertiesToolbarComponent(
                        document.DocumentSource,
                        statusBindingPath: $"{nameof(IStudioProjectDocumentModel.DocumentSource)}"
                                           + $".{nameof(IDocumentDataSource<IDocumentModel>.ProjectFile)}"
                                           + $".{nameof(DocumentSource.Info)}"
                                           + $".{nameof(DocumentSourceInfo.Status)}"
                    ),
                    new LabeledTextDynamicPropertiesToolbarComponent(
                        document.Pages,
                        textBindingPath: nameof(IPageCollectionModel.Count),
                        loc: CoreLoc.Translated,
                        labelBindingPath: nameof(CoreLoc.Translated.StrPagesColon),
                        textLeftAligned: false
                    ),
                    new InsertBlankPageComponent(
                        subject: document,
                        isEditableBindingPath: "IsEditable",
                        isViewModeBindingPath: nameof(IStudioProjectDocumentModel.IsViewMode),
                        revuContext
                    ),
                    new DocumentSecurityDynamicPropertiesToolbarComponent(
                        document.DocumentSecurity,
                        securityBindingPath: "TODO"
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
