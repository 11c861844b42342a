namespace Mirilix.Core.Application.ViewModels.Studio
{
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.Client.SDK;

    /// <summary> 
    /// Args container for opening a file version in studio
    /// </summary>
    public class OpenFileVersionArgs
    {
        #region Getters

        /// <summary> 
        /// Gets a project tree node
        /// </summary>
        public IProjectFileNode CurrentNode { get; }

        /// <summary> 
        /// Gets a revision id
        /// </summary>
        public int RevisionId { get; }

        /// <summary> 
        /// Gets a revision crc
        /// </summary>
        public StudioCRC RevisionCRC { get; }

        /// <summary> 
        /// Gets a version number
        /// </summary>
        public int Number { get; }

        /// <summary> 
        /// Gets a value indicating whether we are restoring a versin
        /// </summary>
        public bool RestoringVersion { get; }

        /// <summary> 
        /// Gets a value indicating whether the previewing version is the newest version on a server (in the history list).
        /// This version should be referenced as ProjectCopy.
        /// </summary>
        public bool IsNewestServerVersion { get; }

        #endregion

        #region Constructors

        /// <summary> 
        /// Constructor
        /// </summary>
        /// <param name="pCurrentNode"> Node of file in project tree</param>
        /// <param name="pRevisionId"> id of version opening</param>
        /// <param name="pRevisionCRC"> CRC of version opening</param>
        /// <param name="pNumber"> version number</param>
        /// <param name="pRestoringVersion"> restoring version</param>
        /// <param name="pIsNewestServerVersion"> whether or not it's the newest version on the server (ProjectCopy)</param>
        public OpenFileVersionArgs(IProjectFileNode pCurrentNode, int pRevisionId, StudioCRC pRevisionCRC, int pNumber, bool pRestoringVersion, bool pIsNewestServerVersion)
        {
            this.CurrentNode = pCurrentNode;
            this.RevisionId = pRevisionId;
            this.RevisionCRC = pRevisionCRC;
            this.Number = pNumber;
            this.RestoringVersion = pRestoringVersion;
            this.IsNewestServerVersion = pIsNewestServerVersion;
        }

        #endregion
    }
}
