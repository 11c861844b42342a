/*
 * Runs shell verbs on files and folders through ShellExecuteEx, with the folder given to the
 * constructor as the working directory. Properties, Edit, Explore, Find and Print each pass a verb
 * to Execute and return its success flag. Open instead starts the path with Process.Start, without
 * the working folder. On failure it shows the user a message box rather than returning the shell's
 * result.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Properties;

namespace Mirilix.Utilities.Windows
{
    public class ShellExecuteCmd
    {
        public const string OpenFile="open";
        public const string EditFile="edit";
        public const string ExploreFolder="explore";
        public const string FindInFolder="find";
        public const string PrintFile="print";
        public const string FileProperties="properties";

        /// <summary>
        /// Passed as lpDirectory on every Execute call.
        /// </summary>
        private string _WorkingFolder;
        public ShellExecuteCmd(string pWorkingFolder)
        {
            _WorkingFolder = pWorkingFolder;
        }

        public bool Properties(string pPath)
        {
            return Execute("properties", pPath, "");
        }

        public bool Open(IWin32Window pOwner, string pPath, string pParams)
        {
            try
            {
                System.Diagnostics.Process proc =  System.Diagnostics.Process.Start(pPath,pParams);
                return true;
            }
            catch(Exception e)
            {
                // Shows the file name and the exception message, then returns false instead of
                // rethrowing.
                MessageBox.Show(pOwner, Resources.STR_ERROR_COULD_NOT_OPEN + "File: " +System.IO.Path.GetFileName(pPath) +" Reason: " +e.Message , Resources.STR_MIRILIX_RASTER, MessageBoxButtons.OK,MessageBoxIcon.Error);
                return false;
            }
        }

        public bool Edit(string pPath,string pParams)
        {
            bool result =  Execute("edit",pPath, pParams);
            return result;
        }

        public bool Explore(string pFolderPath)
        {
            bool result = Execute("explore", pFolderPath, "");
            return result;

        }

        public bool Find(string pFolderPath)
        {
            bool result = Execute("find", pFolderPath, "");
            return result;
        }

        public bool Print(string pPath,string pParams)
        {
            bool result = Execute("print", pPath,pParams);
            return result;
        }

        public bool Execute(string pVerb,string pPath, string pParams)
        {
            Mirilix.Core.Utilities.Interop.Shell32.SHELLEXECUTEINFO info = new Mirilix.Core.Utilities.Interop.Shell32.SHELLEXECUTEINFO();
            // ShellExecuteEx reads cbSize to check the structure it was handed, so it must be the
            // marshalled size.
            info.cbSize = Marshal.SizeOf(info);
            info.lpVerb = pVerb;
            info.fMask = 0x0C; //SEE_MASK_INVOKEIDLIST
            info.nShow = 1; //SW_SHOWNORMAL
            info.lpFile = pPath;
            info.lpDirectory = _WorkingFolder;
            info.lpParameters = pParams;

            // Only the API's success flag comes back; no error detail is surfaced to the caller.
            bool result = Mirilix.Core.Utilities.Interop.Shell32.ShellExecuteEx(info);
            return result;
            
        }
    }//class
}//namespace
