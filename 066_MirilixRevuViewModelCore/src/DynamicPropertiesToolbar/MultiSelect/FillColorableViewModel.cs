namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    #region Namespace Imports

    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

    #endregion

    /// <summary>
    /// Provides the code behind for the property toolbar control for setting the fill color on an <see cref="IFillColorable"/> interface.
    /// </summary>
    public class FillColorableViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FillColorableViewModel"/> class.
        /// </summary>
        /// <param name="colorables">The list of <see cref="IFillColorable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="colorables"/> is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="editableHelper"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="batchManager"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="document"/> is null.</exception>
        /// <exception cref="InvalidObjectException">Thrown if the object does not have a valid Identity.</exception>
        /// <exception cref="SecurityException">Thrown if the document is encrypted with no permission to edit annotations.</exception>
        public FillColorableViewModel(IEnumerable<IFillColorable> colorables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, colorables, batchManager, document)
        {
            // The batch manager and document are kept so that every fill-colour change is wrapped
            // in one Begin/End pair and becomes a single undoable step.
            this._batchManager = batchManager;
            this._document = document;

            // The sequence is stored as given and enumerated again on each set and refresh.
            this._colorables = colorables;

            // Called after the fields are set because it reads _colorables.
            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets the fill color of the enclosed area.
        /// </summary>
        /// <value>The fill color of the enclosed area.</value>
        public BBColor? FillColor
        {
            get => this._fillColor;
            set
            {
                // A null value stands for a mixed selection and is never written to the items; an
                // unchanged colour is skipped to avoid an empty history step.
                if (!Equals(value, this._fillColor) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    // Suspended so that the view gets one update after all items are written.
                    this.SuspendNotification();

                    try
                    {
                        this._fillColor = (BBColor)value;

                        foreach (IFillColorable colorable in this._colorables)
                        {
                            // Items that do not implement IEditable are treated as editable; only
                            // those reporting IsEditable false are left unchanged.
                            if (!((colorable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            colorable.FillColor = (BBColor)value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // A failed write cancels the batch and re-reads the items, so the shown
                        // colour matches the model again.
                        this._batchManager.Cancel(this._document);
                        this.UpdateDisplayedData();
                    }

                    // Runs after both success and failure because it sits outside the try.
                    this.ResumeNotification();
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region View Binding Helper Methods

        /// <summary>
        /// Updates the data displayed to the user with the data from the <see cref="BaseMultiSelectViewModel.Editables"/> collection of <see cref="IFillColorable"/>.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            // Shows the shared colour only when all items agree; two different colours, or no
            // items, show null.
            this._fillColor = this._colorables.Select(x => x.FillColor).Distinct().Count() == 1 ? this._colorables.FirstOrDefault()?.FillColor : null;
            this.RaisePropertyChanged();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The collection of fillable objects.
        /// </summary>
        private readonly IEnumerable<IFillColorable> _colorables;

        /// <summary>
        /// Tracks changes for history batching.
        /// </summary>
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// The document containing the model to edit.
        /// </summary>
        private readonly IDocumentModel _document;

        /// <summary>
        /// The fill color to display to the user.
        /// </summary>
        private BBColor? _fillColor;

        #endregion
    }
}
