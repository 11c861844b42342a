/*
 * Event data for a file removed from the hierarchy, carrying that file as given, with no
 * validation, exposed read-only.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class RemovedFileFromHierarchyEventArgs : EventArgs
   {
      public RemovedFileFromHierarchyEventArgs(IStudioProjectFile pProjectFile)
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
