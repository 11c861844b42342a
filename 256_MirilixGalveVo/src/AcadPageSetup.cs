/*
 * Keeps the page setup for plotting an AutoCAD drawing as a keyed settings table, and moves it
 * between four places: data stored in the drawing, the drawing's active layout, named global
 * setups handled by the base class, and registry defaults. Initialize takes the setup type from
 * the value stored in the drawing, unless a caller forced one, builds the media, view and plot
 * style lists, then loads the settings for that type; Update writes them back by type. Each
 * successful load records the original media and rotation and snaps the paper size to a known
 * media through ConvertToAvailMedia; all but the native load also clamp a zero custom scale to 1.
 * SaveNativePageSetup pushes the settings onto a layout, and sets the plot device before the media
 * because the layout's media names depend on its device. The media list is built once per process,
 * then cached in a static field and in the registry.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;

using Mirilix.Utilities;
using Mirilix.Utilities.Interop;

using SelviDex;
using Mirilix.Interop.acad18;

namespace Mirilix.GalveVo
{
	public class AcadPageSetup : APageSetup
	{
		/// <summary>
		/// Prefix for the method labels passed to the log.
		/// </summary>
		private const string CLASS_NAME = "GalveVo.AcadPageSetup.";

		/// <summary>
		/// MEDIA_APPNAME holds one of these two values. It names the registry subkey that caches
		/// the media list and is passed to every Media this class creates.
		/// </summary>
		private const string MEDIA_PRINTER = @"AutoCAD\Printer";
		private const string MEDIA_HEIDI = @"AutoCAD\Heidi";
		/// <summary>
		/// Set by BuildMediaList from the registry's printer type; it stays null unless the
		/// alternative driver is selected.
		/// </summary>
		internal static string MEDIA_PMP_FILE = null;
		internal static string MEDIA_APPNAME = MEDIA_PRINTER;

		private const string PMP_FILE_HEIDI = "Mirilix.pmp";
		internal const string PMP_DWF_FILE = "Mirilix DWF.pmp";

		internal const string PC3_PS_PRINTER_HIGH = "Mirilix PS10 HighRes.pc3";
		internal const string PC3_PS_PRINTER_MED = "Mirilix PS10 MidRes.pc3";
		internal const string PC3_PDF_PRINTER_HIGH = "Mirilix PDF10 Printer HighRes.pc3";
		internal const string PC3_PDF_PRINTER_MED = "Mirilix PDF10 Printer MidRes.pc3";

		#region Global Identifiers

		/// <summary>
		/// Snapshot keys written by SetOriginalSettings before ConvertToAvailMedia rewrites the
		/// media and rotation; a reset in SaveNativePageSetup restores the layout from them.
		/// </summary>
		public const string ORIGINAL_CANONICAL_MEDIA_NAME = "OriginalCanonicalMediaName";
		public const string ORIGINAL_PLOT_ROTATION = "OriginalPlotRotation";

		#endregion

		#region PageSetup Identifiers

		/// <summary>
		/// Setting keys for Get/Set. LoadDefaultGlobalPageSetup also uses them as registry value
		/// names, so renaming one orphans values that were saved earlier.
		/// </summary>
		public const string CONFIG_NAME = "ConfigName";
		public const string CANONICAL_MEDIA_NAME = "CanonicalMediaName";
		public const string LOCALE_MEDIA_NAME = "LocaleMediaName";
		public const string PLOT_ROTATION = "PlotRotation";
		public const string PLOT_TYPE = "PlotType";
		public const string VIEW_TO_PLOT = "ViewToPlot";
		public const string WIN_LOWER_LEFT_X = "WinLowerLeftX";
		public const string WIN_LOWER_LEFT_Y = "WinLowerLeftY";
		public const string WIN_UPPER_RIGHT_X = "WinUpperRightX";
		public const string WIN_UPPER_RIGHT_Y = "WinUpperRightY";
		public const string CENTER_PLOT = "CenterPlot";
		public const string PLOT_ORIGIN_X = "PlotOriginX";
		public const string PLOT_ORIGIN_Y = "PlotOriginY";
		public const string PLOT_HIDDEN = "PlotHidden";
		public const string USE_STANDARD_SCALE = "UseStandardScale";
		public const string PLOT_WITH_LINE_WEIGHTS = "PlotWithLineWeights";
		public const string PLOT_WITH_PLOTSTYLES = "PlotWithPlotStyles";
		public const string SCALE_LINE_WEIGHTS = "ScaleLineWeights";
		public const string SHOW_PLOT_STYLE = "ShowPlotStyle";
		public const string PLOT_VIEWPORTS_FIRST = "PlotViewportsFirst";
		public const string PLOT_VIEWPORT_BORDERS = "PlotViewportBorder";
		public const string STANDARD_SCALE = "StandardScale";
		public const string PAPER_UNITS = "PaperUnits";
		public const string SCALE_NUMER = "ScaleNumer";
		public const string SCALE_DENOM = "ScaleDenom";
		public const string STYLE_SHEET = "StyleSheet";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";

		/// <summary>
		/// These keys hold lists built at runtime by Initialize. They are not in PersistantList and
		/// are not written to the drawing.
		/// </summary>
		public const string MEDIAS = "Medias";
		public const string VIEWS = "Views";
		public const string PLOT_STYLES = "PlotStyles";
		public const string SHADERS = "Shaders";

		#endregion

		#region PageSetup Default Values

		private const string PBPDF_ACAD_SETTINGS_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
		private const string MIRILIX_CONFIGNAME = "*MIRILIX*";
		/// <summary>
		/// Defaults are strings because LoadSetting passes them as the registry default and casts
		/// the result to string. Paper sizes are in millimetres: 279.4 x 215.9 is 11 x 8.5 inches
		/// at 25.4 mm per inch.
		/// </summary>
		private const string DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME = "ANSI_A_(11.00_x_8.50_Inches)";
		private const string DEFAULT_GLOBAL_PAPER_WIDTH = "279.4";
		private const string DEFAULT_GLOBAL_PAPER_HEIGHT = "215.9";
		private const string DEFAULT_GLOBAL_PLOT_ROTATION = "0";
		private const string DEFAULT_GLOBAL_PLOT_TYPE = "1";
		private const string DEFAULT_GLOBAL_CENTER_PLOT = "1";
		private const string DEFAULT_GLOBAL_PLOT_ORIGIN_X = "0";
		private const string DEFAULT_GLOBAL_PLOT_ORIGIN_Y = "0";
		private const string DEFAULT_GLOBAL_USE_STANDARD_SCALE = "1";
		private const string DEFAULT_GLOBAL_STANDARD_SCALE = "0";
		private const string DEFAULT_GLOBAL_SCALE_NUMER = "1";
		private const string DEFAULT_GLOBAL_SCALE_DENOM = "1";
		private const string DEFAULT_GLOBAL_PAPER_UNITS = "0";
		private const string DEFAULT_GLOBAL_PLOT_WITH_STYLES = "1";
		private const string DEFAULT_GLOBAL_STYLE_SHEET = "";
		private const string DEFAULT_GLOBAL_SHOW_PLOT_STYLES = "1";
		private const string DEFAULT_GLOBAL_PLOT_HIDDEN = "0";
		private const string DEFAULT_GLOBAL_PLOT_VIEWPORTS_FIRST = "1";
		private const string DEFAULT_GLOBAL_PLOT_WITH_LINE_WEIGHTS = "1";
		private const string DEFAULT_GLOBAL_SCALE_LINE_WEIGHTS = "0";
		private const string DEFAULT_GLOBAL_PLOT_VIEWPORT_BORDERS = "0";
		private const string DEFAULT_GLOBAL_WIN_LOWERLEFT_X = "0";
		private const string DEFAULT_GLOBAL_WIN_LOWERLEFT_Y = "0";
		private const string DEFAULT_GLOBAL_WIN_UPPERRIGHT_X = "0";
		private const string DEFAULT_GLOBAL_WIN_UPPERRIGHT_Y = "0";
		private const string DEFAULT_GLOBAL_VIEW_TO_PLOT = "";
		private const string DEFAULT_USE_PAGE_SETUP = "0";
		
		#endregion

		/// <summary>
		/// Keys for the string arrays stored in the drawing through GetNativeData/SetNativeData:
		/// the custom setup fields and the setup type code.
		/// </summary>
		private const string ACAD_PAGE_SETUP = "Plots";
		private const string ACAD_USE_PAGE_SETUP = "PltSel";
		/// <summary>
		/// Length of the custom setup array. Slots 1 to 26 hold fields; slots 0 and 27 carry no
		/// setting, but a stored array shorter than 28 is rejected.
		/// </summary>
		private const int MAX_PAGE_SETUP_SETTINGS = 28;

		/// <summary>
		/// Sentinel entry in the plot style list for global setups. When STYLE_SHEET holds it,
		/// SetLayoutPlotStyle leaves the layout's style sheet unchanged.
		/// </summary>
		private const string GLOBAL_DEFAULT_STRING = "*DEFAULT*";
		/// <summary>
		/// Shared by all instances. Once BuildMediaList has filled it, later calls return it
		/// without rereading the registry or the plotter device.
		/// </summary>
		private static ArrayList mediaList = null;

        #region DebugLayout

        /// <summary>
        /// Columns are key (right-aligned, width 20), layout before, settings before, layout after.
        /// </summary>
        private const string DebugLayoutFormat = "{0,20} = {1,-12} >> {2,-12} -> {3}";
        
        /// <summary>
        /// Filled only when debug logging is on: layout snapshots taken before and after
        /// SaveNativePageSetup, plus a copy of the settings taken before it ran.
        /// </summary>
        Hashtable DebugLayoutBefore;
        Hashtable DebugLayoutAfter;
        Hashtable DebugSettingsBefore;

        #endregion
		
        /// <summary>
        /// Open only inside LoadDefaultGlobalPageSetup, which closes it after reading. LoadSetting
        /// and SaveSetting need it open.
        /// </summary>
        private Microsoft.Win32.RegistryKey m_oRegKey;

		/// <summary>
		/// Set by the forcing Initialize overload so the type stored in the drawing does not
		/// override the type the caller chose; cleared on every Initialize.
		/// </summary>
		private bool m_bForceSetting;
		/// <summary>
		/// Result of the last ConvertToAvailMedia call made by a load path: false means no listed
		/// media matched and the first list entry was used instead.
		/// </summary>
		private bool m_bPageSizeFound;

		public AcadPageSetup()
		{
			m_oRegKey = null;
			m_bForceSetting = false;
			m_bPageSizeFound = false;
		}
			
		/// <summary>
		/// Order matters: the setup type must be known before BuildPlotStyleList runs, because that
		/// list depends on the type. Returns false when the chosen load fails; a failed global load
		/// falls back to native.
		/// </summary>
		public override bool Initialize(ANativeDoc pNativeDoc)
		{
			m_bIsInitialed = false;

			// Loads the named global setups through the base class, so ContainsGlobalPageSetup and
			// GetGlobalPageSetup below can find them.
			LoadGlobalPageSetups(pNativeDoc);

			if (m_bForceSetting == false)
			{
				LoadUsePageSetup((AcadNativeDoc) pNativeDoc);
			}

			m_bForceSetting = false;

			// BuildMediaList must run before any Get*PageSetup call, because ConvertToAvailMedia
			// and GetMedia read the MEDIAS list.
			Set(MEDIAS,		BuildMediaList((AcadNativeDoc) pNativeDoc));
			Set(VIEWS,		BuildViewList((AcadNativeDoc) pNativeDoc));
			Set(PLOT_STYLES,	BuildPlotStyleList((AcadNativeDoc) pNativeDoc));
			Set(SHADERS,		BuildShaders((AcadNativeDoc) pNativeDoc));

			switch (m_epbPageSetupType)
			{
				case pbPageSetupTypeEnu.Custom:
					m_bIsInitialed = GetCustomPageSetup((AcadNativeDoc) pNativeDoc);
					Set("UsePageSetup", "1");
					break;
				case pbPageSetupTypeEnu.Global:
					// An empty, null or unknown name falls back to the setup named "Global".
					string sName = GetString("GlobalPageSetupSelected");

					if (sName == null || sName == "" || (ContainsGlobalPageSetup(sName) == false))
					{
						sName = "Global";
					}

					m_bIsInitialed = GetGlobalPageSetup(sName);
					if (m_bIsInitialed)
					{
						Set("GlobalPageSetupSelected", sName);
						Set("UsePageSetup", "2");
					}
					else
					{
						// The plot style list is rebuilt after switching to native so it drops the
						// *DEFAULT* entry and keeps only tables of the drawing's style type.
						m_epbPageSetupType = pbPageSetupTypeEnu.Native;
						Set(PLOT_STYLES,	BuildPlotStyleList((AcadNativeDoc) pNativeDoc));
						m_bIsInitialed = GetNativePageSetup((AcadNativeDoc) pNativeDoc);
						Set("UsePageSetup", "0");
					}
					break;
				case pbPageSetupTypeEnu.Native:
					m_bIsInitialed = GetNativePageSetup((AcadNativeDoc) pNativeDoc);
					Set("UsePageSetup", "0");

					break;
			}
			UpdateSettings();

			return m_bIsInitialed;
		}

		/// <summary>
		/// Loads one named global setup and makes it current. Unlike Initialize, it ignores the
		/// type stored in the drawing and does not set SHADERS; it returns false without changing
		/// the type when the name does not load.
		/// </summary>
		public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
		{
			LoadGlobalPageSetups(pNativeDoc);

			if (GetGlobalPageSetup(pName))
			{
				m_epbPageSetupType	= pbPageSetupTypeEnu.Global;

				Set(MEDIAS,		BuildMediaList((AcadNativeDoc) pNativeDoc));
				Set(VIEWS,		BuildViewList((AcadNativeDoc) pNativeDoc));
				Set(PLOT_STYLES,	BuildPlotStyleList((AcadNativeDoc) pNativeDoc));
				Set("UsePageSetup", "2");
				Set("GlobalPageSetupSelected", pName);

				UpdateSettings();
				
				return true;
			}
				
			return false;
		}

		public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
		{
			m_epbPageSetupType	= pPageSetupTypeEnu;
			m_bForceSetting	= true;
			// Succeeds only if loading worked and the type was not changed by the global-to-native
			// fallback, so a caller asking for Global gets false when it fell back to native.
			m_bIsInitialed 		= (Initialize(pNativeDoc) && m_epbPageSetupType == pPageSetupTypeEnu);
			
			return m_bIsInitialed;
		}

		public override string NativePageSetupName
		{
			get{ return "Native (AutoCAD)"; }
		}

		public override string GlobalXMLFileName
		{
			get{ return "AutoCAD.plugin.xml"; }
		}
        
		/**
		 * Loads Use Page Setup setting from the Drawing (dwg) file 
		 **/
		private void LoadUsePageSetup(AcadNativeDoc pAcadNativeDoc)
		{
			if (pAcadNativeDoc != null)
			{
				// The array holds the type code in slot 0 and, for type "2", the selected global
				// setup name in slot 1.
				string[] sUsePageSetupArray = pAcadNativeDoc.GetNativeData(ACAD_USE_PAGE_SETUP);
				if (sUsePageSetupArray != null)
				{
					string sUsePageSetup = sUsePageSetupArray[0];

					Set("UsePageSetup", sUsePageSetup);

					// The codes match what Initialize writes to "UsePageSetup": "0" is native, "2"
					// is global, and any other value, including the "1" written for custom, is
					// custom.
					switch (sUsePageSetup)
					{
						case "0":
							m_epbPageSetupType = pbPageSetupTypeEnu.Native;
							break;
						case "2":
							m_epbPageSetupType		= pbPageSetupTypeEnu.Global;

							string sGlobalPageSetupSelected = "Global";
							if (sUsePageSetupArray.Length > 1)
							{
								sGlobalPageSetupSelected = sUsePageSetupArray[1];
							}

							Set("GlobalPageSetupSelected", sGlobalPageSetupSelected);
							break;
						default:
							m_epbPageSetupType = pbPageSetupTypeEnu.Custom;
							break;
					}
				}
				else
				{
					InitWithDefault();
				}
			}
			else
			{
				// With no drawing there is nothing stored to read, so the global type is chosen.
				m_epbPageSetupType = pbPageSetupTypeEnu.Global;
			}
		}

		/// <summary>
		/// The type is taken again from the "UsePageSetup" setting rather than from the current
		/// field, so a code changed through Set since Initialize decides which branch Update takes.
		/// </summary>
		private void SaveUsePageSetup(AcadNativeDoc pAcadNativeDoc)
		{
			if (pAcadNativeDoc != null)
			{
				string[] sUsePageSetupArray	= new string[2];
				string sUsePageSetup			= GetString("UsePageSetup");
				string sGlobalPageSetupSelected	= GetString("GlobalPageSetupSelected");

				switch (sUsePageSetup)
				{
					case "0":
						m_epbPageSetupType = pbPageSetupTypeEnu.Native;
						break;
					case "2":
						m_epbPageSetupType		= pbPageSetupTypeEnu.Global;
						break;
					default:
						m_epbPageSetupType = pbPageSetupTypeEnu.Custom;
						break;
				}

				sUsePageSetupArray[0] = sUsePageSetup;
				sUsePageSetupArray[1] = sGlobalPageSetupSelected;

				// Slot 1 is written even for non-global types, so the last selected global name
				// survives a switch to native or custom and back.
				pAcadNativeDoc.SetNativeData(ACAD_USE_PAGE_SETUP, sUsePageSetupArray);
			}
		}

		protected override bool Update(ANativeDoc pNativeDoc)
		{
			bool bSaved = false;

			SaveUsePageSetup((AcadNativeDoc) pNativeDoc);

			// Native settings are not stored here; SaveNativePageSetup applies them to a layout
			// directly, so this branch only reports success.
			switch (m_epbPageSetupType)
			{
				case pbPageSetupTypeEnu.Custom:
					bSaved = SaveCustomPageSetup((AcadNativeDoc) pNativeDoc);
					break;
				case pbPageSetupTypeEnu.Global:
					// Copies the current settings into the named global setup before the base
					// class writes all global setups out.
					SetGlobalPageSetup(m_sCurrentPageSetup);
					bSaved = SaveGlobalPageSetups(pNativeDoc);
					break;
				case pbPageSetupTypeEnu.Native:
					bSaved = true;
					break;
			}
			UpdateSettings();

			return bSaved;
		}

		public override void Restore()
		{
			RestoreSettings();
		}

		internal bool PageSizeFound
		{
			get{ return m_bPageSizeFound; }
		}

		/// <summary>
		/// Rotation is not touched; callers such as ConvertToAvailMedia set PLOT_ROTATION
		/// themselves. A null media leaves all four values as they were.
		/// </summary>
		public override void SetMedia(Media pMedia)
		{
			if (pMedia != null)
			{
				Set(PAPER_HEIGHT,		pMedia.Height);
				Set(PAPER_WIDTH,		pMedia.Width);
				Set(LOCALE_MEDIA_NAME,	pMedia.LocalName);
				Set(CANONICAL_MEDIA_NAME,	pMedia.MediaName);
			}
		}
		/// <summary>
		/// Must run before ConvertToAvailMedia, which clears or replaces the media name and resets
		/// the rotation to 0 or 1.
		/// </summary>
		private void SetOriginalSettings()
		{
			Set(ORIGINAL_CANONICAL_MEDIA_NAME,	GetString(CANONICAL_MEDIA_NAME));
			Set(ORIGINAL_PLOT_ROTATION,	GetInt(PLOT_ROTATION));
		}

		/// <summary>
		/// Reads each setting from the current user's registry key and uses the constant default
		/// for any value that is missing. If the key cannot be opened, nothing is loaded and true
		/// is still returned; any exception is logged and gives false.
		/// </summary>
		public override bool LoadDefaultGlobalPageSetup()
		{
			try
			{
				m_oRegKey = Registry.CurrentUser.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);

				if (m_oRegKey != null)
				{
					LoadSetting(CONFIG_NAME,					MIRILIX_CONFIGNAME);
					LoadSetting(CANONICAL_MEDIA_NAME,			DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME);
					LoadSetting(PLOT_ROTATION,					DEFAULT_GLOBAL_PLOT_ROTATION);
					LoadSetting(PLOT_TYPE,						DEFAULT_GLOBAL_PLOT_TYPE);
					LoadSetting(VIEW_TO_PLOT,					DEFAULT_GLOBAL_VIEW_TO_PLOT);
					LoadSetting(WIN_LOWER_LEFT_X,				DEFAULT_GLOBAL_WIN_LOWERLEFT_X);
					LoadSetting(WIN_LOWER_LEFT_Y,				DEFAULT_GLOBAL_WIN_LOWERLEFT_Y);
					LoadSetting(WIN_UPPER_RIGHT_X,				DEFAULT_GLOBAL_WIN_UPPERRIGHT_X);
					LoadSetting(WIN_UPPER_RIGHT_Y,				DEFAULT_GLOBAL_WIN_UPPERRIGHT_Y);
					LoadSetting(CENTER_PLOT,					DEFAULT_GLOBAL_CENTER_PLOT);
					LoadSetting(PLOT_ORIGIN_X,				DEFAULT_GLOBAL_PLOT_ORIGIN_X);
					LoadSetting(PLOT_ORIGIN_Y,				DEFAULT_GLOBAL_PLOT_ORIGIN_Y);
					LoadSetting(PLOT_HIDDEN,					DEFAULT_GLOBAL_PLOT_HIDDEN);
					LoadSetting(USE_STANDARD_SCALE,				DEFAULT_GLOBAL_USE_STANDARD_SCALE);
					LoadSetting(PLOT_WITH_LINE_WEIGHTS,				DEFAULT_GLOBAL_PLOT_WITH_LINE_WEIGHTS);
					LoadSetting(PLOT_WITH_PLOTSTYLES,				DEFAULT_GLOBAL_PLOT_WITH_STYLES);
					LoadSetting(SCALE_LINE_WEIGHTS,				DEFAULT_GLOBAL_SCALE_LINE_WEIGHTS);
					LoadSetting(SHOW_PLOT_STYLE,					DEFAULT_GLOBAL_SHOW_PLOT_STYLES);
					LoadSetting(PLOT_VIEWPORTS_FIRST,				DEFAULT_GLOBAL_PLOT_VIEWPORTS_FIRST);
					LoadSetting(PLOT_VIEWPORT_BORDERS,				DEFAULT_GLOBAL_PLOT_VIEWPORT_BORDERS);
					LoadSetting(STANDARD_SCALE,				DEFAULT_GLOBAL_STANDARD_SCALE);
					LoadSetting(PAPER_UNITS,					DEFAULT_GLOBAL_PAPER_UNITS);
					LoadSetting(SCALE_NUMER,					DEFAULT_GLOBAL_SCALE_NUMER);
					LoadSetting(SCALE_DENOM,					DEFAULT_GLOBAL_SCALE_DENOM);
					LoadSetting(STYLE_SHEET,					DEFAULT_GLOBAL_STYLE_SHEET);
					LoadSetting(PAPER_WIDTH,					DEFAULT_GLOBAL_PAPER_WIDTH);
					LoadSetting(PAPER_HEIGHT,					DEFAULT_GLOBAL_PAPER_HEIGHT);

					m_oRegKey.Close();

					SetOriginalSettings();

					// A zero custom scale is replaced by 1:1 so later code never divides by a zero
					// scale. For example, a stored numerator "0" becomes "1".
					if (GetDouble(SCALE_NUMER) == 0)
					{
						Set(SCALE_NUMER, "1");
					}
					if (GetDouble(SCALE_DENOM) == 0)
					{
						Set(SCALE_DENOM, "1");
					}

					m_bPageSizeFound = ConvertToAvailMedia();
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "LoadOldGlobalPageSetup()", null, e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Applies the same normalisation as the registry defaults on top of the base class's
		/// loaded values.
		/// </summary>
		public override bool GetGlobalPageSetup(string pName)
		{
			if (base.GetGlobalPageSetup(pName))
			{
				SetOriginalSettings();

				if (GetDouble(SCALE_NUMER) == 0)
				{
					Set(SCALE_NUMER, "1");
				}
				if (GetDouble(SCALE_DENOM) == 0)
				{
					Set(SCALE_DENOM, "1");
				}

				m_bPageSizeFound = ConvertToAvailMedia();

				return true;
			}
			return false;
		}

		private bool GetCustomPageSetup(AcadNativeDoc pAcadNativeDoc)
		{
			try
			{
				// Slot layout must match SaveCustomPageSetup exactly. CONFIG_NAME and
				// LOCALE_MEDIA_NAME are not stored here, so they keep whatever an earlier load
				// set.
				string[] pageSetupArray = pAcadNativeDoc.GetNativeData(ACAD_PAGE_SETUP);
				// A missing or short array means no custom setup was ever saved, so the settings
				// come from the active layout instead.
				if ((pageSetupArray != null) && (pageSetupArray.Length >= MAX_PAGE_SETUP_SETTINGS))
				{
					Set(CANONICAL_MEDIA_NAME,		pageSetupArray[1]);
					Set(PAPER_WIDTH,				pageSetupArray[2]);
					Set(PAPER_HEIGHT,			pageSetupArray[3]);
					
					// Returns false without falling back when the stored size is zero. Initialize
					// then reports failure, while the other fields stay as they were before this
					// call.
					if (GetDouble(PAPER_WIDTH) == 0 || GetDouble(PAPER_HEIGHT) == 0)
					{
						return false;
					}
					
					Set(PLOT_ROTATION,			pageSetupArray[4]);
					Set(PLOT_TYPE,				pageSetupArray[5]);
					Set(CENTER_PLOT,				pageSetupArray[6]);
					Set(PLOT_ORIGIN_X,				pageSetupArray[7]);
					Set(PLOT_ORIGIN_Y,				pageSetupArray[8]);
					Set(USE_STANDARD_SCALE,			pageSetupArray[9]);
					Set(STANDARD_SCALE,			pageSetupArray[10]);
					Set(SCALE_NUMER,				pageSetupArray[11]);
					Set(SCALE_DENOM,				pageSetupArray[12]);
					Set(PAPER_UNITS,				pageSetupArray[13]);
					Set(PLOT_WITH_PLOTSTYLES,			pageSetupArray[14]);
					Set(STYLE_SHEET,				pageSetupArray[15]);
					Set(SHOW_PLOT_STYLE,			pageSetupArray[16]);
					Set(PLOT_HIDDEN,				pageSetupArray[17]);
					Set(PLOT_VIEWPORTS_FIRST,		pageSetupArray[18]);
					Set(PLOT_WITH_LINE_WEIGHTS,		pageSetupArray[19]);
					Set(SCALE_LINE_WEIGHTS,		pageSetupArray[20]);
					Set(PLOT_VIEWPORT_BORDERS,		pageSetupArray[21]);
					Set(WIN_LOWER_LEFT_X,			pageSetupArray[22]);
					Set(WIN_LOWER_LEFT_Y,			pageSetupArray[23]);
					Set(WIN_UPPER_RIGHT_X,			pageSetupArray[24]);
					Set(WIN_UPPER_RIGHT_Y,			pageSetupArray[25]);
					Set(VIEW_TO_PLOT,				pageSetupArray[26]);
					
					SetOriginalSettings();
					
					if (GetDouble(SCALE_NUMER) == 0)
					{
						Set(SCALE_NUMER, "1");
					}

					if (GetDouble(SCALE_DENOM) == 0)
					{
						Set(SCALE_DENOM, "1");
					}

					m_bPageSizeFound = ConvertToAvailMedia();
				}
				else
				{
					return GetNativePageSetup(pAcadNativeDoc);
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "GetCustomPageSetup()", null, e);
				return false;
			}

			return true;
		}
		
		private bool GetNativePageSetup(AcadNativeDoc pAcadNativeDoc)
		{
			try 
			{
				AcadLayout layout	= pAcadNativeDoc.AcadDoc.ActiveLayout;
				double width		= 0;
				double height		= 0;
				
				Set(CONFIG_NAME,			layout.ConfigName);
				Set(CANONICAL_MEDIA_NAME,		layout.CanonicalMediaName);

				layout.GetPaperSize(out width, out height);

				Set(PAPER_WIDTH,			width);
				Set(PAPER_HEIGHT,		height);
				// Enums are stored as their integer values; SaveNativePageSetup casts them back
				// with GetInt.
				Set(PLOT_ROTATION,		((int) layout.PlotRotation));
				Set(PLOT_TYPE,			((int) layout.PlotType));
				Set(CENTER_PLOT,			layout.CenterPlot);

				ArrayList plotOrigin = new ArrayList((Array) layout.PlotOrigin);
				// For quarter-turn rotations the layout's origin components are stored swapped.
				// SaveNativePageSetup swaps them back, so a round trip keeps the layout's values.
				switch (layout.PlotRotation)
				{
					case AcPlotRotation.ac90degrees:
					case AcPlotRotation.ac270degrees:
						Set(PLOT_ORIGIN_X,	plotOrigin[1]);
						Set(PLOT_ORIGIN_Y,	plotOrigin[0]);
						break;
					default:
						Set(PLOT_ORIGIN_X,	plotOrigin[0]);
						Set(PLOT_ORIGIN_Y,	plotOrigin[1]);
						break;
				}
				Set(USE_STANDARD_SCALE,		layout.UseStandardScale);
				Set(STANDARD_SCALE,		((int) layout.StandardScale));

				double numer = 0;
				double denom = 0;
				
				layout.GetCustomScale(out numer, out denom);
				Set(SCALE_NUMER,		numer);
				Set(SCALE_DENOM,		denom);

				Set(PAPER_UNITS,			((int) layout.PaperUnits));

				Set(PLOT_WITH_PLOTSTYLES,		 layout.PlotWithPlotStyles);
				Set(STYLE_SHEET,			 layout.StyleSheet.ToString());
				Set(SHOW_PLOT_STYLE,		 layout.ShowPlotStyles);
				Set(PLOT_HIDDEN,			 layout.PlotHidden);
				Set(PLOT_VIEWPORTS_FIRST,	 layout.PlotViewportsFirst);
				Set(PLOT_WITH_LINE_WEIGHTS,	 layout.PlotWithLineweights);
				Set(SCALE_LINE_WEIGHTS,	 layout.ScaleLineweights);
				Set(PLOT_VIEWPORT_BORDERS,	 layout.PlotViewportBorders);
		
				object windowMin;
				object windowMax;

				layout.GetWindowToPlot(out windowMin, out windowMax);
				ArrayList WindowMin = new ArrayList((Array) windowMin);
				ArrayList WindowMax = new ArrayList((Array) windowMax);

				Set(WIN_LOWER_LEFT_X,		WindowMin[0]);
				Set(WIN_LOWER_LEFT_Y,		WindowMin[1]);
				Set(WIN_UPPER_RIGHT_X,		WindowMax[0]);
				Set(WIN_UPPER_RIGHT_Y,		WindowMax[1]);

				Set(VIEW_TO_PLOT,			layout.ViewToPlot);
		 
				SetOriginalSettings();
				
				// The size check below runs after the conversion, so it tests the size of the
				// matched media rather than the raw layout size.
				m_bPageSizeFound = ConvertToAvailMedia();

				if (GetDouble(PAPER_WIDTH) == 0 || GetDouble(PAPER_HEIGHT) == 0)
				{
					return false;
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "GetNativePageSetup()", null, e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// A new list is built on each get, with one key per persisted setting; the runtime lists
		/// under MEDIAS, VIEWS, PLOT_STYLES and SHADERS are left out.
		/// </summary>
		protected override ArrayList PersistantList
		{
			get
			{
				ArrayList persistantList = new ArrayList();

				persistantList.Add(CONFIG_NAME);				//  0
				persistantList.Add(CANONICAL_MEDIA_NAME);		//  1
				persistantList.Add(LOCALE_MEDIA_NAME);		//  1.1
				persistantList.Add(PLOT_ROTATION);			//  2
				persistantList.Add(PLOT_TYPE);				//  3
				persistantList.Add(VIEW_TO_PLOT);			//  4
				persistantList.Add(WIN_LOWER_LEFT_X);		//  5
				persistantList.Add(WIN_LOWER_LEFT_Y);		//  6
				persistantList.Add(WIN_UPPER_RIGHT_X);		//  7
				persistantList.Add(WIN_UPPER_RIGHT_Y);		//  8
				persistantList.Add(CENTER_PLOT);				//  9
				persistantList.Add(PLOT_ORIGIN_X);			// 10
				persistantList.Add(PLOT_ORIGIN_Y);			// 11
				persistantList.Add(PLOT_HIDDEN);				// 12
				persistantList.Add(USE_STANDARD_SCALE);		// 13
				persistantList.Add(PLOT_WITH_LINE_WEIGHTS);		// 13.5
				persistantList.Add(PLOT_WITH_PLOTSTYLES);	// 13.6
				persistantList.Add(SCALE_LINE_WEIGHTS);		// 13.7
				persistantList.Add(SHOW_PLOT_STYLE);		// 13.8
				persistantList.Add(PLOT_VIEWPORTS_FIRST);	// 13.9
				persistantList.Add(PLOT_VIEWPORT_BORDERS);	// 13.1
				persistantList.Add(STANDARD_SCALE);			// 14
				persistantList.Add(PAPER_UNITS);				// 15
				persistantList.Add(SCALE_NUMER);				// 16
				persistantList.Add(SCALE_DENOM);				// 17
				persistantList.Add(STYLE_SHEET);				// 18
				persistantList.Add(PAPER_WIDTH);				// 19
				persistantList.Add(PAPER_HEIGHT);			// 20

				return persistantList;
			}
		}

		private bool SaveCustomPageSetup(AcadNativeDoc pAcadNativeDoc)
		{
			try
			{
				m_epbPageSetupType = pbPageSetupTypeEnu.Custom;

				// Slot 0 is written empty and GetCustomPageSetup never reads it; slot 27 stays
				// null. Any index change here must be mirrored in GetCustomPageSetup.
				string[] pageSetupArray	= new string[MAX_PAGE_SETUP_SETTINGS];
				pageSetupArray[0]			= "";
				
				pageSetupArray[1]			= GetString(CANONICAL_MEDIA_NAME);
				pageSetupArray[2]			= GetString(PAPER_WIDTH);
				pageSetupArray[3]			= GetString(PAPER_HEIGHT);
				pageSetupArray[4] 			= GetString(PLOT_ROTATION);
				pageSetupArray[5] 			= GetString(PLOT_TYPE);
				pageSetupArray[6] 			= GetString(CENTER_PLOT);
				pageSetupArray[7] 			= GetString(PLOT_ORIGIN_X);
				pageSetupArray[8] 			= GetString(PLOT_ORIGIN_Y);
				pageSetupArray[9] 			= GetString(USE_STANDARD_SCALE);
				pageSetupArray[10] 			= GetString(STANDARD_SCALE);
				pageSetupArray[11]			= GetString(SCALE_NUMER);
				pageSetupArray[12]			= GetString(SCALE_DENOM);
				pageSetupArray[13]			= GetString(PAPER_UNITS);
				pageSetupArray[14]			= GetString(PLOT_WITH_PLOTSTYLES);
				pageSetupArray[15]			= GetString(STYLE_SHEET);
				pageSetupArray[16]			= GetString(SHOW_PLOT_STYLE);
				pageSetupArray[17]			= GetString(PLOT_HIDDEN);
				pageSetupArray[18]			= GetString(PLOT_VIEWPORTS_FIRST);
				pageSetupArray[19]			= GetString(PLOT_WITH_LINE_WEIGHTS);
				pageSetupArray[20]			= GetString(SCALE_LINE_WEIGHTS);
				pageSetupArray[21]			= GetString(PLOT_VIEWPORT_BORDERS);
				pageSetupArray[22]			= GetString(WIN_LOWER_LEFT_X);
				pageSetupArray[23]			= GetString(WIN_LOWER_LEFT_Y);
				pageSetupArray[24]			= GetString(WIN_UPPER_RIGHT_X);
				pageSetupArray[25]			= GetString(WIN_UPPER_RIGHT_Y);
				pageSetupArray[26]			= GetString(VIEW_TO_PLOT);

				pAcadNativeDoc.SetNativeData(ACAD_PAGE_SETUP, pageSetupArray);
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "SaveCustomPageSetup()", null, e);
				return false;
			}
			return true;
		}

        /// <summary>
        /// Replaces the caller's table with a new snapshot of the layout. Every value is stored as
        /// a string, which logLayoutItem's string casts rely on. Unlike GetNativePageSetup, the
        /// plot origin is stored unswapped.
        /// </summary>
        private void storeLayout(AcadLayout pLayout, ref System.Collections.Hashtable x)
        {
            x = new System.Collections.Hashtable();

            x[CONFIG_NAME] = pLayout.ConfigName;
            x[CANONICAL_MEDIA_NAME] = pLayout.CanonicalMediaName;
            double width = 0;
            double height = 0;
            pLayout.GetPaperSize(out width, out height);
            x[PAPER_WIDTH] = width.ToString();
            x[PAPER_HEIGHT] = height.ToString();
            x[PLOT_ROTATION] = ((int)pLayout.PlotRotation).ToString();
            x[PLOT_TYPE] = ((int)pLayout.PlotType).ToString();
            x[CENTER_PLOT] = pLayout.CenterPlot.ToString();

            ArrayList plotOrigin = new ArrayList((Array)pLayout.PlotOrigin);
            x[PLOT_ORIGIN_X] = ((double)plotOrigin[0]).ToString();
            x[PLOT_ORIGIN_Y] = ((double)plotOrigin[1]).ToString();

            x[USE_STANDARD_SCALE] = pLayout.UseStandardScale.ToString();
            x[STANDARD_SCALE] = ((int)pLayout.StandardScale).ToString();

            double numer = 0;
            double denom = 0;
            pLayout.GetCustomScale(out numer, out denom);
            x[SCALE_NUMER] = numer.ToString();
            x[SCALE_DENOM] = denom.ToString();

            x[PAPER_UNITS] = ((int)pLayout.PaperUnits).ToString();

            x[PLOT_WITH_PLOTSTYLES] = pLayout.PlotWithPlotStyles.ToString();
            x[STYLE_SHEET] = pLayout.StyleSheet.ToString();
            x[SHOW_PLOT_STYLE] = pLayout.ShowPlotStyles.ToString();
            x[PLOT_HIDDEN] = pLayout.PlotHidden.ToString();
            x[PLOT_VIEWPORTS_FIRST] = pLayout.PlotViewportsFirst.ToString();
            x[PLOT_WITH_LINE_WEIGHTS] = pLayout.PlotWithLineweights.ToString();
            x[SCALE_LINE_WEIGHTS] = pLayout.ScaleLineweights.ToString();
            x[PLOT_VIEWPORT_BORDERS] = pLayout.PlotViewportBorders.ToString();

            object windowMin;
            object windowMax;

            pLayout.GetWindowToPlot(out windowMin, out windowMax);
            ArrayList WindowMin = new ArrayList((Array)windowMin);
            ArrayList WindowMax = new ArrayList((Array)windowMax);

            x[WIN_LOWER_LEFT_X] = ((double)WindowMin[0]).ToString();
            x[WIN_LOWER_LEFT_Y] = ((double)WindowMin[1]).ToString();
            x[WIN_UPPER_RIGHT_X] = ((double)WindowMax[0]).ToString();
            x[WIN_UPPER_RIGHT_Y] = ((double)WindowMax[1]).ToString();

            x[VIEW_TO_PLOT] = pLayout.ViewToPlot;
        }

        private void logLayoutItem(string pKey)
        {
            try
            {
                StringBuilder x = new StringBuilder();
                // A missing key gives an empty column. A value that is not a string throws on the
                // cast, and only that key's row is lost; the exception is caught below.
                object o = DebugLayoutBefore[pKey];
                object c = DebugSettingsBefore[pKey];
                object a = DebugLayoutAfter[pKey];

                x.AppendFormat(DebugLayoutFormat, pKey, (o == null) ? "" : (string) o, (c == null) ? "" : c.ToString(), (a == null) ? "" : (string) a);

                PushbuttonPub.log.Debug(null, x.ToString());
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, "Error on key = " + pKey, e);
            }

        }

        /// <summary>
        /// Prints one row per setting key. The before snapshots come from SaveNativePageSetup's
        /// entry and the after snapshot from its finally block.
        /// </summary>
        private void LogLayout(bool pReset, double pVersion, string pMarker)
        {
            Lager log = PushbuttonPub.log;
            try
            {
                log.Begin(CLASS_NAME + "LogLayout()");

                log.Debug(null, "===============================================================");
                log.Debug(null, "== " + pMarker + " == " + pReset + " == " + pVersion + " =======");
                log.Debug(null, "");
                logLayoutItem(CONFIG_NAME);
                logLayoutItem(CANONICAL_MEDIA_NAME);
                logLayoutItem(PAPER_WIDTH);
                logLayoutItem(PAPER_HEIGHT);
                logLayoutItem(PLOT_ROTATION);
                logLayoutItem(PLOT_TYPE);
                logLayoutItem(CENTER_PLOT);
                logLayoutItem(PLOT_ORIGIN_X);
                logLayoutItem(PLOT_ORIGIN_Y);
                logLayoutItem(USE_STANDARD_SCALE);
                logLayoutItem(STANDARD_SCALE);
                logLayoutItem(SCALE_NUMER);
                logLayoutItem(SCALE_DENOM);
                logLayoutItem(PAPER_UNITS);
                logLayoutItem(PLOT_WITH_PLOTSTYLES);
                logLayoutItem(STYLE_SHEET);
                logLayoutItem(SHOW_PLOT_STYLE);
                logLayoutItem(PLOT_HIDDEN);
                logLayoutItem(PLOT_VIEWPORTS_FIRST);
                logLayoutItem(PLOT_WITH_LINE_WEIGHTS);
                logLayoutItem(SCALE_LINE_WEIGHTS);
                logLayoutItem(PLOT_VIEWPORT_BORDERS);
                logLayoutItem(WIN_LOWER_LEFT_X);
                logLayoutItem(WIN_LOWER_LEFT_Y);
                logLayoutItem(WIN_UPPER_RIGHT_X);
                logLayoutItem(WIN_UPPER_RIGHT_Y);
                logLayoutItem(VIEW_TO_PLOT);
                log.Debug(null, "");

                log.Debug(null, "== " + pMarker + " ============================================");
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            finally 
            {
                log.End(null);
            }
        }

        /// <summary>
        /// Pushes the settings onto the layout. Returns 0 on success; -4 if the plot device cannot
        /// be set, -2 if plot style selection is cancelled, -5 if no media fits, -6 if assigning
        /// the view throws, -7 if the view is not in VIEWS, and -1 on any other exception. Earlier
        /// property changes stay on the layout when a later step fails.
        /// </summary>
        public int SaveNativePageSetup(IntPtr pHwnd, AcadLayout layout, bool pPlotByView, bool pSilent, bool pReset, double version)
		{
            if (PushbuttonPub.log.IsDebugingOn)
            {
                storeLayout(layout, ref DebugLayoutBefore);
                DebugSettingsBefore = (System.Collections.Hashtable) m_oSettings.Clone();
            }

            try
            {
                layout.PlotWithPlotStyles = GetBool(PLOT_WITH_PLOTSTYLES);
                layout.ShowPlotStyles = GetBool(SHOW_PLOT_STYLE);

                bool savedHidden = GetBool(PLOT_HIDDEN);
                if (savedHidden != layout.PlotHidden)
                {
                    layout.PlotHidden = savedHidden;
                }

                layout.PlotViewportsFirst = GetBool(PLOT_VIEWPORTS_FIRST);
                layout.PlotWithLineweights = GetBool(PLOT_WITH_LINE_WEIGHTS);
                layout.ScaleLineweights = GetBool(SCALE_LINE_WEIGHTS);
                layout.PlotViewportBorders = GetBool(PLOT_VIEWPORT_BORDERS);

                // The device must be set first, because the style tables and canonical media names
                // that the later steps check depend on the layout's current device.
                if (SetLayoutPlotterName(layout, version) == false)
                {
                    return -4;
                }

                // The dialog for a missing style table is suppressed when either pSilent or pReset
                // is true.
                if (SetLayoutPlotStyle(pHwnd, layout, pSilent ? true : pReset) == false)
                {
                    return -2;
                }

                // On reset, the layout goes back to the media and rotation it had before
                // ConvertToAvailMedia normalised them. If that media no longer fits the device,
                // the converted media and rotation are used instead.
                if (pReset)
                {
                    layout.PlotRotation = (AcPlotRotation) GetInt(ORIGINAL_PLOT_ROTATION);

                    if (!SetLayoutMediaName(layout, GetMedia(GetString(ORIGINAL_CANONICAL_MEDIA_NAME))))
                    {
                        layout.PlotRotation = (AcPlotRotation) GetInt(PLOT_ROTATION);

                        if (!SetLayoutMediaName(layout, GetMedia(GetString(CANONICAL_MEDIA_NAME))))
                        {
                            return -5;
                        }
                    }
                }
                else
                {
                    layout.PlotRotation = (AcPlotRotation) GetInt(PLOT_ROTATION);
                
                    if (SetLayoutMediaName(layout, GetMedia(GetString(CANONICAL_MEDIA_NAME))) == false)
                    {
                        return -5;
                    }
                }

                double[] windowMin = new double[2];
                double[] windowMax = new double[2];
                double[] plotOrigin = new double[2];

                // The window is always set, even for other plot types, so switching the layout to
                // window plotting later finds a valid window.
                windowMin[0] = GetDouble(WIN_LOWER_LEFT_X);
                windowMin[1] = GetDouble(WIN_LOWER_LEFT_Y);
                windowMax[0] = GetDouble(WIN_UPPER_RIGHT_X);
                windowMax[1] = GetDouble(WIN_UPPER_RIGHT_Y);
                layout.SetWindowToPlot(windowMin, windowMax);

                // Only checked when the caller does not plot by view. The name must appear in the
                // view list built at Initialize, so a view added to the drawing since then yields
                // -7.
                if (GetInt(PLOT_TYPE) == (int) AcPlotType.acPlotView && !pPlotByView)
                {
                    ArrayList viewArray	= (ArrayList) Get(VIEWS);
                    bool bViewFound	= false;

                    string sViewChosen = GetString(VIEW_TO_PLOT);
                    bViewFound = viewArray.Contains(sViewChosen);

                    if (bViewFound)
                    {
                        try
                        {
                            layout.ViewToPlot = sViewChosen;
                        }
                        catch (Exception)
                        {
                            return -6;
                        }
                    }
                    else
                    {
                        return -7;
                    }
                }

                AcPlotType plotType = (AcPlotType) GetInt(PLOT_TYPE);

                if (layout.PlotType != plotType)
                {							
                    // A model layout cannot use layout extents, and a paper layout cannot use
                    // limits, so each request is mapped to the other. For example, Layout
                    // requested on "Model" becomes Limits.
                    if (plotType == AcPlotType.acPlotLayout && layout.Name == @"Model")
                    {
                        layout.PlotType = AcPlotType.acPlotLimits;
                    }
                    else if (plotType == AcPlotType.acPlotLimits && layout.Name != @"Model")
                    {
                        layout.PlotType = AcPlotType.acPlotLayout;
                    }
                    else 
                    {
                        layout.PlotType = plotType;
                    }
                }
                if (GetBool(USE_STANDARD_SCALE))
                {
                    layout.PaperUnits		= (AcPlotPaperUnits) GetInt(PAPER_UNITS);
                    layout.UseStandardScale = true;
                    layout.StandardScale	= (AcPlotScale) GetInt(STANDARD_SCALE);
                }
                else
                {
                    double numer	= GetDouble(SCALE_NUMER);
                    double denom	= GetDouble(SCALE_DENOM);

                    layout.PaperUnits		= (AcPlotPaperUnits) GetInt(PAPER_UNITS);

                    // Zero parts become 1 and are written back, so the stored settings match what
                    // the layout received.
                    if (numer == 0)
                    {
                        numer = 1;
                    }

                    if (denom == 0)
                    {
                        denom = 1;
                    }

                    layout.UseStandardScale = false;
                    layout.SetCustomScale(numer, denom);

                    Set(SCALE_NUMER, numer);
                    Set(SCALE_DENOM, denom);
                }
                // Model space sets CenterPlot both ways. In paper space, CenterPlot is only
                // cleared when the plot type is not Layout, but the origin is written either way.
                if (layout.ModelType)
                {
                    bool centerPlot = GetBool(CENTER_PLOT);
                    if (centerPlot)
                    {
                        layout.CenterPlot	= true;
                    }
                    else
                    {
                        layout.CenterPlot	= false;
                        // Uses the rotation already applied to the layout above, and swaps the
                        // origin back to mirror GetNativePageSetup.
                        switch (layout.PlotRotation)
                        {
                            case AcPlotRotation.ac90degrees:
                            case AcPlotRotation.ac270degrees:
                                plotOrigin[0]	= GetDouble(PLOT_ORIGIN_Y);
                                plotOrigin[1]	= GetDouble(PLOT_ORIGIN_X);
                                break;
                            default:
                                plotOrigin[0]	= GetDouble(PLOT_ORIGIN_X);
                                plotOrigin[1]	= GetDouble(PLOT_ORIGIN_Y);
                                break;
                        }

                        layout.PlotOrigin	= plotOrigin;
                    }
                }
                else if (GetBool(CENTER_PLOT))
                {
                    layout.CenterPlot	= true;
                }
                else
                {
                    if (layout.PlotType != AcPlotType.acPlotLayout)
                    {
                        layout.CenterPlot	= false;
                    }
                    switch (layout.PlotRotation)
                    {
                        case AcPlotRotation.ac90degrees:
                        case AcPlotRotation.ac270degrees:
                            plotOrigin[0]	= GetDouble(PLOT_ORIGIN_Y);
                            plotOrigin[1]	= GetDouble(PLOT_ORIGIN_X);
                            break;
                        default:
                            plotOrigin[0]	= GetDouble(PLOT_ORIGIN_X);
                            plotOrigin[1]	= GetDouble(PLOT_ORIGIN_Y);
                            break;
                    }

                    layout.PlotOrigin	= plotOrigin;
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveNativePageSetup()", "RUNTIME ERROR: SetAcadPlotConfig -", e);
                return -1;
            }
            finally 
            {
                // Runs on success and on failure alike, so the log shows the layout exactly as it
                // was left.
                if (PushbuttonPub.log.IsDebugingOn)
                {
                    storeLayout(layout, ref DebugLayoutAfter);
                    LogLayout(pReset, version, "AFTER");
                }
            } 

            return 0;
		}

		/// <summary>
		/// A value of another registry type, such as a DWORD, fails the string cast and falls back
		/// to the default. A null result leaves the setting unchanged.
		/// </summary>
		private void LoadSetting(string pKey, object pDefaultValue)
		{
			string sSettingValue = null;

			try
			{
				sSettingValue = (string) m_oRegKey.GetValue(pKey, pDefaultValue);
			}
			catch (Exception)
			{
				sSettingValue = (string) pDefaultValue;
			}

			if (sSettingValue != null)
			{
				Set(pKey, sSettingValue);
			}
		}

		/// <summary>
		/// Write failures are ignored, and nothing is written when the setting is null.
		/// </summary>
		private void SaveSetting(string pKey)
		{
			string sSettingValue = GetString(pKey);

			if (sSettingValue != null)
			{
				try
				{
					m_oRegKey.SetValue(pKey, sSettingValue);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// True only after BuildMediaList has read the alternative printer type from the registry;
		/// the field defaults to the printer source.
		/// </summary>
		internal static bool UseHeidiPSDriver()
		{
			return MEDIA_APPNAME == MEDIA_HEIDI;
		}

		/// <summary>
		/// Tries three sources in order: the registry cache when it is not older than the printer
		/// profile file, the plotter device's own media list, and a fixed list of standard sizes.
		/// Whatever is found is rewritten to the registry cache. The result is stored in the static
		/// field, so the build runs at most once per process while it yields a list.
		/// </summary>
		private ArrayList BuildMediaList(AcadNativeDoc pAcadNativeDoc)
		{
			try 
			{ 
				PushbuttonPub.log.Begin(CLASS_NAME + "BuildMediaList()");

				if (mediaList != null)
				{
					return mediaList;
				}

				Microsoft.Win32.RegistryKey regKey = null;

				try
				{
					// The printer type chosen here selects which registry subkey the cache is read
					// from and written to below, so it must be set before the cache lookup.
					regKey = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\Media\AutoCAD");
					if (regKey != null)
					{
						string sValue = (string) regKey.GetValue("PrinterType");
						regKey.Close();

						if (sValue == "Heidi")
						{
							MEDIA_APPNAME = MEDIA_HEIDI;
							MEDIA_PMP_FILE = PMP_FILE_HEIDI;
						}
						else
						{
							MEDIA_APPNAME = MEDIA_PRINTER;
							MEDIA_PMP_FILE = null;
						}
					}

					PushbuttonPub.log.Log(null, "Mirilix PS Generator: " + MEDIA_APPNAME);
				}
				catch (Exception)
				{
				}
				
				// Tick values are compared as plain numbers: profile file ticks against the
				// printer synchronise time, and registry cache ticks against profile file ticks.
				bool highRes =  pAcadNativeDoc.AcadPluginPtr.IsHighResolution();
				string pmpFile = highRes ? PC3_PDF_PRINTER_HIGH : PC3_PDF_PRINTER_MED;
				long pmpTicks = pAcadNativeDoc.AcadPluginPtr.PmpTicks(pmpFile);
				long regTicks = 0;

				try 
				{
					// Check and refresh PMP file if configuration is older...
					if (MEDIA_APPNAME == MEDIA_PRINTER)
					{
						long syncronizeTicks = PubDoc.GetPrinterSyncronizeTime();

						// When the printer configuration is newer than the profile file, the file
						// is opened through the shell and its window is confirmed, then closed or
						// killed after short timeouts (5 s to go idle, then 0.2 s and 1 s to
						// exit). The ticks are reread afterwards so the cache check below uses the
						// refreshed time.
						if (syncronizeTicks > pmpTicks)
						{
							string sPluginFolderName = (pAcadNativeDoc.Plugin as AcadPlugin).GetPC3Folder(true);
							sPluginFolderName		 = Path.Combine(sPluginFolderName, pmpFile);

							using (Process myProcess = Process.Start(sPluginFolderName))
							{
								myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
								Application.DoEvents();
								myProcess.WaitForInputIdle(5000);
								User32.PostMessage(myProcess.MainWindowHandle, User32.Message.KeyDown, new IntPtr(13), IntPtr.Zero); // Enter
								User32.PostMessage(myProcess.MainWindowHandle, User32.Message.KeyUp,   new IntPtr(13), IntPtr.Zero); // Enter
								myProcess.WaitForExit(200);
								Application.DoEvents();
								if (myProcess.HasExited == false)
								{
									myProcess.CloseMainWindow();
								}
								Application.DoEvents();

								myProcess.WaitForExit(1000);
							
								if (myProcess.HasExited == false)
								{
									myProcess.CloseMainWindow();
									myProcess.Kill();
								}
							}
						

							pmpTicks = pAcadNativeDoc.AcadPluginPtr.PmpTicks(pmpFile);
						}
					}
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err(null, null, e);
				}

				try
				{
					regKey = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\Media\" + MEDIA_APPNAME);
					if (regKey != null)
					{
						// The tick value is read back as a string, because SetValue with a long
						// stores it as a string. A cache written at or after the profile's time is
						// trusted as is.
						regTicks = Int64.Parse((string) regKey.GetValue("Ticks"));
						if (regTicks >= pmpTicks)
						{
							PushbuttonPub.log.Log(null, "Read media values from Registry!");
							mediaList = new ArrayList();

							foreach (string key in regKey.GetSubKeyNames())
							{
								mediaList.Add(new Media(MEDIA_APPNAME, key));
							}
						}
					}
				}
				catch(Exception e)
				{
					// Any failure while reading the cache discards a partly filled list, so the
					// device enumeration below runs instead.
					mediaList = null;
					PushbuttonPub.log.Err(null, null, e);
				}
				finally
				{
					if (regKey != null) regKey.Close();
				}
			
				if (mediaList != null)
				{
                    mediaList.Sort();
					return mediaList;
				}

				bool bConfigNameChanged = false;
				string sOldConfigName = "";

				AcadLayout modelLayout = ((AcadModelSpace) pAcadNativeDoc.AcadDoc.ModelSpace).Layout;

				try
				{
					// Enumerating media needs the layout's device switched to this printer. The
					// old configuration name is saved first so the finally block can restore it,
					// even when enumeration throws.
					if (pAcadNativeDoc != null && pAcadNativeDoc.AcadPluginPtr.AcadSetPrefs(true))
					{
						Application.DoEvents();

						bConfigNameChanged	= true;
						sOldConfigName		= modelLayout.ConfigName;

						Set(CONFIG_NAME,	pAcadNativeDoc.AcadPluginPtr.GetMirilixPrinter());

						PushbuttonPub.ResetPrinterPageSize();

						// The plotter name is read from CONFIG_NAME, which the line above has just
						// set.
						if (SetLayoutPlotterName(modelLayout, pAcadNativeDoc.AcadPluginPtr.GetAutocadVersion()) == false)
						{
							throw new InvalidOperationException("Plotter name could not be set on the model layout.");
						}
						Application.DoEvents();
						
						PushbuttonPub.log.Log(null, "Read media values from PC3 file!");
						
						string[] mediaArray = (string[])  modelLayout.GetCanonicalMediaNames();
						mediaList = new ArrayList();							
						foreach (string canonicalName in mediaArray)
						{
							Application.DoEvents();
							// The layout is switched to each media in turn, because GetPaperSize
							// reports the size of the layout's current media.
							modelLayout.CanonicalMediaName	= canonicalName;
							string localeName	            = modelLayout.GetLocaleMediaName(canonicalName);
							// Media with these locale names are skipped, so they never enter the
							// list or the registry cache.
							switch (localeName)
							{
								case "Executive":
								case "Ledger":
								case "Letter":
								case "Tabloid":
								case "11 x 17":
								case "PostScript Custom Page Size":
									continue;
							}
							double width = 0;
							double height = 0;
							modelLayout.GetPaperSize(out width, out height);
							mediaList.Add(new Media(MEDIA_APPNAME, canonicalName, localeName, width, height, true));
						}
					}
				}
				catch (Exception e)
				{ 
					mediaList = null;

					PushbuttonPub.log.Err(null, null, e);
				}
				finally
				{
					if (bConfigNameChanged && pAcadNativeDoc != null)
					{
						try
						{
							pAcadNativeDoc.AcadPluginPtr.AcadResetPrefs();

							modelLayout.ConfigName = sOldConfigName;
							modelLayout.RefreshPlotDeviceInfo();
						}
						catch (Exception e)
						{
							PushbuttonPub.log.Err(null, "Could not restore old config setting :" + sOldConfigName, e);
						}
					}
				}
				// Sizes are in millimetres, width then height, with both orientations of each
				// sheet. For example, ANSI A is 8.5 x 11 inches, which is 215.9 x 279.4 mm.
				if (mediaList == null)
				{
					mediaList = new ArrayList();
					
					PushbuttonPub.log.Log(null, "Read media values from Hardcoded Constants!");

					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_A_(8.50_x_11.00_Inches)",		"ANSI A (8.50 x 11.00 Inches)",		215.9,	279.4,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME,	"ANSI A (11.00 x 8.50 Inches)",		279.4,	215.9,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_B_(11.00_x_17.00_Inches)",		"ANSI B (11.00 x 17.00 Inches)",	279.4,	431.8,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_B_(17.00_x_11.00_Inches)",		"ANSI B (17.00 x 11.00 Inches)",	431.8,	279.4,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_C_(17.00_x_22.00_Inches)",		"ANSI C (17.00 x 22.00 Inches)",	431.8,	558.8,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_C_(22.00_x_17.00_Inches)",		"ANSI C (22.00 x 17.00 Inches)",	558.8,	431.8,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_D_(22.00_x_34.00_Inches)",		"ANSI D (22.00 x 34.00 Inches)",	558.8,	863.6,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_D_(34.00_x_22.00_Inches)",		"ANSI D (34.00 x 22.00 Inches)",	863.6,	558.8,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_E_(34.00_x_44.00_Inches)",		"ANSI E (34.00 x 44.00 Inches)",	863.6,	1117.6,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_E_(44.00_x_34.00_Inches)",		"ANSI E (44.00 x 34.00 Inches)",	1117.6,	863.6,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_C_(18.00_x_24.00_Inches)",		"ARCH C (18.00 x 24.00 Inches)",	457.2,	609.6,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_C_(24.00_x_18.00_Inches)",		"ARCH C (24.00 x 18.00 Inches)",	609.6,	457.2,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_D_(24.00_x_36.00_Inches)",		"ARCH D (24.00 x 36.00 Inches)",	609.6,	914.4,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_D_(36.00_x_24.00_Inches)",		"ARCH D (36.00 x 24.00 Inches)",	914.4,	609.6,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E_(36.00_x_48.00_Inches)",		"ARCH E (36.00 x 48.00 Inches)",	914.4,	1219.2,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E_(48.00_x_36.00_Inches)",		"ARCH E (48.00 x 36.00 Inches)",	1219.2,	914.4,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E1_(30.00_x_42.00_Inches)",	"ARCH E1 (30.00 x 42.00 Inches)",	762,	1066.8,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E1_(42.00_x_30.00_Inches)",	"ARCH E1 (42.00 x 30.00 Inches)",	1066.8,	762,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A0_(1189.00_x_841.00_MM)",		"ISO A0 (1189.00 x 841.00 MM)",		1189,	841,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A0_(841.00_x_1189.00_MM)",		"ISO A0 (841.00 x 1189.00 MM)",		841,	1189,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A1_(594.00_x_841.00_MM)",		"ISO A1 (594.00 x 841.00 MM)",		594,	841,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A1_(841.00_x_594.00_MM)",		"ISO A1 (841.00 x 594.00 MM)",		841,	594,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A2_(420.00_x_594.00_MM)",		"ISO A2 (420.00 x 594.00 MM)",		420,	594,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A2_(594.00_x_420.00_MM)",		"ISO A2 (594.00 x 420.00 MM)",		594,	420,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A3_(297.00_x_420.00_MM)",		"ISO A3 (297.00 x 420.00 MM)",		297,	420,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A3_(420.00_x_297.00_MM)",		"ISO A3 (420.00 x 297.00 MM)",		420,	297,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A4_(210.00_x_297.00_MM)",		"ISO A4 (210.00 x 297.00 MM)",		210,	297,	true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A4_(297.00_x_210.00_MM)",		"ISO A4 (297.00 x 210.00 MM)",		297,	210,	true)); 
				}

				if (mediaList != null)
				{
					regKey = null;
				
					try
					{
						PushbuttonPub.log.Log(null, "Save media values to Registry!");

						// The old subtree is removed so media that are no longer listed do not
						// survive in the cache; a missing subtree throws and is ignored.
						try	{ Registry.CurrentUser.DeleteSubKeyTree(@"Software\Mirilix Software\Pushbutton PDF\Media\" + MEDIA_APPNAME); }
						catch (Exception) {}

						regKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Media\" + MEDIA_APPNAME);
						regKey.SetValue("Ticks", pmpTicks);

						foreach (Media media in mediaList)
						{
							media.Save();	
						}
					}
					catch(Exception e)
					{
						PushbuttonPub.log.Err(null, null, e);
					}
					finally
					{
						if (regKey != null) regKey.Close();
					}
				}
			}
			finally 
			{ 
				PushbuttonPub.log.End(null);
			}

            if (mediaList != null)
            {
                mediaList.Sort();
            }
			return mediaList;
		}

		/// <summary>
		/// Returns an empty list when there is no drawing. SaveNativePageSetup checks the chosen
		/// view against this list.
		/// </summary>
		private ArrayList BuildViewList(AcadNativeDoc pNativeDoc)
		{
			ArrayList viewList	= new ArrayList();

			if (pNativeDoc != null)
			{
				AcadDocument document		= pNativeDoc.AcadDoc;
				AcadViews	iViewContainer			= document.Views;

				foreach (AcadView iView in iViewContainer)
				{
					viewList.Add(iView.Name);
				}
			}

			return viewList;
		}

		/// <summary>
		/// Outside global mode, only tables with the same extension as the layout's current sheet
		/// are offered. If that sheet has no extension, the PSTYLEMODE system variable decides: 0
		/// gives .stb, anything else .ctb. Global mode offers every table plus the *DEFAULT*
		/// sentinel.
		/// </summary>
		private ArrayList BuildPlotStyleList(AcadNativeDoc pNativeDoc)
		{
			ArrayList pstyleList = new ArrayList();

			if (pNativeDoc != null)
			{
				AcadLayout iActiveLayout = pNativeDoc.AcadDoc.ActiveLayout;
				Array tableNames = (Array) iActiveLayout.GetPlotStyleTableNames();
				string sStyleSheet = iActiveLayout.StyleSheet.ToString();
				string sSSExt = Path.GetExtension(sStyleSheet).ToLower();
				if (sSSExt.Length == 0)
				{
					short pstyle	= pNativeDoc.AcadPluginPtr.GetVar(pNativeDoc.AcadDoc, @"PSTYLEMODE");
					if (pstyle == 0)
					{
						sSSExt = @".stb";
					}
					else
					{
						sSSExt = @".ctb";
					}
				}
				if (m_epbPageSetupType == pbPageSetupTypeEnu.Global)
				{
					pstyleList.Add(GLOBAL_DEFAULT_STRING);
				}
				foreach (string sPStyle2k in tableNames)
				{
					if (m_epbPageSetupType == pbPageSetupTypeEnu.Global || Path.GetExtension(sPStyle2k).ToLower() == sSSExt)
					{
						pstyleList.Add(sPStyle2k);
					}
				}
				// The layout's current sheet is added when it is missing, compared without regard
				// to case, so the list can always show the value in use.
				if (sStyleSheet.Length > 0 && pstyleList.Contains(sStyleSheet) == false)
				{
					bool bFound = false;
					string sStyleSheetLower = sStyleSheet.ToLower();
					foreach (string tempPStyle in pstyleList)
					{
						if (tempPStyle.ToLower() == sStyleSheetLower)
						{
							bFound = true;
							break;
						}
					}
					if (bFound == false)
					{
						pstyleList.Insert(0, sStyleSheet);
					}
				}

				// Sorting comes before "None" is inserted, so "None" is always the first entry.
				pstyleList.Sort();
				pstyleList.Insert(0, "None");
			}

			return pstyleList;
		}

		// Placeholder. The Shaders option is currently not supported.
		private ArrayList BuildShaders(AcadNativeDoc acadNativeDoc)
		{
			return null;
		}

		/// <summary>
		/// A name that is not in MEDIAS gives a stand-alone Media with sizes of -1 and the name
		/// repeated, so SetLayoutMediaName can still try it against the device's names.
		/// </summary>
		private Media GetMedia(string pMediaName)
		{
			ArrayList medias	= (ArrayList) Get(MEDIAS);
			foreach (Media media in medias)
			{
				if (pMediaName == (string) media.MediaName)
				{
					return media;
				}
			}

			return new Media(MEDIA_APPNAME, pMediaName, pMediaName, -1, -1, false);
		}

		/// <summary>
		/// Quarter-turn rotations (1 or 3) swap width and height and clear the name, so matching
		/// goes by size alone. Rotation is then reset to 0. A media matches within 3 mm on both
		/// sides, or by canonical name; failing that, a media matching the swapped size sets
		/// rotation 1. For example, 216 x 280 at rotation 0 against a list holding only 279.4 x
		/// 215.9 matches on the second pass, with rotation 1.
		/// </summary>
		public bool ConvertToAvailMedia()
		{
			double width		= GetDouble(PAPER_WIDTH);
			double height		= GetDouble(PAPER_HEIGHT);
			int plotRotation	= GetInt(PLOT_ROTATION);
			double temp			= 0;

			if (plotRotation == 1 || plotRotation == 3)
			{
				SetString(CANONICAL_MEDIA_NAME, "");

				temp	= width;
				width	= height;
				height	= temp;
			}
			Set(PLOT_ROTATION, 0);

			string canonicalMedia	= GetString(CANONICAL_MEDIA_NAME);
			bool mediaFound			= false;

			ArrayList medias	= (ArrayList) Get(MEDIAS);

			foreach (Media media in medias)
			{
				if ((Math.Abs(media.Width - width) <= 3 && Math.Abs(media.Height - height) <= 3) || (canonicalMedia == (string) media.MediaName))
				{
					SetMedia(media);
					mediaFound = true;
					break;
				}
			}

			if (!mediaFound)
			{
				foreach (Media media in medias)
				{
					if (Math.Abs(media.Width - height) <= 3 && Math.Abs(media.Height - width) <= 3)
					{
						Set(PLOT_ROTATION, 1);
						SetMedia(media);
						mediaFound = true;
						break;
					}
				}
			}
			if (!mediaFound)
			{
				PushbuttonPub.log.Log(CLASS_NAME + "ConvertToAvailMedia()", "Media not found! Using default (8.5 x 11) page size!");
				// When nothing matches, the first entry of the sorted media list is used and false
				// is returned.
				SetMedia((Media) medias[0]);
			}
			return mediaFound;
		}

		/// <summary>
		/// Names are compared in lower case, so the style sheet written to the layout and to the
		/// settings ends up lower-cased. An empty name clears the layout's sheet without any
		/// lookup.
		/// </summary>
		private bool SetLayoutPlotStyle(IntPtr pHwnd, AcadLayout pLayout, bool pSilent)
		{
			string sStyleSheet = GetString(STYLE_SHEET).ToLower();

			if (sStyleSheet != GLOBAL_DEFAULT_STRING.ToLower())
			{
				string sOldStyleSheet = pLayout.StyleSheet.ToString().ToLower();
				if (sStyleSheet != sOldStyleSheet)
				{
					if (sStyleSheet != "")
					{
						string sOldSSExt = Path.GetExtension(sOldStyleSheet).ToLower();
						string sSSExt = Path.GetExtension(sStyleSheet).ToLower();
						// The drawing's table type is kept. When the layout's sheet has no
						// extension, the new sheet's extension is assumed, or .ctb if neither has
						// one. If the extensions differ, the new name takes the layout's
						// extension: for example, "mono.stb" against a layout sheet of "acad.ctb"
						// becomes "mono.ctb".
						if (sOldSSExt.Length == 0)
						{
							if (sSSExt.Length == 0)
							{
								sOldSSExt = @".ctb";
							}
							else
							{
								sOldSSExt = sSSExt;
							}
						}
						if (sSSExt.Length > 0 && sOldSSExt.Length > 0 && sSSExt != sOldSSExt)
						{
							sStyleSheet = (Path.GetFileNameWithoutExtension(sStyleSheet) + sOldSSExt).ToLower();
						}
						bool bStyleSheetFound = false;
						string[] newStyleSheets = (string[]) pLayout.GetPlotStyleTableNames();
						foreach (string foundStyleSheet in newStyleSheets)
						{
							if (foundStyleSheet.ToLower() == sStyleSheet)
							{
								bStyleSheetFound = true;
								break;
							}
						}
						if (!bStyleSheetFound)
						{
							// Asks the user to pick a replacement. Cancel aborts and returns
							// false; any result other than OK or Cancel keeps the name that was
							// not found. In silent mode the sheet is cleared instead.
							if (!pSilent)
							{
								ArrayList choices = new ArrayList();
								choices.Add("None");
								choices.AddRange(newStyleSheets);

								SelectionForm sForm = new SelectionForm(choices, SelectionTypeEnu.Text);
								switch (sForm.ShowDialog(new WinWrapper(pHwnd)))
								{
									case DialogResult.OK:
										sStyleSheet = sForm.SelectedText;
										break;
									case DialogResult.Cancel:
										return false;
								}
							}
							else
							{
								sStyleSheet = "";
							}
						}
					}

					pLayout.StyleSheet = sStyleSheet;
				}
			}

			// Global setups keep their stored value, which may be the *DEFAULT* sentinel, instead
			// of the name the layout received.
			if (m_epbPageSetupType != pbPageSetupTypeEnu.Global)
			{
				Set(STYLE_SHEET, sStyleSheet);
			}

			return true;
		}

		/// <summary>
		/// Returns false only on Cancel. Any other dialog result leaves the selection null, which
		/// SetMedia ignores, and still returns true.
		/// </summary>
		public bool ShowPageSizeSelection(IntPtr pHwnd)
		{
			Media newMedia	= null;
			ArrayList medias	= (ArrayList) Get(MEDIAS);

			SelectionForm sForm = new SelectionForm(medias, SelectionTypeEnu.Object);
			switch (sForm.ShowDialog(new WinWrapper(pHwnd)))
			{
				case DialogResult.OK:
					newMedia	= (Media) sForm.SelectedObject;
					break;
				case DialogResult.Cancel:
					return false;
			}
			SetMedia(newMedia);

			return true;
		}

		/// <summary>
		/// Checks the configured plot device against the layout's device list before assigning it.
		/// Returns false when the device list is empty or the assignment throws.
		/// </summary>
		private bool SetLayoutPlotterName(AcadLayout pLayout, double version)
		{
            bool result = false;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "SetLayoutPlotterName()");

			    string sConfigName			= GetString(CONFIG_NAME);

			    if (sConfigName == "Mirilix PDF Printer")
			    {
				    sConfigName = "Mirilix PDF";
			    }

			    bool bNameFound				= false;

			    // Check to see if right config used...

			    pLayout.RefreshPlotDeviceInfo();
			    Array configNames			= (string[]) pLayout.GetPlotDeviceNames();
			    
			    if (configNames.Length > 0)
			    {
				    // Check to see if right config used...

				    foreach (string sConfig in configNames)
				    {
					    if (sConfig == sConfigName)
					    {
						    bNameFound	= true;
						    break;
					    }
				    }
			    }
                else
                {
                    PushbuttonPub.log.Log(null, "ConfigName: [Missing: " + sConfigName + " - Cannot set using Acad2000 ActiveX Interface]");
                    result = false;
                    return result;
                }

                // With version 15 a missing device is replaced by the last name in the list. The
                // media name and rotation are then taken from the layout.
                if ((version == 15) && ((bNameFound == false) || (sConfigName == "None")))
			    {
				    PushbuttonPub.log.Log(null, "ConfigName: [Missing: " + sConfigName + " - Cannot set using Acad2000 ActiveX Interface]");

				    PushbuttonPub.log.Log(null, "[Use Alternative ConfigName: " + configNames.GetValue(configNames.Length - 1) + "]");								
				    // With version 15, the last device in the list is used, and the stored media
				    // and rotation are taken from the layout so that the following media step
				    // matches that device.
				    sConfigName = (string) configNames.GetValue(configNames.Length - 1);
				    Set(CONFIG_NAME, sConfigName);
				    Set(CANONICAL_MEDIA_NAME, pLayout.CanonicalMediaName);
				    Set(PLOT_ROTATION, pLayout.PlotRotation);

				    bNameFound = true;

			    }
                else if (bNameFound == false)
                {
				    PushbuttonPub.log.Log(null, "ConfigName: [Missing: " + sConfigName + "]");
				    PushbuttonPub.log.Log(null, "CanonicalMediaName: [Original: " + pLayout.CanonicalMediaName);
				    PushbuttonPub.log.Log(null, "PlotRotation: [Original: " + pLayout.PlotRotation + "]");
				    // The stored name becomes "None", but the local name is unchanged, so the
				    // assignment below still tries the missing device and returns false if the
				    // layout rejects it.
				    Set(CONFIG_NAME, "None");
				    Set(CANONICAL_MEDIA_NAME, pLayout.CanonicalMediaName);
				    Set(PLOT_ROTATION, pLayout.PlotRotation);
                }
                
                try
                {
			        pLayout.ConfigName = sConfigName;
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(null, null, e);
                    result = false;
                    return result;
                }
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }

			return true;
		}

		/// <summary>
		/// Tries an exact canonical name first, then the first device media that passes the Media's
		/// size check. Returns false when neither is found or the layout throws.
		/// </summary>
		private bool SetLayoutMediaName(AcadLayout pLayout, Media pMedia)
		{
			try
			{
				string[] mediaArray = (string[]) pLayout.GetCanonicalMediaNames();

				string sMediaName	= pMedia.MediaName;
				bool bMediaFound	= false;

				foreach (string media in mediaArray)
				{
					if (media == sMediaName)
					{
						bMediaFound	= true;
						break;
					}
				}

				if (!bMediaFound)
				{
					foreach (string media in mediaArray)
					{
						if (pMedia.CheckSize(media))
						{
							sMediaName		= media;
							bMediaFound	= true;
							break;
						}
					}
				}
				if (bMediaFound)
				{
                    // A media with an empty name is counted as found but is not assigned, so the
                    // layout keeps its current media.
                    if (pMedia.MediaName != "")
                    {
					    pLayout.CanonicalMediaName = sMediaName;
                    }
				}
				else
				{
					PushbuttonPub.log.Log(CLASS_NAME + "SetLayoutMediaName()", "CanonicalMediaName: [Missing: " + pMedia.MediaName + "]");
					return false;
				}
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "SetLayoutMediaName()", null, e);
				return false;
			}							
			return true;
		}
	}
}
