using System;
using System.Text;
using Mirilix.Brewery;
using Microsoft.Win32;
using System.Threading;

namespace Mirilix.Hydra.Conversion.MimeConversion
{
    sealed class MirilixPrinterSetter
    {
        /// <summary>
        /// One background thread restores the previous default printer when the restore time has
        /// passed.
        /// </summary>
        static private Thread filePrinterDaemonThread = new Thread(new ThreadStart(filePrinterDaemon));
        /// <summary>
        /// True while the product printer is set as the default and the old default has not yet
        /// been restored.
        /// </summary>
        static private bool isSetMiriLixDefault = false;
        /// <summary>
        /// The previous default, as the full registry value. It is null if the lookup failed.
        /// </summary>
        static private string defaultPrinterName = null;
        /// <summary>
        /// Time of the restore. SetMiriLixDefault moves it forward on every call.
        /// </summary>
        static private DateTime restoreTime = new DateTime(0);
        private MirilixPrinterSetter() { }

        /// <summary>
        /// Runs once on first use of the class. It starts the daemon and then writes the spooler
        /// parameters file.
        /// </summary>
        static MirilixPrinterSetter()
        {
            filePrinterDaemonThread.IsBackground = true;
            filePrinterDaemonThread.Name = "MirilixPrinterSetter";
            // Background, so this thread does not keep the process alive at exit.
            filePrinterDaemonThread.Start();
            CoordinateWithPrinterDriver();
        }

        /// <summary>
        /// Writes two lines to the path stored in SpoolPath: the debug level, then a temp-folder
        /// subdirectory name.
        /// </summary>
        static public void CoordinateWithPrinterDriver()
        {
            RegistryKey spoolerKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Mirilix Spooler\Parameters");
            string spoolDir = (string)spoolerKey.GetValue("SpoolPath");
            spoolerKey.Close();

            int level = 0;    // No Debug mode
            // The existing file is overwritten each time this runs.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(spoolDir, false, System.Text.Encoding.ASCII);
            sw.WriteLine(level.ToString());
            sw.WriteLine(System.IO.Path.GetTempPath() + @"MirilixSpooler");
            sw.Close();
        }

        /// <summary>
        /// The old default is captured only on the first call of a batch. Later calls only extend
        /// the deadline, so the product printer is never saved as the "old" default.
        /// </summary>
        static public void SetMiriLixDefault()
        {
            const int retryTime = 15000; // 15 sec .should be big enough for 
            //the worst processing time without hanging

            lock (filePrinterDaemonThread)
            {
                // Guarded so that repeated calls do not replace the saved default.
                if (!isSetMiriLixDefault)
                {
                    defaultPrinterName = SetMiriLixDefaultHelper();
                    isSetMiriLixDefault = true;
                }
                // Each call moves the restore time to 15 s after now. For example, calls at 0 s
                // and 10 s delay the restore until 25 s.
                restoreTime = System.DateTime.Now.AddMilliseconds(retryTime);
                // Wakes the daemon so it sees the flag and the new deadline.
                Monitor.Pulse(filePrinterDaemonThread);
            }

        }


        /// <summary>
        /// Holds the lock except while waiting, so its checks and the restore never overlap with
        /// SetMiriLixDefault.
        /// </summary>
        static private void filePrinterDaemon()
        {
            lock (filePrinterDaemonThread)
            {
                while (true)
                {
                    try
                    {
                        while (!isSetMiriLixDefault)
                        {
                            Monitor.Wait(filePrinterDaemonThread);
                        }

                        // Polls once a second because the deadline can move later while it waits.
                        while (restoreTime > System.DateTime.Now)
                        {
                            Monitor.Wait(filePrinterDaemonThread, 1000);
                        }

                        // The flag is cleared before the restore, so the next SetMiriLixDefault
                        // saves the default again.
                        isSetMiriLixDefault = false;
                        RestoreDefaultPrinterHelper(defaultPrinterName);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Returns the previous "device" value, or null on any failure.
        /// </summary>
        static private string SetMiriLixDefaultHelper()
        {
            try
            {
                string defaultPrinter = null;
                string printerPathName = null;
                Utilities utils = new Utilities();
                RegistryKey oKey =
                   Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows");
                if (oKey == null)
                {
                    return null;
                }
                // Pass 0 looks for the printer. If it is missing, the printer is installed and
                // pass 1 looks again; a second miss returns null.
                for (int i = 0; i < 2; ++i)
                {

                    string[] oKeyNames = oKey.GetValueNames();

                    foreach (string sKeyName in oKeyNames)
                    {
                        if (sKeyName.Equals(utils.Printer.Name))
                        {
                            printerPathName = (string)oKey.GetValue(sKeyName);
                            break;
                        }

                    }

                    if (printerPathName != null)
                    {
                        break;
                    }

                    switch (i)
                    {
                        case 0:
                            utils.Printer.Install();
                            break;
                        default:
                            oKey.Close();
                            return null;
                    }
                }


                oKey.Close();




                oKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows",true);
              

                if (oKey != null)
                {
                    defaultPrinter = (string)oKey.GetValue("device");
                    // The "device" value is written as "name,path".
                    oKey.SetValue("device", utils.Printer.Name + "," + printerPathName);
                    oKey.Close();
                }
                else
                {
                    return null;
                }

                return defaultPrinter;
            }
            catch (System.Exception)
            {
            }

            return null;

        }

        /// <summary>
        /// With a null argument, SetValue fails and the exception is swallowed, so the setting is
        /// left as it is.
        /// </summary>
        static private void RestoreDefaultPrinterHelper(string defaultPrinter)
        {
            try
            {

                RegistryKey oKey =
                   Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows",true);
                if (oKey != null)
                {

                    oKey.SetValue("device", defaultPrinter);
                    oKey.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }

    }
}
