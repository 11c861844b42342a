/*
 * Connects the application to a ProjectWise document server through its native client libraries,
 * which are located from the registry, loaded once per process and called through delegates bound
 * on first use. Initialize records the library folder, starts the native API and runs a background
 * thread that later queues partner-mode setup on the UI thread; PWLogin waits for that thread
 * before showing the native login dialog. The dialog, open, save, folder and check-in methods turn
 * PW: paths or ids into native calls and wrap local copies in document and folder objects. Library
 * handles and bound delegates are static and shared, while session and credentials belong to each
 * instance.
 */
namespace Mirilix.Framework.DMS.ProjectWise
{
    using Mirilix.Framework;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.DMS;
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Tabs;
    using DradeZa;
    using DradeZa.Dependencies;
    using DradeZa.Util;
    using Mirilix.Utilities.Interop;
    using Mirilix.Core.Utilities.Interop;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Path = System.IO.Path;

    /// <summary>
    /// Implements ADMS for ProjectWise. Every instance shares the loaded libraries and the bound
    /// native entry points through static fields, so only one client library folder can serve the
    /// process; meeting a second, different folder makes LoadPWDLLLocationFromRegistry and
    /// Initialize throw.
    /// </summary>
    public class DMSProjectWise : ADMS
    {
        /// <summary>
        /// Despite [Flags], these are plain numbers: STS (3) equals NATIVE | WINDOWS. Compare them
        /// with ==.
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

        #region Constants
        /// <summary>
        /// Type keys compared with DMSProjectWiseFactory.RegKey to choose the registry version
        /// folder, and stored in s_lastedLoggedInType so the v8i and XM libraries are never both
        /// used in one process. GetDMSRegKeys can report REG_PROJECTWISE_V8I and
        /// REG_PROJECTWISE_XM.
        /// </summary>
        public const string REG_PROJECTWISE_V8I = "ProjectWise v8i";
        public const string REG_PROJECTWISE_XM = "ProjectWise XM";
        public const string REG_PROJECTWISE_V2023 = "ProjectWise 2023";
        /// <summary>
        /// Prefix of ProjectWise paths such as PW:\\DS\Proj\a.pdf. Several methods strip it with
        /// Substring(3), which depends on this value being exactly three characters long;
        /// BuildFullPath adds it back.
        /// </summary>
        public const string PREFIX_KEY = "PW:";

        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE whose subkeys are version folders. A folder's Path value
        /// joined with the bin suffix gives the directory of the client libraries; for example a
        /// Path of C:\PW gives C:\PW\bin.
        /// </summary>
        private const string PW_REGISTRYBASE = "SOFTWARE\\Bentley\\ProjectWise";
        /// <summary>
        /// Version subkey names are matched exactly: GetDMSRegKeys maps 08.11 to
        /// REG_PROJECTWISE_V8I and 08.09 to REG_PROJECTWISE_XM, and both registry readers fall back
        /// to 08.11 for any other type key.
        /// </summary>
        private const string PW_FOLDER_VERSION_V8I = "08.11";
        private const string PW_FOLDER_VERSION_V8XM = "08.09";
        private const string PW_REGPATH_VALUE = "Path";
        private const string PW_REGPATH_SUFFIX = "bin";

        /// <summary>
        /// Client library file names. dmscli.dll is loaded into hUTLIB and is also the file whose
        /// presence GetDMSRegKeys and Initialize check; dmawin.dll goes to hWINDLL, dmsgen.dll to
        /// hDLL and dmactrl.dll to hEXEDLL.
        /// </summary>
        private const string dmsDLLName = "dmscli.dll";
        private const string winDLLName = "dmawin.dll";
        private const string genDLLName = "dmsgen.dll";
        private const string ctrlDLLName = "dmactrl.dll";
        #endregion

        #region Structures
        /// <summary>
        /// Extra button for the open dialog. Being a class with sequential layout, it is marshalled
        /// as a pointer to its fields, so null passes a null pointer; OpenFilesDlg passes null when
        /// PWUseEExplorerKey is true.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AAOPENDLGBUTTON
        {
            [MarshalAs(UnmanagedType.U2)] public UInt16 uiCommandId;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpctstrButtonText;
        }

        /// <summary>
        /// Project and document id pair, eight bytes with sequential layout.
        /// AaApiGetDocumentIdsByGUIDs reads an array of these from native memory with a stride of
        /// Marshal.SizeOf, so item i starts at byte offset i * 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AADOC_ITEM
        {
            [MarshalAs(UnmanagedType.I4)] public int lProjectId;
            [MarshalAs(UnmanagedType.I4)] public int lDocumentId;
        }

        /// <summary>
        /// Sequential layout of a project id, a document id, a pointer to a UTF-16 file path and a
        /// four-byte BOOL read-only flag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class OPENMULTIDOC
        {
            [MarshalAs(UnmanagedType.I4)] public int ProjectId;
            [MarshalAs(UnmanagedType.I4)] public int DocumentId;
            [MarshalAs(UnmanagedType.LPWStr)] public string FilePath;
            [MarshalAs(UnmanagedType.Bool)] public bool ReadOnly;
        }

        /// <summary>
        /// Argument of the partner callback. PartnerCommandHandlerHandler acts only when iCommandId
        /// is 1 and iCmdParamCount is positive, and reads oCmdParam as the address of a pointer to
        /// an AAOPENDOCITEM; the IntPtr fields carry native pointers unconverted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AAPARTNERCOMMAND
        {
            [MarshalAs(UnmanagedType.U4)] public uint iFlags;
            [MarshalAs(UnmanagedType.I4)] public int iCommandId;
            [MarshalAs(UnmanagedType.U4)] public uint iCmdParam;
            public IntPtr sCmdText;
            [MarshalAs(UnmanagedType.I4)] public int iCmdParamCount;
            public IntPtr oCmdParam;
            public IntPtr oCmdParam2;
        }

        /// <summary>
        /// Field order and types must match the native layout exactly, because instances are passed
        /// to the native calls.
        /// </summary>
        public struct AADMSPROJITEM
        {
            [MarshalAs(UnmanagedType.U4)] public UInt32 ulFlags;
            [MarshalAs(UnmanagedType.I4)] public Int32 lProjectId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lEnvironmentId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lParentId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lStorageId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lManagerId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lTypeId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lWorkflowId;
            [MarshalAs(UnmanagedType.LPWStr)] public String lptstrName;
            [MarshalAs(UnmanagedType.LPWStr)] public String lptstrDesc;
            [MarshalAs(UnmanagedType.I4)] public Int32 lManagerType;
            [MarshalAs(UnmanagedType.I4)] public Int32 lWorkspaceProfileId;
            public IntPtr guidVault;
            [MarshalAs(UnmanagedType.I4)] public Int32 lComponentClassId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lComponentInstanceId;
            [MarshalAs(UnmanagedType.U4)] public UInt32 projFlagMask;
            [MarshalAs(UnmanagedType.U4)] public UInt32 projFlags;
        }

        /// <summary>
        /// Parameter block for aaApi_CreateDocument2, passed by reference so the native side reads
        /// the fields in exactly this order and can write values back. Strings go as UTF-16
        /// pointers and the guid fields as raw pointers, which CreateDocument leaves at zero while
        /// filling every other field.
        /// </summary>
        public struct AADOCCREATE_PARAM
        {
            [MarshalAs(UnmanagedType.U4)] public UInt32 ulMask;
            [MarshalAs(UnmanagedType.I4)] public Int32 lProjectId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lDocumentId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lFileType;
            [MarshalAs(UnmanagedType.I4)] public Int32 lItemType;
            [MarshalAs(UnmanagedType.I4)] public Int32 lApplicationId;
            [MarshalAs(UnmanagedType.I4)] public Int32 lDepartmentId;
            [MarshalAs(UnmanagedType.LPWStr)] public String lpctstrFileName;
            [MarshalAs(UnmanagedType.LPWStr)] public String lpctstrName;
            [MarshalAs(UnmanagedType.LPWStr)] public String lpctstrDesc;
            [MarshalAs(UnmanagedType.I4)] public Int32 lStorageId;
            [MarshalAs(UnmanagedType.LPWStr)] public String lpctstrSourceFile;
            [MarshalAs(UnmanagedType.LPWStr)] public String lpctstrVersion;
            [MarshalAs(UnmanagedType.LPWStr)] public String lptstrWorkingFile;
            [MarshalAs(UnmanagedType.I4)] public Int32 lBufferSize;
            [MarshalAs(UnmanagedType.U4)] public UInt32 ulFlags;
            [MarshalAs(UnmanagedType.I4)] public Int32 lWorkspaceProfileId;
            [MarshalAs(UnmanagedType.Bool)] public Boolean bLeaveOut;
            [MarshalAs(UnmanagedType.I4)] public Int32 lAttributeId;
            public IntPtr guidProject;
            public IntPtr guidDocument;
            [MarshalAs(UnmanagedType.LPWStr)] public String pMimeType;
            [MarshalAs(UnmanagedType.U4)] public UInt32 handledRelations;
        }

        /// <summary>
        /// Document description handed over in partner mode. PartnerCommandHandlerHandler uses the
        /// project and document ids, switches the partner connection with iIdxDatasource, opens
        /// sFileName as the local file, and turns a non-zero iCheckedOut into
        /// ADMSCheckoutState.ToMe.
        /// </summary>
        public struct AAOPENDOCITEM
        {
            [MarshalAs(UnmanagedType.I4)] public Int32 iProjectId;
            [MarshalAs(UnmanagedType.I4)] public Int32 iDocumentId;
            [MarshalAs(UnmanagedType.I4)] public Int32 iSetId;
            [MarshalAs(UnmanagedType.I4)] public Int32 iCheckedOut;
            [MarshalAs(UnmanagedType.I4)] public Int32 iIdxDatasource;
            [MarshalAs(UnmanagedType.LPWStr)] public String sFileName;
            [MarshalAs(UnmanagedType.LPWStr)] public String sDisplayName;
        }
        #endregion

        #region Private member variables
        /// <summary>
        /// Folder of the client libraries for the whole process, set by
        /// LoadPWDLLLocationFromRegistry or Initialize only while it is null and cleared by
        /// FreePWDLLs. Every Load*Dll method returns false while it is null, so each native wrapper
        /// then falls back to its failure value.
        /// </summary>
        internal static string s_dllLocation;
        /// <summary>
        /// Type key that set s_dllLocation. GetDataSources refuses to list v8i data sources while
        /// it holds the XM key, and the reverse, returning null after a warning.
        /// </summary>
        internal static string s_lastedLoggedInType = string.Empty;
        /// <summary>
        /// True once the native API has been initialised for the process, by GetDataSources or by
        /// Initialize, so GetDataSources does not initialise it again.
        /// </summary>
        internal static bool s_settingsChecked;

        /// <summary>
        /// Handle of the data source made active by the login dialog, read with
        /// aaApi_GetActiveDatasource. CheckSession reactivates it before work that depends on the
        /// active data source, and LogoutInternal logs it out and sets it back to zero.
        /// </summary>
        private IntPtr m_pPWSession;
        /// <summary>
        /// Result of this instance's aaApi_Initialize call. Initialize sets DMSState to ready or
        /// error from it, and Uninitialize calls aaApi_Uninitialize only when it is true.
        /// </summary>
        private bool m_bPWLibLoaded;
        /// <summary>
        /// True when the configuration supplied site, user name and password, all non-empty;
        /// PWLogin then adds the value 32 to the login dialog flags.
        /// </summary>
        private bool m_bHasCredentialsFromPref;
        /// <summary>
        /// Set after login from user setting 139 reading exactly 1. While false, OpenFilesDlg adds
        /// its own open-from-disk button to the open dialog.
        /// </summary>
        private bool PWUseEExplorerKey;
        /// <summary>
        /// Data source name. Login seeds it from the configured site, the login dialog may rewrite
        /// it, and partner mode fills it from the active data source when it is still empty;
        /// SourcePath returns it and GetReservedPathLength counts its length.
        /// </summary>
        private string m_sPWDataSource;
        private string m_sPWUserName;
        private string m_sPWPassword;
        private string m_sPWSchema;
        /// <summary>
        /// Background thread started once by Initialize. PWLogin joins it for up to 30 seconds and
        /// fails when it is null or still running, so Login cannot succeed before Initialize has
        /// loaded the library.
        /// </summary>
        private Thread PWUseEExplorerKeyThread;
        /// <summary>
        /// Extra data source sessions that became active while handling partner commands, kept
        /// without duplicates so LogoutInternal can log each one out. Every read and write locks on
        /// the list itself.
        /// </summary>
        private List<IntPtr> PWUniqueSessions;

        /// <summary>
        /// Guards the four library handles while they are loaded and while FreePWDLLs clears the
        /// location. The delegate caches further down are filled outside this lock.
        /// </summary>
        private static object m_sInstanceLock = new object();
        /// <summary>
        /// Serialises partner commands, so one handed-over document is processed at a time,
        /// including the switch of active data source and its restore.
        /// </summary>
        private static object m_sPartnerModeLock = new object();
        /// <summary>
        /// Module handles for dmawin.dll, dmsgen.dll, dmscli.dll and dmactrl.dll. IntPtr.Zero means
        /// not loaded yet; once non-zero the matching Load*Dll method does not load the file again.
        /// </summary>
        private static IntPtr hWINDLL = IntPtr.Zero;
        private static IntPtr hDLL = IntPtr.Zero;
        private static IntPtr hUTLIB = IntPtr.Zero;
        private static IntPtr hEXEDLL = IntPtr.Zero;
        /// <summary>
        /// Delegates bound to native exports, each created on the first call of its wrapper from
        /// GetProcAddress and reused afterwards. A failed binding throws inside the wrapper, is
        /// reported, and leaves the field null, so the next call tries again.
        /// </summary>
        private static AAApi_FreeHandler AaApiFreeHandlerInstance = null;
        private static AAApi_InitializeHandler AaApiInitializeHandlerInstance = null;
        private static AAApi_UninitializeHandler AaApiUninitializeHandlerInstance = null;
        private static AAApi_GetUserNumericSettingHandler AaApiGetUserNumericSettingHandlerInstance = null;
        private static AAApi_SelectDatasourcesHandler AaApiSelectDataSourcesHandlerInstance = null;
        private static AAApi_RefreshDatasourceListHandler AaApiRefreshDataSourceListHandlerInstance = null;
        private static AAApi_LoginDlgExtHandler AaApiLoginDlgExtHandlerInstance = null;
        private static AAApi_LogoutHandler AaApiLogoutHandlerInstance = null;
        private static AAApi_GetDatasourceNameHandler AaApiGetDataSourceNameHandlerInstance = null;
        private static AAApi_GetDatasourceFullNameHandler AaApiGetDataSourceFullNameHandlerInstance = null;
        private static AAApi_GetDatasourceServerAddress2Handler AaApiGetDataSourceServerAddress2HandlerInstance = null;
        private static AAApi_GetDatasourceNameByHandleHandler AaApiGetDataSourceNameByHandleHandlerInstance = null;
        private static AAApi_SetIntegratedAppClassNameHandler AaApiSetIntegratedAppClassNameHandlerInstance = null;
        private static AAApi_GetActiveDatasourceHandler AaApiGetActiveDataSourceHandlerInstance = null;
        private static AAApi_ActivateDatasourceByHandleHandler AaApiActivateDataSourceByHandleHandlerInstance = null;
        private static AAApi_GetDatasourceByNameHandler AaApiGetDataSourceByNameHandlerInstance = null;
        private static AAApi_LogoutByHandleHandler AaApiLogoutByHandleHandlerInstance = null;
        private static AAApi_GetLastErrorMessageHandler AaApiGetLastErrorMessageHandlerInstance = null;
        private static AAApi_GetLastErrorDetailHandler AaApiGetLastErrorDetailHandlerInstance = null;
        private static AAApi_SaveDocumentDlg2Handler AaApiSaveDocumentDlg2HandlerInstance = null;
        private static AAApi_OpenDocumentDlg2Handler AaApiOpenDocumentDlg2HandlerInstance = null;
        private static AAApi_OpenDocumentsDlg2Handler AaApiOpenDocumentsDlg2HandlerInstance = null;
        private static AAApi_OpenDocumentsDlg3Handler AaApiOpenDocumentsDlg3HandlerInstance = null;
        private static AAApi_CreateDocument2Handler AaApiCreateDocument2HandlerInstance = null;
        private static AAApi_SelectStoragesForProjectHandler AaApiSelectStoragesForProjectHandlerInstance = null;
        private static AAApi_CreateProjectHandler AaApiCreateProjectHandlerInstance = null;
        private static AAApi_CreateProject2Handler AaApiCreateProject2HandlerInstance = null;
        private static AAApi_DocumentCheckInActionDlg2Handler AaApiDocumentCheckInAction2HandlerInstance = null;
        private static AAApi_SelectProjectDlg2Handler AaApiSelectProjectDlg2HandlerInstance = null;
        private static AAApi_GetFExtensionApplicationHandler AaApiGetFExtensionApplicationHandlerInstance = null;
        private static AAApi_CheckOutDocumentHandler AaApiCheckOutDocumentHandlerInstance = null;
        private static AAApi_IsDocumentCheckedOutToMeHandler AaApiIsDocumentCheckedOutToMeHandlerInstance = null;
        private static AAApi_FetchDocumentFromServerHandler AaApiFetchDocumentFromServerHandlerInstance = null;
        private static AAApi_RefreshDocumentServerCopyHandler AaApiRefreshDocumentServerCopyHandlerInstance = null;
        private static AAApi_DocumentPropertyDlgHandler AaApiDocumentPropertyDlgHandlerInstance = null;
        private static AAApi_ModifyDocumentDlg2Handler AaApiModifyDocumentDlg2HandlerInstance = null;
        private static AAApi_AttributeSheetModifyDocumentHandler AaApiAttributeSheetModifyDocumentHandlerInstance = null;
        private static AAApi_SetAttributeSheetModalityHandler AaApiSetAttributeSheetModalityHandlerInstance = null;
        private static AAApi_SetAttributeSheetDocumentsHandler AaApiSetAttributeSheetDocumentsHandlerInstance = null;
        private static AAApi_GetProjectNamePathHandler AaApiGetProjectNamePathHandlerInstance = null;
        private static AAApi_GetProjectIdByNamePathHandler AaApiGetProjectIdByNamePathHandlerInstance = null;
        private static AAApi_GetDocGuidsFromFileNameHandler AaApiGetDocGuidsFromFileNameHandlerInstance = null;
        private static AAApi_SelectDocumentsByNamePropHandler AaApiSelectDocumentsByNamePropHandlerInstance = null;
        private static AAApi_SelectDocumentsByProjectIdHandler AaApiSelectDocumentsByProjectIdHandlerInstance = null;
        private static AAApi_GetDocumentStringPropertyHandler AaApiGetDocumentStringPropertyHandlerInstance = null;
        private static AAApi_SelectProjectsByStructHandler AaApiSelectProjectsByStructHandlerInstance = null;
        private static AAApi_GetDocumentIdHandler AaApiGetDocumentIdHandlerInstance = null;
        private static AAApi_GetDocumentIdsByGUIDsHandler AaApiGetDocumentIdsByGUIDsHandlerInstance = null;
        private static AAApi_GetProjectIdHandler AaApiGetProjectIdHandlerInstance = null;
        private static AAApi_GetStorageIdHandler AaApiGetStorageIdHandlerInstance = null;
        private static AAApi_GetCurrentUserIdHandler AaApiGetCurrentUserIdHandlerInstance = null;
        private static AAApi_CheckInDocumentLeaveCopyHandler AaApiCheckInDocumentLeaveCopyHandlerInstance = null;
        private static AAApi_FreeDocumentHandler AaApiFreeDocumentHandlerInstance = null;
        private static AAApi_FreeDocumentLeaveCopyHandler AaApiFreeDocumentLeaveCopyHandlerInstance = null;
        private static AAApi_IsLocalCopyUpToDateHandler AaApiIsLocalCopyUpToDateHandlerInstance = null;
        private static AAApi_ChklSetGetDocGuidFromFileNameHandler AaApiChklSetGetDocGuidFromFileNameHandlerInstance = null;
        private static AAApi_GetDocumentFileSize64Handler AaApiGetDocumentFileSize64HandlerInstance = null;
        private static AAApi_SetPartnerConnectionHandler AaApiSetPartnerConnectionHandlerInstance = null;
        private static AAApi_IsPartnerCallbackSetHandler AaApiIsPartnerCallbackSetHandlerInstance = null;
        private static AAApi_StartPartnerModeHandler AaApiStartPartnerModeHandlerInstance = null;
        private static AAApi_GetLastErrorIdHandler AaApiGetLastErrorIdHandlerInstance = null;
        private static AAApi_CallPartnerStartUpHandler AaApiCallPartnerStartUpHandlerInstance = null;
        /// <summary>
        /// Holds the managed partner callback handed to the native side. A static field keeps the
        /// delegate reachable for as long as native code may call it; a collected delegate would
        /// leave the registered function pointer invalid.
        /// </summary>
        private static HandlerPartnerCallBack HandlerPartnerCallBackHandlerInstance = null;
        private static AAApi_SetPartnerCallbackHandler AaApiSetPartnerCallbackHandlerInstance = null;
        /// <summary>
        /// Allows FindExistingDocument a single retry of a failed document search for the whole
        /// process, not per call; after that first retry every later failure is final.
        /// </summary>
        private static bool s_hasRetriedDocumentSelect = false;
        #endregion

        #region Project Wise dll loading

        /// <summary>
        /// Loads dmscli.dll from s_dllLocation into hUTLIB on first use and reports whether the
        /// handle is set. The check and the load run under m_sInstanceLock so concurrent first
        /// calls load the file once; with no location it returns false, and a load exception is
        /// reported and also gives false.
        /// </summary>
        private static bool LoadUTLIBDll()
        {
            try
            {
                lock (m_sInstanceLock)
                {
                    // The load is skipped once the handle is set, so a later change of
                    // s_dllLocation does not load a second copy from another folder.
                    if (s_dllLocation != null && hUTLIB == IntPtr.Zero)
                        hUTLIB = Kernel32.LoadLibraryChecked(Path.Combine(s_dllLocation, dmsDLLName));
                    return hUTLIB != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
            }
            return false;
        }

        /// <summary>
        /// Same lazy load for dmawin.dll into hWINDLL, which supplies the dialog, attribute sheet
        /// and partner-mode exports.
        /// </summary>
        private static bool LoadWINDLLDll()
        {
            try
            {
                lock (m_sInstanceLock)
                {
                    if (s_dllLocation != null && hWINDLL == IntPtr.Zero)
                        hWINDLL = Kernel32.LoadLibraryChecked(Path.Combine(s_dllLocation, winDLLName));
                    return hWINDLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
            }
            return false;
        }

        /// <summary>
        /// Same lazy load for dmsgen.dll into hDLL, which supplies aaApi_Free and the last-error
        /// exports.
        /// </summary>
        private static bool LoadDMDLLDll()
        {
            try
            {
                lock (m_sInstanceLock)
                {
                    if (s_dllLocation != null && hDLL == IntPtr.Zero)
                        hDLL = Kernel32.LoadLibraryChecked(Path.Combine(s_dllLocation, genDLLName));
                    return hDLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
            }
            return false;
        }

        /// <summary>
        /// Same lazy load for dmactrl.dll into hEXEDLL, used only by
        /// aaApi_SetIntegratedAppClassName.
        /// </summary>
        private static bool LoadEXEDLLDll()
        {
            try
            {
                lock (m_sInstanceLock)
                {
                    if (s_dllLocation != null && hEXEDLL == IntPtr.Zero)
                        hEXEDLL = Kernel32.LoadLibraryChecked(Path.Combine(s_dllLocation, ctrlDLLName));
                    return hEXEDLL != IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading dll");
            }
            return false;
        }

        #endregion

        //#################################################
        // Project Wise client library functions and variables
        //#################################################
        const string UT_DELETEARRAY_EXPORT = "aaApi_Free";
        /// <summary>
        /// Export names looked up with GetProcAddress. This group, together with aaApi_Free just
        /// above, is resolved from dmscli.dll, except aaApi_Free, which is resolved from
        /// dmsgen.dll.
        /// </summary>
        const string UT_INITIALIZE_EXPORT = "aaApi_Initialize";
        const string UT_UNINITIALIZE_EXPORT = "aaApi_Uninitialize";
        const string UT_SELECTDATASOURCE_EXPORT = "aaApi_SelectDatasources";
        const string UT_USERSETTINGS_IMPORT = "aaApi_GetUserNumericSetting";
        const string UT_REFRESHDATASOURCE_EXPORT = "aaApi_RefreshDatasourceList";

        /// <summary>
        /// Session and data source exports. aaApi_LoginDlgExt is resolved from dmawin.dll,
        /// aaApi_SetIntegratedAppClassName from dmactrl.dll and all others in this group from
        /// dmscli.dll.
        /// </summary>
        const string DM_LOGINDLGEXT_EXPORT = "aaApi_LoginDlgExt";
        const string DM_LOGOUT_EXPORT = "aaApi_Logout";
        const string DM_GETDATASOURCENAME_EXPORT = "aaApi_GetDatasourceName";
        const string DM_GETDATASOURCEFULLNAME_EXPORT = "aaApi_GetDatasourceFullName";
        const string DM_GETDATASOURCESERVERADDRESS2_EXPORT = "aaApi_GetDatasourceServerAddress2";
        const string DM_GETDATASOURCENAMEBYHANDLE_EXPORT = "aaApi_GetDatasourceNameByHandle";
        const string DM_SETINTEGRATEDAPPCLASSNAME_EXPORT = "aaApi_SetIntegratedAppClassName";
        const string DM_GETACTIVEDATASOURCE_EXPORT = "aaApi_GetActiveDatasource";
        const string DM_ATIVATEDATASOURCEBYHANDLE_EXPORT = "aaApi_ActivateDatasourceByHandle";
        const string DSM_GETDATASOURCEBYNAME_EXPORT = "aaApi_GetDatasourceByName";
        const string DM_LOGOUTBYHANDLE_EXPORT = "aaApi_LogoutByHandle";

        /// <summary>
        /// Document, project and partner exports. The last error message, detail and id come from
        /// dmsgen.dll; dialogs, attribute sheets and partner-mode calls from dmawin.dll; the
        /// remaining data calls from dmscli.dll.
        /// </summary>
        const string DM_GETLASTERRORMESSAGE_EXPORT = "aaApi_GetLastErrorMessage";
        const string DM_GETLASTERRORDETAIL_EXPORT = "aaApi_GetLastErrorDetail";
        const string DM_SAVEDOCUMENTDLG2_EXPORT = "aaApi_SaveDocumentDlg2";
        const string DM_OPENDOCUMENTDLG2_EXPORT = "aaApi_OpenDocumentDlg2";
        const string DM_OPENDOCUMENTSDLG2_EXPORT = "aaApi_OpenDocumentsDlg2";
        const string DM_OPENDOCUMENTSDLG3_EXPORT = "aaApi_OpenDocumentsDlg3";
        const string DM_CREATEDOCUMENT2_EXPORT = "aaApi_CreateDocument2";
        const string DM_SELECTSTORAGESFORPROJECT_EXPORT = "aaApi_SelectStoragesForProject";
        const string DM_CREATEPROJECT_EXPORT = "aaApi_CreateProject";
        const string DM_CREATEPROJECT2_EXPORT = "aaApi_CreateProject2";
        const string DM_DOCUMENTCHECKINACTIONDLG2_EXPORT = "aaApi_DocumentCheckInActionDlg2";
        const string DM_SELECTPROJECTDLG2_EXPORT = "aaApi_SelectProjectDlg2";
        const string DM_GETFEXTENSIONAPPLICATION_EXPORT = "aaApi_GetFExtensionApplication";
        const string DM_CHECKOUTDOCUMENT_EXPORT = "aaApi_CheckOutDocument";
        const string DM_ISCHECKEDOUTTOME_EXPORT = "aaApi_IsDocumentCheckedOutToMe";
        const string DM_FETCHDOCUMENTFROMSERVER_EXPORT = "aaApi_FetchDocumentFromServer";
        const string DM_REFRESHDOCUMENTSERVERCOPY_EXPORT = "aaApi_RefreshDocumentServerCopy";
        const string DM_DOCUMENTPROPERTYDLG_EXPORT = "aaApi_DocumentPropertyDlg";
        const string DM_MODIFYDOCUMENTDLG2_EXPORT = "aaApi_ModifyDocumentDlg2";
        const string DM_ATTRIBUTESHEETMODIFYDOCUMENT_EXPORT = "aaApi_AttributeSheetModifyDocument";
        const string DM_SETATTRIBUTESHEETMODALITY_EXPORT = "aaApi_SetAttributeSheetModality";
        const string DM_SETATTRIBUTESHEETDOCUMENTS_EXPORT = "aaApi_SetAttributeSheetDocuments";
        const string DM_GETPROJECTNAMEPATH_EXPORT = "aaApi_GetProjectNamePath";
        const string DM_GETPROJECTIDBYNAMEPATH_EXPORT = "aaApi_GetProjectIdByNamePath";
        const string DM_GETDOCGUIDSFROMFILENAME_EXPORT = "aaApi_GetDocGuidsFromFileName";
        const string DM_SELECTDOCUMENTSBYNAMEPROP_EXPORT = "aaApi_SelectDocumentsByNameProp";
        const string DM_SELECTDOCUMENTSBYPROJECTID_EXPORT = "aaApi_SelectDocumentsByProjectId";
        const string DM_GETDOCUMENTSTRINGPROPERTY_EXPORT = "aaApi_GetDocumentStringProperty";
        const string DM_SELECTPROJECTSBYSTRUCT_EXPORT = "aaApi_SelectProjectsByStruct";
        const string DM_GETDOCUMENTID_EXPORT = "aaApi_GetDocumentId";
        const string DM_GETDOCUMENTIDSBYGUIDS_EXPORT = "aaApi_GetDocumentIdsByGUIDs";
        const string DM_GETPROJECTID_EXPORT = "aaApi_GetProjectId";
        const string DM_GETSTORAGEID_EXPORT = "aaApi_GetStorageId";
        const string DM_GETCURRENTUSERID_EXPORT = "aaApi_GetCurrentUserId";
        const string DM_CHECKINDOCUMENTLEAVECOPY_EXPORT = "aaApi_CheckInDocumentLeaveCopy";
        const string DM_FREEDOCUMENT_EXPORT = "aaApi_FreeDocument";
        const string DM_FREEDOCUMENTLEAVECOPY_EXPORT = "aaApi_FreeDocumentLeaveCopy";
        const string DM_ISLOCALCOPYUPTODATE_EXPORT = "aaApi_IsLocalCopyUpToDate";
        const string DM_CHKLSETGETDOCGUIDFROMFILENAME_EXPORT = "aaApi_ChklSetGetDocGuidFromFileName";
        const string DM_GETDOCUMENTFILESIZE64_EXPORT = "aaApi_GetDocumentFileSize64";
        const string DM_SETPARTNERCONNECTION_EXPORT = "aaApi_SetPartnerConnection";
        const string DM_ISPARTERNCALLBACKSET_EXPORT = "aaApi_IsPartnerCallbackSet";
        const string DM_STARTPARTNERMODE_EXPORT = "aaApi_StartPartnerMode";
        const string DM_GETLASTERRORID_EXPORT = "aaApi_GetLastErrorId";
        const string DM_CALLPARTERSTARTUP_EXPORT = "aaApi_CallPartnerStartUp";
        const string DM_SETPARTERCALLBACK_EXPORT = "aaApi_SetPartnerCallback";

        #region Project Wise function Handlers

        /// <summary>
        /// Releases a buffer handed out by the native library, through dmsgen.dll.
        /// aaApi_OpenDocumentsDlg2 calls it for each id array after copying the values out; false
        /// when the library or export is unavailable.
        /// </summary>
        private static bool aaApi_Free(IntPtr pPtr)
        {
            try
            {
                if (LoadDMDLLDll())
                {
                    if (AaApiFreeHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hDLL, UT_DELETEARRAY_EXPORT);
                        // GetDelegateForFunctionPointer throws for a zero pointer when the export
                        // is absent, so a missing export ends in the catch below rather than in a
                        // call through a null address; every wrapper in this region follows the
                        // same pattern.
                        AaApiFreeHandlerInstance = (AAApi_FreeHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_FreeHandler));
                    }
                    return AaApiFreeHandlerInstance(pPtr);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + UT_DELETEARRAY_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Starts the native API with the given module value and returns its result, or false when
        /// dmscli.dll cannot be loaded or the export bound. GetDataSources and Initialize both pass
        /// 128.
        /// </summary>
        private static bool aaApi_Initialize(uint AAModule)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiInitializeHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, UT_INITIALIZE_EXPORT);
                        AaApiInitializeHandlerInstance = (AAApi_InitializeHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_InitializeHandler));
                    }
                    return AaApiInitializeHandlerInstance(AAModule);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + UT_INITIALIZE_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Shuts the native API down; called from Uninitialize only when this instance initialised
        /// it. False when the library or export is unavailable.
        /// </summary>
        private static bool aaApi_Uninitialize()
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiUninitializeHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, UT_UNINITIALIZE_EXPORT);
                        AaApiUninitializeHandlerInstance = (AAApi_UninitializeHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_UninitializeHandler));
                    }
                    return AaApiUninitializeHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + UT_UNINITIALIZE_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Returns a numeric user setting for the given id, or -1 when the library or export is
        /// missing. PWLogin compares setting 139 with 1, so a failure here leaves PWUseEExplorerKey
        /// false.
        /// </summary>
        private static int aaApi_GetUserNumericSetting(int pParam)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetUserNumericSettingHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, UT_USERSETTINGS_IMPORT);
                        AaApiGetUserNumericSettingHandlerInstance = (AAApi_GetUserNumericSettingHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetUserNumericSettingHandler));
                    }
                    return AaApiGetUserNumericSettingHandlerInstance(pParam);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + UT_INITIALIZE_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Has the native layer build its data source list and returns the count, or -1 on failure,
        /// which makes the GetDataSources loop run zero times. The names are then read by index
        /// with aaApi_GetDatasourceFullName.
        /// </summary>
        private static int aaApi_SelectDatasources()
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiSelectDataSourcesHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, UT_SELECTDATASOURCE_EXPORT);
                        AaApiSelectDataSourcesHandlerInstance = (AAApi_SelectDatasourcesHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SelectDatasourcesHandler));
                    }
                    return AaApiSelectDataSourcesHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + UT_SELECTDATASOURCE_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Asks the native layer to reload its data source list; false when the library or export
        /// is missing.
        /// </summary>
        private static bool aaApi_RefreshDatasourceList()
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiRefreshDataSourceListHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, UT_REFRESHDATASOURCE_EXPORT);
                        AaApiRefreshDataSourceListHandlerInstance = (AAApi_RefreshDatasourceListHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_RefreshDatasourceListHandler));
                    }
                    return AaApiRefreshDataSourceListHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + UT_REFRESHDATASOURCE_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Shows the native login dialog and returns its result, 1 meaning success to PWLogin. The
        /// data source travels through a native buffer of pDSLength UTF-16 characters so the dialog
        /// can read the starting name and write back the chosen one, which is copied into
        /// pStrDataSource afterwards. The buffer is freed in finally on every path, and -1 is
        /// returned when the library cannot be used.
        /// </summary>
        private static int aaApi_LoginDlgExt(IntPtr pWndParent, string pStrTitle, uint pFlags, ref string pStrDataSource, int pDSLength, string pStrUsername, string pStrPassword, string pStrSchema)
        {
            IntPtr pDataSource = IntPtr.Zero;
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiLoginDlgExtHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_LOGINDLGEXT_EXPORT);
                        AaApiLoginDlgExtHandlerInstance = (AAApi_LoginDlgExtHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_LoginDlgExtHandler));
                    }
                    // Two bytes per UTF-16 character: PWLogin's length of 256 allocates 512 bytes.
                    pDataSource = Marshal.AllocHGlobal(pDSLength * 2);
                    string dataSource = pStrDataSource;
                    // An empty or null name still writes a single terminating null, so the buffer
                    // starts as an empty string rather than whatever the allocation contained.
                    if (string.IsNullOrEmpty(dataSource))
                        dataSource = "\0";
                    else
                        dataSource = dataSource + '\0';
                    // Marshal.Copy of a char array writes two bytes per character; for the name DS
                    // it writes D, S and the null, six bytes in all.
                    Marshal.Copy(dataSource.ToCharArray(), 0, pDataSource, dataSource.Length);
                    int result = AaApiLoginDlgExtHandlerInstance(pWndParent, pStrTitle, pFlags, pDataSource, pDSLength, pStrUsername, pStrPassword, pStrSchema);
                    // PtrToStringAuto reads the buffer as UTF-16 on Windows and stops at the first
                    // null, so pStrDataSource receives whatever name the dialog left there.
                    pStrDataSource = Marshal.PtrToStringAuto(pDataSource);
                    return result;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_LOGINDLGEXT_EXPORT);
            }
            finally
            {
                if (pDataSource != IntPtr.Zero)
                    Marshal.FreeHGlobal(pDataSource);
            }
            return -1;
        }

        /// <summary>
        /// Logs out of a data source named by string through dmscli.dll; false on any failure.
        /// LogoutInternal uses aaApi_LogoutByHandle instead.
        /// </summary>
        private static bool aaApi_Logout(string pStrDSource)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiLogoutHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_LOGOUT_EXPORT);
                        AaApiLogoutHandlerInstance = (AAApi_LogoutHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_LogoutHandler));
                    }
                    return AaApiLogoutHandlerInstance(pStrDSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_LOGINDLGEXT_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Converts the UTF-16 string the native call returns for an index into a managed string. A
        /// zero pointer gives null through Marshal.PtrToStringUni, and failures to load or bind
        /// also return null.
        /// </summary>
        private static string aaApi_GetDatasourceName(int pIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDataSourceNameHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDATASOURCENAME_EXPORT);
                        AaApiGetDataSourceNameHandlerInstance = (AAApi_GetDatasourceNameHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDatasourceNameHandler));
                    }
                    IntPtr pDataSource = AaApiGetDataSourceNameHandlerInstance(pIndex);
                    return Marshal.PtrToStringUni(pDataSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDATASOURCENAME_EXPORT);
            }
            return null;
        }

        /// <summary>
        /// Same conversion for the full data source name. GetDataSources calls it for each index
        /// from 0 up to the count from aaApi_SelectDatasources and skips null or empty results.
        /// </summary>
        private static string aaApi_GetDatasourceFullName(int pIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDataSourceFullNameHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDATASOURCEFULLNAME_EXPORT);
                        AaApiGetDataSourceFullNameHandlerInstance = (AAApi_GetDatasourceFullNameHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDatasourceFullNameHandler));
                    }
                    IntPtr pDataSource = AaApiGetDataSourceFullNameHandlerInstance(pIndex);
                    return Marshal.PtrToStringUni(pDataSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDATASOURCEFULLNAME_EXPORT);
            }
            return null;
        }

        /// <summary>
        /// Same conversion for the server address the native call reports for an index.
        /// </summary>
        private static string aaApi_GetDatasourceServerAddress2(int pIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDataSourceServerAddress2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDATASOURCESERVERADDRESS2_EXPORT);
                        AaApiGetDataSourceServerAddress2HandlerInstance = (AAApi_GetDatasourceServerAddress2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDatasourceServerAddress2Handler));
                    }
                    IntPtr pDataSource = AaApiGetDataSourceServerAddress2HandlerInstance(pIndex);
                    return Marshal.PtrToStringUni(pDataSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDATASOURCESERVERADDRESS2_EXPORT);
            }
            return null;
        }

        /// <summary>
        /// Gets a data source name from its handle. The native call writes into a 260-character
        /// UTF-16 buffer (520 bytes) that is read back and then freed in finally; pDSName stays
        /// null when the library is unavailable.
        /// </summary>
        private static bool aaApi_GetDatasourceNameByHandle(IntPtr pDataSource, out string pDSName)
        {
            IntPtr pTempDSName = IntPtr.Zero;
            pDSName = null;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDataSourceNameByHandleHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDATASOURCENAMEBYHANDLE_EXPORT);
                        AaApiGetDataSourceNameByHandleHandlerInstance = (AAApi_GetDatasourceNameByHandleHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDatasourceNameByHandleHandler));
                    }
                    pTempDSName = Marshal.AllocHGlobal(260 * 2);
                    bool rt = AaApiGetDataSourceNameByHandleHandlerInstance(pDataSource, pTempDSName, 260);
                    pDSName = Marshal.PtrToStringAuto(pTempDSName);
                    return rt;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDATASOURCENAMEBYHANDLE_EXPORT);
            }
            finally
            {
                if (pTempDSName != IntPtr.Zero)
                    Marshal.FreeHGlobal(pTempDSName);
            }
            return false;
        }

        /// <summary>
        /// Passes a class name to dmactrl.dll. The initialisation thread calls it with the
        /// container title for every type key except the XM one; failures are only reported.
        /// </summary>
        private static void aaApi_SetIntegratedAppClassName(string pIntegratedAppClassName)
        {
            try
            {
                if (LoadEXEDLLDll())
                {
                    if (AaApiSetIntegratedAppClassNameHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hEXEDLL, DM_SETINTEGRATEDAPPCLASSNAME_EXPORT);
                        AaApiSetIntegratedAppClassNameHandlerInstance = (AAApi_SetIntegratedAppClassNameHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SetIntegratedAppClassNameHandler));
                    }
                    AaApiSetIntegratedAppClassNameHandlerInstance(pIntegratedAppClassName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SETINTEGRATEDAPPCLASSNAME_EXPORT);
            }
        }

        /// <summary>
        /// Returns the handle of the currently active data source, or IntPtr.Zero on failure.
        /// PWLogin stores it as the session, and partner mode compares it before and after
        /// switching connections.
        /// </summary>
        private static IntPtr aaApi_GetActiveDatasource()
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetActiveDataSourceHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETACTIVEDATASOURCE_EXPORT);
                        AaApiGetActiveDataSourceHandlerInstance = (AAApi_GetActiveDatasourceHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetActiveDatasourceHandler));
                    }
                    return AaApiGetActiveDataSourceHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETACTIVEDATASOURCE_EXPORT);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Activates an aaDatasource object associated with the specified handle.
        /// This method simply restores the ProjectWise session information to
        /// the value specified in a call to the aaApi_GetActiveDatasource () method.
        /// </summary>
        /// <param name="pDataSource"></param>
        /// <returns></returns>
        private static IntPtr aaApi_ActivateDatasourceByHandle(IntPtr pDataSource)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiActivateDataSourceByHandleHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_ATIVATEDATASOURCEBYHANDLE_EXPORT);
                        AaApiActivateDataSourceByHandleHandlerInstance = (AAApi_ActivateDatasourceByHandleHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_ActivateDatasourceByHandleHandler));
                    }
                    // CheckSession treats a returned handle equal to the one passed in as success;
                    // IntPtr.Zero comes back when the library cannot be used.
                    return AaApiActivateDataSourceByHandleHandlerInstance(pDataSource);
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_ATIVATEDATASOURCEBYHANDLE_EXPORT);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Looks up a data source by name and returns the native int result, or -1 when the library
        /// or export is missing.
        /// </summary>
        private static int aaApi_GetDatasourceByName(string pStrName)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDataSourceByNameHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DSM_GETDATASOURCEBYNAME_EXPORT);
                        AaApiGetDataSourceByNameHandlerInstance = (AAApi_GetDatasourceByNameHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDatasourceByNameHandler));
                    }
                    return AaApiGetDataSourceByNameHandlerInstance(pStrName);
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DSM_GETDATASOURCEBYNAME_EXPORT);
            }

            return -1;
        }

        /// <summary>
        /// Logs out the session behind a handle. LogoutInternal calls it for the main session and
        /// for each partner-mode session; false for the main session leaves m_pPWSession set.
        /// </summary>
        private static bool aaApi_LogoutByHandle(IntPtr pActiveDataSourceHandle)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiLogoutByHandleHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_LOGOUTBYHANDLE_EXPORT);
                        AaApiLogoutByHandleHandlerInstance = (AAApi_LogoutByHandleHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_LogoutByHandleHandler));
                    }
                    return AaApiLogoutByHandleHandlerInstance(pActiveDataSourceHandle);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETACTIVEDATASOURCE_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Returns the native last error text from dmsgen.dll, or the fixed text Dll not loaded!
        /// when the library or export is unavailable, so a message exists even without the library.
        /// A zero pointer from the native call yields null.
        /// </summary>
        private static string aaApi_GetLastErrorMessage()
        {
            try
            {
                if (LoadDMDLLDll())
                {
                    if (AaApiGetLastErrorMessageHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hDLL, DM_GETLASTERRORMESSAGE_EXPORT);
                        AaApiGetLastErrorMessageHandlerInstance = (AAApi_GetLastErrorMessageHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetLastErrorMessageHandler));
                    }
                    IntPtr pMessage = AaApiGetLastErrorMessageHandlerInstance();
                    return Marshal.PtrToStringUni(pMessage);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETLASTERRORMESSAGE_EXPORT);
            }
            return "Dll not loaded!";
        }

        /// <summary>
        /// Same for the error detail text; DMSDisplayErrorMessage joins it with the error message
        /// into one message.
        /// </summary>
        private static string aaApi_GetLastErrorDetail()
        {
            try
            {
                if (LoadDMDLLDll())
                {
                    if (AaApiGetLastErrorDetailHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hDLL, DM_GETLASTERRORDETAIL_EXPORT);
                        AaApiGetLastErrorDetailHandlerInstance = (AAApi_GetLastErrorDetailHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetLastErrorDetailHandler));
                    }
                    IntPtr pDetail = AaApiGetLastErrorDetailHandlerInstance();
                    return Marshal.PtrToStringUni(pDetail);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETLASTERRORDETAIL_EXPORT);
            }
            return "Dll not loaded!";
        }

        /// <summary>
        /// Shows the native save dialog. Project and document ids go in and come back by reference,
        /// and the chosen local path comes back through a 260-character UTF-16 buffer that is read
        /// into pStrFilePath and freed in finally. The result code is returned as is; SaveAsDlg
        /// treats 1 as saved, 2 as cancelled and 49 separately, and -1 comes back when the library
        /// is unusable.
        /// </summary>
        private static int aaApi_SaveDocumentDlg2(IntPtr pWndParent, string pStrTitle, uint pFlags, ref int pProjectId, ref int pDocumentId, string pStrSeedFile, string pStrName, string pStrDescription, string pStrFileName, string pStrFormat, IntPtr fnCallback, IntPtr aaCallbackParam, ref string pStrFilePath)
        {
            IntPtr pFilePath = IntPtr.Zero;
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiSaveDocumentDlg2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_SAVEDOCUMENTDLG2_EXPORT);
                        AaApiSaveDocumentDlg2HandlerInstance = (AAApi_SaveDocumentDlg2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SaveDocumentDlg2Handler));
                    }
                    pFilePath = Marshal.AllocHGlobal(260 * 2);
                    // The proposed file name plus a null terminator is written into the path
                    // buffer before the call; for a.pdf that is six characters, twelve bytes.
                    if (!string.IsNullOrEmpty(pStrFileName))
                    {
                        pStrFileName = pStrFileName + '\0';
                        Marshal.Copy(pStrFileName.ToCharArray(), 0, pFilePath, pStrFileName.Length);
                    }
                    int result = AaApiSaveDocumentDlg2HandlerInstance(pWndParent, pStrTitle, pFlags, ref pProjectId, ref pDocumentId, pStrSeedFile, pStrName, pStrDescription, pStrFileName, pStrFormat, fnCallback, aaCallbackParam, pFilePath, 260);
                    pStrFilePath = Marshal.PtrToStringAuto(pFilePath);
                    return result;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SAVEDOCUMENTDLG2_EXPORT);
            }
            finally
            {
                if (pFilePath != IntPtr.Zero)
                    Marshal.FreeHGlobal(pFilePath);
            }
            return -1;
        }

        /// <summary>
        /// Shows the single-document open dialog, returning the selected ids by reference and the
        /// file name through a 260-character buffer that is freed in finally; -1 when the library
        /// cannot be used.
        /// </summary>
        private static int aaApi_OpenDocumentDlg2(IntPtr pWndParent, string pTitle, uint pFlags, int pApplicationId, ref int pProjectId, ref int pDocumentId, ref int pSetId, out string pFileName, ref bool pReadOnly, AAOPENDLGBUTTON pButton)
        {
            pFileName = null;
            IntPtr pStrFileName = IntPtr.Zero;
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiOpenDocumentDlg2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_OPENDOCUMENTDLG2_EXPORT);
                        AaApiOpenDocumentDlg2HandlerInstance = (AAApi_OpenDocumentDlg2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_OpenDocumentDlg2Handler));
                    }
                    pStrFileName = Marshal.AllocHGlobal(260 * 2);
                    int result = AaApiOpenDocumentDlg2HandlerInstance(pWndParent, pTitle, pFlags, pApplicationId, ref pProjectId, ref pDocumentId, ref pSetId, pStrFileName, 260, ref pReadOnly, pButton);
                    pFileName = Marshal.PtrToStringAuto(pStrFileName);
                    return result;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_OPENDOCUMENTDLG2_EXPORT);
            }
            finally
            {
                if (pStrFileName != IntPtr.Zero)
                    Marshal.FreeHGlobal(pStrFileName);
            }
            return -1;
        }

        /// <summary>
        /// Shows the multi-document open dialog. The native call hands back three arrays of pCount
        /// ints; only when the result is 1 are they copied into managed arrays and each native
        /// array released with aaApi_Free. For any other result the out arrays stay null and pCount
        /// holds whatever the native call set.
        /// </summary>
        private static int aaApi_OpenDocumentsDlg2(IntPtr pWndParent, string pTitle, uint pFlags, int pApplicationId, int pStartingProjectId, out int[] pProjectIds, out int[] pDocumentIds, out int[] pSetIds, out int pCount, ref bool pReadOnly, AAOPENDLGBUTTON pButton)
        {
            pProjectIds = null;
            pDocumentIds = null;
            pSetIds = null;
            pCount = 0;
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiOpenDocumentsDlg2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_OPENDOCUMENTSDLG2_EXPORT);
                        AaApiOpenDocumentsDlg2HandlerInstance = (AAApi_OpenDocumentsDlg2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_OpenDocumentsDlg2Handler));
                    }
                    IntPtr pProjects, pDocuments, pSets;
                    int result = AaApiOpenDocumentsDlg2HandlerInstance(pWndParent, pTitle, pFlags, pApplicationId, pStartingProjectId, out pProjects, out pDocuments, out pSets, out pCount, ref pReadOnly, pButton);
                    // Example: a result of 1 with pCount 3 copies three project ids, three
                    // document ids and three set ids, and index i in each array describes the same
                    // document.
                    if (result == 1)
                    {
                        pProjectIds = new int[pCount];
                        pDocumentIds = new int[pCount];
                        pSetIds = new int[pCount];
                        Marshal.Copy(pProjects, pProjectIds, 0, pCount);
                        Marshal.Copy(pDocuments, pDocumentIds, 0, pCount);
                        Marshal.Copy(pSets, pSetIds, 0, pCount);
                        aaApi_Free(pProjects);
                        aaApi_Free(pDocuments);
                        aaApi_Free(pSets);
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_OPENDOCUMENTSDLG2_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Shows the newer open dialog and hands back the native pointer to the selected documents
        /// together with their count; this wrapper neither reads nor frees the memory behind
        /// pDocuments.
        /// </summary>
        private static int aaApi_OpenDocumentsDlg3(IntPtr pParentWnd, string pDialogTitle, int pInitialProjectId, out int pApplicationId, int flags, out int pCount, out IntPtr pDocuments)
        {
            pDocuments = IntPtr.Zero;
            pApplicationId = 0;
            pCount = 0;
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiOpenDocumentsDlg3HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_OPENDOCUMENTSDLG3_EXPORT);
                        AaApiOpenDocumentsDlg3HandlerInstance = (AAApi_OpenDocumentsDlg3Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_OpenDocumentsDlg3Handler));
                    }
                    return AaApiOpenDocumentsDlg3HandlerInstance(pParentWnd, pDialogTitle, pInitialProjectId, out pApplicationId, flags, out pCount, out pDocuments);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_OPENDOCUMENTSDLG3_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Creates a document from the filled parameter block. The structure is passed by
        /// reference, so values the native call writes into it are copied back; false when the call
        /// fails or the library is unavailable.
        /// </summary>
        private static bool aaApi_CreateDocument2(ref AADOCCREATE_PARAM lpParam)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiCreateDocument2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_CREATEDOCUMENT2_EXPORT);
                        AaApiCreateDocument2HandlerInstance = (AAApi_CreateDocument2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_CreateDocument2Handler));
                    }
                    return AaApiCreateDocument2HandlerInstance(ref lpParam);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_CREATEDOCUMENT2_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Selects the storages available to a project and returns their count. CreateSubFolder
        /// requires exactly 1 and then reads the id at index 0 with aaApi_GetStorageId; the failure
        /// value 0 makes CreateSubFolder log an error.
        /// </summary>
        private static int aaApi_SelectStoragesForProject(int plProjectId)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiSelectStoragesForProjectHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_SELECTSTORAGESFORPROJECT_EXPORT);
                        AaApiSelectStoragesForProjectHandlerInstance = (AAApi_SelectStoragesForProjectHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SelectStoragesForProjectHandler));
                    }
                    return AaApiSelectStoragesForProjectHandlerInstance(plProjectId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SELECTSTORAGESFORPROJECT_EXPORT);
            }
            return 0;
        }

        /// <summary>
        /// Creates a child project and returns its id through plProjectId, preset to -1 so a failed
        /// load or binding leaves a recognisable value. CreateSubFolder passes the parent, the
        /// single storage and the current user id with zeros for the other numeric arguments.
        /// </summary>
        private static bool aaApi_CreateProject(out int plProjectId, int lParentId, int lStorageId, int lManagerId, int lType, int lWorkFlowId, int lWorkspaceProfileId, int lAccFromProject, string lpctstrName, string lpctstrDesc)
        {
            plProjectId = -1;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiCreateProjectHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_CREATEPROJECT_EXPORT);
                        AaApiCreateProjectHandlerInstance = (AAApi_CreateProjectHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_CreateProjectHandler));
                    }
                    return AaApiCreateProjectHandlerInstance(out plProjectId, lParentId, lStorageId, lManagerId, lType, lWorkFlowId, lWorkspaceProfileId, lAccFromProject, lpctstrName, lpctstrDesc);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_CREATEPROJECT_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Creates a project from a full AADMSPROJITEM passed by value; false on failure.
        /// </summary>
        private static bool aaApi_CreateProject2(AADMSPROJITEM lpProject, int lAccFromProject)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiCreateProject2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_CREATEPROJECT2_EXPORT);
                        AaApiCreateProject2HandlerInstance = (AAApi_CreateProject2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_CreateProject2Handler));
                    }
                    return AaApiCreateProject2HandlerInstance(lpProject, lAccFromProject);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_CREATEPROJECT2_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Shows the native check-in dialog for one document item and returns its code, or -1 when
        /// the library is unavailable; CheckinDlg returns true once this has been called, whatever
        /// the code.
        /// </summary>
        private static int aaApi_DocumentCheckInActionDlg2(IntPtr pWndParent, string pStrTitle, uint pFlags, uint pCheckinFlags, AADOC_ITEM pDocuments, int pDocumentCount, ref bool pNewVersion, string pComment, int pCommentLength)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiDocumentCheckInAction2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_DOCUMENTCHECKINACTIONDLG2_EXPORT);
                        AaApiDocumentCheckInAction2HandlerInstance = (AAApi_DocumentCheckInActionDlg2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_DocumentCheckInActionDlg2Handler));
                    }
                    return AaApiDocumentCheckInAction2HandlerInstance(pWndParent, pStrTitle, pFlags, pCheckinFlags, pDocuments, pDocumentCount, ref pNewVersion, pComment, pCommentLength);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_DOCUMENTCHECKINACTIONDLG2_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Shows the project picker starting at pProjectID and writes the chosen project back into
        /// it. SelectFolderDlg maps 1 to OK, 2 to Cancel and anything else, including -1 from a
        /// failed binding, to Retry.
        /// </summary>
        private static int aaApi_SelectProjectDlg2(IntPtr pWndParent, string pStrTitle, string pStrRootText, uint pFlags, IntPtr pIcon, ref int pProjectID)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiSelectProjectDlg2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_SELECTPROJECTDLG2_EXPORT);
                        AaApiSelectProjectDlg2HandlerInstance = (AAApi_SelectProjectDlg2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SelectProjectDlg2Handler));
                    }
                    return AaApiSelectProjectDlg2HandlerInstance(pWndParent, pStrTitle, pStrRootText, pFlags, pIcon, ref pProjectID);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SELECTPROJECTDLG2_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Returns the application id registered for a file extension, or 0 on failure.
        /// OpenFilesDlg passes pdf or bmp without a dot, while CreateDocument passes the
        /// lower-cased extension with its dot, for example .pdf.
        /// </summary>
        private static int aaApi_GetFExtensionApplication(string pStrExtension)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetFExtensionApplicationHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETFEXTENSIONAPPLICATION_EXPORT);
                        AaApiGetFExtensionApplicationHandlerInstance = (AAApi_GetFExtensionApplicationHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetFExtensionApplicationHandler));
                    }
                    return AaApiGetFExtensionApplicationHandlerInstance(pStrExtension);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETFEXTENSIONAPPLICATION_EXPORT);
            }
            return 0;
        }

        /// <summary>
        /// Checks a document out and returns the local file name through a 260-character buffer
        /// freed in finally. The id-based callers pass a null working directory; pFileName stays
        /// null when the library is unusable.
        /// </summary>
        private static bool aaApi_CheckOutDocument(int pProjectNo, int pDocumentId, string pStrWorkdir, out string pFileName)
        {
            pFileName = null;
            IntPtr pStrFileName = IntPtr.Zero;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiCheckOutDocumentHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_CHECKOUTDOCUMENT_EXPORT);
                        AaApiCheckOutDocumentHandlerInstance = (AAApi_CheckOutDocumentHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_CheckOutDocumentHandler));
                    }
                    pStrFileName = Marshal.AllocHGlobal(260 * 2);
                    bool result = AaApiCheckOutDocumentHandlerInstance(pProjectNo, pDocumentId, pStrWorkdir, pStrFileName, 260);
                    pFileName = Marshal.PtrToStringAuto(pStrFileName);
                    return result;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_DOCUMENTCHECKINACTIONDLG2_EXPORT);
            }
            finally
            {
                if (pStrFileName != IntPtr.Zero)
                    Marshal.FreeHGlobal(pStrFileName);
            }
            return false;
        }

        /// <summary>
        /// Asks whether a document is checked out to the current user. The out flag is preset to
        /// false, so callers that ignore the bool result treat any failure as not checked out.
        /// </summary>
        private static bool aaApi_IsDocumentCheckedOutToMe(int pProjectId, int pDocumentId, out bool pIsOutToMe)
        {
            pIsOutToMe = false;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiIsDocumentCheckedOutToMeHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_ISCHECKEDOUTTOME_EXPORT);
                        AaApiIsDocumentCheckedOutToMeHandlerInstance = (AAApi_IsDocumentCheckedOutToMeHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_IsDocumentCheckedOutToMeHandler));
                    }
                    return AaApiIsDocumentCheckedOutToMeHandlerInstance(pProjectId, pDocumentId, out pIsOutToMe);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_ISCHECKEDOUTTOME_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Copies a document from the server to a local file and returns its name through a
        /// 260-character buffer freed in finally. Callers pass flag 0 for documents checked out to
        /// this user or opened for editing and 2 otherwise; the name can be set even when the call
        /// returns false, which OpenFile uses to choose its error message.
        /// </summary>
        private static bool aaApi_FetchDocumentFromServer(uint pFlags, int pProjectId, int pDocumentId, string pStrWorkdir, out string pFileName)
        {
            IntPtr pStrFileName = IntPtr.Zero;
            pFileName = null;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiFetchDocumentFromServerHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_FETCHDOCUMENTFROMSERVER_EXPORT);
                        AaApiFetchDocumentFromServerHandlerInstance = (AAApi_FetchDocumentFromServerHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_FetchDocumentFromServerHandler));
                    }
                    pStrFileName = Marshal.AllocHGlobal(260 * 2);
                    bool result = AaApiFetchDocumentFromServerHandlerInstance(pFlags, pProjectId, pDocumentId, pStrWorkdir, pStrFileName, 260);
                    pFileName = Marshal.PtrToStringAuto(pStrFileName);
                    return result;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_FETCHDOCUMENTFROMSERVER_EXPORT);
            }
            finally
            {
                if (pStrFileName != IntPtr.Zero)
                    Marshal.FreeHGlobal(pStrFileName);
            }
            return false;
        }

        /// <summary>
        /// Calls the server-copy refresh for a document; UpdateCheckOut shows the native error when
        /// this returns false.
        /// </summary>
        private static bool aaApi_RefreshDocumentServerCopy(int pProjectId, int pDocumentId)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiRefreshDocumentServerCopyHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_REFRESHDOCUMENTSERVERCOPY_EXPORT);
                        AaApiRefreshDocumentServerCopyHandlerInstance = (AAApi_RefreshDocumentServerCopyHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_RefreshDocumentServerCopyHandler));
                    }
                    return AaApiRefreshDocumentServerCopyHandlerInstance(pProjectId, pDocumentId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_REFRESHDOCUMENTSERVERCOPY_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Shows the native document property dialog for one item; -1 when the library is
        /// unavailable.
        /// </summary>
        private static int aaApi_DocumentPropertyDlg(IntPtr pWndParent, string pStrTitle, int pCount, AADOC_ITEM pDocuments)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiDocumentPropertyDlgHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_DOCUMENTPROPERTYDLG_EXPORT);
                        AaApiDocumentPropertyDlgHandlerInstance = (AAApi_DocumentPropertyDlgHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_DocumentPropertyDlgHandler));
                    }
                    return AaApiDocumentPropertyDlgHandlerInstance(pWndParent, pStrTitle, pCount, pDocuments);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_DOCUMENTPROPERTYDLG_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Shows the native modify dialog for a document item and returns its result code, or -1 on
        /// failure.
        /// </summary>
        private static int aaApi_ModifyDocumentDlg2(IntPtr pWndParent, string pStrTitle, uint pFlags, int pCount, AADOC_ITEM pDocuments)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiModifyDocumentDlg2HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_MODIFYDOCUMENTDLG2_EXPORT);
                        AaApiModifyDocumentDlg2HandlerInstance = (AAApi_ModifyDocumentDlg2Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_ModifyDocumentDlg2Handler));
                    }
                    return AaApiModifyDocumentDlg2HandlerInstance(pWndParent, pStrTitle, pFlags, pCount, pDocuments);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_MODIFYDOCUMENTDLG2_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Shows the dialog to modify attribute sheet values
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pDocumentId"></param>
        /// <param name="pAttributeId"></param>
        /// <returns></returns>
        private static int aaApi_AttributeSheetModifyDocument(int pProjectId, int pDocumentId, int pAttributeId)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiAttributeSheetModifyDocumentHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_ATTRIBUTESHEETMODIFYDOCUMENT_EXPORT);
                        AaApiAttributeSheetModifyDocumentHandlerInstance = (AAApi_AttributeSheetModifyDocumentHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_AttributeSheetModifyDocumentHandler));
                    }
                    // ShowProperties calls this after setting modality and clearing the document
                    // list, always with attribute id 0.
                    return AaApiAttributeSheetModifyDocumentHandlerInstance(pProjectId, pDocumentId, pAttributeId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_ATTRIBUTESHEETMODIFYDOCUMENT_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Called to set the modality of the ProjectWise Browser window.  Partner applications wanting to use
        /// ProjectWise can call this method to enable automatic setting of window modality.
        /// </summary>
        /// <param name="pModalWindow"></param>
        /// <returns></returns>
        private static bool aaApi_SetAttributeSheetModality(bool pModalWindow)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiSetAttributeSheetModalityHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_SETATTRIBUTESHEETMODALITY_EXPORT);
                        AaApiSetAttributeSheetModalityHandlerInstance = (AAApi_SetAttributeSheetModalityHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SetAttributeSheetModalityHandler));
                    }
                    // ShowProperties passes true just before showing the attribute sheet.
                    return AaApiSetAttributeSheetModalityHandlerInstance(pModalWindow);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SETATTRIBUTESHEETDOCUMENTS_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Called to prepare and show the attribute sheet dialog for the attribute sheets of the specified documents.
        /// </summary>
        /// <param name="pDocumentCount"></param>
        /// <param name="pProjectIds"></param>
        /// <param name="pDocumentIds"></param>
        /// <param name="pAttrSheetIds"></param>
        /// <param name="pActiveDocIdx"></param>
        /// <returns></returns>
        private static int aaApi_SetAttributeSheetDocuments(int pDocumentCount, IntPtr pProjectIds, IntPtr pDocumentIds, IntPtr pAttrSheetIds, int pActiveDocIdx)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiSetAttributeSheetDocumentsHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_SETATTRIBUTESHEETDOCUMENTS_EXPORT);
                        AaApiSetAttributeSheetDocumentsHandlerInstance = (AAApi_SetAttributeSheetDocumentsHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SetAttributeSheetDocumentsHandler));
                    }
                    // ShowProperties calls it with a count of 0 and null arrays, so no
                    // per-document arrays are handed over.
                    return AaApiSetAttributeSheetDocumentsHandlerInstance(pDocumentCount, pProjectIds, pDocumentIds, pAttrSheetIds, pActiveDocIdx);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SETATTRIBUTESHEETDOCUMENTS_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets the complete project name path for the given project id
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pUseDesc"></param>
        /// <param name="pSeparator"></param>
        /// <param name="pPath"></param>
        /// <param name="folderPathLength"></param>
        /// <returns></returns>
        private static bool aaApi_GetProjectNamePath(int pProjectId, bool pUseDesc, char pSeparator, out string pPath, int folderPathLength)
        {
            pPath = null;
            IntPtr pStrBuffer = IntPtr.Zero;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetProjectNamePathHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETPROJECTNAMEPATH_EXPORT);
                        AaApiGetProjectNamePathHandlerInstance = (AAApi_GetProjectNamePathHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetProjectNamePathHandler));
                    }

                    // Allocates 1040 bytes, room for 520 UTF-16 characters, and passes 520 as the
                    // buffer size, so the native path may exceed the 260-character limit that the
                    // trimming below enforces.
                    pStrBuffer = Marshal.AllocHGlobal(260 * 2 * 2);
                    bool result = AaApiGetProjectNamePathHandlerInstance(pProjectId, pUseDesc, pSeparator, pStrBuffer, 260 * 2);
                    pPath = Marshal.PtrToStringAuto(pStrBuffer);

                    //Trim path should it be too long for the calling application
                    if (!string.IsNullOrEmpty(pPath) && pPath.Length > (260 - folderPathLength - 4))
                    {
                        // The reserve comes from GetReservedPathLength. The path is only trimmed
                        // when longer than 260 minus the reserve minus 4, and a reserve above 260
                        // turns it into an empty string.
                        if ((260 - folderPathLength) < 0)
                            pPath = string.Empty;
                        else
                        {
                            // Trimming keeps the last project name and drops directory levels from
                            // the end until the rest fits in 260 - reserve - 4 - name length, then
                            // joins them with \_\ as a marker. Example: reserve 50 and a
                            // 230-character path ending in \Sheets (6 characters) shrinks its
                            // directory part to at most 200 characters and ends in \_\Sheets.
                            string fileName = Path.GetFileName(pPath);
                            pPath = Path.GetDirectoryName(pPath);
                            while (pPath.Length > 0 && pPath.Length > (260 - folderPathLength - 4 - fileName.Length))
                            {
                                pPath = Path.GetDirectoryName(pPath);
                            }
                            pPath = pPath + @"\_\" + fileName;
                        }
                    }

                    return result;
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETPROJECTNAMEPATH_EXPORT);
            }
            finally
            {
                if (pStrBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(pStrBuffer);
            }

            return false;
        }

        /// <summary>
        /// Gets the project id from the project name path
        /// </summary>
        /// <param name="pProjectName"></param>
        /// <returns></returns>
        private static int aaApi_GetProjectIdByNamePath(string pProjectName)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetProjectIdByNamePathHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETPROJECTIDBYNAMEPATH_EXPORT);
                        AaApiGetProjectIdByNamePathHandlerInstance = (AAApi_GetProjectIdByNamePathHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetProjectIdByNamePathHandler));
                    }
                    // Callers pass the path below the data source and Documents segments, for
                    // example Proj\Sub, and treat -1 as not found; -1 also comes back when the
                    // library cannot be used.
                    return AaApiGetProjectIdByNamePathHandlerInstance(pProjectName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETPROJECTIDBYNAMEPATH_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets the document ids from the given filename
        /// </summary>
        /// <param name="fileGuids"></param>
        /// <param name="nbGuids"></param>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        private static int aaApi_GetDocGuidsFromFileName(out IntPtr fileGuids, out int nbGuids, string pFileName)
        {
            fileGuids = IntPtr.Zero;
            nbGuids = 0;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDocGuidsFromFileNameHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDOCGUIDSFROMFILENAME_EXPORT);
                        AaApiGetDocGuidsFromFileNameHandlerInstance = (AAApi_GetDocGuidsFromFileNameHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDocGuidsFromFileNameHandler));
                    }
                    // Returns the native result together with a native array pointer and count;
                    // this wrapper neither reads nor frees fileGuids.
                    return AaApiGetDocGuidsFromFileNameHandlerInstance(out fileGuids, out nbGuids, pFileName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETPROJECTIDBYNAMEPATH_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Selects documents based on filters
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pStrFileName"></param>
        /// <param name="pStrName"></param>
        /// <param name="pStrDesc"></param>
        /// <param name="pStrVersion"></param>
        /// <returns></returns>
        private static int aaApi_SelectDocumentsByNameProp(int pProjectId, string pStrFileName, string pStrName, string pStrDesc, string pStrVersion)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiSelectDocumentsByNamePropHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_SELECTDOCUMENTSBYNAMEPROP_EXPORT);
                        AaApiSelectDocumentsByNamePropHandlerInstance = (AAApi_SelectDocumentsByNamePropHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SelectDocumentsByNamePropHandler));
                    }
                    // Returns the number of matching documents, or -1 on failure; callers then
                    // read ids by index with aaApi_GetDocumentId. Callers pass null for the
                    // filters they do not use.
                    return AaApiSelectDocumentsByNamePropHandlerInstance(pProjectId, pStrFileName, pStrName, pStrDesc, pStrVersion);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SELECTDOCUMENTSBYNAMEPROP_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets the documents from the project id
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <returns></returns>
        private static int aaApi_SelectDocumentsByProjectId(int pProjectId)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiSelectDocumentsByProjectIdHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_SELECTDOCUMENTSBYPROJECTID_EXPORT);
                        AaApiSelectDocumentsByProjectIdHandlerInstance = (AAApi_SelectDocumentsByProjectIdHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SelectDocumentsByProjectIdHandler));
                    }
                    // Returns the number of documents in a project, or -1 on failure; GetDocuments
                    // then reads each id and a string property by index.
                    return AaApiSelectDocumentsByProjectIdHandlerInstance(pProjectId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SELECTDOCUMENTSBYPROJECTID_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets the document properties from the given property id
        /// </summary>
        /// <param name="lPropertyId"></param>
        /// <param name="lIndex"></param>
        /// <returns></returns>
        private static string aaApi_GetDocumentStringProperty(int lPropertyId, int lIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDocumentStringPropertyHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDOCUMENTSTRINGPROPERTY_EXPORT);
                        AaApiGetDocumentStringPropertyHandlerInstance = (AAApi_GetDocumentStringPropertyHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDocumentStringPropertyHandler));
                    }
                    // Converts the UTF-16 pointer returned for a property id and index.
                    // GetDocuments reads property 21 for every index and uses the result as the
                    // file name for its extension filter.
                    IntPtr rt = AaApiGetDocumentStringPropertyHandlerInstance(lPropertyId, lIndex);
                    return Marshal.PtrToStringUni(rt);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDOCUMENTSTRINGPROPERTY_EXPORT);
            }
            return null;
        }

        /// <summary>
        /// Gets projects based on the criteria
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="lpCriteria"></param>
        /// <returns></returns>
        private static int aaApi_SelectProjectsByStruct(int pProjectId, ref AADMSPROJITEM lpCriteria)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiSelectProjectsByStructHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_SELECTPROJECTSBYSTRUCT_EXPORT);
                        AaApiSelectProjectsByStructHandlerInstance = (AAApi_SelectProjectsByStructHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SelectProjectsByStructHandler));
                    }
                    // Returns the number of projects matching the criteria, or -1 on failure;
                    // callers then read their ids by index with aaApi_GetProjectId.
                    return AaApiSelectProjectsByStructHandlerInstance(pProjectId, ref lpCriteria);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SELECTPROJECTSBYSTRUCT_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets documents from the from index or document set
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        private static int aaApi_GetDocumentId(int pIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDocumentIdHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDOCUMENTID_EXPORT);
                        AaApiGetDocumentIdHandlerInstance = (AAApi_GetDocumentIdHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDocumentIdHandler));
                    }
                    // Reads the document id at an index after a document selection; callers treat
                    // 0 as no document and -1 comes back on failure.
                    return AaApiGetDocumentIdHandlerInstance(pIndex);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDOCUMENTID_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets documents from the by the GUIDs
        /// </summary>
        /// <param name="lItemCount"></param>
        /// <param name="pDocGuids"></param>
        /// <param name="pDocs"></param>
        /// <returns></returns>
        private static bool AaApiGetDocumentIdsByGUIDs(int lItemCount, Guid[] pDocGuids, out AADOC_ITEM[] pDocs)
        {
            pDocs = null;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDocumentIdsByGUIDsHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDOCUMENTIDSBYGUIDS_EXPORT);
                        AaApiGetDocumentIdsByGUIDsHandlerInstance = (AAApi_GetDocumentIdsByGUIDsHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDocumentIdsByGUIDsHandler));
                    }
                    // Marshal.SizeOf gives 8 for the two-int item. The buffer is sized for
                    // lItemCount + 10 items, ten more than are read back.
                    int itemSize = Marshal.SizeOf(typeof(AADOC_ITEM));
                    IntPtr idsptr = Marshal.AllocHGlobal((lItemCount + 10) * itemSize);
                    bool blah = AaApiGetDocumentIdsByGUIDsHandlerInstance(lItemCount, pDocGuids, idsptr);
                    // Only on success are the first lItemCount items unpacked, item i from offset
                    // i * 8; for a single GUID that is the item at offset 0. The buffer is freed
                    // after both outcomes.
                    if (blah)
                    {
                        pDocs = new AADOC_ITEM[lItemCount];
                        for (int i = 0; i < lItemCount; i++)
                        {
                            pDocs[i] = new AADOC_ITEM();
                            Marshal.PtrToStructure(IntPtr.Add(idsptr, i * itemSize), pDocs[i]);
                        }
                    }
                    Marshal.FreeHGlobal(idsptr);
                    return blah;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDOCUMENTIDSBYGUIDS_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Gets the project Id from the project index or project set
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        private static int aaApi_GetProjectId(int pIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetProjectIdHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETPROJECTID_EXPORT);
                        AaApiGetProjectIdHandlerInstance = (AAApi_GetProjectIdHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetProjectIdHandler));
                    }
                    // Reads the project id at an index after a project selection; FindSubProject
                    // treats 0 as no project.
                    return AaApiGetProjectIdHandlerInstance(pIndex);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETPROJECTID_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets the storage id from the storage index or storage set
        /// </summary>
        /// <param name="pIndex"></param>
        /// <returns></returns>
        private static int aaApi_GetStorageId(int pIndex)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetStorageIdHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETSTORAGEID_EXPORT);
                        AaApiGetStorageIdHandlerInstance = (AAApi_GetStorageIdHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetStorageIdHandler));
                    }
                    // Reads the storage id at an index after a storage selection; CreateSubFolder
                    // reads index 0.
                    return AaApiGetStorageIdHandlerInstance(pIndex);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETSTORAGEID_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Gets the current users id based on settings set for the datasource
        /// </summary>
        /// <returns></returns>
        private static int GetCurrentUserId()
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetCurrentUserIdHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETCURRENTUSERID_EXPORT);
                        AaApiGetCurrentUserIdHandlerInstance = (AAApi_GetCurrentUserIdHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetCurrentUserIdHandler));
                    }
                    // CreateSubFolder passes the returned id as the manager of a new project; -1
                    // on failure.
                    return AaApiGetCurrentUserIdHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETCURRENTUSERID_EXPORT);
            }
            return -1;
        }


        private static bool aaApi_CheckInDocumentLeaveCopy(int pProjectId, int pDocumentId)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiCheckInDocumentLeaveCopyHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_CHECKINDOCUMENTLEAVECOPY_EXPORT);
                        AaApiCheckInDocumentLeaveCopyHandlerInstance = (AAApi_CheckInDocumentLeaveCopyHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_CheckInDocumentLeaveCopyHandler));
                    }
                    // Checks a document in while keeping the local copy; CheckIn calls it only
                    // when the local copy differs from the server.
                    return AaApiCheckInDocumentLeaveCopyHandlerInstance(pProjectId, pDocumentId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_CHECKINDOCUMENTLEAVECOPY_EXPORT);
            }
            return false;
        }


        /// <summary>
        /// Closes the session and free associated ocx resources
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pDocumentId"></param>
        /// <param name="pUserId"></param>
        /// <returns></returns>
        private static bool aaApi_FreeDocument(int pProjectId, int pDocumentId, int pUserId)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiFreeDocumentHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_FREEDOCUMENT_EXPORT);
                        AaApiFreeDocumentHandlerInstance = (AAApi_FreeDocumentHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_FreeDocumentHandler));
                    }
                    // UndoCheckOut calls this with user id 0 when the local copy was modified,
                    // after releasing the local file and before fetching a fresh copy.
                    return AaApiFreeDocumentHandlerInstance(pProjectId, pDocumentId, pUserId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_FREEDOCUMENT_EXPORT);
            }
            return false;
        }


        /// <summary>
        /// Closes the session and free associated ocx resources, but leaves the copy on the local housekeeping
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pDocumentId"></param>
        /// <param name="pUserId"></param>
        /// <returns></returns>
        private static bool aaApi_FreeDocumentLeaveCopy(int pProjectId, int pDocumentId, int pUserId)
        {
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiFreeDocumentLeaveCopyHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_FREEDOCUMENTLEAVECOPY_EXPORT);
                        AaApiFreeDocumentLeaveCopyHandlerInstance = (AAApi_FreeDocumentLeaveCopyHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_FreeDocumentLeaveCopyHandler));
                    }
                    // Releases a check-out while keeping the local copy. CheckIn, UndoCheckOut and
                    // ReleaseCheckOut call it when the local copy is unchanged, always with user
                    // id 0.
                    return AaApiFreeDocumentLeaveCopyHandlerInstance(pProjectId, pDocumentId, pUserId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_FREEDOCUMENTLEAVECOPY_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Checks if the local revision is newer than the server revision
        /// </summary>
        /// <param name="pFileName"></param>
        /// <param name="pMimeType"></param>
        /// <param name="pLocalRevision"></param>
        /// <param name="pServerRevision"></param>
        /// <param name="pResult"></param>
        /// <param name="pLocallyModified"></param>
        /// <returns></returns>
        private static bool aaApi_IsLocalCopyUpToDate(string pFileName, string pMimeType, string pLocalRevision, string pServerRevision, out int pResult, out bool pLocallyModified)
        {
            pResult = 0;
            pLocallyModified = false;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiIsLocalCopyUpToDateHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_ISLOCALCOPYUPTODATE_EXPORT);
                        AaApiIsLocalCopyUpToDateHandlerInstance = (AAApi_IsLocalCopyUpToDateHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_IsLocalCopyUpToDateHandler));
                    }
                    // Both out values are preset to 0 and false, so callers that ignore the bool
                    // result see an unmodified copy when the library or export is missing. Callers
                    // here pass empty strings for the mime type and both revisions.
                    return AaApiIsLocalCopyUpToDateHandlerInstance(pFileName, pMimeType, pLocalRevision, pServerRevision, out pResult, out pLocallyModified);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_ISLOCALCOPYUPTODATE_EXPORT);
            }
            return false;
        }

        private static bool aaApi_ChklSetGetDocGuidFromFileName(string pFileName, out IntPtr pDocGuid)
        {
            pDocGuid = IntPtr.Zero;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiChklSetGetDocGuidFromFileNameHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_CHKLSETGETDOCGUIDFROMFILENAME_EXPORT);
                        AaApiChklSetGetDocGuidFromFileNameHandlerInstance = (AAApi_ChklSetGetDocGuidFromFileNameHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_ChklSetGetDocGuidFromFileNameHandler));
                    }
                    // Returns a document GUID pointer for a file name without reading it; pDocGuid
                    // stays zero on failure.
                    return AaApiChklSetGetDocGuidFromFileNameHandlerInstance(pFileName, out pDocGuid);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_CHKLSETGETDOCGUIDFROMFILENAME_EXPORT);
            }

            return false;
        }

        private static bool aaApi_GetDocumentFileSize64(int pProjectId, int pDocumentId, out UInt64 pFileSize)
        {
            pFileSize = 0;
            try
            {
                if (LoadUTLIBDll())
                {
                    if (AaApiGetDocumentFileSize64HandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hUTLIB, DM_GETDOCUMENTFILESIZE64_EXPORT);
                        AaApiGetDocumentFileSize64HandlerInstance = (AAApi_GetDocumentFileSize64Handler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetDocumentFileSize64Handler));
                    }
                    // Writes the server file size to pFileSize, preset to 0; CheckIn compares it
                    // with the local file length.
                    return AaApiGetDocumentFileSize64HandlerInstance(pProjectId, pDocumentId, out pFileSize);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETDOCUMENTFILESIZE64_EXPORT);
            }

            return false;

        }

        /// <summary>
        /// Sets the Project Wise partner connection
        /// </summary>
        /// <param name="pDxDataSource">The DX data source.</param>
        /// <returns></returns>
        private static int aaApi_SetPartnerConnection(int pDxDataSource)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiSetPartnerConnectionHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_SETPARTNERCONNECTION_EXPORT);
                        AaApiSetPartnerConnectionHandlerInstance = (AAApi_SetPartnerConnectionHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SetPartnerConnectionHandler));
                    }
                    // PartnerCommandHandlerHandler passes the data source index from the
                    // handed-over document and continues only when the result is 0 or more; -1
                    // comes back when the library is unusable.
                    return AaApiSetPartnerConnectionHandlerInstance(pDxDataSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SETPARTNERCONNECTION_EXPORT);
            }
            return -1;
        }

        /// <summary>
        /// Verifies if a call back has been set
        /// </summary>
        /// <returns></returns>
        private static bool AaApiIsPartnerCallbackSet()
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiIsPartnerCallbackSetHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_ISPARTERNCALLBACKSET_EXPORT);
                        AaApiIsPartnerCallbackSetHandlerInstance = (AAApi_IsPartnerCallbackSetHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_IsPartnerCallbackSetHandler));
                    }
                    // SetupPartnerMode calls it first and registers its own callback only when
                    // this returns false.
                    return AaApiIsPartnerCallbackSetHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_ISPARTERNCALLBACKSET_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Starts the partner mode in which the partner is under control of projectwise
        /// </summary>
        /// <returns></returns>
        private static bool AaApiStartPartnerMode()
        {

            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiStartPartnerModeHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_STARTPARTNERMODE_EXPORT);
                        AaApiStartPartnerModeHandlerInstance = (AAApi_StartPartnerModeHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_StartPartnerModeHandler));
                    }
                    // SetupPartnerMode makes this call whether or not a callback was already set,
                    // and registers the callback only when it returns true.
                    return AaApiStartPartnerModeHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_STARTPARTNERMODE_EXPORT);
            }
            return false;
        }

        /// <summary>
        /// Gets the last error ID
        /// </summary>
        /// <returns></returns>
        private static int aaApi_GetLastErrorId()
        {
            try
            {
                if (LoadDMDLLDll())
                {
                    if (AaApiGetLastErrorIdHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hDLL, DM_GETLASTERRORID_EXPORT);
                        AaApiGetLastErrorIdHandlerInstance = (AAApi_GetLastErrorIdHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_GetLastErrorIdHandler));
                    }
                    // Returns the native last error id, or -1 when dmsgen.dll or the export is
                    // unavailable.
                    return AaApiGetLastErrorIdHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_GETLASTERRORID_EXPORT);
            }
            return -1;
        }


        /// <summary>
        /// Starts partner startup
        /// </summary>
        /// <returns></returns>
        private static bool AaApiCallPartnerStartUp()
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiCallPartnerStartUpHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_CALLPARTERSTARTUP_EXPORT);
                        AaApiCallPartnerStartUpHandlerInstance = (AAApi_CallPartnerStartUpHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_CallPartnerStartUpHandler));
                    }
                    // Called by SetupPartnerMode right after registering the callback and by
                    // FindDMSDocument before every lookup.
                    return AaApiCallPartnerStartUpHandlerInstance();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_STARTPARTNERMODE_EXPORT);
            }
            return false;
        }


        /// <summary>
        /// Sets the partner callback.
        /// </summary>
        /// <param name="pPartnerCallback">The partner callback.</param>
        /// <returns></returns>
        private static HandlerPartnerCallBack SetPartnerCallback(HandlerPartnerCallBack pPartnerCallback)
        {
            try
            {
                if (LoadWINDLLDll())
                {
                    if (AaApiSetPartnerCallbackHandlerInstance == null)
                    {
                        IntPtr pFunction = Kernel32.GetProcAddress(hWINDLL, DM_SETPARTERCALLBACK_EXPORT);
                        AaApiSetPartnerCallbackHandlerInstance = (AAApi_SetPartnerCallbackHandler)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(AAApi_SetPartnerCallbackHandler));
                    }
                    // The delegate is stored before the native call so it stays referenced while
                    // registered; a failure inside the native call still leaves it stored.
                    HandlerPartnerCallBackHandlerInstance = pPartnerCallback;
                    return AaApiSetPartnerCallbackHandlerInstance(pPartnerCallback);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading " + DM_SETPARTERCALLBACK_EXPORT);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public DMSProjectWise()
            : base()
        {
            // Starts logged out with no session, credentials or initialisation thread; Initialize
            // must run before Login, because PWLogin fails while the thread is null.
            m_pPWSession = IntPtr.Zero;
            m_bPWLibLoaded = false;
            m_bHasCredentialsFromPref = false;
            m_sPWDataSource = null;
            m_sPWUserName = null;
            m_sPWPassword = null;
            m_sPWSchema = null;
            PWUseEExplorerKey = false;
            PWUseEExplorerKeyThread = null;
            PWUniqueSessions = new List<IntPtr>();
        }

        /// <summary>
        /// Retrieves datasources available on the machine  
        /// </summary>
        /// <param name="pDMSFactory"></param>
        /// <returns>An empty array if the factory is null</returns>
        public static string[] GetDataSources(DMSProjectWiseFactory pDMSFactory)
        {
            // Returns an empty array for a null factory, null after the version-mix warning, and
            // otherwise the sorted full names. The version checks compare the factory type with
            // s_lastedLoggedInType so v8i and XM libraries are never mixed in one process.
            List<string> dataSources = new List<string>();
            if (pDMSFactory != null)
            {
                switch (pDMSFactory.RegKey)
                {
                    case REG_PROJECTWISE_V8I:
                        if (DMSProjectWise.s_lastedLoggedInType == REG_PROJECTWISE_XM)
                        {
                            Redline.Core.DoWarningMessage(Mirilix.Properties.Resources.StrErrorCannotSetupV8iWithV8XMLoaded);
                            return null;
                        }
                        break;
                    case REG_PROJECTWISE_XM:
                        if (DMSProjectWise.s_lastedLoggedInType == REG_PROJECTWISE_V8I)
                        {
                            Redline.Core.DoWarningMessage(Mirilix.Properties.Resources.StrErrorCannotSetupV8XMWithV8iLoaded);
                            return null;
                        }
                        break;
                }

                // Reads the library folder from the registry only when none is set yet; without
                // one every native call below fails and the list stays empty.
                if (s_dllLocation == null)
                {
                    LoadPWDLLLocationFromRegistry(pDMSFactory);
                }

                if (!s_settingsChecked)
                {
                    // Initialises the native API once per process; on failure s_settingsChecked
                    // stays false and the next call tries again.
                    s_settingsChecked = aaApi_Initialize(128);
                }
                if (s_settingsChecked)
                {
                    // Select Datasource
                    int iCount = aaApi_SelectDatasources();
                    // A count of -1 from a failed call makes this loop run zero times. Null or
                    // empty names are skipped, and an exception for one index is ignored so the
                    // remaining indexes are still read.
                    for (int iPos = 0; iPos < iCount; iPos++)
                    {
                        try
                        {
                            string dataSource = aaApi_GetDatasourceFullName(iPos);
                            if (!string.IsNullOrEmpty(dataSource))
                            {
                                dataSources.Add(dataSource);
                            }
                        }
                        catch { }
                    }
                }

                // Sorted with the default culture-sensitive comparer, so the order returned is not
                // the native index order.
                dataSources.Sort();
            }

            return dataSources.ToArray();
        }

        /// <summary>
        /// Frees all the Project Wise dlls.
        /// </summary>
        private void FreePWDLLs()
        {
            try
            {
                if (s_dllLocation != null)
                {
                    lock (m_sInstanceLock)
                    {
                        if (hUTLIB == IntPtr.Zero) Kernel32.FreeLibrary(hUTLIB);
                        if (hWINDLL == IntPtr.Zero) Kernel32.FreeLibrary(hWINDLL);
                        if (hDLL == IntPtr.Zero) Kernel32.FreeLibrary(hDLL);
                        if (hEXEDLL == IntPtr.Zero) Kernel32.FreeLibrary(hEXEDLL);
                        // Clearing the location and type key lets a later Initialize or
                        // GetDataSources read the registry again and accept a different version.
                        s_lastedLoggedInType = string.Empty;
                        s_dllLocation = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error freeing dlls");
            }
        }

        /// <summary>
        /// Retrieves list of DMS Types for Project Wise
        /// </summary>
        public static List<string> GetDMSRegKeys()
        {
            // Lists the type keys whose client library can be used, read from the base key in
            // HKEY_LOCAL_MACHINE. Any registry error is swallowed and the keys found so far are
            // returned.
            string dllLocation = null;
            List<string> valuesFound = new List<string>();
            List<string> DMSTypes = new List<string>();
            try
            {
                RegistryKey installedVersions = Registry.LocalMachine.OpenSubKey(PW_REGISTRYBASE);
                if (installedVersions != null)
                {
                    // The subkey names are sorted, so with both versions installed 08.09 comes
                    // before 08.11 and REG_PROJECTWISE_XM is listed before REG_PROJECTWISE_V8I.
                    List<string> versions = new List<string>(installedVersions.GetSubKeyNames());
                    versions.Sort();

                    foreach (string version in versions)
                    {
                        switch (version)
                        {
                            case PW_FOLDER_VERSION_V8I: //v8i
                                valuesFound.Add(version);
                                break;
                            case PW_FOLDER_VERSION_V8XM: //v8XM
                                valuesFound.Add(version);
                                break;
                        }
                    }

                    foreach (string version in valuesFound)
                    {
                        if (valuesFound != null)
                        {
                            RegistryKey key = installedVersions.OpenSubKey(version);
                            // Each version's Path value plus bin is the folder checked for
                            // dmscli.dll below.
                            dllLocation = key.GetValue(PW_REGPATH_VALUE) as string;
                            if (dllLocation != null)
                                dllLocation = Path.Combine(dllLocation, PW_REGPATH_SUFFIX);
                            key.Close();

                        }
                        // A version is listed when its location holds dmscli.dll, or when the
                        // location is null or empty.
                        if (string.IsNullOrEmpty(dllLocation) || File.Exists(Path.Combine(dllLocation, dmsDLLName)))
                        {
                            switch (version)
                            {
                                case PW_FOLDER_VERSION_V8I: //v8i
                                    DMSTypes.Add(REG_PROJECTWISE_V8I);
                                    break;
                                case PW_FOLDER_VERSION_V8XM: //v8XM
                                    DMSTypes.Add(REG_PROJECTWISE_XM);
                                    break;
                            }
                        }
                    }
                    installedVersions.Close();
                }
            }
            catch
            {
            }
            return DMSTypes;
        }

        /// <summary>
        /// Reads the location of the Project Wise dlls from the registry.
        /// </summary>
        private static void LoadPWDLLLocationFromRegistry(DMSProjectWiseFactory pDMSFactory)
        {
            // Maps the factory's type key to a version subkey, with 08.11 as fallback, and reads
            // its Path value plus bin. The first location found becomes s_dllLocation together
            // with the type key; a null factory or missing base key changes nothing.
            RegistryKey installedVersions = Registry.LocalMachine.OpenSubKey(PW_REGISTRYBASE);
            if (installedVersions != null && pDMSFactory != null)
            {
                RegistryKey registry = null;

                switch (pDMSFactory.RegKey)
                {
                    case REG_PROJECTWISE_V8I:
                        registry = installedVersions.OpenSubKey(PW_FOLDER_VERSION_V8I);
                        break;
                    case REG_PROJECTWISE_XM:
                        registry = installedVersions.OpenSubKey(PW_FOLDER_VERSION_V8XM);
                        break;
                    default:
                        registry = installedVersions.OpenSubKey(PW_FOLDER_VERSION_V8I);
                        break;
                }
                string dll_location = null;
                //Get the path in the registry
                if (registry != null)
                {
                    string registryPath = registry.GetValue(PW_REGPATH_VALUE) as string;
                    if (registryPath != null)
                        dll_location = Path.Combine(registryPath, PW_REGPATH_SUFFIX);
                    registry.Close();
                }
                installedVersions.Close();


                //if dll not already loaded and path found then load
                if (s_dllLocation == null && !string.IsNullOrEmpty(dll_location))
                {
                    s_dllLocation = dll_location;
                    s_lastedLoggedInType = pDMSFactory.RegKey;
                }
                else if (s_dllLocation != null && !s_dllLocation.Equals(dll_location, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Raised when a location is already set and the one read now differs from it,
                    // ignoring case, or could not be read at all; only one ProjectWise version can
                    // serve the process.
                    throw new Exception(Mirilix.Properties.Resources.StrErrOnlyOneProjectWiseVersionCanBeUsed);
                }
            }
        }

        /// <summary>
        /// <see cref="ADMS.Initialize"/>
        /// </summary>
        public override void Initialize(ADMSConfig pDMSItem)
        {
            base.Initialize(pDMSItem);

            RegistryKey installedVersions = Registry.LocalMachine.OpenSubKey(PW_REGISTRYBASE);
            if (installedVersions != null)
            {
                RegistryKey registry = null;

                // Chooses the version subkey from the configured type key the same way as
                // LoadPWDLLLocationFromRegistry, with 08.11 as fallback.
                switch (m_oDMSConfig.DMSFactory.RegKey)
                {
                    case REG_PROJECTWISE_V8I:
                        registry = installedVersions.OpenSubKey(PW_FOLDER_VERSION_V8I);
                        break;
                    case REG_PROJECTWISE_XM:
                        registry = installedVersions.OpenSubKey(PW_FOLDER_VERSION_V8XM);
                        break;
                    default:
                        registry = installedVersions.OpenSubKey(PW_FOLDER_VERSION_V8I);
                        break;
                }

                string dll_location = null;
                //Get the path in the registry
                if (registry != null)
                {
                    dll_location = Path.Combine((string)registry.GetValue(PW_REGPATH_VALUE), PW_REGPATH_SUFFIX);
                    registry.Close();
                }
                installedVersions.Close();

                //if dll not already loaded and path found then load
                if (s_dllLocation == null && !string.IsNullOrEmpty(dll_location))
                {
                    s_dllLocation = dll_location;
                    s_lastedLoggedInType = m_oDMSConfig.DMSFactory.RegKey;
                }
                else if (s_dllLocation != null && !s_dllLocation.Equals(dll_location, StringComparison.CurrentCultureIgnoreCase))
                {
                    // A second, different library folder in the same process is refused: the state
                    // becomes error and the exception reaches the caller.
                    DMSState = DMSState.error;
                    throw new Exception(Mirilix.Properties.Resources.StrErrOnlyOneProjectWiseVersionCanBeUsed);
                }
            }

            // Initialisation needs dmscli.dll in the chosen folder. When it is missing the message
            // depends on the type key: XM gets its own message and every other key the v8i one.
            if (string.IsNullOrEmpty(s_dllLocation) || !File.Exists(Path.Combine(s_dllLocation, dmsDLLName)))
            {
                switch (m_oDMSConfig.DMSFactory.RegKey)
                {
                    case REG_PROJECTWISE_XM: //v8XM
                        DMSState = DMSState.error;
                        throw new Exception(Mirilix.Properties.Resources.StrErrProjectWiseV8XMNotFound); ;
                    default: //v8i
                        DMSState = DMSState.error;
                        throw new Exception(Mirilix.Properties.Resources.StrErrProjectWiseV8iNotFound); ;
                }
            }

            try
            {
                DMSState = DMSState.initializing;

                // Native initialisation and the background thread happen at most once per
                // instance; a later Initialize on a loaded instance only sets the state back to
                // ready.
                if (!m_bPWLibLoaded)
                {
                    m_bPWLibLoaded = aaApi_Initialize(128);

					// The thread starts only after a successful initialisation. Setting
					// s_settingsChecked keeps GetDataSources from initialising the native API a
					// second time.
					if (m_bPWLibLoaded && PWUseEExplorerKeyThread == null)
					{
						s_settingsChecked = true;
                        PWUseEExplorerKeyThread = new Thread(CheckPWUseEExplorerKeyThreadMethod);
                        PWUseEExplorerKeyThread.IsBackground = true;
                        PWUseEExplorerKeyThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            // Exceptions from the initialisation block are only reported; the final state is read
            // from m_bPWLibLoaded.
            if (m_bPWLibLoaded)
                DMSState = DMSState.ready;
            else
                DMSState = DMSState.error;

        }

        /// <summary>
        /// Runs on the background thread started by Initialize. It registers the application class
        /// name, optionally preloads the data source list, then waits for the main window and
        /// queues SetupPartnerMode so that it runs on the UI thread. PWLogin joins this thread, so
        /// logins wait for everything here except SetupPartnerMode, which is only queued.
        /// </summary>
        private void CheckPWUseEExplorerKeyThreadMethod()
        {
            try
            {
                if (m_oDMSConfig.DMSFactory.RegKey != REG_PROJECTWISE_XM)
                {
                    aaApi_SetIntegratedAppClassName(Redline.Core.Container.Title);
                }

                if (APreferences.Keg.DMSProjectWisePreloadDatasources)
                {
                    aaApi_SelectDatasources();
                }

                Control control = Redline.Core.ParentWindow as Control;
                if (control != null)
                {
                    // Polls every 100 ms until the window handle exists or the window is disposed;
                    // while neither happens this thread keeps waiting and PWLogin times out after
                    // 30 seconds.
                    while (!control.IsHandleCreated && !control.IsDisposed)
                        Thread.Sleep(100);

                    // BeginInvoke queues the call without waiting, so this thread can finish and
                    // release PWLogin's join.
                    if (!control.IsDisposed)
                        Redline.Core.GetInvoker().BeginInvoke(new DradeZa.Handler(this.SetupPartnerMode), new object[0]);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void SetupPartnerMode()
        {
            // Both native calls run on every invocation. The callback is registered and partner
            // start-up called only when no callback was set before and aaApi_StartPartnerMode
            // returned true; any other combination leaves partner mode as it is.
            bool isInPartnerMode = AaApiIsPartnerCallbackSet();
            bool isPWUsingMirilixForping = AaApiStartPartnerMode();
            if (isInPartnerMode == false)
            {
                if (isPWUsingMirilixForping == true)
                {
                    SetPartnerCallback(new HandlerPartnerCallBack(this.PartnerCommandHandlerHandler));
                    AaApiCallPartnerStartUp();
                }
            }
        }
        
        /// <summary>
        /// Uninitializes the Project Wise option. This method is called from the Core.
        /// </summary>
        /// <see cref="ADMS.Uninitialize"/>
        public override void Uninitialize()
        {
            // Errors from the native shutdown are swallowed; the libraries stay loaded and the
            // static delegates stay bound.
            try
            {
                if (m_bPWLibLoaded)
                {
                    aaApi_Uninitialize();
                }
            }
            catch { };
        }
        
        private bool CheckSession()
        {
            // Reactivates this instance's session, which matters after partner mode has switched
            // to another data source. True only when the native call hands back the same handle;
            // with no session it returns false without any native call.
            if (m_pPWSession != IntPtr.Zero)
            {
                bool czy = ((aaApi_ActivateDatasourceByHandle(m_pPWSession) == m_pPWSession));
                return czy;
            }
            return false;
        }

        /// <summary>
        /// Gets the site.
        /// </summary>
        public override string SourcePath
        {
            get
            {
                return m_sPWDataSource;
            }
        }
       
        /// <summary>
        /// Attempts to login into the Project Wise Server without any login dialog unless the login variables are null, then login dialog will show
        /// with the fields entered
        /// </summary>
        /// <returns></returns>
        public override bool Login()
        {
            // Takes the credentials from the configuration on each call while not logged in. When
            // already logged in it only reactivates the session and returns true whatever
            // CheckSession reports.
            string site = m_oDMSConfig.Site;
            string username = m_oDMSConfig.LoginName;
            string password = m_oDMSConfig.Password;

            if (DMSState != DMSState.loggedIn)
            {
                m_sPWDataSource = site;
                m_sPWUserName = username;
                m_sPWPassword = password;
							m_bHasCredentialsFromPref = (!string.IsNullOrEmpty(m_sPWPassword) && !string.IsNullOrEmpty(m_sPWUserName) && !string.IsNullOrEmpty(m_sPWDataSource));

                return PWLogin(m_sPWDataSource, m_sPWUserName, m_sPWPassword, m_sPWSchema);
            }
            else
            {
                CheckSession();
            }
            return true; 
        }
        //=================================================================================
        // Project Wise Login/Logout functions
        //=================================================================================

        private bool PWLogin(string pDataSource, string pUserName, string pPassword, string pSchema)
        {
            // A DMS in error or start state asks DMSManager to initialise again, but only when the
            // library has already been loaded.
            switch (DMSState)
            {
                case DMSState.error:
                case DMSState.start:
                    if (m_bPWLibLoaded)
                    {
                        DMSManager.Initialize();
                    }
                    break;
            }
            // wait for the initialization thread to complete
            if (PWUseEExplorerKeyThread == null || !PWUseEExplorerKeyThread.Join(30 * 1000))
            {
                // No thread means Initialize never loaded the library, and a thread still running
                // after 30 seconds means start-up has not finished; both end the login with an
                // error message.
                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrProjectWiseInitializationTimedOut);
                return false;
            }

            // The partner command handler can set the state to loggedIn, so this check after the
            // wait avoids showing the login dialog again.
            if (this.DMSState == DMSState.loggedIn)
            {
                return true;
            }

            m_sPWDataSource = pDataSource;
            m_sPWUserName = pUserName;
            m_sPWPassword = pPassword;

            uint loginFlags = 0;
            if (m_bHasCredentialsFromPref)
            {
                loginFlags |= 32;
            }

            IntPtr hWndParent = ParentForm.Handle;
            // The dialog gets a 256-character data source buffer and its chosen name replaces
            // m_sPWDataSource. Only a result of 1 counts as logged in; then the active session
            // handle is stored for CheckSession and logout.
            if (aaApi_LoginDlgExt(hWndParent, null, loginFlags, ref m_sPWDataSource, 256, pUserName, pPassword, pSchema) == 1)
            {
                // PWUseEExplorerKey becomes true only when setting 139 reads exactly 1; the -1 of
                // a failed call counts as false.
                PWUseEExplorerKey = aaApi_GetUserNumericSetting(139) == 1;

                this.DMSState = DMSState.loggedIn;
                m_pPWSession = aaApi_GetActiveDatasource();
                return true;
            }

            return false;
        }

        protected override Task<bool> LogoutInternal()
        {
            // Nothing happens unless the state is loggedIn. The returned task is already completed
            // and carries whether the state ended as loggedOut.
            if (this.DMSState == DMSState.loggedIn)
            {
                // Logout User (session)
                if (aaApi_LogoutByHandle(m_pPWSession))
                {
                    this.DMSState = DMSState.loggedOut;
                    m_pPWSession = IntPtr.Zero;
                }

                // Partner sessions are copied and the list cleared under the lock, then logged out
                // outside it. The state becomes loggedOut here even when the main session's logout
                // failed.
                if (PWUniqueSessions.Count > 0)
                {
                    PDFUtil.Report.MsgSilent("ProjectWise: Logging out of Second Connection!");
                    IntPtr[] sessions;
                    lock (PWUniqueSessions)
                    {
                        sessions = PWUniqueSessions.ToArray();
                        PWUniqueSessions.Clear();
                    }
                    foreach (IntPtr session in sessions)
                        aaApi_LogoutByHandle(session);
                    this.DMSState = DMSState.loggedOut;
                }
            }
            return Task.FromResult(this.DMSState == DMSState.loggedOut);
        }

        /// <summary>
        /// Gets the number of path characters reserved for the prefix, the data source and the file name
        /// </summary>
        private int GetReservedPathLength(string pFileName)
        {
            // Only the file name part counts, so a full local path does not inflate the reserve.
            // Example: data source DS (2) and file C:\tmp\plan.pdf (8 for plan.pdf) give 3 + 2 + 1
            // + 8 + 10 = 24, which aaApi_GetProjectNamePath subtracts from 260.
            if (!string.IsNullOrEmpty(pFileName))
                pFileName = Path.GetFileName(pFileName);
            return 3 + (string.IsNullOrEmpty(m_sPWDataSource) ? 0 : m_sPWDataSource.Length) + 1 + (string.IsNullOrEmpty(pFileName) ? 0 : pFileName.Length) + 10;
        }

        /// <summary>
        /// Handles documents handed over by ProjectWise in partner mode
        /// </summary>
        private int PartnerCommandHandlerHandler(AAPARTNERCOMMAND pPartnerCommand)
        {
            // Native callback for documents handed over in partner mode. Under m_sPartnerModeLock
            // it switches to the document's data source, builds a source object unless DMSManager
            // already tracks the file, attaches it to an open document, opens a .bex file in the
            // Sets tab or opens the file, then restores the previous data source. It returns 0 in
            // every case and reports exceptions instead of passing them to native code.
            try
            {
                DradeZa.Document document = null;
                lock (m_sPartnerModeLock)
                {
                    // Only command 1 with at least one parameter is handled; every other command
                    // returns 0 at once.
                    if (pPartnerCommand.iCommandId != 1 || pPartnerCommand.iCmdParamCount <= 0)
                        return 0;

                    if (pPartnerCommand.oCmdParam == IntPtr.Zero)
                        PDFUtil.Report.Err("No DocItem Found!");

                    // oCmdParam points to a pointer, so the first read yields the address of the
                    // AAOPENDOCITEM, which is then copied into a managed structure with its
                    // strings converted.
                    IntPtr pDocItem = Marshal.ReadIntPtr(pPartnerCommand.oCmdParam);
                    AAOPENDOCITEM docItem = (AAOPENDOCITEM)Marshal.PtrToStructure(pDocItem, typeof(AAOPENDOCITEM));
                    // The data source active before switching is kept so it can be reactivated
                    // afterwards and compared to spot a second session.
                    IntPtr activeSession = aaApi_GetActiveDatasource();
                    IntPtr previousSession = activeSession;
                    // A negative result skips the document entirely; the restore step below still
                    // runs.
                    int connection = aaApi_SetPartnerConnection(docItem.iIdxDatasource);
                    if (connection >= 0)
                    {
                        Thread.BeginCriticalRegion();
                        // CheckSession reactivates this instance's own session; the active handle
                        // is then read again, and that value is the one stored and compared below.
                        CheckSession();
                        activeSession = aaApi_GetActiveDatasource();
                        string dataSourceName;
                        aaApi_GetDatasourceNameByHandle(activeSession, out dataSourceName);
                        string folderPath;
                        // The project path is trimmed to leave room for the prefix, the data
                        // source name and the file name of the handed-over document.
                        aaApi_GetProjectNamePath(docItem.iProjectId, false, Path.DirectorySeparatorChar, out folderPath, GetReservedPathLength(docItem.sFileName));
                        ADMSDocument dmsDocument = DMSManager.FindADMSDocument(docItem.sFileName);
                        if (dmsDocument == null)
                        {
                            dmsDocument = new DMSProjectWiseDocument(this, docItem.iCheckedOut != 0 ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, docItem.iProjectId, docItem.iDocumentId, folderPath, docItem.sFileName, false);
                            // When the active data source differs from a non-zero previous one,
                            // the new handle is remembered once for logout; otherwise, if no data
                            // source name is known yet, this instance adopts the active one and
                            // counts as logged in.
                            if (previousSession != IntPtr.Zero && activeSession != IntPtr.Zero && previousSession != activeSession)
                            {
                                lock (PWUniqueSessions)
                                    if (!PWUniqueSessions.Contains(activeSession))
                                        PWUniqueSessions.Add(activeSession);
                            }
                            else if (string.IsNullOrEmpty(m_sPWDataSource))
                            {
                                m_sPWDataSource = dataSourceName;
                                this.DMSState = DMSState.loggedIn;
                            }

                            // An open document with the same local file gets the new source
                            // object, and its old source is closed first when it is a different
                            // object.
                            document = Redline.Core.Documents[dmsDocument.LocalFileName];
                            if (document != null)
                            {
                                if (document.DMSDocument != null && !ReferenceEquals(dmsDocument, document.DMSDocument))
                                    document.DMSDocument.Closed();
                                document.SetDMSDocument((IDocumentSource)dmsDocument);
                            }
                            else if (string.Compare(Path.GetExtension(dmsDocument.LocalFileName), ".bex", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // .bex files open as page sets in the Sets dock tab, which is
                                // shown on the left when hidden; nothing opens if that tab is
                                // missing.
                                DockTabPageSet setsTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                                if (setsTab != null)
                                {
                                    setsTab.PageSetOpen(dmsDocument.LocalFileName, dmsDocument);
                                    if (!setsTab.IsShown)
                                        setsTab.ShowTab(DockSideEnu.Left, true);
                                }
                            }
                            else
                            {
                                DradeZa.Documents.DocumentOpenResultEnu openResult = default(DradeZa.Documents.DocumentOpenResultEnu);
                                document = Redline.Core.Documents.Open(dmsDocument.LocalFileName, false, ref openResult, false, (IDocumentSource)dmsDocument);
                            }
                        }
                        else
                        {
                            // A document DMSManager already tracks is only activated; no new
                            // source object or extra session is recorded.
                            Redline.Core.ActivateDocument(dmsDocument.Document);
                        }
                        Thread.EndCriticalRegion();
                    }

                    // Reactivates the data source active before the command whenever it was set
                    // and differs from the current one; otherwise the instance is marked logged
                    // in.
                    if (previousSession != IntPtr.Zero && previousSession != activeSession)
                        aaApi_ActivateDatasourceByHandle(previousSession);
                    else
                        this.DMSState = DMSState.loggedIn;
                }

                // The check-out state is refreshed outside the lock, and only for a document found
                // or opened during this call.
                if (document != null && document.DMSDocument != null)
                    (document.DMSDocument as ADMSDocument).RefreshCheckOutState();
                Redline.Core.RefreshDisplay();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return 0;
        }

        #region Dialogs

        /// <summary>
        /// Shows the multi-document open dialog, fetches each selected document to a local file and
        /// returns them as source objects. Retry when login fails or the dialog returns anything
        /// but 1 or 2, Cancel on 2 or an exception, and OK with the documents and this
        /// configuration on success; documents that fail to fetch are left out after an error
        /// message.
        /// </summary>
        public override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension = "", bool pIsBatchOpen = false)
        {
            pDMSDocumentList = null;
            pDMSConfig = null;
            try
            {
                if (!string.IsNullOrEmpty(pInitialDirectory))
                {
                    // The initial directory is cut to the part after its first segment:
                    // PW:DS\Proj\Sub becomes Proj\Sub, and a directory with no separator ends the
                    // call with Cancel before any login.
                    if (pInitialDirectory.StartsWith(PREFIX_KEY))
                        pInitialDirectory = pInitialDirectory.Substring(3);

                    int pos = pInitialDirectory.IndexOf(Path.DirectorySeparatorChar);
                    if (pos == -1)
                        return DialogResult.Cancel;

                    pInitialDirectory = pInitialDirectory.Substring(pos + 1);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            if (!Login())
                return DialogResult.Retry;

            try
            {
                uint flags = 33284;
                if (!pMultiSelect)
                    flags |= 1024;

                int startingProjectId = 0;
                // An empty initial directory starts at project 0; a path the server does not know
                // yields -1, which is passed on as the starting project.
                if (!string.IsNullOrEmpty(pInitialDirectory))
                    startingProjectId = aaApi_GetProjectIdByNamePath(pInitialDirectory);

                AAOPENDLGBUTTON button = null;
                if (!PWUseEExplorerKey)
                {
                    button = new AAOPENDLGBUTTON();
                    button.lpctstrButtonText = Mirilix.Properties.Resources.StrOpenFromDisk;
                    button.uiCommandId = 3;
                }

                IntPtr hWndParent = ParentForm.Handle;
                int count = 0;
                int applicationId = 0;
                // Only the PDF and Image filters narrow the dialog, through the application ids
                // registered for pdf and bmp; every other filter keeps application id 0.
                switch (pDMSFileFilter)
                {
                    case DMSFileFilterType.PDF:
                        applicationId = aaApi_GetFExtensionApplication("pdf");
                        break;
                    case DMSFileFilterType.Image:
                        applicationId = aaApi_GetFExtensionApplication("bmp");
                        break;
                }

                int[] projectIds, documentIds, setIds;
                int result = aaApi_OpenDocumentsDlg2(hWndParent, Mirilix.Properties.Resources.StrOpenDocument, flags, applicationId, startingProjectId, out projectIds, out documentIds, out setIds, out count, ref pReadOnly, button);
                switch (result)
                {
                    case 1:
                        pDMSDocumentList = new List<ADMSDocument>();
                        int lastProjectId = -1;
                        string folderPath = null;
                        // Index i of the three arrays is one document. Documents checked out to
                        // this user or opened for editing are fetched with flag 0 and marked ToMe;
                        // read-only opens of other documents use flag 2 and state None.
                        for (int i = 0; i < count; i++)
                        {
                            bool checkedOutToMe = false;
                            aaApi_IsDocumentCheckedOutToMe(projectIds[i], documentIds[i], out checkedOutToMe);
                            uint fetchFlags = checkedOutToMe || !pReadOnly ? 0u : 2u;
                            string localFileName;
                            if (aaApi_FetchDocumentFromServer(fetchFlags, projectIds[i], documentIds[i], null, out localFileName))
                            {
                                // The project path is looked up only when the project id changes,
                                // so projects 5, 5, 7 need two lookups; a failed lookup leaves
                                // lastProjectId and folderPath as they were.
                                if (projectIds[i] != lastProjectId && aaApi_GetProjectNamePath(projectIds[i], false, Path.DirectorySeparatorChar, out folderPath, GetReservedPathLength(localFileName)))
                                    lastProjectId = projectIds[i];
                                pDMSDocumentList.Add(new DMSProjectWiseDocument(this, checkedOutToMe || !pReadOnly ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, projectIds[i], documentIds[i], folderPath, localFileName, false));
                            }
                            else
                            {
                                DMSDisplayErrorMessage();
                            }
                        }
                        pDMSConfig = m_oDMSConfig;
                        return DialogResult.OK;
                    case 2:
                        return DialogResult.Cancel;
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
        /// Looks for a document with the given file name in the project of the given document
        /// </summary>
        private DMSProjectWiseDocument FindExistingDocument(DMSProjectWiseDocument pDocument, string pFilePath)
        {
            // Searches the other document's project for one whose file name and document name both
            // equal the file name, and builds a source object only when exactly one match has a
            // positive id; its project path and check-out state are read fresh.
            CheckSession();
            int projectId = pDocument.GetProjectID();
            string fileName = Path.GetFileName(pFilePath);
            int count = aaApi_SelectDocumentsByNameProp(projectId, fileName, fileName, null, null);
            // A negative count is retried once for the whole process, as governed by
            // s_hasRetriedDocumentSelect.
            if (count < 0 && !s_hasRetriedDocumentSelect)
            {
                s_hasRetriedDocumentSelect = true;
                count = aaApi_SelectDocumentsByNameProp(projectId, fileName, fileName, null, null);
            }
            if (count == 1)
            {
                int documentId = aaApi_GetDocumentId(0);
                if (documentId > 0)
                {
                    string folderPath;
                    aaApi_GetProjectNamePath(projectId, false, Path.DirectorySeparatorChar, out folderPath, GetReservedPathLength(fileName));
                    bool checkedOutToMe = false;
                    aaApi_IsDocumentCheckedOutToMe(projectId, documentId, out checkedOutToMe);
                    return new DMSProjectWiseDocument(this, checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, projectId, documentId, folderPath, pFilePath, false);
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the project picker and wraps the chosen project in a folder object with its
        /// trimmed name path. Retry when login fails or the result is neither 1 nor 2, Cancel on 2
        /// or an exception.
        /// </summary>
        public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
        {
            pDMSFolder = null;
            pDMSConfig = null;
            if (!Login())
                return DialogResult.Retry;

            try
            {
                uint flags = 7;
                int projectId = 0;
                // The starting project comes only from a ProjectWise folder of this same instance;
                // a positive id is used as is, otherwise the id is resolved from the folder's
                // path.
                if (pInitialDMSFolder != null && (object)pInitialDMSFolder.DMS == this && pInitialDMSFolder is DMSProjectWiseFolder)
                {
                    projectId = (pInitialDMSFolder as DMSProjectWiseFolder).ProjectID;
                    string folderPath = (pInitialDMSFolder as DMSProjectWiseFolder).Path;
                    if (!string.IsNullOrEmpty(folderPath) && projectId <= 0)
                        projectId = aaApi_GetProjectIdByNamePath(folderPath);
                }

                IntPtr hWndParent = ParentForm.Handle;
                int result = aaApi_SelectProjectDlg2(hWndParent, pTitle, null, flags, IntPtr.Zero, ref projectId);
                switch (result)
                {
                    case 1:
                        string projectPath;
                        // No file name is reserved, so the folder path is trimmed against the
                        // prefix, the data source name and the 10 spare characters only.
                        aaApi_GetProjectNamePath(projectId, false, Path.DirectorySeparatorChar, out projectPath, GetReservedPathLength(null));
                        pDMSFolder = new DMSProjectWiseFolder(this, projectId, projectPath);
                        pDMSConfig = m_oDMSConfig;
                        return DialogResult.OK;
                    case 2:
                        return DialogResult.Cancel;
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
        /// The project picker chooses one project, so the list holds the folder chosen, or is
        /// empty when none was.
        /// </summary>
        public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig)
        {
            pDMSFolderList = new List<ADMSFolder>();

            ADMSFolder lDMSFolder;
            // pDMSConfig comes from SelectFolderDlg and stays null unless a project was chosen.
            DialogResult lResult = SelectFolderDlg(pInitialDMSFolder, pTitle, out lDMSFolder, out pDMSConfig);
            if (lDMSFolder != null)
            {
                pDMSFolderList.Add(lDMSFolder);
            }

            return lResult;
        }

        /// <summary>
        /// Works in two stages. When overwriting must be confirmed and the document already came
        /// from ProjectWise, an existing server document with the target name is looked up and,
        /// after Yes, checked out and returned instead of creating one. Otherwise, or after No, the
        /// native save dialog creates the target; pDMSConfig is this configuration on every path.
        /// </summary>
        public override DialogResult SaveAsDlg(IDMSSaveable pDocument, string pNewFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSConfig, string pCustomExtension = "")
        {
            pDMSDocument = null;
            pDMSConfig = m_oDMSConfig;
            try
            {
                if (pPromptOverwrite && pDocument != null && pDocument.DMSDocument is DMSProjectWiseDocument)
                {
                    DMSProjectWiseDocument existingDocument = pDocument.DMSDocument as DMSProjectWiseDocument;
                    string fileName = null;
                    // With pUseDocumentNameForOverwrite the current source is itself the overwrite
                    // target; otherwise FindExistingDocument searches its project for
                    // pNewFileName, and a null result skips the question.
                    if (pUseDocumentNameForOverwrite)
                    {
                        fileName = pDocument.LocalFileName;
                    }
                    else
                    {
                        fileName = pNewFileName;
                        existingDocument = FindExistingDocument(existingDocument, fileName);
                    }

                    if (existingDocument != null)
                    {
                        DialogQuestion dlg = new DialogQuestion();
                        string sMsg = string.Format(Mirilix.Properties.Resources.StrOverwriteExitingFileQuestion, Path.GetFileName(fileName)).Replace("\\r\\n", "\r\n");
                        dlg.SetupQuestion(Mirilix.Properties.Resources.StrProjectWiseOverwrite, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                        switch (dlg.ShowDialog(ParentForm))
                        {
                            case DialogResult.No:
                                break;
                            case DialogResult.Yes:
                                // A different server document that is open in the application
                                // cannot be overwritten; its RemoteFilePath is the key used to
                                // find it among the open documents.
                                if (!pUseDocumentNameForOverwrite && Redline.Core.Documents[existingDocument.RemoteFilePath] != null)
                                {
                                    Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.StrErrorFileIsCurrentlyOpened, Path.GetFileName(fileName)));
                                    return DialogResult.Cancel;
                                }
                                // Check-out failure gives Retry; on success the existing document
                                // is returned and no save dialog appears.
                                if (!CheckOut((ADMSDocument)existingDocument, true))
                                    return DialogResult.Retry;
                                pDMSDocument = existingDocument;
                                return DialogResult.OK;
                            case DialogResult.Cancel:
                                return DialogResult.Cancel;
                        }
                    }
                }

                if (!Login())
                    return DialogResult.Retry;

                string filePath = pNewFileName;
                int documentId = 0;
                // The dialog is seeded with the target name as both document name and file name,
                // the name without extension as description, and the current document's project
                // when it came from ProjectWise, else project 0.
                string name = Path.GetFileName(filePath);
                string description = Path.GetFileNameWithoutExtension(filePath);
                IntPtr hWndParent = ParentForm.Handle;
                ADMSDocument currentDocument = pDocument == null ? null : pDocument.DMSDocument as ADMSDocument;
                int projectId = currentDocument is DMSProjectWiseDocument ? (currentDocument as DMSProjectWiseDocument).GetProjectID() : 0;
                int result = aaApi_SaveDocumentDlg2(hWndParent, Mirilix.Properties.Resources.StrSaveDocumentAs, 0, ref projectId, ref documentId, null, name, description, name, null, IntPtr.Zero, IntPtr.Zero, ref filePath);
                switch (result)
                {
                    case 1:
                        string folderPath;
                        aaApi_GetProjectNamePath(projectId, false, Path.DirectorySeparatorChar, out folderPath, GetReservedPathLength(name));
                        bool checkedOutToMe = false;
                        aaApi_IsDocumentCheckedOutToMe(projectId, documentId, out checkedOutToMe);
                        // The dialog writes back the project, document id and local path; the new
                        // source object gets the trimmed project path and the check-out state read
                        // from the server.
                        pDMSDocument = new DMSProjectWiseDocument(this, checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, projectId, documentId, folderPath, filePath, true);
                        return DialogResult.OK;
                    // Result 49 ends in Cancel when the caller did not ask for the active
                    // configuration and more than one filtered configuration exists, otherwise in
                    // Retry.
                    case 49:
                        if (!pUseActive && DMSManager.ADMSConfigsFiltered.Count > 1)
                            return DialogResult.Cancel;
                        return DialogResult.Retry;
                    case 2:
                        return DialogResult.Cancel;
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

        #endregion

        #region Folder and File Operation Methods

        /// <summary>
        /// Resolves the project id of a folder path. Paths containing // are URL-decoded with
        /// &amp;space; turned into spaces and slashes into backslashes; then the prefix, leading
        /// backslashes, the first segment and a Documents segment are removed. Example:
        /// \\DS\Documents\Proj\Sub resolves Proj\Sub, and -1 from the server gives false.
        /// </summary>
        private bool TryGetProjectIdFromPath(string pPath, out int pProjectId)
        {
            pProjectId = -1;
            int matchLength = 0;
            int siteMatch = m_oDMSConfig.GetSiteMatch(pPath, false, out matchLength);
            // A zero match together with a zero match length means the path does not belong to
            // this configuration's site.
            if (siteMatch == 0 && matchLength == 0)
                return false;

            if (pPath.IndexOf("//") > -1)
            {
                pPath = pPath.Replace("&space;", " ");
                pPath = Uri.UnescapeDataString(pPath);
                pPath = pPath.Replace('/', '\\');
            }

            string folder = pPath;
            if (folder.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                folder = folder.Substring(3);

            if (folder.StartsWith("\\\\"))
                folder = folder.Substring(2);
            else if (folder.StartsWith("\\"))
                folder = folder.Substring(1);

            int slashIndex = folder.IndexOf("\\");
            if (slashIndex == -1)
                return false;

            folder = folder.Substring(slashIndex + 1);
            // Documents\ is ten characters long, hence Substring(10).
            if (folder.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                folder = folder.Substring(10);

            pProjectId = aaApi_GetProjectIdByNamePath(folder);
            if (pProjectId == -1)
                return false;
            return true;
        }

        /// <summary>
        /// Finds a direct child project by name under pParentId and takes the first match after
        /// logging in. A zero or negative count, or a first id of 0, gives false.
        /// </summary>
        private bool FindSubProject(int pParentId, string pName, out int pProjectId)
        {
            pProjectId = -1;
            if (!Login())
                return false;

            AADMSPROJITEM criteria = new AADMSPROJITEM();
            criteria.ulFlags = 132;
            criteria.lParentId = pParentId;
            criteria.lptstrName = pName;
            if (aaApi_SelectProjectsByStruct(pParentId, ref criteria) > 0)
            {
                pProjectId = aaApi_GetProjectId(0);
                if (pProjectId == 0)
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Finds a document by file name in a project after logging in and returns the first
        /// match's id; no match or an id of 0 gives false. DocumentExists and CreateDocument rely
        /// on it.
        /// </summary>
        private bool FindDocumentInProject(int pProjectId, string pFileName, out int pDocumentId)
        {
            pDocumentId = -1;
            if (!Login())
                return false;

            if (aaApi_SelectDocumentsByNameProp(pProjectId, pFileName, null, null, null) > 0)
            {
                pDocumentId = aaApi_GetDocumentId(0);
                if (pDocumentId == 0)
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Splits a full path into folder and file name, reduces the folder the same way as
        /// TryGetProjectIdFromPath, then looks up the project and the first document with that file
        /// name. Example: \\DS\Documents\Proj\Sub\a.pdf searches Proj\Sub for a.pdf.
        /// </summary>
        private bool FindDocumentByPath(string pFilePath, out int pProjectId, out int pDocumentId)
        {
            pDocumentId = -1;
            pProjectId = -1;
            if (!Login())
                return false;

            if (pFilePath.IndexOf("//") > -1)
            {
                pFilePath = pFilePath.Replace("&space;", " ");
                pFilePath = Uri.UnescapeDataString(pFilePath);
                pFilePath = pFilePath.Replace('/', '\\');
            }

            string fileName = Path.GetFileName(pFilePath);
            string folder = Path.GetDirectoryName(pFilePath);
            if (folder.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                folder = folder.Substring(3);

            if (folder.StartsWith("\\\\"))
                folder = folder.Substring(2);
            else if (folder.StartsWith("\\"))
                folder = folder.Substring(1);

            int slashIndex = folder.IndexOf("\\");
            if (slashIndex == -1)
                return false;

            folder = folder.Substring(slashIndex + 1);
            if (folder.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                folder = folder.Substring(10);

            pProjectId = aaApi_GetProjectIdByNamePath(folder);
            if (pProjectId == -1)
                return false;

            if (aaApi_SelectDocumentsByNameProp(pProjectId, fileName, null, null, null) > 0)
            {
                pDocumentId = aaApi_GetDocumentId(0);
                if (pDocumentId == 0)
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Translates a PW:// URL and creates a PDF from the data in the PW URL
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns>Returns a document for the given file.</returns>
        public override DradeZa.Document OpenFile(string pFilePath, bool pCheckOut, out DradeZa.Documents.DocumentOpenResultEnu dore, DradeZa.Documents pOverrideDocuments = null, bool pActivateDocument = true)
        {
            // Opens a document given as a path or as a name ending in .project,document ids. A
            // path whose document is already open returns that document; otherwise the document is
            // checked out or fetched, the local copy is opened and a source object is attached.
            // Failures return null, with dore left as Exception unless the final open sets it.
            dore = DradeZa.Documents.DocumentOpenResultEnu.Exception;
            try
            {
                if (pFilePath.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                    pFilePath = pFilePath.Substring(3);

                if (!this.Login()) 
                    return null;

                int projectID = 0;
                int documentID = 0;

                int lIndex = pFilePath.LastIndexOf(',');
                // A comma in the last 11 characters selects the id form. For example,
                // "file.15,203" gives project 15 and document 203. Without a comma the id form is
                // never taken.
                if (lIndex != -1 && lIndex > pFilePath.Length - 12)
                {
                    // Everything after the last dot is split on commas, so file.15,203 yields the
                    // strings 15 and 203 parsed below.
                    int dotIndex = pFilePath.LastIndexOf('.');
                    if (dotIndex == -1)
                        return null;

                    string[] filterValues = pFilePath.Substring(dotIndex + 1).Split(new char[] { ',' });
                    if (!int.TryParse(filterValues[0], out projectID))
                        return null;
                    if (!int.TryParse(filterValues[1], out documentID))
                        return null;
                }
                else
                {
                    //make sure-forward slashes are removed and replaced by actual slashes if coming from the explorer
                    if (pFilePath.IndexOf("//") > -1)
                    {
                        // URL-style paths are unescaped first, so %20 becomes a space, and then
                        // forward slashes become backslashes.
                        pFilePath = Uri.UnescapeDataString(pFilePath);
                        pFilePath = pFilePath.Replace('/', '\\');
                    }

                    if (pFilePath.Contains("&space;"))
                    {
                        pFilePath = pFilePath.Replace("&space;", " ");
                    }

                    string fileName = Path.GetFileName(pFilePath);
                    string folder = Path.GetDirectoryName(pFilePath);
                    
                    //remove pw:// so that it will not cause the share folder check to fail
                    if (folder.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                        folder = folder.Substring(3);

                    // Leading \\ or \ is removed, then the first segment and a Documents\ segment.
                    // Example: \\DS\Documents\Proj\a.pdf looks in Proj for a.pdf.
                    if (folder.StartsWith("\\\\"))
                        folder = folder.Substring(2);
                    else if (folder.StartsWith("\\"))
                        folder = folder.Substring(1);

                    int slashIndex = folder.IndexOf("\\");
                    if (slashIndex == -1)
                        return null;

                    folder = folder.Substring(slashIndex + 1);
                    if (folder.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                        folder = folder.Substring(10);

                    projectID = aaApi_GetProjectIdByNamePath(folder);
                    if (projectID == -1)
                        return null;

                    if (aaApi_SelectDocumentsByNameProp(projectID, fileName, null, null, null) > 0)
                    {
                        documentID = aaApi_GetDocumentId(0);
                        if (documentID == 0)
                            return null;

                        // Only a document already open returns here; a document found but not open
                        // falls through to the check-out or fetch below.
                        DradeZa.Document doc = GetDocument(projectID, documentID, Redline.Core.Documents);
                        if (doc != null)
                            return doc;
                    }
                    else
                    {
                        // No match is logged with the native error text and ends the call with
                        // null.
                        string sErr = GetLastError();

                        PDFUtil.Report.Err(sErr);
                        return null;
                    }
                }

                // Both forms need a directory separator somewhere in the path; the name without
                // extension is kept only for messages.
                int pos = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (pos == -1)
                    return null;
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);
                
                bool checkedOutToMe = false;
                string localFilename = null;
                if (pCheckOut)
                {
                    // When check-out fails the user may accept a read-only copy, fetched with flag
                    // 2; declining returns null.
                    if (!CheckOut(projectID, documentID, null, out localFilename, false))
                    {
                        DialogQuestion dlg = new DialogQuestion();
                        string sMsg = string.Format(Mirilix.Properties.Resources.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                        dlg.SetupQuestion(Mirilix.Properties.Resources.StrOpenFileReadOnly, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (dlg.ShowDialog(ParentForm) == DialogResult.Yes)
                        {
                            if (!aaApi_FetchDocumentFromServer(2u, projectID, documentID, null, out localFilename))
                            {
                                // An empty local name after a failed fetch is shown as file not
                                // found, otherwise the native error is shown.
                                if (string.IsNullOrEmpty(localFilename))
                                    Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.StrFileNotFound, pFilePath));
                                else
                                    this.DMSDisplayErrorMessage();
                                return null;
                            }
                        }
                        else
                            return null;
                    }
                    else
                        checkedOutToMe = true;
                }
                else
                {
                    // Without check-out, a document already checked out to this user is fetched
                    // with flag 0 and stays editable; any other uses flag 2.
                    aaApi_IsDocumentCheckedOutToMe(projectID, documentID, out checkedOutToMe);
                    uint fetchFlags = checkedOutToMe ? 0u : 2u;

                    if (!aaApi_FetchDocumentFromServer(fetchFlags, projectID, documentID, null, out localFilename))
                    {
                        if (string.IsNullOrEmpty(localFilename))
                            Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.StrFileNotFound, pFilePath));
                        else
                            this.DMSDisplayErrorMessage();
                        return null;
                    }
                }
                string siteurl;
                aaApi_GetProjectNamePath(projectID, false, Path.DirectorySeparatorChar, out siteurl, GetReservedPathLength(localFilename));
                // The source object gets the project path trimmed for the local file name and is
                // passed to the open call together with the local file.
                return Redline.Core.Documents.Open(localFilename, false, ref dore, false, (IDocumentSource)new DMSProjectWiseDocument(this, checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, projectID, documentID, siteurl));
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;

        }

        /// <summary>
        /// Finds an open document for the given project and document id
        /// </summary>
        private DradeZa.Document GetDocument(int pProjectId, int pDocumentId, DradeZa.Documents pDocuments)
        {
            // Searches the application's open documents for one whose ProjectWise source has the
            // same project and document ids; null when none matches.
            foreach (DradeZa.Document document in Redline.Core.Documents)
            {
                if (document.DMSDocument is DMSProjectWiseDocument)
                {
                    DMSProjectWiseDocument pwDocument = document.DMSDocument as DMSProjectWiseDocument;
                    if (pwDocument.GetProjectID() == pProjectId && pwDocument.GetDocumentID() == pDocumentId)
                        return document;
                }
            }
            return null;
        }

        public override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
        {
            // Resolves a path or id name like OpenFile but returns the source object instead of
            // opening it. For path names the document GUID DMSManager knows for the file name is
            // tried first, and the path lookup runs only when that gives nothing; an open
            // document's existing source is returned directly.
            try
            {
                if (pFilePath.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                    pFilePath = pFilePath.Substring(3);

                if (!Login())
                    return null;

                int projectID = 0;
                int documentID = 0;

                int lIndex = pFilePath.LastIndexOf(',');
                // The id form applies when the last comma lies within the final 11 characters, as
                // in OpenFile.
                if (lIndex != -1 && lIndex > pFilePath.Length - 12)
                {
                    int dotIndex = pFilePath.LastIndexOf('.');
                    if (dotIndex == -1)
                        return null;

                    string[] filterValues = pFilePath.Substring(dotIndex + 1).Split(new char[] { ',' });
                    if (!int.TryParse(filterValues[0], out projectID))
                        return null;
                    if (!int.TryParse(filterValues[1], out documentID))
                        return null;

                    int pos = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                    if (pos == -1)
                        return null;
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

                    string fileName = Path.GetFileName(pFilePath);
                    bool foundByGuid = false;
                    string documentGuid;
                    if (Mirilix.Framework.DMS.DMSManager.Get().TryGetDocumentGuid(fileName, out documentGuid))
                    {
                        // The stored GUID text is parsed with new Guid, which throws on malformed
                        // text; the catch below reports it and null is returned.
                        Guid guid = new Guid(documentGuid);
                        AADOC_ITEM[] docItems;
                        // One GUID in, so at most one item is expected back. A null or empty
                        // array falls back to the path lookup below.
                        AaApiGetDocumentIdsByGUIDs(1, new Guid[] { guid }, out docItems);
                        if (docItems != null && docItems.Length > 0)
                        {
                            foundByGuid = true;
                            documentID = docItems[0].lDocumentId;
                            projectID = docItems[0].lProjectId;
                            DradeZa.Document doc = GetDocument(projectID, documentID, Redline.Core.Documents);
                            if (doc != null)
                                return doc.DMSDocument as ADMSDocument;
                        }
                    }
                    if (!foundByGuid)
                    {
                        string folder = Path.GetDirectoryName(pFilePath);
                        if (folder.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                            folder = folder.Substring(3);

                        if (folder.StartsWith("\\\\"))
                            folder = folder.Substring(2);
                        else if (folder.StartsWith("\\"))
                            folder = folder.Substring(1);

                        int slashIndex = folder.IndexOf("\\");
                        if (slashIndex == -1)
                            return null;

                        folder = folder.Substring(slashIndex + 1);
                        if (folder.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                            folder = folder.Substring(10);

                        projectID = aaApi_GetProjectIdByNamePath(folder);
                        if (projectID == -1)
                            return null;

                        if (aaApi_SelectDocumentsByNameProp(projectID, fileName, null, null, null) > 0)
                        {
                            documentID = aaApi_GetDocumentId(0);
                            if (documentID == 0)
                                return null;

                            DradeZa.Document doc = GetDocument(projectID, documentID, Redline.Core.Documents);
                            if (doc != null)
                                return doc.DMSDocument as ADMSDocument;
                        }
                        else
                        {
                            string sErr = GetLastError();
                            PDFUtil.Report.Err(sErr);
                            return null;
                        }
                    }
                }

                // From here both forms check out or fetch the document and build the source object
                // without opening it; failures show the native error and return null.
                bool checkedOutToMe = false;
                string localFilename = null;
                if (pCheckOut)
                {
                    if (!CheckOut(projectID, documentID, null, out localFilename, false))
                    {
                        DialogQuestion dlg = new DialogQuestion();
                        string sMsg = string.Format(Mirilix.Properties.Resources.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                        dlg.SetupQuestion(Mirilix.Properties.Resources.StrOpenFileReadOnly, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (dlg.ShowDialog(ParentForm) == DialogResult.Yes)
                        {
                            if (!aaApi_FetchDocumentFromServer(2u, projectID, documentID, null, out localFilename))
                            {
                                DMSDisplayErrorMessage();
                                return null;
                            }
                        }
                        else
                            return null;
                    }
                    else
                        checkedOutToMe = true;
                }
                else
                {
                    aaApi_IsDocumentCheckedOutToMe(projectID, documentID, out checkedOutToMe);
                    uint fetchFlags = checkedOutToMe ? 0u : 2u;
                    if (!aaApi_FetchDocumentFromServer(fetchFlags, projectID, documentID, null, out localFilename))
                    {
                        DMSDisplayErrorMessage();
                        return null;
                    }
                }
                string siteurl;
                aaApi_GetProjectNamePath(projectID, false, Path.DirectorySeparatorChar, out siteurl, GetReservedPathLength(localFilename));
                return new DMSProjectWiseDocument(this, checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, projectID, documentID, siteurl, localFilename, false);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
            // PDF files open in the application with the source attached; any other file is handed
            // to the shell through Process.Start, which opens it with its associated program.
            // Nothing happens when the document cannot be resolved.
            ADMSDocument dmsDocument = OpenFileDMSDocument(pFilePath, pCheckout);
            DradeZa.Documents.DocumentOpenResultEnu openResult = default(DradeZa.Documents.DocumentOpenResultEnu);
            if (dmsDocument != null)
            {
                try
                {
                    if (string.Equals(Path.GetExtension(dmsDocument.LocalFileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                        Redline.Core.Documents.Open(dmsDocument.LocalFileName, false, ref openResult, false, (IDocumentSource)dmsDocument);
                    else
                        Process.Start(new ProcessStartInfo(dmsDocument.LocalFileName));
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// Refreshes the local copy of a document that is not checked out to the current user
        /// </summary>
        internal bool RefreshDocument(DMSProjectWiseDocument pDocument)
        {
            // Refreshes only a document not checked out to this user whose local copy is not
            // reported as modified; either condition failing returns false without fetching.
            // checkedOutToMe is false when the fetch runs, so its flag is always 2.
            bool checkedOutToMe;
            aaApi_IsDocumentCheckedOutToMe(pDocument.GetProjectID(), pDocument.GetDocumentID(), out checkedOutToMe);
            if (!checkedOutToMe)
            {
                bool locallyModified;
                int result;
                aaApi_IsLocalCopyUpToDate(pDocument.LocalFileName, "", "", "", out result, out locallyModified);
                if (locallyModified)
                    return false;

                uint fetchFlags = checkedOutToMe ? 0u : 2u;
                string localFileName;
                if (!aaApi_FetchDocumentFromServer(fetchFlags, pDocument.GetProjectID(), pDocument.GetDocumentID(), null, out localFileName))
                {
                    DMSDisplayErrorMessage();
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a local file to a ProjectWise folder of this instance. A same-named document is
        /// overwritten by checking it out and copying the file over, or reported, depending on
        /// pOverwrite; otherwise a new one is created and found again by name for its id. Null for
        /// an empty or missing path, a foreign folder or a failed login.
        /// </summary>
        public ADMSDocument CreateDocument(ADMSFolder pDMSFolder, string pLocalFilePath, bool pOverwrite, bool pShowErrMsg)
        {
            if (string.IsNullOrEmpty(pLocalFilePath))
                return null;

            string sFilePath = Path.GetFullPath(pLocalFilePath);
            if (!File.Exists(sFilePath))
                return null;

            DMSProjectWiseFolder folder = pDMSFolder as DMSProjectWiseFolder;
            if (folder == null)
                return null;

            if ((object)pDMSFolder.DMS != this)
                return null;

            if (!Login())
                return null;

            string fileName = Path.GetFileName(pLocalFilePath);
            string description = Path.GetFileNameWithoutExtension(pLocalFilePath);
            string extension = Path.GetExtension(pLocalFilePath).ToLower();
            int documentId = -1;
            if (FindDocumentInProject(folder.ProjectID, fileName, out documentId))
            {
                if (pOverwrite)
                {
                    // When the existing document is open, the check-out and copy run on the UI
                    // thread through the invoker, using the open document's own source object.
                    DradeZa.Document document = Redline.Core.Documents.GetActiveAndInactiveDocument(folder.GetLocalPath(documentId, fileName));
                    if (document != null)
                    {
                        Func<ADMSDocument> overwriteOpenDocument = () =>
                        {
                            DMSProjectWiseDocument openDocument = document.DMSDocument as DMSProjectWiseDocument;
                            if (!CheckOut((ADMSDocument)openDocument, pShowErrMsg))
                                return null;
                            openDocument.CopyToLocalFile(sFilePath);
                            return openDocument;
                        };
                        return Redline.Core.GetInvoker().Invoke(overwriteOpenDocument, new object[0]) as ADMSDocument;
                    }

                    // For a document that is not open, a new source object is checked out into a
                    // local file whose path replaces fileName, the local file is copied over it,
                    // and it is checked in again when it was not editable before and can be
                    // checked in now.
                    DMSProjectWiseDocument newDocument = new DMSProjectWiseDocument(this, ADMSCheckoutState.None, folder.ProjectID, documentId, pDMSFolder.Path);
                    // CanEdit is read before the check-out so the earlier state decides whether to
                    // check in afterwards.
                    bool wasEditable = newDocument.CanEdit(true);
                    if (!CheckOut(folder.ProjectID, documentId, null, out fileName, pShowErrMsg))
                        return null;

                    newDocument.UpdateLocalFile(fileName, ADMSCheckoutState.ToMe);
                    File.Copy(sFilePath, newDocument.LocalFileName, true);
                    if (!wasEditable && newDocument.CanCheckIn(false))
                        CheckIn(newDocument, null, -1);
                    return newDocument;
                }

                if (pShowErrMsg)
                {
                    string sMsg = string.Format(Mirilix.Properties.Resources.ErrCannotCreateFileAlreadyExists, Path.Combine(pDMSFolder.Path, fileName));
                    if (Redline.Core != null)
                        Redline.Core.DoErrorMessage(sMsg);
                }
            }
            else
            {
                AADOCCREATE_PARAM createParam = new AADOCCREATE_PARAM();
                // The mask starts at 65587 and gains 4 only when an application id above 0 is
                // found for the extension; a file without an extension keeps application id 0.
                createParam.ulMask = 65587;
                createParam.lProjectId = folder.ProjectID;
                createParam.lFileType = 100;
                createParam.lItemType = 10;
                if (!string.IsNullOrEmpty(extension))
                {
                    createParam.lApplicationId = aaApi_GetFExtensionApplication(extension);
                    if (createParam.lApplicationId > 0)
                        createParam.ulMask = createParam.ulMask | 4;
                }
                else
                {
                    createParam.lApplicationId = 0;
                }
                createParam.lDepartmentId = 0;
                createParam.lpctstrFileName = fileName;
                createParam.lpctstrName = fileName;
                createParam.lpctstrDesc = description;
                createParam.lStorageId = 0;
                createParam.lpctstrSourceFile = sFilePath;
                createParam.lpctstrVersion = null;
                createParam.lptstrWorkingFile = null;
                createParam.lBufferSize = 0;
                createParam.ulFlags = 0;
                createParam.lWorkspaceProfileId = 0;
                createParam.bLeaveOut = false;
                createParam.lAttributeId = 0;
                createParam.guidDocument = IntPtr.Zero;
                createParam.guidProject = IntPtr.Zero;
                createParam.handledRelations = 0;
                if (aaApi_CreateDocument2(ref createParam))
                {
                    // The new id is found by name again.
                    if (FindDocumentInProject(folder.ProjectID, fileName, out documentId))
                        return new DMSProjectWiseDocument(this, ADMSCheckoutState.None, createParam.lProjectId, documentId, pDMSFolder.Path);
                }
                else if (pShowErrMsg)
                {
                    // Creation errors are shown only when pShowErrMsg is set; a created document
                    // that cannot be found again by name also yields null.
                    DMSDisplayErrorMessage();
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the documents of the given folder, optionally filtered by extension
        /// </summary>
        internal ADMSDocument[] GetDocuments(DMSProjectWiseFolder pFolder, string pExtension)
        {
            // Lists a folder's documents, fetching each to a local file. pExtension must include
            // the dot, as Path.GetExtension returns it, for example .pdf, and documents without an
            // extension always pass. An empty folder gives null rather than an empty array, and a
            // negative count logs the native error.
            if (!Login())
                return null;

            int count = 0;
            int projectId = pFolder.ProjectID;
            if ((count = aaApi_SelectDocumentsByProjectId(projectId)) > 0)
            {
                List<ADMSDocument> documents = new List<ADMSDocument>();
                for (int i = 0; i < count; i++)
                {
                    int documentId = aaApi_GetDocumentId(i);
                    if (documentId != 0)
                    {
                        bool checkedOutToMe = false;
                        // Property 21 is read by index and its extension decides the filter.
                        string fileName = aaApi_GetDocumentStringProperty(21, i);
                        string extension = Path.GetExtension(fileName);
                        if (string.IsNullOrEmpty(extension) || string.IsNullOrEmpty(pExtension) || extension.Equals(pExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            aaApi_IsDocumentCheckedOutToMe(projectId, documentId, out checkedOutToMe);
                            uint fetchFlags = checkedOutToMe ? 0u : 2u;
                            // fileName is replaced by the fetched local path; a failed fetch skips
                            // the document without a message.
                            if (aaApi_FetchDocumentFromServer(fetchFlags, projectId, documentId, null, out fileName))
                            {
                                DMSProjectWiseDocument pwDocument = new DMSProjectWiseDocument(this, checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None, projectId, documentId, pFolder.Path, fileName, false);
                                // A document already open in the application contributes its
                                // existing source object instead of the new one.
                                DradeZa.Document openDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(pwDocument.RemoteFilePath);
                                if (openDocument != null)
                                    documents.Add(openDocument.DMSDocument as ADMSDocument);
                                else
                                    documents.Add(pwDocument);
                            }
                        }
                    }
                }
                return documents.ToArray();
            }

            if (count < 0)
            {
                string sErr = GetLastError();
                PDFUtil.Report.Err(sErr);
            }
            return null;
        }

        /// <summary>
        /// Gets the sub folders of the given folder
        /// </summary>
        internal ADMSFolder[] GetSubFolders(DMSProjectWiseFolder pFolder)
        {
            // Lists child projects of a folder. The criteria set only the parent id besides flag
            // value 4, with every other field zero or null; each child with a non-zero id and a
            // readable path is kept only when pFolder.EndPathMatches accepts that path. No
            // children give null, and a negative count logs the native error.
            if (!Login())
                return null;

            int count = 0;
            int projectId = pFolder.ProjectID;
            AADMSPROJITEM criteria = new AADMSPROJITEM();
            criteria.ulFlags = 4;
            criteria.lProjectId = 0;
            criteria.lEnvironmentId = 0;
            criteria.lParentId = pFolder.ProjectID;
            criteria.lStorageId = 0;
            criteria.lManagerId = 0;
            criteria.lTypeId = 0;
            criteria.lWorkflowId = 0;
            criteria.lptstrName = null;
            criteria.lptstrDesc = null;
            criteria.lManagerType = 0;
            criteria.lWorkspaceProfileId = 0;
            criteria.guidVault = IntPtr.Zero;
            criteria.lComponentClassId = 0;
            criteria.lComponentInstanceId = 0;
            criteria.projFlagMask = 0;
            criteria.projFlags = 0;
            if ((count = aaApi_SelectProjectsByStruct(projectId, ref criteria)) > 0)
            {
                List<ADMSFolder> folders = new List<ADMSFolder>();
                for (int i = 0; i < count; i++)
                {
                    projectId = aaApi_GetProjectId(i);
                    string folderPath;
                    if (projectId != 0 && aaApi_GetProjectNamePath(projectId, false, Path.DirectorySeparatorChar, out folderPath, GetReservedPathLength(null)) && pFolder.EndPathMatches(folderPath))
                        folders.Add(new DMSProjectWiseFolder(this, projectId, folderPath));
                }
                return folders.ToArray();
            }

            if (count < 0)
            {
                string sErr = GetLastError();
                PDFUtil.Report.Err(sErr);
            }
            return null;
        }

        private string GetLastError()
        {
            // Returns the native last error text, or Dll not loaded! when dmsgen.dll is
            // unavailable.
            return aaApi_GetLastErrorMessage();
        }

        private void DMSDisplayErrorMessage()
        {
            DMSDisplayErrorMessage(null);
        }

        private void DMSDisplayErrorMessage(string pMessage)
        {
            // With an extra message the native error, its detail and the message go on separate
            // lines; without one the error and detail are joined with no separator. Nothing is
            // shown when Redline.Core is null.
            if (Redline.Core != null)
            {
                if (!string.IsNullOrEmpty(pMessage))
                {
                    Redline.Core.DoErrorMessage(aaApi_GetLastErrorMessage() + "\r\n" + aaApi_GetLastErrorDetail() + "\r\n" + pMessage);
                    return;
                }
                Redline.Core.DoErrorMessage(aaApi_GetLastErrorMessage() + aaApi_GetLastErrorDetail() + "\r\n");
            }
        }

        #endregion

        #region Check in / Check out

        public bool CheckinDlg(DMSProjectWiseDocument pProjectWiseDocument)
        {
            // Shows the native check-in dialog for one document once it can be checked in and
            // login succeeds. It returns true as soon as the dialog was shown, whatever the user
            // chose; false only when a precondition fails or an exception is reported.
            try
            {
                CheckSession();
                if (!pProjectWiseDocument.CanCheckIn(true))
                    return false;

                if (!Login())
                    return false;

                bool newVersion = false;
                AADOC_ITEM docItem = pProjectWiseDocument.ToDocItem();
                IntPtr hWndParent = ParentForm.Handle;
                aaApi_DocumentCheckInActionDlg2(hWndParent, Mirilix.Properties.Resources.StrCheckIn, 0, 0, docItem, 1, ref newVersion, null, 35);
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Checks out a document named in the id form, for example PW:folder\file.15,203, and
        /// returns a source object in state ToMe with the local file. A name without a dot, without
        /// two numbers after it or without a separator returns null.
        /// </summary>
        public override ADMSDocument CheckOut(string pFilePath, bool pSharePointReadonlyFlag = true)
        {
            try
            {
                if (pFilePath.StartsWith(PREFIX_KEY))
                    pFilePath = pFilePath.Substring(3);

                int dotIndex = pFilePath.LastIndexOf('.');
                if (dotIndex == -1)
                    return null;

                string[] filterValues = pFilePath.Substring(dotIndex + 1).Split(new char[] { ',' });
                int projectID;
                if (!int.TryParse(filterValues[0], out projectID))
                    return null;
                int documentID;
                if (!int.TryParse(filterValues[1], out documentID))
                    return null;

                int pos = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (pos == -1)
                    return null;
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);

                if (!Login())
                    return null;

                string localFilename = null;
                if (!CheckOut(projectID, documentID, null, out localFilename, false))
                    return null;

                string siteurl;
                aaApi_GetProjectNamePath(projectID, false, Path.DirectorySeparatorChar, out siteurl, GetReservedPathLength(localFilename));
                return new DMSProjectWiseDocument(this, ADMSCheckoutState.ToMe, projectID, documentID, siteurl, localFilename, false);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// Checks a document out unless it is already editable. The directory of the current local
        /// copy serves as working directory, and on success the source switches to the new local
        /// file in state ToMe.
        /// </summary>
        public bool CheckOut(ADMSDocument pDMSDocument, bool pShowErrors)
        {
            try
            {
                DMSProjectWiseDocument pwDocument = pDMSDocument as DMSProjectWiseDocument;
                if (!pwDocument.CanEdit(true))
                {
                    string localFilename;
                    bool checkedOut = CheckOut(pwDocument.GetProjectID(), pwDocument.GetDocumentID(), Path.GetDirectoryName(pwDocument.LocalFileName), out localFilename, pShowErrors);
                    if (checkedOut)
                        pwDocument.UpdateLocalFile(localFilename, ADMSCheckoutState.ToMe);
                    return checkedOut;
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
        /// Logs in, then checks the document out; pFileName holds the local file name, or null when
        /// login fails or the library is unusable. Native errors are shown only when pShowErrors is
        /// set.
        /// </summary>
        public bool CheckOut(int pProjectId, int pDocumentId, string pWorkingDir, out string pFileName, bool pShowErrors)
        {
            pFileName = null;
            try
            {
                if (!Login())
                    return false;

                if (aaApi_CheckOutDocument(pProjectId, pDocumentId, pWorkingDir, out pFileName))
                    return true;

                if (pShowErrors)
                    DMSDisplayErrorMessage();
                return false;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Asks the server and caches the answer in the source object when the native call
        /// succeeds; any failure returns false and leaves the cache unchanged.
        /// </summary>
        public bool IsCheckedOutByMe(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                if (!Login())
                    return false;

                bool checkedOutToMe;
                if (aaApi_IsDocumentCheckedOutToMe(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), out checkedOutToMe))
                {
                    pProjectWiseDocument.SetCachedCheckedOutState(checkedOutToMe ? ADMSCheckoutState.ToMe : ADMSCheckoutState.None);
                    return checkedOutToMe;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Saves a dirty document, decides whether the local copy changed, and then either checks
        /// it in keeping a local copy or only releases the check-out. The cached state becomes None
        /// on success and failures show the native error; false when it cannot be checked in, login
        /// or saving fails, or an exception occurs.
        /// </summary>
        public bool CheckIn(DMSProjectWiseDocument pProjectWiseDocument, string pComments, int pProgressId)
        {
            try
            {
                CheckSession();
                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                        return false;

                    DradeZa.Document document = pProjectWiseDocument.Document;
                    if (document != null && document.IsDirty && !document.Save(APreferences.Keg.DocumentSaveMode, pProgressId))
                        return false;

                    int result;
                    bool locallyModified = true;
                    // The wrapper assigns locallyModified before any native code runs, so the true
                    // set above never reaches the check below.
                    aaApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out result, out locallyModified);
                    if (!locallyModified)
                    {
                        // When the copy is reported unchanged, the sizes decide. Example: server
                        // 2048 and local 2048 bytes counts as unchanged and only releases the
                        // check-out, while 2048 against 2050 checks in. A missing local file keeps
                        // the local size at 1.
                        ulong serverSize = 0;
                        ulong localSize = 1;
                        aaApi_GetDocumentFileSize64(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), out serverSize);
                        try
                        {
                            if (File.Exists(pProjectWiseDocument.LocalFileName))
                            {
                                FileInfo fileInfo = new FileInfo(pProjectWiseDocument.LocalFileName);
                                localSize = (ulong)fileInfo.Length;
                            }
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                        locallyModified = serverSize != localSize;
                    }

                    bool success;
                    if (locallyModified)
                    {
                        success = aaApi_CheckInDocumentLeaveCopy(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID());
                        if (success)
                            pProjectWiseDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
                        else
                            DMSDisplayErrorMessage();
                    }
                    else
                    {
                        success = aaApi_FreeDocumentLeaveCopy(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), 0);
                        if (success)
                            pProjectWiseDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
                        else
                            DMSDisplayErrorMessage();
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

        public bool UpdateCheckOut(DMSProjectWiseDocument pProjectWiseDocument, string pComments, int pProgressId)
        {
            // Saves a dirty document and refreshes the server copy while keeping the check-out;
            // the cached state is not changed. False when it cannot be checked in, login or saving
            // fails, or the refresh fails.
            try
            {
                CheckSession();
                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                        return false;

                    DradeZa.Document document = pProjectWiseDocument.Document;
                    if (document != null && document.IsDirty && !document.Save(APreferences.Keg.DocumentSaveMode, pProgressId))
                        return false;

                    bool success = aaApi_RefreshDocumentServerCopy(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID());
                    if (!success)
                        DMSDisplayErrorMessage();
                    return success;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        public bool UndoCheckOut(DMSProjectWiseDocument pProjectWiseDocument)
        {
            // Drops a check-out. A dirty document or modified local copy needs the user's
            // confirmation first. An unmodified copy is only released, while a modified one is
            // freed on the server and replaced by a fresh copy fetched with flag 2.
            try
            {
                CheckSession();
                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                        return false;

                    int result;
                    bool locallyModified;
                    aaApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out result, out locallyModified);
                    if ((pProjectWiseDocument.Document != null && pProjectWiseDocument.Document.IsDirty) || locallyModified)
                    {
                        DialogQuestion dlg = new DialogQuestion();
                        string sMsg = string.Format(Mirilix.Properties.Resources.StrFileHasUnsavedChangesContinue, Path.GetFileName(pProjectWiseDocument.RemoteFileName));
                        dlg.SetupQuestion(Mirilix.Properties.Resources.StrDocumentHasChanged, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (dlg.ShowDialog(ParentForm) != DialogResult.Yes)
                            return false;
                    }

                    bool success = false;
                    if (!locallyModified)
                    {
                        success = aaApi_FreeDocumentLeaveCopy(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), 0);
                        if (!success)
                            DMSDisplayErrorMessage();

                        // On failure the state stays ToMe. A dirty open document gets its local
                        // file updated with the state; otherwise only the cached state changes.
                        ADMSCheckoutState state = success ? ADMSCheckoutState.None : ADMSCheckoutState.ToMe;
                        if (pProjectWiseDocument.Document != null && pProjectWiseDocument.Document.IsDirty)
                            pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, state);
                        else
                            pProjectWiseDocument.SetCachedCheckedOutState(state);
                        return success;
                    }

                    // The local file is released before the server frees the document, and finally
                    // points the source at the same local path with state None whatever the
                    // outcome.
                    pProjectWiseDocument.ReleaseLocalFile();
                    try
                    {
                        success = aaApi_FreeDocument(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), 0);
                        if (success)
                        {
                            string localFileName;
                            success = aaApi_FetchDocumentFromServer(2u, pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), null, out localFileName);
                        }
                    }
                    finally
                    {
                        pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, ADMSCheckoutState.None);
                    }

                    if (!success)
                        DMSDisplayErrorMessage();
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
        /// Releases the check out of a document that has no local modifications
        /// </summary>
        internal bool ReleaseCheckOut(DMSProjectWiseDocument pProjectWiseDocument)
        {
            // Releases only when the local copy is unmodified; a modified copy returns false
            // without any message. The source is updated with None on success and ToMe on failure.
            try
            {
                CheckSession();
                if (pProjectWiseDocument.CanCheckIn(true))
                {
                    if (!Login())
                        return false;

                    bool success = false;
                    int result;
                    bool locallyModified;
                    aaApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out result, out locallyModified);
                    if (!locallyModified)
                    {
                        success = aaApi_FreeDocumentLeaveCopy(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), 0);
                        if (!success)
                            DMSDisplayErrorMessage();
                        pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, success ? ADMSCheckoutState.None : ADMSCheckoutState.ToMe);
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

        public void ShowProperties(DMSProjectWiseDocument pProjectWiseDocument)
        {
            // After login, sets the attribute sheet to modal, passes an empty document list, then
            // shows the sheet for this document with attribute id 0.
            try
            {
                if (!Login())
                    return;

                aaApi_SetAttributeSheetModality(true);
                aaApi_SetAttributeSheetDocuments(0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);
                aaApi_AttributeSheetModifyDocument(pProjectWiseDocument.GetProjectID(), pProjectWiseDocument.GetDocumentID(), 0);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        #endregion

        public override ADMSDocument FindDMSDocument(string pFilePath)
        {
            // Reactivates the session and calls partner start-up on every lookup before asking
            // DMSManager for the document by path.
            CheckSession();
            AaApiCallPartnerStartUp();
            return DMSManager.FindADMSDocument(pFilePath);
        }

        internal bool DocumentExists(DMSProjectWiseFolder pFolder, string pFileName)
        {
            // True when the folder's project holds a document with that file name;
            // FindDocumentInProject logs in first if needed.
            int documentId = 0;
            return FindDocumentInProject(pFolder.ProjectID, pFileName, out documentId);
        }

        public override ADMSFolder CreateFolder(string pPath, bool pCreateOnServer)
        {
            // Returns a folder for an existing project path, or a folder with id -1 when server
            // creation is not requested. With creation requested and no project found it returns
            // null, since no project is created here.
            if (!Login())
                return null;

            int projectId;
            if (TryGetProjectIdFromPath(pPath, out projectId))
                return new DMSProjectWiseFolder(this, projectId, DMSProjectWiseFolder.GetProjectWisePath(pPath));

            if (!pCreateOnServer)
                return new DMSProjectWiseFolder(this, -1, DMSProjectWiseFolder.GetProjectWisePath(pPath));

            return null;
        }

        public override ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, string pSubFolder, bool pCreateOnServer)
        {
            // Returns the named child project when it exists, a folder with id -1 when server
            // creation is off, or a new child project in the parent's only storage with the
            // current user as manager. Any storage count other than 1, or a failed creation, logs
            // the native error and returns null.
            if (!Login())
                return null;

            DMSProjectWiseFolder parentFolder = pParentDMSFolder as DMSProjectWiseFolder;
            if (parentFolder == null)
                return null;

            int projectId;
            if (FindSubProject(parentFolder.ProjectID, pSubFolder, out projectId))
                return new DMSProjectWiseFolder(this, projectId, Path.Combine(parentFolder.Path, pSubFolder));

            if (!pCreateOnServer)
                return new DMSProjectWiseFolder(this, -1, Path.Combine(parentFolder.Path, pSubFolder));

            int storageId = 0;
            if (aaApi_SelectStoragesForProject(parentFolder.ProjectID) == 1)
            {
                storageId = aaApi_GetStorageId(0);
            }
            else
            {
                PDFUtil.Report.Err(GetLastError());
                return null;
            }

            int userId = GetCurrentUserId();
            if (aaApi_CreateProject(out projectId, parentFolder.ProjectID, storageId, userId, 0, 0, 0, 0, pSubFolder, null))
                return new DMSProjectWiseFolder(this, projectId, Path.Combine(parentFolder.Path, pSubFolder));

            PDFUtil.Report.Err(GetLastError());
            return null;
        }

        public override DMSHyperlinkMode HyperlinkMode
        {
            get
            {
                return DMSHyperlinkMode.None;
            }
        }

        public override string BuildFullPath(string pURL)
        {
            // Adds PW: unless already present in any letter case: \\DS\Proj\a.pdf gives
            // PW:\\DS\Proj\a.pdf, and pw:x stays pw:x.
            if (pURL.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
                return pURL;
            return PREFIX_KEY + pURL;
        }

        internal override string FormatURIPath(string pPath)
        {
            // Turns URI separators into Windows ones, so a/b/c.pdf becomes a\b\c.pdf; nothing is
            // unescaped here.
            pPath = pPath.Replace('/', '\\');
            return pPath;
        }

        #region Delegates
        /// <summary>
        /// Signatures of the native exports. Parameter order and types must match each export
        /// exactly, because the delegates are built from raw function pointers and nothing checks
        /// them. Most use stdcall with UTF-16 strings, and bool values marshal as four-byte Win32
        /// BOOL by default.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_ActivateDatasourceByHandleHandler(IntPtr pDataSource);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_AttributeSheetModifyDocumentHandler(int pProjectId, int pDocumentId, int pAttributeId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CallPartnerStartUpHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CheckInDocumentLeaveCopyHandler(int pProjectId, int pDocumentId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CheckOutDocumentHandler(int pProjectNo, int pDocumentId, string pStrWorkdir, IntPtr pStrFileName, int pBufferSize);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_ChklSetGetDocGuidFromFileNameHandler(string pFileName, out IntPtr pDocGuid);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CreateDocument2Handler(ref AADOCCREATE_PARAM lpParam);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CreateProject2Handler(AADMSPROJITEM lpProject, int lAccFromProject);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CreateProjectHandler(out int plProjectId, int lParentId, int lStorageId, int lManagerId, int lType, int lWorkFlowId, int lWorkspaceProfileId, int lAccFromProject, string lpctstrName, string lpctstrDesc);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_DocumentCheckInActionDlg2Handler(IntPtr pWndParent, string pStrTitle, uint pFlags, uint pCheckinFlags, AADOC_ITEM pDocuments, int pDocumentCount, ref bool pNewVersion, string pComment, int pCommentLength);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_DocumentPropertyDlgHandler(IntPtr pWndParent, string pStrTitle, int pCount, AADOC_ITEM pDocuments);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_FetchDocumentFromServerHandler(uint pFlags, int pProjectId, int pDocumentId, string pStrWorkdir, IntPtr pStrFileName, int pBufferSize);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_FreeDocumentHandler(int pProjectId, int pDocumentId, int pUserId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_FreeDocumentLeaveCopyHandler(int pProjectId, int pDocumentId, int pUserId);
        /// <summary>
        /// Declared without UnmanagedFunctionPointer, so the marshaller uses the platform default
        /// calling convention; none of the unattributed delegates has a string parameter.
        /// </summary>
        private delegate bool AAApi_FreeHandler(IntPtr pPtr);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetActiveDatasourceHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetCurrentUserIdHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetDatasourceByNameHandler(string pStrName);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDatasourceFullNameHandler(int pIndex);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetDatasourceNameByHandleHandler(IntPtr hDataSource, IntPtr pStrName, int pStrNameLen);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDatasourceNameHandler(int pIndex);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDatasourceServerAddress2Handler(int pIndex);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetDocGuidsFromFileNameHandler(out IntPtr fileGuids, out int nbGuids, string pFileName);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetDocumentFileSize64Handler(int pProjectId, int pDocumentId, out ulong pFileSize);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetDocumentIdHandler(int pIndex);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetDocumentIdsByGUIDsHandler(int lItemCount, Guid[] pDocGuids, IntPtr pDocIds);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDocumentStringPropertyHandler(int lPropertyId, int lIndex);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetFExtensionApplicationHandler(string pStrExtension);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetLastErrorDetailHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetLastErrorIdHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetLastErrorMessageHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetProjectIdByNamePathHandler(string pProjectName);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetProjectIdHandler(int pIndex);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetProjectNamePathHandler(int pProjectId, bool pUseDesc, char pSeparator, IntPtr pStrBuffer, int pBufferSize);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetStorageIdHandler(int pIndex);
        private delegate int AAApi_GetUserNumericSettingHandler(int pParam);
        private delegate bool AAApi_InitializeHandler(uint pAAModule);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_IsDocumentCheckedOutToMeHandler(int pProjectId, int pDocumentId, out bool pIsOutToMe);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_IsLocalCopyUpToDateHandler(string pFileName, string pMimeType, string pLocalRevision, string pServerRevision, out int pResult, out bool pLocallyModified);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_IsPartnerCallbackSetHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_LoginDlgExtHandler(IntPtr pWndParent, string pStrTitle, uint pFlags, IntPtr pStrDataSource, int pDSLength, string pStrUsername, string pStrPassword, string pStrSchema);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_LogoutByHandleHandler(IntPtr pActiveDataSourceHandle);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_LogoutHandler(string pStrDSource);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_ModifyDocumentDlg2Handler(IntPtr pWndParent, string pStrTitle, uint pFlags, int pCount, AADOC_ITEM pDocuments);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_OpenDocumentDlg2Handler(IntPtr pWndParent, string pTitle, uint pFlags, int pApplicationId, ref int pProjectId, ref int pDocumentId, ref int lplSetId, IntPtr pStrFileName, int pFileNameLength, ref bool pReadOnly, AAOPENDLGBUTTON pButton);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_OpenDocumentsDlg2Handler(IntPtr pWndParent, string pTitle, uint pFlags, int pApplicationId, int pStartingProjectId, out IntPtr pProjectIds, out IntPtr pDocumentIds, out IntPtr pSetIds, out int pCount, ref bool pReadOnly, AAOPENDLGBUTTON lpobButton);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_OpenDocumentsDlg3Handler(IntPtr pParentWnd, string pDialogTitle, int pInitialProjectId, out int pApplicationId, int flags, out int pCount, out IntPtr pDocuments);
        private delegate bool AAApi_RefreshDatasourceListHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_RefreshDocumentServerCopyHandler(int pProjectId, int pDocumentId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SaveDocumentDlg2Handler(IntPtr pWndParent, string pStrTitle, uint pFlags, ref int pProjectId, ref int pDocumentId, string pStrSeedFile, string pStrName, string pStrDescription, string pStrFileName, string pStrFormat, IntPtr fnCallback, IntPtr aaCallbackParam, IntPtr pStrFilePath, int pPathLength);
        private delegate int AAApi_SelectDatasourcesHandler();
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SelectDocumentsByNamePropHandler(int pProjectId, string pStrFileName, string pStrName, string pStrDesc, string pStrVersion);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SelectDocumentsByProjectIdHandler(int pProjectId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SelectProjectDlg2Handler(IntPtr pWndParent, string pStrTitle, string pStrRootText, uint pFlags, IntPtr pIcon, ref int pProjectID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SelectProjectsByStructHandler(int pProjectId, ref AADMSPROJITEM lpCriteria);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SelectStoragesForProjectHandler(int plProjectId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SetAttributeSheetDocumentsHandler(int pDocumentCount, IntPtr pProjectIds, IntPtr pDocumentIds, IntPtr pAttrSheetIds, int pActiveDocIdx);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_SetAttributeSheetModalityHandler(bool pModalWindow);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate void AAApi_SetIntegratedAppClassNameHandler(string pIntegratedAppClassName);
        /// <summary>
        /// The native setter takes and returns function pointers, converted from and to
        /// HandlerPartnerCallBack delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate HandlerPartnerCallBack AAApi_SetPartnerCallbackHandler(HandlerPartnerCallBack pPartnerCallback);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_SetPartnerConnectionHandler(int pDxDataSource);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_StartPartnerModeHandler();
        private delegate bool AAApi_UninitializeHandler();
        /// <summary>
        /// Shape of the partner callback: the AAPARTNERCOMMAND class arrives as a pointer to the
        /// native structure and is copied into a new managed object for each call;
        /// PartnerCommandHandlerHandler always returns 0.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int HandlerPartnerCallBack(AAPARTNERCOMMAND pPartnerCommand);
        #endregion
    }
}
