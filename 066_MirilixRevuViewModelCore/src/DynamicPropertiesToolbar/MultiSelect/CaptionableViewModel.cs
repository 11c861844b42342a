namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    #region Namespace Imports

    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.Core.Localization;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

    #endregion

    /// <summary>
    /// Provides the code behind for the property toolbar control for setting an <see cref="ICaptionable"/> interface.
    /// </summary>
    public class CaptionableViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptionableViewModel"/> class.
        /// </summary>
        /// <param name="captionables">The list of <see cref="ICaptionable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        public CaptionableViewModel(IEnumerable<ICaptionable> captionables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, captionables, batchManager, document)
        {
            this._batchManager = batchManager;
            this._document = document;
            this._captionables = captionables;

            // The caption types offered are the ones the selected items have in common.
            this.CaptionOptionsDataSource = new CaptionOptionsDataSource(captionables.ToList(), batchManager, document);

            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets a value indicating whether the selected items show their caption; null when they differ.
        /// </summary>
        public bool? ShowCaption
        {
            get => this._showCaption;
            set
            {
                // Null means the selection is mixed, so it is never written.
                if (!Equals(value, this._showCaption) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    this.SuspendNotification();

                    try
                    {
                        this._showCaption = value;

                        foreach (ICaptionable captionable in this._captionables)
                        {
                            if (!((captionable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            captionable.ShowCaption = value.Value;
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

        /// <summary>
        /// The caption types the caption flyout offers for the selection.
        /// </summary>
        public CaptionOptionsDataSource CaptionOptionsDataSource { get; }

        #endregion

        #region View Binding Helper Methods

        protected override void UpdateDisplayedData()
        {
            this._showCaption = this._captionables.Select(x => x.ShowCaption).Distinct().Count() == 1 ? this._captionables.FirstOrDefault()?.ShowCaption : null;
            this.RaisePropertyChanged();
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            this.CaptionOptionsDataSource.Dispose();
        }

        #region Private Members

        private readonly IEnumerable<ICaptionable> _captionables;

        private readonly IBatchDataManager _batchManager;

        private readonly IDocumentModel _document;

        private bool? _showCaption;

        #endregion
    }
}
