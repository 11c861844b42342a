using System;

namespace Mirilix.Studio.Client
{
   /// <summary>
   /// Carries the project folder that has been updated.
   /// </summary>
   public class UpdatedProjectFolderEventArgs : EventArgs
   {
      public UpdatedProjectFolderEventArgs(IStudioProjectFolder pProjectFolder)
      {
         m_oProjectFolder = pProjectFolder;
      }

      private readonly IStudioProjectFolder m_oProjectFolder;
      public IStudioProjectFolder ProjectFolder
      {
         get { return m_oProjectFolder; }
      }
   }
}
