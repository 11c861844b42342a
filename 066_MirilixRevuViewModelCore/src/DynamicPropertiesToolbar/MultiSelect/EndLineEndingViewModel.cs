namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    #region Namespace Imports

    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.Interfaces;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
    using Mirilix.Types.Core.Enums;

    #endregion

    /// <summary>
    /// Provides the code behind for the property toolbar control for setting an <see cref="IEndLineEndable"/> interface.
    /// </summary>
    public class EndLineEndingViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EndLineEndingViewModel"/> class.
        /// </summary>
        /// <param name="endables">The list of <see cref="IEndLineEndable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="endables"/> is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="editableHelper"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="batchManager"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="document"/> is null.</exception>
        /// <exception cref="InvalidObjectException">Thrown if the object does not have a valid Identity.</exception>
        /// <exception cref="SecurityException">Thrown if the document is encrypted with no permission to edit annotations.</exception>
        public EndLineEndingViewModel(IEnumerable<IEndLineEndable> endables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, endables, batchManager, document)
        {
            // The batch manager and document are kept here because every setter brackets its model
            // writes with Begin and End on this pair, so the whole multi-item change becomes one
            // undoable step.
            this._batchManager = batchManager;
            this._document = document;

            // The sequence is stored as given and enumerated again on every set and refresh, so a
            // lazy query would be re-evaluated each time.
            this._endables = endables;

            // Runs after the fields are assigned because the refresh reads _endables; calling it
            // earlier would enumerate null.
            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets the ending style of the line.
        /// </summary>
        /// <value>The ending style of the line.</value>
        public LineEndEnum? LineStyle
        {
            get => this._lineStyle;
            set
            {
                // A null value means the selection is mixed, so it is never pushed to the items;
                // an unchanged value is skipped so that no empty history step is opened.
                if (!Equals(value, this._lineStyle) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    // Notifications stay suspended while the items are written so that the view
                    // sees one update after the batch instead of one per item.
                    this.SuspendNotification();

                    try
                    {
                        // The field is set before the loop so that the getter reports the new
                        // value as soon as notifications resume.
                        this._lineStyle = (LineEndEnum)value;

                        foreach (IEndLineEndable endable in this._endables)
                        {
                            // Items that do not implement IEditable count as editable; only an
                            // item that reports IsEditable false is skipped, and the rest still
                            // receive the value.
                            if (!((endable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            endable.LineEndStyle = (LineEndEnum)value;
                        }

                        // End is reached only if every write succeeded, which closes the batch as
                        // a single history entry.
                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // On any failure the batch is cancelled and the displayed value is re-read
                        // from the items, so the toolbar does not keep showing a value that was
                        // not fully applied.
                        this._batchManager.Cancel(this._document);
                        this.UpdateDisplayedData();
                    }

                    // Resume and the change notice run on both the success and the failure path
                    // because they sit outside the try.
                    this.ResumeNotification();
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the end of the line drawn.
        /// </summary>
        /// <value>The end line scale.</value>
        public float? LineScale
        {
            get => this._lineScale;
            set
            {
                // Compared with Equals on the nullable, so 1.5f against a shown 1.5f skips the
                // edit, while any value against a mixed (null) display is treated as a change.
                if (!Equals(value, this._lineScale) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    this.SuspendNotification();

                    try
                    {
                        this._lineScale = (float)value;

                        foreach (IEndLineEndable endable in this._endables)
                        {
                            if (!((endable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            endable.LineEndScale = (float)value;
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

        /// <summary>
        /// Updates the data displayed to the user with the data from the <see cref="BaseMultiSelectViewModel.Editables"/> collection of <see cref="IEndLineEndable"/>.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            // A value shows only when every item shares it: scales 1, 1, 1 give one distinct value
            // and show 1, while 1, 2 give two and show null. An empty sequence has zero distinct
            // values and also shows null.
            this._lineScale = this._endables.Select(x => x.LineEndScale).Distinct().Count() == 1 ? this._endables.FirstOrDefault()?.LineEndScale : null;
            this._lineStyle = this._endables.Select(x => x.LineEndStyle).Distinct().Count() == 1 ? this._endables.FirstOrDefault()?.LineEndStyle : null;

            // The arrow flags are recomputed only when this entitlement is off; when it is on they
            // keep whatever they held before.
            if (!UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("Collaboration.MarkupProperties"))
            {
                bool LineCheck = _endables.Any(e => e is IAnnotationLineModel);
                bool CalloutCheck = _endables.Any(e => e is IAnnotationCalloutModel);
                this.AddClosedArrow = this.AddOpenArrow = false;

                // Only a selection of lines without callouts, or callouts without lines, turns on
                // one flag; a mix of both, or neither, leaves both false.
                if (LineCheck && !CalloutCheck)
                    this.AddClosedArrow = true;
                else if (CalloutCheck && !LineCheck)
                    this.AddOpenArrow = true;
            }

            this.RaisePropertyChanged();
        }

        #endregion

        public bool AddClosedArrow { get; private set; }
        public bool AddOpenArrow { get; private set; }

        #region Private Members

        /// <summary>
        /// The list of editables
        /// </summary>
        private readonly IEnumerable<IEndLineEndable> _endables;

        /// <summary>
        /// Tracks changes for history batching.
        /// </summary>
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// The document containing the model to edit.
        /// </summary>
        private readonly IDocumentModel _document;

        /// <summary>
        /// The currently displayed line end style.
        /// </summary>
        private LineEndEnum? _lineStyle;

        /// <summary>
        /// The currently displayed line end scale.
        /// </summary>
        private float? _lineScale;

        #endregion
    }
}
