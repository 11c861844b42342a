using System;
using System.Diagnostics;
using System.Linq;
using Mirilix.Brewery;
using SelviDex;

namespace Mirilix.Converters
{
    /// <summary>
    /// A SingleConversion represents one input of one print job and all of the settings for the conversion.
    /// This is a subjob of the main Job object.  A job can contain multiple subjobs.
    /// </summary>
    public class SingleConversion : MarshalByRefObject, ISubJob
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="parent">The Job that is holding this SingleConversion</param>
        public SingleConversion(IJob parent)
        {
            // As a MarshalByRefObject this instance is reached through a proxy under .NET
            // Remoting, so property writes from another process land here and raise their events
            // here.
            m_oParent = parent;
            // Stamps and SetList are created once and exposed get-only, so a reference taken to
            // either list stays the live list for the whole life of the subjob.
            m_oStamps = new EventList<StampCore>();
            m_oSetList = new EventList<SetStruct>();
            // None marks a blend mode that has not been set; the JobOptions setter copies any
            // other value into newly assigned options.
            m_oBlendMode = BlendModeEnumCore.None;
        }

        #region Public Properties

        /// <summary>
        /// The Job that is holding this SingleConversion
        /// </summary>
        public IJob Parent
        {
            get { return m_oParent; }
            // Reassigning the parent raises no change events.
            set { m_oParent = value; }
        }

        /// <summary>
        /// Name of the original input file on disk - of the original conversion request
        /// </summary>
        public string OriginalFileName
        {
            get { return m_sOriginalFileName; }
            // Every tracked setter runs in the same order: BeforeChange handlers, then the
            // assignment, then AfterChange handlers. BeforeChange handlers therefore read the old
            // value and AfterChange handlers the new one. The assignment happens whatever
            // BeforeChange returns.
            set { OnBeforeChange(SubJobChangeEnum.OriginalFileName); m_sOriginalFileName = value; OnAfterChange(SubJobChangeEnum.OriginalFileName); }
        }

        /// <summary>
        /// Name of the input file on disk that is being interpreted by a converter
        /// </summary>
        public string InputFileName
        {
            get { return m_sInputFileName; }
            set { OnBeforeChange(SubJobChangeEnum.InputFileName); m_sInputFileName = value; OnAfterChange(SubJobChangeEnum.InputFileName); }
        }

        /// <summary>
        /// The converter uses the input file type to select the proper interepreter
        /// </summary>
        public string InputFileType
        {
            // Derived on every read, not stored. For "C:\in\plan.pdf" this yields ".pdf" with its
            // dot; a name with no extension gives an empty string and a null name gives null.
            // Invalid path characters make it throw.
            get { return System.IO.Path.GetExtension(InputFileName); }
        }

        /// <summary>
        /// The list of stamps to apply to the input file while interpreting the file
        /// </summary>
        public EventList<StampCore> Stamps
        {
            get { return m_oStamps; }
        }

        /// <summary>
        /// Name of the application that created the input file - for trapping print job input
        /// </summary>
        public string ExeName
        {
            get { return m_sExeName; }
            set { OnBeforeChange(SubJobChangeEnum.InputFileName); m_sExeName = value; OnAfterChange(SubJobChangeEnum.InputFileName); }
        }

        /// <summary>
        /// The title of the application that created the input file - for trapping print job input
        /// </summary>
        public string ApplicationTitle
        {
            get { return m_sApplicationTitle; }
            set { OnBeforeChange(SubJobChangeEnum.ApplicationTitle); m_sApplicationTitle = value; OnAfterChange(SubJobChangeEnum.ApplicationTitle); }
        }

        /// <summary>
        /// The window handle of application that created the input file - for trapping print job input
        /// </summary>
        public IntPtr ApplicationHwnd
        {
            get { return m_oApplicationHwnd; }
            set { OnBeforeChange(SubJobChangeEnum.ApplicationHwnd); m_oApplicationHwnd = value; OnAfterChange(SubJobChangeEnum.ApplicationHwnd); }
        }

        /// <summary>
        /// The process of application that created the input file - for trapping print job input
        /// </summary>
        public Process ApplicationProcess
        {
            get { return m_oApplicationProcess; }
            // Held by reference only; the Process object is not disposed here, so whoever assigned
            // it keeps ownership.
            set { OnBeforeChange(SubJobChangeEnum.ApplicationProcess); m_oApplicationProcess = value; OnAfterChange(SubJobChangeEnum.ApplicationProcess); }
        }

        /// <summary>
        /// The JobOptions hashtable to configure the converter for this input.  For print jobs this is often a named jobOptions used
        /// to define the print job settings to use while interpreting the input.  Jobs from other sources, like a bpm, will use 
        /// this hashtable to configure the output preferences of the converter while interpreting the input.
        /// </summary>
        public JobOptions JobOptions
        {
            get { return m_oJobOptions; }
            // The pending blend mode is copied in before AfterChange fires, so handlers see it
            // already applied. Example: BlendMode set to Multiply while JobOptions was null, then
            // options assigned, so the new options read Multiply. If the pending value is None,
            // the options keep their own mode. Assigning null leaves the pending value in place.
            set { OnBeforeChange(SubJobChangeEnum.JobOptions); m_oJobOptions = value; if (m_oJobOptions != null && m_oBlendMode != BlendModeEnumCore.None) { JobOptions.BlendMode = (Mirilix.Brewery.PDFMark.ApBlendModeEnum)m_oBlendMode; } OnAfterChange(SubJobChangeEnum.JobOptions); }
        }

        /// <summary>
        /// The requested named jobOptions application for use by the converter 
        /// </summary>
        public string JobOptionsApp
        {
            // Written only by SetJobOptions.
            get { return m_sJobOptionsApp; }
        }

        /// <summary>
        /// The requested named jobOptions apply for use by the converter 
        /// </summary>
        public string JobOptionsName
        {
            get { return m_sJobOptions; }
        }

        /// <summary>
        /// Should the LineMergePlugin be used later in this conversion
        /// </summary>
        public bool LineMergeOn
        {
            get { return m_bLineMergeOn; }
            // Plain field: setting it raises no change events.
            set { m_bLineMergeOn = value; }
        }

        /// <summary>
        /// Convenience method to set the named jobOptions for the subjob
        /// </summary>
        /// <param name="pAppName">The name of the application to use when retrieving job options</param>
        /// <param name="pJobOptions">The name of the named job options to retrieve</param>
        public void SetJobOptions(string pAppName, string pJobOptions)
        {
            // Only records the two names; JobOptions is left unchanged and no change events are
            // raised.
            m_sJobOptionsApp = pAppName;
            m_sJobOptions = pJobOptions;
        }

        /// <summary>
        /// The blend mode as defined in the jobOptions;  If not stored in the jobOptions you can set it here
        /// </summary>
        public BlendModeEnumCore BlendMode
        {
            // While JobOptions is null the local field is read; once options are assigned, only
            // the options are read.
            get { if (JobOptions == null) return m_oBlendMode; else return (BlendModeEnumCore)JobOptions.BlendMode; }
            // Writes go to the options when they exist, so the local field keeps its earlier
            // value. If JobOptions is later set to null, BlendMode reads that earlier value again.
            // No change event is raised here.
            set { if (JobOptions == null) m_oBlendMode = value; else JobOptions.BlendMode = (Mirilix.Brewery.PDFMark.ApBlendModeEnum)value; }
        }

        /// <summary>
        /// Additional jobOptions in the form of sets
        /// </summary>
        public EventList<SetStruct> SetList
        {
            get { return m_oSetList; }
        }

        /// <summary>
        /// The page size specified for the input
        /// </summary>
        public string PageSize
        {
            get { return m_sPageSize; }
            set { OnBeforeChange(SubJobChangeEnum.PageSize); m_sPageSize = value; OnAfterChange(SubJobChangeEnum.PageSize); }
        }

        /// <summary>
        /// The page orientation specified for the input
        /// </summary>
        public string Orientation
        {
            get { return m_sOrientation; }
            set { OnBeforeChange(SubJobChangeEnum.Orientation); m_sOrientation = value; OnAfterChange(SubJobChangeEnum.Orientation); }
        }

        /// <summary>
        /// The scale to use for the converter when processing the input
        /// </summary>
        public string Scale
        {
            get { return m_sScale; }
            set { OnBeforeChange(SubJobChangeEnum.Scale); m_sScale = value; OnAfterChange(SubJobChangeEnum.Scale); }
        }

        /// <summary>
        /// Should the output file contain the bookmarks from the input file by transferring them to the output file
        /// </summary>
        public bool TransferBookmarks
        {
            get { return m_bTransferBookmarks; }
            set { OnBeforeChange(SubJobChangeEnum.TransferBookmarks); m_bTransferBookmarks = value; OnAfterChange(SubJobChangeEnum.TransferBookmarks); }
        }

        /// <summary>
        /// Should the output file contain the modified hyperlinks from the input file by transferring them to the output file
        /// </summary>
        public bool TransferHyperlinks
        {
            get { return m_bTransferHyperlinks; }
            set { OnBeforeChange(SubJobChangeEnum.TransferHyperlinks); m_bTransferHyperlinks = value; OnAfterChange(SubJobChangeEnum.TransferHyperlinks); }
        }

        /// <summary>
        /// Should the output file contain the metadata properties from the input file by transferring them to the output file
        /// </summary>
        public bool TransferFileProperties
        {
            get { return m_bTransferFileProperties; }
            set { OnBeforeChange(SubJobChangeEnum.TransferFileProperties); m_bTransferFileProperties = value; OnAfterChange(SubJobChangeEnum.TransferFileProperties); }
        }

        /// <summary>
        /// Untyped variable
        /// </summary>
        public object Tag
        {
            get { return m_oTag; }
            // When this object is reached through .NET Remoting, the value must be serializable or
            // a MarshalByRefObject to be returned to the caller.
            set { OnBeforeChange(SubJobChangeEnum.Tag); m_oTag = value; OnAfterChange(SubJobChangeEnum.Tag); }
        }

        /// <summary>
        /// A string used for error messages or other converter feedback
        /// </summary>
        public string Message
        {
            get { return m_sMessage; }
            set { OnBeforeChange(SubJobChangeEnum.Message); m_sMessage = value; OnAfterChange(SubJobChangeEnum.Message); }
        }

        #endregion //Public Properties

        #region Private Fields

        private bool m_bTransferBookmarks;
        private bool m_bTransferFileProperties;
        private bool m_bTransferHyperlinks;

        private IntPtr m_oApplicationHwnd;
        private Process m_oApplicationProcess;
        private EventList<SetStruct> m_oSetList;
        private EventList<StampCore> m_oStamps;
        private Object m_oTag;
        private string m_sApplicationTitle;
        private string m_sExeName;
        private string m_sInputFileName;
        private JobOptions m_oJobOptions;
        private string m_sJobOptionsApp;
        private string m_sJobOptions;
        private bool m_bLineMergeOn;
        private BlendModeEnumCore m_oBlendMode;
        private string m_sMessage;
        private string m_sOrientation;
        private string m_sOriginalFileName;
        private string m_sPageSize;
        private string m_sScale;
        private IJob m_oParent;

        #endregion

        #region ISubJob Members

        /// <summary>
        /// Triggered before changes are made to the subjob
        /// </summary>
        public event SubJobBeforeEventHandler BeforeChange;

        /// <summary>
        /// Triggered after changes are made to the subjob
        /// </summary>
        public event SubJobAfterEventHandler AfterChange;

        /// <summary>
        /// Triggered just before a converter performs a specific task
        /// </summary>
        public event JobBeforeStageEventHandler BeforeStageStart;

        /// <summary>
        /// Triggered when a converter finishes a specific task
        /// </summary>
        public event JobAfterStageEventHandler AfterStageEnd;

        /// <summary>
        /// The parent job's ExceptionThrown: a conversion's exceptions are raised on its job.
        /// </summary>
        public event JobExceptionEventHandler ExceptionThrown
        {
            add { m_oParent.ExceptionThrown += value; }
            remove { m_oParent.ExceptionThrown -= value; }
        }

        /// <summary>
        /// Starts the conversion
        /// </summary>
        public void StartingConversion()
        {
            // Handlers get the parent job, not this subjob, with the stage fixed at Conversion.
            // Their boolean result is not passed back to the caller.
            if (BeforeStageStart != null)
                BeforeStageStart(m_oParent, JobStageEnum.Conversion);
        }
        /// <summary>
        /// Ends the conversion
        /// </summary>
        public void EndingConversion()
        {
            // Pairs with StartingConversion; handlers again receive the parent job.
            if (AfterStageEnd != null)
                AfterStageEnd(m_oParent, JobStageEnum.Conversion);
        }

        #endregion //End of ISubJob members

        #region Event Methods


        private bool OnBeforeChange(SubJobChangeEnum change)
        {
            // True when no handler is attached. With several handlers attached, the multicast call
            // yields only the last handler's result.
            return BeforeChange == null || BeforeChange(m_oParent, this, change);
        }
        private void OnAfterChange(SubJobChangeEnum change)
        {
            if (AfterChange != null)
                AfterChange(m_oParent, this, change);
        }


        #endregion

        #region ISubJob Settings


        /// <summary>
        /// These settings are plain auto-properties: they raise no change events, SubJobChangeEnum
        /// has no members for them, and all start at false or zero.
        /// </summary>
        public bool PostProcessingEnabled
        {
            get;
            set;
        }

        public int PDFVersionType
        {
            get;
            set;
        }

        public bool ProcessWipeouts
        {
            get;
            set;
        }

        public bool FixStripedImages
        {
            get;
            set;
        }

        public bool CombineAdjacentImages
        {
            get;
            set;
        }

        public bool OptimizeSolidColorImage
        {
            get;
            set;
        }

        public bool RemoveTextClipping
        {
            get;
            set;
        }

        public bool SimplifyClippingPaths
        {
            get;
            set;
        }

        #endregion
    }
}
