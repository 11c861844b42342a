/*
 * Contract for a sub-job: its original and current input file and type, the executable, window
 * title, window handle and process used for it, stamps, a list of SetStruct settings, page size,
 * orientation and scale, transfer flags, colour depth, blend mode and a status message, with
 * change events for most of these and events for the start and end of conversion.
 */
using System;
using System.Collections.Generic;
using Mirilix.Hydra.LightProgrammaticInterface;
using Mirilix.Hydra.Jobs;

namespace Mirilix.Hydra
{
	public interface ISubJob
	{
		event SubJobStringEventHandler MessageChanged;
		event SubJobStringEventHandler OriginalFileNameChanged;
		event SubJobStringEventHandler InputFileNameChanged;
		event SubJobStringEventHandler InputFileTypeChanged;
		event SubJobStringEventHandler JobOptionFileNameChanged;
		event SubJobStringEventHandler ExeNameChanged;
		event SubJobStringEventHandler ApplicationTitleChanged;
		event SubJobIntPtrEventHandler ApplicationHwndChanged;
		/// <summary>
		/// Unlike the other events here, SubJobProcessEventHandler receives the job and an int, not
		/// the sub-job.
		/// </summary>
		event SubJobProcessEventHandler ApplicationProcessChanged;
		event SubJobAlertEventHandler ConversionStarted;
		event SubJobAlertEventHandler ConversionEnded;

		string OriginalFileName{ get; set;}

		string InputFileName{ get; set;}

		string InputFileType{ get;}

		string JobOptionFileName{ get; set;}

		string ExeName{ get; set;}

		string ApplicationTitle{ get; set;}

		IntPtr ApplicationHwnd{ get; set;}

		System.Diagnostics.Process ApplicationProcess{ get; set;}

		StampList Stamps{ get; set;}

		List<SetStruct> SetList{get; set;}

		string PageSize{ get; set;}

		string Orientation{ get; set;}
		
		string Scale{ get; set;}

		bool TransferBookmarks{ get; set;}

		bool TransferHyperlinks{ get; set;}

		bool TransferFileProperties{ get; set;}

		int ColorDepth{ get; set;}
	
		BlendModeEnum BlendMode{ get; set;}

		string Message{ get; set;}
		
		void StartingConversion();
		void EndingConversion();
	}
}
