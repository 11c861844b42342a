/*
 * Holds the settings and state of one conversion job: output file names and directory, image and
 * PDF options, script, deletion and viewing flags, and error details. Most setters wrap the
 * assignment between OnBeforeChange and OnAfterChange, so listeners learn which JobChangeEnum
 * property changed; a few plain flags skip this. Dpi is kept in a local field until a JobOptions
 * object is attached, and is then read and written through it. ToDataHash and FromDataHash copy
 * the output file type, color depth and option values to and from a SelviDex.DataHash. The stage
 * and failure methods only raise events for the code driving the job.
 */
using System;
using Mirilix.Brewery.PDFMark;
using Mirilix.Brewery;
using Mirilix.Core.Utilities;
using System.ComponentModel;
using System.IO;
using Mirilix.Core.Brand.SKModel;
using Mirilix.Core.Brand.JobController;
using Mirilix.Core.Brand.Utilities;
using Mirilix.Core.Brand.API;
using Mirilix.Core.Logger;
using Mirilix.Core.Brand.API.InfoCenter;
using Brand = Mirilix.Core.Brand.Brand;

namespace Mirilix.Converters
{
    /// <summary>
    /// Marked serializable and derived from MarshalByRefObject; the fields tagged NonSerialized
    /// below, the last exception and the tag, are left out when an instance is serialized, so they
    /// hold null in a deserialized copy.
    /// </summary>
    [Serializable]
    public class ConversionJob : MarshalByRefObject, IJob
    {
        /// <summary>
        /// BeforeChange and AfterChange carry a JobChangeEnum naming the property, and the stage
        /// events carry a JobStageEnum. ExceptionThrown is raised by FailedJob(Exception) and
        /// OnException, and JobFailed by FailedJob().
        /// </summary>
        public event JobExceptionEventHandler ExceptionThrown;
        public event JobBeforeEventHandler BeforeChange;
        public event JobAfterEventHandler AfterChange;
        public event JobBeforeStageEventHandler BeforeStageStart;
        public event JobAfterStageEventHandler AfterStageEnd;
        public event JobEventHandler JobFailed;
        private EventList<StampCore> m_oStampsOnAllPages;
        private EventList<ISubJob> m_oSubJobs;
        private EventList<string> m_oOutputFileName;
        private EventList<string> m_oTempFileNames;
        private EventList<string> m_oLayouts;
        private string m_sOutputDir, m_sName;
        private string m_sInterpreterType;
        private string m_sLastError;
        private string m_sRevuCLIScript;
        private bool m_bDelete, m_bDeleteTempPS, m_bOpenOutputFileAfter,
            m_bUnfiltered, m_bFilterFromDB, m_bViewOnly, m_bRunScriptOnly, m_bRunScriptNoSave, m_bJobSucceeded,
            m_bIsRedlineConversion;
        /// <summary>
        /// m_iDpi is used only while JobOptions is null; zero here means no resolution has been
        /// set, so the JobOptions setter leaves the options' own resolution alone.
        /// </summary>
        private int m_iColorDepth, m_iOverwrite, m_iDpi;
        private long m_lDatabaseJobId;
        private JobOptions m_oJobOptions;
        [NonSerialized]
        private Exception m_oLastException;
        /// <summary>
        /// Taken once from the local clock in the constructor and exposed read-only through
        /// StartTime.
        /// </summary>
        private DateTime m_oStartTime;

        [NonSerialized]
        private Object m_oTag;

        /// <summary>
        /// Creates every list up front, so the list properties return null only if OutputFileName
        /// is later assigned null. The job starts unnamed, not succeeded, not view-only and set to
        /// open its output afterwards.
        /// </summary>
        public ConversionJob()
        {
            m_oOutputFileName = new EventList<string>();
            m_oStampsOnAllPages = new EventList<StampCore>();
            m_oLayouts = new EventList<string>();
            m_oStartTime = DateTime.Now;
            m_oSubJobs = new EventList<ISubJob>();
            m_oTempFileNames = new EventList<string>();

            m_sName = "";
            m_bOpenOutputFileAfter = true;
            m_bViewOnly = false;

            m_bJobSucceeded = false;
        }

        [DefaultValue(JobType.Invalid)]
        public JobType Type { get; set; }
        public bool SaveAsPDFA { get; set; }

        /// <summary>
        /// The setter swaps in a different list object without raising a change event; code holding
        /// the old list keeps the old one.
        /// </summary>
        public EventList<string> OutputFileName
        {
            get { return m_oOutputFileName; }
            set { m_oOutputFileName = value; }
        }

        /// <summary>
        /// Builds a fresh list on each read, holding the extension of each output name with the dot
        /// included and in the same order. For example "out\a.pdf" gives ".pdf", and a name without
        /// an extension gives an empty string. Changes to the returned list do not reach
        /// OutputFileName.
        /// </summary>
        public EventList<string> OutputFileType
        {
            get
            {
                EventList<string> list = new EventList<string>();
                foreach (string item in OutputFileName)
                    list.Add(Path.GetExtension(item));
                return list;
            }
        }

        public EventList<StampCore> StampsOnAllPages
        {
            get { return m_oStampsOnAllPages; }
        }

        public String OutputDir
        {
            get
            {
                return m_sOutputDir;
            }
            // The value is assigned whatever OnBeforeChange returns, so a BeforeChange handler is
            // told about the change but cannot stop it; every setter built this way behaves the
            // same.
            set
            {
                OnBeforeChange(JobChangeEnum.OutputDir);
                m_sOutputDir = value;
                OnAfterChange(JobChangeEnum.OutputDir);
            }
        }

        /// <summary>
        /// Attaching options carries over a Dpi set earlier: with Dpi 300 set while JobOptions was
        /// null, assigning options sets their ImageResolution to 300. A zero m_iDpi leaves the
        /// options' resolution as it was. No change event is raised.
        /// </summary>
        public JobOptions JobOptions
        {
            get { return m_oJobOptions; }
            set
            {
                m_oJobOptions = value;
                if (m_oJobOptions != null && m_iDpi != 0)
                    m_oJobOptions.ImageResolution = m_iDpi;
            }
        }

        public int ColorDepth
        {
            get
            {
                return m_iColorDepth;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.ColorDepth);
                m_iColorDepth = value;
                OnAfterChange(JobChangeEnum.ColorDepth);
            }
        }

        public bool OpenOutputFileAfter
        {
            get
            {
                return m_bOpenOutputFileAfter;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.OpenOutputFileAfter);
                m_bOpenOutputFileAfter = value;
                OnAfterChange(JobChangeEnum.OpenOutputFileAfter);
            }
        }

        public bool DeleteTempPS
        {
            get
            {
                return m_bDeleteTempPS;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.DeleteTempPS);
                m_bDeleteTempPS = value;
                OnAfterChange(JobChangeEnum.DeleteTempPS);
            }
        }

        public EventList<string> Layouts
        {
            get { return m_oLayouts; }
        }

        /// <summary>
        /// Read-only here; SetName changes it without raising BeforeChange or AfterChange.
        /// </summary>
        public String Name
        {
            get { return m_sName; }
        }

        public void SetName(String pName)
        {
            m_sName = pName;
        }

        public int Overwrite
        {
            get
            {
                return m_iOverwrite;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.Overwrite);
                m_iOverwrite = value;
                OnAfterChange(JobChangeEnum.Overwrite);
            }
        }

        /// <summary>
        /// Routes to JobOptions.ImageResolution once options exist and to m_iDpi otherwise, without
        /// change events. If JobOptions is later set back to null, the getter returns the value
        /// last stored in m_iDpi, not the options' resolution.
        /// </summary>
        public int Dpi
        {
            get
            {
                if (JobOptions == null)
                    return m_iDpi;
                else
                    return JobOptions.ImageResolution;
            }
            set
            {
                if (JobOptions == null)
                    m_iDpi = value;
                else
                    JobOptions.ImageResolution = value;
            }
        }

        public bool Delete
        {
            get
            {
                return m_bDelete;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.Delete);
                m_bDelete = value;
                OnAfterChange(JobChangeEnum.Delete);
            }
        }

        public String InterpreterType
        {
            get
            {
                return m_sInterpreterType;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.InterpreterType);
                m_sInterpreterType = value;
                OnAfterChange(JobChangeEnum.InterpreterType);
            }
        }

        public String LastError
        {
            get
            {
                return m_sLastError;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.LastError);
                m_sLastError = value;
                OnAfterChange(JobChangeEnum.LastError);
            }
        }

        public Exception LastException
        {
            get
            {
                return m_oLastException;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.LastException);
                m_oLastException = value;
                OnAfterChange(JobChangeEnum.LastException);
            }
        }

        public long DatabaseJobId
        {
            get
            {
                return m_lDatabaseJobId;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.DatabaseJobId);
                m_lDatabaseJobId = value;
                OnAfterChange(JobChangeEnum.DatabaseJobId);
            }
        }

        public DateTime StartTime
        {
            get
            {
                return m_oStartTime;
            }
        }

        public EventList<string> TempFileNames
        {
            get
            {
                return m_oTempFileNames;
            }
        }

        public Object Tag
        {
            get
            {
                return m_oTag;
            }
            set
            {
                OnBeforeChange(JobChangeEnum.Tag);
                m_oTag = value;
                OnAfterChange(JobChangeEnum.Tag);
            }
        }

        public bool Unfiltered
        {
            get { return m_bUnfiltered; }
            set
            {
                OnBeforeChange(JobChangeEnum.Unfiltered);
                m_bUnfiltered = value;
                OnAfterChange(JobChangeEnum.Unfiltered);
            }
        }

        /// <summary>
        /// From here down, the setters assign directly and raise no BeforeChange or AfterChange
        /// events.
        /// </summary>
        public bool FilterFromDB
        {
            get { return m_bFilterFromDB; }
            set { m_bFilterFromDB = value; }
        }

        public bool ViewOnly
        {
            get { return m_bViewOnly; }
            set { m_bViewOnly = value; }
        }

        public string RevuCLIScript
        {
            get { return m_sRevuCLIScript; }
            set { m_sRevuCLIScript = value; }
        }

        public bool RunScriptOnly
        {
            get
            {
                return m_bRunScriptOnly;
            }
            set
            {
                m_bRunScriptOnly = value;
            }
        }

        public bool RunScriptNoSave
        {
            get
            {
                return m_bRunScriptNoSave;
            }
            set
            {
                m_bRunScriptNoSave = value;
            }
        }

        /// <summary>
        /// Starts false in the constructor, and nothing in this class sets it to true; FailedJob
        /// leaves it unchanged.
        /// </summary>
        public bool JobSucceeded
        {
            get
            {
                return m_bJobSucceeded;
            }
            set
            {
                m_bJobSucceeded = value;
            }
        }

        public bool IsRedlineConversion
        {
            get
            {
                return m_bIsRedlineConversion;
            }
            set
            {
                m_bIsRedlineConversion = value;
            }
        }

        public EventList<ISubJob> SubJobs
        {
            get
            {
                return m_oSubJobs;
            }
        }

        public void StartingStage(JobStageEnum stage)
        {
            // Raised only when a handler is attached; EndingStage below behaves the same way.
            if (BeforeStageStart != null)
                BeforeStageStart(this, stage);
        }

        public void EndingStage(JobStageEnum stage)
        {
            if (AfterStageEnd != null)
                AfterStageEnd(this, stage);
        }

        #region API serialization


        /// <summary>
        /// An empty file type is written when there are no output file names. The option keys are
        /// written only when JobOptions exists.
        /// </summary>
        public void ToDataHash(SelviDex.DataHash dh)
        {
            // Only the first output file's extension is stored, with its dot. OutputFileType is
            // built twice here, once for the count and once for the item.
            dh.Set("DefaultFileType", OutputFileType.Count > 0 ? OutputFileType[0] : "");
            // These two keys are always written. FromDataHash treats a count above two as a sign
            // that the option keys below are present.
            dh.Set("ColorDepth", ColorDepth);
            if (JobOptions != null)
            {
                dh.Set("ImageCompType", JobOptions.ImageCompression);
                dh.Set("ImageJpegQuality", JobOptions.JpegQuality);
                dh.Set("PDFPostProcess", JobOptions.PDFPostProcess);
                dh.Set("PDFVersion", JobOptions.PostProcessPDFVersion);
                dh.Set("PDFProcessMask", JobOptions.PostProcessProcessMasks);
                dh.Set("PDFFixStripedImageTransparency", JobOptions.PostProcessFixStripedImageTransparency);
                dh.Set("PDFCombineAdjacentImages", JobOptions.PostProcessCombineStripedImages);
                dh.Set("PDFOptimizeSolidImages", JobOptions.PostProcessOptimizeSolidColorImages);
                dh.Set("PDFTextClippingRemove", JobOptions.PostProcessRemoveTextClipping);
                dh.Set("PDFSimplifyClippingPaths", JobOptions.PostProcessSimplifyClippingPaths);
                dh.Set("ImageResDPI", JobOptions.ImageResolution);
                dh.Set("ImageAliadGraphics", JobOptions.ImageAliasingGraphics);
                dh.Set("ImageAliasText", JobOptions.ImageAliasingText);
                dh.Set("LineMergeOn", JobOptions.LineMergeOn);
                dh.Set("LineMergeBlendMode", JobOptions.BlendMode);
                dh.Set("LineMergeAlpha", JobOptions.BlendAlpha);
            }
        }

        public void FromDataHash(SelviDex.DataHash dh)
        {
            //Update output fil extensions.  This will be used to defind what converter/ interpreter will be used downstream
            String type;
            int v;
            // A non-empty type replaces the extension of every output name through the EventList
            // indexer, which raises item-change events and can be cancelled per item. For example,
            // type ".tif" turns "job.pdf" into "job.tif".
            type = dh.GetString("DefaultFileType");
            if (type != "")
            {
                for (int x = 0; x < OutputFileName.Count; ++x)
                    OutputFileName[x] = Path.ChangeExtension(OutputFileName[x], type);
            }

            // Zero is taken as "not given", so a stored color depth of zero leaves the current
            // value.
            v = dh.GetInt("ColorDepth");
            if (v != 0)
                ColorDepth = v;

            // More than two keys means ToDataHash wrote the option block, so a job without options
            // first loads a default set. Assigning it through the property also applies any
            // pending m_iDpi, which the ImageResDPI key below then overwrites.
            if (JobOptions == null && dh.Count > 2)
                JobOptions = JobOptions.Load("Printer Driver", "Standard Document");

            if (JobOptions != null && dh.Count > 2)
            {
                // Unlike JPEG quality, these are assigned even when the key holds zero; they are
                // read only when options were stored.
                JobOptions.ImageCompression = (ConverterImageCompression)dh.GetInt("ImageCompType");
                v = dh.GetInt("ImageJpegQuality");
                if (v != 0)
                    JobOptions.JpegQuality = v;

                JobOptions.ImageResolution = dh.GetInt("ImageResDPI");
                JobOptions.ImageAliasingGraphics = dh.GetInt("ImageAliadGraphics");
                JobOptions.ImageAliasingText = dh.GetInt("ImageAliasText");

                JobOptions.PDFPostProcess = dh.GetBool("PDFPostProcess");
                JobOptions.PostProcessProcessMasks = dh.GetBool("PDFProcessMask");
                JobOptions.PostProcessFixStripedImageTransparency = dh.GetBool("PDFFixStripedImageTransparency");
                JobOptions.PostProcessCombineStripedImages = dh.GetBool("PDFCombineAdjacentImages");
                JobOptions.PostProcessOptimizeSolidColorImages = dh.GetBool("PDFOptimizeSolidImages");
                JobOptions.PostProcessRemoveTextClipping = dh.GetBool("PDFTextClippingRemove");
                JobOptions.PostProcessSimplifyClippingPaths = dh.GetBool("PDFSimplifyClippingPaths");
                JobOptions.PostProcessPDFVersion = (PdfVersionType)dh.GetInt("PDFVersion");

                JobOptions.LineMergeOn = dh.GetBool("LineMergeOn");
                JobOptions.BlendMode = (ApBlendModeEnum)dh.GetInt("LineMergeBlendMode");
                JobOptions.BlendAlpha = dh.GetDouble("LineMergeAlpha");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true when nobody listens; with several handlers, the multicast call yields only
        /// the last handler's result.
        /// </summary>
        private bool OnBeforeChange(JobChangeEnum type)
        {
            return BeforeChange == null || BeforeChange(this, type);
        }

        private void OnAfterChange(JobChangeEnum type)
        {
            if (AfterChange != null)
                AfterChange(this, type);
        }

        private void OnException(Exception e)
        {
            if (ExceptionThrown != null)
                ExceptionThrown(this, e);
        }

        /// <summary>
        /// Reports the exception through ExceptionThrown only; it does not raise JobFailed, store
        /// LastException or change JobSucceeded.
        /// </summary>
        public void FailedJob(Exception e)
        {
            if (ExceptionThrown != null)
                ExceptionThrown(this, e);
        }

        /// <summary>
        /// Raises JobFailed without exception details; LastError and LastException stay as they
        /// were.
        /// </summary>
        public void FailedJob()
        {
            if (JobFailed != null)
                JobFailed(this);
        }

        #endregion Private Methods
    }
}
