/*
 * Connects open PDF documents to a native file-open library and gets each document's permission
 * flags and file key. Create starts the library once and registers a managed callback. Each
 * FileOpen instance opens a native handle and stores itself in a static map keyed by that handle,
 * so the native side can later ask for a document to be closed. Close removes the map entry before
 * it releases the handle, and Destruct shuts the library down.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DradeZa.Util;

namespace DradeZa
{
	internal class FileOpen
	{
		private delegate long CloseFuncHandler(IntPtr pData);

		/// <summary>
		/// Guards Create and Destruct so the library is started or shut down at most once per
		/// cycle.
		/// </summary>
		private static bool m_bInitialized = false;

		/// <summary>
		/// Maps native handles to their FileOpen so the close callback can find the Document; only
		/// successful opens are added.
		/// </summary>
		private static Dictionary<IntPtr, FileOpen> g_oFileOpens;

		/// <summary>
		/// Held in a static field so the delegate stays reachable while native code holds its
		/// function pointer.
		/// </summary>
		private static CloseFuncHandler g_delegCloseFunc;

		private Document m_oDocument;

		private bool m_bSuccess;

		private int m_iFilePerms = 0;

		private byte[] m_baFileKey;

		private IntPtr m_pFileOpen = IntPtr.Zero;

		[DllImport("BBFileOpenLib.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		private static extern int Init(IntPtr pCloseFunc, int pCloseInt, int pReserved, string pLanguageKey, string pLanguageBase, string pForceLanguage);

		[DllImport("BBFileOpenLib.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int Shutdown();

		[DllImport("BBFileOpenLib.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		private static extern int SetDocOpened(string pFileName, out IntPtr pFileOpen);

		[DllImport("BBFileOpenLib.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int GetDocPerms(IntPtr pFileOpen, out int piPermFlags, [Out] byte[] pFileKey, ref int pcbFileKey);

		[DllImport("BBFileOpenLib.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int SetDocActive(IntPtr pFileOpen);

		[DllImport("BBFileOpenLib.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int SetDocClosed(IntPtr pFileOpen);

		public static void Create()
		{
			if (!m_bInitialized)
			{
				m_bInitialized = true;
				// The delegate is stored before its pointer is taken, so the garbage collector
				// cannot reclaim it while the library may call it.
				g_delegCloseFunc = FileOpenCloseFunc;
				Init(Marshal.GetFunctionPointerForDelegate(g_delegCloseFunc), 1, 0, "ENU", "en_us", "en");
				g_oFileOpens = new Dictionary<IntPtr, FileOpen>();
			}
		}

		public static void Destruct()
		{
			try
			{
				if (m_bInitialized)
				{
					m_bInitialized = false;
					// Shutdown runs before the delegate reference is dropped, so the library stops
					// using the callback pointer first.
					Shutdown();
					g_delegCloseFunc = null;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Native callback: finds the FileOpen registered for the handle and asks the container to
		/// close its document, doing nothing when the handle is unknown or the core or container is
		/// missing.
		/// </summary>
		private static long FileOpenCloseFunc(IntPtr pData)
		{
			if (g_oFileOpens.TryGetValue(pData, out FileOpen value) && Mirilix.Framework.Redline.Core != null && Mirilix.Framework.Redline.Core.Container != null)
			{
				Mirilix.Framework.Redline.Core.Container.CloseDocument(value.Document, true);
			}
			return 0L;
		}

		public FileOpen(Document pDocument, string pInfo)
		{
			// Starts the library on first use; later calls do nothing.
			Create();
			m_oDocument = pDocument;
			SetDocOpened(pInfo, out m_pFileOpen);
			byte[] array = new byte[33];
			// The buffer holds 33 bytes but 16 is passed as its size; the native call replaces the
			// size with the actual key length.
			int pcbFileKey = 16;
			int num = GetDocPerms(m_pFileOpen, out m_iFilePerms, array, ref pcbFileKey);
			if (num != 0)
			{
				// On failure the instance is not registered, Key stays null and Success is false.
				PDFUtil.Report.Err("File Open Error: " + num);
				m_bSuccess = false;
				return;
			}
			// Copies only the reported length, so Key has exactly that many bytes.
			m_baFileKey = new byte[pcbFileKey];
			for (int i = 0; i < pcbFileKey; i++)
			{
				m_baFileKey[i] = array[i];
			}
			g_oFileOpens[m_pFileOpen] = this;
			m_bSuccess = true;
		}

		public void Close()
		{
			try
			{
				// The entry is removed first, so a close callback for this handle no longer finds
				// the document; any exception is swallowed and the handle may then stay set.
				if (g_oFileOpens.ContainsKey(m_pFileOpen))
				{
					g_oFileOpens.Remove(m_pFileOpen);
				}
				SetDocClosed(m_pFileOpen);
				m_pFileOpen = IntPtr.Zero;
			}
			catch
			{
			}
		}

		public void Activate()
		{
			try
			{
				SetDocActive(m_pFileOpen);
			}
			catch
			{
			}
		}

		public bool Success => m_bSuccess;

		public Document Document => m_oDocument;

		public int Permissions => m_iFilePerms;

		public byte[] Key => m_baFileKey;
	}
}
