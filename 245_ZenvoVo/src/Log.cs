// This is a minimial logger that wil write the application log to %TEMP%\<log folder>\<product name from assemblyinfo>.log

using System;
using System.IO;
using System.Reflection;

namespace ZenvoVo
{

    /// <summary>
    /// Writes messages to a log file in a subfolder of the temp folder, or to the console when the
    /// file could not be set up. Each new instance replaces the previous log file.
    /// </summary>
    public class Log
    {
        private const string LOG_FOLDER_NAME = "Mirilix Software";

        bool _initialized = false;
        StreamWriter _logFile;
        public Log()
        {
            // Setup runs in the constructor, so a new instance is usable at once. Any I/O failure
            // is absorbed there instead of being thrown to the caller.
            init();
        }

        
        private void init()
        {
            // Defaults only used if there's no assmebly info
            string copyright = "Mirilix Inc., Copyright ©  2018";
            string description = "Unzip Utility for Mirilix installation";
            string product = "ZenvoVo";

            try
            {
                // Attempt to read from assembly attributes ....
                Object[] attributes = typeof(ZenvoVo).Assembly.GetCustomAttributes(false);
                for (int index = 0; index < attributes.Length; ++index)
                {
                    // The exact type is compared, so subclasses of these attributes do not match.
                    // A value found here replaces the matching default above.
                    if (attributes[index].GetType() == typeof(AssemblyDescriptionAttribute))
                        description = (attributes[index] as AssemblyDescriptionAttribute).Description;
                    else if (attributes[index].GetType() == typeof(AssemblyCopyrightAttribute))
                        copyright = (attributes[index] as AssemblyCopyrightAttribute).Copyright;
                    else if (attributes[index].GetType() == typeof(AssemblyProductAttribute))
                        product = (attributes[index] as AssemblyProductAttribute).Product;
                }
            }
            catch (Exception)
            {
                // we tried ...
            }

            try
            {
                // GetTempPath returns a path that ends in a separator, so plain concatenation
                // names a subfolder of the temp folder.
                string folderName = Path.GetTempPath() + LOG_FOLDER_NAME;

                if (!System.IO.Directory.Exists(folderName))
                    System.IO.Directory.CreateDirectory(folderName);

                string fileName = Path.Combine(folderName, product + ".log");
                // Deleting the old file first means each run starts a fresh log instead of
                // appending to the last one.
                if (System.IO.File.Exists(fileName))
                    System.IO.File.Delete(fileName);


                _logFile = System.IO.File.CreateText(fileName);
                if (_logFile != null)
                {
                    // AutoFlush writes each line out at once, so the log holds everything written
                    // even if the writer is never disposed.
                    _logFile.AutoFlush = true;
                }

                // This is set before the banner is written, so the banner goes to the file and not
                // to the console.
                _initialized = true;

                log("***************************************************************");
                log(description);
                log(copyright);
                log("***************************************************************");

                log("");
            }
            catch (Exception)
            {
                // After any failure, every later call to log writes to the console.
                _initialized = false;
                _logFile = null;
            }
        }

        public void log(string msg = "")
        {
            if (_initialized && _logFile != null)
            {
                _logFile.WriteLine(msg);
            }
            else
            {
                // This branch is used when setup failed, and it also covers messages logged before
                // the flag was set.
                Console.WriteLine(msg);
            }
        }
    };
}
