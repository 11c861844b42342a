namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    using System;
    using Mirilix.Core.Utilities.Collections;
    using Mirilix.Core.Utilities.Events;
    using Mirilix.Revu.Model.Core.Interfaces;
    using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
    using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Revu.Model.Core.Measurements;

    /// <summary>
    /// Contains reference to all services needed by various classes for efficient and safe program execution.
    /// </summary>
    public class RevuContextModel : PropertyChangedNotifier, IRevuContextModel
    {
        /// <summary>
        /// Holds the current active presentation.
        /// </summary>
        private IPresentationContextModel _activeContextModel;

        /// <summary>
        /// Holds the temporary collection of annotations to use for temporary annotations.
        /// </summary>
        private RangeObservableCollectionKeyed<IAnnotationModel> _tempAnnotations;

        /// <summary>
        /// Holds a value indicating whether in view mode.
        /// </summary>
        private bool _isViewMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="RevuContextModel"/> class.
        /// </summary>
        /// <param name="pBatchManager">The batch manager.</param>
        /// <param name="pDocuments">The documents collection.</param>
        /// <param name="creationContextModel">The measurement creation context model.</param>
        public RevuContextModel(IBatchDataManager pBatchManager, IDocumentsCollection pDocuments, IMeasurementCreationContextModel creationContextModel = null)
        {
            // This model receives this instance before Documents and the scale and measurement
            // models are assigned. Those properties are still null if it reads them during its own
            // construction.
            ActiveTextStyleModel = new TextStyleCompositeModel(this, pBatchManager);
            _tempAnnotations = new RangeObservableCollectionKeyed<IAnnotationModel>();

            this.Documents = pDocuments;
            this.ActiveScaleModel = new ActiveScaleModel(this);
            // May be null when the caller omits it, and nothing here supplies a default.
            MeasurementCreationContextModel = creationContextModel;
            // Shares the same batch manager as the text style model.
            MeasurementProperties = new ActiveAnnotationsMeasurementProperties(this, pBatchManager);

        }

        /// <summary>
        /// Gets or sets the model containing the current active document or page displayed.
        /// </summary>
        public IPresentationContextModel ActivePresentationContextModel
        {
            get
            {
                return _activeContextModel;
            }

            set
            {
                // ActiveDocumentContextModel is derived from this field, so both notices must be
                // raised whenever it changes.
                if (_activeContextModel != value)
                {
                    _activeContextModel = value;
                    NotifyPropertyChanged("ActivePresentationContextModel");
                    NotifyPropertyChanged("ActiveDocumentContextModel");
                }
            }
        }

        /// <summary>
        /// Notifies the ui that the active document context model changed.
        /// </summary>
        /// <remarks>
        /// This is used when the type of presentation may be the same, but the entire document may change for
        /// but one property.  For example, when comparing a document against a previous revision of itself.
        /// </remarks>
        public void UpdateDocumentContextModel()
        {
            // Raises the notice without changing the field, so bindings read the document again
            // even though the presentation object is the same.
            NotifyPropertyChanged("ActiveDocumentContextModel");
       
        }

        /// <summary>
        /// Gets the model containing the current document loaded.
        /// </summary>
        public IDocumentContextModel ActiveDocumentContextModel
        {
            get
            {
                // Returns null when the active presentation is not a document view, so callers
                // must handle a missing document.
                return _activeContextModel as IDocumentContextModel;
            }
        }

        /// <summary>
        /// Gets the text styling model.
        /// </summary>
        public ITextStyleExtendedModel ActiveTextStyleModel { get; }

        /// <summary>
        /// Initializes the interaction manager.
        /// </summary>
        /// <param name="pInteractionManager">The interaction manager.</param>
        /// <exception cref="System.InvalidOperationException">Can only call InitializeInteractionManage once!</exception>
        public void InitializeInteractionManager(IInteractionManager pInteractionManager)
        {
            // Only the first non-null value is kept. A later call throws, but if null was passed
            // first, the next call can still set it.
            if (InteractionManager == null)
            {
                InteractionManager = pInteractionManager;
            }
            else
            {
                throw new InvalidOperationException("Can only call InitializeInteractionManage once!");
            }
        }

        /// <summary>
        /// Gets the interaction manager.
        /// </summary>
        public IInteractionManager InteractionManager { get; private set; }

        public IFeatureService FeatureService { get; private set; }

        public void InitializeFeatureService(IFeatureService pFeatureService)
        {
            // Follows the same one-time rule as InitializeInteractionManager: if null was passed
            // first, a later call can still set it.
            if (FeatureService == null)
            {
                FeatureService = pFeatureService;
            }
            else
            {
                throw new InvalidOperationException("Can only call InitializeFeatureService once!");
            }
        }

        /// <summary>
        /// Gets the documents collection.
        /// </summary>
        public IDocumentsCollection Documents { get; }

        /// <summary>
        /// Gets the temporary document model.
        /// </summary>
        public IDocumentModel TempDocumentModel
        {
            get
            {
                // Read through Documents on every access rather than cached, so it follows
                // whatever TempDocument the collection currently holds.
                return this.Documents.TempDocument;
            }
        }

        /// <summary>
        /// Gets or sets the temp annotations collection. For use with the temporary document.
        /// </summary>
        public RangeObservableCollectionKeyed<IAnnotationModel> TempAnnotationsCollection
        {
            get
            {
                return _tempAnnotations;
            }

            set
            {
                //checking if the 2 are identical
                bool notIdentical = _tempAnnotations.Count != (value?.Count ?? 0);
                // The contents are copied into the existing instance instead of replacing it, so
                // anything holding or listening to this collection keeps seeing the current items.
                // A null value counts as empty: with an empty current list nothing changes,
                // otherwise the list is cleared.
                if (!notIdentical && value != null)
                {
                    for (int i = 0; i < _tempAnnotations.Count; i++)
                    {
                        // Items are compared by reference and in order, so the same annotations in
                        // a different order count as a change and trigger a full reload.
                        if (notIdentical = TempAnnotationsCollection[i] != value[i])
                        {
                            break;
                        }
                    }
                }


                if (notIdentical)
                {
                    // Notifications are held back while clearing and refilling, so listeners see
                    // one update instead of one for each item.
                    _tempAnnotations.SuspendNotification();
                    _tempAnnotations.Clear();

                    if (value != null)
                    {
                        foreach (IAnnotationModel annot in value)
                        {
                            _tempAnnotations.Add(annot);
                        }
                    }

                    _tempAnnotations.ResumeNotification();
                    // Raised only when the contents actually changed. Setting an identical list
                    // raises nothing.
                    NotifyPropertyChanged("TempAnnotationsCollection");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether in view only mode.  Allowing for no editing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is view mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsViewMode
        {
            get
            {
                return _isViewMode;
            }

            set
            {
                // Raises the notice only on an actual change, so setting the same value twice does
                // not refresh the user interface.
                if (!Equals(value, _isViewMode))
                {
                    _isViewMode = value;
                    NotifyPropertyChanged("IsViewMode");
                }
            }
        }

        public ActiveScaleModel ActiveScaleModel { get; }
        public IMeasurementCreationContextModel MeasurementCreationContextModel { get; }
        public ActiveAnnotationsMeasurementProperties MeasurementProperties { get; }
    }
}
