/*
 * Event data for a newly created pending change, holding the PendingChangeItem given to the
 * constructor without checking it and exposing it read-only.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class PendingChangeCreatedEventArgs : EventArgs
   {
      public PendingChangeCreatedEventArgs(PendingChangeItem pPendingChangeItem)
      {
         m_oPendingChangeItem = pPendingChangeItem;
      }

      private readonly PendingChangeItem m_oPendingChangeItem;
      public PendingChangeItem PendingChangeItem
      {
         get { return m_oPendingChangeItem; }
      }
   }
}
