using Mirilix.Core.SharedUtilities.IO;
using BFA = Mirilix.Core.SharedUtilities.IO.BBFileAccess;
using BFS = Mirilix.Core.SharedUtilities.IO.BBFileShare;
using BFM = Mirilix.Core.SharedUtilities.IO.BBFileMode;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Analytics
{
    public class AnalyticsUploader : IAnalyticsUploader
    {
        /// <summary>
        /// A batch is sent once 256 lines have been collected.
        /// </summary>
        private const int MAX_EVENT_BATCH_SIZE = 256;
        private const int UPLOAD_TIMEOUT = 3000;//3 seconds - time is in Ms

        private const string SPLUNK_IP_ADDR = "https://http-inputs-collector.example/services/collector";
        private const string SPLUNK_TOKEN = "YOUR_SPLUNK_HEC_TOKEN";
        private readonly IAnalyticsPathProvider _pathProvider;
        private readonly ILogger _logger;
        private bool _stopUploading;

        public AnalyticsUploader(IAnalyticsPathProvider pathProvider, ILogger logger = null)
        {
            _pathProvider = pathProvider ?? throw new ArgumentNullException(nameof(pathProvider));
            _logger = logger;
            _stopUploading = false;
        }

        /// <summary>
        /// Attempt to upload all of the data we can find
        /// Does not allow throws as this is best effort upload
        /// There are multiple catch blocks on upload actions... and
        /// finallys to close streams where needed
        /// All call back ping's to the logger
        /// upload log file is excluded, the active log file (log that might be in progress... do to a start before a stop)
        /// </summary>
        public void TryUploadData(string activeLogFilename)
        {
            // Runs on a background thread so callers are not held up by network calls.
            Task.Run(() => { 
                try
                {
                    // Get current log files and upload them.. this is a best effort kind of thing
                    // if the files don't go up, we will try again the next time around
                    foreach (IFileSource uploadLog in _pathProvider.GetFiles())
                    {
                        // Files are uploaded one after another to avoid file locks
                        // from running this on multiple threads
                        if (_stopUploading)
                        {
                            break;
                        }
                        // The active log is skipped because the writer may still be appending to
                        // it.
                        if (String.Compare(uploadLog.FilePath, activeLogFilename, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            UploadEventsFile(uploadLog);
                        }
                    }
                }
                catch (Exception exc)          
                {
                    _logger?.Log(nameof(AnalyticsUploader) + "." + nameof(TryUploadData), exc.ToString());
                    //Catch any exception for any reason. This keeps the data files in place,
                    //allowing us to discover and upload this data (with software updates for example)
                }
            });
        }
        private void UploadEventsFile(IFileSource uploadLog)
        {
            try
            {
                if (_stopUploading)
                {
                    return;
                }
                bool isOk = true;

                bool isUploadingFailed = false;
                int batchCount = 0;
                var sb = new StringBuilder();

                using (var sr = new StreamReader(uploadLog.OpenFile(BFM.OpenExisting, BFA.Read, BFS.None)))
                {
                    while (sr.ReadLine() is { } line)
                    {
                        sb.AppendLine(line);

                        // After a failed send, remaining lines are still read into the buffer so
                        // they can be saved.
                        if (!isUploadingFailed)
                        {
                            batchCount++;
                            if (batchCount < MAX_EVENT_BATCH_SIZE) //SPLUNK currently accepts batches upto 5,242,880 bytes. Max MAX_EVENT_BATCH_SIZE <= 5,200 here
                            {
                                continue;
                            }

                            isOk = SendSplunkData(sb.ToString());
                            if (isOk)
                            {
                                batchCount = 0;
                                sb.Clear();
                            }
                            else
                            {
                                isUploadingFailed = true;
                            }
                        }
                    }
                    // Uploads remaining events
                    if (isOk && batchCount > 0)
                    {
                        isOk = SendSplunkData(sb.ToString());
                    }
                }
                
                // The file is deleted even after a failure; unsent lines are rewritten to a new
                // file below.
                uploadLog.DeleteFile();

                // Only the unsent part is kept: successful batches were cleared from the buffer.
                if (isOk || sb.Length == 0)
                {
                    return;
                }

                // Save current state for not uploaded events into a new log file
                using (StreamWriter failedLog = _pathProvider.CreateFile()?.CreateStreamWriter())
                {
                    failedLog?.Write(sb.ToString());
                }
            }
            catch (Exception exc)
            {
                _logger?.Log(nameof(AnalyticsUploader) + "." + nameof(UploadEventsFile), exc.ToString());
            }
        }

        private bool SendSplunkData(string batchedEvents)
        {
            try
            {
                if (_stopUploading)
                {
                    return false;
                }

                // The loop runs up to four times: one attempt plus three retries.
                int numTries = 3;
                WebUtil.Response response = null;

                byte[] eventBytes = Encoding.UTF8.GetBytes(batchedEvents);
                Uri uri = new(SPLUNK_IP_ADDR);
                do
                {
                    using (Stream responseStream = new MemoryStream(eventBytes))
                    {
                        response = WebUtil.Post(uri,
                                                responseStream,
                                                UPLOAD_TIMEOUT,
                                                isGoogleAppsUrl: false,
                                                useCache: true,
                                                sendAsMultipart: false,
                                                bufferSize: 0,
                                                proxy: null,
                                                cookieContainer: null,
                                                alwaysSend: false,
                                                addDefaultHeaders: false,
                                                headers: $"Authorization=Splunk {SPLUNK_TOKEN}",
                                                method: null).Result;                        

                        //We don't flood the error log if we hit this max... we don't need to know an identical problem keeps repeating
                        if (response.Code == HttpStatusCode.BadRequest)
                        {
                            // A bad request is treated as success so the batch is dropped instead
                            // of retried forever.
                            response.Success = true;
                            _logger?.Log(nameof(AnalyticsUploader) + "." + nameof(SendSplunkData), response.ErrorMessage);
                        }
                        else if (response.Code == HttpStatusCode.Forbidden)
                        {// Service is disabled
                            // A forbidden response stops all further uploads from this instance,
                            // including other files in the loop.
                            _stopUploading = true;
                            break;
                        }
                    }

                    if (response.Success)
                    {
                        break;
                    }
                } while (numTries-- > 0);

                if (!response.Success && !string.IsNullOrEmpty(response.ErrorMessage))
                {
                    _logger?.Log(nameof(AnalyticsUploader) + "." + nameof(SendSplunkData), response.ErrorMessage);
                }

                return response.Success;
            }         
            catch(Exception exc)
            {
                _logger?.Log(nameof(AnalyticsUploader) + "." + nameof(SendSplunkData), exc.ToString());
                return false;
            }            
        }
    }
}
