/*
 * Keeps filtered jobs that share an input file from converting side by side. JobCreated hooks each
 * job's stage and failure events: starting the Conversion stage records the first sub-job's input
 * file name in a shared map, and ending that stage or failing removes it again. BeforeJobCreated
 * refuses any new job whose input file is in the map. Every map access takes the same lock.
 */
using System;
using System.Collections.Generic;
using Mirilix.Converters;
using Mirilix.Configuration;
using Mirilix.Utilities;

namespace Mirilix.Hydra.Jobs
{
	/// <summary>
	/// Method to counteract the limitation that thread-safe interpreters imply thread-safe filters.  It follows that filters currently 
	/// MUST not be required to be thread-safe.
	/// Filters must be last in the listener list by default.
	/// </summary>
	class FilterListenerMutex : MarshalByRefObject, IJobListener
	{
		private Dictionary<string, IJob> workingJobs = new Dictionary<string, IJob>();
		private object sync = new object();

		#region IJobListener Members

		/// <summary>
		/// Checks and updates all key on SubJobs[0], so every job seen here needs at least one
		/// sub-job.
		/// </summary>
		public bool BeforeJobCreated(Mirilix.Converters.IJob job)
		{
			bool ret;
			lock (sync)
			{
				ret = !workingJobs.ContainsKey(job.SubJobs[0].InputFileName);
			}
			return ret;
		}
		public bool BeforeJobCreatedLegacy(Mirilix.Converters.IJob job)
		{
			return true;
		}
		public void JobCreated(Mirilix.Converters.IJob j)
		{
			j.BeforeStageStart += new JobBeforeStageEventHandler(j_JobStarted);
			j.AfterStageEnd += new JobAfterStageEventHandler(j_JobEnded);
			j.JobFailed += new JobEventHandler(j_JobFailed);
		}

		#endregion
		bool j_JobStarted(IJob job, JobStageEnum stage)
		{
			if (!job.Unfiltered && stage == JobStageEnum.Conversion)
			{
				lock (sync)
				{
					// Dictionary.Add throws if that file name is already recorded.
					workingJobs.Add(job.SubJobs[0].InputFileName, job);
				}
			}
			return true;
		}

		void j_JobEnded(IJob job, JobStageEnum stage)
		{
			if (!job.Unfiltered && stage == JobStageEnum.Conversion)
			{
				lock (sync)
				{
					workingJobs.Remove(job.SubJobs[0].InputFileName);
				}
			}
		}
		void j_JobFailed( IJob job )
		{
			if (!job.Unfiltered)
			{
				lock (sync)
				{
					workingJobs.Remove(job.SubJobs[0].InputFileName);
				}
			}
		}

		#region IConfigurable Members

		public void Dispose()
		{

		}

		public bool Configure(Mirilix.Configuration.IConfiguration config)
		{
			return true;
		}

		public string LastError
		{
			get { return null; }
		}
		#endregion
	}
}
