/*
 * Connects a native file-open library to the document security framework, with one handler per
 * document on top of shared static state. The static Create runs once per process. It starts the
 * library, registers onClose as its close callback and builds sMap, which maps native document
 * handles to handlers. Initialize sends the document's "INFO" string to the library and gets back
 * a handle, permission bits and a key. It then registers the handler in sMap, so a later native
 * callback can close the matching document in the container. Activate and Close forward the handle
 * to the library, and Close also drops the map entry.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Security;
using DradeZa.Util;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Dependencies
{
	public class SecurityHandlerFileOpen : ISecurityHandler
	{
		public const String KEY_FILE_OPEN_FAILURE = "FileOpen.Failure";

		/// <summary>
		/// The native library calls this with a document handle when that document should be
		/// closed.
		/// </summary>
		private delegate Int64 CloseFuncHandler(IntPtr pData);

		private static bool sCreated = false;
		/// <summary>
		/// Keyed by native document handle. Initialize adds entries, Close removes them and onClose
		/// reads them.
		/// </summary>
		private static Dictionary<IntPtr, SecurityHandlerFileOpen> sMap;

		[DllImport("BBFileOpenLib.dll", EntryPoint = "Init", CharSet = CharSet.Ansi)]
		extern static Int32 Init(
			IntPtr pCloseFuncHandler,
			Int32 pCloseQueue,
			Int32 pRedact,
			String pValidLaunchers,
			String pCurrentLanguage,
			String pOriginalLanguage);

		[DllImport("BBFileOpenLib.dll", EntryPoint = "Shutdown")]
		extern static Int32 Shutdown();

		[DllImport("BBFileOpenLib.dll", EntryPoint = "SetDocOpened", CharSet = CharSet.Ansi)]
		extern static Int32 SetDocOpened(
			String pInfo,
			out IntPtr pDoc);

		[DllImport("BBFileOpenLib.dll", EntryPoint = "GetDocPerms")]
		extern static Int32 GetDocPerms(
			IntPtr pDoc,
			out Int32 pPerms,
			[Out] byte[] pKey,
			ref Int32 pKeyLen);

		[DllImport("BBFileOpenLib.dll", EntryPoint = "SetDocActive")]
		extern static Int32 SetDocActive(
			IntPtr pDoc);

		[DllImport("BBFileOpenLib.dll", EntryPoint = "SetDocClosed")]
		extern static Int32 SetDocClosed(
			IntPtr pDoc);


		public static void Create()
		{
			if (sCreated)
				return;
			sCreated = true;

			// The delegate is kept in sCloseFunc because the native side holds only a raw function
			// pointer, which the garbage collector cannot see. A delegate held only locally could
			// be collected while the library still calls it.
			sCloseFunc = new CloseFuncHandler(onClose);
			Init(Marshal.GetFunctionPointerForDelegate(sCloseFunc), 1, 0, "ENU", "en_us", "en");

			sMap = new Dictionary<IntPtr, SecurityHandlerFileOpen>();
		}

		public static void Destruct()
		{
			try
			{
				if (sCreated)
				{
					// sCreated is cleared before Shutdown so that a later Create runs Init again.
					// The bare catch swallows any failure of the native call.
					sCreated = false;
					Shutdown();
					sCloseFunc = null;
				}
			}
			catch { }
		}

		private static CloseFuncHandler sCloseFunc;

		/// <summary>
		/// Runs on native request and returns 0 whether or not a handler matched. Handles without a
		/// map entry are ignored.
		/// </summary>
		private static Int64 onClose(IntPtr pDoc)
		{
			SecurityHandlerFileOpen docSecurityHandlerFileOpen;
			if (sMap.TryGetValue(pDoc, out docSecurityHandlerFileOpen))
			{
				// sMap may contain entries including which the document was not opened from this program
				// and Redline.Core may be null.
				if (Redline.Core != null && Redline.Core.Container != null)
					Redline.Core.Container.CloseDocument(docSecurityHandlerFileOpen.myDocSecurityManager.Document, true);
			}

			return 0;
		}

		private DocSecurityManager myDocSecurityManager;

		public SecurityHandlerFileOpen(DocSecurityManager pDocSecurityManager)
		{
			// Every construction goes through Create, which returns at once after the first time.
			Create();
			myDocSecurityManager = pDocSecurityManager;
		}

		public void Close()
		{
			try
			{
				// Removing the entry first means a later native close callback for this handle no
				// longer reaches this handler. Any exception here or in the native call is
				// swallowed.
				if (sMap.ContainsKey(myDoc))
					sMap.Remove(myDoc);

				SetDocClosed(myDoc);
				myDoc = (IntPtr)0;
			}
			catch { }
		}

		public void Activate()
		{
			try
			{
				SetDocActive(myDoc);
			}
			catch { }
		}

		private Int32 myPrivileges;
		private Byte[] myKey;
		private IntPtr myDoc;

		public byte[] Key
		{
			get { return myKey; }
		}

		public ISecurityHandler Clone(DocSecurityManager pDocSecurityManager)
		{
			// The clone gets fresh copies of the privileges and key bytes but keeps the same
			// native handle, and it is not added to sMap. It needs a prior successful Initialize,
			// since myKey is null until then.
			SecurityHandlerFileOpen PDocSecurityHandlerFileOpenClone = new SecurityHandlerFileOpen(pDocSecurityManager);

			PDocSecurityHandlerFileOpenClone.myPrivileges = myPrivileges;

			PDocSecurityHandlerFileOpenClone.myKey = (Byte[])myKey.Clone();
			PDocSecurityHandlerFileOpenClone.myDoc = myDoc;

			return PDocSecurityHandlerFileOpenClone;
		}

		public PrivilegesFlags Initialize(out bool pUnlocked)
		{
			String lFileOpenInfo = myDocSecurityManager.GetString("INFO");
			SetDocOpened(lFileOpenInfo, out myDoc);

			// The buffer is larger than the length passed in. lKeyLen goes in as the maximum and
			// comes back as the actual key length. For example, a returned length of 16 copies the
			// first 16 bytes into myKey.
			Byte[] lKey = new Byte[SecurityPolicies.FILE_OPEN_MAX_KEY_LEN + 16 + 1];
			Int32 lKeyLen = SecurityPolicies.FILE_OPEN_MAX_KEY_LEN;

			Int32 lError = GetDocPerms(myDoc, out myPrivileges, lKey, ref lKeyLen);

			// Any nonzero code is logged and raised as an Exception whose message is ExceptionKey.
			if (lError != 0)
			{
				PDFUtil.Report.Err("File Open Error: " + lError.ToString());
				throw new Exception(ExceptionKey);
			}

			myKey = new Byte[lKeyLen];
			for (Int32 i = 0; i < lKeyLen; i++)
				myKey[i] = lKey[i];

			// The handler is registered only after success, so failed opens never enter the map.
			// The indexer replaces any earlier handler for the same handle.
			sMap[myDoc] = this;

			// pUnlocked is always false. The result is the native permission bits cast to
			// PrivilegesFlags.
			pUnlocked = false;
			return Privileges;
		}

		public String Filter
		{
			get { return "FOPN_foweb"; }
		}

		public PrivilegesFlags Privileges
		{
			get { return (PrivilegesFlags)myPrivileges; }
		}

		public bool CanTransform
		{
			get { return true; }
		}

		public EncryptionAlgorithmEnum GetAlgorithmDefault(out Int32? pKeyLength)
		{
			pKeyLength = null;

			return EncryptionAlgorithmEnum.AESV2;
		}

		/// <summary>
		/// The filter and parameter name are ignored, so every stream gets the same algorithm with
		/// no fixed key length.
		/// </summary>
		public EncryptionAlgorithmEnum GetAlgorithmForStream(String pFilter, String pDecodeParameterName, out Int32? pKeyLength)
		{
			pKeyLength = null;

			return EncryptionAlgorithmEnum.AESV2;
		}

		//  Create is not applicable to File Open
		public bool CanCreate
		{
			get { return false; }
		}

		//  Create is not applicable to File Open
		public void Create(ISecurityOptions pOptions)
		{
			throw new NotSupportedException();
		}

		//  All operation for File Open are unrestricted
		public bool PromptForPassword
		{
			get { return false; }
		}

		//  All operation for File Open are unrestricted
		public bool Authenticate(string pPassword)
		{
			throw new NotSupportedException();
		}

		//  Used for universial failure on import/export
		public String ExceptionKey
		{
			get { return KEY_FILE_OPEN_FAILURE; }
		}
	}
}
