/*
 * Wraps a PDF GoTo action dictionary and manages its D entry, which holds either an explicit
 * destination array whose first element points to a page, or a string or name that identifies a
 * named destination. Every Edit method follows the same pattern. If the dictionary is already
 * stored, it is registered with the document for editing, then D is replaced, and on first use the
 * dictionary is added and m_bAdded is set. Destination, TextDescription and IsBroken resolve D
 * through the document's cross-reference lookup on every read. GetData and SetData swap page
 * references for zero-based page indices and back. Copy turns the action into a remote GoTo with a
 * file specification when the target document is a different file.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Spaces;
using DradeZa.Util;
using System.Collections.Generic;
using System.Text;

namespace DradeZa.Actions
{
    /// <summary>
    /// Represents a GoTo PDF Action and allows this action to add itself to the document again (if it was removed). This is required, because for undo, we create a copy and remove it. This class represents a way to remember how to add this action again.
    /// </summary>
    public class ActionGoTo : AAction
    {
        #region Constants

        /// <summary>
        /// Key of the destination entry in the action dictionary; readers resolve it with
        /// GetXRefItem because the entry may be an indirect reference.
        /// </summary>
        private const string KEY_D = "D";

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps an existing action dictionary of the given document.
        /// </summary>
        internal ActionGoTo(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict)
        {
        }

        /// <summary>
        /// The base receives no dictionary, so m_oDict is built here with only the D entry set to
        /// the given destination object; it is not added to the document.
        /// </summary>
        internal ActionGoTo(Document pDoc, PDFObject pArray) : base(pDoc, (PDFDictionary)null)
        {
            m_oDict = new PDFDictionary
            {
                [KEY_D] = pArray
            };
        }
        /// <summary>
        /// This is necessary when wanting to call Edit not from a window
        /// </summary>
        /// <param name="pDoc"></param>
        internal ActionGoTo(Document pDoc) : base(pDoc, "GoTo")
        {
        }

        /// <summary>
        /// Used by Clone and by Copy for the same file, passing the source document and,
        /// optionally, the document the copy belongs to.
        /// </summary>
        internal ActionGoTo(PDFDictionary pDict, Document pSource, Document pDest = null) : base(pDict, pSource, pDest)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Edits the current GoTo Action so that its destination fits the given page.
        /// </summary>
        /// <param name="pPage"></param>
        public void EditFit(Page pPage)
        {
            // Only a dictionary that is already in the document is registered for editing before D
            // is overwritten; a new dictionary has nothing stored to edit yet.
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateFitDestination(m_oDoc, pPage);

            // The first edit adds the dictionary and sets the flag, so every later edit takes the
            // registration branch above instead.
            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Sets an explicit position and zoom on the page, taken from the point's X and Y.
        /// </summary>
        public void EditXYZ(Page pPage, BBPointF pPoint, float pZoom)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateXYZDestination(m_oDoc, pPage, pPoint.X, pPoint.Y, pZoom);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Lets the caller pick the destination type and pass its numeric parameters directly; the
        /// page is given as an object.
        /// </summary>
        public void EditRaw(Page pPage, bool pRelative, Destination.DestinationTypeEnu pDestination, float[] pParams)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateRawDestination(m_oDoc, pPage, pDestination, pParams);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Same as the overload above, but the page is a zero-based index, which
        /// CreateRawDestination receives without the document.
        /// </summary>
        public void EditRaw(int pPageIndex, bool pRelative, Destination.DestinationTypeEnu pDestination, float[] pParams)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateRawDestination(pPageIndex, pDestination, pParams);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Edits the current GoTo Action. If the destination is a page, with the following transformation: Original page and with Zoom to 100%.
        /// </summary>
        /// <param name="pPage"></param>
        public void EditXYZ(Page pPage)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateXYZDestination(m_oDoc, pPage);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Fits the page width, with the given top coordinate.
        /// </summary>
        public void EditFitH(Page pPage, float pTop)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateFitHDestination(m_oDoc, pPage, pTop);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Fits the page height, with the given left coordinate.
        /// </summary>
        public void EditFitV(Page pPage, float pLeft)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateFitVDestination(m_oDoc, pPage, pLeft);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Like EditFitH, but uses the bounding-box variant of the destination.
        /// </summary>
        public void EditFitBH(Page pPage, float pTop)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateFitBHDestination(m_oDoc, pPage, pTop);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Fits the given rectangle of the page into the window.
        /// </summary>
        public void EditFitR(Page pPage, BBRectangleF pRect)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_D] = Destination.CreateFitRDestination(m_oDoc, pPage, pRect);

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Gets the name of the destination if it is a named destination.
        /// </summary>
        /// <returns>If the destination is a name, then it returns the name.</returns>
        public bool TryGetNamedDestination(out string pName)
        {
            // The out value stays null whenever false is returned.
            pName = null;
            PDFObject vDest = m_oDoc.GetXRefItem(m_oDict[KEY_D]);

            // String destinations are decoded as PDF text strings.
            if (vDest is PDFString vTextDest)
            {
                pName = new PDFTextString(vTextDest).Value;
                return true;
            }
                
            // Name destinations return their raw value.
            if (vDest is PDFName vNameDest)
            {
                pName = vNameDest.Value;
                return true;
            }

            // Explicit destination arrays, a missing entry or any other type are not named
            // destinations.
            return false;
        }

        /// <summary>
        /// Edits the GoTo action to be a String (Named destination)
        /// </summary>
        /// <param name="pName"></param>
        public void EditString(string pName)
        {
            if (m_bAdded)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            // The name is stored as an encoded text string, so TryGetNamedDestination later reads
            // it back through its PDFString branch.
            m_oDict[KEY_D] = new PDFTextString(pName).Encode();

            if (!m_bAdded)
            {
                //add it automatically
                m_oDoc.Add(m_oDict);
                m_bAdded = true;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// If this is a GoTo Action this returns its destination, otherwise null
        /// </summary>
        public Destination Destination
        {
            // Builds a new Destination object on each read and links it back to this action
            // through SetParentAction.
            get
            {
                PDFObject vObj = m_oDoc.GetXRefItem(m_oDict[KEY_D]);
                if (vObj == null)
                {
                    return null;
                }

                Destination vDest = Destination.FromPDFObject(m_oDoc, vObj);
                // FromPDFObject may return null for an unrecognised entry, so the parent link is
                // set only when a destination exists.
                vDest?.SetParentAction(this);
                return vDest;
            }
        }

        public override string TextType
        {
            get
            {
                return Resources.MsgPageInDoc;
            }
        }

        public override string TextDescription
        {
            get
            {
                // A named destination's title is kept, so it can be shown next to the page or
                // after the broken marker.
                string vTitle = null;
                if (m_oDoc.GetXRefItem(m_oDict[KEY_D]) is PDFString vStr)
                {
                    vTitle = new PDFTextString(vStr).Value;
                }
                Destination vDest = Destination;
                if (vDest != null)
                {
                    string vPageText = null;
                    Page vPage = vDest.Page;
                    if (vPage != null)
                    {
                        // Falls back to the resource word for page plus the one-based number when
                        // the page has no label, e.g. index 4 gives "Page 5" if that resource
                        // reads "Page".
                        string vPageName = vPage.PageLabel(false);
                        if (vPageName == null)
                        {
                            vPageName = Resources.StrPage + " " + (vPage.Index + 1);
                        }
                        string vZoom = vDest.ZoomDescription;
                        // Gives text such as "iv (zoom)", and with a title "Intro - iv (zoom)".
                        vPageText = vPageName + " (" + vZoom + ")";
                        if (!string.IsNullOrEmpty(vTitle))
                        {
                            var sbAdd = new StringBuilder();
                            sbAdd.Append(vTitle);
                            if (!string.IsNullOrEmpty(vPageText))
                            {
                                sbAdd.Append(" - ");
                                sbAdd.Append(vPageText);
                            }
                            vPageText = sbAdd.ToString();
                        }
                        // When a space on the page contains the destination rectangle, its full
                        // title is put in front of the text.
                        Space vNearestSpace = vPage.FindSpace(vDest.Rectangle);
                        if (vNearestSpace != null)
                        {
                            vPageText = vNearestSpace.GetFullTitle(false) + " - " + vPageText;
                        }
                        return vPageText;
                    }
                }

                // Reached when there is no destination or it has no page; the broken marker is
                // followed by the title if there is one.
                var vInvalidateText = Resources.StrBroken;

                if (string.IsNullOrEmpty(vTitle))
                {
                    return vInvalidateText;
                }

                return vInvalidateText + " - " + vTitle;
            }
        }

        public override bool IsBroken
        {
            get
            {
                Destination vDest = Destination;
                // A missing or unparseable destination counts as broken, just like one that
                // reports itself broken.
                return vDest == null || vDest.IsBroken;
            }
        }
        protected override bool CanCopy => true;

        #endregion

        #region Public Methods

        /// <summary>
        /// Exports D in a document-independent form. Explicit destinations get a page index instead
        /// of a page reference, and anything else becomes a plain string.
        /// </summary>
        internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            base.GetData(pGlobalResIDTable, pResPrefix, pDict);

            PDFObject vDest = m_oDoc.GetXRefItem(m_oDict[KEY_D]);

            if (vDest is PDFArray vArrayDest)
            {
                // The array is cloned so that replacing the page slot leaves the action's own
                // destination unchanged.
                var vNewDest = vArrayDest.Clone() as PDFArray;
                if (vNewDest[0] is PDFXRefPtr vPageRef)
                {
                    Page vPage = m_oDoc.DocCatalog.Pages[vPageRef];
                    // A reference to a page that cannot be found is exported as index 0, e.g. [ref
                    // /Fit] for the third page becomes [2 /Fit].
                    var vPageIndex = vPage?.Index ?? 0;

                    vNewDest[0] = new PDFNumberInt(vPageIndex);
                }

                pDict[KEY_D] = vNewDest;
            }
            else
            {
                // Names are written as strings and any other or missing entry as an empty string,
                // so SetData later sees only arrays or strings from this path.
                var vDestString = "";

                if (vDest is PDFString vStrDest)
                {
                    vDestString = vStrDest.Value;
                }
                else if (vDest is PDFName vNameDest)
                {
                    vDestString = vNameDest.Value;
                }

                pDict[KEY_D] = new PDFString(vDestString);
            }
        }

        /// <summary>
        /// Reverses GetData: a page index in an array becomes the matching page reference, and a
        /// string is stored unchanged. Base data is applied only when D was accepted.
        /// </summary>
        internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
        {
            PDFObject vDest = pDict[KEY_D];

            if (vDest is PDFArray vArrayDest)
            {
                var vNarrayDest = vArrayDest.Clone() as PDFArray;
                // In a temporary document the array is kept with its index as-is, without mapping
                // it to a page.
                if (m_oDoc.IsTemp)
                {
                    m_oDict[KEY_D] = vNarrayDest;
                    return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
                }
                if (vNarrayDest[0] is PDFNumber vPageIndex)
                {
                    int nVar = vPageIndex.ValueInt;
                    // Only indices of existing pages are accepted, e.g. with 3 pages index 3 is
                    // rejected and false is returned.
                    if (nVar >= 0 && nVar < m_oDoc.DocCatalog.Pages.Count)
                    {
                        vNarrayDest[0] = m_oDoc.DocCatalog.Pages[nVar].PDFXRefPtr;
                        m_oDict[KEY_D] = vNarrayDest;
                        return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
                    }
                }
            }
            else if (vDest is PDFString vStrDest)
            {
                _ = vStrDest.Value;
                m_oDict[KEY_D] = vStrDest;
                return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
            }

            // Reached for names, other types, a non-numeric first element or an out-of-range
            // index; the dictionary and base data stay untouched.
            return false;
        }

        /// <summary>
        /// Passes this action's own dictionary and document to the copy constructor.
        /// </summary>
        public override AAction Clone()
        {
            return new ActionGoTo(m_oDict, m_oDoc);
        }

        public override AAction Copy(Document pDoc)
        {
            AAction vAction = null;

            // Documents are treated as the same file when their local file names are equal; then
            // the copy keeps its dictionary and page references.
            if (pDoc.LocalFileName.Equals(m_oDoc.LocalFileName))
            {
                //if the input document is the same as the current documnt -> do not change (broken as internal) -> appendfile
                vAction = new ActionGoTo(m_oDict, m_oDoc, pDoc);
            }
            else
            {
                // For another file, a clone of the dictionary is retyped as a remote GoTo, because
                // page references of this document mean nothing in the target.
                var vDict = (PDFDictionary)m_oDict.Clone();
                vDict["S"] = new DradeZa.PDFTypes.PDFName(KEY_GOTOR, false);


                PDFObject vDestination = vDict["D"];
                if (vDestination is PDFArray vArrayDest)
                {
                    vAction = new ActionGoToR(pDoc);
                    if (vArrayDest[0] is PDFXRefPtr vPageRef)
                    {
                        // The page reference is turned into this document's page index; if the
                        // page is not found, the reference stays in place.
                        Page vPage = m_oDoc.Pages.GetPage(vPageRef);
                        if (vPage != null)
                        {
                            vArrayDest[0] = new PDFNumberInt(vPage.Index);
                        }
                    }
                    vAction.m_oDict = vDict;

                    //then add the File to it
                    var vFile = new PDFFileSpec(new WinMIMETypeResolver(), pDoc, m_oDoc.FullFileName, true, false);
                    vAction.m_oDict["F"] = vFile.PDFXrefPtr;
                }
                else if (vDestination is PDFString vStrDest)
                {
                    // Named destinations are rebuilt through EditString on the remote action
                    // instead of reusing the cloned dictionary.
                    vAction = new ActionGoToR(pDoc);
                    var vStrDestStr = vStrDest.Value;
                    ((ActionGoToR)vAction).EditString(m_oDoc, vStrDestStr, false);
                }
            }

            // If D is neither an array nor a string, no action is created for another file and
            // null is returned.
            if (vAction != null)
            {
                pDoc.Add(vAction.m_oDict);
            }

            return vAction;
        }
        /// <summary>
        /// Builds a new action whose cloned destination array points at the given page index. A
        /// non-array D is copied unchanged, and with no D the new action keeps its own dictionary.
        /// The result is not added to any document.
        /// </summary>
        public AAction CopyWithNewDestination(Document targetDocument, int targetPageIndex)
        {
            AAction action = new ActionGoTo(targetDocument);

            var dict = (PDFDictionary)m_oDict.Clone();
            var destination = dict[KEY_D] as PDFArray;

            if (destination != null)
            {
                destination[0] = new PDFNumberInt(targetPageIndex);
                action.m_oDict = dict;
            }
            else if (dict[KEY_D] != null)
            {
                action.m_oDict = dict;
            }

            return action;
        }

        public void EnableDocumentTransaction()
        {
            // Registers this action's object for editing so that later direct changes to its
            // dictionary go through the document.
            m_oDoc.Edit(PDFXRefPtr);
        }

        /// <summary>
        /// Redirects an explicit destination to another page by storing a clone of that page's
        /// reference in the first slot. Named destinations are left unchanged.
        /// </summary>
        public void UpdateDestinationPage(Document doc, Page newTargetPage)
        {
            doc.Edit(PDFXRefPtr);

            var targetPageRef = newTargetPage.PDFXRefPtr;

            var destination = m_oDict[KEY_D] as PDFArray;

            if (destination != null)
            {
                destination[0] = targetPageRef.Clone();
            }
        }



        /// <summary>
        /// Creates an action from a copy of the destination's array, with the page slot replaced by
        /// the given index; the action is not added to the document.
        /// </summary>
        public static AAction FromDestination(Document pDoc, Destination destination, int targetPageIndex)
        {
            AAction action = new ActionGoTo(pDoc);

            action.m_oDict[KEY_D] = destination.GetPDFArray().Clone();

            var dict = action.m_oDict;
            var destArray = dict[KEY_D] as PDFArray;

            if (destArray != null)
            {
                destArray[0] = new PDFNumberInt(targetPageIndex);
                action.m_oDict = dict;
            }
            else if (dict[KEY_D] != null)
            {
                action.m_oDict = dict;
            }

            return action;
        }
        #endregion
    }
}
