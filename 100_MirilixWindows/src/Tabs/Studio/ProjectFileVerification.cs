/*
 * Checks that a downloaded project tree exists on disk and that every file passes its checksum,
 * walking the folders with the same progress slicing as the download. InternalVerifyProject
 * refreshes each folder and checks that the local directory exists. It then recurses into the
 * subfolders and calls CheckCRC on each file after pointing its LocalFileSystemPathOverride at the
 * local copy. A missing directory or a failed check sets CancelOperation, so the flag serves both
 * as the user's cancel and as the failure signal that ends the walk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Process for verifying downloaded project files against their checksums with progress updates
    /// </summary>
    public class ProjectFileVerification : Mirilix.Windows.Tabs.Studio.Dialogs.ADualProgress
    {
        public ProjectContext ProjectContext { get; private set; }

        public string DestinationFolder { get; private set; }

        public ProjectFolder RootFolder { get; private set; }

        public ProjectFileVerification( ProjectContext pProjectContext, string pDestinationFolder, ProjectFolder pRootFolder )
        {
            ProjectContext = pProjectContext;
            DestinationFolder = pDestinationFolder;
            RootFolder = pRootFolder;
        }

        public override string CancelDialogQuestion { get { return Properties.Resources.VerifyProjectCancelText; } }

        public override string CancelDialogTitle { get { return Properties.Resources.VerifyProjectCancelTitle; } }

        /// <summary>
        /// The result is false after a user cancel, a missing directory, a CRC mismatch or an
        /// exception. It is true only when the walk finished with the flag still clear.
        /// </summary>
        public override bool Operation()
        {
            try
            {
                this.InternalVerifyProject( DestinationFolder, RootFolder, 0.0, 1.0 );

                return !CancelOperation;
            }
            catch ( Exception exc )
            {
                PDFUtil.Report.Err( exc.ToString() );
                return false;
            }
        }

        private void InternalVerifyProject( string pDestinationFolder, ProjectFolder pCurrentFolder, double pParentPercentageAmount, double pParentTotalPercentage )
        {
            if ( CancelOperation )
            {
                return;
            }

            ProjectContext.RefreshFolderContents( pCurrentFolder );

            // The walk mirrors the download layout: each project folder is expected as a
            // same-named directory inside its parent.
            string filepath = Path.Combine( pDestinationFolder, pCurrentFolder.Name );

            double numFoldersAndFile = pCurrentFolder.Folders.Count() + ( pCurrentFolder.Files.Any() ? 1 : 0 );
            double numFiles = pCurrentFolder.Files.Count();

            double percPerFoldersAndFile = pParentTotalPercentage / numFoldersAndFile;
            double percPerFile = percPerFoldersAndFile / numFiles;

            double percAccumulated = pParentPercentageAmount;

            RaiseOverallTextUpdateEvent( string.Format( Properties.Resources.VerifyProjectVerifyText, pCurrentFolder.Name ) );
            RaiseOverallPercentageUpdateEvent( percAccumulated );

            RaiseOperationTextUpdateEvent( string.Format( Properties.Resources.VerifyProjectVerifyText, pCurrentFolder.Name ) );
            RaiseOperationPercentageUpdateEvent( 0.0 );

            // The flag was clear on entry, so this sets it only when the directory is missing. The
            // subfolders and files are then skipped, and the callers stop their loops.
            CancelOperation = !Directory.Exists( filepath );

            // one percentage for the set of files and each containing folder...
            RaiseOperationPercentageUpdateEvent( 1.0 );

            foreach ( var iFolder in pCurrentFolder.Folders )
            {
                if ( CancelOperation )
                {
                    break;
                }
                // Each subfolder is verified inside its own slice, starting at percAccumulated, in
                // the same way as the download.
                this.InternalVerifyProject( filepath, iFolder, percAccumulated, percPerFoldersAndFile );
                percAccumulated += percPerFoldersAndFile;
                RaiseOverallPercentageUpdateEvent( percAccumulated );
            }

            RaiseOverallTextUpdateEvent( string.Format( Properties.Resources.VerifyProjectVerifyText, pCurrentFolder.Name ) );
            RaiseOverallPercentageUpdateEvent( percAccumulated );

            foreach ( var iFile in pCurrentFolder.Files )
            {
                if ( !CancelOperation )
                {
                    RaiseOperationTextUpdateEvent( string.Format( Properties.Resources.VerifyProjectVerifyText, iFile.Name ) );
                    // The override is set to the local copy before CheckCRC runs and is left set
                    // afterwards.
                    iFile.LocalFileSystemPathOverride = Path.Combine( filepath, iFile.Name );

                    RaiseOperationPercentageUpdateEvent( 0.0 );
                    // The first mismatch sets the flag. The remaining files are skipped by the
                    // check above, and every parent loop breaks, so verification stops at the
                    // first bad file.
                    CancelOperation = !iFile.CheckCRC();
                    RaiseOperationPercentageUpdateEvent( 1.0 );
                    Thread.Sleep( 50 );

                    percAccumulated += percPerFile;

                    RaiseOverallPercentageUpdateEvent( percAccumulated );
                }
            }
        }
    }
}
