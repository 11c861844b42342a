namespace Mirilix.Studio.Client.Transfers
{
    using System;
    using System.IO;

    using Mirilix.Core.Utilities.IO;

    /// <summary>
    /// Checks an updated file in as a new revision of a project file kept in the Studio server's database, through
    /// the web service.
    /// </summary>
    public class StudioDBProjectFileCheckInOperation : ICheckInOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProjectFile m_oProjectFile;

        public event EventHandler<TransferEventArgs> CheckInProgressEvent;

        public StudioDBProjectFileCheckInOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile)
        {
            m_oStudioWebService = pStudioWebService;
            m_oProjectFile = pProjectFile;
        }

        public bool CheckIn(string pComment, string pFullPath, bool? pIsMajor)
        {
            int crc = CRC32.CalculateCRC(pFullPath);
            using (var content = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                m_oStudioWebService.CheckInProjectItem(m_oProjectFile.Project.PublicID, m_oProjectFile.ID, crc, pComment, pIsMajor, content,
                    (sender, args) => CheckInProgressEvent?.Invoke(this, args));
            }

            return true;
        }
    }
}
