/*
 * Connects the application to a native document-management client through P/Invoke. It finds the
 * installed client libraries through the registry, loads them on demand and initializes the client
 * API. It then logs in to a data source and opens, saves, checks out, checks in and browses
 * documents and folders. The install path, library handles and resolved function delegates are
 * static and shared by every instance, so the first recorded install path wins and a different
 * path later is refused with an exception. Initialize must run before Login, because Login waits
 * on the background thread Initialize starts. That thread schedules registration of a partner
 * callback on the UI thread, through which the native client pushes documents to open.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using static DradeZa.Documents;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.ProjectWise;
using DialogQuestion = Mirilix.Framework.Dialogs.DialogQuestion;

namespace Mirilix.Windows.DMS.ProjectWise
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// One instance per DMS configuration. Instance fields hold that configuration's login data and
    /// active data-source handle. Library handles, the install path and the late-bound function
    /// delegates are static and shared by all instances.
    /// </summary>
    public class DMSProjectWise : ADMS
    {
#region Properties
        // We don't size the buffers based on Microsoft's constants because
        // they are not intended for use with 32 bit windows. See their notes
        // for more info:
        // http://msdn2.microsoft.com/en-us/library/aa365247.aspx

        public const String REG_PROJECTWISE_V10 = "ProjectWise v10";
        /// <summary>
        /// Registry-key identifiers returned by GetDMSRegKeys and compared with the factory's
        /// RegKey. Any key other than REG_PROJECTWISE_V2023 makes the path lookup read the "10.00"
        /// subkey instead of the root key.
        /// </summary>
        public const String REG_PROJECTWISE_V2023 = "ProjectWise 2023";
        /// <summary>
        /// Stripped with Substring(3) wherever a path comes in, so its length must stay three, and
        /// added back by BuildFullPath. Example: "PW:\\srv\Proj\a.pdf" becomes "\\srv\Proj\a.pdf".
        /// </summary>
        public const String PREFIX_KEY = "PW:";

        /// <summary>
        /// Directory holding the client DLLs: the install "Path" registry value plus "bin". It is
        /// null until InitializePath or Initialize first sets it. Every Load* method does nothing
        /// while it is null, and CleanUp resets it so a later call can record a different install.
        /// </summary>
        internal static String PROJECTWISE_PATH = null;
        /// <summary>
        /// Factory RegKey that produced PROJECTWISE_PATH. It is written together with the path and
        /// cleared with it by CleanUp.
        /// </summary>
        internal static String PROJECTWISE_PATH_REG_KEY = string.Empty;
        /// <summary>
        /// Set once aaApi_Initialize has succeeded, from either GetDataSources or Initialize.
        /// GetDataSources checks it so the client is not initialized a second time from there.
        /// </summary>
        internal static bool PROJECTWISE_INITALIZED = false;
#endregion

#region Constants
        // revdll and dll names
        private const String DMAWIN_FILENAME = "dmawin.dll";
        /// <summary>
        /// These file names are combined with PROJECTWISE_PATH by the Load* methods, which load
        /// each library by full path. The DllImport declarations below use the same bare names.
        /// </summary>
        private const String DMSGEN_FILENAME = "dmsgen.dll";
        private const String DMSCLI_FILENAME = "dmscli.dll";
        private const String DMACTRL_FILENAME = "dmactrl.dll";

        private const int MAX_DB_NAME = 256;
        /// <summary>
        /// Capacity, in characters, of the StringBuilder buffers handed to the fetch, check-out,
        /// save and data-source-name calls. It is also the total path length that
        /// aaApi_GetProjectNamePath shortens project paths against.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// Character count of the unmanaged buffer used by aaApi_GetProjectNamePath: 520 chars
        /// times sizeof(char) 2 = 1040 bytes are allocated.
        /// </summary>
        private const int MAX_PATH_LONG = 520;

        // revdll dialog control bits
        private const int IDOK = 1;
        /// <summary>
        /// Same values as the Win32 dialog result codes. Native dialog calls here are compared with
        /// IDOK, IDCANCEL and IDRETRY, and any other result falls to the default branch of each
        /// switch.
        /// </summary>
        private const int IDCANCEL = 2;
        private const int IDABORT = 3;
        private const int IDRETRY = 4;
        private const int IDIGNORE = 5;
        private const int IDYES = 6;
        private const int IDNO = 7;
        private const int IDCLOSE = 8;
        private const int IDHELP = 9;
        private const int IDTRYAGAIN = 10;
        private const int IDCONTINUE = 11;
        private const int IDTIMEOUT = 32000;

        // AADMSProject access flags
        private const int AAMODULE_ALL = 0;
        /// <summary>
        /// Module bits for aaApi_Initialize. MANAGER and EXPLORER share bit 0x1.
        /// </summary>
        private const int AAMODULE_MANAGER = 0x1;
        private const int AAMODULE_EXPLORER = 0x1;	// alias for Manager
        private const int AAMODULE_PLANNER = 0x2;
        private const int AAMODULE_ANALYST = 0x4;
        private const int AAMODULE_ADMINISTRATOR = 0x8;
        private const int AAMODULE_CLASS_EDITOR = 0x10;
        private const int AAMODULE_VIEWER = 0x20;
        private const int AAMODULE_MICROSTATION = 0x40;
        /// <summary>
        /// The only module value this class passes to aaApi_Initialize, from both GetDataSources
        /// and Initialize.
        /// </summary>
        private const int AAMODULE_IDESKTOP = 0x80;
        private const int AAMODULE_TOOLS = 0x100;

        // AADMSLoginDlgExt flags
        private const int AAMODULEF_NON_UI_MODE = 0x00000001;

		// AALoginDlg flags
		private const int AALOGIN_HIDESCHEMA = 0x00000001;
		/// <summary>
		/// Flags for the login dialog. Login builds its flag word from the authentication mode
		/// encoded into bits 12-14, plus bit 0x20 for silent logins.
		/// </summary>
		private const int AALOGIN_NO_DS_SELECT = 0x00000002;
		private const int AALOGIN_PASSWD_NOT_REQUIRED = 0x00000004;
		private const int AALOGIN_NO_EDIT = 0x00000008;
		private const int AALOGIN_NO_ICON = 0x00000010;
		/// <summary>
		/// Value 0x20. Login sets this bit for silent logins through
		/// AADMS_DOCFETCH_ACCEPT_CHECKOUTS, which has the same numeric value.
		/// </summary>
		private const int AALOGIN_SILENT = 0x00000020;
		private const int AALOGIN_PASSWD_DONT_ASK_VERIFY = 0x00000040;
		private const int AALOGIN_NO_WORKING_DIR_PRECREATE = 0x00000080;
		private const int AALOGIN_REUSE_SESSION = 0x00000100;
		private const int AALOGIN_ADMINISTRATIVE = 0x00010000;
        private const int AALOGIN_HIDE_SSO_GROUP = 0x00020000;        // WSG allows to hide the "Single Sign On" group box
		private const int AALOGIN_FILTER_DATASOURCE_LIST = 0x00040000;
		private const int AALOGIN_NO_AUTOLOGIN = 0x00080000;
		private const int AALOGIN_INFO_ACTIVATE = 0x01000000;
		private const int AALOGIN_ADMIN = 0x02000000;
		private const int AALOGIN_PASSWD_DONT_VERIFY = 0x04000000;
		private const int AALOGIN_NO_WORKING_DIR_VERIFY = 0x08000000;

        // AAOpenDlg2 flags
        private const int AAOPENDLG2_READONLY = 0x00000001;
        /// <summary>
        /// OpenFilesDlg always combines USE_FOLDER_VIEWS, ENABLE_SEARCHES and GET_IDS_ONLY (0x8000
        /// | 0x200 | 0x4 = 0x8204). It adds SINGLE_SELECTION when multi-select is off, giving
        /// 0x8604.
        /// </summary>
        private const int AAOPENDLG2_HIDEREADONLY = 0x00000002;
        private const int AAOPENDLG2_GET_IDS_ONLY = 0x00000004;
        private const int AAOPENDLG2_IGNORE_SET = 0x00000008;
        private const int AAOPENDLG2_NO_USE_LASTPROJ = 0x00000010;
        private const int AAOPENDLG2_NO_CHANGE_LASTPROJ = 0x00000020;
        private const int AAOPENDLG2_HIDENESTEDREFDLG = 0x00000040;
        private const int AAOPENDLG2_IGNORE_ABSTRACT_DOCS = 0x00000100;
        private const int AAOPENDLG2_ENABLE_SEARCHES = 0x00000200;
        private const int AAOPENDLG2_SINGLE_SELECTION = 0x00000400;
        private const int AAOPENDLG2_MULTIPLE_DATASOURCES = 0x00000800;
        private const int AAOPENDLG2_HIDE_DOCS_WITHOUT_FREAD = 0x00001000;
        private const int AAOPENDLG2_SHOW_ASSHARED = 0x00002000;
        private const int AAOPENDLG2_ASSHARED = 0x00004000;
        private const int AAOPENDLG2_USE_FOLDER_VIEWS = 0x00008000;
        private const int AAOPENDLG2_HIDE_VERSIONS = 0x00010000;
        private const int AAOPENDLG2_MARK_FOR_WRITE = 0x00020000;		// reflect if file was marked for write while closing

        // AAOpenDlg AS_SHARED flags
        private const int AAOPENDLG_OUT_ASSHARED = 0x0001;		// Only place where AS_SHARED flag is used for reading

        // AASPecifyProject flags
        private const uint AASPDLG_USEPROPERTY_MENU = 0x00000001;
        /// <summary>
        /// SelectFoldersDlgInternal passes USEPROPERTY_MENU | NOROOT_ITEM | DMSVAULTSONLY, that is
        /// 0x1 | 0x2 | 0x4 = 0x7, to aaApi_SelectProjectDlg2.
        /// </summary>
        private const uint AASPDLG_NOROOT_ITEM = 0x00000002;        // AASPdecifyProject specific: No Root node
        private const uint AASPDLG_DMSVAULTSONLY = 0x00000004;	    // AASPdecifyProject specific: Only DMSManager organisations
        private const uint AASPDLG_NODEFAULT_ICON = 0x10000000;

		/*
		 * CheckIn/CheckOut flags
		 */
        private const uint AADMS_DOCFETCH_CHECKOUT = 0x00000000;
        /// <summary>
        /// Fetch kinds for aaApi_FetchDocumentFromServer. CHECKOUT is 0, so passing it adds no
        /// bits. The fetch calls in this class pass only CHECKOUT or COPYOUT.
        /// </summary>
        private const uint AADMS_DOCFETCH_EXPORT = 0x00000001;
        private const uint AADMS_DOCFETCH_COPYOUT = 0x00000002;
        private const uint AADMS_DOCFETCH_REFRESH = 0x00000004;
        private const uint AADMS_DOCFETCH_LOCK = 0x00000008;
        private const uint AADMS_DOCFETCH_USE_UPTODATECOPY = 0x00000010;
        private const uint AADMS_DOCFETCH_ACCEPT_CHECKOUTS = 0x00000020;
        private const uint AADMS_DOCFETCH_COPYOUT_MASTER = 0x00000040;
        private const uint AADMS_DOCFETCH_SEND_TO_FOLDER = 0x00020100;
        private const uint AADMS_DOCFETCH_AS_SET_MEMBERS = 0x00001000;
        private const uint AADMS_DOCFETCH_EXPORT_REFERENCES = 0x00002000;
        private const uint AADMS_DOCFETCH_CHANGE_SET_ID = 0x00004000;
        private const uint AADMS_DOCFETCH_USE_VAULT_DIRS = 0x00008000;
        private const uint AADMS_DOCFETCH_IGNORE_MASTER = 0x00010000;
        private const uint AADMS_DOCFETCH_GIVE_OUT = 0x00020000;
        private const uint AADMS_DOCFETCH_MARK_AS_VIEW = 0x00040000;
        /// <summary>
        /// Composite value: 0x00000002 | 0x00040000 = 0x00040002.
        /// </summary>
        private const uint AADMS_DOCFETCH_VIEW = (AADMS_DOCFETCH_COPYOUT | AADMS_DOCFETCH_MARK_AS_VIEW);
        private const uint AADMS_DOCFETCH_NO_AUDIT_TRAIL = 0x00080000;
        private const uint AADMS_DOCFETCH_ADD_TO_MRU = 0x00100000;
        private const uint AADMS_DOCFETCH_IGNORE_EXPORT = 0x00400000;
        private const uint AADMS_DOCFETCH_DO_NOT_CHANGE_SET_ID_FOR_CHECKED_OUT_REFERENCES = 0x00200000;	// SET DATA
        /// <summary>
        /// The SHARED variants add bit 0x01000000 to a base flag. With CHECKOUT (0) the result is
        /// 0x01000000; with EXPORT (1) it is 0x01000001.
        /// </summary>
        private const uint AADMS_DOCFETCH_SHARED_CHECKOUT = (AADMS_DOCFETCH_CHECKOUT | 0x01000000);
        private const uint AADMS_DOCFETCH_SHARED_EXPORT = (AADMS_DOCFETCH_EXPORT | 0x01000000);
        private const uint AADMS_DOCFETCH_IGNORE_UPTODATECOPY = 0x00200000;
        private const uint AADMS_DOCFETCH_MASTER_AS_SET = 0x10000000;
        private const uint AADMS_DOCFETCH_IGNORE_REDLINE_REL = 0x20000000;
        private const uint AADMS_DOCFETCH_NESTED_REFERENCES = 0x40000000;    // SET DATA
        private const uint AADMS_DOCFETCH_REDLINED_REFERENCES = 0x80000000;    // SET DATA

		/*
		 * Release flags
		 */
        private const uint AADMS_DOCRELEASE_LEAVE_COPY = 0x1;
        /// <summary>
        /// Release flags. The release calls made in this class (aaApi_FreeDocument,
        /// aaApi_FreeDocumentLeaveCopy) take no flag argument.
        /// </summary>
        private const uint AADMS_DOCRELEASE_PURGE = 0x2;
        private const uint AADMS_DOCRELEASE_DELETE_FILES = 0x4;
        private const uint AADMS_DOCRELEASE_MASTER_AS_SET = 0x10000000;
        private const uint AADMS_DOCRELEASE_NESTED_REFERENCES = 0x40000000;		// SET DATA

        // AADMSProject parameters
        private const int AADMS_PAR = 100;
        /// <summary>
        /// Parameter ids are offsets from AADMS_PAR (100). For example,
        /// AADMS_PAR_DOC_CAPTIVE_ENVIRONMENT = 100 + 39 = 139, which Login reads with
        /// aaApi_GetUserNumericSetting.
        /// </summary>
        private const int AADMS_PAR_DOC_WORKFLOW_STATE = AADMS_PAR + 38;
        private const int AADMS_PAR_DOC_CAPTIVE_ENVIRONMENT = AADMS_PAR + 39;
        private const int AADMS_PAR_DOC = AADMS_PAR + 40;
        private const int AADMS_PAR_DOC_CREATE_MOD_DEL = AADMS_PAR + 41;   // Access to change document description and delete  document
        private const int AADMS_PAR_DOC_STATES_VERSIONS = AADMS_PAR + 42;   // Change workflow state (review, approved, .....) or create versions?
        private const int AADMS_PAR_DOC_CREATE_FILE_NAME = AADMS_PAR + 43; 	// New filename must use same mask as a existing filenames?
        private const int AADMS_PAR_DOC_CREATE_VERSION_NAME = AADMS_PAR + 44; 	// New version name must use same mask as a existing versions names?
        private const int AADMS_PAR_DOC_FILE_NAME = AADMS_PAR + 45; 		// Filename id fixed after created?
        private const int AADMS_PAR_DOC_VERSION_NAME = AADMS_PAR + 46; 	// Version name id fixed after created?
        private const int AADMS_PAR_DOC_ALLOW_VERSION_CO = AADMS_PAR + 47; 	// Versions can be created on checked out sets?
        private const int AADMS_PAR_DOC_CREATE = AADMS_PAR + 48; 	// Document creation is possible?
        private const int AADMS_PAR_DOC_DELETE = AADMS_PAR + 49; 	// Document deletion is possible?
        private const int AADMS_PAR_DOC_LAST = AADMS_PAR + 50;

        // Open command types for ObjectiveDM app. (as in dmsgen/inc/aaintopt.h)
        private const int AA_CMND_OPEN = 1;
        /// <summary>
        /// Command ids of the open protocol. AA_CMND_OPEN_FROM (3) is the command id given to the
        /// extra open-dialog button. PartnerCallback acts only on command id 1, the value of
        /// AA_CMND_OPEN.
        /// </summary>
        private const string AA_OPER_OPEN = "OPEN";
        private const int AA_CMND_CLOSE = 2;
        private const string AA_OPER_CLOSE = "CLOSE";
        private const int AA_CMND_OPEN_FROM = 3;
        private const string AA_OPER_OPEN_FROM = "OPENFROM";

        /// <summary>
        /// The authentication mode occupies bits 12-14 of the login flag word;
        /// AALOGIN_AUTH_MODE_ENCODE shifts and masks it into place.
        /// </summary>
        private const int AALOGIN_AUTH_MODE_MASK = 0x7000;
        private const int AALOGIN_AUTH_MODE_BIT_OFFSET = 12;
#endregion

#region Structs and Enums
        /// <summary>
        /// Project record passed by ref to aaApi_SelectProjectsByStruct as search criteria, and to
        /// aaApi_CreateProject2. As a struct it marshals its fields in declaration order, so that
        /// order must match the native layout. Strings go out as UTF-16 pointers.
        /// </summary>
        public struct AADMSPROJITEM
        {
            [MarshalAs(UnmanagedType.U4)]
            public uint ulFlags;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lProjectId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lEnvironmentId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lParentId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lStorageId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lManagerId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lTypeId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lWorkflowId;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lptstrName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lptstrDesc;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lManagerType;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lWorkspaceProfileId;

            /// <summary>
            /// Raw pointer to a GUID; the callers in this class leave it at IntPtr.Zero.
            /// </summary>
            public IntPtr guidVault;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lComponentClassId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lComponentInstanceId;

            [MarshalAs(UnmanagedType.U4)]
            public uint projFlagMask;

            [MarshalAs(UnmanagedType.U4)]
            public uint projFlags;

        };

        /// <summary>
        /// Input block for aaApi_CreateDocument2, filled field by field in CreateDocument. It is
        /// passed by ref, so the native side can write values back into it.
        /// </summary>
        public struct AADOCCREATE_PARAM
        {
            [MarshalAs(UnmanagedType.U4)]
            public uint ulMask;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lProjectId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lDocumentId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lFileType;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lItemType;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lApplicationId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lDepartmentId;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpctstrFileName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpctstrName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpctstrDesc;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lStorageId;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpctstrSourceFile;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpctstrVersion;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lptstrWorkingFile;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lBufferSize;

            [MarshalAs(UnmanagedType.U4)]
            public uint ulFlags;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lWorkspaceProfileId;

            /// <summary>
            /// Marshalled as a 4-byte Win32 BOOL, not a 1-byte bool.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public Boolean bLeaveOut;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lAttributeId;

            public IntPtr guidProject;

            public IntPtr guidDocument;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String pMimeType;

            [MarshalAs(UnmanagedType.U4)]
            public uint handledRelations;
        };

        /// <summary>
        /// Open request read out of a partner command in PartnerCallback. It carries the project
        /// and document ids, a checked-out value (non-zero is treated as checked out to this user),
        /// the index passed to aaApi_SetPartnerConnection, and the file name.
        /// </summary>
        public struct AAOPENDOCITEM
        {
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iProjectId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 iDocumentId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 iSetId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 iCheckedOut;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 iIdxDatasource;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String sFileName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String sDisplayName;
        };

        /// <summary>
        /// Declared as a class rather than a struct, so it is passed to aaApi_OpenDocumentsDlg2 as
        /// a pointer. A null reference goes out as a null pointer, which OpenFilesDlg sends in a
        /// captive environment.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AAOPENDLGBUTTON
        {
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 uiCommandId;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpctstrButtonText;
        };

        /// <summary>
        /// Project/document id pair of two 4-byte fields (8 bytes). It is passed by pointer to the
        /// dialog calls and read back from the unmanaged buffer in aaApi_GetDocumentIdsByGUIDs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AADOC_ITEM
        {
            [MarshalAs(UnmanagedType.I4)]
            public Int32 lProjectId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 lDocumentId;
        };

        /// <summary>
        /// Single 4-byte project id, read back from the buffer filled by
        /// aaApi_GetProjectIdsByGUIDs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AAPROJECT_ITEM
        {
            [MarshalAs(UnmanagedType.I4)]
            public Int32 lProjectId;
        };

        [StructLayout(LayoutKind.Sequential)]
        public class OPENMULTIDOC
        {
            [MarshalAs(UnmanagedType.I4)]
            public Int32 ProjectId;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 DocumentId;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String FilePath;

            [MarshalAs(UnmanagedType.Bool)]
            public Boolean ReadOnly;
        };

        public enum DataSourceType
        {
            Unknown = 0,
            ODBC = 2,
        }

        /// <summary>
        /// Although marked [Flags], the members are plain codes: 3 is STS, not NATIVE | WINDOWS.
        /// Login compares the configured value with ==, and AALOGIN_AUTH_MODE_ENCODE shifts it into
        /// bits 12-14.
        /// </summary>
        [Flags]
        public enum Authentication
        {
            AALOGIN_AUTH_MODE_UNDEFINED = 0x0,
            AALOGIN_AUTH_MODE_NATIVE = 0x1,
            AALOGIN_AUTH_MODE_WINDOWS = 0x2,
            AALOGIN_AUTH_MODE_STS = 0x3,
            AALOGIN_AUTH_MODE_OIDC = 0x4,
        }

        /// <summary>
        /// Command block the native client hands to PartnerCallback. oCmdParam points to a pointer
        /// to an AAOPENDOCITEM, so the callback dereferences it twice. iCmdParamCount must be
        /// positive for the callback to act.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AAPARTNERCOMMAND
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 iFlags;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 iCommandId;

            [MarshalAs(UnmanagedType.U4)]
            public UInt32 iCmdParam;

            public IntPtr sCmdText;

            [MarshalAs(UnmanagedType.I4)]
            public Int32 iCmdParamCount;

            public IntPtr oCmdParam;

            public IntPtr oCmdParam2;
        };

        /// <summary>
        /// Bit set of login methods: All = 1 | 2 | 4 | 8 | 16 = 31 and NoSts = 1 | 2 | 4 = 7.
        /// </summary>
        [Flags]
        public enum DmsLoginAuthFlag
        {
            ServerToken = 1,
            Native = 2,
            Windows = 4,
            Sts = 8,
            Oidc = 16,
            All = ServerToken | Native | Windows | Sts | Oidc,
            NoSts = ServerToken | Native | Windows,
        };
#endregion

        /// <summary>
        /// Native entry points bound by name from the four client libraries, all with Unicode
        /// strings. Calls into them only make sense after LoadDlls has loaded the libraries from
        /// PROJECTWISE_PATH and aaApi_Initialize has run.
        /// </summary>
        [DllImport(DMSGEN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SetModuleFlags")]
        static extern void aaApi_SetModuleFlags(UInt64 flags);

        [DllImport(DMSGEN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetModuleFlags")]
        static extern UInt64 aaApi_GetModuleFlags();

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_Login")]
        public static extern bool aaApi_Login(Int32 pDSType, String pStrDataSource, String pStrUsername, String pStrPassword, String pStrSchema);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_RetrieveSecurityToken")]
        static extern bool aaApi_RetrieveSecurityToken(string lptstrDataSource, bool displayUI, out String delegatedSecurityToken, out String userName);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_LoginWithSecurityToken")]
        static extern bool aaApi_LoginWithSecurityToken(string dataSource, string securityToken, bool asAdmin, string hostname, Int64[] productIds);

        // <summary>
        // The `aaApi_Free` function frees a pointer returned by a prior GORANNY 3.0 API call. Some
        // functions return pointers to static or automatic data; these data cannot be freed.
        // </summary>
        // <param name = "ptr">a pointer (may be NULL)
        // </param>
        // <returns> TRUE if the given pointer is <c>PR_NULL</c>, or no error occurs
        // </returns>
        [DllImport(DMSGEN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_Free")]
        static extern bool aaApi_Free(IntPtr ptr);

        /// <summary>
        /// Returns true on success. GetDataSources stores the result in PROJECTWISE_INITALIZED and
        /// Initialize stores it in m_bInitialized.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_Initialize")]
        static extern bool aaApi_Initialize(uint module);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_Uninitialize")]
        static extern void aaApi_Uninitialize();

        /// <summary>
        /// pStrDataSource is in/out: Login pre-fills it and, on IDOK, reads back the chosen data
        /// source. pDSLength must not exceed the builder's capacity, which is 256 in Login.
        /// </summary>
        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_LoginDlgExt")]
        static extern int aaApi_LoginDlgExt(IntPtr pWndParent, String pStrTitle, uint pFlags, StringBuilder pStrDataSource, int pDSLength, String pStrUsername, String pStrPassword, String pStrSchema);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_IsPartnerCallbackSet")]
        static extern bool aaApi_IsPartnerCallbackSet();

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_StartPartnerMode")]
        static extern bool aaApi_StartPartnerMode();

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_CallPartnerStartUp")]
        static extern bool aaApi_CallPartnerStartUp();

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_RefreshDatasourceList")]
        static extern bool aaApi_RefreshDatasourceList();

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_CreateDocument2")]
        static extern bool aaApi_CreateDocument2(ref AADOCCREATE_PARAM lpParam);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_FreeDocument")]
        static extern bool aaApi_FreeDocument(Int32 pProjectId, Int32 pDocumentId, Int32 pUserId);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_FreeDocumentLeaveCopy")]
        static extern bool aaApi_FreeDocumentLeaveCopy(Int32 pProjectId, Int32 pDocumentId, Int32 pUserId);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetUserNumericSetting")]
        static extern Int32 aaApi_GetUserNumericSetting(Int32 param);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SelectStoragesForProject")]
        static extern Int32 aaApi_SelectStoragesForProject(Int32 projectId);

        /// <summary>
        /// The Select* calls return a count, or -1 on error. Callers here read the selected entries
        /// by index with aaApi_GetDocumentId, aaApi_GetProjectId or aaApi_GetStorageId right after
        /// the select.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SelectProjectsByStruct")]
        static extern Int32 aaApi_SelectProjectsByStruct(Int32 pProjectId, ref AADMSPROJITEM lpCriteria);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SelectDatasources")]
        static extern Int32 aaApi_SelectDatasources();

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SelectDocumentsByNameProp")]
        static extern Int32 aaApi_SelectDocumentsByNameProp(Int32 pProjectId, String pStrFileName, String pStrName, String pStrDesc, String pStrVersion);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SelectDocumentsByProjectId")]
        static extern Int32 aaApi_SelectDocumentsByProjectId(Int32 pProjectId);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDocumentId")]
        static extern Int32 aaApi_GetDocumentId(Int32 pIndex);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetProjectId")]
        static extern Int32 aaApi_GetProjectId(Int32 pIndex);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetProjectIdByNamePath")]
        static extern Int32 aaApi_GetProjectIdByNamePath(String pProjectName);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetFExtensionApplication")]
        static extern Int32 aaApi_GetFExtensionApplication(String pStrExtension);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetStorageId")]
        static extern Int32 aaApi_GetStorageId(Int32 pIndex);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetCurrentUserId")]
        static extern Int32 aaApi_GetCurrentUserId();

        /// <summary>
        /// Returns a pointer to a native UTF-16 string. GetDMSDocuments reads it with
        /// Marshal.PtrToStringUni.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDocumentStringProperty")]
        static extern IntPtr aaApi_GetDocumentStringProperty(Int32 lPropertyId, Int32 lIndex);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetActiveDatasource")]
        static extern IntPtr aaApi_GetActiveDatasource();

        /// <summary>
        /// Returns a handle. Activate counts activation as successful only when this handle equals
        /// the one it passed in.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_ActivateDatasourceByHandle")]
        static extern IntPtr aaApi_ActivateDatasourceByHandle(IntPtr pDataSource);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_LogoutByHandle")]
        static extern bool aaApi_LogoutByHandle(IntPtr pActiveDataSourceHandle);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_RefreshDocumentServerCopy")]
        static extern bool aaApi_RefreshDocumentServerCopy(Int32 pProjectId, Int32 pDocumentId);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_CheckInDocumentLeaveCopy")]
        static extern bool aaApi_CheckInDocumentLeaveCopy(Int32 pProjectId, Int32 pDocumentId);

        /// <summary>
        /// Writes at most nameSize characters into the builder. PartnerCallback passes MAX_PATH
        /// with a builder of that capacity.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDatasourceNameByHandle")]
        static extern bool aaApi_GetDatasourceNameByHandle(IntPtr dataSource, StringBuilder dataSourceName, int nameSize);

        [DllImport(DMACTRL_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SetIntegratedAppClassName")]
        static extern void aaApi_SetIntegratedAppClassName(String pIntegratedAppClassName);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SetAttributeSheetModality")]
        static extern bool aaApi_SetAttributeSheetModality(bool pModalWindow);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_AttributeSheetModifyDocument")]
        static extern Int32 aaApi_AttributeSheetModifyDocument(Int32 pProjectId, Int32 pDocumentId, Int32 pAttributeId);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SetPartnerConnection")]
        static extern Int32 aaApi_SetPartnerConnection(Int32 pDxDataSource);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_ModifyDocumentDlg2")]
        static extern Int32 aaApi_ModifyDocumentDlg2(IntPtr pWndParent, String pStrTitle, uint pFlags, Int32 pCount, AADOC_ITEM pDocuments);

        [DllImport(DMSGEN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetLastErrorMessage")]
        static extern IntPtr aaApi_GetLastErrorMessage();

        [DllImport(DMSGEN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetLastErrorDetail")]
        static extern IntPtr aaApi_GetLastErrorDetail();

        [DllImport(DMSGEN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetLastErrorId")]
        static extern Int32 aaApi_GetLastErrorId();

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDatasourceServerAddress2")]
        static extern IntPtr aaApi_GetDatasourceServerAddress2(Int32 pIndex);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDatasourceName")]
        static extern IntPtr aaApi_GetDatasourceName(Int32 pIndex);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDatasourceByName")]
        static extern Int32 aaApi_GetDatasourceByName(String pStrName);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_Logout")]
        static extern bool aaApi_Logout(string pStrDSource);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_CreateProject2")]
        static extern bool aaApi_CreateProject2(ref AADMSPROJITEM lpProject, Int32 lAccFromProject);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_DocumentPropertyDlg")]
        static extern Int32 aaApi_DocumentPropertyDlg(IntPtr pWndParent, String pStrTitle, Int32 pCount, AADOC_ITEM pDocuments);

        /// <summary>
        /// Project and document ids are in/out: SaveAsDlg seeds the project id and reads back both
        /// ids. The chosen local path is written into lptstrFilePath, up to lPathLength characters.
        /// </summary>
        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SaveDocumentDlg2")]
        static extern Int32 aaApi_SaveDocumentDlg2(IntPtr hWndParent, String lpctstrTitle, uint ulFlags, ref Int32 lpProjectId, ref Int32 lpDocumentId, String lpctstrSeedFile, String lpctstrName, String lpctstrDescription, String lpctstrFileName, String lpctstrFormat, IntPtr fnCallback, IntPtr aaCallbackParam, StringBuilder lptstrFilePath, Int32 lPathLength);

        /// <summary>
        /// On IDOK the three out pointers reference native int arrays. OpenFilesDlg uses the value
        /// returned through lFileNameLength as their entry count, copies the arrays and then
        /// releases each with aaApi_Free.
        /// </summary>
        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_OpenDocumentsDlg2")]
        static extern Int32 aaApi_OpenDocumentsDlg2(IntPtr hWndParent, String lpctstrTitle, uint ulFlags, Int32 lApplicationId, Int32 lStartingProjectId, out IntPtr lplProjectId, out IntPtr lplDocumentId, out IntPtr lplSetId, out Int32 lFileNameLength, ref Boolean lpbReadOnly, AAOPENDLGBUTTON lpobButton);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_CreateProject")]
        static extern bool aaApi_CreateProject(out Int32 plProjectId, Int32 lParentId, Int32 lStorageId, Int32 lManagerId, Int32 lType, Int32 lWorkFlowId, Int32 lWorkspaceProfileId, Int32 lAccFromProject, String lpctstrName, String lpctstrDesc);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_DocumentCheckInActionDlg2")]
        static extern Int32 aaApi_DocumentCheckInActionDlg2(IntPtr pWndParent, String pStrTitle, uint pFlags, uint pCheckinFlags, AADOC_ITEM pDocuments, Int32 pDocumentCount, ref Boolean pNewVersion, StringBuilder pComment, Int32 pCommentLength);

        /// <summary>
        /// lplProjectId is in/out: the starting project goes in and the selected project comes
        /// back.
        /// </summary>
        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SelectProjectDlg2")]
        static extern Int32 aaApi_SelectProjectDlg2(IntPtr hWndParent, String lpctstrTitle, String lpctstrRootText, uint ulFlags, IntPtr hIcon, ref Int32 lplProjectId);

        /// <summary>
        /// Writes the local file path into lptstrFileName. lpctstrWorkdir may be null, as several
        /// callers here pass.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_CheckOutDocument")]
        static extern Boolean aaApi_CheckOutDocument(Int32 lProjectNo, Int32 lDocumentId, String lpctstrWorkdir, StringBuilder lptstrFileName, Int32 lBufferSize);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_IsDocumentCheckedOutToMe")]
        static extern Boolean aaApi_IsDocumentCheckedOutToMe(Int32 lProjectId, Int32 lDocumentId, out Boolean bIsOutToMe);

        /// <summary>
        /// ulFlags selects the fetch kind; CHECKOUT or COPYOUT are used here. The local path is
        /// written into lptstrFileName, and OpenFile inspects that buffer even after a failure to
        /// choose which error to show.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_FetchDocumentFromServer")]
        static extern Boolean aaApi_FetchDocumentFromServer(uint ulFlags, Int32 lProjectId, Int32 lDocumentId, String lpctstrWorkdir, StringBuilder lptstrFileName, Int32 lBufferSize);

        [DllImport(DMAWIN_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_SetAttributeSheetDocuments")]
        static extern Int32 aaApi_SetAttributeSheetDocuments(Int32 pDocumentCount, IntPtr pProjectIds, IntPtr pDocumentIds, IntPtr pAttrSheetIds, Int32 pActiveDocIdx);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDocGuidsFromFileName")]
        static extern Int32 aaApi_GetDocGuidsFromFileName(out IntPtr fileGuids, out Int32 nbGuids, String pFileName);

        /// <summary>
        /// Callers pass empty strings for the mime type and both revisions, and act on
        /// pLocallyModified.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_IsLocalCopyUpToDate")]
        static extern bool aaApi_IsLocalCopyUpToDate(String fileName, String mimeType, String localRevision, String serverRevision, out Int32 pResult, out Boolean pLocallyModified);

        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_ChklSetGetDocGuidFromFileName")]
        static extern bool aaApi_ChklSetGetDocGuidFromFileName(String pFileName, out IntPtr pDocGuid);

        /// <summary>
        /// Used by CheckIn to compare the server's file size with the local file's size.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDocumentFileSize64")]
        static extern bool aaApi_GetDocumentFileSize64(Int32 pProjectId, Int32 pDocumentId, out UInt64 pFileSize);

        /// <summary>
        /// Reads one entry, by index, of the list loaded by aaApi_SelectDatasources.
        /// </summary>
        [DllImport(DMSCLI_FILENAME, CharSet = CharSet.Unicode, EntryPoint = "aaApi_GetDatasourceFullName")]
        static extern IntPtr aaApi_GetDatasourceFullName(Int32 index);

        /// <summary>
        /// Serializes the Load* methods and CleanUp, so two threads cannot load or free the same
        /// library handle at the same time.
        /// </summary>
        static object DLL_LOADER_SYNCROOT = new object();
        /// <summary>
        /// Held around the main body of PartnerCallback, so partner commands are handled one at a
        /// time.
        /// </summary>
        static object PROCESS_CALLBACK_SYNCROOT = new object();

        /// <summary>
        /// Module handles returned when loading each library; IntPtr.Zero means not loaded. The
        /// DMAWIN and DMSCLI handles are also given to GetProcAddress to resolve the functions that
        /// have no DllImport declaration.
        /// </summary>
        private static IntPtr DMAWIN_DLL = IntPtr.Zero;
        private static IntPtr DMSGEN_DLL = IntPtr.Zero;
        private static IntPtr DMSCLI_DLL = IntPtr.Zero;
        private static IntPtr DMACTRL_DLL = IntPtr.Zero;

        /// <summary>
        /// Reference to the delegate last registered through aaApi_SetPartnerCallback.
        /// </summary>
        private static HandlerPartnerCallBack s_oPartnerCallBack = null;

        /// <summary>
        /// The functions below are bound at run time with GetProcAddress and
        /// Marshal.GetDelegateForFunctionPointer instead of DllImport. Each delegate is resolved on
        /// first use and cached in the static field that follows its type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetProjectNamePathHandler(Int32 pProjectId, bool pUseDesc, char pSeparator, IntPtr pStrBuffer, int pBufferSize);

        private static AAApi_GetProjectNamePathHandler s_oAAApi_GetProjectNamePath = null;

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate HandlerPartnerCallBack AAApi_SetPartnerCallbackHandler(HandlerPartnerCallBack pPartnerCallback);

        private static AAApi_SetPartnerCallbackHandler s_oAAApi_SetPartnerCallback = null;

        /// <summary>
        /// pDocIds is an unmanaged buffer that the native side fills with AADOC_ITEM entries.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetDocumentIdsByGUIDsHandler(
            Int32 lItemCount, Guid[] pDocGuids, IntPtr pDocIds);

        private static AAApi_GetDocumentIdsByGUIDsHandler s_oAAApi_GetDocumentIdsByGUIDs = null;

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetProjectIdsByGUIDsHandler(
            Int32 lItemCount, Guid[] pProjectGuids, IntPtr pProjectIds);

        private static AAApi_GetProjectIdsByGUIDsHandler s_oAAApi_GetProjectIdsByGUIDs = null;

        /// <summary>
        /// Shape of the partner callback. The AAPARTNERCOMMAND class parameter is marshalled from
        /// the pointer the native caller passes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int HandlerPartnerCallBack(AAPARTNERCOMMAND pPartnerCommand);

        /// <summary>
        /// Used only to show error messages. _inputManager is passed on to every
        /// DMSProjectWiseDocument this class creates.
        /// </summary>
        private readonly IShowMessage _messageManager;
        private readonly InputManager _inputManager;

#region aapi functions
        /// <summary>
        /// Resolves the native setter from DMAWIN_DLL on first use. It does not call LoadDMAWIN
        /// itself, so it depends on LoadDlls having run; Initialize does that before the thread
        /// that leads here starts. Returns whatever the native setter returns.
        /// </summary>
        private static HandlerPartnerCallBack aaApi_SetPartnerCallback(HandlerPartnerCallBack pPartnerCallback)
        {
            if (s_oAAApi_SetPartnerCallback == null)
            {
                s_oAAApi_SetPartnerCallback = Marshal.GetDelegateForFunctionPointer(Kernel32.GetProcAddress(DMAWIN_DLL, "aaApi_SetPartnerCallback"),
                    typeof(AAApi_SetPartnerCallbackHandler)) as AAApi_SetPartnerCallbackHandler;
            }

            // Keep the callback alive while the native side holds it
            s_oPartnerCallBack = pPartnerCallback;
            return s_oAAApi_SetPartnerCallback(pPartnerCallback);
        }

        /// <summary>
        /// Reads a project's folder path into the 1040-byte unmanaged buffer, then shortens it so
        /// the server part, the path and the file name together fit in MAX_PATH.
        /// pServerAndFileLength normally comes from GetServerFileFilenameLength. Returns the native
        /// result, or false when DMSCLI cannot be loaded or an exception occurs. The buffer is
        /// freed in every case.
        /// </summary>
        private static Boolean aaApi_GetProjectNamePath(Int32 pProjectId, Boolean pUseDesc, Char pSeparator, out String pStrBuffer, Int32 pServerAndFileLength)
        {
            pStrBuffer = null;
            IntPtr buffer = IntPtr.Zero;
            try
            {
                if (LoadDMSCLI())
                {
                    if (s_oAAApi_GetProjectNamePath == null)
                    {
                        s_oAAApi_GetProjectNamePath = Marshal.GetDelegateForFunctionPointer(Kernel32.GetProcAddress(DMSCLI_DLL, "aaApi_GetProjectNamePath"),
                            typeof(AAApi_GetProjectNamePathHandler)) as AAApi_GetProjectNamePathHandler;
                    }

                    buffer = Marshal.AllocHGlobal(MAX_PATH_LONG * sizeof(char));
                    Boolean bResult = s_oAAApi_GetProjectNamePath(pProjectId, pUseDesc, pSeparator, buffer, MAX_PATH_LONG);
                    // On Windows, PtrToStringAuto reads UTF-16, matching the char-sized buffer.
                    pStrBuffer = Marshal.PtrToStringAuto(buffer);

                    // Shorten the project path so that server, path and file name fit within MAX_PATH
                    if (!String.IsNullOrEmpty(pStrBuffer) && pStrBuffer.Length > MAX_PATH - pServerAndFileLength - 4)
                    {
                        // Worked example: with pServerAndFileLength 28 the limit is 260 - 28 - 4 =
                        // 228 characters, and any longer path is cut back. If the server and file
                        // part alone exceeds 260, no project path can fit and an empty string is
                        // returned.
                        if (MAX_PATH - pServerAndFileLength < 0)
                        {
                            pStrBuffer = String.Empty;
                        }
                        else
                        {
                            // Keeps the last folder and drops trailing segments from its parent
                            // until parent plus last folder fits. With limit 228 and last folder
                            // "Drawings" (8 chars), the parent may have at most 220 characters.
                            // The cut is marked with "\_\", e.g. "Root\A\B\C\Drawings" can become
                            // "Root\A\_\Drawings".
                            String sLastFolder = Path.GetFileName(pStrBuffer);
                            pStrBuffer = Path.GetDirectoryName(pStrBuffer);
                            while (pStrBuffer.Length > 0 && pStrBuffer.Length > MAX_PATH - pServerAndFileLength - 4 - sLastFolder.Length)
                            {
                                pStrBuffer = Path.GetDirectoryName(pStrBuffer);
                            }

                            pStrBuffer = pStrBuffer + "\\_\\" + sLastFolder;
                        }
                    }

                    return bResult;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetProjectNamePath");
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves document GUIDs to project/document id pairs through a late-bound function. The
        /// unmanaged buffer is sized for pItemCount + 10 entries; for one GUID that is 11 entries
        /// of 8 bytes, 88 bytes. Returns true only when the native call succeeded and the array was
        /// filled. OpenFileDMSDocument calls it with a single GUID.
        /// </summary>
        private static Boolean aaApi_GetDocumentIdsByGUIDs(Int32 pItemCount, Guid[] pDocGuids, out AADOC_ITEM[] pDocIds)
        {
            pDocIds = null;
            try
            {
                if (LoadDMSCLI())
                {
                    if (s_oAAApi_GetDocumentIdsByGUIDs == null)
                    {
                        s_oAAApi_GetDocumentIdsByGUIDs = Marshal.GetDelegateForFunctionPointer(Kernel32.GetProcAddress(DMSCLI_DLL, "aaApi_GetDocumentIdsByGUIDs"),
                            typeof(AAApi_GetDocumentIdsByGUIDsHandler)) as AAApi_GetDocumentIdsByGUIDsHandler;
                    }

                    IntPtr buffer = Marshal.AllocHGlobal((pItemCount + 10) * Marshal.SizeOf(typeof(AADOC_ITEM)));
                    if (s_oAAApi_GetDocumentIdsByGUIDs(pItemCount, pDocGuids, buffer))
                    {
                        pDocIds = new AADOC_ITEM[pItemCount];
                        for (int i = 0; i < pItemCount; i++)
                        {
                            pDocIds[i] = new AADOC_ITEM();
                            Marshal.PtrToStructure(buffer, pDocIds[i]);
                        }
                    }
                    Marshal.FreeHGlobal(buffer);
                    return pDocIds != null;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDocumentIdsByGUIDs");
            }

            return false;
        }

        /// <summary>
        /// Same pattern as aaApi_GetDocumentIdsByGUIDs, but for project GUIDs. AAPROJECT_ITEM is 4
        /// bytes, so one GUID gets a 44-byte buffer. Callers read pProjectIds, which is non-null
        /// only when the native lookup succeeded.
        /// </summary>
        private static Boolean aaApi_GetProjectIdsByGUIDs(Int32 pItemCount, Guid[] pProjectGuids, out AAPROJECT_ITEM[] pProjectIds)
        {
            pProjectIds = null;
            try
            {
                if (LoadDMSCLI())
                {
                    if (s_oAAApi_GetProjectIdsByGUIDs == null)
                    {
                        s_oAAApi_GetProjectIdsByGUIDs = Marshal.GetDelegateForFunctionPointer(Kernel32.GetProcAddress(DMSCLI_DLL, "aaApi_GetProjectIdsByGUIDs"),
                            typeof(AAApi_GetProjectIdsByGUIDsHandler)) as AAApi_GetProjectIdsByGUIDsHandler;
                    }

                    IntPtr buffer = Marshal.AllocHGlobal((pItemCount + 10) * Marshal.SizeOf(typeof(AAPROJECT_ITEM)));
                    if (s_oAAApi_GetProjectIdsByGUIDs(pItemCount, pProjectGuids, buffer))
                    {
                        pProjectIds = new AAPROJECT_ITEM[pItemCount];
                        for (int i = 0; i < pItemCount; i++)
                        {
                            pProjectIds[i] = new AAPROJECT_ITEM();
                            Marshal.PtrToStructure(buffer, pProjectIds[i]);
                        }
                    }
                    Marshal.FreeHGlobal(buffer);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetProjectIdsByGUIDs");
            }

            return false;
        }
#endregion

        /// <summary>
        /// True once this instance's aaApi_Initialize call has succeeded. It gates loading in
        /// Initialize, re-initialization in Login and the aaApi_Uninitialize call.
        /// </summary>
        private bool m_bInitialized = false;
        /// <summary>
        /// Set in Login(): a login is silent when the config supplies everything the chosen mode
        /// needs. It adds bit 0x20 to the login dialog flags.
        /// </summary>
        private bool m_bSilentLogin = false;
        /// <summary>
        /// Read after login from AADMS_PAR_DOC_CAPTIVE_ENVIRONMENT and true only when that setting
        /// equals 1. When true, the open dialog gets no extra open-from-disk button.
        /// </summary>
        private bool m_bUseCaptiveEnv = false;

        /// <summary>
        /// Handle of the data source this instance logged in to. Activate re-selects it and
        /// LogoutInternal logs it out. It is zero until a login succeeds.
        /// </summary>
        private IntPtr m_oActiveDataSourcePtr = IntPtr.Zero;
        /// <summary>
        /// Data-source name from the login dialog or a partner command. It is exposed as SourcePath
        /// and its length feeds GetServerFileFilenameLength.
        /// </summary>
        private String m_sDataSource = null;
        private String m_sLoginName = null;
        private String m_sPassword = null;
        private String m_sScheme = null;

        /// <summary>
        /// Background thread started at most once by Initialize. Login joins it, for up to 30
        /// seconds, before showing the login dialog.
        /// </summary>
        private Thread m_oInitializeThread = null;

        /// <summary>
        /// Static, so GetDMSDocumentByName retries a failed selection only once per process, not
        /// once per call.
        /// </summary>
        private static bool _retryOnce = false;
        /// <summary>
        /// Extra data-source handles that became active through partner commands; LogoutInternal
        /// logs them out. Access is guarded by locking the list itself.
        /// </summary>
        private List<IntPtr> m_oDataSourceList = new List<IntPtr>();

#region DLL Loader Functions

        /// <summary>
        /// Loads dmscli.dll from PROJECTWISE_PATH once and caches the handle. Returns true when a
        /// handle is set. Returns false when the path is null and nothing was loaded, or when
        /// LoadLibraryChecked throws, in which case the error is reported. The other three loaders
        /// follow the same pattern.
        /// </summary>
        private static bool LoadDMSCLI()
        {
            try
            {
                lock (DLL_LOADER_SYNCROOT)
                {
                    if (PROJECTWISE_PATH != null && DMSCLI_DLL == IntPtr.Zero)
                    {
                        DMSCLI_DLL = Kernel32.LoadLibraryChecked(Path.Combine(PROJECTWISE_PATH, DMSCLI_FILENAME));
                    }

                    return DMSCLI_DLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
                return false;
            }
        }

        private static bool LoadDMAWIN()
        {
            try
            {
                lock (DLL_LOADER_SYNCROOT)
                {
                    if (PROJECTWISE_PATH != null && DMAWIN_DLL == IntPtr.Zero)
                    {
                        DMAWIN_DLL = Kernel32.LoadLibraryChecked(Path.Combine(PROJECTWISE_PATH, DMAWIN_FILENAME));
                    }

                    return DMAWIN_DLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
                return false;
            }
        }

        private static bool LoadDMSGEN()
        {
            try
            {
                lock (DLL_LOADER_SYNCROOT)
                {
                    if (PROJECTWISE_PATH != null && DMSGEN_DLL == IntPtr.Zero)
                    {
                        DMSGEN_DLL = Kernel32.LoadLibraryChecked(Path.Combine(PROJECTWISE_PATH, DMSGEN_FILENAME));
                    }

                    return DMSGEN_DLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
            }
            return false;
        }

        private static bool LoadDMACTRL()
        {
            try
            {
                lock (DLL_LOADER_SYNCROOT)
                {
                    if (PROJECTWISE_PATH != null && DMACTRL_DLL == IntPtr.Zero)
                    {
                        DMACTRL_DLL = Kernel32.LoadLibraryChecked(Path.Combine(PROJECTWISE_PATH, DMACTRL_FILENAME));
                    }

                    return DMACTRL_DLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
                return false;
            }
        }
        /// <summary>
        /// Loads all four libraries. The results are ignored, and GetDataSources and Initialize go
        /// on to aaApi_Initialize either way.
        /// </summary>
        private static void LoadDlls()
        {
            LoadDMSCLI();
            LoadDMACTRL();
            LoadDMAWIN();
            LoadDMSGEN();
        }
#endregion

        /// <summary>
        /// Stores the message and input services. No native call happens until Initialize.
        /// </summary>
        public DMSProjectWise(IShowMessage messageManager, InputManager inputManager)
        {
            _inputManager = inputManager;
            _messageManager = messageManager;
        }

        /// <summary>
        /// Lists data-source full names for a factory without needing an instance. It records the
        /// static path if unset, loads the libraries, initializes the client once and reads each
        /// entry of the selected data-source list. Null or empty names are skipped and the rest are
        /// sorted. Any exception is swallowed and whatever was collected is returned; a null
        /// factory gives an empty array.
        /// </summary>
        public static String[] GetDataSources(DMSProjectWiseFactory pDMSFactory, IShowMessage messageManager)
        {
            List<String> lDataSources = new List<String>();

            if (pDMSFactory != null)
            {
                try
                {
                    if (PROJECTWISE_PATH == null)
                    {
                        InitializePath(pDMSFactory);
                    }

                    LoadDlls();

                    if (!PROJECTWISE_INITALIZED)
                    {
                        PROJECTWISE_INITALIZED = aaApi_Initialize(AAMODULE_IDESKTOP);
                    }

                    if (PROJECTWISE_INITALIZED)
                    {
                        Int32 count = aaApi_SelectDatasources();
                        // -1 means the selection failed. The error is logged, and because count is
                        // negative the loop below does not run.
                        if (count == -1)
                        {
                            PDFUtil.Report.Err(GetErrorMessage());
                        }

                        for (int i = 0; i < count; i++)
                        {
                            String sFullName = Marshal.PtrToStringUni(aaApi_GetDatasourceFullName(i));
                            if (!String.IsNullOrEmpty(sFullName))
                            {
                                lDataSources.Add(sFullName);
                            }
                        }
                    }

                    lDataSources.Sort();
                }
                catch
                { }
            }

            return lDataSources.ToArray();
        }

        /// <summary>
        /// Frees the four libraries and forgets the install path and key, so a later InitializePath
        /// or Initialize records the path afresh. Handles return to IntPtr.Zero so the Load*
        /// methods will load again. Does nothing when no path is recorded.
        /// </summary>
        private void CleanUp()
        {
            try
            {
                if (PROJECTWISE_PATH != null)
                {
                    lock (DLL_LOADER_SYNCROOT)
                    {
                        if (DMSCLI_DLL != IntPtr.Zero)
                        {
                            Kernel32.FreeLibrary(DMSCLI_DLL);
                            DMSCLI_DLL = IntPtr.Zero;
                        }

                        if (DMAWIN_DLL != IntPtr.Zero)
                        {
                            Kernel32.FreeLibrary(DMAWIN_DLL);
                            DMAWIN_DLL = IntPtr.Zero;
                        }

                        if (DMSGEN_DLL != IntPtr.Zero)
                        {
                            Kernel32.FreeLibrary(DMSGEN_DLL);
                            DMSGEN_DLL = IntPtr.Zero;
                        }

                        if (DMACTRL_DLL != IntPtr.Zero)
                        {
                            Kernel32.FreeLibrary(DMACTRL_DLL);
                            DMACTRL_DLL = IntPtr.Zero;
                        }

                        PROJECTWISE_PATH_REG_KEY = string.Empty;
                        PROJECTWISE_PATH = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error freeing dlls");
            }
        }

        /// <summary>
        /// Detects a newer client install from the registry. It reads the Version string of the
        /// subkey, takes the number before the first dot, and returns REG_PROJECTWISE_V2023 only
        /// when that number is exactly 23 and the root key's Path plus "bin" holds dmscli.dll.
        /// Example: "23.00.03" gives 23 and the key; "24.1" passes the &gt;= 23 test but gets no
        /// key. A missing key, a version without a dot or a non-numeric major part yields an empty
        /// string.
        /// </summary>
        private static string GetDMSRegKeyVer2023AndAfter()
        {
            try
            {
                var registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\ProjectWise");
                if (registryKey == null)
                    return String.Empty;                                       //force to use PW 10

                var subKey = registryKey.OpenSubKey("ProjectWise Explorer");
                if (subKey == null)
                {
                    registryKey.Close();
                    return String.Empty;                                       //force to use PW 10
                }


                var projectWiseVer = subKey.GetValue("Version") as string;
                subKey.Close();

                String regKey = String.Empty;
                var index = projectWiseVer?.IndexOf(".") ?? -1;
                if (index >= 0)
                {
                    projectWiseVer = projectWiseVer.Substring(0, index);

                    var projectWiseVerNumber = int.Parse(projectWiseVer);
                    if (projectWiseVerNumber >= 23)
                    {
                        string projectWisePath = registryKey.GetValue("Path") as string;

                        if (!string.IsNullOrEmpty(projectWisePath))
                        {
                            projectWisePath = Path.Combine(projectWisePath, "bin");
                            if (File.Exists(Path.Combine(projectWisePath, DMSCLI_FILENAME)))
                            {
                                if (projectWiseVerNumber == 23)
                                    regKey = REG_PROJECTWISE_V2023;
                            }
                        }
                    }
                }

                registryKey.Close();
                return regKey;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the keys of usable installs. REG_PROJECTWISE_V10 is added when a subkey named
        /// exactly "10.00" has a Path whose "bin" folder holds dmscli.dll, followed by the key from
        /// GetDMSRegKeyVer2023AndAfter when it returns one. The list holds zero, one or two
        /// entries. Registry errors in the first part are swallowed.
        /// </summary>
        public static List<String> GetDMSRegKeys()
        {
            String path = null;
            List<String> regKeys = new List<String>();
            List<String> checkKeyExists = new List<String>();

            try
            {
                var localMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\ProjectWise");
                if (localMachine != null)
                {
                    // Sorted copy of the subkey names, of which only the exact name "10.00" is
                    // kept.
                    List<String> regKeysTest = new List<String>(localMachine.GetSubKeyNames());
                    regKeysTest.Sort();
                    foreach (String regkey in regKeysTest)
                    {
                        if (regkey == ("10.00"))
                        {
                            checkKeyExists.Add(regkey);
                        }
                    }

                    foreach (String regKeyTest in checkKeyExists)
                    {
                        var subKey = localMachine.OpenSubKey(regKeyTest);
                        if (subKey != null)
                        {
                            path = subKey.GetValue("Path") as String;
                            if (path != null)
                            {
                                path = Path.Combine(path, "bin");
                            }

                            subKey.Close();
                        }

                        if (!String.IsNullOrEmpty(path) && File.Exists(Path.Combine(path, DMSCLI_FILENAME)))
                        {
                            if (regKeyTest == ("10.00"))
                            {
                                regKeys.Add(REG_PROJECTWISE_V10);
                            }
                        }
                    }
                    localMachine.Close();
                }
            }
            catch
            { }

            String v2023SupportedRegKey = GetDMSRegKeyVer2023AndAfter();
            if (!String.IsNullOrEmpty(v2023SupportedRegKey))
                regKeys.Add(v2023SupportedRegKey);

            return regKeys;
        }

        /// <summary>
        /// Static counterpart of the path logic in Initialize, used by GetDataSources. Any factory
        /// key other than REG_PROJECTWISE_V2023 reads Path from the "10.00" subkey; the newer key,
        /// or a missing subkey, reads Path from the root key. The first call records path and key
        /// and returns. A later call with a different path throws the only-one-version error.
        /// </summary>
        private static void InitializePath(DMSProjectWiseFactory dmsProjectWiseFactory)
        {
            var localMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\ProjectWise");
            if (localMachine != null && dmsProjectWiseFactory != null)
            {
                RegistryKey subKey = null;
                if (dmsProjectWiseFactory.RegKey != REG_PROJECTWISE_V2023)
                {
                    subKey = localMachine.OpenSubKey("10.00");
                }

                String path = null;
                if (subKey != null)
                {
                    // GetValue returns object. A missing Path value makes Path.Combine throw
                    // ArgumentNullException, which propagates to the caller.
                    path = Path.Combine((String)subKey.GetValue("Path"), "bin");
                    subKey.Close();
                }
                else
                {
                    path = Path.Combine((String)localMachine.GetValue("Path"), "bin");
                }
                localMachine.Close();

                if (PROJECTWISE_PATH == null && !String.IsNullOrEmpty(path))
                {
                    // First time setting this static path, store a static copy of the key that contains the path.
                    // This is done so that we can notice if Revu ever tries to load from a different version of
                    // ProjectWise compared to what was setup initially, but we can't handle this here since we just
                    // initialize the path and have no knowledge about to plugins or drivers or even where subsequent
                    // initialize calls may come from.
                    PROJECTWISE_PATH = path;
                    PROJECTWISE_PATH_REG_KEY = dmsProjectWiseFactory.RegKey;
                    return;
                }

                // Reached when a path is already recorded. The same path, compared ignoring case,
                // is accepted without change.
                if (!PROJECTWISE_PATH.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new Exception(CoreLoc.Translated.StrErrOnlyOneProjectWiseVersionCanBeUsed);
                }
            }
        }

        /// <summary>
        /// Prepares this instance. It records or checks the install path as InitializePath does,
        /// verifies dmscli.dll exists there, loads the libraries, initializes the client and starts
        /// the one-off setup thread. DMSState moves to initializing and ends as initialized or
        /// error according to m_bInitialized; path problems set error and throw. An exception in
        /// the load step is reported and leaves m_bInitialized false.
        /// </summary>
        public override void Initialize(ADMSConfig dmsItem)
        {
            base.Initialize(dmsItem);
            var localMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Bentley\\ProjectWise");
            if (localMachine != null)
            {
                RegistryKey subKey = null;
                if (m_oDMSConfig.DMSFactory.RegKey != REG_PROJECTWISE_V2023)
                {
                    subKey = localMachine.OpenSubKey("10.00");
                }

                String path = null;
                if (subKey != null)
                {
                    path = Path.Combine((String)subKey.GetValue("Path"), "bin");
                    subKey.Close();
                }
                else
                {
                    path = Path.Combine((String)localMachine.GetValue("Path"), "bin");
                }
                localMachine.Close();


                if (PROJECTWISE_PATH == null && !String.IsNullOrEmpty(path))
                {
                    // First time setting this static path, store a static copy of the key that contains the path.
                    // This is done so that we can notice if Revu ever tries to load from a different version of
                    // ProjectWise compared to what was setup initially, but we can't handle this here since we just
                    // initialize the path and have no knowledge about to plugins or drivers or even where subsequent
                    // initialize calls may come from.
                    PROJECTWISE_PATH = path;
                    PROJECTWISE_PATH_REG_KEY = m_oDMSConfig.DMSFactory.RegKey;
                }
                else if (!PROJECTWISE_PATH.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    DMSState = DMSState.error;
                    throw new Exception(CoreLoc.Translated.StrErrOnlyOneProjectWiseVersionCanBeUsed);
                }
            }

            // Checks the recorded path, which may have been set by an earlier instance or by
            // GetDataSources rather than by this call.
            if (String.IsNullOrEmpty(PROJECTWISE_PATH) || !File.Exists(Path.Combine(PROJECTWISE_PATH, DMSCLI_FILENAME)))
            {
                DMSState = DMSState.error;
                throw new Exception(CoreLoc.Translated.StrErrProjectWiseV10NotFound);
            }

            try
            {
                DMSState = DMSState.initializing;

                // Only the first successful call on an instance loads and initializes. Later calls
                // skip straight to setting DMSState.
                if (!m_bInitialized)
                {
                    LoadDlls();

                    m_bInitialized = aaApi_Initialize(AAMODULE_IDESKTOP);

                    if (m_bInitialized)
                    {
                        // The thread starts at most once per instance and only after
                        // initialization succeeded. Login treats a null thread as a timeout, so
                        // Login cannot succeed on an instance whose initialization never
                        // succeeded.
                        if (m_oInitializeThread == null)
                        {
                            PROJECTWISE_INITALIZED = true;
                            m_oInitializeThread = new Thread(Initialize_Thread);
                            m_oInitializeThread.IsBackground = true;
                            m_oInitializeThread.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            DMSState = m_bInitialized ? Mirilix.Framework.DMS.DMSState.initialized : Mirilix.Framework.DMS.DMSState.error;
        }

        /// <summary>
        /// Runs off the UI thread. It registers the application's title as the integrated-app class
        /// name, optionally preloads the data-source list, then waits for the main window's handle
        /// before queuing SetupProcessCallBack on the UI thread. Login joins this thread, so a
        /// login waits until these steps finish or 30 seconds pass.
        /// </summary>
        private void Initialize_Thread()
        {
            try
            {
                // Sets the class name for P2S integrated app to Revu so that applications
                // can identify Revu using the partner callback.

                aaApi_SetIntegratedAppClassName(Revu.Application.Title);

                // Preloading follows a user preference; a failed selection is only logged.
                if (APreferences.Keg.DMSProjectWisePreloadDatasources)
                {
                    if (aaApi_SelectDatasources() == -1)
                    {
                        PDFUtil.Report.Err(GetErrorMessage());
                    }
                }

                Control invoker = Redline.Core.ParentWindow as Control;

                if (invoker != null)
                {
                    // Polls every 100 ms until the window has a handle. A disposed window ends the
                    // wait without scheduling anything.
                    while (!invoker.IsHandleCreated && !invoker.IsDisposed)
                    {
                        Thread.Sleep(100);
                    }

                    if (!invoker.IsDisposed)
                    {
                        // BeginInvoke queues the call and returns, so the partner callback can be
                        // registered after Login has already joined this thread.
                        Redline.Core.GetInvoker().BeginInvoke(new DradeZa.Handler(SetupProcessCallBack));
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. Both native queries run before the test. The callback is
        /// registered and partner start-up called only when no callback is set yet and partner mode
        /// started, so a callback set elsewhere is left in place.
        /// </summary>
        private void SetupProcessCallBack()
        {
            try
            {
                Boolean bIsPartnerCallbackSet = aaApi_IsPartnerCallbackSet();
                Boolean bStartPartnerMode = aaApi_StartPartnerMode();

                // & does not short-circuit, but both operands are already computed, so this
                // behaves like &&.
                if (!bIsPartnerCallbackSet & bStartPartnerMode)
                {
                    aaApi_SetPartnerCallback(PartnerCallback);
                    aaApi_CallPartnerStartUp();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Calls aaApi_Uninitialize only if this instance's initialization succeeded. It neither
        /// frees the libraries (CleanUp does that) nor resets m_bInitialized.
        /// </summary>
        public override void Uninitialize()
        {
            try
            {
                if (m_bInitialized)
                {
                    aaApi_Uninitialize();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Makes this instance's data source the active one for the following native calls. Returns
        /// true only when a handle is cached and activation hands back the same handle. With no
        /// login yet (zero handle) it returns false without calling native code.
        /// </summary>
        private bool Activate()
        {
            try
            {
                if (m_oActiveDataSourcePtr != IntPtr.Zero)
                {
                    return aaApi_ActivateDatasourceByHandle(m_oActiveDataSourcePtr) == m_oActiveDataSourcePtr;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Data-source name from the last login or adopting partner command, or null before either.
        /// </summary>
        public override String SourcePath
        {
            get
            {
                return m_sDataSource;
            }
        }

        /// <summary>
        /// Public entry point. When not logged in, it copies site, login name and password from the
        /// config, decides whether the login can be silent and calls the private Login. When
        /// already logged in it re-activates the data source and returns true, even if activation
        /// fails.
        /// </summary>
        public override Boolean Login()
        {
            var site = m_oDMSConfig.Site;
            var loginName = m_oDMSConfig.LoginName;
            var pw = m_oDMSConfig.Password;

            if (DMSState != DMSState.loggedIn)
            {
                m_sDataSource = site;
                m_sLoginName = loginName;
                m_sPassword = pw;

                // STS needs only the site to be silent; other modes need site, login name and
                // password all non-empty. Example: a config with a site but an empty password is
                // silent under STS and interactive otherwise.
                if (m_oDMSConfig.Authentication == (int)Authentication.AALOGIN_AUTH_MODE_STS)
                {
                    m_bSilentLogin = !String.IsNullOrEmpty(m_sDataSource);
                }
                else
                {
                    m_bSilentLogin = !String.IsNullOrEmpty(m_sPassword) && !String.IsNullOrEmpty(m_sLoginName) && !String.IsNullOrEmpty(m_sDataSource);
                }

                return Login(m_sDataSource, m_sLoginName, m_sPassword, m_sScheme, m_oDMSConfig.Authentication);
            }

            Activate();
            return true;
        }

        /// <summary>
        /// Shifts the authentication code into bits 12-14 and masks everything else. STS (3)
        /// becomes 3 &lt;&lt; 12 = 0x3000 and Windows (2) becomes 0x2000, while a value of 8
        /// becomes 0x8000 &amp; 0x7000 = 0.
        /// </summary>
        private static uint AALOGIN_AUTH_MODE_ENCODE(uint pAuthMode)
        {
            return (pAuthMode << AALOGIN_AUTH_MODE_BIT_OFFSET) & AALOGIN_AUTH_MODE_MASK;
        }

        /// <summary>
        /// Runs the native login dialog, shown or silent. It first re-runs DMSManager
        /// initialization when state is error or uninitialized but this instance did initialize. It
        /// then waits up to 30 seconds for the setup thread; a missing thread or a timeout shows an
        /// error and returns false. On IDOK it stores the chosen data source, reads the
        /// captive-environment setting, marks the state logged in and caches the active handle. Any
        /// other result or an exception returns false.
        /// </summary>
        private bool Login(String pDataSource, String pLoginName, String pPassword, String pScheme, int pAuthentication)
        {
            // if we are not initialized try to do it
            if ((DMSState == DMSState.error || DMSState == DMSState.uninitialized) && m_bInitialized)
            {
                DMSManager.Initialize();
            }

            if (m_oInitializeThread == null || !m_oInitializeThread.Join(30000)) // 30 sec
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrProjectWiseInitializationTimedOut);
                return false;
            }

            if (DMSState == DMSState.loggedIn)
            {
                return true;
            }

            m_sDataSource = pDataSource;
            m_sLoginName = pLoginName;
            m_sPassword = pPassword;

            uint dwFlags = AALOGIN_AUTH_MODE_ENCODE((uint)pAuthentication);
            if (m_bSilentLogin)
            {
                // ACCEPT_CHECKOUTS is 0x20; in this login flag word that is the same bit as
                // AALOGIN_SILENT.
                dwFlags |= AADMS_DOCFETCH_ACCEPT_CHECKOUTS;
            }

            IntPtr hWndParent = ParentForm.Handle;

            //if the datasource is null or empty, make the datasource string a single character in length
            //however, since we need to tell PW to interpret the whole string, we MUST add the NULL character.
            //this will result in it passing one character (the NULL char)
            if (string.IsNullOrEmpty(pDataSource))
            {
                pDataSource = '\0'.ToString();
            }
            else
            {
                pDataSource += '\0';
            }

            // The five-character prefix is removed case-insensitively after the null was appended.
            // For example, "pw:\\srv" becomes "pw:\\srv\0" and then "srv\0".
            if (pDataSource.StartsWith(@"pw:\\", StringComparison.OrdinalIgnoreCase))
            {
                pDataSource = pDataSource.Substring(5);
            } 

            // Capacity 256 matches the length passed to the dialog, which writes the chosen data
            // source back into this builder.
            StringBuilder stringBuilderUri = new StringBuilder(pDataSource, 256);

            try
            {
                if ((aaApi_LoginDlgExt(hWndParent, null, dwFlags, stringBuilderUri, 256, pLoginName, pPassword, pScheme)) == IDOK)
                {
                    m_sDataSource = stringBuilderUri.ToString();
                    // True only when the setting is exactly 1. OpenFilesDlg uses this to omit the
                    // open-from-disk button.
                    m_bUseCaptiveEnv = aaApi_GetUserNumericSetting(AADMS_PAR_DOC_CAPTIVE_ENVIRONMENT) == 1;

                    DMSState = DMSState.loggedIn;
                    m_oActiveDataSourcePtr = aaApi_GetActiveDatasource();
                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Logs out of the main data source, then of every extra data source recorded by
        /// PartnerCallback. The main handle is cleared only when its logout succeeds, but the state
        /// becomes loggedOut whenever extra handles existed. The returned task is already completed
        /// and holds whether the state is loggedOut; when not logged in, no native call is made.
        /// </summary>
        protected override Task<Boolean> LogoutInternal()
        {
            if (DMSState == DMSState.loggedIn)
            {
                try
                {
                    if (aaApi_LogoutByHandle(m_oActiveDataSourcePtr))
                    {
                        DMSState = DMSState.loggedOut;
                        m_oActiveDataSourcePtr = IntPtr.Zero;
                    }
                    // we want to log out of this as well
                    if (m_oDataSourceList.Count > 0)
                    {
                        PDFUtil.Report.Msg("ProjectWise: Logging out of Second Connection!");
                        IntPtr[] dataPtrs;
                        // The list is copied and cleared under its lock, and the native logouts
                        // then run on the copy outside the lock.
                        lock (m_oDataSourceList)
                        {
                            dataPtrs = m_oDataSourceList.ToArray();
                            m_oDataSourceList.Clear();
                        }
                        foreach (var dataPtr in dataPtrs)
                        {
                            aaApi_LogoutByHandle(dataPtr);
                        }
                        DMSState = DMSState.loggedOut;
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
            return Task.FromResult(DMSState == DMSState.loggedOut);
        }

        /// <summary>
        /// Counts the characters a full server path needs besides the project path: 2 for the
        /// leading backslashes, the data-source name, 2 for a backslash and terminating null, the
        /// bare file name, plus 10. Example: data source "srv:ds" (6) and "C:\tmp\plan.pdf" give 2
        /// + 6 + 2 + 8 + 10 = 28. A null or empty file name counts as 0, which folder lookups rely
        /// on by passing null.
        /// </summary>
        int GetServerFileFilenameLength(String pFileName)
        {
            if (!String.IsNullOrEmpty(pFileName))
            {
                pFileName = Path.GetFileName(pFileName);
            }

            return "\\\\".Length +
                (String.IsNullOrEmpty(m_sDataSource) ? 0 : m_sDataSource.Length) +
                "\\\0".Length + (String.IsNullOrEmpty(pFileName) ? 0 : pFileName.Length) + 10; // Buffer added for base project path...
        }

        /// <summary>
        /// Called by the native client to open a document in this application. Only command id 1
        /// with at least one parameter is handled. The item's connection is made active and a
        /// DMSProjectWiseDocument is created when the file is not already known. The file is then
        /// opened, re-bound to an open document, opened as a set, or its document activated.
        /// Afterwards the data source active on entry is restored if it differs. Returns 0 in every
        /// case.
        /// </summary>
        private int PartnerCallback(AAPARTNERCOMMAND pPartnerCommand)
        {
            try
            {
                Document document = null;
                lock (PROCESS_CALLBACK_SYNCROOT)
                {
                    if (1 != pPartnerCommand.iCommandId || 0 >= pPartnerCommand.iCmdParamCount)
                    {
                        return 0;
                    }

                    if (pPartnerCommand.oCmdParam == IntPtr.Zero)
                    {
                        PDFUtil.Report.Err("No DocItem Found!");
                    }

                    AAOPENDOCITEM oDocItem = (AAOPENDOCITEM)Marshal.PtrToStructure(Marshal.ReadIntPtr(pPartnerCommand.oCmdParam), typeof(AAOPENDOCITEM));
                    IntPtr active = aaApi_GetActiveDatasource();
                    // mode remembers the data source that was active before this callback, so it
                    // can be restored at the end.
                    IntPtr mode = active;
                    // A negative result means the connection could not be set. Nothing is opened
                    // then, but the restore step below still runs.
                    if (aaApi_SetPartnerConnection(oDocItem.iIdxDatasource) >= 0)
                    {
                        Thread.BeginCriticalRegion(); //Important for memory handled here. Don't want to dump the thread until we're done.
                        Activate();
                        // Re-read after Activate, so it reflects the data source that call
                        // selected when this instance has a cached handle.
                        active = aaApi_GetActiveDatasource();

                        StringBuilder buffer = new StringBuilder(MAX_PATH);
                        aaApi_GetDatasourceNameByHandle(active, buffer, MAX_PATH);

                        String pwPath;

                        // The project path is shortened to leave room for the server part and this
                        // item's file name.
                        aaApi_GetProjectNamePath(oDocItem.iProjectId, false,
                            Path.DirectorySeparatorChar, out pwPath, GetServerFileFilenameLength(oDocItem.sFileName));

                        ADMSDocument dmsDocument;
                        // Known DMS documents are matched by the item's file name; a match skips
                        // creation and just activates its document.
                        dmsDocument = DMSManager.FindDMSDocument(oDocItem.sFileName);
                        if (dmsDocument == null)
                        {
                            dmsDocument = new DMSProjectWiseDocument(
                                this,
                                oDocItem.iCheckedOut != 0 ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                                oDocItem.iProjectId,
                                oDocItem.iDocumentId,
                                pwPath,
                                oDocItem.sFileName, false, _inputManager);

                            // A connection that differs from the one active on entry is
                            // remembered, without duplicates, so LogoutInternal can log out of it.
                            // Otherwise, if this instance has no data-source name yet, it adopts
                            // the connection's name and counts as logged in.
                            if (mode != IntPtr.Zero && active != IntPtr.Zero && mode != active)
                            {
                                lock (m_oDataSourceList)
                                {
                                    if (!m_oDataSourceList.Contains(active))
                                    {
                                        m_oDataSourceList.Add(active);
                                    }
                                }
                            }
                            else if (String.IsNullOrEmpty(m_sDataSource))
                            {
                                m_sDataSource = buffer.ToString();
                                DMSState = DMSState.loggedIn;
                            }

                            // The open document is found by the new DMS document's local file
                            // name. If found, it gets the new DMS document, and its previous DMS
                            // document, when different, is told it was closed.
                            document = Redline.Core.Documents[dmsDocument.LocalFileName];

                            if (document != null)
                            {
                                if (document.DMSDocument != null && dmsDocument != document.DMSDocument)
                                {
                                    document.DMSDocument.Closed();
                                }

                                document.SetDMSDocument(dmsDocument);
                            }
                            else
                            {
                                // CR#RP-30957 (RR - PW DCLT: Unable to open Set (.bex) files in Project Wise)
                                if (dmsDocument != null && string.Compare(Path.GetExtension(dmsDocument.LocalFileName), ".bex", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // Of possible .bex file in PW, lets open it as Set.
                                    DockTabPageSet dtp_set = Redline.Core.DockTabs["Sets"] as DockTabPageSet;

                                    // If no DockTabPageSet named "Sets" exists, the .bex file is
                                    // not opened at all.
                                    if (dtp_set != null)
                                    {
                                        dtp_set.PageSetOpen(dmsDocument.LocalFileName, dmsDocument);

                                        if (!dtp_set.IsShown)
                                        {
                                            dtp_set.ShowTab(DockSideEnu.Left, true);
                                        }
                                    }
                                }
                                else
                                {
                                    DocumentOpenResultEnu ret;
                                    // Opens the file bound to the new DMS document; the result
                                    // code is not used.
                                    document = Redline.Core.Documents.Open(dmsDocument.LocalFileName, false, out ret, false, dmsDocument);
                                }
                            }
                        }
                        else
                        {
                            (Redline.Core as IActiveDataOLD).ActivateDocument(dmsDocument.Document);
                        }

                        Thread.EndCriticalRegion();
                    }
                    // Restores the data source that was active on entry when it differs from the
                    // current one; otherwise the instance is marked logged in.
                    if (mode != IntPtr.Zero && mode != active)
                    {
                        aaApi_ActivateDatasourceByHandle(mode);
                    }
                    else
                    {
                        DMSState = DMSState.loggedIn;
                    }
                }

                // Outside the lock: refreshes the check-out state of a newly opened or re-bound
                // document, then redraws. A file opened through the Sets tab leaves document null
                // and skips the refresh.
                if ((document != null) && (document.DMSDocument != null))
                {
                    (document.DMSDocument as ADMSDocument).RefreshCheckOutState();
                }

                Redline.Core.RefreshDisplay();
            }

            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }


            return 0;
        }

        /// <summary>
        /// Set for the duration of OpenFilesDlg. While true, FetchDocumentFromServer flags
        /// documents not already out to this user as batch check-outs. It is reset only on the IDOK
        /// path.
        /// </summary>
        private Boolean IsBatchOpen { get; set; }

        /// <summary>
        /// Shows the native open dialog and turns the chosen items into DMS documents. The initial
        /// directory is normalized to a project path, the user is logged in, and the dialog starts
        /// at the project found by GUID or by name path. On IDOK the selected id arrays are copied
        /// and freed, then DoDialogProgress fetches each document. Returns OK with the list and
        /// config, Cancel, or Retry after a failed login, IDRETRY or any other result.
        /// </summary>
        public override DialogResult OpenFilesDlg(String pInitialDirectory, Boolean pReadOnly, Boolean pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, String pCustomExtension = "", Boolean pIsBatchOpen = false)
        {
            pDMSDocumentList = null;
            pDMSConfig = null;

            IsBatchOpen = pIsBatchOpen;

            try
            {
                if (!String.IsNullOrEmpty(pInitialDirectory))
                {
                    // Trim the PW:
                    if (pInitialDirectory.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                    {
                        // Example: "PW:\\srv\Documents\Proj" becomes "\\srv\Documents\Proj"; the
                        // steps below then turn it into "Documents\Proj".
                        pInitialDirectory = pInitialDirectory.Substring(3);
                    }

                    // "//" marks a URL form: escapes are decoded and forward slashes become
                    // backslashes, e.g. "//srv/My%20Proj" becomes "\\srv\My Proj".
                    if (pInitialDirectory.IndexOf("//") > -1)
                    {
                        pInitialDirectory = Uri.UnescapeDataString(pInitialDirectory);
                        pInitialDirectory = pInitialDirectory.Replace('/', '\\');
                    }

                    if (pInitialDirectory.Contains("&space;"))
                    {
                        pInitialDirectory = pInitialDirectory.Replace("&space;", " ");
                    }



                    // Do not use the root it will bring up the wrong dialog
                    pInitialDirectory = pInitialDirectory.TrimStart(new char[] { Path.DirectorySeparatorChar });

                    // Trim the site name, PW doesn't need it.
                    Int32 index = pInitialDirectory.IndexOf(Path.DirectorySeparatorChar);
                    // After the leading separators are trimmed, a path with no further separator
                    // holds only a site name; it makes the method return Cancel without showing
                    // the dialog.
                    if (index == -1)
                    {
                        return DialogResult.Cancel;
                    }
                    pInitialDirectory = pInitialDirectory.Substring(index + 1);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            if (!Login())
            {
                return DialogResult.Retry;
            }

            try
            {
                uint dwFlags = AAOPENDLG2_USE_FOLDER_VIEWS | AAOPENDLG2_ENABLE_SEARCHES | AAOPENDLG2_GET_IDS_ONLY;
                if (!pMultiSelect)
                {
                    dwFlags |= AAOPENDLG2_SINGLE_SELECTION;
                }

                Int32 lStartingProjectId = 0;
                if (!String.IsNullOrEmpty(pInitialDirectory))
                {
                    // Removes every separator that follows a closing brace, then takes the last
                    // segment. IsGUIDBaseProjectName examines that string.
                    String formatedFileDir = Path.GetFileName(pInitialDirectory.Replace("}\\", "}"));

                    String guidBasedFolderName;
                    if (Mirilix.Windows.DMS.DMSManager.Get().IsGUIDBaseProjectName(formatedFileDir, out guidBasedFolderName))
                    {
                        Guid projectGuid = new Guid(guidBasedFolderName);
                        AAPROJECT_ITEM[] projectItems;
                        aaApi_GetProjectIdsByGUIDs(1, new Guid[] { projectGuid }, out projectItems);
                        if (projectItems != null && projectItems.Length > 0)
                        {
                            lStartingProjectId = projectItems[0].lProjectId;
                        }
                    }
                    else
                    {
                        lStartingProjectId = aaApi_GetProjectIdByNamePath(pInitialDirectory);
                        // Name lookup returns -1 when nothing matches. Paths starting with
                        // "Documents\" are retried without it, e.g. "Documents\Proj" then "Proj".
                        // If both lookups fail, the dialog gets -1 as its starting project.
                        if (lStartingProjectId == -1 && pInitialDirectory.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                        {
                            pInitialDirectory = pInitialDirectory.Substring("Documents\\".Length);
                            lStartingProjectId = aaApi_GetProjectIdByNamePath(pInitialDirectory);
                        }
                    }
                }

                AAOPENDLGBUTTON obButton = null;
                // In a captive environment no extra button is offered. Otherwise the button
                // carries command id AA_CMND_OPEN_FROM (3) and a localized label.
                if (!m_bUseCaptiveEnv)
                {
                    obButton = new AAOPENDLGBUTTON();
                    obButton.lpctstrButtonText = CoreLoc.Translated.StrOpenFromDisk;
                    obButton.uiCommandId = AA_CMND_OPEN_FROM;
                }

                IntPtr hWndParent = ParentForm.Handle;

                Int32 applicationId = 0;
                // PDF and Image pass the application registered for "pdf" or "bmp". Other filter
                // types leave applicationId at 0.
                switch (pDMSFileFilter)
                {
                    case DMSFileFilterType.PDF:
                        applicationId = aaApi_GetFExtensionApplication("pdf");
                        break;

                    case DMSFileFilterType.Image:
                        applicationId = aaApi_GetFExtensionApplication("bmp");
                        break;
                }

                Int32 documentCount;
                IntPtr projectIds;
                IntPtr documentIds;
                IntPtr setIds;
                Int32 dialogResult = aaApi_OpenDocumentsDlg2(hWndParent, CoreLoc.Translated.StrOpenDocument, dwFlags, applicationId, lStartingProjectId, out projectIds, out documentIds, out setIds, out documentCount, ref pReadOnly, obButton);

                switch (dialogResult)
                {
                    case IDOK:
                        {
                            pDMSDocumentList = new List<ADMSDocument>();

                            m_iDocCount = documentCount;
                            m_bReadOnly = pReadOnly;
                            m_sProjectPath = null;


                            m_oProjectIDs = new Int32[documentCount];
                            m_oDocumentIDs = new Int32[documentCount];
                            // Copies documentCount entries from each native array into managed
                            // arrays before the native arrays are released with aaApi_Free. The
                            // set ids are freed without being read.
                            Marshal.Copy(projectIds, m_oProjectIDs, 0, documentCount);
                            Marshal.Copy(documentIds, m_oDocumentIDs, 0, documentCount);
                            aaApi_Free(projectIds);
                            aaApi_Free(documentIds);
                            aaApi_Free(setIds);


                            m_oDMSDocumentList = new List<ADMSDocument>();


                            DoDialogProgress();


                            pDMSDocumentList = new List<ADMSDocument>(m_oDMSDocumentList);

                            pDMSConfig = m_oDMSConfig;


                            IsBatchOpen = false;

                            return DialogResult.OK;
                        }

                    case IDCANCEL:
                        return DialogResult.Cancel;

                    case IDRETRY:
                    default:
                        return DialogResult.Retry;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return DialogResult.Cancel;
        }

#region ADMSDocument Functions
        /// <summary>
        /// State shared between OpenFilesDlg and the progress callbacks: the selection count, the
        /// read-only choice, the copied id arrays and the resulting list. m_iLastProjectID and
        /// m_sProjectPath cache the last project's path so documents in the same project reuse it.
        /// </summary>
        private Int32 m_iDocCount = 0;
        private Int32 m_iLastProjectID = 0;
        private Boolean m_bReadOnly = false;
        private String m_sProjectPath = null;
        private Int32[] m_oProjectIDs = null;
        private Int32[] m_oDocumentIDs = null;

        private List<ADMSDocument> m_oDMSDocumentList = new List<ADMSDocument>();

        /// <summary>
        /// Creates a progress dialog ranging from 0 to 100 and runs Progress_OnProcess as its work.
        /// </summary>
        private void DoDialogProgress()
        {
            DialogProgressViewModel dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrGettingProjectWiseDocuments, false, 0d, 100d);

            dialogProgress.OnProgressProcess += Progress_OnProcess;
            dialogProgress.RunProgressTask(false);
        }


        /// <summary>
        /// Fetches the selected document at pIndex of the copied id arrays and appends a
        /// DMSProjectWiseDocument to m_oDMSDocumentList. It is called on the UI thread through
        /// Invoke. A failed fetch shows the native error and adds nothing, so the list can end
        /// shorter than m_iDocCount.
        /// </summary>
        private void FetchDocumentFromServer(Int32 pIndex)
        {
            try
            {
                // Determine the workstation checkout flag
                Boolean bIsOutToMe;
                aaApi_IsDocumentCheckedOutToMe(m_oProjectIDs[pIndex], m_oDocumentIDs[pIndex], out bIsOutToMe);

                // Copy-out only when read-only was chosen and the document is not already out to
                // this user; otherwise the document is checked out. Example: read-only chosen and
                // already out to me gives CHECKOUT (0).
                UInt32 dwFlags = (!bIsOutToMe && m_bReadOnly) ? AADMS_DOCFETCH_COPYOUT : AADMS_DOCFETCH_CHECKOUT;

                // Fetch latest version from server
                StringBuilder sbFilePath = new StringBuilder(MAX_PATH);
                if (aaApi_FetchDocumentFromServer(dwFlags, m_oProjectIDs[pIndex], m_oDocumentIDs[pIndex], null, sbFilePath, MAX_PATH))
                {
                    // Determine the project path
                    if (m_oProjectIDs[pIndex] != m_iLastProjectID)
                    {
                        // The path is looked up only when the project changes; for project ids 7,
                        // 7, 9 it is looked up for the first and third documents. m_iLastProjectID
                        // changes only on success, so a failed lookup is tried again for the next
                        // document.
                        if (aaApi_GetProjectNamePath(m_oProjectIDs[pIndex], false,
                                                     Path.DirectorySeparatorChar, out m_sProjectPath, GetServerFileFilenameLength(sbFilePath.ToString())))
                        {
                            m_iLastProjectID = m_oProjectIDs[pIndex];
                        }
                    }

                    // Create ADMSDocument

                    DMSProjectWiseDocument dmsDocument = new DMSProjectWiseDocument(this,
                        bIsOutToMe || !m_bReadOnly ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                        m_oProjectIDs[pIndex], m_oDocumentIDs[pIndex], m_sProjectPath, sbFilePath.ToString(), false, _inputManager);

                    if(IsBatchOpen && !bIsOutToMe)
                    {
                        dmsDocument.IsBatchCheckout = true;
                    }
                    m_oDMSDocumentList.Add(dmsDocument);
                }
                else
                {
                    ShowErrorMessage();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Work routine of the progress dialog. It resets the project cache, then for each selected
        /// document sets progress to i / count (1/3, 2/3 and 1 for three files). It then runs
        /// FetchDocumentFromServer synchronously on the UI thread. The secondary message shows the
        /// most recently added file, so after a failed fetch it keeps showing the previous one.
        /// </summary>
        private void Progress_OnProcess(DialogProgressViewModel pDialogProgress)
        {
            // -1 matches no project id, so the first document always looks up its path.
            m_iLastProjectID = -1;

            int iRow = 0;
            // get document information and build ADMSDocument
            for (int iFile = 0; iFile < m_iDocCount; iFile++)
            {
                pDialogProgress.Progress = (Single)(++iRow) / m_iDocCount;

                // Do fetch and project names on Main thread
                Redline.Core.GetInvoker().Invoke(new DradeZa.HandlerInt(FetchDocumentFromServer), iFile);

                if (m_oDMSDocumentList.Count > 0)
                {
                    pDialogProgress.SecondaryMessage = m_oDMSDocumentList[m_oDMSDocumentList.Count - 1].FileNameOnly +
                        "                                                                                           "; // a bit of padding so that the next file doesn't get truncated
                }
            }
        }
#endregion

        /// <summary>
        /// Looks in pProjectWiseDocument's project for a document whose file name and name both
        /// equal the file-name part of pFileName. Returns a new DMSProjectWiseDocument only when
        /// exactly one document matches and its id is positive; no match, several matches or an
        /// error give null.
        /// </summary>
        private DMSProjectWiseDocument GetDMSDocumentByName(DMSProjectWiseDocument pProjectWiseDocument, String pFileName)
        {
            try
            {
                Activate();
                Int32 lProjectId = pProjectWiseDocument.ProjectID;
                String sName = Path.GetFileName(pFileName);
                Int32 iDocumentCount = aaApi_SelectDocumentsByNameProp(lProjectId, sName, sName, null, null);

                // A failed selection (negative count) is retried once. _retryOnce is static and is
                // not reset anywhere in this class, so only the first failure in the process gets
                // a retry.
                if (iDocumentCount < 0 && !_retryOnce)
                {
                    _retryOnce = true;
                    iDocumentCount = aaApi_SelectDocumentsByNameProp(lProjectId, sName, sName, null, null);
                }

                if (iDocumentCount == 1)
                {
                    Int32 lDocumentId = aaApi_GetDocumentId(0);
                    if (lDocumentId > 0)
                    {
                        String sProjectPath;
                        aaApi_GetProjectNamePath(lProjectId, false,
                            Path.DirectorySeparatorChar, out sProjectPath, GetServerFileFilenameLength(sName));
                        Boolean bIsCheckedOutToMe = false;
                        aaApi_IsDocumentCheckedOutToMe(lProjectId, lDocumentId, out bIsCheckedOutToMe);
                        return new DMSProjectWiseDocument(this,
                            bIsCheckedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                            lProjectId, lDocumentId, sProjectPath, pFileName, false, _inputManager);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// Single-folder form of SelectFoldersDlgInternal. It returns that method's result together
        /// with the first folder, or null when none was chosen.
        /// </summary>
        public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, String pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
        {
            List<ADMSFolder> folders;
            var res = SelectFoldersDlgInternal(pInitialDMSFolder, pTitle, out folders, out pDMSConfig, false);

            if (folders == null || (folders.Count == 0))
            {
                pDMSFolder = null;
                return res;
            }

            pDMSFolder = folders[0];

            return res;
        }

        public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDmsFolder, String pTitle,
            out List<ADMSFolder> pDmsFolderList, out ADMSConfig pDmsConfig)
        {
            return SelectFoldersDlgInternal(pInitialDmsFolder, pTitle, out pDmsFolderList, out pDmsConfig, true);
        }

        /// <summary>
        /// Logs in and shows the native project picker, starting at the initial folder's project.
        /// On IDOK it returns one DMSProjectWiseFolder built from the selected project id and its
        /// shortened path. The initial folder is used only when it belongs to this DMS and is a
        /// DMSProjectWiseFolder; an id of 0 or less is resolved from its path without the site.
        /// </summary>
        private DialogResult SelectFoldersDlgInternal(ADMSFolder pInitialDmsFolder, String pTitle,
            out List<ADMSFolder> pDmsFolderList, out ADMSConfig pDmsConfig, Boolean pAllowMultiSelect)
        {
            pDmsFolderList = new List<ADMSFolder>();
            pDmsConfig = null;
            if (!Login())
            {
                return DialogResult.Retry;
            }

            try
            {
                uint dwFlags = AASPDLG_USEPROPERTY_MENU | AASPDLG_NOROOT_ITEM | AASPDLG_DMSVAULTSONLY;

                Int32 projectId = 0;
                if ((pInitialDmsFolder != null) && (pInitialDmsFolder.DMS == this) && (pInitialDmsFolder is DMSProjectWiseFolder))
                {
                    projectId = (pInitialDmsFolder as DMSProjectWiseFolder).ProjectID;
                    String sPath = (pInitialDmsFolder as DMSProjectWiseFolder).PathNoSite;
                    if (!String.IsNullOrEmpty(sPath) && (0 >= projectId))
                    {
                        projectId = aaApi_GetProjectIdByNamePath(sPath);
                    }
                }
                Int32 result = (Int32)DialogResult.Cancel;

                result = aaApi_SelectProjectDlg2(ParentForm.Handle, pTitle, null, dwFlags, IntPtr.Zero, ref projectId);

                // Server
                switch (result)
                {
                    case IDOK:
                        {
                            // Determine the project path

                            String sProjectPath;
                            aaApi_GetProjectNamePath(projectId, false,
                                Path.DirectorySeparatorChar, out sProjectPath, GetServerFileFilenameLength(null));

                            pDmsFolderList.Add(new DMSProjectWiseFolder(this, projectId, sProjectPath));
                            pDmsConfig = m_oDMSConfig;

                            return DialogResult.OK;
                        }

                    case IDCANCEL:
                        return DialogResult.Cancel;

                    case IDRETRY:
                    default:
                        return DialogResult.Retry;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// Chooses where a document is saved. When prompting and the document has a DMS document,
        /// an existing server document (the current one, or one found under pNewFileName) can be
        /// overwritten. Yes checks it out and returns it, Cancel returns Cancel, and No continues
        /// to the native save dialog. That dialog starts in the last document's project, and on
        /// IDOK a new DMSProjectWiseDocument for the chosen project, document and local path is
        /// returned.
        /// </summary>
        public override DialogResult SaveAsDlg(IDMSSaveable pDocument, String pNewFileName, Boolean pPromptOverwrite, Boolean pUseDocumentNameForOverwrite, Boolean pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSConfig, String pCustomExtension = "")
        {
            pDMSDocument = null;
            pDMSConfig = m_oDMSConfig;

            try
            {
                if (pPromptOverwrite && (pDocument != null) && (pDocument.DMSDocument is DMSProjectWiseDocument))
                {
                    DMSProjectWiseDocument projectWiseDocument = (pDocument.DMSDocument as DMSProjectWiseDocument);
                    String fileName = null;

                    if (pUseDocumentNameForOverwrite)
                    {
                        fileName = pDocument.LocalFileName;
                    }
                    else
                    {
                        fileName = pNewFileName;
                        projectWiseDocument = GetDMSDocumentByName(projectWiseDocument, fileName);
                    }

                    if (projectWiseDocument != null)
                    {
                        DialogQuestion dialog = new DialogQuestion();
                        String msg = String.Format(CoreLoc.Translated.StrOverwriteExitingFileQuestion,
                                                    Path.GetFileName(fileName)).Replace("\\r\\n", "\r\n");
                        dialog.SetupQuestion(CoreLoc.Translated.StrProjectWiseOverwrite, msg, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                        switch (dialog.ShowDialog(ParentForm))
                        {
                            case DialogResult.Yes:
                                // Overwriting a differently named server file that is already open
                                // in the application is refused.
                                if (!pUseDocumentNameForOverwrite && (Redline.Core.Documents[projectWiseDocument.RemoteFilePath] != null))
                                {
                                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrErrorFileIsCurrentlyOpened, Path.GetFileName(fileName)));
                                    return DialogResult.Cancel;
                                }

                                if (!CheckOut(projectWiseDocument, true))
                                {
                                    return DialogResult.Retry;
                                }

                                pDMSDocument = projectWiseDocument;
                                return DialogResult.OK;

                            case DialogResult.Cancel:
                                return DialogResult.Cancel;
                        }
                    }
                }

                if (!Login())
                {
                    return DialogResult.Retry;
                }

                // Capacity MAX_PATH matches the length passed to the dialog, which writes the
                // chosen local path here. The builder starts out holding pNewFileName.
                StringBuilder sbFile = new StringBuilder(pNewFileName, MAX_PATH);


                Int32 lProjectId = 0;
                Int32 lDocumentId = 0;
                String sFilename = Path.GetFileName(pNewFileName);
                String sDescription = Path.GetFileNameWithoutExtension(pNewFileName);

                IntPtr hWndParent = ParentForm.Handle;
                ADMSDocument lastActiveDocument = (pDocument != null) ? pDocument.DMSDocument as ADMSDocument : null;
                // The starting project comes from the last document when it is a DMS document;
                // otherwise it is 0.
                lProjectId = (lastActiveDocument is DMSProjectWiseDocument) ? (lastActiveDocument as DMSProjectWiseDocument).ProjectID : 0;


                Int32 iResult = aaApi_SaveDocumentDlg2(hWndParent, CoreLoc.Translated.StrSaveDocumentAs,
                    0, ref lProjectId, ref lDocumentId, null,
                    sFilename, sDescription, sFilename, null,
                    IntPtr.Zero, IntPtr.Zero, sbFile, MAX_PATH);

                switch (iResult)
                {
                    case IDOK:
                        // Determine the project path
                        String sProjectPath;
                        aaApi_GetProjectNamePath(lProjectId, false,
                            Path.DirectorySeparatorChar, out sProjectPath, GetServerFileFilenameLength(sFilename));

                        Boolean bIsOutToMe = false;
                        aaApi_IsDocumentCheckedOutToMe(lProjectId, lDocumentId, out bIsOutToMe);

                        // This is the only construction in this class that passes true for that
                        // constructor argument; all others pass false.
                        pDMSDocument = new DMSProjectWiseDocument(this, bIsOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                            lProjectId, lDocumentId, sProjectPath, sbFile.ToString(), true, _inputManager);
                        return DialogResult.OK;

                    case 49:
                        if (!pUseActive && DMSManager.ADMSConfigsFiltered.Count > 1)
                        {
                            return DialogResult.Cancel;
                        }
                        return DialogResult.Retry;

                    case IDCANCEL:
                        return DialogResult.Cancel;

                    case IDRETRY:
                    default:
                        return DialogResult.Retry;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return DialogResult.Cancel;
        }



        /// <summary>
        /// Resolves a full path to a project id. The path must match this config's site: a zero
        /// result with zero match length means it does not. It is then decoded and stripped of the
        /// prefix, the server segment and a leading "Documents\" before the name-path lookup.
        /// Example: "PW:\\srv\Documents\Proj\Sub" becomes "Proj\Sub". Returns true unless the id is
        /// -1.
        /// </summary>
        private Boolean ProjectExists(String pProjectPath, out Int32 pRtnProjectID)
        {
            pRtnProjectID = -1;

            int iMatchLen = 0;
            if (m_oDMSConfig.GetSiteMatch(pProjectPath, false, out iMatchLen) == 0 && iMatchLen == 0)
            {
                return false;
            }

            if (pProjectPath.IndexOf("//") > -1)
            {
                pProjectPath = pProjectPath.Replace("&space;", " ");
                pProjectPath = Uri.UnescapeDataString(pProjectPath);
                pProjectPath = pProjectPath.Replace('/', '\\');
            }

            String sPath = pProjectPath;

            // Trim the PW:
            if (sPath.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
            {
                sPath = sPath.Substring(3);
            }

            // Trim the server name
            if (sPath.StartsWith(@"\\"))
            {
                sPath = sPath.Substring(2);
            }
            else if (sPath.StartsWith(@"\"))
            {
                sPath = sPath.Substring(1);
            }
            int lIndex = sPath.IndexOf(@"\");
            // A path that holds only a server segment has no project part and is rejected.
            if (lIndex == -1)
            {
                return false;
            }
            sPath = sPath.Substring(lIndex + 1);

            // Trim the Documents if it is there..
            if (sPath.StartsWith(@"Documents\", StringComparison.OrdinalIgnoreCase))
            {
                sPath = sPath.Substring(@"Documents\".Length);
            }

            try
            {
                pRtnProjectID = aaApi_GetProjectIdByNamePath(sPath);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return (pRtnProjectID != -1);
        }

        /// <summary>
        /// Looks for a project with parent projectId and name projectName, using a criteria record
        /// with flag word 0x84. Returns true when at least one match exists and the first id is
        /// non-zero. A -1 count logs the native error.
        /// </summary>
        private Boolean ProjectExists(Int32 projectId, String projectName, out Int32 rtnProject)
        {
            rtnProject = -1;
            if (!Login())      // make sure we're logged in
            {
                return false;
            }

            Int32 projectCount = 0;
            var criteria = new AADMSPROJITEM();
            criteria.ulFlags = 0x84;
            criteria.lParentId = projectId;
            criteria.lptstrName = projectName;
            try
            {
                projectCount = aaApi_SelectProjectsByStruct(projectId, ref criteria);
                if (projectCount > 0)		// found a project
                {
                    rtnProject = aaApi_GetProjectId(0);
                    if (rtnProject != 0)
                    {
                        return true;
                    }
                }
                else if (-1 == projectCount)
                {
                    PDFUtil.Report.Err(GetErrorMessage());
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Finds a document by file name in a project. Returns true when at least one match exists
        /// and the first id is non-zero; that id is returned in documentId. documentId stays -1
        /// when no selection ran, and a -1 count logs the native error.
        /// </summary>
        private Boolean FileExists(Int32 projectId, String fileName, out Int32 documentId)
        {
            documentId = -1;
            try
            {
                if (!Login())
                {
                    return false;
                }

                Int32 documentCount;

                if ((documentCount = aaApi_SelectDocumentsByNameProp(projectId, fileName, null, null, null)) > 0)
                {
                    documentId = aaApi_GetDocumentId(0);
                    if (documentId != 0)
                    {
                        return true;
                    }
                }
                else if (-1 == documentCount)
                {
                    PDFUtil.Report.Err(GetErrorMessage());
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;

        }

        /// <summary>
        /// Opens a DMS document in the application. The path is either the id form
        /// "name.projectId,documentId" or a server path resolved to a project by name path and a
        /// document by file name; a document already open with the same ids is returned at once.
        /// The file is then checked out (or a read-only copy fetched if the user agrees) or fetched
        /// by its current state. It is opened with a new DMSProjectWiseDocument in
        /// pOverrideDocuments or the main collection. Every failure returns null.
        /// </summary>
        public override Document OpenFile(String pFilePath, Boolean pCheckOut, out DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, Boolean pActivateDocument = true)
        {
            dore = DocumentOpenResultEnu.Unknown;

            try
            {
                // Trim the PW:
                if (pFilePath.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                {
                    pFilePath = pFilePath.Substring(3);
                }

                if (!Login())
                {
                    return null;
                }

                Int32 projectId = 0;
                Int32 documentId = 0;

                // The id form is recognised by a comma among the last 11 characters. Example:
                // "srv\plan.pdf.12,345" (19 chars, comma at index 15 > 7) gives projectId 12 and
                // documentId 345 from the text after the last dot.
                if (pFilePath.Contains(",") && pFilePath.LastIndexOf(',') > pFilePath.Length - 12) // Format [filename].gid,pid
                {
                    Int32 nIndex = pFilePath.LastIndexOf('.');
                    if (nIndex == -1)
                    {
                        return null;
                    }

                    String[] sTemp = pFilePath.Substring(nIndex + 1).Split(',');

                    if (!Int32.TryParse(sTemp[0], out projectId))
                    {
                        return null;
                    }
                    if (!Int32.TryParse(sTemp[1], out documentId))
                    {
                        return null;
                    }
                }
                else
                {
                    if (pFilePath.IndexOf("//") > -1)
                    {
                        pFilePath = Uri.UnescapeDataString(pFilePath);
                        pFilePath = pFilePath.Replace('/', '\\');
                    }

                    if (pFilePath.Contains("&space;"))
                    {
                        pFilePath = pFilePath.Replace("&space;", " ");
                    }

                    String baseFileName = Path.GetFileName(pFilePath);
                    // Example: "\\srv\Documents\Proj\A\x.pdf" gives file name "x.pdf". Removing
                    // the leading backslashes, the server segment and "Documents\" from its
                    // directory leaves "Proj\A".
                    String sFileDir = Path.GetDirectoryName(pFilePath);

                    // Trim the PW:
                    if (sFileDir.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                    {
                        sFileDir = sFileDir.Substring(3);
                    }

                    // Trim the server name
                    if (sFileDir.StartsWith(@"\\"))
                    {
                        sFileDir = sFileDir.Substring(2);
                    }
                    else if (sFileDir.StartsWith(@"\"))
                    {
                        sFileDir = sFileDir.Substring(1);
                    }
                    int lIndex = sFileDir.IndexOf(@"\");
                    if (lIndex == -1)
                    {
                        return null;
                    }
                    sFileDir = sFileDir.Substring(lIndex + 1);

                    // Trim the Documents if it is there..
                    if (sFileDir.StartsWith(@"Documents\", StringComparison.OrdinalIgnoreCase))
                    {
                        sFileDir = sFileDir.Substring(@"Documents\".Length);
                    }

                    projectId = aaApi_GetProjectIdByNamePath(sFileDir);
                    if (projectId == -1)
                    {
                        return null;
                    }

                    if (aaApi_SelectDocumentsByNameProp(projectId, baseFileName, null, null, null) > 0)
                    {
                        documentId = aaApi_GetDocumentId(0);
                        if (documentId == 0)
                        {
                            return null;
                        }

                        // An already open document with the same ids is returned without fetching
                        // again.
                        Document doc = FindDocument(projectId, documentId, Redline.Core.Documents);

                        if (doc != null)
                            return doc;
                    }
                    else
                    {
                        String error = GetErrorMessage();
                        PDFUtil.Report.Err(error);
                        return null;
                    }
                }

                // A path with no separator at all is rejected here, even after the ids were
                // resolved.
                Int32 nSiteIndex = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (nSiteIndex == -1)
                {
                    return null;
                }
                String siteName = pFilePath.Substring(0, nSiteIndex);
                // pFilePath is reduced to a file name without its last extension, for the messages
                // below. The id form above gives "plan.pdf".
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);

                Boolean checkedOutToMe = false;

                StringBuilder filePathBuffer = new StringBuilder(MAX_PATH);

                if (pCheckOut)
                {
                    // If check-out fails, the user may open a read-only copy instead; declining
                    // returns null.
                    if (!CheckOut(projectId, documentId, null, filePathBuffer, false))
                    {
                        DialogQuestion dialog = new DialogQuestion();

                        String msg = String.Format(CoreLoc.Translated.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                        dialog.SetupQuestion(CoreLoc.Translated.StrOpenFileReadOnly, msg, DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (dialog.ShowDialog(ParentForm) == DialogResult.Yes)
                        {
                            if (!aaApi_FetchDocumentFromServer(AADMS_DOCFETCH_COPYOUT, projectId, documentId, null, filePathBuffer, MAX_PATH))
                            {
                                // An empty path buffer after a failed fetch is reported as file
                                // not found; otherwise the native error is shown.
                                if(string.IsNullOrEmpty(filePathBuffer.ToString()))
                                {
                                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrFileNotFound, pFilePath));
                                }
                                else
                                {
                                    ShowErrorMessage();
                                }
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        checkedOutToMe = true;
                    }
                }
                else
                {
                    // Determine the workstation checkout flag
                    aaApi_IsDocumentCheckedOutToMe(projectId, documentId, out checkedOutToMe);

                    // Without a check-out request the fetch kind follows the current state:
                    // CHECKOUT when already out to this user, COPYOUT otherwise.
                    if (!aaApi_FetchDocumentFromServer(checkedOutToMe ? AADMS_DOCFETCH_CHECKOUT : AADMS_DOCFETCH_COPYOUT,
                        projectId, documentId, null, filePathBuffer, MAX_PATH))
                    {
                        if (string.IsNullOrEmpty(filePathBuffer.ToString()))
                        {
                            _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrFileNotFound, pFilePath));
                        }
                        else
                        {
                            ShowErrorMessage();
                        }
                        return null;
                    }
                }

                // Determine the project path
                String sProjectPath;
                aaApi_GetProjectNamePath(projectId, false,
                    Path.DirectorySeparatorChar, out sProjectPath, GetServerFileFilenameLength(filePathBuffer.ToString()));

                // Open Project
                return (pOverrideDocuments ?? Redline.Core.Documents).Open(filePathBuffer.ToString(), false, out dore, false,
                    new DMSProjectWiseDocument(this,
                        checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                        projectId, documentId, sProjectPath, _inputManager));
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the open document whose DMS document has these project and document ids,
        /// scanning Redline.Core.Documents, or null.
        /// </summary>
        private Document FindDocument(Int32 projectId, Int32 documentId, Documents pDocuments)
        {
            foreach (var doc in Redline.Core.Documents)
            {
                if (doc.DMSDocument is DMSProjectWiseDocument)
                {
                    DMSProjectWiseDocument pwDoc = doc.DMSDocument as DMSProjectWiseDocument;
                    if (pwDoc.ProjectID == projectId && pwDoc.DocumentID == documentId)
                    {
                        return doc;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves and fetches like OpenFile but returns the DMS document instead of opening it.
        /// It also accepts a GUID-based file name: the GUID is resolved to ids, and an already open
        /// document with those ids returns its DMS document. When the GUID lookup yields nothing,
        /// it falls back to the project path and file name. Failures return null.
        /// </summary>
        public override ADMSDocument OpenFileDMSDocument(String pFilePath, Boolean pCheckOut)
        {
            try
            {
                // Trim the PW:
                if (pFilePath.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                {
                    pFilePath = pFilePath.Substring(3);
                }

                if (!Login())
                {
                    return null;
                }

                Int32 projectId = 0;
                Int32 documentId = 0;

                if (pFilePath.Contains(",") && pFilePath.LastIndexOf(',') > pFilePath.Length - 12) // Format [filename].gid,pid, min = 12 chars
                {
                    Int32 nIndex = pFilePath.LastIndexOf('.');
                    if (nIndex == -1)
                    {
                        return null;
                    }

                    String[] sTemp = pFilePath.Substring(nIndex + 1).Split(',');

                    if (!Int32.TryParse(sTemp[0], out projectId))
                    {
                        return null;
                    }
                    if (!Int32.TryParse(sTemp[1], out documentId))
                    {
                        return null;
                    }

                    Int32 lIndex = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                    if (lIndex == -1)
                    {
                        return null;
                    }
                    String siteName = pFilePath.Substring(0, lIndex);
                    pFilePath = Path.GetFileNameWithoutExtension(pFilePath);
                }
                else
                {
                    if (pFilePath.IndexOf("//") > -1)
                    {
                        pFilePath = Uri.UnescapeDataString(pFilePath);
                        pFilePath = pFilePath.Replace('/', '\\');
                    }

                    if (pFilePath.Contains("&space;"))
                    {
                        pFilePath = pFilePath.Replace("&space;", " ");
                    }

                    String baseFileName = Path.GetFileName(pFilePath);

                    Boolean foundByGuid = false;
                    String guidBasedFileName;
                    // A file name recognised as GUID-based is looked up by GUID first. If that
                    // fills no ids, the path-based search below runs.
                    if (Mirilix.Windows.DMS.DMSManager.Get().IsGUIDBaseFileName(baseFileName, out guidBasedFileName))
                    {
                        Guid docGuid = new Guid(guidBasedFileName);
                        AADOC_ITEM[] docIds;
                        aaApi_GetDocumentIdsByGUIDs(1, new Guid[] { docGuid }, out docIds);
                        if (docIds != null && docIds.Length > 0)
                        {
                            foundByGuid = true;
                            documentId = docIds[0].lDocumentId;
                            projectId = docIds[0].lProjectId;
                            Document doc = FindDocument(projectId, documentId, Redline.Core.Documents);
                            if (doc != null)
                                return doc.DMSDocument as ADMSDocument;
                        }
                    }
                    if (!foundByGuid)
                    {
                        String sFileDir = Path.GetDirectoryName(pFilePath);

                        // Trim the PW:
                        if (sFileDir.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                        {
                            sFileDir = sFileDir.Substring(3);
                        }

                        // Trim the server name
                        if (sFileDir.StartsWith(@"\\"))
                        {
                            sFileDir = sFileDir.Substring(2);
                        }
                        else if (sFileDir.StartsWith(@"\"))
                        {
                            sFileDir = sFileDir.Substring(1);
                        }
                        int lIndex = sFileDir.IndexOf(@"\");
                        if (lIndex == -1)
                        {
                            return null;
                        }
                        sFileDir = sFileDir.Substring(lIndex + 1);

                        // Trim the Documents if it is there..
                        if (sFileDir.StartsWith(@"Documents\", StringComparison.OrdinalIgnoreCase))
                        {
                            sFileDir = sFileDir.Substring(@"Documents\".Length);
                        }

                        projectId = aaApi_GetProjectIdByNamePath(sFileDir);
                        if (projectId == -1)
                        {
                            return null;
                        }

                        if (aaApi_SelectDocumentsByNameProp(projectId, baseFileName, null, null, null) > 0)
                        {
                            documentId = aaApi_GetDocumentId(0);
                            if (documentId == 0)
                            {
                                return null;
                            }

                            Document doc = FindDocument(projectId, documentId, Redline.Core.Documents);
                            if (doc != null)
                            {
                                return doc.DMSDocument as ADMSDocument;
                            }

                        }
                        else
                        {
                            String error = GetErrorMessage();
                            PDFUtil.Report.Err(error);
                            return null;
                        }
                    }
                }

                Boolean checkedOutToMe = false;

                StringBuilder filePathBuffer = new StringBuilder(MAX_PATH);

                if (pCheckOut)
                {
                    // Unlike OpenFile, a failed read-only fetch here always shows the native
                    // error, whatever the path buffer holds.
                    if (!CheckOut(projectId, documentId, null, filePathBuffer, false))
                    {
                        DialogQuestion dialog = new DialogQuestion();

                        String msg = String.Format(CoreLoc.Translated.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                        dialog.SetupQuestion(CoreLoc.Translated.StrOpenFileReadOnly, msg, DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (dialog.ShowDialog(ParentForm) == DialogResult.Yes)
                        {
                            if (!aaApi_FetchDocumentFromServer(AADMS_DOCFETCH_COPYOUT, projectId, documentId, null, filePathBuffer, MAX_PATH))
                            {
                                ShowErrorMessage();
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        checkedOutToMe = true;
                    }
                }
                else
                {
                    // Determine the workstation checkout flag
                    aaApi_IsDocumentCheckedOutToMe(projectId, documentId, out checkedOutToMe);

                    if (!aaApi_FetchDocumentFromServer(checkedOutToMe ? AADMS_DOCFETCH_CHECKOUT : AADMS_DOCFETCH_COPYOUT,
                        projectId, documentId, null, filePathBuffer, MAX_PATH))
                    {
                        ShowErrorMessage();
                        return null;
                    }
                }

                // Determine the project path
                String sProjectPath;
                aaApi_GetProjectNamePath(projectId, false,
                    Path.DirectorySeparatorChar, out sProjectPath, GetServerFileFilenameLength(filePathBuffer.ToString()));

                return new DMSProjectWiseDocument(this,
                        checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                        projectId, documentId, sProjectPath, filePathBuffer.ToString(), false, _inputManager);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        /// <summary>
        /// Resolves and fetches the file with OpenFileDMSDocument. A ".pdf" file (case-insensitive)
        /// is opened in the application bound to its DMS document; anything else is passed to
        /// Process.Start by local path. Nothing happens when resolution fails.
        /// </summary>
        public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
            var fileToOpen = OpenFileDMSDocument(pFilePath, pCheckout);
            if (fileToOpen != null)
            {
                try
                {
                    if (String.Equals(Path.GetExtension(fileToOpen.LocalFileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        DocumentOpenResultEnu dore;
                        ADMSDocument dmsDocument = fileToOpen;

                        Redline.Core.Documents.Open(dmsDocument.LocalFileName, false, out dore, false, dmsDocument);
                    }
                    else
                    {
                        Process proc = Process.Start(new ProcessStartInfo(fileToOpen.LocalFileName));
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// Refreshes the local copy from the server when the document is neither checked out to
        /// this user nor modified locally. Returns true only when that refresh fetch succeeded. A
        /// document out to this user, a locally modified copy, a failed fetch (native error shown)
        /// or an exception give false.
        /// </summary>
        internal Boolean CheckForUpdate(DMSProjectWiseDocument pDMSDocument)
        {
            try
            {
                // Check if document is out-to-me
                Boolean isOutToMe;
                aaApi_IsDocumentCheckedOutToMe(pDMSDocument.ProjectID, pDMSDocument.DocumentID, out isOutToMe);

                // if not out to me
                if (!isOutToMe)
                {
                    // check if local file is up to date
                    Boolean bLocallyModified;
                    Int32 lResult;
                    aaApi_IsLocalCopyUpToDate(pDMSDocument.LocalFileName, "", "", "", out lResult, out bLocallyModified);

                    // and not locally modified
                    if (!bLocallyModified)
                    {
                        //  get new version from server
                        StringBuilder sbFilePath = new StringBuilder(MAX_PATH);
                        if (!aaApi_FetchDocumentFromServer(AADMS_DOCFETCH_COPYOUT,
                                                            pDMSDocument.ProjectID, pDMSDocument.DocumentID, null, sbFilePath, MAX_PATH))
                        {
                            ShowErrorMessage();
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }


            return false;
        }

        /// <summary>
        /// Uploads a local file into a DMS folder. The file must exist and the folder must be a
        /// DMSProjectWiseFolder of this DMS; then the user is logged in. An existing document with
        /// the same file name is overwritten only when pOverwrite is set, otherwise an error may be
        /// shown. When none exists, a new document is created from the file. Returns the resulting
        /// DMS document or null.
        /// </summary>
        public ADMSDocument CreateDocument(ADMSFolder pDMSFolder, String pLocalFilePath, Boolean pOverwrite, Boolean pShowErrMsg)
        {
            try
            {
                if (String.IsNullOrEmpty(pLocalFilePath))
                {
                    return null;
                }

                String sFilePath = Path.GetFullPath(pLocalFilePath);

                if (!File.Exists(sFilePath))
                {
                    return null;
                }

                if (!(pDMSFolder is DMSProjectWiseFolder))
                {
                    return null;
                }

                if (pDMSFolder.DMS != this)
                {
                    return null;
                }

                if (!Login())
                {
                    return null;
                }

                String sFileName = Path.GetFileName(pLocalFilePath);
                String sDescription = Path.GetFileNameWithoutExtension(pLocalFilePath);
                String sExt = Path.GetExtension(pLocalFilePath).ToLower();

                Int32 iDocumentID = -1;
                if (FileExists((pDMSFolder as DMSProjectWiseFolder).ProjectID, sFileName, out iDocumentID))
                {
                    if (pOverwrite)
                    {
                        // When the existing document is open in the application, check-out and
                        // file copy run synchronously on the UI thread, and the open document's
                        // DMS document is returned.
                        var replaceDocument = Redline.Core.Documents.GetActiveAndInactiveDocument((pDMSFolder as DMSProjectWiseFolder).BuildRemotePath(iDocumentID, sFileName));
                        if (replaceDocument != null)
                            return Redline.Core.GetInvoker().Invoke<ADMSDocument>(()
                                =>
                            {
                                DMSProjectWiseDocument dmsDocument = replaceDocument.DMSDocument as DMSProjectWiseDocument;
                                if (!CheckOut(dmsDocument, pShowErrMsg))
                                {
                                    return null;
                                }

                                // override it
                                dmsDocument.CopyToLocalFile(sFilePath);

                                return dmsDocument;
                            });


                        // Otherwise a temporary DMS document is built. CanEdit(true) records
                        // whether it was already checked out to this user before this call.
                        DMSProjectWiseDocument dmsDocumentNoDoc = new DMSProjectWiseDocument(this, ADMSCheckoutState.None,
                            (pDMSFolder as DMSProjectWiseFolder).ProjectID, iDocumentID, (pDMSFolder as DMSProjectWiseFolder).PathNoSite, _inputManager);

                        Boolean inToMe = dmsDocumentNoDoc.CanEdit(true);

                        StringBuilder sbInFilePath = new StringBuilder(MAX_PATH);
                        if (!CheckOut((pDMSFolder as DMSProjectWiseFolder).ProjectID, iDocumentID,
                                                    null, sbInFilePath, pShowErrMsg))
                        {
                            return null;
                        }

                        dmsDocumentNoDoc.UpdateLocalFile(sbInFilePath.ToString(), ADMSCheckoutState.ToMe);

                        File.Copy(sFilePath, dmsDocumentNoDoc.LocalFileName, true);

                        // Checks the new content in only when this call did the check-out, so a
                        // document the user already had out stays out.
                        if (!inToMe && dmsDocumentNoDoc.CanCheckIn(false))
                        {
                            CheckIn(dmsDocumentNoDoc, null, -1);
                        }
                        return dmsDocumentNoDoc;
                    }
                    else if (pShowErrMsg)
                    {
                        String errorMessage = String.Format(CoreLoc.Translated.ErrCannotCreateFileAlreadyExists,
                            Path.Combine(pDMSFolder.Path, sFileName));

                        _messageManager.DoErrorMessage(errorMessage);
                    }
                }
                else
                {
                    AADOCCREATE_PARAM pRtnParam = new AADOCCREATE_PARAM();
                    // Bit 0x4 is added to the mask only when aaApi_GetFExtensionApplication
                    // returns a positive id: 0x10033 | 0x4 = 0x10037.
                    pRtnParam.ulMask = 0x10033;
                    pRtnParam.lProjectId = (pDMSFolder as DMSProjectWiseFolder).ProjectID;
                    pRtnParam.lFileType = AADMS_PAR;
                    pRtnParam.lItemType = 10;
                    if (!String.IsNullOrEmpty(sExt))
                    {
                        pRtnParam.lApplicationId = aaApi_GetFExtensionApplication(sExt);
                        if (pRtnParam.lApplicationId > 0)
                        {
                            pRtnParam.ulMask |= 0x4;
                        }
                    }
                    else
                    {
                        pRtnParam.lApplicationId = 0;
                    }

                    pRtnParam.lDepartmentId = 0;
                    // File name and name are both the bare file name, the description drops the
                    // extension, and the source is the full local path. For example,
                    // "C:\tmp\plan.pdf" gives "plan.pdf", "plan.pdf" and "plan".
                    pRtnParam.lpctstrFileName = sFileName;
                    pRtnParam.lpctstrName = sFileName;
                    pRtnParam.lpctstrDesc = sDescription;
                    pRtnParam.lStorageId = 0;
                    pRtnParam.lpctstrSourceFile = sFilePath;
                    pRtnParam.lpctstrVersion = null;
                    pRtnParam.lptstrWorkingFile = null;
                    pRtnParam.lBufferSize = 0;
                    pRtnParam.ulFlags = 0;
                    pRtnParam.lWorkspaceProfileId = 0;
                    pRtnParam.bLeaveOut = false;
                    pRtnParam.lAttributeId = 0;
                    pRtnParam.guidDocument = IntPtr.Zero;
                    pRtnParam.guidProject = IntPtr.Zero;
                    pRtnParam.handledRelations = 0;

                    // The new document id is looked up again by file name.
                    if (aaApi_CreateDocument2(ref pRtnParam))
                    {
                        if (FileExists((pDMSFolder as DMSProjectWiseFolder).ProjectID, sFileName, out iDocumentID))
                        {
                            return new DMSProjectWiseDocument(this, ADMSCheckoutState.None, pRtnParam.lProjectId,
                                iDocumentID, (pDMSFolder as DMSProjectWiseFolder).PathNoSite, sFileName, false, _inputManager);
                        }
                    }
                    else if (pShowErrMsg)
                    {
                        ShowErrorMessage();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }


            return null;
        }

        /// <summary>
        /// Lists the documents of a folder's project, fetching each one: check-out if already out
        /// to this user, copy-out otherwise. Kept are documents whose extension matches
        /// pFilterByExt (case-insensitive), documents with no extension, and all documents when the
        /// filter is empty. If a document with the same remote path is open, its existing DMS
        /// document is used. An empty project, an error or an exception returns null, not an empty
        /// array.
        /// </summary>
        internal ADMSDocument[] GetDMSDocuments(DMSProjectWiseFolder pDMSProjectWiseFolder, String pFilterByExt)
        {
            try
            {
                if (!Login())
                {
                    return null;
                }

                Int32 lCount = 0;
                Int32 lProjectId = pDMSProjectWiseFolder.ProjectID;

                if ((lCount = aaApi_SelectDocumentsByProjectId(lProjectId)) > 0)
                {
                    List<ADMSDocument> dmsDocumentList = new List<ADMSDocument>();

                    for (int i = 0; i < lCount; ++i)
                    {
                        Int32 lDocumentId = aaApi_GetDocumentId(i);
                        if (lDocumentId != 0)
                        {
                            Boolean bIsOutToMe = false;
                            // A document string property supplies the file name whose extension
                            // the filter tests.
                            String sExtension = Path.GetExtension(Marshal.PtrToStringUni(aaApi_GetDocumentStringProperty(21, i)));

                            if (String.IsNullOrEmpty(sExtension) || String.IsNullOrEmpty(pFilterByExt) || sExtension.Equals(pFilterByExt, StringComparison.OrdinalIgnoreCase))
                            {
                                aaApi_IsDocumentCheckedOutToMe(lProjectId, lDocumentId, out bIsOutToMe);

                                UInt32 dwFlags = bIsOutToMe ? AADMS_DOCFETCH_CHECKOUT : AADMS_DOCFETCH_COPYOUT;

                                StringBuilder sbFilePath = new StringBuilder(MAX_PATH);
                                if (aaApi_FetchDocumentFromServer(dwFlags, lProjectId, lDocumentId, null, sbFilePath, MAX_PATH))
                                {
                                    DMSProjectWiseDocument projectWiseDocument = new DMSProjectWiseDocument(this,
                                        bIsOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None,
                                        lProjectId, lDocumentId, pDMSProjectWiseFolder.PathNoSite,
                                        sbFilePath.ToString(), false, _inputManager);
                                    var doc = Redline.Core.Documents.GetActiveAndInactiveDocument(projectWiseDocument.RemoteFilePath);
                                    if (doc != null)
                                        dmsDocumentList.Add(doc.DMSDocument as ADMSDocument);
                                    else
                                        dmsDocumentList.Add(projectWiseDocument);
                                }
                            }
                        }
                    }

                    return dmsDocumentList.ToArray();
                }
                else if (lCount < 0)
                {
                    String sError = GetErrorMessage();
                    PDFUtil.Report.Err(sError);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        /// <summary>
        /// Lists child projects of a folder's project. The criteria set only ulFlags 0x4 and
        /// lParentId, with every other field zero or null. Each non-zero project id is turned into
        /// a path and kept only when the folder reports it as a sub-folder. Null is returned when
        /// not logged in, when nothing is found, on error or on exception.
        /// </summary>
        internal ADMSFolder[] GetDMSFolders(DMSProjectWiseFolder pDMSProjectWiseFolder)
        {
            if (!Login())
            {
                return null;
            }

            Int32 lCount = 0;
            Int32 lProjectId = pDMSProjectWiseFolder.ProjectID;
            AADMSPROJITEM lpCriteria = new AADMSPROJITEM();
            lpCriteria.ulFlags = 0x4;
            lpCriteria.lProjectId = 0;
            lpCriteria.lEnvironmentId = 0;
            lpCriteria.lParentId = pDMSProjectWiseFolder.ProjectID;
            lpCriteria.lStorageId = 0;
            lpCriteria.lManagerId = 0;
            lpCriteria.lTypeId = 0;
            lpCriteria.lWorkflowId = 0;
            lpCriteria.lptstrName = null;
            lpCriteria.lptstrDesc = null;
            lpCriteria.lManagerType = 0;
            lpCriteria.lWorkspaceProfileId = 0;
            lpCriteria.guidVault = IntPtr.Zero;
            lpCriteria.lComponentClassId = 0;
            lpCriteria.lComponentInstanceId = 0;
            lpCriteria.projFlagMask = 0;
            lpCriteria.projFlags = 0;

            try
            {
                if ((lCount = aaApi_SelectProjectsByStruct(lProjectId, ref lpCriteria)) > 0)
                {
                    List<ADMSFolder> dmsFolderList = new List<ADMSFolder>();

                    for (int i = 0; i < lCount; ++i)
                    {
                        lProjectId = aaApi_GetProjectId(i);
                        if (lProjectId != 0)
                        {
                            String sFolderPath = null;
                            if (aaApi_GetProjectNamePath(lProjectId, false,
                                    Path.DirectorySeparatorChar, out sFolderPath, GetServerFileFilenameLength(null)) &&
                                pDMSProjectWiseFolder.IsSubFolder(sFolderPath))
                            {
                                dmsFolderList.Add(new DMSProjectWiseFolder(this, lProjectId, sFolderPath));
                            }
                        }
                    }

                    return dmsFolderList.ToArray();
                }
                else if (lCount < 0)
                {
                    String sError = GetErrorMessage();
                    PDFUtil.Report.Err(sError);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        /// <summary>
        /// Reads the client's last error message as UTF-16; returns an empty string if the read
        /// throws.
        /// </summary>
        private static String GetErrorMessage()
        {
            try
            {
                return Marshal.PtrToStringUni(aaApi_GetLastErrorMessage());
            }
            catch { }

            return "";
        }

        private void ShowErrorMessage()
        {
            ShowErrorMessage(null);
        }

        /// <summary>
        /// Shows the last native error message and its detail. With extra text, the three parts are
        /// separated by line breaks. Without it, message and detail are joined directly and
        /// followed by one line break.
        /// </summary>
        private void ShowErrorMessage(String pAppenedErrorMessage)
        {
            if (!String.IsNullOrEmpty(pAppenedErrorMessage))
            {
                _messageManager.DoErrorMessage(Marshal.PtrToStringUni(aaApi_GetLastErrorMessage()) + "\r\n" +
                                                Marshal.PtrToStringUni(aaApi_GetLastErrorDetail()) + "\r\n" + pAppenedErrorMessage); // Added to fix CR6932.
            }
            else
            {
                _messageManager.DoErrorMessage(Marshal.PtrToStringUni(aaApi_GetLastErrorMessage()) +
                                                Marshal.PtrToStringUni(aaApi_GetLastErrorDetail()) + "\r\n"); // Added to fix CR6932.
            }
        }

        /// <summary>
        /// Activates the data source and, when the document can be checked in, logs in and shows
        /// the native check-in dialog for that single document. Returns true only when the dialog
        /// returns IDOK.
        /// </summary>
        public Boolean CheckinDlg(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                Activate();

                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                    {
                        return false;
                    }

                    Boolean bNewVersion = false;
                    AADOC_ITEM oItem = pProjectWiseDocument.GetAADocItem();
                    if (aaApi_DocumentCheckInActionDlg2(ParentForm.Handle, CoreLoc.Translated.StrCheckin, 0, 0, oItem, 1, ref bNewVersion, null, 35) == IDOK)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }


        /// <summary>
        /// Checks out a document named by the id form "name.projectId,documentId" and returns a DMS
        /// document marked as out to this user. The ids are parsed from the text after the last
        /// dot; without a comma there, reading sTemp[1] throws and the catch returns null. A path
        /// without any separator, a failed login or a failed check-out also return null.
        /// </summary>
        public override ADMSDocument CheckOut(String pFilePath, bool pSharePointReadonlyFlag = true)
        {
            try
            {
                // Trim the PW:
                if (pFilePath.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                {
                    pFilePath = pFilePath.Substring(3);
                }

                Int32 nIndex = pFilePath.LastIndexOf('.');
                if (nIndex == -1)
                {
                    return null;
                }

                String[] sTemp = pFilePath.Substring(nIndex + 1).Split(',');

                Int32 projectId;
                Int32 documentId;

                if (!Int32.TryParse(sTemp[0], out projectId))
                {
                    return null;
                }
                if (!Int32.TryParse(sTemp[1], out documentId))
                {
                    return null;
                }

                Int32 lIndex = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (lIndex == -1)
                {
                    return null;
                }
                String siteName = pFilePath.Substring(0, lIndex);
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);

                if (!Login())
                {
                    return null;
                }

                StringBuilder filePathBuffer = new StringBuilder(MAX_PATH);
                if (!CheckOut(projectId, documentId, null, filePathBuffer, false))
                {
                    return null;
                }

                // Determine the project path
                String sProjectPath;
                aaApi_GetProjectNamePath(projectId, false,
                    Path.DirectorySeparatorChar, out sProjectPath, GetServerFileFilenameLength(filePathBuffer.ToString()));

                return new DMSProjectWiseDocument(this, ADMSCheckoutState.ToMe, projectId, documentId, sProjectPath,
                                                  filePathBuffer.ToString(), false, _inputManager);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }
        /// <summary>
        /// Makes sure the document is checked out to this user. If CanEdit(true) already allows
        /// editing, returns true. Otherwise it checks the document out into the folder of its
        /// current local file and updates the local file with the path the client returned. A
        /// document that is not a DMSProjectWiseDocument throws inside the try and yields false.
        /// </summary>
        public Boolean CheckOut(ADMSDocument pDMSDocument, Boolean pShowErrors)
        {
            try
            {
                if (!(pDMSDocument as DMSProjectWiseDocument).CanEdit(true))
                {
                    Boolean bIsCheckedOut = false;
                    StringBuilder sbInFilePath = new StringBuilder(MAX_PATH);
                    if (bIsCheckedOut = CheckOut((pDMSDocument as DMSProjectWiseDocument).ProjectID, (pDMSDocument as DMSProjectWiseDocument).DocumentID,
                                                  System.IO.Path.GetDirectoryName((pDMSDocument as DMSProjectWiseDocument).LocalFileName), sbInFilePath, pShowErrors))
                    {
                        (pDMSDocument as DMSProjectWiseDocument).UpdateLocalFile(sbInFilePath.ToString(), bIsCheckedOut ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None);
                    }

                    return bIsCheckedOut;
                }

                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }


            return false;
        }

        /// <summary>
        /// Logs in and checks out one document, writing the local path into pFileNameBuffer (up to
        /// MAX_PATH characters). A null working directory is passed through to the client. Errors
        /// are shown only when pShowErrors is set.
        /// </summary>
        private Boolean CheckOut(Int32 pProjectId, Int32 pDocumentId, String pWorkingDir, StringBuilder pFileNameBuffer, Boolean pShowErrors)
        {
            try
            {
                if (!Login())
                {
                    return false;
                }

                if (aaApi_CheckOutDocument(pProjectId, pDocumentId, pWorkingDir, pFileNameBuffer, MAX_PATH))
                {
                    return true;
                }
                else
                {
                    if (pShowErrors)
                    {
                        ShowErrorMessage();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }


            return false;
        }

        /// <summary>
        /// Queries the server for the check-out state and caches it on the document. When login or
        /// the query fails, it returns false and leaves the cache unchanged.
        /// </summary>
        public Boolean IsCheckedOutByMe(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                if (!Login())
                {
                    return false;
                }
                Boolean bIsCheckedOut;
                if (aaApi_IsDocumentCheckedOutToMe(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, out bIsCheckedOut))
                {
                    pProjectWiseDocument.SetCachedCheckedOutState(bIsCheckedOut ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None);

                    return bIsCheckedOut;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }


            return false;
        }

        /// <summary>
        /// Checks in a document that can be checked in. It saves the document first if dirty, and a
        /// failed save aborts. It then decides whether the local file changed and either checks it
        /// in leaving a local copy or just releases the check-out leaving a copy. Either way the
        /// cached state becomes None on success, or the native error is shown on failure.
        /// </summary>
        public Boolean CheckIn(DMSProjectWiseDocument pProjectWiseDocument, String pComments, Int32 pProgressId)
        {
            try
            {
                Activate();

                // Checkin
                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                    {
                        return false;
                    }

                    // Save document(s)
                    Document psDoc = pProjectWiseDocument.Document;

                    if (psDoc != null && psDoc.IsDirty && !psDoc.Save(APreferences.Keg.DocumentSaveMode, pProgressId))
                    {
                        return false;
                    }

                    Int32 result;
                    Boolean localModified = true;
                    aaApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out result, out localModified);

                    Boolean success;

                    // When the client reports no local modification, the server and local file
                    // sizes are compared as a second test. Example: 1048576 server bytes against
                    // 1050000 local bytes count as modified and are checked in; equal sizes only
                    // release the check-out.
                    if (!localModified)
                    {
                        // Check if document contents where changed, just compare the file sizes.
                        UInt64 serverFileSize = 0;
                        UInt64 fileSize = 1;

                        if (!aaApi_GetDocumentFileSize64(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, out serverFileSize))
                        {
                            PDFUtil.Report.Err(GetErrorMessage());
                        }

                        try
                        {
                            if (File.Exists(pProjectWiseDocument.LocalFileName))
                            {
                                var info = new FileInfo(pProjectWiseDocument.LocalFileName);
                                fileSize = (UInt64)info.Length;
                            }
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }

                        // If error happened querying either file size, then we assume the file changed (just checkin to be safe)
                        localModified = (serverFileSize != fileSize);
                    }

                    if (localModified)
                    {
                        if (success = aaApi_CheckInDocumentLeaveCopy(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID))
                        {
                            // Check in and release
                            pProjectWiseDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
                        }
                        else
                        {
                            ShowErrorMessage();
                        }
                    }
                    else
                    {
                        // Leave copy
                        if (success = aaApi_FreeDocumentLeaveCopy(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, 0))
                        {
                            pProjectWiseDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);

                        }
                        else
                        {
                            ShowErrorMessage();
                        }
                    }

                    return success;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Saves the document if dirty and pushes the local copy to the server with
        /// aaApi_RefreshDocumentServerCopy; no cached state is changed here. Returns the native
        /// result and shows the error on failure.
        /// </summary>
        public Boolean UpdateCheckOut(DMSProjectWiseDocument pProjectWiseDocument, String pComments, Int32 pProgressId)
        {
            try
            {
                Activate();

                // Update Checkout
                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                    {
                        return false;
                    }

                    // Save document(s)
                    Document psDoc = pProjectWiseDocument.Document;

                    if (psDoc != null && psDoc.IsDirty && !psDoc.Save(APreferences.Keg.DocumentSaveMode, pProgressId))
                    {
                        return false;
                    }

                    Boolean bSuccess = aaApi_RefreshDocumentServerCopy(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID);
                    if (!bSuccess)
                    {
                        ShowErrorMessage();
                    }

                    return bSuccess;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Abandons a check-out. If the open document is dirty or the local file was modified, the
        /// user must confirm first. With an unmodified local file, the check-out is released
        /// leaving the copy. Otherwise the local file is released, the check-out freed and a fresh
        /// copy fetched with COPYOUT. The cached state is set to match the outcome.
        /// </summary>
        public Boolean UndoCheckOut(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                Activate();

                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                    {
                        return false;
                    }

                    Int32 result;
                    Boolean localModified;

                    Boolean localCopyIsUpToDate = aaApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out result, out localModified);

                    Boolean documentHasChanged = ((pProjectWiseDocument.Document != null && pProjectWiseDocument.Document.IsDirty) || localModified);

                    if (documentHasChanged)
                    {
                        DialogQuestion dialog = new DialogQuestion();

                        String msg = String.Format(CoreLoc.Translated.StrFileHasUnsavedChangesContinue, Path.GetFileName(pProjectWiseDocument.RemoteFileName));
                        dialog.SetupQuestion(CoreLoc.Translated.StrDocumentHasChanged, msg, DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (dialog.ShowDialog(ParentForm) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }

                    Boolean bSuccess;
                    if (!localModified)
                    {
                        if (!(bSuccess = aaApi_FreeDocumentLeaveCopy(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, 0)))
                        {
                            ShowErrorMessage();
                        }

                        if (pProjectWiseDocument.Document != null && pProjectWiseDocument.Document.IsDirty)
                        {
                            pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, bSuccess ? ADMSCheckoutState.None : ADMSCheckoutState.ToMe); // Overrides the IsDirty flag
                        }
                        else
                        {
                            pProjectWiseDocument.SetCachedCheckedOutState(bSuccess ? ADMSCheckoutState.None : ADMSCheckoutState.ToMe);
                        }

                        return bSuccess;
                    }
                    else
                    {
                        pProjectWiseDocument.ReleaseLocalFile();

                        try
                        {
                            if ((bSuccess = aaApi_FreeDocument(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, 0)))
                            {
                                StringBuilder filePathBuffer = new StringBuilder(MAX_PATH);
                                bSuccess = aaApi_FetchDocumentFromServer(AADMS_DOCFETCH_COPYOUT, pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, null, filePathBuffer, MAX_PATH);
                            }
                        }
                        finally
                        {
                            // Runs even when a native call throws, so on this path the document is
                            // marked not checked out whatever the outcome.
                            pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, ADMSCheckoutState.None);
                        }

                        if (!bSuccess)
                        {
                            ShowErrorMessage();
                        }

                        return bSuccess;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Releases the check-out only when the client reports no local modification, leaving the
        /// copy and updating the cached state. With a modified local file nothing is done and false
        /// is returned.
        /// </summary>
        internal Boolean ReleaseCheckOutNotModified(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                Activate();

                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                    {
                        return false;
                    }

                    Int32 result;
                    Boolean localModified;
                    Boolean bSuccess = false;

                    aaApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out result, out localModified);

                    if (!localModified)
                    {
                        if (!(bSuccess = aaApi_FreeDocumentLeaveCopy(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, 0)))
                        {
                            ShowErrorMessage();
                        }

                        pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, bSuccess ? ADMSCheckoutState.None : ADMSCheckoutState.ToMe);
                    }

                    return bSuccess;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }


        /// <summary>
        /// Shows the document's attribute sheet modally. Modality is switched on, the sheet's
        /// document list is cleared (count 0, null arrays), then the sheet opens for this project
        /// and document with attribute id 0.
        /// </summary>
        public void ShowProperties(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                if (!Login())
                {
                    return;
                }

                aaApi_SetAttributeSheetModality(true);
                aaApi_SetAttributeSheetDocuments(0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);
                aaApi_AttributeSheetModifyDocument(pProjectWiseDocument.ProjectID, pProjectWiseDocument.DocumentID, 0);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Re-activates this data source and calls partner start-up before delegating the lookup to
        /// DMSManager. An exception from the native call is only reported.
        /// </summary>
        public override ADMSDocument FindDMSDocument(String pFilePath)
        {
            Activate();
            try
            {
                aaApi_CallPartnerStartUp();
            }
            catch (Exception ex)
            { PDFUtil.Report.Err(ex); }

            return DMSManager.FindDMSDocument(pFilePath);
        }

        /// <summary>
        /// True when FileExists finds the file name in the folder's project.
        /// </summary>
        internal Boolean DocumentExists(DMSProjectWiseFolder pDMSFolder, String pFileName)
        {
            Int32 iDocID = 0;
            return FileExists((pDMSFolder as DMSProjectWiseFolder).ProjectID, pFileName, out iDocID);
        }

        /// <summary>
        /// Returns a folder for an existing project path. When the path does not resolve, it
        /// returns a placeholder folder with project id -1 if pCreateOnServer is false, and null if
        /// it is true.
        /// </summary>
        public override ADMSFolder CreateFolder(String pPath, Boolean pCreateOnServer)
        {
            if (!Login())
            {
                return null;
            }

            Int32 lProjectId;
            if (ProjectExists(pPath, out lProjectId))
            {
                return new DMSProjectWiseFolder(this, lProjectId, DMSProjectWiseFolder.GetPathNoSite(pPath));
            }

            return !pCreateOnServer ? new DMSProjectWiseFolder(this, -1, DMSProjectWiseFolder.GetPathNoSite(pPath)) : null;
        }

        /// <summary>
        /// Returns a child folder of a DMS folder, creating it on the server when needed. An
        /// existing child is returned with its id; without pCreateOnServer a placeholder with id -1
        /// is returned. Creation uses the first storage selected for the parent and the current
        /// user as manager. It passes zero for type, workflow, workspace profile and access source,
        /// and no description.
        /// </summary>
        public override ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, String pSubFolderName, Boolean pCreateOnServer)
        {
            try
            {

                if (!Login())
                {
                    return null;
                }

                DMSProjectWiseFolder pwParentFolder = (pParentDMSFolder as DMSProjectWiseFolder);
                if (pwParentFolder == null)
                {
                    return null;
                }

                Int32 rtnProjectId;
                if (ProjectExists(pwParentFolder.ProjectID, pSubFolderName, out rtnProjectId))
                {
                    return new DMSProjectWiseFolder(this, rtnProjectId, System.IO.Path.Combine(pwParentFolder.PathNoSite, pSubFolderName));
                }
                else if (!pCreateOnServer)
                {
                    return new DMSProjectWiseFolder(this, -1, System.IO.Path.Combine(pwParentFolder.PathNoSite, pSubFolderName));
                }



                Int32 docStorage = aaApi_SelectStoragesForProject(pwParentFolder.ProjectID);
                if (docStorage == -1)
                {
                    PDFUtil.Report.Err(GetErrorMessage());
                }

                // A -1 count was logged above; both -1 and 0 storages end here with null.
                if (docStorage <= 0)
                {
                    return null;
                }

                Int32 storageId = aaApi_GetStorageId(0);
                if (storageId == 0)
                {
                    return null;
                }

                Int32 userId = aaApi_GetCurrentUserId();
                if (userId <= 0)
                {
                    return null;
                }

                if (aaApi_CreateProject(out rtnProjectId, pwParentFolder.ProjectID, storageId,
                                        userId, 0, 0, 0, 0, pSubFolderName, null))
                {
                    return new DMSProjectWiseFolder(this, rtnProjectId,
                        Path.Combine(pwParentFolder.PathNoSite, pSubFolderName));
                }
                else
                {
                    PDFUtil.Report.Err(GetErrorMessage());
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }

        /// <summary>
        /// Always None for this DMS.
        /// </summary>
        public override DMSHyperlinkMode HyperlinkMode
        {
            get
            {
                return DMSHyperlinkMode.None;
            }
        }

        /// <summary>
        /// Adds the "PW:" prefix unless it is already there, checked case-insensitively.
        /// "\\srv\Proj\a.pdf" becomes "PW:\\srv\Proj\a.pdf", and "pw:\\srv" is returned unchanged.
        /// </summary>
        public override String BuildFullPath(String pURL)
        {
            if (pURL.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
            {
                return pURL;
            }

            return PREFIX_KEY + pURL;
        }

        /// <summary>
        /// Only converts forward slashes to backslashes, e.g. "srv/Proj/a.pdf" to "srv\Proj\a.pdf";
        /// escapes are not decoded.
        /// </summary>
        internal override String FormatURIPath(String pPath)
        {
            pPath = pPath.Replace('/', '\\');

            return pPath;
        }

        /// <summary>
        /// False when the config's factory is not a DMSProjectWiseFactory; otherwise it returns the
        /// factory's own flag.
        /// </summary>
        private bool Is2023OrAfter
        {
            get
            {
                var c = DMSConfig.DMSFactory as DMSProjectWiseFactory;
                return c != null && c.Is2023OrAfter;
            }
        }
    }
}
