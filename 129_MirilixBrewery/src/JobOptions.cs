/*
 * Holds a set of PDF conversion settings, reads them from and writes them to a `.joboptions` text
 * file, and turns them into PostScript. Each setting is a "%Key value" line in the file's header.
 * The static Load and FindBest methods pick a file and call Parse, which fills the fields through
 * the property setters, so each setter's range rules also apply to file values. Save rewrites that
 * header and keeps everything after it. AppendPostScript and AppendTransparentcyPostScript then
 * copy the file and add setdistillerparams, setpagedevice and .setblendmode commands to an open
 * PostScript writer.
 */
using System;
using System.IO;
using Mirilix;
using Mirilix.Core.Utilities;
using Mirilix.Brewery.PDFMark;
using System.Text;
using System.Collections;


namespace Mirilix.Brewery
{

	/// <summary>
	/// Parse and Save both use m_sFileBuffer as a scratch copy of the file text and null it when
	/// they finish, so these methods are not meant to run at the same time on one instance.
	/// </summary>
	public class JobOptions
	{

		/// <summary>
		/// Used as the prefix of the log source name in AppendPostScript's error entries.
		/// </summary>
		private const string CLASS_NAME = "Brewery.JobOptions.";
									 
		/// <summary>
		/// JobOptions file reading and saving keys
		/// </summary>
		private const string KEY_HEIGHT								= "%HeightValue";
		/// <summary>
		/// Every key is written by Save as "key value" on its own CRLF line and found by
		/// GetVariable as a plain substring, so no key may be the start of another key or a second
		/// header entry would be matched.
		/// </summary>
		private const string KEY_WIDTH								= "%WidthValue";
		private const string KEY_IMAGE_COMPRESSION					= "%ImageCompression";
		private const string KEY_ORIENTATION						= "%Orientation";
		private const string KEY_IMAGE_RESOLUTION					= "%DownSampleResolution";
		private const string KEY_JPEG_QUALITY						= "%JPEGQuality";
		private const string KEY_IMAGE_ALIASING_TEXT				= "%ImageAliasingText";
		private const string KEY_IMAGE_ALIASING_GRAPHICS			= "%ImageAliasingGraphics";
		private const string KEY_LINE_MERGE_ON						= "%LineMergeOn";
		private const string KEY_LINE_MERGE_BLEND_MODE				= "%LineMergeBlendMode";
		private const string KEY_LINE_MERGE_BLEND_ALPHA				= "%LineMergeBlendAlpha";
		private const string KEY_PDF_POST_PROCESS					= "%PDFPostProcess";
		private const string KEY_PDF_VERSION						= "%PDFVersion";
		private const string KEY_PDF_PROCESS_MASKS					= "%PDFProcessMasks";
		private const string KEY_PDF_FIX_STRIPED_IMAGE_TRANSPARENCY = "%PDFFixStripedImageTransparency";
		private const string KEY_PDF_COMBINE_ADJACENT_IMAGES		= "%PDFCombineAdjacentImages";
		private const string KEY_PDF_OPTIMIZE_SOLID_IMAGES			= "%PDFOptimizeSolidImages";
		private const string KEY_PDF_TEXTCLIPPING_REMOVE			= "%PDFTextClippingRemove";
		private const string KEY_PDF_SIMPLIFY_CLIPPING_PATHS		= "%PDFSimplifyClippingPaths";
		
		/// <summary>
		/// Defsaults
		/// </summary>
		public const double							DEFAULT_HEIGHT							= -1;
		/// <summary>
		/// A width or height of -1 is the "not set" value here: AppendPostScript writes a PageSize
		/// only when both are above 0.
		/// </summary>
		public const double							DEFAULT_WIDTH							= -1;
		/// <summary>
		/// With this default AppendPostScript emits downsampling to 72 and a device resolution
		/// raised to 300, unless a file or caller sets the resolution to -1.
		/// </summary>
		public const int							DEFAULT_IMAGE_RESOLUTION				= 72;
		public const PbPsOrientationEnu				DEFAULT_ORIENTATION						= PbPsOrientationEnu.Default;
		/// <summary>
		/// Flate counts as above ConverterImageCompression.Default in AppendPostScript, so a
		/// default instance always writes a distiller parameter block.
		/// </summary>
		public const ConverterImageCompression		DEFAULT_IMAGE_COMPRESSION				= ConverterImageCompression.Flate;
		public const int							DEFAULT_JPEG_QUALITY					= 75;
		public const int							DEFAULT_IMAGE_ALIAS_TEXT				= 2;
		public const int							DEFAULT_IMAGE_ALIAS_GRAPHICS			= 2;
		public const bool							DEFAULT_LINE_MERGE						= false;
		public const ApBlendModeEnum				DEFAULT_LINE_MERGE_BLENDMODE			= ApBlendModeEnum.Darken;
		public const double							DEFAULT_LINE_MERGE_ALPHA				= 1;
		public const bool							DEFAULT_PDF_POST_PROCESS				= false;
		/// <summary>
		/// Unlike its neighbours this is an instance field, and nothing shown assigns it, so Init
		/// copies the enum's default value (numeric 0) into m_ePDFVersionType.
		/// </summary>
		public PdfVersionType						DEFAULT_PDF_VERSION;
		public const bool							DEFAULT_PDF_PROCESS_MASKS				= false;
		public const bool							DEFAULT_PDF_FIX_STRIPPED_IMAGE_TRANSPARENCY		= false;
		public const bool							DEFAULT_PDF_COMBINE_ADJACENT_IMAGES		= false;
		public const bool							DEFAULT_PDF_OPTIMIZE_SOLID_IMAGES		= false;
		public const bool							DEFAULT_PDF_TEXTCLIPPING_REMOVE			= false;
		public const bool							DEFAULT_PDF_SIMPLIFY_CLIPPING_PATHS		= false;


		/// <summary>
		/// JobOption member variables
		/// </summary>
		string								m_sJobOptionsFileName		= null;
		/// <summary>
		/// m_sJobOptionsFileName, declared above, is the full path that Parse, Save and
		/// AppendPostScript open; a publicly constructed instance leaves it as "" (set by Init).
		/// </summary>
		double								m_dHeight					= DEFAULT_HEIGHT;
		double								m_dWidth					= DEFAULT_WIDTH;
		PbPsOrientationEnu					m_eOrient					= DEFAULT_ORIENTATION;
		ConverterImageCompression			m_eImageCompression			= DEFAULT_IMAGE_COMPRESSION;
		int									m_iImageResolution			= DEFAULT_IMAGE_RESOLUTION;
		int									m_iJpegQuality				= DEFAULT_JPEG_QUALITY;
		int									m_iImageAliasingText		= DEFAULT_IMAGE_ALIAS_TEXT;
		int									m_iImageAliasingGraphics	= DEFAULT_IMAGE_ALIAS_GRAPHICS;
		bool								m_bLineMergeOn				= DEFAULT_LINE_MERGE;
		ApBlendModeEnum						m_eBlendMode				= DEFAULT_LINE_MERGE_BLENDMODE;
		double								m_dBlendAlpha				= DEFAULT_LINE_MERGE_ALPHA;
		/// <summary>
		/// Filled only for the duration of Parse or Save and set back to null in their finally
		/// blocks; GetVariable needs it to be non-null.
		/// </summary>
		string								m_sFileBuffer				= null;
		bool								m_bPDFPostProcess			= DEFAULT_PDF_POST_PROCESS;
		bool								m_bProcessMasks				= DEFAULT_PDF_PROCESS_MASKS;
		bool								m_bFixStripedImageTransparency = DEFAULT_PDF_FIX_STRIPPED_IMAGE_TRANSPARENCY;
		bool								m_bCombineStripedImages		= DEFAULT_PDF_COMBINE_ADJACENT_IMAGES;
		bool								m_bOptimizeSolidImages		= DEFAULT_PDF_OPTIMIZE_SOLID_IMAGES;
		bool								m_bRemoveTextClipping		= DEFAULT_PDF_TEXTCLIPPING_REMOVE;
		bool								m_bSimplifyClippingPaths	= DEFAULT_PDF_SIMPLIFY_CLIPPING_PATHS;
		PdfVersionType						m_ePDFVersionType;

		/// <summary>
		/// Gives an instance with defaults and an empty file path, so Save fails and Name returns
		/// null until it is bound to a file.
		/// </summary>
		public JobOptions()
		{ 
			Init();
		}

		/// <summary>
		/// Init runs first because it clears the path to ""; assigning the path afterwards is what
		/// makes Parse read the right file.
		/// </summary>
		private JobOptions( string pJobOptionsFile)
		{ 
			Init();
			m_sJobOptionsFileName = pJobOptionsFile;
		}

		
		/// <summary>
		/// Called only from the constructors; Parse does not call it, so Reload keeps current
		/// values for any key missing from the file.
		/// </summary>
		private void Init()
		{
			m_sFileBuffer  = null;

			///defaults...
			m_dHeight					= DEFAULT_HEIGHT;
			m_dWidth					= DEFAULT_WIDTH;
			m_eOrient					= DEFAULT_ORIENTATION;
			m_eImageCompression			= DEFAULT_IMAGE_COMPRESSION;
			m_iImageResolution			= DEFAULT_IMAGE_RESOLUTION;
			m_iJpegQuality				= DEFAULT_JPEG_QUALITY;
			m_iImageAliasingText		= DEFAULT_IMAGE_ALIAS_TEXT;
			m_iImageAliasingGraphics	= DEFAULT_IMAGE_ALIAS_GRAPHICS;
			m_bLineMergeOn				= DEFAULT_LINE_MERGE;
			m_eBlendMode				= DEFAULT_LINE_MERGE_BLENDMODE;
			m_dBlendAlpha				= DEFAULT_LINE_MERGE_ALPHA;
			
			// An empty path, not null, so Name returns null and file operations fail through an
			// exception rather than on a null argument.
			m_sJobOptionsFileName		= "";

			m_bPDFPostProcess			= DEFAULT_PDF_POST_PROCESS;
			m_bProcessMasks				= DEFAULT_PDF_PROCESS_MASKS;
			m_bFixStripedImageTransparency = DEFAULT_PDF_FIX_STRIPPED_IMAGE_TRANSPARENCY;
			m_bCombineStripedImages		= DEFAULT_PDF_COMBINE_ADJACENT_IMAGES;
			m_bOptimizeSolidImages		= DEFAULT_PDF_OPTIMIZE_SOLID_IMAGES;
			m_bRemoveTextClipping		= DEFAULT_PDF_TEXTCLIPPING_REMOVE;
			m_bSimplifyClippingPaths	= DEFAULT_PDF_SIMPLIFY_CLIPPING_PATHS;
			m_ePDFVersionType			= DEFAULT_PDF_VERSION;
		}

		/// <summary>
		///   loads a proper jobOptions file... does NOT assume the standard
		/// </summary>
		static public JobOptions Load(string pFullPathFileName)
		{
			// Returns null without throwing when the path does not exist. A file that exists but
			// has bad values still gives an instance, with defaults or earlier values where
			// parsing stopped.
			if(!File.Exists(pFullPathFileName))
				return null;

			// priv c-tor...
			JobOptions recRetValue = new JobOptions(pFullPathFileName);
			// Parse logs and swallows its own exceptions, so the instance comes back even when
			// parsing stopped part way.
			recRetValue.Parse();
			return recRetValue;
		}

		/// <summary>
		/// loads a proper jobOptions file from the ProgramData/Brewery folder
		/// </summary>
		/// <param name="pAppName">native app name</param> 
		/// <param name="pJobOptions">just the joboptions file name not the full path. If null will load the standard</param> 
		static public JobOptions Load(string pAppName, string pJobOptions)
		{
			// Any directory and extension in pJobOptions are dropped and ".joboptions" is added,
			// so "Standard Document.JobOptions" becomes "<settings>\app\Standard
			// Document.joboptions". An empty name gives "<settings>\app\.joboptions", which
			// normally does not exist, so Load returns null.
			string sFullPathFileName = Utilities.GetBrewerySettingsFolder()  + "\\" + pAppName  + "\\"  + Path.GetFileNameWithoutExtension(pJobOptions) + ".joboptions";
			return Load(sFullPathFileName);
		}

		/// <summary>
		/// Loads a joboption file for the exe passed.  If no association or file exists returns the standar joboption file 
		/// JobOption file must exist in the [ProgramData]/Brewery/[appName] folder
		/// </summary>
		/// <param name="pAppName">native app name</param> 
		/// <param name="pExeName">case insensitive. empty string for brewery gui</param>
		/// <returns> constructed joboptions (null if not set or not exist)</returns>
		static public JobOptions FindBest(string pAppName, string pExeName)
		{
			// Discards the list of available files that the three-argument overload returns.
			ArrayList arrJobNames;
			return FindBest(pAppName, pExeName, out arrJobNames);
		}

		/// <summary>
		/// With several files, the choice comes from the registry and is checked against the list
		/// of files on disk, with the first listed file as the fallback. With exactly one file,
		/// that file is used whatever the registry says. With none, an empty name reaches Load,
		/// which then normally returns null. pExeName must not be null when there are several
		/// files, because ToLower is called on it.
		/// </summary>
		static public JobOptions FindBest(string pAppName, string pExeName, out ArrayList pJobOptionsFiles)
		{
			//associated job options?
			IBBRegistry iBBRegistry = BBRegistryFactory.GetRegistry();
			// Stays "" when the folder holds no .joboptions files, which is the case that leads
			// Load to a path that does not exist.
			string sFileName = "";

			string sKey = BreweryConst.BREWERY_REG_KEY + pAppName;
			pJobOptionsFiles =  GetJobOptFileNames(pAppName);
			
			if(pJobOptionsFiles.Count > 1)
			{
				pExeName = pExeName.ToLower();
				//HKCU Apps
				IBBRegistryKey regKeyCUApp = iBBRegistry.CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY + pAppName + "\\Applications");
				// May be null; every use below checks for that before reading it.
				IBBRegistryKey regKeyLocalMachine = iBBRegistry.LocalMachine.OpenSubKey(BreweryConst.BREWERY_REG_KEY + "Applications");
				
				if(pExeName.Length == 0)
				{
					IBBRegistryKey regKeyBrewery = iBBRegistry.CurrentUser.OpenSubKey(sKey);
					//job options filename used by brewery for that app IE. AcrobatDistiller, Excell, Default.JobOptions
					sFileName = (string)regKeyBrewery.GetValue("JobOptions","");
					// For the Brewery GUI (empty exe name) only the current user's "JobOptions"
					// value under the app's key is read; this branch does not check whether
					// OpenSubKey returned null.
					regKeyBrewery.Close();
				}
				else
				{
					//overridden by sub association for the app that is passed?
					sFileName = (string)regKeyCUApp.GetValue(pExeName);
					// Lookup order for a named exe: current-user value for the exe, then the
					// machine-wide value for the exe, then the machine-wide default value, then
					// the fixed name "Standard Document.JobOptions".
					if((sFileName == null) || (sFileName.Length == 0))
					{
						//maybe per computer?
						if(regKeyLocalMachine != null)
							sFileName = (string)regKeyLocalMachine.GetValue(pExeName);
					}
					if((sFileName == null) || (sFileName.Length == 0))
					{
						//could store a generic job options file here.....
						sFileName = (regKeyLocalMachine != null) ? (string)regKeyLocalMachine.GetValue("","Standard Document.JobOptions") : "Standard Document.JobOptions";
					}
				}
				
				// Both keys are closed before the name is checked against the file list, so
				// nothing below touches the registry.
				if(regKeyLocalMachine != null)
					regKeyLocalMachine.Close();
				regKeyCUApp.Close();

				//if a bad file name is used (perhaps the app was deinstalled) use the first joboptions file
				if(pJobOptionsFiles.Count > 0)
				{
					// The comparison ignores case and includes the extension, because the list
					// holds file names as found on disk, such as "Default.joboptions".
					bool bFound = false;
					string sLowercase = sFileName.ToLower();

					foreach(string sJobOptionsName in pJobOptionsFiles)
					{
						if(sJobOptionsName.ToLower() == sLowercase)
						{
							bFound = true;
							break;
						}
					}
					
					if(!bFound)
					{
						// The fallback is the first entry in whatever order Directory.GetFiles
						// returned, which is not sorted here.
						sFileName = (string) pJobOptionsFiles[0];
					}
				}
			}
			else if(pJobOptionsFiles.Count == 1)
			{
				sFileName = (string) pJobOptionsFiles[0];
			}
			
			return Load(pAppName, sFileName);
		}
		
		/// <summary>
		/// returns an Array of Strings of jobOptions file-names for the application passed
		/// </summary>
		static public ArrayList GetJobOptFileNames(string pNativeAppName)
		{
			// Returns bare file names with their extensions, ready to pass to Load(appName, name).
			// Directory.GetFiles throws when the app folder does not exist, and nothing here
			// catches that.
			ArrayList arrRetValue = new ArrayList();

			string sFolder =  Utilities.GetBrewerySettingsFolder() + "\\" + pNativeAppName + "\\";
			// The ".joboptions" search pattern matches regardless of case on Windows file systems,
			// so ".JobOptions" files are listed too.
			string[] arrStrNames = Directory.GetFiles(sFolder, "*.joboptions");
			
			foreach(string sFileName in arrStrNames)
			{
				arrRetValue.Add(Path.GetFileName(sFileName));
			}

			return arrRetValue;
		}
		
		/// <summary>
		/// additional copy constructor
		/// </summary>
		/// <returns>a copy of this job option</returns>
		public JobOptions DoCopy()
		{
			// Same result as Copy.
			return Copy();
		}
		
		/// <summary>
		/// Copies every field field by field into a fresh instance, including the file path, so
		/// Save on the copy rewrites the same file. UserRotation is not among the copied values, so
		/// the copy's UserRotation is 0.
		/// </summary>
		public JobOptions Copy()
		{
			JobOptions recRetValue = new JobOptions();

			recRetValue.m_sJobOptionsFileName			= this.m_sJobOptionsFileName;
			recRetValue.m_dHeight						= this.m_dHeight;
			recRetValue.m_dWidth							= this.m_dWidth;
			recRetValue.m_eOrient						= this.m_eOrient;

			recRetValue.m_eImageCompression				= this.m_eImageCompression;
			recRetValue.m_iImageResolution				= this.m_iImageResolution;
			recRetValue.m_iJpegQuality					= this.m_iJpegQuality;
			recRetValue.m_iImageAliasingText				= this.m_iImageAliasingText;
			recRetValue.m_iImageAliasingGraphics			= this.m_iImageAliasingGraphics;

			recRetValue.m_bLineMergeOn					= this.m_bLineMergeOn;
			recRetValue.m_eBlendMode						= this.m_eBlendMode;
			recRetValue.m_dBlendAlpha					= this.m_dBlendAlpha;
			recRetValue.m_sFileBuffer					= this.m_sFileBuffer;
			recRetValue.m_ePDFVersionType				= this.m_ePDFVersionType;
			
			recRetValue.m_bPDFPostProcess               = this.m_bPDFPostProcess;
			recRetValue.m_bProcessMasks                 = this.m_bProcessMasks;
			recRetValue.m_bFixStripedImageTransparency  = this.m_bFixStripedImageTransparency;
			recRetValue.m_bCombineStripedImages         = this.m_bCombineStripedImages;
			recRetValue.m_bOptimizeSolidImages          = this.m_bOptimizeSolidImages;
			recRetValue.m_bRemoveTextClipping           = this.m_bRemoveTextClipping;
			recRetValue.m_bSimplifyClippingPaths        = this.m_bSimplifyClippingPaths;

			return recRetValue;
		}



		/// <summary>
		/// Gives only the file name part of the bound path, for example "Default.joboptions", or
		/// null when no file is bound.
		/// </summary>
		public string Name
		{
			get
			{
				if (m_sJobOptionsFileName == null || m_sJobOptionsFileName.Length == 0)
				{
					return null;
				}

				return Path.GetFileName(m_sJobOptionsFileName);
			}
		}

		public void SetHeight(double pHeight)
		{
			Height = pHeight;
		}
		public double GetHeight()
		{
			return Height;
		}
		/// <summary>
		/// The setter ignores values of -2 and below, so -1 (not set) and any positive size are
		/// accepted, and -5 leaves the old value in place.
		/// </summary>
		public double Height
		{
			set
			{
				if(value > -2)
					m_dHeight = value;
			}
			get
			{
				return m_dHeight;
			}
		}

		public double GetWidth()
		{
			return Width;
		}

		public void SetWidth(double pWidth)
		{
			Width = pWidth;
		}
		/// <summary>
		/// Same acceptance rule as Height: values above -2 are stored, others are ignored.
		/// </summary>
		public double Width
		{
			set
			{
				if(value > -2)
					m_dWidth = value;
			}
			get
			{
				return m_dWidth;
			}
		}
		public void SetOrient(int pOrient)
		{
			Orient = (PbPsOrientationEnu) pOrient;
		}
		public int GetOrient()
		{
			return (int)Orient;
		}
		// The rotation the user asked for (PageRotation.GhostScriptPageRotation sets it).
		public int UserRotation { get; set; }
		/// <summary>
		/// Stores any value, including integers that no enum member names, because SetOrient and
		/// Parse cast raw integers.
		/// </summary>
		public PbPsOrientationEnu Orient
		{
			set
			{	
				m_eOrient = value;
			}
			get
			{
				return m_eOrient;
			}
		}

		public void SetImageCompression(int pImageCompression)
		{
			ImageCompression = (ConverterImageCompression) pImageCompression;
		}
		public int GetImageCompression()
		{
			return (int) ImageCompression;
		}
		public ConverterImageCompression ImageCompression
		{
			set
			{	
				m_eImageCompression = value;
			}
			get
			{
				return m_eImageCompression;
			}
		}

		public void SetImageResolution(int pImageResolution)
		{
			ImageResolution = pImageResolution;
		}
		public int GetImageResolution()
		{
			return ImageResolution;
		}
		/// <summary>
		/// Unlike most setters here, this one clamps rather than ignores. For example, 0 becomes 4
		/// and 5000 becomes 3200. -1 is kept as is, and AppendPostScript then writes no
		/// downsampling and no HWResolution, because both need a value above 0.
		/// </summary>
		public int ImageResolution
		{
			set
			{
				// Checked before the lower clamp so that -1 is not turned into 4.
				if(value == -1)
				{ m_iImageResolution = value; return; }

				if(value < 4)
				{ m_iImageResolution = 4; return; }

				if(value > 3200)
				{ m_iImageResolution = 3200; return; }

				m_iImageResolution = value;
			}
			get
			{
				return m_iImageResolution;
			}
		}


		public void SetJpegQuality(int pJpegQuality)
		{
			JpegQuality = pJpegQuality;
		}
		public int GetJpegQuality()
		{
			return JpegQuality;
		}
		/// <summary>
		/// Values outside 0 to 100 are silently ignored, so the previous value stays in place.
		/// </summary>
		public int JpegQuality
		{
			set
			{
				if (value >= 0 && value <= 100)
				{
					m_iJpegQuality = value;
				}
			}
			get
			{
				return m_iJpegQuality;
			}
		}

		public void SetImageAliasingText(int pImageAliasingText)
		{
			ImageAliasingText = pImageAliasingText;
		}
		public int GetImageAliasingText()
		{
			return ImageAliasingText;
		}
		/// <summary>
		/// Only 0 to 4 is stored; anything else keeps the previous value.
		/// </summary>
		public int ImageAliasingText
		{
			set
			{
				if (value >= 0 && value <= 4)
					m_iImageAliasingText = value;
			}
			get
			{
				return m_iImageAliasingText;
			}
		}
		public void SetImageAliasingGraphics(int pImageAliasingGraphics)
		{
			ImageAliasingGraphics = pImageAliasingGraphics;
		}
		public int GetImageAliasingGraphics()
		{
			return ImageAliasingGraphics;
		}
		/// <summary>
		/// Same 0 to 4 rule as ImageAliasingText.
		/// </summary>
		public int ImageAliasingGraphics
		{
			set
			{
				if (value >= 0 && value <= 4)
					{ m_iImageAliasingGraphics = value; }
			}
			get
			{
				return m_iImageAliasingGraphics;
			}
		}

		public void SetLineMergeOn(bool pLineMergeOn)
		{
			LineMergeOn = pLineMergeOn;
		}
		public bool GetLineMergeOn()
		{
			return LineMergeOn;
		}
		public bool LineMergeOn
		{
			set
			{	m_bLineMergeOn = value; }
			get
			{	return m_bLineMergeOn; }
		}
		public void SetBlendMode(int pBlendMode)
		{
			BlendMode = (ApBlendModeEnum) pBlendMode;
		}
		public int GetBlendMode()
		{
			return (int) BlendMode;
		}
		public ApBlendModeEnum BlendMode
		{
			set
			{	
				m_eBlendMode = value;
			}
			get
			{	return m_eBlendMode; }
		}

		public void SetBlendAlpha(double pBlendAlpha)
		{
			BlendAlpha = pBlendAlpha;
		}
		public double GetBlendAlpha()
		{
			return BlendAlpha;
		}
		/// <summary>
		/// Values outside 0 to 1 are ignored here; SetPageTransparentcy writes the field directly
		/// after passing the value through Utilities.ZeroToOne instead.
		/// </summary>
		public double BlendAlpha
		{
			set
			{
				if (value >= 0 && value <= 1)
				{
					m_dBlendAlpha = value;
				}
			}
			get
			{
				return m_dBlendAlpha;
			}
		}

		/// <summary>
		/// Indicated whether post processing of PDF file should occur
		/// </summary>
		public void SetPDFPostProcess(bool pPDFPostProcess)
		{
			PDFPostProcess = pPDFPostProcess;
		}
		public bool GetPDFPostProcess()
		{
			return PDFPostProcess;
		}
		public bool PDFPostProcess
		{
			set
			{
				m_bPDFPostProcess = value;
			}
			get
			{
				return m_bPDFPostProcess;
			}
		}

		public void SetPostProcessProcessMasks(bool pPostProcessProcessMasks)
		{
			PostProcessProcessMasks = pPostProcessProcessMasks;
		}
		public bool GetPostProcessProcessMasks()
		{
			return PostProcessProcessMasks;
		}
		public bool PostProcessProcessMasks
		{
			set
			{	m_bProcessMasks = value; }
			get
			{	return m_bProcessMasks; }
		}
		public void SetPostProcessFixStripedImageTransparency(bool pPostProcessFixStripedImageTransparency)
		{
			PostProcessFixStripedImageTransparency = pPostProcessFixStripedImageTransparency;
		}
		public bool GetPostProcessFixStripedImageTransparency()
		{
			return PostProcessFixStripedImageTransparency;
		}
		public bool PostProcessFixStripedImageTransparency
		{
			set
			{	m_bFixStripedImageTransparency = value; }
			get
			{	return m_bFixStripedImageTransparency; }
		}

		public void SetPostProcessCombineStripedImages(bool pPostProcessCombineStripedImages)
		{
			PostProcessCombineStripedImages = pPostProcessCombineStripedImages;
		}
		public bool GetPostProcessCombineStripedImages()
		{
			return PostProcessCombineStripedImages;
		}
		public bool PostProcessCombineStripedImages
		{
			set
			{	m_bCombineStripedImages = value; }
			get
			{	return m_bCombineStripedImages; }
		}
		public void SetPostProcessOptimizeSolidColorImages(bool pPostProcessOptimizeSolidColorImages)
		{
			PostProcessOptimizeSolidColorImages = pPostProcessOptimizeSolidColorImages;
		}
		public bool GetPostProcessOptimizeSolidColorImages()
		{
			return PostProcessOptimizeSolidColorImages;
		}
		public bool PostProcessOptimizeSolidColorImages
		{
			set
			{	m_bOptimizeSolidImages = value; }
			get
			{	return m_bOptimizeSolidImages; }
		}

		public void SetPostProcessRemoveTextClipping(bool pPostProcessRemoveTextClipping)
		{
			PostProcessRemoveTextClipping = pPostProcessRemoveTextClipping;
		}
		public bool GetPostProcessRemoveTextClipping()
		{
			return PostProcessRemoveTextClipping;
		}
		public bool PostProcessRemoveTextClipping
		{
			set
			{	m_bRemoveTextClipping = value; }
			get
			{	return m_bRemoveTextClipping; }
		}

		public void SetPostProcessSimplifyClippingPaths(bool pPostProcessSimplifyClippingPaths)
		{
			PostProcessSimplifyClippingPaths = pPostProcessSimplifyClippingPaths;
		}
		public bool GetPostProcessSimplifyClippingPaths()
		{
			return PostProcessSimplifyClippingPaths;
		}
		public bool PostProcessSimplifyClippingPaths
		{
			set
			{	m_bSimplifyClippingPaths = value; }
			get
			{	return m_bSimplifyClippingPaths; }
		}

		/// <summary>
		/// The integer is cast without checking, so any number read from a file is stored as a
		/// PdfVersionType.
		/// </summary>
		public void SetPostProcessPDFVersion(int pPostProcessPDFVersion)
		{
			PostProcessPDFVersion = (PdfVersionType) pPostProcessPDFVersion;
		}
		public int GetPostProcessPDFVersion()
		{
			return (int) PostProcessPDFVersion;
		}
		public PdfVersionType PostProcessPDFVersion
		{
			set
			{	
				m_ePDFVersionType = value;
			}
			get
			{	return m_ePDFVersionType; }
		}

		/// <summary>
		/// Matches the name without regard to case. Any name not listed leaves
		/// ApBlendModeEnum.None, which AppendTransparentcyPostScript turns into no blend command. A
		/// null name throws on ToLower.
		/// </summary>
		public void SetPageTransparentcy(string pBlendMode, double pAlpha)
		{
			ApBlendModeEnum eBlendMode = ApBlendModeEnum.None;

			switch (pBlendMode.ToLower())
			{
				case "normal":
					eBlendMode = ApBlendModeEnum.Normal;
					break;
				case "multiply":
					eBlendMode = ApBlendModeEnum.Multiply;
					break;
				case "screen":
					eBlendMode = ApBlendModeEnum.Screen;
					break;
				case "overlay":
					eBlendMode = ApBlendModeEnum.Overlay;
					break;
				case "darken":
					eBlendMode = ApBlendModeEnum.Darken;
					break;
				case "lighten":
					eBlendMode = ApBlendModeEnum.Lighten;
					break;
				case "colordodge":
					eBlendMode = ApBlendModeEnum.ColorDodge;
					break;
				case "colorburn":
					eBlendMode = ApBlendModeEnum.ColorBurn;
					break;
				case "hardlight":
					eBlendMode = ApBlendModeEnum.HardLight;
					break;
				case "softlight":
					eBlendMode = ApBlendModeEnum.SoftLight;
					break;
				case "difference":
					eBlendMode = ApBlendModeEnum.Difference;
					break;
				case "exclusion":
					eBlendMode = ApBlendModeEnum.Exclusion;
					break;
				case "luminosity":
					eBlendMode = ApBlendModeEnum.Luminosity;
					break;
				case "hue":
					eBlendMode = ApBlendModeEnum.Hue;
					break;
				case "saturation":
					eBlendMode = ApBlendModeEnum.Saturation;
					break;
				case "color":
					eBlendMode = ApBlendModeEnum.Color;
					break;
			}

			// Both overloads skip the BlendAlpha property setter and write the fields directly.
			SetPageTransparentcy(eBlendMode, pAlpha);
		}

		/// <summary>
		/// Does not turn on LineMergeOn, so nothing is emitted from these values until that flag is
		/// set.
		/// </summary>
		public void SetPageTransparentcy(ApBlendModeEnum pBlendMode, double pAlpha)
		{
			m_dBlendAlpha = Utilities.ZeroToOne(pAlpha);
			m_eBlendMode = pBlendMode;
		}


		/// <summary>
		/// Finds the first occurrence of key anywhere in m_sFileBuffer and returns the text from
		/// just after it to the next '\r', trimmed. For example, "%JPEGQuality 80\r\n" gives "80".
		/// It returns false when the key is missing, when no '\r' follows it (LF-only files or an
		/// unterminated last line), or when the value is blank.
		/// </summary>
		private bool GetVariable(string key, out string val)
		{
			int i = 0, j = 0;
			val = null;

			// The first match wins, so when Save appended an old header after its own, the new
			// header written at the top is the one read.
			i = m_sFileBuffer.IndexOf(key);

			if (i > -1)
			{
				i += key.Length;
				j = m_sFileBuffer.IndexOf('\r', i);

				// j == i means the '\r' comes right after the key, which is an empty value.
				if (j > i)
				{
					val = (m_sFileBuffer.Substring(i, j - i)).Trim();

					if (val != null && val.Length > 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Reads the whole file as ASCII and then looks up each key in turn, assigning through the
		/// property setters so clamping and range checks apply. A value that fails Int32.Parse or
		/// Double.Parse throws, which skips all later keys while keeping the earlier ones, and the
		/// exception is only logged.
		/// </summary>
		private void Parse()
		{
			try
			{
				StreamReader sr = new StreamReader(m_sJobOptionsFileName, System.Text.Encoding.ASCII);

				if (sr == null)
				{
					return;
				}

				// The reader is not closed when ReadToEnd throws; the catch only logs.
				m_sFileBuffer = sr.ReadToEnd();
				sr.Close();

				string val;

				// Height and Width are parsed with Utilities.NFI rather than the current culture,
				// matching how Save writes them with Utilities.STR.
				if (GetVariable(KEY_HEIGHT, out val))
				{
					Height = Double.Parse(val, Utilities.NFI);
				}

				if (GetVariable(KEY_WIDTH, out val))
				{
					Width = Double.Parse(val, Utilities.NFI);
				}

				if (GetVariable(KEY_IMAGE_COMPRESSION, out val))
				{
					// Enum keys are cast from the parsed integer without a range check.
					ImageCompression = (ConverterImageCompression) (Int32.Parse(val));
				}

				if (GetVariable(KEY_ORIENTATION, out val))
				{
					Orient = (PbPsOrientationEnu) (Int32.Parse(val));
				}

				if (GetVariable(KEY_IMAGE_RESOLUTION, out val))
				{
					ImageResolution = Int32.Parse(val);
				}

				if (GetVariable(KEY_JPEG_QUALITY, out val))
				{
					JpegQuality = Int32.Parse(val);
				}

				if (GetVariable(KEY_IMAGE_ALIASING_TEXT, out val))
				{
					ImageAliasingText = Int32.Parse(val);
				}

				if (GetVariable(KEY_IMAGE_ALIASING_GRAPHICS, out val))
				{
					ImageAliasingGraphics = Int32.Parse(val);
				}

				if (GetVariable(KEY_LINE_MERGE_ON, out val))
				{
					// Flag keys are true for any non-zero integer, so "1" and "5" both turn the
					// flag on, and only "0" turns it off.
					LineMergeOn = (Int32.Parse(val) != 0);
				}

				if (GetVariable(KEY_LINE_MERGE_BLEND_MODE, out val))
				{
					BlendMode = (ApBlendModeEnum) (Int32.Parse(val));
				}

				if (GetVariable(KEY_LINE_MERGE_BLEND_ALPHA, out val))
				{
					BlendAlpha = Double.Parse(val, Utilities.NFI);
				}

				if (GetVariable(KEY_PDF_POST_PROCESS, out val))
				{
					PDFPostProcess = Int32.Parse(val) != 0;
				}

				if (GetVariable(KEY_PDF_VERSION, out val))
				{
					PostProcessPDFVersion = (PdfVersionType) Int32.Parse(val);
				}

				if (GetVariable(KEY_PDF_PROCESS_MASKS, out val))
				{
					PostProcessProcessMasks = Int32.Parse(val) != 0;
				}

				if (GetVariable(KEY_PDF_FIX_STRIPED_IMAGE_TRANSPARENCY, out val))
				{
					PostProcessFixStripedImageTransparency = Int32.Parse(val) != 0;
				}

				if (GetVariable(KEY_PDF_COMBINE_ADJACENT_IMAGES, out val))
				{
					PostProcessCombineStripedImages = Int32.Parse(val) != 0;
				}

				if (GetVariable(KEY_PDF_OPTIMIZE_SOLID_IMAGES, out val))
				{
					PostProcessOptimizeSolidColorImages = Int32.Parse(val) != 0;
				}

				if (GetVariable(KEY_PDF_TEXTCLIPPING_REMOVE, out val))
				{
					PostProcessRemoveTextClipping = Int32.Parse(val) != 0;
				}

				if (GetVariable(KEY_PDF_SIMPLIFY_CLIPPING_PATHS, out val))
				{
					PostProcessSimplifyClippingPaths = Int32.Parse(val) != 0;
				}
			}
			catch(Exception ex)
			{
				// The log source name given here differs from the class name used in
				// AppendPostScript's entries.
				PsDoc.Log.Err("FormSettings.ParseJobOptions", null, ex);
			}
			finally
			{
				// Runs on success and failure alike, so the buffer never outlives the call.
				m_sFileBuffer = null;
			}
		}


		/// <summary>
		/// Keeps in-memory values for keys absent from the file, because Parse does not reset to
		/// defaults first.
		/// </summary>
		public void Reload()
		{
			Parse();
		}

		/// <summary>
		/// Reads the current file, then overwrites it with a fresh header of all keys, followed by
		/// everything that came after the old header's lone '%' line. For example, "...%\r\n/Param
		/// true\r\n" keeps "/Param true\r\n". Returns false when the file cannot be read or
		/// written, including for an instance whose path is "".
		/// </summary>
		public bool Save()
		{
			try
			{
				//first load the app settings..
				StreamReader sr = new StreamReader(m_sJobOptionsFileName, System.Text.Encoding.ASCII);
				// The file is read completely before the writer opens it, because opening with
				// append = false empties it.
				if (sr == null)
				{
					return false;
				}
				m_sFileBuffer = sr.ReadToEnd();
				sr.Close();

				//open the file in overwrite mode..
				StreamWriter sw = new StreamWriter(m_sJobOptionsFileName, false, System.Text.Encoding.ASCII);
				if (sw == null)
				{
					return false;
				}
				// Parse reads a value up to '\r': keep CRLF lines on every platform (Mono writes LF).
				sw.NewLine = "\r\n";

				// Doubles go through Utilities.STR so that Parse can read them back with
				// Utilities.NFI.
				sw.WriteLine(KEY_HEIGHT + " " + Utilities.STR(m_dHeight));
				sw.WriteLine(KEY_WIDTH + " " + Utilities.STR(m_dWidth));
				sw.WriteLine(KEY_ORIENTATION + " " + ((int)m_eOrient).ToString());
				sw.WriteLine(KEY_IMAGE_COMPRESSION + " " + ((int)m_eImageCompression).ToString());
				sw.WriteLine(KEY_IMAGE_RESOLUTION + " " + m_iImageResolution.ToString());
				sw.WriteLine(KEY_JPEG_QUALITY + " " + m_iJpegQuality.ToString());
				sw.WriteLine(KEY_IMAGE_ALIASING_TEXT + " " + m_iImageAliasingText.ToString());
				sw.WriteLine(KEY_IMAGE_ALIASING_GRAPHICS + " " + m_iImageAliasingGraphics.ToString());
				sw.WriteLine(KEY_LINE_MERGE_ON + " " + (m_bLineMergeOn ? "1" : "0"));
				sw.WriteLine(KEY_LINE_MERGE_BLEND_MODE + " " + ((int)m_eBlendMode).ToString());
				sw.WriteLine(KEY_LINE_MERGE_BLEND_ALPHA + " " + Utilities.STR(m_dBlendAlpha));
				sw.WriteLine(KEY_PDF_POST_PROCESS + " " + (m_bPDFPostProcess ? "1" : "0"));
				sw.WriteLine(KEY_PDF_VERSION + " " + ((int) m_ePDFVersionType).ToString());
				sw.WriteLine(KEY_PDF_PROCESS_MASKS + " " + (m_bProcessMasks ? "1" : "0"));
				sw.WriteLine(KEY_PDF_FIX_STRIPED_IMAGE_TRANSPARENCY + " " + (m_bFixStripedImageTransparency ? "1" : "0"));
				sw.WriteLine(KEY_PDF_COMBINE_ADJACENT_IMAGES + " " + (m_bCombineStripedImages ? "1" : "0"));
				sw.WriteLine(KEY_PDF_OPTIMIZE_SOLID_IMAGES + " " + (m_bOptimizeSolidImages ? "1" : "0"));
				sw.WriteLine(KEY_PDF_TEXTCLIPPING_REMOVE + " " + (m_bRemoveTextClipping ? "1" : "0"));
				sw.WriteLine(KEY_PDF_SIMPLIFY_CLIPPING_PATHS + " " + (m_bSimplifyClippingPaths ? "1" : "0"));
				// This lone '%' closes the key header, so that the next Save finds it as the first
				// line holding only '%' and does not write the header keys twice.
				sw.WriteLine("%");

				//write the remainder of the file...
				System.Text.RegularExpressions.Match mHeaderEnd = System.Text.RegularExpressions.Regex.Match(m_sFileBuffer, @"^%\r?$", System.Text.RegularExpressions.RegexOptions.Multiline);
				// The pattern matches a line holding only '%' with an optional '\r'. Without such
				// a line, i stays -1 and the whole old file, old header included, is appended
				// after the new one.
				int i = mHeaderEnd.Success ? mHeaderEnd.Index : -1;
				if (i > -1)
				{
					//scan to end of that line
					int j = m_sFileBuffer.IndexOf("\n", i);
					// Skips past the '\n' that ends the '%' line. When the file ends without a
					// '\n', only the '%' is dropped and any trailing '\r' is kept.
					if (j > -1)
					{
						m_sFileBuffer = m_sFileBuffer.Substring(j + 1);
					}
					else
						m_sFileBuffer = m_sFileBuffer.Substring(i + 1);
				}

				// Everything after the header is written back unchanged, so extra PostScript kept
				// in the file survives Save.
				sw.Write(m_sFileBuffer);

				sw.Close();
				return true;
			}
			catch(Exception ex)
			{
				PsDoc.Log.Err("FormSettings.SaveJobOptions", null, ex);
			}
			finally
			{
				m_sFileBuffer = null;
			}

			return false;
		}


		/// <summary>
		/// Writes one "Name=value" list, with enums as integers and flags as 1 or 0, for logging.
		/// Any exception is turned into an error text instead of being thrown.
		/// </summary>
		public override string ToString()
		{
			try
			{
				StringBuilder sbTmp = new StringBuilder();
				sbTmp.Append("Height=");
				sbTmp.Append(Utilities.STR(m_dHeight));
				sbTmp.Append(", Width=");
				sbTmp.Append(Utilities.STR(m_dWidth));
				sbTmp.Append(", ImageCompression=");
				sbTmp.Append((int)m_eImageCompression);
				sbTmp.Append(", Orientation=");
				sbTmp.Append((int)m_eOrient);
				sbTmp.Append(", ImageResolution=");
				sbTmp.Append(m_iImageResolution);
				sbTmp.Append(", JPEGQuality=");
				sbTmp.Append(m_iJpegQuality);
				sbTmp.Append(", ImageAliasingText=");
				sbTmp.Append(m_iImageAliasingText);
				sbTmp.Append(", ImageAliasingGraphics=");
				sbTmp.Append(m_iImageAliasingGraphics);
				sbTmp.Append(", LineMergeOn=");
				sbTmp.Append(m_bLineMergeOn ? "1" : "0");
				sbTmp.Append(", LineMergeBlendMode=");
				sbTmp.Append((int)m_eBlendMode);
				sbTmp.Append(", LineMergeBlendAlpha=");
				sbTmp.Append(Utilities.STR(m_dBlendAlpha));
				sbTmp.Append(", LineMergeBlendAlpha=");
				sbTmp.Append(Utilities.STR(m_dBlendAlpha));
				sbTmp.Append(", PDFPostProcess=");
				sbTmp.Append(m_bPDFPostProcess ? "1" : "0");
				sbTmp.Append(", PDFVersion=");
				sbTmp.Append((int) m_ePDFVersionType);
				sbTmp.Append(", ProcessMask=");
				sbTmp.Append(m_bProcessMasks ? "1" : "0");
				sbTmp.Append(", FixStripedImagesTrasparency=");
				sbTmp.Append(m_bFixStripedImageTransparency ? "1" : "0");
				sbTmp.Append(", CombineAdjacentImages=");
				sbTmp.Append(m_bCombineStripedImages ? "1" : "0");
				sbTmp.Append(", OptimizeSolidImages=");
				sbTmp.Append(m_bOptimizeSolidImages ? "1" : "0");
				sbTmp.Append(", RemoveTextClipping=");
				sbTmp.Append(m_bRemoveTextClipping ? "1" : "0");
				sbTmp.Append(", SimplifyClippingPaths=");
				sbTmp.Append(m_bSimplifyClippingPaths ? "1" : "0");

				return sbTmp.ToString();
			}
			catch (Exception e)
			{
				return "JobOptions.ToString() error! " + e.ToString();
			}
		}

		/// <summary>
		/// First copies the bound file into the target line by line, leaving out lines whose
		/// trimmed text starts with "/ColorConversionStrategy". Then it adds a setdistillerparams
		/// block and a setpagedevice block, each only when its settings call for it. A failure
		/// while copying is logged and the second part still runs, so the result reflects only the
		/// second part.
		/// </summary>
		internal bool AppendPostScript(StreamWriter TargetPsSW)
		{
			StreamReader srJobOptions = null;
			try
			{
				// ASCII decoding is used here, as in Parse and Save.
				srJobOptions =	new StreamReader(m_sJobOptionsFileName, System.Text.Encoding.ASCII);

				while (true)
				{
					// Reading stops at end of file.
					string sLine = srJobOptions.ReadLine();
					// ReadLine returns null only at the end of the stream, which is the only way
					// out of the loop.
					if (sLine == null)
						break;

					// The trimmed check also drops indented "/ColorConversionStrategy" lines, but
					// the prefix match means longer names that start the same way are dropped as
					// well.
					if (sLine.Trim().StartsWith("/ColorConversionStrategy") == false)
					{
						TargetPsSW.WriteLine(sLine);
					}
				}
				srJobOptions.Close();
			}
			catch (Exception e)
			{
				PsDoc.Log.Err(CLASS_NAME + "AppendPostScript", null, e);
				if (srJobOptions != null)
					srJobOptions.Close();
			}

			//...and add PS commands to end of script

			try
			{
				// The blank line keeps the added commands apart from the last copied line even
				// when the file has no final newline.
				TargetPsSW.WriteLine("");

				// The comparisons treat the enum values as ordered numbers: any compression above
				// Default, any positive resolution, or any orientation above Default opens the
				// block.
				if(m_eImageCompression > ConverterImageCompression.Default || m_iImageResolution > 0 || m_eOrient > PbPsOrientationEnu.Default)
				{
					TargetPsSW.WriteLine("");
					TargetPsSW.WriteLine("%DistillerParameter Mods");
					TargetPsSW.WriteLine("<<");

					// Compression values other than Flate and JPEG write no filter entries, so the
					// file's own settings stay in effect for them.
					if (m_eImageCompression == ConverterImageCompression.Flate)
					{
						TargetPsSW.WriteLine("/EncodeColorImages true");
						TargetPsSW.WriteLine("/AutoFilterColorImages false");
						TargetPsSW.WriteLine("/ColorImageFilter /FlateEncode");
						TargetPsSW.WriteLine("/ColorImageDepth -1");
						TargetPsSW.WriteLine("/EncodeGrayImages true");
						TargetPsSW.WriteLine("/AutoFilterGrayImages false");
						TargetPsSW.WriteLine("/GrayImageFilter /FlateEncode");
						TargetPsSW.WriteLine("/GrayImageDepth -1");
						TargetPsSW.WriteLine("/EncodeMonoImages true");
						TargetPsSW.WriteLine("/MonoImageFilter /CCITTFaxEncode");
						TargetPsSW.WriteLine("/MonoImageDepth -1");
						TargetPsSW.WriteLine("/MonoImageDict <<");
						TargetPsSW.WriteLine("  /K -1");
						TargetPsSW.WriteLine("  >>");
					}
					else if (m_eImageCompression == ConverterImageCompression.JPEG)
					{
						// JPEG uses DCT for color and gray images with a QFactor of 0.1, while
						// mono images still use CCITT fax as in the Flate branch.
						TargetPsSW.WriteLine("/EncodeColorImages true");
						TargetPsSW.WriteLine("/AutoFilterColorImages false");
						TargetPsSW.WriteLine("/ColorImageFilter /DCTEncode");
						TargetPsSW.WriteLine("/ColorImageDepth -1");
						TargetPsSW.WriteLine("/ColorACSImageDict <<");
						TargetPsSW.WriteLine("   /QFactor 0.1");
						TargetPsSW.WriteLine("   /HSamples [1 1 1 1]");
						TargetPsSW.WriteLine("   /VSamples [1 1 1 1]");
						TargetPsSW.WriteLine("   /Blend 1");
						TargetPsSW.WriteLine("   /ColorTransform 1");
						TargetPsSW.WriteLine("   >>");
						TargetPsSW.WriteLine("/EncodeGrayImages true");
						TargetPsSW.WriteLine("/AutoFilterGrayImages false");
						TargetPsSW.WriteLine("/GrayImageFilter /DCTEncode");
						TargetPsSW.WriteLine("/GrayImageDepth -1");
						TargetPsSW.WriteLine("/GrayACSImageDict <<");
						TargetPsSW.WriteLine("  /QFactor 0.1");
						TargetPsSW.WriteLine("  /HSamples [1 1 1 1]");
						TargetPsSW.WriteLine("  /VSamples [1 1 1 1]");
						TargetPsSW.WriteLine("  /Blend 1");
						TargetPsSW.WriteLine("  /ColorTransform 1");
						TargetPsSW.WriteLine("  >>");
						TargetPsSW.WriteLine("/EncodeMonoImages true");
						TargetPsSW.WriteLine("/MonoImageFilter /CCITTFaxEncode");
						TargetPsSW.WriteLine("/MonoImageDepth -1");
						TargetPsSW.WriteLine("/MonoImageDict <<");
						TargetPsSW.WriteLine("  /K -1");
						TargetPsSW.WriteLine("  >>");
					}

					// The threshold of 1.0 makes any image above the target resolution be
					// downsampled. Color uses Bicubic, while gray and mono use Subsample.
					if(m_iImageResolution > 0)
					{
						TargetPsSW.WriteLine("/DownsampleColorImages true");
						TargetPsSW.WriteLine("/ColorImageDepth -1");
						TargetPsSW.WriteLine("/ColorImageDownsampleThreshold 1.0");
						TargetPsSW.WriteLine("/ColorImageDownsampleType /Bicubic");
						TargetPsSW.WriteLine("/ColorImageResolution {0}"     , m_iImageResolution);

						TargetPsSW.WriteLine("/DownsampleGrayImages true");
						TargetPsSW.WriteLine("/GrayImageDepth -1");
						TargetPsSW.WriteLine("/GrayImageDownsampleThreshold 1.0");
						TargetPsSW.WriteLine("/GrayImageDownsampleType /Subsample");
						TargetPsSW.WriteLine("/GrayImageResolution {0}"      , m_iImageResolution);

						TargetPsSW.WriteLine("/DownsampleMonoImages true");
						TargetPsSW.WriteLine("/MonoImageDownsampleThreshold 1.0");
						TargetPsSW.WriteLine("/MonoImageDownsampleType /Subsample");
						TargetPsSW.WriteLine("/MonoImageResolution {0}"      , m_iImageResolution);
					}
			
					// Fixed orientations are the values strictly between Default and Auto; for
					// them page auto-rotation is turned off so the requested orientation is kept.
					if (m_eOrient > PbPsOrientationEnu.Default && m_eOrient < PbPsOrientationEnu.Auto)
					{
						TargetPsSW.WriteLine("/AutoRotatePages /None");
					}
					else if (m_eOrient == PbPsOrientationEnu.Auto)
					{
						// Auto lets rotation be chosen page by page; orientations above Auto write
						// neither entry.
						TargetPsSW.WriteLine("/AutoRotatePages /PageByPage");
					}

					// Closes the dictionary opened above, so every branch inside must write only
					// key/value pairs.
					TargetPsSW.WriteLine(">> setdistillerparams");
				}	

				//global dimensions and resolution..PageDevice dictionary..allows to override the gui
				if ((m_iImageResolution > 0) || (m_dWidth > 0 && m_dHeight > 0) || (m_eOrient > PbPsOrientationEnu.Default && m_eOrient < PbPsOrientationEnu.Auto))
				{
					// Distiller adds the JobOptions settings to the dictionary when the PS file has been accepted.
					// This lets the developer or administrator add additional PostScript to a particular JobOptions file. 
					// JobOptions can also contain PageDeviceDict entries added by Acrobat.
				

					TargetPsSW.WriteLine("");
					// Opens the page device dictionary, which is written only when at least one of
					// its three entries applies.
					TargetPsSW.WriteLine("%PageDevice Mods");
					TargetPsSW.WriteLine("<<");
					if (m_iImageResolution > 0)
					{
                        // The device resolution is never below 300: 72 gives [ 300 300 ], 600
                        // gives [ 600 600 ].
                        TargetPsSW.WriteLine("  /HWResolution [ {0} {1} ]" , (m_iImageResolution < 300 ? 300 : m_iImageResolution), (m_iImageResolution < 300 ? 300 : m_iImageResolution));
					}
					// Both sizes must be positive, so the -1 default for either one skips
					// PageSize.
					if (m_dWidth > 0 && m_dHeight > 0)
					{
						TargetPsSW.WriteLine("  /PageSize [ {0} {1} ]"               , Utilities.STR(m_dWidth), Utilities.STR(m_dHeight));
					}
					// Same fixed-orientation range as the /AutoRotatePages /None case, written as
					// the enum's integer value.
					if (m_eOrient > PbPsOrientationEnu.Default && m_eOrient < PbPsOrientationEnu.Auto)
					{
						TargetPsSW.WriteLine("  /Orientation {0}"                    , (int)m_eOrient);	//this is for "Acrobat"...there is no other documentation of this...
					}
					TargetPsSW.WriteLine(">> setpagedevice");
				}
				// Reached even when copying the file failed in the first part, so true only means
				// the added commands were written.
				return true;
			}
			catch (Exception e)
			{
				PsDoc.Log.Err(CLASS_NAME + "AppendPostScript", null, e);
			}

			return false;
		}


		/// <summary>
		/// Writes a single .setblendmode command for the chosen blend mode when line merge is on.
		/// It returns true in every path, including when nothing is written.
		/// </summary>
		internal bool AppendTransparentcyPostScript(StreamWriter TargetPsSW)
		{
			//...skip this if was not requested on output
			if (m_bLineMergeOn == false)
			{
				// With line merge off nothing is written and the call still counts as success.
				return true;
			}

			// A null writer is not an error here; the method simply writes nothing.
			if (TargetPsSW == null)
			{
				return true;
			}

			string sRenderingMode = null;
			string sBlendAlpha = null;

			// Each named mode maps to the PostScript blend mode of the same name.
			switch (m_eBlendMode)
			{
				case ApBlendModeEnum.ColorBurn:
					sRenderingMode = "/ColorBurn";
					break;
				case ApBlendModeEnum.ColorDodge:
					sRenderingMode = "/ColorDodge";
					break;
				case ApBlendModeEnum.Darken:
					sRenderingMode = "/Darken";
					break;
				case ApBlendModeEnum.Difference:
					sRenderingMode = "/Difference";
					break;
				case ApBlendModeEnum.Exclusion:
					sRenderingMode = "/Exclusion";
					break;
				case ApBlendModeEnum.HardLight:
					sRenderingMode = "/HardLight";
					break;
				case ApBlendModeEnum.Lighten:
					sRenderingMode = "/Lighten";
					break;
				case ApBlendModeEnum.Multiply:
					sRenderingMode = "/Multiply";
					break;
				case ApBlendModeEnum.Normal:
					sRenderingMode = "/Normal";
					break;
				case ApBlendModeEnum.Overlay:
					sRenderingMode = "/Overlay";
					break;
				case ApBlendModeEnum.Screen:
					sRenderingMode = "/Screen";
					break;
				case ApBlendModeEnum.SoftLight:
					sRenderingMode = "/SoftLight";
					break;
				case ApBlendModeEnum.Luminosity:
					sRenderingMode = "/Luminosity";
					break;
				case ApBlendModeEnum.Hue:
					sRenderingMode = "/Hue";
					break;
				case ApBlendModeEnum.Saturation:
					sRenderingMode = "/Saturation";
					break;
				case ApBlendModeEnum.Color:
					sRenderingMode = "/Color";
					break;
				case ApBlendModeEnum.None:
					sRenderingMode = null;
					break;
				// An integer that names no enum member, which Parse and SetBlendMode can store,
				// falls back to /Normal.
				default:
					sRenderingMode = "/Normal";
					// This default case changes the instance itself, so a later Save writes an
					// alpha of 1.
					m_dBlendAlpha = 1;
					break;
			}

			// None is the only case that leaves sRenderingMode null, so it is the only mode that
			// writes nothing.
			if (sRenderingMode != null)
			{
				sBlendAlpha = Utilities.STR(Utilities.ZeroToOne(m_dBlendAlpha));

				TargetPsSW.WriteLine("");
				// Only the blend mode is written; no alpha command is emitted here.
				TargetPsSW.WriteLine("{0} .setblendmode", sRenderingMode);
				TargetPsSW.WriteLine("");
			}
			// Nothing in this method can fail visibly, so callers always get true.
			return true;
		}

	}
}
