namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    #region Namespace Imports

    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

    #endregion

    /// <summary>
    /// Provides the code behind for the property toolbar control for setting an <see cref="IHighlightable"/> interface.
    /// </summary>
    public class HighlightableViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HighlightableViewModel"/> class.
        /// </summary>
        /// <param name="highlightables">The list of <see cref="IHighlightable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="highlightables"/> is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="editableHelper"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="batchManager"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="document"/> is null.</exception>
        /// <exception cref="InvalidObjectException">Thrown if the object does not have a valid Identity.</exception>
        /// <exception cref="SecurityException">Thrown if the document is encrypted with no permission to edit annotations.</exception>
        public HighlightableViewModel(IEnumerable<IHighlightable> highlightables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, highlightables, batchManager, document)
        {
            // Kept so that each highlight change is bracketed by one Begin/End pair and undoes as
            // a single step.
            this._batchManager = batchManager;
            this._document = document;

            // The sequence is stored as given and enumerated again on each set and refresh.
            this._highlightables = highlightables;

            // Called after the fields are set because it reads _highlightables.
            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets value indicating whether the object belongs to a highlight layer.
        /// </summary>
        /// <value>The highlight state.</value>
        public bool? Highlight
        {
            get => this._highlight;
            set
            {
                // Null means the selection is mixed, so it is never written; setting true or false
                // from mixed applies that value to every editable item.
                if (!Equals(value, this._highlight) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    // Suspended so that one notification follows the whole batch.
                    this.SuspendNotification();

                    try
                    {
                        this._highlight = (bool)value;

                        foreach (IHighlightable highlightable in this._highlightables)
                        {
                            // Items without IEditable count as editable; only those reporting
                            // IsEditable false are skipped.
                            if (!((highlightable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            highlightable.Highlight = (bool)value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // A failed write cancels the batch and re-reads the items, so the checkbox
                        // does not show a value that was not fully applied.
                        this._batchManager.Cancel(this._document);
                        this.UpdateDisplayedData();
                    }

                    // Runs on both paths because it sits outside the try.
                    this.ResumeNotification();
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region View Binding Helper Methods

        /// <summary>
        /// Updates the data displayed to the user with the data from the <see cref="BaseMultiSelectViewModel.Editables"/> collection of <see cref="IHighlightable"/>.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            // All true shows true and all false shows false; a mix of the two, or an empty
            // selection, shows null.
            this._highlight = this._highlightables.Select(x => x.Highlight).Distinct().Count() == 1 ? this._highlightables.FirstOrDefault()?.Highlight : null;
            this.RaisePropertyChanged();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The collection of highlightable objects.
        /// </summary>
        private readonly IEnumerable<IHighlightable> _highlightables;

        /// <summary>
        /// Tracks changes for history batching.
        /// </summary>
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// The document containing the model to edit.
        /// </summary>
        private readonly IDocumentModel _document;

        /// <summary>
        /// The currently displayed value.
        /// </summary>
        private bool? _highlight;

        #endregion
    }
}
