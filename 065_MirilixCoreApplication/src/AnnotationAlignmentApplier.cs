/*
 * Aligns a document's active annotations as one batch, and turns annotation bounding boxes into
 * corner points. Align runs its guards first and then records an analytics event named by
 * AnnotationAlignmentEnumConverter. It then gets an aligner for the mode and page rotation from
 * the injected factory and runs it between Begin and End on the batch manager. The first active
 * annotation goes to the aligner as the standard annotation and also supplies the batch's
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa.Annotations;

namespace Mirilix.Core.Application
{
    public class AnnotationAlignmentApplier
    {
        private IDocumentContextCore _documentContext;
        private IBatchAnnotationManager _batchAnnotationManager;
        private IAnalytics _analytics;
        private IAnnotationAlignerFactory _alignerFactory;

        public AnnotationAlignmentApplier(
            IDocumentContextCore pDocumentContext,
            IBatchAnnotationManager pBatchAnnotationManager,
            IAnalytics pAnalytics,
            IAnnotationAlignerFactory pFactory)
        {
            _documentContext = pDocumentContext;
            _batchAnnotationManager = pBatchAnnotationManager;
            _analytics = pAnalytics;
            _alignerFactory = pFactory;
        }

        /// <summary>
        /// Every guard returns without doing anything. They cover a null context, no active
        /// annotations and a null first annotation. They also cover fewer than two annotations for
        /// any mode except CenterDocument, which may act on one, and a document that forbids
        /// commenting. A single locked or read-only annotation cancels the whole set, not just
        /// itself.
        /// </summary>
        public void Align(AnnotationAlignmentEnu pAlignment)
        {
            var documentContext = _documentContext;

            if (documentContext == null)
            {
                return;
            }

            var pageAnnots = documentContext.ActiveAnnotations;

            if (pageAnnots.Count < 1)
            {
                return;
            }

            var standardAnnotation = pageAnnots[0];

            if ((standardAnnotation == null) ||
                ((pAlignment != AnnotationAlignmentEnu.CenterDocument) && (pageAnnots.Count < 2)))
            {
                return;
            }

            var docContext = documentContext;

            if (!docContext.Document.DocSecurityFlags.CanComment)
            {
                return;
            }

            foreach (var annot in pageAnnots)
            {
                if (annot.Locked || annot.ReadOnly)
                {
                    return;
                }
            }

            // The event is recorded before the aligner runs, so it is counted even if alignment
            // later throws.
            _analytics.EventTrack(AnalyticsCategory.Alignment, AnnotationAlignmentEnumConverter.GetAlignmentEventName(pAlignment));

            var page = documentContext.ActivePage;

            var aligner = _alignerFactory.CreateAligner(pAlignment, page.Rotate, _documentContext);

            // The finally block pairs End with this Begin, so the batch is closed even when Align
            // throws.
            _batchAnnotationManager.Begin(standardAnnotation.Document, aligner.TransactionText, _documentContext.GetPagePosition());

            try
            {
                aligner.Align(standardAnnotation, pageAnnots);
            }
            finally
            {
                _batchAnnotationManager.End(standardAnnotation.Document);
            }
        }

        public static BBPointF FindUpperLeftControlPoint(List<Annotation> pAnnots)
        {
            // The upper edge is taken as Y + Height, so Y grows upward. A box at X 10, Y 20, width
            // 30, height 40 gives an upper-left point of (10, 60) and a lower-right point of (40,
            // 20).
            var rect = Annotation.FindBoundingBoxControlPoints(pAnnots, true, false);
            return new BBPointF(rect.X, rect.Y + rect.Height);
        }

        public static BBPointF FindUpperLeftControlPoint(Annotation pAnnot)
        {
            // The single annotation is wrapped in a list so it goes through the same bounding-box
            // computation as the list overload.
            var rect = Annotation.FindBoundingBoxControlPoints(new List<Annotation> { pAnnot }, true, false);
            return new BBPointF(rect.X, rect.Y + rect.Height);
        }

        public static BBPointF FindLowerRightControlPoint(List<Annotation> pAnnots)
        {
            var rect = Annotation.FindBoundingBoxControlPoints(pAnnots, true, false);
            return new BBPointF(rect.X + rect.Width, rect.Y);
        }

        public static BBPointF FindLowerRightControlPoint(Annotation pAnnot)
        {
            var rect = Annotation.FindBoundingBoxControlPoints(new List<Annotation> { pAnnot }, true, false);
            return new BBPointF(rect.X + rect.Width, rect.Y);
        }

        public static BBRectangleF FindControlPointBounds(Annotation pAnn)
        {
            // Measures the whole group returned by GetGroup rather than the lone annotation.
            return Annotation.FindBoundingBoxControlPoints(pAnn.GetGroup(), true, false);
        }
    }
}
