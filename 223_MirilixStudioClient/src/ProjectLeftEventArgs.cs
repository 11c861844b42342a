/*
 * Event data sent when a project is left, carrying its project context, set once and exposed
 * read-only.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class ProjectLeftEventArgs : EventArgs
   {
      public ProjectLeftEventArgs(IProjectContext pProjectContext)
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
