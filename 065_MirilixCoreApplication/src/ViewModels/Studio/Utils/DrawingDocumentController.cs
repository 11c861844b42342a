/*
 * Loads markups into the first page of a document as hyperlink annotations. SyncUpDrawingMarkups
 * opens an annotation batch and removes the annotation of each inactive markup. It sends each
 * active markup, by type, to a helper that reads the markup's first link and builds an action type
 * and path. CreateOrUpdateHyperLink then reuses or replaces the annotation whose NameID equals the
 * markup Guid, sets its click action through SetupAction and places it from the markup's PDF-space
 * bounding box. Afterwards the batch is closed and the document's dirty flag is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.MarkupCache;

namespace Mirilix.Core.Application.ViewModels.Studio.Utils
{
    public static class DrawingDocumentController
    {
        /// <summary>
        /// Link paths with this prefix are applied through EditDMS, with the path passed as both
        /// arguments; every other URI path goes through Edit.
        /// </summary>
        public const string STUDIO_LINK_PATH = "studio://";

        /// <summary>
        ///     Loads the given markups into the first page of <paramref name="pDoc" />.  Markups that are not
        ///     current remove their matching annotation.
        /// </summary>
        /// <remarks>
        ///     Only web links, sheet links and project document links are supported.
        /// </remarks>
        /// <param name="pMarkups">
        ///     Markups applicable to <paramref name="pDoc" />.  Only web links, sheet links and
        ///     project document links are supported.
        /// </param>
        /// <param name="pDoc">
        ///     Document to receive the given markups.  This method leaves
        ///     <paramref name="pDoc" /> not dirty.
        /// </param>
        /// <exception cref="ArgumentNullException">All <see langword="null" /> arguments.</exception>
        public static void SyncUpDrawingMarkups
        (
            IEnumerable<IMarkup> pMarkups,
            Document pDoc,
            IBatchAnnotationManager pAnnotationManager
        )
        {
            if (pMarkups == null)
                throw new ArgumentNullException(nameof(pMarkups));

            if (pDoc == null)
                throw new ArgumentNullException(nameof(pDoc));

            if (pDoc.Pages[0] == null)
                throw new ArgumentNullException("Pages");

            Page firstPage = pDoc.Pages[0];

            // Every deletion and hyperlink change below happens between this Begin and the End
            // call after the loop.
            pAnnotationManager.Begin(pDoc, "Load Drawing Markups");

            foreach (IMarkup markup in pMarkups)
            {
                // Any status other than Active counts as a removal; the Guid lookup finds the
                // annotation whose NameID was set to that Guid when it was created.
                if (markup.Status != MarkupStatus.Active) // DELETE
                {
                    Annotation existingAnnotation = firstPage.Annotations.Find(markup.Guid);

                    if (existingAnnotation != null)
                        firstPage.Annotations.Delete(existingAnnotation, false);

                    // A removed markup never reaches the creation step, even when no matching
                    // annotation existed.
                    continue;
                }

                // Markup types without a case here are skipped, and any annotation already present
                // for them is left unchanged.
                switch (markup.Type)
                {
                    case MarkupType.DocumentLink:
                        CreateOrUpdateProjectDocumentLink(pDoc, markup);
                        break;
                    case MarkupType.SheetLink:
                        CreateOrUpdateSheetLink(pDoc, markup);
                        break;
                    case MarkupType.WebLink:
                        CreateOrUpdateWebLink(pDoc, markup);
                        break;
                }
            }

            pAnnotationManager.End(pDoc);

            // The markup reader service checks our document to see if an editor
            // has any new markups we need to save back to Studio.  We don't want
            // that, so it's best we don't dirty up our document.
            pDoc.IsDirty = false;
        }


        private static void CreateOrUpdateWebLink(Document pDoc, IMarkup pMarkup)
        {
            Page page1 = pDoc.Pages[0];

            // Only the first link of the markup is checked; if it is missing or of another type,
            // the page is not changed.
            if (!(pMarkup.Links.FirstOrDefault() is WebLink weblink))
                return; // Don't know how to import markups with this type.

            CreateOrUpdateHyperLink(pDoc, pMarkup, AAction.ActionTypeEnu.URI, weblink.Url);
        }

        private static void CreateOrUpdateProjectDocumentLink(Document pDoc, IMarkup pMarkup)
        {
            Page page1 = pDoc.Pages[0];

            // Project document paths also become URI actions, so a path that starts with the
            // studio prefix takes the EditDMS route in SetupAction.
            if (!(pMarkup.Links.FirstOrDefault() is ProjectDocumentLink link))
                return; // Don't know how to import markups with this type.

            CreateOrUpdateHyperLink(pDoc, pMarkup, AAction.ActionTypeEnu.URI, link.Path);
        }

        private static void CreateOrUpdateSheetLink(Document pDoc, IMarkup pMarkup)
        {
            if (!(pMarkup.Links.FirstOrDefault() is SheetLink link))
                return; // Don't know how to import markups with this type.

            string actionLinkPath = $"SheetLink://{link.SheetNumber}";

            CreateOrUpdateHyperLink(pDoc, pMarkup, AAction.ActionTypeEnu.SheetLink, actionLinkPath);
        }

        private static void CreateOrUpdateHyperLink(
            Document pDoc,
            IMarkup pMarkup,
            AAction.ActionTypeEnu pActionType,
            string pLinkPath
        )
        {
            Page        page1      = pDoc.Pages[0];
            string      nameID     = pMarkup.Guid;
            AnnotationHyperlink link1 = null;
            Annotation  annotation = page1.Annotations.Find(nameID);

            // An annotation with this NameID but of another kind is deleted so that a hyperlink
            // can take its place under the same Guid.
            if (annotation != null && !(annotation is AnnotationHyperlink))
            {
                page1.Annotations.Delete(annotation, false);
                annotation = null;
            }

            link1 = annotation as AnnotationHyperlink;

            if (link1 == null)
            {
                // The new hyperlink receives the markup Guid as its NameID so that later syncs and
                // removals can find it.
                link1                 = page1.Annotations.Add(AnnotationTypeEnu.Hyperlink, null) as AnnotationHyperlink;
                link1.NameID          = nameID;
            }
            else
            {
                // An existing hyperlink is reused, keeping its NameID, and Edit is called before
                // its action, rectangle and style are reassigned.
                link1.Edit();
            }

            SetupAction(link1, pActionType, pLinkPath);

            // The rectangle is recomputed on every sync, so a moved markup moves its hyperlink.
            BBRectangleF bbRectangleF = ApplyReversePageRotationForMarkup(page1, pMarkup);

            link1.RectangleF = bbRectangleF;

            link1.BorderWidth   = 0.01f;
            link1.BorderStyle   = Annotation.BorderStyleEnu.Dot;
            // Substring drops the leading '#', and the remaining six hex digits are parsed in base
            // 16 into 0xCEE4F9.
            link1.Color         = new BBColor(Convert.ToUInt32("#CEE4F9".Substring(1), 16));

            // Rebuild runs after every property above has been set.
            link1.Rebuild();
        }

        private static BBRectangleF ApplyReversePageRotationForMarkup(Page page, IMarkup markup)
        {
            // The returned array is indexed by PdfBoundingBoxOrder and passed to FromLTRB in the
            // order left, bottom, right, top.
            var boundingBox = PdfScreenSpaceTranslationService.GetPdfSpaceBoundingBox(page, markup);
            return BBRectangleF.FromLTRB(
                boundingBox[(int)PdfBoundingBoxOrder.Left],
                boundingBox[(int)PdfBoundingBoxOrder.Bottom],
                boundingBox[(int)PdfBoundingBoxOrder.Right],
                boundingBox[(int)PdfBoundingBoxOrder.Top]
            );
        }

        private static void SetupAction
        (
            AnnotationHyperlink hyperlink,
            AAction.ActionTypeEnu pActionType,
            string pLinkPath
        )
        {
            // A new action is always created here; it is used only when the hyperlink has no
            // reusable action, and otherwise it is deleted below.
            AAction action = AAction.CreateAction(hyperlink.Document, pActionType);

            if (hyperlink.ActionClick != null)
            {
                // An existing click action of a different class is deleted, so a hyperlink can
                // switch between URI and sheet link actions.
                if (hyperlink.ActionClick.GetType() != action?.GetType())
                {
                    hyperlink.ActionClick.Delete();
                    hyperlink.ActionClick = null;
                }
            }
            
            AAction actionClick = hyperlink.ActionClick;
            if (actionClick == null)
            {
                actionClick = action;
            }
            else
            {
                action?.Delete();
            }

            // Only sheet link and URI actions receive the path; an action of any other class is
            // kept without being edited.
            switch (actionClick)
            {
                case ActionSheetLink actionSheetLink:
                    actionSheetLink.Edit(pLinkPath);
                    break;
                case ActionURI actionURI:
                    if (pLinkPath.StartsWith(STUDIO_LINK_PATH))
                    {
                        actionURI.EditDMS(pLinkPath, pLinkPath);
                    }
                    else
                    {
                        actionURI.Edit(pLinkPath);
                    }

                    break;
            }

            // The action is assigned only when the hyperlink had none, which is the case in which
            // the newly created action was kept.
            if (hyperlink.ActionClick == null)
                hyperlink.ActionClick = actionClick;
        }
    }
}
