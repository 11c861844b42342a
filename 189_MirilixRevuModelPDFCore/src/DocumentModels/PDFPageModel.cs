/*
 * Wraps one PDF page as a page model that exposes its size, rotation, label, annotations,
 * viewports, spaces and measurement scales. Annotation, viewport and space collections are built
 * over the wrapped page and are brought back in line with it by ReSyncModel, or for spaces also by
 * the document's space-changed event. The XScale, YScale and Precision setters each write into the
 * measure of the page's whole-page viewport inside a document transaction. After writing, they
 * rebuild that viewport and refresh measurement markups. Property-change notifications are
 * suspended while a setter runs and raised once the transaction has ended.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Spaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    /// <summary>
    /// Page-level model that adapts a PDF page to the annotation, page, key and scale-source
    /// interfaces, reading most values straight from the wrapped page on each access.
    /// </summary>
    public class PDFPageModel : BasePDFModel, IAnnotatable, IPageModel, IKeyed, IScaleSource
    {
        /// <summary>
        /// Wrapped page; ReSyncModel can replace it, so every getter reads it afresh rather than
        /// caching page values.
        /// </summary>
        private Page _page;
        /// <summary>
        /// Created lazily by the Spaces getter, so it stays null until spaces are first read;
        /// Dispose copes with that through the null-conditional call.
        /// </summary>
        private PDFSpacesCollection _spaces;

        public Page InternalPage => this._page;

        /// <summary>
        /// Maps model annotation types to the types the page's annotation list can create; only
        /// Cloud and Polygon are present, so AddPolygon accepts just those two and any other value
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<AnnotationType, AnnotationTypeEnu> enumDict = new Dictionary<AnnotationType, AnnotationTypeEnu>()
        {
            { AnnotationType.Cloud, AnnotationTypeEnu.Cloud },
            { AnnotationType.Polygon, AnnotationTypeEnu.Polygon },
        };

        /// <summary>
        /// Requires a non-null page; the document model may be null, in which case no space-changed
        /// handler is attached and spaces resync only through ReSyncModel.
        /// </summary>
        internal PDFPageModel(Page pPage, PDFDocumentModel pDocumentModel)
        {
            if (pPage == null)
                throw new ArgumentNullException("pPage");

            this.DocumentModel = pDocumentModel;
            this._page = pPage;
            this.Annotations = new PDFPageAnnotationsCollection(this);
            this.Viewports = new PDFViewportsCollection(this);
            // The subscription made here is removed in Dispose under the same null check, so the
            // dispatcher no longer calls this model once it is disposed.
            if (this.DocumentModel != null)
                this.DocumentModel.DocumentsCollection.EventDispatcher.OnSpaceChanged += ReSyncSpaces;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (this.DocumentModel != null)
                this.DocumentModel.DocumentsCollection.EventDispatcher.OnSpaceChanged -= ReSyncSpaces;

            _spaces?.Dispose();
        }

        /// <summary>
        /// Points the model at a possibly new page object, raising a property change only when the
        /// reference really differs, then resyncs the annotations, viewports and spaces in that
        /// order against the current page.
        /// </summary>
        internal void ReSyncModel(Page pPage, ReSyncModelOptions pResyncOptions)
        {
            if (this._page != pPage)
            {
                this._page = pPage;
                this.NotifyPropertyChanged();
            }
            (this.Annotations as PDFPageAnnotationsCollection).ReSyncModel(pResyncOptions);
            (this.Viewports as PDFViewportsCollection).ReSyncModel();
            (this.Spaces as PDFSpacesCollection).ReSyncModel(_page.Spaces);
        }

        /// <summary>
        /// Handler for the dispatcher's space-changed event; it rebuilds the space models from the
        /// page's current space list.
        /// </summary>
        private void ReSyncSpaces()
        {
            (this.Spaces as PDFSpacesCollection).ReSyncModel(_page.Spaces);
        }

        /// <summary>
        /// Checks that the model still mirrors the given page: same page object, same annotation
        /// count including remote annotations, each annotation model matching its page annotation
        /// at the same index, and the same for viewports. The first mismatch stops the check, and a
        /// count or identity mismatch hands a label such as "Page[3]Viewports.Count" to
        /// ModelCheckErr, whose result is returned.
        /// </summary>
        internal bool ModelSyncCheck(Page pPage)
        {
            if (pPage != this._page)
            {
                return PDFDocumentModel.ModelCheckErr(this._page.Document.Documents, "Page[" + this._page.Index.ToString() + "]");
            }
            else
            {
                // The list is copied from AnnotationsWithRemote, so the count and index comparison
                // below includes remote annotations and the model collection must hold them in the
                // same order.
                List<Annotation> lPDFAnnots = new List<Annotation>(this._page.Annotations.AnnotationsWithRemote);
                if (this.Annotations.Count != lPDFAnnots.Count)
                {
                    return PDFDocumentModel.ModelCheckErr(this._page.Document.Documents, "Page[" + this._page.Index.ToString() + "]" + "Annotation.Count");
                }
                for (int lIdx = 0; lIdx < lPDFAnnots.Count; lIdx++)
                {
                    if (!(this.Annotations[lIdx] as PDFAnnotationModel).ModelSyncCheck(lPDFAnnots[lIdx]))
                    {
                        return false;
                    }
                }
                if (this.Viewports.Count != this._page.ViewPorts.Count)
                {
                    return PDFDocumentModel.ModelCheckErr(this._page.Document.Documents, "Page[" + this._page.Index.ToString() + "]" + "Viewports.Count");
                }
                for (int lIdx = 0; lIdx < this._page.ViewPorts.Count; lIdx++)
                {
                    if (!(this.Viewports[lIdx] as PDFViewportModel).ModelSyncCheck(this._page.ViewPorts[lIdx]))
                    {
                        return false;
                    }
                }
                return true;

            }

        }
        internal PDFDocumentModel DocumentModel { get; }
        internal Page Page => this._page;
        public bool AreEqual(Page pPage) => this._page == pPage;

        public string Key => this._page.Key;

        public float Width => this._page.Width;

        public float Height => this._page.Height;

        /// <summary>
        /// Normalised into the range below 360, so a stored value of 450 reads as 90; the scale
        /// members below treat 0 and 180 as upright and other values as axes swapped.
        /// </summary>
        public int Rotation => this._page.Rotate % 360;

        public BBPointF Offset => this._page.PageOffset;

        public IAnnotationsCollection Annotations { get; }

        public IViewportsCollection Viewports { get; }

        public int PageIndex => this._page.Index;

        /// <summary>
        /// Uses the page label when the page has one; otherwise builds the translated page word
        /// plus the one-based index, so page index 2 without a label yields that word followed by
        /// 3.
        /// </summary>
        public string SpaceTitle {
            get {
                var lTitle = this._page.PageLabel(false);
                if (lTitle == null)
                    lTitle = CoreLoc.Translated.StrPage + " " + (this.PageIndex + 1).ToString();
                return lTitle;
            }
        }

        /// <summary>
        /// Built on first read from the page's spaces and kept in the field so later reads and
        /// resyncs work on the same collection.
        /// </summary>
        public IEnumerable<ISpaceModel> Spaces {
            get {
                if (this._spaces == null)
                    this._spaces = new PDFSpacesCollection(this._page.Spaces, this);
                return this._spaces;
            }
            private set => this._spaces = value as PDFSpacesCollection;
        }

        /// <summary>
        /// Finds a measure embedded at the given point and turns it into a scale snapshot, or
        /// returns null when no measure is found or its first scale is null. Precision is matched
        /// by the precision of the measure's first X format entry, searched among fraction or
        /// decimal precisions according to the target unit, with the matching default used when
        /// none equals it.
        /// </summary>
        public PageScaleSnapshot FindScaleAt(BBPointF point)
        {
            Measure pageMeasure = this._page.FindEmbeddedMeasure(point);
            if (pageMeasure != null)
            {
                Tuple<Scale, Scale> s = pageMeasure.GetScaleFromMeasure();
                if (s.Item1 is null)
                    return null;

                APrecision precision;
                if (s.Item1.TargetUnit.LastMeasureUnit.Fraction)
                    precision = MeasureUnitHelper.PrecisionsFraction.FirstOrDefault(x => x.Precision == pageMeasure.XFormat?[0]?.Precision) ?? MeasureUnitHelper.DefaultPrecisionFraction;
                else
                    precision = MeasureUnitHelper.PrecisionsDecimal.FirstOrDefault(x => x.Precision == pageMeasure.XFormat?[0]?.Precision) ?? MeasureUnitHelper.DefaultPrecisionDecimal;

                return new PageScaleSnapshot(s.Item1, s.Item2, precision);

            }
            else
                return null;
        }

        /// <summary>
        /// Walks the page's annotations and reformats editable measurement markups whose measure
        /// differs from the page measure in display ratio or X format precision. Markups tied to
        /// their own viewport are skipped, since their scale comes from that viewport and not from
        /// the whole page.
        /// </summary>
        private void UpdateMeasurements()
        {
            foreach (var annot in this._page.Annotations)
            {
                if (annot is AnnotationMarkup markup && !markup.ReadOnly)
                {
                    var refreshed = markup.IsMeasure;
                    if (refreshed)
                    {
                        Measure m = markup.GetAnnotationMeasure();
                        if (m != null)
                        {
                            if (markup.GetAnnotationViewPort() != null)
                                continue;
                            else if (!String.Equals(m.DisplayRatio, markup.Measure?.DisplayRatio) || !m.XFormat.PrecisionEquals(markup.Measure?.XFormat))
                            {
                                // Reflow any annots that have a different display ratio than what's on the page
                                markup.EditReformatMeasureRebuild();

                                if (markup.LabelReferencesFormulaCustomColumnWithVariable("Area") ||
                                    markup.LabelReferencesFormulaCustomColumnWithVariable("Volume") ||
                                    markup.LabelReferencesFormulaCustomColumnWithVariable("Width") ||
                                    markup.LabelReferencesFormulaCustomColumnWithVariable("Height") ||
                                    markup.LabelReferencesFormulaCustomColumnWithVariable("Length") ||
                                    markup.LabelReferencesFormulaCustomColumnWithVariable("Wall Area") ||
                                    markup.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                                {
                                    markup.EditReformatMeasureRebuild();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises change notifications for the three scale properties and asks each viewport model
        /// to resync its own scale; the loop's cast requires every entry of Viewports to be a
        /// PDFViewportModel.
        /// </summary>
        internal void ReSyncScales()
        {
            NotifyPropertyChanged(nameof(XScale));
            NotifyPropertyChanged(nameof(YScale));
            NotifyPropertyChanged(nameof(Precision));

            foreach (PDFViewportModel model in this.Viewports)
            {
                model.ReSyncScale();
            }
        }

        /// <summary>
        /// Reads the whole-page viewport's measure; on an upright page the first scale is X, while
        /// on a page turned by 90 or 270 the second scale is X when present and the first
        /// otherwise.
        /// </summary>
        public Scale XScale {
            get {
                if (this._page.ViewPortWholePage?.Measure == null)
                    return null;

                Tuple<Scale, Scale> scales = this._page.ViewPortWholePage.Measure.GetScaleFromMeasure();
                if (this.Rotation == 0 || this.Rotation == 180)
                    return scales.Item1;
                else
                {
                    if (scales.Item2 == null)
                        return scales.Item1;
                    else
                        return scales.Item2;
                }
            }
            set {
                // Skips all work when the new scale equals the current one, so repeated
                // assignments open no transaction and raise no notifications.
                if (!Equals(this.XScale, value))
                {
                    this.SuspendPropertyChanged(nameof(XScale));
                    this.SuspendPropertyChanged(nameof(Precision));

                    try
                    {
                        _page.Document.TransactionStart(CoreLoc.Translated.StrStoreScale, DocTransRebuildEnum.none, null);

                        // Creates the whole-page viewport on first use so there is a measure to
                        // write into.
                        var vp = this._page.ViewPortWholePage ?? this._page.AddViewPortWholePage();

                        // The current Y scale is kept by turning it into a definition, with its
                        // precision chosen for the new X value; a page without a Y scale gives
                        // null here.
                        MeasureDefinition yDef = this.YScale == null ? null : MeasureParser.MeasureDefinitionFromScale(this.YScale, this.GetPrecision(value, this.YScale));

                        // On an upright page, or when there is no Y scale, the new value goes into
                        // the first slot; on a turned page it goes into the second slot, which the
                        // getter reads as X. For example, at rotation 90 with both scales set, Y
                        // lands first and the new X second.
                        if (this.Rotation == 0 || this.Rotation == 180 || yDef == null)
                            Measure.PopulateMeasure(vp.Measure, MeasureParser.MeasureDefinitionFromScale(value, this.GetPrecision(value)), yDef);
                        else
                            Measure.PopulateMeasure(vp.Measure, yDef, MeasureParser.MeasureDefinitionFromScale(value, this.GetPrecision(value, this.YScale)));

                        vp.Rebuild();

                        UpdateMeasurements();
                    }
                    finally
                    {
                        // Ending the transaction in finally keeps the document's transaction open
                        // and closed in pairs even when writing the measure throws.
                        _page.Document.TransactionEnd();
                    }

                    // Notifications are resumed only after the transaction ends, so listeners read
                    // the already rebuilt viewport.
                    this.ResumeAndNotifyPropertyChanged(nameof(XScale));
                    this.ResumeAndNotifyPropertyChanged(nameof(Precision));
                }
            }
        }

        /// <summary>
        /// Returns null when the page has no whole-page measure or that measure has no display
        /// ratio; otherwise on an upright page the second scale is Y, and on a turned page the
        /// first scale is Y only when a second scale exists, else null.
        /// </summary>
        public Scale YScale {
            get {
                Measure pageMeasure = this._page.ViewPortWholePage?.Measure;
                if (pageMeasure == null || pageMeasure.DisplayRatio == null)
                    return null;

                Tuple<Scale, Scale> scales = this._page.ViewPortWholePage.Measure.GetScaleFromMeasure();
                if (this.Rotation == 0 || this.Rotation == 180)
                    return scales.Item2;
                else
                {
                    if (scales.Item2 == null)
                        return scales.Item2;
                    else
                        return scales.Item1;
                }
            }
            set {
                if (!Equals(this.YScale, value))
                {
                    this.SuspendPropertyChanged(nameof(YScale));
                    this.SuspendPropertyChanged(nameof(Precision));

                    try
                    {
                        _page.Document.TransactionStart(CoreLoc.Translated.StrStoreScale, DocTransRebuildEnum.none, null);

                        var vp = this._page.ViewPortWholePage ?? this._page.AddViewPortWholePage();

                        // The current X scale is written back unchanged alongside the new Y value;
                        // a cleared Y value leaves the X scale alone in the first slot.
                        if (this.Rotation == 0 || this.Rotation == 180 || value == null)
                            Measure.PopulateMeasure(vp.Measure, MeasureParser.MeasureDefinitionFromScale(this.XScale, this.Precision), MeasureParser.MeasureDefinitionFromScale(value, this.Precision));
                        else
                            Measure.PopulateMeasure(vp.Measure, MeasureParser.MeasureDefinitionFromScale(value, this.GetPrecision(this.XScale, value)), MeasureParser.MeasureDefinitionFromScale(this.XScale, this.Precision));

                        vp.Rebuild();

                        UpdateMeasurements();
                    }
                    finally
                    {
                        _page.Document.TransactionEnd();
                    }

                    this.ResumeAndNotifyPropertyChanged(nameof(YScale));
                    this.ResumeAndNotifyPropertyChanged(nameof(Precision));
                }
            }
        }

        /// <summary>
        /// The getter follows GetPrecision, so on a turned page with a Y scale the precision is
        /// taken from the Y scale's unit type. The setter does nothing for an unchanged value, for
        /// a null value, or when the page has neither scale.
        /// </summary>
        public APrecision Precision {
            get => GetPrecision(this.XScale, this.YScale);
            set {
                if (!Equals(this.Precision, value) && (this.XScale != null || this.YScale != null))
                {
                    if (value != null)
                    {
                        this.SuspendPropertyChanged(nameof(Precision));

                        try
                        {
                            _page.Document.TransactionStart(CoreLoc.Translated.StrSetPrecision, DocTransRebuildEnum.none, null);

                            var vp = this._page.ViewPortWholePage ?? this._page.AddViewPortWholePage();

                            // Both scales are rewritten with the new precision, keeping their slot
                            // order: upright pages or pages without Y keep X first, turned pages
                            // put Y first.
                            if (this.Rotation == 0 || this.Rotation == 180 || this.YScale == null)
                                Measure.PopulateMeasure(vp.Measure, MeasureParser.MeasureDefinitionFromScale(this.XScale, value), MeasureParser.MeasureDefinitionFromScale(this.YScale, value));
                            else
                                Measure.PopulateMeasure(vp.Measure, MeasureParser.MeasureDefinitionFromScale(this.YScale, value), MeasureParser.MeasureDefinitionFromScale(this.XScale, value));

                            vp.Rebuild();

                            UpdateMeasurements();
                        }
                        finally
                        {
                            _page.Document.TransactionEnd();
                        }

                        this.ResumeAndNotifyPropertyChanged(nameof(Precision));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the crop box origin with the page size; when asked to ignore rotation on a page
        /// turned a quarter, width and height are swapped, so rotation 270 gives 270 % 180 = 90 and
        /// a swapped rectangle.
        /// </summary>
        public BBRectangleF GetPageBounds(bool pIgnorePageRotation)
        {
            if (pIgnorePageRotation && (this.Rotation % 180 == 90))
            {
                return new BBRectangleF(this._page.CropBox.X, this._page.CropBox.Y, this.Height, this.Width);
            }
            else
                return new BBRectangleF(this._page.CropBox.X, this._page.CropBox.Y, this.Width, this.Height);
        }

        /// <summary>
        /// Gets the precision from the page, if the scale is a dual scale pass in the precision from the opposite scale.
        /// Add x or y scale to return the precision if the scale is a single scale
        /// </summary>
        private APrecision GetPrecision(Scale xScale, Scale yScale = null)
        {
            Measure vp = this._page.ViewPortWholePage?.Measure;
            Scale activeScale = xScale;
            // On a turned page the Y scale, when supplied, decides whether fraction or decimal
            // precisions are used, matching the slot swap done by the setters.
            if (this.Rotation != 0 && this.Rotation != 180 && yScale != null)
                activeScale = yScale;
            APrecision precisionResult;
            if (activeScale == null || vp == null)
                return null;

            if (activeScale.TargetUnit.LastMeasureUnit.Fraction)
                precisionResult = MeasureUnitHelper.PrecisionsFraction.FirstOrDefault(x => x.Precision == vp.XFormat?[0]?.Precision) ?? MeasureUnitHelper.DefaultPrecisionFraction;
            else
                precisionResult = MeasureUnitHelper.PrecisionsDecimal.FirstOrDefault(x => x.Precision == vp.XFormat?[0]?.Precision) ?? MeasureUnitHelper.DefaultPrecisionDecimal;

            return precisionResult;
        }

        /// <summary>
        /// Converts the given coordinates into PDF page space using the wrapped page's own
        /// conversion.
        /// </summary>
        public BBPointF Normalize(float pX, float pY)
        {
            return this._page.ConvertToPDF(pX, pY);
        }
        /// <summary>
        /// Creates a Cloud or Polygon annotation on the page, sets its points, fill colour, fill
        /// opacity, subject and lock state, then rebuilds it so its appearance reflects these
        /// values.
        /// </summary>
        public void AddPolygon(List<BBPointF> pPoints, AnnotationType pType, BBColor pFillColor, float pFillOpacity, string pSubject, bool pLocked)
        {
            var lAnnotation = this._page.Annotations.Add(enumDict[pType]) as AnnotationPolygon;
            lAnnotation.SetPoints(pPoints);
            lAnnotation.InteriorColor = pFillColor;
            lAnnotation.OpacityFill = pFillOpacity;
            lAnnotation.Subject = pSubject;
            lAnnotation.Locked = pLocked;
            lAnnotation.Rebuild();
        }
    }
}
