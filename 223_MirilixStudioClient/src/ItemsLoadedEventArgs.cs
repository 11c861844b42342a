/*
 * Generic event data holding a sequence of loaded items, kept as the same reference it was given
 * and exposed through LoadedItems.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
   public class ItemsLoadedEventArgs<T> : EventArgs
   {
      public ItemsLoadedEventArgs(IEnumerable<T> pItems)
      {
         m_oItems = pItems;
      }

      private readonly IEnumerable<T> m_oItems;
      public IEnumerable<T> LoadedItems
      {
         get { return m_oItems; }
      }
   }
}
