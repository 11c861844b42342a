/*
 * Event data sent when a project is joined, carrying its project context, set once and exposed
 * read-only.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class ProjectJoinedEventArgs : EventArgs
   {
      public ProjectJoinedEventArgs(IProjectContext pProjectContext)
      {
         m_oProjectContext = pProjectContext;
      }

      private readonly IProjectContext m_oProjectContext;
      public IProjectContext ProjectContext
      {
         get { return m_oProjectContext; }
      }
   }
}
