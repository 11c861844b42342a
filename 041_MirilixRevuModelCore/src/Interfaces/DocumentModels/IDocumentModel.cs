using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// The model of an open document. Annotation properties are changed through the transaction
	/// manager rather than directly on the objects.
	/// </summary>
	public interface IDocumentModel : IKeyed, IBaseModel, INotifyPropertyChanged, IEditable
	{
		string Name { get; }
		string FileName { get; }
		bool IsDirty { get; }
		bool IsBusy { get; }
		bool CanImportCustomColumns { get; }
		ITransactionManager TransactionManager { get; }
		IDocumentInfoModel DocumentInfo { get; } //set by the app and read from by the olive. Not meant to directly change anything in the document
		IDocumentSecurityModel DocumentSecurity { get; } //cannot set Has Security (which determines whether or not isEditable is true). Can read the state.
		IReadonlyAnnotationsCollection DocumentAnnotations { get; } //Read-only reflection of only the annotations that are in the document. Only contains annotations where the AnnotationModel.ParentCollectionsType == AnnotationsCollectionTypeEnum.Document. Changes are possible on annotations in this collection by modifying the individual members that come from the UndoRedo system
		ICustomColumnsCollection CustomColumns { get; }
		IPagesCollection Pages { get; }
		ILayersModel Layers { get; }

        /// <summary>
        /// Applies a scale value to the document.
        /// </summary>
        void SetScale(float pScale);
    }
}
