/*
 * Event data that carries a sequence of file revisions for a refresh, kept as the same reference
 * it was given and exposed read-only.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
   public class RevisionRefreshEventArgs : EventArgs
   {
      public RevisionRefreshEventArgs(IEnumerable<IProjectFileRevision> pProjectItemRevisions)
      {
         m_oProjectItemRevisions = pProjectItemRevisions;
      }

      private readonly IEnumerable<IProjectFileRevision> m_oProjectItemRevisions;
      public IEnumerable<IProjectFileRevision> ProjectItemRevisions
      {
         get { return m_oProjectItemRevisions; }
      }
   }
}
