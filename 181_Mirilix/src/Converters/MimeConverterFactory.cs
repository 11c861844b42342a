/*
 * Converts documents to PostScript by having the application registered for their file type print
 * them, then picking up a file name queued through PushOutputFile. MimeConverterFactory decides
 * which types qualify from their HKEY_CLASSES_ROOT print or printto commands, and holds the
 * timeouts and a lock-guarded queue that all its converters share. Each MimeConverter starts the
 * print through FilePrinter and waits for the printing process to exit. It then takes a file name
 * from the factory queue with PopOutputFile and moves that file to the requested output path.
 * PreConvert and PushOutputFile together keep a running count of conversions in flight.
 */
using System;
using System.Collections.Generic;
using Mirilix.Configuration;
using Mirilix.Core.Localization;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Loc = Mirilix.Core.Localization.CoreLoc;
using System.Collections;
using System.Threading;

namespace Mirilix.Converters
{
	/// <summary>
	/// One conversion worker bound to the factory that created it; the fields set by PreConvert and
	/// Convert are overwritten by each call, so concurrent runs on one instance would share them.
	/// </summary>
	public class MimeConverter : MarshalByRefObject, IConverter, IDisposable
	{
		/// <summary>
		/// Both flags start true: Print is called with sleeping enabled, and Convert collects the
		/// output file itself; the setters below can turn either off.
		/// </summary>
		public MimeConverter(MimeConverterFactory pFactory)
		{
			parent = pFactory;
			m_bSleep = true;
			m_bSavePSToFileDuringConvert = true;
			m_sExeName = string.Empty;
		}

        public string ClassName
        {
            get
            {
                return "MimeConverter";
            }
        }

		public bool SupportsInputType(string type)
		{
			return MimeConverterFactory.SupportsInputTypeStatic(type);
		}

		public bool SupportsOutputType(string type)
		{
			return MimeConverterFactory.SupportsOutputTypeStatic(type);
		}

        /// <summary>
        /// Returns null rather than a list; which inputs are accepted is decided per type by
        /// SupportsInputType from the registry.
        /// </summary>
        public List<string> InputTypes()
		{
			return null;
		}

        public List<string> OutputTypes()
        {
			return new List<string>(new string[] { "ps" });
		}

        public void Dispose()
        {
            FilePrinter.Dispose();
        }

        /// <summary>
        /// Returns a one-item list holding outputFileName only when the print started
        /// (printData.ret is null), the process exited within the factory's WaitTime, and an output
        /// file arrived within AfterExitWaitTime and was moved; every other path returns null.
        /// </summary>
        public List<string> Convert(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {
            Logger.SysLog.Debug("MimeConverter", "Convert", "inputFileName: " + inputFileName);
            Logger.SysLog.Debug("MimeConverter", "Convert", "outputFileName: " + outputFileName);

            List<string> rlist = new List<string>();

            Logger.SysLog.Debug("MimeConverter", "Convert", "time before Print: " + DateTime.Now.ToString());

            PrintData printData = FilePrinter.Print(inputFileName, m_bSleep);

            if (printData.ret == null)
            {
                // The executable, process and window title are stored on the sub-job before
                // waiting, so they are already on it while the print is still running.
                j.SubJobs[subJobIndex].ExeName = printData.exename;
                j.SubJobs[subJobIndex].ApplicationProcess = printData.process;
                j.SubJobs[subJobIndex].ApplicationTitle = printData.title;

                bool bRet;
                try
                {
                    // WaitForExit returns false once WaitTime elapses (900000 ms by default, so 15
                    // minutes), and the process is then killed below.
                    bRet = printData.process.WaitForExit(parent.m_iWaitTime);
                    Logger.SysLog.Debug("MimeConverter", "Convert", "wait for exit returned: " + bRet.ToString() + " Time: " + DateTime.Now.ToString());
                }
                catch (Exception e)
                {
                    Logger.SysLog.Error("MimeConverter", "Convert", e);
                    // An exception while waiting is logged and treated as if the process had
                    // exited, so the output file is still looked for.
                    bRet = true;
                }

                if (bRet)
                {
                    // Remembered so that a later savePSToFile call with an empty exe name can
                    // reuse it, which is how output gets collected when SavePSToFileDuringConvert
                    // is off.
                    m_sExeName = printData.exename;
                    if (m_bSavePSToFileDuringConvert && savePSToFile(outputFileName, printData.title, printData.exename, parent.m_iAfterExitWaitTime))
					{
						rlist.Add(outputFileName);
						return rlist;
					}				
				}
                else
                {
                    Logger.SysLog.Debug("MimeConverter", "Convert", "process kill");
                    printData.process.Kill();
                }
            }
			return null;
        }

        /// <summary>
        /// Waits up to ms milliseconds for the factory to hand out a queued file name, then puts
        /// that file at outputFileName. Returns false when nothing arrives in time or the move
        /// throws an IOException; in that case any earlier file at outputFileName has already been
        /// deleted.
        /// </summary>
        public bool savePSToFile(string outputFileName, string pApplicationTitle, string pExeName, int ms)
        {
			string exeName;
			if (string.IsNullOrEmpty(pExeName))
			{
				exeName = m_sExeName;
			}
			else
			{
				exeName = pExeName;
			}

            // The queue is shared by every converter of this factory, so the name returned is the
            // next one queued, taken by whichever waiting converter gets the lock.
            string fileName = parent.PopOutputFile(exeName, ms);			
            if (fileName == null)
            {
                return false;
            }

            // File.Move throws when the destination exists, so an older file there is removed
            // first.
            if (System.IO.File.Exists(outputFileName))
            {
                System.IO.File.Delete(outputFileName);
            }

            try
            {
                System.IO.File.Move(fileName, outputFileName);
            }
            catch(System.IO.IOException e)
            {
                Logger.SysLog.Error("MimeInternals", "savePSToFile", e);
                return false;
            }

            // True means an output file was received and moved to the output path.
            return true;
        }

        public List<string> Convert(List<string> inputFileNames, string outputFileName, IJob job, int subJobIndex)
        {
            throw new NotSupportedException();
        }

        #region IConvert Members

        /// <summary>
        /// Arguments captured by PreConvert and replayed by PostConvert.
        /// </summary>
        private string inputFileName, outputFileName;
        private IJob job;
        private int subJobIndex;
        MimeConverterFactory parent;
        bool m_bSleep;
        bool m_bSavePSToFileDuringConvert;
        string m_sExeName;
        

        /// <summary>
        /// Must run before PostConvert, which reads the fields set here. It also raises the
        /// factory's in-flight count, which PushOutputFile lowers again; Interlocked is needed
        /// because this increment runs outside the factory lock.
        /// </summary>
        public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            Interlocked.Increment(ref parent.m_iMimeCount);
            this.inputFileName = inputFileName;
            this.outputFileName = outputFileName;
            this.job = job;
            this.subJobIndex = subJobIndex;
            return true;
        }

        /// <summary>
        /// All the work happens in PostConvert; this step always reports success.
        /// </summary>
        public bool DoConvert()
        {
            return true;
        }

        public List<string> PostConvert()
        {
            return Convert(inputFileName, outputFileName, job, subJobIndex);
        }

		public string Get(string variable)
		{
			return null;
		}

		public bool Set(string variable, string value)
		{
			return false;
		}
		#endregion

		public bool UpdatePluginSettings()
		{
			return false;
		}

		#region IPlugin Members
		public string Name
		{
			get
			{
				return "MimeConverter";
			}
		}
		#endregion
		#region properties
		/// <summary>
		/// Passed to FilePrinter.Print on the next Convert call.
		/// </summary>
		public bool Sleep
		{
			set
			{
				m_bSleep = value;
			}
		}

		public bool SavePSToFileDuringConvert	
		{
			set
			{
				m_bSavePSToFileDuringConvert = value;
			}
		}

		#endregion
	}

    /// <summary>
    /// Shared by every converter it creates: the timeouts set by Configure and the output-file
    /// queue live here, with the queue guarded by the sync lock.
    /// </summary>
    public class MimeConverterFactory : MarshalByRefObject, IConverterFactory, IConfigurable, IFactory, IVolatileEdge
    {
        /// <summary>
        /// Created by the first PopOutputFile that starts waiting and reset to null once emptied;
        /// while it is null, PushOutputFile refuses files, so a push succeeds only after some
        /// converter has begun waiting or while earlier files are still queued.
        /// </summary>
        Queue<string> m_oNeeds;
		/// <summary>
		/// Fetched once, when the type is first used, and consulted only for the dwg check in
		/// SupportsInputTypeStatic.
		/// </summary>
		private static IEntitlementService _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
        private readonly object sync = new object();

        public int ConvertTimeout
        {
            get { return m_oTimeout; }
            set { m_oTimeout = value; }
        }
		

		public static bool isSetMiriLixDefault
		{
			get
			{
				return MirilixPrinterSetter.isSetMiriLixDefault;
			}
		}
		
        /// <summary>
        /// Conversions started by PreConvert minus files accepted by PushOutputFile; for example,
        /// three PreConvert calls and one accepted push leave 2.
        /// </summary>
        public int MimeCount
        {
            get
            {
                return m_iMimeCount;
            }
        }


        struct PopParams
        {
            public string filename;
            public PopParams(String pFilename)
            {
                Logger.SysLog.Debug("MimeConverterFactory", "PopParams", "outputFileName: " + pFilename);

                filename = pFilename;
            }
        };

        /// <summary>
        /// Default for ConvertTimeout; Convert waits on m_iWaitTime instead.
        /// </summary>
        private int m_oTimeout = 900000;
        /// <summary>
        /// Milliseconds that Convert waits for the print process to exit.
        /// </summary>
        internal int m_iWaitTime;
        /// <summary>
        /// Milliseconds that savePSToFile waits for a queued file after the process has exited.
        /// </summary>
        internal int m_iAfterExitWaitTime;		
        internal int m_iMimeCount;

        /// <summary>
        /// Queues a finished file and wakes all waiters with PulseAll; any waiter that finds the
        /// queue empty again goes back to waiting for its remaining time. When no queue exists, it
        /// returns false without changing the count.
        /// </summary>
        public bool PushOutputFile(string filename, string exeName)
		{
            Logger.SysLog.Debug("MimeConverterFactory", "PushOutputFile", "Begin");
			lock (sync)
			{
				if (m_oNeeds == null)
				{
					return false;
				}
				Interlocked.Decrement(ref m_iMimeCount);
				m_oNeeds.Enqueue(filename);
				Monitor.PulseAll(sync);
                Logger.SysLog.Debug("MimeConverterFactory", "PushOutputFile", "End");
				return true;
			}
			
		}

		/// <summary>
		/// Blocks for up to ms milliseconds for a queued file name and returns it, or null on
		/// timeout.
		/// </summary>
		public string PopOutputFile(string exeName, int ms)
        {
            Logger.SysLog.Debug("MimeConverterFactory", "PopOutputFile", "Begin");
			DateTime oStart = System.DateTime.Now;

			while(true)
			{
				lock (sync)
				{
					if (m_oNeeds == null)
					{
						m_oNeeds = new Queue<string>();
					}

					while (m_oNeeds.Count == 0)
					{
						// The remaining time is recomputed on each wake-up: with ms = 30000 and
						// 12000 ms already spent, the next wait is 18000 ms; a negative value
						// means the deadline has passed.
						int oTimeLeft = (int)ms - (int)(System.DateTime.Now - oStart).TotalMilliseconds;
						// Monitor.Wait releases the lock while waiting and returns false when the
						// time runs out.
						if (oTimeLeft < 0 || !Monitor.Wait(sync, oTimeLeft)) 
						{
                            Logger.SysLog.Debug("MimeConverterFactory", "PopOutputFile", "Monitor Wait Timeout");
							return null;
						}
					}

                    string result = m_oNeeds.Dequeue();
                    if (m_oNeeds.Count == 0)
                    {
                        m_oNeeds = null;
                    }
                    Logger.SysLog.Debug("MimeConverterFactory", "PopOutputFile", "End");
                    return result;
				}				
			}
		}

        public MimeConverterFactory()
		{
			Logger.SysLog.Debug("MimeConverterFactory", "MimeConverterFactory", "Begin");
			// These match the values Configure falls back to: 900000 ms (15 minutes) for the print
			// process, and 30000 ms afterwards for the output file.
			m_iWaitTime = 900000;
			m_iAfterExitWaitTime = 30000;
			m_iMimeCount = 0;
		}

        public void Dispose()
		{
		}

        public IConverter CreateConverter()
		{
            Logger.SysLog.Debug("MimeConverterFactory", "CreateConverter", "Begin");
			return new MimeConverter(this);
		}

        public bool SupportsInputType(string type)
		{
			return SupportsInputTypeStatic(type);
		}

        public bool SupportsOutputType(string type)
		{
			return SupportsOutputTypeStatic(type);
		}

        /// <summary>
        /// A type qualifies when HKEY_CLASSES_ROOT maps ".type" to a ProgID whose shell verbs
        /// include print or printto, and dwg also needs the Plugins.AutoCadAddIn feature; for
        /// example, "pdf" reads the default value of ".pdf" and then checks
        /// "&lt;ProgID&gt;\shell\print\command". type must not be null, since ToLower is called on
        /// it.
        /// </summary>
        public static bool SupportsInputTypeStatic(string type)
		{
			if (type.ToLower() == "dwg".ToLower() && !_entitlementService.IsFeatureEnabled("Plugins.AutoCadAddIn"))
			{
				return false;
			}
            IConfiguration iConfig = RegistryConfiguration.Open("." + type, RegistryConfiguration.RegistryHive.ClassesRoot);
			if (iConfig == null)
			{
				return false;
			}
            string sFileProgId = iConfig.DefaultString;
            IConfiguration iConfigCommand = RegistryConfiguration.Open(sFileProgId + "\\shell\\print\\command", RegistryConfiguration.RegistryHive.ClassesRoot);
			if (iConfigCommand == null)
			{
				iConfigCommand = iConfigCommand = RegistryConfiguration.Open(sFileProgId + "\\shell\\printto\\command", RegistryConfiguration.RegistryHive.ClassesRoot);
			}
			if (iConfigCommand == null)
			{
				return false;
			}
			return true;
		}
        
        /// <summary>
        /// The print command that the file type registers under HKEY_CLASSES_ROOT (its print verb,
        /// failing that its printto verb), split into the program and its arguments: "%1" stands
        /// for the file, "%2" for the printer.
        /// </summary>
        public static ConvertCommand GetCommand(string inputExtension)
        {
            if (!SupportsInputTypeStatic(inputExtension))
            {
                return new ConvertCommand() { Error = $"{nameof(MimeConverterFactory)}, GetCommand : Not supported files of type " + inputExtension };
            }
            // Opened again without a null check, relying on SupportsInputTypeStatic having just
            // found this key.
            string sFileProgId = RegistryConfiguration.Open("." + inputExtension, RegistryConfiguration.RegistryHive.ClassesRoot).DefaultString;
            IConfiguration iConfigCommand = RegistryConfiguration.Open(sFileProgId + "\\shell\\print\\command", RegistryConfiguration.RegistryHive.ClassesRoot);
            // Unlike SupportsInputTypeStatic, this also falls through to printto when the print
            // key exists but has no default value.
            if (iConfigCommand == null || iConfigCommand.DefaultString == null)
            {
                iConfigCommand = RegistryConfiguration.Open(sFileProgId + "\\shell\\printto\\command", RegistryConfiguration.RegistryHive.ClassesRoot);
            }
            // A quoted program path ends at its closing quote, an unquoted one at the first space.
            string sCommand = iConfigCommand.DefaultString.Trim();
            // For "\"C:\Tools\app.exe\" /p \"%1\"" the split lands just after the closing quote,
            // giving ExeName C:\Tools\app.exe and Arguments /p "%1"; for "app.exe /p %1" it lands
            // at the space.
            int iSplit = sCommand.StartsWith("\"") ? sCommand.IndexOf('"', 1) + 1 : sCommand.IndexOf(' ');
            // A command with no space, or with a leading quote and no closing one, yields -1 or 0
            // here, so the whole string becomes ExeName (its quotes trimmed) and Arguments is
            // empty.
            if (iSplit <= 0)
            {
                iSplit = sCommand.Length;
            }
            return new ConvertCommand()
            {
                ExeName         = sCommand.Substring(0, iSplit).Trim('"'),
                Arguments       = sCommand.Substring(iSplit).Trim(),
                UseShellExecute = false,
            };
        }

        /// <summary>
        /// Case-insensitive, so "PS" and "ps" both match; a null type compares unequal and returns
        /// false.
        /// </summary>
        public static bool SupportsOutputTypeStatic(string type)
		{
            return ((string.Compare(type, "ps", true) == 0));
		}

        public List<string> InputTypes()
		{
			return null;
		}

        public List<string> OutputTypes()
        {
            return new List<string>(new string[] { "ps" });
		}

		public string LastError
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// A zero WaitTime or AfterExitWaitTime from GetInteger falls back to 900000 or 30000 ms;
		/// any non-zero value is used as read.
		/// </summary>
		public bool Configure(IConfiguration iConfig)
		{
            Logger.SysLog.Debug("MimeConverterFactory", "Configure", "Begin");
			m_iWaitTime = iConfig.GetInteger("WaitTime");
			if (m_iWaitTime == 0)
			{
				m_iWaitTime = 900000;
			}

            m_iAfterExitWaitTime = iConfig.GetInteger("AfterExitWaitTime");
            if (m_iAfterExitWaitTime == 0)
            {
                m_iAfterExitWaitTime = 30000;
            }

            return true;
		}

		/// <summary>
		/// The node name is treated as a file type: start nodes are the supported input types, and
		/// end nodes the ps output type.
		/// </summary>
		public bool IsStartNode(string name)
		{
			return SupportsInputType(name);
		}

        public bool IsEndNode(string name)
		{
			return SupportsOutputType(name);
		}

		public int Weight
		{
			get
			{
				return 5;
			}
		}

        public string Name
        {
            get
            {
                return "MIME Converter Module";
            }
        }

        public string ProductName
        {
            get
            {
				return Loc.Translated.SubProductMIMEConverter;
            }
        }

        public int Priority
        {
            get
            {
                return 255;
            }
        }
	}
}
