using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Tags;
using Mirilix.Framework.Dependencies;
using Mirilix.Windows.Tabs.PageSet;

namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// The page set's tags: the tag field manager of the set, its tag fields as the set file
    /// writes them, and the tagging of the set's pages.
    /// </summary>
    public partial class PageSetBEXFile
    {
        //DO NOT CHANGE THESE VALUES!!!!
        private const string KEY_TAGFIELDS = "TagFields";
        private const string KEY_EXTRACTORS = "TagExtractors";
        private const string KEY_SORTSTATE = "SortState";
        private const string KEY_EXTRACTOR = "Extractor";
        private const string KEY_TAGFIELD = "TagField";
        private const string KEY_NAME = "Name";
        private const string KEY_ID = "ID";
        //Do NOT change these values

        private const string KEY_REGIONS = "Regions";
        private const string KEY_REGION = "Region";

        //Obsolete
        private const string KEY_AUTOMARK = "ExtractWithAutomark";

        private const string VAL_TRUE = "True";
        private const string VAL_FALSE = "False";

        private TagFieldManager _tagFieldManager;

        internal TagFieldManager GetDefaultTagFields()
        {
            string key = WinPreferences.Keg.PageSetTagFields;
            TagFieldManager manager = TagFieldManager.FromString(key);

            //Assign the Parent
            if (manager != null)
                manager.Parent = this;
            else if (!String.IsNullOrEmpty(key))
                manager = PageSetBEXFile.GenerateDefaultTags(this);
            
            return manager;
        }

        /// <summary>
        /// Builds Discipline, DrawingType and Series fields with one extractor keyed on DrawingType
        /// and Series; bex may be null, as in DefaultTagFields, where only the string form is
        /// needed.
        /// </summary>
        private static TagFieldManager GenerateDefaultTags(PageSetBEXFile bex = null)
        {
            var fields = new List<TagField>
            {
                new TagField(TagId.Discipline),
                new TagField(TagId.DrawingType),
                new TagField(TagId.Series)
            };
            var extractors = new List<string> { TagGenerator.GetKey(TagId.DrawingType, TagId.Series) };
            return new TagFieldManager(bex, fields, extractors, null, null);
        }

        public static string DefaultTagFields => GenerateDefaultTags().ToString();

        public TagFieldManager TagFieldMgr
        {
            get
            {
                // Built lazily from preferences on first read, after ClearTags or after Close; it
                // can still be null when the stored key is empty and does not parse.
                return _tagFieldManager ?? (_tagFieldManager = GetDefaultTagFields());
            }
            set
            {
                _tagFieldManager = value;
                // The setter writes Parent on the value straight away, so assigning null throws
                // here.
                _tagFieldManager.Parent = this;
            }
        }

        public void ClearTags()
        {
            _tagFieldManager = null;
        }

        public void DoTaggingOnNewPages(bool matchByDoc = false)
        {
            if (mPageSetList == null || mNewPages == null || !mNewPages.Any())
            { return; }

            // The rebuild must run first so that items for the new pages exist before they are
            // matched.
            UpdateThumbnailLayout();

            var newPages = new HashSet<Page>(mNewPages);
            // The pending pages are cleared before tagging, so a second call does nothing until
            // new pages arrive.
            mNewPages = null;

            List<PageSetItem> newPageSetItems;
            if (matchByDoc)
            {
                // Matching by document compares file name and page index instead of page identity;
                // this is useful when the page objects were recreated by a reopen.
                newPageSetItems = mPageSetList.Where(psi => newPages.FirstOrDefault(page => page.Document.FileName == psi.DocumentFileName && page.Index == psi.PageIndex) != null).ToList();
            }
            else
            {
                newPageSetItems = mPageSetList.Where(psi => newPages.Contains(psi.GetPage(true))).ToList();
            }

            TagFieldMgr.MarkFieldsAsDirty();
            DoTagging(newPageSetItems);
        }

        private DockTabPageSet DockTab => Redline.Core.DockTabs["Sets"] as DockTabPageSet;

        internal void DoTagging(List<PageSetItem> items = null)
        {
            if (items == null)
            {
                if (mPageSetList != null)
                {
                    // With no page items, items stays null. GatherAndApplyTags then gets null, and
                    // tag deletion does nothing.
                    if (mPageSetList.Any(psi => !psi.IsCategoryItem()))
                        items = mPageSetList.Where(psi => !psi.IsCategoryItem()).ToList();
                }
            }

            if (TagFieldMgr.HasTagsToDelete)
                DeleteTags(items);

            DockTab.GatherAndApplyTags(items);
        }

        private void DeleteTags(List<PageSetItem> items)
        {
            if (TagFieldMgr.TagsToDelete != null && items != null)
            {
                List<TagEdits> tagEdits = new List<TagEdits>();

                foreach (PageSetItem psi in items)
                {
                    TagEdits te = new TagEdits(psi);

                    bool bModified = false;
                    foreach (TagField tagToDelete in TagFieldMgr.TagsToDelete)
                    {
                        // A tag is deleted only when key, type and ID all match.
                        Tag oTag = psi.Tags.FirstOrDefault(t => t.Key == tagToDelete.Key && t.Type == tagToDelete.Type && t.ID == tagToDelete.ID);
                        if (oTag != null)
                        {
                            bModified = true;
                            te.DeleteTag(oTag.Key);
                        }

                    }
                    if (bModified)
                        tagEdits.Add(te);
                }

                if (tagEdits.Count > 0)
                {
                    if (DockTab != null)
                        DockTab.ApplyTags(tagEdits);
                }
            }
        }

        /// <summary>
        /// A known TagId needs only the id. An unknown or missing id needs both a name and a type,
        /// and otherwise the field is skipped. A constructor exception also gives null, which drops
        /// the field.
        /// </summary>
        private static TagField? ReadTagField(XElement pXel)
        {
            XElement? namedId = pXel.Element(KEY_ID);
            XElement? name = pXel.Element(KEY_NAME);
            XElement? type = pXel.Element("Type");
            XElement? automark = pXel.Element(KEY_AUTOMARK);
            // AutoMark is true only for the exact VAL_TRUE text, and any other value means false.
            bool bAutoMark = (automark != null && automark.Value == VAL_TRUE);
            XElement? regions = pXel.Element(KEY_REGIONS);
            List<TagRegion>? tagRegions = ReadTagRegions(regions);

            try
            {
                TagField oTtag;
                if (namedId == null || namedId.Value == TagId.Unknown.ToString())
                {
                    if (name == null || string.IsNullOrEmpty(name.Value) || type == null || string.IsNullOrEmpty(type.Value))
                    {
                        return null;
                    }
                    oTtag = new TagField(name.Value, type.Value, tagRegions!, bAutoMark, false);
                }
                else
                {
                    oTtag = new TagField(namedId.Value, tagRegions!, bAutoMark, true);
                }

                // A freshly read field must not count as a user change.
                oTtag.ClearDirtyFlag();

                return oTtag;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Always returns a manager, never null. Missing or empty XML gives a manager with no
        /// fields. Invalid tag fields are dropped silently.
        /// </summary>
        public static TagFieldManager ReadTagFields(XElement? pTagFieldsXel, PageSetBEXFile? bex = null)
        {
            if ((pTagFieldsXel == null) || !pTagFieldsXel.HasElements)
            {
                return new TagFieldManager(bex, null, null, null, null);
            }

            var oTagElements = pTagFieldsXel.Elements(KEY_TAGFIELD);
            if (oTagElements == null)
            {
                return new TagFieldManager(bex, null, null, null, null);
            }

            List<TagField> oTagFields = new List<TagField>();
            foreach (XElement element in oTagElements)
            {
                TagField? oTag = ReadTagField(element);
                if (oTag != null)
                {
                    oTagFields.Add(oTag);
                }
            }

            XElement? sort = pTagFieldsXel.Element(KEY_SORTSTATE);
            string? sortValue = sort == null ? null : sort.Value;

            XElement? extractors = pTagFieldsXel.Element(KEY_EXTRACTORS);
            List<string>? oExtractors = ReadTagExtractors(extractors);

            TagFieldManager manager = new TagFieldManager(bex, oTagFields, oExtractors, null, sortValue);
            return manager;
        }

        /// <summary>
        /// Returns null when there are no region elements. Duplicates are removed by comparing
        /// string forms, so two equivalent regions are kept only once.
        /// </summary>
        private static List<TagRegion>? ReadTagRegions(XElement? pXel)
        {
            if ((pXel == null) || !pXel.HasElements)
            {
                return null;
            }

            var oRegions = pXel.Elements(KEY_REGION);
            if (oRegions == null)
            {
                return null;
            }

            List<TagRegion> retRegions = new List<TagRegion>();
            foreach (var reg in oRegions)
            {
                TagRegion region = TagRegion.FromString(reg.Value);
                bool alreadyContained = retRegions.Any(r => r.ToString() == region.ToString());
                if (!alreadyContained)
                {
                    retRegions.Add(region);
                }
            }
            return retRegions;
        }

        /// <summary>
        /// Returns null when there are no extractor elements. The text values are kept in document
        /// order, including empty ones and duplicates.
        /// </summary>
        private static List<string>? ReadTagExtractors(XElement? pXel)
        {
            if ((pXel == null) || !pXel.HasElements)
            {
                return null;
            }

            var oExtractors = pXel.Elements(KEY_EXTRACTOR);
            if (oExtractors == null)
            {
                return null;
            }

            List<string> retExtractors = new List<string>();
            foreach (var elem in oExtractors)
            {
                retExtractors.Add(elem.Value);
            }
            return retExtractors;
        }

        public static void WriteTagFields(TagFieldManager mgr, XmlWriter pXmlTextWriter)
        {
            // With no manager or no fields, nothing is written, and on reload ReadTagFields
            // receives a null element.
            if(mgr==null|| !mgr.HasTagFields)
            {
                return;
            }

            pXmlTextWriter.WriteStartElement(PageSetBEXFile.KEY_TAGFIELDS);

            pXmlTextWriter.WriteStartElement(PageSetBEXFile.KEY_EXTRACTORS);
            foreach (string generator in mgr.TagGenerators)
            {
                pXmlTextWriter.WriteElementString(PageSetBEXFile.KEY_EXTRACTOR, generator);
            }
            pXmlTextWriter.WriteEndElement();

            foreach (TagField tagfield in mgr.AllFields)
            {
                WriteTagField(pXmlTextWriter, tagfield);
            }

            var sortState = mgr.SortState;
            // The sort state is written only when it is non-empty, so an unsorted set has no
            // SortState element.
            if (sortState != null && !sortState.IsEmpty())
            {
                pXmlTextWriter.WriteElementString(PageSetBEXFile.KEY_SORTSTATE, sortState.ToString());
            }

            pXmlTextWriter.WriteEndElement();
        }

        public static void WriteTagField(XmlWriter pXmlTextWriter, TagField field)
        {
            pXmlTextWriter.WriteStartElement(PageSetBEXFile.KEY_TAGFIELD);

            //<ID/> or <Name/>+<Type/>
            if (field.ID == TagId.Unknown)
            {
                pXmlTextWriter.WriteElementString(PageSetBEXFile.KEY_NAME, field.FieldName);
                pXmlTextWriter.WriteElementString("Type", field.Type.ToString());
            }
            else
            {
                pXmlTextWriter.WriteElementString(PageSetBEXFile.KEY_ID, field.ID.ToString());
            }

            pXmlTextWriter.WriteElementString(PageSetBEXFile.KEY_AUTOMARK, field.ExtractWithAutomark ? PageSetBEXFile.VAL_TRUE : PageSetBEXFile.VAL_FALSE);

            // Regions
            pXmlTextWriter.WriteStartElement(PageSetBEXFile.KEY_REGIONS);
            if (field.Regions != null)
            {
                foreach (TagRegion region in field.Regions)
                {
                    pXmlTextWriter.WriteElementString(PageSetBEXFile.KEY_REGION, region.ToString());
                }
            }
            pXmlTextWriter.WriteEndElement();//end regions

            pXmlTextWriter.WriteEndElement();//end field
        }
    }
}
