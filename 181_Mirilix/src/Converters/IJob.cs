using Mirilix.Brewery;
using System;
using System.Collections.Generic;
using SelviDex;

namespace Mirilix.Converters
{
    /// <summary>
    /// 
    /// The IJob object has the following life cycle:
    /// 
    ///  Job Created.  
    ///      - Acquisition performed.  
    ///          - A print job is acquired or a file is discovered by the watched folder mechanism or a bpm is loaded into BBC.
    ///              - SetValues Called
    ///                  - At this time the converters for this job are selected and initialized.
    ///              - Progress Events occur
    ///  
    ///      - Interprettation methods are performed.  
    ///          - Actual input media preparation and frame output preparation acquired.
    ///              - Converters are selected and their SetValues method is called, allowing the converter to define their type of conversion.
    ///                  - Print job subjobs are interpreted by calling the DpcToPs program.
    ///                      - DpcToPs uses InputFileName, and JobOptions in the IJob and ISubJob objects
    ///                      - - Pre-Conversion is called
    ///                      - - RequestConverterSet
    ///                  - SetValues is called for each additional subJob after the SetValues is called for each converter.
    ///                  - The converter loops through all of the sub jobs work to send it's settings back to BBC.
    ///                      - Converter calls Convert according to the IConverter interface.
    ///                      - Progress Events occur.
    /// 
    ///      - Conversion performed.
    ///          - The actual media and new filenames are passed into the Convert method of the IConverter 
    ///          - Progress Events occur.
    /// 
    ///      - Post Conversion Job Notification.
    ///          - OpenOutputFileAfter is a boolean which allows conversion plugins to open the output file after the conversion is complete.
    ///          - DeleteTempPS - Converter plugins can leave temporary files for the input media or output media after the plugins are finished.
    /// 
    ///  Job completed.Job Completed Event
    /// </summary>
    public interface IJob
    {
        #region Critical Items In UI

        /// <summary>
        /// An enumeration indicating the type of job
        /// </summary>
        JobType Type { get; set; }

		/// <summary>
		/// Get-only: the list object is fixed and callers add or remove entries. Converters receive
		/// an index into this list, so inserting or removing entries while a conversion runs shifts
		/// which subjob that index names.
		/// </summary>
		EventList<ISubJob> SubJobs { get; }

        /// <summary>
        /// Output to any location on disk
        /// </summary>
        EventList<string> OutputFileName { get; }

        /// <summary>
        /// List of file type number one per filename
        /// </summary>
        EventList<string> OutputFileType { get; }

        /// <summary>
        /// Stamps to place on every page of the specified output file type
        /// </summary>
        EventList<StampCore> StampsOnAllPages { get; }

        /// <summary>
        /// When using stamps on all pages this is used to reference the stamps file.
        /// </summary>
        string OutputDir { get; set; }

        /// <summary>
        /// Any configuration values that are not publicly defined can be set into the strings of the JobOptions object
        /// </summary>
        Mirilix.Brewery.JobOptions JobOptions { get; set; }

        /// <summary>
        /// Used when output types support 16 color this is the color depth to use in the output file.
        /// </summary>
        int ColorDepth { get; set; }

        /// <summary>
        /// If true then the output file will be opened by Windows after the conversion and optimization is completed.
        /// </summary>
        bool OpenOutputFileAfter { get; set; }

        /// <summary>
        /// Should the temporary PostScript file be deleted after the job has been converted
        /// </summary>
        bool DeleteTempPS { get; set; }

        /// <summary>
        /// The Dpi to rasterize at - if rasterizing
        /// </summary>
        int Dpi { get; set; }
        /// <summary>
        /// A flag indicating if the PdfDev should be transformed to PDF/A upon producing if possible
        /// </summary>
        bool SaveAsPDFA { get; set; }

        /// <summary>
        /// A list of layout names to extract from the input file, if layouts are supported
        /// </summary>
        EventList<string> Layouts { get; }

        /// <summary>
        /// A string containing the name of the job - shown to the users
        /// </summary>
        string Name { get; }

        /// <summary>
        /// See JobOverwriteChoice enum
        /// </summary>
        int Overwrite { get; set; }

        /// <summary>
        /// Should raster temp files etc be automatically deleted after the job is completed?  
        /// OutputFileName temporary files are handled by the Delete flag and are handled properly after the client is told the Job Completed.
        /// </summary>
        bool Delete { get; set; }

        #endregion Critical Items in UI

		/// <summary>
		/// JobChangeEnum has a matching member for this, LastError, LastException, DatabaseJobId,
		/// Tag and Unfiltered, but none for the properties from ViewOnly onward.
		/// </summary>
		String InterpreterType { get; set; }

        string LastError { get; set; }
		Exception LastException { get; set; }

        long DatabaseJobId { get; set; }

        /// <summary>
        /// Get-only: the implementation fixes the start time and callers cannot reset it.
        /// </summary>
        DateTime StartTime { get; }

		/// <summary>
		/// Get-only list: add temporary file names to it rather than replace it.
		/// </summary>
		EventList<string> TempFileNames { get; }

		/// <summary>
		/// An untyped slot; if the job crosses .NET Remoting, the value must be serializable or a
		/// MarshalByRefObject.
		/// </summary>
		Object Tag { get; set; }
        bool Unfiltered { get; set; }
        bool FilterFromDB { get; set; }

        bool ViewOnly { get; set; }
        string RevuCLIScript { get; set; }

        bool RunScriptOnly { get; set; }

		bool RunScriptNoSave { get; set; }

        bool JobSucceeded { get; set; }

        bool IsRedlineConversion { get; set; }

        #region Event Methods

        /// <summary>
        /// Triggered if an exception occurs while processing the job
        /// </summary>
        event JobExceptionEventHandler ExceptionThrown;

        /// <summary>
        /// Triggered if the job fails
        /// </summary>
        event JobEventHandler JobFailed;

        /// <summary>
        /// Triggered before changes are made to the job
        /// </summary>
        event JobBeforeEventHandler BeforeChange;

        /// <summary>
        /// Triggered after changes are made to the job
        /// </summary>
        event JobAfterEventHandler AfterChange;

        /// <summary>
        /// Triggered just before a converter performs a specific task
        /// </summary>
        /// <remarks>
        /// Stages (in order) consist of Acquisition, Interpretation, Conversion, and Notification
        /// </remarks>
        event JobBeforeStageEventHandler BeforeStageStart;

        /// <summary>
        /// Triggered when a converter finishes a specific task
        /// </summary>
        event JobAfterStageEventHandler AfterStageEnd;

        /// <summary>
        /// Starts a stage
        /// </summary>
        /// <remarks>
        /// Stages (in order) consist of Acquisition, Interpretation, Conversion, and Notification
        /// </remarks>
        /// <param name="stage">The stage to start.</param>
        void StartingStage(JobStageEnum stage);

        /// <summary>
        /// Ends a stage
        /// </summary>
        /// <remarks>
        /// Stages (in order) consist of Acquisition, Interpretation, Conversion, and Notification
        /// </remarks>
        /// <param name="stage">The stage to end.</param>
        void EndingStage(JobStageEnum stage);

        /// <summary>
        /// Ends a job after an exception has been thrown
        /// </summary>
        /// <param name="e">The exception</param>
        void FailedJob(Exception e);

        /// <summary>
        /// Ends a job that has failed
        /// </summary>
        void FailedJob();

        #endregion

        /// <summary>
        /// Writes the job into a DataHash
        /// </summary>
        /// <param name="dh">ToDataHash destination</param>
        void ToDataHash(DataHash dh);

        /// <summary>
        /// Reads the job from a DataHash
        /// </summary>
        /// <param name="dh">FromDataHash source</param>
        void FromDataHash(DataHash dh);
    }

    /// <summary>
    /// Marks the job type in a object database.  Not currently used.
    /// </summary>
    public enum JobType
    {
        /// <summary>
        /// Zero, so an unset JobType reads as Invalid.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Used by the coolinclude for the "Watched Folders"
        /// </summary>
        WatchedFolders = 1,

        /// <summary>
        /// Used by the coolinclude to support remote procedure calls;  A UI is defined to list the machine name to talk to via .net remoting.
        /// </summary>
        Api = 2,
        
        /// <summary>
        /// Used to support App Redirector functionality;  This is a monitor within BBC that awaits a handshake from a print driver to create a new job.
        /// </summary>
        NetPrinter = 3
    }
}
