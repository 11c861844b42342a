using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Represents the event that occurs when a markup's order has been updated.
	/// </summary>
	public class MarkupOrderUpdatedEventArgs : EventArgs
	{
		#region Properties

	    private readonly int _DocumentID;
		/// <summary>
		/// The document ID of the updated markups.
		/// </summary>
		public int DocumentID
		{
			get { return _DocumentID; }
		}

		private readonly int _PageIndex;
		/// <summary>
		/// The page index of the updated markups.
		/// </summary>
		public int PageIndex
		{
			get { return _PageIndex; }
		}

		/// <summary>
		/// Keyed by markup ID, each value being that markup's new sort key on the page.
		/// </summary>
		private readonly IDictionary<int, double> _OrderCache;
		/// <summary>
		/// A dictionary of markup IDs to their updated order values.
		/// </summary>
		public IDictionary<int, double> OrderCache
		{
			get { return _OrderCache; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="pDocumentID"></param>
		/// <param name="pPageIndex"></param>
		/// <param name="pOrderCache"></param>
		public MarkupOrderUpdatedEventArgs(int pDocumentID, int pPageIndex, IDictionary<int, double> pOrderCache)
		{
			// The dictionary is shared, not copied, so changes to it show through to every
			// handler.
			_DocumentID = pDocumentID;
			_PageIndex = pPageIndex;
			_OrderCache = pOrderCache;
		}

		#endregion
	}
}
