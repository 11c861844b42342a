using DradeZa.Annotations;
using DradeZa.PDFTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa
{
    /// <summary>
    /// The StudioRendererAPI class exists solely to provide api functions for external tool consumption, to support things like SnapshotEngine.
    /// </summary>
    public class StudioRendererAPI
    {
        /// <summary>
        /// Expose static PDFName protected GetValue method.
        /// </summary>
        /// <param name="pNameObject"> name object </param>
        /// <returns> the string representation of the name </returns>
        public static string GetPDFNameValue(PDFObject pNameObject)
        {
            // Returns null for any object that is not a name, including null input, so callers can
            // probe an unknown object without a type check.
            if (pNameObject is PDFName)
            {
                return (pNameObject as PDFName).Value;
            }
            return null;
        }

        /// <summary>
        /// Expose static PDFString protected GetValue method.
        /// </summary>
        /// <param name="pStringObject"> string object </param>
        /// <returns> the actual UTF normalized string representation that is held by the string object </returns>
        public static string GetPDFStringValue(PDFObject pStringObject)
        {
            // Returns null for anything that is not a string object; null input also yields null.
            if (pStringObject is PDFString)
            {
                return (pStringObject as PDFString).Value;
            }
            return null;
        }

        /// <summary>
        /// Expose static PDFArray protected GetValue method.
        /// </summary>
        /// <param name="pArrayObject"> array object </param>
        /// <returns> a list of the pdf objects contained within the pdf array </returns>
        public static List<PDFObject> GetObjectsFromPDFArray(PDFObject pArrayObject)
        {
            // ToList gives the caller its own list, so adding to or removing from it does not
            // change the array itself.
            if (pArrayObject is PDFArray)
            {
                return (pArrayObject as PDFArray).ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns an annotation from the specified page matching the XRef pointer.
        /// </summary>
        /// <param name="pPage"> page </param>
        /// <param name="pXrefPtr"> ptr </param>
        /// <returns> the discovered annotation or null </returns>
        public static Annotation FindAnnotationOnPageFromXref(Page pPage, PDFXRefPtr pXrefPtr)
        {
            // Only the annotations of the given page are searched; an annotation that lives on
            // another page is not found.
            return pPage.Annotations.Find(pXrefPtr);
        }

        /// <summary>
        /// Returns the name of the markup that the named markup on the page is in reply to (its
        /// parent), or null when the markup is not found or has no parent.
        /// </summary>
        /// <param name="pMarkupName"> The name of the markup </param>
        /// <param name="pPage"> page </param>
        /// <returns> the parent's name or null </returns>
        public static string FindParentName(string pMarkupName, Page pPage)
        {
            AnnotationMarkup markup = pPage.Annotations.Find(pMarkupName) as AnnotationMarkup;
            return markup?.InReplyTo?.NameID;
        }

        /// <summary>
        /// Expose the markup dict from an annotation markup.
        /// </summary>
        /// <param name="pMarkup"> The annotation markup </param>
        /// <returns> The markup dict </returns>
        public static PDFDictionary GetDictionaryFromMarkup(AnnotationMarkup pMarkup)
        {
            return pMarkup.Dict;
        }

        /// <summary>
        /// Expose the method to build the reply structure for an annotation markup.
        /// </summary>
        /// <param name="pMarkup"> The annotation markup </param>
        public static void BuildReplyToForMarkup(AnnotationMarkup pMarkup)
        {
            pMarkup.BuildReplyStructure();
        }

        /// <summary>
        /// Expose the method to build the group ext structure for an annotation markup.
        /// </summary>
        /// <param name="pMarkup"> The annotation markup </param>
        public static void BuildNestedGroupStructureForMarkup(AnnotationMarkup pMarkup)
        {
            pMarkup.BuildNestedGroupStructure();
        }

        /// <summary>
        /// Use the annotationText instance to process status properties update.
        /// </summary>
        /// <param name="pParent"> The AnnotationMarkup to update with the status </param>
        /// <param name="pStatus"> The AnnotationText that holds the latest status </param>
        public static void ProcessStatusPropertiesUpdate(AnnotationMarkup pParent, AnnotationText pStatus)
        {
            // The status model and state come from the text annotation; the markup only receives
            // the update.
            pParent.ProcessStatusPropertiesUpdate( pStatus.StateModel, pStatus.State, true );
        }

        /// <summary>
        /// Create an annotation on the specified document from the json blob.
        /// This annotation is not added to the page, and has not had it's structure built (as ext, reply to, popup).
        /// </summary>
        /// <param name="pDoc"> The document where the annotation will be attached. </param>
        /// <param name="pPage"> The page to create the markup on </param>
        /// <param name="pMarkupBlob"> The markup json blob </param>
        /// <param name="pAnnotationTypeName"> The annotation type name. </param>
        /// <returns> An annotation markup </returns>
        public static Annotation CreateAnnotationFromBlob(Document pDoc, Page pPage, string pMarkupBlob, string pAnnotationTypeName) 
        {
            // The before-add hook runs first, ahead of creating the annotation, so it sees the
            // page as it is before the new markup exists.
            pDoc.Documents.DoAnnotationBeforeAdd(pPage);
            // Only a markup annotation gets SetData below; any other annotation is returned as
            // created.
            Annotation annotation = Annotation.CreateAnnotation(pDoc, pPage, pAnnotationTypeName, pMarkupBlob, false, true);
            // The blob is parsed a second time here; if it is not a dictionary the cast gives
            // null, which is passed on to SetData.
            PDFDictionary preparsedMarkupBlob = PDFObject.ParseData(pMarkupBlob) as PDFDictionary;
            (annotation as AnnotationMarkup)?.SetData(preparsedMarkupBlob);
            return annotation;
        }

        /// <summary>
        /// Use when you want to set the dictionary over a markup
        /// You will most likely also need to call BuildReplyToForMarkup and BuildNestedGroupStructureForMarkup as well as rebuild
        /// </summary>
        public static AnnotationMarkup SetAnnotationMarkupDictionary( AnnotationMarkup annM, string dictionary )
        {
            // The order matters: data first, then the reply and group structures built from that
            // data, then Rebuild so the appearance reflects all of it.
            annM.SetData( PDFObject.ParseData( dictionary ) as PDFDictionary );
            annM.BuildReplyStructure();
            annM.BuildNestedGroupStructure();
            annM.Rebuild();
            return annM;
        }

        /// <summary>
        /// The name (NM) that a markup dictionary blob carries, or null when it has none. The script command
        /// RebuildMarkup (136 SCmdRebuildMarkup) finds the markup on the page by this name before passing the same blob
        /// to SetAnnotationMarkupDictionary.
        /// </summary>
        public static string GetMarkupName( string dictionary )
        {
            PDFDictionary dict = PDFObject.ParseData( dictionary ) as PDFDictionary;
            return dict == null ? null : GetPDFStringValue( dict[Annotation.KEY_NM] );
        }

        /// <summary>
        /// Open a document without registration. Similar to Document.OpenTemp()
        /// </summary>
        public static Document OpenWithoutStampReg( string pFilename, Documents pDocuments, bool pIsTemp )
        {
            Document document = new Document( pDocuments, pFilename, false, false, pIsTemp, false );
            document.Initialize();
            return document;
        }

        /// <summary>
        /// Expose the getter for grouped markup names
        /// </summary>
        /// <param name="pGroupNestingResult"> The group nesting structure </param>
        /// <returns>A list of markup names</returns>
        public static List<string> GetGroupMarkupNames(PDFObject pGroupNestingResult)
        {
            // Flattens a nested structure of arrays and names depth first; other object types add
            // nothing, so null input gives an empty list.
            List<string> rNames = new List<string>();
            if (pGroupNestingResult is PDFArray)
            {
                // Each element recurses, so arrays nested at any depth are walked, and names keep
                // their order of appearance.
                foreach (PDFObject childObject in GetObjectsFromPDFArray(pGroupNestingResult))
                {
                    foreach (string name in GetGroupMarkupNames(childObject))
                    {
                        rNames.Add(name);
                    }
                }
            }
            else if (pGroupNestingResult is PDFName)
            {
                rNames.Add(GetPDFNameValue(pGroupNestingResult));
            }

            return rNames;
        }

        /// <summary>
        /// Create grouped annotations from blobs
        /// </summary>
        public static List<Annotation> CreateGroupedAnnotationFromBlobs(Document pDoc, Page pPage, List<string> pMarkupBlobs, List<string> pAnnotationTypeNames)
        {
            // The hook runs before the count check, so it still runs when the check then throws.
            pDoc.Documents.DoAnnotationBeforeAdd( pPage );
            if (pMarkupBlobs.Count != pAnnotationTypeNames.Count)
            {
                throw new Exception("Number of MarkupBlobs did not match Number of AnnotationTypes in CreateGroupedAnnotationFromBlobs");
            }
            var markups = new List<Annotation>();
            for (int i = 0; i < pMarkupBlobs.Count; i++)
            {
                // Each blob pairs with the type name at the same index.
                Annotation annotation = Annotation.CreateAnnotation(pDoc, pPage, pAnnotationTypeNames[i], pMarkupBlobs[i], false, true);
                AnnotationMarkup annotationMarkup = annotation as AnnotationMarkup;
                if (annotationMarkup != null)
                {
                    annotationMarkup.BuildReplyStructure();
                }
                // Rebuild runs on every created annotation, including ones that are not markups.
                annotation.Rebuild(false, true);
                markups.Add(annotation);
            }

            // Page insertion happens only after all annotations are built, so every member exists
            // before any joins the page.
            foreach (Annotation child in markups)
            {
                pPage.Annotations.Add(child);
                // The reply structure is built again once the annotation sits on the page.
                (child as AnnotationMarkup)?.BuildReplyStructure();
            }

            return markups;
        }
    }
}
