/*
 * Holds one usage application entry: an event, the optional content groups it covers and its
 * category names, either read from a PDF dictionary or built new. Parse turns the Event name into
 * an OCEventTypeEnum, looks up each referenced group through the owning OCProperties and keeps the
 * category names. Rebuild writes these back, either editing the existing dictionary or adding a
 * new one to the document. Clone copies the lists but not the dictionary, so the copy is written
 * as a separate object.
 */
using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;

namespace DradeZa.OptionalContent
{
    public class OCUsageApplication
    {
        #region Constructors

        internal OCUsageApplication(OCProperties pProperties, Document pDoc, PDFDictionary pDict)
        {
            m_oProperties = pProperties;
            m_oDoc = pDoc;
            m_oDict = pDict;
            Parse();
        }

        /// <summary>
        /// Starts with no groups, exactly one category and no dictionary, so Rebuild creates a
        /// dictionary and adds it.
        /// </summary>
        internal OCUsageApplication(OCProperties pProperties, Document pDoc, OCEventTypeEnum pEvent, String pCategory)
        {
            m_oProperties = pProperties;
            m_oDoc = pDoc;
            m_oDict = null;
            m_eEventType = pEvent;
            m_oOCGs = new List<OCGroup>();
            m_oCategories = new List<String>();
            m_oCategories.Add(pCategory);
        }

        /// <summary>
        /// The lists are new but hold the same OCGroup objects and strings. m_oDict stays null, so
        /// a Rebuild on the copy never changes the source's dictionary.
        /// </summary>
        private OCUsageApplication(OCUsageApplication pUsageApplication)
        {
            m_oProperties = pUsageApplication.m_oProperties;
            m_oDoc = pUsageApplication.m_oDoc;
            m_oDict = null;
            m_eEventType = pUsageApplication.m_eEventType;
            m_oCategories = new List<String>(pUsageApplication.m_oCategories);
            m_oOCGs = new List<OCGroup>(pUsageApplication.m_oOCGs);
        }

        internal OCUsageApplication Clone()
        { return new OCUsageApplication(this); }

        #endregion Constructors

        #region Properties

        private const String KEY_EVENT = "Event";
        private const String KEY_OCGS = "OCGs";
        private const String KEY_CATEGORY = "Category";

        // General
        private OCProperties m_oProperties;
        private Document m_oDoc;
        private PDFDictionary m_oDict;

        // OCG
        private OCEventTypeEnum m_eEventType;
        private List<OCGroup> m_oOCGs;
        private List<String> m_oCategories;
        
        public OCEventTypeEnum EventType
        { get { return m_eEventType; } }

        public List<OCGroup> OCGs
        { get { return m_oOCGs; } }

        public List<String> Category
        { get { return m_oCategories; } }

        internal PDFDictionary Dict
        { get { return m_oDict; } }

        #endregion Properties


        #region Parsing

        private void Parse()
        {
            // Event
            String sEventType = (m_oDoc.GetXRefItem(m_oDict[KEY_EVENT]) as PDFName).Value;

            // Parse needs Event to resolve to a name object. A name other than View, Print or
            // Export matches no case and leaves m_eEventType at the enum's default value.
            switch (sEventType)
            {
                case "View":
                    m_eEventType = OCEventTypeEnum.View;
                    break;
                case "Print":
                    m_eEventType = OCEventTypeEnum.Print;
                    break;
                case "Export":
                    m_eEventType = OCEventTypeEnum.Export;
                    break;
            }
            

            // OCGroups
            m_oOCGs = new List<OCGroup>();
            PDFArray oOCGs = m_oDoc.GetXRefItem(m_oDict[KEY_OCGS]) as PDFArray;
            if (oOCGs != null)
            {
                foreach (PDFObject oOCGroup in oOCGs)
                {
                    // Only indirect references are looked up. Direct entries, and references for
                    // which the LookupOCGroup result is not an OCGroup, are skipped, so the list
                    // can be shorter than the array.
                    PDFXRefPtr oOCGRef = oOCGroup as PDFXRefPtr;
                    if (oOCGRef != null)
                    {
                        OCGroup oOCG = m_oProperties.LookupOCGroup(oOCGRef) as OCGroup;

                        if (oOCG != null)
                        {
                            m_oOCGs.Add(oOCG);
                        }
                    }
                }
            }

            // Category
            m_oCategories = new List<String>();
            PDFArray oCategories = m_oDoc.GetXRefItem(m_oDict[KEY_CATEGORY]) as PDFArray;
            if (oCategories != null)
            {
                foreach (PDFObject oCategory in oCategories)
                {
                    // Entries that are not names are dropped, and a Category that is absent or not
                    // an array gives an empty list.
                    PDFName oCategoryName = oCategory as PDFName;
                    if (oCategoryName != null)
                    {
                        m_oCategories.Add(oCategoryName.Value);
                    }
                }
            }            
        }

        #endregion Parsing

        #region Rebuild

        internal void Rebuild()
        {
            Boolean bNewDict = (m_oDict == null);

            if (!bNewDict)
            {
                if (m_oDict.PDFXRefPtr != null)
                {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                }
            }
            else
            {
                m_oDict = new PDFDictionary();
            }

            // An event value outside these three cases writes nothing, so any Event already in an
            // existing dictionary stays as it was.
            switch (m_eEventType)
            {
                case OCEventTypeEnum.View:
                    m_oDict[KEY_EVENT] = new PDFName("View", false);
                    break;
                case OCEventTypeEnum.Print:
                    m_oDict[KEY_EVENT] = new PDFName("Print", false);
                    break;
                case OCEventTypeEnum.Export:
                    m_oDict[KEY_EVENT] = new PDFName("Export", false);
                    break;
            }

            if (m_oOCGs.Count > 0)
            {
                PDFArray oOCGs = new PDFArray();
                foreach (OCGroup oOCGroup in m_oOCGs)
                {
                    // Each group is written by its dictionary's reference, so every group's Dict
                    // needs a PDFXRefPtr before this runs.
                    oOCGs.Add(oOCGroup.Dict.PDFXRefPtr);
                }
                m_oDict[KEY_OCGS] = oOCGs;
            }
            else
            {
                m_oDict.Remove(KEY_OCGS);
            }

            // Category is always written, as an empty array when the list is empty, whereas OCGs
            // is removed when it has no groups.
            PDFArray oCategory = new PDFArray();
            foreach (String sCategory in m_oCategories)
            {
                oCategory.Add(new PDFName(sCategory, false));
            }
            m_oDict[KEY_CATEGORY] = oCategory;

            if (bNewDict)
            {
                m_oDoc.Add(m_oDict);
            }
        }

        #endregion Rebuild
    }
}
