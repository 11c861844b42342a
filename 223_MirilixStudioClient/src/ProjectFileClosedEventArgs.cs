/*
 * Event data sent after a project file has closed, carrying that file, set in the constructor and
 * read-only afterwards.
 */
using Mirilix.Studio.Client.Sessions;
using System;

namespace Mirilix.Studio.Client
{
   public class ProjectFileClosedEventArgs : EventArgs
   {
      public ProjectFileClosedEventArgs(IStudioProjectFile pProjectFile)
      {
         m_oProjectFile = pProjectFile;
      }

      private readonly IStudioProjectFile m_oProjectFile;
      public IStudioProjectFile ProjectFile
      {
         get { return m_oProjectFile; }
      }
   }
}
