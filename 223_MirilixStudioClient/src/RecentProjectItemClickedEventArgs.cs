/*
 * Event data for a clicked recent project entry, carrying the IStudioProject given to the
 * constructor, read-only afterwards.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class RecentProjectItemClickedEventArgs : EventArgs
   {
      public RecentProjectItemClickedEventArgs(IStudioProject pStudioProject)
      {
         m_oStudioProject = pStudioProject;
      }

      private readonly IStudioProject m_oStudioProject;
      public IStudioProject StudioProject
      {
         get { return m_oStudioProject; }
      }
   }
}
