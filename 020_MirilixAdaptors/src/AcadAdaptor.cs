using System;
using System.Collections.Generic;

using SelviDex;

namespace Mirilix.Adaptors {
	/// <summary>
	/// This class acts as a middle man between the Plugin and the Project.
	/// It will not depend on any DLLS specific to an application. This is an abstract class because
	/// a particular application (i.e. GdPlugin) must implement the functionality to communicate with
	/// it's API. This class provides common members that must be implemented for any application
	/// that the User wishes to have the ability to configure.
	/// </summary>
	public class AcadAdaptor : APluginAdaptor {
		#region Members

		// Constants
		private const string CLASS_NAME = "Mirilix.Adaptors.AcadAdaptor.";

		// 2010 og 2011, but is present in 2009 - 2EU54 in 2010
		private const string TRANS_HLINKS = "TransferHyperLinks";
		// 2010, but is present in 2009 - 2EU743 in 2010
		private const string TRANS_ATTRIBUTES = "TransferAttributes";
		//2009 WJ14116 not in 2010 or 2011
		private const string TRANS_CUSTPROPS = "TransferCustProps";

		private const string ENABLE_BOOKMARKS = "EnableBookmarks";  // Global Settings key

		//Conversion factor(?)
		private const double MM_TO_INCHES = 25.4;

		//Key for getting page names
		private const string MEDIAS = "Medias";
		private const string VIEWS = "Views";
		private const string PLOT_STYLES = "PlotStyles";

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the adaptor for drawing documents and fills the plot range at once with every
		/// named layout of the active document, so the active document must already be open when
		/// this runs.
		/// </summary>
		public AcadAdaptor(SelviDex.APlugin pPlugin, Mirilix.Core.Logger.ILogger pLog)
			: base(pPlugin, pLog) {
			// The base constructor opened a log block with Begin, and End closes it here, so every
			// subclass constructor has to call End once after its own logging.
			m_oLog.Log("Type: AcadAdaptor");
			m_oLog.End();
			// "All Layouts" is the same text as PageFilterConst.PAGE_FILTER_ALL_LAYOUTS, so it
			// leaves out model space, and any change to that filter text has to be made in both
			// places.
			PlotRange = GetPages("All Layouts");
		}

		#endregion

		#region APluginAdaptor Interface

		#region PageSize

		/// <summary>
		/// This StringHash is used to get and set page size info
		/// </summary>
		public override PageSize[] PageSizes {
			get {
				try {
					// The cast is only valid while the page setup returns a List of Media for the
					// "Medias" key, and any other type throws and is caught below.
					List<SelviDex.Media> mediasHash = (List<SelviDex.Media>)m_oPlugin.GetActiveDoc().PageSetup.Get(MEDIAS);
					PageSize[] pageSizes = new PageSize[mediasHash.Count];
					for (int i = 0; i < mediasHash.Count; i++) {
						SelviDex.Media media = mediasHash[i];
						// Widths and heights are in millimetres and get divided by 25.4 to give
						// inches, so a 210 x 297 mm sheet comes out at about 8.27 x 11.69.
						PageSize pageSize = new PageSize(media.LocalName, media.Width / MM_TO_INCHES, media.Height / MM_TO_INCHES);
						pageSizes[i] = pageSize;
					}
					return pageSizes;
				}
				catch (Exception ex) {
					// On any failure the caller gets null rather than an empty array, so callers
					// must check for null.
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.get_PageSizes", null, ex);
					return null;
				}
			}
		}

		/// <summary>
		/// This StringHash is used to get and set page size info
		/// </summary>
		public override PageSize PageSize {
			get {
				// BeginPageSetup first reloads the setup from the document's own page setups when
				// it is in native or global mode, so the values read next are the document's.
				BeginPageSetup();
				SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;

				double gdWidth = oSetup.GetDouble("PaperWidth");
				double gdHeight = oSetup.GetDouble("PaperHeight");
				string sName = oSetup.GetString("LocaleMediaName");

				// Same millimetre to inch conversion as PageSizes, so a 279.4 mm paper width reads
				// as 11 inches.
				return new PageSize(sName, gdWidth / MM_TO_INCHES, gdHeight / MM_TO_INCHES);
			}
			set {
				PageSize pageSizeToUse = value;

				BeginPageSetup();
				SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;

				// The name is matched exactly against LocalName, so case or spacing differences
				// mean no match.
				List<SelviDex.Media> mediasHash = (List<SelviDex.Media>)m_oPlugin.GetActiveDoc().PageSetup.Get(MEDIAS);
				foreach (SelviDex.Media media in mediasHash) {
					if (media.LocalName == pageSizeToUse.Name) {
						// When a match is found the search stops, and the chosen media is written
						// back through EndPageSetup below.
						oSetup.SetMedia(media);
						break;
					}
				}
				EndPageSetup();
			}
		}


		#endregion
		#region Scale Type

		public override BbScaleType ScaleType {
			get {
				BeginPageSetup();
				SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;

				bool blUseStandardScale = oSetup.GetBool("UseStandardScale");
				if (blUseStandardScale) {
					// StandardScale codes map to scale types: 0 is scale to fit, 16 is 1:1, 17 is
					// 1/2, 18 is 1/4, 29 is 2x and 30 is 4x. These must stay in step with the
					// setter below.
					switch (oSetup.GetInt("StandardScale")) {
						case 0:
							return BbScaleType.ScaleToFit;
						case 16:
							return BbScaleType.Percent100;  // Plot at 1 = 1 
						case 17:
							return BbScaleType.Percent50;  // Plot at 1/2 = 1 
						case 18:
							return BbScaleType.Percent25;  // Plot at 1/4 = 1 
						case 29:
							return BbScaleType.Percent200;  // Plot at 2x 
						case 30:
							return BbScaleType.Percent400;  // Plot at 4x 
						default:	// Any other number constitutes a custom scale as far as plotting is concerned
							return BbScaleType.Custom;
					}
				}
				// When the standard scale is turned off, the ratio in ScaleNumer and ScaleDenom
				// applies, and it is reported as Custom.
				return BbScaleType.Custom;
			}
			set {
				try {
					BeginPageSetup();
					SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
					switch (value) {
						case BbScaleType.ScaleToFit:
							oSetup.Set("UseStandardScale", true);
							oSetup.Set("StandardScale", 0);
							break;
						case BbScaleType.Percent25:
							oSetup.Set("UseStandardScale", true);
							oSetup.Set("StandardScale", 18); // Plot at 1/4 = 1 
							break;
						case BbScaleType.Percent50:
							oSetup.Set("UseStandardScale", true);
							oSetup.Set("StandardScale", 17); // Plot at 1/2 = 1 
							break;
						case BbScaleType.Percent100:
							oSetup.Set("UseStandardScale", true);
							oSetup.Set("StandardScale", 16); // Plot at 1 = 1 
							break;
						case BbScaleType.Percent200:
							oSetup.Set("UseStandardScale", true);
							oSetup.Set("StandardScale", 29); // Plot at 2x 
							break;
						case BbScaleType.Percent400:
							oSetup.Set("UseStandardScale", true);
							oSetup.Set("StandardScale", 30); // Plot at 4x 
							break;

						case BbScaleType.Custom:
							// Custom only turns the standard scale off and leaves the numerator
							// and denominator as they were, so the ratio must be set through
							// CustomScale.
							oSetup.Set("UseStandardScale", false);
							break;
					}

					EndPageSetup();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.set_ScaleType", null, ex);
				}
			}
		}

		public override double CustomScale {
			get {
				BeginPageSetup();
				SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
				double gdNum = oSetup.GetDouble("ScaleNumer");
				double gdDenom = oSetup.GetDouble("ScaleDenom");

				// The scale is read back as the ratio itself, so 1/2 gives 0.5 and 2/1 gives 2. A
				// zero denominator gives infinity or NaN instead of throwing.
				double gdPerc = gdNum / gdDenom;
				return gdPerc;
			}
			set {
				try {
					BeginPageSetup();
					SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;

					// The value is stored as a numerator over a denominator of 1, so 0.5 is written
					// as 0.5:1, and the getter reads back 0.5.
					double gdPercentage = value;
					double gdNum = gdPercentage;
					double gdDenom = 1;

					oSetup.Set("ScaleNumer", gdNum);
					oSetup.Set("ScaleDenom", gdDenom);

					// The standard scale is turned off so the ratio just written is the one that
					// takes effect.
					oSetup.Set("UseStandardScale", false);

					EndPageSetup();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.set_CustomScale", null, ex);
				}
			}
		}

		#endregion
		#region Orientation

		/// <summary>
		/// This StringHash is used to get/set orientation
		/// </summary>
		public override BbOrientation Orientation {
			get {
				BeginPageSetup();

				SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
				int gdOrient = oSetup.GetInt("PlotRotation");
				// Only the parity of the rotation is used, so 0 and 2 read as portrait and 1 and 3
				// read as landscape. The default case cannot be reached for values that are not
				// negative.
				switch (gdOrient % 2) {
					case 0:  //ACA_RotationAngle::kect0deg 
						return BbOrientation.Portrait;
					case 1:   //ACA_RotationAngle::kect90deg 
						return BbOrientation.Landscape;
						//We don't need ot account for 180 or 270 because the BbOrientation sets to the ones we care about
				}


				return BbOrientation.Portrait;
			}

			set {
				try {
					BeginPageSetup();
					SelviDex.APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
					BbOrientation bbOrient = value;
					switch (bbOrient) {
						case BbOrientation.Portrait:
							// Rotation is written as the strings "0" and "1", while the getter
							// reads it back with GetInt.
							oSetup.Set("PlotRotation", "0");
							break;
						case BbOrientation.Landscape:
							oSetup.Set("PlotRotation", "1");
							break;
					}
					EndPageSetup();

				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.set_Orientation", null, ex);
				}
			}
		}

		#endregion

		#region TransferBookmarks

		/// <summary>
		/// This StringHash is used to get/set transfer bookmarks
		/// </summary>
		public override bool TransferBookmarks {
			get {
				// Bookmarks, file properties and hyperlinks are stored in the global conversion
				// settings rather than in the document's page setup, so there is no Begin/End page
				// setup call.
				SelviDex.AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
				return globals.GetBool(ENABLE_BOOKMARKS);
			}
			set {
				try {
					bool blEnableBookmarks = value;
					SelviDex.AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
					globals.Set(ENABLE_BOOKMARKS, blEnableBookmarks);
					globals.Update();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.set_TransferBookmarks", null, ex);
				}

			}
		}
		#endregion

		#region TransferFileProperties

		/// <summary>
		/// This StringHash is used to get/set transfer file properties
		/// </summary>
		public override bool TransferFileProperties {
			get {
				SelviDex.AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
				return globals.GetBool(TRANS_CUSTPROPS);
			}
			set {
				try {
					bool blTransferFileProperties = value;
					SelviDex.AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
					// One flag sets both the attributes key and the custom properties key, but the
					// getter reads only the custom properties key.
					globals.Set(TRANS_ATTRIBUTES, blTransferFileProperties);
					globals.Set(TRANS_CUSTPROPS, blTransferFileProperties);
					globals.Update();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.set_TransferFileProperties", null, ex);
				}

			}
		}


		#endregion

		#region TransferHyperlinks

		/// <summary>
		/// This StringHash is used to get/ set transfer hyperlinks
		/// </summary>
		public override bool TransferHyperlinks {
			get {
				SelviDex.AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
				return globals.GetBool(TRANS_HLINKS);
			}
			set {
				try {
					bool blTransferHyperlinks = value;
					SelviDex.AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
					globals.Set(TRANS_HLINKS, blTransferHyperlinks);
					globals.Update();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.AcadAdaptor.set_TransferHyperlinks", null, ex);
				}
			}
		}


		#endregion

		#endregion

		#region Decls

		/// <summary>
		/// Autocad Plotsetting constants
		/// Per Autocad docs: http://help.autodesk.com/view/ACD/2015/ENU/?guid=GUID-814F5CB2-7359-45E9-97AA-F526EA2867D7
		/// </summary>
		public class PageSetupConst {
			/// <summary>
			/// Media name to be used to plot on a specific paper size.
			/// Corresponds to the LocalMediaName sub-key of a passed hash value for a Media object.
			/// </summary>
			internal const string LOCALE_MEDIA_NAME = "LocaleMediaName";
			/// <summary>
			/// Width of paper (including non-printable area unless clipped) in millimeters.
			/// </summary>
			internal const string PAPER_WIDTH = "PaperWidth";
			/// <summary>
			/// Height of paper (including non-printable area unless clipped) in millimeters.
			/// </summary>
			internal const string PAPER_HEIGHT = "PaperHeight";
			/// <summary>
			/// Use standard plot scales.
			/// true = use ScaleToFit (ignore the standard scale type)
			/// </summary>
			public const string USE_STANDARD_SCALE = "UseStandardScale";
			/// <summary>
			/// Simple Scale
			/// </summary>
			public const string STANDARD_SCALE = "StandardScale";
			/// <summary>
			/// Scale numerator.
			/// </summary>
			public const string SCALE_NUMER = "ScaleNumer";
			/// <summary>
			/// Scale denominator.
			/// </summary>
			public const string SCALE_DENOM = "ScaleDenom";
			/// <summary>
			/// Plot rotation (Orientation port 0, landscape 1).
			/// </summary>
			public const string PLOT_ROTATION = "PlotRotation";
			/// <summary>
			/// Type of plot.
			/// </summary>
			public const string PLOT_TYPE = "PlotType";
			/// <summary>
			/// Name of the view to plot when the plot area type is View.
			/// Used for Plot.ViewToPlot and for Page Setup Overrides
			/// </summary>
			public const string VIEW_TO_PLOT = "ViewToPlot";
			/// <summary>
			/// Lower-left X coordinate of plot area when the plot area type is Window.
			/// </summary>
			public const string WIN_LOWER_LEFT_X = "WinLowerLeftX";
			/// <summary>
			/// Lower-left Y coordinate of plot area when the plot area type is Window.
			/// </summary>
			public const string WIN_LOWER_LEFT_Y = "WinLowerLeftY";
			/// <summary>
			/// Upper-right X coordinate of plot area when the plot area type is Window.
			/// </summary>
			public const string WIN_UPPER_RIGHT_X = "WinUpperRightX";
			/// <summary>
			/// Upper-right Y coordinate of plot area when the plot area type is Window.
			/// </summary>
			public const string WIN_UPPER_RIGHT_Y = "WinUpperRightY";
			/// <summary>
			/// Whether or not to plot centered on the printable area.
			/// </summary>
			public const string CENTER_PLOT = "CenterPlot";
			/// <summary>
			/// X plot offset in millimeters (not available when CenterPlot is true).
			/// </summary>
			public const string PLOT_ORIGIN_X = "PlotOriginX";
			/// <summary>
			/// Y plot offset in millimeters (not available when CenterPlot is true).
			/// </summary>
			public const string PLOT_ORIGIN_Y = "PlotOriginY";
			/// <summary>
			/// Specify whether or not the layout is plotted with hidden geometry.
			/// </summary>
			public const string PLOT_HIDDEN = "PlotHidden";
			/// <summary>
			/// Whether or not to use lineweights while plotting the layout.
			/// </summary>
			public const string PLOT_WITH_LINE_WEIGHTS = "PlotWithLineWeights";
			/// <summary>
			/// Whether or not to use transparency while plotting the layout.
			/// </summary>
			public const string PLOT_TRANSPARENCY = "PlotTransparency";
			/// <summary>
			/// Whether or not to plot with plot styles.
			/// </summary>
			public const string PLOT_WITH_PLOTSTYLES = "PlotWithPlotStyles";
			/// <summary>
			/// Scale lineweights with the scale factor of the plot.
			/// </summary>
			public const string SCALE_LINE_WEIGHTS = "ScaleLineWeights";
			/// <summary>
			/// Specify whether or not plotstyles appear in the drawing.
			/// </summary>
			public const string SHOW_PLOT_STYLE = "ShowPlotStyle";
			/// <summary>
			/// Specify whether or not to plot viewports first or last when mulitple plot.
			/// </summary>
			public const string PLOT_VIEWPORTS_FIRST = "PlotViewportsFirst";
			/// <summary>
			/// Specify whether to plot with viewport borders.
			/// </summary>
			public const string PLOT_VIEWPORT_BORDERS = "PlotViewportBorder";
			/// <summary>
			/// Paper units of the paper size for custom defined sheets.
			/// </summary>
			public const string PAPER_UNITS = "PaperUnits";
			/// <summary>
			/// Plot Style Sheet
			/// </summary>
			public const string STYLE_SHEET = "StyleSheet";
			/// <summary>
			/// Views available for the current layout.
			/// </summary>
			public const string VIEWS = "Views";
			/// <summary>
			/// Plot Styles
			/// </summary>
			public const string PLOT_STYLES = "PlotStyles";

			/// <summary>
			/// This is internal so that the constants class cannot be instantiated outside this
			/// assembly.
			/// </summary>
			internal PageSetupConst() {
			}
		}

		/// <summary>
		/// Page Filter Constants - adding more constants
		/// </summary>
		public class PageFilterConst {
			/// <summary>
			/// Text for the model space tab, kept next to the filter strings passed to
			/// FilterSheets.
			/// </summary>
			public const string MODEL_SPACE = "MODEL";
			/**
			 * An internal filter to represent the current tab.
			 */
			public const string PAGE_FILTER_CURRENT_LAYOUT_TAB = "*CURRENT TAB*";

			/**
			 * An internal filter to represent the last active layout tab.
			 */
			public const string PAGE_FILTER_LAST_ACTIVE_LAYOUT_TAB = "*LAST ACTIVE LAYOUT*";

			/**
			 * Represents the model space tab and all named layout tabs in the drawing.
			 */
			public const string PAGE_FILTER_MODEL_LAYOUTS = "Model and Layouts";

			/**
			 * Same as model and layouts, but in named layout order.
			 */
			public const string PAGE_FILTER_MODEL_LAYOUTS_BY_NAME = "Model and Layouts by Name";

			/**
			 * Represents all named layout tabs in the drawing.
			 */
			public const string PAGE_FILTER_ALL_LAYOUTS = "All Layouts";

			/**
			 * Same as all layouts, but in named layout order.
			 */
			public const string PAGE_FILTER_ALL_LAYOUTS_BY_NAME = "All Layouts by Name";

			/**
			 * Represents all the views defined in a drawing.
			 */
			public const string PAGE_FILTER_ALL_VIEWS = "All Views";

			/**
			 * Same as all views, but in view order.
			 */
			public const string PAGE_FILTER_ALL_VIEWS_BY_NAME = "All Views by Name";

			/// <summary>
			/// This is internal so that the constants class cannot be instantiated outside this
			/// assembly.
			/// </summary>
			internal PageFilterConst() {
			}
		}
		#endregion
	}
}
