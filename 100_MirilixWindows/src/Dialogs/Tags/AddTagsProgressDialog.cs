#region Import

using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Framework.Tabs.PageSet;
using DradeZa;
using DradeZa.Tags;
using Mirilix.Windows.AutoMark;
using Mirilix.Core.Localization;

#endregion

namespace Mirilix.Windows.Dialogs.Tags
{
	/// <summary>
	/// View Model class to present progress status during the process of adding tags
	/// </summary>
	public class AddTagsProgressDialog : DialogProgressViewModel
	{
		#region Constructor

		public AddTagsProgressDialog(PageSetBEXFile set, List<TagEdits> listTagLists, TagRegionCollection regions, List<TagField> extraFields, AutomarkUtil.RegionManager mgrRgn) :
			base(CoreLoc.Translated.StrAddingTags, true, 0, 100)
		{
			OnProgressProcess += DoPageTagging;
			OnProgressCancel += ProgressAutomarkTagsCancel;
			_set = set;
			_regionManager = mgrRgn;
            this._tagLists = listTagLists;
            this._regions = regions;
			_extraFields = extraFields;
			// Field collection runs only when the caller supplied a list to receive the fields.
			if (_extraFields != null)
			{
				// The set starts with the extra fields plus every field the manager already knows,
				// so only new keys are collected.
				_fieldKeys = new HashSet<string>(extraFields.Select(tf => tf.Key));
				foreach (TagField tagField in set.TagFieldMgr.AllFields)
				{
					_fieldKeys.Add(tagField.Key);
				}
			}
		}

		private void Init(TagField tf, int index, DialogAddTag.SkipTypeEnum skip, bool forceAutomark)
		{
			_field = tf;
			_progressResult = ProgressResult.NotDone;
			_indexCurrent = index;
			_skip = skip;
			_forceAutomark = forceAutomark;
		}

		#endregion Constructor

		#region Properties & Fields

		/// <summary>
		/// TagList that is being worked on
		/// </summary>
		private TagEdits CurrentTagList => _tagLists[_indexCurrent];

		/// <summary>
		/// Ordered list of TagLists to fill with tag data
		/// </summary>
		private List<TagEdits> _tagLists;

		/// <summary>
		/// Current spot in the _tagLists traversal
		/// </summary>
		private int _indexCurrent = 0;
		private int CurrentIndex => _indexCurrent;

		/// <summary>
		/// The PageSetBEXFile that _tagLists comes from
		/// </summary>
		private PageSetBEXFile _set;
        private TagRegionCollection _regions;

		/// <summary>
		/// Holds the manager for the automark region
		/// </summary>
		private AutomarkUtil.RegionManager _regionManager;
		private TagField _field;
		/// <summary>
		/// This stays NotDone unless the whole traversal finishes or is cancelled.
		/// </summary>
		private ProgressResult _progressResult = ProgressResult.NotDone;
		private DialogAddTag.SkipTypeEnum _skip = DialogAddTag.SkipTypeEnum.None;
		private bool _forceAutomark = false;

		/// <summary>
		/// The list of TagFields whose fields this progress dialog has encountered, but are not yet in set.TagFieldMgr
		/// </summary>
		private List<TagField> _extraFields;
		private HashSet<string> _fieldKeys;

        public enum ProgressResult
		{
			Complete=0,
			NotDone,
			Canceled,
			Error,
		}

		#endregion Properties & Fields

		#region Page Auto Mark

		/// <summary>
		/// Adds tags for the given field to the tag lists, starting at the given index, while showing progress.
		/// </summary>
		public Tuple<ProgressResult, int> TagPages(TagField tag, int index, DialogAddTag.SkipTypeEnum skip, bool forceAutomark = false)
		{
			Init(tag, index, skip, forceAutomark);
			this.RunProgressTask(true);
			// The returned index shows where traversal stopped. It equals the item count when
			// every item was processed.
			return new Tuple<ProgressResult, int>(_progressResult, CurrentIndex);
		}

		/// <summary>
		/// Builds a tag from the first text that yields one, using the extractor if given, otherwise the tag factory
		/// </summary>
		private Tag ExtractTagFromText(List<AutomarkOutput> textFromRgns, TagExtractor extractor, Page page)
		{
			TagFactory factory = TagFactory.Get(_field.Type);
			return
				textFromRgns
				.Where(ao => !String.IsNullOrEmpty(ao.Text))
				.Select(ao =>
				{
					// Line breaks are stripped so that text spanning several lines is parsed as
					// one value.
					string text = AutomarkUtil.StripLineBreaks(ao.Text);
					return extractor != null ?
						extractor.Extract(text, ao.IsFromOCR) :
						factory.IsValid(text) ? factory.CreateByKey(_field.Key, text) : null;
				})
				.FirstOrDefault(t => t != null);
		}

		private Tag ExtractTagFromText(AutomarkOutput ao, Page page)
		{
			return ExtractTagFromText(new List<AutomarkOutput>() { ao }, page);
		}

		/// <summary>
		/// Builds a tag from the given text, trying the extractor for the field first and then the tag factory
		/// </summary>
		private Tag ExtractTagFromText(List<AutomarkOutput> textFromRgns, Page page)
		{
			// First we try to use an extractor that is specifically tuned for this type of tag
			Tag t = null;
            // An extractor tuned to the field is tried over all texts first. Only if it finds
            // nothing is the same text given to the generic tag factory.
            TagExtractor ex = TagExtractor.Get(_field.ID);
			if (ex != null)
				t = ExtractTagFromText(textFromRgns, ex, page);
            
            if (t != null)
                return t;
            
            return ExtractTagFromText (textFromRgns, null, page);
		}

		private Tag AutomarkTagField(Page page, TagEdits tagList, TagRegionCollection regions)
		{
			// Region lookup is by field key.
			List<TagRegion> rgnList = regions.GetRegionsByKey(_field.Key, true);

            // No regions are defined for this field, so no tag can be read and the result stays
            // NotDone.
            if (rgnList == null || rgnList.Count() == 0)
            {
                _progressResult = ProgressResult.NotDone;
                return null;
            }
            
            Tag tag = ExtractTagFromRegions(rgnList, page);
            if (tag == null)
            {
                _progressResult = ProgressResult.NotDone;
            }
            return tag;
		}

		/// <summary>
		/// Extracts text from the given regions of the page, from searchable text or else by OCR,
		/// and builds a tag for the current field from it.
		/// </summary>
		/// <param name="rectangles">The regions to read text from</param>
		/// <param name="page">The page that provides the text or the image for OCR</param>
		/// <returns>The extracted tag, or null if none was found</returns>
		internal Tag ExtractTagFromRegions(List<TagRegion> rectangles, Page page)
		{
			List<string> rgnList = _regionManager.GetPdfContentText(rectangles, page);
			// Searchable text is preferred. OCR runs only when the regions contain no page text.
			if (rgnList.Any()) // We have some searchable text
				return ExtractTagFromText(
					rgnList
					.Select(str => new AutomarkOutput(str, false))
					.ToList(), 
					page);

			// Otherwise we need to do OCR.
            List<string> filesToDelete = new List<string>();
			try
			{
				// Regions are processed one at a time, and processing stops at the first region
				// whose text yields a tag. This avoids OCR on the remaining regions.
				foreach(TagRegion r in rectangles)
				{
					string path =
						AutomarkUtil.RegionManager.CreateRegionImageForOcr(page, r);
					filesToDelete.Add(path);

					var txtFromRgns =
						_regionManager
						.RunRecognitionAndExtractText(path);

                    Tag t = ExtractTagFromText(new AutomarkOutput(txtFromRgns, true), page);
                    if (t != null)
                        return t;
				}
			}
			finally
			{
				// Temporary OCR images are removed even when a tag is returned early or
				// recognition throws.
				AutomarkUtil.RegionManager.DeleteTempImageFiles(filesToDelete);
			}
			return null;
		}

		#endregion Page Auto Mark

		#region Traversal Management

		private int NumItems => _tagLists.Count();

		private TagEdits GetItem(DialogAddTag.SkipTypeEnum skip)
		{
			TagEdits tagList = _tagLists[_indexCurrent];
            switch (skip)
            {
                case DialogAddTag.SkipTypeEnum.SkipPage:
                    // Only consecutive items on the same page are skipped. This relies on
                    // _tagLists keeping a page's items together.
                    while (CurrentIndex < NumItems && _tagLists[_indexCurrent].PageSetItem.Page == tagList.PageSetItem.Page)
                        ++_indexCurrent;
                    tagList = CurrentIndex < NumItems ? _tagLists[_indexCurrent] : null;
                    break;
                case DialogAddTag.SkipTypeEnum.SkipDocument:
                    // Consecutive items that belong to the same document are passed over together.
                    while (CurrentIndex < NumItems && _tagLists[_indexCurrent].PageSetItem.GetDocument(false, false) == tagList.PageSetItem.GetDocument(false, false))
                        ++_indexCurrent;
                    tagList = CurrentIndex < NumItems ? _tagLists[_indexCurrent] : null;
                    break;
                case DialogAddTag.SkipTypeEnum.SkipTag:
                    ++_indexCurrent;
                    tagList = CurrentIndex < NumItems ? _tagLists[_indexCurrent] : null;
                    break;
                case DialogAddTag.SkipTypeEnum.None:
                default:
                    //do nothing
                    break;
            }

			return tagList;
		}

		private TagEdits CurrentItem
		{
			get
			{
				TagEdits tagList = GetItem(_skip);
				// A skip request applies only once. Resetting it means later items are read
				// normally.
				_skip = DialogAddTag.SkipTypeEnum.None;
				return tagList;
			}
		}

		private void GoToNextItem()
		{
			++_indexCurrent;
		}

		#endregion Traversal Management

		#region Progress

		private void DoPageTagging(DialogProgressViewModel dlg)
		{
			while(CurrentIndex < NumItems && _progressResult != ProgressResult.Canceled)
			{
				UpdateProgressBar();

				TagEdits tagList = this.CurrentItem;
                // A skip that runs past the end yields null, and the loop condition then stops
                // the loop.
                if (tagList == null)
                    continue;
                PageSetItem pageSetItem = tagList.PageSetItem;
                Page page = pageSetItem.GetPage(false);
                // Items whose page cannot be loaded are passed over without a tag.
                if (page == null)
                {
                    GoToNextItem();
                    continue;
                }

				bool addDirty;
				Tag t = page.GetTagByKey(_field.Key);
				// A tag already on the page is reused only when its type matches the field and
				// automark is not forced. Because it already exists, it is staged without marking
				// the list dirty.
				if (t != null && t.Type == _field.Type && !_forceAutomark)
				{
					// This avoids adding the same tag twice when a page is revisited.
					if (!pageSetItem.HasTag(t))
						pageSetItem.Tags.Add(t);
					addDirty = false;
				}
				else
        		{
					if (_field.ExtractWithAutomark || _forceAutomark)
					{
						t = AutomarkTagField(page, tagList, _regions);
						// Stops without marking Complete. _progressResult stays NotDone and
						// CurrentIndex still points at the item that yielded no tag, so the caller
						// can resume from there.
						if (t == null)
							return;
					}
					addDirty = true;
        		}
				if (t != null)
					StageTag(tagList, t, addDirty);

				if (_extraFields != null)
				{
					// Only keys not seen before are recorded. Adding them to _fieldKeys keeps
					// later pages from recording the same field again.
					List<Tag> newTags = page.Tags.Where(tag => !_fieldKeys.Contains(tag.Key)).ToList();
					if (newTags.Any())
					{
						_extraFields.AddRange(newTags.Select(tag => TagField.CreateFromTag(tag, false)));
						foreach (Tag tag in newTags)
							_fieldKeys.Add(tag.Key);
					}
				}

				GoToNextItem();
			}

			if (_progressResult != ProgressResult.Canceled)
				_progressResult = ProgressResult.Complete;
		}

        private void StageTag(TagEdits tagList, Tag tag, bool addDirty = true)
        {
            tagList.AddTag(tag, addDirty);
           
            // When this field feeds generators, each generator derives further tags on the same
            // list from this tag's string value.
            if (_set.TagFieldMgr.IsTagGeneratorSourceTag(_field.ID))
            {
                List<TagGenerator> generators = _set.TagFieldMgr.GetTagGeneratorsBySource(_field.ID);
                foreach (TagGenerator generator in generators)
                {
                    generator.Generate(tagList, tag.ToString(), _set);
                }
            }
        }


		private void UpdateProgressBar()
		{
			// Progress is the share of items already passed. For example, index 3 of 12 items
			// gives 0.25.
			Progress = ((float)_indexCurrent) / (float)_tagLists.Count();
		}

		private void ProgressAutomarkTagsCancel(DialogProgressViewModel dlg)
		{
			//Canceled
			_progressResult = ProgressResult.Canceled;
		}

		#endregion Progress
	}
}
