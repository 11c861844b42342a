/*
 * Holds the application's preferences as static properties that read and write named values
 * through GetRegInt, GetRegBool and GetRegString and their Set counterparts. Each getter passes a
 * matching _Default property or constant as the fallback argument. Unit helpers convert between
 * UnitsEnu values and their display or abbreviated names, and three events keep their handler
 * lists in static fields that are updated without locks. Document-management settings append
 * sKEY_WORKSTATION_NAME_APPENDIX to most keys. Per-item settings form indexed key families whose
 * getters fall back first to the entry numbered -1 and then to a fixed value.
 */
using System;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Outlines;
using DradeZa;
using DradeZa.Editing;
using DradeZa.FileManager;
using DradeZa.Maxwell;
using DradeZa.Outlines;
using DradeZa.Tools;
using DradeZa.Ink;
using DradeZa.Editing.BatesNumbering;
using Mirilix.Standards.Authoring.Utility;
using DradeZa.Consolidation.Resolution;
using Mirilix.Standards.PreFlight;
using DradeZa.Consolidation;
using DradeZa.SessionManager;
using Mirilix.Properties;
using DradeZa.Util;
using Mirilix.AnnotationFramework;
using Mirilix.CommentingFramework;
using DradeZa.Standard.Trigger;
using DradeZa.Standard.Forms;
using DradeZa.WFE;
using DradeZa.CAD;
using DradeZa.Signatures;
using Mirilix.Utilities;
using Mirilix.Utilities.Features;

using Mirilix.Utilities.Cryptography;

namespace DradeZa
{
	/// <summary>
	/// Summary description for PreferenceKeg.
	/// </summary>
	public static partial class PreferenceKeg
	{
		#region Studio Registry Keys / Defaults
		
		/// <summary>
		/// These key and default pairs are public const, so the compiler copies their values into
		/// every caller at build time; after a change here, assemblies that use them must be
		/// rebuilt to see the new value.
		/// </summary>
		public const string KEY_STUDIO_URL								= "Studio.URL";
		public const string DEFAULT_STUDIO_URL							= "studio.example";
		public const string KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY			= "Studio.Toolbar.Integration.Only";
		public const bool DEFAULT_STUDIO_TOOLBAR_INTEGRATION_ONLY		= true;

		public const string KEY_SESSION_USER_EMAIL						= "Session.HostEmail";
		public const string DEFAULT_SESSION_USER_EMAIL					= "";
		public const string KEY_SESSION_USER_NAME						= "Session.HostUserName";
		
		public const string KEY_SESSION_USER_PASSWORD					= "Session.PasswordProtected";
		public const string DEFAULT_SESSION_USER_PASSWORD				= "";

		public const string KEY_SESSION_ATTENDEE_SAVE					= "Session.AttendeeSave";
		public const bool DEFAULT_SESSION_ATTENDEE_SAVE					= true;

		public const string KEY_SESSION_ATTENDEE_PRINT					= "Session.AttendeePrint";
		public const bool DEFAULT_SESSION_ATTENDEE_PRINT				= true;

		public const string KEY_SESSION_ATTENDEE_MARKUP					= "Session.AttendeeMarkup";
		public const bool DEFAULT_SESSION_ATTENDEE_MARKUP				= true;

		public const string KEY_SESSION_ATTENDEE_ADD_DOCUMENTS			= "Session.AttendeeAddDocuments";
		public const bool DEFAULT_SESSION_ATTENDEE_ADD_DOCUMENTS		= false;

		public const string KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED		= "Session.AttendeeLoginPasswordRequired";
		public const bool DEFAULT_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED		= true;

		public const string KEY_SESSION_EMAIL_NOTIFICATION				= "Session.EmailNotification";
		public const bool DEFAULT_SESSION_EMAIL_NOTIFICATION			= false;

		public const string KEY_SESSION_REMEMBER_PASSWORD				= "Session.RememberPassword";
		public const bool DEFAULT_SESSION_REMEMBER_PASSWORD				= true;

		/// <summary>
		/// Here the default is declared before its key, unlike the pairs above; const declaration
		/// order has no effect on the values.
		/// </summary>
		public const bool DEFAULT_SESSION_ENABLE_SOUNDS					= true;
		public const string KEY_SESSION_ENABLE_SOUNDS					= "Session.EnableSounds";
		
		public const bool DEFAULT_SESSION_ENABLE_FLASH					= true;
		public const string KEY_SESSION_ENABLE_FLASH					= "Session.EnableFlash";

		public const string DEFAULT_SESSION_STATUSES					= "";
		public const string KEY_SESSION_STATUSES						= "Session.Statuses";
		public const int DEFAULT_SESSION_FILE_SORTORDER					= 4;
		public const string KEY_SESSION_FILE_SORTORDER					= "Session.FileSortOrder";
	
		#endregion // Studio

		
		#region Global Keys / Defaults

		/// <summary>
		/// Being readonly, this can be assigned only here or in a static constructor. The DMS keys
		/// below concatenate it, and C# string concatenation treats null as empty, so while it is
		/// null a key such as "DocManSys.WebTimeout" + appendix is just the prefix.
		/// </summary>
		private static readonly string sKEY_WORKSTATION_NAME_APPENDIX = null;
		private static bool sWorkstationNameAppendixNoInit = false;

		/// <summary>
		/// Having no initializer, this stays null unless a static constructor of the class assigns
		/// it.
		/// </summary>
		private static readonly string sKEY_DISABLED_AUTO_ACTION;

		/// <summary>
		/// Only Centimeters and Millimeters count as metric; Inches, Points, Picas and any other
		/// value return false.
		/// </summary>
		public static bool UnitsAreMetric(UnitsEnu pUnits)
		{
			switch (pUnits)
			{
				case UnitsEnu.Centimeters:
				case UnitsEnu.Millimeters:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The default branch covers Inches and also any enum value without a case, so an
		/// out-of-range UnitsEnu is displayed as inches.
		/// </summary>
		public static string UnitsEnuToString(UnitsEnu pUnitsEnu)
		{
			switch (pUnitsEnu)
			{
				case UnitsEnu.Centimeters:
					return Resources.StrCentimeters;
				case UnitsEnu.Millimeters:
					return Resources.StrMillimeters;
				case UnitsEnu.Points:
					return Resources.StrPoints;
				case UnitsEnu.Picas:
					return Resources.StrPicas;
				default:
					return Resources.StrInches;
			}
		}

		/// <summary>
		/// These abbreviations are fixed literals rather than resource strings, so they are not
		/// localized, and StringToUnitsEnu does not accept them as input.
		/// </summary>
		public static string UnitsEnuToStringAbbreviated(UnitsEnu pUnitsEnu)
		{
			switch (pUnitsEnu)
			{
				case UnitsEnu.Centimeters:
					return "cm";
				case UnitsEnu.Millimeters:
					return "mm";
				case UnitsEnu.Points:
					return "pt";
				case UnitsEnu.Picas:
					return "pc";
				default:
					return "in";
			}
		}

		/// <summary>
		/// Reverses UnitsEnuToString by comparing pValue to the same resource strings with
		/// case-sensitive string equality. Anything unmatched, including null or an abbreviation
		/// such as "mm", yields Inches, so a round trip of Inches works only through this
		/// fall-through.
		/// </summary>
		public static UnitsEnu StringToUnitsEnu(string pValue)
		{
			if (pValue == Resources.StrCentimeters)
				return UnitsEnu.Centimeters;
			if (pValue == Resources.StrMillimeters)
				return UnitsEnu.Millimeters;
			if (pValue == Resources.StrPoints)
				return UnitsEnu.Points;
			if (pValue == Resources.StrPicas)
				return UnitsEnu.Picas;
			return UnitsEnu.Inches;
		}

		public delegate void UnitsHandler(object pSender);
		private static UnitsHandler sUnitsChangedDelegate;
		/// <summary>
		/// Custom add and remove accessors replace the compiler-generated ones so that subscribing
		/// is atomic without a lock.
		/// </summary>
		public static event UnitsHandler OnUnitsChanged
        {
          add
          {
            UnitsHandler oldHandler, currentHandler;

            // Delegates are immutable, so Combine builds a new list; CompareExchange installs it
            // only if the field still holds the list that was read. If another thread changed the
            // field in between, the returned value differs from oldHandler and the loop retries
            // with the fresh list, so no subscription is lost.
            do
            {
              oldHandler = sUnitsChangedDelegate;
              UnitsHandler newHandler = 
                (UnitsHandler)System.Delegate.Combine(oldHandler, value); 
              currentHandler = 
                System.Threading.Interlocked.CompareExchange(ref sUnitsChangedDelegate, newHandler, oldHandler);
            } while (currentHandler != oldHandler);
          }
          remove
          {
            UnitsHandler oldHandler, currentHandler;

            // Remove returns the list unchanged when value is not subscribed, and null when the
            // last handler is removed. The same compare-and-retry loop keeps a concurrent add from
            // being overwritten.
            do
            {
              oldHandler = sUnitsChangedDelegate;
              UnitsHandler newHandler = 
                (UnitsHandler)System.Delegate.Remove(oldHandler, value); 
              currentHandler = 
                System.Threading.Interlocked.CompareExchange(ref sUnitsChangedDelegate, newHandler, oldHandler);
            } while (currentHandler != oldHandler);
          }
        } 
 
		public delegate void SnapToContentHandler(object pSender);
		private static SnapToContentHandler sSnapToContentHandler;
		/// <summary>
		/// Uses the same lock-free compare-and-swap subscription as OnUnitsChanged, over its own
		/// static field.
		/// </summary>
		public static event SnapToContentHandler OnSnapToContentChanged
        {
          add
          {
            SnapToContentHandler oldHandler, currentHandler;

            do
            {
              oldHandler = sSnapToContentHandler;
              SnapToContentHandler newHandler = 
                (SnapToContentHandler)System.Delegate.Combine(oldHandler, value); 
              currentHandler = 
                System.Threading.Interlocked.CompareExchange(ref sSnapToContentHandler, newHandler, oldHandler);
            } while (currentHandler != oldHandler);
          }
          remove
          {
            SnapToContentHandler oldHandler, currentHandler;

            do
            {
              oldHandler = sSnapToContentHandler;
              SnapToContentHandler newHandler = 
                (SnapToContentHandler)System.Delegate.Remove(oldHandler, value); 
              currentHandler = 
                System.Threading.Interlocked.CompareExchange(ref sSnapToContentHandler, newHandler, oldHandler);
            } while (currentHandler != oldHandler);
          }
        }

        
		private static Handler prefHandler;
		/// <summary>
		/// Subscriptions go into prefHandler through the same retry loop as the unit and snap
		/// events.
		/// </summary>
		public static event Handler OnPreferencesUpdated
        {
          add
          {
            Handler oldHandler, currentHandler;

            do
            {
              oldHandler = prefHandler;
              Handler newHandler = 
                (Handler)System.Delegate.Combine(oldHandler, value); 
              currentHandler = 
                System.Threading.Interlocked.CompareExchange(ref prefHandler, newHandler, oldHandler);
            } while (currentHandler != oldHandler);
          }
          remove
          {
            Handler oldHandler, currentHandler;

            do
            {
              oldHandler = prefHandler;
              Handler newHandler = 
                (Handler)System.Delegate.Remove(oldHandler, value); 
              currentHandler = 
                System.Threading.Interlocked.CompareExchange(ref prefHandler, newHandler, oldHandler);
            } while (currentHandler != oldHandler);
          }
        }

		public static FeatureSafe FeatureSafe;
        
		#endregion



        #region Document Keys/Defaults

		private const string sKEY_DOCUMENT_PAGE_DISPLAY_SINGLE = "Document.SingleDisplay";
		private const int sDEFAULT_DOCUMENT_PAGE_DISPLAY_SINGLE = 0;
		
		private const string sKEY_DOCUMENT_PAGE_DISPLAY_CONTINUOUS = "Document.ContinuousDisplay";
		private const int sDEFAULT_DOCUMENT_PAGE_DISPLAY_CONTINUOUS = 1;
		
		private const bool sDEFAULT_OPENLASTPAGEPOSITION = true;

		private const bool DEFAULT_DOCUMENT_ROTATE_ALL = true;

		private const bool DEFAULT_DOCUMENT_BOOKMARK_AUTOREORDER = true;

		private const bool sDEFAULT_DOCUMENT_SAVE_TO_TEMP = false;

		private const bool sDEFAULT_DOCUMENT_PROMPT_LOCKED = true;

		private const bool DEFAULT_DOCUMENT_USE_TILDA_TMP_FILES = false;

		private const bool sDEFAULT_DOCUMENT_SHOW_COVERPAGE_SIDE_BY_SIDE = false;

		#endregion //Document
		
		/// <summary>
		/// Gives a key a suffix derived from pData so that different data values map to different
		/// keys; with null or empty data the key comes back unchanged.
		/// </summary>
		private static string DecorateKey(string pKey, string pData)
		{
			if (string.IsNullOrEmpty(pData))
				return pKey;

			// The data is turned into bytes and hashed with BBMD5.ComputeHash. The hash bytes are
			// then rendered as a string and converted to a PDF hex string.
			byte[] buffer = PDFUtil.StrToByte(pData);
			byte[] hash = BBMD5.ComputeHash(buffer);
			string hashAsString = PDFUtil.ByteToStr(hash);
			hashAsString = PDFUtil.ToPDFStringHex(hashAsString);
			// Drops the first and last characters of the hex form, keeping only what lies between
			// them. For a hex form like "<AB12>", the suffix would be "AB12" and the result
			// "Key_AB12".
			hashAsString = hashAsString.Substring(1, hashAsString.Length - 2);
			// A hex form of exactly two characters leaves an empty suffix, and the bare key is
			// returned rather than one ending in "_".
			if (string.IsNullOrEmpty(hashAsString))
				return pKey;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(pKey);
			sb.Append("_");
			sb.Append(hashAsString);

			return sb.ToString();
		}

		#region Document
		/// <summary>
		/// Publish is the fallback whenever "General.SaveMode" yields nothing stored.
		/// </summary>
		public static Document.SaveTypeEnum DocumentSaveMode_Default			{ get { return Document.SaveTypeEnum.Publish; } }
		public static Document.SaveTypeEnum DocumentSaveMode
		{
			// If nothing is stored, the getter falls back to DocumentSaveMode_Default. The cast
			// accepts any stored integer, even one with no matching enum member.
			get { return (Document.SaveTypeEnum)GetRegInt("General.SaveMode", (int)DocumentSaveMode_Default); }
			set { SetRegInt("General.SaveMode", (int)value); }
		}

		/// <summary>
		/// The getter below passes OneColumn directly instead of this property, so changing the
		/// default means editing both places.
		/// </summary>
		public static int DocumentPageLayout_Default			{ get { return (int)(Document.SinglePageLayout.OneColumn); } }
		public static int DocumentPageLayout
		{
			get { return GetRegInt("Document.PageLayout", (int)(Document.SinglePageLayout.OneColumn)); }
			set { SetRegInt("Document.PageLayout", value); }
		}

		public static int DocumentPageDisplay_Default_old		{ get { return sDEFAULT_DOCUMENT_PAGE_DISPLAY_SINGLE; } }
		/// <summary>
		/// Uses the separate key "Document.PageDisplay"; values stored here are independent of
		/// DocumentSingleDisplay and DocumentContinuousDisplay, whose keys differ.
		/// </summary>
		public static int DocumentPageDisplay_old
		{
			get { return GetRegInt("Document.PageDisplay", sDEFAULT_DOCUMENT_PAGE_DISPLAY_SINGLE); }
			set { SetRegInt("Document.PageDisplay", value); }
		}

	
		public static int DocumentSingleDisplay_Default		{ get { return sDEFAULT_DOCUMENT_PAGE_DISPLAY_SINGLE; } }
		/// <summary>
		/// The single and continuous display settings default to 0 and 1 respectively, taken from
		/// the private constants above.
		/// </summary>
		public static int DocumentSingleDisplay
		{
			get { return GetRegInt(sKEY_DOCUMENT_PAGE_DISPLAY_SINGLE, sDEFAULT_DOCUMENT_PAGE_DISPLAY_SINGLE); }
			set { SetRegInt(sKEY_DOCUMENT_PAGE_DISPLAY_SINGLE, value); }
		}

		public static int DocumentContinousDisplay_Default	{ get { return sDEFAULT_DOCUMENT_PAGE_DISPLAY_CONTINUOUS; } }
		/// <summary>
		/// Reads and writes "Document.ContinuousDisplay" through
		/// sKEY_DOCUMENT_PAGE_DISPLAY_CONTINUOUS, so getter and setter cannot drift apart.
		/// </summary>
		public static int DocumentContinuousDisplay
		{
			get { return GetRegInt(sKEY_DOCUMENT_PAGE_DISPLAY_CONTINUOUS, sDEFAULT_DOCUMENT_PAGE_DISPLAY_CONTINUOUS); }
			set { SetRegInt(sKEY_DOCUMENT_PAGE_DISPLAY_CONTINUOUS, value); }
		}

		public static bool DocumentRotateAllPagesByDefault_Default		{ get { return DEFAULT_DOCUMENT_ROTATE_ALL; } }
		public static bool DocumentRotateAllPagesByDefault
		{
			get { return GetRegBool("Document.RotateAllPagesByDefault", DEFAULT_DOCUMENT_ROTATE_ALL); }
			set { SetRegBool("Document.RotateAllPagesByDefault", value); }
		}

		public static bool DocumentAutoReorderBookmarks_Default	{ get { return DEFAULT_DOCUMENT_BOOKMARK_AUTOREORDER; } }
		public static bool DocumentAutoReorderBookmarks
		{
			get { return GetRegBool("Document.AutoReorderBookmarks", DEFAULT_DOCUMENT_BOOKMARK_AUTOREORDER); }
			set { SetRegBool("Document.AutoReorderBookmarks", value); }
		}

		public static bool DocumentAllowSaveToTempFolder_Default	{ get { return sDEFAULT_DOCUMENT_SAVE_TO_TEMP; } }
		public static bool DocumentAllowSaveToTempFolder
		{
			get { return GetRegBool("Document.AllowSaveToTempFolder", sDEFAULT_DOCUMENT_SAVE_TO_TEMP); }
			set { SetRegBool("Document.AllowSaveToTempFolder", value); }
		}

		public static bool DocumentPromptLockedFiles_Default 	{ get { return sDEFAULT_DOCUMENT_PROMPT_LOCKED; } }
		public static bool DocumentPromptLockedFiles
		{
			// Getter and setter must use the identical literal "Document.PropmtLockedFiles";
			// changing its spelling in one or both would stop existing stored values from being
			// read.
			get { return GetRegBool("Document.PropmtLockedFiles", sDEFAULT_DOCUMENT_PROMPT_LOCKED); }
			set { SetRegBool("Document.PropmtLockedFiles", value); }
		}

		public static bool DocumentOpenToLastPagePostion_Default { get { return sDEFAULT_OPENLASTPAGEPOSITION; } }	
		public static bool DocumentOpenToLastPagePostion
		{
			get { return GetRegBool("Document.OpenLastPagePosition", sDEFAULT_OPENLASTPAGEPOSITION); }
			set { SetRegBool("Document.OpenLastPagePosition", value); }
		}
		
		public static bool DocumentShowCoverPageSideBySide_Default { get { return sDEFAULT_DOCUMENT_SHOW_COVERPAGE_SIDE_BY_SIDE; } }
		public static bool DocumentShowCoverPageSideBySide
		{
			get { return GetRegBool("Document.ShowCoverPageSideBySide", sDEFAULT_DOCUMENT_SHOW_COVERPAGE_SIDE_BY_SIDE); }
			set { SetRegBool("Document.ShowCoverPageSideBySide", value); }
		}

		public static bool DocumentUseTildaTempFiles_Default	{ get { return DEFAULT_DOCUMENT_USE_TILDA_TMP_FILES; } }
		public static bool DocumentUseTildaTempFiles
		{
			get { return GetRegBool("Document.UseTildaTempFiles", DEFAULT_DOCUMENT_USE_TILDA_TMP_FILES); }
			set { SetRegBool("Document.UseTildaTempFiles", value); }
		}

		#endregion Document Defaults



		#region Global Recent File Access

		/// <summary>
		/// These recent-file defaults are static readonly fields, not const, so callers read them
		/// at run time rather than having them copied in at build time.
		/// </summary>
		private static readonly bool RECENTFILE_ENABLE_DEFAULT			= true;

		public static bool RecentFileEnable_Default						{ get { return RECENTFILE_ENABLE_DEFAULT; } }
		public static bool RecentFileEnable
		{
			get { return GetRegBool("FileManager.RecentEnable", RECENTFILE_ENABLE_DEFAULT); }
			set { SetRegBool("FileManager.RecentEnable", value); }
		}
		
		private static readonly bool RECENTFILE_SHOWPREVIEW_DEFAULT		= true;

		public static bool RecentFileShowPreview_Default				{ get { return RECENTFILE_SHOWPREVIEW_DEFAULT; } }
		public static bool RecentFileShowPreview
		{
			get { return GetRegBool("FileManager.RecentShowPreview", RECENTFILE_SHOWPREVIEW_DEFAULT); }
			set { SetRegBool("FileManager.RecentShowPreview", value); }
		}

		private static readonly int RECENTFILE_MAXCOUNT_DEFAULT			= 20;

		public static int RecentFileMaxCount_Default					{ get { return RECENTFILE_MAXCOUNT_DEFAULT; } }
		/// <summary>
		/// The setter stores whatever integer it is given; no range is enforced here, so zero or
		/// negative counts reach the stored value unchanged.
		/// </summary>
		public static int RecentFileMaxCount
		{
			get { return GetRegInt("FileManager.RecentMaxCount", RECENTFILE_MAXCOUNT_DEFAULT); }
			set	{ SetRegInt("FileManager.RecentMaxCount", value); }
		}
		
		private static readonly int RECENTFILE_MAXDAYS_DEFAULT			= 90;
		
		public static int RecentFileMaxDays_Default						{ get { return RECENTFILE_MAXDAYS_DEFAULT; } }
		public static int RecentFileMaxDays
		{
			get { return GetRegInt("FileManager.RecentMaxDays", RECENTFILE_MAXDAYS_DEFAULT); }
			set	{ SetRegInt("FileManager.RecentMaxDays", value); }
		}
		
		/// <summary>
		/// The database version is kept as a string, and "3.5" is returned as the fallback when
		/// nothing is stored.
		/// </summary>
		private static readonly string RECENTFILE_GENERALVERSION_DEFAULT	= "3.5";

		public static string DefaultRecentFileDataBaseVersion_Default		{ get { return RECENTFILE_GENERALVERSION_DEFAULT; } }
		public static string RecentFileDataBaseVersion
		{
            get { return GetRegString("FileManager.RecentDataBaseVersion", RECENTFILE_GENERALVERSION_DEFAULT); }
			set	{ SetRegString("FileManager.RecentDataBaseVersion", value); }
		}
		#endregion

		#region DMS

		/// <summary>
		/// In this DMS group, each _Default property and the fallback passed in its getter are
		/// separate literals, so changing a default means editing both lines.
		/// </summary>
		public static bool DMSProjectsCheckoutOnOpen_Default			{ get { return false; } }
		/// <summary>
		/// This key uses the "DocManSysProject" prefix and has no workstation appendix, so it is
		/// shared regardless of sKEY_WORKSTATION_NAME_APPENDIX.
		/// </summary>
		public static bool DMSProjectsCheckoutOnOpen
		{
			get { return GetRegBool("DocManSysProject.CheckOutOnOpen", false); }
			set { SetRegBool("DocManSysProject.CheckOutOnOpen", value); }
		}

		public static bool DMSPromptForCheckinComments_Default			{ get { return true; } }
		public static bool DMSPromptForCheckinComments
		{
			// The appendix is added to the key in both getter and setter, so a value written under
			// one appendix is read back only under the same one.
			get { return GetRegBool("DocManSys.PromptForCheckinComments" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.PromptForCheckinComments" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSUseDefaultCredentials_Default				{ get { return true; } }
		public static bool DMSUseDefaultCredentials
		{
			get { return GetRegBool("DocManSys.UseDefaultCredentials" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.UseDefaultCredentials" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSPromptForCheckoutFromIE_Default			{ get { return true; } }
		public static bool DMSPromptForCheckoutFromIE
		{
			get { return GetRegBool("DocManSys.PromptForCheckoutFromIE" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.PromptForCheckoutFromIE" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSStoreLastAccessedFolder_Default			{ get { return true; } }
		public static bool DMSStoreLastAccessedFolder
		{
			get { return GetRegBool("DocManSys.StoreLastAccessedFolder" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.StoreLastAccessedFolder" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSTestIfSharePointPath_Default				{ get { return true; } }
		public static bool DMSTestIfSharePointPath
		{
            get { return GetRegBool("DocManSys.TestIfSharePointPath" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.TestIfSharePointPath" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

        public static bool DMSAdvancedTestIfSharePointPath_Default { get { return false; } }
        public static bool DMSAdvancedTestIfSharePointPath
        {
            get { return GetRegBool("DocManSys.AdvancedTestIfSharePointPath" + sKEY_WORKSTATION_NAME_APPENDIX, false); }
            set { SetRegBool("DocManSys.AdvancedTestIfSharePointPath" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
        }

        public static bool DMSWebTabTestIfSharePointPath_Default { get { return false; } }
        public static bool DMSWebTabTestIfSharePointPath
        {
            get { return GetRegBool("DocManSys.WebTabTestIfSharePointPath" + sKEY_WORKSTATION_NAME_APPENDIX, false); }
            set { SetRegBool("DocManSys.WebTabTestIfSharePointPath" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
        }

		public static string DMSSharePointIgnoreSites_Default		{ get { return ""; } }
		/// <summary>
		/// The SharePoint keys in this and several following properties omit the workstation
		/// appendix, unlike most of the DMS settings around them.
		/// </summary>
		public static string DMSSharePointIgnoreSites
		{
			get { return GetRegString("DocManSys.SharePointIgnoreSites", ""); }
			set { SetRegString("DocManSys.SharePointIgnoreSites", value); }
		}

		public static bool DMSCacheSharePointFiles_Default				{ get { return false; } }
		public static bool DMSCacheSharePointFiles
		{
            get { return GetRegBool("DocManSys.CacheSharePointFiles" + sKEY_WORKSTATION_NAME_APPENDIX, false); }
			set { SetRegBool("DocManSys.CacheSharePointFiles" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}
		public static int DMSWebTimeout_Default							{ get { return 30; } }
		/// <summary>
		/// The fallback of 30 is repeated as a literal instead of calling DMSWebTimeout_Default.
		/// </summary>
		public static int DMSWebTimeout
		{
			get { return GetRegInt("DocManSys.WebTimeout" + sKEY_WORKSTATION_NAME_APPENDIX, 30); }
			set { SetRegInt("DocManSys.WebTimeout" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSToolbarIntegrationOnly_Default			{ get { return false; } }
		public static bool DMSToolbarIntegrationOnly
		{
			get { return GetRegBool("DocManSys.ToolbarIntegrationOnly" + sKEY_WORKSTATION_NAME_APPENDIX, false); }
			set { SetRegBool("DocManSys.ToolbarIntegrationOnly" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}
		public static bool DMSShowSelectionDialog_Default					{ get { return false; } }
		public static bool DMSShowSelectionDialog
		{
			get { return GetRegBool("DocManSys.SelectionDialog" + sKEY_WORKSTATION_NAME_APPENDIX, false); }
			set { SetRegBool("DocManSys.SelectionDialog" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSAutoDetectProjectWise_Default					{ get { return true; } }
		public static bool DMSAutoDetectProjectWise
		{
			get { return GetRegBool("DocManSys.AutoDetectProjectWise" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.AutoDetectProjectWise" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static bool DMSProjectWisePreloadDatasources_Default			{ get { return true; } }
		public static bool DMSProjectWisePreloadDatasources
		{
			get { return GetRegBool("DocManSys.ProjectWisePreloadDatasources" + sKEY_WORKSTATION_NAME_APPENDIX, true); }
			set { SetRegBool("DocManSys.ProjectWisePreloadDatasources" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

        public static bool DMSSharePointXmlDebug_Default { get { return false; } }
        public static bool DMSSharePointXmlDebug
        {
            get { return GetRegBool("DocManSys.SharePointXmlDebug", false); }
            set { SetRegBool("DocManSys.SharePointXmlDebug", value); }
        }

        public static bool DMSSharePointAlwaysGetMetadata_Default { get { return false; } }
        public static bool DMSSharePointAlwaysGetMetadata
        {
            get { return GetRegBool("DocManSys.SharePointAlwaysGetMetadata", false); }
            set { SetRegBool("DocManSys.SharePointAlwaysGetMetadata", value); }
        }

        public static bool DMSSharePointIgnoreHiddenPaths_Default { get { return false; } }
        public static bool DMSSharePointIgnoreHiddenPaths
        {
            get { return GetRegBool("DocManSys.SharePointIgnoreHiddenPaths", false); }
            set { SetRegBool("DocManSys.SharePointIgnoreHiddenPaths", value); }
        }

        public static int DMSSharePointRowsPerPage_Default { get { return 250; } }
        public static int DMSSharePointRowsPerPage
        {
            get { return GetRegInt("DocManSys.SharePointRowsPerPage", 250); }
            set { SetRegInt("DocManSys.SharePointRowsPerPage", value); }
        }

        public static bool DMSSharePointLegacyRecursiveQuery_Default { get { return false; } }
        public static bool DMSSharePointLegacyRecursiveQuery
        {
            get { return GetRegBool("DocManSys.SharePointLegacyRecursiveQuery", false); }
            set { SetRegBool("DocManSys.SharePointLegacyRecursiveQuery", value); }
        }

        public static bool DMSSharePerFolderRecursiveQuery_Default { get { return false; } }
        public static bool DMSSharePerFolderRecursiveQuery
        {
            get { return GetRegBool("DocManSys.SharePointPerFolderRecursiveQuery", false); }
            set { SetRegBool("DocManSys.SharePointPerFolderRecursiveQuery", value); }
        }

        public static bool DMSSharePointUseDefaultUserAgent_Default { get { return false; } }
        public static bool DMSSharePointUseDefaultUserAgent
        {
            get { return GetRegBool("DocManSys.SharePointDefaultUserAgent", false); }
            set { SetRegBool("DocManSys.SharePointDefaultUserAgent", value); }
        }

        public static int DMSItemActiveIndex_Default						{ get { return 0; } }
		/// <summary>
		/// Unlike the flags above, this getter passes DMSItemActiveIndex_Default itself, so the
		/// fallback has a single source.
		/// </summary>
		public static int DMSItemActiveIndex
		{
			get { return GetRegInt("DocManSys.ActiveIndex" + sKEY_WORKSTATION_NAME_APPENDIX, DMSItemActiveIndex_Default); }
			set { SetRegInt("DocManSys.ActiveIndex" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static int DMSItemCount_Default								{ get { return 0; } }
		public static int DMSItemCount
		{
			get { return GetRegInt("DocManSys.Count" + sKEY_WORKSTATION_NAME_APPENDIX, DMSItemCount_Default); }
			set	{ SetRegInt("DocManSys.Count" + sKEY_WORKSTATION_NAME_APPENDIX, value); }
		}

		public static string DMSItemRegKey_Default							{ get { return ""; } }
		/// <summary>
		/// Builds "DocManSys.RegKey." + appendix + index. If nothing is stored there, the -1 entry
		/// is tried, then "". With a null appendix and index 2, the lookups are
		/// "DocManSys.RegKey.2", then "DocManSys.RegKey.-1". The inner lookup is an argument, so it
		/// runs on every call even when the indexed entry exists.
		/// </summary>
		public static string DMSItemRegKeyGet(int pIndex)
		{
			return GetRegString("DocManSys.RegKey." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegString("DocManSys.RegKey." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", "")); 
		}
		public static void DMSItemRegKeySet(int pIndex, string pValue)						
		{ 
			// Writes only the indexed key; because (-1).ToString() is "-1", calling this with
			// pIndex -1 sets the shared fallback that every index without its own entry reads.
			SetRegString("DocManSys.RegKey." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static int DMSItemType_Default								{ get { return 0; } }
		/// <summary>
		/// Per-item type values live under the "DocManSys.VersionNumber." prefix. They fall back to
		/// the -1 entry and then 0.
		/// </summary>
		public static int DMSItemTypeGet(int pIndex)
		{ 
			return GetRegInt("DocManSys.VersionNumber." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegInt("DocManSys.VersionNumber." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", 0)); 
		}
		public static void DMSItemTypeSet(int pIndex, int pValue)							
		{ 
			SetRegInt("DocManSys.VersionNumber." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static string DMSItemSite_Default							{ get { return ""; } }
		public static string DMSItemSiteGet(int pIndex)
		{
			// Site, site alias, library, hidden library and last-folder getters all follow the
			// same two-step fallback, ending in "".
			return GetRegString("DocManSys.Site." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegString("DocManSys.Site." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", ""));
		}
		public static void DMSItemSiteSet(int pIndex, string pValue)						
		{ 
			SetRegString("DocManSys.Site." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static string DMSItemSiteAlias_Default						{ get { return ""; } }
		public static string DMSItemSiteAliasGet(int pIndex)
		{
			return GetRegString("DocManSys.SiteAlias." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegString("DocManSys.SiteAlias." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", ""));
		}
		public static void DMSItemSiteAliasSet(int pIndex, string pValue)					
		{ 
			SetRegString("DocManSys.SiteAlias." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static string DMSItemDocumentLibrary_Default					{ get { return ""; } }
		public static string DMSItemDocumentLibraryGet(int pIndex)
		{
			return GetRegString("DocManSys.DocumentLibrary." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegString("DocManSys.DocumentLibrary." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", ""));
		}
		public static void DMSItemDocumentLibrarySet(int pIndex, string pValue)				
		{ 
			SetRegString("DocManSys.DocumentLibrary." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static string DMSItemDocumentHiddenLibrary_Default			{ get { return ""; } }
		public static string DMSItemDocumentHiddenLibraryGet(int pIndex)
		{
			return GetRegString("DocManSys.DocumentHiddenLibrary." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegString("DocManSys.DocumentHiddenLibrary." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", ""));
		}
		public static void DMSItemDocumentHiddenLibrarySet(int pIndex, string pValue)		
		{ 
			SetRegString("DocManSys.DocumentHiddenLibrary." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static string DMSItemLastAccessedFolder_Default				{ get { return ""; } }		
		public static string DMSItemLastAccessedFolderGet(int pIndex)
		{
			return GetRegString("DocManSys.LastAccessedLibraryPath." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegString("DocManSys.LastAccessedLibraryPath." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", ""));
		}
		public static void DMSItemLastAccessedFolderSet(int pIndex, string pValue)			
		{ 
			SetRegString("DocManSys.LastAccessedLibraryPath." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		public static bool DMSItemCertificateAuthentication_Default			{ get { return false; } }
		public static bool DMSItemCertificateAuthenticationGet(int pIndex)
		{
			// The boolean per-item flags use the same indexed and -1 fallback pattern; certificate
			// authentication ends at false.
			return GetRegBool("DocManSys.CertificateAuthentication." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegBool("DocManSys.CertificateAuthentication." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", false));
		}
		public static void DMSItemCertificateAuthenticationSet(int pIndex, bool pValue)		
		{ 
			SetRegBool("DocManSys.CertificateAuthentication." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

        public static bool DMSItemClaimsSupported_Default { get { return true; } }
        public static bool DMSItemClaimsSupportedGet(int pIndex)
        {
            // Claims support ends its fallback chain at true, so an unconfigured item reports it
            // as supported.
            return GetRegBool("DocManSys.ClaimsSupported." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), GetRegBool("DocManSys.ClaimsSupported." + sKEY_WORKSTATION_NAME_APPENDIX + "-1", true));
        }
        public static void DMSItemClaimsSupportedSet(int pIndex, bool pValue)
        {
            SetRegBool("DocManSys.ClaimsSupported." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue);
        }

		/// <summary>
		/// This default is not fixed: it reads the stored "DocManSys.DefaultCheckoutOnOpen", which
		/// carries no appendix and no index, and only then falls back to false.
		/// </summary>
		public static bool DMSItemCheckoutOnOpen_Default			{ get { return GetRegBool("DocManSys.DefaultCheckoutOnOpen", false); } }
		public static bool DMSItemCheckoutOnOpenGet(int pIndex)
		{
			// The per-item getter skips the -1 entry used by the other item settings and falls
			// back straight to the stored global default above.
			return GetRegBool("DocManSys.CheckoutOnOpen." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), DMSItemCheckoutOnOpen_Default);
		}
		public static void DMSItemCheckoutOnOpenSet(int pIndex, bool pValue)						
		{ 
			SetRegBool("DocManSys.CheckoutOnOpen." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), pValue); 
		}

		/// <summary>
		/// Like the checkout-on-open default, this one reads its own stored key before settling on
		/// false.
		/// </summary>
		public static bool DMSItemCheckoutOnOpenFromHyperlinks_Default			{ get { return GetRegBool("DocManSys.DefaultCheckoutOnOpenFromHyperlinks", false); } }
		public static bool DMSItemCheckoutOnOpenFromHyperlinksGet(int pIndex)
		{
			// The getter reads the literal key "DocManSys.CheckcoutOnOpenFromHyperlinks." +
			// appendix + index. Values must be written under exactly that spelling to be found.
			return GetRegBool("DocManSys.CheckcoutOnOpenFromHyperlinks." + sKEY_WORKSTATION_NAME_APPENDIX + pIndex.ToString(), DMSItemCheckoutOnOpenFromHyperlinks_Default);
		}

		#endregion
	}
}
