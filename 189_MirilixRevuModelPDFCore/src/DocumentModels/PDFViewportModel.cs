/*
 * Presents one page viewport as a model whose name, horizontal and vertical scales and display
 * precision are read from and written to the viewport's measure. The measure holds scales in two
 * slots, and on pages whose rotation is not 0 or 180 the X and Y properties swap which slot they
 * read and write. Every write opens a document transaction, repopulates the measure, rebuilds the
 * viewport, reformats affected measurement markups through UpdateMeasurements, and ends the
 * transaction before the held notifications are resumed. ReSyncModel and ReSyncScale let the
 * owning document model refresh bindings after the underlying viewport changes.
 */
using System;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Types.Core.Measurements;
using System.Linq;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class PDFViewportModel : BasePDFModel, IViewportModel
    {
        /// <summary>
        /// Current viewport; replaced only through ReSyncModel.
        /// </summary>
        private ViewPort _viewport;

        internal PDFDocumentModel DocumentModel { get; }

        /// <summary>
        /// Rotation reduced to one turn, e.g. 450 gives 90; any result other than 0 or 180,
        /// including 90, 270 or a negative value, takes the swapped-slot paths below.
        /// </summary>
        private int _rotation => _viewport.Page.Rotate % 360;

        internal PDFViewportModel(ViewPort viewport, PDFDocumentModel documentModel)
        {
            _viewport = viewport;
            DocumentModel = documentModel;
        }

        internal ViewPort ViewPort => _viewport;

        /// <summary>
        /// Swaps only when a different instance arrives, then notifies with a null name, which by
        /// the usual INotifyPropertyChanged convention tells listeners every property may have
        /// changed.
        /// </summary>
        internal void ReSyncModel(ViewPort viewport)
        {
            if (!ReferenceEquals(_viewport, viewport))
            {
                _viewport = viewport;
                NotifyPropertyChanged(null);
            }
        }

        /// <summary>
        /// Raises notifications for every scale-derived property without touching the viewport, for
        /// when the measure changed by another path.
        /// </summary>
        internal void ReSyncScale()
        {
            NotifyPropertyChanged(nameof(XScale));
            NotifyPropertyChanged(nameof(YScale));
            NotifyPropertyChanged(nameof(Precision));
            NotifyPropertyChanged(nameof(IsSingleScale));
        }

        public string Name
        {
            get => _viewport.Name;
            set
            {
                // An unchanged name opens no transaction.
                if (!string.Equals(value, Name))
                {
                    // Rename, rebuild and transaction end share one try; if any throws, the
                    // transaction is cancelled, no notification is raised and the exception is not
                    // rethrown.
                    _viewport.Document.TransactionStart(CoreLoc.Translated.StrRenameViewport,
                                                        DradeZa.DocTransRebuildEnum.Redraw);
                    try
                    {
                        _viewport.Name = value;
                        _viewport.Rebuild();
                        _viewport.Document.TransactionEnd();

                        NotifyPropertyChanged(nameof(Name));
                    }
                    catch (System.Exception)
                    {
                        _viewport.Document.TransactionCancel(true);
                    }
                }
            }
        }

        /// <summary>
        /// True when there is no separate vertical scale: either the measure has no DisplayRatio or
        /// the parser returns no second scale.
        /// </summary>
        public bool IsSingleScale => YScale == null;

        public Scale XScale
        {
            get
            {
                if (_viewport?.Measure == null)
                    return null;

                var pScales = MeasureParser.GetScaleFromMeasure(_viewport.Measure);

                // Unrotated pages read the first slot; rotated pages read the second slot when it
                // exists. With rotation 90 and two stored scales X returns Item2, while a single
                // stored scale is returned as X in either orientation.
                if (_rotation == 0 || _rotation == 180)
                    return pScales.Item1;

                if (pScales.Item2 != null)
                    return pScales.Item2;
                return pScales.Item1;
            }
            set
            {
                if (!Equals(XScale, value))
                {
                    SuspendPropertyChanged(nameof(XScale));
                    SuspendPropertyChanged(nameof(Precision));
                    // Precision is held alongside XScale because a new scale can change it; when
                    // the fraction flag of the new target unit differs from the current one, e.g.
                    // decimal feet to fractional inches, the default precision for the new kind
                    // replaces the current one.
                    APrecision pPrecision = Precision;
                    //if fraction changed, walk to default precision
                    if (XScale?.TargetUnit != null && XScale.TargetUnit.FirstMeasureUnit.Fraction != value?.TargetUnit.FirstMeasureUnit.Fraction)
                    {
                        // make sure decimals aren't too small
                        pPrecision = value?.TargetUnit?.FirstMeasureUnit.Fraction == true
                          ? MeasureUnitHelper.DefaultPrecisionFraction
                          : MeasureUnitHelper.DefaultPrecisionDecimal;
                    }

                    try
                    {
                        _viewport.Document.TransactionStart(CoreLoc.Translated.StrStoreScale, DradeZa.DocTransRebuildEnum.Redraw);
                        // The vertical definition is rebuilt from the current YScale and current
                        // Precision, so only the horizontal side picks up a reset precision.
                        var ydef = YScale == null ? null : MeasureParser.MeasureDefinitionFromScale(YScale, Precision);
                        // With no vertical scale or an unrotated page the new value fills the
                        // first slot; on a rotated page with two scales it fills the second slot,
                        // mirroring the getter.
                        if (_rotation == 0 || _rotation == 180 || ydef == null)
                            Measure.PopulateMeasure(_viewport.Measure, MeasureParser.MeasureDefinitionFromScale(value, pPrecision), ydef, null, null, null);
                        else
                            Measure.PopulateMeasure(_viewport.Measure, ydef, MeasureParser.MeasureDefinitionFromScale(value, pPrecision), null, null, null);

                        _viewport.Rebuild();
                        UpdateMeasurements();
                    }
                    finally
                    {

                        // The transaction ends even when populating or rebuilding throws; the
                        // exception then propagates past finally, so the held notifications below
                        // are resumed only after a successful write.
                        _viewport.Document.TransactionEnd();
                    }

                    ResumeAndNotifyPropertyChanged(nameof(XScale));
                    ResumeAndNotifyPropertyChanged(nameof(Precision));
                }
            }
        }

        public Scale YScale
        {
            get
            {
                var pMeasure = _viewport?.Measure;

                // A measure without a DisplayRatio counts as single-scale, so YScale is null
                // whatever the rotation.
                if (pMeasure == null || pMeasure.DisplayRatio == null)
                    return null;

                var pScales = MeasureParser.GetScaleFromMeasure(_viewport.Measure);

                // Mirror of the XScale getter: unrotated pages return the second slot, rotated
                // pages return the first slot, but only when a second slot exists; otherwise the
                // single scale belongs to X.
                if (_rotation == 0 || _rotation == 180)
                    return pScales.Item2;

                if (pScales.Item2 == null)
                    return null;
                return pScales.Item1;
            }
            set
            {
                if (!Equals(YScale, value))
                {
                    // IsSingleScale is held too, because setting or clearing the vertical scale
                    // flips it.
                    SuspendPropertyChanged(nameof(YScale));
                    SuspendPropertyChanged(nameof(Precision));
                    SuspendPropertyChanged(nameof(IsSingleScale));
                    // Precision resets only on rotated pages, where the new vertical value goes
                    // into the first slot.
                    APrecision pPrecision = Precision;
                    //if fraction changed, walk to default precision
                    if ((_rotation != 0 && _rotation != 180) && XScale?.TargetUnit.FirstMeasureUnit.Fraction != value?.TargetUnit.FirstMeasureUnit.Fraction)
                    {
                        pPrecision = value?.TargetUnit?.FirstMeasureUnit.Fraction == true
                            ? MeasureUnitHelper.DefaultPrecisionFraction
                            : MeasureUnitHelper.DefaultPrecisionDecimal;
                    }

                    try
                    {
                        _viewport.Document.TransactionStart(CoreLoc.Translated.StrStoreScale, DradeZa.DocTransRebuildEnum.Redraw);

                        // Unrotated pages, or a cleared vertical scale, keep the current precision.
                        // Otherwise on rotated pages the new vertical value is stored first, with
                        // the precision that may have been reset.
                        if (_rotation == 0 || _rotation == 180 || value == null)
                            Measure.PopulateMeasure(_viewport.Measure, MeasureParser.MeasureDefinitionFromScale(XScale, Precision), MeasureParser.MeasureDefinitionFromScale(value, Precision), null, null, null);
                        else
                            Measure.PopulateMeasure(_viewport.Measure, MeasureParser.MeasureDefinitionFromScale(value, pPrecision), MeasureParser.MeasureDefinitionFromScale(XScale, Precision), null, null, null);

                        _viewport.Rebuild();
                        UpdateMeasurements();
                    }
                    finally
                    {
                        _viewport.Document.TransactionEnd();
                    }

                    ResumeAndNotifyPropertyChanged(nameof(YScale));
                    ResumeAndNotifyPropertyChanged(nameof(Precision));
                    ResumeAndNotifyPropertyChanged(nameof(IsSingleScale));
                }
            }
        }

        /// <summary>
        /// Maps the precision stored in the first X format onto the fraction or decimal list,
        /// chosen by whether the last unit of the active scale is fractional; the active scale is
        /// XScale, or YScale on a rotated page that has one. A stored value with no match falls
        /// back to that list's default, and a missing measure or target unit gives null.
        /// </summary>
        public APrecision Precision
        {
            get
            {
                var pMeasure = _viewport?.Measure;
                Scale pScale = XScale;
                if (_rotation != 0 && _rotation != 180 && YScale != null)
                    pScale = YScale;

                if (pMeasure == null || pScale?.TargetUnit == null)
                    return null;

                int measurePrecision = pMeasure.XFormat[0].Precision;

                APrecision rVal;
                if (pScale.TargetUnit.LastMeasureUnit.Fraction)
                    rVal = MeasureUnitHelper.PrecisionsFraction.FirstOrDefault(x => x.Precision == measurePrecision)
                      ?? MeasureUnitHelper.DefaultPrecisionFraction;
                else
                    rVal = MeasureUnitHelper.PrecisionsDecimal.FirstOrDefault(x => x.Precision == measurePrecision)
                      ?? MeasureUnitHelper.DefaultPrecisionDecimal;

                return rVal;
            }
            set
            {
                // Null and unchanged values are ignored, and nothing is written when neither scale
                // exists.
                if (value != null && !Equals(Precision, value))
                {
                    if (XScale != null || YScale != null)
                    {
                        SuspendPropertyChanged(nameof(Precision));

                        try
                        {
                            _viewport.Document.TransactionStart(CoreLoc.Translated.StrSetPrecision, DradeZa.DocTransRebuildEnum.Redraw);
                            // Both definitions are rebuilt with the new precision, in the same
                            // slot order the scale setters use.
                            if (_rotation == 0 || _rotation == 180 || YScale == null)
                                Measure.PopulateMeasure(_viewport.Measure, MeasureParser.MeasureDefinitionFromScale(XScale, value), MeasureParser.MeasureDefinitionFromScale(YScale, value), null, null, null);
                            else
                                Measure.PopulateMeasure(_viewport.Measure, MeasureParser.MeasureDefinitionFromScale(YScale, value), MeasureParser.MeasureDefinitionFromScale(XScale, value), null, null, null);

                            _viewport.Rebuild();
                            UpdateMeasurements();
                        }
                        finally
                        {
                            _viewport.Document.TransactionEnd();
                        }

                        ResumeAndNotifyPropertyChanged(nameof(Precision));
                    }
                }
            }
        }

        /// <summary>
        /// Reformats each markup on the page that is not read-only, is a measurement and carries a
        /// measure, but only when the measure computed for it differs from its stored one in
        /// display ratio or X format precision.
        /// </summary>
        private void UpdateMeasurements()
        {
            foreach (var pAnnotation in _viewport.Page.Annotations)
            {
                if (!(pAnnotation is AnnotationMarkup pMarkup) || pMarkup.ReadOnly || !pMarkup.IsMeasure || pMarkup.Measure == null)
                    continue;

                var pMeasure = pMarkup.GetAnnotationMeasure();

                if (pMeasure == null)
                    continue;

                //instead of the deprecated ExactlyEquals, which includes differing precision or sub-flags, we'll order off of measure here
                if (!string.Equals(pMeasure.DisplayRatio, pMarkup.Measure.DisplayRatio)
                    || !pMeasure.XFormat.PrecisionEquals(pMarkup.Measure.XFormat))
                {
                    pMarkup.EditReformatMeasureRebuild();
                    // Markups whose labels reference a formula custom column using one of these
                    // variables are reformatted a second time.
                    if (pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Area")
                        || pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Volume")
                        || pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Width")
                        || pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Height")
                        || pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Length")
                        || pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Wall Area")
                        || pMarkup.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        pMarkup.EditReformatMeasureRebuild();
                    }
                }
            }
        }
        public string Key => _viewport.Key;

        /// <summary>
        /// Returns true while this model still wraps the given viewport instance; otherwise it
        /// reports through ModelCheckErr with a location such as Page[2] and returns that call's
        /// result.
        /// </summary>
        internal bool ModelSyncCheck(ViewPort pViewPort)
        {
            if (!ReferenceEquals(pViewPort, _viewport))
                return PDFDocumentModel.ModelCheckErr(_viewport.Document.Documents, "Page[" + _viewport.Page.Index + "]");

            return true;
        }
    }
}
