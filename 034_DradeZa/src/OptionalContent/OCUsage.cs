/*
 * Holds the usage settings of one optional content entry as plain fields, read from a PDF
 * dictionary and written back to it. The constructor that takes a dictionary runs Parse at once.
 * Parse resolves each sub-dictionary through the document's GetXRefItem, copies its values into
 * fields and fills in defaults for missing states. The other constructor starts with no
 * dictionary. Callers change the fields through the Set and Clear methods and then call Rebuild.
 * Rebuild rewrites each sub-dictionary from the fields, removes the ones whose fields are empty,
 * and gives a new dictionary to the document only when none existed before.
 */
using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.OptionalContent
{
    public class OCUsage
    {
        #region Constructors

        /// <summary>
        /// Parsing happens inside the constructor, so pDict is read straight away and every field
        /// reflects it once construction returns.
        /// </summary>
        internal OCUsage(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            Parse();
        }

        /// <summary>
        /// Starts with no dictionary, so a later Rebuild creates one and adds it to the document.
        /// ZoomMax is set to Single.MaxValue because Rebuild and ClearZoom treat that value as no
        /// upper bound, while ZoomMin keeps its default of 0.
        /// </summary>
        internal OCUsage(Document pDoc)
        {
            m_oDoc = pDoc;
            m_fZoomMax = Single.MaxValue;
        }

        #endregion Constructors

        #region Properties
        
        private const String KEY_SUBTYPE = "Subtype";
        private const String KEY_CREATORINFO = "CreatorInfo";
        private const String KEY_CREATOR = "Creator";
        private const String KEY_LANGUAGE = "Language";
        private const String KEY_LANG = "Lang";
        private const String KEY_PREFERRED = "Preferred";

        private const String KEY_EXPORT = "Export";
        private const String KEY_EXPORTSTATE = "ExportState";

        private const String KEY_ZOOM = "Zoom";
        private const String KEY_MIN = "min";
        private const String KEY_MAX = "max";

        private const String KEY_PRINT = "Print";
        private const String KEY_PRINTSTATE = "PrintState";

        private const String KEY_VIEW = "View";
        private const String KEY_VIEWSTATE = "ViewState";

        private const String KEY_USER = "User";
        private const String KEY_TYPE = "Type";
        private const String KEY_NAME = "Name";

        private const String KEY_PAGEELEMENT = "PageElement";

        // General
        private Document m_oDoc;        
        /// <summary>
        /// Null after the document-only constructor until Rebuild creates it; the Dict property
        /// hands it to other internal code.
        /// </summary>
        private PDFDictionary m_oDict;

        // Creator
        private String m_sCreator;
        private String m_sCreatorType;

        // Language
        private String m_sLang;
        private String m_sLangPreferred;
        
        // Export
        private String m_sExportState;
        /// <summary>
        /// Tracks whether an Export entry exists. Rebuild does not read this flag; it decides from
        /// m_sExportState being non-null, and SetExportState and ClearExport keep the two in step.
        /// </summary>
        private Boolean m_bHasExport;

        // Zoom
        private Boolean m_bHasZoom;
        private Single m_fZoomMin;
        /// <summary>
        /// A ZoomMin of 0 and a ZoomMax of Single.MaxValue mean the bound is unset, and Rebuild
        /// leaves out a bound that holds either value.
        /// </summary>
        private Single m_fZoomMax;

        // Print
        private String m_sPrintType;
        private String m_sPrintState;
        private Boolean m_bHasPrint;

        // View
        private String m_sViewState;
        private Boolean m_bHasView;

        // User
        private String m_sUserType;
        /// <summary>
        /// Null when there is no User entry or its Name is neither a string nor an array. It can be
        /// an empty list when an array held no strings.
        /// </summary>
        private List<String> m_oUserNames;
        
        // Page element
        private String m_sPageElement;
        

        public String Creator
        { get { return m_sCreator; } }

        public String CreatorType
        { get { return m_sCreatorType; } }

        public String Lang
        { get { return m_sLang; } }

        public String LangPreferred
        { get { return m_sLangPreferred; } }
        
        public String ExportState
        { get { return m_sExportState; } }

        public Boolean HasExport
        { get { return m_bHasExport; } }
        /// <summary>
        /// Stores the state as the name ON or OFF, the same form Parse reads back.
        /// </summary>
        public void SetExportState(Boolean pOn)
        { m_bHasExport = true; m_sExportState = pOn ? "ON" : "OFF"; }
        public void ClearExport()
        { m_bHasExport = false; m_sExportState = null; }

        public Boolean HasZoom
        { get { return m_bHasZoom; } }
        public Single ZoomMin
        { get { return m_fZoomMin; } }
        public Single ZoomMax
        { get { return m_fZoomMax; } }
        public void SetZoom(Single pMin, Single pMax)
        { m_bHasZoom = true; m_fZoomMin = pMin; m_fZoomMax = pMax; }
        public void ClearZoom()
        { m_bHasZoom = false; m_fZoomMin = 0.0f; m_fZoomMax = Single.MaxValue; }

        public String PrintType
        { get { return m_sPrintType; } }
        public String PrintState
        { get { return m_sPrintState; } }
        public Boolean HasPrint
        { get { return m_bHasPrint; } }
        /// <summary>
        /// Setting a state also clears PrintType, so the next Rebuild writes a Print entry with no
        /// Subtype.
        /// </summary>
        public void SetPrintState(Boolean pOn)
        { m_bHasPrint = true; m_sPrintState = pOn ? "ON" : "OFF"; m_sPrintType = null; }
        public void ClearPrint()
        { m_bHasPrint = false; m_sPrintState = null; m_sPrintType = null; }

        public String ViewState
        { get { return m_sViewState; } }
        public Boolean HasView
        { get { return m_bHasView; } }
        public void SetViewState(Boolean pOn)
        { m_bHasView = true; m_sViewState = pOn ? "ON" : "OFF"; }
        public void ClearView()
        { m_bHasView = false; m_sViewState = null; }

        public String UserType
        { get { return m_sUserType; } }
        /// <summary>
        /// Returns the live list, so names that callers add or remove here are picked up by
        /// Rebuild; the value may be null.
        /// </summary>
        public List<String> UserNames
        { get { return m_oUserNames; } }

        public String PageElement
        { get { return m_sPageElement; } }

        internal PDFDictionary Dict
        { get { return m_oDict; } }

        #endregion Properties


        #region Parsing

        /// <summary>
        /// Each block resolves one key through GetXRefItem and casts the result to a dictionary, so
        /// a missing key or a value of another type takes the else branch and resets that group's
        /// fields. Inside a group that is present, a missing state falls back to ON, except
        /// Preferred, which falls back to OFF.
        /// </summary>
        private void Parse()
        {
            // Creator
            {
                PDFDictionary oCreatorInfo = m_oDoc.GetXRefItem(m_oDict[KEY_CREATORINFO]) as PDFDictionary;

                if (oCreatorInfo != null)
                {
                    PDFString oCreator = oCreatorInfo[KEY_CREATOR] as PDFString;
                    // The text is read through PDFTextString's Value. A Creator that is missing or
                    // not a string leaves m_sCreator null, and Rebuild then drops the whole
                    // CreatorInfo entry even if a Subtype was read.
                    m_sCreator = oCreator != null ? new PDFTextString(oCreator).Value : null;

                    PDFName oSubtype = oCreatorInfo[KEY_SUBTYPE] as PDFName;
                    m_sCreatorType = oSubtype != null ? oSubtype.Value : null;
                }
                else
                {
                    m_sCreator = null;
                    m_sCreatorType = null;
                }
            }

            // Language
            {
                PDFDictionary oLanguage = m_oDoc.GetXRefItem(m_oDict[KEY_LANGUAGE]) as PDFDictionary;

                if (oLanguage != null)
                {
                    PDFString oLang = oLanguage[KEY_LANG] as PDFString;
                    m_sLang = oLang != null ? new PDFTextString(oLang).Value : null;

                    PDFName oPreferred = oLanguage[KEY_PREFERRED] as PDFName;
                    // Example: a Language dictionary with a Lang string and no Preferred gives
                    // LangPreferred OFF, and Rebuild then writes Preferred as OFF explicitly.
                    m_sLangPreferred = oPreferred != null ? oPreferred.Value : "OFF";
                }
                else
                {
                    m_sLang = null;
                    m_sLangPreferred = null;
                }
            }
             
            // Export
            {
                PDFDictionary oExport = m_oDoc.GetXRefItem(m_oDict[KEY_EXPORT]) as PDFDictionary;

                if (oExport != null)
                {
                    m_bHasExport = true;
                    PDFName oExportState = oExport[KEY_EXPORTSTATE] as PDFName;
                    // An Export dictionary without ExportState still counts as present and reads
                    // as ON.
                    m_sExportState = oExportState != null ? oExportState.Value : "ON";
                }
                else
                {
                    m_bHasExport = false;
                    m_sExportState = null;
                }
            }

            // Zoom
            {
                PDFDictionary oZoom = m_oDoc.GetXRefItem(m_oDict[KEY_ZOOM]) as PDFDictionary;

                if (oZoom != null)
                {
                    m_bHasZoom = true;
                    PDFNumber oMin = oZoom[KEY_MIN] as PDFNumber;
                    // Example: a Zoom holding only min 2 gives ZoomMin 2 and ZoomMax
                    // Single.MaxValue, and Rebuild writes back a Zoom with min 2 alone. An empty
                    // Zoom dictionary still sets HasZoom to true.
                    m_fZoomMin = oMin != null ? oMin.ValueFloat : 0.0f;

                    PDFNumber oMax = oZoom[KEY_MAX] as PDFNumber;
                    m_fZoomMax = oMax != null ? oMax.ValueFloat : Single.MaxValue;
                }
                else
                {
                    m_bHasZoom = false;
                    m_fZoomMin = 0.0f;
                    m_fZoomMax = Single.MaxValue;
                }
            }

            // Print
            {
                PDFDictionary oPrint = m_oDoc.GetXRefItem(m_oDict[KEY_PRINT]) as PDFDictionary;

                if (oPrint != null)
                {
                    m_bHasPrint = true;
                    PDFName oSubtype = oPrint[KEY_SUBTYPE] as PDFName;
                    // Subtype is optional; when it is null, Rebuild writes PrintState alone.
                    m_sPrintType = oSubtype != null ? oSubtype.Value : null;
                    
                    PDFName oPrintState = oPrint[KEY_PRINTSTATE] as PDFName;
                    m_sPrintState = oPrintState != null ? oPrintState.Value : "ON";
                }
                else
                {
                    m_bHasPrint = false;
                    m_sPrintType = null;
                    m_sPrintState = null;
                }
            }

            // View
            {
                PDFDictionary oView = m_oDoc.GetXRefItem(m_oDict[KEY_VIEW]) as PDFDictionary;

                if (oView != null)
                {
                    m_bHasView = true;
                    PDFName oViewState = oView[KEY_VIEWSTATE] as PDFName;
                    m_sViewState = oViewState != null ? oViewState.Value : "ON";
                }
                else
                {
                    m_bHasView = false;
                    m_sViewState = null;
                }
            }

            // User
            {
                PDFDictionary oUser = m_oDoc.GetXRefItem(m_oDict[KEY_USER]) as PDFDictionary;

                if (oUser != null)
                {
                    PDFName oType = oUser[KEY_TYPE] as PDFName;
                    m_sUserType = oType != null ? oType.Value : null;

                    // Name may be a single string or an array, and both forms become a list so
                    // callers see one shape.
                    PDFObject oName = oUser[KEY_NAME];
                    if (oName is PDFArray)
                    {
                        PDFArray oArray = oName as PDFArray;

                        m_oUserNames = new List<String>();
                        for (Int32 i = 0; i < oArray.Length; ++i)
                        {
                            // Entries that are not strings are skipped, so an array holding a
                            // string, a number and a string yields two names.
                            PDFString oItem = oArray[i] as PDFString;
                            if (oItem != null)
                            {
                                String  sItem =  new PDFTextString(oItem).Value;
                                m_oUserNames.Add(sItem);
                            }
                        }
                    }
                    else if (oName is PDFString)
                    {
                        m_oUserNames = new List<String>();
                        m_oUserNames.Add(new PDFTextString(oName as PDFString).Value);
                    }
                    else
                    {
                        m_oUserNames = null;
                    }
                }
                else
                {
                    m_sUserType = null;
                    m_oUserNames = null;
                }
            }

            // Page Element
            {
                PDFDictionary oPageElement = m_oDoc.GetXRefItem(m_oDict[KEY_PAGEELEMENT]) as PDFDictionary;

                if (oPageElement != null)
                {
                    // Only the Subtype name is kept. Rebuild replaces PageElement with a
                    // dictionary that holds Subtype alone, so other keys in it do not survive a
                    // rebuild.
                    PDFName oSubtype = oPageElement[KEY_SUBTYPE] as PDFName;
                    m_sPageElement = oSubtype != null ? oSubtype.Value : null;
                }
                else
                {
                    m_sPageElement = null;
                }
            }
        }

        #endregion Parsing

        #region Rebuild

        /// <summary>
        /// Writes the fields back into m_oDict in place. Each group is built as a new direct
        /// dictionary that replaces whatever the key held before, including an indirect reference,
        /// and a group whose fields are empty is removed. Keys this class does not handle stay
        /// untouched in an existing dictionary.
        /// </summary>
        internal void Rebuild()
        {
            Boolean bNewDict = (m_oDict == null);

            if (!bNewDict)
            {
                // An existing dictionary that has its own reference is passed to the document's
                // Edit before any of its keys change.
                if (m_oDict.PDFXRefPtr != null)
                {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                }
            }
            else
            {
                // A new dictionary is filled first and is handed to the document's Add only at the
                // end.
                m_oDict = new PDFDictionary();
            }

            // Creator info
            if (m_sCreator != null)
            {
                // CreatorInfo is written only when creator text exists; a CreatorType on its own
                // is not enough, and the entry is removed.
                PDFDictionary oCreatorInfo = new PDFDictionary();
                oCreatorInfo[KEY_CREATOR] = (new PDFTextString(m_sCreator)).Encode();
                if (m_sCreatorType != null)
                {
                    oCreatorInfo[KEY_SUBTYPE] = new PDFName(m_sCreatorType, false);
                }
                m_oDict[KEY_CREATORINFO] = oCreatorInfo;
            }
            else
            {
                m_oDict.Remove(KEY_CREATORINFO);
            }

            // Language
            if (m_sLang != null)
            {
                // As with Creator, a LangPreferred without Lang text is not written, and the
                // Language entry is removed.
                PDFDictionary oLanguage = new PDFDictionary();
                oLanguage[KEY_LANG] = (new PDFTextString(m_sLang)).Encode();
                if (m_sLangPreferred != null)
                {
                    oLanguage[KEY_PREFERRED] = new PDFName(m_sLangPreferred, false);
                }
                m_oDict[KEY_LANGUAGE] = oLanguage;
            }
            else
            {
                m_oDict.Remove(KEY_LANGUAGE);
            }

            // Export
            if (m_sExportState != null)
            {
                PDFDictionary oExport = new PDFDictionary();
                oExport[KEY_EXPORTSTATE] = new PDFName(m_sExportState, false);
                m_oDict[KEY_EXPORT] = oExport;
            }
            else
            {
                m_oDict.Remove(KEY_EXPORT);
            }

            // Zoom
            if (m_bHasZoom)
            {
                PDFDictionary oZoom = new PDFDictionary();
                // Example: after SetZoom(0, 4) only max 4 is written, because a min of 0 equals
                // the unset value. SetZoom(0, Single.MaxValue) writes an empty Zoom dictionary,
                // which Parse reads back as HasZoom true with the same bounds.
                if (m_fZoomMin != 0.0f)
                { oZoom[KEY_MIN] = new PDFNumberFloat(m_fZoomMin); }
                if (m_fZoomMax != Single.MaxValue)
                { oZoom[KEY_MAX] = new PDFNumberFloat(m_fZoomMax); }
                m_oDict[KEY_ZOOM] = oZoom;

            }
            else
            {
                m_oDict.Remove(KEY_ZOOM);
            }

            // Print
            if (m_sPrintState != null)
            {
                // PrintType is added only next to a state; a type without a state is not written.
                PDFDictionary oPrint = new PDFDictionary();
                oPrint[KEY_PRINTSTATE] = new PDFName(m_sPrintState, false);
                if (m_sPrintType != null)
                {
                    oPrint[KEY_SUBTYPE] = new PDFName(m_sPrintType, false);
                }
                m_oDict[KEY_PRINT] = oPrint;
            }
            else
            {
                m_oDict.Remove(KEY_PRINT);
            }
            
            // View
            if (m_sViewState != null)
            {
                PDFDictionary oView = new PDFDictionary();
                oView[KEY_VIEWSTATE] = new PDFName(m_sViewState, false);
                m_oDict[KEY_VIEW] = oView;
            }
            else
            {
                m_oDict.Remove(KEY_VIEW);
            }

            // User
            if (m_oUserNames != null && m_oUserNames.Count > 0 && m_sUserType != null)
            {
                // User is written only when both a type and at least one name exist. An empty
                // names list removes the entry even when a type is set.
                PDFDictionary oUser = new PDFDictionary();
                oUser[KEY_TYPE] = new PDFName(m_sUserType, false);
                // One name is written as a plain string and several as an array, the two forms
                // Parse accepts.
                if (m_oUserNames.Count == 1)
                {
                    oUser[KEY_NAME] = (new PDFTextString(m_oUserNames[0])).Encode();
                }
                else
                {
                    PDFArray oName = new PDFArray();
                    foreach (String sUser in m_oUserNames)
                    {
                        oName.Add((new PDFTextString(sUser)).Encode()); 
                    }
                    oUser[KEY_NAME] = oName;                    
                }
                m_oDict[KEY_USER] = oUser;
            }
            else
            {
                m_oDict.Remove(KEY_USER);
            }

            // Page Element
            if (m_sPageElement != null)
            {
                PDFDictionary oPageElement = new PDFDictionary();
                oPageElement[KEY_SUBTYPE] = new PDFName(m_sPageElement, false);
                m_oDict[KEY_PAGEELEMENT] = oPageElement;
            }
            else
            {
                m_oDict.Remove(KEY_PAGEELEMENT);
            }

            if (bNewDict)
            {
                // The dictionary is added only after every key is set, and only when it was
                // created here. Later Rebuild calls find m_oDict non-null and take the edit path.
                m_oDoc.Add(m_oDict);
            }
        }

        #endregion Rebuild
    }
}
