/*
 * Wraps a PDF destination array whose first element names the target page, either as an object
 * pointer to the page or as a plain integer index, and whose second element is a fit-type name
 * followed by numeric parameters. The static builders create such arrays, and FromPDFObject
 * resolves an existing object that is an array, a GoTo action dictionary or a named-destination
 * string or name. The instance properties read the page, type and parameters back out of the
 * array. RedirectPage rewrites the page element in place. The array is held without copying, so
 * the builders, the getters and RedirectPage all work on the same object that is stored in the
 * file.
 */
using System;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using Mirilix.Core.Graphics;

namespace DradeZa.Actions
{
    public class Destination
    {
        /// <summary>
        /// Fit-type names as they appear in the second element of the array. DesintationType
        /// matches them case-sensitively, and each one corresponds to the enum member of the same
        /// name.
        /// </summary>
        internal const string DESTINATION_FORMAT_XYZ = "XYZ";
        internal const string DESTINATION_FORMAT_FIT = "Fit";
        internal const string DESTINATION_FORMAT_FITH = "FitH";
        internal const string DESTINATION_FORMAT_FITV = "FitV";
        internal const string DESTINATION_FORMAT_FITR = "FitR";
        internal const string DESTINATION_FORMAT_FITB = "FitB";
        internal const string DESTINATION_FORMAT_FITBH = "FitBH";
        internal const string DESTINATION_FORMAT_FITBV = "FitBV";

        /// <summary>
        /// Each member maps to the constant of the same name in the CreateRawDestination switches
        /// and back again in DesintationType.
        /// </summary>
        public enum DestinationTypeEnu
        {
            XYZ,
            Fit,
            FitH,
            FitV,
            FitR,
            FitB,
            FitBH,
            FitBV
        }

        /// <summary>
        /// Document used to resolve the page element through its catalog and to mark the parent
        /// action as edited in RedirectPage.
        /// </summary>
        private Document m_oDoc;
        /// <summary>
        /// Backing array, shared rather than copied: element 0 is the page, element 1 the fit name,
        /// and elements 2 and up are the parameters that Params and ParamsNullable read.
        /// </summary>
        private PDFTypes.PDFArray m_oArray;
        /// <summary>
        /// Stays null unless SetNextAction is called; FromPDFObject does this for destinations
        /// taken from an action dictionary.
        /// </summary>
        private AAction m_oNextAction;
        /// <summary>
        /// Stays null unless SetParentAction is called. While it is null, RedirectPage changes the
        /// array without marking any object as edited.
        /// </summary>
        private AAction m_oParentAction;

        /// <summary>
        /// Instantiates a Destination object from the given Document (document) and PDFObject (pObj)
        /// </summary>
        /// <param name="pDoc">The Document containing the Destination</param>
        /// <param name="pObj">The PDFObject to initialize from</param>
        /// <returns>The instantiated Destination object if pObj is of type PDFArray, PDFDictionary, PDFString, or PDFName otherwise null</returns>
        internal static Destination FromPDFObject(Document pDoc, PDFObject pObj)
        {
            // A bare array is wrapped directly, so later changes through the Destination land in
            // that same array.
            if (pObj is PDFArray)
            {
                return new Destination(pDoc, pObj as PDFArray);
            }
            else if (pObj is PDFDictionary)
            {
                // A dictionary is read as a GoTo action and its own Destination is returned
                // instead of a new one. The action's Next entry is attached to that destination,
                // so a caller holding only the destination can still reach the rest of the chain.
                ActionGoTo _action = new ActionGoTo(pDoc, pObj as PDFDictionary);
                AAction _next = _action.Next;
                if (_next != null) _action.Destination.SetNextAction(_next);
                return _action.Destination;
            }
            else if (pDoc != null)
            {
                // The name starts empty. If pObj is neither a string nor a name, including a null
                // pObj, the catalog lookup still runs, but with that empty name.
                string _name = "";
                if (pObj is PDFString)
                {
                    // Strings are decoded as PDF text strings before the lookup, while names are
                    // used as their raw value.
                    _name = new PDFTextString(pObj as PDFString).Value;
                }
                else if (pObj is PDFName)
                {
                    _name = (pObj as PDFName).Value;
                }
                return pDoc.DocCatalog.GetNamedDestination(_name);
            }

            // Reached only when pObj is not an array or dictionary and there is no document to
            // search for a named destination.
            return null;
        }

        /// <summary>
        /// Builds a destination whose page element is always an integer index, without looking up
        /// any page object. For example, index 3, type XYZ and params {0, 792, 1} give [3 /XYZ 0
        /// 792 1].
        /// </summary>
        internal static PDFArray CreateRawDestination(int pPageIndex, DestinationTypeEnu pType, float[] pParams)
        {
            PDFArray _array = new PDFArray();
            _array.Add(pPageIndex);

            string _destStr = null;
            // The position of the default label does not matter. Fit, and any value outside the
            // listed members, produce the name "Fit".
            switch (pType)
            {
                case DestinationTypeEnu.XYZ:
                    _destStr = DESTINATION_FORMAT_XYZ;
                    break;
                default:
                    _destStr = DESTINATION_FORMAT_FIT;
                    break;
                case DestinationTypeEnu.FitH:
                    _destStr = DESTINATION_FORMAT_FITH;
                    break;
                case DestinationTypeEnu.FitV:
                    _destStr = DESTINATION_FORMAT_FITV;
                    break;
                case DestinationTypeEnu.FitR:
                    _destStr = DESTINATION_FORMAT_FITR;
                    break;
                case DestinationTypeEnu.FitB:
                    _destStr = DESTINATION_FORMAT_FITB;
                    break;
                case DestinationTypeEnu.FitBH:
                    _destStr = DESTINATION_FORMAT_FITBH;
                    break;
                case DestinationTypeEnu.FitBV:
                    _destStr = DESTINATION_FORMAT_FITBV;
                    break;
            }
            _array.Add(new PDFName(_destStr, false));

            // Parameters are appended as given and their count is not checked against the type. A
            // null array yields a destination with only the page and the name.
            if (pParams != null)
            {
                foreach (float _param in pParams)
                {
                    _array.Add(_param);
                }
            }
            return _array;
        }

        /// <summary>
        /// Create simple destination that is not linked to the actual object in the file
        /// </summary>
        /// <param name="pDocument">the target document</param>
        /// <param name="pPageIndex">Index of the page within the document</param>
        /// <param name="pType">Type of destination (XYZ. Fit, etc.)</param>
        /// <param name="pParams">Parameters</param>
        public static Destination CreateRawDestinationObject(Document pDocument, int pPageIndex, DestinationTypeEnu pType, float[] pParams)
        {
            // The returned Destination has no parent action, so a later RedirectPage on it edits
            // only the array.
            PDFArray _array = CreateRawDestination(pPageIndex, pType, pParams);

            return new Destination(pDocument, _array);
        }

        /// <summary>
        /// Same array layout as the index-only overload, but the page element depends on which
        /// document the page belongs to. A page in pSourceDoc is written as its object pointer. A
        /// page from another document is written as its index, because a pointer is only meaningful
        /// inside the page's own document.
        /// </summary>
        internal static PDFArray CreateRawDestination(Document pSourceDoc, Page pPage, DestinationTypeEnu pType, float[] pParams)
        {
            PDFArray _array = new PDFArray();
            // The same same-document test decides the page element in every Page-based builder
            // below.
            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            string _destStr = null;
            // Same mapping as in the index-only overload: unlisted values fall back to "Fit".
            switch (pType)
            {
                case DestinationTypeEnu.XYZ:
                    _destStr = DESTINATION_FORMAT_XYZ;
                    break;
                default:
                    _destStr = DESTINATION_FORMAT_FIT;
                    break;
                case DestinationTypeEnu.FitH:
                    _destStr = DESTINATION_FORMAT_FITH;
                    break;
                case DestinationTypeEnu.FitV:
                    _destStr = DESTINATION_FORMAT_FITV;
                    break;
                case DestinationTypeEnu.FitR:
                    _destStr = DESTINATION_FORMAT_FITR;
                    break;
                case DestinationTypeEnu.FitB:
                    _destStr = DESTINATION_FORMAT_FITB;
                    break;
                case DestinationTypeEnu.FitBH:
                    _destStr = DESTINATION_FORMAT_FITBH;
                    break;
                case DestinationTypeEnu.FitBV:
                    _destStr = DESTINATION_FORMAT_FITBV;
                    break;
            }
            _array.Add(new PDFName(_destStr, false));

            if (pParams != null)
            {
                foreach (float _param in pParams)
                {
                    _array.Add(_param);
                }
            }
            return _array;
        }

        /// <summary>
        /// Produces a two-element Fit destination with no parameters, for example [pointer /Fit] or
        /// [2 /Fit].
        /// </summary>
        internal static PDFArray CreateFitDestination(Document pSourceDoc, Page pPage)
        {
            PDFArray _array = new PDFArray();
            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }
            _array.Add(new PDFName(DESTINATION_FORMAT_FIT, false));

            return _array;
        }

        /// <summary>
        /// Always writes the given index as the page element, whatever document is passed.
        /// </summary>
        internal static PDFArray CreateFitDestination(Document pSourceDoc, int pPageIndex)
        {
            PDFArray _array = new PDFArray();

            _array.Add(pPageIndex);

            _array.Add(new PDFName(DESTINATION_FORMAT_FIT, false));

            return _array;
        }

        /// <summary>
        /// Writes left, top and zoom as three float numbers after the XYZ name, in that order, so
        /// Params returns them as {left, top, zoom}.
        /// </summary>
        internal static PDFArray CreateXYZDestination(Document pSourceDoc, Page pPage, float pLeft, float pTop, float pZoom)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_XYZ, false));

            _array.Add(new PDFNumberFloat(pLeft));
            _array.Add(new PDFNumberFloat(pTop));
            _array.Add(new PDFNumberFloat(pZoom));

            return _array;
        }
        /// <summary>
        /// Public entry point that wraps the XYZ array in a Destination tied to pSourceDoc, with no
        /// parent or next action.
        /// </summary>
        public static Destination CreateXYZDestinationObject(Document pSourceDoc, Page pPage, float pLeft, float pTop, float pZoom)
        {
            PDFArray _array = CreateXYZDestination(pSourceDoc, pPage, pLeft, pTop, pZoom);

            return new Destination(pSourceDoc, _array);
        }

        /// <summary>
        /// All three XYZ parameters are PDF null, which under the PDF standard means the current
        /// left, top and zoom are kept. Params reports each one as -1, and ParamsNullable reports
        /// each one as null.
        /// </summary>
        internal static PDFArray CreateXYZDestination(Document pSourceDoc, Page pPage)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_XYZ, false));

            _array.Add(PDFNull.PDF_NULL);
            _array.Add(PDFNull.PDF_NULL);
            _array.Add(PDFNull.PDF_NULL);

            return _array;
        }

        /// <summary>
        /// FitH takes only the top coordinate as its single parameter.
        /// </summary>
        internal static PDFArray CreateFitHDestination(Document pSourceDoc, Page pPage, float pTop)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_FITH, false));

            _array.Add(new PDFNumberFloat(pTop));

            return _array;
        }

        /// <summary>
        /// FitV takes only the left coordinate as its single parameter.
        /// </summary>
        internal static PDFArray CreateFitVDestination(Document pSourceDoc, Page pPage, float pLeft)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_FITV, false));

            _array.Add(new PDFNumberFloat(pLeft));

            return _array;
        }

        /// <summary>
        /// The rectangle is stored as left, bottom, right, top, the order the Rectangle getter
        /// reads back.
        /// </summary>
        internal static PDFArray CreateFitRDestination(Document pSourceDoc, Page pPage, BBRectangleF pRectangle)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_FITR, false));

            _array.Add(new PDFNumberFloat(pRectangle.Left));
            _array.Add(new PDFNumberFloat(pRectangle.Bottom));
            _array.Add(new PDFNumberFloat(pRectangle.Right));
            _array.Add(new PDFNumberFloat(pRectangle.Top));

            return _array;
        }

        /// <summary>
        /// FitB takes no parameters, like Fit.
        /// </summary>
        internal static PDFArray CreateFitBDestination(Document pSourceDoc, Page pPage)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_FITB, false));

            return _array;
        }

        /// <summary>
        /// FitBH carries only a top coordinate.
        /// </summary>
        internal static PDFArray CreateFitBHDestination(Document pSourceDoc, Page pPage, float pTop)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_FITBH, false));

            _array.Add(new PDFNumberFloat(pTop));

            return _array;
        }

        /// <summary>
        /// FitBV carries only a left coordinate.
        /// </summary>
        internal static PDFArray CreateFitBVDestination(Document pSourceDoc, Page pPage, float pLeft)
        {
            PDFArray _array = new PDFArray();

            if (pSourceDoc == pPage.Document)
            {
                _array.Add(pPage.PDFXRefPtr);
            }
            else
            {
                _array.Add(pPage.Index);
            }

            _array.Add(new PDFName(DESTINATION_FORMAT_FITBV, false));

            _array.Add(new PDFNumberFloat(pLeft));

            return _array;
        }

        /// <summary>
        /// Stores the array without copying it and starts with no parent or next action.
        /// </summary>
        internal Destination(Document pDoc, PDFArray pArray)
        {
            m_oDoc = pDoc;
            m_oArray = pArray;
            m_oNextAction = null;
            m_oParentAction = null;
        }

        /// <summary>
        /// Called by FromPDFObject after the GoTo action has been read.
        /// </summary>
        internal void SetNextAction(AAction pAction)
        {
            m_oNextAction = pAction;
        }

        internal void SetParentAction(AAction pAction)
        {
            m_oParentAction = pAction;
        }

        /// <summary>
        /// Gets the action the Destination is attached to
        /// </summary>
        public AAction ParentAction { get { return m_oParentAction; } }

        /// <summary>
        /// Gets the next action in the action chain
        /// </summary>
        public AAction NextAction { get { return m_oNextAction; } }

        /// <summary>
        /// Gets the target page of the destination
        /// </summary>
        public Page Page
        {
            // Returns the page only when the document has a catalog and element 0 resolves. A
            // pointer is looked up in the page collection. A number is accepted only within 0 to
            // Count-1, so [5 /Fit] in a three-page document gives null. Any other element type
            // also gives null.
            get
            {
                if (m_oDoc.DocCatalog != null)
                {
                    PDFObject _pontr = m_oArray[0];
                    if (_pontr is PDFXRefPtr)
                    {
                        return m_oDoc.DocCatalog.Pages[_pontr as PDFXRefPtr];
                    }
                    else if (_pontr is PDFNumber)
                    {
                        int _pageIndex = (_pontr as PDFNumber).ValueInt;
                        if (_pageIndex >= 0 && _pageIndex < m_oDoc.DocCatalog.Pages.Count)
                        {
                            return m_oDoc.DocCatalog.Pages[_pageIndex];
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the target page index of the destination
        /// </summary>
        public int TargetPageIndex
        {
            // Reads element 0 only when it is a number and does not check its range. A pointer or
            // any other type returns 0 without being resolved; GetPageIndex is the variant that
            // resolves pointers.
            get
            {
                PDFObject _pontr = m_oArray[0];
                if (_pontr is PDFNumber)
                {
                    return (_pontr as PDFNumber).ValueInt;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns -1 when the document, the array or the catalog is missing, when the array is
        /// empty, when a pointer matches no page, or when an index falls outside the page range.
        /// Otherwise it returns the zero-based page index.
        /// </summary>
        internal static int GetPageIndex(Document pDocument, PDFArray pDest)
        {
            if (pDocument != null && pDest != null && pDest.Length > 0 && pDocument.DocCatalog != null)
            {
                PDFObject _pontr = pDest[0];
                if (_pontr is PDFXRefPtr)
                {
                    Page _page = pDocument.DocCatalog.Pages[_pontr as PDFXRefPtr];
                    if (_page != null)
                    {
                        return _page.Index;
                    }
                }
                else if (_pontr is PDFNumber)
                {
                    int _pageIndex = (_pontr as PDFNumber).ValueInt;
                    if (_pageIndex >= 0 && _pageIndex < pDocument.DocCatalog.Pages.Count)
                    {
                        return _pageIndex;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the Document containing the Destination
        /// </summary>
        public Document Document { get { return m_oDoc; } }

        /// <summary>
        /// Gets the type of the Destination if possible
        /// </summary>
        public DestinationTypeEnu DesintationType
        {
            get
            {
                // Element 1 must be a PDFName, since the cast result is used directly. Names
                // outside the eight known ones are reported as Fit.
                switch ((m_oArray[1] as PDFName).Value)
                {
                    case DESTINATION_FORMAT_XYZ:
                        return DestinationTypeEnu.XYZ;
                    case DESTINATION_FORMAT_FIT:
                        return DestinationTypeEnu.Fit;
                    case DESTINATION_FORMAT_FITH:
                        return DestinationTypeEnu.FitH;
                    case DESTINATION_FORMAT_FITV:
                        return DestinationTypeEnu.FitV;
                    case DESTINATION_FORMAT_FITR:
                        return DestinationTypeEnu.FitR;
                    case DESTINATION_FORMAT_FITB:
                        return DestinationTypeEnu.FitB;
                    case DESTINATION_FORMAT_FITBH:
                        return DestinationTypeEnu.FitBH;
                    case DESTINATION_FORMAT_FITBV:
                        return DestinationTypeEnu.FitBV;
                    default:
                        return DestinationTypeEnu.Fit;
                }
            }
        }

        /// <summary>
        /// Gets a wordy description of the DestinationType of the Destination
        /// </summary>
        public string ZoomDescription
        {
            get
            {
                // The text comes from the resource strings. Fit, and any type not listed here, use
                // the FitPage text.
                switch (DesintationType)
                {
                    case DestinationTypeEnu.XYZ:
                        return Resources.FitLocationAndZoom;
                    case DestinationTypeEnu.FitH:
                        return Resources.StrFitWidth;
                    case DestinationTypeEnu.FitV:
                        return Resources.StrFitHeight;
                    case DestinationTypeEnu.FitR:
                        return Resources.StrSnapshotView;
                    case DestinationTypeEnu.FitB:
                        return Resources.FitBox;
                    case DestinationTypeEnu.FitBH:
                        return Resources.FitBoxHorizontal;
                    case DestinationTypeEnu.FitBV:
                        return Resources.FitBoxVertical;
                    default:
                        return Resources.FitPage;
                }
            }
        }

        /// <summary>
        /// Gets the parameters of the Destination
        /// </summary>
        public float[] Params
        {
            get
            {
                // A destination with no parameters, such as [p /Fit], gives null rather than an
                // empty array.
                if (m_oArray.Length < 3) return null;
                float[] _params = new float[m_oArray.Length - 2];

                for (int i = 2; i < m_oArray.Length; i++)
                {
                    if (m_oArray[i] is PDFNumber)
                    {
                        _params[i - 2] = (m_oArray[i] as PDFNumber).ValueFloat;
                    }
                    else
                    {
                        // Non-numeric entries become -1. For example, [p /XYZ null null 2] gives
                        // {-1, -1, 2}, so a real -1 cannot be told apart from a missing value
                        // here.
                        _params[i - 2] = -1;
                    }
                }

                return _params;
            }
        }

        /// <summary>
        /// Same walk as Params, but a non-numeric entry becomes null. For example, [p /XYZ null
        /// null 2] gives {null, null, 2}.
        /// </summary>
        public float?[] ParamsNullable
        {
            get
            {
                if (m_oArray.Length < 3) return null;
                float?[] _params = new float?[m_oArray.Length - 2];

                for (int i = 2; i < m_oArray.Length; i++)
                {
                    if (m_oArray[i] is PDFNumber)
                    {
                        _params[i - 2] = (m_oArray[i] as PDFNumber).ValueFloat;
                    }
                    else
                    {
                        _params[i - 2] = null;
                    }
                }
                return _params;
            }
        }


        /// <summary>
        /// Gets the destination rectangle if it is an FitR destination otherwise returns an empty rectangle.
        /// </summary>
        public BBRectangleF Rectangle
        {
            get
            {
                // The fit type is not checked, so any destination with exactly four parameters is
                // read as a rectangle. Null entries read as -1.
                float[] _params = Params;
                if (_params != null && _params.Length == 4)
                {
                    float _left = _params[0];
                    float _bottm = _params[1];
                    float _right = _params[2];
                    float _top = _params[3];

                    // Stored order is left, bottom, right, top. For example, [p /FitR 10 20 110
                    // 220] gives left 10, top 220, right 110, bottom 20.
                    return BBRectangleF.FromLTRB(_left, _top, _right, _bottm);
                }
                // Fewer or more than four parameters give a default rectangle.
                return new BBRectangleF();
            }
        }

        public bool IsBroken
        {
            get
            {
                // True whenever Page cannot resolve, which includes a document without a catalog
                // and an index outside the page range.
                return this.Page == null;
            }
        }

        /// <summary>
        /// Gets the PDFArray representing the Destination
        /// </summary>
        /// <returns>The PDFArray representing the Destination</returns>
        public PDFArray GetPDFArray()
        {
            // Returns the live array, so changes to it change this destination and the object in
            // the file.
            return m_oArray;
        }

        /// <summary>
        /// Sets the destination page to a specific page
        /// </summary>
        /// <param name="newPage">page to redirect to</param>
        public void RedirectPage(Page newPage)
        {
            // The parent action's object is marked as edited before the array changes. This is
            // skipped when no parent action is set, because destinations built directly have none.
            if (ParentAction != null) m_oDoc.Edit(ParentAction.PDFXRefPtr);
            // The page element keeps its form: a pointer is replaced with the new page's pointer
            // and a number with the new page's index. An element of any other type is left
            // unchanged.
            if (m_oArray[0] is PDFXRefPtr)
            {
                m_oArray[0] = newPage.PDFXRefPtr;
            }
            if (m_oArray[0] is PDFNumber)
            {
                m_oArray[0] = new PDFNumberInt(newPage.Index);
            }
        }
    }

}
