using System;

namespace Mirilix.Converters
{
    /// <summary>
    /// Job events are fired before and after various properties change. Use this enumeration to determine which property changed
    /// </summary>
	public enum JobChangeEnum
	{
		//Ascending order for ColorDepth and Overwrite is desirable
		ColorDepth,
		/// <summary>
		/// Values are implicit: ColorDepth 0, DatabaseJobId 1, up to LogToDB 14. With ColorDepth at
		/// 0 and Overwrite at 11, the ascending order noted above holds.
		/// </summary>
		DatabaseJobId,
        Delete,
		DeleteTempPS,
		InterpreterType,
		JobOptionFileName,
		JobOptionOverrides,
		LastError,
		LastException,
		OutputDir,
		OpenOutputFileAfter,
		Overwrite,
		Tag,
		Unfiltered,
		/// <summary>
		/// Appending after LogToDB leaves earlier values unchanged; inserting anywhere else shifts
		/// every value after the insertion point.
		/// </summary>
		LogToDB,
		JobOptions
	}

	/// <summary>
	/// Triggered when a job event occurs, such as an exception or job failure.
	/// </summary>
	/// <param name="job">The job object</param>
	public delegate void JobEventHandler( IJob job );

	/// <summary>
	/// Triggered right before a job state variable changes
	/// </summary>
	/// <param name="job">The job object</param>
    /// <param name="change">The job property changing</param>
    /// <returns>Return false to cancel this job</returns>
    public delegate Boolean JobBeforeEventHandler(IJob job, JobChangeEnum change);

	/// <summary>
	/// Triggered right after a job state variable changes
	/// </summary>
	/// <param name="job">The job object</param>
	/// <param name="change">The job state being changed</param>
	public delegate void JobAfterEventHandler( IJob job, JobChangeEnum change );

	/// <summary>
	/// Triggered when a job exception occurs
	/// </summary>
	/// <param name="job">The job object that has thrown the exception</param>
	/// <param name="e">The exception object</param>
    public delegate void JobExceptionEventHandler(IJob job, Exception e);
}
