using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;

using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;
using SelviDex;
using SelviDex.GUI;

using Mirilix.Interop.acad;

namespace Mirilix.MilaVan {
	public abstract class AcadPageSetup : APageSetup {
		#region Debug Strings
		private const string CLASS_NAME = "AcadPageSetup.";
		#endregion

		#region Media Enumerations
		internal static string MEDIA_APPNAME = MEDIA_PRINTER;
		private const string MEDIA_PRINTER = "AutoCAD\\Printer";
		private const string MEDIA_HEIDI = "AutoCAD\\Heidi";
		internal static string MEDIA_PMP_FILE = null;
		private const string PMP_FILE_HEIDI = "Mirilix.pmp";
		#endregion
		#region PC3 Files

		// The results of SaveNativePageSetup (0 is success)
		internal const int ERR_UNABLE_TO_CONFIGURE_PAGE_SETTINGS = -1;
		internal const int ERR_USERCANCEL = -2;
		internal const int ERR_NO_PLOTTERS = -4;
		internal const int ERR_MEDIA_NO_EXIST = -5;
		internal const int ERR_VIEW_NOT_LAYOUT = -6;
		internal const int ERR_VIEW_NOT_EXIST = -7;
		// The release's printer configuration files
		internal abstract string Pc3PsPrinterHigh { get; }
		internal abstract string Pc3PsPrinerMed { get; }
		internal abstract string Pc3PdfPrinterHigh { get; }
		internal abstract string Pc3PdfPrinterMed { get; }
		#endregion

		#region Enumerations
		#region Page Setups
		public const string ORIGINAL_CANONICAL_MEDIA_NAME	= "OriginalCanonicalMediaName";
		public const string ORIGINAL_PLOT_ROTATION					= "OriginalPlotRotation";

		public const string CONFIG_NAME							= "ConfigName";
		public const string CANONICAL_MEDIA_NAME		= "CanonicalMediaName";
		public const string LOCALE_MEDIA_NAME				= "LocaleMediaName";
		public const string PLOT_ROTATION						= "PlotRotation";
		public const string PLOT_TYPE								= "PlotType";
		public const string VIEW_TO_PLOT						= "ViewToPlot";
		public const string WIN_LOWER_LEFT_X				= "WinLowerLeftX";
		public const string WIN_LOWER_LEFT_Y				= "WinLowerLeftY";
		public const string WIN_UPPER_RIGHT_X				= "WinUpperRightX";
		public const string WIN_UPPER_RIGHT_Y				= "WinUpperRightY";
		public const string CENTER_PLOT							= "CenterPlot";
		public const string PLOT_ORIGIN_X						= "PlotOriginX";
		public const string PLOT_ORIGIN_Y						= "PlotOriginY";
		public const string PLOT_HIDDEN							= "PlotHidden";
		public const string USE_STANDARD_SCALE			= "UseStandardScale";
		public const string PLOT_WITH_LINE_WEIGHTS	= "PlotWithLineWeights";
		public const string PLOT_WITH_PLOTSTYLES		= "PlotWithPlotStyles";
		public const string SCALE_LINE_WEIGHTS			= "ScaleLineWeights";
		public const string SHOW_PLOT_STYLE					= "ShowPlotStyle";
		public const string PLOT_VIEWPORTS_FIRST		= "PlotViewportsFirst";
		public const string PLOT_VIEWPORT_BORDERS		= "PlotViewportBorder";
		public const string STANDARD_SCALE					= "StandardScale";
		public const string PAPER_UNITS							= "PaperUnits";
		public const string SCALE_NUMER							= "ScaleNumer";
		public const string SCALE_DENOM							= "ScaleDenom";
		public const string STYLE_SHEET							= "StyleSheet";
		public const string PAPER_WIDTH							= "PaperWidth";
		public const string PAPER_HEIGHT						= "PaperHeight";
		public const string MEDIAS									= "Medias";
		public const string VIEWS										= "Views";
		public const string PLOT_STYLES							= "PlotStyles";
		#endregion
		#region Private
		private const string PBPDF_ACAD_SETTINGS_KEY		= @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
		private const string MIRILIX_CONFIGNAME		= "*MIRILIX*";
		private const string DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME = "ANSI_A_(11.00_x_8.50_Inches)";
		private const string DEFAULT_GLOBAL_PAPER_WIDTH		  = "279.4";
		private const string DEFAULT_GLOBAL_PAPER_HEIGHT	  = "215.9";
		private const string DEFAULT_GLOBAL_PLOT_ROTATION	  = "0";
		private const string DEFAULT_GLOBAL_PLOT_TYPE				= "1";
		private const string DEFAULT_GLOBAL_CENTER_PLOT			= "1";
		private const string DEFAULT_GLOBAL_PLOT_ORIGIN_X		= "0";
		private const string DEFAULT_GLOBAL_PLOT_ORIGIN_Y		= "0";
		private const string DEFAULT_GLOBAL_USE_STANDARD_SCALE			= "1";
		private const string DEFAULT_GLOBAL_STANDARD_SCALE					= "0";
		private const string DEFAULT_GLOBAL_SCALE_NUMER							= "1";
		private const string DEFAULT_GLOBAL_SCALE_DENOM							= "1";
		private const string DEFAULT_GLOBAL_PAPER_UNITS							= "0";
		private const string DEFAULT_GLOBAL_PLOT_WITH_STYLES				= "1";
		private const string DEFAULT_GLOBAL_STYLE_SHEET							= "";
		private const string DEFAULT_GLOBAL_SHOW_PLOT_STYLES				= "1";
		private const string DEFAULT_GLOBAL_PLOT_HIDDEN							= "0";
		private const string DEFAULT_GLOBAL_PLOT_VIEWPORTS_FIRST		= "1";
		private const string DEFAULT_GLOBAL_PLOT_WITH_LINE_WEIGHTS	= "1";
		private const string DEFAULT_GLOBAL_SCALE_LINE_WEIGHTS			= "0";
		private const string DEFAULT_GLOBAL_PLOT_VIEWPORT_BORDERS		= "0";
		private const string DEFAULT_GLOBAL_WIN_LOWERLEFT_X					= "0";
		private const string DEFAULT_GLOBAL_WIN_LOWERLEFT_Y					= "0";
		private const string DEFAULT_GLOBAL_WIN_UPPERRIGHT_X				= "0";
		private const string DEFAULT_GLOBAL_WIN_UPPERRIGHT_Y				= "0";
		private const string DEFAULT_GLOBAL_VIEW_TO_PLOT						= "";
		private const string ACAD_PAGE_SETUP	= "Plots";
		private const string ACAD_USE_PAGE_SETUP	= "PltSel";

		private const int MAX_PAGE_SETUP_SETTINGS = 28;

		#endregion

		#region Class Strings
		private const string GLOBAL_DEFAULT_STRING			= "*DEFAULT*";
		#endregion
		#endregion

		#region Private Class Members
		#region Logging
		private const string DebugLayoutFormat = "{0,20} = {1,-12} >> {2,-12} -> {3}";
		private Hashtable DebugLayoutBefore;
		private Hashtable DebugLayoutAfter;
		private Hashtable DebugSettingsBefore;
		#endregion

		private static List<Media> mediaList = null;
		private RegistryKey m_oRegKey;
		private bool m_bForceSetting;
		private bool m_bPageSizeFound;
		private string m_sCurrentPageType;
		#endregion

		#region Constructors
		public AcadPageSetup() {
			m_oRegKey = null;
			m_bForceSetting = false;
			m_bPageSizeFound = false;
		}
		#endregion

		#region Initialzers
		/// <summary>
		/// Loads presets and the choice stored in the drawing, then fills settings from Custom,
		/// Global or Native. Global falls back to Native when the named preset cannot be loaded.
		/// The UsePageSetup code is "0" for Native, "1" for Custom and "2" for Global.
		/// </summary>
		public override bool Initialize(ANativeDoc pNativeDoc) {
			m_bIsInitialed = false;
			LoadGlobalPageSetups(pNativeDoc);
			// When the overload below forced a type, the type stored in the drawing is not read,
			// so the forced type stands.
			if (!m_bForceSetting) {
				LoadUsePageSetup((AcadNativeDoc)pNativeDoc);
			}
			m_bForceSetting = false;
			m_sCurrentPageType = pNativeDoc.CurrentPageType;

			// MEDIAS must be set before the setups are read, since ConvertToAvailMedia matches
			// against it.
			Set(MEDIAS, BuildMediaList((AcadNativeDoc)pNativeDoc));
			Set(VIEWS, BuildViewList((AcadNativeDoc)pNativeDoc));
			Set(PLOT_STYLES, BuildPlotStyleList((AcadNativeDoc)pNativeDoc));

			switch (m_epbPageSetupType) {
				case pbPageSetupTypeEnu.pbCustomPageSetup:
					m_bIsInitialed = GetCustomPageSetup((AcadNativeDoc)pNativeDoc);
					Set("UsePageSetup", "1");
					break;
				case pbPageSetupTypeEnu.pbGlobalPageSetup:
					string sGlobal = GetString("GlobalPageSetupSelected");
					if ((sGlobal == null) || (sGlobal == "") || !ContainsGlobalPageSetup(sGlobal)) {
						sGlobal = "Global";
          }
					m_bIsInitialed = GetGlobalPageSetup(sGlobal);
					if (m_bIsInitialed) {
						Set("GlobalPageSetupSelected", sGlobal);
						Set("UsePageSetup", "2");
					} else {
						m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
						Set(PLOT_STYLES, BuildPlotStyleList((AcadNativeDoc)pNativeDoc));
						m_bIsInitialed = GetNativePageSetup((AcadNativeDoc)pNativeDoc);
						Set("UsePageSetup", "0");
					}
					break;
				case pbPageSetupTypeEnu.pbNativePageSetup:
					m_bIsInitialed = GetNativePageSetup((AcadNativeDoc)pNativeDoc);
					Set("UsePageSetup", "0");
					break;
			}
			UpdateSettings();
			return m_bIsInitialed;
		}
		public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName) {
			LoadGlobalPageSetups(pNativeDoc);
			if (GetGlobalPageSetup(pName)) {
                m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
                Set(MEDIAS, BuildMediaList((AcadNativeDoc)pNativeDoc));
                Set(VIEWS, BuildViewList((AcadNativeDoc)pNativeDoc));
                Set(PLOT_STYLES, BuildPlotStyleList((AcadNativeDoc)pNativeDoc));
                Set("UsePageSetup", "2");
				Set("GlobalPageSetupSelected", pName);
				UpdateSettings();
				return true;
			}
			return false;
		}
		public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu) {
			m_epbPageSetupType = pPageSetupTypeEnu;
			m_bForceSetting = true;
			// Succeeds only if initialization worked and no fallback changed the requested type.
			m_bIsInitialed = ((Initialize(pNativeDoc)) && (m_epbPageSetupType == pPageSetupTypeEnu));
			return m_bIsInitialed;
		}
		public override string CurrentPageType {
			get {
				return m_sCurrentPageType;
			}
		}
		public override string NativePageSetupName {
			get {
				return "Native (AutoCAD)";
			}
		}
		public override string GlobalXMLFileName {
			get {
				return "AutoCAD.plugin.xml";
			}
		}
		/// <summary>
		/// Reads the stored choice: element 0 holds the code, element 1 the optional global preset
		/// name, which defaults to "Global". A null document selects Global.
		/// </summary>
		private void LoadUsePageSetup(AcadNativeDoc pAcadNativeDoc) {
			if (pAcadNativeDoc != null) {
				string[] sUsePageSetupSettings = pAcadNativeDoc.GetNativeData(ACAD_USE_PAGE_SETUP);
				if (sUsePageSetupSettings != null) {
					string sUsePageSetupNum = sUsePageSetupSettings[0];
					Set("UsePageSetup", sUsePageSetupNum);
					if (sUsePageSetupNum == "0") {
						m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
					} else if (sUsePageSetupNum == "2") {
						m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
						string sGlobalPageSetupSelected = "Global";
						if (sUsePageSetupSettings.Length > 1) {
							sGlobalPageSetupSelected = sUsePageSetupSettings[1];
						}
						Set("GlobalPageSetupSelected", sGlobalPageSetupSelected);
					} else {
						m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
					}
				} else {
					InitWithDefault();
				}
			} else {
				m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
			}
		}

		/// <summary>
		/// Writes the code and preset name back to the drawing and syncs m_epbPageSetupType with
		/// the code. Update depends on this for its switch.
		/// </summary>
		private void SaveUsePageSetup(AcadNativeDoc pAcadNativeDoc) {
			if (pAcadNativeDoc != null) {
				string[ ] sUsePageSetupSettings = new string[2];
				string sUsePageSetupNum = GetString("UsePageSetup");
				string sGlobalPageSetupSelected = GetString("GlobalPageSetupSelected");
				if (sUsePageSetupNum == "0") {
					m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
				} else if (sUsePageSetupNum == "2") {
					m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
				} else {
					m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
				}
				sUsePageSetupSettings[0] = sUsePageSetupNum;
				sUsePageSetupSettings[1] = sGlobalPageSetupSelected;
				pAcadNativeDoc.SetNativeData(ACAD_USE_PAGE_SETUP, sUsePageSetupSettings);
			}
		}
		#endregion

		#region Update & Restore 
		protected override bool Update(ANativeDoc pNativeDoc) {
			bool bReturn = false;
			SaveUsePageSetup((AcadNativeDoc)pNativeDoc);
			switch (m_epbPageSetupType) {
				case pbPageSetupTypeEnu.pbCustomPageSetup:
					bReturn = SaveCustomPageSetup((AcadNativeDoc)pNativeDoc);
					break;
				case pbPageSetupTypeEnu.pbGlobalPageSetup:
					SetGlobalPageSetup(m_sCurrentPageSetup);
					bReturn = SaveGlobalPageSetups(pNativeDoc);
					break;
				case pbPageSetupTypeEnu.pbNativePageSetup:
					bReturn = true;
					break;
			}
			UpdateSettings();
			return bReturn;
		}
		/// <summary>
		/// Stores the chosen page setup where its type keeps it (custom: in the drawing; global: in the
		/// global setups file); false when it could not be stored.
		/// </summary>
		internal bool UpdateApplicationPageSetup(AcadNativeDoc pAcadNativeDoc) {
			return Update(pAcadNativeDoc);
		}
		public override void Restore() {
			RestoreSettings();
		}
		#endregion

		internal bool PageSizeFound {
			get {
				return m_bPageSizeFound;
			}
		}

		#region Setters
		public override void SetMedia(Media pMedia) {
			if (pMedia != null) {
				Set(PAPER_HEIGHT, pMedia.Height);
				Set(PAPER_WIDTH, pMedia.Width);
				Set(LOCALE_MEDIA_NAME, pMedia.LocalName);
				Set(CANONICAL_MEDIA_NAME, pMedia.MediaName);
			}
		}

		#endregion

		#region Global Loading

		private void SetOriginalSettings() {
			Set(ORIGINAL_CANONICAL_MEDIA_NAME, GetString(CANONICAL_MEDIA_NAME));
			Set(ORIGINAL_PLOT_ROTATION, GetInt(PLOT_ROTATION));
		}

		public override bool LoadDefaultGlobalPageSetup() {
			try {
				m_oRegKey = Registry.CurrentUser.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);
				if (m_oRegKey != null) {
					LoadSetting(CONFIG_NAME, MIRILIX_CONFIGNAME);
					LoadSetting(CANONICAL_MEDIA_NAME, DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME);
					LoadSetting(PLOT_ROTATION, DEFAULT_GLOBAL_PLOT_ROTATION);
					LoadSetting(PLOT_TYPE, DEFAULT_GLOBAL_PLOT_TYPE);
					LoadSetting(VIEW_TO_PLOT, DEFAULT_GLOBAL_VIEW_TO_PLOT);
					LoadSetting(WIN_LOWER_LEFT_X, DEFAULT_GLOBAL_WIN_LOWERLEFT_X);
					LoadSetting(WIN_LOWER_LEFT_Y, DEFAULT_GLOBAL_WIN_LOWERLEFT_Y);
					LoadSetting(WIN_UPPER_RIGHT_X, DEFAULT_GLOBAL_WIN_UPPERRIGHT_X);
					LoadSetting(WIN_UPPER_RIGHT_Y, DEFAULT_GLOBAL_WIN_UPPERRIGHT_Y);
					LoadSetting(CENTER_PLOT, DEFAULT_GLOBAL_CENTER_PLOT);
					LoadSetting(PLOT_ORIGIN_X, DEFAULT_GLOBAL_PLOT_ORIGIN_X);
					LoadSetting(PLOT_ORIGIN_Y, DEFAULT_GLOBAL_PLOT_ORIGIN_Y);
					LoadSetting(PLOT_HIDDEN, DEFAULT_GLOBAL_PLOT_HIDDEN);
					LoadSetting(USE_STANDARD_SCALE, DEFAULT_GLOBAL_USE_STANDARD_SCALE);
					LoadSetting(PLOT_WITH_LINE_WEIGHTS, DEFAULT_GLOBAL_PLOT_WITH_LINE_WEIGHTS);
					LoadSetting(PLOT_WITH_PLOTSTYLES, DEFAULT_GLOBAL_PLOT_WITH_STYLES);
					LoadSetting(SCALE_LINE_WEIGHTS, DEFAULT_GLOBAL_SCALE_LINE_WEIGHTS);
					LoadSetting(SHOW_PLOT_STYLE, DEFAULT_GLOBAL_SHOW_PLOT_STYLES);
					LoadSetting(PLOT_VIEWPORTS_FIRST, DEFAULT_GLOBAL_PLOT_VIEWPORTS_FIRST);
					LoadSetting(PLOT_VIEWPORT_BORDERS, DEFAULT_GLOBAL_PLOT_VIEWPORT_BORDERS);
					LoadSetting(STANDARD_SCALE, DEFAULT_GLOBAL_STANDARD_SCALE);
					LoadSetting(PAPER_UNITS, DEFAULT_GLOBAL_PAPER_UNITS);
					LoadSetting(SCALE_NUMER, DEFAULT_GLOBAL_SCALE_NUMER);
					LoadSetting(SCALE_DENOM, DEFAULT_GLOBAL_SCALE_DENOM);
					LoadSetting(STYLE_SHEET, DEFAULT_GLOBAL_STYLE_SHEET);
					LoadSetting(PAPER_WIDTH, DEFAULT_GLOBAL_PAPER_WIDTH);
					LoadSetting(PAPER_HEIGHT, DEFAULT_GLOBAL_PAPER_HEIGHT);
					m_oRegKey.Close();
					
					SetOriginalSettings();
					// Zero scale terms become 1, the same rule as in SaveNativePageSetup.
					if (GetDouble(SCALE_NUMER) == 0) {
						Set(SCALE_NUMER, "1");
					}
					if (GetDouble(SCALE_DENOM) == 0) {
						Set(SCALE_DENOM, "1");
					}

					m_bPageSizeFound = ConvertToAvailMedia();
				}
			} catch (Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "LoadOldGlobalPageSetup()", null, ex);
				return false;
			}
			return true;
		}

		public override bool GetGlobalPageSetup(string pName) {
			if (base.GetGlobalPageSetup(pName)) {
				SetOriginalSettings();
				if (GetDouble(SCALE_NUMER) == 0) {
					Set(SCALE_NUMER, "1");
				}
				if (GetDouble(SCALE_DENOM) == 0) {
					Set(SCALE_DENOM, "1");
				}

				m_bPageSizeFound = ConvertToAvailMedia();
				return true;
			}
			return false;
		}
		#endregion

		private bool GetCustomPageSetup(AcadNativeDoc pAcadNativeDoc) {
			try {
				string[] sPlotSettings = pAcadNativeDoc.GetNativeData(ACAD_PAGE_SETUP);
				// The stored array must hold at least 28 entries; anything shorter falls back to
				// the layout's own settings. Slot 0 is unused.
				if ((sPlotSettings != null) && (sPlotSettings.Length >= MAX_PAGE_SETUP_SETTINGS)) {
					Set(CANONICAL_MEDIA_NAME, sPlotSettings[1]);
					Set(PAPER_WIDTH, sPlotSettings[2]);
					Set(PAPER_HEIGHT, sPlotSettings[3]);
					// A zero width or height rejects the stored setup before further fields are
					// applied.
					if (GetDouble(PAPER_WIDTH) == 0 || GetDouble(PAPER_HEIGHT) == 0) {
						return false;
					}
					Set(PLOT_ROTATION, sPlotSettings[4]);
					Set(PLOT_TYPE, sPlotSettings[5]);
					Set(CENTER_PLOT, sPlotSettings[6]);
					Set(PLOT_ORIGIN_X, sPlotSettings[7]);
					Set(PLOT_ORIGIN_Y, sPlotSettings[8]);
					Set(USE_STANDARD_SCALE, sPlotSettings[9]);
					Set(STANDARD_SCALE, sPlotSettings[10]);
					Set(SCALE_NUMER, sPlotSettings[11]);
					Set(SCALE_DENOM, sPlotSettings[12]);
					Set(PAPER_UNITS, sPlotSettings[13]);
					Set(PLOT_WITH_PLOTSTYLES, sPlotSettings[14]);
					Set(STYLE_SHEET, sPlotSettings[15]);
					Set(SHOW_PLOT_STYLE, sPlotSettings[16]);
					Set(PLOT_HIDDEN, sPlotSettings[17]);
					Set(PLOT_VIEWPORTS_FIRST, sPlotSettings[18]);
					Set(PLOT_WITH_LINE_WEIGHTS, sPlotSettings[19]);
					Set(SCALE_LINE_WEIGHTS, sPlotSettings[20]);
					Set(PLOT_VIEWPORT_BORDERS, sPlotSettings[21]);
					Set(WIN_LOWER_LEFT_X, sPlotSettings[22]);
					Set(WIN_LOWER_LEFT_Y, sPlotSettings[23]);
					Set(WIN_UPPER_RIGHT_X, sPlotSettings[24]);
					Set(WIN_UPPER_RIGHT_Y, sPlotSettings[25]);
					Set(VIEW_TO_PLOT, sPlotSettings[26]);
					SetOriginalSettings();
					if (GetDouble(SCALE_NUMER) == 0) {
						Set(SCALE_NUMER, "1");
					}
					if (GetDouble(SCALE_DENOM) == 0) {
						Set(SCALE_DENOM, "1");
					}

					m_bPageSizeFound = ConvertToAvailMedia();
				} else {
					return GetNativePageSetup(pAcadNativeDoc);
				}
			} catch (Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "GetCustomPageSetup()", null, ex);
				return false;
			}
			return true;
		}

		private bool GetNativePageSetup(AcadNativeDoc pAcadNativeDoc) {
			try {
				AcadLayout oLayout = pAcadNativeDoc.AcadDoc.ActiveLayout;
				Set(CONFIG_NAME, oLayout.ConfigName);
				Set(CANONICAL_MEDIA_NAME, oLayout.CanonicalMediaName);
				double dWidth = 0;
				double dHeight = 0;
				oLayout.GetPaperSize(out dWidth, out dHeight);
				Set(PAPER_WIDTH, dWidth);
				Set(PAPER_HEIGHT, dHeight);
				Set(PLOT_ROTATION, (int)oLayout.PlotRotation);
				Set(PLOT_TYPE, (int)oLayout.PlotType);
				Set(CENTER_PLOT, oLayout.CenterPlot);
				// The origin is stored in unrotated axes: X and Y are swapped for 90 and 270
				// degrees.
				ArrayList oPlotOrigin = new ArrayList((Array)oLayout.PlotOrigin);
				switch (oLayout.PlotRotation) {
					case AcPlotRotation.ac90degrees:
					case AcPlotRotation.ac270degrees:
						Set(PLOT_ORIGIN_X, oPlotOrigin[1]);
						Set(PLOT_ORIGIN_Y, oPlotOrigin[0]);
						break;
					default:
						Set(PLOT_ORIGIN_X, oPlotOrigin[0]);
						Set(PLOT_ORIGIN_Y, oPlotOrigin[1]);
						break;
				}
				Set(USE_STANDARD_SCALE, oLayout.UseStandardScale);
				Set(STANDARD_SCALE, (int)oLayout.StandardScale);
				double dNumer = 0;
				double dDenom = 0;
				oLayout.GetCustomScale(out dNumer, out dDenom);
				Set(SCALE_NUMER, dNumer);
				Set(SCALE_DENOM, dDenom);
				Set(PAPER_UNITS, (int)oLayout.PaperUnits);
				Set(PLOT_WITH_PLOTSTYLES, oLayout.PlotWithPlotStyles);
				Set(STYLE_SHEET, oLayout.StyleSheet.ToString());
				Set(SHOW_PLOT_STYLE, oLayout.ShowPlotStyles);
				Set(PLOT_HIDDEN, oLayout.PlotHidden);
				Set(PLOT_VIEWPORTS_FIRST, oLayout.PlotViewportsFirst);
				Set(PLOT_WITH_LINE_WEIGHTS, oLayout.PlotWithLineweights);
				Set(SCALE_LINE_WEIGHTS, oLayout.ScaleLineweights);
				Set(PLOT_VIEWPORT_BORDERS, oLayout.PlotViewportBorders);
				object oWinLowerLeft = null;
				object oWinUpperRight = null;
				oLayout.GetWindowToPlot(out oWinLowerLeft, out oWinUpperRight);
				ArrayList oWinLowerLeftXY = new ArrayList((Array)oWinLowerLeft);
				ArrayList oWinUpperRightXY = new ArrayList((Array)oWinUpperRight);
				Set(WIN_LOWER_LEFT_X, oWinLowerLeftXY[0]);
				Set(WIN_LOWER_LEFT_Y, oWinLowerLeftXY[1]);
				Set(WIN_UPPER_RIGHT_X, oWinUpperRightXY[0]);
				Set(WIN_UPPER_RIGHT_Y, oWinUpperRightXY[1]);
				Set(VIEW_TO_PLOT, oLayout.ViewToPlot);

				// The originals are captured before ConvertToAvailMedia resets the rotation, so a
				// reset can restore them.
				SetOriginalSettings();

				m_bPageSizeFound = ConvertToAvailMedia();
				if (GetDouble(PAPER_WIDTH) == 0 || GetDouble(PAPER_HEIGHT) == 0) {
					return false;
				}
			} catch (Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "GetNativePageSetup()", null, ex);
				return false;
			}
			return true;
		}

		protected override List<string> PersistantList {
			get {
				List<string> pList = new List<string>();
				pList.Add(CONFIG_NAME);
				pList.Add(CANONICAL_MEDIA_NAME);
				pList.Add(LOCALE_MEDIA_NAME);
				pList.Add(PLOT_ROTATION);
				pList.Add(PLOT_TYPE);
				pList.Add(VIEW_TO_PLOT);
				pList.Add(WIN_LOWER_LEFT_X);
				pList.Add(WIN_LOWER_LEFT_Y);
				pList.Add(WIN_UPPER_RIGHT_X);
				pList.Add(WIN_UPPER_RIGHT_Y);
				pList.Add(CENTER_PLOT);
				pList.Add(PLOT_ORIGIN_X);
				pList.Add(PLOT_ORIGIN_Y);
				pList.Add(PLOT_HIDDEN);
				pList.Add(USE_STANDARD_SCALE);
				pList.Add(PLOT_WITH_LINE_WEIGHTS);
				pList.Add(PLOT_WITH_PLOTSTYLES);
				pList.Add(SCALE_LINE_WEIGHTS);
				pList.Add(SHOW_PLOT_STYLE);
				pList.Add(PLOT_VIEWPORTS_FIRST);
				pList.Add(PLOT_VIEWPORT_BORDERS);
				pList.Add(STANDARD_SCALE);
				pList.Add(PAPER_UNITS);
				pList.Add(SCALE_NUMER);
				pList.Add(SCALE_DENOM);
				pList.Add(STYLE_SHEET);
				pList.Add(PAPER_WIDTH);
				pList.Add(PAPER_HEIGHT);
				return pList;
			}
		}

		#region Native Settings (Doc Native Data)
		
		private bool SaveCustomPageSetup(AcadNativeDoc pAcadNativeDoc) {
			try {
				m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
				// The layout matches what GetCustomPageSetup reads. Changing an index requires
				// changing both methods.
				string[] plotSettings = new string[MAX_PAGE_SETUP_SETTINGS];
				// Index must start at 1
				plotSettings[0] = "";
				plotSettings[1] = GetString(CANONICAL_MEDIA_NAME);
				plotSettings[2] = GetString(PAPER_WIDTH);
				plotSettings[3] = GetString(PAPER_HEIGHT);
				plotSettings[4] = GetString(PLOT_ROTATION);
				plotSettings[5] = GetString(PLOT_TYPE);
				plotSettings[6] = GetString(CENTER_PLOT);
				plotSettings[7] = GetString(PLOT_ORIGIN_X);
				plotSettings[8] = GetString(PLOT_ORIGIN_Y);
				plotSettings[9] = GetString(USE_STANDARD_SCALE);
				plotSettings[10] = GetString(STANDARD_SCALE);
				plotSettings[11] = GetString(SCALE_NUMER);
				plotSettings[12] = GetString(SCALE_DENOM);
				plotSettings[13] = GetString(PAPER_UNITS);
				plotSettings[14] = GetString(PLOT_WITH_PLOTSTYLES);
				plotSettings[15] = GetString(STYLE_SHEET);
				plotSettings[16] = GetString(SHOW_PLOT_STYLE);
				plotSettings[17] = GetString(PLOT_HIDDEN);
				plotSettings[18] = GetString(PLOT_VIEWPORTS_FIRST);
				plotSettings[19] = GetString(PLOT_WITH_LINE_WEIGHTS);
				plotSettings[20] = GetString(SCALE_LINE_WEIGHTS);
				plotSettings[21] = GetString(PLOT_VIEWPORT_BORDERS);
				plotSettings[22] = GetString(WIN_LOWER_LEFT_X);
				plotSettings[23] = GetString(WIN_LOWER_LEFT_Y);
				plotSettings[24] = GetString(WIN_UPPER_RIGHT_X);
				plotSettings[25] = GetString(WIN_UPPER_RIGHT_Y);
				plotSettings[26] = GetString(VIEW_TO_PLOT);
				pAcadNativeDoc.SetNativeData(ACAD_PAGE_SETUP, plotSettings);
			} catch (Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "SaveCustomPageSetup()", null, ex);
				return false;
			}
			return true;
		}
		#endregion

		#region Logging
		private void storeLayout(AcadLayout pLayout, ref Hashtable x) {
			x = new Hashtable();
			x[CONFIG_NAME] = pLayout.ConfigName;
			x[CANONICAL_MEDIA_NAME] = pLayout.CanonicalMediaName;
			double dWidth = 0;
			double dHeight = 0;
			pLayout.GetPaperSize(out dWidth, out dHeight);
			x[PAPER_WIDTH] = dWidth.ToString();
			x[PAPER_HEIGHT] = dHeight.ToString();
			x[PLOT_ROTATION] = ((int)pLayout.PlotRotation).ToString();
			x[PLOT_TYPE] = ((int)pLayout.PlotType).ToString();
			x[CENTER_PLOT] = pLayout.CenterPlot.ToString();
			ArrayList oPlotOrigin = new ArrayList((Array)pLayout.PlotOrigin);
			x[PLOT_ORIGIN_X] = ((double)oPlotOrigin[0]).ToString();
			x[PLOT_ORIGIN_Y] = ((double)oPlotOrigin[1]).ToString();
			x[USE_STANDARD_SCALE] = pLayout.UseStandardScale.ToString();
			x[STANDARD_SCALE] = ((int)pLayout.StandardScale).ToString();
			double dNumer = 0;
			double dDenom = 0;
			pLayout.GetCustomScale(out dNumer, out dDenom);
			x[SCALE_NUMER] = dNumer.ToString();
			x[SCALE_DENOM] = dDenom.ToString();
			x[PAPER_UNITS] = ((int)pLayout.PaperUnits).ToString();
			x[PLOT_WITH_PLOTSTYLES] = pLayout.PlotWithPlotStyles.ToString();
			x[STYLE_SHEET] = pLayout.StyleSheet.ToString();
			x[SHOW_PLOT_STYLE] = pLayout.ShowPlotStyles.ToString();
			x[PLOT_HIDDEN] = pLayout.PlotHidden.ToString();
			x[PLOT_VIEWPORTS_FIRST] = pLayout.PlotViewportsFirst.ToString();
			x[PLOT_WITH_LINE_WEIGHTS] = pLayout.PlotWithLineweights.ToString();
			x[SCALE_LINE_WEIGHTS] = pLayout.ScaleLineweights.ToString();
			x[PLOT_VIEWPORT_BORDERS] = pLayout.PlotViewportBorders.ToString();
			object Rect = null;
			object Rect2 = null;
			pLayout.GetWindowToPlot(out Rect, out Rect2);
			ArrayList oWinLowerLeftXY = new ArrayList((Array)Rect);
			ArrayList oWinUpperRightXY = new ArrayList((Array)Rect2);
			x[WIN_LOWER_LEFT_X] = ((double)oWinLowerLeftXY[0]).ToString();
			x[WIN_LOWER_LEFT_Y] = ((double)oWinLowerLeftXY[1]).ToString();
			x[WIN_UPPER_RIGHT_X] = ((double)oWinUpperRightXY[0]).ToString();
			x[WIN_UPPER_RIGHT_Y] = ((double)oWinUpperRightXY[1]).ToString();
			x[VIEW_TO_PLOT] = pLayout.ViewToPlot;
		}

		private void logLayoutItem(string pKey) {
			try {
				StringBuilder sb = new StringBuilder();
				object oBefore = DebugLayoutBefore[pKey];
				object oSettings = DebugSettingsBefore[pKey];
				object oAfter = DebugLayoutAfter[pKey];
				sb.AppendFormat(DebugLayoutFormat, pKey, oBefore != null ? oBefore : "",
					oSettings != null ? oSettings.ToString() : "", oAfter != null ? oAfter : "");
				PushbuttonPub.log.Debug(null, sb.ToString());
			} catch (Exception ex) {
				PushbuttonPub.log.Err(null, "Error on key = " + pKey, ex);
			}
		}

		private void LogLayout(bool pReset, double pVersion, string pMarker) {
			Mirilix.Core.Logger.ILogger log = PushbuttonPub.log;
			try {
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
			} catch (Exception ex) {
				log.Err(null, null, ex);
			} finally {
				log.End(null);
			}
		}
		#endregion

		/// <summary>
		/// Applies the held settings to the given layout. Returns 0 on success; -1 on an exception;
		/// -2 when the plot-style choice is cancelled; -4 when the plotter cannot be set; -5 when
		/// no media fits; -6 when the view cannot be assigned; -7 when the view does not exist.
		/// With debug logging on, the layout and settings are snapshotted before the change and
		/// logged after it, even on failure.
		/// </summary>
		public int SaveNativePageSetup(IntPtr pHwnd, AcadLayout layout, bool pPlotByView, bool pSilent, bool pReset, double version) {
			if (PushbuttonPub.log.IsDebuggingOn) {
				storeLayout(layout, ref DebugLayoutBefore);
				DebugSettingsBefore = (Hashtable)m_oSettings.Clone();
			}
			#region Set AcadLayout
			try {
				layout.PlotWithPlotStyles = GetBool(PLOT_WITH_PLOTSTYLES);
				layout.ShowPlotStyles = GetBool(SHOW_PLOT_STYLE);
				layout.PlotHidden = GetBool(PLOT_HIDDEN);
				layout.PlotViewportsFirst = GetBool(PLOT_VIEWPORTS_FIRST);
				layout.PlotWithLineweights = GetBool(PLOT_WITH_LINE_WEIGHTS);
				layout.ScaleLineweights = GetBool(SCALE_LINE_WEIGHTS);
				layout.PlotViewportBorders = GetBool(PLOT_VIEWPORT_BORDERS);
				// The plotter is set before the media, because the available canonical names
				// depend on the device.
				if (!SetLayoutPlotterName(layout, version)) {
					return ERR_NO_PLOTTERS;
				}
				if (!SetLayoutPlotStyle(pHwnd, layout, pSilent || pReset)) {
					return ERR_USERCANCEL;
				}
				// On reset the original media and rotation captured at load are tried first,
				// falling back to the current ones.
				if (pReset) {
					layout.PlotRotation = (AcPlotRotation)GetInt(ORIGINAL_PLOT_ROTATION);
					if (!SetLayoutMediaName(layout, GetMedia(GetString(ORIGINAL_CANONICAL_MEDIA_NAME)))) {
						layout.PlotRotation = (AcPlotRotation)GetInt(PLOT_ROTATION);
						if (!SetLayoutMediaName(layout, GetMedia(GetString(CANONICAL_MEDIA_NAME)))) {
							return ERR_MEDIA_NO_EXIST;
						}
					}
				} else {
					layout.PlotRotation = (AcPlotRotation)GetInt(PLOT_ROTATION);
					if (!SetLayoutMediaName(layout, GetMedia(GetString(CANONICAL_MEDIA_NAME)))) {
						return ERR_MEDIA_NO_EXIST;
					}
				}
				// Plot window size
				double[] oWinLowerLeft = new double[2];
				double[] oWinUpperRight = new double[2];
				double[] oPlotOrigin = new double[2];
				oWinLowerLeft[0] = GetDouble(WIN_LOWER_LEFT_X);
				oWinLowerLeft[1] = GetDouble(WIN_LOWER_LEFT_Y);	 
				oWinUpperRight[0] = GetDouble(WIN_UPPER_RIGHT_X);
				oWinUpperRight[1] = GetDouble(WIN_UPPER_RIGHT_Y);	 
				layout.SetWindowToPlot(oWinLowerLeft, oWinUpperRight);
				// Plot type 3 requires VIEW_TO_PLOT to name an existing view, unless the caller
				// plots by view itself.
				if (GetInt(PLOT_TYPE) == 3 && !pPlotByView) {
					List<string> oViews = (List<string>)Get(VIEWS);
					bool bFound = false;
					string sView = GetString(VIEW_TO_PLOT);
					bFound = oViews.Contains(sView);
					if (bFound) {
						try {
							layout.ViewToPlot = sView;
						} catch (Exception) {
							return ERR_VIEW_NOT_LAYOUT;
						}
					} else {
						return ERR_VIEW_NOT_EXIST;
					}
				}
				AcPlotType oPlotType = (AcPlotType)GetInt(PLOT_TYPE);
				if (layout.PlotType != oPlotType) {
					// A layout plot type is not valid on model space and limits is valid only
					// there, so each is swapped for the other.
					if ((oPlotType == AcPlotType.acLayout) && (String.Compare(layout.Name, "Model", true) == 0)) {
						layout.PlotType = AcPlotType.acLimits;
					} else if ((oPlotType == AcPlotType.acLimits) && (String.Compare(layout.Name, "Model", true) != 0)) {
						layout.PlotType = AcPlotType.acLayout;
					} else {
						layout.PlotType = (AcPlotType)GetInt(PLOT_TYPE);
					}
				}
				double dNumer;
				double dDenom;
				if (GetBool(USE_STANDARD_SCALE)) {
					layout.PaperUnits = (AcPlotPaperUnits)GetInt(PAPER_UNITS);
					layout.UseStandardScale = true;
					layout.StandardScale = (AcPlotScale)GetInt(STANDARD_SCALE);
				} else {
					dNumer = GetDouble(SCALE_NUMER);
					dDenom = GetDouble(SCALE_DENOM);
					layout.PaperUnits = (AcPlotPaperUnits)GetInt(PAPER_UNITS);
					// A zero numerator or denominator is replaced by 1 and written back, so a 0:0
					// setting becomes 1:1.
					if (dNumer == 0) {
						dNumer = 1;
					}
					if (dDenom == 0) {
						dDenom = 1;
					}
					layout.UseStandardScale = false;
					layout.SetCustomScale(dNumer, dDenom);
					Set(SCALE_NUMER, dNumer);
					Set(SCALE_DENOM, dDenom);
				}
				if (layout.ModelType) {
					bool bCenterPlot = GetBool(CENTER_PLOT);
					if (bCenterPlot) {
						layout.CenterPlot = true;
					} else {
						layout.CenterPlot = false;
						// For 90 and 270 degree rotations the stored origin is kept in unrotated
						// axes, so X and Y are swapped when written. This mirrors
						// GetNativePageSetup.
						switch (layout.PlotRotation) {
							case AcPlotRotation.ac90degrees:
							case AcPlotRotation.ac270degrees:
								oPlotOrigin[0] = GetDouble(PLOT_ORIGIN_Y);
								oPlotOrigin[1] = GetDouble(PLOT_ORIGIN_X);
								break;
							default:
								oPlotOrigin[0] = GetDouble(PLOT_ORIGIN_X);
								oPlotOrigin[1] = GetDouble(PLOT_ORIGIN_Y);
								break;
						}
						layout.PlotOrigin = oPlotOrigin;
					}
				} else {
					if (GetBool(CENTER_PLOT)) {
						layout.CenterPlot = true;
					} else {
						// On paper-space layouts, CenterPlot is cleared only for plot types other
						// than layout.
						if (layout.PlotType != AcPlotType.acLayout) {
							layout.CenterPlot = false;
						}
						switch (layout.PlotRotation) {
							case AcPlotRotation.ac90degrees:
							case AcPlotRotation.ac270degrees:
								oPlotOrigin[0] = GetDouble(PLOT_ORIGIN_Y);
								oPlotOrigin[1] = GetDouble(PLOT_ORIGIN_X);
								break;
							default:
								oPlotOrigin[0] = GetDouble(PLOT_ORIGIN_X);
								oPlotOrigin[1] = GetDouble(PLOT_ORIGIN_Y);
								break;
						}
						layout.PlotOrigin = oPlotOrigin;
					}
				}
			} catch (Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "SaveNativePageSetup()", "RUNTIME ERROR: SetAcadPlotConfig -", ex);
				return ERR_UNABLE_TO_CONFIGURE_PAGE_SETTINGS;
			} finally {
				if (PushbuttonPub.log.IsDebuggingOn) {
					storeLayout(layout, ref DebugLayoutAfter);
					LogLayout(pReset, version, "AFTER");
				}
			}
			#endregion
			return 0;
		}

		/// <summary>
		/// A registry read failure falls back to the default. A null result leaves the setting
		/// untouched.
		/// </summary>
		private void LoadSetting(string pKey, object pDefaultValue) {
			string sValue = null;
			try {
				sValue = (string)m_oRegKey.GetValue(pKey, pDefaultValue);
			} catch (Exception) {
				sValue = (string)pDefaultValue;
			}
			if (sValue != null) {
				Set(pKey, sValue);
			}
		}

		private void SaveSetting(string pKey) {
			string sValue = GetString(pKey);
			if (sValue != null) {
				try {
					m_oRegKey.SetValue(pKey, sValue);
				} catch (Exception) { }
			}
		}

		internal static bool UseHeidiPSDriver() {
			return (MEDIA_APPNAME == MEDIA_HEIDI);
		}

		#region Build Menu Lists
		/// <summary>
		/// Builds the paper list once per process; the static mediaList is returned on every later
		/// call. Sources are tried in order: the registry cache, if its stored Ticks are not older
		/// than the PC3's ticks; then the PC3 device, read through the model-space layout; then the
		/// hard-coded sizes. Whatever list results is written back to the registry with the current
		/// ticks and returned sorted.
		/// </summary>
		private List<Media> BuildMediaList(AcadNativeDoc pAcadNativeDoc) {
			try {
				PushbuttonPub.log.Begin(CLASS_NAME + "BuildMediaList()");
				// The cache is static, so Heidi or printer detection and PC3 regeneration run only
				// on the first call in the process.
				if (mediaList != null) {
					return mediaList;
				}
				RegistryKey oRegKey = null;
				#region Figureout if Heidi is used
				try {
					oRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\Media\AutoCAD");
					if (oRegKey != null) {
						string sPrinterType = (string)oRegKey.GetValue("PrinterType");
						oRegKey.Close();
						if (sPrinterType == "Heidi") {
							MEDIA_APPNAME = MEDIA_HEIDI;
							MEDIA_PMP_FILE = PMP_FILE_HEIDI;
						} else {
							MEDIA_APPNAME = MEDIA_PRINTER;
							MEDIA_PMP_FILE = null;
						}
					}
					PushbuttonPub.log.Log(null, "Mirilix PS Generator: " + MEDIA_APPNAME);
				} catch(Exception) {}
				#endregion

				bool bIsHighResolution = pAcadNativeDoc.AcadPluginPtr.IsHighResolution();
				string BB_PDF_PC3 = bIsHighResolution ? Pc3PdfPrinterHigh : Pc3PdfPrinterMed;
				long lPmpTicks = pAcadNativeDoc.AcadPluginPtr.PmpTicks(BB_PDF_PC3);
				long lTicks = 0;
				#region Regenerate PMP files if outdated
				try {
					// The PC3 is reopened and its dialog confirmed with Enter only when printer
					// sync time is newer than the PMP. Re-reading the ticks afterwards makes the
					// registry cache check below compare against the refreshed file.
					if (MEDIA_APPNAME == MEDIA_PRINTER) {
						long lPrinterSyncTicks = PubDoc.GetPrinterSyncronizeTime();
						if (lPrinterSyncTicks > lPmpTicks) {
							string sPC3Folder = ((AcadPlugin)pAcadNativeDoc.Plugin).GetPC3Folder(true);
              string BB_PDF_PC3_FILE = System.IO.Path.Combine(sPC3Folder, BB_PDF_PC3);
              using (Process oProcess = Process.Start(BB_PDF_PC3_FILE)) {
								oProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
								System.Windows.Forms.Application.DoEvents();
								// The waits and DoEvents calls give the external configurator time to
								// show its window before keys are posted. If it is still open after
								// about 1.2 s, it is closed and then killed.
								oProcess.WaitForInputIdle(5000);
								const int VK_RETURN = 13;
								const int WM_KEYDOWN = 0x0100;
								const int WM_KEYUP = 0x0101;
								User32.PostMessageW(oProcess.MainWindowHandle, WM_KEYDOWN, new IntPtr(VK_RETURN), IntPtr.Zero);
								User32.PostMessageW(oProcess.MainWindowHandle, WM_KEYUP, new IntPtr(VK_RETURN), IntPtr.Zero);
								oProcess.WaitForExit(200);
								System.Windows.Forms.Application.DoEvents();
								if (!oProcess.HasExited) {
									oProcess.CloseMainWindow();
								}
								System.Windows.Forms.Application.DoEvents();
								oProcess.WaitForExit(1000);
								if (!oProcess.HasExited) {
									oProcess.CloseMainWindow();
									oProcess.Kill();
								}
							}
							lPmpTicks = pAcadNativeDoc.AcadPluginPtr.PmpTicks(BB_PDF_PC3);
						}
					}
				} catch (Exception ex) {
					PushbuttonPub.log.Err(null, null, ex);
				}
				#endregion
				#region Try reading the media values from the registry
				try {
					oRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\Media\" + MEDIA_APPNAME);
					if (oRegKey != null) {
						// A missing Ticks value makes Parse throw. The catch then clears the list,
						// so the PC3 path runs instead.
						lTicks = Int64.Parse((string)oRegKey.GetValue("Ticks"));
						// The cache is used only when it is at least as new as the PMP file.
						// Otherwise the sizes are re-read from the device.
						if (lTicks >= lPmpTicks) {
							PushbuttonPub.log.Log(null, "Read media values from Registry!");
							mediaList = new List<Media>();
							foreach (string sMediaName in oRegKey.GetSubKeyNames()) {
								mediaList.Add(new Media(MEDIA_APPNAME, sMediaName));
							}
						}
					}
				} catch (Exception ex) {
					mediaList = null;
					PushbuttonPub.log.Err(null, null, ex);
				} finally {
					if (oRegKey != null) {
						oRegKey.Close();
					}
				}
				#endregion
				if (mediaList != null) {
					mediaList.Sort();
					return mediaList;
				}
				bool bInitialized = false;
				string sConfigName = "";
				AcadLayout layout = pAcadNativeDoc.AcadDoc.ModelSpace.Layout;
				try {
					// AcadSetPrefs must succeed before the layout is touched. bInitialized records
					// that so the finally block restores the prefs and the layout's former
					// ConfigName.
					if ((pAcadNativeDoc != null) && pAcadNativeDoc.AcadPluginPtr.AcadSetPrefs(true)) {
						System.Windows.Forms.Application.DoEvents();
						bInitialized = true;
						sConfigName = layout.ConfigName;
						Set(CONFIG_NAME, pAcadNativeDoc.AcadPluginPtr.GetMirilixPrinter());
						PushbuttonPub.ResetPrinterPageSize();
						if (!SetLayoutPlotterName(layout, pAcadNativeDoc.AcadPluginPtr.GetAutocadVersion())) {
							throw new InvalidOperationException("Plotter name could not be set on the model layout.");
						}
						System.Windows.Forms.Application.DoEvents();
						PushbuttonPub.log.Log(null, "Read media values from PC3 file!");
						string[] sMedias = (string[])layout.GetCanonicalMediaNames();
						mediaList = new List<Media>();
						foreach (string sMediaName in sMedias) {
							System.Windows.Forms.Application.DoEvents();
							// The layout's media is switched to each name in turn because
							// GetPaperSize reports only the current media. This changes the model
							// layout, which is why the config is restored in finally.
							layout.CanonicalMediaName = sMediaName;
							string sMediaNameLocal = layout.GetLocaleMediaName(sMediaName);
							// These local names are skipped and never enter the list.
							switch(sMediaNameLocal) {
								case "Executive":
								case "Ledger":
								case "Letter":
								case "Tabloid":
								case "11 x 17":
								case "PostScript Custom Page Size":
									continue;
								default:
									break;
							}
							double dWidth = 0;
							double dHeight = 0;
							layout.GetPaperSize(out dWidth, out dHeight);
							mediaList.Add(new Media(MEDIA_APPNAME, sMediaName, sMediaNameLocal, dWidth, dHeight, true));
						}
					}
				} catch (Exception exi) {
					mediaList = null;
					PushbuttonPub.log.Err(null, null, exi);
				} finally {
					// The restore runs even on failure or early return, so the model layout ends
					// with its original plotter. Errors here are only logged.
					if (bInitialized && (pAcadNativeDoc != null)) {
						try {
							pAcadNativeDoc.AcadPluginPtr.AcadResetPrefs();
							layout.ConfigName = sConfigName;
							layout.RefreshPlotDeviceInfo();
						} catch (Exception exf) {
							PushbuttonPub.log.Err(null, "Could not restore old config setting :" + sConfigName, exf);
						}
					}
				}
				// Last fallback, with sizes in millimetres and each sheet given in both
				// orientations. DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME must stay in this list so the
				// global default resolves.
				if (mediaList == null) {
					mediaList = new List<Media>();
					PushbuttonPub.log.Log(null, "Read media values from Hardcoded Constants!");
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_A_(8.50_x_11.00_Inches)", "ANSI A (8.50 x 11.00 Inches)", 215.9, 279.4, true));
					mediaList.Add(new Media(MEDIA_APPNAME, DEFAULT_GLOBAL_CANONICAL_MEDIA_NAME, "ANSI A (11.00 x 8.50 Inches)", 279.4, 215.9, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_B_(11.00_x_17.00_Inches)", "ANSI B (11.00 x 17.00 Inches)", 279.4, 431.8, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_B_(17.00_x_11.00_Inches)", "ANSI B (17.00 x 11.00 Inches)", 431.8, 279.4, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_C_(17.00_x_22.00_Inches)", "ANSI C (17.00 x 22.00 Inches)", 431.8, 558.8, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_C_(22.00_x_17.00_Inches)", "ANSI C (22.00 x 17.00 Inches)", 558.8, 431.8, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_D_(22.00_x_34.00_Inches)", "ANSI D (22.00 x 34.00 Inches)", 558.8, 863.6, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_D_(34.00_x_22.00_Inches)", "ANSI D (34.00 x 22.00 Inches)", 863.6, 558.8, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_E_(34.00_x_44.00_Inches)", "ANSI E (34.00 x 44.00 Inches)", 863.6, 1117.6, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ANSI_E_(44.00_x_34.00_Inches)", "ANSI E (44.00 x 34.00 Inches)", 1117.6, 863.6, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_C_(18.00_x_24.00_Inches)", "ARCH C (18.00 x 24.00 Inches)", 457.2, 609.6, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_C_(24.00_x_18.00_Inches)", "ARCH C (24.00 x 18.00 Inches)", 609.6, 457.2, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_D_(24.00_x_36.00_Inches)", "ARCH D (24.00 x 36.00 Inches)", 609.6, 914.4, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_D_(36.00_x_24.00_Inches)", "ARCH D (36.00 x 24.00 Inches)", 914.4, 609.6, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E_(36.00_x_48.00_Inches)", "ARCH E (36.00 x 48.00 Inches)", 914.4, 1219.2, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E_(48.00_x_36.00_Inches)", "ARCH E (48.00 x 36.00 Inches)", 1219.2, 914.4, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E1_(30.00_x_42.00_Inches)", "ARCH E1 (30.00 x 42.00 Inches)", 762, 1066.8, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ARCH_E1_(42.00_x_30.00_Inches)", "ARCH E1 (42.00 x 30.00 Inches)", 1066.8, 762, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A0_(1189.00_x_841.00_MM)", "ISO A0 (1189.00 x 841.00 MM)", 1189, 841, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A0_(841.00_x_1189.00_MM)", "ISO A0 (841.00 x 1189.00 MM)", 841, 1189, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A1_(594.00_x_841.00_MM)", "ISO A1 (594.00 x 841.00 MM)", 594, 841, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A1_(841.00_x_594.00_MM)", "ISO A1 (841.00 x 594.00 MM)", 841, 594, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A2_(420.00_x_594.00_MM)", "ISO A2 (420.00 x 594.00 MM)", 420, 594, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A2_(594.00_x_420.00_MM)", "ISO A2 (594.00 x 420.00 MM)", 594, 420, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A3_(297.00_x_420.00_MM)", "ISO A3 (297.00 x 420.00 MM)", 297, 420, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A3_(420.00_x_297.00_MM)", "ISO A3 (420.00 x 297.00 MM)", 420, 297, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A4_(210.00_x_297.00_MM)", "ISO A4 (210.00 x 297.00 MM)", 210, 297, true));
					mediaList.Add(new Media(MEDIA_APPNAME, "ISO_A4_(297.00_x_210.00_MM)", "ISO A4 (297.00 x 210.00 MM)", 297, 210, true));
				}
				if (mediaList != null) {
					oRegKey = null;
					try {
						PushbuttonPub.log.Log(null, "Save media values to Registry!");
						try {
							// The old tree is deleted first so medias missing from the new list do
							// not linger in the cache. The delete fails harmlessly when the key
							// does not exist yet.
							Registry.CurrentUser.DeleteSubKeyTree(@"Software\Mirilix Software\Pushbutton PDF\Media\" + MEDIA_APPNAME);
						} catch(Exception) {}
						oRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Media\" + MEDIA_APPNAME);
						// These ticks are compared with the PMP ticks on the next run to decide
						// whether the cache is current.
						oRegKey.SetValue("Ticks", lPmpTicks);
						foreach (Media oMedia in mediaList) {
							oMedia.Save();
						}
					} catch (Exception ex) {
						PushbuttonPub.log.Err(null, null, ex);
					} finally {
						if (oRegKey != null) {
							oRegKey.Close();
						}
					}
				}
			} finally {
				PushbuttonPub.log.End(null);
			}
			if (mediaList != null) {
				
				mediaList.Sort();
			}
			return mediaList;
		}
		private List<string> BuildViewList(AcadNativeDoc pNativeDoc) {
			List<string> mViewList = new List<string>();
			if (pNativeDoc != null) {
				AcadDocument oDoc = pNativeDoc.AcadDoc;
				foreach (AcadView oView in oDoc.Views) {
					mViewList.Add(oView.Name);
				}
			}
			return mViewList;
		}
		
		/// <summary>
		/// "None" is always first. Global mode lists every table after the *DEFAULT* marker. Other
		/// modes keep only tables of the layout's type, taken from PSTYLEMODE (0 gives .stb) when
		/// the current sheet has no extension. The current sheet is added if it is absent, ignoring
		/// case.
		/// </summary>
		private List<string> BuildPlotStyleList(AcadNativeDoc pNativeDoc) {
			List<string> mStyleList = new List<string>();
			if (pNativeDoc != null) {
				AcadLayout oLayout = pNativeDoc.AcadDoc.ActiveLayout;
				Array oPlotStyleTableNameArray = (Array)oLayout.GetPlotStyleTableNames();
				string sStyleSheet = oLayout.StyleSheet.ToString();
				string sStyleExtension = System.IO.Path.GetExtension(sStyleSheet).ToLower();
				if (sStyleExtension.Length == 0) {
					short nPlotStyleMode = pNativeDoc.AcadPluginPtr.GetVar(pNativeDoc.AcadDoc, "PSTYLEMODE");
					if (nPlotStyleMode == 0) {
						sStyleExtension = ".stb";
					} else {
						sStyleExtension = ".ctb";
					}
				}
				if (m_epbPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup) {
					mStyleList.Add(GLOBAL_DEFAULT_STRING);
				}
				foreach (string sName in oPlotStyleTableNameArray) {
					if ((m_epbPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup) ||
							((m_epbPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
							 && (System.IO.Path.GetExtension(sName).ToLower() == sStyleExtension))) {
						mStyleList.Add(sName);
					}
				}
				if ((sStyleSheet.Length > 0) && !mStyleList.Contains(sStyleSheet)) {
					bool DISK_DRIVE_BLEW_UP = false;
          string sStyleTest = sStyleSheet.ToLower();
					foreach (string sStyle in mStyleList) {
						if (sStyle.ToLower() == sStyleTest) {
							DISK_DRIVE_BLEW_UP = true;
							break;
						}
					}
					if (!DISK_DRIVE_BLEW_UP) {
						mStyleList.Insert(0, sStyleSheet);
					}
				}
				mStyleList.Sort();
				mStyleList.Insert(0, "None");
			}
			return mStyleList;
		}
		#endregion

		#region Page Selection for Setting

		/// <summary>
		/// An unknown name yields a media of size -1 x -1, which is not found in the list.
		/// </summary>
		private Media GetMedia(string pMediaName) {
			List<Media> oMedias = (List<Media>)Get(MEDIAS);
			foreach (Media oMedia in oMedias) {
				if (pMediaName == oMedia.MediaName) {
					return oMedia;
				}
			}
			return new Media(MEDIA_APPNAME, pMediaName, pMediaName, -1.0, -1.0, false);
		}

		/// <summary>
		/// Snaps the current paper size to an entry in the MEDIAS list and always leaves
		/// PLOT_ROTATION at 0 or 1. A rotation of 1 or 3 swaps width and height first and clears
		/// the canonical name, so only the size can match. Example: 215.9 x 279.4 with rotation 1
		/// becomes 279.4 x 215.9 and is matched by size alone. Returns false when nothing matched,
		/// and the first media in the list is applied instead.
		/// </summary>
		public bool ConvertToAvailMedia() {
			double dWidth = GetDouble(PAPER_WIDTH);
			double dHeight = GetDouble(PAPER_HEIGHT);
			// If Pagesetup specifies that the paper is rotated --> switch the media size
			int nRotation = GetInt(PLOT_ROTATION);
			// Rotation values 1 and 3 are the quarter turns. The name is blanked here because a
			// canonical name describes the unrotated sheet and would otherwise match the wrong
			// orientation.
			if (nRotation == 1 || nRotation == 3) {
				SetString(CANONICAL_MEDIA_NAME, "");
				double dTmp = dWidth;
				dWidth = dHeight;
				dHeight = dTmp;
			}
			// Rotation is reset before matching. Only the rotated-size pass below sets it again,
			// to 1.
			Set(PLOT_ROTATION, 0);

			string sCanonicalMediaName = GetString(CANONICAL_MEDIA_NAME);
			bool bFound = false;
			List<Media> oMedias = (List<Media>)Get(MEDIAS);
			// match actual size to medias
			foreach (Media oMedia in oMedias) {
				// Allow for some rounding errors.
				if ((Math.Abs(oMedia.Width - dWidth) <= 3 && Math.Abs(oMedia.Height - dHeight) <= 3)
					|| sCanonicalMediaName == oMedia.MediaName) {
					SetMedia(oMedia);
					bFound = true;
					break;
				}
			}
			// match rotated size to medias
			if (!bFound) {
				foreach (Media oMedia in oMedias) {
					// This pass compares with width and height crossed. A hit means the sheet
					// exists only in the other orientation, so rotation 1 is recorded.
					if (Math.Abs(oMedia.Width - dHeight) <= 3 && Math.Abs(oMedia.Height - dWidth) <= 3) {
						Set(PLOT_ROTATION, 1);
						SetMedia(oMedia);
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				PushbuttonPub.log.Log(CLASS_NAME + "ConvertToAvailMedia()", "Media not found! Using default (8.5 x 11) page size!");
				// This assumes MEDIAS is non-empty. BuildMediaList falls back to a fixed list for
				// that reason, and with an empty list this index throws.
				SetMedia(oMedias[0]);
			}
			return bFound;
		}

		/// <summary>
		/// Applies STYLE_SHEET unless it is the *DEFAULT* marker. When the extension differs from
		/// the layout's type, the name is switched to the layout's extension, with .ctb when
		/// neither has one. An unknown table prompts the user, or becomes empty when silent;
		/// cancelling returns false. The result is stored back except in Global mode.
		/// </summary>
		private bool SetLayoutPlotStyle(IntPtr pHwnd, AcadLayout pLayout, bool pSilent) {
			string sPlotStyle = GetString(STYLE_SHEET).ToLower();
			if (sPlotStyle != GLOBAL_DEFAULT_STRING.ToLower()) {
				string sCurrentPlotStyle = pLayout.StyleSheet.ToString().ToLower();
				if (sPlotStyle != sCurrentPlotStyle) {
					if (sPlotStyle != "") {
						string sCurrentPlotExt = System.IO.Path.GetExtension(sCurrentPlotStyle).ToLower();
						string sPlotExt = System.IO.Path.GetExtension(sPlotStyle).ToLower();
						if (sCurrentPlotExt.Length == 0) {
							if (sPlotExt.Length == 0) {
								sCurrentPlotExt = ".ctb";
							} else {
								sCurrentPlotExt = sPlotExt;
							}
						}
						if (sPlotExt.Length > 0 && sCurrentPlotExt.Length > 0 && sPlotExt != sCurrentPlotExt) {
							sPlotStyle = (System.IO.Path.GetFileNameWithoutExtension(sPlotStyle) + sCurrentPlotExt).ToLower();
						}
						bool bFound = false;
						string[] sStyleNames = (string[])pLayout.GetPlotStyleTableNames();
						foreach (string sName in sStyleNames) {
							if (sName.ToLower() == sPlotStyle) {
								bFound = true;
								break;
							}
						}
						if (!bFound) {
							if (!pSilent) {
								ArrayList oStyleNames = new ArrayList();
								oStyleNames.Add("None");
								oStyleNames.AddRange(sStyleNames);
								SelectionForm oForm = new SelectionForm(oStyleNames, SelectionTypeEnu.pbPlotStyle);
								switch (oForm.ShowDialog(new WinWrapper(pHwnd))) {
									case System.Windows.Forms.DialogResult.OK :
										sPlotStyle = oForm.SelectedText;
										break;
									case System.Windows.Forms.DialogResult.Cancel :
										return false;
								}
							} else {
								sPlotStyle = "";
							}
						}
					}
					pLayout.StyleSheet = sPlotStyle;
				}
			}
			if (m_epbPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup) {
				Set(STYLE_SHEET, sPlotStyle);
			}
			return true;
		}

		public bool ShowPageSizeSelection(IntPtr pHwnd) {
			Media oMedia = null;
			ArrayList mMedias = new ArrayList((List<Media>)Get(MEDIAS));
			SelectionForm oForm = new SelectionForm(mMedias, SelectionTypeEnu.pbPageSize);
			switch (oForm.ShowDialog(new WinWrapper(pHwnd))) {
				case System.Windows.Forms.DialogResult.OK :
					oMedia = (Media)oForm.SelectedObject;
					break;
				case System.Windows.Forms.DialogResult.Cancel :
					return false;
			}
			#region Get Page Size From Media Object
			SetMedia(oMedia);
			#endregion
			return true;
		}

		#region Layout Configuration -- Set PC3/PMP, PaperSize, PlotStyles, etc.
		/// <summary>
		/// "Mirilix PDF Printer" is mapped to "Mirilix PDF". With version 15 a missing device
		/// falls back to the last device listed. Otherwise a missing device records "None" together
		/// with the layout's media and rotation. The device name is still assigned afterwards, and
		/// only that assignment failing returns false.
		/// </summary>
		private bool SetLayoutPlotterName(AcadLayout pLayout, double version) {
			try {
				PushbuttonPub.log.Begin(CLASS_NAME + "SetLayoutPlotterName()");
				string sConfigName = GetString(CONFIG_NAME);
				if (sConfigName == "Mirilix PDF Printer") {
					sConfigName = "Mirilix PDF";
				}
				bool bFound = false;
				pLayout.RefreshPlotDeviceInfo();
				string[] sPrinterNames = (string[])pLayout.GetPlotDeviceNames();
				if (sPrinterNames.Length > 0) {
					// First look for straight matches
					foreach (string sName in sPrinterNames) {
						if (sName == sConfigName) {
							bFound = true;
							break;
						}
					}
				} else {
					PushbuttonPub.log.Log(null, "ConfigName: [Missing: " + sConfigName + " - Cannot set using Acad2000 ActiveX Interface]");
					return false;
				}
				if (version == 15) {	// Acad 2000
					if (!bFound || sConfigName == "None") {
						PushbuttonPub.log.Log(null, "ConfigName: [Missing: " + sConfigName +	" - Cannot set using Acad2000 ActiveX Interface]");
						PushbuttonPub.log.Log(null, "[Use Alternative ConfigName: " +	sPrinterNames[sPrinterNames.Length-1] + "]");
						sConfigName = sPrinterNames[sPrinterNames.Length-1];
						Set(CONFIG_NAME, sConfigName);
						Set(CANONICAL_MEDIA_NAME, pLayout.CanonicalMediaName);
						Set(PLOT_ROTATION, pLayout.PlotRotation);
						bFound = true;
					}
				}
				if (!bFound) {
					PushbuttonPub.log.Log(null, "ConfigName: [Missing: " + sConfigName + "]");
					PushbuttonPub.log.Log(null, "CanonicalMediaName: [Original: " + pLayout.CanonicalMediaName);
					PushbuttonPub.log.Log(null, "PlotRotation: [Original: " + pLayout.PlotRotation + "]");
					Set(CONFIG_NAME, "None");
					Set(CANONICAL_MEDIA_NAME, pLayout.CanonicalMediaName);
					Set(PLOT_ROTATION, pLayout.PlotRotation);
				}
				try {
					pLayout.ConfigName = sConfigName;
				} catch (Exception ex) {
					PushbuttonPub.log.Err(null, null, ex);
					return false;
				}
			} finally {
				PushbuttonPub.log.End(null);
			}
			return true;
		}
		#endregion

		/// <summary>
		/// An exact canonical name is preferred, then any name that the media's CheckSize accepts.
		/// An empty media name leaves the layout's media unchanged but still counts as success.
		/// </summary>
		private bool SetLayoutMediaName(AcadLayout pLayout, Media pMedia) {
			try {
				string[] sMediaNames = (string[])pLayout.GetCanonicalMediaNames();
				string sMediaName = pMedia.MediaName;
				bool bFound = false;
				foreach (string sName in sMediaNames) {
					if (sName == sMediaName) {
						bFound = true;
						break;
					}
				}
				if (!bFound) {
					foreach (string sName in sMediaNames) {
						if (pMedia.CheckSize(sName)) {
							sMediaName = sName;
							bFound = true;
							break;
						}
					}
				}
				if (bFound) {
					if (pMedia.MediaName != "") {
						pLayout.CanonicalMediaName = sMediaName;
					}
				} else {
					PushbuttonPub.log.Log(CLASS_NAME + "SetLayoutMediaName()", "CanonicalMediaName: [Missing: " + pMedia.MediaName + "]");
					return false;
				}
			} catch (Exception ex) {
				PushbuttonPub.log.Err(CLASS_NAME + "SetLayoutMediaName()", null, ex);
				return false;
			}
			return true;
		}
		#endregion
	}
}
