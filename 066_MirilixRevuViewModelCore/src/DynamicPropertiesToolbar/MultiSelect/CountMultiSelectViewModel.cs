/*
 * Presents a selection of count markups as one editable set for a properties toolbar. Each cached
 * field holds the value that every count shares, or null when they differ or the selection is
 * empty. Each setter writes the new value into every editable count inside one batch on the
 * document, cancels the batch if anything throws, and then rebuilds all cached fields from the
 * models. Caption settings are handled by a separate CaptionOptionsDataSource built over the same
 * counts, which this class disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// This data source represents a collection of count view models
    /// </summary>
    public class CountMultiSelectViewModel : BaseMultiSelectViewModel, ILayerable
    {
        #region Private Fields
        /// <summary>
        /// The selected counts. This sequence is enumerated many times per refresh (twice per
        /// property) and once per setter, so it is read again each time rather than stored as a
        /// snapshot here.
        /// </summary>
        private readonly IEnumerable<IAnnotationMeasureCountModel> _counts;
        /// <summary>
        /// Opens, ends or cancels the batch that wraps each multi-markup edit, always against
        /// _document.
        /// </summary>
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;
        
        /// <summary>
        /// Cached display values, one per property; each is rebuilt by UpdateDisplayedData from the
        /// models after every edit, so a value written here by a setter lasts only until that
        /// refresh.
        /// </summary>
        private string _subject;
        private ILayerModel _layer;
        private string _label;
        private float? _iconScale;
        private float? _opacity;
        private MeasureCountStyleEnum? _countStyle;
        private BBColor? _color;
        private bool? _showCaption;
        private MeasurementTypesEnu? _captionTypes;
        private float? _depth;
        #endregion

        public CountMultiSelectViewModel(
            IEnumerable<IAnnotationMeasureCountModel> counts,
            IEditable editableHelper,
            IBatchDataManager batchManager,
            IDocumentModel document) : base(editableHelper, counts, batchManager, document)
        {
            _counts = counts;
            _batchManager = batchManager;
            _document = document;

            // Cast throws InvalidCastException while ToList runs if any count does not implement
            // ICaptionable, so every count passed in must also be captionable.
            CaptionOptionsDataSource = new CaptionOptionsDataSource(counts.Cast<ICaptionable>().ToList(), batchManager, document);

            // Fills the cached fields before any binding reads them; until this runs every
            // property would read as null.
            UpdateDisplayedData();
        }

        public override void Dispose()
        {
            // The caption source is disposed before the base, the reverse of construction order.
            CaptionOptionsDataSource.Dispose();
            base.Dispose();
        }

        public CaptionOptionsDataSource CaptionOptionsDataSource { get; }

        #region Public Properties
        public string Subject
        {
            get => _subject;
            set
            {
                // Compares with the shown value, not with each model. A null shown value can mean
                // "mixed", so setting null while subjects differ is a no-op and does not clear
                // them.
                if (!Equals(value, _subject))
                {
                    // Every setter opens the batch before touching any model so that all per-count
                    // changes end or cancel together.
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    // Notifications stay suspended until after the batch is ended or cancelled and
                    // the fields are refreshed, so listeners see only the final state.
                    SuspendNotification();
                    try
                    {
                        _subject = value;

                        // Counts whose IsEditable is false keep their old value. Example: subjects
                        // "A" and "B", only the first editable, set to "C": the models end as "C"
                        // and "B", and the refresh shows null.
                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.Subject = value;
                            }
                        }

                        // The batch is ended before the refresh so the cached fields are read from
                        // the committed model values.
                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        // Any exception from a model setter or from End is swallowed here; after
                        // Cancel, the refresh replaces the value assigned to _subject above with
                        // whatever the models now hold.
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData(); 
                    }

                    // Runs on both paths, because both the try and the catch complete normally.
                    ResumeNotification();

                    // A null property name raises a change notice for every property, since a
                    // refresh may have changed any of them.
                    RaisePropertyChanged(null);
                }
            }
        }

        public ILayerModel Layer
        {
            get => _layer;
            set
            {
                // Same flow as Subject. Null is accepted and written to every editable count, but
                // only when the shown layer is not already null.
                if (!Equals(value, _layer))
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _layer = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.Layer = value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public string Label
        {
            get => _label;
            set
            {
                // Same flow as Subject; a null label is passed through to the models.
                if (!Equals(value, _label))
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _label = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.Label = value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public float? IconScale
        {
            get => _iconScale;
            set
            {
                // For the nullable numeric and enum properties, a null value is ignored entirely,
                // so the toolbar cannot push "mixed" back to the models; only a concrete value
                // starts a batch.
                if (!Equals(value, _iconScale) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _iconScale = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.IconScale = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public float? Opacity
        {
            get => _opacity;
            set
            {
                // Same guard and flow as IconScale; the value is passed unchanged to each editable
                // count, with no range check here.
                if (!Equals(value, _opacity) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _opacity = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.Opacity = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public MeasureCountStyleEnum? Style
        {
            get => _countStyle;
            set
            {
                // Same flow as IconScale. Changing Style can change which counts the Color setter
                // later skips.
                if (!Equals(value, _countStyle) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _countStyle = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.Style = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public BBColor? Color
        {
            get => _color;
            set
            {
                // Same flow as the other nullable setters, but only non-Custom counts receive the
                // color.
                if (!Equals(value, _color) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _color = value;

                        foreach (var count in _counts)
                        {
                            // Counts styled Custom are left unchanged. Example: one Custom count
                            // in red and one Circle count in blue, set to green: the models become
                            // red and green, so the refresh shows Color as null.
                            if (count.IsEditable &&
                                count.Style != MeasureCountStyleEnum.Custom)
                            {
                                count.Color = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public bool? ShowCaption
        {
            get => _showCaption;
            set
            {
                // Same flow as IconScale; this writes the caption flag to each count directly, not
                // through CaptionOptionsDataSource.
                if (!Equals(value, _showCaption) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _showCaption = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.ShowCaption = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public MeasurementTypesEnu? CaptionTypes
        {
            get => _captionTypes;
            set
            {
                // Same guard and flow; the enum value is copied to each editable count unchanged.
                if (!Equals(value, _captionTypes) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _captionTypes = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.CaptionTypes = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }

        public float? Depth
        {
            get => _depth;
            set
            {
                // Same guard and flow as IconScale.
                if (!Equals(value, _depth) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);

                    SuspendNotification();
                    try
                    {
                        _depth = value;

                        foreach (var count in _counts)
                        {
                            if (count.IsEditable)
                            {
                                count.Depth = value.Value;
                            }
                        }

                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }

                    ResumeNotification();

                    RaisePropertyChanged(null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Exposes the same sequence that the setters and the refresh enumerate.
        /// </summary>
        public IEnumerable<IAnnotationMeasureCountModel> Counts => _counts;
        /// <summary>
        /// Exposes the editable helper that the base class keeps.
        /// </summary>
        public IEditable EditableHelper => _editableHelper;

        #region Protected Methods
        /// <summary>
        /// This runs from the constructor and after every batch to bring each field back in line
        /// with the current markups.
        /// </summary>
        protected override void UpdateDisplayedData()
        {
            // Distinct uses the default equality comparer of each property type, so for Layer the
            // result depends on how the layer type defines equality.
            if (_counts.Select(x => x.Subject).Distinct().Count() == 1)
            {
                // Count is 1 only when the selection is non-empty, so FirstOrDefault returns a
                // count here. A value that is null on every count also shows null, so it cannot be
                // told apart from a mixed one.
                _subject = _counts.FirstOrDefault()?.Subject;
            }
            else
            {
                // Covers both "values differ" and an empty selection, where Distinct yields 0
                // elements.
                _subject = null;
            }

            if (_counts.Select(x => x.Layer).Distinct().Count() == 1)
            {
                _layer = _counts.FirstOrDefault()?.Layer;
            }
            else
            {
                _layer = null;
            }

            if (_counts.Select(x => x.Label).Distinct().Count() == 1)
            {
                _label = _counts.FirstOrDefault()?.Label;
            }
            else
            {
                _label = null;
            }

            // Float comparison is exact. Example: scales 1.0 and 1.0 show 1.0, but 1.0 and
            // 1.0000001 show null.
            if (_counts.Select(x => x.IconScale).Distinct().Count() == 1)
            {
                _iconScale = _counts.FirstOrDefault()?.IconScale;
            }
            else
            {
                _iconScale = null;
            }

            if (_counts.Select(x => x.Opacity).Distinct().Count() == 1)
            {
                _opacity = _counts.FirstOrDefault()?.Opacity;
            }
            else
            {
                _opacity = null;
            }

            if (_counts.Select(x => x.Style).Distinct().Count() == 1)
            {
                _countStyle = _counts.FirstOrDefault()?.Style;
            }
            else
            {
                _countStyle = null;
            }

            // Custom counts are included here even though the Color setter skips them, so their
            // colors still make the shown value mixed.
            if (_counts.Select(x => x.Color).Distinct().Count() == 1)
            {
                _color = _counts.FirstOrDefault()?.Color;
            }
            else
            {
                _color = null;
            }

            if (_counts.Select(x => x.ShowCaption).Distinct().Count() == 1)
            {
                _showCaption = _counts.FirstOrDefault()?.ShowCaption;
            }
            else
            {
                _showCaption = null;
            }

            if (_counts.Select(x => x.CaptionTypes).Distinct().Count() == 1)
            {
                _captionTypes = _counts.FirstOrDefault()?.CaptionTypes;
            }
            else
            {
                _captionTypes = null;
            }

            // Last of ten identical blocks; a new property needs a block here as well as a field
            // and a setter.
            if (_counts.Select(x => x.Depth).Distinct().Count() == 1)
            {
                _depth = _counts.FirstOrDefault()?.Depth;
            }
            else
            {
                _depth = null;
            }

            // Raised for every refresh, including the one inside a setter while notifications are
            // suspended; the setter raises it again after resuming.
            RaisePropertyChanged(null);
        }
        #endregion
    }
}
