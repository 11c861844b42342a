/*
 * Downloads a project file from the studio database service to a local path, either in one call or
 * through a chunked session. Files smaller than the download chunk size are fetched whole. Larger
 * files open a server download session, pull chunks until the service signals the end, and
 * finalize that session on every exit. The callback receives progress events and can cancel only
 * the chunked path.
 */
using System;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using DradeZa.Remote;
using DradeZa.Util;
using System.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    public class StudioDBProjectFileDownloadOperation : IDownloadOperation
    {
        readonly IStudioWebService studioWebService;
        readonly IProjectFile fileProperty;

        public StudioDBProjectFileDownloadOperation(IStudioWebService pStudioWebService, IProjectFile pProjectFile)
        {
            this.studioWebService = pStudioWebService;
            this.fileProperty = pProjectFile;
        }

        public bool Download(string pFullPath, Action<StudioEventArgs.DownloadEventArgs> pCallback)
        {
            // The comparison is strict, so a file exactly one chunk long takes the chunked path.
            if (this.fileProperty.Size < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
            {
                byte[] bytes = this.studioWebService.DownloadProjectFile(this.fileProperty.Project.PublicID, this.fileProperty.ID);
                // The single event reports the whole length as chunk, total and done, and it is
                // raised before the file is created or overwritten.
                pCallback?.Invoke(new StudioEventArgs.DownloadEventArgs(bytes.Length, bytes.Length, bytes.Length));
                using (FileStream fs = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    foreach (byte b in bytes)
                    {
                        fs.WriteByte(b);
                    }
                    fs.Flush();
                }
                return true;
            }
            else
            {
                String sessionID = this.studioWebService.DownloadProjectFileStart(this.fileProperty.Project.PublicID, this.fileProperty.ID);

                // A null or empty session ID returns false before any local file is created.
                if (!String.IsNullOrEmpty(sessionID))
                {
                    FileStream fs = new FileStream(pFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
                    try
                    {
                        Int32 offset = 0;
                        // DownloadProjectFileChunk advances offset by reference and sets it below
                        // zero when no data remains; the offset after each call is reported as the
                        // bytes done.
                        while (offset > -1)
                        {
                            var bytes = this.studioWebService.DownloadProjectFileChunk(this.fileProperty.Project.PublicID, this.fileProperty.ID, sessionID, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref offset);
                            // A null chunk writes nothing and raises no event, but the loop keeps
                            // going until the offset turns negative.
                            if (bytes != null)
                            {
                                fs.Write(bytes, 0, bytes.Length);
                                var eventArgs = new StudioEventArgs.DownloadEventArgs(bytes.Length, this.fileProperty.Size, offset);                               
                                pCallback?.Invoke(eventArgs);
                                if(eventArgs.Cancel)
                                {
                                    // Cancel returns false, but the finally block still closes the
                                    // partly written file and finalizes the server session.
                                    return false;
                                }
                            }
                        }
                    }
                    finally
                    {
                        fs.Close();
                        fs.Dispose();

                        this.studioWebService.DownloadProjectFileFinalize(this.fileProperty.Project.PublicID, this.fileProperty.ID, sessionID);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
    
}
