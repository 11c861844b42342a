/*
 * Chooses page areas for a page set by matching requested qualifications against each page
 * template's pagePosition, oddOrEven and blankOrNotBlank. QualifiedPage reduces each template to a
 * bit mask. FindQualifiedPage returns the first page whose mask holds every requested bit, cloning
 * and building a new form node when that page was already used. Each page added or removed flips
 * the next-page parity flag and moves _currentIndex, so changes must go through AddQualifiedPage
 * and RemoveChild. Blank pages are inserted ahead of a requested page when its position or duplex
 * parity would otherwise be wrong.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
	internal class LayoutQualifiedPageSet : LayoutPageSet
	{
		public LayoutQualifiedPageSet(PageSet pPageSet, BooleanWrapper pNextPageEven)
			: base(pPageSet, pNextPageEven)
		{
			//	Create array of qualified pages
			_qualifiedPageList = new List<QualifiedPage>();
			// One entry per page area, in template order, which is also the order
			// FindQualifiedPage searches.
			foreach (XFANode pa in pPageSet.PageAreas)
			{
				_qualifiedPageList.Add(new QualifiedPage(pa));
			}
		}

		private List<QualifiedPage> _qualifiedPageList;

		internal class QualifiedPage
		{
			internal QualifiedPage(XFANode pElem)
			{
				if (!(pElem.TemplateRef is PageArea))
					throw new System.InvalidOperationException();

				var pTemplate = pElem.TemplateRef as PageArea;

				this.FormElement = pElem;
				this.IsUsed = false;

				// A value of any sets every bit in its group, so the page matches any request for
				// that group. A value outside these cases leaves the group empty, and then no
				// request naming that group matches.
				switch (pTemplate.pagePosition)
				{
					case PagePosition.first:
						Flags = this.Flags | FLAG_FIRST;
						break;
					case PagePosition.last:
						Flags = this.Flags | FLAG_LAST;
						break;
					case PagePosition.rest:
						Flags = this.Flags | FLAG_REST;
						break;
					case PagePosition.only:
						Flags = this.Flags | FLAG_ONLY;
						break;
					case PagePosition.any:
						Flags = this.Flags | FLAG_FIRST | FLAG_LAST | FLAG_REST | FLAG_ONLY;
						break;
				}

				switch (pTemplate.oddOrEven)
				{
					case OddOrEven.even:
						Flags = this.Flags | FLAG_EVEN;
						break;
					case OddOrEven.odd:
						Flags = this.Flags | FLAG_ODD;
						break;
					case OddOrEven.any:
						Flags = this.Flags | FLAG_EVEN | FLAG_ODD;
						break;
				}

				switch (pTemplate.blankOrNotBlank)
				{
					case BlankOrNotBlank.blank:
						Flags = this.Flags | FLAG_BLANK;
						break;
					case BlankOrNotBlank.notBlank:
						Flags = this.Flags | FLAG_NOTBLANK;
						break;
					case BlankOrNotBlank.any:
						Flags = this.Flags | FLAG_BLANK | FLAG_NOTBLANK;
						break;
				}
			}

			public XFANode FormElement { get; private set; }

			public int Flags { get; private set; }

			public bool IsUsed { get; set; }
		}  // end of inner class QualifiedPage

		/// <summary>
		/// Three bit groups: position in the low four bits, then parity, then blankness; each *_ANY
		/// constant is the full mask of its group.
		/// </summary>
		private const int FLAG_FIRST = 0x0001;
		private const int FLAG_LAST = 0x0002;
		private const int FLAG_REST = 0x0004;
		private const int FLAG_ONLY = 0x0008;
		private const int FLAG_POS_ANY = 0x000f;

		private const int FLAG_ODD = 0x0010;
		private const int FLAG_EVEN = 0x0020;
		private const int FLAG_OE_ANY = 0x0030;

		private const int FLAG_BLANK = 0x0040;
		private const int FLAG_NOTBLANK = 0x0080;
		private const int FLAG_BNL_ANY = 0x00c0;


		internal override bool GoToFirstPage()
		{
			int nGuess = 0;
			XFANode candidate = null;

			// Simplex always asks for an odd page, while duplex asks for the parity of the next
			// page.
			if (this._relation == Relation.simplexPaginated)
			{
				nGuess |= FLAG_ODD;
			}
			else
			{
				if (_nextPageEven._value)
					nGuess |= FLAG_EVEN;
				else
					nGuess |= FLAG_ODD;
			}

			// Simplify setting of first page (1)
			nGuess |= FLAG_FIRST;

			// Blank is not accepted
			nGuess |= FLAG_NOTBLANK;

			// For example, duplex with an odd next page requests ODD|FIRST|NOTBLANK = 0x91. A
			// template with position any, parity odd and notBlank has mask 0x9F, and 0x9F & 0x91 =
			// 0x91, so it matches.
			candidate = FindQualifiedPage(nGuess);

			if (candidate == null)
				return false;

			AddQualifiedPage(new LayoutPageArea(candidate));

			return true;
		}


		/// <summary>
		///  described in XFA 3.3. paragraph 3.3.5.
		/// </summary>
		internal override bool GoToNextPage()
		{
			int nGuess = 0;
			XFANode candidate = null;

			if (this._relation == Relation.simplexPaginated)
			{
				nGuess |= FLAG_ODD;
			}
			else
			{
				if (_nextPageEven._value)
					nGuess |= FLAG_EVEN;
				else
					nGuess |= FLAG_ODD;
			}

			// Simplify setting of second and other pages
			nGuess |= FLAG_REST;

			// Blank is not accepted
			nGuess |= FLAG_NOTBLANK;

			// Returns false with nothing added when no template qualifies.
			candidate = FindQualifiedPage(nGuess);

			if (candidate == null)
				return false;

			AddQualifiedPage(new LayoutPageArea(candidate));

			return true;
		}

		internal override bool GoToSpecifiedArea(XFANode pTemplate, bool pStartNew)
		{
			// A content area is resolved to its parent page area: the page is matched first and
			// the area is entered afterwards.
			XFANode candidate = pTemplate;

			if (pTemplate is ContentArea)
			{
				candidate = pTemplate.FDEParent;
			}


			foreach (var page in this._qualifiedPageList)
			{
				if (page.FormElement.TemplateRef == candidate)
				{
					int nGuess = 0;
					XFANode additionalCandidate = null;

					// Position is wrong for added pages
					if ((page.Flags & FLAG_POS_ANY) != FLAG_POS_ANY)
					{
						// A template limited to rest or last, requested while the set has no
						// pages, first asks for a blank first page.
						if (((page.Flags & FLAG_REST) == FLAG_REST) && this.ChildNodes.Count == 0)
						{
							nGuess = nGuess | FLAG_FIRST;
						}
						if (((page.Flags & FLAG_LAST) == FLAG_LAST) && this.ChildNodes.Count == 0)
						{
							nGuess = nGuess | FLAG_FIRST;
						}
					}

					if ((page.Flags & FLAG_OE_ANY) != FLAG_OE_ANY)
					{
						// In duplex, a template whose parity differs from the next page asks for a
						// blank page of the next page's parity. For example, an odd-only template
						// with an even next page asks for EVEN|BLANK = 0x60.
						if (this._relation == Relation.duplexPaginated)
						{
							if (((page.Flags & FLAG_ODD) == FLAG_ODD) && this._nextPageEven._value)
							{
								nGuess |= FLAG_EVEN;
							}
							if (((page.Flags & FLAG_EVEN) == FLAG_EVEN) && !this._nextPageEven._value)
							{
								nGuess |= FLAG_ODD;
							}
						}
					}

					if (nGuess != 0)
					{
						// When no blank template qualifies, the requested page is still added
						// without a filler page before it.
						additionalCandidate = FindQualifiedPage(nGuess | FLAG_BLANK);
						if (additionalCandidate != null)
						{
							AddQualifiedPage(new LayoutPageArea(additionalCandidate));
						}
					}

					// The matched page's own form element is used directly, so this path does not
					// change its IsUsed flag.
					var newPage = new LayoutPageArea(page.FormElement);
					this.AddQualifiedPage(newPage);

					if (pTemplate is ContentArea)
					{
						newPage.GoToSpecifiedArea(pTemplate, pStartNew);
					}
					return true;
				}
			}

			return false;
		}

		internal bool GoToOddPage(bool pStartNew)
		{
			// Without pStartNew, this proceeds only when the next page is already odd.
			if (!pStartNew && this._nextPageEven._value)
				return false;

			int nGuess = FLAG_ODD | FLAG_REST | FLAG_NOTBLANK;

			var candidate = FindQualifiedPage(nGuess);

			if (candidate == null)
				return false;

			// When the next page would be even, a blank even page goes first and adding it flips
			// the parity to odd.
			if (this._nextPageEven._value)
			{
				var secondCandidate = FindQualifiedPage(FLAG_EVEN | FLAG_REST | FLAG_BLANK);

				if (secondCandidate == null)
					return false;

				this.AddQualifiedPage(new LayoutPageArea(secondCandidate));
			}

			this.AddQualifiedPage(new LayoutPageArea(candidate));

			return true;
		}

		internal bool GoToEvenPage(bool pStartNew)
		{
			// Mirrors GoToOddPage: without pStartNew it proceeds only when the next page is even.
			if (!pStartNew && !this._nextPageEven._value)
				return false;

			int nGuess = FLAG_EVEN | FLAG_REST | FLAG_NOTBLANK;
			var candidate = FindQualifiedPage(nGuess);

			if (candidate == null)
				return false;

			if (!this._nextPageEven._value)
			{
				var secondCandidate = FindQualifiedPage(FLAG_ODD | FLAG_REST | FLAG_BLANK);

				if (secondCandidate == null)
					return false;

				this.AddQualifiedPage(new LayoutPageArea(secondCandidate));
			}

			this.AddQualifiedPage(new LayoutPageArea(candidate));

			return true;
		}

		internal override bool RollBackToPreviousPage()
		{
			// Removes the last page, and RemoveChild also flips the parity and decrements the
			// index.
			this.RemoveChild(this.ChildNodes.Count - 1);

			return true;
		}

		private XFANode FindQualifiedPage(int pFlags)
		{
			foreach (var qpage in this._qualifiedPageList)
			{
				// A page qualifies when its mask contains all requested bits; any extra bits it
				// has do not matter.
				if ((qpage.Flags & pFlags) == pFlags)
				{
					var fde = qpage.FormElement;
					// A used page is cloned from its template and the clone is appended beside the
					// original. Its children are built against the root subform's data group and
					// its scripts are initialised, so each page instance gets its own form node.
					if (qpage.IsUsed)
					{
						fde = (XFANode)qpage.FormElement.TemplateRef.Clone();
						qpage.FormElement.parent.nodes.append(fde);
						DOMFormCreation.FormNodeBuilder.BuildFormChildren(
						             fde, qpage.FormElement.FormDOMRoot.RootSubform.DataElement as DOMData.DataGroup, true, true);

						Form.InitScriptsOnSubTree(fde);
					}
					// Marking the page used makes the next match produce a clone.
					qpage.IsUsed = true;
					return fde;
				}
			}
			return null;
		}

		private bool AddQualifiedPage(LayoutPageArea lcn)
		{
			// Flips the parity and advances the current index for every page added.
			if (this._nextPageEven._value)
				this._nextPageEven._value = false;
			else
				this._nextPageEven._value = true;

			_currentIndex++;

			return this.AddChild(lcn);
		}

		private void BreakToLast()
		{
		}

		/// <summary>
		/// Test if the break to last and its known
		/// has to be reinitialize
		/// </summary>
		internal int TerminateQualifiedPageSet()
		{
			// With one page so far, this looks for a position-restricted template that includes
			// the only position. If that template has as many content areas as the current page, a
			// page from it is appended and 1 is returned; otherwise 0 is returned.
			if (this.ChildNodes.Count == 1)
			{
				XFANode fdeLast = null;

				// Circumstances when it is necessary to propose last page
				foreach (var qp in this._qualifiedPageList)
				{
					if ((qp.Flags & FLAG_POS_ANY) != FLAG_POS_ANY &&
					    (qp.Flags & FLAG_ONLY) == FLAG_ONLY)
					{
						fdeLast = qp.FormElement;
						break;
					}
				}

				if (fdeLast == null)
					return 0;

				var lastArea = fdeLast as PageArea;
				var child = ChildNodes[ChildNodes.Count - 1].FormDOMElement as PageArea;


				if (child.ContentAreas.Count == lastArea.ContentAreas.Count)
				{
					if (!this.GoToSpecifiedArea(fdeLast.TemplateRef, true))
					{
						throw new InvalidOperationException();
					}

					return 1;
				}
			}
			else
			{
				XFANode fdeLast = null;


				// Circumstances when it is necessary to propose last page
				foreach (var qp in this._qualifiedPageList)
				{
					// With several pages, this does the same with a position-restricted template
					// that includes the last position. It returns -1 without adding anything when
					// the current last page is a first or last page.
					if ((qp.Flags & FLAG_POS_ANY) != FLAG_POS_ANY &&
					    (qp.Flags & FLAG_LAST) == FLAG_LAST)
					{
						fdeLast = qp.FormElement;
						break;
					}
				}

				if (fdeLast == null)
					return 0;

				var lastArea = fdeLast as PageArea;
				var child = ChildNodes[ChildNodes.Count - 1].FormDOMElement as PageArea;

				if (child.pagePosition == PagePosition.first || child.pagePosition == PagePosition.last)
					return -1;

				if (child.ContentAreas.Count == lastArea.ContentAreas.Count)

				{
					if (!this.GoToSpecifiedArea(fdeLast.TemplateRef, true))
					{
						throw new InvalidOperationException();
					}

					return 1;
				}
			}

			return 0;
		}

		/// <summary>
		///  of .GoToNextPage(); it should throw the last empty page away
		/// </summary>
		internal bool CleanUpExitPageSwitch()
		{
			// Removes the second-to-last page, which is the one the just-appended replacement
			// stands for, and needs at least two pages.
			if (this.ChildNodes.Count < 2)
				return false;

			this.RemoveChild(this.ChildNodes.Count - 2);

			return true;
		}

		/// <summary>
		/// This should be done in advance of piece by piece approach before any item
		/// 
		/// Guidance: LR3-7415, for shortage of space, use last page for all overflow 
		/// if purge is on 
		/// </summary>
		internal void ForceLastPage()
		{
			int nGuess = 0;

			// Simplex adds no parity bit, so any parity matches. Only FLAG_LAST is required and
			// blankness is not checked.
			if (this._relation != Relation.simplexPaginated)
			{
				if (_nextPageEven._value)
					nGuess |= FLAG_EVEN;
				else
					nGuess |= FLAG_ODD;
			}

			nGuess |= FLAG_LAST;

			var candidate = FindQualifiedPage(nGuess);

			if (candidate == null)
				return;

			var page = new LayoutPageArea(candidate);

			AddQualifiedPage(page);
		}

		protected override bool RemoveChild(int index)
		{
			// Each removal flips the parity and decrements the index before removing, mirroring
			// AddQualifiedPage.
			if (this._nextPageEven._value)
				this._nextPageEven._value = false;
			else
				this._nextPageEven._value = true;

			_currentIndex--;

			return base.RemoveChild(index);
		}
	}
}
