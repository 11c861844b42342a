using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa
{
    /// <summary>
    /// Maps each 3D annotation name to its redone transactions, with each item at most once.
    /// </summary>
    public class Recovered3DTransactions : Dictionary<string, List<U3DDocumentTransactionItem>>
    {
        public void Redo(string annot3DNameID, U3DDocumentTransactionItem transactionItem)
        {
            List<U3DDocumentTransactionItem> list;
            if (!TryGetValue(annot3DNameID, out list))
            {
                list = new List<U3DDocumentTransactionItem>();
                Add(annot3DNameID, list);
            }
            // Redoing twice does not add the item twice.
            if (!list.Contains(transactionItem))
                list.Add(transactionItem);
        }

        public void Undo(string annot3DNameID, U3DDocumentTransactionItem transactionItem)
        {
            List<U3DDocumentTransactionItem> list;
            if (TryGetValue(annot3DNameID, out list))
            {// remove it so that is only put into the Redo array once.
                list.Remove(transactionItem);
                // An empty list drops its key, so a name with no transactions is never kept.
                if (!list.Any()) // Remove the key if empty so that any unused name are removed when saved so as to prevent any name space issues.
                    Remove(annot3DNameID);
            }
        }
    }
}
