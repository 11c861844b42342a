using System;
using System.Collections.Generic;
using System.Text;

using DradeZa.PDFTypes;
using DradeZa.JavaScript;

namespace DradeZa.Actions
{
    /// <summary>
    /// Base class for all actions.
    /// </summary>
    public abstract class AAction
    {
        #region Constant and Enumeration Definitions

        /// <summary>
        /// Available Action Types
        /// </summary>
        public enum ActionTypeEnu
        {
            /// <summary>
            /// GoTo Action
            /// </summary>
            Goto=0,

            /// <summary>
            /// GoToR Action
            /// </summary>
            GotoR=1,

            /// <summary>
            /// GoToE Action
            /// </summary>
            GotoE=2,

            /// <summary>
            /// Launch Action
            /// </summary>
            Launch=3,

            /// <summary>
            /// Thread Action
            /// </summary>
            Thread=4,

            /// <summary>
            /// URI Action
            /// </summary>
            URI=5,

            /// <summary>
            /// Sound Action
            /// </summary>
            Sound=6,

            /// <summary>
            /// Movie Action
            /// </summary>
            Movie=7,

            /// <summary>
            /// Hide Action
            /// </summary>
            Hide=8,

            /// <summary>
            /// Named Action
            /// </summary>
            Named=9,

            /// <summary>
            /// SubmitForm Action
            /// </summary>
            SubmitForm=10,

            /// <summary>
            /// ResetForm Action
            /// </summary>
            ResetForm=11,

            /// <summary>
            /// ImportData Action
            /// </summary>
            ImportData=12,

            /// <summary>
            /// JavaScript Action
            /// </summary>
            JavaScript=13,

            /// <summary>
            /// SetOCGState Action
            /// </summary>
            SetOCGState=14,

            /// <summary>
            /// Rendition Action
            /// </summary>
            Rendition=15,

            /// <summary>
            /// Trans Action
            /// </summary>
            Trans=16,

            /// <summary>
            /// GoTo3DView Action
            /// </summary>
            Goto3DView=17,

            /// <summary>
            /// SheetLink Action
            /// </summary>
            SheetLink=18,
        }

        /// <summary>
        /// Key Type
        /// (Required; inheritable) The type of PDF object that this dictionary describes; must be Action for an action
        /// dictionary.
        /// </summary>
        protected const string KEY_TYPE="Type";

        /// <summary>
        /// Key S
        /// (Required) The type of action that this dictionary describes; shall be one of the action types
        /// listed in Table 8.45.
        /// </summary>
        protected const string KEY_S="S";

        /// <summary>
        /// Key Next
        /// Optional
        /// A sub-action sequence to perform after this action.
        /// </summary>
        protected const string KEY_NEXT="Next";

        /// <summary>
        /// Key GoTo
        /// A go-to action changes the view to a specified destination (page, location, and magnification factor).
        /// </summary>
        internal const string KEY_GOTO="GoTo";

        /// <summary>
        /// Key GoToR
        /// A remote go-to action is similar to an ordinary go-to action but jumps to a destination in another PDF file,
        /// instead of the current file.
        /// </summary>
        internal const string KEY_GOTOR="GoToR";

        /// <summary>
        /// Key GoToE
        /// A go-to-embedded action is the same as a remote go-to action except the destination resides in the
        /// embedded file.
        /// </summary>
        internal const string KEY_GOTOE="GoToE";

        /// <summary>
        /// Key Launch
        /// A launch action launches an application or opens a document.
        /// </summary>
        internal const string KEY_LAUNCH="Launch";

        /// <summary>
        /// Key Thread
        /// A thread action resumes the reading of an article thread. The action's Destination specifies
        /// the page view to be displayed as a result of the action.
        /// </summary>
        internal const string KEY_THREAD="Thread";

        /// <summary>
        /// Key URI
        /// A uniform resource identifier (URI) action resolves a URI. A PDF viewer launches a web
        /// browser to display the resulting resource.
        /// </summary>
        internal const string KEY_URI="URI";

        /// <summary>
        /// Key Sound
        /// A sound action plays a sound through the computer's speakers.
        /// </summary>
        internal const string KEY_SOUND="Sound";

        /// <summary>
        /// Key Movie
        /// A movie action plays a movie.
        /// </summary>
        internal const string KEY_MOVIE="Movie";

        /// <summary>
        /// Key Hide
        /// A hide action hides or shows an annotation on the screen.
        /// </summary>
        internal const string KEY_HIDE="Hide";

        /// <summary>
        /// Key Named
        /// A named action executes an action predefined by the PDF viewer.
        /// </summary>
        internal const string KEY_NAMED="Named";

        /// <summary>
        /// Key SubmitForm
        /// A submit-form action sends data gathered by a PDF Form field to a uniform resource identifier
        /// (URI).
        /// </summary>
        internal const string KEY_SUBMITFORM="SubmitForm";

        /// <summary>
        /// Key ResetForm
        /// A reset-form action resets form fields to default values.
        /// </summary>
        internal const string KEY_RESETFORM="ResetForm";

        /// <summary>
        /// Key ImportData
        /// An import-data action imports field values from a file.
        /// </summary>
        internal const string KEY_IMPORTDATA="ImportData";

        /// <summary>
        /// Key JavaScript
        /// A JavaScript action embeds JavaScript code.
        /// </summary>
        internal const string KEY_JAVASCRIPT="JavaScript";

        /// <summary>
        /// Key SetOCGState
        /// A set-OCG-state action shall set the state of one or more optional content groups.
        /// </summary>
        internal const string KEY_SETOCGSTATE="SetOCGState";

        /// <summary>
        /// Key Rendition
        /// A rendition action shall control the playing of multimedia content. It shall also establish an
        /// association between a screen annotation and the rendition object that controls the annotation's
        /// content.
        /// </summary>
        internal const string KEY_RENDITION="Rendition";

        /// <summary>
        /// Key Trans
        /// A transition action shall run at the transition before the official transition action, such as playing
        /// background music
        /// </summary>
        internal const string KEY_TRANS="Trans";

        /// <summary>
        /// Key GoTo3DView
        /// A go-to action changes the view to a specified 3D annotation and 3D view.
        /// This is a 3D-specific action; it should only be used in annotations describing 3D content.
        /// </summary>
        internal const string KEY_GOTO3DVIEW="GoTo3DView";

        /// <summary>
        /// SheetLink Destination
        /// </summary>
        internal const string KEY_DESTINATION="Destination";

        /// <summary>
        /// Sheet Link Action
        /// </summary>
        internal const string KEY_SHEETLINK="SheetLink";

        #endregion

        #region Member Variables

        /// <summary>
        /// The associated document.
        /// </summary>
        protected Document m_oDoc;

        /// <summary>
        /// The action dictionary.
        /// </summary>
        internal PDFDictionary m_oDict;

        /// <summary>
        /// True if the action is part of the document.
        /// </summary>
        protected bool m_bAdded;

        #endregion

        /// <summary>
        /// Creates an action instance from the PDF object.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pActionObj">The PDF object.</param>
        /// <returns>The action instance.</returns>
        internal static AAction FromObject(Document pDoc,PDFObject pActionObj)
        {
            // A null object yields no action rather than an exception, so callers can pass an
            // absent dictionary entry straight through.
            if(pActionObj==null)
                return null;

            // An indirect reference is resolved first, so the type checks below see the referenced
            // object rather than the pointer.
            if(pActionObj is PDFXRefPtr)
                pActionObj=pDoc.GetXRefItem(pActionObj);
            // Only a dictionary carries an S entry naming the action type; any other object falls
            // through to the else branch and is wrapped as a plain go-to destination.
            if(pActionObj is PDFDictionary)
            {
                PDFDictionary oActionDict=(PDFDictionary) pActionObj;
                // The S entry may itself be indirect, so it is resolved through the document
                // before the name test.
                PDFName oAction=pDoc.GetXRefItem(oActionDict[KEY_S]) as PDFName;
                if(oAction!=null)
                {
                    string sAction=oAction.Value;

                    // Go To
                    if(sAction==KEY_GOTO)
                        return new ActionGoTo(pDoc,oActionDict);

                    // Go To Remote
                    if(sAction==KEY_GOTOR)
                        return new ActionGoToR(pDoc,oActionDict);

                    // Go To Embedded
                    if(sAction==KEY_GOTOE)
                        return new ActionGoToE(pDoc,oActionDict);

                    // Launch App / File
                    if(sAction==KEY_LAUNCH)
                        return new ActionLaunch(pDoc,oActionDict);

                    // URL
                    if(sAction==KEY_URI)
                        return new ActionURI(pDoc,oActionDict);

                    // Hide
                    if(sAction==KEY_HIDE)
                        return new ActionHide(pDoc,oActionDict);

                    // Named Action
                    if(sAction==KEY_NAMED)
                        return new ActionNamed(pDoc,oActionDict);

                    // Submit Form
                    if(sAction==KEY_SUBMITFORM)
                        return new ActionSubmitForm(pDoc,oActionDict);

                    // Reset Form
                    if(sAction==KEY_RESETFORM)
                        return new ActionResetForm(pDoc,oActionDict);

                    // Import Data
                    if(sAction==KEY_IMPORTDATA)
                        return new ActionImportData(pDoc,oActionDict);

                    // JavaScript
                    if(sAction==KEY_JAVASCRIPT)
                        return new ActionJavaScript(pDoc,oActionDict);

                    // Set OCG State
                    if(sAction==KEY_SETOCGSTATE)
                        return new ActionSetOCGState(pDoc,oActionDict);

                    //Action 3D View
                    if(sAction == KEY_GOTO3DVIEW)
                        return new ActionGoTo3DView(pDoc, oActionDict);

                    //Sheet Link Action
                    if(sAction == KEY_SHEETLINK)
                        return new ActionSheetLink(pDoc, oActionDict);

                    // Recognised names without a class here, such as Thread, Sound, Movie,
                    // Rendition and Trans, are reported and end up returning null.
                    Util.PDFUtil.Report.Msg("Action","New Action: " + sAction);
                }
                else
                    Util.PDFUtil.Report.Msg("Action","Unknown Action");
            }
            else
                return new ActionGoTo(pDoc,pActionObj);

        // Unknown
        return null;
        }

        /// <summary>
        /// Creates an action.
        /// </summary>
        /// <param name="pDoc">The document.</param>
        /// <param name="pActionTypeEnu">The action type.</param>
        /// <returns>The action object.</returns>
        public static AAction CreateAction(Document pDoc,ActionTypeEnu pActionTypeEnu)
        {
            // Only the types listed below can be created from scratch; any other enumeration value
            // returns null.
            switch(pActionTypeEnu)
            {
                case ActionTypeEnu.Goto:
                    return new ActionGoTo(pDoc);

                case ActionTypeEnu.GotoR:
                    return new ActionGoToR(pDoc);

                case ActionTypeEnu.GotoE:
                    return new ActionGoToE(pDoc);

                case ActionTypeEnu.Launch:
                    return new ActionLaunch(pDoc);

                case ActionTypeEnu.URI:
                    return new ActionURI(pDoc);

                case ActionTypeEnu.Named:
                    return new ActionNamed(pDoc);

                case ActionTypeEnu.SubmitForm:
                    return new ActionSubmitForm(pDoc);

                case ActionTypeEnu.ResetForm:
                    return new ActionResetForm(pDoc);

                case ActionTypeEnu.JavaScript:
                    return new ActionJavaScript(pDoc);

                case ActionTypeEnu.Goto3DView:
                    return new ActionGoTo3DView(pDoc);
                case ActionTypeEnu.SheetLink:
                    return new ActionSheetLink(pDoc);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds an action in this document from a dictionary produced by GetData, returning the
        /// new action dictionary, or null when the type is unknown or the subclass rejects the
        /// data.
        /// </summary>
        internal static PDFDictionary SetData(System.Collections.Generic.Dictionary<string,string> pGlobalResIDTable,string pResPrefix,Document pDoc,PDFDictionary pDict)
        {
            PDFName oAction=pDoc.GetXRefItem(pDict[KEY_S]) as PDFName;
            if(oAction!=null)
            {
                // The private name-based overload is used here, so only the action types it maps
                // can be restored.
                AAction action=CreateAction(pDoc,oAction.Value);
                
                // The new action's own dictionary is returned, not the incoming one, so the result
                // belongs to this document.
                if(action!=null && action.SetData(pGlobalResIDTable,pResPrefix,pDict))
                    return action.m_oDict;
            }

            return null;
        }

        #region Functions

        /// <summary>
        /// Maps an S name to a fresh action for restoring copied data; the listed names fall to the
        /// default on purpose and yield null, as does any unlisted name.
        /// </summary>
        private static AAction CreateAction(Document pDoc,string pName)
        {
            switch(pName)
            {
                case KEY_GOTO:
                    return new ActionGoTo(pDoc);

                case KEY_GOTOR:
                    return new ActionGoToR(pDoc);

                case KEY_GOTOE:
                    return new ActionGoToE(pDoc);

                case KEY_LAUNCH:
                    return new ActionLaunch(pDoc);

                case KEY_URI:
                    return new ActionURI(pDoc);

                case KEY_NAMED:
                    return new ActionNamed(pDoc);

                case KEY_SUBMITFORM:
                case KEY_IMPORTDATA:
                case KEY_JAVASCRIPT:
                case KEY_GOTO3DVIEW:
                case KEY_RESETFORM:
                case KEY_RENDITION:
                case KEY_SETOCGSTATE:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Wraps a dictionary that already exists in the document, so the action counts as added.
        /// </summary>
        internal AAction(Document pDoc,PDFDictionary pDict)
        {
            m_oDoc=pDoc;
            m_oDict=pDict;
            m_bAdded=true;
        }

        /// <summary>
        /// Builds a new, not yet added action whose dictionary holds only the S entry with the
        /// given type name.
        /// </summary>
        internal AAction(Document pDoc,string pType)
        {
            m_oDoc=pDoc;
            m_oDict=new PDFDictionary();
            m_oDict[KEY_S]=new PDFName(pType,false);
            m_bAdded=false;
        }

        /// <summary>
        /// Copies an action dictionary from the source document into the destination; with no
        /// destination the copy stays in the source.
        /// </summary>
        internal AAction(PDFDictionary pDict, Document pSource, Document pDest = null)
        {
            // Check the value of pDest to see if we are an annotation actions copy.  If not the destination is the source default.
            Document dest = pDest == null ? pSource : pDest;

            // store the destination document into the object reference of m_oDoc
            m_oDoc = dest;

            // Clone this content from the source.
            m_oDict = pDict.Clone() as PDFDictionary;

            // Grab the pointers for copying to the destination document
            Dictionary<PDFXRefPtr, PDFObject> copies = new Dictionary<PDFXRefPtr, PDFObject>();
            // Collects every indirect object reachable from the cloned dictionary, keyed by its
            // pointer, so each is copied exactly once even when shared.
            PDFObject.GetPtrBasedObjects(pSource, m_oDict, copies, false);

            // Cycle through the dictionary and add the data content with the destination reference document set no xrefs are copied multiple times.
            foreach(PDFXRefPtr ptr in new List<PDFXRefPtr>(copies.Keys))
            {
                // Clone the PDF Object.
                PDFObject pdfObject = copies[ptr];
                // A pointer whose target is missing is copied as a PDF null, so the remapped
                // reference still points at a valid object.
                pdfObject = pdfObject == null ? PDFNull.PDF_NULL : pdfObject.Clone();

                // Add the information to the Xref table and store it in the copies table.
                PDFXRef result = dest.Add(pdfObject);
                // The entry now holds the new cross-reference item, which RemapPointers uses to
                // swap old pointers for new ones.
                copies[ptr] = result;
            }

            // Remap the PDF Dictionary to the new Xref Pointers and addresses complete objects
            PDFObject.RemapPointers(copies, m_oDict);

            // Mark the action as added, our whole sub graph is part of the destination xref table.
            m_bAdded = true;
        }
        #endregion

        /// <summary>
        /// Checks if two actions are equal.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>True if they are equal.</returns>
        public bool IsEqual(AAction action)
        {
            // Equality is by identity of the cross-reference pointer, not by content; two
            // unattached actions with no pointer compare equal.
            if (action == null)
                return false;
            if (PDFXRefPtr == action.PDFXRefPtr)
                return true;
            return false;
        }

        /// <summary>
        /// Deletes the action.
        /// </summary>
        public void Delete()
        {
            // Update the underlying document if the pointer has one
            // making sure we do not accidentally NULL this.
            if (PDFXRefPtr != null)
                m_oDoc.Delete(PDFXRefPtr);

            // Now that the document is safe to delete put nothing in us.
            // This now will throw NULL reference exceptions on any access.
            m_oDict = null;
        }

        #region Properties

        /// <summary>
        /// Gets the associated document.
        /// </summary>
        public Document Document
        {
            get
            {
                return m_oDoc;
            }
        }

        /// <summary>
        /// Returns true if this action has a pointer to PDF object.
        /// </summary>
        public bool HasPointer
        {
            get
            {
                return (PDFXRefPtr!=null);
            }
        }

        /// <summary>
        /// Throws once Delete has set the dictionary to null.
        /// </summary>
        internal PDFXRefPtr PDFXRefPtr
        {
            get
            {
                return m_oDict.PDFXRefPtr;
            }            
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Executes the Action.
        /// </summary>
        /// <param name="pEvent">The JavaScript event object.</param>
        /// <param name="pIsOpenAction">True if it is an OpenAction.</param>
        /// <returns>True if action was executed.</returns>
        public virtual bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            return false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets next action.
        /// </summary>
        public AAction Next
        {
            get
            {
                if(m_oDict==null)
                    return null;

                // The Next entry is followed only when it resolves to a single dictionary; an
                // array of actions yields null here.
                PDFDictionary oNext=m_oDoc.GetXRefItem(m_oDict[KEY_NEXT]) as PDFDictionary;
                if(oNext==null)
                    return null;

                return FromObject(m_oDoc,oNext);
            }

            set
            {
                // The dictionary is registered for editing before it changes so the document
                // records the modification.
                m_oDoc.Edit(m_oDict);

                if(value!=null)
                    m_oDict[KEY_NEXT]=value.PDFXRefPtr;
                else
                    m_oDict.Remove(KEY_NEXT);
            }
        }

        /// <summary>
        /// Type of Action
        /// </summary>
        public string TextBaseType
        {
            get
            {
                // A dictionary without S but with a D entry is reported as a destination instead
                // of an action type.
                if (m_oDict.ContainsKey(KEY_S))
                    return ((PDFName)m_oDict[KEY_S]).Value;
                if (m_oDict.ContainsKey("D"))
                    return KEY_DESTINATION;
                return string.Empty;
            }
        }

        /// <summary>
        /// Type of Action
        /// </summary>
        public virtual string TextType
        {
            get
            {
                // Unlike TextBaseType, this assumes S exists and is a direct name; a missing or
                // indirect entry throws.
                return ((PDFName) m_oDict[KEY_S]).Value;
            }
        }

        /// <summary>
        /// Description of Action
        /// </summary>
        public virtual string TextDescription
        {
            get
            {
                return Properties.Resources.MsgUnknown;
            }
        }

        /// <summary>
        /// Returns true if the action is broken.
        /// </summary>
        public virtual bool IsBroken
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if we use JavaScript.
        /// </summary>
        public bool IsJavaScript
        {
            get
            {
                // The check walks the Next chain, so an action counts as JavaScript when any
                // action it leads to is; a chain that loops back would recurse without end.
                if(this is ActionJavaScript)
                    return true;

                AAction oNext=Next;
                if(oNext==null)
                    return false;
                return oNext.IsJavaScript;
            }
        }
        #endregion

        /// <summary>
        /// Returns null for action types that do not allow copying, so callers need no separate
        /// CanCopy test.
        /// </summary>
        internal PDFDictionary GetData(System.Collections.Generic.Dictionary<string,string> pGlobalResIDTable,string pResPrefix)
        {
            if(!CanCopy)
                return null;

            PDFDictionary dict=new PDFDictionary();
            GetData(pGlobalResIDTable,pResPrefix,dict);

            return dict;
        }

        /// <summary>
        /// Returns true if it can be copied to memory.
        /// </summary>
        protected virtual bool CanCopy
        {
            get
            {
                return false;
            }
        }

        internal virtual void GetData(System.Collections.Generic.Dictionary<string,string> pGlobalResIDTable,string pResPrefix,PDFDictionary pDict)
        {
            // S is copied with references resolved so the data stays readable apart from this
            // document.
            GetDataItem(pDict,KEY_S);

            // Handle the "Next" dictionary
            AAction oNext=Next;
            // Each nested level appends "N" to the resource prefix, for example "A" then "AN" then
            // "ANN", keeping the keys of chained actions apart.
            if(oNext!=null && oNext.CanCopy)
                pDict[KEY_NEXT]=oNext.GetData(pGlobalResIDTable,pResPrefix + "N");
        }

        /// <summary>
        /// The base part always succeeds; subclasses restore their own entries and may return false
        /// to reject the data.
        /// </summary>
        internal virtual bool SetData(System.Collections.Generic.Dictionary<string,string> pGlobalResIDTable,string pResPrefix,PDFDictionary pDict)
        {
            bool bRemove=true;

            // Handle the "Next" dictionary
            PDFDictionary dNext=pDict[KEY_NEXT] as PDFDictionary;
            // Next is only restored when stored as a direct dictionary, which is the form GetData
            // writes.
            if(dNext!=null)
            {
                PDFDictionary o=SetData(pGlobalResIDTable,pResPrefix + "N",m_oDoc,dNext);
                if(o!=null)
                {
                    m_oDict[KEY_NEXT]=o;
                    bRemove=false;
                }
            }

            // Any stale Next entry is dropped when the data has none or it could not be rebuilt.
            if(bRemove)
                m_oDict.Remove(KEY_NEXT);

            return true;
        }

        internal bool GetDataItem(PDFDictionary pDict,string pKey)
        {
            // Indirect values are resolved so the copy holds the object itself rather than a
            // pointer into this document.
            PDFObject obj=m_oDoc.GetXRefItem(m_oDict[pKey]);
            if(obj!=null)
            {
                pDict[pKey]=obj;
                return true;
            }

            return false;
        }

        internal bool SetDataItem(PDFDictionary pDict,string pKey)
        {
            // A missing key in the data clears the same key here, so the action mirrors the data
            // exactly.
            if(pDict[pKey]!=null)
            {
                m_oDict[pKey]=pDict[pKey];
                return true;
            }

            m_oDict.Remove(pKey);
            return false;
        }

        internal bool GetGlobalDataItemRecursive(System.Collections.Generic.Dictionary<string,string> pGlobalResIDTable,string pResPrefix,PDFDictionary pDict,string pKey)
        {
            if(m_oDict.ContainsKey(pKey))
            {
                PDFObject obj;
                // Registers the value and everything it refers to as global resources and returns
                // their IDs together with the object to store.
                System.Collections.Generic.HashSet<string> resID=m_oDoc.Documents.GlobalPDFRes.SetRecursive(m_oDoc,m_oDict[pKey],false,out obj);

                int i=0;
                // IDs are stored under the prefix, the key and a running index, such as "AFields0"
                // and "AFields1", so each level of the Next chain keeps its own entries.
                foreach(string s in resID)
                    pGlobalResIDTable[pResPrefix + pKey + i++]=s;

                pDict[pKey]=obj;
                return true;
            }

            return false;
        }

        internal bool SetGlobalDataItemRecursive(System.Collections.Generic.Dictionary<string,string> pGlobalResIDTable,string pResPrefix,PDFDictionary pDict,string pKey)
        {
            if(pDict.ContainsKey(pKey))
            {
                PDFObject obj;
                // The reverse of the store above: global resource IDs are turned back into objects
                // in this document.
                System.Collections.Generic.HashSet<string> resID=m_oDoc.Documents.GlobalPDFRes.GetRecursive(m_oDoc,pDict[pKey],out obj);

                int i=0;
                foreach(string s in resID)
                    pGlobalResIDTable[pResPrefix + pKey + i++]=s;

                m_oDict[pKey]=obj;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds display text for a go-to target: file name, page label or number and zoom,
        /// prefixed with the name of any space covering the target and, for a named destination,
        /// with that name.
        /// </summary>
        internal static string BuildTextStringForRemoteGoTo(Destination pDestination,PDFObject pDestObject,string pRemoteFileName)
        {
            string sText=null;

            // Destination
            if(pDestination!=null)
            {
                Page pag=pDestination.Page;
                if(pag!=null)
                {
                    StringBuilder sb=new StringBuilder();

                    string v=pRemoteFileName;
                    if(v!=null)
                    {
                        sb.Append(v);
                        sb.Append(" - ");
                    }

                    string sLab=pag.PageLabel();
                    if(sLab==null)
                        sLab=Properties.Resources.StrPage + " " + (pag.Index + 1);
                    sb.Append(sLab);

                    sb.Append(" (");
                    sb.Append(pDestination.ZoomDescription);
                    sb.Append(")");
                    sText=sb.ToString();

                    // A space covering the destination rectangle is prefixed, giving text like
                    // "Title - file - Page 3 (zoom)".
                    Spaces.Space sp=pag.FindSpace(pDestination.Rectangle);
                    if(sp!=null)
                        sText=sp.GetFullTitle(false) + " - " + sText;
                }
            }

            // D Array
            else
            {
                PDFArray a=pDestObject as PDFArray;
                // An explicit destination array needs at least a page and a fit type; anything
                // shorter shows only the file name.
                if(a!=null && a.Length > 1)
                {
                    PDFNumber pn=a[0] as PDFNumber;
                    if(pn!=null)
                    {
                        // The array's page number is zero-based, so 0 becomes page 1 in the text.
                        int pgn=pn.ValueInt + 1;

                        PDFName t=a[1] as PDFName;
                        if(t!=null)
                        {
                            string sFit=null;

                            switch(t.Value)
                            {
                                case "XYZ":
                                    sFit=Properties.Resources.FitLocationAndZoom;
                                    break;

                                case "Fit":
                                    sFit=Properties.Resources.FitPage;
                                    break;

                                case "FitH":
                                    sFit=Properties.Resources.StrFitWidth;
                                    break;

                                case "FitV":
                                    sFit=Properties.Resources.StrFitHeight;
                                    break;

                                case "FitR":
                                    sFit=Properties.Resources.StrSnapshotView;
                                    break;

                                case "FitB":
                                    sFit=Properties.Resources.FitBox;
                                    break;

                                case "FitBH":
                                    sFit=Properties.Resources.FitBoxHorizontal;
                                    break;

                                case "FitBV":
                                    sFit=Properties.Resources.FitBoxVertical;
                                    break;

                                // Unknown fit types are described as fitting the page.
                                default:
                                    sFit=Properties.Resources.FitPage;
                                    break;
                            }

                            StringBuilder sb=new StringBuilder();

                            string v=pRemoteFileName;
                            if(v!=null)
                            {
                                sb.Append(v);
                                sb.Append(" - ");
                            }

                            sb.Append(Properties.Resources.MsgPage);
                            sb.Append(" ");
                            sb.Append(pgn);
                            sb.Append(" (");
                            sb.Append(sFit);
                            sb.Append(")");
                            sText=sb.ToString();
                        }
                    }
                }
                else
                    sText=pRemoteFileName;
            }

            // A string destination is a named destination; its name leads the text, and " - " is
            // added only when other text exists.
            PDFString s=pDestObject as PDFString;
            if(s!=null)
            {
                string sName=new PDFTypes.Extended.PDFTextString(s).Value;

                StringBuilder sb=new StringBuilder();
                sb.Append(sName);
                if(!String.IsNullOrEmpty(sText))
                {
                    sb.Append(" - ");
                    sb.Append(sText);
                }

                sText=sb.ToString();
            }

            return sText;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public virtual AAction Clone()
        {
            // Not implemented
            return null;
        }

        /// <summary>
        /// Copies the action a document.
        /// </summary>
        /// <param name="pDoc">The target document.</param>
        /// <returns>A copy of the action.</returns>
        public virtual AAction Copy(Document pDoc)
        {
            // Not implemented
            return null;
        }
    }
}
