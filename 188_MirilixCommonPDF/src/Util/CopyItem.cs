using Mirilix.Common.PDF.PDFTypes;
using Mirilix.Core.Graphics;

namespace Mirilix.Common.PDF.Util
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using DradeZa;
    using DradeZa.Annotations;
	using DradeZa.PDFGraphics;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.Util;

	/// <summary>
	/// Holds copied annotations together with the global resource values they need, so the same set
	/// can be drawn, compared, sorted or pasted onto another page.
	/// </summary>
	public class CopyItem : ICopyItem
	{
		internal const string KEY_NAME					= "Name";
		internal const string KEY_TYPE					= "Type";
		internal const string KEY_RAW					= "Raw";
		internal const string KEY_CHILD					= "Child";
		internal const string KEY_RESOURCES				= "Resources";
		internal const string KEY_ID					= "ID";
		internal const string KEY_DATA					= "Data";
		internal const string KEY_INDEX					= "Index";
		internal const string KEY_SOURCE_X				= "SourceX";
		internal const string KEY_SOURCE_Y				= "SourceY";

		private List<CopyItemItem> _CIIList;
		Dictionary<string, string> _globalResourceData;
		private Page _tempPage;
		private Document _tempDocument;
		private	Documents _documents;

		/// <summary>
		/// base constructor
		/// </summary>
		/// <param name="tempPage"></param>
		public CopyItem(Page tempPage)
		{
			_tempPage = tempPage;
			_tempDocument = _tempPage.Document;
			_documents = _tempDocument.Documents;
			_CIIList = new List<CopyItemItem>();
			_globalResourceData = new Dictionary<string, string>();
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="pItem"></param>
		protected CopyItem(CopyItem pItem)
		{
			_tempPage = pItem._tempPage;
			_tempDocument = _tempPage.Document;
			_documents = _tempDocument.Documents;
			_CIIList = new List<CopyItemItem>();
			foreach (CopyItemItem CII in pItem._CIIList)
			{
				// Each item is cloned with this copy as its new owner, so the two copies never
				// share item objects.
				_CIIList.Add(CII.Clone(this));
			}

			// copy data dictionary in pItem
			if (pItem._globalResourceData == null)
			{
				_globalResourceData = new Dictionary<string, string>();
			}
			else
			{
				_globalResourceData = new Dictionary<string, string>(pItem._globalResourceData);
			}
		}

		/// <summary>
		/// property for the temp page
		/// </summary>
		public Page TempPage
		{
			get { return _tempPage; }
			set
			{
				_tempPage = value;
				_tempDocument = value?.Document;
				_documents = _tempDocument?.Documents;
			}
		}

		/// <summary>
		/// property for GetGlobalPDFRes
		/// </summary>
		public GlobalPDFRes GlobalPDFRes
		{
			get
			{
				if (_documents != null)
				{
					return _documents.GlobalPDFRes;
				}
				return null;
			}
		}

		/// <summary>
		/// clone the object and return
		/// </summary>
		/// <returns></returns>
		public CopyItem Clone()
		{
			return new CopyItem(this);
		}

		/// <summary>
		/// stores the values of the global resources needed to copy this item
		/// </summary>
		public void StoreGlobalResources()
		{
			List<string> GlobalResList = this.GlobalResList;
			foreach (string strKey in GlobalResList)
			{
				string strValue = null;
				// Only keys that GlobalPDFRes can resolve are stored. Missing keys are skipped
				// silently, and a repeated key keeps the last value read.
				if (GlobalPDFRes.Get(strKey, out strValue))
				{
					_globalResourceData[strKey] = strValue;
				}
			}
		}

		/// <summary>
		/// property for Primary Annotation
		/// </summary>
		public Annotation PrimaryAnnotation
		{
			get
			{
				// A grouped parent takes priority over list order. Without one, the first item is
				// primary, and an empty list gives null.
				foreach (CopyItemItem CII in _CIIList)
				{
					if (CII.Annotation != null && CII.Annotation.IsGroupedParent)
					{
						return CII.Annotation;
					}
				}
				if (_CIIList.Count > 0)
				{
					return _CIIList[0].Annotation;
				}
				return null;

			}
		}

		/// <summary>
		/// property for Annotations
		/// </summary>
		public List<Annotation> Annotations
		{
			get
			{
				List<Annotation> annotList = new List<Annotation>();
				foreach (CopyItemItem CII in _CIIList)
				{
					AnnotationMarkup markup = CII.Annotation as AnnotationMarkup;
					// Each grouped parent is inserted at the front, so several parents end up in
					// reverse list order ahead of all other annotations.
					if (markup != null && markup.IsGroupedParent)
					{
						// Insert grouped parents into the front of the list
						annotList.Insert(0, markup);
					}
					else
					{
						annotList.Add(CII.Annotation);
					}
				}
				return annotList;
			}
		}

		/// <summary>
		/// delete is called when we cut the input from a document
		/// </summary>
		public void Delete()
		{
			foreach (CopyItemItem CII in _CIIList)
			{
				CII.Delete();
			}
		}

		/// <summary>
		/// returns a list of global resources required by the items in the list
		/// </summary>
		/// <returns></returns>
		public List<string> GlobalResList
		{
			get
			{
				List<string> GlobalResList = new List<string>();
				foreach (CopyItemItem CII in _CIIList)
				{
					GlobalResList.AddRange(CII.GlobalResList);
				}
				return GlobalResList;
			}
		}

		/// <summary>
		/// property for BBox
		/// </summary>
		public BBRectangleF BBox
		{
			get
			{
				if (_CIIList.Count == 0)
				{
                    return BBRectangleF.Empty;
				}
			    // The union starts from the first box, and the loop unions that box with itself
			    // once, which leaves the result unchanged.
			    BBRectangleF rectUnion = _CIIList[0].BBox;
				foreach (CopyItemItem CII in _CIIList)
				{
                    rectUnion = BBRectangleF.Union(rectUnion,CII.BBox);
				}
				return rectUnion;
			}
		}

		/// <summary>
		/// adds an item to the list
		/// </summary>
		/// <param name="pAnnotation"></param>
		/// <param name="pBoundingBox"></param>
		public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox)
		{
			if (pAnnotation != null)
			{
				_CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox));
			}
		}

		/// <summary>
		/// used for evenbuilder adds
		/// </summary>
		/// <param name="pAnnotation"></param>
		/// <param name="pBoundingBox"></param>
		/// <param name="pGetDataFlgs"></param>
		public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
		{
			if (pAnnotation != null)
			{
				_CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
			}
		}

		/// <summary>
		/// adds a widget to the list.
		/// </summary>
		/// <param name="pAnnotation"></param>
		/// <param name="pBoundingBox"></param>
		public void AddItem(AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
		{
			if (pAnnotation != null)
			{
				_CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox));
			}
		}


		/// <summary>
		/// This sorts the annotations so they are in z-order coming from acrobat
		/// </summary>
		public void SortAnnotations()
		{
			if (_CIIList.Count > 1)
			{
				// Items are sorted ascending by Index.
				_CIIList.Sort(CIIListComparison);
			}
		}

		/// <summary>
		/// A custom comparison method for CopyItem items (ie. CopyItemItem instances)
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		protected int CIIListComparison(CopyItemItem p1, CopyItemItem p2)
		{
			if (p1 != null && p2 != null)
			{
				return p1.Index.CompareTo(p2.Index);
			}

			// A null on either side always sorts first. Passing (a, null) and (null, a) both give
			// -1, so the comparison is not symmetric.
			return -1;
		}

		/// <summary>
		/// property for CopyItemList
		/// </summary>
		public List<CopyItemItem> CopyItemItems
		{
			get
			{
				// The live list is returned, not a copy, so changes made by callers affect this
				// item directly.
				return _CIIList;
			}
		}

		/// <summary>
		/// method to draw the object in its current state
		/// </summary>
		/// <param name="pGraphics"></param>
		/// <param name="pScale"></param>
		/// <param name="pBaseScale"></param>
		public void Draw(APDFGraphics pGraphics, float pScale, float pBaseScale)
		{
			foreach (CopyItemItem CII in _CIIList)
			{
				CII.Draw(pGraphics, pScale, pBaseScale);
			}
		}


		//
		// Paste item
		//

		/// <summary>
		/// This function is last in the copy and paste chain for annotations and 
		/// measurements. It will paste all the data in _CIIList into the
		/// destination page specified in the passed parameter. If we were able to
		/// successfully add the items, true is returned, otherwise the return is
		/// false.
		/// </summary>
		public bool PasteItem(Page pPage, BBPointF pPoint, out List<Annotation> pNewAnnots)
		{
			pNewAnnots = new List<Annotation>();

			// A null page or an empty list reports failure, and the output list is left empty but
			// not null.
			if (pPage == null || _CIIList.Count == 0)
			{
				return false;
			}

			try
			{
				// Stored global resources are written back only when the first item has no
				// annotation. They must be in place before any item pastes.
				if (_CIIList[0].Annotation == null)
				{
					List<string> GlobalRes = new List<string>(_globalResourceData.Keys);
					foreach (string strKey in GlobalRes)
					{
						GlobalPDFRes.Set(strKey, _globalResourceData[strKey]);
					}
				}

				foreach (CopyItemItem BBCItem in _CIIList)
				{
					Annotation newAnnot = BBCItem.Paste(pPage, pPoint);

					//The following code processes the annotation with RemoteOptions and if the Installed Attributes say to hide, it will remove the annotation
					bool hideAnnot = false;
					if (newAnnot != null &&
						pPage.Document.RemoteDocument != null &&
						!pPage.Document.RemoteDocument.Enable3DMarkupViews)
					{
						// When 3D markup views are off, a pasted annotation whose rectangle
						// overlaps any 3D annotation is deleted from the page again. It is then
						// left out of the results. ToList copies the collection before the delete
						// runs.
						foreach (Annotation annotation in pPage.Annotations.AnnotationsWithRemote.ToList())
						{
							if (annotation is Annotation3D)
							{
								if (annotation.Rect.IntersectsWith(newAnnot.Rect))
								{
									hideAnnot = true;
									pPage.Annotations.Delete(newAnnot, false);
									break;
								}
							}
						}
					}
					if (hideAnnot)
					{
						continue;
					}
					if (newAnnot != null)
					{
						pNewAnnots.Add(newAnnot);
					}
				}

				// Group and reply links are resolved only across the annotations that survived, so
				// dropped ones are never referenced.
				AnnotationMarkup.ResolveTempGroupAndReplyStructure(pNewAnnots);

			}
			finally
			{
			}
			// True is returned even when every pasted annotation was dropped or came back null.
			return true;
		}

		/// <summary>
		/// This method compares the two CopyItem's and are considered equal if the data contained
		/// in the items are equal. (ie. The annotation properties are the same, not that the items
		/// contain the same object.) This is typically used to compare two selections of like
		/// annotations to see if the are the same. False is returned if the compare fails.
		/// </summary>
		/// <param name="bBCopyItem"></param>
		/// <returns></returns>
		public bool CompareData(CopyItem bBCopyItem)
		{
			// If the lists don't count, we're done.
			if (_CIIList.Count != bBCopyItem._CIIList.Count)
			{
				// The two lists must have the same count. Each item here must also match its own
				// item there. Matches are paired one to one, so duplicates on one side cannot
				// match a single item on the other side.
				return false;
			}

			// Iterate and compare all items - this is an O(N^2) comparison and
			// it could be improved, but normally the item list are very small.
			bool[] used = new bool[bBCopyItem._CIIList.Count];
			for (int i = 0; i < _CIIList.Count; i++)
			{
				bool found = false;

				for (int j = 0; j < bBCopyItem._CIIList.Count; j++)
				{
					if (!used[j] && _CIIList[i].CompareData(bBCopyItem._CIIList[j]))
					{
						used[j] = true;
						found = true;
						break;
					}
				}

				if (!found)
				{
					return false;
				}
			}

			return true;
		}


        /// <summary>
        /// This method compares the two CopyItem's and are considered equal if the properties contained
        /// in the items are equal. (but may have different bounding boxes)
        /// </summary>
        /// <param name="bBCopyItem"></param>
        /// <returns></returns>
        public bool CompareDataProperties(CopyItem bBCopyItem)
        {
            // If the lists don't count, we're done.
            if (_CIIList.Count != bBCopyItem._CIIList.Count)
            {
                return false;
            }

            int count = _CIIList.Count;

            // Iterate and compare all items - this is an O(N^2) comparison and
            // it could be improved, but normally the item list are very small.
            for (int i = 0; i < count; i++)
            {
                bool found = false;

                for (int j = 0; j < bBCopyItem._CIIList.Count; j++)
                {
                    // Same matching rule as CompareData, but with the per-item
                    // CompareDataProperties test.
                    if (_CIIList[i].CompareDataProperties(bBCopyItem._CIIList[j]))
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// This method will search all the annotations in the item list for the pName id. If it is
        /// found, the location of the found annotation is returned. Otherwuise null. This is typcally
        /// used when a specifc annotation needs to be returned.
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        internal Annotation FindAnnotation(string pName)
        {
            foreach (CopyItemItem CII in _CIIList)
            {
                // Returns the first annotation whose NameID equals the name. Every item is
                // expected to have a non-null annotation.
                if (CII.Annotation.NameID == pName)
                {
                    return CII.Annotation;
                }
            }

            return null;
        }

    }
}
