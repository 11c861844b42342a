using System;
using System.Globalization;
using System.Collections.Generic;
using System.Resources;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.Brand
{
	/// <summary>
	/// This is a new branding manager that is tied to the new resource bundle/strong-typed resources model.
	/// </summary>
	public static partial class BrandManager
	{
		public enum BrandEnum
		{
			Mirilix
		}

		static BrandEnum _brand = BrandEnum.Mirilix;
		static ResourceManager _resourceManager;
		static CultureInfo _BrandCultureInfo;

		static readonly CultureInfo[] allCultures = { new CultureInfo( "en-US" ), new CultureInfo( "de-DE" ) };
	
		static BrandManager()
		{
			HighResResourceManager.Initialize( typeof( BrandMirilix ), "Mirilix.Utilities.BrandMirilix" );
			_resourceManager = BrandMirilix.ResourceManager;
			_BrandCultureInfo = BrandMirilix.Culture;
		}

		/// <summary>
		/// Returns the active brand
		/// </summary>
		public static BrandEnum Brand
		{
			get
			{
				return _brand;
			}
		}

		public static CultureInfo CultureInfo 
		{
			get { return _BrandCultureInfo; }
			set { _BrandCultureInfo = value; }
		}

		/// <summary>
		/// Looks up a string key for every culture and returns a list of the resulting strings.
		/// This guarantees every string is found even if the current culture is unknown or the value
		/// is different in different cultures
		/// </summary>
		public static List<string> GetAllStrings( string pKey )
		{
			List<string> strings = new List<string>( );
			foreach( CultureInfo cultureInfo in allCultures )
			{
				string sST = BrandMirilix.ResourceManager.GetString( pKey, cultureInfo );
				if( sST != null && !strings.Contains( sST ) )
				{
					strings.Add( sST );
				}
			}
			return strings;
		}

		/// <summary>
		/// Gets a localized string based on the current culture
		/// </summary>
		/// <param name="pKey">The string's key</param>
		/// <returns>The resulting string</returns>
		public static string GetString( string pKey )
		{
			return _resourceManager.GetString( pKey );
		}

		public static Image GetImage( string pKey )
		{
			return _resourceManager.GetObject( pKey ) as Image;
		}

		public static Bitmap GetBitmap( string pKey )
		{
			return _resourceManager.GetObject( pKey ) as Bitmap;
		}

		public static Icon GetIcon( string pKey )
		{
			return _resourceManager.GetObject( pKey ) as Icon;
		}

		public static byte[] GetRaw( string pKey )
		{
			return _resourceManager.GetObject( pKey ) as byte[];
		}

		#region Convenience Properties

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string BrewProducer
		{
			get
			{
				return _resourceManager.GetString( "BrewProducer", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string CompanyNameLong
		{
			get
			{
				return _resourceManager.GetString( "CompanyNameLong", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string CompanyNameMedium
		{
			get
			{
				return _resourceManager.GetString( "CompanyNameMedium", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string CompanyNameShort
		{
			get
			{
				return _resourceManager.GetString( "CompanyNameShort", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string CompanyURL
		{
			get
			{
				return _resourceManager.GetString( "CompanyURL", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string CompanyURLlocal
		{
			get
			{
				return _resourceManager.GetString( "CompanyURLlocal", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ConversionSettings
		{
			get
			{
				return _resourceManager.GetString( "ConversionSettings", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ErrorFatalRevu
		{
			get
			{
				return _resourceManager.GetString( "ErrorFatalRevu", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ErrorUnknown
		{
			get
			{
				return _resourceManager.GetString( "ErrorUnknown", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string EULAShort
		{
			get
			{
				return _resourceManager.GetString( "EULAShort", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string EULAShortReader
		{
			get
			{
				return _resourceManager.GetString( "EULAShortReader", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap LogoLong
		{
			get
			{
				object logoLong = _resourceManager.GetObject( "LogoLong", _BrandCultureInfo );
				return (Bitmap)logoLong;
			}
		}

		public static Bitmap LogoTall
		{
			get
			{
				object logoTall = _resourceManager.GetObject ("LogoTall", _BrandCultureInfo );
				return (Bitmap)logoTall;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap RegistrationLogo
		{
			get
			{
				object RegistrationLogo = _resourceManager.GetObject( "RegistrationLogo", _BrandCultureInfo );
				return (Bitmap)RegistrationLogo;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string MailToSuggestions
		{
			get
			{
				return _resourceManager.GetString( "MailToSuggestions", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string MailToSuggestionsReader
		{
			get
			{
				return _resourceManager.GetString( "MailToSuggestionsReader", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string MailToSupport
		{
			get
			{
				return _resourceManager.GetString( "MailToSupport", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string OfficeMenuTag
		{
			get
			{
				return _resourceManager.GetString( "OfficeMenuTag", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string OfficeToolbarTag
		{
			get
			{
				{
					return _resourceManager.GetString( "OfficeToolbarTag", _BrandCultureInfo );
				}
			}
		}

		
		/// <summary>
		/// Gets the OfficeMenuTag, returning all alternate cultures as well.
		/// </summary>
		public static List<string> OfficeMenuTagAll
		{
			get
			{
				return GetAllStrings( "OfficeMenuTag" );
			}
		}

		/// <summary>
		/// Gets the OfficeToolbarTag, returning all alternate cultures as well. 
		/// </summary>
		public static List<string> OfficeToolbarTagAll
		{
			get
			{
				return GetAllStrings( "OfficeToolbarTag" );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PrinterName
		{
			get
			{
				return _resourceManager.GetString( "PrinterName", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLong
		{
			get
			{
				if( Win32Util.IsX64 )
                {
					return _resourceManager.GetString( "ProductNameLongX64", _BrandCultureInfo );
				}
                else
                {
                    return _resourceManager.GetString("ProductNameLong", _BrandCultureInfo);
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongPro
		{
			get
			{
				if( Win32Util.IsX64 )
                {
					return _resourceManager.GetString( "ProductNameLongProX64", _BrandCultureInfo );
				}
                else
                {
                    return _resourceManager.GetString("ProductNameLongPro", _BrandCultureInfo);
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongScript
		{
			get 
            {
				if( Win32Util.IsX64 )
                {
					return _resourceManager.GetString( "ProductNameLongScriptX64", _BrandCultureInfo );
				}
                else
                {
                    return _resourceManager.GetString("ProductNameLongScript", _BrandCultureInfo);
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongServer
		{
			get
			{
				return _resourceManager.GetString( "ProductNameLongServer", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongStudio
		{
			get
			{
				return _resourceManager.GetString( "ProductNameLongStudio", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongStudioProjects
		{
			get
			{
				return _resourceManager.GetString( "ProductNameLongStudioProjects", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongRevuQedition
		{
			get
			{
				if( Win32Util.IsX64 )
                {
					return _resourceManager.GetString( "ProductNameLongRevuQeditionX64", _BrandCultureInfo );
				}
                else
                {
                    return _resourceManager.GetString("ProductNameLongRevuQedition", _BrandCultureInfo);
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameLongReader
		{
			get
			{
				if( Win32Util.IsX64 )
                {
					return _resourceManager.GetString( "ProductNameLongReaderX64", _BrandCultureInfo );
				}
                else
				{
                    return _resourceManager.GetString("ProductNameLongReader", _BrandCultureInfo);
				}
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameShort
		{
			get
			{
				if( Win32Util.IsX64 ) 
				{
					return _resourceManager.GetString( "ProductNameShortX64", _BrandCultureInfo );
                }
                else 
                {
					return _resourceManager.GetString( "ProductNameShort", _BrandCultureInfo );
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameShortReader
		{
			get
			{
				if( Win32Util.IsX64 )
				{
					return _resourceManager.GetString( "ProductNameShortReaderX64", _BrandCultureInfo );
                }
                else
                {
					return _resourceManager.GetString("ProductNameShortReader", _BrandCultureInfo);
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductNameShortFormal
		{
			get
			{
				if( Win32Util.IsX64 ) 
				{
					return _resourceManager.GetString( "ProductNameShortFormalX64", _BrandCultureInfo );
                } 
				else
				{
					return _resourceManager.GetString( "ProductNameShortFormal", _BrandCultureInfo );
                }
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string ProductVersionRevu
		{
			get
			{
				return _resourceManager.GetString( "ProductVersionRevu", _BrandCultureInfo );
			}
		}

		public static string PurchaseURL
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURL", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PurchaseURLAcad
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURLAcad", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PurchaseURLExtreme
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURLExtreme", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PurchaseURLPro
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURLPro", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PurchaseURLServer
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURLServer", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PurchaseURLStudio
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURLStudio", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string PurchaseURLSW
		{
			get
			{
				return _resourceManager.GetString( "PurchaseURLSW", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string RegTrialExpiredInfo
		{
			get
			{
				return _resourceManager.GetString( "RegTrialExpiredInfo", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string RegTrialLastInfo
		{
			get
			{
				return _resourceManager.GetString( "RegTrialLastInfo", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string RegTrialNormalInfo
		{
			get
			{
				return _resourceManager.GetString( "RegTrialNormalInfo", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string RegTrialSubtitle
		{
			get
			{
				return _resourceManager.GetString( "RegTrialSubtitle", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SolidWorksToolbarTag
		{
			get
			{
				return _resourceManager.GetString( "SolidWorksToolbarTag", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap Splash
		{
			get
			{
				object splash = null;

				if( LocalizationUtil.IsInternational )
				{
					if( Win32Util.IsX64 )
					{
						splash = _resourceManager.GetObject( "SplashX64International", _BrandCultureInfo );
					}
					else
					{
						splash = _resourceManager.GetObject( "SplashInternational", _BrandCultureInfo );
					}
				}
				else
				{
					if( Win32Util.IsX64 )
					{
						splash = _resourceManager.GetObject( "SplashX64", _BrandCultureInfo );
					}
					else
					{
						splash = _resourceManager.GetObject( "Splash", _BrandCultureInfo );
					}
				}
				return (Bitmap)splash;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap SplashCAD
		{
			get
			{
				object splashCAD = null;

				if( LocalizationUtil.IsInternational )
				{
					if( Win32Util.IsX64 )
					{
						splashCAD = _resourceManager.GetObject( "SplashCADX64International", _BrandCultureInfo );
					}
					else
					{
						splashCAD = _resourceManager.GetObject( "SplashCADInternational", _BrandCultureInfo );
					}
				}
				else
				{
					if( Win32Util.IsX64 )
					{
						splashCAD = _resourceManager.GetObject( "SplashCADX64", _BrandCultureInfo );
					}
					else
					{
						splashCAD = _resourceManager.GetObject( "SplashCAD", _BrandCultureInfo );
					}
				}
				return (Bitmap)splashCAD;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap SplashExtreme
		{
			get
			{
				object splashExtreme= null;

				if( LocalizationUtil.IsInternational )
				{
					if( Win32Util.IsX64 )
					{
						splashExtreme = _resourceManager.GetObject( "SplashExtremeX64International", _BrandCultureInfo );
					}
					else
					{
						splashExtreme = _resourceManager.GetObject( "SplashExtremeInternational", _BrandCultureInfo );
					}
				}
				else
				{
					if( Win32Util.IsX64 )
					{
						splashExtreme = _resourceManager.GetObject( "SplashExtremeX64", _BrandCultureInfo );
					}
					else
					{
						splashExtreme = _resourceManager.GetObject( "SplashExtreme", _BrandCultureInfo );
					}
				}

				return (Bitmap)splashExtreme;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap SplashQ
		{
			get
			{
				object splashQ = null;
				if( Win32Util.IsX64 )
				{
					splashQ = _resourceManager.GetObject( "SplashQX64", _BrandCultureInfo );
				}
				else
				{
					splashQ = _resourceManager.GetObject( "SplashQ", _BrandCultureInfo );
				}
				return( Bitmap )splashQ;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static Bitmap SplashVu
		{
			get
			{
				object splashVU = null;
				if( LocalizationUtil.IsInternational )
				{
					if( Win32Util.IsX64 )
					{
						splashVU = _resourceManager.GetObject( "SplashVUX64International", _BrandCultureInfo );
					}
					else
					{
						splashVU = _resourceManager.GetObject( "SplashVUInternational", _BrandCultureInfo );
					}
				}
				else
				{
					if( Win32Util.IsX64 )
					{
						splashVU = _resourceManager.GetObject( "SplashVUX64", _BrandCultureInfo );
					}
					else
					{
						splashVU = _resourceManager.GetObject( "SplashVU", _BrandCultureInfo );
					}
				}
				return( Bitmap )splashVU;
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string StartPanelBaseURL
		{
			get
			{
				return _resourceManager.GetString( "StartPanelBaseURL", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string StartPanelNewsContentURL
		{
			get
			{
				return _resourceManager.GetString( "StartPanelNewsContentURL", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string StartPanelTipsURL
		{
			get
			{
				return _resourceManager.GetString( "StartPanelTipsURL", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductAcadPlugin
		{
			get
			{
				return _resourceManager.GetString( "SubProductAcadPlugin", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductAdmin
		{
			get
			{
				return _resourceManager.GetString( "SubProductAdmin", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductConversionServer
		{
			get
			{
				return _resourceManager.GetString( "SubProductConversionServer", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductExcel
		{
			get
			{
				return _resourceManager.GetString( "SubProductExcel", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductFTP
		{
			get
			{
				return _resourceManager.GetString( "SubProductFTP", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductOfficePlugin
		{
			get
			{
				return _resourceManager.GetString( "SubProductOfficePlugin", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductPDFLibrary
		{
			get
			{
				return _resourceManager.GetString( "SubProductPDFLibrary", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductPlugin
		{
			get
			{
				return _resourceManager.GetString( "SubProductPlugin", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductPowerPoint
		{
			get
			{
				return _resourceManager.GetString( "SubProductPowerPoint", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductPSEngine
		{
			get
			{
				return _resourceManager.GetString( "SubProductPSEngine", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductStampEditor
		{
			get
			{
				return _resourceManager.GetString( "SubProductStampEditor", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductStapler
		{
			get
			{
				return _resourceManager.GetString( "SubProductStapler", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductSWPlugin
		{
			get
			{
				return _resourceManager.GetString( "SubProductSWPlugin", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductWord
		{
			get
			{
				return _resourceManager.GetString( "SubProductWord", _BrandCultureInfo );
			}
		}

		public static string SubProductOutlook
		{
			get
			{
				return _resourceManager.GetString( "SubProductOutlook", _BrandCultureInfo );
			}
		}

		public static string SubProductSketchup
		{
			get
			{
				return _resourceManager.GetString( "SubProductSketchup", _BrandCultureInfo );
			}
		}

		public static string SubProductInventor
		{
			get
			{
				return _resourceManager.GetString( "SubProductInventor", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductNavisworksPlugin
		{
			get
			{
				return _resourceManager.GetString( "SubProductNavisworksPlugin", _BrandCultureInfo );
			}
		}

		public static string SubProductRevitPlugin
		{
			get
			{
				return _resourceManager.GetString( "SubProductRevitPlugin", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductScriptEngine
		{
			get 
			{ 
				return _resourceManager.GetString( "SubProductScriptEngine", _BrandCultureInfo ); 
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductMIMEConverter
		{
			get
			{
				return _resourceManager.GetString( "SubProductMIMEConverter", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductImageConverter
		{
			get
			{
				return _resourceManager.GetString( "SubProductImageConverter", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductDWFConverter
		{
			get
			{
				return _resourceManager.GetString( "SubProductDWFConverter", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProductCopyConverter
		{
			get
			{
				return _resourceManager.GetString( "SubProductCopyConverter", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SubProduct3DConverter
		{
			get
			{
				return _resourceManager.GetString( "SubProduct3dConverter", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string SupportEmail
		{
			get
			{
				return _resourceManager.GetString( "SupportEmail", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string URLAboutStudio
		{
			get
			{
				return _resourceManager.GetString( "URLAboutStudio", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string URLProductResources
		{
			get
			{
				return _resourceManager.GetString( "URLProductResources", _BrandCultureInfo );
			}
		}

		/// <summary>
		/// Obvious, isn't it?
		/// </summary>
		public static string URLProductUpdates
		{
			get
			{
				return _resourceManager.GetString( "URLProductUpdates", _BrandCultureInfo );
			}
		}

		public static string StudioV2
		{
			get
			{
				return _resourceManager.GetString( "StudioV2", _BrandCultureInfo );
			}
		}

		public static string StudioV1
		{
            get
            {
                return _resourceManager.GetString("StudioV1", _BrandCultureInfo);
            }
		}

		public static string StudioWelcome
		{
			get
			{
				return _resourceManager.GetString("StudioWelcome", _BrandCultureInfo);
			}
		}

		public static string StudioWelcomeReader
		{
			get
			{
				return _resourceManager.GetString("StudioWelcomeReader", _BrandCultureInfo);
			}
		}
		#endregion
	}
}
