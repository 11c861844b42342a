namespace Mirilix.Studio.Client.Transfers
{
    using System;
    using System.IO;

    using Mirilix.Core.Utilities.IO;

    /// <summary>
    /// Adds a new file to its parent folder in the Studio server's database through the web service; the file
    /// takes the ID the server gives it.
    /// </summary>
    public class StudioDBProjectFileUploadOperation : IUploadOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProjectFile m_oProjectFile;

        public event EventHandler<TransferEventArgs> UploadProgressEvent;

        public StudioDBProjectFileUploadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile)
        {
            m_oStudioWebService = pStudioWebService;
            m_oProjectFile = pProjectFile;
        }

        public bool Upload(string pFullPath)
        {
            int crc = CRC32.CalculateCRC(pFullPath);
            using (var content = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                m_oProjectFile.SetID(m_oStudioWebService.UploadProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ParentFolderID, content, m_oProjectFile.Name, crc,
                    (sender, args) => UploadProgressEvent?.Invoke(this, args)));
            }

            return true;
        }
    }
}
