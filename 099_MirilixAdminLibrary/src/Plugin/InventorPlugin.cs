/*
 * Installs or removes an add-in by placing two files. A manifest goes into a year-specific folder
 * under ProgramData, and a DLL goes into a folder read from an HKLM value. The constructor sets
 * the DLL name and key path before Init, which marks the plugin selected when the DLL already sits
 * at the resolved destination. AddMenus places the manifest first and stops if that fails.
 * DeleteMenus removes both, ignores the manifest result and reports only the DLL outcome.
 */
using System;
using Microsoft.Win32;
using System.IO;
using Mirilix.Core.Registration;

namespace Mirilix.Admin.Library.Plugin
{
  public class InventorPlugin : MirilixPlugin
  {
    private const string INVENTOR_PROCESS_NAME = "inventor";
    private const string PUSHBUTTON_PDF_INVENTOR_KEY = @"Software\Mirilix Software\" + VERSION.MAJOR + @"\Pushbutton PDF\Inventor";
    private const string KEY_MIRILIX_INVENTOR = "INSTALL";

    string m_sAddinDllName;
    string m_sKeyName;
   
    /// <summary>
    /// Passes null to the base, so the base registry paths stay null. m_sAddinDllName and
    /// m_sKeyName must be set before Init, which resolves the DLL path from them.
    /// </summary>
    public InventorPlugin(string pProductYear, string pKeyName) : base(null)
    {
      m_sDescription = "Inventor " + pProductYear;
      m_sProductName = "Inventor " + pProductYear;
      m_sAddinDllName = "BBInventorAddin" + pProductYear + ".dll";
      m_sKeyName = pKeyName;

      Init();
      m_oProcessList.Add(INVENTOR_PROCESS_NAME);
    }
    
    public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
    {
      switch (pProductCode)
      {
        case ProductCodeEnum.PRODUCTCODE_OFFICE:
        case ProductCodeEnum.PRODUCTCODE_PRO_EXT_AEC:
                return true;
      }

      // True for three license codes: the two in the switch and PRODUCTCODE_PRO.
      return (pProductCode == ProductCodeEnum.PRODUCTCODE_PRO); 
    }

    /// <summary>
    /// Returns empty when the key name is empty, the key is missing or the folder does not exist. A
    /// missing or empty InventorLocation value is returned as read, possibly null. Otherwise it
    /// returns the folder joined with the DLL name.
    /// </summary>
    private string GetDestinationPath(string pKeyName)
    {
      AdminManager.log.Begin("InventorPlugin.GetDestinationPath");

      if (string.IsNullOrEmpty(pKeyName))
      {
        return string.Empty;
      }

      RegistryKey lKey = Registry.LocalMachine.OpenSubKey(pKeyName);
      if (lKey == null)
      {
        return string.Empty;
      }

      string lDestinationPath = lKey.GetValue("InventorLocation") as string;
      lKey.Close();

      if (string.IsNullOrEmpty(lDestinationPath))
      {
        return lDestinationPath;
      }

      if (!Directory.Exists(lDestinationPath))
      {
        AdminManager.log.Log("Folder Not Found: " + lDestinationPath);
        return string.Empty;
      }

      lDestinationPath = Path.Combine(lDestinationPath, m_sAddinDllName);

      AdminManager.log.Log("Destination Path: " + lDestinationPath);

      return lDestinationPath;
    }

    private string GetKeyName(string pKeyName)
    {
      bool lRegKeyFound = false;
      string lRegKeyName = pKeyName;
      RegistryKey lKey = Registry.LocalMachine.OpenSubKey(lRegKeyName);
      lRegKeyFound = (lKey != null);

      if (!lRegKeyFound)
      {
        lRegKeyName = lRegKeyName.Replace(@"Wow6432Node\", "");
        lKey = Registry.LocalMachine.OpenSubKey(lRegKeyName);
        lRegKeyFound = (lKey != null);
      }

      if (!lRegKeyFound)
      {
        lRegKeyName = string.Empty;
      }

      if (lKey != null)
      {
        lKey.Close();
      }

      return lRegKeyName;
    }

    /// <summary>
    /// When removing, deletes the destination only if it exists. When adding, copies with
    /// overwrite, which throws if the source is missing. Exceptions are not caught here or in
    /// AddMenus and DeleteMenus.
    /// </summary>
    private void UpdateFile(string pSourcePath, string pDestPath, bool pRemoving)
    {
      if (pRemoving && File.Exists(pDestPath))
      {
        File.Delete(pDestPath);
      }
      else if (!pRemoving)
      {
        File.Copy(pSourcePath, pDestPath, true);
      }
    }

    /// <summary>
    /// Tries the key path as given, then with Wow6432Node\ removed, e.g. Software\Wow6432Node\V
    /// becomes Software\V. An empty result means neither form resolved.
    /// </summary>
    private string GetPluginPath()
    {
      string lDestPath = GetDestinationPath(m_sKeyName);

      if (string.IsNullOrEmpty(lDestPath))
      {
        string lKeyName = m_sKeyName;
        lKeyName = lKeyName.Replace(@"Wow6432Node\", "");
        lDestPath = GetDestinationPath(lKeyName);
      }

      if (string.IsNullOrEmpty(lDestPath))
      {
        AdminManager.log.Log("Destination Path Not Resolved: " + lDestPath);
      }

      return lDestPath;
    }

    /// <summary>
    /// Returns false when no key name is set or no destination resolves. Otherwise it performs the
    /// file operation.
    /// </summary>
    private bool ProcessInventorPlugin(string pSourcePath, bool pRemoving)
    {
      if (string.IsNullOrEmpty(m_sKeyName))
      {
        return false;
      }

      string lDestPath = GetPluginPath();
      if (string.IsNullOrEmpty(lDestPath))
      {
        return false;
      }

      UpdateFile(pSourcePath, lDestPath, pRemoving);

      return true;
    }

    /// <summary>
    /// The manifest source is pSourcePath plus the file name, so pSourcePath must end with a
    /// separator, as GetSourcePath's does. When adding, a missing source fails early; when
    /// removing, the source is not needed.
    /// </summary>
    private bool UpdateXmlFile(string pSourcePath, bool pRemoving)
    {
      AdminManager.log.Begin("InventorPlugin.UpdateXmlFile");

      string lXmlFullPath = pSourcePath + "Mirilix.Inventor.Addin";

      if (!pRemoving && !File.Exists(lXmlFullPath))
      {
        AdminManager.log.Log("File Not Found: " + lXmlFullPath);
        return false;
      }

      // Removing the name prefix leaves the year the constructor appended, e.g. year 2017 selects
      // the ProgramData folder for 2017 and its Addins subfolder.
      string lDestPath = m_sProductName.Replace("Inventor ", "");
      lDestPath = @"C:\ProgramData\Autodesk\Inventor " + lDestPath + @"\Addins";

      if (!Directory.Exists(lDestPath))
      {
        AdminManager.log.Log("Folder Not Found: " + lDestPath);
        return false;
      }

      lDestPath = Path.Combine(lDestPath, "Mirilix.Inventor.Addin");
      AdminManager.log.Log("XML file: " + lDestPath);

      UpdateFile(lXmlFullPath, lDestPath, pRemoving);

      return true;
    }

    private string GetSourcePath()
    {
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), string.Format(@"Mirilix Software\Mirilix Revu\{0}\Pushbutton PDF\Inventor\", VERSION.MAJOR));
    }

    public override bool AddMenus()
    {
      AdminManager.log.Begin("InventorPlugin.AddMenus");

      string lSourcePath = GetSourcePath(); 
      bool lRetVal = UpdateXmlFile(lSourcePath, false);
      if (!lRetVal)
      {
        return false;
      }
      
      // Same folder plus the year-specific DLL name. It is checked here so that a missing DLL
      // returns false instead of making the copy throw.
      lSourcePath += m_sAddinDllName;
      if (!File.Exists(lSourcePath))
      {
        AdminManager.log.Log("File Not Found: " + lSourcePath);
        return false;
      }

      lRetVal = ProcessInventorPlugin(lSourcePath, false);

      return lRetVal;
    }

    public override bool DeleteMenus()
    {
      AdminManager.log.Begin("InventorPlugin.DeleteMenus");

      // The manifest result is ignored, so a missing manifest folder does not block removing the
      // DLL.
      UpdateXmlFile(GetSourcePath(), true);
      bool lRetVal = ProcessInventorPlugin(string.Empty, true);

      return lRetVal;
    }

    public override bool Init()
    {
      AdminManager.log.Begin("InventorPlugin.Init");

      m_sAppFolder = string.Empty;

      // GetPluginPath returns empty when nothing resolves, and File.Exists on an empty path is
      // false, so an unresolved destination reads as not installed.
      m_bInitSelected = File.Exists(GetPluginPath());
      m_bNewSelected = m_bInitSelected;
      m_bIsInitialized = true;

      return m_bIsInitialized;
    }

    public override bool CheckInstallFlags(int pInstFlags)
    {
      // Tests only the INSTALL_FLAG_INVENTOR bit, e.g. flags 514 (512 + 2) pass and flags 2 do
      // not.
      return ((pInstFlags & INSTALL_FLAG_INVENTOR) > 0);
    }
  }
}
