/*
 * Holds the entries of an optional content usage dictionary as plain fields and writes them back.
 * The constructor that takes a dictionary reads each sub-dictionary (CreatorInfo, Language,
 * Export, Zoom, Print, View, User, PageElement) into fields through ParseUsage, filling defaults
 * for keys that are missing. The Set and Clear methods change only those fields. Changes reach the
 * PDF dictionary only when BuildUsage runs. BuildUsage rewrites each entry from the fields,
 * removes the entries whose fields are absent, and registers the dictionary with the document only
 * when it had to create it.
 */
using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.OptionalContent
{
    /// <summary>
    /// Optional Content Group Usage dictionary
    /// </summary>
	public class OCUsage
	{
        #region Private Members

        private Document                        m_Document                  =   null;
        /// <summary>
        /// Null only for an instance made by the constructor without a dictionary, until BuildUsage
        /// creates one.
        /// </summary>
        private PDFDictionary                   m_PDFUsage                  =   null;

        private string                          m_Creator                   =   null;
        private string                          m_CreatorType               =   null;
        private string                          m_Lang                      =   null;
        private string                          m_LangPreferred             =   null;
        private string                          m_ExportState               =   null;
        /// <summary>
        /// The Has flags tell whether a sub-dictionary exists. BuildUsage decides whether to write
        /// Export, Print and View from the state strings, so each flag and its string are always
        /// set or cleared together.
        /// </summary>
        private bool                            m_HasExport                 =   false;
        private bool                            m_HasZoom                   =   false;
        /// <summary>
        /// A minimum of 0 and a maximum of float.MaxValue mean no bound. BuildUsage leaves out any
        /// bound that still holds one of these values.
        /// </summary>
        private float                           m_ZoomMin                   =   0f;
        private float                           m_ZoomMax                   =   0f;
        private string                          m_PrintType                 =   null;
        private string                          m_PrintState                =   null;
        private bool                            m_HasPrint                  =   false;
        private string                          m_ViewState                 =   null;
        private bool                            m_HasView                   =   false;
        private string                          m_UserType                  =   null;
        /// <summary>
        /// Null when the User entry is absent or its Name is neither a string nor an array.
        /// Otherwise it holds the parsed names in the order they were read.
        /// </summary>
        private List<string>                    m_UserName                  =   null;
        private string                          m_PageElement               =   null;

        #endregion
        #region Constructors

        /// <summary>
        /// OCUsage Constructor
        /// </summary>
        /// <param name="pDoc">Document object</param>
        /// <param name="pDict">OCUsage PDFDictionary object</param>
        internal OCUsage(Document pDoc, PDFDictionary pDict)
        {
            m_Document = pDoc;
            m_PDFUsage = pDict;

            ParseUsage();
        }
        /// <summary>
        /// Without a dictionary, ParseUsage is not run: every entry is absent and ZoomMax is
        /// unbounded. BuildUsage later creates and registers the dictionary.
        /// </summary>
        internal OCUsage(Document pDoc)
        {
            m_Document = pDoc;
            m_ZoomMax = float.MaxValue;
        }

        #endregion
        #region CreatorInfo

        public string Creator
        {
            get {return m_Creator;}
        }
        public string CreatorType
        {
            get { return m_CreatorType; }
        }
        #endregion
        #region Language

        public string Lang
        {
            get { return m_Lang; }
        }
        public string LangPreferred
        {
            get { return m_LangPreferred; }
        }
        #endregion
        #region Export

        public string ExportState
        {
            get {return m_ExportState;}
        }
        public bool HasExport
        {
            get { return m_HasExport; }
        }
        /// <summary>
        /// Stores the name "ON" or "OFF" and marks Export as present. BuildUsage then writes it as
        /// the ExportState of a fresh Export dictionary.
        /// </summary>
        public void SetExportState(bool pOn)
        {
            m_HasExport = true;
            m_ExportState = pOn ? "ON" : "OFF";
        }
        public void ClearExport()
        {
            m_HasExport = false;
            m_ExportState = null;
        }
        #endregion
        #region Zoom

        public bool HasZoom
        {
            get { return m_HasZoom; }
        }
        public float ZoomMin
        {
            get { return m_ZoomMin; }
        }
        public float ZoomMax
        {
            get { return m_ZoomMax; }
        }
        /// <summary>
        /// Marks Zoom as present even when both bounds keep their defaults. For example, SetZoom(0,
        /// 4) makes BuildUsage write a Zoom dictionary with only max 4, and SetZoom(0,
        /// float.MaxValue) writes an empty Zoom dictionary.
        /// </summary>
        public void SetZoom(float pMin, float pMax)
        {
            m_HasZoom = true;
            m_ZoomMin = pMin;
            m_ZoomMax = pMax;
        }
        public void ClearZoom()
        {
            // Resets to the same unbounded values that ParseUsage uses when there is no Zoom
            // entry.
            m_HasZoom = false;
            m_ZoomMin = 0f;
            m_ZoomMax = float.MaxValue;
        }
        #endregion
        #region Print

        public string PrintType
        {
            get { return m_PrintType; }
        }
        public string PrintState
        {
            get { return m_PrintState; }
        }
        public bool HasPrint
        {
            get { return m_HasPrint; }
        }
        /// <summary>
        /// Clears PrintType as well, so the next BuildUsage writes a Print dictionary without a
        /// Subtype.
        /// </summary>
        public void SetPrintState(bool pOn)
        {
            m_HasPrint      =   true;
            m_PrintState    =   pOn ? "ON" : "OFF";
            m_PrintType     =   null;
        }
        /// <summary>
        /// With PrintState null, BuildUsage removes the whole Print entry.
        /// </summary>
        public void ClearPrint()
        {
            m_HasPrint      =   false;
            m_PrintState    =   null;
            m_PrintType     =   null;
        }
        #endregion
        #region View

        public string ViewState
        {
            get { return m_ViewState; }
        }
        public bool HasView
        {
            get { return m_HasView; }
        }
        public void SetViewState(bool pOn)
        {
            m_HasView       =   true;
            m_ViewState     =   pOn ? "ON" : "OFF";
        }
        public void ClearView()
        {
            m_HasView       =  false;
            m_ViewState     =  null;
        }
        #endregion
        #region User

        public string UserType
        {
            get { return m_UserType; }
        }
        /// <summary>
        /// Returns the internal list itself, so edits made to it are encoded by the next
        /// BuildUsage.
        /// </summary>
        public List<string> UserNames
        {
            get { return m_UserName; }
        }
        #endregion
        #region Page Element

        public string PageElement
        {
            get { return m_PageElement; }
        }
        #endregion
        #region Private functions

        /// <summary>
        /// Dictionary Access
        /// </summary>
        internal PDFDictionary Dictionary
        {
            get { return m_PDFUsage; }
        }

        /// <summary>
        /// Resolves each sub-dictionary with TryGetDirectObject, so both direct and indirect
        /// entries are read. A missing entry, or one that is not a dictionary, resets the matching
        /// fields to their absent values. Requires m_PDFUsage to be non-null.
        /// </summary>
        private void ParseUsage()
        {
            PDFDictionary oCreator = m_Document.TryGetDirectObject(m_PDFUsage["CreatorInfo"]) as PDFDictionary;
            if (oCreator != null)
            {
                PDFString psCreator = oCreator["Creator"] as PDFString;
                // Text strings are decoded through PDFTextString; a Creator that is not a string
                // leaves m_Creator null.
                m_Creator = psCreator != null ? new PDFTextString(psCreator).Value : null;
                PDFName pnCreatorType = oCreator["Subtype"] as PDFName;
                m_CreatorType = pnCreatorType != null ? pnCreatorType.Value : null;
            }
            else
            {
                m_Creator = null;
                m_CreatorType = null;
            }
            //------
            PDFDictionary oLanguage = m_Document.TryGetDirectObject(m_PDFUsage["Language"]) as PDFDictionary;
            if (oLanguage != null)
            {
                PDFString psLang = oLanguage["Lang"] as PDFString;
                m_Lang = psLang != null ? new PDFTextString(psLang).Value : null;
                PDFName pnLangPreferred = oLanguage["Preferred"] as PDFName;
                // When a Language dictionary exists but has no Preferred name, the value defaults
                // to "OFF".
                m_LangPreferred = pnLangPreferred != null ? pnLangPreferred.Value : "OFF";
            }
            else
            {
                m_Lang = null;
                m_LangPreferred = null;
            }
            // ------
            PDFDictionary oExport = m_Document.TryGetDirectObject(m_PDFUsage["Export"]) as PDFDictionary;
            if (oExport != null)
            {
                m_HasExport = true;
                PDFName pnExportState = oExport["ExportState"] as PDFName;
                // An Export dictionary without ExportState counts as "ON". ParseUsage applies the
                // same default to PrintState and ViewState below.
                m_ExportState = pnExportState != null ? pnExportState.Value : "ON";
            }
            else
            {
                m_HasExport = false;
                m_ExportState = null;
            }
            // ------
            PDFDictionary oZoom = m_Document.TryGetDirectObject(m_PDFUsage["Zoom"]) as PDFDictionary;
            if (oZoom != null)
            {
                m_HasZoom = true;
                // The keys are lowercase min and max. A bound that is missing or not a number
                // falls back to its unbounded default.
                PDFNumber pnZoomMin = oZoom["min"] as PDFNumber;
                m_ZoomMin = pnZoomMin != null ? pnZoomMin.ValueFloat : 0f;
                PDFNumber pnZoomMax = oZoom["max"] as PDFNumber;
                m_ZoomMax = pnZoomMax != null ? pnZoomMax.ValueFloat : float.MaxValue;
            }
            else
            {
                m_HasZoom = false;
                m_ZoomMin = 0f;
                m_ZoomMax = float.MaxValue;
            }
            // ------
            PDFDictionary oPrint = m_Document.TryGetDirectObject(m_PDFUsage["Print"]) as PDFDictionary;
            if (oPrint != null)
            {
                m_HasPrint = true;
                PDFName pnPrintType = oPrint["Subtype"] as PDFName;
                m_PrintType = pnPrintType != null ? pnPrintType.Value : null;
                PDFName pnPrintState = oPrint["PrintState"] as PDFName;
                // Subtype and PrintState are read on their own, so either one can be present
                // without the other.
                m_PrintState = pnPrintState != null ? pnPrintState.Value : "ON";
            }
            else
            {
                m_HasPrint = false;
                m_PrintType = null;
                m_PrintState = null;
            }
            // ------
            PDFDictionary oView = m_Document.TryGetDirectObject(m_PDFUsage["View"]) as PDFDictionary;
            if (oView != null)
            {
                m_HasView = true;
                PDFName pnViewState = oView["ViewState"] as PDFName;
                m_ViewState = pnViewState != null ? pnViewState.Value : "ON";
            }
            else
            {
                m_HasView = false;
                m_ViewState = null;
            }
            // ------
            PDFDictionary oUser = m_Document.TryGetDirectObject(m_PDFUsage["User"]) as PDFDictionary;
            if (oUser != null)
            {
                PDFName pnUserType = oUser["Type"] as PDFName;
                m_UserType = pnUserType != null ? pnUserType.Value : null;
                // Name may be a single string or an array of strings.
                PDFObject poUserName = oUser["Name"];

                if (poUserName is PDFArray)
                {
                    PDFArray soUserNames = poUserName as PDFArray;
                    m_UserName = new List<string>();
                    // Elements that are not strings are skipped. For example, an array of "a", 5
                    // and "b" yields the two names "a" and "b".
                    for (int i = 0; i < soUserNames.Length; i++)
                    {
                        PDFString psUser = (soUserNames[i]) as PDFString;
                        if (psUser != null)
                        {
                            m_UserName.Add(new PDFTextString(psUser).Value);
                        }
                    }
                }
                else if (poUserName is PDFString)
                {
                    m_UserName = new List<string>();
                    m_UserName.Add(new PDFTextString(poUserName as PDFString).Value);
                }
                else
                {
                    // Any other Name type leaves no names, so BuildUsage will later drop the User
                    // entry even if Type was read.
                    m_UserName = null;
                }
            }
            else
            {
                m_UserType = null;
                m_UserName = null;
            }
            // ------
            PDFDictionary oPageElement = m_Document.TryGetDirectObject(m_PDFUsage["PageElement"]) as PDFDictionary;
            if (oPageElement != null)
            {
                PDFName pnSubtype = oPageElement["Subtype"] as PDFName;
                m_PageElement = pnSubtype != null ? pnSubtype.Value : null;
            }
            else
            {
                m_PageElement = null;
            }
        }
        #endregion
        #region Export

        /// <summary>
        /// Writes every entry again from the current fields, replacing each sub-dictionary with a
        /// new direct dictionary. Entries whose fields are absent are removed, so the dictionary
        /// ends up mirroring the fields exactly.
        /// </summary>
        internal void BuildUsage()
        {
            bool bNewUsage = m_PDFUsage == null;

            if (!bNewUsage)
            {
                // An existing dictionary that is an indirect object has its reference assigned to
                // the document Root before its entries are rewritten. A direct dictionary leaves
                // Root as it is.
                if (m_PDFUsage.Reference != null)
                {
                    m_Document.Root = m_PDFUsage.Reference;
                }
            }
            else
            {
                // A dictionary created here is registered only at the end, after all its entries
                // are filled.
                m_PDFUsage = new PDFDictionary();
            }
            // Creator
            if (m_Creator != null)
            {
                PDFDictionary oCreator = new PDFDictionary();

                // CreatorInfo is written only when Creator is set, so a CreatorType on its own is
                // dropped.
                oCreator["Creator"] = new PDFTextString(m_Creator).Encode();
                if (m_CreatorType != null)
                {
                    oCreator["Subtype"] = new PDFName(m_CreatorType, false);
                }
                m_PDFUsage["CreatorInfo"] = oCreator;
            }
            else
            {
                m_PDFUsage.Remove("CreatorInfo");
            }
            // Language
            if (m_Lang != null)
            {
                PDFDictionary oLang = new PDFDictionary();
                oLang["Lang"] = new PDFTextString(m_Lang).Encode();
                if (m_LangPreferred != null)
                {
                    // Preferred is omitted when null, so a freshly set Lang with no preference
                    // writes only Lang.
                    oLang["Preferred"] = new PDFName(m_LangPreferred, false);
                }
                m_PDFUsage["Language"] = oLang;
            }
            else
            {
                m_PDFUsage.Remove("Language");
            }
            // Export
            if (m_ExportState != null)
            {
                PDFDictionary oExport = new PDFDictionary();
                // Export is written from the state string alone, whatever m_HasExport holds.
                oExport["ExportState"] = new PDFName(m_ExportState, false);
                m_PDFUsage["Export"] = oExport;
            }
            else
            {
                m_PDFUsage.Remove("Export");
            }
            // Zoom
            if (m_HasZoom)
            {
                PDFDictionary oZoom = new PDFDictionary();
                // Only bounds that differ from the defaults are written. For example, min 0.5 with
                // max float.MaxValue produces a Zoom dictionary with only min 0.5.
                if (m_ZoomMin != 0f)
                {
                    oZoom["min"] = new PDFNumber(m_ZoomMin);
                }
                if (m_ZoomMax != float.MaxValue)
                {
                    oZoom["max"] = new PDFNumber(m_ZoomMax);
                }
                m_PDFUsage["Zoom"] = oZoom;
            }
            else
            {
                m_PDFUsage.Remove("Zoom");
            }
            // Print
            if (m_PrintState != null)
            {
                PDFDictionary oPrint = new PDFDictionary();
                // PrintState is always written when Print exists, while Subtype is added only if
                // PrintType is set.
                oPrint["PrintState"] = new PDFName(m_PrintState, false);
                if (m_PrintType != null)
                {
                    oPrint["Subtype"] = new PDFName(m_PrintType, false);
                }
                m_PDFUsage["Print"] = oPrint;
            }
            else
            {
                m_PDFUsage.Remove("Print");
            }
            // View
            if (m_ViewState != null)
            {
                PDFDictionary oView = new PDFDictionary();
                oView["ViewState"] = new PDFName(m_ViewState, false);
                m_PDFUsage["View"] = oView;
            }
            else
            {
                m_PDFUsage.Remove("View");
            }
            // User
            if (m_UserName != null && m_UserName.Count > 0 && m_UserType != null)
            {
                // User is written only when there is a Type and at least one name. Otherwise any
                // existing User entry is removed.
                PDFDictionary oUser = new PDFDictionary();
                oUser["Type"] = new PDFName(m_UserType, false);

                // One name is written as a single string and two or more as an array, which
                // matches the two forms ParseUsage accepts.
                if (m_UserName.Count == 1)
                {
                    oUser["Name"] = new PDFTextString(m_UserName[0]).Encode();
                }
                else
                {
                    PDFArray oNames = new PDFArray();

                    foreach (string userName in m_UserName)
                    {
                        oNames.Add(new PDFTextString(userName).Encode());
                    }
                    oUser["Name"] = oNames;
                }
                m_PDFUsage["User"] = oUser;
            }
            else
            {
                m_PDFUsage.Remove("User");
            }
            // Page Element
            if (m_PageElement != null)
            {
                PDFDictionary oPageElement = new PDFDictionary();
                oPageElement["Subtype"] = new PDFName(m_PageElement, false);
                m_PDFUsage["PageElement"] = oPageElement;
            }
            else
            {
                m_PDFUsage.Remove("PageElement");
            }

            if (bNewUsage)
            {
                // Registers the newly created dictionary as a document object. An existing
                // dictionary was edited in place, so it is not registered again.
                m_Document.SetDirectObject(m_PDFUsage);
            }
        }
        #endregion
    }
}
