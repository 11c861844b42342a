/*
 * Downloads a project folder tree to disk as an ADualProgress operation, which reports an overall
 * track and a per-operation track. Operation starts the recursion at the root with the full 0–1
 * range. InternalDownloadProject refreshes each folder from ProjectContext and creates the
 * matching local directory. It then recurses into the subfolders, giving each a slice of its
 * range, and downloads its own files last. Every local path is built by CombineWithin, which
 * throws for names that resolve outside their parent folder. CancelOperation is polled between
 * steps and passed into each transfer through DownloadEventHandler.
 */
using System;
using System.IO;
using System.Linq;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Process for downloading a project folder tree to disk with progress updates
    /// </summary>
    public class ProjectFileDownload : Mirilix.Windows.Tabs.Studio.Dialogs.ADualProgress
    {
        public ProjectContext ProjectContext { get; private set; }

        public string DestinationFolder { get; private set; }

        public ProjectFolder RootFolder { get; private set; }

        public ProjectFileDownload( ProjectContext pProjectContext, string pDestinationFolder, ProjectFolder pRootFolder )
        {
            ProjectContext = pProjectContext;
            DestinationFolder = pDestinationFolder;
            RootFolder = pRootFolder;
        }

        public override string CancelDialogTitle { get { return Properties.Resources.DownloadProjectCancelTitle; } }

        public override string CancelDialogQuestion { get { return Properties.Resources.DownloadProjectCancelText; } }

        /// <summary>
        /// Returns true even when the user cancelled partway. Only an exception, for example from
        /// CombineWithin or a failed transfer, is logged and turned into false.
        /// </summary>
        public override bool Operation()
        {
            try
            {
                this.InternalDownloadProject( DestinationFolder, RootFolder, 0.0, 1.0 );

                return true;
            }
            catch ( Exception exc )
            {
                PDFUtil.Report.Err( exc.ToString() );
                return false;
            }
        }

        /// <summary>
        /// pParentPercentageAmount is where this folder's share of overall progress starts, and
        /// pParentTotalPercentage is its width. Each subfolder gets one slice, and all files
        /// together get one more. For example, with width 1.0, three subfolders and five files
        /// there are 4 slices of 0.25, and each file adds 0.05. In an empty folder the divisions
        /// yield non-finite values, but neither loop runs, so they are never used.
        /// </summary>
        private void InternalDownloadProject( string pDestinationFolder, ProjectFolder pCurrentFolder, double pParentPercentageAmount, double pParentTotalPercentage )
        {
            if ( CancelOperation )
            {
                return;
            }

            // The refresh runs before Folders and Files are read, so the counts and loops below
            // see whatever it loaded.
            ProjectContext.RefreshFolderContents( pCurrentFolder );

            // A folder name that escapes the destination throws here and aborts the whole download
            // through Operation's catch.
            string filepath = CombineWithin( pDestinationFolder, pCurrentFolder.Name );

            double numFoldersAndFile = pCurrentFolder.Folders.Count() + ( pCurrentFolder.Files.Any() ? 1 : 0 );
            double numFiles = pCurrentFolder.Files.Count();

            double percPerFoldersAndFile = pParentTotalPercentage / numFoldersAndFile;
            double percPerFile = percPerFoldersAndFile / numFiles;

            double percAccumulated = pParentPercentageAmount;

            RaiseOverallTextUpdateEvent( string.Format( Properties.Resources.DownloadProjectFolderText, pCurrentFolder.Name ) );
            RaiseOverallPercentageUpdateEvent( percAccumulated );

            RaiseOperationTextUpdateEvent( string.Format( Properties.Resources.DownloadProjectRefreshFolderText, pCurrentFolder.Name ) );
            RaiseOperationPercentageUpdateEvent( 0.0 );

            // create directory in case it doesn't exist
            Directory.CreateDirectory( filepath );

            // one percentage for the set of files and each containing folder...
            RaiseOperationPercentageUpdateEvent( 1.0 );

            // Subfolders run before files, so the files take the last slice of this folder's
            // range. Each recursive call starts at percAccumulated and consumes exactly one slice.
            foreach ( var iFolder in pCurrentFolder.Folders )
            {
                if ( CancelOperation )
                {
                    break;
                }
                this.InternalDownloadProject( filepath, iFolder, percAccumulated, percPerFoldersAndFile );
                percAccumulated += percPerFoldersAndFile;
                RaiseOverallPercentageUpdateEvent( percAccumulated );
            }

            // The recursion overwrote the overall text with the child folder names, so this
            // folder's name is shown again before its files.
            RaiseOverallTextUpdateEvent( string.Format( Properties.Resources.DownloadProjectFolderText, pCurrentFolder.Name ) );
            RaiseOverallPercentageUpdateEvent( percAccumulated );

            foreach ( var iFile in pCurrentFolder.Files )
            {
                // A cancelled run skips the remaining files without adding their progress, because
                // this is a check inside the loop rather than a break.
                if ( !CancelOperation )
                {
                    RaiseOperationTextUpdateEvent( string.Format( Properties.Resources.DownloadProjectFolderText, iFile.Name ) );
                    try
                    {
                        // The override points the download at the local tree for this one call.
                        // The finally block clears it even when the transfer throws, so the file
                        // object does not keep this path.
                        iFile.LocalFileSystemPathOverride = CombineWithin( filepath, iFile.Name );
                        ProjectContext.DownloadFinalProjectFile( iFile, this.DownloadEventHandler );
                    }
                    finally
                    {
                        iFile.LocalFileSystemPathOverride = null;
                    }
                    percAccumulated += percPerFile;

                    RaiseOverallPercentageUpdateEvent( percAccumulated );
                }
            }
        }

        /// <summary>
        /// Both paths are resolved with GetFullPath, which collapses ".." segments. The result is
        /// accepted only if it equals the base or lies under base plus a separator, compared
        /// case-insensitively. For example, with base C:\Out, "Docs" gives C:\Out\Docs and passes,
        /// while "..\x" gives C:\x and throws. The separator keeps C:\Outside from matching C:\Out.
        /// A rooted name replaces the base in Path.Combine and is checked the same way.
        /// </summary>
        private static string CombineWithin( string pBaseFolder, string pName )
        {
            string baseFull = Path.GetFullPath( pBaseFolder ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar );
            string full = Path.GetFullPath( Path.Combine( pBaseFolder, pName ) );
            if ( !string.Equals( full.TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ), baseFull, StringComparison.OrdinalIgnoreCase )
                && !full.StartsWith( baseFull + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase ) )
            {
                throw new InvalidOperationException( "Path is outside the destination folder: " + pName );
            }
            return full;
        }

        /// <summary>
        /// Math.Max(1, …) keeps a zero total from dividing by zero, so 0 bytes of 0 reports 0.
        /// Copying CancelOperation into pArgs.Cancel lets the transfer stop as soon as the user
        /// cancels.
        /// </summary>
        protected void DownloadEventHandler( DownloadEventArgs pArgs )
        {
            double progress = (double)pArgs.TotalBytesDownloaded / Math.Max( 1, pArgs.TotalBytesToDownload );
            string message = string.Format( Properties.Resources.ByteProgressFormat, pArgs.TotalBytesDownloaded.ToByteString(), pArgs.TotalBytesToDownload.ToByteString() );
            RaiseOperationPercentageUpdateEvent( progress );
            RaiseOperationMessageUpdateEvent( message );
            pArgs.Cancel = CancelOperation;
        }
    }
}
