using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

using Mirilix.Brewery;
using Mirilix.Brewery.PDFMark;
using Mirilix.Core.Utilities;

namespace Mirilix.Converters
{
	/// <summary class="public">
	/// Details for a conversion operation
	/// </summary>
	[Serializable]
	public class ConversionJob : MarshalByRefObject, IJob
	{
		#region Member Variables
	    private EventList<StampCore> m_oStampsOnAllPages;
		private EventList<ISubJob>  m_oSubJobs;
        private EventList<string> m_oOutputFileName;
		private EventList<string>  m_oTempFileNames;
		private EventList<string>  m_oLayouts;

		private string m_sOutputDir = null;
		private string  m_sName;
		private string m_sInterpreterType;
		private string m_sLastError = null;
		private string m_sRevuCLIScript = null;

		private bool m_bDelete = false;
		private bool m_bDeleteTempPS;
		private bool m_bOpenOutputFileAfter = true;
		private bool m_bUnfiltered = false;
		private bool m_bFilterFromDB = false;
		private bool m_bViewOnly = false;
		private bool m_bRunScriptOnly = false;
		private bool m_bRunScriptNoSave = false;
		private bool m_bJobSucceeded = false;
		private bool m_bIsRedlineConversion;

		private int m_iColorDepth;
		private int m_iOverwrite = 0;
		private int m_iDpi;

		private long  m_lDatabaseJobId = 0;
        private JobOptions m_oJobOptions = null;

        [NonSerialized]
		private Exception	m_oLastException = null;

		private DateTime m_oStartTime;

        [NonSerialized]
		private object		m_oTag = null;
		#endregion

		#region Constructors
        /// <summary class="constructor">
		/// Constructor
		/// </summary>
		public ConversionJob()
		{
			m_oOutputFileName = new EventList<string>();
			m_oStampsOnAllPages = new EventList<StampCore>();
			m_oLayouts = new EventList<string>();
			// Local time of construction; nothing else sets it, so it marks when the job was
			// created, not when conversion began.
			m_oStartTime = DateTime.Now;
			m_oSubJobs   = new EventList<ISubJob>();
			m_oTempFileNames = new EventList<string>();

			m_sName = "";

			m_bOpenOutputFileAfter = true;
			m_bViewOnly = false;
			m_bJobSucceeded = false;
		}
		#endregion

		#region Properties
        /// <summary class="property">
		/// Specifies the type of job
		/// </summary>
		[DefaultValue(JobType.Invalid)]
		public JobType Type { get; set; }

		/// <summary class="property">
        /// Should the resulting PDF content be PDF/A Compliant
		/// </summary>
		public bool SaveAsPDFA { get; set; }

		/// <summary class="property">
		/// The file name the converter shall use for the converted file
		/// </summary>
        public EventList<string> OutputFileName 
        {
            get 
            {
                return m_oOutputFileName;
            }
            set 
            {
                m_oOutputFileName = value;
            }
        }

        /// <summary>
        /// The file type for the converted file
        /// </summary>
        public EventList<string> OutputFileType
        {
            get
            {
                // A new list is built on every read, so adding to or editing it does not change
                // the job. Each entry keeps its leading dot, e.g. "report.pdf" gives ".pdf".
                EventList<string> list = new EventList<string>();

                foreach (string item in OutputFileName)
                {
                    list.Add(Path.GetExtension(item));
                }

                return list;
            }
        }

        /// <summary class="property">
        /// The stamps to apply to the converted file
        /// </summary>
        public EventList<StampCore> StampsOnAllPages
        {
            get
            {
                return m_oStampsOnAllPages;
            }
        }

		/// <summary class="property">
        /// The file output directory of the converted file
		/// </summary>
		public string OutputDir
		{
			get
			{
				return m_sOutputDir;
			}
			set
			{
                // Setters that raise change events call BeforeChange first and AfterChange after
                // the store. The value returned by BeforeChange is not checked, so a handler
                // cannot cancel the change.
                OnBeforeChange(JobChangeEnum.OutputDir);

				m_sOutputDir = value;
                
                OnAfterChange(JobChangeEnum.OutputDir);
			}
		}

		/// <summary class="property">
		/// Conversion quality settings per Mirilix Pdf Setting
		/// </summary>
		public JobOptions JobOptions
		{
			get
			{
				return m_oJobOptions;
			}
			set
			{
				// A DPI set while no options existed is kept in m_iDpi and is copied into the
				// options attached here. Zero means no DPI has been set and leaves the options'
				// resolution alone.
				m_oJobOptions = value;

                //
                // DPI can be overridden by either the application or Converter process
                //
				if (m_oJobOptions != null && m_iDpi != 0)
				{
					m_oJobOptions.ImageResolution = m_iDpi;
				}
			}
		}

		/// <summary class="property">
        /// The color depth utilized when converting
		/// </summary>
		public int ColorDepth
		{
			get
			{
				return m_iColorDepth;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.ColorDepth);

				m_iColorDepth = value;

                this.OnAfterChange(JobChangeEnum.ColorDepth);
			}
		}

		/// <summary class="property">
        /// Should the converted file be opened after conversion 
		/// is complete
		/// </summary>
		public bool OpenOutputFileAfter
		{
			get
			{
				return m_bOpenOutputFileAfter;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.OpenOutputFileAfter);

				m_bOpenOutputFileAfter = value;
				
				this.OnAfterChange(JobChangeEnum.OpenOutputFileAfter);
			}
		}

		/// <summary class="property">
        /// Delete the temporary PostScript file for this job
		/// </summary>
		public bool DeleteTempPS
		{
			get
			{
				return m_bDeleteTempPS;
			}
			set
			{
                this.OnBeforeChange(JobChangeEnum.DeleteTempPS);

				m_bDeleteTempPS = value;

                this.OnAfterChange(JobChangeEnum.DeleteTempPS);
			}
		}

		/// <summary class="property">
        /// The document layouts of the converted file
		/// </summary>
		public EventList<string> Layouts
		{
			get
			{
				return m_oLayouts;
			}
		}

		/// <summary class="property">
        /// The name assigned to the job for referencing
		/// </summary>
		public string Name
		{
			get
			{
				return m_sName;
			}
		}

		/// <summary class="property">
        /// Sets the name of the job that will be used for referencing
		/// </summary>
		/// <param name="pName">The name of the job</param>
		public void SetName(string pName)
		{
			m_sName = pName;
		}
		
		/// <summary class="property">
        /// The action set when overwriting a file
		/// </summary>
		public int Overwrite
		{
			get
			{
				return m_iOverwrite;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.Overwrite);
				
				m_iOverwrite = value;
					
                this.OnAfterChange(JobChangeEnum.Overwrite);
			}
		}

		/// <summary class="property">
        /// The conversion DPI
		/// </summary>
		public int Dpi
		{
			get
			{
				// Without options the value lives in m_iDpi. Once options are attached, reads and
				// writes go to their ImageResolution.
				if (this.JobOptions == null)
					return m_iDpi;

				return this.JobOptions.ImageResolution;
			}
			set
			{
				if (this.JobOptions == null)
				{
					m_iDpi = value;
				}
				else
				{
					this.JobOptions.ImageResolution = value;
				}
			}
		}

		/// <summary class="property">
        /// The changes should be deleted before starting conversion
		/// </summary>
		public bool Delete
		{
			get
			{
				return m_bDelete;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.Delete);

				m_bDelete = value;
				
                this.OnAfterChange(JobChangeEnum.Delete);
			}
		}

		/// <summary class="property">
        /// The interpreter set to be used including interpreter settings
		/// </summary>
		public string InterpreterType
		{
			get
			{
				return m_sInterpreterType;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.InterpreterType);

				m_sInterpreterType = value;
					
                this.OnAfterChange(JobChangeEnum.InterpreterType);
			}
		}

		/// <summary class="property">
        /// The last plugin specific error message returned from the job
		/// </summary>
		public string LastError
		{
			get
			{
				return m_sLastError;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.LastError);

				m_sLastError = value;
					
                this.OnAfterChange(JobChangeEnum.LastError);
			}
		}

		/// <summary class="property">
        /// The last .NET exception returned from the job
		/// </summary>
		public Exception LastException
		{
			get
			{
				return m_oLastException;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.LastException);

				m_oLastException = value;

                this.OnAfterChange(JobChangeEnum.LastException);
			}
		}

		/// <summary class="property">
        /// The ID of the current job in the database
		/// </summary>
		public long DatabaseJobId
		{
			get
			{
				return m_lDatabaseJobId;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.DatabaseJobId);

				m_lDatabaseJobId = value;
					
                this.OnAfterChange(JobChangeEnum.DatabaseJobId);
			}
		}

		/// <summary class="property">
        /// The DateTime when the job was created
		/// </summary>
		public DateTime StartTime
		{
			get
			{
				return m_oStartTime;
			}
		}

		/// <summary class="property">
        /// File names to keep track of temporary files
		/// </summary>
		public EventList<string> TempFileNames
		{
			get
			{
				return m_oTempFileNames;
			}
		}

		/// <summary class="property">
        /// User landable object
		/// </summary>
		public object Tag
		{
			get
			{
				return m_oTag;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.Tag);

				m_oTag = value;

                this.OnAfterChange(JobChangeEnum.Tag);
			}
		}

		/// <summary class="property">
        /// Indicates if the file should be converted unfiltered 
		/// </summary>
		public bool Unfiltered
		{
			get
			{
				return m_bUnfiltered;
			}
			set
			{
				this.OnBeforeChange(JobChangeEnum.Unfiltered);

				m_bUnfiltered = value;

				this.OnAfterChange(JobChangeEnum.Unfiltered);
			}
		}

		/// <summary class="property">
        /// Work around to get to the database from the job object
		/// </summary>
		public bool FilterFromDB
		{
			get
			{
				return m_bFilterFromDB;
			}
			set
			{
				// FilterFromDB and the flags after it are stored without raising BeforeChange or
				// AfterChange, unlike the properties above.
				m_bFilterFromDB = value;
			}
		}

		public bool ViewOnly
		{
			get
			{
				return m_bViewOnly;
			}
			set
			{
				m_bViewOnly = value;
			}
		}

		/// <summary class="property">
		/// RevuCLI javascript path
		/// </summary>
		public string RevuCLIScript
		{
			get
			{
				return m_sRevuCLIScript;
			}
			set
			{
				m_sRevuCLIScript = value;
			}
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

		/// <summary class="property">
		/// Indicates if the conversion is a markup or raster conversion
		/// </summary>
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

		/// <summary class="property">
		/// SubJob Collection
		/// </summary>
		public EventList<ISubJob> SubJobs
		{
			get { return m_oSubJobs; }
		}

		#endregion

		#region Events
        
		#region Global Events

        /// <summary class="event">
        /// Exception event for a converter process
        /// </summary>
		public event JobExceptionEventHandler ExceptionThrown;

        /// <summary class="event">
        /// Before a the job indicates that a change has been made to the job
        /// </summary>
        public event JobBeforeEventHandler BeforeChange;

        /// <summary class="event">
        /// Indicates that the job has been modified
        /// </summary>
        public event JobAfterEventHandler AfterChange;
		#endregion

		#region Stage Events

        /// <summary class="event">
        /// Event fired before a given stage has been started
        /// </summary>
        public event JobBeforeStageEventHandler BeforeStageStart;

        /// <summary class="event">
        /// Event fired after a given stage has been completed
        /// </summary>
        public event JobAfterStageEventHandler AfterStageEnd;

        /// <summary class="event">
        /// Event fired once a job has failed
        /// </summary>
		public event JobEventHandler JobFailed;
		#endregion

		#endregion
        
		#region Public Methods

        /// <summary class="method">
		/// Indicates that the job has started a stage
		/// </summary>
		/// <param name="stage">The stage that has started</param>
		public void StartingStage(JobStageEnum stage)
		{
			if (this.BeforeStageStart != null)
			{
				this.BeforeStageStart(this, stage);
			}
		}

		/// <summary class="method">
        /// Indicates that the job has ended a stage 
		/// </summary>
		/// <param name="stage">The stage that has ended</param>
		public void EndingStage(JobStageEnum stage)
		{
			if (this.AfterStageEnd != null)
			{
				this.AfterStageEnd(this, stage);
			}
		}

		/// <summary class="method">
		/// Indicates that an exception occured while running the job
		/// </summary>
		/// <param name="e">The exception that was generated</param>
		public void FailedJob(Exception e)
		{
			// Raises the same event as OnException, for callers outside the class.
			if (this.ExceptionThrown != null)
			{
                this.ExceptionThrown(this, e);
			}
		}

		/// <summary class="method">
        /// Indicates that the job failed
		/// </summary>
		public void FailedJob()
		{
			if (this.JobFailed != null)
			{
                this.JobFailed(this);
			}
		}

		/// <summary class="method">
        /// Converts this job to a data hash
		/// </summary>
		/// <param name="dh"></param>
		public void ToDataHash(SelviDex.DataHash dh)
		{
			// The first output file name's extension is stored, or an empty type when there is none.
			// The stored value includes the dot, e.g. ".pdf".
			dh.Set("DefaultFileType", OutputFileType.Count > 0 ? OutputFileType[0] : "");
			dh.Set("ColorDepth", ColorDepth);

			// Without options only the two entries above are written. FromDataHash relies on this
			// to tell whether option entries are present.
			if (this.JobOptions != null)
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

		/// <summary class="method">
        /// Retrieves settings from a data hash and creates a ConversionJob
		/// </summary>
		/// <param name="dh"></param>
		public void FromDataHash(SelviDex.DataHash dh)
		{
			// An empty file type leaves the names unchanged. Otherwise every output name takes the
			// new extension; ChangeExtension accepts it with or without the dot.
			string fileExt = dh.GetString("DefaultFileType");
			if (fileExt != "")
			{
				for (int i = 0; i < this.OutputFileName.Count; ++i)
				{
					this.OutputFileName[i] = Path.ChangeExtension(this.OutputFileName[i], fileExt);
				}
			}

			// Zero is treated as not stored, so the current color depth is kept.
			int nSetting = dh.GetInt("ColorDepth");
			if (nSetting != 0)
			{
				this.ColorDepth = nSetting;
			}

			// More than the two always-written entries means option values were saved, so default
			// options are created to receive them. Going through the setter also applies any
			// pending DPI, which the saved resolution below then replaces.
			if (this.JobOptions == null && dh.Count > 2)
			{
                this.JobOptions = JobOptions.Load("Printer Driver", "Standard Document");
			}

			if (this.JobOptions != null && dh.Count > 2)
			{
				this.JobOptions.ImageCompression = (ConverterImageCompression)dh.GetInt("ImageCompType");
				// A JPEG quality of zero keeps the current value. The other option values are
				// always overwritten from the hash.
				nSetting = dh.GetInt("ImageJpegQuality");
				if (nSetting != 0)
				{
					this.JobOptions.JpegQuality = nSetting;
				}

				this.JobOptions.ImageResolution = dh.GetInt("ImageResDPI");
				this.JobOptions.ImageAliasingGraphics = dh.GetInt("ImageAliadGraphics");
				this.JobOptions.ImageAliasingText = dh.GetInt("ImageAliasText");
				this.JobOptions.PDFPostProcess = dh.GetBool("PDFPostProcess");
				this.JobOptions.PostProcessProcessMasks = dh.GetBool("PDFProcessMask");
				this.JobOptions.PostProcessFixStripedImageTransparency = dh.GetBool("PDFFixStripedImageTransparency");
				this.JobOptions.PostProcessCombineStripedImages = dh.GetBool("PDFCombineAdjacentImages");
				this.JobOptions.PostProcessOptimizeSolidColorImages = dh.GetBool("PDFOptimizeSolidImages");
				this.JobOptions.PostProcessRemoveTextClipping = dh.GetBool("PDFTextClippingRemove");
				this.JobOptions.PostProcessSimplifyClippingPaths = dh.GetBool("PDFSimplifyClippingPaths");
				this.JobOptions.PostProcessPDFVersion = (PdfVersionType)dh.GetInt("PDFVersion");
				this.JobOptions.LineMergeOn = dh.GetBool("LineMergeOn");
				this.JobOptions.BlendMode = (ApBlendModeEnum)dh.GetInt("LineMergeBlendMode");
				this.JobOptions.BlendAlpha = dh.GetDouble("LineMergeAlpha");
			}
		}
		#endregion

		#region Internal Members

		/// <summary class="method">
        /// Indicates a property changes is about to be made
		/// </summary>
		/// <param name="type">The type of change</param>
		private bool OnBeforeChange(JobChangeEnum type)
		{

			// With no handler attached, the change counts as allowed.
			if (this.BeforeChange != null)
			{
                return this.BeforeChange(this, type);
			}

			return true;
		}

		/// <summary class="method">
        /// Indicates a property change has been made to the job
		/// </summary>
		/// <param name="type">The type of change</param>
        private void OnAfterChange(JobChangeEnum type)
		{
			if (this.AfterChange != null)
			{
                this.AfterChange(this, type);
			}
		}

		/// <summary class="method">
        /// Indicates an error has occured during conversion
		/// </summary>
		/// <param name="e">The exception of the error that occured</param>
		private void OnException(Exception e)
		{
			if (this.ExceptionThrown != null)
			{
                this.ExceptionThrown(this, e);
			}
		}

		#endregion
	}
}
