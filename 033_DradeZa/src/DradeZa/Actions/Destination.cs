using System;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Actions
{
    /// <summary>
    /// Represents a Page view destination.
    /// </summary>
    public class Destination
    {
        /// <summary>
        /// Specifies how the page is displayed when the destination is visited.
        /// </summary>
        public enum DestinationTypeEnu
        {
            /// <summary>
            /// Display the page at coordinates (left, top), with the zoom factor zoom.
            /// </summary>
            XYZ,
            /// <summary>
            /// Fit the page completely in the window
            /// </summary>
            Fit,
            /// <summary>
            /// Fit the width of the page to the window
            /// </summary>
            FitH,
            /// <summary>
            /// Fit the height of the page to the window
            /// </summary>
            FitV,
            /// <summary>
            /// Fit the specified rectangle to the window
            /// </summary>
            FitR,
            /// <summary>
            /// Fit the page bounding box to the window 
            /// </summary>
            FitB,
            /// <summary>
            /// Fit the width of the page's bounding box to the window
            /// </summary>
            FitBH,
            /// <summary>
            /// Fit height of the page's bounding box to the window
            /// </summary>
            FitBV
        }

        /// <summary>
        /// The wrapped destination array: element 0 is the target page (an indirect page reference
        /// or a page index number), element 1 the fit-type name, and any further elements are the
        /// numeric parameters for that type.
        /// </summary>
        Document mDoc = null;
        PDFArray mArray = null;
        AAction mNextAction = null;
        AAction mParentAction = null;

        /// <summary>
        /// Accepts the three forms a destination can take. An array is wrapped directly, a
        /// dictionary is read as a goto action, and a string or name is looked up among the named
        /// destinations. Any other object falls through with an empty name.
        /// </summary>
        internal static Destination ParseForDocument(Document doc, PDFObject pProp)
        {
            if (pProp is PDFArray)
            {
                return new Destination(doc, pProp as PDFArray);
            }
            else if (pProp is PDFDictionary)
            {
                // The destination is taken from the goto action, so a chained next action on that
                // dictionary is copied onto the returned destination; otherwise it would be lost
                // to callers that only keep the destination.
                var gotoAction = new ActionGoTo(doc, pProp as PDFDictionary);
                var nextAction = gotoAction.Next;
                if (nextAction != null)
                {
                    gotoAction.Destination.SetNextAction(nextAction);
                }
                return gotoAction.Destination;
            }
            else
            {
                string name = "";
                if (pProp is PDFString)
                {
                    // A string is decoded as a text string before lookup, so encoded names compare
                    // by their text value rather than their raw bytes.
                    name = (new PDFTextString(pProp as PDFString)).Value;
                }
                else if (pProp is PDFName)
                {
                    name = (pProp as PDFName).Value;
                }

                // The lookup result is returned without checks, so a name with no matching entry
                // gives whatever the catalog returns for a missing name.
                return doc.DocCatalog.GetNamedDestination(name);
            }
        }

        /// <summary>
        /// Builds a destination that targets a page by index number rather than by page object
        /// reference, as used for targets in another document. Unknown enum values fall back to
        /// "Fit", because the default label shares the Fit case.
        /// </summary>
        internal static PDFArray ToPDFArrayForPageIndex(
            int pIndex,
            DestinationTypeEnu destType,
            float[] parameters)
        {
            PDFArray retArray = new PDFArray();

            retArray.Add(pIndex);

            String type = null;
            switch (destType)
            {
                case DestinationTypeEnu.XYZ:
                    type = "XYZ";
                    break;
                default:
                case DestinationTypeEnu.Fit:
                    type = "Fit";
                    break;
                case DestinationTypeEnu.FitH:
                    type = "FitH";
                    break;
                case DestinationTypeEnu.FitV:
                    type = "FitV";
                    break;
                case DestinationTypeEnu.FitR:
                    type = "FitR";
                    break;
                case DestinationTypeEnu.FitB:
                    type = "FitB";
                    break;
                case DestinationTypeEnu.FitBH:
                    type = "FitBH";
                    break;
                case DestinationTypeEnu.FitBV:
                    type = "FitBV";
                    break;
            }
            retArray.Add(new PDFName(type, false));

            // A null parameter list leaves a two-element array. The count is not checked against
            // the fit type, so the caller must supply the right number, for example three for XYZ
            // (left, top, zoom) or four for FitR.
            if (parameters != null)
            {
                foreach (float parameter in parameters)
                {
                    // The cast has no effect; each value is added as given.
                    float param = (float)parameter;
                    retArray.Add(param);
                }
            }

            return retArray;
        }

        /// <summary>
        /// Create a PDF array representing a destination based on page and type.
        /// If the target document is the same as the source document, a reference
        /// to the page object is used. If the target document is different, the
        /// page index is used.
        /// </summary>
        internal static PDFArray ToPDFArrayForPage(
            Document pDoc,
            Page page,
            DestinationTypeEnu destType,
            float[] parameters)
        {
            var retArray = new PDFArray();
            
            // A page in the same document is referenced by its page object. A page in a different
            // document can only be addressed by its index, because an object reference would point
            // into the wrong document.
            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }


            string type = null;
            switch (destType)
            {
                case DestinationTypeEnu.XYZ:
                    type = "XYZ";
                    break;
                default:
                case DestinationTypeEnu.Fit:
                    type = "Fit";
                    break;
                case DestinationTypeEnu.FitH:
                    type = "FitH";
                    break;
                case DestinationTypeEnu.FitV:
                    type = "FitV";
                    break;
                case DestinationTypeEnu.FitR:
                    type = "FitR";
                    break;
                case DestinationTypeEnu.FitB:
                    type = "FitB";
                    break;
                case DestinationTypeEnu.FitBH:
                    type = "FitBH";
                    break;
                case DestinationTypeEnu.FitBV:
                    type = "FitBV";
                    break;
            }
            retArray.Add(new PDFName(type, false));

            if (parameters != null)
            {
                foreach (float parameter in parameters)
                {
                    float param = (float)parameter;
                    retArray.Add(param);
                }
            }

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageFit(Document pDoc, Page page)
        {
            PDFArray retArray = new PDFArray();

            if(pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("Fit", false));

            return retArray;
        }

        /// <summary>
        /// The document argument is not used here; the index is written as given, with no range
        /// check.
        /// </summary>
        internal static PDFArray ToPDFArrayForPageFit(Document pDoc, int pIndex)
        {
            PDFArray retArray = new PDFArray();

            retArray.Add(pIndex);
            retArray.Add(new PDFName("Fit", false));

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageLocation(Document pDoc, Page page, float left, float top, float zoom)
        {
            PDFArray retArray = new PDFArray();

            if(pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("XYZ", false));
            retArray.Add(new PDFNumber(left));
            retArray.Add(new PDFNumber(top));
            retArray.Add(new PDFNumber(zoom));

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageLocation(Document pDoc, Page page)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("XYZ", false));
            // The three nulls leave left, top and zoom unspecified, so the viewer keeps its
            // current position and zoom for each of them.
            retArray.Add(PDFNull.PDF_NULL);
            retArray.Add(PDFNull.PDF_NULL);
            retArray.Add(PDFNull.PDF_NULL);

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageWidth(Document pDoc, Page page, float top)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("FitH", false));
            retArray.Add(new PDFNumber(top));

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageLeft(Document pDoc, Page page, float left)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("FitV", false));
            retArray.Add(new PDFNumber(left));

            return retArray;
        }

        /// <summary>
        /// FitR expects the order left, bottom, right, top, which is why the rectangle's sides are
        /// written in that order and not in RectangleF's (x, y, width, height) layout.
        /// </summary>
        internal static PDFArray ToPDFArrayForPageRect(Document pDoc, Page page, System.Drawing.RectangleF rect)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("FitR", false));
            retArray.Add(new PDFNumber(rect.Left));
            retArray.Add(new PDFNumber(rect.Bottom));
            retArray.Add(new PDFNumber(rect.Right));
            retArray.Add(new PDFNumber(rect.Top));

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageBounding(Document pDoc, Page page)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }
            retArray.Add(new PDFName("FitB", false));

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageBoundingTop(Document pDoc, Page page, float top)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("FitBH", false));
            retArray.Add(new PDFNumber(top));

            return retArray;
        }

        internal static PDFArray ToPDFArrayForPageBoundingLeft(Document pDoc, Page page, float left)
        {
            PDFArray retArray = new PDFArray();

            if (pDoc == page.Document)
            {
                retArray.Add(page.PDFObject);
            }
            else
            {
                retArray.Add(page.Index);
            }

            retArray.Add(new PDFName("FitBV", false));
            retArray.Add(new PDFNumber(left));

            return retArray;
        }

        /// <summary>
        /// The array is kept by reference, not copied, so edits made through other holders of the
        /// same array show up here too.
        /// </summary>
        internal Destination(Document pDoc, PDFArray pArray)
        {
            mDoc = pDoc;
            mArray = pArray;
            mNextAction = null;
            mParentAction = null;
        }

        internal void SetNextAction(AAction action)
        {
            mNextAction = action;
        }

        internal void SetParentAction(AAction action)
        {
            mParentAction = action;
        }

        /// <summary>
        /// Gets the parent action of this destination.
        /// This will be null unless this destination is the target of a goto action.
        /// </summary>
        public AAction ParentAction
        {
            get
            {
                return mParentAction;
            }
        }

        /// <summary>
        /// In addition to goto destinations, you can specify a next action to be
        /// executed in conjunction with the page destination. In that case, a "standard goto" action
        /// results with the next action executed immediately after the page is
        /// moved into view.
        /// </summary>
        public AAction NextAction
        {
            get
            {
                return mNextAction;
            }
        }


        /// <summary>
        /// Gets the page that the destinations points to.
        /// Returns null if the destination page is broken or is not set.
        /// </summary>
        public Page Page
        {
            get
            {
                if (mDoc.DocCatalog != null)
                {
                    // Element 0 is read without a length check, so an empty array throws here
                    // instead of returning null.
                    PDFObject targetObj = mArray[0];
                    if(targetObj is PDFXRefPtr)
                    {
                        return mDoc.DocCatalog.Pages.GetPage(targetObj as PDFXRefPtr);
                    }
                    else if(targetObj is PDFNumber)
                    {
                        var index = (targetObj as PDFNumber).ValueInt;
                        // An out-of-range index counts as a missing page, so IsBroken reports true
                        // for it.
                        if(index >= 0 && index < mDoc.DocCatalog.Pages.Count)
                        {
                            return mDoc.DocCatalog.Pages[index];
                        }
                    }

                }
                return null;
            }
        }

        /// <summary>
        /// Gets the target page index when the target is given as a page number,
        /// otherwise returns 0.
        /// </summary>
        public int TargetPageIndex
        {
            // 0 is also returned for a page given by reference and for a document with no catalog,
            // so a result of 0 cannot be told apart from a real first-page index.
            get
            {
                if (mDoc.DocCatalog != null)
                {
                    PDFObject targetObj = mArray[0];
                    if ((targetObj is PDFNumber))
                    {
                        int retIndex = (targetObj as PDFNumber).ValueInt;
                        return retIndex;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Determines the target page index of a destination array.
        /// If index is not in document, or array is XPptr to diffrent document,
        /// returns -1.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="array"></param>
        /// <returns></returns>
        internal static int GetPageIndexForDestinationArray(Document doc, PDFArray array)
        {
            // Returns -1 for a null document, a null or empty array, a missing catalog, a
            // reference that is not a page of this document, or an index outside 0 to Count-1.
            if (doc != null && array != null 
                && array.Length > 0
                && doc.DocCatalog != null)
            {
                var target = array[0];

                if (target is PDFXRefPtr)
                {
                    var toPage = doc.DocCatalog.Pages.GetPage(target as PDFXRefPtr);
                    if(toPage != null)
                    {
                        return toPage.Index;
                    }
                }
                else if(target is PDFNumber)
                {
                    var index = (target as PDFNumber).ValueInt;
                    if(index >= 0 && index < doc.DocCatalog.Pages.Count)
                    {
                        return index;
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// The document this destination resides in
        /// </summary>
        public Document Document
        {
            get
            {
                return mDoc;
            }
        }

        /// <summary>
        /// Determines how the page will be displayed When
        /// this destination is visited
        /// </summary>
        public DestinationTypeEnu DesintationType
        {
            get
            {
                // A missing or non-name element 1 makes destType null and throws on .Value. An
                // unrecognised name maps to Fit, the same fallback the array builders use.
                PDFName destType = this.mArray[1] as PDFName;

                switch (destType.Value)
                {
                    case "XYZ":
                        return DestinationTypeEnu.XYZ;
                    case "Fit":
                        return DestinationTypeEnu.Fit;
                    case "FitH":
                        return DestinationTypeEnu.FitH;
                    case "FitV":
                        return DestinationTypeEnu.FitV;
                    case "FitR":
                        return DestinationTypeEnu.FitR;
                    case "FitB":
                        return DestinationTypeEnu.FitB;
                    case "FitBH":
                        return DestinationTypeEnu.FitBH;
                    case "FitBV":
                        return DestinationTypeEnu.FitBV;
                    default:
                        return DestinationTypeEnu.Fit;

                }
            }
        }

        /// <summary>
        /// Returns a string description of how the page will be displayed when this
        /// destination is visited
        /// </summary>
        public string ZoomDescription
        {
            get
            {
                var desintationType = this.DesintationType;
                switch (desintationType)
                {
                    case DestinationTypeEnu.XYZ:
                        return Mirilix.Properties.Resources.FitLocationAndZoom;
                    case DestinationTypeEnu.FitH:
                        return Mirilix.Properties.Resources.StrFitWidth;
                    case DestinationTypeEnu.FitV:
                        return Mirilix.Properties.Resources.StrFitHeight;
                    case DestinationTypeEnu.FitR:
                        return Mirilix.Properties.Resources.StrSnapshotView;
                    case DestinationTypeEnu.FitB:
                        return Mirilix.Properties.Resources.FitBox;
                    case DestinationTypeEnu.FitBH:
                        return Mirilix.Properties.Resources.FitBoxHorizontal;
                    case DestinationTypeEnu.FitBV:
                        return Mirilix.Properties.Resources.FitBoxVertical;
                    // Fit and any unmapped type share the fit-page description.
                    default:
                        return Mirilix.Properties.Resources.FitPage;
                }
            }
        }

        /// <summary>
        /// Returns an array of required parameters, specific to the DesintationType
        /// Null objects are returned as -1
        /// </summary>
        public float[] Params
        {
            get
            {
                if (this.mArray.Length < 3)
                {
                    return null;
                }

                // Parameters start at element 2, so the result has Length - 2 entries. For
                // example, [page /XYZ 10 20 null] gives {10, 20, -1}.
                float[] outArr = new float[this.mArray.Length - 2];

                for (int i = 2; i < mArray.Length; i++)
                {
                    if (this.mArray[i] is PDFNumber)
                    {
                        outArr[i - 2] = (this.mArray[i] as PDFNumber).ValueFloat;
                    }
                    else
                    {
                        // A null or non-numeric entry becomes -1, which cannot be told apart from
                        // a real value of -1. Use ParamsNullable when that matters.
                        outArr[i - 2] = -1;
                    }
                }

                return outArr;
            }
        }

        /// <summary>
        /// Returns an array of required parameters, specific to the DesintationType
        /// Null objects are returned as null
        /// </summary>
        public float?[] ParamsNullable
        {
            get
            {
                if (this.mArray.Length < 3)
                {
                    return null;
                }

                float?[] outArr = new float?[this.mArray.Length - 2];

                for (int i = 2; i < mArray.Length; i++)
                {
                    if (this.mArray[i] is PDFNumber)
                    {
                        outArr[i - 2] = (this.mArray[i] as PDFNumber).ValueFloat;
                    }
                    else
                    {
                        outArr[i - 2] = null;
                    }
                }

                return outArr;
            }
        }

        /// <summary>
        /// Determines if the destination page is missing
        /// </summary>
        public bool IsBroken
        {
            get
            {
                return Page == null;
            }
        }

    }
}
