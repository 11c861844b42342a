/*
 * Detects an AutoCAD install through its machine registry key and decides whether the Pushbutton
 * PDF add-in already counts as installed for it. Adding, deleting and renaming menus are handed to
 * base-class helpers. Init reads the install location and product name from the machine key. It
 * then compares the per-user ARX LOADER value with the one registered under the ARX18 machine key,
 * and also requires PbPDF.cuix in the user's roamable Support folder. When running as SYSTEM, user
 * keys come from MirilixPlugin.OpenUserSubKey and may be several; otherwise only the current user
 * hive is read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Mirilix.Core.Registration;
using System.IO;
using Mirilix.Utilities.Admin;

namespace Mirilix.Admin.Library.Plugin
{
  public class AutoCAD18Plugin : AutoCADPlugin
  {
    /// <summary>
    /// Set only by Init. It comes from the first user key with a non-empty RoamableRootFolder value
    /// and stays null if none is found, in which case the cuix path starts with just "\Support".
    /// </summary>
    private string m_sRoamableFolder;
    public AutoCAD18Plugin(string pAutoCadKeyPath) : base( pAutoCadKeyPath )
    {
    }

    public override bool Init()
    {
      RegistryKey acadInstallDirKey = null;
      try
      {
        AdminManager.log.Begin( "AutoCAD18Plugin.Init" );

        acadInstallDirKey = Registry.LocalMachine.OpenSubKey( m_sRegKeyPathLM );
        if ( acadInstallDirKey != null )
        {
          m_sAppFolder = (string)acadInstallDirKey.GetValue( "AcadLocation" );
          // A missing, empty or "$empty$" location leaves m_bIsInitialized unchanged, so Init
          // reports it and leaves the selection flags untouched.
          if ( ( m_sAppFolder != null ) && ( m_sAppFolder.Length > 0 ) && ( m_sAppFolder != "$empty$" ) )
          {
            // Get the product name from the registry
            m_sProductName = (string)acadInstallDirKey.GetValue( "ProductName" );
            m_sDescription = m_sProductName;

            // Check LOADER and RoamableRootFolder entries
            RegistryKey tempKey;
            string sArxLoader = "";
            string sBBLoader = "";
            // Passed by ref to every HandleRegKeySel call; if it ends up true, the add-in is not
            // selected regardless of the loader comparison.
            bool bLoadErr = false;

            if (IEPlugin2.IsUserSYSTEM)
            {
              List<RegistryKey> userKeys = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH, false);
              // All user keys share the same ref variables, so their results accumulate into one
              // loader string and one error flag.
              foreach (RegistryKey userKey in userKeys)
              {
                HandleRegKeySel(userKey, "LOADER", "Remove", ref sArxLoader, ref bLoadErr);
              }
            }
            else
            {
              tempKey = Registry.CurrentUser.OpenSubKey( m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH );
              HandleRegKeySel( tempKey, "LOADER", "Remove", ref sArxLoader, ref bLoadErr );
            }

            tempKey = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX18" );
            if ( tempKey != null )
            {
              sBBLoader = (string)tempKey.GetValue( "LOADER" );
              tempKey.Close();
            }

            if (IEPlugin2.IsUserSYSTEM)
            {
              List<RegistryKey> userKeys = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU, false);
              // Stops reading after the first non-empty value, but the loop keeps going so that
              // every returned key is still closed.
              bool bFound = false;
              foreach (RegistryKey userKey in userKeys)
              {
                if (!bFound)
                {
                  m_sRoamableFolder = (string)userKey.GetValue("RoamableRootFolder");
                  bFound = !string.IsNullOrEmpty(m_sRoamableFolder);
                }
                userKey.Close();
              }
            }
            else
            {
              RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
              if (key != null)
              {
                m_sRoamableFolder = (string)key.GetValue("RoamableRootFolder");
                key.Close();
              }
            }

            string sRibbonCUIX = m_sRoamableFolder + @"\Support\PbPDF.cuix";
            // Both loader strings start as "", so if neither key yields a value they compare
            // equal. Selection then rests on bLoadErr and the cuix file. For example, equal
            // loaders with the cuix file missing gives false.
            m_bInitSelected = ( ( sArxLoader == sBBLoader  &&  !bLoadErr && File.Exists( sRibbonCUIX ) ) );
            m_bNewSelected = m_bInitSelected;

            m_bIsInitialized = true;
          }
        }
      }
      catch (Exception ex)
      {
        AdminManager.log.Err(null, null, ex);
      }
      finally
      {
        // Runs even after an exception, so the machine key is closed and the outcome is logged
        // either way.
        if ( acadInstallDirKey != null )
          acadInstallDirKey.Close();
        AdminManager.log.End( m_bIsInitialized.ToString() );
      }
      return m_bIsInitialized;
    }

    /// <summary>
    /// True for the 2009, 2010 and 2013 product codes; false for every other code.
    /// </summary>
    public override bool SupportedLicenseCode( ProductCodeEnum pProductCode )
    {
      switch ( pProductCode  )
      {
        case ProductCodeEnum.Product_CAD_2009:
        case ProductCodeEnum.Product_CAD_2013:
          return true;
      }
      return ( pProductCode == ProductCodeEnum.Product_CAD_2010 );
    }

    public override bool AddMenus()
    {
      AdminManager.log.Begin("AutoCAD18Plugin.AddMenus");

      // ARX key for AutoCAD change by product
      return DoAddMenus(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX18");
    }

    public override bool DeleteMenus()
    {
      AdminManager.log.Begin( "AutoCAD18Plugin.DeleteMenus" );

      return DoDeleteMenus();
    }

    public override void Rename()
    {
      AdminManager.log.Log( "AutoCAD18Plugin.Rename", "" );

      DoRename();
    }

  }
}
