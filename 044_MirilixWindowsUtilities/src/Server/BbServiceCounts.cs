/*
 * Keeps how many processes each of nine conversion services should run, with every count
 * defaulting to 1, and stores them as string values under one key in HKEY_LOCAL_MACHINE.
 * ReadCounts loads the key once per instance. ReadCountsFromRegistry takes Mode from the key, but
 * takes the counts only when the key already holds at least ten values; otherwise it sets bDirty
 * so that the next WriteCounts stores the current counts. Property setters drop values outside
 * each service's range and never touch bDirty, so a caller that changes counts must set bDirty
 * itself before calling WriteCounts. The static helpers map a service name to a description or to
 * a debug build executable path, and both return an empty string for names they do not handle.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using Mirilix.Windows.Utilities.Paths;

namespace Mirilix.Windows.Utilities.Server
{
    /// <summary>
    /// Holds the number of processes per conversion service, stored in the registry.
    /// </summary>
    public class BbServiceCounts
    {
        #region Constants
        /// <summary>
        /// Each service name is also the registry value name for its count and the switch key in
        /// GetDescription and FullDebugPath, so renaming one also changes which registry value is
        /// read and written.
        /// </summary>
        public const string BB_SVC_ACAD = "BBServiceAcad";
        public const string BB_SVC_SOLIDWORKS = "BBServiceSolidWorks";
        public const string BB_SVC_WORD = "BBServiceWord";
        public const string BB_SVC_EXCEL = "BBServiceExcel";
        public const string BB_SVC_POWERPOINT = "BBServicePowerPoint";
        public const string BB_SVC_MIME = "BBServiceMime";
        public const string BB_SVC_PS = "BBServicePostScript";
        public const string BB_SVC_IMAGE = "BBServiceImage";
        public const string BB_SVC_DWF = "BBServiceDWF";

        /// <summary>
        /// Opened under HKEY_LOCAL_MACHINE, read-only for reading and writable for writing; if the
        /// key does not exist, reading keeps the current counts and writing stores nothing.
        /// </summary>
        private const string BASE_SERVER_KEY = "SOFTWARE\\Mirilix Software\\Server";
        private const string REG_MODE = "Mode";
        /// <summary>
        /// Fallback passed to GetValue when a count value is missing; RegStrToInt turns it into 1.
        /// </summary>
        private const string DEFAULT_COUNT = "1";
        private const string DEFAULT_MODE = "0";
        #endregion Constants

        #region Variables
        private int m_iAutoCAD;
        private int m_iSolidworks;
        private int m_iWord;
        private int m_iExcel;
        private int m_iPowerpoint;
        private int m_iMime;
        private int m_iPostscript;
        private int m_iImage;
        private int m_iDwf;
        private string m_sMode;
        /// <summary>
        /// Public so callers can request a write; WriteCounts acts only while it is true and then
        /// clears it, and ReadCountsFromRegistry sets it when the key is incomplete.
        /// </summary>
        public bool bDirty;
		/// <summary>
		/// Limits ReadCounts to one load per instance, so later registry changes are not picked up
		/// by the same object.
		/// </summary>
		private bool m_bRead;
        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor - sets the default counts
        /// </summary>
        public BbServiceCounts()
        {
            bDirty = false;
            m_bRead = false;

            m_iAutoCAD = 1;
            m_iSolidworks = 1;
            m_iWord = 1;
            m_iExcel = 1;
            m_iPowerpoint = 1;
            m_iPostscript = 1;
            // PostProcessor starts at 1 like the counts, but it has no registry value, so it is
            // neither loaded nor saved.
            PostProcessor = 1;
            m_iMime = 1;
            m_iImage = 1;
            m_iDwf = 1;
            m_sMode = DEFAULT_MODE;
        }

		/// <summary>
		/// Counts set through the properties before this first call are overwritten by the stored
		/// values when the key holds ten or more values.
		/// </summary>
		public void ReadCounts()
		{
			if (!m_bRead)
			{
				ReadCountsFromRegistry();
				m_bRead = true;
			}
		}

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Writes the counts to the registry when they are marked dirty.
        /// </summary>
        public void WriteCounts()
        {
            // bDirty is cleared even when the key could not be opened and nothing was written.
            if (bDirty)
            {
                WriteCountsToRegistry();
                bDirty = false;
            }
        }

        /// <summary>
        /// Returns a service description for a given service process.
        /// </summary>
        /// <param name="pServiceName">Service process.</param>
        public static string GetDescription(string pServiceName)
        {
            // Unknown or null names match no case and return the empty string; for example,
            // BB_SVC_WORD gives "Handles Word conversions for Mirilix Q".
            string sResult = "";
            string sFactory = " for Mirilix Q";

            switch (pServiceName)
            {
                case BbServiceCounts.BB_SVC_ACAD: 
                    sResult = "Handles AutoCAD dwg conversions" + sFactory;
                    break;

                case BbServiceCounts.BB_SVC_DWF:
                    sResult = "Handles dwf conversions" + sFactory;
                    break;

                case BbServiceCounts.BB_SVC_EXCEL:
                    sResult = "Handles Excel conversions" + sFactory;
                    break;
                
                case BbServiceCounts.BB_SVC_IMAGE:
                    sResult = "Handles Image (bmp, jpg, tiff, etc.) conversions" + sFactory;
                    break;
                
                case BbServiceCounts.BB_SVC_MIME:
                    sResult = "Handles Mime printing" + sFactory;
                    break;
                
                case BbServiceCounts.BB_SVC_POWERPOINT:
                    sResult = "Handles Powerpoint conversions" + sFactory;
                    break;
                
                case BbServiceCounts.BB_SVC_PS:
                    sResult = "Handles Postscript conversions" + sFactory;
                    break;
                
                case BbServiceCounts.BB_SVC_SOLIDWORKS:
                    sResult = "Handles SolidWorks conversions" + sFactory;
                    break;

                case BbServiceCounts.BB_SVC_WORD:
                    sResult = "Handles Word conversions" + sFactory;
                    break;

            }

            return sResult;
        }

        /// <summary>
        /// Returns the path for BBService process executable path when debugging is turned on.
        /// </summary>
        /// <param name="pBbService">BBService process name.</param>
        public static string FullDebugPath(string pBbService)
        {
            string sResult;

            switch (pBbService)
            {
                // These five services share one plugin output folder, so the service name picks
                // the executable: BBServiceWord resolves the folder and appends
                // "BBServiceWord.exe".
                case BbServiceCounts.BB_SVC_ACAD:
                case BbServiceCounts.BB_SVC_SOLIDWORKS:
                case BbServiceCounts.BB_SVC_WORD:
                case BbServiceCounts.BB_SVC_EXCEL:
                case BbServiceCounts.BB_SVC_POWERPOINT:
					sResult = DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Server\\BBServicePlugin\\bin\\Debug\\") + pBbService + ".exe";
                    break;
				// Each remaining service has its own project folder, and its full relative path,
				// including a fixed executable name, is passed to the resolver.
				case BbServiceCounts.BB_SVC_DWF:
					sResult = DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Server\\BBServiceDWF\\bin\\Debug\\BBServiceDWF.exe");
                    break;
				case BbServiceCounts.BB_SVC_IMAGE:
					sResult = DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Server\\BBServiceImage\\bin\\Debug\\BBServiceImage.exe");
                    break;
				case BbServiceCounts.BB_SVC_MIME:
					sResult = DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Server\\BBServiceMime\\bin\\Debug\\BBServiceMime.exe");
                    break;
				case BbServiceCounts.BB_SVC_PS:
					sResult = DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Server\\BBServicePostScript\\bin\\Debug\\BBServicePostScript.exe");
                    break;
                // Unknown names give an empty string rather than a path.
                default:
                    sResult = "";
                    break;
            }

            return sResult;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Read the counts from the registry, and set default values if the registry key does not exist.
        /// </summary>
        private void ReadCountsFromRegistry()
        {
            // If the key is missing, every field keeps its current value, which on a fresh
            // instance is the constructor default.
            RegistryKey pServer = Registry.LocalMachine.OpenSubKey(BASE_SERVER_KEY);
            
            if (pServer != null)
            {
                // Mode is read whenever the key exists, even if the counts are skipped below. The
                // cast requires a string value, and a missing value yields DEFAULT_MODE.
                m_sMode = (string)pServer.GetValue(REG_MODE, DEFAULT_MODE);

                int iValues = pServer.ValueCount;

                // Ten is Mode plus the nine counts. A key with fewer values is treated as never
                // written: the counts keep their defaults, and bDirty makes the next WriteCounts
                // fill the key in. Any other values stored in the key also count toward the ten.
                if (iValues < 10)
                {
                    // the server key has not been written yet
                    bDirty = true;
                }
                else
                {
                    // Each count must be stored as a string value, because the cast throws for
                    // other kinds; a missing value falls back to "1".
                    m_iAutoCAD		= RegStrToInt((string)pServer.GetValue(BB_SVC_ACAD,		DEFAULT_COUNT));
                    m_iSolidworks	= RegStrToInt((string)pServer.GetValue(BB_SVC_SOLIDWORKS, DEFAULT_COUNT));
                    m_iWord			= RegStrToInt((string)pServer.GetValue(BB_SVC_WORD,		DEFAULT_COUNT));
                    m_iExcel		= RegStrToInt((string)pServer.GetValue(BB_SVC_EXCEL,	DEFAULT_COUNT));
                    m_iPowerpoint	= RegStrToInt((string)pServer.GetValue(BB_SVC_POWERPOINT,	DEFAULT_COUNT));
                    m_iMime			= RegStrToInt((string)pServer.GetValue(BB_SVC_MIME,		DEFAULT_COUNT));
                    m_iPostscript	= RegStrToInt((string)pServer.GetValue(BB_SVC_PS,	DEFAULT_COUNT));
                    m_iImage		= RegStrToInt((string)pServer.GetValue(BB_SVC_IMAGE,	DEFAULT_COUNT));
                    m_iDwf			= RegStrToInt((string)pServer.GetValue(BB_SVC_DWF,		DEFAULT_COUNT));
                    
                    // Only AutoCAD, DWF and SolidWorks are capped here, to 2, 2 and 1. The other
                    // counts keep whatever 0 to 5 RegStrToInt returned, so a stored "3" for Word
                    // reads as 3.
                    if (m_iAutoCAD > 2)
                    {
                        m_iAutoCAD = 2;
                    }

                    if (m_iDwf > 2)
                    {
                        m_iDwf = 2;
                    }

                    if (m_iSolidworks > 1)
                    {
                        m_iSolidworks = 1;
                    }
                }
                
                pServer.Close();
            }
        }

        /// <summary>
        /// Write the service counts to the registry.
        /// </summary>
        private void WriteCountsToRegistry()
        {
            // Opened writable; if the key does not exist, nothing is created or written and no
            // error is raised. Counts are written as REG_SZ strings so that the string casts in
            // ReadCountsFromRegistry accept them. Neither Mode nor PostProcessor is written.
            RegistryKey pServer = Registry.LocalMachine.OpenSubKey(BASE_SERVER_KEY, true);
            
            if (pServer != null)
            {
                // build registry keys
                pServer.SetValue(BB_SVC_ACAD,		m_iAutoCAD.ToString(),		RegistryValueKind.String);
                pServer.SetValue(BB_SVC_SOLIDWORKS, m_iSolidworks.ToString(),	RegistryValueKind.String);
                pServer.SetValue(BB_SVC_WORD,		m_iWord.ToString(),			RegistryValueKind.String);
                pServer.SetValue(BB_SVC_EXCEL,		m_iExcel.ToString(),		RegistryValueKind.String);
                pServer.SetValue(BB_SVC_POWERPOINT,		m_iPowerpoint.ToString(),		RegistryValueKind.String);
                pServer.SetValue(BB_SVC_MIME,		m_iMime.ToString(),			RegistryValueKind.String);
                pServer.SetValue(BB_SVC_PS,		m_iPostscript.ToString(),	RegistryValueKind.String);
                pServer.SetValue(BB_SVC_IMAGE,		m_iImage.ToString(),		RegistryValueKind.String);
                pServer.SetValue(BB_SVC_DWF,		m_iDwf.ToString(),			RegistryValueKind.String);

                pServer.Close();
            }
        }

        #endregion Private Methods

        #region Properties

        /// <summary>
        /// Read-only; it changes only when ReadCountsFromRegistry finds the key, and otherwise
        /// stays at DEFAULT_MODE.
        /// </summary>
        public string Mode
        {
            get
            {
                return m_sMode;
            }
        }

        /// <summary>
        /// Every count setter follows the same pattern: a value outside the allowed range is
        /// dropped silently and the old count is kept, so setting AutoCAD to 3 leaves it unchanged.
        /// The ranges are 0 to 2 for AutoCAD and DWF, 0 to 1 for SolidWorks, PowerPoint and Mime, 0
        /// to 4 for Word and Excel, and 0 to 5 for PostScript and Image.
        /// </summary>
        public int AutoCAD
        {
            get
            {
                return m_iAutoCAD;
            }
            set
            {
                if (value >= 0 && value <= 2)
                {
                    m_iAutoCAD = value;
                }
            }
        }

        public int Solidworks
        {
            get
            {
                return m_iSolidworks;
            }
            set
            {
                if (value >= 0 && value <= 1)
                {
                    m_iSolidworks = value;
                }
            }
        }

        public int Word
        {
            get
            {
                return m_iWord;
            }
            set
            {
                if (value >= 0 && value <= 4)
                {
                    m_iWord = value;
                }
            }
        }

        public int Excel
        {
            get
            {
                return m_iExcel;
            }
            set
            {
                if (value >= 0 && value <= 4)
                {
                    m_iExcel = value;
                }
            }
        }

        public int Powerpoint
        {
            get
            {
                return m_iPowerpoint;
            }
            set
            {
                if (value >= 0 && value <= 1)
                {
                    m_iPowerpoint = value;
                }
            }
        }

        public int Mime
        {
            get
            {
                return m_iMime;
            }
            set
            {
                if (value >= 0 && value <= 1)
                {
                    m_iMime = value;
                }
            }
        }

        public int Postscript
        {
            get
            {
                return m_iPostscript;
            }
            set
            {
                if (value >= 0 && value <= 5)
                {
                    m_iPostscript = value;
                }
            }
        }

        /// <summary>
        /// No range check and no registry value, unlike the counts.
        /// </summary>
        public int PostProcessor { get; set; }

        public int Image
        {
            get
            {
                return m_iImage;
            }
            set
            {
                if (value >= 0 && value <= 5)
                {
                    m_iImage = value;
                }
            }
        }

        public int Dwf
        {
            get
            {
                return m_iDwf;
            }
            set
            {
                if (value >= 0 && value <= 2)
                {
                    m_iDwf = value;
                }
            }
        }

        #endregion Properties

        #region Static Functions

        /// <summary>
        /// Converts the string value read from the registry to an integer.
        /// </summary>
        /// <param name="pRegValue">String to convert.</param>
        private int RegStrToInt(string pRegValue)
        {
            // Accepts only the exact strings "0" through "5". Anything else, such as "6", "10", "
            // 2" or null, maps to 1, the same result as a missing value.
            int iResult;

            switch (pRegValue)
            {
                case "0":
                    iResult = 0;
                    break;
                case "1":
                    iResult = 1;
                    break;
                case "2":
                    iResult = 2;
                    break;
                case "3":
                    iResult = 3;
                    break;
                case "4":
                    iResult = 4;
                    break;
                case "5":
                    iResult = 5;
                    break;
                default:
                    iResult = 1;
                    break;
            }

            return iResult;
        }

        #endregion Static Functions
    }
}
