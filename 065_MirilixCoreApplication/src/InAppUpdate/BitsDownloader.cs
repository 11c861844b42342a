/*
 * Downloads a file through the Windows Background Intelligent Transfer Service (BITS) COM API and
 * lets an interrupted download be picked up again. DownloadFileAsync creates or reuses a job,
 * saves the job id as JSON in a file beside the target, then awaits ResumeJobAsync. DoesJobExist
 * reads that file back to reattach to the job by id before ResumeJobAsync is called. The instance
 * registers itself as the job's callback, and the callbacks turn BITS events into a JobResult;
 * setting Result to anything but InProgress completes the task the download is awaiting. _job,
 * _progress, Result and the id-file path are instance state, so all calls on one instance share a
 * single job.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Web;
using BITSReference4_0;
using Newtonsoft.Json;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class BitsDownloader : IBackgroundCopyCallback
    {
        /// <summary>
        /// Divisor for the megabyte counts in the progress text; integer division drops the
        /// fraction, so 1.5 MB shows as 1.
        /// </summary>
        const long ONE_MB = 1024 * 1024;
        /// <summary>
        /// Optional progress view model; when it is null, UpdateProgress does nothing and there is
        /// no user cancel check.
        /// </summary>
        IProgressNoUIViewModel _progress;

        readonly ILogger _logger;

        /// <summary>
        /// Path of the id file, set by DoesJobExist or DownloadFileAsync from the target's
        /// directory; CleanUpGuidFile deletes whatever it points to.
        /// </summary>
        string m_strJobGuidFile;
        /// <summary>
        /// Name of the file, placed beside the download, that holds the BITS job id serialized as
        /// JSON.
        /// </summary>
        const string GUILD_FILENAME = "data.txt";

        /// <summary>
        /// BITS library in the system directory whose file version BitsVersion reads.
        /// </summary>
        const string BITS_DLL_FILENAME = "QMgr.dll";

        /// <summary>
        /// Current job shared by DoesJobExist, DownloadFileAsync and ResumeJobAsync; ResumeJobAsync
        /// needs one of the other two to set it first.
        /// </summary>
        IBackgroundCopyJob _job;
        /// <summary>
        /// Created on first use and then reused.
        /// </summary>
        BackgroundCopyManager4_0 m_oManager;


        /// <summary>
        /// Bit values for SetNotifyFlags that match the BITS notification flags; they are combined
        /// with OR.
        /// </summary>
        enum BitsNotifyFlags : uint
        {
            JOB_TRANSFERRED = 0x0001,
            JOB_ERROR = 0x0002,
            DISABLE = 0x0004,
            JOB_MODIFICATION = 0x0008,
            FILE_TRANSFERRED = 0x0010,
            FILE_RANGES_TRANSFERRED = 0x0020
        }

        public BitsDownloader(ILogger logger)
        {
            _logger = logger;
        }

        double BitsVersion
        {
            get
            {
                try
                {
                    // Takes the first three characters of the file version, so "7.8.x" parses as
                    // 7.8 under the current culture; a missing file, a null version or unparseable
                    // text falls to the catch.
                    return double.Parse(FileVersionInfo.GetVersionInfo(Path.Combine(Environment.SystemDirectory, BITS_DLL_FILENAME)).FileVersion.Substring(0, 3));
                }
                catch
                {
                    // -1 is below every check against 1.0, so callers treat it as BITS not being
                    // present.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Looks for a job saved by an earlier DownloadFileAsync in the same target directory and
        /// attaches it to _job; returns true only when BITS is present, the id file exists and the
        /// manager hands back a job.
        /// </summary>
        public bool DoesJobExist(string filename)
        {
            // Cleared first so a failure or a missing id file leaves no job behind from an earlier
            // call.
            _job = null;
            try
            {
                if (BitsVersion < 1.0)
                {
                    _logger.Log(nameof(BitsDownloader), "BITS_DLL_FILENAME does not exist, BITS is not supported on machine");
                    return false;
                }

                string dirPath = Path.GetDirectoryName(filename);
                // GetDirectoryName returns null for a root path or null input, which leaves
                // nowhere to look for the id file.
                if (dirPath == null)
                {
                    _logger.Log(nameof(BitsDownloader), CoreLoc.Translated.ErrInvalidFileName);
                    return false;
                }

                m_strJobGuidFile = Path.Combine(dirPath, GUILD_FILENAME);
                GUID jobId = new GUID();
                if (File.Exists(m_strJobGuidFile))
                {
                    string jobString = File.ReadAllText(m_strJobGuidFile);
                    // Reads back the JSON id that DownloadFileAsync wrote.
                    jobId = JsonConvert.DeserializeObject<GUID>(jobString);
                    if (m_oManager == null)
                    {
                        Type oType = Marshal.GetTypeFromCLSID(new Guid("BB6DF56B-CACE-11DC-9992-0019B93A3A84"));
                        m_oManager = (BackgroundCopyManager4_0)Activator.CreateInstance(oType);
                    }
                    m_oManager.GetJob(ref jobId, out _job);
                }
            }
            catch (Exception ex)
            {
                _logger.Err(nameof(BitsDownloader), ex.Message, ex);
                // _job may still be null here; ErrorJob then skips the cancel but still sets
                // Result to Failed, which completes any pending download task.
                ErrorJob(_job);
                return false;
            }
            return (_job != null);
        }

        /// <summary>
        /// The Result setter completes this when the job leaves InProgress; its value carries no
        /// outcome, which is read from Result instead.
        /// </summary>
        TaskCompletionSource<bool> _downloadTcs;

        /// <summary>
        /// Attaches this instance as the job's callback, resumes the job and waits until a callback
        /// or an error moves Result off InProgress; returns true for Complete and for Canceled.
        /// </summary>
        public async Task<bool> ResumeJobAsync(string productName, IProgressNoUIViewModel progress = null)
        {
            try
            {
                // A fresh source is created before the callback interface is set, so an event that
                // fires at once completes this wait and not an old one.
                _downloadTcs = new TaskCompletionSource<bool>();
                _progress = progress;
                Result = JobResult.InProgress;
                // 0x1 | 0x2 | 0x8 = 0x0B asks for transfer-done, error and modification events;
                // modification events drive UpdateProgress.
                uint notifyFlags =
                    (uint)(BitsNotifyFlags.JOB_TRANSFERRED | BitsNotifyFlags.JOB_ERROR | BitsNotifyFlags.JOB_MODIFICATION);
                _job.SetNotifyFlags(notifyFlags);
                _job.SetNotifyInterface(this);
                // BITS creates jobs suspended, so a new job does not start until Resume is called;
                // Resume also restarts a suspended older job.
                _job.Resume();
                if (_progress != null)
                {
                    _progress.Message = CoreLoc.Translated.StrDownloading1 + " " + productName;
                }

                await _downloadTcs.Task;

                // Once the job has ended either way the id file is no longer needed, so it is
                // deleted on both exit paths.
                CleanUpGuidFile();
                return Result == JobResult.Complete || Result == JobResult.Canceled;
            }
            catch (Exception ex)
            {
                _logger.Err(nameof(BitsDownloader), ex.Message, ex);
                ErrorJob(_job);
                CleanUpGuidFile();
                return false;
            }
        }

        /// <summary>
        /// Never reset, so every DownloadFileAsync call on this instance shares the same two
        /// retries.
        /// </summary>
        private int retryCount = 0;
        private const int MAX_RETRY = 2;

        /// <summary>
        /// Starts or reuses a BITS job that copies URL to filename, records its id, and awaits
        /// ResumeJobAsync; returns that result, possibly after a retry.
        /// </summary>
        public async Task<bool> DownloadFileAsync(string URL, string filename, string productName, IProgressNoUIViewModel progress = null)
        {
            try
            {
                if (BitsVersion < 1.0)
                {
                    _logger.Log(nameof(BitsDownloader), "BITS_DLL_FILENAME does not exist, BITS is not supported on machine");
                    return false;
                }

                // Create a job
                if (m_oManager == null)
                {
                    Type oType = Marshal.GetTypeFromCLSID(new Guid("BB6DF56B-CACE-11DC-9992-0019B93A3A84"));
                    m_oManager = (BackgroundCopyManager4_0)Activator.CreateInstance(oType);
                }

                string dirPath = Path.GetDirectoryName(filename);
                if (dirPath == null)
                {
                    _logger.Log(nameof(BitsDownloader), CoreLoc.Translated.ErrInvalidFileName);
                    return false;
                }

                m_strJobGuidFile = Path.Combine(dirPath, GUILD_FILENAME);
                GUID jobId = new GUID();
                // A job that is cancelled or acknowledged can't be resumed, so it is dropped and a
                // new one is created below.
                if (_job != null)
                {
                    _job.GetState(out BG_JOB_STATE state);
                    if (state == BG_JOB_STATE.BG_JOB_STATE_CANCELLED || state == BG_JOB_STATE.BG_JOB_STATE_ACKNOWLEDGED)
                    {
                        _job = null;
                    }
                }
                if (_job == null)
                {
                    // productName becomes the job's display name; the new id comes back in jobId.
                    m_oManager.CreateJob(productName, BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD, out jobId, out _job);

                    // Add File
                    _job.AddFile(URL, filename);
                }
                else
                {
                    // A reused job keeps its id, so the file written below still names it.
                    _job.GetId(out jobId);
                }

                // Resets a stored registry value before each new or resumed download.
                GenericRegistryValues.InAppUpdtResumingFileOffsets = "";

                // Use this guid to resume in the event Revu is shutdown
                string jobString = JsonConvert.SerializeObject(jobId);
                // Written before resuming so DoesJobExist can find the job if the process ends
                // mid-download.
                File.WriteAllText(m_strJobGuidFile, jobString);

                // Wait For Completion
                bool result = await ResumeJobAsync(productName, progress);

                // Retries only a cancel the user didn't request, meaning there is no progress
                // object or its token is not cancelled. The retry passes no progress object, and
                // the cancelled job now reports the cancelled state, so a new job is created.
                if (Result == JobResult.Canceled && (_progress == null || !_progress.CancellationToken.IsCancellationRequested))
                {
                    if (retryCount < MAX_RETRY)
                    {
                        retryCount++;
                        result = await DownloadFileAsync(URL, filename, productName, null);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                CleanUpGuidFile();
                _logger.Err(nameof(BitsDownloader), ex.Message, ex);
                ErrorJob(_job);
                // ErrorJob has already set Failed; setting it again completes any waiter.
                Result = JobResult.Failed;
                return false;
            }
        }

        enum JobResult
        {
            InProgress,
            Complete,
            Canceled,
            Failed
        }

        JobResult _jobResult;

        /// <summary>
        /// Any value other than InProgress completes _downloadTcs; TrySetResult makes later
        /// settings harmless once it is done.
        /// </summary>
        JobResult Result
        {
            get { return _jobResult; }
            set
            {
                _jobResult = value;
                if (_jobResult != JobResult.InProgress)
                {
                    _downloadTcs?.TrySetResult(true);
                }
            }
        }

        #region Implement IBackgroundCopyCallback

        public void JobTransferred(IBackgroundCopyJob pJob)
        {
            // BITS keeps the data in a temporary file until Complete is called, which moves it to
            // the local name given to AddFile.
            pJob.Complete();
            Result = JobResult.Complete;
        }

        public void
            JobError(IBackgroundCopyJob pJob, IBackgroundCopyError pError)
        {
            // The low 16 bits of an LCID are its language id: 0x0409 stays 0x0409, and a value
            // with sort bits such as 0x10407 becomes 0x0407. GetErrorDescription takes that
            // language id.
            int localeId = System.Globalization.CultureInfo.CurrentUICulture.LCID;
            localeId &= 0xffff;
            pError.GetErrorDescription((uint)localeId, out string strError);
            _logger.Log(nameof(BitsDownloader), strError);
            // Cancels the job and sets Failed, which ends the wait in ResumeJobAsync.
            ErrorJob(pJob);
        }

        public void JobModification(IBackgroundCopyJob pJob, uint dwReserved)
        {
            // BITS raises modification events repeatedly while bytes arrive, so progress is
            // refreshed on each one.
            UpdateProgress(pJob);
        }
        #endregion

        /// <summary>
        /// Blocks the calling thread and polls every 100 ms until a callback moves Result off
        /// InProgress; the job argument isn't read and the method always returns true.
        /// </summary>
        public bool WaitForJobCompletion(IBackgroundCopyJob job)
        {
            while (Result == JobResult.InProgress)
            {
                System.Threading.Thread.Sleep(100);
            }
            return true;
        }

        void ErrorJob(IBackgroundCopyJob pJob)
        {
            // Null-safe so it can run from catch blocks where no job was obtained.
            pJob?.Cancel();
            Result = JobResult.Failed;
        }

        void CancelJob(IBackgroundCopyJob pJob)
        {
            // UpdateProgress calls this on every modification while the token stays cancelled; the
            // Result check limits Cancel to one call.
            if (Result != JobResult.Canceled && pJob != null)
            {
                pJob.Cancel();
            }
            Result = JobResult.Canceled;
        }

        void CleanUpGuidFile()
        {
            // Errors while deleting are ignored; File.Exists is false for a null path, so an unset
            // m_strJobGuidFile does nothing.
            try
            {
                if (File.Exists(m_strJobGuidFile))
                {
                    File.Delete(m_strJobGuidFile);
                }
            }
            catch
            {
            }
        }

        void UpdateProgress(IBackgroundCopyJob job)
        {
            if (_progress == null)
            {
                return;
            }

            // A cancel does not return early, so the figures below are still refreshed.
            if (_progress.CancellationToken.IsCancellationRequested)
            {
                CancelJob(job);
            }

            _BG_JOB_PROGRESS progress;
            job.GetProgress(out progress);
            _BG_JOB_TIMES times;
            job.GetTimes(out times);

            // Uses double division, so 25 MB of 100 MB gives 25.0; a BytesTotal of zero gives NaN
            // rather than an exception.
            _progress.Progress = (double)progress.BytesTransferred / progress.BytesTotal * 100.0;
            UInt64 mbDone = progress.BytesTransferred / ONE_MB;
            string downloaded = string.Format(CoreLoc.Translated.StrDownloadedMBOfMB, mbDone,
                progress.BytesTotal / ONE_MB);
            _progress.SecondaryMessage = downloaded;

            // Joins the two 32-bit halves of each FILETIME into a 64-bit count of 100-ns
            // intervals, the same unit as TimeSpan ticks, so the difference is the elapsed time in
            // ticks.
            UInt64 start = ((UInt64)times.CreationTime.dwHighDateTime) << 32 | times.CreationTime.dwLowDateTime;
            UInt64 transferDuration = (((UInt64)times.ModificationTime.dwHighDateTime) << 32 |
                                       times.ModificationTime.dwLowDateTime) - start;

            // Until one whole MB has arrived there is no basis for an estimate; this check also
            // keeps BytesTransferred non-zero for the division below.
            if (mbDone > 0)
            {
                UInt64 remaining = progress.BytesTotal - progress.BytesTransferred;
                // Scales the elapsed time by bytes left over bytes done: 40 s (400,000,000 ticks)
                // for 20 MB with 60 MB left gives 400,000,000 × 60 / 20 = 1,200,000,000 ticks,
                // which is 2 minutes.
                long duration = remaining > 0 ? (long)(transferDuration * remaining / progress.BytesTransferred) : 0;

                TimeSpan timeSpan = new TimeSpan(duration);

                string timeRemaining = string.Format(CoreLoc.Translated.StrTimeRemaining, timeSpan.Hours,
                    timeSpan.Minutes, timeSpan.Seconds);
                _progress.ProgressBarMessage = timeRemaining;
            }
            else
            {
                _progress.ProgressBarMessage = CoreLoc.Translated.StrInitializing;
            }
        }
    }
}
