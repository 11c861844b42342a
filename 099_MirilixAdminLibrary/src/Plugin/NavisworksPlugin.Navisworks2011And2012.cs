/*
 * Two parallel classes represent Navisworks 2011 and 2012 installs and switch a Pushbutton PDF
 * plug-in DLL on or off. Each constructor picks a product name from the display name and then runs
 * Init. Init marks the product selected when the plug-in DLL exists under the Navisworks install
 * folder's Plugins subfolder. AddMenus reads the Pushbutton PDF install folder from its
 * year-specific HKLM key, passes it with the DLL path to NavisworksPlugin.RegisterPlugin, and then
 * re-derives selection from the file's presence. DeleteMenus passes only the DLL path to
 * NavisworksPlugin.UnregisterPlugin. The two classes differ only in registry key, plug-in folder
 * and DLL name.
 */
using System;
using Mirilix.Core.Utilities;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using Mirilix.Utilities.Admin;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2011Plugin : NavisworksPlugin
  {
    protected const string NAVISWORKS_PLUGIN_INSTALL_2011 = @"SOFTWARE\Mirilix Software\Pushbutton PDF\Navisworks\2011";
    protected const string NAVISWORKS_PLUGIN_INSTALL_FOLDER = @"InstallFolder";
    protected const string NAVISWORKS_PLUGIN_FOLDER = @"Mirilix.NavisworksPlugin2011";
    protected const string NAVISWORKS_PLUGIN_DLL = @"Mirilix.NavisworksPlugin2011.dll";

    /// <summary>
    /// Joined directly to "Plugins\", so it must end in a backslash. For example, "C:\Nav\" gives
    /// "C:\Nav\Plugins\Mirilix.NavisworksPlugin2011\Mirilix.NavisworksPlugin2011.dll".
    /// </summary>
    protected string m_sInstallFolder = string.Empty;

    public Navisworks2011Plugin(string installFolder, string displayName)
    {
      m_sInstallFolder = installFolder;
      // The match ignores case through ToLower, and "manage" is tested first, so a name containing
      // both words becomes Manage. A null displayName throws here.
      if (displayName.ToLower().Contains("manage"))
      {
        m_sProductName = @"Navisworks Manage 2011";
        m_sDescription = @"Navisworks Manage 2011";
      }
      else if (displayName.ToLower().Contains("simulate"))
      {
        m_sProductName = @"Navisworks Simulate 2011";
        m_sDescription = @"Navisworks Simulate 2011";
      }
      else
      {
        m_sProductName = @"Navisworks 2011";
        m_sDescription = @"Navisworks 2011";
      }

      // Run from the constructor so the selection flags are set as soon as the object exists.
      Init();
    }

    public override bool Init()
    {
      try
      {
        AdminManager.log.Begin("ReviNavisworks2011Plugin.Init");

        // Reset first, so that if anything below throws the plug-in reads as not selected and
        // m_bIsInitialized stays as it was.
        m_bInitSelected = false;
        m_bNewSelected = false;

        string sPluginFile = m_sInstallFolder + @"Plugins\" + NAVISWORKS_PLUGIN_FOLDER + @"\" + NAVISWORKS_PLUGIN_DLL;
        m_bInitSelected = File.Exists(sPluginFile);
        m_bNewSelected = m_bInitSelected;
        m_bIsInitialized = true;
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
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
        AdminManager.log.Begin("Navisworks2011Plugin.AddMenus");

        string sPluginFile = m_sInstallFolder + @"Plugins\" + NAVISWORKS_PLUGIN_FOLDER + @"\" + NAVISWORKS_PLUGIN_DLL;

        // Stays empty if the key is missing. If the key exists but lacks the value, the cast
        // yields null, which is passed on to RegisterPlugin.
        string sInstallFolder = string.Empty;
        RegistryKey instFolderKey = Registry.LocalMachine.OpenSubKey(NAVISWORKS_PLUGIN_INSTALL_2011);
        if (instFolderKey != null)
        {
          sInstallFolder = (string)instFolderKey.GetValue(NAVISWORKS_PLUGIN_INSTALL_FOLDER);
          instFolderKey.Close();
        }

        bool bRetVal = NavisworksPlugin.RegisterPlugin(sInstallFolder, sPluginFile);

        // Selection follows the DLL's presence on disk, not the result of RegisterPlugin.
        m_bInitSelected = File.Exists(sPluginFile);
        m_bNewSelected = m_bInitSelected;

        return bRetVal;
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
        // Any exception is logged and reported as failure; the finally block still logs the end.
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
        bool bRetVal = false;

        AdminManager.log.Begin("Navisworks2011Plugin.DeleteMenus");

        string sPluginFile = m_sInstallFolder + @"Plugins\" + NAVISWORKS_PLUGIN_FOLDER + @"\" + NAVISWORKS_PLUGIN_DLL;
        // Unregistering needs only the DLL path; unlike AddMenus, the selection flags are left
        // unchanged here.
        bRetVal = NavisworksPlugin.UnregisterPlugin(sPluginFile);

        return bRetVal;
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
        return false;
      }
      finally
      {
        AdminManager.log.End(null);
      }
    }
  }

  /// <summary>
  /// Follows the same flow as the 2011 class, but targets the NavisworksRibbon plug-in and the 2012
  /// registry key.
  /// </summary>
  public class Navisworks2012Plugin : NavisworksPlugin
  {
    protected const string NAVISWORKS_PLUGIN_INSTALL_2012 = @"SOFTWARE\Mirilix Software\Pushbutton PDF\Navisworks\2012";
    protected const string NAVISWORKS_PLUGIN_INSTALL_FOLDER = @"InstallFolder";
    protected const string NAVISWORKS_PLUGIN_FOLDER = @"Mirilix.NavisworksRibbon";
    protected const string NAVISWORKS_PLUGIN_DLL = @"Mirilix.NavisworksRibbon.dll";

    protected string m_sInstallFolder = string.Empty;

    public Navisworks2012Plugin(string installFolder, string displayName)
    {
      m_sInstallFolder = installFolder;
      // "manage" wins over "simulate"; a name with neither falls back to the plain product name.
      if (displayName.ToLower().Contains("manage"))
      {
        m_sProductName = @"Navisworks Manage 2012";
        m_sDescription = @"Navisworks Manage 2012";
      }
      else if (displayName.ToLower().Contains("simulate"))
      {
        m_sProductName = @"Navisworks Simulate 2012";
        m_sDescription = @"Navisworks Simulate 2012";
      }
      else
      {
        m_sProductName = @"Navisworks 2012";
        m_sDescription = @"Navisworks 2012";
      }

      Init();
    }

    public override bool Init()
    {
      try
      {
        AdminManager.log.Begin("ReviNavisworks2012Plugin.Init");

        m_bInitSelected = false;
        m_bNewSelected = false;

        // Same path layout as in AddMenus and DeleteMenus, so all three must agree on the folder
        // and DLL names.
        string sPluginFile = m_sInstallFolder + @"Plugins\" + NAVISWORKS_PLUGIN_FOLDER + @"\" + NAVISWORKS_PLUGIN_DLL;
        m_bInitSelected = File.Exists(sPluginFile);
        m_bNewSelected = m_bInitSelected;
        m_bIsInitialized = true;
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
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
        AdminManager.log.Begin("Navisworks2012Plugin.AddMenus");

        string sPluginFile = m_sInstallFolder + @"Plugins\" + NAVISWORKS_PLUGIN_FOLDER + @"\" + NAVISWORKS_PLUGIN_DLL;

        string sInstallFolder = string.Empty;
        RegistryKey instFolderKey = Registry.LocalMachine.OpenSubKey(NAVISWORKS_PLUGIN_INSTALL_2012);
        if (instFolderKey != null)
        {
          sInstallFolder = (string)instFolderKey.GetValue(NAVISWORKS_PLUGIN_INSTALL_FOLDER);
          instFolderKey.Close();
        }

        bool bRetVal = NavisworksPlugin.RegisterPlugin(sInstallFolder, sPluginFile);

        // Re-checked after registration so the flags reflect what RegisterPlugin actually left on
        // disk.
        m_bInitSelected = File.Exists(sPluginFile);
        m_bNewSelected = m_bInitSelected;

        return bRetVal;
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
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
        bool bRetVal = false;

        AdminManager.log.Begin("Navisworks2012Plugin.DeleteMenus");

        string sPluginFile = m_sInstallFolder + @"Plugins\" + NAVISWORKS_PLUGIN_FOLDER + @"\" + NAVISWORKS_PLUGIN_DLL;
        // The result comes straight from UnregisterPlugin; false is returned only from that call
        // or on an exception.
        bRetVal = NavisworksPlugin.UnregisterPlugin(sPluginFile);

        return bRetVal;
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
        return false;
      }
      finally
      {
        AdminManager.log.End(null);
      }
    }
  }
}
