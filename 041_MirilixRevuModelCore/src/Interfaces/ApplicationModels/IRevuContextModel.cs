/*
 * Exposes the application-wide context: the open documents, the active presentation and document
 * contexts, a temporary document and annotation collection, text style, scale and measurement
 * state. The interaction manager and feature service are handed in through their Initialize
 * methods and read back through get-only properties. INotifyPropertyChanged lets listeners observe
 * property changes.
 */
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using System.ComponentModel;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
	public interface IRevuContextModel : INotifyPropertyChanged
	{
		IDocumentsCollection Documents { get; }
		IPresentationContextModel ActivePresentationContextModel { get; set; }
		IDocumentContextModel ActiveDocumentContextModel { get; }
		ITextStyleExtendedModel ActiveTextStyleModel { get; }	//should only be accessed through a IRevuContextModel instance
		IDocumentModel TempDocumentModel { get; }

		/// <summary>
		/// TempAnnotationsCollection is settable and keyed, unlike the get-only TempDocumentModel
		/// beside it.
		/// </summary>
		RangeObservableCollectionKeyed<IAnnotationModel> TempAnnotationsCollection { get; set; }

		void InitializeInteractionManager(IInteractionManager pInteractionManager);
		IInteractionManager InteractionManager { get; }

		IFeatureService FeatureService { get; }
		void InitializeFeatureService(IFeatureService pFeatureService);

		bool IsViewMode { get; }
		void UpdateDocumentContextModel();

		ActiveScaleModel ActiveScaleModel { get; }
		IMeasurementCreationContextModel MeasurementCreationContextModel { get; }
		ActiveAnnotationsMeasurementProperties MeasurementProperties { get; }
	}
}
