/*
 * Two plain holders bundle a list of tag edits with either a sort state or a region collection,
 * plus a tag field list; the first one counts as canceled only when all three of its members are
 * null.
 */
using System.Collections.Generic;
using DradeZa.Tags;

namespace Mirilix.Windows.Tabs {
    class EditTagsOutput {
        public List<PageSet.TagEdits> Tags;
        public Dialogs.Tags.TagSortState Sort;
        public List<TagField> Fields;

        /// <summary>
        /// Every argument defaults to null, so calling with no arguments builds a canceled result.
        /// </summary>
        public EditTagsOutput(List<PageSet.TagEdits> tags = null, Dialogs.Tags.TagSortState sort = null, List<TagField> fields = null) {
            Tags = tags;
            Sort = sort;
            Fields = fields;
        }

        public bool Canceled => Tags == null && Sort == null && Fields == null;
    }

    class TaggingOutput {
        public List<PageSet.TagEdits> Tags;
        public PageSet.TagRegionCollection Regions;
        public List<TagField> TagFields;

        /// <summary>
        /// All three values are required here, and this holder has no canceled check.
        /// </summary>
        public TaggingOutput(List<PageSet.TagEdits> tags, PageSet.TagRegionCollection rgns, List<TagField> fields) {
            Tags = tags;
            Regions = rgns;
            TagFields = fields;
        }
    }
}
