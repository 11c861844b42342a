/*
 * Forwards hyperlink and SHX text requests to the processors held by an AcadPlugin, checking the
 * relevant processor for null on every call so a missing one means no action or a new empty list
 * rather than an exception. The processor is read from the plugin each time, so one assigned later
 * is used without rebuilding this object.
 */
using System.Collections.Generic;

using Mirilix.Core.Utilities.Plugin;

namespace Mirilix.MilaVan
{
   class AcadOperations : IAcadOperations
   {
      /// <summary>
      /// Never null-checked, so a null plugin makes every method throw on its first property
      /// access.
      /// </summary>
      private AcadPlugin m_oPlugin = null;

      public AcadOperations(AcadPlugin pPlugin)
      {
         m_oPlugin = pPlugin;
      }

      public void ProcessHyperLinks()
      {
         if (m_oPlugin.HLProcessor != null)
         {
            m_oPlugin.HLProcessor.Process();
         }
      }

      public IList<Mirilix.Core.Utilities.Plugin.HyperLinkData> HyperLinksIntersectWith(string pLayout)
      {
         if (m_oPlugin.HLProcessor != null)
         {
            return m_oPlugin.HLProcessor.IntersectsWith(pLayout);
         }
         // A new list per call, so callers can modify the empty result without affecting later
         // calls.
         return new List<HyperLinkData>();
      }

      public IList<HyperLinkData> HyperLinksGetAllData()
      {
         if (m_oPlugin.HLProcessor != null)
         {
            return m_oPlugin.HLProcessor.GetAllData();
         }
         return new List<HyperLinkData>();
      }

      public void ProcessSHXText()
      {
         if (m_oPlugin.TextProcessor != null)
         {
            m_oPlugin.TextProcessor.Process();
         }
      }

      public IList<TextData> SHXTextIntersectWith(string pLayout)
      {
         if (m_oPlugin.TextProcessor != null)
         {
            return m_oPlugin.TextProcessor.IntersectsWith(pLayout);
         }
         return new List<TextData>();
      }

      public IList<TextData> SHXTextGetAllData()
      {
         if (m_oPlugin.TextProcessor != null)
         {
            return m_oPlugin.TextProcessor.GetAllData();
         }
         return new List<TextData>();
      }
   }
}
