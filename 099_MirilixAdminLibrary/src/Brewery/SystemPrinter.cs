/*
 * Wraps the native InstallPrinter6.dll functions for one printer, which it identifies in two ways.
 * Install and Uninstall pass the preset default printer name and driver, while Name, AddForm and
 * RemoveForm look the printer up through its driver on every call via GetPrinterName. Each native
 * call counts as success only when it returns 0, and the wrappers log exceptions such as a missing
 * DLL and return false or an empty string instead of throwing. GetDefaultPageSize reads the
 * driver's default page size from the local machine registry and falls back to Letter.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Dependencies; // UtilitiesFactory.Worker.GetLogger(): the shared logger AdminManager.log hands out (AdminManager stays out of the core)
using Mirilix.Brewery; // BreweryConst: the Brewery's own (129), the fuller copy of 099's Brewery/BreweryConst.cs

namespace Mirilix.Admin.Library.Brewery
{
    public class SystemPrinter
    {
        private const string CLASS_NAME = "SystemPrinter";
        private const string INSTALL_PRINTER_DLL = "InstallPrinter6.dll";
        /// <summary>
        /// Form name that PageSizeConfig handles specially, and the fallback result of
        /// GetDefaultPageSize.
        /// </summary>
        public const string FORM_NAME_LETTER = "Letter";

        /// <summary>
        /// Driver name used to find the installed printer; it starts empty, and the lookup is then
        /// made with an empty driver name.
        /// </summary>
        private string m_sDriverName;
        /// <summary>
        /// Printer name passed to Install and Uninstall; it can only be written, which
        /// BrewUtilities does.
        /// </summary>
        private string m_sDefaultPrinterName;
        private string m_sDefaultPortName;

        //---- InstallPrinter6.dll Interface ----
        [DllImport(INSTALL_PRINTER_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int SetPrinterDPI(
            String sPrinterName, 
            int pDPI);

        /// <summary>
        /// Fills the caller's buffer with the name of the printer that uses the given driver;
        /// GetPrinterName gives it room for 255 characters.
        /// </summary>
        [DllImport(INSTALL_PRINTER_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int GetPrinterFromDriver(
            String sDriver, 
            [In, Out] StringBuilder sPrinterName);

        [DllImport(INSTALL_PRINTER_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int Remove(
            String sPrinterName,
            String sPrinterDriver);

        [DllImport(INSTALL_PRINTER_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int Install(
            String sPrinterName,
            String sPrinterDriver);

        /// <summary>
        /// Sizes are passed as doubles; PageSizeConfig passes PaperSize hundredths divided by 100.
        /// </summary>
        [DllImport(INSTALL_PRINTER_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int AddCustomForm(
            String sPrinterName, 
            String sFormName,
            double dWidth,
            double dHeight);
			
		[DllImport(INSTALL_PRINTER_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int RemoveCustomForm(
            String sPrinterName,
            String sFormName);

        public string DefaultPrinterName
        {
            set { m_sDefaultPrinterName = value; }
        }

        public string DefaultPortName
        {
            set { m_sDefaultPortName = value; }
        }
        
        public string DriverName
        {
            get { return m_sDriverName; }
            set
            {
                m_sDriverName = value;
            }
        }

        /// <summary>
        /// Resolved again on every read, so it reflects a printer installed or removed since the
        /// last call, and it is empty when no printer uses the driver.
        /// </summary>
        public string Name
        {
            get { return (GetPrinterName()); }
        }

        public SystemPrinter()
        {
            m_sDriverName = "";
            m_sDefaultPrinterName = "";
            m_sDefaultPortName = "";
        }

        public void SetDPI(int pDPI)
        {
            int i = SetPrinterDPI(this.Name, pDPI);
            int err = Marshal.GetLastWin32Error();
        }

        /// <summary>
        /// Returns the looked-up name when the native call returns 0. A non-zero return or a logged
        /// exception gives an empty string, which AddForm and RemoveForm then pass on to their
        /// native calls.
        /// </summary>
        public string GetPrinterName()
        {
            try
            {
                StringBuilder sPrinterName = new StringBuilder(255);
                int ret = GetPrinterFromDriver(m_sDriverName, sPrinterName);

                if (ret == 0)
                    return (sPrinterName.ToString());
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker.GetLogger().Err("SystemPrinterSetPage", null, e);
            }

            return "";
        }

        /// <summary>
        /// Removes the printer by its preset default name and driver; the result is true only on a
        /// 0 return, and false on a non-zero return or a logged exception.
        /// </summary>
        public bool Uninstall()
        {
            try
            {
                return Remove(m_sDefaultPrinterName, m_sDriverName) == 0;
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker.GetLogger().Err("SystemPrinterSetPage", null, e);
            }
            return false;
        }

        public bool Install()
        {
            try
            {
                return Install(m_sDefaultPrinterName, m_sDriverName) == 0;
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker.GetLogger().Err("SystemPrinterSetPage", null, e);
            }
            return false;
        }

        /// <summary>
        /// Returns the DefaultPageSize value from the Printer Driver subkey of BREWERY_REG_KEY in
        /// the local machine hive, or Letter when the key or value is missing or empty.
        /// </summary>
        public static string GetDefaultPageSize()
        {
            string ret = FORM_NAME_LETTER; 
            IntPtr res;
            // A 32-bit process adds KEY_WOW64_64KEY so that it reads the 64-bit registry view, the
            // same key a 64-bit process opens without the flag.
            AdvApi32.SAREnum samWOW6432 = IntPtr.Size == 4 
                ? AdvApi32.SAREnum.KEY_QUERY_VALUE | AdvApi32.SAREnum.KEY_ENUMERATE_SUB_KEYS | AdvApi32.SAREnum.KEY_NOTIFY | AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY
                : AdvApi32.SAREnum.KEY_QUERY_VALUE | AdvApi32.SAREnum.KEY_ENUMERATE_SUB_KEYS | AdvApi32.SAREnum.KEY_NOTIFY | AdvApi32.SAREnum.KEY_READ;
         
            int retval = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, BreweryConst.BREWERY_REG_KEY+@"\"+BreweryConst.PRINTER_DRIVER_KEY, 0, samWOW6432, out res);
            if (retval == 0 && res != IntPtr.Zero)
            {
                uint lpType = 0;
                int lenData = -1;
                // The first query passes no buffer so that it learns the data size, and the second
                // reads into a buffer of that size; a size of zero keeps the Letter default.
                AdvApi32.RegQueryValueEx(res, "DefaultPageSize", 0, ref lpType, IntPtr.Zero, ref lenData);
                if (lenData > 0)
                {
                    StringBuilder sb = new StringBuilder(lenData);
                    AdvApi32.RegQueryValueEx(res, "DefaultPageSize", 0, ref lpType, sb, ref lenData);
                    ret = sb.ToString(); 
                }
                // The handle is closed only on the branch where the open succeeded, since
                // otherwise there is no handle.
                AdvApi32.RegCloseKey(res);    
            }

            return ret; 
        }

        /// <summary>
        /// The form is added to whichever printer currently uses the driver; the result is true
        /// only on a 0 return.
        /// </summary>
        public bool AddForm(string pFormName, double pWidth, double pHeight)
        {
            try
            {
                int ret = AddCustomForm(GetPrinterName(), pFormName, pWidth, pHeight);
                return (ret == 0);
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker.GetLogger().Err("SystemPrinterAddForm", null, e);
            }
            return (false);
        }

        public bool RemoveForm(string pFormName)
        {
            try
            {
                int ret = RemoveCustomForm(GetPrinterName(), pFormName);
                return (ret == 0);
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker.GetLogger().Err("SystemPrinterRemoveForm", null, e);
            }
            return (false);
        }
    }
}
