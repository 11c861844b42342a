using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;
using BrandStud = Mirilix.Core.Brand.Properties.Resources;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Utilities.Brand
{
	/// <summary>
	/// The brand manager for this assembly.
	/// </summary>
	public class BrandManager : IBrandManager
	{

		/// <summary>
		/// Enumeration of the brands that we can release this product under.
		/// </summary>
		public enum BrandEnum
		{
			Mirilix = 0
		}

		/// <summary>
		/// The full release version.
		/// </summary>
		private readonly string _fullVersion = "1.0.0.0";

		/// <summary>
		/// The major version number.
		/// </summary>
		private readonly int _majorVersion = 1;

		/// <summary>
		/// The minor version number.
		/// </summary>
		private readonly int _minorVersion;

		/// <summary>
		/// The patch version number.
		/// </summary>
		private readonly int _patchVersion;

		/// <summary>
		/// The build number.
		/// </summary>
		private readonly int _buildNumber;

		/// <summary>
		/// What brand this will release as.
		/// </summary>
		private BrandEnum BRAND;

		/// <summary>
		/// The resource manager for this assembly.
		/// </summary>
		private ResourceManager RESOURCE_MANAGER;

		/// <summary>
		/// The culture that we will be using for all resource queries.
		/// </summary>
		private CultureInfo CULTURE_INFO;

		/// <summary>
		/// These are the cultures GetAllStrings searches. A culture added here is probed in
		/// addition to the current one, with no changes needed in callers.
		/// </summary>
		private readonly CultureInfo[] KNOWN_CULTURES;

		private const string REG_KEY_MIRILIX_BASE = @"Software\Mirilix Software\";
		private const string REG_KEY_HKLM_MIRILIX_BASE = @"HKEY_LOCAL_MACHINE\Software\Mirilix Software\";
		private string REG_KEY_HKLM_BB_CURRENT { get { return REG_KEY_HKLM_MIRILIX_BASE + @"\" + ProductYear + @"\"; } }
		private string REG_KEY_HKLM_BB_CURRENT_LICENSES { get { return REG_KEY_HKLM_BB_CURRENT + @"Licenses"; } }
		public const string REG_KEY_LICENSE_EDITION = "Edition";

		/// <summary>
		/// The brand manager processes the full version to internal things
		/// </summary>
		/// <param name="fullVersion"></param>
		public BrandManager(string fullVersion)
		{
			if (!string.IsNullOrWhiteSpace(fullVersion))
			{
				_fullVersion = fullVersion;
			}

			var versions = _fullVersion.Split('.');
			// A blank first part leaves every number at its default, so the major stays 1 and the
			// rest stay 0.
			if (versions.Length > 0 && !string.IsNullOrWhiteSpace(versions[0]))
			{
				// TryParse writes 0 when a part is not a number, so "x.2" gives major 0 rather
				// than keeping the default of 1. The same applies to each later part.
				int.TryParse(versions[0], out _majorVersion);
				if (versions.Length > 1)
				{
					int.TryParse(versions[1], out _minorVersion);
				}
				if (versions.Length > 2)
				{
					int.TryParse(versions[2], out _patchVersion);
				}
				if (versions.Length > 3)
				{
					int.TryParse(versions[3], out _buildNumber);
				}
			}

			BRAND = BrandEnum.Mirilix;
			// This shares the generated class's lazily created resource manager, so all instances
			// read the same resource set.
			RESOURCE_MANAGER = BrandStud.ResourceManager;
			// This starts from the generated class's Culture, which is null unless set. A null
			// culture makes every lookup use the thread's current UI culture.
			CULTURE_INFO = BrandStud.Culture;
			KNOWN_CULTURES = new[] { new CultureInfo("en-US"), new CultureInfo("ja-JP")};
		}

		/// <summary>
		/// The brand for the set Resx file.
		/// </summary>
		public BrandEnum Brand
		{
			get { return BRAND; }
		}

		/// <summary>
		/// THe culture info for the the set Resx file.
		/// </summary>
		public CultureInfo CultureInfo
		{
			get { return CULTURE_INFO; }
			// Setting null restores lookups that follow the thread's current UI culture. Only this
			// instance is affected; the generated class's Culture is not changed.
			set { CULTURE_INFO = value; }
		}

		public List<string> GetAllStrings(string pKey)
		{
			var retVal = new List<string>();
			foreach (var akInfo in KNOWN_CULTURES)
			{
			    // This goes straight to the generated resource manager with each known culture,
			    // ignoring CultureInfo. Culture fallback can return the same neutral text for
			    // several cultures, and duplicates are dropped. A key that is missing everywhere
			    // gives an empty list, not null.
			    var str = BrandStud.ResourceManager.GetString(pKey, akInfo);
			    if (str != null && !retVal.Contains(str))
			    {
			        retVal.Add(str);
			    }
			}
			return retVal;
		}

		/// <summary>
		/// Suggestions base URL for this brand.
		/// </summary>
		public string SuggestionsURL
		{
			get { return "https://suggestions.mirilix.example"; }
		}

		/// <summary>
		/// Gets the request RESX string based upon the current brand
		/// </summary>
		/// <param name="pKey">The key in the RESX file</param>
		/// <returns>The string for the requested key or null if the key is not found.</returns>
		public string GetString(string pKey)
		{
			// No culture is passed, so the lookup uses the thread's current UI culture rather than
			// the CultureInfo property. The same holds for the other GetX(pKey) methods and
			// EULALong.
			string retVal = RESOURCE_MANAGER.GetString(pKey);

			return retVal;
		}

		/// <summary>
		/// Gets the request RESX Image based upon the current brand
		/// </summary>
		/// <param name="pKey">The key in the RESX file</param>
		/// <returns>The Image for the requested key or null if the key is not found.</returns>
		public Image GetImage(string pKey)
		{
			object retVal = RESOURCE_MANAGER.GetObject(pKey);

			// The as-cast returns null for a resource of another type instead of throwing. A
			// missing key also gives null.
			return (retVal as Image);
		}

		/// <summary>
		/// Gets the request RESX Bitmap based upon the current brand
		/// </summary>
		/// <param name="pKey">The key in the RESX file</param>
		/// <returns>The Bitmap for the requested key or null if the key is not found.</returns>
		public Bitmap GetBitmap(string pKey)
		{
			object retVal = RESOURCE_MANAGER.GetObject(pKey);

			return (retVal as Bitmap);
		}

		/// <summary>
		/// Gets the request RESX Icon based upon the current brand
		/// </summary>
		/// <param name="pKey">The key in the RESX file</param>
		/// <returns>The Icon for the requested key or null if the key is not found.</returns>
		public Icon GetIcon(string pKey)
		{
			object retVal = RESOURCE_MANAGER.GetObject(pKey);

			return (retVal as Icon);
		}

		/// <summary>
		/// Gets the request RESX raw data based upon the current brand
		/// </summary>
		/// <param name="pKey">The key in the RESX file</param>
		/// <returns>The raw data for the requested key or null if the key is not found.</returns>
		public byte[] GetRaw(string pKey)
		{
			object retVal = RESOURCE_MANAGER.GetObject(pKey);

			return (retVal as byte[]);
		}

		/// <summary>
		/// The tag that the Office plugin brings as a part of its labeling
		/// </summary>
		public string BrewProducer
		{
			get { return RESOURCE_MANAGER.GetString("BrewProducer", CULTURE_INFO); }
		}

		/// <summary>
		/// The company name shortened as needed
		/// </summary>
		public string CompanyNameMedium
		{
			get { return RESOURCE_MANAGER.GetString("CompanyNameMedium", CULTURE_INFO); }
		}

		/// <summary>
		/// The company name shortened as needed
		/// </summary>
		public string CompanyNameShort
		{
			get { return RESOURCE_MANAGER.GetString("CompanyNameShort", CULTURE_INFO); }
		}

        /// <summary>
        /// Returns the EULA, that consists of a short explanation with link to the full EULA.
        /// </summary>
        public string EULALong
        {
            // Unlike the short EULA texts, this ignores CultureInfo and follows the thread's UI
            // culture.
            get { return RESOURCE_MANAGER.GetString("EULA"); }
        }

        /// <summary>
        /// App title + Short EULA, all combined. for Revu.
        /// </summary>
        public string EULAShortRevu
        {
            get { return RESOURCE_MANAGER.GetString("EULAShortRevu", CULTURE_INFO); }
        }

        /// <summary>
        /// App title + Short EULA, all combined. For plug-ins.
        /// </summary>
        public string EULAShortPlugins
        {
            get { return RESOURCE_MANAGER.GetString("EULAShortPlugins", CULTURE_INFO); }
        }

        /// <summary>
        /// App title + Short EULA, all combined. for script editor.
        /// </summary>
        public string EULAShortScriptEditor
        {
            get { return RESOURCE_MANAGER.GetString("EULAShortScriptEditor", CULTURE_INFO); }
        }

        /// <summary>
        /// App title + Short EULA, all combined. for Stapler.
        /// </summary>
        public string EULAShortStapler
        {
            get { return RESOURCE_MANAGER.GetString("EULAShortStapler", CULTURE_INFO); }
        }

        /// <summary>
        /// Title used in about box.
        /// </summary>
        public string ApplicationTitleRevu
        {
            get { return GetProductName(); }
        }

        /// <summary>
        /// Title used in about box.
        /// </summary>
        public string ApplicationTitleStapler
        {
            // The en dash separator is part of the displayed title. Both the edition-based product
            // name and the stapler resource must be present, and a null stapler resource is
            // concatenated as empty text.
            get { return GetProductName() + " – " + RESOURCE_MANAGER.GetString("StrStapler", CULTURE_INFO); }
        }
    

        /// <summary>
        /// Title used in about box.
        /// </summary>
        public string GetApplicationTitlePlugins(string pluginsName)
        {
            // A null name gives the product name followed by a trailing separator.
            return GetProductName() + " – " + pluginsName;
        }

        /// <summary>
        /// Title used in about box.
        /// </summary>
        public string GetApplicationTitleScriptEditor(string scriptEditorName)
        {
            return GetProductName() + " – " + scriptEditorName;
        }

        /// <summary>
        /// Large product logo.
        /// </summary>
        public Bitmap LogoLong
		{
			// The direct cast throws InvalidCastException if the resource is not a Bitmap. A
			// missing key gives null.
			get { return (Bitmap)RESOURCE_MANAGER.GetObject("LogoLong_200x50", CULTURE_INFO); }
		}

        /// <summary>
        /// Small product logo.
        /// </summary>
        public Bitmap LogoTall
		{
			get { return (Bitmap)RESOURCE_MANAGER.GetObject("LogoTall_148x102", CULTURE_INFO); }
		}

		/// <summary>
		/// Registration logo
		/// </summary>
		public Bitmap RegistrationLogo
		{
			get { return (Bitmap)RESOURCE_MANAGER.GetObject("RegistrationLogo", CULTURE_INFO); }
		}

		/// <summary>
		/// The tag that the Office plugin brings as a part of its labeling
		/// </summary>
		public string OfficeMenuTag
		{
			get { return RESOURCE_MANAGER.GetString("OfficeMenuTag", CULTURE_INFO); }
		}

		/// <summary>
		/// The tag that the Office plugin brings as a part of its labeling
		/// </summary>
		public string OfficeToolbarTag
		{
			get { return RESOURCE_MANAGER.GetString("OfficeToolbarTag", CULTURE_INFO); }
		}

		/// <summary>
		/// The tag that the Office plugin brings as a part of its labeling
		/// </summary>
		public List<string> OfficeMenuTagAll
		{
			get { return GetAllStrings("OfficeMenuTag"); }
		}

		/// <summary>
		/// The tag that the Office plugin brings as a part of its labeling
		/// </summary>
		public List<string> OfficeToolbarTagAll
		{
			get { return GetAllStrings("OfficeToolbarTag"); }
		}

		/// <summary>
        /// Printer name.
		/// </summary>
		public string PrinterName
		{
			get { return RESOURCE_MANAGER.GetString("PrinterName", CULTURE_INFO); }
		}

		/// <summary>
		/// The Long {0}-formatted product name.
		/// </summary>
		public string ProductNameLongFormat
		{
			get
			{
				// Every name property with an x64 variant needs both resource keys present for
				// both process bitnesses.
				if (IsX64)
				{
					return RESOURCE_MANAGER.GetString("ProductNameLongFormatx64", CULTURE_INFO);
				}
				else
				{
					return RESOURCE_MANAGER.GetString("ProductNameLongFormat", CULTURE_INFO);
				}
			}
		}

        /// <summary>
        /// Full product name.
        /// </summary>
        public string ProductNameLong
        {
            get
            {
                if (IsX64)
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongx64", CULTURE_INFO);
                }
                else
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLong", CULTURE_INFO);
                }
            }
        }

        /// <summary>
        /// Full product name including Pro.
        /// </summary>
        public string ProductNameLongPro
        {
            get
            {
                if (IsX64)
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongProx64", CULTURE_INFO);
                }
                else
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongPro", CULTURE_INFO);
                }
            }
        }

        /// <summary>
        /// Full product name with script editor.
        /// </summary>
        public string ProductNameLongScript
        {
            get
            {
                if (IsX64)
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongScriptx64", CULTURE_INFO);
                }
                else
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongScript", CULTURE_INFO);
                }
            }
        }

        /// <summary>
        /// Full product name including server.
        /// </summary>
        public string ProductNameLongServer
		{
			get { return RESOURCE_MANAGER.GetString("ProductNameLongServer", CULTURE_INFO); }
		}

        /// <summary>
        /// Full product name including studio.
        /// </summary>
        public string ProductNameLongStudio
		{
			get { return RESOURCE_MANAGER.GetString("ProductNameLongStudio", CULTURE_INFO); }
		}

        /// <summary>
        /// Full product name including the Q edition.
        /// </summary>
        public string ProductNameLongRevuQedition
        {
            get
            {
                if (IsX64)
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongRevuQx64", CULTURE_INFO);
                }
                else
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongRevuQ", CULTURE_INFO);
                }
            }
        }

        /// <summary>
        /// Full product name including Reader.
        /// </summary>
        public string ProductNameLongReader
        {
            get
            {
                if (IsX64)
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongReaderx64", CULTURE_INFO);
                }
                else
                {
                    return RESOURCE_MANAGER.GetString("ProductNameLongReader", CULTURE_INFO);
                }
            }
        }

        /// <summary>
        /// Short version of product name.
        /// </summary>
        public string ProductNameShort
		{
			get
			{
				if (IsX64)
				{
					return RESOURCE_MANAGER.GetString("ProductNameShortx64", CULTURE_INFO);
				}
				else
				{
					return RESOURCE_MANAGER.GetString("ProductNameShort", CULTURE_INFO);
				}
			}
		}

		/// <summary>
		/// Short version of product name as it appears in Help -> About dialog.
		/// </summary>
		public string ProductNameShortFormal
		{
			get
			{
				if (IsX64)
				{
					return RESOURCE_MANAGER.GetString("ProductNameShortFormalx64", CULTURE_INFO);
				}
				else
				{
					return RESOURCE_MANAGER.GetString("ProductNameShortFormal", CULTURE_INFO);
				}
			}
		}

		/// <summary>
		/// Product name with edition.
		/// </summary>
		private string GetProductName()
		{
			// The format resource must contain a {0} placeholder for the edition. A missing format
			// resource makes string.Format throw ArgumentNullException. The registry is read again
			// on every call.
			return string.Format(ProductNameLongFormat, EditionString);
		}

        /// <summary>
        /// Get the licensed edition.
        /// </summary>
        private string EditionString
        {
            get
            {
                string edition = "Extreme";
                // Any failure reading the registry, such as missing access rights, is swallowed so
                // that building a title never throws here.
                try
                {
                    // Registry.GetValue returns the supplied default ("Extreme") when the key
                    // exists but the value does not. It returns null when the key itself is
                    // missing, so null keeps "Extreme". A non-string value makes the cast throw,
                    // and the catch below also falls back to "Extreme".
                    string registryEdition = (string)Microsoft.Win32.Registry.GetValue(REG_KEY_HKLM_BB_CURRENT_LICENSES, REG_KEY_LICENSE_EDITION, edition);
                    if (registryEdition != null)
                    {
                        // Whitespace around the stored edition is trimmed so it drops cleanly into
                        // the {0} slot of the long product name format.
                        edition = registryEdition.Trim();
                    }
                }
                catch (Exception)
                {
                }
                return edition;
            }
        }

        /// <summary>
        /// Determines if this is an X64 build
        /// </summary>
        private bool IsX64
        {
            get
            {
                // Pointer size reflects the bitness of the running process, not of the operating
                // system. A 32-bit process on a 64-bit system therefore gets the non-x64 names.
                return IntPtr.Size == 8;
            }
        }

		/// <summary>
		/// The major version number to use stepping.
		/// </summary>
		public int MajorVersion
		{
			get { return _majorVersion; }
		}

		/// <summary>
		/// The minor version number to use in displays
		/// </summary>
		public int MinorVersion
		{
			get { return _minorVersion; }
		}

		/// <summary>
		/// The patch number for text that is not significant to user at first level.
		/// </summary>
		public int PatchNumber
		{
			get { return _patchVersion; }
		}

		/// <summary>
		/// THe build number for tracking.
		/// </summary>
		public int BuildNumber
		{
			get { return _buildNumber; }
		}

		/// <summary>
		/// Version appreviated for text only strings.
		/// </summary>
		public string DisplayVersion
		{
			get
			{
				string retVal = "";
				// Patch takes precedence over minor, so a zero minor still appears when patch is
				// set. For example, 20.0.2 gives "20.0.2", 20.1.0 gives "20.1" and 20.0.0 gives
				// "20".
				if (this.PatchNumber > 0)
				{
					retVal = string.Format("{0}.{1}.{2}", ProductYear, this.MinorVersion, this.PatchNumber);
				}
				else if (this.MinorVersion > 0)
				{
					retVal = string.Format("{0}.{1}", ProductYear, this.MinorVersion);
				}
				else // default to just year.
				{
					// Only the bare major number appears here, with no "20" prefix.
					retVal = ProductYear;
				}
				return retVal;
			}
		}

		/// <summary>
		/// The current marketing year designation for MR3.
		/// </summary>
		/// <returns>4-Digit year.</returns>
		private string GetCurrentYear()
		{
			// This prefixes "20" to the major number as text. Major 20 gives "2020", and any major
			// outside 0–99 gives a string that is not four digits, for example 5 gives "205".
			return string.Format("20{0}", MajorVersion);
		}

		/// <summary>
		/// THe relase and build version for installers and such.
		/// </summary>
		public string BuildVersion
		{
			get { return string.Format("{0}.{1}.{2}.{3}", ProductYear, MinorVersion, PatchNumber, BuildNumber); }
		}

		/// <summary>
		/// The update version information.
		/// </summary>
		public string UpdateVersion
		{
			// Unlike BuildVersion, this uses the four-character year and leaves out the build
			// number.
			get { return string.Format("{0}.{1}.{2}", GetCurrentYear(), MinorVersion, PatchNumber); }
		}

		/// <summary>
		/// THe year for product stepping.
		/// </summary>
		public string ProductYear
		{
			// This is the major number as plain text with no padding. It also forms part of the
			// licence registry key, so changing the format moves where the edition is read from.
			get { return string.Format("{0}", MajorVersion); }
		}

        /// <summary>
        /// Return the Mirilix Software.
        /// </summary>
        public string MirilixSoftware
        {
            get { return "Mirilix Software"; }
        }

        /// <summary>
        /// Get the name of the UserSettings file.
        /// </summary>
        public string UserPreferences
        {
            get { return @"UserPreferences.xml"; }
        }

		/// <summary>
		/// The year for the copyright words.
		/// </summary>
		public string CopyrightYear
		{
			// This follows GetCurrentYear, so it shares its two-digit assumption for the major
			// number.
			get { return GetCurrentYear(); }
		}

		/// <summary>
		/// THe company name only for the copyright message.
		/// </summary>
		public string CompanyName
		{
			get { return "Mirilix, Inc."; }
		}

		/// <summary>
		/// The product name for text displays.
		/// </summary>
		public string ProductName
		{
			get { return "Mirilix Revu"; }
		}

		/// <summary>
		/// Copyright words.
		/// </summary>
		/// <returns></returns>
		public string CopyrightInfo
		{
			// The start year is fixed text; only the end year follows the major version.
			get { return CompanyName + " Copyright (c) 2002 - " + CopyrightYear; }
		}

        /// <summary>
        /// Purchase URL
        /// </summary>
		public string PurchaseURL
		{
			get { return RESOURCE_MANAGER.GetString("PurchaseURL", CULTURE_INFO); }
		}

        /// <summary>
        /// Purchase URL for AutoCAD plugin.
        /// </summary>
        public string PurchaseURLAcad
        {
            get { return RESOURCE_MANAGER.GetString("PurchaseURLAcad", CULTURE_INFO); }
        }

        /// <summary>
        /// Purchase URL for SOLIDWORKS plugin.
        /// </summary>
        public string PurchaseURLSW
        {
            get { return RESOURCE_MANAGER.GetString("PurchaseURLSW", CULTURE_INFO); }
        }

        /// <summary>
        /// Purchase URL for Revu Pro.
        /// </summary>
        public string PurchaseURLPro
        {
            get { return RESOURCE_MANAGER.GetString("PurchaseURLPro", CULTURE_INFO); }
        }

        /// <summary>
        /// Purchase URL for Revu Server.
        /// </summary>
        public string PurchaseURLServer
        {
            get { return RESOURCE_MANAGER.GetString("PurchaseURLServer", CULTURE_INFO); }
        }

        /// <summary>
        /// Purchase URL for Revu Studio.
        /// </summary>
        public string PurchaseURLStudio
        {
            get { return RESOURCE_MANAGER.GetString("PurchaseURLStudio", CULTURE_INFO); }
        }

        /// <summary>
        /// Purchase URL for Revu Extreme.
        /// </summary>
        public string PurchaseURLExtreme
        {
            get { return RESOURCE_MANAGER.GetString("PurchaseURLExtreme", CULTURE_INFO); }
        }

        /// <summary>
        /// The tag that the SOLIDWORKS plugin brings as a part of its toolbar labeling.
        /// </summary>
        public string SolidWorksToolbarTag
        {
            get { return RESOURCE_MANAGER.GetString("SolidWorksToolbarTag", CULTURE_INFO); }
        }

        /// <summary>
        /// The product logo for when the default splash is not present
		/// </summary>
        public Bitmap Splash
		{
			get { return (Bitmap)RESOURCE_MANAGER.GetObject("Splash", CULTURE_INFO); }
		}

		/// <summary>
		/// The CAD splash logo to report the full product name.
		/// </summary>
		public Bitmap SplashCAD
		{
			get { return (Bitmap)RESOURCE_MANAGER.GetObject("SplashCAD", CULTURE_INFO); }
		}

		/// <summary>
		/// The Extreme splash logo to report the full product name.
		/// </summary>
		public Bitmap SplashExtreme
		{
			get { return (Bitmap)RESOURCE_MANAGER.GetObject("SplashExtreme", CULTURE_INFO); }
		}

		/// <summary>
        /// URL to the NWS-enabled feeds
		/// </summary>
		public string StartPanelBaseURL
		{
			get { return RESOURCE_MANAGER.GetString("StartPanelBaseURL", CULTURE_INFO); }
		}

		/// <summary>
		/// The news URL sub-path.
		/// </summary>
		public string StartPanelNewsContentURL
		{
			get { return RESOURCE_MANAGER.GetString("StartPanelNewsContentURL", CULTURE_INFO); }
		}

		/// <summary>
		/// The tips URL sub-path.
		/// </summary>
		public string StartPanelTipsURL
		{
			get { return RESOURCE_MANAGER.GetString("StartPanelTipsURL", CULTURE_INFO); }
		}

		/// <summary>
        /// What AutoCAD calls the plugin, to make it easier to support like other apps where it is installed.
		/// </summary>
		public string SubProductAcadPlugin
		{
			get { return RESOURCE_MANAGER.GetString("SubProductAcadPlugin", CULTURE_INFO); }
		}

		/// <summary>
		/// What we call Admin console.
		/// </summary>
		public string SubProductAdmin
		{
			get { return RESOURCE_MANAGER.GetString("SubProductAdmin", CULTURE_INFO); }
		}

		/// <summary>
		/// The converion server name to be displayed.
		/// </summary>
		public string SubProductConversionServer
		{
			get { return RESOURCE_MANAGER.GetString("SubProductConversionServer", CULTURE_INFO); }
		}

		/// <summary>
		/// What we call the built-in FTP feature.
		/// </summary>
		public string SubProductFTP
		{
			get { return RESOURCE_MANAGER.GetString("SubProductFTP", CULTURE_INFO); }
		}

		/// <summary>
		/// The OFFICE plugin name to be displayed.
		/// </summary>
		public string SubProductOfficePlugin
		{
			get { return RESOURCE_MANAGER.GetString("SubProductOfficePlugin", CULTURE_INFO); }
		}

		/// <summary>
		/// What we call the PDF library feature.
		/// </summary>
		public string SubProductPDFLibrary
		{
			get { return RESOURCE_MANAGER.GetString("SubProductPDFLibrary", CULTURE_INFO); }
		}

		/// <summary>
        /// The stamp editor name to be displayed.
		/// </summary>
		public string SubProductStampEditor
		{
			get { return RESOURCE_MANAGER.GetString("SubProductStampEditor", CULTURE_INFO); }
		}

		/// <summary>
		/// The stapler name to be displayed.
		/// </summary>
		public string SubProductStapler
		{
			get { return RESOURCE_MANAGER.GetString("SubProductStapler", CULTURE_INFO); }
		}

		/// <summary>
		/// The SWORKS plugin name to be displayed.
		/// </summary>
		public string SubProductSWPlugin
		{
			get { return RESOURCE_MANAGER.GetString("SubProductSWPlugin", CULTURE_INFO); }
		}

        /// <summary>
        /// Licensing under mirilix - used to return the eMail address for technical support.
        /// </summary>
        public string LicensingAndRegistrationSupportEmail
        {
            get { return RESOURCE_MANAGER.GetString("LicensingAndRegistrationSupportEmail", CULTURE_INFO); }
        }
        
		/// <summary>
        /// The marketing designation for Studio v2.
		/// </summary>
		public string StudioV2
		{
			get { return RESOURCE_MANAGER.GetString("StudioV2", CULTURE_INFO); }
		}

		/// <summary>
        /// The marketing designation for Studio v1.
		/// </summary>
		public string StudioV1
		{
			get { return RESOURCE_MANAGER.GetString("StudioV1", CULTURE_INFO); }
		}

		/// <summary>
		/// The first contact address line.
		/// </summary>
		public string StrContactAddressLine1
		{
			get { return RESOURCE_MANAGER.GetString("StrContactAddressLine1", CULTURE_INFO); }
		}

		/// <summary>
		/// The second contact address line.
		/// </summary>
		public string StrContactAddressLine2
		{
			get { return RESOURCE_MANAGER.GetString("StrContactAddressLine2", CULTURE_INFO); }
		}

		/// <summary>
		/// The third contact address line.
		/// </summary>
		public string StrContactAddressLine3
		{
			get { return RESOURCE_MANAGER.GetString("StrContactAddressLine3", CULTURE_INFO); }
		}

		/// <summary>
		/// The description of the contact phone number.
		/// </summary>
		public string StrPhoneDescription1
		{
			get { return RESOURCE_MANAGER.GetString("StrPhoneDescription1", CULTURE_INFO); }
		}

		/// <summary>
		/// The contact phone number.
		/// </summary>
		public string StrPhoneNumber1
		{
			get { return RESOURCE_MANAGER.GetString("StrPhoneNumber1", CULTURE_INFO); }
		}
	}

    /// <summary>
    /// This groups the three texts an about box shows for one application, namely title, short EULA
    /// and serial number.
    /// </summary>
    public interface IAboutInfo
    {
        /// <summary>
        /// The product name.
        /// </summary>
        string ApplicationTitle { get; }

        /// <summary>
        /// EULA line.
        /// </summary>
        string EulaShort { get; }

        /// <summary>
        /// License info.
        /// </summary>
        string SerialNumber { get; }
    }
}
