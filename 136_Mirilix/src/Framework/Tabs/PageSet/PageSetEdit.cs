using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities;
using DradeZa.Tags;
using Mirilix.Windows.Dialogs.Tags;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Windows.Tabs.PageSet {

    #region classes

    /////////////////////////////////////////////////////////////////////////////////////
    // Encapsulates a table of Sheet Numbers to Revision Numbers
    ////////////////////////////////////////////////////////////////////////////////////
    public class RevisionNumberTable
    {
        /////////////////////////////////////////////////////////////////////////////////
        // Stores the highest and minimum Revision Numbers
        ////////////////////////////////////////////////////////////////////////////////
        private class SheetRevInfo
        {
            private SortedMultiSet<int>   _revisions;
            /// <summary>
            /// Count of pages that carry this sheet number but no revision tag. While it is above
            /// zero the sheet is treated as blocked and no current revision is reported.
            /// </summary>
            public int                    _nulls;

            public override string        ToString()
            {
                string revs = string.Join(",", _revisions);
                return "{ " + string.Format("nulls: {0}, revs: {1}", _nulls, revs) + " }";
            }
            public SheetRevInfo(int rev = 0, int nulls = 0)
            {
                _revisions = new SortedMultiSet<int>();
                // A negative rev means "no numeric revision yet", so the caller can build an entry
                // that holds only null revisions, as InsertNullRevisions does with -1.
                if (rev >= 0)
                    _revisions.Add(rev);
                _nulls = nulls;
            }
            public bool Any()
            {
                // An entry with neither null revisions nor numeric revisions is empty;
                // RemoveRevision drops such entries from the table.
                return _nulls > 0 || _revisions.Any();
            }
            public void IncrementRevision()
            {
                if (!_revisions.Any())
                    _revisions.Add(0);
                else
                {
                    // Peek returns the sorted set's first element, which the class comment calls
                    // the highest revision; the new revision is that value plus one. Example:
                    // revisions {3,1} give Peek 3 and add 4. If Peek yields the lowest instead,
                    // {1,3} would add 2.
                    int minVal = _revisions.Peek();
                    _revisions.Add(minVal + 1);
                }
            }
            public bool HasRevisionNumber(int rev)
            {
                return _revisions.Contains(rev);
            }
            public void RemoveRevisionNumber(int rev)
            {
                _revisions.Remove(rev);
            }
            public void InsertRevisionNumber(int rev)
            {
                _revisions.Add(rev);
            }
            public void InsertNullRevisions(int num = 1)
            {
                _nulls += num;
            }
            public int NullRevCount 
            {
                get { return _nulls; }
            }
            public void RemoveNullRevision()
            {
                // No lower bound is checked here; callers only reach this through IsSheetBlocked,
                // which requires the count to be above zero.
                --_nulls;
            }
            public int CurrentRevision
            {
                get
                {
                    // Throws if no numeric revision exists; GetCurrentRevisionNumber only calls
                    // this for sheets that are not blocked, and a sheet entry is created either
                    // with a revision or with nulls.
                    return _revisions.Peek();
                }
            }
        }
        private Dictionary<string, SheetRevInfo>  _tbl;

        ////////////////////////////////////////////////////////////////////////////////
        // Default Constructor -- builds an empty table
        ////////////////////////////////////////////////////////////////////////////////
        public RevisionNumberTable()
        {
            _tbl = new Dictionary<string, SheetRevInfo>();
        }

        ///////////////////////////////////////////////////////////////////////////////// 
        // Constructor - builds a table from a list of PageSetItems
        ////////////////////////////////////////////////////////////////////////////////
        public RevisionNumberTable(List<PageSetItem> items)
        {
            _tbl = new Dictionary<string, SheetRevInfo>();
            // Items without a sheet number tag are skipped entirely; each remaining item
            // contributes either its revision number or one null revision under its sheet number.
            foreach (PageSetItem psi in items.Where(psi => (psi.HasTag(TagId.SheetNumber))))
            {
                if (psi.HasTag(TagId.RevisionNumber))
                {
                    // The as-cast yields null if the revision tag is not a NumberTag, and reading
                    // Value would then throw.
                    InsertRevisionNumber(psi.SheetNumberTag, (psi.GetTag(TagId.RevisionNumber) as NumberTag).Value);
                }
                else
                {
                    InsertNullRevisions(psi.SheetNumberTag, 1);
                }
            }
        }
        ///////////////////////////////////////////////////////////////////////////////// 
        // Constructor - builds a table from a list of PageSetItem edits
        ////////////////////////////////////////////////////////////////////////////////
        public RevisionNumberTable(List<TagEdits> tags)
        {
            _tbl = new Dictionary<string, SheetRevInfo>();
            foreach (TagEdits tag_edit in tags.Where(t => (t.HasTag(TagId.SheetNumber))))
            {
                // A direct cast, so a sheet number tag that is not a TextTag throws
                // InvalidCastException rather than being skipped.
                string sheet = ((TextTag)tag_edit.GetTag(TagId.SheetNumber)).Value;
                if (tag_edit.HasTag(TagId.RevisionNumber))
                {
                    InsertRevisionNumber(sheet, (tag_edit.GetTag(TagId.RevisionNumber) as NumberTag).Value);
                } 
                else 
                {
                    InsertNullRevisions(sheet, 1);
                }
            }
        }
        ///////////////////////////////////////////////////////////////////////////////// 
        // Determines if the sheet number has null revisions
        ////////////////////////////////////////////////////////////////////////////////
        public bool IsSheetBlocked(string sheet)
        {
            // A null sheet is never blocked; this check also keeps the dictionary lookup from
            // throwing on a null key.
            return sheet == null ? false : _tbl.ContainsKey(sheet) && _tbl[sheet].NullRevCount > 0;
        }
        ///////////////////////////////////////////////////////////////////////////////// 
        // Inserts a new sheet number, possibly non-unique
        ////////////////////////////////////////////////////////////////////////////////
        public void InsertNullRevisions(string sheet, int num = 1)
        {
            if (_tbl.ContainsKey(sheet))
            {
                _tbl[sheet].InsertNullRevisions(num);
            }
            else
            {
                // Rev -1 makes the new entry start with no numeric revisions and only the given
                // null count.
                _tbl[sheet] = new SheetRevInfo(-1, num);
            }
        }
        ///////////////////////////////////////////////////////////////////////////////// 
        // Insert a new Sheet Number Incrementing the revision number
        ////////////////////////////////////////////////////////////////////////////////
        private int? InsertSheetNumber(string sheet)
        {
            if (_tbl.ContainsKey(sheet))
            {
                _tbl[sheet].IncrementRevision();
            }
            else
            {
                // A sheet seen for the first time starts at revision 0.
                _tbl[sheet] = new SheetRevInfo(0, 0);
            }
            // Returns null when the sheet still has null revisions, even though a revision was
            // just added.
            return GetCurrentRevisionNumber(sheet);
        }

        ///////////////////////////////////////////////////////////////////////////////// 
        // Test if sheet number is unique and return new revision number if so, 
        //   otherwise return null
        ////////////////////////////////////////////////////////////////////////////////
        public int? GenerateSheetNumber(string sheet)
        {
            if (sheet == null) return null;

            int nullCount = GetNullCount(sheet);
            // Two or more pages share this sheet number without a revision, so no unique revision
            // can be issued and the table is left unchanged.
            if (nullCount > 1) return null;
            // Exactly one null revision belongs to the page being numbered; it is converted by
            // removing the null and then adding a numeric revision. Example: nulls 1, revs {2}
            // gives nulls 0, revs {2,3}, returns 3.
            if (nullCount == 1) RemoveRevision(sheet, null);
            return InsertSheetNumber(sheet);
        }

        ///////////////////////////////////////////////////////////////////////////////// 
        // Remove a revision
        ////////////////////////////////////////////////////////////////////////////////
        public void RemoveRevision(string sheet, int? rev)
        {
            if (sheet != null)
            {
                if (rev != null)
                {
                    // Remove the sheet number
                    if (sheet == null || !_tbl.ContainsKey(sheet) || !_tbl[sheet].HasRevisionNumber(rev.Value))
                    {
                        return;
                    }
                    // Removes one occurrence, so duplicate revision numbers on other pages with
                    // the same sheet stay counted.
                    _tbl[sheet].RemoveRevisionNumber(rev.Value);
                }
                else if (IsSheetBlocked(sheet))
                {
                    _tbl[sheet].RemoveNullRevision();
                }
                // Drops the sheet once it has neither null nor numeric revisions, so later lookups
                // treat it as unknown.
                if (_tbl.ContainsKey(sheet) && !_tbl[sheet].Any())
                {
                    _tbl.Remove(sheet);
                }
            }
        }
        ///////////////////////////////////////////////////////////////////////////////// 
        // Add/Insert a revision number
        ////////////////////////////////////////////////////////////////////////////////
        private void InsertRevisionNumber(string sheet, int rev)
        {
            if (_tbl.ContainsKey(sheet))
            {
                _tbl[sheet].InsertRevisionNumber(rev);
            }
            else
            {
                _tbl[sheet] = new SheetRevInfo(rev, 0);
            }
        }
        ////////////////////////////////////////////////////////////////////////////////
        // Adds a sheet/revision pair
        // Args:
        //   sheet - unique sheet name or sheet number
        //   rev   - Revision number or null if not applicable
        ////////////////////////////////////////////////////////////////////////////////
        private void InsertRevision(string sheet, int? rev)
        {
            if (sheet != null)
            {
                if (rev != null)
                {
                    InsertRevisionNumber(sheet, rev.Value);
                }
                else
                {
                    InsertNullRevisions(sheet, 1);
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Returns the highest revision number associated with the sheet name or null,
        //   otherwise returns null.
        // Args:
        //   sheet  - The sheet name or number
        ////////////////////////////////////////////////////////////////////////////////
        public int? GetCurrentRevisionNumber(string sheet)
        {
            // Throws ArgumentNullException for a null sheet, unlike the other lookups, which check
            // for null first.
            if (!_tbl.ContainsKey(sheet))
            {
                return null;
            }
            if (IsSheetBlocked(sheet))
            {
                return null;
            }
            return _tbl[sheet].CurrentRevision;
        }
        ////////////////////////////////////////////////////////////////////////////////
        // Returns the count of null revision numbers for the sheet name or 0
        // Args:
        //   sheet - The sheet name or number
        ////////////////////////////////////////////////////////////////////////////////
        public int GetNullCount(string sheet)
        {
            if ((sheet == null) ||  !_tbl.ContainsKey(sheet))
            {
                return 0;
            }
            return _tbl[sheet].NullRevCount;
        }
        ////////////////////////////////////////////////////////////////////////////////
        // Remove the old sheet number and revision and insert the new sheet 
        //  number and revisions
        // Args:
        //   oldSheetNum - The old sheet name, number or null if not applicable.
        //   rev         - The revision number or the revision number is null,
        //                   removes a null revision
        //   newSheetNum - The new sheet name, number
        ////////////////////////////////////////////////////////////////////////////////
        public void ChangeSheetNumber(string oldSheetNum, int? rev, string newSheetNum)
        {
            // Also returns when both are null, so an unchanged sheet number keeps its revision
            // entry.
            if (oldSheetNum == newSheetNum) return;

            // The old entry is removed before inserting so that renaming into the same table does
            // not double count the page.
            RemoveRevision(oldSheetNum, rev);
            if (newSheetNum != null)
            {
                // An unblocked new sheet gets the next revision number; a blocked one keeps the
                // page's own revision, or another null if rev is null, since no unique number can
                // be issued.
                if (!IsSheetBlocked(newSheetNum))
                {
                    InsertSheetNumber(newSheetNum);
                }
                else
                {
                    InsertRevision(newSheetNum, rev);
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Changes a revision associated with the sheet
        // Args:
        //   sheet            - The sheet name or number. Ignored if null is supplied.
        //   oldRevisionNum   - The old revision number or null if not applicable.
        //   newRevisionNum   - The new revision number or null if not applicable.
        ////////////////////////////////////////////////////////////////////////////////
        public void ChangeRevisionNumber(string sheet, int? oldRevisionNum, int? newRevisionNum)
        {
            // Only sheets already in the table are updated; an unknown sheet is ignored rather
            // than added.
            if ((sheet != null) && _tbl.ContainsKey(sheet) && 
                (oldRevisionNum != newRevisionNum))
            {
                // Removing first then inserting keeps the counts balanced when the old value was
                // null and the new one numeric, or the reverse.
                RemoveRevision(sheet, oldRevisionNum);
                InsertRevision(sheet, newRevisionNum);
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////
    // Encapsulates the list of tag values associated with a sheet for possible
    //   editing. Includes a dictionary to track changes in the tags. 
    ////////////////////////////////////////////////////////////////////////////////
    public class TagEdits
    {
        private List<Tag>         _tags;
        private HashSet<string>   _dirtyKeys;
        private PageSetItem       _pageSetItem;

        public TagEdits(PageSetItem psi)
        {
            this.PageSetItem = psi;
            // The tags are cloned so that edits here do not change the PageSetItem's own tags
            // until they are applied.
            _tags = psi.Tags.Select(t => t.Clone()).ToList();
            // Null means no edits yet; the dirty set is created lazily by the methods that need
            // it.
            _dirtyKeys = null;
        }
        public TagEdits(PageSetItem psi, List<Tag> tags, HashSet<string> dirtyKeys)
        {
            _pageSetItem = psi;
            _tags = tags;
            _dirtyKeys = dirtyKeys;
        }
        public PageSetItem PageSetItem 
        {
            get { return _pageSetItem; }
            set { _pageSetItem = value; }
        }
        public List<Tag> Tags 
        {
            get 
            {
                if (_tags == null)
                {
                    _tags = new List<Tag>();
                }
                return _tags;
            }
        }
        public bool HasDirtyTags 
        { 
            get 
            {
                return (_dirtyKeys != null) && _dirtyKeys.Any();
            }
        }
        public void MarkTagAsDirty(string key)
        {
            if (_dirtyKeys == null)
            {
                _dirtyKeys = new HashSet<String>();
            }
            _dirtyKeys.Add(key);
        }
        public bool IsTagDirty(Tag tag)
        {
            return IsTagDirty(tag.Key);
        }
        public bool IsTagDirty(string key)
        {
            if (_dirtyKeys == null)
            {
                _dirtyKeys = new HashSet<String>();
            }
            return _dirtyKeys.Contains(key);
        }
        public List<string> DeadTags
        {
            get
            {
                if (_dirtyKeys == null)
                {
                    _dirtyKeys = new HashSet<string>();
                }
                // ToDictionary throws if two live tags share a key.
                Dictionary<string, Tag> dictLiveTags = Tags.ToDictionary(tag => tag.Key, tag => tag);
                // A dead tag is a key that was marked dirty but no longer has a live tag, meaning
                // it was deleted and must be removed from the file.
                return _dirtyKeys.Where (dirty => !dictLiveTags.ContainsKey(dirty)).ToList();
            }
        }
        public TagEdits Clone()
        {
            // Tags are cloned and the dirty set copied, so the clone can be edited without
            // affecting this instance; the PageSetItem is shared.
            return new TagEdits(_pageSetItem, 
                                Tags.Select(t => t.Clone()).ToList(), 
                                (_dirtyKeys != null) ? new HashSet<string>(_dirtyKeys) : null);
        }
        ////////////////////////////////////////////////////////////////////////////////
        // Updates and returns the edits with the new tags
        // Args: 
        //    dict    - Dictionary from key to tag. Value may be null, indicating deletion.
        ////////////////////////////////////////////////////////////////////////////////
        public TagEdits Update(Dictionary<string, Tag> dictEdited)
        {
            // Edits are applied to a copy and returned; this instance is left unchanged.
            TagEdits tags = this.Clone();
            // Keys that match an existing tag are removed from this set below, so what remains are
            // new tags to add.
            HashSet<string> keys = (dictEdited != null) ? new HashSet<string>(dictEdited.Keys) : new HashSet<string>();
            if ((dictEdited != null) && (dictEdited.Any()))
            {
                // Iterates this instance's tags, not the copy's, because the copy's list is
                // changed inside the loop.
                foreach (Tag tag in Tags)
                {
                    if (dictEdited.ContainsKey(tag.Key))
                    {
                        Tag tagNew = dictEdited[tag.Key];
                        if (tagNew != null)
                        {
                            tags.ModifyTag(tagNew); // Modified tag
                        }
                        else
                        {
                            tags.DeleteTag(tag.Key); // Deleted tag
                        }
                        keys.Remove(tag.Key);
                    }
                }
                foreach (string key in keys)
                {
                    // A null value for a key that has no existing tag means deleting a missing
                    // tag, so it is ignored.
                    if (dictEdited[key] != null)
                    {
                        // Added tag
                        tags.AddTag(dictEdited[key]);
                    }
                }
            }
            return tags;
        }
        //////////////////////////////////////////////////////////////////////////////////////////
        // Clears the dirty flag and resets the tags to the current tags so that 
        //   they may be modified after applying the changes to an external file.
        //////////////////////////////////////////////////////////////////////////////////////////        
        public void ClearDirtyTags()
        {
            // Setting the set to null rather than clearing it matches the lazy creation elsewhere;
            // HasDirtyTags then reports false.
            _dirtyKeys = null;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Add a new tag. If a tag with the same ID already exists, does nothing.
        // If a tag exists with another ID, adds the tag as new tag.
        // Flags the tag as dirty
        ////////////////////////////////////////////////////////////////////////////////
        public void AddTag(Tag tag, bool markasDirty = true)
        {
            // Matches by key, not ID, so an existing tag with that key is never replaced here;
            // ModifyTag removes it first for that reason.
            if (HasTag(tag))                                    // Do nothing if key already exists
                return;
            Tags.Add(tag);                                      // Add new tag
            if (markasDirty)
                MarkTagAsDirty(tag.Key);                        // Flag the key as edited
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Determines if the specified tag is associated with this item
        // Args:
        //   id                 - The tag ID
        // Returns:
        //   true               - if a tag with this key is found
        ////////////////////////////////////////////////////////////////////////////////
        internal bool HasTag(TagId id)
        {
            return Tags.Any(t => t.ID == id);
        }
        /////////////////////////////////////////////////////////////////////////////////
        // Determines if the specified tag is associated with this item
        // Args:
        //   tag                - The tag object. If a tag with the same key exists it
        //                        will always be considered equal, regardless of
        //                        the tag content.
        // Returns:
        //   true               - if a tag with this key is found
        ////////////////////////////////////////////////////////////////////////////////
        internal bool HasTag(Tag tag)
        {
            return HasTag(tag.Key);
        }
        /////////////////////////////////////////////////////////////////////////////////
        // Determines if the specified tag is associated with this item
        // Args:
        //   key                - The tag key
        // Returns:
        //   true               - if a tag with this key is found
        ////////////////////////////////////////////////////////////////////////////////
        internal bool HasTag(string key)
        {
            return Tags.Any(t => t.Key == key);
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Returns the tag associated with the provided ID
        ////////////////////////////////////////////////////////////////////////////////
        internal Tag GetTag(TagId id)
        {
            return Tags.Find(t => t.ID == id);
        }
        /////////////////////////////////////////////////////////////////////////////////
        // Returns the tag associated with the provided key
        ////////////////////////////////////////////////////////////////////////////////
        internal Tag GetTag(string key)
        {
            return Tags.Find(t => t.Key == key);
        }
        /////////////////////////////////////////////////////////////////////////////////
        // Modifies an existing tag
        // Args:
        //   tag                - The value to be associated with the key.
        // Remarks:
        //   Always flags the modified tags as Dirty, so the bex file will be 
        //   modified. Same as Marking the tag as modified.
        ////////////////////////////////////////////////////////////////////////////////
        internal void ModifyTag(Tag tag)
        {
            if (!HasTag(tag))
                return;
            // Remove the old tag then AddTag, which re-adds it under the same key and marks the
            // key dirty.
            Tag oldTag = Tags.Find(t => t.Key == tag.Key);
            Tags.Remove(oldTag);
            AddTag(tag);
        }
        /////////////////////////////////////////////////////////////////////////////////
        // Deletes an existing tag
        // Args:
        //   key                - The tag key.
        // Remarks:
        //   Always flags the deleted tags as Dirty, so the bex file will be 
        //   modified. Same as Marking the tag as modified.
        ////////////////////////////////////////////////////////////////////////////////
        internal void DeleteTag(string key)
        {
            // First throws InvalidOperationException if no tag has this key; Update only calls
            // this for keys it found.
            Tags.Remove(Tags.First(Tag => (Tag.Key == key)));
            if (_dirtyKeys == null)
            {
                _dirtyKeys = new HashSet<string>();
            }
            // The key stays dirty after the tag is gone, which is how DeadTags finds deletions.
            _dirtyKeys.Add(key);
        }
    }


    /////////////////////////////////////////////////////////////////////////////
    // Manages the tag fields and tag generators
    // Remarks:
    //  The TagFieldManager handles the persistence of all tag data, including
    //  TagFields, Generators, Field Operation State, and the RevisionNumberTable.
    //  In addition, it provides an interface between the TagFieldList and the 
    //  editor's operations.
    //  
    //  It maintains a list of tag fields in the Tags Panel, the values of the tags,
    //  and all the tag generators.  
    //
    //  TagFields can be edited in the Tags Task Panel, and changes are broadcasted
    //  using a TagFieldChanged message. Only the Tags Frame has the capability 
    //  to change the composition of the TagFields. This is true for all events,
    //  eg adding/deleting TagFields, or changing the TagFieldIDs. TagGenerators are
    //  considered part of the composition of the TagFields and therefore may only be
    //  modified by the TagFieldList.
    //
    //  TagFields can also be selected on the viewport. Those changes are broadcasted
    //  using a TagFieldSelectionChanged message. Although some modifications 
    //  can be persisted back into the TagFields one at a time. In addition, tags may 
    //  also be deleted, either using the viewport as an editing tool.
    //
    //  TagFields may also be shown and/or hidden using the Hide Tags command.
    //   
    //  TagFieldManager is the central point for inserting, updating, and
    //  removing tags from the PDF.
    //
    //  Actions from the user will come in one of the following categories, and they
    //  will be sent from one of the following modules.
    //  + Receive and Update(Tag Field):
    //    Generated from: Tags TaskPane
    //    Events involved: TagFieldNameChanged, TagFieldIDChanged <- Affects generators
    //                   : TagFieldValueChanged, TagFieldRegionLabel
    //                   : SortOrderChanged
    //  + Receive and Update(Tag Region):
    //    Generated from: Mirilix Viewport
    //    Events involved: InsertTagRegion, EditTagRegion, DeleteTagRegion, DeleteField
    //  + Update(Visibility )
    //    Generated from: Tags Ribbon        
    //                  : View Settings
    //    Events involved: Hide Tags, Hide Selected Regions, Show All Regions
    //
    //  Architecture of Tags
    //
    //  Tag Fields
    //    Description: Contain all the information necessary for utilizing tag data.
    //      Composition: Persistence
    //        Tag Key                 - Key Field
    //        Tag ID                  - ID of Tag
    //        Tag Name                - Name of the Tag
    //        Tag Format              - Format of the tag
    //        Sort Order              - The order of items in the tag data set
    //        Display Order           - The display order in the taskpane
    //        Tag region field        - List each region associated with this field
    //        Filter Order            - Ordering of the filter icon hierachy
    //        Filter string           - The filter string
    //        Regex                   - The Regular expression used to filter
    //        Tag Value               - Fixed set of values
    //        Editable                - Indicates if the field is modifiable
    //
    //      Composition: NOT Persistence
    //        Dirty                   - Flags that some modification was made to the Tag.
    //        Visibility              - Visible or Hidden due to filter that's been applied
    /////////////////////////////////////////////////////////////////////////////
    public class TagFieldManager
    {
        ////////////////////////////////////////////////////////////////////////
        // Private members
        ////////////////////////////////////////////////////////////////////////
        private  List<TagField>                       _fields;                  // Fields that come from Tags Taskpane
        /// <summary>
        /// Built lazily from AllFields and reset whenever AllFields is assigned; adding to the list
        /// directly leaves it out of date.
        /// </summary>
        private  Dictionary<String, TagField>         _dictFieldsByKey;         // For convenience lookup by key
        private  Dictionary<String, TagGenerator>     _tagGenerators;           // Tag generators.
        private  RevisionNumberTable                  _tblRevisionNumbers;      // Table of Revision No./Sheet Nos.
        /// <summary>
        /// The revision table is built lazily from this parent's page list, so it must be set
        /// before RevisionNumberTable is read.
        /// </summary>
        private  PageSetBEXFile                       _parent;                  // Pointer to the view (a circular reference) 
        private  TagSortState                         _sort;                    // Sort state of the grid.
        /// <summary>
        /// Null means there is nothing to clean up; HasTagsToDelete tests only for null, so an
        /// empty list still counts.
        /// </summary>
        private  List<TagField>                       _tagsToDelete;            // List of backup tags we need to delete from the xml file.

        public TagFieldManager(PageSetBEXFile parent, List<TagField> fields = null, 
                               List<string> generators = null, List<TagField> deletedTags = null,
                               string serializedSortState = null)
        {
            _parent = parent;
            AllFields = fields;
            TagGenerators = generators;
            _tagsToDelete = deletedTags;
            _sort = new TagSortState(this, serializedSortState);
        }
        //*********************************************************************
        // Parent - The parent of the Tag Field List
        //*********************************************************************
        public PageSetBEXFile Parent 
        {
            get { return _parent; }
            set { _parent = value; }
        }
        //*********************************************************************
        // ToString - Converts the contents of the tag manager to a serialized string
        //*********************************************************************
        public override string ToString()
        {
            try
            {
                using (StringWriter st = new StringWriter())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(st))
                    {
                        PageSetBEXFile.WriteTagFields(this, xmlWriter);
                    }
                    return st.ToString();
                }
            }
            catch (Exception)
            {
                // Any serialization failure gives an empty string, which FromString turns back
                // into an empty manager.
                return "";
            }
        }
        //*********************************************************************
        // FromString - deserializes the data so that it can be 
        //  transfered between different sessions of Mirilix. The formatting 
        //  doesn't matter so long as it's consistent across versions of Revu.
        //*********************************************************************
        public static TagFieldManager FromString(string xml)
        {
            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    // Empty input gives an empty manager with no parent, not null; null is
                    // returned only when parsing fails.
                    return new TagFieldManager(null, null, null, null, null);
                }
                else
                {
                    return PageSetBEXFile.ReadTagFields(XElement.Parse(xml), null);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        //*********************************************************************
        // AddTagGenerator - adds a tag generator for creating new tag fields
        //   from existing tag fields.
        //*********************************************************************
        public void AddTagGenerator(string key)
        {
            TagGenerator tagGenerator = TagGenerator.Get(key);
            // Unknown keys are ignored rather than stored.
            if (tagGenerator == null)
                return;  // invalid key provided.

            if (_tagGenerators == null)
            {
                _tagGenerators = new Dictionary<string, TagGenerator>();
            }

            // Keyed by the generator's own key, so adding the same generator twice keeps one
            // entry.
            _tagGenerators[tagGenerator.Key] = tagGenerator;
        }
        public void AddTagExtractor(TagId src, TagId dst)
        {
            AddTagGenerator(TagGenerator.GetKey(src, dst));
        }

        public List<string> TagGenerators
        {
            get
            {
                if (_tagGenerators == null)
                    return new List<string>();

                return _tagGenerators.Values.Select(e => e.Key).ToList();
            }
            set
            {
                if (value == null)
                {
                    _tagGenerators = null;
                    return;
                }
                // ToDictionary throws on a key TagGenerator.Get does not recognize (null element)
                // or on a duplicate key, unlike AddTagGenerator, which skips unknown keys.
                _tagGenerators = value.Select((key) => { return TagGenerator.Get(key); }).ToDictionary(te => te.Key, te => te);
            }
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Returns the tag generator associated with the key or null if none found
        ////////////////////////////////////////////////////////////////////////////////
        public TagGenerator GetGenerator(string key)
        {
            if (_tagGenerators == null)
                return null;
            if (!_tagGenerators.ContainsKey(key))
                return null;
            return _tagGenerators[key];
        }

        //*********************************************************************
        // FieldsByKey - Returns a dictionary that looks up fields by Key
        //*********************************************************************
        private Dictionary<String, TagField> FieldsByKey
        {
            get
            {
                if (_dictFieldsByKey == null)
                {
                    // Throws if two fields share a key.
                    _dictFieldsByKey = AllFields.ToDictionary(tf => tf.Key, tf => tf);
                }
                return _dictFieldsByKey;
            }
        }
        //*********************************************************************
        // MarkFieldsAsDirty - Marks fields as dirty.
        //*********************************************************************
        public void MarkFieldsAsDirty()
        {
            foreach (TagField field in AllFields)
            {
                field.MarkAsDirty();
            }
        }
        /////////////////////////////////////////////////////////////////////////////////
        // Clears the dirty flag on TagFields and regions. This should be done while saving.
        ////////////////////////////////////////////////////////////////////////////////
        public void ClearDirtyFields()
        {
            foreach (TagField field in AllFields)
            {
                field.ClearDirtyFlag();
            }
        }
        //*********************************************************************
        // HasDirtyFields - Determines if tagfields have been modified in any way
        //*********************************************************************
        public bool HasDirtyFields 
        {
            get 
            {
                return AllFields.Any(tf => tf.IsDirty);
            }
        }
        //*********************************************************************
        // Determines if TagFields are present in this item
        //*********************************************************************
        public bool HasTagFields
        {
            get
            {
                return AllFields.Any();
            }
        }
        //*********************************************************************
        // HasTagKey - Determines if the specified tag key is present
        //*********************************************************************
        public bool HasTagKey(string key)
        {
            return FieldsByKey.ContainsKey(key);
        }
        //*********************************************************************
        // HasTagsToDelete - Determines if backup tags need to be cleaned up
        //*********************************************************************
        public bool HasTagsToDelete
        {
            get
            {
                return _tagsToDelete != null;
            }
        }
        //*********************************************************************
        // TagsToDelete 
        //*********************************************************************
        public List<TagField> TagsToDelete
        {
            get
            {
                return _tagsToDelete;
            }
        }

        //*********************************************************************
        // AllFields (Property)
        //*********************************************************************
        public List<TagField> AllFields
        {
            get 
            {
                if (_fields == null)
                {
                    _fields = new List<TagField>();
                }
                return _fields;
            }
            set
            {
                _fields = value;
                _dictFieldsByKey = null;
            }
        }
        //**************************************************************************
        // Revision Number Table
        //**************************************************************************
        public void SetRevTable(List<TagEdits> tags)
        {
            _tblRevisionNumbers = new RevisionNumberTable(tags);
        }

        public RevisionNumberTable  RevisionNumberTable
        {
            get 
            { 
                if (_tblRevisionNumbers == null)
                {
                    // Rebuilt from the parent's current page items on first use after Refresh or
                    // construction; throws if no parent is set.
                    _tblRevisionNumbers = new RevisionNumberTable(_parent.PageSetItemList);
                }
                return _tblRevisionNumbers;
            }
        }
        //**************************************************************************
        // SortState (Property)
        //**************************************************************************
        public TagSortState  SortState
        {
            get
            {
                return _sort;
            }
            set
            {
                _sort = value;
            }
        }
        //**************************************************************************
        // IsTagGeneratorSourceTag - Determines if the Tag is associated with being
        //   the source tag for a generator.
        //**************************************************************************
        public bool IsTagGeneratorSourceTag(TagId id)
        {
            if (_tagGenerators == null)
            {
                return false;
            }
            return _tagGenerators.Any(kvp => kvp.Value.Source == id);
        }
        //**************************************************************************
        // GetTagGeneratorsBySource - Obtains a list of tag generators for 
        //   the source id provided.
        //**************************************************************************
        public List<TagGenerator> GetTagGeneratorsBySource(TagId id)
        {
            if (_tagGenerators == null)
            {
                // Returns null, not an empty list, when there are no generators, so callers must
                // check for null.
                return null;
            }
            return _tagGenerators.Where(kvp => kvp.Value.Source == id)
                                 .Select(kvp => kvp.Value).ToList();
        }

        ////////////////////////////////////////////////////////////////////////
        // Internal member methods
        ////////////////////////////////////////////////////////////////////////
        internal List<TagRegion> GetRegionsByKey(string key)
        {
            if (!FieldsByKey.ContainsKey(key))
                return new List<TagRegion>();
            // Returns the field's live list, so changes by the caller affect the field.
            return FieldsByKey[key].Regions;
        }
        internal void AddRegionByKey(string key, TagRegion rgnTag)
        {
            if (!FieldsByKey.ContainsKey(key))
                return;
            // Regions are compared by their string form to avoid adding duplicates.
            if (!FieldsByKey[key].Regions.Any(r => (r.ToString() == rgnTag.ToString()))) // Some things don't get written back to parent.
            {
                FieldsByKey[key].Regions.Add(rgnTag);
            }
        }
        internal void AddNewRegions(TagRegionCollection regions)
        {
            if (regions == null)
                return;
            foreach (string key in regions.Keys)
            {
                foreach (TagRegion rgn in regions.GetRegionsByKey(key, false))// Generate from filtered items only
                {
                    AddRegionByKey(key, rgn);
                }
            }
        }
        internal void ClearRegions(string key)
        {
            // Throws KeyNotFoundException for an unknown key, unlike the other region methods,
            // which ignore it.
            FieldsByKey[key].Regions.Clear();
        }

        internal void Refresh()
        {
            // Dropping the table forces a rebuild from the parent's pages on next access.
            _tblRevisionNumbers = null;
        }
    }
    #endregion classes
}

/* EOF */
