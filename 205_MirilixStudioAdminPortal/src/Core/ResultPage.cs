/*
 * Holds one page of results: the page's items, a total that may exceed them, and previous/next
 * offsets that the caller sets. Constructors given only items set the total to the copied item
 * count.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Mirilix.Studio.AdminPortal.Core
{

	public class ResultPage<TItem> {

		public ResultPage()
		{
			Items = new List<TItem>();
			TotalCount = 0;
		}
		public ResultPage(int totalCount)
		{
			Items = new List<TItem>();
			TotalCount = totalCount;
		}
		/// <summary>
		/// The total is kept apart from the items, so a page of 10 items out of 250 gives Count 10
		/// and TotalCount 250.
		/// </summary>
		public ResultPage(int totalCount, IEnumerable<TItem> items)
		{                       
			Items = new List<TItem>(items);
			TotalCount = totalCount;
		}
		public ResultPage(IOrderedQueryable<TItem> items)
		{
			Items = new List<TItem>(items);
			TotalCount = Items.Count;
		}
		public ResultPage(IEnumerable<TItem> items)
		{
			Items = new List<TItem>(items);
			TotalCount = Items.Count();
		}

		public int TotalCount {get;set;}
		public int PreviousOffset {get;set;}
		public int NextOffset {get;set;}
		public int Count
		{
			get {
				if (Items != null) return Items.Count();
				return 0;
			}
		}
		public List<TItem> Items { get; private set; }

		/// <summary>
		/// Adding items never updates TotalCount.
		/// </summary>
		public void AddItem(TItem item)
		{
			Items.Add(item);
		}

		public void AddItems(IEnumerable<TItem> items)
		{
			Items.AddRange(items);
		}
	}
}
