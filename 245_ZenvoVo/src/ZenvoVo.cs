using System;
using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using System.Threading;

namespace ZenvoVo
{
    class ZenvoVo
    {
        String _sourceFilename = "";
        String _destinationFolder = "";
        bool _deleteOnly = false;

        Log _log = null;


        public void DoUnzip(string[] args)
        {
            // Every exception below is caught and logged, not rethrown; a failure sets a non-zero
            // process exit code.
            try
            {
                // Initialize logger
                _log = new Log();

                // Parse the commnadline
                if (!CheckParseCommandline(args))
                    return;

                // Delete the destination folder
                _log.log("Deleting directory: " + _destinationFolder);
                // DeleteDirectory only logs a failure outside delete-only mode. If old files remain,
                // ExtractToDirectory throws when an entry's file already exists, and that ends up in
                // the catch below.
                DeleteDirectory(_destinationFolder);

                // Delete-only mode stops after deletion and never recreates the folder.
                if( _deleteOnly == true)
                    return;

                // Create the destination folder
                _log.log("Creating directory: " + _destinationFolder);
                // This does nothing when the folder still exists after a failed delete.
                Directory.CreateDirectory(_destinationFolder);
                
                // Extract the files from .zip and place to destination
                _log.log("Attempting to unzip \"" + _sourceFilename + "\" to \"" + _destinationFolder + "\"");
                System.IO.Compression.ZipFile.ExtractToDirectory(_sourceFilename, _destinationFolder);
                _log.log("Done.\r\n");
            }
            catch (Exception e)
            {
                _log.log("Excetion occurred: " + e.Message + "\r\n");
                _log.log("Stack: " + e.StackTrace + "\r\n");
                Environment.ExitCode = 1;
            }

        }

        // Try to delete a folder 
        // This tool is executed in the Legacy Action within 
        // Inno Setup and frequently the directory is still in use. So retry a few times before giving up.
        private void DeleteDirectory(string folderToDelete)
        {

            // This allows at most three attempts, 100 ms apart, for the retried error, so at most
            // about 300 ms of sleeping in total.
            ushort retryCount = 3;
            while (retryCount > 0)
            {
                try
                {
                    // A missing folder counts as success.
                    if (Directory.Exists(folderToDelete))
                    {
                        Directory.Delete(folderToDelete, true);
                    }
                    break;
                }
                catch (Exception e)
                {
                    // Only this HResult is retried. Any other exception, or the last failed retry,
                    // is rethrown in delete-only mode and otherwise logged before ending the loop.
                    if ( e.HResult == -2147024751 )
                    {
                        Thread.Sleep(100);
                        retryCount--;
                        if (retryCount > 0)
                            continue;
                    }
                    if (_deleteOnly)
                        throw;
                    _log.log("Could not delete directory: " + e.Message);
                    break;
                }
            }
        }


        // Read the Legacy Action CLI parameters
        // returns false when CLI parameters insufficient for this tool 
        // (i.e. required to print this help messahe and exit)
        bool CheckParseCommandline(string[] args)
        {
            // Arguments are read left to right. A later /Source or /Destination replaces an
            // earlier one, and an empty value keeps the earlier one.
            foreach (var arg in args)
            {
                // Once /Delete has been seen, all remaining arguments are ignored, including
                // /help.
                if (_deleteOnly == true)
                    break;

                string value = "";
                // The split is at the first colon only, so a drive letter stays in the value:
                // "/Source:C:\a.zip" gives option "/source" and value "C:\a.zip".
                int idx = arg.IndexOf(':');
                // Without a colon the whole argument is the option and the value stays empty.
                if (idx == -1)
                    idx = arg.Length;
                else
                    value = arg.Substring(idx + 1, arg.Length - (idx + 1));

                // Lowercasing makes option names case-insensitive, so "/Source" matches "/source".
                string option = arg.Substring(0, idx).ToLower();
                option = option.Trim();
                value = value.Trim();


                if ((option == "/?") || (option == "/help"))
                {
                    ShowHelp();
                    return false;
                }
                else if (option == "/source")
                {
                    if (string.IsNullOrEmpty(value))
                        continue;

                    _sourceFilename = value;
                }
                else if (option == "/destination")
                {
                    if (string.IsNullOrEmpty(value))
                        continue;

                    _destinationFolder = value;
                }
                else if (option == "/delete")
                {
                    // /Delete discards any earlier /Destination even when its own value is empty,
                    // so "/Destination:X /Delete" fails validation.
                    _destinationFolder = "";
                    if (!string.IsNullOrEmpty(value))
                        _destinationFolder = value;

                    _deleteOnly = true;

                }
                else
                {
                    // Any unrecognised argument, including a bare path, aborts the run.
                    ShowHelp();
                    return false;
                }
            }

            // delete destination folder only is valid
            if (_deleteOnly == true)
            {
                if (string.IsNullOrEmpty(_destinationFolder))
                {
                    ShowHelp("\r\nMust provide the folder to delete");
                    return false;
                }

                return true;
            }
            else
            {
                // Check that we have all required parameters
                if (string.IsNullOrEmpty(_sourceFilename) || string.IsNullOrEmpty(_destinationFolder))
                {
                    ShowHelp("\r\nMust have both Source filename and Destination folder");
                    return false;
                }

                // Only the source is checked here. The destination may be absent, because it is
                // created later.
                if (!File.Exists(_sourceFilename))
                {
                    ShowHelp("\r\nProvide an exiting zip file");
                    return false;
                }
            }

            return true;
        }

        // Show Help
        void ShowHelp(string additionalMessage = null)
        {

            // Help goes through the logger, so it reaches the console only when the log file could
            // not be opened.
            if (!string.IsNullOrEmpty(additionalMessage))
                _log.log(additionalMessage);

            _log.log("");

            string message = "A minimal utility to unzip file provided on commandline\r\n";
            message += "Warning: This utility will delete the contents of the destination folder before unzipping the source\r\n\r\n";
            message += "Command line usage ...\r\n";
            message += "/? or /help             This help\r\n";
            message += "/Source:<filename>      The full path of source zip file to extract from\r\n";
            message += "/Destination:<filename> The full path of destination folder to extract into\r\n";
            message += "/Delete:<filename>      The full path of the folder to delete. All contents will be erased.\r\n";
                message += "        Source+Destination and Delete are mutually exclusive.\r\n";
                message += "        If /Delete is provided, the Source+Destination are ignored and no unzipping will occur\r\n";
            message += "\r\n";
            message += "e.g.";
            message += "ZenvoVo /Source:\"C:\\Temp\\Abcd.zip\"  /Destination:\"C:\\Program Files\\Mirilix Software\\2018\\Revu\\Help\" \r\n";
            _log.log(message);
        }
    }
}
