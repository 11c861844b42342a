/*
 * Event data sent once a file has been sent to a session, carrying that file as given and exposed
 * read-only.
 */
using System;
using Mirilix.Studio.Client.Sessions;

namespace Mirilix.Studio.Client
{
   public class SentFileToSessionEventArgs : EventArgs
   {
      public SentFileToSessionEventArgs(IStudioProjectFile pProjectFile)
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
