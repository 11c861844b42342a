/*
 * Uploads a list of local files into one project folder as an ADualProgress operation. For each
 * path, a file with the same name already in the folder is compared by CRC32, and an identical
 * copy is skipped. Any other file gets a unique name from GetUniqueFileName and is uploaded
 * through ProjectContext.AddFileToFolder, while UploadEventHandler relays byte progress and
 * cancellation. A null upload result sets CancelOperation, which ends the loop. Exceptions are
 * reported and make the result false.
 */
using System;
using System.Collections.Generic;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Process for importing local files into a project folder with progress updates
    /// </summary>
    public class ProjectFileImport : Mirilix.Windows.Tabs.Studio.Dialogs.ADualProgress
    {
        public ProjectFileImport( ProjectContext pProjectContext, List<string> pFilePaths, ProjectFolder pRootFolder )
        {
            ProjectContext = pProjectContext;
            FilePaths = pFilePaths;
            RootFolder = pRootFolder;
        }

        public ProjectContext ProjectContext { get; private set; }

        public List<string> FilePaths { get; private set; }

        public ProjectFolder RootFolder { get; private set; }

        public override string CancelDialogQuestion { get { return Properties.Resources.ImportProjectCancelText; } }

        public override string CancelDialogTitle { get { return Properties.Resources.ImportProjectCancelTitle; } }

        /// <summary>
        /// Returns true when cancelled or when stopped by a failed upload. Only an exception yields
        /// false.
        /// </summary>
        public override bool Operation()
        {
            try
            {
                if ( !CancelOperation )
                {
                    RaiseOverallTextUpdateEvent( string.Format( Properties.Resources.ImportProjectOverrallText, RootFolder.Name ) );

                    // ii is declared outside the loop so that the final progress line can use the
                    // index where the loop stopped.
                    var len = FilePaths.Count;
                    int ii = 0;
                    for ( ii = 0; ii < len; ii++ )
                    {
                        // Overall progress is reported before each file. With 4 paths the updates
                        // are 0, 0.25, 0.5 and 0.75, and the update after the loop reaches 1.0.
                        RaiseOverallPercentageUpdateEvent( (double)ii / len );
                        string filename = System.IO.Path.GetFileName( FilePaths[ii] );

                        // The match uses ==, so only an exact, case-sensitive name in RootFolder
                        // counts as existing.
                        var existingFile = RootFolder.Files.Find( p => p.Name == filename );
                        if ( existingFile != null )
                        {
                            RaiseOperationTextUpdateEvent( string.Format( Properties.Resources.VerifyProjectVerifyText, filename ) );
                            int crc = CRC32.CalculateCRC( FilePaths[ii] );
                            // A matching CRC means the folder already has this content, so nothing
                            // is uploaded. A different CRC falls through, and the file is added
                            // under a new unique name rather than replacing the existing one.
                            if ( existingFile.CRC == crc )
                            {
                                continue;
                            }
                        }

                        // Called for every upload, not only when a same-named file was found.
                        filename = RootFolder.GetUniqueFileName( filename );
                        RaiseOperationTextUpdateEvent( string.Format( Properties.Resources.ImportProjectUploadingText, filename ) );
                        var pf = ProjectContext.AddFileToFolder( FilePaths[ii], filename, RootFolder, this.UploadEventHandler );

                        // A null ProjectFile is treated as a failed upload and stops the import
                        // through the same flag the user's cancel sets.
                        if ( pf == null )
                        {
                            CancelOperation = true;
                        }

                        if ( CancelOperation )
                        {
                            break;
                        }
                    }

                    // After a break, ii is the index of the file where the loop stopped, so the
                    // bar shows partial progress. After a full run ii equals len and the bar shows
                    // 1.0.
                    RaiseOverallPercentageUpdateEvent( (double)ii / len );

                    // Give the outside process a bit of time to grab the last progress update...
                    System.Threading.Thread.Sleep( 1000 );
                }

                return true;
            }
            catch ( Exception exc )
            {
                PDFUtil.Report.Err( exc.ToString() );
                return false;
            }
        }

        /// <summary>
        /// Math.Max(1, …) guards against a zero-byte total. Setting pArgs.Cancel from
        /// CancelOperation lets a user cancel interrupt the running upload.
        /// </summary>
        protected void UploadEventHandler( UploadEventArgs pArgs )
        {
            double progress = (double)pArgs.TotalBytesUploaded / Math.Max( 1, pArgs.TotalBytesToUpload );
            string message = string.Format( Properties.Resources.ByteProgressFormat, pArgs.TotalBytesUploaded.ToByteString(), pArgs.TotalBytesToUpload.ToByteString() );
            RaiseOperationPercentageUpdateEvent( progress );
            RaiseOperationMessageUpdateEvent( message );
            pArgs.Cancel = CancelOperation;
        }
    }
}
