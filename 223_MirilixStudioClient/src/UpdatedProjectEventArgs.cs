using System;

namespace Mirilix.Studio.Client
{
   /// <summary>
   /// Carries the project that has been updated.
   /// </summary>
   public class UpdatedProjectEventArgs : EventArgs
   {
      public UpdatedProjectEventArgs(IStudioProject pProject)
      {
         m_oProject = pProject;
      }

      private readonly IStudioProject m_oProject;
      public IStudioProject Project
      {
         get { return m_oProject; }
      }
   }
}
