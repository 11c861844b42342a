/*
 * Declares the event handler types for jobs and sub-jobs; job handlers take the job plus at most
 * one exception, int, IntPtr or string, and sub-job handlers also take the sub-job, except
 * SubJobProcessEventHandler, which takes the job and an int.
 */
using System;

namespace Mirilix.Hydra.Jobs
{
	public delegate void JobAlertEventHandler(IJob job);
	public delegate void JobExceptionEventHandler(IJob job, Exception e);
	public delegate void JobIntEventHandler(IJob job, int value);
	public delegate void JobIntPtrEventHandler(IJob job, IntPtr value);
	public delegate void JobStringEventHandler(IJob job, string value);

	public delegate void SubJobAlertEventHandler(IJob job, ISubJob subJob);
	public delegate void SubJobIntEventHandler(IJob job, ISubJob subJob, int value);
	public delegate void SubJobIntPtrEventHandler(IJob job, ISubJob subJob, IntPtr value);
	public delegate void SubJobProcessEventHandler(IJob job, int which);
	public delegate void SubJobStringEventHandler(IJob job, ISubJob subJob, string value);
}
