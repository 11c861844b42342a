/*
 * Registers or removes a PDF viewer plugin entry under the machine's MozillaPlugins key.
 * EnableShim looks for that key first in the Wow6432Node view and then in the native one, and
 * places the plugin subkey under whichever it finds. Enabling fills in descriptive values, a Path
 * read from the product's MozillaPluginPath value, and an empty MimeTypes\application/pdf key.
 * Disabling deletes the plugin subtree. DeleteMenus just calls EnableShim(false) inside logging.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using Mirilix.Registration;
using Mirilix.Utilities;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Plugin
{
    // **************************************************************
    // MozillaPlugin Class
    //   This class represents Mozilla (Firefox, SeaMonkey, Netscape)
    // **************************************************************
    public abstract class MozillaPlugin : MirilixPlugin
    {
        public MozillaPlugin() : base(null)
        {}

        //
        // EnableShim
        // This function enables to disables Mozilla PDF handling
        public static bool EnableShim(bool enable)
        {
            // The 32-bit view is tried first; subkey keeps whichever path opened, so the plugin
            // key is created under it.
            string subkey = @"SOFTWARE\Wow6432Node\MozillaPlugins";
            RegistryKey OurKey = Registry.LocalMachine.OpenSubKey(subkey, true);
            if (null == OurKey)
            {
                subkey = @"SOFTWARE\MozillaPlugins";
                OurKey = Registry.LocalMachine.OpenSubKey(subkey, true);
            }
            // When neither key is present, nothing is written and false is returned.
            if (null == OurKey)
                return false;

            if (enable)
            {
				// Find/create the "@DradeZa/PDF viewer" subkey
            	RegistryKey newKey = Registry.LocalMachine.CreateSubKey(subkey + @"\@DradeZa/PDF viewer");
                // CreateSubKey opens the key if it already exists, so re-enabling overwrites the
                // values. The "/" in the name belongs to a single key name, since only backslashes
                // separate registry levels.
                if (null != newKey)
                {
                    newKey.SetValue("Description", "Mirilix PDF viewer plugin");
                    newKey.SetValue("ProductName", "Mirilix PDF viewer plugin");
                    // VENDOR = "Mirilix Software Inc."
                    newKey.SetValue("Vendor", "Mirilix Software Inc.");
                    // VERSION = "1.0.0"
                    newKey.SetValue("Version", "1.0.0");
					
                    string sPath = String.Empty;
                    // MozillaPluginPath is looked up in the Wow6432Node view first and then
                    // natively; when neither key exists, Path is written as an empty string.
                    RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Mirilix Software\Revu");
                    
                    if (baseKey == null)
                    {
                        baseKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Revu");
                    }
                    
					if(null != baseKey)
					{
                        sPath = (string)baseKey.GetValue("MozillaPluginPath");
						baseKey.Close();
					}

                    try
                    {
                        // If the value is absent, GetValue returns null and SetValue throws; the
                        // empty catch lets the rest of the registration continue without a Path
                        // value.
                        newKey.SetValue("Path", sPath);
                    }
                    catch (Exception)
                    {
                    }

					newKey.Close();          

					// ".../MimeTypes/application/pdf"
                	newKey = Registry.LocalMachine.CreateSubKey(subkey + @"\@DradeZa/PDF viewer\MimeTypes");
                	if (null != newKey)
					{
                    	// Creates the nested application/pdf key with no values, so only its
                    	// existence is recorded.
                    	RegistryKey mimeKey = Registry.LocalMachine.CreateSubKey(subkey + @"\@DradeZa/PDF viewer\MimeTypes\application/pdf");
						if (null != mimeKey)
							mimeKey.Close();

						newKey.Close();
					}
                }
            }
            else
            {
                try
                {
                    string strSubKey = subkey + @"\@DradeZa/PDF viewer";
                    // The subtree is deleted only if it exists, and any error is swallowed, so
                    // disabling still returns true when the delete fails.
                    RegistryKey openSubKey = Registry.LocalMachine.OpenSubKey(strSubKey);
                    
                    if (openSubKey != null)
                    {
                        openSubKey.Close();
                        Registry.LocalMachine.DeleteSubKeyTree(strSubKey);
                    }
                }
                catch
                { 
                }
            }
            
            OurKey.Close();
            return true;
        }

        // DeleteMenus
        // This function deletes PDF-handling for Mozilla
        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("Mozilla.DeleteMenus");
                // The result is EnableShim's: false when no MozillaPlugins key exists, or when an
                // exception is logged here.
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
    }
}
