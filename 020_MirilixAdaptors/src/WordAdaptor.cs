/*
 * Maps a page-based plugin's page setup and global conversion settings onto the shared adaptor
 * properties, using the key names in PageSetupConst. Construction sets the plot range from the All
 * Pages filter. Page-setup properties call BeginPageSetup before each access, and their setters
 * end with EndPageSetup. Only scale-to-fit and 100 percent exist here, so CustomScale is fixed at
 * 1 and cannot be set. Paper size is resolved by media name against the forms from
 * PushbuttonPub.GetPrinterForms.
 */
namespace Mirilix.Adaptors
{
	using System;
	using System.Collections.Generic;
	using Mirilix.Adaptors;
	using SelviDex;
	using Mirilix.Core.Logger;

	public class WordAdaptor : APluginAdaptor
	{
		#region ===== Member Variables and Constants ===========================

		private const string CLASS_NAME = "Mirilix.Adaptors.WordAdaptor.";

		#endregion

		#region ===== Default Methods =========================================

		#region --- WordAdaptor ---------------------------------------------
		/// <summary>
		/// Explicit use of a custom plugin adaptor for the MS Word plugin.
		/// The purpose of this class is to assist with the assignment of
		/// document specific properties and device settings.
		/// </summary>
		/// <param name="pPlugin"></param>
		/// <param name="pLog"></param>
		public WordAdaptor(APlugin pPlugin, ILogger pLog) : base (pPlugin, pLog)
		{
			// Document initial settings
			// Log something that indicates proper initialization
			m_oLog.Log("Type: WordAdaptor");
			m_oLog.End();

			// The filter text equals PageFilterConst.ALL_PAGES, and GetPages' result for it
			// becomes the initial PlotRange.
			PlotRange = GetPages("All Pages");
		}

		#endregion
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

				int iPlotSizeType = iPageSetup.GetInt(PageSetupConst.PLOT_SIZE_TYPE);
				
				// Only standard-size type 1 resolves, by exact name against the printer forms. Any
				// other type, or a name no form carries, gives null. The stored PaperWidth and
				// PaperHeight are not consulted.
				if (iPlotSizeType == 1)
				{
					int iPlotSizeInt = iPageSetup.GetInt(PageSetupConst.PLOT_SIZE_TYPE);
					if (iPlotSizeInt == 1)
					{
						string sMediaName = iPageSetup.GetString(PageSetupConst.MEDIA_NAME);
						List<Media> oPrinterForms = PushbuttonPub.GetPrinterForms();
						for (int i = 0; i < oPrinterForms.Count; i++)
						{
							Media oMedia = oPrinterForms[i];
							if (oMedia.MediaName == sMediaName)
							{
								return new PageSize(oMedia.MediaName, oMedia.Width, oMedia.Height);
							}
						}
					}
				}
				return null;
			}
			set
			{
				PageSize oPageSize = value;

				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;

				// The dimensions are stored multiplied by 72, so 8.5 by 11 is written as 612 by
				// 792. The getter ignores them and returns the matching form's own size.
				iPageSetup.Set(PageSetupConst.PLOT_SIZE_TYPE,		1);
				iPageSetup.Set(PageSetupConst.MEDIA_NAME,			oPageSize.Name);
				iPageSetup.Set(PageSetupConst.PAPER_WIDTH,			oPageSize.Width * 72);
				iPageSetup.Set(PageSetupConst.PAPER_HEIGHT,			oPageSize.Height * 72);
				EndPageSetup();
			}
		}
		#endregion

		#region --- Orientation ---------------------------------------------
		public override	BbOrientation Orientation
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				// PageOrientation 0 reads as Portrait and 1 as Landscape, paired with the setter
				// below. Any other value reads as Portrait.
				switch (iPageSetup.GetInt(PageSetupConst.PAGE_ORIENTATION))
				{
					case 0:		//IOrientation.odPortrait:
						return BbOrientation.Portrait;
					case 1:		//IOrientation.odLandscape:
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
					switch (orientation)
					{
						case BbOrientation.Portrait:
							iPageSetup.Set(PageSetupConst.PAGE_ORIENTATION,	0);	//odPortrait
							break;
						case BbOrientation.Landscape:
							iPageSetup.Set(PageSetupConst.PAGE_ORIENTATION,	1);	//odLandscape
							break;
					}
					EndPageSetup();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.WordAdaptor.set_Orientation", null, e);
				}
			}
		}
		#endregion

		#region --- ScaleType -----------------------------------------------
		public override	BbScaleType ScaleType
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				// PaperScaleType 0 maps to ScaleToFit and 1 to Percent100. Any other value also
				// reads as ScaleToFit, so this getter never reports Custom or another percentage.
				switch (iPageSetup.GetInt(PageSetupConst.PAPER_SCALE_TYPE))
				{
					case 0:		//ISize.szgSizeToFit:
						return BbScaleType.ScaleToFit;
					case 1:		//ISize.szgOneToOne:
						return BbScaleType.Percent100;
					default:
						return BbScaleType.ScaleToFit;
				}
			}
			set
			{
				try
				{
					BeginPageSetup();
					APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;

					switch (value)
					{
						case BbScaleType.ScaleToFit:
							iPageSetup.Set(PageSetupConst.PAPER_SCALE_TYPE,	0);	//ISize.szgSizeToFit
							break;
						case BbScaleType.Percent100:
							iPageSetup.Set(PageSetupConst.PAPER_SCALE_TYPE,	1);	//ISize.szgOneToOne
							break;
						// Other scale types throw, but the catch below only logs. A caller asking
						// for Percent50 sees no error, and the setting stays unwritten.
						default:
							throw new ArgumentException("Valid arguments are Percent100 and ScaleToFit");
					}
					EndPageSetup();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.WordAdaptor.set_ScaleType", null, e);
				}
			}
		}
		#endregion

		#region --- CustomScale ---------------------------------------------
		public override	double CustomScale
		{
			get
			{
				// With only fit and 100 percent available, the ratio is always reported as 1.
				return 1;
			}
			set
			{
				// Any assignment throws outside a catch, so callers must skip this property for
				// this adaptor or handle the ArgumentException.
				throw new ArgumentException();
			}
		}
		#endregion

		#region --- TransferBookmarks ---------------------------------------
		override public bool TransferBookmarks
		{
			get
			{
				// The bookmark flag uses the key TransferBookmarks, not the EnableBookmarks key of
				// the other adaptors. Writes are committed with Update.
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool("TransferBookmarks");
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					iAConversionSettings.Set("TransferBookmarks", bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.WordAdaptor.set_TransferBookmarks", null, e);
				}
			}
		}
		#endregion
		
		#region --- TransferFileProperties ----------------------------------
		override public bool TransferFileProperties
		{
			get
			{
				// This follows the same Set-then-Update pattern with the TransferFileProperties
				// key. A failed write is logged and not rethrown.
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool("TransferFileProperties");
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					iAConversionSettings.Set("TransferFileProperties", bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.WordAdaptor.set_TransferFileProperties", null, e);
				}
			}
		}
		#endregion
		
		#region --- TransferHyperlinks --------------------------------------
		override public bool TransferHyperlinks
		{
			get
			{
				// This uses the TransferHyperlinks key in the same global conversion settings.
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool("TransferHyperlinks");
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					iAConversionSettings.Set("TransferHyperlinks", bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.WordAdaptor.set_TransferHyperlinks", null, e);
				}
			}
		}
		#endregion
		#endregion

		#region ===== Classes ==================================================

		/// <summary>
		/// These are the keys the page-setup properties above read and write, so changing one
		/// redirects those properties.
		/// </summary>
		public class PageSetupConst
		{
			public const	string PAPER_SCALE_TYPE		= "PaperScaleType";
			public const	string PAGE_ORIENTATION		= "PageOrientation";
			public const	string PLOT_SIZE_TYPE		= "PlotSizeType";
			public const	string MEDIA_NAME			= "MediaName";
			public const	string PAPER_WIDTH			= "PaperWidth";
			public const	string PAPER_HEIGHT			= "PaperHeight";

			internal PageSetupConst()
			{
			}
		}

		public class PageFilterConst
		{
			/// <summary>
			/// ALL_PAGES is the filter text the constructor passes to GetPages.
			/// </summary>
			public const	string CURRENT_PAGE		= "*Current*";
			public const	string ALL_PAGES		= "All Pages";
			public const	string ALL_PAGES_BY_NAME= "All Pages by Name";

			internal PageFilterConst()
			{
			}
		}

		#endregion
	}
}	
