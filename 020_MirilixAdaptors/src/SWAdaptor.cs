/*
 * Maps a sheet-based plugin's page setup and global conversion settings onto the shared adaptor
 * properties. Construction sets the plot range from the All Sheets filter. Every page-setup access
 * calls BeginPageSetup first, and setters close with EndPageSetup. Paper size is resolved against
 * the forms from PushbuttonPub.GetPrinterForms: by name for standard sizes, and by dimensions
 * within 0.3 for native and custom sizes. Scale lives in UseScaleToFit and a percentage
 * DrawingScale, which ScaleType and CustomScale both read and write, so a change through one shows
 * through the other.
 */
namespace Mirilix.Adaptors
{
	using System;
	using System.Collections.Generic;
	using Mirilix.Adaptors;
	using SelviDex;
	using Mirilix.Core.Logger;
	using System.Reflection;
	using System.Drawing;

	public class SWAdaptor : APluginAdaptor
	{
		#region ===== Member Variables and Constants ===========================

		private const string CLASS_NAME = "Mirilix.Adaptors.SWAdaptor.";

		#region --- Known Keys ----------------------------------------------

		private const string TRANSFER_HYPERLINKS		= "TransferHyperlinks";
		private const string TRANSFER_FILE_PROPERTIES	= "TransferFileProperties";
		private const string ENABLE_BOOKMARKS			= "EnableBookmarks";
		#endregion
		#endregion

		#region --- SWAdaptor ------------------------------------------
		public SWAdaptor(APlugin pPlugin, ILogger pLog) : base (pPlugin, pLog)
		{
			// Document initial settings
			// Log something that indicates proper initialization
			m_oLog.Log("Type: SWAdaptor");
			m_oLog.End();

			// The filter text equals PageFilterConst.ALL_SHEETS, and GetPages' result for it
			// becomes the initial PlotRange.
			PlotRange = GetPages("All Sheets");
		}

		#endregion

		#region ===== Inherited methods ========================================

		#region --- PageSize ------------------------------------------
		public override	PageSize PageSize
		{
			get
			{
				BeginPageSetup();
				ANativeDoc iDoc	= m_oPlugin.GetActiveDoc();
				APageSetup iPageSetup	= iDoc.PageSetup;

				// A type other than 0, 1 or 2, or a case that finds no matching form, breaks out
				// to the null return.
				int iPlotSizeType = iPageSetup.GetInt("PlotSizeType");
				switch (iPlotSizeType)
				{
					// GetNativePageSize is invoked by reflection on the page setup's runtime type,
					// with the document as its argument, and the result is unboxed as SizeF. A
					// missing method or another return type throws, and this getter has no catch.
					case 0:		//UseNative:
					{
						// For native, match the size in INCHES to within
						// a small tolerance.

						SizeF oNativePageSize =	(SizeF)iPageSetup.GetType().InvokeMember("GetNativePageSize", BindingFlags.InvokeMethod, null, iPageSetup, new object[] {iDoc});
						List<Media> oPrinterForms = PushbuttonPub.GetPrinterForms();
						for (int i = 0; i < oPrinterForms.Count; i++)
						{
							Media oMedia = oPrinterForms[i];
							// A form matches when both sides are within 0.3 in either orientation,
							// so a native 8.5 by 11 page matches an 11 by 8.5 form through the
							// swapped test. The first form in list order wins, and its own name
							// and size are returned rather than the native size.
							if ((System.Math.Abs(oMedia.Width - oNativePageSize.Width) < 0.3 && System.Math.Abs(oMedia.Height - oNativePageSize.Height) < 0.3) ||
								(System.Math.Abs(oMedia.Width - oNativePageSize.Height) < 0.3 && System.Math.Abs(oMedia.Height - oNativePageSize.Width) < 0.3))
							{
								return new PageSize(oMedia.MediaName, oMedia.Width, oMedia.Height);
							}
						}
					}
						break;
					case 1:		//UseStandardSize:
					{
						int iPlotSizeInt = iPageSetup.GetInt("PlotSizeType");
						if (iPlotSizeInt == 1)
						{
							string sMediaName = iPageSetup.GetString("MediaName");
							List<Media> oPrinterForms = PushbuttonPub.GetPrinterForms();
							for (int i = 0; i < oPrinterForms.Count; i++)
							{
								Media oMedia = oPrinterForms[i];
								// This is an exact, case-sensitive string comparison, so a name
								// differing only in case finds no form.
								if (oMedia.MediaName == sMediaName)
								{
									return new PageSize(oMedia.MediaName, oMedia.Width, oMedia.Height);
								}
							}
						}
					}
						break;
					case 2:		//UseCustomSize:
					{
						// For custom, match the size in INCHES to within
						// a small tolerance.
						double nPaperWidth		= iPageSetup.GetDouble("PaperWidth");
						double nPaperHeight		= iPageSetup.GetDouble("PaperHeight");

						List<Media> oPrinterForms = PushbuttonPub.GetPrinterForms();
						for (int i = 0; i < oPrinterForms.Count; i++)
						{
							Media oMedia = oPrinterForms[i];
							// This applies the same two-way test to the stored PaperWidth and
							// PaperHeight. For example, 8.4 by 11.2 matches an 8.5 by 11 form
							// because the differences, 0.1 and 0.2, are both under 0.3.
							if ((System.Math.Abs(oMedia.Width - nPaperWidth) < 0.3 && System.Math.Abs(oMedia.Height - nPaperHeight) < 0.3) ||
								(System.Math.Abs(oMedia.Width - nPaperHeight) < 0.3 && System.Math.Abs(oMedia.Height - nPaperWidth) < 0.3))
							{
								return new PageSize(oMedia.MediaName, oMedia.Width, oMedia.Height);
							}
						}
					}
						break;
				}
				return null;
			}
			set
			{
				PageSize oPageSize = value;

				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;

				// Only the standard-size mode and the name are stored; the requested width and
				// height are not written. A later get therefore finds the size through the form
				// with that name, and returns null if no form has it.
				iPageSetup.Set("PlotSizeType",		1);
				iPageSetup.Set("MediaName",			oPageSize.Name);
				EndPageSetup();
			}
		}
		#endregion

		#region --- Orientation ------------------------------------------
		public override	BbOrientation Orientation
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				// PageOrientation 1 reads as Portrait and 2 as Landscape. Any other value,
				// including 0, reads as Portrait.
				switch (iPageSetup.GetInt("PageOrientation"))
				{
					case 1:		//iOrVert:
						return BbOrientation.Portrait;
					case 2:		//iOrHorz:
						return BbOrientation.Landscape;
					default:
						return BbOrientation.Portrait;
				}

			}
			set
			{
				try
				{
					BeginPageSetup();
					APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
					BbOrientation orientation	= (BbOrientation)value;
					// The value is written as the text 1 or 2, matching the getter's codes. A
					// value outside the two enum members writes nothing but still reaches
					// EndPageSetup.
					switch (orientation)
					{
						case BbOrientation.Portrait:
							iPageSetup.Set("PageOrientation",	"1");	//iOrVert
							break;
						case BbOrientation.Landscape:
							iPageSetup.Set("PageOrientation",	"2");	//iOrHorz
							break;
					}
					EndPageSetup();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.SWAdaptor.set_Orientation", null, e);
				}
			}
		}
		#endregion

		#region --- ScaleType ------------------------------------------
		public override	BbScaleType ScaleType
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				string sUseScaleToFit	= iPageSetup.GetString("UseScaleToFit");
				// UseScaleToFit is compared as text, so only the exact string 1 means scale to
				// fit.
				if (sUseScaleToFit == "1")
					return BbScaleType.ScaleToFit;
				else
				{
					// Get the scale
					double nScale	= iPageSetup.GetDouble("DrawingScale");

					// The percentage is truncated before matching. So 50.7 becomes 50 and reads as
					// Percent50, while 33, or 99.9 truncated to 99, reads as Custom.
					switch ((int)nScale)
					{
						case 25:
							return	BbScaleType.Percent25;
						case 50:
							return	BbScaleType.Percent50;
						case 100:
							return	BbScaleType.Percent100;
						case 200:
							return	BbScaleType.Percent200;
						case 400:
							return	BbScaleType.Percent400;
						default:
							return	BbScaleType.Custom;
					}
				}
			}
			set
			{
				try
				{
					BeginPageSetup();
					APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;

					// The percent cases turn scale-to-fit off and store the percentage as text,
					// the form the getter parses back. Custom only turns scale-to-fit off and
					// keeps the current DrawingScale, so choose the value through CustomScale.
					// FileDefined and DrawingToPlot write nothing.
					switch (value)
					{
						case BbScaleType.ScaleToFit:
							iPageSetup.Set("UseScaleToFit",	"1");
							break;
						case BbScaleType.Percent25:
							iPageSetup.Set("UseScaleToFit",	"0");
							iPageSetup.Set("DrawingScale",	"25");
							break;
						case BbScaleType.Percent50:
							iPageSetup.Set("UseScaleToFit",	"0");
							iPageSetup.Set("DrawingScale",	"50");
							break;
						case BbScaleType.Percent100:
							iPageSetup.Set("UseScaleToFit",	"0");
							iPageSetup.Set("DrawingScale",	"100");
							break;
						case BbScaleType.Percent200:
							iPageSetup.Set("UseScaleToFit",	"0");
							iPageSetup.Set("DrawingScale",	"200");
							break;
						case BbScaleType.Percent400:
							iPageSetup.Set("UseScaleToFit",	"0");
							iPageSetup.Set("DrawingScale",	"400");
							break;
						case BbScaleType.Custom:
							iPageSetup.Set("UseScaleToFit",	"0");
							break;
					}
					EndPageSetup();
				}
				catch(Exception e)
				{
					// The exception is logged and not rethrown, so the caller cannot tell that the
					// write failed.
					m_oLog.Err("Mirilix.Adaptors.SWAdaptor.set_ScaleType", null, e);
				}
			}
		}
		#endregion

		#region --- CustomScale ------------------------------------------
		public override	double CustomScale
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				// DrawingScale is a percentage, so 50 reads as 0.5 and 200 as 2. The value is
				// returned even while scale-to-fit is on.
				double nRetVal			= iPageSetup.GetDouble("DrawingScale") / 100;
				return nRetVal;
			}
			// Unlike ScaleType, this setter has no catch, so page-setup failures reach the caller.
			set
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;

				// Ensure that we are using 'Standard scale'
				iPageSetup.Set("UseScaleToFit", false);

				// Adjust scale factor (100 == 100%, 50 == 50%, 25 == 25%)
				int nScale = (int)Math.Round(value * 100, 9);
				// nScale is rounded to nine decimals before the int cast truncates. So 0.29, whose
				// product is 28.999999999999996 in double, stores 29 instead of 28. A fraction of
				// a percent is still dropped: 0.333 stores 33.
				iPageSetup.Set("DrawingScale",	nScale.ToString());
				
				EndPageSetup();
			}
		}
		#endregion

		#region --- TransferBookmarks ---------------------------------------
		override public bool TransferBookmarks
		{
			get
			{
				// This reads the global setting EnableBookmarks. Writes below are committed with
				// Update.
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool(ENABLE_BOOKMARKS);
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					iAConversionSettings.Set(ENABLE_BOOKMARKS, bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.SWAdaptor.set_TransferBookmarks", null, e);
				}
			}
		}
		#endregion
		
		#region --- TransferFileProperties ----------------------------------
		override public bool TransferFileProperties
		{
			get
			{
				// This follows the same pattern with the TransferFileProperties key. A failed
				// write is logged only.
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool(TRANSFER_FILE_PROPERTIES);
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					iAConversionSettings.Set(TRANSFER_FILE_PROPERTIES, bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.SWAdaptor.set_TransferFileProperties", null, e);
				}
			}
		}
		#endregion
		
		#region --- TransferHyperlinks --------------------------------------
		override public bool TransferHyperlinks
		{
			get
			{
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool(TRANSFER_HYPERLINKS);
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					iAConversionSettings.Set(TRANSFER_HYPERLINKS, bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.SWAdaptor.set_TransferHyperlinks", null, e);
				}
			}
		}
		#endregion
		#endregion

		#region ===== Classes ===================================================
		
		/// <summary>
		/// These are page-setup key names. Several are also written as literals in the properties
		/// above, so a key change must be made in both places.
		/// </summary>
		public class PageSetupConst
		{
			internal const	string MEDIA_NAME				= "MediaName";	//This is a string representing the name of a page size media type
			internal const	string PAGE_ORIENTATION			= "PageOrientation";
			internal const	string USE_SCALE_TO_FIT			= "UseScaleToFit";
			internal const	string DRAWING_SCALE			= "DrawingScale";		//This is the Drawing Scale value as a percent (100, 50, 25) of the 'Standard Scale' drop-down
			internal const	string USE_PRINT_WINDOW			= "UsePrintWindow";
			internal const	string PRINT_WINDOW_SCALE		= "PrintWindowScale";

			public const	string PAPER_MARGIN_TOP		= "PaperMarginTop";  
			public const	string PAPER_MARGIN_BOTTOM	= "PaperMarginBottom";
			public const	string PAPER_MARGIN_LEFT	= "PaperMarginLeft";
			public const	string PAPER_MARGIN_RIGHT	= "PaperMarginRight";
			public const	string USE_STANDARD_MARGINS = "UseStandardMargins";
			public const	string DRAWING_COLOR		= "DrawingColor";
			public const	string THIN_WEIGHT			= "ThinWeight";
			public const	string NORMAL_WEIGHT		= "NormalWeight";
			public const	string THICK_WEIGHT			= "ThickWeight";
			public const	string THICK2_WEIGHT		= "Thick2Weight";
			public const	string THICK3_WEIGHT		= "Thick3Weight";
			public const	string THICK4_WEIGHT		= "Thick4Weight";
			public const	string THICK5_WEIGHT		= "Thick5Weight";
			public const	string THICK6_WEIGHT		= "Thick6Weight";
			public const	string PLOT_SIZE_TYPE		= "PlotSizeType";
			public const	string PAPER_WIDTH			= "PaperWidth";
			public const	string PAPER_HEIGHT			= "PaperHeight";

			internal PageSetupConst()
			{
			}
		}

		public class PageFilterConst
		{
			/// <summary>
			/// ALL_SHEETS is the same text the constructor passes to GetPages.
			/// </summary>
			public const	string CURRENT_SHEET			= "*Current*";
			public const	string ALL_SHEETS				= "All Sheets";
			public const	string ALL_SHEETS_BY_NAME		= "All Sheets by Name";

			internal PageFilterConst()
			{
			}
		}

		#endregion
	}
}
