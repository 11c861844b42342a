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
    /// Provides the code behind for the property toolbar control for setting the fill opacity on an <see cref="IFillOpacitable"/> interface.
    /// </summary>
    public class FillOpacitableViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FillOpacitableViewModel"/> class.
        /// </summary>
        /// <param name="opacitables">The list of <see cref="IFillOpacitable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="opacitables"/> is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="editableHelper"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="batchManager"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="document"/> is null.</exception>
        /// <exception cref="InvalidObjectException">Thrown if the object does not have a valid Identity.</exception>
        /// <exception cref="SecurityException">Thrown if the document is encrypted with no permission to edit annotations.</exception>
        public FillOpacitableViewModel(IEnumerable<IFillOpacitable> opacitables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, opacitables, batchManager, document)
        {
            // Kept so that each opacity change is bracketed by one Begin/End pair and undoes as a
            // single step.
            this._batchManager = batchManager;
            this._document = document;

            // The sequence is stored as given and enumerated again on each set and refresh.
            this._opacitables = opacitables;

            // Called after the fields are set because it reads _opacitables.
            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets the fill opacity of the enclosed area.
        /// </summary>
        /// <value>The fill opacity of the enclosed area.</value>
        public float? FillOpacity
        {
            get => this._fillOpacity;
            set
            {
                // Null means mixed opacities and is never written; an equal value is skipped so
                // that no empty history step is opened.
                if (!Equals(value, this._fillOpacity) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    // Suspended so that one notification follows the whole batch instead of one
                    // per item.
                    this.SuspendNotification();

                    try
                    {
                        this._fillOpacity = (float)value;

                        foreach (IFillOpacitable opacitable in this._opacitables)
                        {
                            // Items without IEditable count as editable; only those reporting
                            // IsEditable false are skipped.
                            if (!((opacitable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            opacitable.FillOpacity = (float)value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // On failure the batch is cancelled and the display is re-read from the
                        // items, which may have been partly written before the error.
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
        /// Updates the data displayed to the user with the data from the <see cref="BaseMultiSelectViewModel.Editables"/> collection of <see cref="IFillOpacitable"/>.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            // Float values are compared exactly: 0.5f and 0.5000001f count as two values and show
            // null.
            this._fillOpacity = this._opacitables.Select(x => x.FillOpacity).Distinct().Count() == 1 ? this._opacitables.FirstOrDefault()?.FillOpacity : null;
            this.RaisePropertyChanged();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The collection of fillable objects.
        /// </summary>
        private readonly IEnumerable<IFillOpacitable> _opacitables;

        /// <summary>
        /// Tracks changes for history batching.
        /// </summary>
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// The document containing the model to edit.
        /// </summary>
        private readonly IDocumentModel _document;

        /// <summary>
        /// The fill opacity to display to the user.
        /// </summary>
        private float? _fillOpacity;

        #endregion
    }
}
