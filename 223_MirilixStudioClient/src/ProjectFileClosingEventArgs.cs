/*
 * Event data for a project file that is closing. It carries the folder, the file and a Document
 * object, all passed to the constructor and exposed read-only. No argument is checked, so any of
 * them may be null.
 */
using Mirilix.Studio.Client.Sessions;
using DradeZa;
using System;

namespace Mirilix.Studio.Client
{
   public class ProjectFileClosingEventArgs : EventArgs
   {
      public ProjectFileClosingEventArgs(IStudioProjectFolder pProjectFolder, IStudioProjectFile pProjectFile, Document pDocument)
      {
         m_oProjectFolder = pProjectFolder;
         m_oProjectFile = pProjectFile;
         m_oDocument = pDocument;
      }

      private readonly IStudioProjectFolder m_oProjectFolder;
      public IStudioProjectFolder ProjectFolder
      {
         get { return m_oProjectFolder; }
      }

      private readonly IStudioProjectFile m_oProjectFile;
      public IStudioProjectFile ProjectFile
      {
         get { return m_oProjectFile; }
      }

      /// <summary>
      /// Document comes from the DradeZa namespace and is kept as the same reference given to the
      /// constructor.
      /// </summary>
      private readonly Document m_oDocument;
      public Document Document
      {
         get { return m_oDocument; }
      }
   }
}
