using System;
using System.Diagnostics;
using System.IO;
using Mirilix.Core.Logger;

namespace Mirilix.Admin.Reader
{
    /// <summary>
    /// Shows a log file of the administrator's logger in the text editor.
    /// </summary>
    internal static class LoggerExtensions
    {
        /// <summary>
        /// Opens pFileName from the folder of the open log, or the open log itself when no name is given; false when
        /// the file does not exist or the editor cannot be started.
        /// </summary>
        public static bool Show(this ILogger pLog, string pFileName)
        {
            try
            {
                string filePath = pLog.OpenLogFilePath;
                if (!String.IsNullOrEmpty(pFileName))
                {
                    filePath = Path.Combine(Path.GetDirectoryName(filePath), pFileName);
                }
                if (!File.Exists(filePath))
                {
                    return false;
                }
                Process.Start("notepad", "\"" + filePath + "\"");
                return true;
            }
            catch (Exception ex)
            {
                pLog.Err("LoggerExtensions.Show", null, ex);
                return false;
            }
        }
    }
}
