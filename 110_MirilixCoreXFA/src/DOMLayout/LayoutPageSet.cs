/*
 * Base for a page set's layout, holding the template's relation and duplex imposition and a flag
 * saying whether the next page is even. CreatePageSet returns the ordered-occurrence subclass for
 * orderedOccurrence and the qualified subclass for every other relation. _currentIndex points at
 * the current child and is -1 before any page exists. CurrentPage resolves that index, descending
 * into a nested page set's own current page.
 */
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
	internal abstract class LayoutPageSet : LayoutPagination
	{
		protected DuplexImposition _imposition;
		protected int _currentIndex;

		public Relation _Relation { get { return _relation; } }
		protected Relation _relation;

		/// <summary>
		/// The wrapper is passed in, so the parity it holds can be read and changed by whoever
		/// created this page set.
		/// </summary>
		protected BooleanWrapper _nextPageEven;

		internal abstract bool GoToFirstPage();
		internal abstract bool GoToNextPage();

		internal abstract bool RollBackToPreviousPage();

		protected LayoutPageSet(PageSet pPageSet, BooleanWrapper pNextPageEven)
			: base(pPageSet)
		{
			this._imposition = pPageSet.duplexImposition;
			this._relation = pPageSet.relation;
			this._currentIndex = -1;
			this._nextPageEven = pNextPageEven;
		}


		internal static LayoutPageSet CreatePageSet(PageSet pPageSet, BooleanWrapper pNextPageEven)
		{
			if (pPageSet.relation == Relation.orderedOccurrence)
			{
				return new LayoutOrderedOccurrencePageSet(pPageSet, pNextPageEven);
			}
			else
			{
				return new LayoutQualifiedPageSet(pPageSet, pNextPageEven);
			}
		}

		internal LayoutPageArea CurrentPage
		{
			get
			{
				if (this._currentIndex == -1)
					return null;

				if (this.ChildNodes[_currentIndex] is LayoutPageArea)
					return ChildNodes[_currentIndex] as LayoutPageArea;

				if (this.ChildNodes[_currentIndex] is LayoutPageSet)
					return ((LayoutPageSet)ChildNodes[_currentIndex]).CurrentPage;

				return null;
			}
		}

		/// <summary>
		/// Lists the PageSet templates from this one up through each PageSet parent, innermost
		/// first.
		/// </summary>
		internal IEnumerable<PageSet> GetSetTemplateHierarchy()
		{
			PageSet ps = this._fde.TemplateRef as PageSet;
			List<PageSet> l = new List<PageSet>() { ps };

			while ((ps = ps.parent as PageSet) != null)
			{
				l.Add(ps);
			}

			return l;
		}
	}
}
