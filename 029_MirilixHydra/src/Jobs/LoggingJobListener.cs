/*
 * Keeps a per-job log of stage boundaries, property changes and sub-job exceptions. Configure must
 * run first, because it sets the logger that every other method uses. JobCreated opens a log for
 * the job, stores the returned index in targetJobs, and subscribes to the job's change and stage
 * events and to its sub-job list, so sub-jobs added later are hooked as well. Each handler turns
 * its job back into a log index through targetJobs and writes to log[index].
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Converters;
using Mirilix.Configuration;
namespace Mirilix.Hydra.Jobs
{
    class LoggingJobListener : MarshalByRefObject, IJobListener
    {

        /// <summary>
        /// A job with a non-empty name gets a log named after it. Otherwise the log is named after
        /// the first output file, e.g. an OutputFileName[0] of dir\report.pdf gives report.pdf.
        /// </summary>
        public void JobCreated(IJob j)
        {
            
            if (j.Name != null && j.Name != "" && !targetJobs.ContainsKey(j))
            {
                targetJobs.Add(j, log.StartLog(j.Name));                
            }
            else
            {
                // Only this branch is guarded. If reading the output file name fails, the failure
                // is logged and the method returns before attaching any handler, so that job is
                // never logged. An exception from StartLog in the named branch propagates to the
                // caller.
                try
                {
                    if (!targetJobs.ContainsKey(j))
                    {
                        targetJobs.Add(j, log.StartLog(Path.GetFileName(j.OutputFileName[0])));
                    }
                }
                catch (Exception e1)
                {
                    log.Log("", "Start credential the job.", e1.ToString());
                    return;
                }
            }
            
            // Reaching this point means targetJobs holds the job, which every handler below relies
            // on for its lookup. A job missing from it would make targetJobs[job] throw
            // KeyNotFoundException.
            j.AfterChange += new JobAfterEventHandler(j_AfterChange);
            j.BeforeStageStart += new JobBeforeStageEventHandler(j_BeforeStageStart);
            j.AfterStageEnd += new JobAfterStageEventHandler(j_AfterStageEnd);
            // Only sub-jobs added or inserted after this point are hooked. Sub-jobs already in the
            // list when JobCreated runs get no handlers.
            j.SubJobs.AfterAdded += new EventList<ISubJob>.voidItemDelegate(SubJobs_AfterAdded);
            j.SubJobs.AfterInserted += new EventList<ISubJob>.voidIntItemDelegate(SubJobs_AfterInserted);
            
        }

        /// <summary>
        /// Maps each job to the index returned by log.StartLog, and the logger's indexer turns that
        /// index into the job's own log. Entries are never removed here.
        /// </summary>
        Dictionary<IJob,int> targetJobs = new Dictionary<IJob,int>();
  
		Object sync = new Object();
		string lastError = "";

        /// <summary>
        /// Null until Configure runs, so a job event arriving earlier throws
        /// NullReferenceException.
        /// </summary>
        Logger log;

  
		/// <summary>
		/// Holds nothing to release, and the per-job logs opened in JobCreated are not closed here.
		/// </summary>
		public void Dispose()
		{
			
		}

        /// <summary>
        /// Ignores the configuration and always succeeds. It only binds the shared system logger.
        /// </summary>
        public bool Configure(IConfiguration config)
		{
            log = Logger.SysLog; ;
			return true;
		}

        public string LastError
		{
			get { return lastError; }
		}
		/// <summary>
		/// Accepts every job unconditionally, so this listener never blocks creation.
		/// </summary>
		public bool BeforeJobCreated(IJob j)
		{
			return true;
		}
		public bool BeforeJobCreatedLegacy(IJob job)
		{
			return true;
		}
        void SubJobs_AfterInserted(EventList<ISubJob> sender, int a, ISubJob item)
        {
            HookSubJob(item);
        }

        void SubJobs_AfterAdded(EventList<ISubJob> sender, ISubJob item)
        {
            HookSubJob(item);
        }

        /// <summary>
        /// The four handlers look up the IJob they receive in targetJobs, so they can only write
        /// for a job registered through JobCreated.
        /// </summary>
        void HookSubJob(ISubJob item)
        {

            item.AfterChange += new SubJobAfterEventHandler(item_AfterChange);
            item.AfterStageEnd += new JobAfterStageEventHandler(item_AfterStageEnd);
            item.BeforeStageStart += new JobBeforeStageEventHandler(item_BeforeStageStart);
            item.ExceptionThrown += new JobExceptionEventHandler(item_ExceptionThrown);

        }

        void item_ExceptionThrown(IJob job, Exception e)
        {
            log[((int)targetJobs[job])].Error(e);
        }

        /// <summary>
        /// Writes a Begin entry named after the stage, paired with the End written in
        /// item_AfterStageEnd. Returning true lets the stage proceed.
        /// </summary>
        bool item_BeforeStageStart(IJob job, JobStageEnum stage)
        {            
            log[(int)targetJobs[job]].Begin(stage.ToString());
            return true;
        }

        void item_AfterStageEnd(IJob job, JobStageEnum stage)
        {            
            log[(int)targetJobs[job]].End(stage.ToString());
        }

        /// <summary>
        /// Writes one line naming the changed property and the value read back from the sub-job.
        /// Change kinds without a case are ignored without output.
        /// </summary>
        void item_AfterChange(IJob job, ISubJob subjob, SubJobChangeEnum change)
        {
            switch (change)
            {
                case SubJobChangeEnum.ApplicationHwnd:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.ApplicationHwnd = " + subjob.ApplicationHwnd.ToString());
                        break;
                    }
                case SubJobChangeEnum.ApplicationProcess:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.ApplicationProcess = " + subjob.ApplicationProcess.ToString());
                        break;
                    }
                case SubJobChangeEnum.ApplicationTitle:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.ApplicationTitle = " + subjob.ApplicationTitle.ToString());
                        break;
                    }
                case SubJobChangeEnum.InputFileName:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.InputFileName = " + subjob.InputFileName.ToString());
                        break;
                    }
                case SubJobChangeEnum.JobOptions:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.JobOptions = " + subjob.JobOptions.ToString());
                        break;
                    }
                case SubJobChangeEnum.Message:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.Message = " + subjob.Message.ToString());
                        break;
                    }
                case SubJobChangeEnum.Orientation:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.Orientation = " + subjob.Orientation.ToString());
                        break;
                    }
                case SubJobChangeEnum.OriginalFileName:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.OriginalFileName = " + subjob.OriginalFileName.ToString());
                        break;
                    }
                case SubJobChangeEnum.PageSize:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.PageSize = " + subjob.PageSize.ToString());
                        break;
                    }
                case SubJobChangeEnum.Scale:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.Scale = " + subjob.Scale.ToString());
                        break;
                    }
                case SubJobChangeEnum.Tag:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.Tag = " + subjob.Tag.ToString());
                        break;
                    }
                case SubJobChangeEnum.TransferBookmarks:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.TransferBookmarks = " + subjob.TransferBookmarks.ToString());
                        break;
                    }
                case SubJobChangeEnum.TransferFileProperties:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.TransferFileProperties = " + subjob.TransferFileProperties.ToString());
                        break;
                    }
                case SubJobChangeEnum.TransferHyperlinks:
                    {
                        log[(int)targetJobs[job]].Log("SubJob.TransferHyperlinks = " + subjob.TransferHyperlinks.ToString());
                        break;
                    }
            }
        }

        /// <summary>
        /// Closes the section opened by j_BeforeStageStart under the same stage name, for the job
        /// itself rather than a sub-job.
        /// </summary>
        void j_AfterStageEnd(IJob job, JobStageEnum stage)
        {
            log[(int)targetJobs[job]].End(stage.ToString());
        }

        bool j_BeforeStageStart(IJob job, JobStageEnum stage)
        {
                log[(int)targetJobs[job]].Begin(stage.ToString());
                return true;
        }

        /// <summary>
        /// Mirrors item_AfterChange for job-level properties. Most values go through ToString, but
        /// JobOptions logs only its Name, and Tag is concatenated directly, so a null Tag logs as
        /// an empty value.
        /// </summary>
        void j_AfterChange(IJob job, JobChangeEnum change)
        {
            switch (change)
            {
                case JobChangeEnum.ColorDepth:
                    {
                        log[(int)targetJobs[job]].Log("Job.ColorDepth = " + job.ColorDepth.ToString());
                        break;
                    }
                case JobChangeEnum.DatabaseJobId:
                    {
                        log[(int)targetJobs[job]].Log("Job.DatabaseJobId = " + job.DatabaseJobId.ToString());
                        break;
                    }
                case JobChangeEnum.Delete:
                    {
                        log[(int)targetJobs[job]].Log("Job.Delete = " + job.Delete.ToString());
                        break;
                    }
                case JobChangeEnum.DeleteTempPS:
                    {
                        log[(int)targetJobs[job]].Log("Job.DeleteTempPS = " + job.DeleteTempPS.ToString());
                        break;
                    }
                case JobChangeEnum.InterpreterType:
                    {
                        log[(int)targetJobs[job]].Log("Job.InterpreterType = " + job.InterpreterType.ToString());
                        break;
                    }
                case JobChangeEnum.JobOptions:
                    {
                        log[(int)targetJobs[job]].Log("Job.JobOptions = " + job.JobOptions.Name);
                        break;
                    }
                case JobChangeEnum.LastError:
                    {
                        log[(int)targetJobs[job]].Log("Job.LastError = " + job.LastError.ToString());
                        break;
                    }
                case JobChangeEnum.LastException:
                    {
                        log[(int)targetJobs[job]].Log("Job.LastException = " + job.LastException.ToString());
                        break;
                    }
                case JobChangeEnum.OutputDir:
                    {
                        log[(int)targetJobs[job]].Log("Job.OutputDir = " + job.OutputDir.ToString());
                        break;
                    }
                case JobChangeEnum.OpenOutputFileAfter:
                    {
                        log[(int)targetJobs[job]].Log("Job.OpenOutputFileAfter = " + job.OpenOutputFileAfter.ToString());
                        break;
                    }
                case JobChangeEnum.Overwrite:
                    {
                        log[(int)targetJobs[job]].Log("Job.Overwrite = " + job.Overwrite.ToString());
                        break;                        
                    }
                case JobChangeEnum.Tag:
                    {
                        log[(int)targetJobs[job]].Log("Job.Tag = " + job.Tag);
                        break;
                    }
                case JobChangeEnum.Unfiltered:
                    {
                        log[(int)targetJobs[job]].Log("Job.Unfiltered = " + job.Unfiltered.ToString());
                        break;                        
                    }
            }
        }
	}
}
