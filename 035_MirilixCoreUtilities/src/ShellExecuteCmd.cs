/*
 * Launches files and folders through the Windows shell. The verb methods (edit, explore, find,
 * print, properties) all go through Execute, which fills a SHELLEXECUTEINFO and calls
 * ShellExecuteEx, using the working folder given to the constructor as the start directory. Open
 * takes a different route: it uses Process.Start and reports a failure in a message box as well as
 * through its return value.
 */
namespace Mirilix.Core.Utilities
{
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities.Interop;
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class ShellExecuteCmd
    {
        public const string EditFile = "edit";
        public const string ExploreFolder = "explore";
        public const string FileProperties = "properties";
        public const string FindInFolder = "find";
        public const string OpenFile = "open";
        public const string PrintFile = "print";
        /// <summary>
        /// Set once by the constructor and sent as lpDirectory on every Execute call; Open does not
        /// use it.
        /// </summary>
        private string WorkingFolder;

        public ShellExecuteCmd(string pWorkingFolder)
        {
            this.WorkingFolder = pWorkingFolder;
        }

        public bool Edit(string pPath, string pParams)
        {
            return this.Execute("edit", pPath, pParams);
        }

        public bool Execute(string pVerb, string pPath, string pParams)
        {
            Shell32.SHELLEXECUTEINFO structure = new Shell32.SHELLEXECUTEINFO();
            // ShellExecuteEx needs cbSize to equal the structure's marshalled size.
            structure.cbSize = Marshal.SizeOf<Shell32.SHELLEXECUTEINFO>(structure);
            structure.lpVerb = pVerb;
            // 12 is the value of SEE_MASK_INVOKEIDLIST in the enum below.
            structure.fMask = 12;
            // nShow is passed on to the launched program; 1 is SW_SHOWNORMAL.
            structure.nShow = 1;
            structure.lpFile = pPath;
            structure.lpDirectory = this.WorkingFolder;
            structure.lpParameters = pParams;
            // Returns the shell call's success flag and shows no error, so callers decide how to
            // report a false result.
            return Shell32.ShellExecuteEx(structure);
        }

        public bool Explore(string pFolderPath)
        {
            return this.Execute("explore", pFolderPath, "");
        }

        public bool Find(string pFolderPath)
        {
            return this.Execute("find", pFolderPath, "");
        }

        public bool Open(IWin32Window pOwner, string pPath, string pParams)
        {
            try
            {
                // Any exception from starting the process is caught below, so Open returns false
                // instead of throwing.
                System.Diagnostics.Process.Start(pPath, pParams);
                return true;
            }
            catch (Exception exception)
            {
                // The message names only the file part of pPath, so C:\Docs\a.pdf shows as
                // 'a.pdf', followed by the exception text on a new line.
                MessageBox.Show(pOwner, CoreLoc.Translated.ErrMsgOpeningFile + " '" + System.IO.Path.GetFileName(pPath) + "'\r\n" + exception.Message, CoreLoc.Translated.ErrMsgOpeningFile, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        public bool Print(string pPath, string pParams)
        {
            return this.Execute("print", pPath, pParams);
        }

        public bool Properties(string pPath)
        {
            return this.Execute("properties", pPath, "");
        }

        internal enum SEEMaskEnum
        {
            SEE_MASK_CLASSKEY = 3,
            SEE_MASK_CLASSNAME = 1,
            SEE_MASK_CONNECTNETDRV = 0x80,
            SEE_MASK_DOENVSUBST = 0x200,
            SEE_MASK_FLAG_DDEWAIT = 0x100,
            SEE_MASK_FLAG_NO_UI = 0x400,
            SEE_MASK_HMONITOR = 0x200000,
            SEE_MASK_HOTKEY = 0x20,
            SEE_MASK_ICON = 0x10,
            SEE_MASK_IDLIST = 4,
            SEE_MASK_INVOKEIDLIST = 12,
            SEE_MASK_NO_CONSOLE = 0x8000,
            SEE_MASK_ASYNCOK = 0x100000,
            SEE_MASK_NOCLOSEPROCESS = 0x40,
            SEE_MASK_UNICODE = 0x4000
        }
    }
}
