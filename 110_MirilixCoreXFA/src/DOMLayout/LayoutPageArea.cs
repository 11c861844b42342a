/*
 * Builds the layout tree for one page instance and tracks which of its content areas receives
 * flowing content. The constructor copies the page-area template's pagination attributes and then
 * builds layout elements for the form children, recursing into subforms and listing content areas
 * in document order. A stack records each content area entered. CurrentContentArea reads the top
 * of that stack, entering the first area when the stack is empty, and GoToNextContentArea,
 * GoToSpecifiedArea and RollBackToPrevious push and pop it. The content listings walk the tree and
 * search content areas after each node's other children.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
	internal class LayoutPageArea : LayoutPagination, IXFAFormPage
	{
		private readonly PageArea _pageAreaFDE;
		private List<LayoutContentArea> _contentAreas;
		private Stack<int> _usedCAIndexes;
		private int _currentCAIndex;
		private int _initialNumber = 1;
		private int _numbered = 1;
		private BlankOrNotBlank _blankOrNot;
		private OddOrEven _oddOrEven;
		private PagePosition _pagePosition;

		internal IReadOnlyList<LayoutContentArea> ContentAreas => this._contentAreas;

		internal IReadOnlyList<int> ContentAreaUseOrder
		{
			get
			{
				// A Stack copies its items top first, so the array is reversed to give the oldest
				// use first. For example, pushes 0, 1, 2 return [0, 1, 2].
				var tmp = new int[this._usedCAIndexes.Count];
				this._usedCAIndexes.CopyTo(tmp, 0);
				Array.Reverse(tmp, 0, tmp.Length);
				return tmp;
			}
		}

		public LayoutPageArea(XFANode fde)
			: base(fde)
		{

			// The node must be backed by a PageArea template, because every field copied below is
			// read from it.
			if (this._fde.TemplateRef as PageArea == null)
				throw new System.InvalidOperationException();

			_pageAreaFDE = (PageArea)_fde.TemplateRef;
			_blankOrNot = _pageAreaFDE.blankOrNotBlank;
			_initialNumber = _pageAreaFDE.initialNumber;
			_numbered = _pageAreaFDE.numbered;
			_oddOrEven = _pageAreaFDE.oddOrEven;
			_pagePosition = _pageAreaFDE.pagePosition;

			_usedCAIndexes = new Stack<int>();
			Initialize();
		}

		/// <summary>
		///	Recursive initialization of node tree
		/// </summary>
		private void Initialize()
		{
			foreach (XFANode fde in _fde.DirectChildren)
			{
				if (fde is ContentArea)
				{
					// The index passed is the area's position among content areas only, which is 0
					// while _contentAreas is still null.
					AddContentArea(new LayoutContentArea(((ContentArea)fde), this, _contentAreas?.Count ?? 0));
					continue;
				}

				// Other children get a layout element only when their node creates one, and
				// subforms are filled depth-first.
				var lcn = fde.CreateLayoutElement(false) as LayoutContent;
				if (lcn != null)
				{
					AddChild(lcn);

					if (lcn is SubformLayoutContent)
					{
						InitializeSubform((SubformLayoutContent)lcn);
					}	
				}
			}
		}

		/// <summary>
		/// Adds each child's layout element to the subform, recursing into nested subforms. Table
		/// and row subforms are adjusted only after all their children are present.
		/// </summary>
		private void InitializeSubform(SubformLayoutContent pSub)
		{
			foreach (XFATreeNode fde in ((XFANode)pSub.FormDOMElement).DirectChildren)
			{
				var lcn = ((XFANode)fde).CreateLayoutElement(false) as LayoutContent;
				if (lcn != null)
				{
					pSub.AddContent(lcn);
					if (lcn is SubformLayoutContent)
					{
						InitializeSubform((SubformLayoutContent)lcn);
					}
				}
			}
			 
			if (pSub.LayoutType == DOMHierarchy.Layout.table)
			{
				((TableSubformLayoutContent) pSub).Adjust();
			}

			if (pSub.LayoutType == DOMHierarchy.Layout.row)
			{
				((RowSubformLayoutContent)pSub).AdjustRows();
			}
		}

		internal PageArea FormPageArea => this._pageAreaFDE;

		public bool IsBlank
		{
			get
			{
				// The page counts as blank only when none of its content areas reports being
				// filled.
				foreach (LayoutContentArea lca in this._contentAreas)
				{
					if (lca.IsFilled())
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// A content area becomes a layout child and is also added to the indexed list. The list is
		/// created on first use, which also resets the current index to 0.
		/// </summary>
		private bool AddContentArea(LayoutContentArea lcn)
		{
			AddChild(lcn);

			if (this._contentAreas == null)
			{
				this._contentAreas = new List<LayoutContentArea>(0);
				this._currentCAIndex = 0;
			}

			this._contentAreas.Add(lcn);

			return true;
		}


		private bool AddContent(LayoutContent pContent)
		{
			return AddChild(pContent);
		}

		/// <summary>
		/// Initialize the content area that will act as the current area
		/// </summary>
		public bool GoToFirstChild()
		{
			// Throws when the page has no content area. Otherwise it selects area 0 and pushes it,
			// so a repeated call pushes 0 again.
			if (this._contentAreas == null || this._contentAreas.Count < 1)
				throw new System.InvalidOperationException();

			this._currentCAIndex = 0;
			this._usedCAIndexes.Push(_currentCAIndex);

			return true;
		}

		/// <summary>
		/// Pick the first content area if necessary (when none is currently)
		/// </summary>
		public LayoutContentArea CurrentContentArea
		{
			get
			{
				// The first access enters area 0 automatically.
				if (this._usedCAIndexes.Count < 1)
				{
					GoToFirstChild();
					return this._contentAreas[this._usedCAIndexes.Peek()];
				}
				else
				{
					return this._contentAreas[this._usedCAIndexes.Peek()];
				}
			}
		}
		/// <summary>
		/// Put the next content area on the use stack and set the next current content area
		/// </summary>
		/// <returns>
		///	 FALSE if there are no more content areas
		/// </returns>
		public bool GoToNextContentArea()
		{
			// Advances only when a later area exists. For example, with 3 areas and current index
			// 2 the test is 2 >= 3, so nothing is pushed and false is returned.
			if ((this._contentAreas.Count-1) >= this._currentCAIndex+1)
			{
				this._currentCAIndex = this._currentCAIndex + 1;
				this._usedCAIndexes.Push(this._currentCAIndex);
				return true;
			}

			return false;
		}

		public bool RollBackToPrevious()
		{
			// At least one entry always stays on the stack, so the first area entered cannot be
			// rolled back.
			if (this._usedCAIndexes.Count <= 1)
				return false;

			// The area being left is cleared before the pop, and the current index then becomes
			// the area now on top.
			this._contentAreas[_currentCAIndex].ClearContentArea();
			
			this._usedCAIndexes.Pop();
			this._currentCAIndex = this._usedCAIndexes.Peek();

			return true;
		}

		/// <summary>
		/// Use a ContentArea represented by the specified form element as the current area
		/// </summary>
		/// <param name="templateElement"> Element that needs a content area </param>
		/// <param name="pStartNew"> Use a new content area no matter what </param>
		internal override bool GoToSpecifiedArea(XFANode templateElement, bool pStartNew)
		{
			// The first area whose template matches wins. With pStartNew, a matching area that is
			// already used is skipped in favour of a later match.
			for (int x = 0; x < this._contentAreas.Count; ++x)
			{
				if ((_contentAreas[x]).FormDOMElement.TemplateRef == templateElement)
				{
					if (!pStartNew || !_contentAreas[x].IsUsed)
					{
						this._currentCAIndex = x;
						this._usedCAIndexes.Push(_currentCAIndex);
						return true;
					}
				}
			}
			return false;
		}

		public LayoutContent GetFirstLeafNode()
		{
			LayoutElement node = this;
			// Follows the first child at each level down to a leaf, and returns null when that
			// leaf is not layout content.
			while (node.ChildNodes != null && node.ChildrenCount > 0)
			{
				node = (LayoutElement)node.ChildNodes[0];
			}

			return node as LayoutContent;
		}

		/// <summary>
		/// Page side in points from the template's medium, or 0 when any part of the chain is null.
		/// </summary>
		public float ShortSidePts => _pageAreaFDE?.Medium?._short?.ValueInPoints ?? 0;

		public float LongSidePts => _pageAreaFDE?.Medium?._long?.ValueInPoints ?? 0;

		public DOMHierarchy.Orientation PageOrientation => _pageAreaFDE?.Medium?.orientation ?? default(DOMHierarchy.Orientation);

		public IReadOnlyList<IXFAContent> LayoutPageContent
		{
			get
			{
				var fields = new List<IXFAContent>();
				FindAllLayoutContentRecur(this, fields);
				return fields;
			}
		}

		public IReadOnlyList<IXFAContent> VisibleLayoutPageContent
		{
			get
			{
				var fields = new List<IXFAContent>();
				FindAllLayoutContentRecur(this, fields, true);
				return fields;
			}
		}

		private void FindAllLayoutContentRecur(LayoutElement parentNode, IList<IXFAContent> fields, bool pOnlyVisible = false)
		{
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");

			List<LayoutContentArea> lScheduledForSearchLayoutContentAreas = new List<LayoutContentArea>();

			// Subforms are listed only when they have a border, and other layout content always.
			// With pOnlyVisible, non-visible content is skipped together with its whole subtree.
			foreach (LayoutElement childNode in parentNode.ChildNodes)
			{
				if (childNode is LayoutContent)
				{
					if ((childNode as LayoutContent).Presence != DOMHierarchy.Presence.visible && pOnlyVisible)
						continue;

					if (childNode.FormDOMElement is DOMHierarchy.SubForm)
					{
						if (((childNode as LayoutContent) as IXFAContent).Border != null)
						{
							fields.Add(childNode as LayoutContent as IXFAContent);
						}
					}
					else
					{
						fields.Add(childNode as LayoutContent as IXFAContent);
					}
				}

				if (childNode is LayoutContentArea)
				{
					// Content areas are searched only after all other children of this node, so
					// their content comes after the node's other content in the list.
					lScheduledForSearchLayoutContentAreas.Add(childNode as LayoutContentArea);
					continue;
				}

				FindAllLayoutContentRecur(childNode, fields, pOnlyVisible);
			}


			foreach (LayoutContentArea scheduledLayoutContentArea in lScheduledForSearchLayoutContentAreas)
			{
				FindAllLayoutContentRecur(scheduledLayoutContentArea, fields, pOnlyVisible);
			}
		}

		/// <summary>
		/// Falls back to the class name when the node has no name.
		/// </summary>
		public string Name => _fde.name ?? _fde.className;
	}
}
