/*
 * Runs shell verbs (edit, explore, find, print and properties) on a path by filling a
 * SHELLEXECUTEINFO and calling ShellExecuteEx, with the working folder fixed at construction. Open
 * works differently: it goes through Process.Start and reports failure in a message box. The other
 * methods just return the result of ShellExecuteEx.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace Mirilix.Windows
{
	internal class ShellExecuteCmd
	{
		/// <summary>
		/// Declared as a class with sequential layout, so it is passed by reference. The field
		/// order must match the native struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)] 
		private class SHELLEXECUTEINFO
		{
			public int cbSize;
			public int fMask;
			public IntPtr hwnd;
			public string lpVerb;
			public string lpFile;
			public string lpParameters;
			public string lpDirectory;
			public int nShow;
			public IntPtr hInstApp;
			public IntPtr lpIDList;
			public string lpClass;
			public IntPtr hkeyClass;
			public int dwHotKey;
			public IntPtr hIcon;
			public IntPtr hProcess;
			public SHELLEXECUTEINFO()
			{
				cbSize = 0; 
				fMask = 0; 
				hwnd = IntPtr.Zero; 
				lpVerb = null; 
				lpFile = null; 
				lpParameters = null; 
				lpDirectory = null; 
				nShow = 0; 
				hInstApp = IntPtr.Zero; 
				lpIDList = IntPtr.Zero;
				lpClass = null; 
				hkeyClass = IntPtr.Zero; 
				dwHotKey = 0; 
				hIcon = IntPtr.Zero; 
				hProcess = IntPtr.Zero; 
			}
		}

		/// <summary>
		/// Reference values for fMask. Execute sets the raw number rather than naming a member.
		/// </summary>
		internal enum SEEMaskEnum : int
		{
			SEE_MASK_CLASSNAME			= 0x00000001,
			SEE_MASK_CLASSKEY			= 0x00000003,
			SEE_MASK_IDLIST				= 0x00000004,
			SEE_MASK_INVOKEIDLIST		= 0x0000000C,
			SEE_MASK_ICON				= 0x00000010,
			SEE_MASK_HOTKEY				= 0x00000020,
			SEE_MASK_NOCLOSEPROCESS		= 0x00000040,
			SEE_MASK_CONNECTNETDRV		= 0x00000080,
			SEE_MASK_FLAG_DDEWAIT		= 0x00000100,
			SEE_MASK_DOENVSUBST			= 0x00000200,
			SEE_MASK_FLAG_NO_UI			= 0x00000400,
			SEE_MASK_UNICODE			= 0x00004000,
			SEE_MASK_NO_CONSOLE			= 0x00008000,
			SEE_MASK_ASYNCOK			= 0x00100000,
			SEE_MASK_HMONITOR			= 0x00200000,
		}
		public const string OpenFile = "open";
		public const string EditFile = "edit";
		public const string ExploreFolder = "explore";
		public const string FindInFolder = "find";
		public const string PrintFile = "print";
		public const string FileProperties = "properties";

		[DllImport("shell32.dll", EntryPoint="ShellExecuteEx")]
		private static extern bool ShellExecuteEx([In, Out]SHELLEXECUTEINFO execInfo);

		private string WorkingFolder;

		public ShellExecuteCmd(string pWorkingFolder)
		{
			WorkingFolder = pWorkingFolder;
		}

		public bool Properties(string pPath)
		{
			return 	this.Execute(FileProperties, pPath, "");
		}

		public bool Open(IWin32Window pOwner, string pPath, string pParams)
		{
			try
			{
				Process.Start(pPath, pParams);
				return true;
			}
			catch(Exception e)
			{
				MessageBox.Show(pOwner, "Error opening file '" + System.IO.Path.GetFileName(pPath) + "'\r\n" + 
					e.Message, "Error Opening File", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		public bool Edit(string pPath, string pParams)
		{
			return this.Execute(EditFile, pPath, pParams);
		}

		public bool Explore(string pFolderPath)
		{
			return this.Execute(ExploreFolder, pFolderPath, "");
		}

		public bool Find(string pFolderPath)
		{
			return this.Execute(FindInFolder, pFolderPath, "");
		}

		public bool Print(string pPath, string pParams)
		{
			return this.Execute(PrintFile, pPath, pParams);
		}

		public bool Execute(string pVerb, string pPath, string pParams)
		{
			SHELLEXECUTEINFO oSEI = new SHELLEXECUTEINFO();
			// cbSize must hold the marshalled size of the struct before the call, so it is taken
			// from the layout rather than hard-coded.
			oSEI.cbSize = Marshal.SizeOf(oSEI);
			oSEI.lpVerb = pVerb;
			// 0x0000000C is the SEE_MASK_INVOKEIDLIST value from the enum above.
			oSEI.fMask = 0x0000000C;
			oSEI.nShow = 1;
			oSEI.lpFile = pPath;
			// Every verb runs with lpDirectory set to the folder given to the constructor.
			oSEI.lpDirectory = WorkingFolder;
			oSEI.lpParameters = pParams;
			// On failure this returns false and shows nothing. hInstApp and hProcess are not read
			// back.
			return ShellExecuteEx(oSEI);
		}
	}
}
