/*
 * Holds a batch and its tree-list view, both given at construction, and has no other members.
 */
using Mirilix.Plugins.UI.WinForms.TreeListView;

namespace SelviDex.Batch
{
	class BatchNodeIterator
	{
		#region Private Variables

		private BatchData m_oBatch;
		private TLView m_oTLView;

		#endregion

		public BatchNodeIterator(BatchData pBatchData, TLView pTLView)
		{
			this.m_oBatch = pBatchData;
			this.m_oTLView = pTLView;
		}
	}
}
