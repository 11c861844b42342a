/*
 * Mirrors the selected markups of the active document in one batched transaction, with the mirror
 * direction and the transaction label supplied by subclasses. Mirror first returns when there is
 * no document context, when commenting is not allowed or when nothing is selected. It then opens a
 * batch on the annotation manager before touching any markup. The batch is closed in a finally
 * block, so it ends even when a mirror call throws. Group parents mirror their whole group, while
 * grouped children are never mirrored on their own.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using DradeZa.Annotations;
using System;
using System.Linq;

namespace Mirilix.Core.Application
{
    public abstract class AAnnotationFlipper
    {
        IDocumentContextCore _documentContext;
        IBatchAnnotationManager _batchAnnotationManager;

        /// <summary>
        /// Direction handed to every Mirror and MirrorGroup call this class makes.
        /// </summary>
        public abstract AnnotationMarkup.MirrorModeEnum MirrorModeEnum { get; }
        public abstract String TransactionText { get;}

        public AAnnotationFlipper(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager)
        {
            _documentContext = pDocumentContext;
            _batchAnnotationManager = pBatchAnnotationManager;
             
        }


        public void Mirror()
        {
            if (_documentContext == null)
            {
                return;
            }

            var document = _documentContext.Document;

            if (!document.DocSecurityFlags.CanComment)
            {
                return;
            }

            var annotations = _documentContext.ActiveAnnotations;
            // An empty selection returns before Begin, so no empty transaction is recorded.
            if (annotations.Count <= 0)
            {
                return;
            }

            try
            {
                // make the annotation manager monitor the annotation mirroring to perform the proper updates and to recovery the transaction.
                _batchAnnotationManager.Begin(document, TransactionText, _documentContext.GetPagePosition());

                foreach (var annotation in annotations)
                {
                    var markup = annotation as AnnotationMarkup;
                    if (markup == null)
                    {
                        continue;
                    }

                    if (markup.IsGroupedParent)
                    {
                        markup.BeginBatchUpdate();
                        markup.MirrorGroup(MirrorModeEnum);
                        markup.EndBatchUpdate();
                        // Control points are re-applied from the markup's current control point
                        // data only after the batch update has ended.
                        markup.DefineControlPoints(markup.ControlPointData);
                        continue;
                    }

                    // A grouped child moves only through its parent's MirrorGroup call, never by
                    // itself, even when it is selected alone.
                    if (markup.IsGroupedChild)
                        continue;

                    // Markups that do not declare the Mirror property are left unchanged.
                    if ((markup.SupportedProperties & AnnotationPropertyEnu.Mirror) == AnnotationPropertyEnu.Mirror)
                    {
                        markup.Edit();
                        markup.Mirror(MirrorModeEnum);
                        annotation.Rebuild();
                    }
                }
            }
            finally
            {
                _batchAnnotationManager.End(document);
            }
        }
    }
}
