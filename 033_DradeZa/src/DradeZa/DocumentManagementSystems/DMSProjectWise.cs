/*
 * Binds a document management client's native C API at run time and uses it to log in, browse,
 * open, save, check out and check in documents for the host viewer. Static state holds one install
 * folder, read from the machine registry, and four library handles. Every private wrapper loads
 * its library on demand under one lock, binds its export into a cached delegate on the first call,
 * calls it, and returns a failure value after reporting any exception. Initialize must run before
 * Login: it fixes the folder, initializes the API and starts a background thread that registers a
 * partner callback on the UI thread, and Login waits for that thread before showing the login
 * dialog. The public and overridden members turn dialog results and project/document id pairs into
 * DMSProjectWiseDocument objects, and the partner callback attaches documents that the native side
 * asks the host to open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using DradeZa.Util;
using Mirilix.Framework.Redline;
using Mirilix.Framework.Redline.Core;
using Mirilix.Utilities.Interop;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Dialogs;



namespace DradeZa.DocumentManagementSystems
{
    /// <summary>
    /// All instances share the static library handles, cached delegates and install folder, so
    /// every instance in a process talks to the same native libraries and the same version.
    /// Per-instance state covers only the login, the main connection handle and the secondary
    /// connections.
    /// </summary>
    public class DMSProjectWise : ADMS
    {
        /// <summary>
        /// Passed by reference to the open dialogs as an optional extra button, and OpenFilesDlg
        /// passes null when it wants none. The class form lets the marshaler pass a pointer to one
        /// sequential Unicode record. OpenFilesDlg sets uiCommandId to 3, and a dialog return of 3
        /// falls into that method's Retry case.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class AAOPENDLGBUTTON
        {
            [MarshalAs(UnmanagedType.U2)]
            public ushort uiCommandId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpctstrButtonText;
        }
        /// <summary>
        /// A project id and document id pair, two 32-bit integers in sequence. Because it is a
        /// class, the marshaler passes a pointer to a single item, which is why CheckinDlg passes a
        /// document count of 1 with it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class AADOC_ITEM
        {
            [MarshalAs(UnmanagedType.I4)]
            public Int32 lProjectId;
            [MarshalAs(UnmanagedType.I4)]
            public Int32 lDocumentId;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class OPENMULTIDOC
        {
            [MarshalAs(UnmanagedType.I4)]
            public int ProjectId;
            [MarshalAs(UnmanagedType.I4)]
            public int DocumentId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string FilePath;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ReadOnly;
        }
        /// <summary>
        /// Read from native memory in APIPartnerCallBack with Marshal.PtrToStructure. A C# struct
        /// is laid out sequentially by default, and the two LPWStr fields are copied into managed
        /// strings during that read. A nonzero iCheckedOut marks the new document as checked out to
        /// this user, and iIdxDatasource is handed to AAApi_SetPartnerConnection to choose the
        /// connection.
        /// </summary>
        public struct AAOPENDOCITEM
        {
            [MarshalAs(UnmanagedType.I4)]
            public int iProjectId;
            [MarshalAs(UnmanagedType.I4)]
            public int iDocumentId;
            [MarshalAs(UnmanagedType.I4)]
            public int iSetId;
            [MarshalAs(UnmanagedType.I4)]
            public int iCheckedOut;
            [MarshalAs(UnmanagedType.I4)]
            public int iIdxDatasource;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sFileName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sDisplayName;
        };
        /// <summary>
        /// Argument of the partner callback. APIPartnerCallBack acts only when iCommandId is 1 and
        /// iCmdParamCount is positive, and then treats oCmdParam as a pointer to a pointer to an
        /// AAOPENDOCITEM.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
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
        }
        /// <summary>
        /// Version whose folder became loadedPath. It is set together with loadedPath in
        /// FindRegistery and Initialize, and FreeAAApi resets it to None.
        /// </summary>
        internal static ADMSItem.DMSType mLoadedPathDMSType = ADMSItem.DMSType.None;

        public static ADMSItem.DMSType LoadedPathDMSType
        {
            get
            {
                return mLoadedPathDMSType;
            }
        }

        /// <summary>
        /// Static bin folder that all four native libraries are loaded from. The first caller to
        /// set it wins, and later attempts with a different folder throw, which keeps a single
        /// version per process. While it is null every LoadDll method returns false without trying
        /// to load anything.
        /// </summary>
        internal static string loadedPath;
        /// <summary>
        /// True once AAApi_Initialize has succeeded through either GetDataSources or Initialize, so
        /// GetDataSources does not initialize a second time.
        /// </summary>
        internal static bool mAAApiLoaded;

        /// <summary>
        /// Handle of the main data source, taken from AAApi_GetActiveDatasource after a successful
        /// login dialog and cleared on logout. ConnectionHandleValid reactivates it before most
        /// operations, because the partner callback can leave another connection active.
        /// </summary>
        private IntPtr mProjectWisePath;
        /// <summary>
        /// Per-instance result of AAApi_Initialize in Initialize. Uninitialize calls the native
        /// uninitialize only when this is true, and Login reinitializes after a start or error
        /// state only when it is false.
        /// </summary>
        private bool mInitialize;
        /// <summary>
        /// True only when password, user name and site are all non-empty. It adds flag 0x20 to the
        /// login dialog call.
        /// </summary>
        private bool mHasUserCreds;
        /// <summary>
        /// Set after login from user numeric setting 139, true when that setting equals 1. When it
        /// is false, OpenFilesDlg adds the extra open-dialog button.
        /// </summary>
        private bool mRanOnLogin;
        /// <summary>
        /// Data source name. It is passed by reference to the login dialog, so it is overwritten
        /// with the name the dialog returns, and the partner callback fills it when it is empty.
        /// SourcePath returns it.
        /// </summary>
        private string mProjectWiseSite;
        private string mProjectWiseUserName;
        private string mProjectWisePassword;
        /// <summary>
        /// Passed as the schema argument of the login dialog. It starts null and nothing in this
        /// class assigns it.
        /// </summary>
        private string mProjectWiseUserRegesitry;
        /// <summary>
        /// Background thread running LoginPro. Login joins it with a 30 second limit and refuses to
        /// log in while it is null or still running.
        /// </summary>
        private Thread mProLoginThread;
        /// <summary>
        /// Extra data source handles activated through partner callbacks. They are kept without
        /// duplicates so that LogoutInternal can log out of each one and then clear the list.
        /// </summary>
        private List<IntPtr> mProSubConnections;

        /// <summary>
        /// Static, so AttemptReAttach repeats a failed name search at most once per process rather
        /// than once per call.
        /// </summary>
        private static bool mCheckResMan = false;

        /// <summary>
        /// Guards every load and free of the four module handles, so a check-then-load pair never
        /// interleaves with another thread's load or FreeAAApi.
        /// </summary>
        private static object mDLLLoadLock = new object();
        /// <summary>
        /// Held by APIPartnerCallBack for its whole attach step, so two open requests from the
        /// native side are processed one after the other.
        /// </summary>
        private static object mOpenDocLock = new object();
        /// <summary>
        /// The handle names do not follow the file names: as the LoadDll methods show, aaApi_DLL
        /// holds dmscli.dll, aaApi_DML holds dmawin.dll, aaAPI_AAApi holds dmsgen.dll and aaAPI_Gen
        /// holds dmactrl.dll. IntPtr.Zero means the module is not loaded.
        /// </summary>
        private static IntPtr aaApi_DLL = IntPtr.Zero;
        private static IntPtr aaAPI_Gen = IntPtr.Zero;
        private static IntPtr aaApi_DML = IntPtr.Zero;
        private static IntPtr aaAPI_AAApi = IntPtr.Zero;

        #region Delegates
        /// <summary>
        /// Each delegate mirrors one native export using the standard calling convention. Strings
        /// marked LPWStr marshal as UTF-16 pointers, and an IntPtr parameter paired with a length
        /// is a caller-allocated output buffer that native code fills.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool AAApi_FreeHandler(IntPtr pPtr);

        /// <summary>
        /// The single unsigned argument is the module value, which both callers pass as 128.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool AAApi_InitializeHandler(UInt32 pAAModule);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool AAApi_UninitializeHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AAApi_GetUserNumericSettingHandler(Int32 pParam);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AAApi_SelectDatasourcesHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool AAApi_RefreshDatasourceListHandler();

        /// <summary>
        /// pStrDataSource is a raw buffer of pDSLength characters that the dialog both reads and
        /// writes, which is why it is an IntPtr and not a string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_LoginDlgExtHandler(
            IntPtr pWndParent,
            [MarshalAs(UnmanagedType.LPWStr)] string pStrTitle,
            UInt32 pFlags,
            IntPtr pStrDataSource,
            Int32 pDSLength,
            [MarshalAs(UnmanagedType.LPWStr)] string pStrUsername,
            [MarshalAs(UnmanagedType.LPWStr)] string pStrPassword,
            [MarshalAs(UnmanagedType.LPWStr)] string pStrSchema);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_LogoutHandler(
            [MarshalAs(UnmanagedType.LPWStr)] string pStrDSource);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDatasourceNameHandler(Int32 pIndex);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDatasourceFullNameHandler(Int32 pIndex);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetDatasourceServerAddress2Handler(Int32 pIndex);

        /// <summary>
        /// pStrName is a caller buffer of pStrNameLen characters that receives the name of the
        /// given handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetDatasourceNameByHandleHandler(
            IntPtr hDataSource,
				IntPtr pStrName,
            Int32 pStrNameLen);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate void AAApi_SetIntegratedAppClassNameHandler(
            [MarshalAs(UnmanagedType.LPWStr)] string pIntegratedAppClassName);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetActiveDatasourceHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_ActivateDatasourceByHandleHandler(IntPtr pDataSource);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_GetDatasourceByNameHandler(
            [MarshalAs(UnmanagedType.LPWStr)] string pStrName);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_LogoutByHandleHandler(IntPtr pActiveDataSourceHandle);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetLastErrorMessageHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate IntPtr AAApi_GetLastErrorDetailHandler();

        /// <summary>
        /// Project and document ids go in and come back by reference. pStrFilePath is a buffer of
        /// pPathLength characters that the dialog fills with the chosen local path.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_SaveDocumentDlg2Handler(
				IntPtr pWndParent,
				[MarshalAs(UnmanagedType.LPWStr)] string pStrTitle,
				UInt32 pFlags,
				[MarshalAs(UnmanagedType.I4)] ref Int32 pProjectId,
				[MarshalAs(UnmanagedType.I4)] ref Int32 pDocumentId, 
				[MarshalAs(UnmanagedType.LPWStr)] string pStrSeedFile,
				[MarshalAs(UnmanagedType.LPWStr)] string pStrName,
				[MarshalAs(UnmanagedType.LPWStr)] string pStrDescription,
				[MarshalAs(UnmanagedType.LPWStr)] string pStrFileName,
				[MarshalAs(UnmanagedType.LPWStr)] string pStrFormat,
				IntPtr fnCallback,
				IntPtr aaCallbackParam,
				IntPtr pStrFilePath,
				Int32 pPathLength);

        /// <summary>
        /// The chosen ids come back through the three ref integers, and the file name is written
        /// into the pStrFileName buffer of pFileNameLength characters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_OpenDocumentDlg2Handler(
				IntPtr pWndParent,
				[MarshalAs(UnmanagedType.LPWStr)] string pTitle,
				UInt32 pFlags,
				[MarshalAs(UnmanagedType.I4)] Int32 pApplicationId,
				[MarshalAs(UnmanagedType.I4)] ref Int32 pProjectId,
				[MarshalAs(UnmanagedType.I4)] ref Int32 pDocumentId,
				[MarshalAs(UnmanagedType.I4)] ref Int32 lplSetId,
				IntPtr pStrFileName,
				Int32 pFileNameLength,
				[MarshalAs(UnmanagedType.Bool)] ref bool pReadOnly, 
				AAOPENDLGBUTTON pButton);

        /// <summary>
        /// The three id arrays come back as native-allocated pointers with pCount entries each. The
        /// wrapper copies them into managed arrays and releases each pointer with aaApi_Free.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_OpenDocumentsDlg2Handler(
			IntPtr pWndParent,
            [MarshalAs(UnmanagedType.LPWStr)] string pTitle,
            UInt32 pFlags,
            Int32 pApplicationId,
            Int32 pStartingProjectId,
            [Out] out IntPtr pProjectIds,
            [Out] out IntPtr pDocumentIds,
            [Out] out IntPtr pSetIds,
            [Out] [MarshalAs(UnmanagedType.I4)] out Int32 pCount,
            [MarshalAs(UnmanagedType.Bool)] ref bool pReadOnly,
            AAOPENDLGBUTTON lpobButton);

        /// <summary>
        /// Unlike the Dlg2 form, it returns the whole selection as one raw pointer plus a count,
        /// and the wrapper passes that pointer back unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_OpenDocumentsDlg3Handler(
			IntPtr pParentWnd,
			[MarshalAs(UnmanagedType.LPWStr)] string pDialogTitle,
			int pInitialProjectId,
			[Out] out Int32 pApplicationId,
			Int32 flags,
			[Out] out Int32 pCount,
			[Out] out IntPtr pDocuments);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_DocumentCheckInActionDlg2Handler(
					IntPtr pWndParent,
					[MarshalAs(UnmanagedType.LPWStr)] string pStrTitle,
					UInt32 pFlags,				
					UInt32 pCheckinFlags,		
					AADOC_ITEM pDocuments,
					Int32 pDocumentCount,		
					ref bool pNewVersion,
					[MarshalAs(UnmanagedType.LPWStr)] string pComment,
					Int32 pCommentLength);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_GetFExtensionApplicationHandler(
             [MarshalAs(UnmanagedType.LPWStr)] string pStrExtension);

        /// <summary>
        /// The local file name is written into the pStrFileName buffer of pBufferSize characters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CheckOutDocumentHandler(
	            Int32 pProjectNo,
	            Int32 pDocumentId,
                [MarshalAs(UnmanagedType.LPWStr)]
                string pStrWorkdir,
                IntPtr pStrFileName, // [out] buffer
	            Int32 pBufferSize);

			
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_IsDocumentCheckedOutToMeHandler(
            	Int32 pProjectId,
            	Int32 pDocumentId,
            	[Out][MarshalAs(UnmanagedType.Bool)]
                    out bool pIsOutToMe);

        /// <summary>
        /// Same buffer contract as the checkout export. The wrappers pass 0 or 2 as pFlags,
        /// depending on whether the document is checked out to this user.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_FetchDocumentFromServerHandler(
            UInt32 pFlags,
            Int32 pProjectId,
            Int32 pDocumentId,
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrWorkdir,
            IntPtr pStrFileName, // [out] buffer
            Int32 pBufferSize);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_RefreshDocumentServerCopyHandler(
            Int32 pProjectId,
            Int32 pDocumentId);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_DocumentPropertyDlgHandler(	
            IntPtr pWndParent,
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrTitle,
            Int32 pCount,
            AADOC_ITEM pDocuments);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_ModifyDocumentDlg2Handler(	
            IntPtr pWndParent,
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrTitle,
            UInt32 pFlags,
            Int32 pCount,
            AADOC_ITEM pDocuments);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_AttributeSheetModifyDocumentHandler(	
            Int32 pProjectId,
	        Int32 pDocumentId,
            Int32 pAttributeId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_SetAttributeSheetModalityHandler(bool pModalWindow);

        /// <summary>
        /// Takes parallel id arrays of pDocumentCount entries. ShowProperties passes a count of 0
        /// with null arrays.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_SetAttributeSheetDocumentsHandler(
                    Int32 pDocumentCount,        
                    IntPtr pProjectIds,          
                    IntPtr pDocumentIds,         
                    IntPtr pAttrSheetIds,        
                    Int32 pActiveDocIdx);   


        /// <summary>
        /// The separator is marshaled as a single character under the Unicode charset, and the path
        /// comes back in a caller buffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetProjectNamePathHandler(
                Int32 pProjectId,
                bool pUseDesc,
                char pSeparator,
                IntPtr pStrBuffer, // [out] buffer
                Int32 pBufferSize);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetProjectIdByNamePathHandler(
                [MarshalAs(UnmanagedType.LPWStr)]
                string pProjectName);

        /// <summary>
        /// fileGuids receives a native pointer to nbGuids entries.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetDocGuidsFromFileNameHandler(
                out IntPtr fileGuids,
                out int nbGuids,
                [MarshalAs(UnmanagedType.LPWStr)] 
                string pFileName);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_SelectDocumentsByNamePropHandler(
            int pProjectId, 
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrFileName, 
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrName,
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrDesc,
            [MarshalAs(UnmanagedType.LPWStr)]
            string pStrVersion);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int AAApi_GetDocumentIdHandler(int pIndex);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CheckInDocumentLeaveCopyHandler(
            Int32 pProjectId,
            Int32 pDocumentId);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_FreeDocumentHandler(
            Int32 pProjectId,
		    Int32 pDocumentId,
		    Int32 pUserId);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_FreeDocumentLeaveCopyHandler(
            Int32 pProjectId,
		    Int32 pDocumentId,
		    Int32 pUserId);
        
        /// <summary>
        /// pResult and pLocallyModified are outputs. CheckIn and UndoCheckOut pass the file name
        /// with empty strings for the other three inputs and use only pLocallyModified.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_IsLocalCopyUpToDateHandler(
            [MarshalAs(UnmanagedType.LPWStr)] 
            String pFileName, 
            [MarshalAs(UnmanagedType.LPWStr)] 
            String pMimeType, 
            [MarshalAs(UnmanagedType.LPWStr)] 
            String pLocalRevision, 
            [MarshalAs(UnmanagedType.LPWStr)]
            String pServerRevision, 
            out Int32 pResult, 
            [MarshalAs(UnmanagedType.Bool)] out Boolean pLocallyModified);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_ChklSetGetDocGuidFromFileNameHandler(
            [MarshalAs(UnmanagedType.LPWStr)] 
            String pFileName, 
            out IntPtr pDocGuid);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_GetDocumentFileSize64Handler(
            Int32 pProjectId, 
            Int32 pDocumentId, 
            out ulong pFileSize);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_SetPartnerConnectionHandler(Int32 pDxDataSource);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_IsPartnerCallbackSetHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_StartPartnerModeHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate Int32 AAApi_GetLastErrorIdHandler();

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate bool AAApi_CallPartnerStartUpHandler();
         /// <summary>This callback is calls a method in the partner.</summary>
         [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
         private delegate Int32 HandlerPartnerCallBack([In]AAPARTNERCOMMAND pPartnerCommand);

         
        /// <summary>
        /// Takes the managed callback, marshaled to a function pointer, and returns a delegate
        /// built from whatever pointer the native call returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate HandlerPartnerCallBack AAApi_SetPartnerCallbackHandler(HandlerPartnerCallBack pPartnerCallback);

        /// <summary>
        /// Cached delegates, one per export. The matching wrapper binds each one through
        /// GetProcAddress on its first call and reuses it afterwards, and null means not yet bound.
        /// </summary>
        private static AAApi_FreeHandler _lAAApi_FreeHandler = null;

        private static AAApi_InitializeHandler _lAAApi_InitializeHandler = null;
        private static AAApi_UninitializeHandler _lAAApi_UninitializeHandler = null;
        private static AAApi_GetUserNumericSettingHandler _lAAApi_GetUserNumericSettingHandler = null;
        private static AAApi_SelectDatasourcesHandler _lAAApi_SelectDatasourcesHandler = null;
        private static AAApi_RefreshDatasourceListHandler _lAAApi_RefreshDatasourceListHandler = null;
        private static AAApi_LoginDlgExtHandler _lAAApi_LoginDlgExtHandler = null;
        private static AAApi_LogoutHandler _lAAApi_LogoutHandler = null;
        private static AAApi_GetDatasourceNameHandler _lAAApi_GetDatasourceNameHandler = null;
        private static AAApi_GetDatasourceFullNameHandler _lAAApi_GetDatasourceFullNameHandler = null;
        private static AAApi_GetDatasourceServerAddress2Handler _lAAApi_GetDatasourceServerAddress2Handler = null;
        private static AAApi_GetDatasourceNameByHandleHandler _lAAApi_GetDatasourceNameByHandleHandler = null;
        private static AAApi_SetIntegratedAppClassNameHandler _lAAApi_SetIntegratedAppClassNameHandler = null;
        private static AAApi_GetActiveDatasourceHandler _lAAApi_GetActiveDatasourceHandler = null;
        private static AAApi_ActivateDatasourceByHandleHandler _lAAApi_ActivateDatasourceByHandleHandler = null;
        private static AAApi_GetDatasourceByNameHandler _lAAApi_GetDatasourceByNameHandler = null;
        private static AAApi_LogoutByHandleHandler _lAAApi_LogoutByHandleHandler = null;
        private static AAApi_GetLastErrorMessageHandler _lAAApi_GetLastErrorMessageHandler = null;
        private static AAApi_GetLastErrorDetailHandler _lAAApi_GetLastErrorDetailHandler = null;
        private static AAApi_SaveDocumentDlg2Handler _lAAApi_SaveDocumentDlg2Handler = null;
        private static AAApi_OpenDocumentDlg2Handler _lAAApi_OpenDocumentDlg2Handler = null;
        private static AAApi_OpenDocumentsDlg2Handler _lAAApi_OpenDocumentsDlg2Handler = null;
        private static AAApi_OpenDocumentsDlg3Handler _lAAApi_OpenDocumentsDlg3Handler = null;
        private static AAApi_DocumentCheckInActionDlg2Handler _lAAApi_DocumentCheckInActionDlg2Handler = null;
        private static AAApi_GetFExtensionApplicationHandler _lAAApi_GetFExtensionApplicationHandler = null;
        private static AAApi_CheckOutDocumentHandler _lAAApi_CheckOutDocumentHandler = null;
        private static AAApi_IsDocumentCheckedOutToMeHandler _lAAApi_IsDocumentCheckedOutToMeHandler = null;
        private static AAApi_FetchDocumentFromServerHandler _lAAApi_FetchDocumentFromServerHandler = null;
        private static AAApi_RefreshDocumentServerCopyHandler _lAAApi_RefreshDocumentServerCopyHandler = null;
        private static AAApi_DocumentPropertyDlgHandler _lAAApi_DocumentPropertyDlgHandler = null;
        private static AAApi_ModifyDocumentDlg2Handler _lAAApi_ModifyDocumentDlg2Handler = null;
        private static AAApi_AttributeSheetModifyDocumentHandler _lAAApi_AttributeSheetModifyDocumentHandler = null;
        private static AAApi_SetAttributeSheetModalityHandler _lAAApi_SetAttributeSheetModalityHandler = null;
        private static AAApi_SetAttributeSheetDocumentsHandler _lAAApi_SetAttributeSheetDocumentsHandler = null;
        private static AAApi_GetProjectNamePathHandler _lAAApi_GetProjectNamePathHandler = null;
        private static AAApi_GetProjectIdByNamePathHandler _lAAApi_GetProjectIdByNamePathHandler = null;
        private static AAApi_GetDocGuidsFromFileNameHandler _lAAApi_GetDocGuidsFromFileName = null;
        private static AAApi_SelectDocumentsByNamePropHandler _lAAApi_SelectDocumentsByNamePropHandler = null;
        private static AAApi_GetDocumentIdHandler _lAAApi_GetDocumentIdHandler = null;
        private static AAApi_CheckInDocumentLeaveCopyHandler _lAAApi_CheckInDocumentLeaveCopyHandler = null;
        private static AAApi_FreeDocumentHandler _lAAApi_FreeDocumentHandler = null;
        private static AAApi_FreeDocumentLeaveCopyHandler _lAAApi_FreeDocumentLeaveCopyHandler = null;
        private static AAApi_IsLocalCopyUpToDateHandler _lAAApi_IsLocalCopyUpToDateHandler = null;
        private static AAApi_ChklSetGetDocGuidFromFileNameHandler _lAAApi_ChklSetGetDocGuidFromFileNameHandler = null;
        private static AAApi_GetDocumentFileSize64Handler _lAAApi_GetDocumentFileSize64Handler = null;
        private static AAApi_SetPartnerConnectionHandler _lAAApi_SetPartnerConnectionHandler = null;
        private static AAApi_IsPartnerCallbackSetHandler _lAAApi_IsPartnerCallbackSetHandler = null;
        private static AAApi_StartPartnerModeHandler _lAAApi_StartPartnerModeHandler = null;
        private static AAApi_GetLastErrorIdHandler _lAAApi_GetLastErrorIdHandler = null;
        private static AAApi_CallPartnerStartUpHandler _lAAApi_CallPartnerStartUpHandler = null;
        /// <summary>
        /// Keeps the callback delegate reachable after AAApi_SetPartnerCallback hands its function
        /// pointer to native code. Without a managed reference the garbage collector could reclaim
        /// the delegate, and a later callback would run into freed memory.
        /// </summary>
        private static HandlerPartnerCallBack _lHandlerPartnerCallBackHandler = null;
        private static AAApi_SetPartnerCallbackHandler _lAAApi_SetPartnerCallbackHandler = null;
        #endregion

        #region DLL
        /// <summary>
        /// Loads dmscli.dll from loadedPath once and reports whether the handle is set. The test
        /// and the load run under mDLLLoadLock, so concurrent first calls load the module only
        /// once. A null loadedPath gives false, and an exception from LoadLibraryChecked is
        /// reported and also gives false. Most wrappers depend on this module.
        /// </summary>
        private static bool LoadDlldmscliHandle()
        {
            try
            {
                lock (mDLLLoadLock)
                {
                    if (loadedPath != null && aaApi_DLL == IntPtr.Zero)
                    {
                        aaApi_DLL = Kernel32.LoadLibraryChecked(Path.Combine(loadedPath, "dmscli.dll"));
                    }
                    return (aaApi_DLL != IntPtr.Zero);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error loading dll");
            }

            return false;
        }

        /// <summary>
        /// Same pattern for dmawin.dll, stored in aaApi_DML. The dialog, attribute sheet and
        /// partner wrappers depend on it.
        /// </summary>
        private static bool LoadDlldmawinHandle()
        {
            try
            {
                lock (mDLLLoadLock)
                {
                    if (loadedPath != null && aaApi_DML == IntPtr.Zero)
                    {
                        aaApi_DML = Kernel32.LoadLibraryChecked(Path.Combine(loadedPath, "dmawin.dll"));
                    }
                    return (aaApi_DML != IntPtr.Zero);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error loading dll");
            }

            return false;
        }

        /// <summary>
        /// Same pattern for dmsgen.dll, stored in aaAPI_AAApi. AAApi_Free and the last-error
        /// wrappers depend on it.
        /// </summary>
        private static bool LoadDlldmsgenHandle()
        {
            try
            {
                lock (mDLLLoadLock)
                {
                    if (loadedPath != null && aaAPI_AAApi == IntPtr.Zero)
                    {
                        aaAPI_AAApi = Kernel32.LoadLibraryChecked(Path.Combine(loadedPath, "dmsgen.dll"));
                    }
                    return (aaAPI_AAApi != IntPtr.Zero);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error loading dll");
            }

            return false;
        }

        /// <summary>
        /// Same pattern for dmactrl.dll, stored in aaAPI_Gen. Only AAApi_SetIntegratedAppClassName
        /// uses this module.
        /// </summary>
        private static bool LoadDlldmactrlHandle()
        {
            try
            {
                lock (mDLLLoadLock)
                {
                    if (loadedPath != null && aaAPI_Gen == IntPtr.Zero)
                    {
                        aaAPI_Gen = Kernel32.LoadLibraryChecked(Path.Combine(loadedPath, "dmactrl.dll"));
                    }
                    return (aaAPI_Gen != IntPtr.Zero);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error loading dll");
            }

            return false;
        }

        /// <summary>
        /// Releases memory returned by native calls, such as the id arrays from the multi-select
        /// open dialog. Like every wrapper below, it loads its module, binds the export into the
        /// cached delegate on the first call, and then calls it. Any exception is reported and the
        /// failure value, false here, is returned.
        /// </summary>
        private static bool AAApi_Free(IntPtr pPtr)
        {
            try
            {
                if (LoadDlldmsgenHandle())
                {
                    if (_lAAApi_FreeHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaAPI_AAApi, "aaApi_Free");
                        _lAAApi_FreeHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_FreeHandler)) as AAApi_FreeHandler;
                    }
                    return _lAAApi_FreeHandler(pPtr);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_Free");
            }
            return false;
        }

        /// <summary>
        /// Both GetDataSources and Initialize call this with module value 128. It returns false
        /// when dmscli.dll cannot be loaded as well as when the native call fails, so callers
        /// cannot tell the two apart.
        /// </summary>
        private static bool AAApi_Initialize(UInt32 pAAModule)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_InitializeHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_Initialize");
                        _lAAApi_InitializeHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_InitializeHandler)) as AAApi_InitializeHandler;
                    }
                    return _lAAApi_InitializeHandler(pAAModule);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_Initialize");
            }
            return false;
        }

        /// <summary>
        /// Called by the Uninitialize override only when this instance initialized the API. It
        /// returns false on a load failure.
        /// </summary>
        private static bool AAApi_Uninitialize()
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_UninitializeHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_Uninitialize");
                        _lAAApi_UninitializeHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_UninitializeHandler)) as AAApi_UninitializeHandler;

                    }
                    return _lAAApi_UninitializeHandler();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_Uninitialize");
            }
            return false;
        }

        /// <summary>
        /// Returns -1 when the module is missing or the call throws. A caller comparing the result
        /// with 1, as Login does, therefore reads a failure as false.
        /// </summary>
        private static Int32 AAApi_GetUserNumericSetting(Int32 pParam)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetUserNumericSettingHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetUserNumericSetting");
                        _lAAApi_GetUserNumericSettingHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetUserNumericSettingHandler)) as AAApi_GetUserNumericSettingHandler;
                    }
                    return _lAAApi_GetUserNumericSettingHandler(pParam);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_Initialize");
            }

            return -1;
        }
        
        /// <summary>
        /// Returns the number of data sources, which GetDataSources then walks by index. A failure
        /// gives -1, so that loop runs zero times. LoginPro also calls this and ignores the count.
        /// </summary>
        private static Int32 AAApi_SelectDatasources()
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_SelectDatasourcesHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_SelectDatasources");
                        _lAAApi_SelectDatasourcesHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SelectDatasourcesHandler)) as AAApi_SelectDatasourcesHandler;
                    }
                    return _lAAApi_SelectDatasourcesHandler();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SelectDatasources");
            }

            return -1;
        }
        
        private static bool AAApi_RefreshDatasourceList()
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_RefreshDatasourceListHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_RefreshDatasourceList");
                        _lAAApi_RefreshDatasourceListHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_RefreshDatasourceListHandler)) as AAApi_RefreshDatasourceListHandler;
                    }
                    return _lAAApi_RefreshDatasourceListHandler();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_RefreshDatasourceList");
            }
            return false;
        }

        /// <summary>
        /// Copies the data source name into an unmanaged buffer of pDSLength UTF-16 characters at
        /// two bytes each, shows the login dialog, and reads the buffer back into pStrDataSource,
        /// so the caller's variable ends up holding the name the user chose. Login passes a length
        /// of 256, which gives a 512-byte buffer. The finally block frees the buffer whether the
        /// call returns or throws. A return of -1 means the dialog was never shown.
        /// </summary>
        private static Int32 AAApi_LoginDlgExt(
            IntPtr pWndParent,
            string pStrTitle,
            UInt32 pFlags,
            ref string pStrDataSource,
            Int32 pDSLength,
            string pStrUsername,
            string pStrPassword,
            string pStrSchema)
        {

            IntPtr sPointer = IntPtr.Zero;

            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_LoginDlgExtHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_LoginDlgExt");
                        _lAAApi_LoginDlgExtHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_LoginDlgExtHandler)) as AAApi_LoginDlgExtHandler;
                    }

                    sPointer = Marshal.AllocHGlobal(pDSLength * 2); //*2 for unicode characters
                    
                    // A null or empty name becomes a lone terminator, so the dialog sees an empty
                    // string. Otherwise a terminator is appended, because Marshal.Copy copies only
                    // the characters and native code needs the end marker.
                    if(string.IsNullOrEmpty(pStrDataSource))
                    {
                        pStrDataSource = "\0";
                    }
                    else
                    {
                        pStrDataSource = pStrDataSource + '\0';
                    }

                    Marshal.Copy(pStrDataSource.ToCharArray(), 0, sPointer, pStrDataSource.Length);

                    Marshal.PtrToStringAuto(sPointer);

                    Int32 ret = _lAAApi_LoginDlgExtHandler(pWndParent, pStrTitle, pFlags, sPointer, pDSLength, pStrUsername, pStrPassword, pStrSchema);

                    // Read back after the call, because the dialog may have changed the name.
                    pStrDataSource = Marshal.PtrToStringAuto(sPointer);

                    return ret;
                }

            }

            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_LoginDlgExt");
            }

            finally
            {
                if (sPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(sPointer);
            }

            return -1;
        }

        private static bool AAApi_Logout(string pStrDSource)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_LogoutHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_Logout");
                        _lAAApi_LogoutHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_LogoutHandler)) as AAApi_LogoutHandler;
                    }
                    return _lAAApi_LogoutHandler(pStrDSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_LoginDlgExt");
            }

            return false;
        }

        /// <summary>
        /// The returned pointer is read as a UTF-16 string and is not freed here. Null comes back
        /// on a load failure or an exception.
        /// </summary>
        private static string AAApi_GetDatasourceName(Int32 pIndex)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDatasourceNameHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDatasourceName");
                        _lAAApi_GetDatasourceNameHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDatasourceNameHandler)) as AAApi_GetDatasourceNameHandler;
                    }
                    IntPtr pBuffer = _lAAApi_GetDatasourceNameHandler(pIndex);
                    return Marshal.PtrToStringUni(pBuffer);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDatasourceName");
            }
            return null;
        }

        /// <summary>
        /// GetDataSources calls this for each index. A null result from a failure is filtered out
        /// there along with empty names.
        /// </summary>
        private static string AAApi_GetDatasourceFullName(Int32 pIndex)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDatasourceFullNameHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDatasourceFullName");
                        _lAAApi_GetDatasourceFullNameHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDatasourceFullNameHandler)) as AAApi_GetDatasourceFullNameHandler;
                    }
                    IntPtr pBuffer = _lAAApi_GetDatasourceFullNameHandler(pIndex);
                    return Marshal.PtrToStringUni(pBuffer);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDatasourceFullName");
            }
            return null;
        }

        private static string AAApi_GetDatasourceServerAddress2(Int32 pIndex)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDatasourceServerAddress2Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDatasourceServerAddress2");
                        _lAAApi_GetDatasourceServerAddress2Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDatasourceServerAddress2Handler)) as AAApi_GetDatasourceServerAddress2Handler;
                    }
                    IntPtr pBuffer = _lAAApi_GetDatasourceServerAddress2Handler(pIndex);
                    return Marshal.PtrToStringUni(pBuffer);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDatasourceServerAddress2");
            }
            return null;
        }

        /// <summary>
        /// Allocates 520 bytes, room for the 260 UTF-16 characters passed as the length, and
        /// converts the buffer into pStrName. pStrName stays null when the module is missing or the
        /// call throws, and the buffer is freed in finally. The partner callback uses this name as
        /// the site when none is set yet.
        /// </summary>
        private static bool AAApi_GetDatasourceNameByHandle(IntPtr hDataSource, out string pStrName)
        {
            IntPtr pointer = IntPtr.Zero;
            pStrName = null;
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDatasourceNameByHandleHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDatasourceNameByHandle");
                        _lAAApi_GetDatasourceNameByHandleHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDatasourceNameByHandleHandler)) as AAApi_GetDatasourceNameByHandleHandler;
                    }

                    pointer = Marshal.AllocHGlobal(520);
                    bool ret = _lAAApi_GetDatasourceNameByHandleHandler(hDataSource, pointer, 260);

                    pStrName = Marshal.PtrToStringAuto(pointer);

                    return ret;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDatasourceNameByHandle");
            }
            finally
            {
                if (pointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(pointer);
            }

            return false;
        }

        /// <summary>
        /// The only wrapper that uses dmactrl.dll. It has no result, so a failure shows up only in
        /// the report.
        /// </summary>
        private static void AAApi_SetIntegratedAppClassName(string pIntegratedAppClassName)
        {
            try
            {
                if (LoadDlldmactrlHandle())
                {
                    if (_lAAApi_SetIntegratedAppClassNameHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaAPI_Gen, "aaApi_SetIntegratedAppClassName");
                        _lAAApi_SetIntegratedAppClassNameHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SetIntegratedAppClassNameHandler)) as AAApi_SetIntegratedAppClassNameHandler;
                    }
                    _lAAApi_SetIntegratedAppClassNameHandler(pIntegratedAppClassName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SetIntegratedAppClassName");
            }
        }
        /// <summary>
        /// Returns IntPtr.Zero on failure. Callers compare against that value, for example in the
        /// partner callback's old-versus-new connection checks.
        /// </summary>
        private static IntPtr AAApi_GetActiveDatasource()
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetActiveDatasourceHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetActiveDatasource");
                        _lAAApi_GetActiveDatasourceHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetActiveDatasourceHandler)) as AAApi_GetActiveDatasourceHandler;
                    }
                    return _lAAApi_GetActiveDatasourceHandler();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetActiveDatasource");
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// ConnectionHandleValid treats this call as successful only when it returns the same
        /// handle it was given.
        /// </summary>
        private static IntPtr AAApi_ActivateDatasourceByHandle(IntPtr pDataSource)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_ActivateDatasourceByHandleHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_ActivateDatasourceByHandle");
                        _lAAApi_ActivateDatasourceByHandleHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_ActivateDatasourceByHandleHandler)) as AAApi_ActivateDatasourceByHandleHandler;
                    }
                    return _lAAApi_ActivateDatasourceByHandleHandler(pDataSource);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_ActivateDatasourceByHandle");
            }
            return IntPtr.Zero;
        }

        private static Int32 AAApi_GetDatasourceByName(string pStrName)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDatasourceByNameHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDatasourceByName");
                        _lAAApi_GetDatasourceByNameHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDatasourceByNameHandler)) as AAApi_GetDatasourceByNameHandler;
                    }
                    return _lAAApi_GetDatasourceByNameHandler(pStrName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDatasourceByName");
            }

            return -1;
        }

        /// <summary>
        /// LogoutInternal uses this for the main handle and then for each secondary connection.
        /// </summary>
        private static bool AAApi_LogoutByHandle(IntPtr pActiveDataSourceHandle)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_LogoutByHandleHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_LogoutByHandle");
                        _lAAApi_LogoutByHandleHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_LogoutByHandleHandler)) as AAApi_LogoutByHandleHandler;
                    }
                    return _lAAApi_LogoutByHandleHandler(pActiveDataSourceHandle);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetActiveDatasource");
            }
            return false;
        }

        /// <summary>
        /// Returns the fixed text "Dll not loaded!" instead of null when dmsgen.dll cannot be
        /// loaded or the call throws, so the error dialogs built from it get text in those cases.
        /// </summary>
        private static string AAApi_GetLastErrorMessage()
        {
            try
            {
                if (LoadDlldmsgenHandle())
                {
                    if (_lAAApi_GetLastErrorMessageHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaAPI_AAApi, "aaApi_GetLastErrorMessage");
                        _lAAApi_GetLastErrorMessageHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetLastErrorMessageHandler)) as AAApi_GetLastErrorMessageHandler;
                    }
                    IntPtr pBuffer = _lAAApi_GetLastErrorMessageHandler();
                    return Marshal.PtrToStringUni(pBuffer);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetLastErrorMessage");
            }
            return "Dll not loaded!";
        }

        /// <summary>
        /// Paired with the message wrapper in AttemptResMan, and it returns the same fixed text on
        /// failure.
        /// </summary>
        private static string AAApi_GetLastErrorDetail()
        {
            try
            {
                if (LoadDlldmsgenHandle())
                {
                    if (_lAAApi_GetLastErrorDetailHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaAPI_AAApi, "aaApi_GetLastErrorDetail");
                        _lAAApi_GetLastErrorDetailHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetLastErrorDetailHandler)) as AAApi_GetLastErrorDetailHandler;
                    }
                    IntPtr pBuffer = _lAAApi_GetLastErrorDetailHandler();
                    return Marshal.PtrToStringUni(pBuffer);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetLastErrorDetail");
            }
            return "Dll not loaded!";
        }

        /// <summary>
        /// When a name is given, seeds a 520-byte (260-character) buffer with pStrFileName plus a
        /// terminator, then shows the save dialog and reads the buffer back into pStrFilePath.
        /// pProjectId and pDocumentId pass through by reference, so the caller sees the folder and
        /// document the user picked. The result is -1 when the module is missing or the call
        /// throws, and the buffer is freed in finally.
        /// </summary>
        private static Int32 AAApi_SaveDocumentDlg2(
            IntPtr pWndParent,
            string pStrTitle,
            UInt32 pFlags,
            ref Int32 pProjectId,
            ref Int32 pDocumentId,
            string pStrSeedFile,
            string pStrName,
            string pStrDescription, 
            string pStrFileName,
            string pStrFormat,
            IntPtr fnCallback,
            IntPtr aaCallbackParam, 
            ref string pStrFilePath
            )
        {
            IntPtr sPointer = IntPtr.Zero;
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_SaveDocumentDlg2Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_SaveDocumentDlg2");
                        _lAAApi_SaveDocumentDlg2Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SaveDocumentDlg2Handler)) as AAApi_SaveDocumentDlg2Handler;
                    }

                    sPointer = Marshal.AllocHGlobal(520); //260 characters max?

                    if (!string.IsNullOrEmpty(pStrFileName))
                    {
                        pStrFileName = pStrFileName + '\0';
                        Marshal.Copy(pStrFileName.ToCharArray(), 0, sPointer, pStrFileName.Length);
                    }

                    Int32 ret = _lAAApi_SaveDocumentDlg2Handler(pWndParent, pStrTitle, pFlags, ref pProjectId, ref pDocumentId, pStrSeedFile, pStrName, pStrDescription, pStrFileName, pStrFormat, fnCallback, aaCallbackParam, sPointer, 260);

                    pStrFilePath = Marshal.PtrToStringAuto(sPointer);

                    return ret;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SaveDocumentDlg2");
            }
            finally
            {
                if (sPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(sPointer);
            }
            return -1;
        }
        
        /// <summary>
        /// Returns the chosen file through a 260-character buffer converted into pStrFileName,
        /// together with the ids and read-only choice passed by reference. pStrFileName is null
        /// when the module is missing or the call throws.
        /// </summary>
        private static Int32 AAApi_OpenDocumentDlg2(
			    IntPtr pWndParent,
			    string pTitle,
                UInt32 pFlags,
			    Int32 pApplicationId,
			    ref Int32 pProjectId,
			    ref Int32 pDocumentId,
			    ref Int32 lplSetId,
			    out string pStrFileName, //Max260 for read string
			    ref bool pReadOnly, 
			    AAOPENDLGBUTTON pButton)
        {
            pStrFileName = null;
            IntPtr sPointer = IntPtr.Zero;
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_OpenDocumentDlg2Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_OpenDocumentDlg2");
                        _lAAApi_OpenDocumentDlg2Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_OpenDocumentDlg2Handler)) as AAApi_OpenDocumentDlg2Handler;
                    }
				
					sPointer = Marshal.AllocHGlobal(520);
                    Int32 ret = _lAAApi_OpenDocumentDlg2Handler(pWndParent, pTitle, pFlags, pApplicationId, ref pProjectId, ref pDocumentId, ref lplSetId, sPointer, 260, ref pReadOnly, pButton);
                    pStrFileName = Marshal.PtrToStringAuto(sPointer);
                    return ret;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_OpenDocumentDlg2");
            }
            finally
            {
                if (sPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(sPointer);
            }
		    
            return -1;
        }

        /// <summary>
        /// The three native arrays are copied into managed int arrays of pCount entries and
        /// released with AAApi_Free only when the dialog returns 1. For any other result the out
        /// arrays stay null, so callers may index them only after checking for 1, as OpenFilesDlg
        /// does. For example, two selected documents give pCount 2 and three arrays of length 2.
        /// </summary>
        private static Int32 AAApi_OpenDocumentsDlg2(
             IntPtr pWndParent,
             string pTitle,
             UInt32 pFlags,
             Int32 pApplicationId,
             Int32 pStartingProjectId,
             out int[] pProjectIds,
             out int[] pDocumentIds,
             out int[] pSetIds,
             out Int32 pCount,
             ref bool pReadOnly,
             AAOPENDLGBUTTON pButton)
        {
            pProjectIds = null;
            pDocumentIds = null;
            pSetIds = null;

            pCount = 0;

            try
            {
               if (LoadDlldmawinHandle())
               {
                    if (_lAAApi_OpenDocumentsDlg2Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_OpenDocumentsDlg2");
                        _lAAApi_OpenDocumentsDlg2Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_OpenDocumentsDlg2Handler)) as AAApi_OpenDocumentsDlg2Handler;
                    }

                    IntPtr pIntProjectIds;
                    IntPtr pIntDocumentIds;
                    IntPtr pIntSetIds;
                    Int32 ret = _lAAApi_OpenDocumentsDlg2Handler(pWndParent, pTitle, pFlags, pApplicationId, pStartingProjectId, out pIntProjectIds, out pIntDocumentIds, out pIntSetIds, out pCount, ref pReadOnly, pButton);
				
					if (ret == 1)
                    {
                        pProjectIds = new Int32[pCount];
                        pDocumentIds = new Int32[pCount];
                        pSetIds = new Int32[pCount];

						// Copy before freeing, because the native pointers must not be read after
						// AAApi_Free.
						Marshal.Copy(pIntProjectIds, pProjectIds, 0, pCount);
                        Marshal.Copy(pIntDocumentIds, pDocumentIds, 0, pCount);
                        Marshal.Copy(pIntSetIds, pSetIds, 0, pCount);
						
						AAApi_Free(pIntProjectIds);
						AAApi_Free(pIntDocumentIds);
						AAApi_Free(pIntSetIds);
                    }
                    return ret;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_OpenDocumentsDlg2");
            }
            return -1;
            
        }

        /// <summary>
        /// Passes pDocuments back as a raw native pointer together with pCount, leaving decoding
        /// and freeing to the caller. All outputs are zeroed first, so a failure leaves a zero
        /// count and a null pointer.
        /// </summary>
        private static Int32 AAApi_OpenDocumentsDlg3(
            IntPtr pWndParent, 
            string pDialogTitle, 
            Int32 pInitialProjectId, 
            out Int32 pApplicationId,
            Int32 flags, 
            out Int32 pCount, 
            out IntPtr pDocuments
            )
        {

            pApplicationId = 0;

            pCount = 0;

            pDocuments = IntPtr.Zero;

            try
            {
                 if (LoadDlldmawinHandle())
                 {

                     if (_lAAApi_OpenDocumentsDlg3Handler == null)
                     {
                         IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_OpenDocumentsDlg3");
                         _lAAApi_OpenDocumentsDlg3Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_OpenDocumentsDlg3Handler)) as AAApi_OpenDocumentsDlg3Handler;
                     }

                     Int32 ret = _lAAApi_OpenDocumentsDlg3Handler(pWndParent, pDialogTitle, pInitialProjectId, out pApplicationId, flags, out pCount, out pDocuments);

                     return ret;
                 }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_OpenDocumentsDlg3");
            }
            return -1;
        }
        
        /// <summary>
        /// Passes one AADOC_ITEM by reference along with pDocumentCount. It returns -1 if
        /// dmawin.dll cannot be loaded, and CheckinDlg ignores the result.
        /// </summary>
        private static Int32 AAApi_DocumentCheckInActionDlg2(
            IntPtr pWndParent,
	        string pStrTitle,
	        UInt32 pFlags,				
	        UInt32 pCheckinFlags,		
	        AADOC_ITEM pDocuments,
            Int32 pDocumentCount,		
	        ref bool pNewVersion, 
            string pComment, 
            Int32 pCommentLength)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_DocumentCheckInActionDlg2Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_DocumentCheckInActionDlg2");
                        _lAAApi_DocumentCheckInActionDlg2Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_DocumentCheckInActionDlg2Handler)) as AAApi_DocumentCheckInActionDlg2Handler;
                    }
                    return _lAAApi_DocumentCheckInActionDlg2Handler(pWndParent, pStrTitle, pFlags, pCheckinFlags, pDocuments, pDocumentCount, ref pNewVersion, pComment, pCommentLength);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_DocumentCheckInActionDlg2");
            }
            return -1;
        }

        /// <summary>
        /// Maps a file extension to the application id that OpenFilesDlg uses as the open dialog's
        /// filter. It returns 0 on failure, the same value OpenFilesDlg uses for no filter.
        /// </summary>
        private static Int32 AAApi_GetFExtensionApplication(string pStrExtension)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetFExtensionApplicationHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetFExtensionApplication");
                        _lAAApi_GetFExtensionApplicationHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetFExtensionApplicationHandler)) as AAApi_GetFExtensionApplicationHandler;
                    }
                    return _lAAApi_GetFExtensionApplicationHandler(pStrExtension);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetFExtensionApplication");
            }

            return 0;
        }

        /// <summary>
        /// Checks the document out into pStrWorkdir and returns the local file name through a
        /// 260-character buffer. Most callers pass null as the folder. pStrFileName is null on a
        /// load failure or an exception, and it is read from the buffer even when the native call
        /// returns false.
        /// </summary>
        private static bool AAApi_CheckOutDocument(
			    Int32 pProjectNo,
			    Int32 pDocumentId,
                string pStrWorkdir,
                out string pStrFileName)
        {
            pStrFileName = null;

            IntPtr sPointer = IntPtr.Zero;
            try
            {

                if (LoadDlldmscliHandle())
                {

                    if (_lAAApi_CheckOutDocumentHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_CheckOutDocument");
                        _lAAApi_CheckOutDocumentHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_CheckOutDocumentHandler)) as AAApi_CheckOutDocumentHandler;
                    }

                    sPointer = Marshal.AllocHGlobal(520); //260 max characters?
                    bool ret = _lAAApi_CheckOutDocumentHandler(pProjectNo, pDocumentId, pStrWorkdir,sPointer, 260);

                    pStrFileName = Marshal.PtrToStringAuto(sPointer);

                    return ret;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_DocumentCheckInActionDlg2");
            }
            finally
            {
                if (sPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(sPointer);
            }
            return false;	
        }

        /// <summary>
        /// The return value reports whether the query worked, and pIsOutToMe holds the answer,
        /// which is false when the query did not run. Several callers ignore the return value and
        /// use only pIsOutToMe.
        /// </summary>
        private static bool AAApi_IsDocumentCheckedOutToMe(
            	Int32 pProjectId,
            	Int32 pDocumentId,
            	out bool pIsOutToMe)
        {
            pIsOutToMe = false;
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_IsDocumentCheckedOutToMeHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_IsDocumentCheckedOutToMe");
                        _lAAApi_IsDocumentCheckedOutToMeHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_IsDocumentCheckedOutToMeHandler)) as AAApi_IsDocumentCheckedOutToMeHandler;
                    }
                    return _lAAApi_IsDocumentCheckedOutToMeHandler(pProjectId, pDocumentId, out pIsOutToMe);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_IsDocumentCheckedOutToMe");
            }

            return false;
        }

        /// <summary>
        /// Copies the server document into the working folder and returns its local path through a
        /// 260-character buffer. Callers pass flags 0 when the document is checked out to this user
        /// and 2 otherwise.
        /// </summary>
        private static bool AAApi_FetchDocumentFromServer(
            UInt32 pFlags,
            Int32 pProjectId,
            Int32 pDocumentId,
            string pStrWorkdir,
            out string pStrFileName)
        {
            pStrFileName = null;
            IntPtr sPointer = IntPtr.Zero;
            try
            {				
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_FetchDocumentFromServerHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_FetchDocumentFromServer");
                        _lAAApi_FetchDocumentFromServerHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_FetchDocumentFromServerHandler)) as AAApi_FetchDocumentFromServerHandler;
                    }
                    sPointer = Marshal.AllocHGlobal(520);
                    bool ret = _lAAApi_FetchDocumentFromServerHandler(pFlags, pProjectId, pDocumentId, pStrWorkdir, sPointer, 260);

                    pStrFileName = Marshal.PtrToStringAuto(sPointer);

                    return ret;			
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_FetchDocumentFromServer");
            }
            finally
            {
                if (sPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(sPointer);
            }
            return false;
        }
        
        /// <summary>
        /// UpdateCheckOut calls this after saving. It returns false on a load failure.
        /// </summary>
        private static bool AAApi_RefreshDocumentServerCopy(
            Int32 pProjectId, 
            Int32 pDocumentId)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_RefreshDocumentServerCopyHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_RefreshDocumentServerCopy");
                        _lAAApi_RefreshDocumentServerCopyHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_RefreshDocumentServerCopyHandler)) as AAApi_RefreshDocumentServerCopyHandler;
                    }
	
                    return _lAAApi_RefreshDocumentServerCopyHandler(pProjectId, pDocumentId);		
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_RefreshDocumentServerCopy");
            }
            return false;
        }

        private static Int32 AAApi_DocumentPropertyDlg(	
            IntPtr pWndParent,
            string pStrTitle,
            Int32 pCount,
            AADOC_ITEM pDocuments)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_DocumentPropertyDlgHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_DocumentPropertyDlg");
                        _lAAApi_DocumentPropertyDlgHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_DocumentPropertyDlgHandler)) as AAApi_DocumentPropertyDlgHandler;
                    }
                    return _lAAApi_DocumentPropertyDlgHandler(pWndParent, pStrTitle, pCount, pDocuments);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_DocumentPropertyDlg");
            }

            return -1;
        }

        private static Int32 AAApi_ModifyDocumentDlg2(	
            IntPtr pWndParent,
            string pStrTitle,
            UInt32 pFlags,
            Int32 pCount,
            AADOC_ITEM pDocuments)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_ModifyDocumentDlg2Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_ModifyDocumentDlg2");
                        _lAAApi_ModifyDocumentDlg2Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_ModifyDocumentDlg2Handler)) as AAApi_ModifyDocumentDlg2Handler;
                    }
                    return _lAAApi_ModifyDocumentDlg2Handler(pWndParent, pStrTitle, pFlags, pCount, pDocuments);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_ModifyDocumentDlg2");
            }
            return -1;
        }

        /// <summary>
        /// The last of the three calls ShowProperties makes, after it sets modality and an empty
        /// document set.
        /// </summary>
        private static Int32 AAApi_AttributeSheetModifyDocument(Int32 pProjectId,
	        Int32 pDocumentId,
            Int32 pAttributeId)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_AttributeSheetModifyDocumentHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_AttributeSheetModifyDocument");
                        _lAAApi_AttributeSheetModifyDocumentHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_AttributeSheetModifyDocumentHandler)) as AAApi_AttributeSheetModifyDocumentHandler;
                    }
                    return _lAAApi_AttributeSheetModifyDocumentHandler(pProjectId, pDocumentId, pAttributeId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_AttributeSheetModifyDocument");
            }
            return -1;
        }

        /// <summary>
        /// ShowProperties sets modality to true before it opens the sheet.
        /// </summary>
        private static bool AAApi_SetAttributeSheetModality(bool pModalWindow)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_SetAttributeSheetModalityHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_SetAttributeSheetModality");
                        _lAAApi_SetAttributeSheetModalityHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SetAttributeSheetModalityHandler)) as AAApi_SetAttributeSheetModalityHandler;
                    }
                    return _lAAApi_SetAttributeSheetModalityHandler(pModalWindow);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SetAttributeSheetDocuments");
            }
            return false;
        }

        /// <summary>
        /// ShowProperties calls this with a zero count and null arrays before opening the sheet for
        /// one document.
        /// </summary>
        private static Int32 AAApi_SetAttributeSheetDocuments(
                Int32 pDocumentCount,
                IntPtr pProjectIds,
                IntPtr pDocumentIds,
                IntPtr pAttrSheetIds,
                Int32 pActiveDocIdx)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_SetAttributeSheetDocumentsHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_SetAttributeSheetDocuments");
                        _lAAApi_SetAttributeSheetDocumentsHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SetAttributeSheetDocumentsHandler)) as AAApi_SetAttributeSheetDocumentsHandler;
                    }
                    return _lAAApi_SetAttributeSheetDocumentsHandler(pDocumentCount, pProjectIds, pDocumentIds, pAttrSheetIds, pActiveDocIdx);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SetAttributeSheetDocuments");
            }
            return -1;
        }
        
        /// <summary>
        /// Writes the folder path of a project id, joined with pSeparator, into a 260-character
        /// buffer. Callers pass the platform directory separator and store the result as the
        /// document's displayed folder. pStrBuffer is null when the module is missing or the call
        /// throws.
        /// </summary>
        private static bool AAApi_GetProjectNamePath(
                Int32 pProjectId,
                bool pUseDesc,
                char pSeparator,
                out string pStrBuffer)
        {
            pStrBuffer = null;
            IntPtr sPointer = IntPtr.Zero;
            try
            {

                if (LoadDlldmscliHandle())
                {

                    if (_lAAApi_GetProjectNamePathHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetProjectNamePath");
                        _lAAApi_GetProjectNamePathHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetProjectNamePathHandler)) as AAApi_GetProjectNamePathHandler;
                    }
                    sPointer = Marshal.AllocHGlobal(520);
                    bool ret = _lAAApi_GetProjectNamePathHandler(pProjectId, pUseDesc, pSeparator, sPointer, 260);

                    pStrBuffer = Marshal.PtrToStringAuto(sPointer);

                    return ret;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetProjectNamePath");
            }
            finally
            {
                if (sPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(sPointer);
            }

            return false;
        }

        /// <summary>
        /// Resolves a separator-joined folder path to its project id. OpenFile treats -1 as not
        /// found, and this wrapper also returns -1 on failure.
        /// </summary>
        private static int AAApi_GetProjectIdByNamePath(
            [MarshalAs(UnmanagedType.LPWStr)]
        string pProjectName)
        {
            try
            {

                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetProjectIdByNamePathHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetProjectIdByNamePath");
                        _lAAApi_GetProjectIdByNamePathHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetProjectIdByNamePathHandler)) as AAApi_GetProjectIdByNamePathHandler;
                    }
                    return _lAAApi_GetProjectIdByNamePathHandler(pProjectName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetProjectIdByNamePath");
            }
            return -1;
        }

        private static int AAApi_GetDocGuidsFromFileName(
        out IntPtr fileGuids,
        out int nbGuids,
        string pFileName)
        {
            fileGuids = IntPtr.Zero;
            nbGuids = 0;

            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDocGuidsFromFileName == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDocGuidsFromFileName");
                        _lAAApi_GetDocGuidsFromFileName = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDocGuidsFromFileNameHandler)) as AAApi_GetDocGuidsFromFileNameHandler;
                    }
                    return _lAAApi_GetDocGuidsFromFileName(out fileGuids, out nbGuids, pFileName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetProjectIdByNamePath");
            }
            return -1;
        }

        /// <summary>
        /// Runs a name search in one folder, and the callers then read the first match with
        /// AAApi_GetDocumentId(0). The return value is used as a match count, with OpenFile
        /// requiring more than 0 and AttemptReAttach exactly 1, and this wrapper returns -1 on
        /// failure.
        /// </summary>
        private static Int32 AAApi_SelectDocumentsByNameProp(int pProjectId, string pStrFileName, string pStrName, string pStrDesc, string pStrVersion)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_SelectDocumentsByNamePropHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_SelectDocumentsByNameProp");
                        _lAAApi_SelectDocumentsByNamePropHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SelectDocumentsByNamePropHandler)) as AAApi_SelectDocumentsByNamePropHandler;
                    }
                    return _lAAApi_SelectDocumentsByNamePropHandler(pProjectId, pStrFileName, pStrName, pStrDesc, pStrVersion);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SelectDocumentsByNameProp");
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 on failure. Callers check for 0 or for a positive id rather than for -1.
        /// </summary>
        private static Int32 AAApi_GetDocumentId(Int32 pIndex)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDocumentIdHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDocumentId");
                        _lAAApi_GetDocumentIdHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDocumentIdHandler)) as AAApi_GetDocumentIdHandler;
                    }
                    return _lAAApi_GetDocumentIdHandler(pIndex);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDocumentId");
            }
            return -1;
        }

        /// <summary>
        /// CheckIn chooses this when the local copy counts as changed, and FreeDocumentLeaveCopy
        /// when it does not.
        /// </summary>
        private static bool AAApi_CheckInDocumentLeaveCopy(
            Int32 pProjectId,
            Int32 pDocumentId)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_CheckInDocumentLeaveCopyHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_CheckInDocumentLeaveCopy");
                        _lAAApi_CheckInDocumentLeaveCopyHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_CheckInDocumentLeaveCopyHandler)) as AAApi_CheckInDocumentLeaveCopyHandler;
                    }
                    return _lAAApi_CheckInDocumentLeaveCopyHandler(pProjectId, pDocumentId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_CheckInDocumentLeaveCopy");
            }
            return false;
        }

        /// <summary>
        /// UndoCheckOut calls this with user id 0 when the local file was modified, and then
        /// fetches a fresh copy.
        /// </summary>
        private static bool AAApi_FreeDocument(
            Int32 pProjectId,
		    Int32 pDocumentId,
		    Int32 pUserId)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_FreeDocumentHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_FreeDocument");
                        _lAAApi_FreeDocumentHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_FreeDocumentHandler)) as AAApi_FreeDocumentHandler;
                    }
                    return _lAAApi_FreeDocumentHandler(pProjectId, pDocumentId, pUserId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_FreeDocument");
            }
            return false;
        }

        /// <summary>
        /// CheckIn, UndoCheckOut and ForceUndoCheckOut call this with user id 0, and on success
        /// they set the document's state to none.
        /// </summary>
        private static bool AAApi_FreeDocumentLeaveCopy(
            Int32 pProjectId,
		    Int32 pDocumentId,
		    Int32 pUserId)
        {
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_FreeDocumentLeaveCopyHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_FreeDocumentLeaveCopy");
                        _lAAApi_FreeDocumentLeaveCopyHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_FreeDocumentLeaveCopyHandler)) as AAApi_FreeDocumentLeaveCopyHandler;
                    }
                    return _lAAApi_FreeDocumentLeaveCopyHandler(pProjectId, pDocumentId, pUserId);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_FreeDocumentLeaveCopy");
            }
            return false;
        }

        /// <summary>
        /// Both outputs are zeroed first, so a load failure or an exception leaves pLocallyModified
        /// false.
        /// </summary>
        private static bool AAApi_IsLocalCopyUpToDate(
            String pFileName, 
            String pMimeType, 
            String pLocalRevision,
            String pServerRevision, 
            out Int32 pResult,
            out Boolean pLocallyModified)
        {
            pResult = 0;
            pLocallyModified = false;

            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_IsLocalCopyUpToDateHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_IsLocalCopyUpToDate");
                        _lAAApi_IsLocalCopyUpToDateHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_IsLocalCopyUpToDateHandler)) as AAApi_IsLocalCopyUpToDateHandler;
                    }
                    return _lAAApi_IsLocalCopyUpToDateHandler(pFileName, pMimeType, pLocalRevision, pServerRevision, out pResult, out pLocallyModified);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_IsLocalCopyUpToDate");
            }
            return false;
        }

        private static bool AAApi_ChklSetGetDocGuidFromFileName(String pFileName, out IntPtr pDocGuid)
        {
            pDocGuid = IntPtr.Zero;
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_ChklSetGetDocGuidFromFileNameHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_ChklSetGetDocGuidFromFileName");
                        _lAAApi_ChklSetGetDocGuidFromFileNameHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_ChklSetGetDocGuidFromFileNameHandler)) as AAApi_ChklSetGetDocGuidFromFileNameHandler;
                    }
                    return _lAAApi_ChklSetGetDocGuidFromFileNameHandler(pFileName, out pDocGuid);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_ChklSetGetDocGuidFromFileName");
            }
            return false;
        }

        /// <summary>
        /// pFileSize stays 0 on failure, and CheckIn then compares that value with the local file
        /// size.
        /// </summary>
        private static bool AAApi_GetDocumentFileSize64(Int32 pProjectId, Int32 pDocumentId, out ulong pFileSize)
        {
            pFileSize = 0;
            try
            {
                if (LoadDlldmscliHandle())
                {
                    if (_lAAApi_GetDocumentFileSize64Handler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DLL, "aaApi_GetDocumentFileSize64");
                        _lAAApi_GetDocumentFileSize64Handler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetDocumentFileSize64Handler)) as AAApi_GetDocumentFileSize64Handler;
                    }
                    return _lAAApi_GetDocumentFileSize64Handler(pProjectId, pDocumentId, out pFileSize);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetDocumentFileSize64");
            }
            return false;
        }

        /// <summary>
        /// The partner callback treats a result of zero or more as a usable connection. The -1
        /// failure value skips its attach step.
        /// </summary>
        private static int AAApi_SetPartnerConnection(Int32 pDxDataSource)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_SetPartnerConnectionHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_SetPartnerConnection");
                        _lAAApi_SetPartnerConnectionHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SetPartnerConnectionHandler)) as AAApi_SetPartnerConnectionHandler;
                    }
                    return _lAAApi_SetPartnerConnectionHandler(pDxDataSource);
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SetPartnerConnection");
            }

            return -1;
        }

        /// <summary>
        /// SetCallbacks reads this before registering, so a callback that is already set is not
        /// replaced.
        /// </summary>
        private static bool AAApi_IsPartnerCallbackSet()
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_IsPartnerCallbackSetHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_IsPartnerCallbackSet");
                        _lAAApi_IsPartnerCallbackSetHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_IsPartnerCallbackSetHandler)) as AAApi_IsPartnerCallbackSetHandler;
                    }
                    return _lAAApi_IsPartnerCallbackSetHandler();
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_IsPartnerCallbackSet");
            }

            return false;
        }

        /// <summary>
        /// SetCallbacks calls this unconditionally and registers its callback only when it returns
        /// true.
        /// </summary>
        private static bool AAApi_StartPartnerMode()
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_StartPartnerModeHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_StartPartnerMode");
                        _lAAApi_StartPartnerModeHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_StartPartnerModeHandler)) as AAApi_StartPartnerModeHandler;
                    }
                    return _lAAApi_StartPartnerModeHandler();
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_StartPartnerMode");
            }

            return false;
        }

   

        private static Int32 AAApi_GetLastErrorId()
        {
            try
            {
                if (LoadDlldmsgenHandle())
                {
                    if (_lAAApi_GetLastErrorIdHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaAPI_AAApi, "aaApi_GetLastErrorId");
                        _lAAApi_GetLastErrorIdHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_GetLastErrorIdHandler)) as AAApi_GetLastErrorIdHandler;
                    }
                    return _lAAApi_GetLastErrorIdHandler();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_GetLastErrorId");
            }
            return -1;
        }


        /// <summary>
        /// Called after the callback is registered, and again on every IsDMSDocument call.
        /// </summary>
        private static bool AAApi_CallPartnerStartUp()
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_CallPartnerStartUpHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_CallPartnerStartUp");
                        _lAAApi_CallPartnerStartUpHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_CallPartnerStartUpHandler)) as AAApi_CallPartnerStartUpHandler;
                    }
                    return _lAAApi_CallPartnerStartUpHandler();
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_StartPartnerMode");
            }

            return false;
        }
        /// <summary>
        /// Stores the delegate in the static field before handing it to native code, so the
        /// delegate stays referenced while the class is loaded. It returns null on failure.
        /// </summary>
        private static HandlerPartnerCallBack AAApi_SetPartnerCallback(HandlerPartnerCallBack pPartnerCallback)
        {
            try
            {
                if (LoadDlldmawinHandle())
                {
                    if (_lAAApi_SetPartnerCallbackHandler == null)
                    {
                        IntPtr ptr = Kernel32.GetProcAddress(aaApi_DML, "aaApi_SetPartnerCallback");
                        _lAAApi_SetPartnerCallbackHandler = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AAApi_SetPartnerCallbackHandler)) as AAApi_SetPartnerCallbackHandler;
                    }
                    _lHandlerPartnerCallBackHandler = pPartnerCallback;
                    return _lAAApi_SetPartnerCallbackHandler(pPartnerCallback);
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error loading aaApi_SetPartnerCallback");
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Only resets per-instance state. No library is loaded until Initialize or one of the
        /// static helpers runs.
        /// </summary>
        public DMSProjectWise()
        {
            mProjectWisePath = IntPtr.Zero;
            mInitialize = false;
            mHasUserCreds = false;
            mProjectWiseSite = null;
            mProjectWiseUserName = null;
            mProjectWisePassword = null;
            mProjectWiseUserRegesitry = null;
            mRanOnLogin = false;
            mProLoginThread = null;
            mProSubConnections = new List<IntPtr>();
        }

        /// <summary>
        /// Static, so it can run before any instance exists. It fills loadedPath from the registry
        /// if needed, initializes the API once, and returns the full names of all data sources
        /// sorted alphabetically. FindRegistery may throw when another version's folder is already
        /// set. Names that come back null or empty, and entries that throw, are skipped, and a
        /// failed initialization gives an empty array.
        /// </summary>
        public static string[] GetDataSources(ADMSItem.DMSType pDMSType)
        {
			
            List<string> lStrList = new List<string>();

            if (loadedPath == null)
            {
                FindRegistery(pDMSType);
            }

            if (!mAAApiLoaded)
            {
                // Uses the same module value 128 as Initialize, and the result is kept in
                // mAAApiLoaded so the next call skips this step.
                mAAApiLoaded = AAApi_Initialize(128);
            }


            if (mAAApiLoaded)
            {
                int pCount = AAApi_SelectDatasources();

                for (int i = 0; i < pCount; i++)
                {
                    try
                    {
                        string data = AAApi_GetDatasourceFullName(i);
                        if (!string.IsNullOrEmpty(data))
                            lStrList.Add(data);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }

            lStrList.Sort();
            return lStrList.ToArray();
        }

        /// <summary>
        /// Frees each loaded module under mDLLLoadLock and then clears loadedPath and the loaded
        /// type, so a later FindRegistery or Initialize can choose a folder again. It does nothing
        /// when loadedPath is null.
        /// </summary>
        private void FreeAAApi()
        {
            try
            {
                if (loadedPath != null)
                {
                    lock (mDLLLoadLock)
                    {
                        if (aaApi_DLL != IntPtr.Zero)
                        {
                            Kernel32.FreeLibrary(aaApi_DLL);
                            aaApi_DLL = IntPtr.Zero;
                        }
					    if (aaApi_DML != IntPtr.Zero)
					    {
						    Kernel32.FreeLibrary(aaApi_DML);
						    aaApi_DML = IntPtr.Zero;
					    }
					    if (aaAPI_AAApi != IntPtr.Zero)
					    {
						    Kernel32.FreeLibrary(aaAPI_AAApi);
						    aaAPI_AAApi = IntPtr.Zero;
					    }
                        if (aaAPI_Gen != IntPtr.Zero)
                        {
                            Kernel32.FreeLibrary(aaAPI_Gen);
                            aaAPI_Gen = IntPtr.Zero;
                        }
                        mLoadedPathDMSType = ADMSItem.DMSType.None;
                        loadedPath = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error freeing dlls");
            }
        }
        
        /// <summary>
        /// Scans the registry for the two version subkeys handled here, "08.11" and "08.09". It
        /// returns a type for each one whose bin folder holds dmscli.dll, or whose Path value is
        /// missing or empty. Subkeys are sorted first, so 08.09 is reported before 08.11. Any
        /// exception ends the scan and returns the types found so far.
        /// </summary>
        public static List<ADMSItem.DMSType> DMSTypeExists()
        {
            string path = null;
            List<string> regKeys = new List<string>();
            List<ADMSItem.DMSType> pList = new List<ADMSItem.DMSType>();
            try
            {

                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Bentley\ProjectWise");
                if (key != null)
                {
                    List<string> subkeys = new List<string>(key.GetSubKeyNames());
                    subkeys.Sort();

                    foreach (string subkey in subkeys)
                    {
                    string a;
					if ((a = subkey) != null)
					{
						// Only these two exact names are kept, and any other version key is
						// ignored.
						if (a == "08.11" || a == "08.09")
						{
							regKeys.Add(subkey);
						}
					}
                    }
					
					foreach(string subkey in regKeys)
					{
						if(subkey != null)
						{
							RegistryKey k = key.OpenSubKey(subkey);
							path = k.GetValue("Path") as string;
							if (path != null)
							{
								path = Path.Combine(path, "bin");
							}
							k.Close();
						}

						string a;
						// A missing path passes this test too, so a key without a Path value still
						// reports its type.
						if ((string.IsNullOrEmpty(path) || File.Exists(Path.Combine(path, "dmscli.dll"))) && (a = subkey) != null)
						{
							switch (a)
							{
								case "08.11":
									pList.Add(ADMSItem.DMSType.ProjectWiseV8i);
									break;
								case "08.09":
									pList.Add(ADMSItem.DMSType.ProjectWiseV8XM);
									break;
								default:
									continue;
							}
						}
					}
					
                    key.Close();
                }
            }
            catch
            {
            }

            return pList;
        }
        
        /// <summary>
        /// Picks the registry subkey for the requested type: 08.09 for
        /// ADMSItem.DMSType.ProjectWiseV8XM and 08.11 for every other value. It takes that key's
        /// Path value plus "bin". The first folder found becomes loadedPath for the whole process.
        /// If a folder is already set and this one differs, including when this one cannot be read,
        /// it throws the one-version error. Nothing happens if the root key is missing.
        /// </summary>
        private static void FindRegistery(ADMSItem.DMSType pDMSType)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Bentley\ProjectWise");
            if (key != null)
            {
                RegistryKey usekey = null;
				switch(pDMSType)
				{
					case ADMSItem.DMSType.ProjectWiseV8i:
					default:
						usekey = key.OpenSubKey("08.11");
						break;
					case ADMSItem.DMSType.ProjectWiseV8XM:
						usekey = key.OpenSubKey("08.09");
						break;
				}
				
                string path = null;
                if (usekey != null)
                {
                    string regPath = usekey.GetValue("Path") as string;
                    if (regPath != null)
                        path = Path.Combine(regPath, "bin");
                    usekey.Close();
                }
                key.Close();




                // The comparison ignores case. For example, a loaded "C:\A\bin" and a new
                // "c:\a\bin" match and do not throw, while a null path against a set loadedPath
                // never matches.
                if (loadedPath == null && !string.IsNullOrEmpty(path))
                {
                    loadedPath = path;
                    mLoadedPathDMSType = pDMSType;
                }
                else if (loadedPath != null && !loadedPath.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new Exception(Mirilix.Properties.Resources.StrErrOnlyOneProjectWiseVersionCanBeUsed);
                }

                
            }
        }

        /// <summary>
        /// Runs the base setup and picks the install folder as FindRegistery does, but from the
        /// item's type. It sets the error state and throws when the folder differs from one already
        /// loaded or dmscli.dll is absent. Then it initializes the native API once per instance and
        /// starts the background LoginPro thread. The state ends ready when initialization
        /// succeeded and error otherwise, and an exception during initialization is reported rather
        /// than rethrown.
        /// </summary>
        public override void Initialize(ADMSItem pDMSItem)
        {
            base.Initialize(pDMSItem);

            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Bentley\ProjectWise");

            if (key != null)
            {
                RegistryKey usekey = null;
				switch(m_oDMSItem.DMSTypeValue)
				{
					case ADMSItem.DMSType.ProjectWiseV8i:
					default:
						usekey = key.OpenSubKey("08.11");
						break;
					case ADMSItem.DMSType.ProjectWiseV8XM:
						usekey = key.OpenSubKey("08.09");
						break;
				}

                string path = null;
                if (usekey != null)
                {
                    // The Path value is cast and combined directly, and Path.Combine throws
                    // ArgumentNullException when that value is absent.
                    path = Path.Combine((string)usekey.GetValue("Path"), "bin");
                    usekey.Close();
                }

                key.Close();

                if (loadedPath == null && !string.IsNullOrEmpty(path))
                {
                    loadedPath = path;
                    mLoadedPathDMSType = m_oDMSItem.DMSTypeValue;
                }
                else if (loadedPath != null && !loadedPath.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    DMSState = ADMSState.error;
                    throw new Exception(Mirilix.Properties.Resources.StrErrOnlyOneProjectWiseVersionCanBeUsed);//This version of ProjectWise cannot be used, only one version of ProjectWise can be used concurrently between all loaded plugins.
                }
            }
            // The switch throws the V8XM message only for ADMSItem.DMSType.ProjectWiseV8XM. Every
            // other type falls through to the V8i message.
            if (string.IsNullOrEmpty(loadedPath) || !File.Exists(Path.Combine(loadedPath, "dmscli.dll")))
            {	
					switch(m_oDMSItem.DMSTypeValue)
					{
						case ADMSItem.DMSType.ProjectWiseV8XM:
						DMSState = ADMSState.error;
						throw new Exception(Mirilix.Properties.Resources.StrErrProjectWiseV8XMNotFound);//ProjectWise V8XM not found.		
					}
					
					DMSState = ADMSState.error;
					throw new Exception(Mirilix.Properties.Resources.StrErrProjectWiseV8iNotFound);//ProjectWise V8i not found.
            }

            try
            {
                DMSState = ADMSState.initializing;
                if (!mInitialize)
                {
                    mInitialize = AAApi_Initialize(128);

                    if(mInitialize)
                    {
                        mAAApiLoaded = true;
                        // Login joins this thread, so it must be started before any login can
                        // succeed. IsBackground stops it from keeping the process alive.
                        mProLoginThread = new Thread(LoginPro);
                        mProLoginThread.IsBackground = true;
                        mProLoginThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex); //Error Initializing
            }

            if (mInitialize)
            {
                DMSState = ADMSState.ready;
            }
            else
            {
                DMSState = ADMSState.error;
            }
        }

        /// <summary>
        /// Runs on the background thread. It sets the integrated application class name for every
        /// type except V8XM, selects the data sources, and then polls every 100 ms until the host
        /// control has a window handle, because BeginInvoke needs one. SetCallbacks is then queued
        /// to the UI thread and the thread ends. Login's Join therefore returns once SetCallbacks
        /// is queued, not once it has run.
        /// </summary>
        private void LoginPro()
        {
            try
            {
                if (m_oDMSItem.DMSTypeValue != ADMSItem.DMSType.ProjectWiseV8XM)
                {
                    AAApi_SetIntegratedAppClassName(Mirilix.Framework.Redline.Core.Container.Title);
                }

                AAApi_SelectDatasources();

                while (!Redline.ParentControl.IsHandleCreated)
                {
                    Thread.Sleep(100);
                }

                Redline.ParentControl.BeginInvoke(new Handler(SetCallbacks));
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Registers APIPartnerCallBack and calls the partner start-up only when no callback was
        /// set yet and partner mode started. StartPartnerMode runs even when a callback already
        /// exists.
        /// </summary>
        private void SetCallbacks()
        {
            bool pCall = AAApi_IsPartnerCallbackSet();
            bool pStart = AAApi_StartPartnerMode();

            if (!pCall)
            {
                if (pStart)
                {
                    AAApi_SetPartnerCallback(APIPartnerCallBack);
                    AAApi_CallPartnerStartUp();

                }
            }
        }

        /// <summary>
        /// Exceptions are swallowed so that shutdown continues.
        /// </summary>
        public override void Uninitialize()
        {
            try
            {
                if (mInitialize)
                {
                    AAApi_Uninitialize();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reactivates the main data source and reports whether the native call returned the same
        /// handle. Many callers ignore the result and call this only for its side effect, making
        /// the main connection active again after the partner callback may have switched it. Before
        /// login it returns false without any native call.
        /// </summary>
        private bool ConnectionHandleValid()
        {
            if(mProjectWisePath != IntPtr.Zero)
            {
                bool pValid = AAApi_ActivateDatasourceByHandle(mProjectWisePath) == mProjectWisePath;
                return pValid;
            }
            return false;
        }

        /// <summary>
        /// Holds the data source name from the last login or partner callback, and null before
        /// either has happened.
        /// </summary>
        public override string SourcePath
        {
            get
            {
                return mProjectWiseSite;
            }
        }

        /// <summary>
        /// Takes the site, user name and password from the configured item. When not yet logged in,
        /// it stores them, sets mHasUserCreds and runs the full login. When already logged in, it
        /// only reactivates the main connection and returns true whether or not that worked.
        /// </summary>
        public override bool Login()
        {
            string pSite = m_oDMSItem.Site;
            string pUserName = m_oDMSItem.LoginName;
            string pPassword = m_oDMSItem.Password;

            if (DMSState != ADMSState.loggedIn)
            {
                mProjectWiseSite = pSite;
                mProjectWiseUserName = pUserName;
                mProjectWisePassword = pPassword;
                mHasUserCreds = (!string.IsNullOrEmpty(mProjectWisePassword)) && (!string.IsNullOrEmpty(mProjectWiseUserName)) && (!string.IsNullOrEmpty(mProjectWiseSite));
                return Login(mProjectWiseSite, mProjectWiseUserName, mProjectWisePassword, mProjectWiseUserRegesitry);
            }
            else
            {
                ConnectionHandleValid();
            }

            return true;
        }

        /// <summary>
        /// Reinitializes after a start or error state, waits up to 30 seconds for the LoginPro
        /// thread, and returns at once if a login has already happened. Otherwise it shows the
        /// login dialog. A return of 1 counts as success: it reads setting 139, sets the logged-in
        /// state and records the active data source handle. Any other return leaves the state
        /// unchanged and gives false.
        /// </summary>
        private bool Login(string pSite, string pUserName, string pPassword, string pUserRegestery)
        {
            if (DMSState == ADMSState.start || DMSState == ADMSState.error)
            {
                if (!mInitialize)
                {
                    Initialize();
                }
            }

            // Join returns immediately if the thread has already finished. A null thread means
            // Initialize never reached a successful native initialization.
            if (mProLoginThread == null || !mProLoginThread.Join(30000))
            {
                Redline.DoErrorMessage(Mirilix.Properties.Resources.StrProjectWiseInitializationTimedOut);
                return false;
            }

            if (DMSState == ADMSState.loggedIn)
            {
                return true;
            }

			mProjectWiseSite = pSite;
			mProjectWiseUserName = pUserName;
			mProjectWisePassword = pPassword;

			uint flags = 0;
			// 0x20 is added only when all three credentials are present.
			if (mHasUserCreds)
				flags = flags | 0x00000020;

			// mProjectWiseSite is passed by reference with room for 256 characters, so after the
			// call it holds the data source name the dialog returned.
			Int32 ret = AAApi_LoginDlgExt(Mirilix.Framework.Redline.Core.Container.ParentControl.Handle, null, flags, ref mProjectWiseSite, 256, pUserName, pPassword, pUserRegestery);

			if (ret == 1)
			{
				mRanOnLogin = (AAApi_GetUserNumericSetting(139) == 1);
				DMSState = ADMSState.loggedIn;
				mProjectWisePath = AAApi_GetActiveDatasource();
				return true;
			}

            return false;
        }

        /// <summary>
        /// Logs out of the main handle and then of every secondary connection the partner callback
        /// collected, then clears the list. The result is whether the state ended as logged out.
        /// When secondary connections exist, the state is set to logged out after they are
        /// processed, even if the main logout failed.
        /// </summary>
        protected override bool LogoutInternal()
        {
            if (DMSState == ADMSState.loggedIn)
            {
                if (AAApi_LogoutByHandle(mProjectWisePath))
                {
                    DMSState = ADMSState.loggedOut;
                    mProjectWisePath = IntPtr.Zero;
                }
                if (mProSubConnections.Count > 0)
                {
                    PDFUtil.Report.MsgSilent("ProjectWise: Logging out of Second Connection!");
                    foreach (IntPtr item in mProSubConnections)
                    {
                        AAApi_LogoutByHandle(item);
                    }
                    mProSubConnections.Clear();
                    DMSState = ADMSState.loggedOut;

                }

            }
            return DMSState == ADMSState.loggedOut;
        }
		
		/// <summary>This callback is calls a method in the partner.</summary>
		private int APIPartnerCallBack(AAPARTNERCOMMAND pPartnerCommand)
		{
			// Handles a native request to open a document in the host. It reads the request's
			// document item, switches to that item's connection, builds or finds the matching DMS
			// document, attaches it to an open document, the Sets tab or a newly opened document,
			// and then restores the previous connection. Exceptions are reported, and the native
			// caller gets 0 for every outcome.
			try
			{
				Document oDoc = null;
				lock (mOpenDocLock)
				{
					// Only command id 1 with at least one parameter is handled, and anything else
					// returns 0 at once.
					if (pPartnerCommand.iCommandId != 1 || pPartnerCommand.iCmdParamCount <= 0)
					{
						return 0;
					}
					if (pPartnerCommand.oCmdParam == IntPtr.Zero)
					{
						PDFUtil.Report.Err("No DocItem Found!");
					}
					// oCmdParam points to a pointer, so it is dereferenced once before the
					// structure is read.
					IntPtr pDocItem = Marshal.ReadIntPtr(pPartnerCommand.oCmdParam);
					AAOPENDOCITEM pOpenDocItem = (AAOPENDOCITEM)Marshal.PtrToStructure(pDocItem, typeof(AAOPENDOCITEM));

					IntPtr pDataSource = AAApi_GetActiveDatasource();

					// The active connection is remembered so that it can be restored after the
					// attach step if the callback used another one.
					IntPtr oldDatasource = pDataSource;
					// A negative index skips the whole attach block, but the restore step below
					// still runs.
					int idx = AAApi_SetPartnerConnection(pOpenDocItem.iIdxDatasource);
					if (idx >= 0)
					{
                        Thread.BeginCriticalRegion();

                        // ConnectionHandleValid runs before the active handle is read back, so
                        // pDataSource is whatever connection is active after the main one has been
                        // reactivated.
                        ConnectionHandleValid();
                        pDataSource = AAApi_GetActiveDatasource();

						string pPath;
						AAApi_GetDatasourceNameByHandle(pDataSource, out pPath);

						string pDocPath;
						AAApi_GetProjectNamePath(pOpenDocItem.iProjectId, false, System.IO.Path.DirectorySeparatorChar, out pDocPath);

						// An existing entry for the same file name means the document is already
						// known, so it is only activated.
						ADMSDocument pDMSDoc = Redline.Documents.GetDMSDocument(pOpenDocItem.sFileName);

						if (pDMSDoc == null)
						{
							pDMSDoc = new DMSProjectWiseDocument(this, (pOpenDocItem.iCheckedOut != 0) ? ADMSCheckoutState.toMe : ADMSCheckoutState.none, pOpenDocItem.iProjectId, pOpenDocItem.iDocumentId, pDocPath,
								pOpenDocItem.sFileName, false);
							// A non-zero handle that differs from the previous one means the
							// document came through another data source, so it is listed for
							// logout, without duplicates. Only when the connection is the same and
							// no site is known yet does the callback adopt the connection's name
							// as the site and mark the state logged in.
							if (oldDatasource != IntPtr.Zero && pDataSource != IntPtr.Zero && oldDatasource != pDataSource)
							{
								if (!mProSubConnections.Contains(pDataSource))
								{
									mProSubConnections.Add(pDataSource);
								}
							}
							else if (string.IsNullOrEmpty(mProjectWiseSite))
							{
								mProjectWiseSite = pPath;
								DMSState = ADMSState.loggedIn;
							}
							// There are three ways to attach. An open Document for the local file
							// receives the new DMS document, after any different one it held is
							// closed. A .bex file goes to the Sets tab, which is shown on the left
							// if hidden. Anything else is opened as a new document.
							oDoc = Redline.Documents[pDMSDoc.LocalFileName];
							if (oDoc != null)
							{
								if (oDoc.DMSDocument != null && pDMSDoc != oDoc.DMSDocument)
								{
									oDoc.DMSDocument.Closed();
								}
								oDoc.SetDMSDocument(pDMSDoc);
							}
							else if (pDMSDoc != null && string.Compare(Path.GetExtension(pDMSDoc.LocalFileName), ".bex", StringComparison.OrdinalIgnoreCase) == 0)
							{
								DockTabPageSet setDoc = Redline.DockTabs["Sets"] as DockTabPageSet;
								if (setDoc != null)
								{
									setDoc.PageSetOpen(pDMSDoc.LocalFileName, pDMSDoc);
									if (!setDoc.IsShown)
									{
										setDoc.ShowTab(DockSideEnu.Left, true);
									}
								}
							}
							else
							{
                                Documents.DocumentOpenResultEnu dore;

								oDoc = Redline.Documents.Open(pDMSDoc.LocalFileName, false, out dore, false, pDMSDoc);
							}
						}
						else
						{
							Redline.ActivateDocument(pDMSDoc.Document);
						}
                        
                        Thread.EndCriticalRegion();
					}
					// Restores the previous connection when it was known and differs from the one
					// used. Otherwise the state becomes logged in.
					if (oldDatasource != IntPtr.Zero && oldDatasource != pDataSource)
					{
						AAApi_ActivateDatasourceByHandle(oldDatasource);
					}
					else
					{
						DMSState = ADMSState.loggedIn;
					}
				}
				// Runs outside the lock. It refreshes the checkout state of the attached document
				// and then redraws.
				if (oDoc != null && oDoc.DMSDocument != null)
				{
					oDoc.DMSDocument.IsCheckedOut(true);
				}
				Redline.RefreshDisplay();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return 0;
		}

        /// <summary>
        /// Normalizes the initial folder, logs in, shows the open dialog filtered by application,
        /// and fetches each chosen document into a local file, building one DMS document per
        /// successful fetch. A failed login returns Retry, and a start folder without a separator
        /// returns Cancel.
        /// </summary>
        protected override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList)
        {
            pDMSDocumentList = null;
            try
            {
                if (!string.IsNullOrEmpty(pInitialDirectory))
                {
                    // The prefix test uses the default culture-sensitive StartsWith and then drops
                    // three characters. The first path segment, the data source, is removed as
                    // well. For example, "ds\Proj\Sub" becomes "Proj\Sub".
                    if (pInitialDirectory.StartsWith(PREFIX_PROJECTWISE))
                    {
                        pInitialDirectory = pInitialDirectory.Substring(3);
                    }

                    int index = pInitialDirectory.IndexOf(Path.DirectorySeparatorChar);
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
                // 0x8204 is the base flag set, and 0x400 is added when only one document may be
                // chosen.
                uint flags = 0x00008204;
                if (!pMultiSelect)
                {
                    flags |= 0x00000400;
                }

                Int32 pProjectFolderId = 0;
                if (!string.IsNullOrEmpty(pInitialDirectory))
                {
                    // Stays 0 without an initial folder. A -1 from a failed lookup is passed on to
                    // the dialog unchanged.
                    pProjectFolderId = AAApi_GetProjectIdByNamePath(pInitialDirectory);
                }

                AAOPENDLGBUTTON open = null;

                // The button is added only when the setting read at login was not 1.
                if (!mRanOnLogin)
                {
                    open = new AAOPENDLGBUTTON();
                    open.lpctstrButtonText = Mirilix.Properties.Resources.StrOpenFromDisk;
                    open.uiCommandId = 3;
                }
                IntPtr InvoId = Mirilix.Framework.Redline.Core.Container.ParentControl.Handle;

                Int32[] pprojectIds, pdocIds, pSets;

                Int32 pCount = 0;

                // set filter
                Int32 FilterId = 0;
                DMSFileFilterType itype = pDMSFileFilter;
                // Only the PDF and Image filters map to an application id, through the pdf and bmp
                // extensions, and every other filter keeps 0.
                switch (itype)
                {
                    case DMSFileFilterType.PDF:
                        FilterId = AAApi_GetFExtensionApplication("pdf");
                        break;
                    case DMSFileFilterType.Image:
                        FilterId = AAApi_GetFExtensionApplication("bmp");
                        break;
                    default:
                        break;
                }

                Int32 pRet = AAApi_OpenDocumentsDlg2(InvoId, Mirilix.Properties.Resources.StrOpenDocument, flags, FilterId, pProjectFolderId, out pprojectIds, out pdocIds, out pSets, out pCount, ref pReadOnly, open);
                // Result 1 builds the list, 2 gives Cancel, and 3 or any other value gives Retry,
                // the same result a failed login gives.
                switch (pRet)
                {
                    case 1:
                        pDMSDocumentList = new List<ADMSDocument>();

                        Int32 currentProject = -1;
                        string pFolderPath = null;
                        for (int i = 0; i < pCount; i++)
                        {
                            bool pSetCheck = false;
                            AAApi_IsDocumentCheckedOutToMe(pprojectIds[i], pdocIds[i], out pSetCheck);
                            // The fetch flag is 0 when the document is checked out to this user or
                            // the dialog was left not read-only, and 2 otherwise, and the same
                            // condition gives the new document the toMe state. For example,
                            // read-only with no checkout gives flag 2 and state none.
                            uint getFlags = (uint)(pSetCheck || !pReadOnly ? 0 : 2);

                            string pLocalFilePath;

                            // Documents that fail to fetch are skipped silently, so the list can
                            // hold fewer entries than were chosen, or none at all, while the
                            // result is still OK.
                            if (AAApi_FetchDocumentFromServer(getFlags, pprojectIds[i], pdocIds[i], null, out pLocalFilePath))
                            {
                                // The folder path is looked up only when the project id changes
                                // from the previous document, so consecutive documents from one
                                // folder share one lookup. After a failed lookup currentProject is
                                // not updated, so the next document in that folder tries again.
                                if (pprojectIds[i] != currentProject)
                                {
                                    if (AAApi_GetProjectNamePath(pprojectIds[i], false, Path.DirectorySeparatorChar, out pFolderPath))
                                    {
                                        currentProject = pprojectIds[i];
                                    }
                                }
                                pDMSDocumentList.Add(new DMSProjectWiseDocument(this, (pSetCheck || !pReadOnly ? ADMSCheckoutState.toMe : ADMSCheckoutState.none), pprojectIds[i], pdocIds[i], pFolderPath, pLocalFilePath, false));
                            }
                        }
                        return DialogResult.OK;
                    case 3:
                    default:
                        return DialogResult.Retry;
                    case 2:
                        return DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// Searches the folder of pPWDoc for a document named like the file in pPath. If exactly
        /// one match with a positive id is found, it returns a new document for it with the current
        /// checkout state and pPath as the local file, and otherwise null. SaveAsDlg uses this to
        /// find an existing server document to overwrite.
        /// </summary>
        private DMSProjectWiseDocument AttemptReAttach(DMSProjectWiseDocument pPWDoc, string pPath)
        {
            ConnectionHandleValid();

            int pFolderId = pPWDoc.ProjectId;
            string pDocumentName = Path.GetFileName(pPath);

            int pReturn = AAApi_SelectDocumentsByNameProp(pFolderId, pDocumentName, pDocumentName, null, null);
            // The identical second search runs at most once per process, because mCheckResMan is
            // static and nothing here resets it.
            if (pReturn < 0 && !mCheckResMan)
            {
                mCheckResMan = true;
                pReturn = AAApi_SelectDocumentsByNameProp(pFolderId, pDocumentName, pDocumentName, null, null);
            }
            if (pReturn == 1)
            {
                int pDocId = AAApi_GetDocumentId(0);
                if (pDocId > 0)
                {
                    string pFolderPath;
                    AAApi_GetProjectNamePath(pFolderId, false, Path.DirectorySeparatorChar, out pFolderPath);
                    bool pIsCheckout;

                    AAApi_IsDocumentCheckedOutToMe(pFolderId, pDocId, out pIsCheckout);


                    return new DMSProjectWiseDocument(this, (pIsCheckout ? ADMSCheckoutState.toMe : ADMSCheckoutState.none), pFolderId, pDocId, pFolderPath, pPath, false);
                }
            }
            return null;
        }

        /// <summary>
        /// When overwrite prompting applies to a document already held in this system, it first
        /// asks whether to overwrite: Yes checks the target out and returns it, Cancel cancels, and
        /// No falls through. Then it logs in and shows the save dialog preset with the document's
        /// folder and file name. Dialog result 1 builds a new document, 2 gives Cancel, and
        /// anything else gives Retry.
        /// </summary>
        protected override DialogResult SaveAsDlg(Document pDocument, string pNewFileName, bool pPromptOverwrite,
            bool pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument)
        {
            pDMSDocument = null;
            try
            {
                if (pPromptOverwrite && pDocument != null && pDocument.DMSDocument is DMSProjectWiseDocument)
                {
                    DMSProjectWiseDocument pPWDoc = pDocument.DMSDocument as DMSProjectWiseDocument;

                    string containsName = null;

                    // With pUseDocumentNameForOverwrite the current document is the target.
                    // Otherwise the new name is searched for in the same folder, and no match
                    // skips the question.
                    if (pUseDocumentNameForOverwrite)
                    {
                        containsName = pDocument.LocalFileName;
                    }
                    else
                    {
                        containsName = pNewFileName;
                        pPWDoc = AttemptReAttach(pPWDoc, containsName);
                    }
                    if (pPWDoc != null)
                    {
                        DialogQuestion drQ = new DialogQuestion();
                        string msg = string.Format(Mirilix.Properties.Resources.StrOverwriteExitingFileQuestion, Path.GetFileName(containsName)).Replace(@"\r\n", "\r\n"); //overwrite existing file
                        drQ.SetupQuestion(Mirilix.Properties.Resources.StrProjectWiseOverwrite, msg, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);

                        DialogResult res = drQ.ShowDialog(Mirilix.Framework.Redline.Core.Container.ParentControl);
                        switch (res)
                        {
                            case DialogResult.No:
                                break;
                            case DialogResult.Yes:
                                // Overwriting a different server document is refused while that
                                // document is open in the host, which is checked by its remote
                                // path.
                                if (!pUseDocumentNameForOverwrite && Redline.Documents[pPWDoc.RemoteFilePath] != null)
                                {
                                    Redline.DoErrorMessage(string.Format(Mirilix.Properties.Resources.StrErrorFileIsCurrentlyOpened, Path.GetFileName(containsName))); //can not overwrite file '{0}' because that file is currently opened
                                    return DialogResult.Cancel;
                                }
                                else if (!CheckOut(pPWDoc, true))
                                {
                                    return DialogResult.Retry;
                                }
                                else
                                {
                                    pDMSDocument = pPWDoc;
                                    return DialogResult.OK;
                                }
                            case DialogResult.Cancel:
                                return DialogResult.Cancel;
                            default:
                                break;
                        }
                    }
                }

                if (!Login())
                {
                    return DialogResult.Retry;
                }

                string pNewFilePath = pNewFileName;

                // lpCheckoutLevel is passed in the document-id position, so after a successful
                // dialog it holds the chosen document id and is used as that id below.
                Int32 lpCheckoutLevel = 0;

                string fileName = Path.GetFileName(pNewFilePath);
                string fileNameNoExt = Path.GetFileNameWithoutExtension(pNewFilePath);
                IntPtr InvoId = Mirilix.Framework.Redline.Core.Container.ParentControl.Handle;

                ADMSDocument pOldDocument = pDocument == null ? null : pDocument.DMSDocument;

                // The dialog starts in the current document's folder when the document belongs
                // here, and with 0 otherwise.
                Int32 folderId = pOldDocument is DMSProjectWiseDocument ? (pOldDocument as DMSProjectWiseDocument).ProjectId : 0;

                int pReturn = AAApi_SaveDocumentDlg2(
                    InvoId, Mirilix.Properties.Resources.StrSaveDocumentAs, 0, ref folderId,
                    ref lpCheckoutLevel, null, fileName, fileNameNoExt, fileName, null, IntPtr.Zero, IntPtr.Zero, ref pNewFilePath);

                switch (pReturn)
                {
                    case 1:
                        string screenPath;
                        AAApi_GetProjectNamePath(folderId, false, Path.DirectorySeparatorChar, out screenPath);

                        bool isCheckOut;
                        AAApi_IsDocumentCheckedOutToMe(folderId, lpCheckoutLevel, out isCheckOut);

                        // This document is created with true as its last argument, whereas the
                        // open paths pass false.
                        pDMSDocument = new DMSProjectWiseDocument(this, isCheckOut ? ADMSCheckoutState.toMe : ADMSCheckoutState.none, folderId, lpCheckoutLevel, screenPath, pNewFilePath, true);
                        return DialogResult.OK;
                    case 3:
                    default:
                        return DialogResult.Retry;
                    case 2:
                        return DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// Resolves pFilePath to a folder id and document id, either from an encoded ".folder,doc"
        /// suffix or by looking up a display path. It then fetches or checks out the file and opens
        /// it in the host. dore starts as FileLocked and changes only when Documents.Open runs, so
        /// every early null return reports FileLocked.
        /// </summary>
        protected override Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore)
        {
            dore = Documents.DocumentOpenResultEnu.FileLocked;
            try
            {
                if (pFilePath.StartsWith(PREFIX_PROJECTWISE, StringComparison.OrdinalIgnoreCase))
                {
                    pFilePath = pFilePath.Substring(3);
                }

                if (!Login())
                {
                    return null;
                }

                int pFolderId = 0;
                int pDocId = 0;
                int number = pFilePath.LastIndexOf(',');
                // The comma form is recognized when the last comma falls within the final 11
                // characters. For example, "dir\plan.pdf.7,42" splits the text after the last dot
                // into "7" and "42", giving folder 7 and document 42. A tail that does not parse
                // returns null.
                if (number != -1 && number > pFilePath.Length - 12)
                {
                    int index = pFilePath.LastIndexOf('.');
                    if (index == -1)
                    {
                        return null;
                    }
                    string[] fileAndDoc = pFilePath.Substring(index + 1).Split(',');
                    if (!int.TryParse(fileAndDoc[0], out pFolderId))
                    {
                        return null;
                    }
                    if (!int.TryParse(fileAndDoc[1], out pDocId))
                    {
                        return null;
                    }
                }
                else
                {
                    // A path containing "//" is treated as URL-style: "&space;" becomes a space,
                    // percent escapes are decoded, and forward slashes become backslashes.
                    if (pFilePath.IndexOf(@"//") > -1)
                    {
                        pFilePath = pFilePath.Replace(@"&space;", @" ");
                        pFilePath = Uri.UnescapeDataString(pFilePath);
                        pFilePath = pFilePath.Replace('/', '\\');
                    }

                    // For example, "\\host:ds\Documents\Proj\Sub\a.pdf" gives docName "a.pdf". The
                    // directory then loses its leading backslashes, everything up to the first
                    // backslash, and "Documents\", leaving "Proj\Sub" for the id lookup.
                    string docName = Path.GetFileName(pFilePath);
                    string Site = Path.GetDirectoryName(pFilePath);

                    if (Site.StartsWith(PREFIX_PROJECTWISE, StringComparison.OrdinalIgnoreCase))
                    {
                        Site = Site.Substring(3);
                    }
                    if (Site.StartsWith("\\\\"))
                    {
                        Site = Site.Substring(2);
                    }
                    else if (Site.StartsWith("\\"))
                    {
                        Site = Site.Substring(1);
                    }

                    int number2 = Site.IndexOf("\\");
                    if (number2 == -1)
                    {
                        return null;
                    }

                    Site = Site.Substring(number2 + 1);

                    if (Site.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                    {
                        Site = Site.Substring(10);
                    }

                    pFolderId = AAApi_GetProjectIdByNamePath(Site);

                    if (pFolderId == -1)
                    {
                        return null;
                    }


                    // A search with no match reports the native last-error message and returns
                    // null, and a match whose first id is 0 also returns null.
                    if (AAApi_SelectDocumentsByNameProp(pFolderId, docName, null, null, null) > 0)
                    {
                        pDocId = AAApi_GetDocumentId(0);

                        if (pDocId == 0)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        string error = GetLastError();
                        PDFUtil.Report.Err(error);
                        return null;
                    }
                }

                // The original path must contain a directory separator even in the comma form, or
                // null is returned.
                int targetIndex = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (targetIndex == -1)
                {
                    return null;
                }

                // From here on pFilePath is only the bare name, which is used in the read-only
                // question.
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);
                bool pisCheckOut = false;


                string pFilePath2 = null;
                // When checkout is requested and fails, the user may open a copy fetched with flag
                // 2 instead. Declining returns null, and a failed fetch shows the native error and
                // then returns null.
                if (pCheckOut)
                {
                    if (!CheckOut(pFolderId, pDocId, null, out pFilePath2, false))
                    {
                        DialogQuestion query = new DialogQuestion();
                        string strMsg = string.Format(Mirilix.Properties.Resources.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                        query.SetupQuestion(Mirilix.Properties.Resources.StrOpenFileReadOnly, strMsg, DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (query.ShowDialog(Mirilix.Framework.Redline.Core.Container.ParentControl) == DialogResult.Yes)
                        {
                            if (!AAApi_FetchDocumentFromServer(2, pFolderId, pDocId, null, out pFilePath2))
                            {
                                AttemptResMan();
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
                        pisCheckOut = true;
                    }
                }
                else
                {
                    // Without checkout the file is fetched with flag 0 if it is already checked
                    // out to this user, and with flag 2 otherwise.
                    AAApi_IsDocumentCheckedOutToMe(pFolderId, pDocId, out pisCheckOut);
                    uint flags = (uint)(pisCheckOut ? 0 : 2);

                    if (!AAApi_FetchDocumentFromServer(flags, pFolderId, pDocId, null, out pFilePath2))
                    {
                        AttemptResMan();
                        return null;
                    }
                }

                string screenPath;
                AAApi_GetProjectNamePath(pFolderId, false, Path.DirectorySeparatorChar, out screenPath);
                return Redline.Documents.Open(pFilePath2, false, out dore, false, new DMSProjectWiseDocument(this, (pisCheckOut) ? ADMSCheckoutState.toMe : ADMSCheckoutState.none, pFolderId, pDocId, screenPath));
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// Uses the same id parsing and fetch logic as OpenFile's comma form, but returns the DMS
        /// document instead of opening it in the host. It accepts only the comma form and logs in
        /// only after parsing succeeds.
        /// </summary>
        protected override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
        {
            try
            {
                if (pFilePath.StartsWith(PREFIX_PROJECTWISE))
                {
                    pFilePath = pFilePath.Substring(3);
                }
                int index = pFilePath.LastIndexOf('.');
                if (index == -1)
                {
                    return null;
                }
                string[] pFile = pFilePath.Substring(index + 1).Split(',');
                Int32 pProjectId;
                if (!int.TryParse(pFile[0], out pProjectId))
                {
                    return null;
                }
                Int32 pDocumentId;
                if (!int.TryParse(pFile[1], out pDocumentId))
                {
                    return null;
                }
                int targetIndex = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (targetIndex == -1)
                {
                    return null;
                }
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);

                if (!Login())
                {
                    return null;
                }

                bool pisCheckOut = false;

                string pFilePath2 = null;
                if (pCheckOut)
                {
                    if (!CheckOut(pProjectId, pDocumentId, null, out pFilePath2, false))
                    {
                        DialogQuestion query = new DialogQuestion();
                        string strMsg = string.Format(Mirilix.Properties.Resources.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                        query.SetupQuestion(Mirilix.Properties.Resources.StrOpenFileReadOnly, strMsg, DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (query.ShowDialog(Mirilix.Framework.Redline.Core.Container.ParentControl) == DialogResult.Yes)
                        {
                            if (!AAApi_FetchDocumentFromServer(2, pProjectId, pDocumentId, null, out pFilePath2))
                            {
                                AttemptResMan();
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
                        pisCheckOut = true;
                    }
                }
                else
                {
                    AAApi_IsDocumentCheckedOutToMe(pProjectId, pDocumentId, out pisCheckOut);

                    uint flags = (uint)(pisCheckOut ? 0 : 2);

                    if (!AAApi_FetchDocumentFromServer(flags, pProjectId, pDocumentId, null, out pFilePath2))
                    {
                        AttemptResMan();
                        return null;
                    }
                }

                string screenPath;
                AAApi_GetProjectNamePath(pProjectId, false, Path.DirectorySeparatorChar, out screenPath);
                return new DMSProjectWiseDocument(this, (pisCheckOut) ? ADMSCheckoutState.toMe : ADMSCheckoutState.none, pProjectId, pDocumentId, screenPath, pFilePath2, false);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        private string GetLastError()
        {
            return AAApi_GetLastErrorMessage();
        }
		private void AttemptResMan()
		{
			AttemptResMan(null);
		}

        /// <summary>
        /// Shows the native last-error message and detail in an error dialog. With a location, the
        /// three parts go on separate lines. Without one, the message and detail are joined
        /// directly and followed by a line break.
        /// </summary>
        private void AttemptResMan(string PLocation)
        {
            if (!string.IsNullOrEmpty(PLocation))
            {
                Redline.DoErrorMessage(AAApi_GetLastErrorMessage() + "\r\n" + AAApi_GetLastErrorDetail() + "\r\n" + PLocation);
            }
            else
            {
                Redline.DoErrorMessage(AAApi_GetLastErrorMessage() + AAApi_GetLastErrorDetail() + "\r\n");
            }
        }

        /// <summary>
        /// Shows the check-in dialog for one document checked out to this user, after reactivating
        /// the main connection and logging in. It returns true once the dialog has been shown,
        /// whatever the dialog returned, and false when the document is not checked out to this
        /// user or login fails.
        /// </summary>
        public bool CheckinDlg(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                ConnectionHandleValid();

                if (pProjectWiseDocument.IsCheckedOut(true) != ADMSCheckoutState.toMe)
                {
                    return false;
                }

                if (!Login())
                {
                    return false;
                }

                bool lpNewVersion = false;

                AADOC_ITEM item = pProjectWiseDocument.DocumentItem();

                IntPtr InvoId = Mirilix.Framework.Redline.Core.Container.ParentControl.Handle;

                AAApi_DocumentCheckInActionDlg2(InvoId, Mirilix.Properties.Resources.StrCheckIn, 0, 0, item, 1, ref lpNewVersion, null, 35);
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Parses the same ".folder,doc" suffix as OpenFileDMSDocument, logs in, and checks the
        /// document out into the default folder. On success it returns a new document already
        /// marked toMe, and any parse, login or checkout failure gives null.
        /// </summary>
        protected override ADMSDocument CheckOut(string pFilePath, bool pSharePointReadonlyFlag = true)
        {
            try
            {

                if (pFilePath.StartsWith(PREFIX_PROJECTWISE))
                {
                    pFilePath = pFilePath.Substring(3);
                }
                int index = pFilePath.LastIndexOf('.');
                if (index == -1)
                {
                    return null;
                }
                string[] pFile = pFilePath.Substring(index + 1).Split(',');
                Int32 pProjectId;
                if (!int.TryParse(pFile[0], out pProjectId))
                {
                    return null;
                }
                Int32 pDocumentId;
                if (!int.TryParse(pFile[1], out pDocumentId))
                {
                    return null;
                }
                int targetIndex = pFilePath.IndexOf(Path.DirectorySeparatorChar);
                if (targetIndex == -1)
                {
                    return null;
                }
                pFilePath = Path.GetFileNameWithoutExtension(pFilePath);

                if (!Login())
                {
                    return null;
                }

              
                string pFilePath2 = null;
                if (!CheckOut(pProjectId, pDocumentId, null, out pFilePath2, false))
                {
                    return null;
                }

                string screenPath;
                AAApi_GetProjectNamePath(pProjectId, false, Path.DirectorySeparatorChar, out screenPath);
                return new DMSProjectWiseDocument(this, ADMSCheckoutState.toMe, pProjectId, pDocumentId, screenPath, pFilePath2, false);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// Checks the document out into the folder of its current local file and, on success,
        /// points the document at the returned file with the toMe state. A document already checked
        /// out to this user counts as success without any native call.
        /// </summary>
        public bool CheckOut(DMSProjectWiseDocument pProjectWiseDocument, bool pShowErrors)
        {
            try
            {
                if (pProjectWiseDocument.IsCheckedOut(true) != ADMSCheckoutState.toMe)
                {
                    bool isGood = false;
                    string fileName;
                    if (isGood = CheckOut(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, Path.GetDirectoryName(pProjectWiseDocument.LocalFileName), out fileName, pShowErrors))
                    {
						pProjectWiseDocument.UpdateLocalFile(fileName, isGood ? ADMSCheckoutState.toMe : ADMSCheckoutState.none);
                    }
                    return isGood;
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
        /// Logs in and then calls the native checkout. On failure the native error is shown only
        /// when pShowErrors is set. pFileName is null unless the native call filled it.
        /// </summary>
        public bool CheckOut(int pProjectId, int pDocumentId, string pWorkingDir, out string pFileName, bool pShowErrors)
        {
            pFileName = null;
            try
            {
                if (!Login())
                {
                    return false;
                }
                if (AAApi_CheckOutDocument(pProjectId, pDocumentId, pWorkingDir, out pFileName))
                {
                    return true;
                }
                else if (pShowErrors)
                {
                    AttemptResMan();
                }
                return false;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Stores the answer on the document only when the query itself succeeded. A failed query
        /// returns false and leaves the stored state unchanged.
        /// </summary>
        public bool IsCheckedOutByMe(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                if (!Login())
                {
                    return false;
                }

                bool pIsCheckout;
                if (AAApi_IsDocumentCheckedOutToMe(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, out pIsCheckout))
                {
                    pProjectWiseDocument.SetCheckedOutState(pIsCheckout ? ADMSCheckoutState.toMe : ADMSCheckoutState.none);
                    return pIsCheckout;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Handles a document checked out to this user. It saves the document first if dirty, and a
        /// failed save aborts. It then decides whether the local copy changed and either checks it
        /// in leaving a copy or releases it leaving a copy. In both cases success sets the state to
        /// none and failure shows the native error.
        /// </summary>
        public bool CheckIn(DMSProjectWiseDocument pProjectWiseDocument, int pProgressId)
        {
            try
            {
                ConnectionHandleValid();

                if (pProjectWiseDocument.IsCheckedOut(true) == ADMSCheckoutState.toMe)
                {
                    if (!Login())
                    {
                        return false;
                    }

                    Document Doc = pProjectWiseDocument.Document;

                    if (Doc != null && Doc.IsDirty)
                    {
                        if (!Doc.Save(PreferenceKeg.DocumentSaveMode, pProgressId))
                        {
                            return false;
                        }
                    }
                    bool isPdf = true;
                    int lResult;
                    // isPdf receives the locally-modified output of this query, and it is false
                    // when the query fails.
                    AAApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out lResult, out isPdf);

                    if (!isPdf)
                    {
                        // When the copy is not reported as modified, the server size is compared
                        // with the local size. lWorkFileSize starts at 1, so a missing local file
                        // differs from any server size other than 1. For example, a server size of
                        // 0 and a local size of 2048 give true and a real check-in, while equal
                        // sizes give a release.
                        UInt64 lLoackFileSize = 0;
                        UInt64 lWorkFileSize = 1;
                        // RDM14381 - Walk around to update files that are the first time saved
                        AAApi_GetDocumentFileSize64(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, out lLoackFileSize);

                        try
                        {
                            if (System.IO.File.Exists(pProjectWiseDocument.LocalFileName))
                            {
                                FileInfo lFileInfo = new FileInfo(pProjectWiseDocument.LocalFileName);
                                lWorkFileSize = (UInt64)lFileInfo.Length;
                            }
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                        isPdf = (lLoackFileSize != lWorkFileSize);
                    }

                    bool retval;
                    if (isPdf)
                    {
                        if (retval = AAApi_CheckInDocumentLeaveCopy(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId))
                        {
                            pProjectWiseDocument.SetCheckedOutState(ADMSCheckoutState.none);
                        }
                        else
                        {
                            AttemptResMan();
                        }
                    }
                    else
                    {
                        if (retval = AAApi_FreeDocumentLeaveCopy(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, 0))
                        {
                            pProjectWiseDocument.SetCheckedOutState(ADMSCheckoutState.none);
                        }
                        else
                        {
                            AttemptResMan();
                        }
                    }
                    return retval;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }
        
        /// <summary>
        /// For a document checked out to this user, saves it if dirty, then calls the server-copy
        /// refresh. A failure shows the native error and returns false. A document not checked out
        /// to this user returns false without any action.
        /// </summary>
        public bool UpdateCheckOut(DMSProjectWiseDocument pProjectWiseDocument, int pProgressId)
        {
            try
            {
                ConnectionHandleValid();

                if (pProjectWiseDocument.IsCheckedOut(true) == ADMSCheckoutState.toMe)
                {

                    if (!Login())
                    {
                        return false;
                    }

                    Document Doc = pProjectWiseDocument.Document;

                    if (Doc != null && Doc.IsDirty)
                    {
                        if (!Doc.Save(PreferenceKeg.DocumentSaveMode, pProgressId))
                        {
                            return false;
                        }
                    }
                    bool retval;

                    if (!(retval = AAApi_RefreshDocumentServerCopy(pProjectWiseDocument.ProjectId,
                                           pProjectWiseDocument.DocumentId)))
                    {
                        AttemptResMan();
                    }

                    return retval;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Undoes a checkout, first asking when the host document is dirty or the local file is
        /// reported modified. An unmodified file is released with its copy kept, and the state is
        /// set from the result, reloading the file when the host copy is dirty. A modified file is
        /// released by the document, freed on the server and fetched again with flag 2, and the
        /// document then points at its local file with state none whatever the outcome.
        /// </summary>
        public bool UndoCheckOut(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                ConnectionHandleValid();

                if (pProjectWiseDocument.IsCheckedOut(true) == ADMSCheckoutState.toMe)
                {

                    if (!Login())
                    {
                        return false;
                    }

                    int UserId;
                    bool locModify;
                    bool tempGood = AAApi_IsLocalCopyUpToDate(pProjectWiseDocument.LocalFileName, "", "", "", out UserId, out locModify);

                    // && binds tighter than ||, so this reads as (document present and dirty) or
                    // locally modified.
                    if (pProjectWiseDocument.Document != null && pProjectWiseDocument.Document.IsDirty || locModify)
                    {
                        DialogQuestion query = new DialogQuestion();
                        string strMsg = string.Format(Mirilix.Properties.Resources.StrFileHasUnsavedChangesContinue, Path.GetFileName(pProjectWiseDocument.RemoteFileName));
                        query.SetupQuestion(Mirilix.Properties.Resources.StrDocumentHasChanged, strMsg, DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (query.ShowDialog(Mirilix.Framework.Redline.Core.Container.ParentControl) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }

                    tempGood = false;
                    if (!locModify)
                    {
                        if (!(tempGood = AAApi_FreeDocumentLeaveCopy(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, 0)))
                        {
                            AttemptResMan();
                        }

                        if (pProjectWiseDocument.Document != null && pProjectWiseDocument.Document.IsDirty)
                            pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, tempGood ? ADMSCheckoutState.none : ADMSCheckoutState.toMe);
                        else
                            pProjectWiseDocument.SetCheckedOutState(tempGood ? ADMSCheckoutState.none : ADMSCheckoutState.toMe);

                        return tempGood;
                    }

                    pProjectWiseDocument.ReleaseLocalFile();
                    string pFileName;
                    try
                    {
                        if (tempGood = AAApi_FreeDocument(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, 0))
                        {
                            tempGood = AAApi_FetchDocumentFromServer(2, pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, null, out pFileName);
                        }
                    }
                    finally
                    {
                        pProjectWiseDocument.UpdateLocalFile(pProjectWiseDocument.LocalFileName, ADMSCheckoutState.none);
                    }

                    if (!tempGood)
                    {
                        AttemptResMan();
                    }

                    return tempGood;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;

        }

        /// <summary>
        /// Asks no questions and saves nothing. It releases the document while keeping the local
        /// copy, and records toMe if that failed or none if it worked.
        /// </summary>
        internal bool ForceUndoCheckOut(DMSProjectWiseDocument _dMSDocument)
        {
            try
            {
                ConnectionHandleValid();

                if (_dMSDocument.IsCheckedOut(true) == ADMSCheckoutState.toMe)
                {
                    if (!Login())
                    {
                        return false;
                    }
                    bool tempGood = false;
                    if (!(tempGood = AAApi_FreeDocumentLeaveCopy(_dMSDocument.ProjectId, _dMSDocument.DocumentId, 0)))
                    {
                        AttemptResMan();
                    }
                    _dMSDocument.UpdateLocalFile(_dMSDocument.LocalFileName, (!tempGood) ? ADMSCheckoutState.toMe : ADMSCheckoutState.none);
                    return tempGood;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Opens the attribute sheet for one document as a modal window, after clearing the sheet's
        /// document set. The results of the three calls are not checked.
        /// </summary>
        public void ShowProperties(DMSProjectWiseDocument pProjectWiseDocument)
        {
            try
            {
                if (!Login())
                {
                    return;
                }
                AAApi_SetAttributeSheetModality(true);
                AAApi_SetAttributeSheetDocuments(0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);
                AAApi_AttributeSheetModifyDocument(pProjectWiseDocument.ProjectId, pProjectWiseDocument.DocumentId, 0);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Reactivates the main connection and calls the partner start-up, and only then looks the
        /// path up among the host's documents.
        /// </summary>
        protected override ADMSDocument IsDMSDocument(string pFilePath)
        {
            ConnectionHandleValid();
            AAApi_CallPartnerStartUp();
            return Redline.Documents.GetDMSDocument(pFilePath);
        }
    }
}
