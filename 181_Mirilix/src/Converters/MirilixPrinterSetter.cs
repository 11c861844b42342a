/*
 * Makes the product's printer the current user's Windows default for a while, then puts the
 * previous default back a few seconds after the last request. The static constructor starts a
 * background daemon thread and then writes the coordination file that the printer driver reads.
 * SetMiriLixDefault and the daemon share isSetMiriLixDefault, defaultPrinterName and restoreTime
 * under a monitor on the thread object. A request switches the default once, saves the old one and
 * pushes the restore deadline out; the daemon waits for that deadline, restores the saved value
 * and clears the flag.
 */
using System;
using System.Threading;
using System.IO;
using System.Text;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;
using Mirilix.Brewery;
using IBBRegistryKey = Mirilix.Brewery.IBBRegistryKey;
using BBRegistryFactory = Mirilix.Brewery.BBRegistryFactory;

namespace Mirilix.Converters
{
    sealed class MirilixPrinterSetter
    {
        private const string REG_CURRENT_VERSION_WINDOWS = @"Software\Microsoft\Windows NT\CurrentVersion\Windows";
        private const string REG_CURRENT_VERSION_DEVICES = @"Software\Microsoft\Windows NT\CurrentVersion\Devices";
        /// <summary>
        /// Built during type initialization from the brand's product year, before the static
        /// constructor body runs, so CoordinateWithPrinterDriver can already use it.
        /// </summary>
        private static readonly string REG_BB_PRINTER_DRIVER = @"SOFTWARE\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\Printer Driver";
        private MirilixPrinterSetter()
        {
        }

        /// <summary>
        /// This thread object is also the lock and monitor for all the shared fields below.
        /// </summary>
        private static Thread filePrinterDaemonThread = null;

        public static bool isSetMiriLixDefault = false;

        private static string defaultPrinterName;
        /// <summary>
        /// The deadline after which the daemon restores the saved default. Each SetMiriLixDefault
        /// call moves it to five seconds after that call.
        /// </summary>
        private static DateTime restoreTime = new DateTime(0);

        static MirilixPrinterSetter()
        {
            // The daemon starts before the driver file is written. As a background thread it does
            // not keep the process alive.
            filePrinterDaemonThread = new Thread(new ThreadStart(filePrinterDaemon));
            filePrinterDaemonThread.IsBackground = true;

            filePrinterDaemonThread.Name = "FilePrinter.PrintDaemonThread";
            filePrinterDaemonThread.Start();
            CoordinateWithPrinterDriver();
        }

        /// <summary>
        /// Overwrites the file named by the driver key's MicroBrewFile value with two ASCII lines.
        /// The first is a disable count of 0; the second is a Mirilix Software folder under the
        /// user's temp path, ending in a separator.
        /// </summary>
        public static void CoordinateWithPrinterDriver()
        {
            string microBrewFilePath;

            //Open registry key for printer driver
            IBBRegistryKey key = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(REG_BB_PRINTER_DRIVER);

            //Set value for MicroBrewFile
            microBrewFilePath = (string)key.GetValue("MicroBrewFile");
            // The key is closed as soon as the path is read; the file is written after that
            // without it.
            key.Close();

            int disableCount = 0;

            //Create file stream
            StreamWriter sw = new StreamWriter(microBrewFilePath, false, Encoding.ASCII);

            //Tell the printer driver the disable count
            sw.WriteLine(disableCount.ToString());

            //Tell the printer driver the temporary path to save to
            sw.WriteLine(Path.Combine(Path.GetTempPath(), @"Mirilix Software\"));

            //Close the connection
            sw.Close();
        }

        /// <summary>
        /// Only the first call of an active period captures the previous default. Calls made while
        /// the flag is set keep that saved name, because reading Device again would return the
        /// product printer. For example, calls at 0 s and 3 s switch the printer once and restore
        /// it at about 8 s.
        /// </summary>
        public static void SetMiriLixDefault()
        {
            lock (filePrinterDaemonThread)
            {
                if (!isSetMiriLixDefault)
                {
                    defaultPrinterName = SetMiriLixDefaultHelper();
                    isSetMiriLixDefault = true;
                }     
                int PRINTER_NEW_JOB_WAIT_MILLISEC = 5000;
                restoreTime = DateTime.Now.AddMilliseconds(PRINTER_NEW_JOB_WAIT_MILLISEC);
                // Pulse wakes the daemon from whichever Wait it is in, so it rechecks the flag and
                // the new deadline.
                Monitor.Pulse(filePrinterDaemonThread);
            }
        }

        /// <summary>
        /// Holds the lock for its whole life except inside Monitor.Wait, which releases it. So
        /// SetMiriLixDefault can change the shared fields only while the daemon is waiting.
        /// </summary>
        private static void filePrinterDaemon()
        {
            lock (filePrinterDaemonThread)
            {
                while (true)
                {
                    // Any exception is swallowed, so the loop, and with it the daemon, keeps
                    // running.
                    try
                    {
                        while (!isSetMiriLixDefault)
                            Monitor.Wait(filePrinterDaemonThread);
                        // Timed waits of at most one second recheck the deadline even without a
                        // pulse, so the restore happens within about a second after restoreTime
                        // passes.
                        while (restoreTime > DateTime.Now)
                            Monitor.Wait(filePrinterDaemonThread, 1000);
                        
                        RestoreDefaultPrinterHelper(defaultPrinterName);
                        isSetMiriLixDefault = false;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the previous default printer name.
        /// Returns null if there's an error
        /// </summary>
        /// <returns></returns>
        private static string SetMiriLixDefaultHelper()
        {
            try
            {
                //Local variables
                string defaultPrinter = null;
                string printerRunningPort = null;
                Mirilix.Admin.Library.Brewery.BrewUtilities bu = new Mirilix.Admin.Library.Brewery.BrewUtilities();

                //Get the registry key for devices
                IBBRegistryKey regCurrentVersionDevices = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(REG_CURRENT_VERSION_DEVICES);

                //Check we got the key
                if (regCurrentVersionDevices == null) return null;

                //Search the devices registry for our printer
                for (int attempt = 0; attempt < 2; attempt++)
                {
                    // Looks for a Devices value name that exactly matches the product printer's
                    // name, case included. That value's data is kept as the port string.
                    foreach (string valName in regCurrentVersionDevices.GetValueNames())
                    {
                        if (valName.Equals(bu.Printer.Name))
                        {
                            printerRunningPort = (string)regCurrentVersionDevices.GetValue(valName);
                            break;
                        }
                    }

                    if (printerRunningPort != null)
                    {
                        //Found our printer, break out
                        break;
                    }
                    else
                    {
                        //Didn't find our printer, try to install
                        switch (attempt)
                        {
                            // On the first miss the printer is installed, and the loop then scans
                            // the same open key again.
                            case 0:
                                bu.Printer.Install();
                                break;
                            // On the second miss the method gives up, closing the key before it
                            // returns null.
                            case 1:
                                regCurrentVersionDevices.Close();
                                return null;
                        }
                    }
                }

                //Close the registry key
                regCurrentVersionDevices.Close();

                //Get the registry key for Windows
                regCurrentVersionDevices = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(REG_CURRENT_VERSION_WINDOWS, true);

                //Check we got the key
                if (regCurrentVersionDevices != null)
                {
                    //Save the default printer name for reset
                    defaultPrinter = (string)regCurrentVersionDevices.GetValue("Device");

                    //Set the value for default printer
                    regCurrentVersionDevices.SetValue("Device", bu.Printer.Name + "," + printerRunningPort);
                    // The old Device string was read before SetValue replaced it with the printer
                    // name, a comma and the Devices data. That old string is what this method
                    // returns, and what the daemon later writes back.
                    regCurrentVersionDevices.Close();
                }
                else //No registry key, return
                {
                    // Without the Windows key, nothing is changed.
                    return null;
                }

                //return previous default printer
                return defaultPrinter;
            }
            catch (Exception)
            {
            }
            // Any exception on the way also leads here and returns null.
            return null;
        }

        /// <summary>
        /// Writes the saved string back as Device. A missing key or any exception leaves the
        /// registry as it is, and nothing is reported.
        /// </summary>
        private static void RestoreDefaultPrinterHelper(string defaultPrinter)
        {
            try
            {
                //Get the registry key for windows
                IBBRegistryKey regCurrentVersionWindows = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(
                REG_CURRENT_VERSION_WINDOWS, true);

                //Check we got the key
                if (regCurrentVersionWindows != null)
                {
                    regCurrentVersionWindows.SetValue("Device", defaultPrinter);
                    regCurrentVersionWindows.Close();
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
