using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.HeaderFooter;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.Spaces;
using DradeZa.Tags;

namespace DradeZa
{
	public partial class Page : DocObject
	{
		//-------------------------------------------------------------------------
		#region Private Constants
		private static BBRectangleF DEFAULT_MEDIA_BOX = new BBRectangleF(0, 0, 612, 792);
		#endregion

		#region Public Enumerations
		public enum PageStyleEnum
		{
			Blank,
			NoteBook1,
			Grid_1_8,
			Grid_1_4,
			Grid_Engineering,
			Grid_0_5_CM,
			Grid_1_0_CM,
			GridIsometric_1_2,
			GridIsometric_1_0_CM,
			Image,
			NoStyle,
			Default
		}
		#endregion

		//-------------------------------------------------------------------------

		#region MakeSpace
		internal void DeleteSpaceInternal(Space pSpace)
		{
			// do not delete property, as content stream should still be deleted along with the Space and related annotations, just remove from the Page
			this.Spaces.Remove(pSpace);

			PDFXRefPtr _spacePtr = m_oDict[KEY_BSISPACES] as PDFXRefPtr;
			PDFArray _spaces = null;
			// The spaces array is normally an indirect reference; a direct array lives inside the
			// page dictionary, so the page itself must be marked for editing.
			if (_spacePtr == null) // found a direct space, shouldn't happen
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
                _spaces = m_oDict[KEY_BSISPACES] as PDFArray;
				if (_spaces == null)
				{
					return;
				}
			}
			else
			{
				m_oDoc.Edit(_spacePtr);
				_spaces = m_oDoc.GetXRefItem(_spacePtr) as PDFArray;
			}

			// Only the first matching reference is removed; entries are assumed to be indirect
			// references.
			for (int i=0; i<_spaces.Length; i++)
			{
				if ((_spaces[i] as PDFXRefPtr).Equals(pSpace.PDFXRefPtr))
				{
					_spaces.RemoveAt(i); // don't delete property, as content stream should still be deleted along with the Space and related annotations, just remove from the Page
					return;
				}
			}
		}

		// reparent a list of spaces
		public void ReparentSpaces(List<Space> pNewChildren, Space pNewParent)
		{
			foreach (Space _space in pNewChildren)
			{
				// delete space
				// do not delete property, as content stream is connected with the parents entity
				_space.DeleteInternal(false);

				// add to new tree
				if (pNewParent != null)
				{
					pNewParent.AddKid(_space);
				}
				else
				{
					AddSpace(_space, false);
				}
				// Spaces can come from another page; the page and parent are set before Rebuild so
				// the rebuild uses the new location.
				if (_space.Page != this)
				{
					_space.Page = this;
				}
				_space.Parent = pNewParent;

				// rebuild new instance of space
				// Rebuild::changes the annotation properties
				_space.Rebuild();

				// notify of change
				m_oDoc.Documents.DoSpaceParentUpdated(_space);

				// Only root-level placement raises the added event; nested spaces get only the
				// parent-updated notification.
				if (pNewParent == null) //placed at root level so fire off added event
				{
					m_oDoc.Documents.DoSpaceAdded(_space);
				}
			}
		}

		#endregion   //MakeSpace

		/// <summary>
		/// Depth-first search: each top-level space is checked, then its descendants, before moving
		/// on; the first exact BBox match wins.
		/// </summary>
		public Space FindSpace(BBRectangleF rect)
		{
			if (m_oSpaces == null)
			{
				return null;
			}
			foreach (Space _space in m_oSpaces)
			{
				if (_space.BBox == rect)
				{
					return _space;
				}
				Space _keptSpace = _space.FindSpace(rect);
				if (_keptSpace != null)
				{
					return _keptSpace;
				}
			}
			return null;
		}

		#region Tags

		public List<Tag> Tags
		{
			get
			{
				if (m_oTags == null)
				{
					LoadTags();
				}
				// Each read builds fresh clones, so edits to the returned list or its tags never
				// reach m_oTags or the PDF; callers must go through AddTag, ModifyTag or
				// DeleteTag.
				return m_oTags.Select(tag => tag.Clone()).ToList(); // returning clone tags to avoid accidental modification between add/remove/updates
			}
		}
		
		private void LoadTags()
		{
			m_oTags = new List<Tag>();

			PDFArray _tagList = m_oDoc.GetXRefItem(m_oDict[KEY_BSITAGS]) as PDFArray;
			if (_tagList != null)
			{
				foreach (PDFObject _obj in _tagList)
				{
					PDFDictionary _dict = m_oDoc.GetXRefItem(_obj) as PDFDictionary;
					if (_dict != null)
					{
						Tag _keyValueTag = TagFactory.FromPDF(m_oDoc, this, _dict);
						m_oTags.Add(_keyValueTag);
					}
				}
			}
		}

		public bool HasTags()
		{
			if (m_oTags != null)
			{
				return m_oTags.Any();
			}
			LoadTags();
			return m_oTags.Any();
		}

		public void DeleteTags()
		{
			// The cached list is dropped first so later reads reload from the emptied array.
			m_oTags = null;

            PDFXRefPtr _tagsPtr = m_oDict[KEY_BSITAGS] as PDFXRefPtr;
            PDFArray _tags = null;
            if (_tagsPtr == null) // found a direct tag array, shouldn't happen
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                _tags = m_oDict[KEY_BSITAGS] as PDFArray;
                if (_tags == null)
                {
                    return;
                }
            }
            else
            {
                m_oDoc.Edit(_tagsPtr);
                _tags = m_oDoc.GetXRefItem(_tagsPtr) as PDFArray;
            }

            // Every referenced tag object is deleted before the array is cleared, leaving no
            // entries that point at deleted objects.
            for (int i=0; i<_tags.Length; i++)
            {
                PDFXRefPtr _tagPtr = _tags[i] as PDFXRefPtr;
                m_oDoc.Delete(_tagPtr);
            }

			_tags.Clear();
		}

		public void DeleteTag(string key)
		{
			Tag _foundTag = this.Tags.FirstOrDefault(t => t.Key == key);

			if (_foundTag != null)
			{
				// Clearing the cache makes the next read reload tags from the PDF array edited
				// below.
				m_oTags = null;

			    PDFXRefPtr _tagsPtr = m_oDict[KEY_BSITAGS] as PDFXRefPtr;
			    PDFArray _tags = null;
                if (_tagsPtr == null) // found a direct tag array, shouldn't happen
                {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    _tags = m_oDict[KEY_BSITAGS] as PDFArray;
                    if (_tags == null)
                    {
                        return;
                    }
                }
                else
                {
                    m_oDoc.Edit(_tagsPtr);
                    _tags = m_oDoc.GetXRefItem(_tagsPtr) as PDFArray;
			    }

                for (int i=0; i<_tags.Length; i++)
                {
                    if ((_tags[i] as PDFXRefPtr).Equals(_foundTag.PDFXRefPtr))
                    {
                        _tags.RemoveAt(i);
                        break;
                    }
                }

			    // The tag object itself is deleted from the document after its reference is taken
			    // out of the page's tag array.
			    m_oDoc.Delete(_foundTag.PDFXRefPtr);
			}
		}

		public bool HasTagKey(string key)
		{
			return GetTag(key) != null;
		}

		public Tag GetTag(string key)
		{
			return this.Tags.Find(t => t.Key == key);
		}

		public void ModifyTag(Tag newTag = null, bool pDoUiRefresh = false)
		{
			// newTag must not be null despite the default; its Key picks the tag to replace, and
			// an unknown key leaves the page unchanged.
			int index = this.Tags.FindIndex(t => t.Key == newTag.Key);
			if (index < 0)
			{
				return;
			}

			// this.Tags returns a new cloned list on every access, so this indexer reads and
			// writes separate copies; the PDF is updated only through the old tag's dictionary
			// below.
			Tag oldTag = this.Tags[index];
			this.Tags[index] = newTag;

			// remove old tag from pdf
			oldTag.PdfDictionary.Clear();

			// add new tag to pdf
			newTag.AddToPdf(oldTag.Document, this, oldTag.PdfDictionary);

			// prompt tag reload
			m_oTags = null;
		}

		public void AddTags(IEnumerable<Tag> tags)
		{
			foreach (Tag tag in tags)
			{
				AddTag(tag, false);
			}
		}

		public Tag AddTag(Tag tag = null, bool pDoUiRefresh = false)
		{
			if (m_oTags == null)
			{
				LoadTags();
			}

			PDFXRefPtr _tagsPtr = m_oDict[KEY_BSITAGS] as PDFXRefPtr;
			PDFArray _tags = null;
			if (_tagsPtr == null) // found a direct tag array, shouldn't happen
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				_tags = m_oDict[KEY_BSITAGS] as PDFArray;
				// With no tag array yet, one is created as an indirect object and referenced from
				// the page, so later calls take the pointer path.
				if (_tags == null)
				{
					_tags = new PDFArray();
					m_oDict[KEY_BSITAGS] = m_oDoc.Add(_tags).GetXRefPtr();
				}
			}
			else
			{
				m_oDoc.Edit(_tagsPtr);
				_tags = m_oDoc.GetXRefItem(_tagsPtr) as PDFArray;
			}

			tag.AddToPdf(m_oDoc, this, null);
			_tags.Add(tag.PDFXRefPtr);
			m_oTags.Add(tag);

			if (pDoUiRefresh)
			{
				m_oDoc.Documents.DoTagAdded(tag);
			}

			return tag;
		}	
		#endregion

		internal static bool CheckCertification(PDFDictionary pNewPageDict, PDFDictionary pOldPageDict)
		{
			if (pNewPageDict == null || pOldPageDict == null)
			{
				return false;
			}
			// Pages count as matching when they differ only in their annotation arrays, so adding
			// or removing annotations does not count as a change.
			PDFDictionary _diff = pNewPageDict.Diff(pOldPageDict);
			_diff.Remove(KEY_ANNOTS);
			return _diff.Count == 0;
		}

		#region Event Handlers & Dispatcher

		public event Action ReloadRequired;
		public virtual void OnReloadRequired()
		{
			ReloadRequired?.Invoke();
		}

		/// <summary>
		/// This event gets fired when a page has progressed and is ready to draw to a PageView
		/// </summary>
		public event Action<Page> DrawProgressing;
		public void DoProgressDraw()
		{
			DrawProgressing?.Invoke(this);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Tracks concurrent renderers of the page; the count is clamped at zero so an extra
		/// decrement cannot make IsDrawing wrong for later draws.
		/// </summary>
		private class RenderThreadCounter // counts how many render threads are currently active
		{
			/// <summary>
			/// the number of threads currently rendering this page
			/// </summary>
			private int _currentlyDrawingCount = 0;

			private object _syncRoot = new object();

			/// <summary>
			/// thread safe increment drawing count
			/// </summary>
			public void IncrementDrawingCount()
			{
				lock (_syncRoot)
				{
					_currentlyDrawingCount++;
				}
			}

			/// <summary>
			/// thread safe decrement drawing count
			/// </summary>
			public void DecrementDrawingCount()
			{
				lock (_syncRoot)
				{
					_currentlyDrawingCount--;

					// sanity check, do not allow to go below 0
					if (_currentlyDrawingCount < 0)
					{
						_currentlyDrawingCount = 0;
					}
				}
			}

			public void ResetDrawingCount()
			{
				lock (_syncRoot)
				{
					_currentlyDrawingCount = 0;
				}
			}

			/// <summary>
			/// thread safe getter
			/// </summary>
			public bool IsDrawing
			{
				get
				{
					lock (_syncRoot)
					{
						return _currentlyDrawingCount > 0;
					}
				}
			}
		}

		/// <summary>
		/// object to store info on an attachment annotation, so it can be flattened in a sweep
		/// </summary>
		internal class FileAttachmentFlattenedItem
		{
			public FileAttachmentFlattenedItem(BBPointF pPoint, string pFileName, bool pDeleteFile)
			{
				Point = pPoint;
				FileName = pFileName;
				ShouldDeleteFile = pDeleteFile;
			}

			public BBPointF Point { get; private set; }

			public string FileName { get; private set; }

			public bool ShouldDeleteFile { get; private set; }

			public IFileSource FileSource => UtilitiesFactory.Worker.CreateFileSourceFactory().Create(FileName, false);
		}

		internal abstract class AHyperlinkFlattenItem
		{
			private BBPointF[] m_oPoints;

			public AHyperlinkFlattenItem(BBPointF[] pPoints)
			{
				m_oPoints = pPoints;
			}

			public BBPointF[] Points { get { return m_oPoints; } }

			public abstract AAction Action { get; }

			public abstract IOCGroup IOCGroup { get; }

			public virtual void SetHyperlinkForUnflattening(PDFStream pContentStream, AnnotationHyperlink pAnnLink)
			{ }
		}

		internal class PopupFlattenItem : AHyperlinkFlattenItem
		{
			private AAction m_oAction;
			private IOCGroup m_oIOCGroup;

			public PopupFlattenItem(Document pDoc, BBPointF[] pPoints, List<string> pMenuItems, bool pIncludeLayerPopupOption, string pLayerName, IOCGroup pIOCGroup)
				: base(pPoints)
			{
				ActionJavaScript _action = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.JavaScript) as ActionJavaScript;
				System.Text.StringBuilder _code = new System.Text.StringBuilder();

				if (pIncludeLayerPopupOption && !string.IsNullOrEmpty(pLayerName))
				{
					string _esclayerName = EscapeJSString(pLayerName); 

					// The generated script looks up the optional content group by name at run time
					// and labels the extra menu entry "Hide <name>" or "Show <name>" from its
					// current state, toggling it only when that entry is picked.
					_code.Append("var oa=this.getOCGs();var ls=\"\";var ocg=null;");
					_code.Append("for(var i=0;i<oa.length;++i){");
					_code.Append("if(oa[i].name==\"" + _esclayerName + "\"){");
					_code.Append("if(oa[i].state)ls=\"Hide " + _esclayerName + "\";else ls=\"Show " + _esclayerName + "\";ocg=oa[i];break;");
					_code.Append("}}");
					_code.Append("var r=app.popUpMenu(");
					if (pMenuItems.Count > 0)
					{
						for (int i = 0; i < pMenuItems.Count; ++i)
						{
							if (i > 0)
							{
								_code.Append(",");
							}
							_code.Append("'");
							_code.Append(EscapeJSString(pMenuItems[i]));
							_code.Append("'");
						}
						// A '-' entry separates the caller's items from the layer toggle; with no
						// items the menu holds the toggle alone.
						_code.Append(",'-',");
					}
					_code.Append("ls");
					_code.Append(");");
					_code.Append("if(r==ls&&ocg!=null)ocg.state=!ocg.state;");
				}
				else
				{
					// Without a layer name the popup only lists the items; the chosen value is not
					// used, so this script never changes state.
					_code.Append("app.popUpMenu(");
					for (int i = 0; i < pMenuItems.Count; ++i)
					{
						if (i > 0)
						{
							_code.Append(",");
						}
						_code.Append("'");
						_code.Append(EscapeJSString(pMenuItems[i]));
						_code.Append("'");
					}
					_code.Append(");");
				}

				_action.EditJavaScriptCode(_code.ToString());
				m_oAction = _action;
				m_oIOCGroup = pIOCGroup;
			}

            private string EscapeJSString(string pString)
            {
                System.Text.StringBuilder _output = new System.Text.StringBuilder();
                string _input = pString;
                // Escapes quotes and backslashes so menu text and layer names can sit inside the
                // single- and double-quoted JS literals built above; CR becomes a space, and other
                // control characters such as LF pass through unchanged.
                for (int i = 0; i < _input.Length; ++i)
                {
                    char c = _input[i];
                    switch (c)
                    {
                        case '\'':
                        case '"':
                        case '\\':
                            _output.Append('\\');
                            break;
                        case '\r':
                            _output.Append(' '); // convert \r (CR) to a space instead of \\r, because otherwise it breaks JS
                            continue;
                        default:
                            break;
                    }
                    _output.Append(c);
                }
                return _output.ToString();
            }

			public override AAction Action
			{
				get { return m_oAction; }
			}

			public override IOCGroup IOCGroup
			{
				get { return m_oIOCGroup; }
			}
			
			public override void SetHyperlinkForUnflattening(PDFStream pContentStream, AnnotationHyperlink pAnnLink)
			{
				// Popup links are kept in a links array on the content stream, created on first
				// use, so flattened links can be restored later.
				PDFArray _links = pContentStream[KEY_LINKS] as PDFArray;
				if (_links == null)
				{
					_links = new PDFArray();
					pContentStream[KEY_LINKS] = _links;
				}
				_links.Add(pAnnLink.PDFXRefPtr);
			}
		}

		internal class ActionFlattenItem : AHyperlinkFlattenItem
		{
			private BSIActionItem m_oAction;
			private IOCGroup m_oIOCGroup;

			public ActionFlattenItem(BBPointF[] pPoints, BSIActionItem pAction, IOCGroup pIOCGroup)
				: base(pPoints)
			{
				m_oAction = pAction;
                m_oIOCGroup = pIOCGroup;
			}
			
			public override AAction Action
			{
				get { return m_oAction.AAction; }
			}

			public override IOCGroup IOCGroup
			{
				get { return m_oIOCGroup; }
			}
			
			public override void SetHyperlinkForUnflattening(PDFStream pStream, AnnotationHyperlink pAnnLink)
			{
                m_oAction.AddFlattenedLink(pAnnLink);
			}
		}

		#endregion

		public bool IsGenericSelected
		{
			get
			{
				return m_oGenericSelections.Count > 0;
			}
		}

		public void AddGenericSelection(BBRectangleF pRect)
		{
			m_oGenericSelections.Add(pRect);
		}

		public void ClearGenericSelections()
		{
			m_oGenericSelections.Clear();
		}

		#region Waiting

		/// <summary>
		/// Tries to get exclusive ownership of the lock, run some action, and release the lock.
		/// </summary>
		/// <param name="pTimeOutMilliseconds">The number of milliseconds to wait for a lock.</param>
		/// <param name="pAction">The action to run within the lock.</param>
		/// <returns>false if a lock could not be obtained; pAction will not be run in this case</returns>
		public bool TryLock(int pTimeOutMilliseconds, Handler pAction)
		{
			// The write lock is released only if it was taken; when pAction is null no lock is
			// tried and false is returned.
			bool _borrowedLock = false;

			try
			{
				if (pAction != null)
				{
					_borrowedLock = _lockSlim.TryEnterWriteLock(pTimeOutMilliseconds);

					if (_borrowedLock)
					{
						pAction();
					}
				}
			}
			finally
			{
				if (_borrowedLock)
				{
					ExitWriteLock();
				}
			}
			return _borrowedLock;
		}

		/// <summary>
		/// A dictionary of this pages' UID's.<para/>
		/// KeyValuePair(UID, Index)
		/// </summary>
		public Dictionary<string, double> SortKeys
		{
			get
			{
				// A phantom document shares sort keys with the page at the same index in its real
				// document, so both see one ordering.
				PhantomDocument _phantomDoc = Document as PhantomDocument;

				if (_phantomDoc != null)
				{
					return _phantomDoc.RealDocument.DocCatalog.Pages[Index].SortKeys;
				}

				return _sortKeys;
			}
		}

		/// <summary>
		/// Gets the sort key for this Annotations given its Unique ID
		/// </summary>
		public double GetSortKey(string nameID)
		{
			double _key;
			if (SortKeys.TryGetValue(nameID, out _key))
			{
				return _key;
			}

			// -1 marks a missing ID, below any key GetMaxSortKey can return from an empty page
			// (0).
			return -1;
		}


		/// <summary>
		/// Gets the maximum sort key.
		/// </summary>
		/// <returns>max sort key, or 0 when there are none</returns>
		public double GetMaxSortKey()
		{
			if (SortKeys.Any())
			{
				return SortKeys.Max(a => a.Value);
			}

			return 0;
		}
		#endregion

		public AnnotationMarkup FindMarkup(string nameID)
		{
			AnnotationMarkup _markup = this.Annotations.Find(nameID) as AnnotationMarkup;
			
			if (_markup != null)
			{
				return _markup;
			}
			
			// When this page lacks the markup, its phantom page, if any, is searched next.
			return this.PhantomPage?.Annotations.Find(nameID) as AnnotationMarkup;
		}

		/// <summary>
		/// Returns <see cref="Tag"/> markups on the page, if match was not found return default value.
		/// </summary>
		public Tag GetTagByKey(string key)
		{
			return this.Tags.Find(tag => tag.Key == key);
		}

		/// <summary>
		/// the SocAnnot count required for this doc
		/// </summary>
		public int KillCountMax
		{
			get
			{
				// Any negative stored value means no limit and comes back as int.MaxValue.
				if (m_iKillCountMax <= -1)
				{
					return int.MaxValue;
				}
				else
				{
					return m_iKillCountMax;
				}
			}
		}

		/// <summary>
		/// used to determine if the page has header/footer
		/// </summary>
		public bool HasHeaderFooter { get; internal set; }

		/// <summary>
		/// get the content stream of the header/footer used by the page
		/// </summary>
		internal PDFStream HeaderFooterStream
		{
			get
			{
				PDFStream _hfStream = null;
				// The first stream recognized as header/footer is used; null means the page has
				// none.
				foreach (PDFStream stream in GetHeaderFooterXML())
				{
                    if (PageHeaderFooter.IsHeaderFooter(stream))
                    {
                        _hfStream = stream;
                        break;
                    }
                }
				return _hfStream;
			}
		}

		public void UpdateHasHeaderFooter()
		{
			HasHeaderFooter = HeaderFooterStream != null;
		}

		/// <summary>
		/// set the max kill count of the page
		/// </summary>
		internal void SetKillCountMax(int pCmdCounter)
		{
			// The stored maximum only grows; smaller counters are ignored.
			if (m_iKillCountMax < pCmdCounter)
			{
				m_iKillCountMax = pCmdCounter;
			}
		}

		/// <summary>
		/// Turns points by the page's rotation, in place: unrotated page space to the rotated view, or
		/// with pInvert from the rotated view back to unrotated page space. A page without rotation
		/// leaves them as they are.
		/// </summary>
		public void RotatePoints(BBPointF[] pPoints, bool pInvert)
		{
			if (Rotate == 0)
				return;

			BBMatrix oMatrix = BBMatrix.Identity;
			switch (Rotate)
			{
				case 90:
					// One less than the height (and the width at 270), as the rotation uses normals
					// that can hit the page edges.
					oMatrix.Translate(Height - 1, 0);
					break;
				case 180:
					oMatrix.Translate(Width, Height);
					break;
				case 270:
					oMatrix.Translate(0, Width - 1);
					break;
			}

			oMatrix.Rotate(Rotate);
			if (pInvert)
				oMatrix.Invert();

			oMatrix.TransformPoints(pPoints);
		}

		/// <summary>
		/// Moves points of the rotated view by the page's offset (its crop box origin, turned with
		/// the page's rotation), in place: adds it, or with pInvert takes it away.
		/// </summary>
		public void RotatePointsOffset(BBPointF[] pPoints, bool pInvert)
		{
			BBPointF offset = PageOffset;
			float dx = offset.X, dy = offset.Y;
			switch (Rotate)
			{
				case 90:
					dy = -dy;
					break;
				case 180:
					dx = -dx;
					dy = -dy;
					break;
				case 270:
					dx = -dx;
					break;
			}

			if (pInvert)
			{
				dx = -dx;
				dy = -dy;
			}

			for (int i = 0; i < pPoints.Length; i++)
				pPoints[i] = new BBPointF(pPoints[i].X + dx, pPoints[i].Y + dy);
		}
	}
}
