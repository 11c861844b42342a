/*
 * Switches the browser's handling of PDF content between a registered COM handler and whatever
 * handler was there before. Init treats the add-in as selected only when the handler's CLSID is
 * registered and the application/pdf MIME entry points to it. AddMenus and DeleteMenus use the
 * same two checks to skip needless work and then call EnableShim. EnableShim writes the MIME entry
 * and keeps the previous CLSID in OLD_CLSID so that disabling can put it back. All checks and
 * writes go through HKEY_CLASSES_ROOT.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Security.Cryptography;
using Mirilix.Registration;
using Mirilix.Utilities;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Mirilix.Admin.Library.Plugin
{
    // *************************************************************
    // IEPlugin Class
    //   This class represents IE.
    // *************************************************************
    public abstract class IEPlugin : MirilixPlugin
    {
        /// <summary>
        /// Kept with braces because it is both the subkey name under CLSID and the exact string
        /// written to and compared with the MIME entry's CLSID value.
        /// </summary>
        protected static string m_sBbIEShimclsid = "{e9e940c1-6856-4d32-bc6e-171d85aa2e75}";

        public IEPlugin() : base(null)
        {}

        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            // Accepts plain PDF as well as the three codes the AutoCAD R16 add-in accepts.
            if (pProductCode == ProductCodeEnum.PDF ||
                pProductCode == ProductCodeEnum.PDFPB ||
                pProductCode == ProductCodeEnum.PDFPB_DEV ||
                pProductCode == ProductCodeEnum.XSTREAM_PDFPB)
                return true;
            
            return false;
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // Tests the bit with value 32: flags 33 give 33 & 32 = 32, which is true; flags 31
            // give 0, which is false.
            return ((pInstFlags & 32) > 0);
        }

        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("IEPlugin.Init");
                m_sAppFolder = "";
                m_bInitSelected = false;

                // Only the presence of the vendor key is checked, and it is closed at once.
                RegistryKey myKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software");

                if (myKey != null)
                {
                    myKey.Close();
                    // Selected means installed and enabled; IsShimEnabled is asked only when the
                    // handler is installed.
                    m_bInitSelected = IsShimInstalled();
                    if (m_bInitSelected)
                        m_bInitSelected = IsShimEnabled();
                    
                    m_bNewSelected = m_bInitSelected;
                    m_bIsInitialized = true;
                }
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return m_bIsInitialized;
        }

        public override bool AddMenus()
        {
            try
            {
                AdminManager.log.Begin("IEPlugin.AddMenus");
                // Not installed gives false, already enabled gives true without any write, and
                // otherwise the result of EnableShim is returned.
                if (!IsShimInstalled())
                    return false;
                if (IsShimEnabled())
                    return true;
                
                return EnableShim(true);
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("IEPlugin.DeleteMenus");
                // Mirrors AddMenus: not installed gives false, and already disabled gives true
                // with no write.
                if (!IsShimInstalled())
                    return false;
                if (!IsShimEnabled())
                    return true;
                return EnableShim(false);
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        public static bool IsShimInstalled()
        {
            // Braces are stripped before the GUID is parsed.
            string cur = m_sBbIEShimclsid.Replace("{", "");
            cur = cur.Replace("}", "");
            Guid curguid = new Guid(cur);
            // Two checks: the runtime must return a type for the CLSID, and then the CLSID key
            // must exist under HKEY_CLASSES_ROOT.
            Type curtype = Type.GetTypeFromCLSID(curguid);
            if (null == curtype)
                return false;
            try
            {
                RegistryKey Key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"CLSID\" + m_sBbIEShimclsid);
                if (null == Key)
                    return false;
                Key.Close();
                return true;
            }
            catch (Exception err)
            {
                AdminManager.log.Err(null, null, err);
                return false;
            }
        }

        public static bool IsShimEnabled()
        {
            bool ret = false;
            try
            {
                // This opens the key read-only; a missing key means the handler is not enabled.
                RegistryKey Key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Mime\Database\Content Type\application/pdf");
                if (null == Key)
                    return false;
                string sclsid = (string)Key.GetValue("CLSID");
                // String equality here is ordinal and case-sensitive, so a stored value that
                // differs only in letter case counts as not enabled.
                if (m_sBbIEShimclsid == sclsid)
                    ret = true;
                Key.Close();
            }
            catch (Exception err)
            {
                // Errors are logged and reported as not enabled.
                AdminManager.log.Err(null, null, err);
            }
            return ret;
        }

        public static bool EnableShim(bool enable)
        {
            // Opened writable. A missing MIME key returns false, while an access error propagates
            // to the caller's catch.
            RegistryKey Key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Mime\Database\Content Type\application/pdf", true);
            if (null == Key)
                return false;
            if (enable)
            {
                Key.SetValue("Extension", ".pdf");
                string oclsid = (string)Key.GetValue("CLSID");
                // The current CLSID is saved only when it is non-empty and not already ours, so
                // enabling twice keeps the first saved handler: CLSID X becomes OLD_CLSID X, and a
                // second enable leaves it as X.
                if (!String.IsNullOrEmpty(oclsid) && m_sBbIEShimclsid != oclsid)
                    Key.SetValue("OLD_CLSID", oclsid);
                Key.SetValue("CLSID", m_sBbIEShimclsid);
            }
            else
            {
                // Disabling puts the saved CLSID back and blanks OLD_CLSID; with nothing saved,
                // the CLSID value is set to an empty string rather than deleted.
                string oclsid = (string)Key.GetValue("OLD_CLSID");
                if (!String.IsNullOrEmpty(oclsid))
                {
                    Key.SetValue("CLSID", oclsid);
                    Key.SetValue("OLD_CLSID", "");
                }
                else
                    Key.SetValue("CLSID", "");
            }
            Key.Close();
            return true;
        }        
    }
}
