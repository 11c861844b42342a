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
    /// Provides the code behind for the property toolbar control for setting the hatch pattern on an <see cref="IHatchPatternable"/> interface.
    /// </summary>
    public class HatchPatternableViewModel : BaseMultiSelectViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchPatternableViewModel"/> class.
        /// </summary>
        /// <param name="hatchables">The list of <see cref="IHatchPatternable"/> objects to display properties for.</param>
        /// <param name="editableHelper">An instance of <see cref="IEditable"/> to determine if the user has access to edit the property.</param>
        /// <param name="batchManager">An instance of <see cref="IBatchDataManager"/> used to track changes and make necessary history batching.</param>
        /// <param name="document">The document containing the model to modify.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="hatchables"/> is null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="editableHelper"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="batchManager"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="document"/> is null.</exception>
        /// <exception cref="InvalidObjectException">Thrown if the object does not have a valid Identity.</exception>
        /// <exception cref="SecurityException">Thrown if the document is encrypted with no permission to edit annotations.</exception>
        public HatchPatternableViewModel(IEnumerable<IHatchPatternable> hatchables, IEditable editableHelper, IBatchDataManager batchManager, IDocumentModel document)
            : base(editableHelper, hatchables, batchManager, document)
        {
            // Kept so that each hatch change is wrapped in one Begin/End pair and becomes a single
            // undoable step.
            this._batchManager = batchManager;
            this._document = document;

            // The sequence is stored as given and enumerated again on each set and refresh.
            this._hatchables = hatchables;

            // Called after the fields are set because it reads _hatchables.
            this.UpdateDisplayedData();
        }

        #endregion

        #region View Binding Methods

        /// <summary>
        /// Gets or sets the hatch pattern to use for filling in the two-dimensional shape of the object.
        /// </summary>
        /// <value>The hatch pattern.</value>
        public IHatchPatternModel HatchPattern
        {
            get => _hatchPattern;
            set
            {
                // A pattern is a reference type, so Equals uses the pattern's own equality; null
                // stands for mixed or none and is never pushed to the items.
                if (!Equals(value, _hatchPattern) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    // Suspended so that the view gets one update after all items are written.
                    this.SuspendNotification();

                    try
                    {
                        this._hatchPattern = value;

                        foreach (IHatchPatternable hatchable in this._hatchables)
                        {
                            // Items without IEditable count as editable; only those reporting
                            // IsEditable false are skipped.
                            if (!((hatchable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            hatchable.HatchPattern = value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // A failed write cancels the batch and re-reads every hatch value, so
                        // colour and scale are refreshed as well.
                        this._batchManager.Cancel(this._document);
                        this.UpdateDisplayedData();
                    }

                    // Runs on both paths because it sits outside the try.
                    this.ResumeNotification();
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the hatch trace color.
        /// </summary>
        /// <value>The color of the hatch.</value>
        public BBColor? HatchColor
        {
            get => this._hatchColor;
            set
            {
                // Null means mixed colours and is never written; an unchanged colour opens no
                // batch.
                if (!Equals(value, this._hatchColor) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    this.SuspendNotification();

                    try
                    {
                        this._hatchColor = (BBColor)value;

                        foreach (IHatchPatternable hatchable in this._hatchables)
                        {
                            if (!((hatchable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            hatchable.HatchColor = (BBColor)value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // On failure the batch is cancelled and all displayed hatch values are
                        // re-read from the items.
                        this._batchManager.Cancel(this._document);
                        this.UpdateDisplayedData();
                    }

                    this.ResumeNotification();
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the scale of the hatch.
        /// </summary>
        /// <value>The scale of the hatch.</value>
        public float? HatchScale
        {
            get => this._hatchScale;
            set
            {
                // Null means mixed scales and is never written; an unchanged scale opens no batch.
                if (!Equals(value, this._hatchScale) && value != null)
                {
                    this._batchManager.Begin(this._document, CoreLoc.Translated.StrEditMarkups);
                    this.SuspendNotification();

                    try
                    {
                        this._hatchScale = (float)value;

                        foreach (IHatchPatternable hatchable in this._hatchables)
                        {
                            if (!((hatchable as IEditable)?.IsEditable ?? true))
                            {
                                continue;
                            }

                            hatchable.HatchScale = (float)value;
                        }

                        this._batchManager.End(this._document);
                    }
                    catch
                    {
                        // On failure the batch is cancelled and all displayed hatch values are
                        // re-read from the items.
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
        /// Updates the data displayed to the user with the data from the <see cref="BaseMultiSelectViewModel.Editables"/> collection of <see cref="IHatchPatternable"/>.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            // Check if each of the current items has the same hatchable pattern. Set to displayed hatchable if yes, or null if no.
            IHatchPatternable first = this._hatchables.First();

            // First() throws on an empty selection, unlike the FirstOrDefault used in the other
            // view models, so this refresh needs at least one item.
            if (first.HatchPattern is null && this._hatchables.All(x => x.HatchPattern is null))
            {
                this._hatchPattern = null;
            }
            else if (first.HatchPattern != null && this._hatchables.All(x => first.HatchPattern.Equals(x.HatchPattern)))
            {
                // Equality is checked through first's Equals, which is why this branch runs only
                // when first's pattern is non-null.
                this._hatchPattern = first.HatchPattern;
            }
            else
            {
                this._hatchPattern = null;
            }

            // Uses first directly, so colour and scale show a value only when every item shares
            // it; otherwise they show null.
            this._hatchColor = this._hatchables.Select(x => x.HatchColor).Distinct().Count() == 1 ? first.HatchColor : null;
            this._hatchScale = this._hatchables.Select(x => x.HatchScale).Distinct().Count() == 1 ? first.HatchScale : null;

            this.RaisePropertyChanged();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The collection of fillable objects.
        /// </summary>
        private readonly IEnumerable<IHatchPatternable> _hatchables;

        /// <summary>
        /// Tracks changes for history batching.
        /// </summary>
        private readonly IBatchDataManager _batchManager;

        /// <summary>
        /// The document containing the model to edit.
        /// </summary>
        private readonly IDocumentModel _document;

        /// <summary>
        /// The hatch pattern to use to display to the user.
        /// </summary>
        private IHatchPatternModel _hatchPattern;

        /// <summary>
        /// The hatch color to display to the user.
        /// </summary>
        private BBColor? _hatchColor;

        /// <summary>
        /// The hatch scale to display to the user.
        /// </summary>
        private float? _hatchScale;

        #endregion
    }
}
