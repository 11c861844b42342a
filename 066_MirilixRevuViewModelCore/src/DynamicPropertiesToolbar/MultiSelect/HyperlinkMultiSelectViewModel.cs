/*
 * Presents several hyperlink annotations as one set of editable properties. Each property shows
 * the value all hyperlinks share, or null when they differ. Assigning a value writes it to every
 * editable hyperlink inside a single batch on the document. The constructor stores the selection
 * and computes the shared values once. Every setter then opens a batch, suspends notifications,
 * applies the value, ends the batch and recomputes, or cancels and recomputes if anything throws;
 * on both paths notifications resume and a change is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect
{
    /// <summary>
    /// View Model for a grouping of multiple <see cref="IAnnotationHyperlinkModel"/> annotations
    /// </summary>
    public class HyperlinkMultiSelectViewModel : BaseMultiSelectViewModel, ILayerable
    {
        private readonly IBatchDataManager _batchManager;
        private readonly IDocumentModel _document;
        /// <summary>
        /// The selection is enumerated again by every setter and by each comparison in
        /// UpdateDisplayedData, so it is read many times per edit.
        /// </summary>
        private readonly IEnumerable<IAnnotationHyperlinkModel> _hyperlinks;
        private ILayerModel _layer;
        /// <summary>
        /// These nullable backing fields hold null when the selection has mixed values; the setters
        /// below treat a null value as nothing to apply.
        /// </summary>
        private BBColor? _lineColor;
        private float? _lineWeight;
        private HyperlinkStyleEnum? _style;
        /// <summary>
        /// Type name and description have no setters; they change only when UpdateDisplayedData
        /// recomputes them.
        /// </summary>
        private string _typeName;
        private string _description;

        public HyperlinkMultiSelectViewModel(
            IEnumerable<IAnnotationHyperlinkModel> hyperlinks,
            IEditable editableHelper,
            IBatchDataManager batchManager,
            IDocumentModel document)
            : base(editableHelper, hyperlinks, batchManager, document)
        {
            _batchManager = batchManager;
            _document = document;
            _hyperlinks = hyperlinks;
            // Runs after the fields above are assigned, because the override reads _hyperlinks to
            // fill the displayed values.
            UpdateDisplayedData();
        }

        /// <summary>
        /// The layer the hyperlinks are on
        /// </summary>
        public ILayerModel Layer
        {
            get { return _layer; }
            set
            {
                // Static Equals handles null on either side; unlike the other setters, a null
                // layer is not filtered out and is assigned to each editable hyperlink.
                if (!Equals(value, _layer))
                {
                    // All hyperlink changes are grouped in one batch so they end or cancel
                    // together.
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _layer = value;
                        foreach (var hyperlink in _hyperlinks)
                        {
                            // Read-only hyperlinks are skipped, so after this the selection may
                            // still hold mixed layers, which the refresh after the batch shows.
                            if (!hyperlink.IsEditable) continue;
                            hyperlink.Layer = value;
                        }
                        // Ending the batch before recomputing lets the refresh read the committed
                        // hyperlinks, so the displayed layer comes from the models rather than
                        // from the value just assigned.
                        _batchManager.End(_document);
                        UpdateDisplayedData();
                    }
                    catch
                    {
                        // The exception is swallowed: the batch is cancelled and the displayed
                        // values are re-read from the hyperlinks, so the caller sees no error and
                        // the field set above is replaced.
                        _batchManager.Cancel(_document);
                        UpdateDisplayedData();
                    }
                    // Placed after the try/catch so notifications resume whether the batch ended
                    // or was cancelled.
                    ResumeNotification();
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The border color used for drawing the hyperlink
        /// </summary>
        public BBColor? LineColor
        {
            get { return _lineColor; }
            set
            {
                // Null is ignored, so a mixed value shown as null cannot be pushed to the
                // hyperlinks; only a concrete color starts a batch.
                if (!Equals(value, _lineColor) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineColor = value;
                        foreach (var hyperlink in _hyperlinks)
                        {
                            if (!hyperlink.IsEditable) continue;
                            // value.Value cannot throw here because HasValue was checked before
                            // the batch began.
                            hyperlink.LineColor = value.Value;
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
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The border width used for drawing the hyperlink
        /// </summary>
        public float? LineWeight
        {
            get { return _lineWeight; }
            set
            {
                // Same guard as LineColor: a null weight leaves every hyperlink untouched and no
                // batch is opened.
                if (!Equals(value, _lineWeight) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        _lineWeight = value;
                        foreach (var hyperlink in _hyperlinks)
                        {
                            if (!hyperlink.IsEditable) continue;
                            hyperlink.LineWeight = value.Value;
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
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The style used for drawing the hyperlink
        /// </summary>
        public HyperlinkStyleEnum? HyperlinkStyle
        {
            get { return _style; }
            set
            {
                if (!Equals(value, _style) && value.HasValue)
                {
                    _batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
                    SuspendNotification();
                    try
                    {
                        // The field is set before the loop, but the refresh after End overwrites
                        // it with whatever the hyperlinks actually hold.
                        _style = value;
                        foreach (var hyperlink in _hyperlinks)
                        {
                            if (!hyperlink.IsEditable) continue;
                            hyperlink.HyperlinkStyle = value.Value;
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
                    RaisePropertyChanged();
                }
            }
        }

        public string TypeName
        {
            get { return _typeName; }
        }

        public string Description
        {
            get { return _description; }
        }

        protected override void UpdateDisplayedData()
        {
            // A property is shared only when exactly one distinct value exists: for weights 1, 1
            // and 2 there are two distinct values, so _lineWeight becomes null; an empty selection
            // gives zero distinct values and also yields null.
            if (_hyperlinks.Select(x => x.Layer).Distinct().Count() == 1)
                _layer = _hyperlinks.FirstOrDefault()?.Layer;
            else
                _layer = null;

            if (_hyperlinks.Select(x => x.LineColor).Distinct().Count() == 1)
                _lineColor = _hyperlinks.FirstOrDefault()?.LineColor;
            else
                _lineColor = null;

            if (_hyperlinks.Select(x => x.LineWeight).Distinct().Count() == 1)
                _lineWeight = _hyperlinks.FirstOrDefault()?.LineWeight;
            else
                _lineWeight = null;

            if (_hyperlinks.Select(x => x.HyperlinkStyle).Distinct().Count() == 1)
                _style = _hyperlinks.FirstOrDefault()?.HyperlinkStyle;
            else
                _style = null;

            // Strings compare by value, so names that differ only in case count as different and
            // the type name shows null.
            if (_hyperlinks.Select(x => x.TypeName).Distinct().Count() == 1)
                _typeName = _hyperlinks.FirstOrDefault()?.TypeName;
            else
                _typeName = null;

            if (_hyperlinks.Select(x => x.Description).Distinct().Count() == 1)
                _description = _hyperlinks.FirstOrDefault()?.Description;
            else
                _description = null;

            // Raised once, after all six fields have been recomputed.
            RaisePropertyChanged();
        }
    }
}
