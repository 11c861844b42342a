/*
 * Event data for a renamed file. It holds the old file name string beside the file object, both
 * fixed at construction, so handlers can match the previous name.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class RenamedFileEventArgs : EventArgs
   {
      public RenamedFileEventArgs(string pOldFileName, IStudioProjectFile pProjectFile)
      {
         // The old name is kept separately because the file object alone does not keep its earlier
         // name.
         m_sOldFileName = pOldFileName;
         m_oProjectFile = pProjectFile;
      }

      private readonly string m_sOldFileName;
      public string OldFileName
      {
         get { return m_sOldFileName; }
      }

      private readonly IStudioProjectFile m_oProjectFile;
      public IStudioProjectFile ProjectFile
      {
         get { return m_oProjectFile; }
      }
   }
}
