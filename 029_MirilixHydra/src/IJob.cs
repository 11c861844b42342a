/*
 * Contract for a job: it carries the script and interpreter type that drive it, output file names,
 * types and directory, temp files, stamps, layouts, and options such as Dpi, Overwrite and Delete,
 * and it owns an indexed list of sub-jobs. Events report property changes and the start and end of
 * interpretation, conversion, notification and the job itself, and the Starting and Ending methods
 * cover the same stages.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using Mirilix.Hydra.LightProgrammaticInterface;
using Mirilix.Hydra.Jobs;

namespace Mirilix.Hydra
{
	/// <summary>
	/// The IJob defines the responsibilities of a job.
	/// </summary>
	public interface IJob
	{
		/// <summary>
		/// Every handler type used here takes the job as its first argument, and the exception,
		/// string and int variants add one value of that type.
		/// </summary>
		event JobExceptionEventHandler LastExceptionChanged;
		event JobAlertEventHandler OutputFileNameChanged;
		event JobAlertEventHandler OutputFileTypeChanged;
		event JobStringEventHandler JobOptionChanged;
		event JobStringEventHandler LastErrorChanged;
		event JobStringEventHandler ScriptChanged;
		event JobIntEventHandler SubJobAdded;
		event JobIntEventHandler SubJobChanged;
		event JobAlertEventHandler InterpretationStarted;
		event JobAlertEventHandler InterpretationEnded;
		event JobAlertEventHandler ConversionStarted;
		event JobAlertEventHandler ConversionEnded;
		event JobAlertEventHandler NotificationStarted;
		event JobAlertEventHandler NotificationEnded;
		event JobAlertEventHandler JobStarted;
		event JobAlertEventHandler JobFailed;
		event JobAlertEventHandler JobEnded;

		string Name{ get;}

		StringCollection OutputFileName{ get; set;}
		
		StringCollection OutputFileType{ get;}

		string Script{ get;set;}

		string InterpreterType{ get;set;}

		string LastError{ get; set; }

		Exception LastException{ get; set;}

		int JobId{ get;}

		DateTime StartTime{ get;}

		StringCollection TempFileNames{ get; set;}

		object InterpreterObject{get; set;}

		StampList StampsOnAllPages{ get; set;}

		List<string> Layouts{ get; set;}

		int Overwrite{ get; set;}

		bool Delete{get;set;}

		bool Unfiltered{ get; set;}

		int SubJobCount{ get;}

		/// <summary>
		/// Sub-jobs are addressed by integer position; SubJobCount gives the number of positions,
		/// and IndexOf maps a sub-job back to its position.
		/// </summary>
		ISubJob this[int index]{ get; set;}

		int IndexOf(ISubJob subJob);

		int Dpi
		{
			get;
			set;
		}

		string OutputDir
		{
			get;
			set;
		}
	/// <summary>
	/// The following methods are like events, but do not fit the event paradigm
	/// exactly.
	/// </summary>
		void StartingInterpretation();
		void EndingInterpretation();
		void StartingNotification();
		void EndingNotification();
		void EndingJob();
		void StartingJob();
	}
}
