/*
 * Manages header and footer settings for a document. It holds user-wide values (date format, page
 * numbering, Bates numbering, margin fitting) and a dictionary of named HeaderFooterItem presets,
 * and reads both from and writes both to user-settings XML. One item is the current one being
 * edited, and the empty-string key holds the unnamed working item, which is never written out.
 * Separately, InitHeaderFooterXML reads header/footer XML already stored on a document page, and
 * the UpdateXFromXml methods copy its margins, page range and templates into the current item or
 * doc item, so Init must succeed before any of them is called.
 */
using System.Collections.Generic;
using DradeZa;
using DradeZa.HeaderFooter;
using Mirilix.Types.Core.Enums;
using System.Xml.Linq;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Core.Application
{
    public class HeaderFooterManagerBase : IUserSettings
    {
        #region Constants

        protected const string KEY_HEADER_FOOTER = "HeaderFooter";
        /// <summary>
        /// Child element names inside the settings element; LoadUserSettings and SaveUserSettings
        /// use the same names so each value round-trips.
        /// </summary>
        private const string KEY_DATE_FORMAT = "DateFormat";
        private const string KEY_PAGE_NUMBER_FORMAT = "PageNumberFormat";
        private const string KEY_PAGE_NUMBER_START = "PageNumberStart";
        private const string KEY_BATES_DIGITS = "BatesDigits";
        private const string KEY_BATES_START = "BatesStart";
        private const string KEY_BATES_PREFIX = "BatesPrefix";
        private const string KEY_BATES_SUFFIX = "BatesSuffix";
        private const string KEY_FIT_CONTENTS_IN_MARGINS = "FitContentsInMargins";
        private const string KEY_SAVED_SETTINGS = "SavedSettings";
        private const string KEY_HEADER_FOOTER_ITEM = "HeaderFooterItem";

        /// <summary>
        /// Replacement used when a loaded date format is exactly the lowercase variant checked in
        /// LoadUserSettings.
        /// </summary>
        private const string DEFAULT_DEFAULT_DATE_FORMAT = "MM/dd/yy";

        #endregion

        #region Members

        /// <summary>
        /// Despite their names these fields hold the live current values: the public properties
        /// read and write them and SaveUserSettings persists them, so the initializers are only the
        /// values in effect before settings load.
        /// </summary>
        private string DEFAULT_DATE_FORMAT = "MM/dd/yy";
        private string DEFAULT_PAGE_NUM_FORMAT = "Page 1 of n";
        private int DEFAULT_START_PAGE_NUMBER = 1;
        private int DEFAULT_BATES_DIGITS = 6;
        private int DEFAULT_BATES_START = 1;
        private string DEFAULT_BATES_PREFIX = "";
        private string DEFAULT_BATES_SUFFIX = "";
        private bool DEFAULT_FIT_CONTENTS_IN_MARGINS = false;

        /// <summary>
        /// Saved presets keyed by name; the empty-string key is reserved for the unnamed working
        /// item and is skipped on save. The default string comparer makes lookups ordinal and
        /// case-sensitive.
        /// </summary>
        protected readonly Dictionary<string, HeaderFooterItem> m_oSavedItemsDict;
        protected HeaderFooterItem m_oCurrentItem;
        protected HeaderFooterXml m_oHeaderFooterXml;
        private readonly TempDocumentGetter _tempDocGetter;

        #endregion

        #region Initialization

        public HeaderFooterManagerBase(TempDocumentGetter pTempDocumentGetter)
        {
            m_oSavedItemsDict = new Dictionary<string, HeaderFooterItem>();
            m_oCurrentItem = null;
            m_oHeaderFooterXml = null;

            // The fresh item is both the current item and the empty-key entry, so they start as
            // the same object.
            m_oCurrentItem = new HeaderFooterItem(pTempDocumentGetter);
            m_oSavedItemsDict.Add("", m_oCurrentItem);
            _tempDocGetter = pTempDocumentGetter;
        }

        #endregion

        #region Properties

        public int BatesDigits
        {
            get { return DEFAULT_BATES_DIGITS; }
            set { DEFAULT_BATES_DIGITS = value; }
        }

        public int BatesStart
        {
            get { return DEFAULT_BATES_START; }
            set { DEFAULT_BATES_START = value; }
        }

        public string BatesPrefix
        {
            get { return DEFAULT_BATES_PREFIX; }
            set { DEFAULT_BATES_PREFIX = value; }
        }

        public string BatesSuffix
        {
            get { return DEFAULT_BATES_SUFFIX; }
            set { DEFAULT_BATES_SUFFIX = value; }
        }

        public string PageNumFormat
        {
            get { return DEFAULT_PAGE_NUM_FORMAT; }
            set { DEFAULT_PAGE_NUM_FORMAT = value; }
        }
        public int StartPageNumber
        {
            get { return DEFAULT_START_PAGE_NUMBER; }
            set { DEFAULT_START_PAGE_NUMBER = value; }
        }
        public string DateFormat
        {
            get { return DEFAULT_DATE_FORMAT; }
            set { DEFAULT_DATE_FORMAT = value; }
        }
        public bool FitsContentsInMargins
        {
            get { return DEFAULT_FIT_CONTENTS_IN_MARGINS; }
            set { DEFAULT_FIT_CONTENTS_IN_MARGINS = value; }
        }

        #endregion

        #region Methods

        public void LoadUserSettings(XElement pXel)
        {
            XElement itemEl;
            // Each value keeps its current setting when its element is absent. Numeric and boolean
            // values go through int.Parse and bool.Parse, which throw on malformed text, leaving
            // earlier fields already updated and later ones unchanged.
            itemEl = pXel.Element(KEY_DATE_FORMAT);
            DEFAULT_DATE_FORMAT = (itemEl != null)
                ? itemEl.Value : DEFAULT_DATE_FORMAT;
            // In .NET date format strings lowercase mm means minutes, so this exact stored value
            // is swapped for the month-based MM/dd/yy; other spellings pass through unchanged.
            if (DEFAULT_DATE_FORMAT == "mm/dd/yy")
            {
                DEFAULT_DATE_FORMAT = DEFAULT_DEFAULT_DATE_FORMAT;
            }
            itemEl = pXel.Element(KEY_PAGE_NUMBER_FORMAT);
            DEFAULT_PAGE_NUM_FORMAT = (itemEl != null)
                                    ? itemEl.Value : DEFAULT_PAGE_NUM_FORMAT;
            itemEl = pXel.Element(KEY_PAGE_NUMBER_START);
            DEFAULT_START_PAGE_NUMBER = (itemEl != null)
                ? int.Parse(itemEl.Value) : DEFAULT_START_PAGE_NUMBER;
            itemEl = pXel.Element(KEY_BATES_DIGITS);
            DEFAULT_BATES_DIGITS = (itemEl != null)
                ? int.Parse(itemEl.Value) : DEFAULT_BATES_DIGITS;
            itemEl = pXel.Element(KEY_BATES_START);
            DEFAULT_BATES_START = (itemEl != null)
                ? int.Parse(itemEl.Value) : DEFAULT_BATES_START;
            itemEl = pXel.Element(KEY_BATES_PREFIX);
            DEFAULT_BATES_PREFIX = (itemEl != null)
                                         ? itemEl.Value : DEFAULT_BATES_PREFIX;
            itemEl = pXel.Element(KEY_BATES_SUFFIX);
            DEFAULT_BATES_SUFFIX = (itemEl != null)
                                         ? itemEl.Value : DEFAULT_BATES_SUFFIX;
            itemEl = pXel.Element(KEY_FIT_CONTENTS_IN_MARGINS);
            DEFAULT_FIT_CONTENTS_IN_MARGINS = (itemEl != null)
                ? bool.Parse(itemEl.Value) : DEFAULT_FIT_CONTENTS_IN_MARGINS;

            // Every HeaderFooterItem child is parsed; entries FromXML returns null for are
            // skipped, and an item whose Name is already present overwrites the earlier one.
            var items = pXel.Elements(KEY_HEADER_FOOTER_ITEM);
            if (items != null)
            {
                foreach (XElement item in items)
                {
                    HeaderFooterItem hfItem = HeaderFooterItem.FromXML(item, _tempDocGetter);
                    if (hfItem != null)
                    {
                        m_oSavedItemsDict[hfItem.Name] = hfItem;
                    }
                }
            }
        }

        public void SaveUserSettings(System.Xml.XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(KEY_DATE_FORMAT,
                                                DEFAULT_DATE_FORMAT);
            pXmlTextWriter.WriteElementString(KEY_PAGE_NUMBER_FORMAT,
                                                DEFAULT_PAGE_NUM_FORMAT);
            pXmlTextWriter.WriteElementString(KEY_PAGE_NUMBER_START,
                                                DEFAULT_START_PAGE_NUMBER.ToString());
            pXmlTextWriter.WriteElementString(KEY_BATES_DIGITS,
                                                DEFAULT_BATES_DIGITS.ToString());
            pXmlTextWriter.WriteElementString(KEY_BATES_START,
                                                DEFAULT_BATES_START.ToString());
            // Empty prefix and suffix are not written; on load their absence just keeps the
            // current value.
            if (!string.IsNullOrEmpty(DEFAULT_BATES_PREFIX))
            {
                pXmlTextWriter.WriteElementString(KEY_BATES_PREFIX,
                                                    DEFAULT_BATES_PREFIX.ToString());
            }
            if (!string.IsNullOrEmpty(DEFAULT_BATES_SUFFIX))
            {
                pXmlTextWriter.WriteElementString(KEY_BATES_SUFFIX,
                                                    DEFAULT_BATES_SUFFIX.ToString());
            }
            // bool.ToString yields True or False, which bool.Parse reads back on load.
            pXmlTextWriter.WriteElementString(KEY_FIT_CONTENTS_IN_MARGINS,
                                                DEFAULT_FIT_CONTENTS_IN_MARGINS.ToString());

            // Named presets are written one element each, wrapping the item's own output; the
            // unnamed working item and null entries are skipped.
            foreach (string hfitem in m_oSavedItemsDict.Keys)
            {
                if (hfitem != "")
                {
                    HeaderFooterItem item = m_oSavedItemsDict[hfitem];
                    if (item != null)
                    {
                        pXmlTextWriter.WriteStartElement(KEY_HEADER_FOOTER_ITEM);
                        item.SaveUserSettings(pXmlTextWriter);
                        pXmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read, so callers can change it without touching the
        /// dictionary; it includes the empty-string name.
        /// </summary>
        public List<string> HeaderFooterItemNames
        {
            get
            {
                var itemNameList = new List<string>();
                itemNameList.AddRange(m_oSavedItemsDict.Keys);
                return itemNameList;
            }
        }

        public HeaderFooterItem CurrentItem
        {
            get { return m_oCurrentItem; }
        }

        /// <summary>
        /// Index 0 discards the working item and starts a blank one under the empty key. Any other
        /// index loads the preset named pName as a clone, so edits don't reach the stored preset
        /// until SaveSettingsToItem; the index is not used beyond the zero test, and an unknown
        /// pName throws KeyNotFoundException.
        /// </summary>
        public void SetItem(int pIndex, string pName)
        {
            if (pIndex == 0)
            {
                m_oCurrentItem = new HeaderFooterItem(_tempDocGetter);
                m_oSavedItemsDict[""] = m_oCurrentItem;
            }
            else
            {
                m_oCurrentItem = m_oSavedItemsDict[pName].Clone();
            }
        }

        /// <summary>
        /// Stores the current item under pName, replacing a saved item of that name; returns true
        /// when the name is new.
        /// </summary>
        public bool SaveSettingsToItem(string pName)
        {
            bool bNewName = !m_oSavedItemsDict.ContainsKey(pName);
            m_oCurrentItem.Save(pName);
            // The dictionary keeps the current item object itself, so further edits to CurrentItem
            // also change this stored preset until SetItem replaces the current item.
            m_oSavedItemsDict[pName] = m_oCurrentItem;
            return bNewName;
        }

        public void DeleteSettingsInItem(string pName)
        {
            // Removing a missing name does nothing; removing the current item's name leaves
            // CurrentItem in place.
            m_oSavedItemsDict.Remove(pName);
        }

        private string GetHeaderFooterXML(Page pPage,
                                            IPageRangeDocItem pCurrentDocItem)
        {
            // Tries the given page first; only if it has no XML are the document's catalog pages
            // scanned in order.
            var xmlString = PageHeaderFooter.GetHeaderFooterXML(pPage,
                                                    pCurrentDocItem.Document);
            if (!string.IsNullOrEmpty(xmlString))
                return xmlString;
            for (int i = 0; i < pCurrentDocItem.Document.DocCatalog.Pages.Count; i++)
            {
                // IndexOf maps catalog page i to its position in the item's selected page list,
                // and pages outside the selection are skipped. Example: with Pages [4, 7, 9] and
                // XML only on catalog page 7, PreviewPageIndex becomes 1.
                int pageIndex = pCurrentDocItem.Pages.IndexOf(i);
                if (pageIndex < 0)
                    continue;
                xmlString = PageHeaderFooter.GetHeaderFooterXML(
                    pCurrentDocItem.Document.DocCatalog.Pages[i],
                    pCurrentDocItem.Document);
                if (!string.IsNullOrEmpty(xmlString))
                {
                    pCurrentDocItem.PreviewPageIndex = pageIndex;
                    break;
                }
            }
            // If no page has XML the result is null or empty and PreviewPageIndex is left as it
            // was.
            return xmlString;
        }

        public void InitHeaderFooterXML(IPageRangeDocItem pCurrentDocItem)
        {
            int previewPageIndex = pCurrentDocItem.PreviewPageIndex;
            List<int> pages = pCurrentDocItem.Pages;
            // PreviewPageIndex indexes the item's page list, and the value found there is the
            // catalog page index.
            Page page = pCurrentDocItem.Document.DocCatalog.Pages[pages[previewPageIndex]];
            string xmlString = GetHeaderFooterXML(page, pCurrentDocItem);

            // When no page carries XML, m_oHeaderFooterXml keeps its previous value, which is null
            // until a first success.
            if (!string.IsNullOrEmpty(xmlString))
            {
                m_oHeaderFooterXml = new HeaderFooterXml(xmlString);
            }
        }

        public void UpdateMarginsFromXml()
        {
            double left, top, right, bottom;

            m_oHeaderFooterXml.GetMargins(out left, out top,
                                                    out right, out bottom);
            // The XML margins are doubles and are narrowed to float for the item.
            CurrentItem.SetMarginsLeft((float) left, true);
            CurrentItem.SetMarginsTop((float) top, true);
            CurrentItem.SetMarginsRight((float) right, true);
            CurrentItem.SetMarginsBottom((float) bottom, true);
        }

        public void UpdatePageRangeFromXml(IPageRangeDocItem pCurrentDocItem)
        {
            string pageRange;
            PageRangeFlags pageRangeType;

            m_oHeaderFooterXml.GetPageRangeInfo(out pageRangeType,
                out pageRange);
            pCurrentDocItem.SelectedFlags = pageRangeType;
            pCurrentDocItem.UpdateSelection(pageRange, false);
        }

        public void UpdateHeaderFooterTemplatesFromXml()
        {
            var headerFooterList =
                m_oHeaderFooterXml.GetHeaderFooterTemplates();
            for (int i = 0; i < headerFooterList.Count; i++)
            {
                if (string.IsNullOrEmpty(headerFooterList[i]))
                {
                    continue;
                }
                // The template list is read by position: entries 0 to 2 fill header slots and
                // entries from 3 onward fill footer slots, so entry 4 goes to footer slot 1. Empty
                // entries are skipped and leave that slot's existing template.
                if (i < 3)
                {
                    CurrentItem.SetPageHeadersTemplete(i, headerFooterList[i]);
                }
                else
                {
                    CurrentItem.SetPageFooterTemplete(i - 3, headerFooterList[i]);
                }
            }
        }

        #endregion
    }
}
