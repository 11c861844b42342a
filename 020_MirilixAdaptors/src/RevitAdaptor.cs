/*
 * Maps one plugin's page setup and global conversion settings onto the shared adaptor properties,
 * converting between this plugin's keys and BbOrientation and BbScaleType. Every page-setup
 * property except PageSizes calls BeginPageSetup before reading the active document's page setup,
 * and each page-setup setter calls EndPageSetup after its writes. Paper sizes are divided by 25.4,
 * so they leave this class in inches. The three transfer flags skip the page setup and go through
 * the plugin's global conversion settings, committed by Update after each write.
 */
namespace Mirilix.Adaptors
{
	using System;
	using System.Collections;
	using Mirilix.Adaptors;
	using SelviDex;
	using Mirilix.Core.Logger;
	
	public class RevitAdaptor : APluginAdaptor
	{
		#region ===== Member Variables and Constants ==========================

		private const string CLASS_NAME		= "Mirilix.Adaptors.RevitAdaptor.";

		/// <summary>
		/// These are global conversion-setting keys. Bookmarks use EnableBookmarks here, while the
		/// Word adaptor uses TransferBookmarks.
		/// </summary>
		private const string TRANSFER_HYPERLINKS		= "TransferHyperlinks";
		private const string TRANSFER_FILE_PROPERTIES	= "TransferFileProperties";
		private const string ENABLE_BOOKMARKS			= "EnableBookmarks";
		#endregion

		#region --- RevitAdaptor ------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="Mirilix.Adaptors.RevitAdaptor"/> class.
		/// </summary>
		/// <param name="pPlugin"></param>
		/// <param name="pLog"></param>
		public RevitAdaptor(APlugin pPlugin, ILogger pLog)
			: base (pPlugin, pLog)
		{
			// Log something that indicates proper initialization
			m_oLog.Log("Type: RevitAdaptor");
			m_oLog.End();
		}
		#endregion

		#region ===== Inherited methods ======================================
		

		#region --- PageSizes -----------------------------------------------
		/// <summary>
		/// Lists the media in the order of the Medias list, with each size divided by 25.4. For
		/// example, 210 by 297 becomes about 8.27 by 11.69. The stored value is cast to ArrayList
		/// and each item to Media, so any other type throws into the catch.
		/// </summary>
		override public PageSize[] PageSizes
		{
			get
			{
				try
				{
					ArrayList oMedias = (ArrayList)m_oPlugin.GetActiveDoc().PageSetup.Get(MEDIAS);
					PageSize[] aPageSizes = new PageSize[oMedias.Count];
					
					for(int i = 0; i < oMedias.Count; i++)
					{
						Media oMedia = (Media)oMedias[i];
						PageSize ps = new PageSize(oMedia.LocalName, oMedia.Width / MM_TO_INCHES, oMedia.Height / MM_TO_INCHES);
						aPageSizes[i] = ps;
					}

					return aPageSizes;
				}
				catch(Exception e)
				{
					// A failure is logged and reported as null rather than an empty array, so
					// callers must check for null.
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.get_PageSizes", null, e);
					return null;
				}
			}
		}
		#endregion
		
		#region --- PageSize ------------------------------------------------
		/// <summary>
		/// Uses the same 25.4 division as PageSizes, so the value read here compares directly with
		/// those entries.
		/// </summary>
		override public PageSize PageSize
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup = m_oPlugin.GetActiveDoc().PageSetup;
				double nWidth	= iPageSetup.GetDouble("PaperWidth");
				double nLength	= iPageSetup.GetDouble("PaperHeight");
				string sName	= iPageSetup.GetString("LocaleMediaName");
				return new PageSize(sName, nWidth / MM_TO_INCHES, nLength / MM_TO_INCHES);
			}
			// Selects the first media whose LocalName equals the requested Name exactly. Width and
			// height are ignored, and if no name matches, the page setup is left as it was.
			// Exceptions are not caught and reach the caller.
			set
			{
				PageSize oNewPageSize = value;
				BeginPageSetup();
				APageSetup oPageSetup = m_oPlugin.GetActiveDoc().PageSetup;

				ArrayList oMedias = (ArrayList)m_oPlugin.GetActiveDoc().PageSetup.Get(MEDIAS);

				foreach (Media oMedia in oMedias)
				{
					if (oMedia.LocalName == oNewPageSize.Name)
					{
						oPageSetup.SetMedia(oMedia);
						// After a match the search stops, and EndPageSetup is reached in every
						// case.
						break;
					}
				}

				EndPageSetup();
			}
		}
		#endregion

		#region --- ScaleType -----------------------------------------------
		/// <summary>
		/// The standard-scale codes 0, 16, 17, 18, 29 and 30 must stay paired with the setter
		/// below. FileDefined and DrawingToPlot are never returned.
		/// </summary>
		override public BbScaleType ScaleType
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				// With UseStandardScale off, the scale is reported as Custom whatever ratio is
				// stored. An unlisted code such as 20 also reads back as Custom.
				if (iPageSetup.GetBool("UseStandardScale"))
				{
					switch (iPageSetup.GetInt("StandardScale"))
					{
						case 0:
							return BbScaleType.ScaleToFit;
						case 18:
							return BbScaleType.Percent25;
						case 17:
							return BbScaleType.Percent50;
						case 16:
							return BbScaleType.Percent100;
						case 29:
							return BbScaleType.Percent200;
						case 30:
							return BbScaleType.Percent400;
						default:
							return BbScaleType.Custom;
					}
				}
				else
					return BbScaleType.Custom;
			}
			set
			{
				try
				{
					BeginPageSetup();
					APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
					// Custom only clears UseStandardScale and keeps the stored ratio; use
					// CustomScale to choose it. FileDefined and DrawingToPlot match no case and
					// write nothing.
					switch (value)
					{
						case BbScaleType.ScaleToFit:
							iPageSetup.Set("UseStandardScale",	true);
							iPageSetup.Set("StandardScale",		0);
							break;
						case BbScaleType.Percent25:
							iPageSetup.Set("UseStandardScale",	true);
							iPageSetup.Set("StandardScale",		18);
							break;
						case BbScaleType.Percent50:
							iPageSetup.Set("UseStandardScale",	true);
							iPageSetup.Set("StandardScale",		17);
							break;
						case BbScaleType.Percent100:
							iPageSetup.Set("UseStandardScale",	true);
							iPageSetup.Set("StandardScale",		16);
							break;
						case BbScaleType.Percent200:
							iPageSetup.Set("UseStandardScale",	true);
							iPageSetup.Set("StandardScale",		29);
							break;
						case BbScaleType.Percent400:
							iPageSetup.Set("UseStandardScale",	true);
							iPageSetup.Set("StandardScale",		30);
							break;
						case BbScaleType.Custom:
							iPageSetup.Set("UseStandardScale",	false);
							break;
					}
					EndPageSetup();
				}
				catch(Exception e)
				{
					// The failure is logged and not rethrown, so the caller cannot tell that the
					// write failed.
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.set_ScaleType", null, e);
				}
			}
		}				
		#endregion
		
		#region --- CustomScale ---------------------------------------------
		override public double CustomScale
		{
			get
			{
				// The ratio is read regardless of UseStandardScale, so it can differ from the
				// scale that ScaleType reports.
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				double nNumer			= iPageSetup.GetDouble("ScaleNumer");
				double nDenom			= iPageSetup.GetDouble("ScaleDenom");
				// The result is the ratio itself: a ratio of 1/2 gives 0.5. A zero denominator
				// gives infinity or NaN rather than an exception.
				double nScale			= nNumer / nDenom;
				return nScale;
			}
			set
			{
				try
				{
					BeginPageSetup();
					APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
					double nParamValue		= value;
					// The value is stored as value/1, so reading it back returns the value
					// written: 0.5 reads back as 0.5.
					double nNumer			= nParamValue;
					double nDenom			= 1;
					iPageSetup.Set("ScaleNumer",		nNumer);
					iPageSetup.Set("ScaleDenom",		nDenom);
					// Clearing the flag makes ScaleType read Custom afterwards.
					iPageSetup.Set("UseStandardScale",	false);
					EndPageSetup();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.set_CustomScale", null, e);
				}
			}			
		}				
		#endregion
		
		#region --- Orientation ---------------------------------------------
		override public BbOrientation Orientation
		{
			get
			{
				BeginPageSetup();
				APageSetup iPageSetup	= m_oPlugin.GetActiveDoc().PageSetup;
				int iRotation			= iPageSetup.GetInt("PlotRotation");
				// Only the parity of PlotRotation matters: 2 reads as Portrait and 3 as Landscape.
				// A negative odd value leaves a remainder of -1 in C#, which falls to the default
				// and reads as Portrait.
				switch (iRotation % 2)
				{
					case 0:
						return BbOrientation.Portrait;
					case 1:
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
					// The rotation is written as the text 0 or 1 and read back through GetInt. A
					// value outside the two enum members writes nothing.
					BbOrientation	iOrientation	= (BbOrientation)value;
					switch(iOrientation)
					{
						case BbOrientation.Portrait:
							iPageSetup.Set("PlotRotation", "0");
							break;
						case BbOrientation.Landscape:
							iPageSetup.Set("PlotRotation", "1");
							break;
					}
					EndPageSetup();
				}					
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.set_Orientation", null, e);
				}
			}
		}
		#endregion
		
		#region --- TransferBookmarks ---------------------------------------
		override public bool TransferBookmarks
		{
			get
			{
				// This reads the global setting EnableBookmarks, so no page-setup session is
				// involved.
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
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.set_TransferBookmarks", null, e);
				}
			}
		}
		#endregion
		
		#region --- TransferFileProperties ----------------------------------
		override public bool TransferFileProperties
		{
			get
			{
				AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
				return iAConversionSettings.GetBool(TRANSFER_FILE_PROPERTIES);
			}
			set
			{
				try
				{
					bool bValue = value;
					AConversionSettings iAConversionSettings = m_oPlugin.GlobalConversionSettings;
					// This follows the same Set-then-Update pattern as TransferBookmarks. A failed
					// write is logged only.
					iAConversionSettings.Set(TRANSFER_FILE_PROPERTIES, bValue);
					iAConversionSettings.Update();
				}
				catch(Exception e)
				{
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.set_TransferFileProperties", null, e);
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
					m_oLog.Err("Mirilix.Adaptors.RevitAdaptor.set_TransferHyperlinks", null, e);
				}
			}
		}
		#endregion
		#endregion

		#region ===== Private Constants =======================================

		/// <summary>
		/// This is millimetres per inch. Sizes read from the page setup are divided by it, so 279.4
		/// becomes 11.
		/// </summary>
		private const double	MM_TO_INCHES		= 25.4;

		/// <summary>
		/// This page-setup key holds an ArrayList of Media objects.
		/// </summary>
		private const string MEDIAS							= "Medias";
		#endregion



		#region ===== Classes =================================================
		
		/// <summary>
		/// These are key names for the page-setup values. The properties above spell the same names
		/// as literals, so renaming a key means changing both places.
		/// </summary>
		public class PageSetupConst
		{
			internal const string LOCALE_MEDIA_NAME	= "LocaleMediaName";

			internal const string PAPER_WIDTH			= "PaperWidth";
			internal const string PAPER_HEIGHT			= "PaperHeight";

			public const	string USE_STANDARD_SCALE	= "UseStandardScale";
			public const	string STANDARD_SCALE		= "StandardScale";

			public const	string SCALE_NUMER			= "ScaleNumer";
			public const	string SCALE_DENOM			= "ScaleDenom";

			public const	string PLOT_ROTATION		= "PlotRotation";

			internal PageSetupConst()
			{
			}
		}

		public class PageFilterConst
		{
			internal PageFilterConst()
			{
			}
		}

		#endregion
	}
}
