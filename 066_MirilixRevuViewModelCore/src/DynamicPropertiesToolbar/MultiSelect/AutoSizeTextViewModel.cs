namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    #region Namespace Imports

    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

    #endregion

    /// <summary>
    /// Provides the code behind for the property toolbar control for setting an <see cref="IAutoSizeTextable"/> interface.
    /// </summary>
    public class AutoSizeTextViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoSizeTextViewModel"/> class.
        /// </summary>
        /// <param name="autoSizeTextables">The list of <see cref="IAutoSizeTextable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        public AutoSizeTextViewModel(IEnumerable<IAutoSizeTextable> autoSizeTextables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, autoSizeTextables, batchManager, document)
        {
            this._batchManager = batchManager;
            this._document = document;
            this._autoSizeTextables = autoSizeTextables;

            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets a value indicating whether the selected items size their text to fit; null when they differ.
        /// </summary>
        public bool? AutoSizeText
        {
            get => this._autoSizeText;
            set
            {
                // Null means the selection is mixed, so it is never written.
                if (!Equals(value, this._autoSizeText) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    this.SuspendNotification();

                    try
                    {
                        this._autoSizeText = value;

                        foreach (IAutoSizeTextable autoSizeTextable in this._autoSizeTextables)
                        {
                            if (!((autoSizeTextable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            autoSizeTextable.AutoSizeText = value.Value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        this._batchManager.Cancel(this._document);
                        this.UpdateDisplayedData();
                    }

                    this.ResumeNotification();
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region View Binding Helper Methods

        protected override void UpdateDisplayedData()
        {
            this._autoSizeText = this._autoSizeTextables.Select(x => x.AutoSizeText).Distinct().Count() == 1 ? this._autoSizeTextables.FirstOrDefault()?.AutoSizeText : null;
            this.RaisePropertyChanged();
        }

        #endregion

        #region Private Members

        private readonly IEnumerable<IAutoSizeTextable> _autoSizeTextables;

        private readonly IBatchDataManager _batchManager;

        private readonly IDocumentModel _document;

        private bool? _autoSizeText;

        #endregion
    }
}
