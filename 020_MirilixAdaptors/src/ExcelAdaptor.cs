using System;
using System.Collections.Generic;
using SelviDex;


namespace Mirilix.Adaptors {
	/// <summary>
	/// This class acts as a middle man between the Plugin and the Project.
	/// It will not depend on any DLLS specific to an application. This is an abstract class because
	/// a particular application (i.e. AutocadPlugin) must implement the functionality to communicate with
	/// it's API. This class provides common members that must be implemented for any application
	/// that the User wishes to have the ability to configure.
	/// </summary>
	public class ExcelAdaptor : APluginAdaptor {
		#region Members

		//Constants
		private const string CLASS_NAME = "Mirilix.Adaptors.ExcelAdaptor.";

		//Key for TransferHyperlinks, TransferFileProperties and TransferBookmarks
		private const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
		private const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
		private const string TRANSFER_BOOKMARKS = "TransferBookmarks";

		#endregion
		#region Constructors

		/// <summary>
		/// Constructor just sets members to default values
		/// </summary>
		public ExcelAdaptor(APlugin pPlugin, Core.Logger.ILogger pLog)
			: base(pPlugin, pLog) {
			m_oLog.Log("Type: ExcelAdaptor");
			m_oLog.End();

			// The plot range starts as every sheet in the active workbook.
			PlotRange = GetPages(PageFilterConst.ALL_SHEETS);

		}

		#endregion

		#region APluginAdaptor Interface

		#region PageSize

		/// <summary>
		/// This StringHash is used to get and set page size info
		/// </summary>
		public override PageSize PageSize {
			get {
				BeginPageSetup();
				ANativeDoc doc = m_oPlugin.GetActiveDoc();
				APageSetup setup = doc.PageSetup;

				int gdSizeType = setup.GetInt(PageSetupConst.PLOT_SIZE_TYPE);

				// Only type 1 is matched by media name. Any other size type returns null, and so
				// does a name that no printer form has.
				if (gdSizeType == 1) {
					if (setup.GetInt(PageSetupConst.PLOT_SIZE_TYPE) == 1) {
						string sName = setup.GetString(PageSetupConst.MEDIA_NAME);
						List<Media> limit = PushbuttonPub.GetPrinterForms();
						for (int i = 0; i < limit.Count; i++) {
							Media media = limit[i];
							// The match is on MediaName, while the base PageSizes lists LocalName
							// with underscores, so names taken from that list may not match here.
							if (media.MediaName == sName) {
								return new PageSize(media.MediaName, media.Width, media.Height);
							}
						}
					}
				}
				return null;
			}

			set {
				PageSize pageSizeToUse = value;
				BeginPageSetup();
				APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;

				// Size type 1 has to be set together with the name, because the getter reads
				// MediaName only when the type is 1.
				oSetup.Set(PageSetupConst.PLOT_SIZE_TYPE, 1);
				oSetup.Set(PageSetupConst.MEDIA_NAME, pageSizeToUse.Name);
				EndPageSetup();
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
				APageSetup setup = m_oPlugin.GetActiveDoc().PageSetup;

				// 1 is portrait and 2 is landscape. Any other value reads as portrait.
				switch (setup.GetInt(PageSetupConst.PAGE_ORIENTATION)) {
					case 1:
						return BbOrientation.Portrait;
					case 2:
						return BbOrientation.Landscape;
				}
				return BbOrientation.Portrait;
			}
			set {
				try {
					BeginPageSetup();
					APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
					BbOrientation bbOrient = value;
					switch (bbOrient) {
						case BbOrientation.Portrait:
							oSetup.Set(PageSetupConst.PAGE_ORIENTATION, 1);
							break;

						case BbOrientation.Landscape:
							oSetup.Set(PageSetupConst.PAGE_ORIENTATION, 2);
							break;
					}
					EndPageSetup();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.ExcelAdaptor.set_Orientation", null, ex);
				}
			}
		}

		#endregion
		#region Scale Type

		/// <summary>
		/// This StringHash is used to get/set scale type
		/// </summary>
		public override BbScaleType ScaleType {
			get {
				BeginPageSetup();
				APageSetup setup = m_oPlugin.GetActiveDoc().PageSetup;
				bool gbUseZoom = setup.GetBool(PageSetupConst.USE_ZOOM);

				if (gbUseZoom) {
					// These zoom percentages map directly to scale types. Any other zoom, or zoom
					// turned off, reads as Custom or ScaleToFit.
					switch (setup.GetInt(PageSetupConst.ZOOM)) {
						case 25:
							return BbScaleType.Percent25;      // Plot at 25%
						case 50:
							return BbScaleType.Percent50;      // Plot  at 50%
						case 100:
							return BbScaleType.Percent100;    // Plot at 100%
						case 200:
							return BbScaleType.Percent200;   // Plot at 200%
						case 400:
							return BbScaleType.Percent400;   // Plot at 400%
						default:
							return BbScaleType.Custom;
					}
				} else {
					// With zoom off the setup fits the sheet to pages, so it reads as ScaleToFit
					// whatever the fit counts are.
					return BbScaleType.ScaleToFit;
				}
			}

			set {
				try {
					BeginPageSetup();
					APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;

					switch (value) {
						case BbScaleType.ScaleToFit:
							oSetup.Set(PageSetupConst.USE_ZOOM, false);
							// Fitting to 1 page tall and 1 wide puts the whole sheet on a single
							// page.
							oSetup.Set(PageSetupConst.FIT_TO_PAGES_TALL, 1);
							oSetup.Set(PageSetupConst.FIT_TO_PAGES_WIDE, 1);
							break;

						case BbScaleType.Percent100:
							oSetup.Set(PageSetupConst.USE_ZOOM, true);
							oSetup.Set(PageSetupConst.ZOOM, 100);
							break;

						case BbScaleType.Percent50:
							oSetup.Set(PageSetupConst.USE_ZOOM, true);
							oSetup.Set(PageSetupConst.ZOOM, 50);
							break;

						case BbScaleType.Percent25:
							oSetup.Set(PageSetupConst.USE_ZOOM, true);
							oSetup.Set(PageSetupConst.ZOOM, 25);
							break;

						case BbScaleType.Percent200:
							oSetup.Set(PageSetupConst.USE_ZOOM, true);
							oSetup.Set(PageSetupConst.ZOOM, 200);
							break;

						case BbScaleType.Percent400:
							oSetup.Set(PageSetupConst.USE_ZOOM, true);
							oSetup.Set(PageSetupConst.ZOOM, 400);
							break;

						case BbScaleType.Custom:
							// Custom only turns zoom on and keeps the zoom already set, so the
							// percentage must be set through CustomScale.
							oSetup.Set(PageSetupConst.USE_ZOOM, true);
							break;
					}
					EndPageSetup();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.ExcelAdaptor.set_ScaleType", null, ex);
				}
			}
		}

		public override double CustomScale {
			get {
				BeginPageSetup();
				APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
				// Zoom is divided by 100, so a zoom of 50 reads as 0.5. This is a fraction, while
				// the drawing adaptor returns a percentage.
				return (oSetup.GetDouble(PageSetupConst.ZOOM) / 100);
			}
			set {
				BeginPageSetup();
				APageSetup oSetup = m_oPlugin.GetActiveDoc().PageSetup;
				oSetup.Set(PageSetupConst.USE_ZOOM, true);
				// The value is taken as a fraction and truncated, not rounded, so 0.755 becomes
				// 75. The setter has no try/catch, so exceptions go to the caller.
				int gdPercent = (int)Math.Round(value * 100, 9);
				oSetup.Set(PageSetupConst.ZOOM, gdPercent);

				EndPageSetup();
			}
		}

		#endregion

		#region TransferBookmarks

		/// <summary>
		/// This StringHash is used to get/set transfer bookmarks
		/// </summary>
		public override bool TransferBookmarks {
			get {
				AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
				return globals.GetBool(TRANSFER_BOOKMARKS);
			}
			set {
				try {
					bool blTransferBookmarks = value;
					AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
					globals.Set(TRANSFER_BOOKMARKS, blTransferBookmarks);
					globals.Update();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.ExcelAdaptor.set_TransferBookmarks", null, ex);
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
				AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
				return globals.GetBool(TRANSFER_FILE_PROPERTIES);
			}
			set {
				try {
					bool blTransferFileProperties = value;
					AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
					globals.Set(TRANSFER_FILE_PROPERTIES, blTransferFileProperties);
					globals.Update();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.ExcelAdaptor.set_TransferFileProperties", null, ex);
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
				AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
				return globals.GetBool(TRANSFER_HYPERLINKS);
			}
			set {
				try {
					bool blTransferHyperlinks = value;
					AConversionSettings globals = m_oPlugin.GlobalConversionSettings;
					globals.Set(TRANSFER_HYPERLINKS, blTransferHyperlinks);
					globals.Update();
				}
				catch (Exception ex) {
					m_oLog.Err("Mirilix.Adaptors.ExcelAdaptor.set_TransferHyperlinks", null, ex);
				}
			}
		}


		#endregion

		#endregion
		#region Decls

		/// <summary>
		/// Excel Plotsetting constants
		/// </summary>
		public class PageSetupConst {
			/// <summary>
			/// The top margin size, in tenths of an inch.
			/// Get the value of this key in the Page Setup hash, and create a PageMargin instance with a literal string as
			/// its first parameter for identification and as the second parameter a float value referencing this key.
			/// </summary>
			public const string PAPER_MARGIN_TOP = "PaperMarginTop";
			/// <summary>
			/// The bottom margin size, in tenths of an inch.
			/// Get the value of this key in the Page Setup hash, and create a PageMargin instance with a literal string as
			/// its first parameter for identification and as the second parameter a float value referencing this key.
			/// </summary>
			public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
			/// <summary>
			/// The left margin size, in tenths of an inch.
			/// Get the value of this key in the Page Setup hash, and create a PageMargin instance with a literal string as
			/// its first parameter for identification and as the second parameter a float value referencing this key.
			/// </summary>
			public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
			/// <summary>
			/// The right margin size, in tenths of an inch.
			/// Get the value of this key in the Page Setup hash, and create a PageMargin instance with a literal string as
			/// its first parameter for identification and as the second parameter a float value referencing this key.
			/// </summary>
			public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
			/// <summary>
			/// The header print area height in tenths of an inch, where applicable.
			/// Get the value of this key in the Page Setup hash, and create a PageMargin instance with a literal string as
			/// its first parameter for identification and as the second parameter a float value referencing this key.
			/// </summary>
			public const string PAPER_MARGIN_HEADER = "PaperMarginHeader";
			/// <summary>
			/// The footer print area height in tenths of an inch, where applicable
			/// Get the value of this key in the Page Setup hash, and create a PageMargin instance with a literal string as
			/// its first parameter for identification and as the second parameter a float value referencing this key.
			/// </summary>
			public const string PAPER_MARGIN_FOOTER = "PaperMarginFooter";
			/// <summary>
			/// Specify whether or not margins other than standard are used.
			/// </summary>
			public const string USE_STANDARD_MARGINS = "UseStandardMargins";
			/// <summary>
			/// Color method used for plotting and print preview.
			/// </summary>
			public const string DRAWING_COLOR = "DrawingColor";
			/// <summary>
			/// Specify whether or not to perform a low quality plot.
			/// </summary>
			public const string DRAFT_QUALITY = "DraftQuality";
			/// <summary>
			/// Specify whether or not comments are printed or not.
			/// </summary>
			public const string PRINT_COMMENTS = "PrintComments";
			/// <summary>
			/// Specify whether or not cell errors are printed or not.
			/// </summary>
			public const string PRINT_CELL_ERRORS = "PrintCellErrors";
			/// <summary>
			/// Specify whether or not gridlines are printed or not.
			/// </summary>
			public const string PRINT_GRIDLINES = "PrintGridlines";
			/// <summary>
			/// The orientation setting for the paper.
			/// </summary>
			internal const string PAGE_ORIENTATION = "PageOrientation";
			/// <summary>
			/// The type of media size for the paper.
			/// </summary>
			internal const string PLOT_SIZE_TYPE = "PlotSizeType";
			/// <summary>
			/// The name of the media type for the paper size.
			/// </summary>
			internal const string MEDIA_NAME = "MediaName";
			/// <summary>
			/// Use Zoom, where appropriate.
			/// </summary>
			public const string USE_ZOOM = "UseZoom";
			/// <summary>
			/// Zoom level
			/// </summary>
			public const string ZOOM = "Zoom";
			/// <summary>
			/// Fit to pages tall.
			/// </summary>
			public const string FIT_TO_PAGES_TALL = "FitToPagesTall";
			/// <summary>
			/// Fit to pages wide.
			/// </summary>
			public const string FIT_TO_PAGES_WIDE = "FitToPagesWide";

			internal PageSetupConst() {
			}
		}

		/// <summary>
		/// Excel Filter strings
		/// </summary>
		public class PageFilterConst {
			/// <summary>
			/// Current Sheet
			/// </summary>
			public const string CURRENT_SHEET = "*Current*";
			/// <summary>
			/// All Sheets
			/// </summary>
			public const string ALL_SHEETS = "All Sheets";
			/// <summary>
			/// All Sheets by name
			/// </summary>
			public const string ALL_SHEETS_BY_NAME = "All Sheets by Name";

			internal PageFilterConst() {
			}
		}

		#endregion
	}
}
