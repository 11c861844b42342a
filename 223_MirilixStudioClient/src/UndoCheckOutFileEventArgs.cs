using System;

namespace Mirilix.Studio.Client
{
   /// <summary>
   /// Carries the project file whose check-out was undone.
   /// </summary>
   public class UndoCheckOutFileEventArgs : EventArgs
   {
      public UndoCheckOutFileEventArgs(IStudioProjectFile pProjectFile)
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
