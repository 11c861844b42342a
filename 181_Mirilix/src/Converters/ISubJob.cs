using System;
using Mirilix.Brewery;
using System.Diagnostics;

namespace Mirilix.Converters
{
    /// <summary>
    /// Identifies the subjob property that is changing
    /// </summary>
    public enum SubJobChangeEnum
    {
        /// <summary>
        /// Values are implicit from 0 in this order, ApplicationHwnd 0 through TransferHyperlinks
        /// 14. Inserting a member renumbers every later one, which changes any value stored as an
        /// integer.
        /// </summary>
        ApplicationHwnd,

        ApplicationProcess,
        
        ApplicationTitle,
        
        /// <summary>
        /// No SingleConversion setter raises this member.
        /// </summary>
        ColorDepth,
        
        /// <summary>
        /// InputFileType is derived from InputFileName and has no member of its own, so a change
        /// reported here also changes the file type.
        /// </summary>
        InputFileName,
        
        /// <summary>
        /// Raised around the whole JobOptions assignment, and AfterChange comes after any pending
        /// blend mode has been copied in. Setting BlendMode directly raises nothing, even though it
        /// writes into the options.
        /// </summary>
        JobOptions,
        
        Message,
        
        Orientation,
        
        OriginalFileName,
        
        PageSize,
        
        Scale,
        
        /// <summary>
        /// Covers the subjob's Tag only; JobChangeEnum has its own Tag member for the job.
        /// </summary>
        Tag,
        
        TransferBookmarks,
        
        TransferFileProperties,
        
        /// <summary>
        /// Properties with no member here raise no change events from SingleConversion: Parent,
        /// LineMergeOn, BlendMode, the post-processing settings and the names written by
        /// SetJobOptions.
        /// </summary>
        TransferHyperlinks
    }

    /// <summary>
    /// Triggered right before a ISubJob property changes
    /// </summary>
    /// <param name="job">The parent job object</param>
    /// <param name="subjob">The ISubJob being changed</param>
    /// <param name="change">The property being changed</param>
    public delegate Boolean SubJobBeforeEventHandler(IJob job, ISubJob subjob, SubJobChangeEnum change);

    /// <summary>
    /// Triggered right after a ISubJob property changes
    /// </summary>
    /// <param name="job">The parent job object</param>
    /// <param name="subjob">The ISubJob being changed</param>
    /// <param name="change">The property being changed</param>
    public delegate void SubJobAfterEventHandler(IJob job, ISubJob subjob, SubJobChangeEnum change);

    /// <summary>
    /// A SubJob represents one conversion request for the job.  A job can contain multiple subjobs.
    /// This idea was added to allow the print queue conversions to handle conjoined business cards.
    /// A single job is created from the print driver, but the single job represents two conversions of
    /// data.  For example a business card that is sent with front and back requires two input files to 
    /// successfully convert, where as a business card without conjoined labels will only need one file;
    /// The sub jobs collection can contain two jobs using instances of a converter that support conjoined 
    /// pages, and a single instance of a converter that does not support conjoined pages.  This structure
    /// also allowed the Job Options to be split like that to support method, media, and color selection for
    /// conjoined business cards.
    /// 
    /// More than one subjob will also be created from the print driver to handle more than two requested
    /// formats.  If the job is to produce an image and a pdf then only one converter instance is called by
    /// more than once with the successive conversion requests organized into the subjobs of the master job.
    /// </summary>
    public interface ISubJob
    {
		#region Public Properties

        /// <summary>
        /// Name of the original input file on disk - of the original conversion request
        /// </summary>
		String OriginalFileName { get; set; }

        /// <summary>
        /// Name of the input file on disk that is being interpreted by a converter
        /// </summary>
		String InputFileName { get; set; }

        /// <summary>
        /// The converter uses the input file type to select the proper interepreter
        /// </summary>
		String InputFileType { get; }

        /// <summary>
        /// The list of stamps to apply to the input file while interpreting the file
        /// </summary>
		EventList<StampCore> Stamps { get; }

        /// <summary>
        /// Name of the application that created the input file - for trapping print job input
        /// </summary>
		String ExeName { get; set; }

        /// <summary>
        /// The title of the application that created the input file - for trapping print job input
        /// </summary>
		String ApplicationTitle { get; set; }

        /// <summary>
        /// The window handle of application that created the input file - for trapping print job input
        /// </summary>
		IntPtr ApplicationHwnd { get; set; }

        /// <summary>
        /// The process of application that created the input file - for trapping print job input
        /// </summary>
		Process ApplicationProcess { get; set; }

        /// <summary>
        /// The JobOptions hashtable to configure the converter for this input.  For print jobs this is often a named jobOptions used
        /// to define the print job settings to use while interpreting the input.  Jobs from other sources, like a bpm, will use 
        /// this hashtable to configure the output preferences of the converter while interpreting the input.
        /// </summary>
		JobOptions JobOptions { get; set; }

        /// <summary>
        /// Convenience method to set the named jobOptions for the subjob
        /// </summary>
        /// <param name="pAppName">The name of the application to use when retrieving job options</param>
        /// <param name="pJobOptions">The name of the named job options to retrieve</param>
        void SetJobOptions(String pAppName, String pJobOptions);

        /// <summary>
        /// The requested named jobOptions application for use by the converter 
        /// </summary>
		String JobOptionsApp { get; }

        /// <summary>
        /// The requested named jobOptions apply for use by the converter 
        /// </summary>
		String JobOptionsName { get; }

        /// <summary>
        /// Should the post-processing in the DpcToPs be enabled.
        /// </summary>
        bool PostProcessingEnabled { get; set; }

        /// <summary>
        /// PDF version type to be used in the output file.
        /// </summary>
        int PDFVersionType { get; set; }

        /// <summary>
        /// Process Wipeouts as much as possible
        /// </summary>
        bool ProcessWipeouts { get; set; }
        
        /// <summary>
        /// Fix Striped images
        /// </summary>
        bool FixStripedImages { get; set; }
        
        /// <summary>
        /// Combine Adjacent Images
        /// </summary>
        bool CombineAdjacentImages { get; set; }

        /// <summary>
        /// Optimize Solid Color Image
        /// </summary>
        bool OptimizeSolidColorImage { get; set; }
        
        /// <summary>
        /// Remove Text Clipping
        /// </summary>
        bool RemoveTextClipping { get; set; }
        
        /// <summary>
        /// Simplify Clipping Paths
        /// </summary>
        bool SimplifyClippingPaths { get; set; }

        /// <summary>
        /// Additional jobOptions in the form of override blend mode
        /// </summary>
        BlendModeEnumCore BlendMode { get; set; }

        /// <summary>
        /// Additional jobOptions in the form of sets
        /// </summary>
		EventList<SetStruct> SetList { get; }

        /// <summary>
        /// The page size specified for the input
        /// </summary>
		String PageSize { get; set; }

        /// <summary>
        /// The page orientation specified for the input
        /// </summary>
		String Orientation { get; set; }

        /// <summary>
        /// The scale to use for the converter when processing the input
        /// </summary>
		String Scale { get; set; }

        /// <summary>
        /// Should the output file contain the bookmarks from the input file by transferring them to the output file
        /// </summary>
		Boolean TransferBookmarks { get; set; }

        /// <summary>
        /// Should the output file contain the modified hyperlinks from the input file by transferring them to the output file
        /// </summary>
		Boolean TransferHyperlinks { get; set; }

        /// <summary>
        /// Should the output file contain the metadata properties from the input file by transferring them to the output file
        /// </summary>
		Boolean TransferFileProperties { get; set; }

        /// <summary>
        /// Untyped variable
        /// </summary>
		Object Tag { get; set; }

        /// <summary>
        /// A string used for error messages or other converter feedback
        /// </summary>
		String Message { get; set; }
		#endregion

        #region Event Methods

        /// <summary>
        /// Triggered before changes are made to the job
        /// </summary>
		event SubJobBeforeEventHandler BeforeChange;

        /// <summary>
        /// Triggered after changes are made to the job
        /// </summary>
        event SubJobAfterEventHandler AfterChange;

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
        /// Triggered when the conversion throws: the exceptions are raised on the sub-job's job
        /// </summary>
        event JobExceptionEventHandler ExceptionThrown;

        /// <summary>
        /// Starts the conversion
        /// </summary>
		void StartingConversion();

        /// <summary>
        /// Ends the conversion
        /// </summary>
        void EndingConversion();

		#endregion
    }
}
