/*
 * Event data that carries a single project file, passed to the constructor and exposed read-only
 * through ProjectFile; the value is not checked, so null is kept as given.
 */
using Mirilix.Studio.Client.Sessions;
using System;

namespace Mirilix.Studio.Client
{
   public class FinalizeProjectSessionFileEventArgs : EventArgs
   {
      public FinalizeProjectSessionFileEventArgs(IStudioProjectFile pProjectFile)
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
