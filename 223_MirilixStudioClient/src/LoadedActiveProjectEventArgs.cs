/*
 * Event data that carries the project context of a loaded active project, set once in the
 * constructor and exposed read-only.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class LoadedActiveProjectEventArgs : EventArgs
   {
      public LoadedActiveProjectEventArgs(IProjectContext pProjectContext)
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
