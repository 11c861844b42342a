using System;

namespace Mirilix.Studio.Client
{
   /// <summary>
   /// Carries the project file that has been updated.
   /// </summary>
   public class UpdatedProjectFileEventArgs : EventArgs
   {
      public UpdatedProjectFileEventArgs(IStudioProjectFile pProjectFile)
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
