/*
 * Static helpers that unwrap PDF objects and create or rewire annotations through one entry point.
 * Each unwrap helper returns null when the object is not of the expected PDF type.
 * GetGroupMarkupNames recurses through arrays so that nested groups flatten into one list of
 * names. Both creation methods first hand the page to SetFirstPageIfNew and then build annotations
 * from markup blobs. The grouped variant rebuilds reply links once per annotation before any is
 * placed, and again after each one is added to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Annotations;
using DradeZa.StructureTree;
using DradeZa.Util;
using DradeZa.Rendering;
using DradeZa.Actions;

namespace DradeZa
{
    public class StudioRendererAPI
    {

        /// <summary>
        /// Returns null for anything that is not a PDFName, and also for null input, because the
        /// `is` test is false for null.
        /// </summary>
        public static string GetPDFNameValue(PDFObject pNameObject)
        {
            if (pNameObject is PDFName) 
            {
                return (pNameObject as PDFName).Value;
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetPDFNameValue: null comes back for null input or for any object that
        /// is not a PDFString.
        /// </summary>
        public static string GetPDFStringValue(PDFObject pStringObject)
        {
            if (pStringObject is PDFString)
            {
                return (pStringObject as PDFString).Value;
            }
            return null;
        }

        /// <summary>
        /// ToList copies the array's elements into a new list. A non-array gives null, not an empty
        /// list, so callers must check before iterating.
        /// </summary>
        public static List<PDFObject> GetObjectsFromPDFArray(PDFObject pArrayObject)
        {
            if (pArrayObject is PDFArray)
            {
                return (pArrayObject as PDFArray).ToList();
            }
            return null;            
        }

        public static Annotation FindAnnotationOnPageFromXref(Page pPage, PDFXRefPtr pXrefPtr)
        {
            return pPage.FindAnnotationFromXref(pXrefPtr);
        }
       
        public static PDFDictionary GetDictionaryFromMarkup(AnnotationMarkup pMarkup)
        {
            // The markup is reached through its DocObject base to return the dictionary behind it.
            return (pMarkup as DocObject).GetData();
        }

        public static void BuildReplyToForMarkup(AnnotationMarkup pMarkup)
        {
            pMarkup.RebuildReplyTo();
        }


        public static void BuildNestedGroupStructureForMarkup(AnnotationMarkup pMarkup)
        {
            pMarkup.BuildNestedGroupStructure();
        }


        public static void ProcessStatusPropertiesUpdate(AnnotationMarkup pParent, AnnotationText pStatus)
        {
            // Only the state model and state are taken from the status annotation; the last two
            // arguments are fixed at null and true.
            pParent.ProcessStatusPropertiesUpdate(pStatus.StateModel, pStatus.State, null, true);
        }
        
        /// <summary>
        /// The annotation is first created from the blob, and then its data is replaced by a
        /// dictionary parsed from the same blob. If the type name does not produce an
        /// AnnotationMarkup, SetData is skipped and the annotation is returned as created.
        /// </summary>
        public static Annotation CreateAnnotationFromBlob(Document pDoc, Page pPage, string pMarkupBlob, string pAnnotationTypeName)
        {
            // Same first step as CreateGroupedAnnotationFromBlobs, done before any annotation
            // exists for the page.
            pDoc.Documents.SetFirstPageIfNew(pPage);
            Annotation newAnnot = Annotation.CreateNew(pDoc, pPage, pAnnotationTypeName, pMarkupBlob, false, true);
            AnnotationMarkup newMarkup = newAnnot as AnnotationMarkup;


            PDFDictionary annotDict = new PDFDictionary(new PDFBlock(pMarkupBlob));
            newMarkup?.SetData(annotDict);
            
            
            return newAnnot;
        }

        /// <summary>
        /// Depth-first flatten: an array contributes the names of all its elements in order, a name
        /// contributes itself, and any other object, null included, contributes nothing. Example: [
        /// /A [ /B /C ] 5 ] yields A, B, C.
        /// </summary>
        public static List<string> GetGroupMarkupNames(PDFObject pGroupNestingResult)
        {
            List<string> names = new List<string>();
            if (pGroupNestingResult is PDFArray)
            {
                List<PDFObject> objs = GetObjectsFromPDFArray(pGroupNestingResult);
                foreach( PDFObject obj in objs)
                {
                    List<string> childNames = GetGroupMarkupNames(obj);
                    foreach( string childName in childNames)
                    {
                        names.Add(childName);
                    }
                }
            }
            else  if ( pGroupNestingResult is PDFName)
            {
                names.Add(GetPDFNameValue(pGroupNestingResult));
            }
            return names;
        }
        public static List<Annotation> CreateGroupedAnnotationFromBlobs(Document pDoc, Page pPage, List<string> pMarkupBlobs, List<string> pAnnotationTypeNames)
        {
            pDoc.Documents.SetFirstPageIfNew(pPage);

            // Blobs and type names are paired by index, so a count mismatch is rejected before
            // anything is created.
            if (pMarkupBlobs.Count != pAnnotationTypeNames.Count )
            {
                throw new Exception("Number of MarkupBlobs did not match Number of AnnotationTypes in CreateGroupedAnnotationFromBlobs");
            }

            List<Annotation> annots= new List<Annotation>();
            // First pass: create each annotation, rebuild its reply links and rebuild it, without
            // adding it to the page yet.
            for (int markupIndex = 0; markupIndex < pMarkupBlobs.Count; ++markupIndex )
            {
                Annotation newAnnot = Annotation.CreateNew(pDoc, pPage, pAnnotationTypeNames[markupIndex], pMarkupBlobs[markupIndex], false, true);
                AnnotationMarkup newMarkup = newAnnot as AnnotationMarkup;

                if (newMarkup != null)
                {
                    newMarkup.RebuildReplyTo();
                }

                newAnnot.Rebuild(false);

                annots.Add(newAnnot);

            }
            // Second pass: add each annotation to the page in list order, then rebuild its reply
            // links again. By then it and every earlier member of the group are on the page.
            foreach( Annotation annot in annots)
            {
                AnnotationMarkup markup = annot as AnnotationMarkup;
                pPage.AddAnnotation(annot);
                if (markup != null)
                {
                    markup.RebuildReplyTo();
                }
            }

             
            return annots;
        }
    }
}
