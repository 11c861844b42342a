using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Utilities;
using System.Windows.Forms;
using Mirilix.Core.Registration;
using Mirilix.Utilities;
using Mirilix.Utilities.Admin;

namespace Mirilix.Admin.Library.Plugin
{
  /// <summary>
  /// Installs the add-in for R17.x: registers the per-user ARX loader, copies localized toolbar
  /// images, menus and plotter settings into the user's roaming support folder, and edits the
  /// workspace CUI so the toolbar appears.
  /// </summary>
  public class AutoCAD17Plugin : AutoCADPlugin
  {
    protected const string ACAD_MENU_CUI = "acad.CUI";
    protected const string BB_MENU_RIBBON_CUI = "PbPDF.Ribbon.cui";

    private string m_sRoamableFolder;
    private bool m_bUsesRibbon;
    /// <summary>
    /// The UID attributes below are matched as plain substrings of the CUI text; a workspace counts
    /// as a ribbon workspace when one of these strings falls between its start and end tags.
    /// </summary>
    private string m_sWSRibbonName = "UID=\"WS_Anno2DDraft\"";   // Draft and Annotation Workspace
    private string m_sWSModelName = "UID=\"WS_3DModeling\"";   // 3D Model Workspace
    private string m_sWSClassicName = "UID=\"WS_AcadClassic\""; // Classic Workspace

    private string m_sStartWSTag = "<Workspace"; // Start of WS
    private string m_sEndWSTag = "</Workspace>"; // End of WS
    private string m_sStartToolbarRootTag = "<WSToolbarRoot>"; // Start of WS toolbar list
    private string m_sEndToolbarRootTag = "</WSToolbarRoot>"; // End of WS toolbar list
    private string m_sStartWSToolbarTag = "<WSToolbar"; // Start of Toolbar
    private string m_sEndWSToolbarTag = "</WSToolbar>"; // End of Toolbar
    private string m_sBBMenuName = "pUID=\"ID_Pushbutton_PDF_0\""; // Pushbutton PDF Menu
    /// <summary>
    /// Inserted verbatim into a workspace's toolbar list, so the leading newline and indentation
    /// become part of the file; removal later trims the whitespace before the tag to undo this.
    /// </summary>
    private string m_ToolbarHide = @"
          <WSToolbar MenuGroup=""MIRILIX"" pUID=""ID_Pushbutton_PDF_0"" Display=""0"" ToolbarOrient=""top"" xval=""0"" yval=""0"" rows=""1"" dockrow=""1"" dockcolumn=""1"" UID=""WSTU_0001"">
            <ModifiedRev MajorVersion=""17"" MinorVersion=""2"" UserVersion=""1"" />
          </WSToolbar>";  // CAD Manager XML file snippet to hide pushbuttonPDF toolbar
    private string m_ToolbarShow = @"
          <WSToolbar MenuGroup=""MIRILIX"" pUID=""ID_Pushbutton_PDF_0"" Display=""1"" ToolbarOrient=""top"" xval=""0"" yval=""0"" rows=""1"" dockrow=""1"" dockcolumn=""1"" UID=""WSTU_0001"">
            <ModifiedRev MajorVersion=""17"" MinorVersion=""2"" UserVersion=""1"" />
          </WSToolbar>";  // CAD Manager XML file snippet to show pushbuttonPDF toolbar

    public AutoCAD17Plugin( string pAutoCadKeyPath ) : base( pAutoCadKeyPath )
    {
      try
      {
        // Only R17.2 is treated as ribbon capable; this flag picks PNG images, the ribbon CUI and
        // the workspace edits. A null key path throws here and is logged, leaving the flag false.
        m_bUsesRibbon = pAutoCadKeyPath.Contains( "R17.2" );
      }
      catch ( Exception ex )
      {
        AdminManager.log.Err( "AutoCAD17Plugin.AutoCAD17Plugin", null, ex );
      }
    }

    public override bool Init()
    {
      RegistryKey acadInstallDirKey = null;
      try
      {
        AdminManager.log.Begin( "AutoCAD17Plugin.Init" );

        acadInstallDirKey = Registry.LocalMachine.OpenSubKey( m_sRegKeyPathLM );
        if ( acadInstallDirKey != null )
        {
          m_sAppFolder = (string)acadInstallDirKey.GetValue( "AcadLocation" );
          // A missing AcadLocation value casts to null and throws at Length; the outer catch logs
          // it and Init returns false.
          if ( ( m_sAppFolder.Length > 0 ) && ( m_sAppFolder != "$empty$" ) )
          {
            // Get the product name from the registry
            m_sProductName = (string)acadInstallDirKey.GetValue( "ProductName" );
            m_sDescription = m_sProductName;

            // Check LOADER and RoamableRootFolder entries
            RegistryKey tempKey;
            string sArxLoader = "";
            string sBBLoader = "";
            // When running as SYSTEM there is no meaningful current user, so every loaded user
            // hive is read; the last key with the ARX path wins for the LOADER comparison.
            if ( IEPlugin2.IsUserSYSTEM )
            {
              List<RegistryKey> userKeys = MirilixPlugin.OpenUserSubKey( m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH, false );
              foreach (RegistryKey userKey in userKeys)
              {
                tempKey = userKey;
                if (tempKey != null)
                {
                  sArxLoader = (string)tempKey.GetValue("LOADER");
                  tempKey.Close();
                }
              }
            }
            else
            {
              tempKey = Registry.CurrentUser.OpenSubKey( m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH );
              if (tempKey != null)
              {
                sArxLoader = (string)tempKey.GetValue("LOADER");
                tempKey.Close();
              }
            }
            tempKey = OpenBBLoaderPath();
            if ( tempKey != null )
            {
              sBBLoader = (string)tempKey.GetValue( "LOADER" );
              tempKey.Close();
            }

            // As SYSTEM the first user with a non-empty RoamableRootFolder supplies the folder
            // used for every later file path.
            if ( IEPlugin2.IsUserSYSTEM )
            {
              List<RegistryKey> userKeys = MirilixPlugin.OpenUserSubKey( m_sRegKeyPathCU, false );
              bool bFound = false;
              foreach (RegistryKey userKey in userKeys)
              {
                if (!bFound)
                {
                  m_sRoamableFolder = (string)userKey.GetValue( "RoamableRootFolder" );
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

            string sRibbonCUI = m_sRoamableFolder + @"\Support\PbPDF.cui";
            // Counts as installed only when the user's loader points at this product's loader and
            // the support CUI is present; two null loaders also compare equal here.
            m_bInitSelected = ( ( sArxLoader == sBBLoader )  &&  File.Exists( sRibbonCUI ) );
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
        if ( acadInstallDirKey != null )
          acadInstallDirKey.Close();
        AdminManager.log.End( m_bIsInitialized.ToString() );
      }
      return m_bIsInitialized;
    }

    private RegistryKey OpenBBLoaderPath()
    {
      // A 32-bit product hive under Wow6432Node pairs with the loader settings written under the
      // 32-bit machine hive.
      bool bIsWow6432 = ( ( m_sRegKeyPathCU != null )  &&  ( m_sRegKeyPathCU.IndexOf( @"\wow6432node", StringComparison.CurrentCultureIgnoreCase ) > -1 ) );
      return ( ( bIsWow6432 ) ? Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Wow6432Node\Mirilix Software\Pushbutton PDF\AutoCAD\ARX17" ) :
                                Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX17" ) );
    }

    /// <summary>
    /// Accepts the 2009, 2010 and 2013 license codes and rejects all others.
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
      bool bRetVal;
      RegistryKey arxLoaderKey = null;
      try
      {
        AdminManager.log.Begin( "AutoCAD17Plugin.AddMenus" );

        List<RegistryKey> originalKeysList = new List<RegistryKey>();
        if (IEPlugin2.IsUserSYSTEM)
        {
          originalKeysList = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU, false);
        }
        else
        {
          RegistryKey acadKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
          if (acadKey != null)
          {
            originalKeysList.Add(acadKey);
          }
        }
        // The user keys are only a presence check and are closed at once; the work runs once when
        // at least one user key was found.
        originalKeysList.ForEach(userKey => userKey.Close());
        if (originalKeysList.Count > 0)
        {

          arxLoaderKey = OpenBBLoaderPath();
          // Source path is always the 64-bit style key, even when OpenBBLoaderPath chose the
          // Wow6432Node branch.
          CopyFilesToAutocadPluginFolder( @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX17" );

          // Software\Autodesk\AutoCAD\R17.0\ACAD-101:409
          List<RegistryKey> autocadKeys = new List<RegistryKey>();
          string sAcadAppDataPath = GetAcadAppDataPath();
          // Loader values are written only when the user's application data folder exists, so a
          // never-launched profile gets no ARX entry.
          if ( ( !string.IsNullOrEmpty( sAcadAppDataPath ) ) && ( Directory.Exists( sAcadAppDataPath ) ) )
          {
            if (IEPlugin2.IsUserSYSTEM)
              autocadKeys = MirilixPlugin.CreateUserSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH);
            else
            {
              RegistryKey acadKey = Registry.CurrentUser.CreateSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH);
              if (acadKey != null)
              {
                autocadKeys.Add(acadKey);
              }
            }
            foreach (RegistryKey autocadKey in autocadKeys)
            {
              // Values are copied straight from the machine-wide loader key; if that key is
              // missing, arxLoaderKey is null and this throws into the catch, returning false.
              autocadKey.SetValue("DESCRIPTION", arxLoaderKey.GetValue("DESCRIPTION"));
              autocadKey.SetValue("LOADCTRLS", arxLoaderKey.GetValue("LOADCTRLS"));
              autocadKey.SetValue("LOADER", arxLoaderKey.GetValue("LOADER"));
              autocadKey.SetValue("MANAGED", arxLoaderKey.GetValue("MANAGED"));
              autocadKey.Close();
            }
          }

          string sPbPDFInstallFolder = System.IO.Path.Combine( Win32Util.ProgramDataProductFolder, @"Pushbutton PDF\AutoCAD" );
          string sAutocadFolder = GetAcadAppDataPath();
          string sPbPDFMenuFolder = sPbPDFInstallFolder + @"\Menus\";
          string sAutocadSupportFolder = sAutocadFolder + @"\Support\";
          string sPbPDFPC3Folder = sPbPDFInstallFolder + @"\PC3\";
          string sAutoCadPC3Folder = sAutocadFolder + @"\Plotters\PMP Files\";

          // Ribbon images are copied under 16 and large names; source SM names map to 16 names,
          // and the 32 BMP names stay the same.
          if ( m_bUsesRibbon )
          {
            // R17.2 uses .PNG files for toolbar bitmaps. They need to be scaled up for high DPI 
            LocalizationUtil.CopyLocalizedFile( // 16x16 PNG normal image
              sPbPDFMenuFolder + BB_PDF_16_PNG, 
              sAutocadSupportFolder + BB_PDF_16_PNG, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 PNG normal image
              sPbPDFMenuFolder + BB_PDF_32_PNG, 
              sAutocadSupportFolder + BB_PDF_32_PNG, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 PNG normal image
              sPbPDFMenuFolder + BB_SET_16_PNG, 
              sAutocadSupportFolder + BB_SET_16_PNG, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 PNG normal image
              sPbPDFMenuFolder + BB_SET_32_PNG, 
              sAutocadSupportFolder + BB_SET_32_PNG, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 PNG normal image
              sPbPDFMenuFolder + BB_BAT_16_PNG, 
              sAutocadSupportFolder + BB_BAT_16_PNG, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 PNG normal image
              sPbPDFMenuFolder + BB_BAT_32_PNG, 
              sAutocadSupportFolder + BB_BAT_32_PNG, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 PNG normal image
              sPbPDFMenuFolder + BB_OLP_16_PNG, 
              sAutocadSupportFolder + BB_OLP_16_PNG, true );

            // The BMP set is copied alongside the PNGs under the same 16 and large names.
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_PDF_SM_BMP, 
              sAutocadSupportFolder + BB_PDF_16_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_PDF_LG_BMP, 
              sAutocadSupportFolder + BB_PDF_LG_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_SET_SM_BMP, 
              sAutocadSupportFolder + BB_SET_16_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_SET_LG_BMP, 
              sAutocadSupportFolder + BB_SET_LG_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_BAT_SM_BMP, 
              sAutocadSupportFolder + BB_BAT_16_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_BAT_LG_BMP, 
              sAutocadSupportFolder + BB_BAT_LG_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_OLP_SM_BMP, 
              sAutocadSupportFolder + BB_OLP_16_BMP, true );

            // Copy the new localized CUI file that contains translated ToolTips and commands
            LocalizationUtil.CopyLocalizedFile( sPbPDFMenuFolder + BB_MENU_RIBBON_CUI, 
              sAutocadSupportFolder + BB_MENU_CUI, true );
          }
          else
          {
            // R17.0 and R17.1 use .BMP file for toolbar bitmaps. 
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_PDF_SM_BMP, 
              sAutocadSupportFolder + BB_PDF_SM_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_PDF_LG_BMP, 
              sAutocadSupportFolder + BB_PDF_LG_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_SET_SM_BMP, 
              sAutocadSupportFolder + BB_SET_SM_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_SET_LG_BMP, 
              sAutocadSupportFolder + BB_SET_LG_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_BAT_SM_BMP, 
              sAutocadSupportFolder + BB_BAT_SM_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_BAT_LG_BMP, 
              sAutocadSupportFolder + BB_BAT_LG_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 16x16 BMP normal image
              sPbPDFMenuFolder + BB_OLP_SM_BMP, 
              sAutocadSupportFolder + BB_OLP_SM_BMP, true );
            LocalizationUtil.CopyLocalizedFile( // 32x32 BMP normal image
              sPbPDFMenuFolder + BB_OLP_LG_BMP, 
              sAutocadSupportFolder + BB_OLP_LG_BMP, true );

            // Copy the new localized CUI file that contains translated ToolTips and commands
            LocalizationUtil.CopyLocalizedFile( sPbPDFMenuFolder + BB_MENU_CUI, 
              sAutocadSupportFolder + BB_MENU_CUI, true );
          }
          // Install overwrites the PMP files without a backup; uninstall makes one before removing
          // them.
          bool bMakeBackup = false;
          ProcessPMPFiles( bMakeBackup, sPbPDFPC3Folder, sAutoCadPC3Folder, new string[] { BB_PSDRV_PMP, BB_DWFDRV_PMP } );

          // AutoCad version < 2010 uses .mnr files for toolbars and menus, so we need to clean them up. 
          FileInfo toolbarFileInfo = new FileInfo( sAutocadSupportFolder + BB_MENU_MNR );
          // FileInfo.Delete does nothing if the file is missing, so these cleanup steps are safe
          // on a fresh install.
          toolbarFileInfo.Delete();
          FileInfo menuFileInfo = new FileInfo( sAutocadSupportFolder + BB_MENU_MNC );
          menuFileInfo.Delete();

          // The last argument true asks RemoveCUIFile to add this product's partial CUI to
          // acad.CUI; uninstall passes false. The path has no separator, so the roamable folder is
          // expected to end with a backslash.
          bRetVal = RemoveCUIFile( m_sRoamableFolder + "Support", ACAD_MENU_CUI, BB_MENU_CUI, true );
          return bRetVal;
        }
      }
      catch (Exception ex)
      {
        AdminManager.log.Err( null, null, ex );
        return false;
      }
      finally
      {
        if (arxLoaderKey != null)
          arxLoaderKey.Close();
        AdminManager.log.End( null );
      }
      // Reached only when no user key was found; reports success though nothing was installed.
      return true;
    }

    /// <summary>
    /// Runs after the base edit of the main CUI text. On R17.2 also adds or removes the toolbar
    /// entry in each workspace's toolbar list.
    /// </summary>
    protected override void ProcessRemoveCUIFile( ref string pCUIFileData, string pBBCUIFile, bool pProcessAdd )
    {
      base.ProcessRemoveCUIFile( ref pCUIFileData, pBBCUIFile, pProcessAdd );
      if ( !m_bUsesRibbon )
        return; // Don't need to check for Ribbon bar layout on 17.0 or 17.1

      // R17.2 + workspaces: the Pushbutton PDF toolbar is hidden in ribbon workspaces and shown in the others

      int ndxDraftWS = pCUIFileData.IndexOf( m_sWSRibbonName ); // workspace index
      int ndxModelWS = pCUIFileData.IndexOf( m_sWSModelName );  // workspace index
      int ndxClassicWS = pCUIFileData.IndexOf( m_sWSClassicName ); // workspace index
      List<int> wsList = new List<int>();
      int wsStartNdx = 0;
      // Collects workspace start and end positions in pairs; an unclosed workspace stops
      // processing with no toolbar changes.
      while ( ( wsStartNdx = pCUIFileData.IndexOf( m_sStartWSTag, wsStartNdx ) ) > -1 )
      {
        wsList.Add( wsStartNdx );
        if ( ( wsStartNdx = pCUIFileData.IndexOf( m_sEndWSTag, wsStartNdx ) ) > -1 )
        {
          wsList.Add( wsStartNdx );
        }
        else
          return;
      }
      // Walks workspaces last to first so inserts and removals do not shift the offsets of
      // workspaces still to be handled.
      for ( int wsNdx = wsList.Count - 2; wsNdx >= 0; wsNdx -= 2 )
      {
        int wsStart = wsList[ wsNdx ];
        int wsEnd = wsList[ wsNdx + 1 ];
        // Both searches are limited to this workspace's span, so a toolbar list from the next
        // workspace is never matched.
        int wsToolbarsStartNdx = pCUIFileData.IndexOf( m_sStartToolbarRootTag, wsStart, ( wsEnd - wsStart ) + 1 ); // Index of the start of the WS toolbars list
        int wsToolbarsEndNdx = pCUIFileData.IndexOf( m_sEndToolbarRootTag, wsStart, ( wsEnd - wsStart ) + 1 ); // Index of the end of the WS toolbars list
        if ( ( wsToolbarsStartNdx > -1 )  &&  ( wsToolbarsEndNdx > -1 ) )
        {
          // A toolbar already present in this workspace is not added again, so repeated installs
          // stay idempotent.
          int wsBBRibbonStart = pCUIFileData.IndexOf( m_sBBMenuName, wsToolbarsStartNdx, ( wsToolbarsEndNdx - wsToolbarsStartNdx ) + 1 );
          bool bBBRibbonFound = ( wsBBRibbonStart != -1 );
          if ( ( pProcessAdd ) && ( !bBBRibbonFound ) )
          { // Add CAD Manager XML code for the Pushbutton PDF toolbar to this workspace
            int ndxInsert = wsToolbarsEndNdx; // Insert CAD Manager XML code for the toolbar before the end of WS toolbars list
            // Steps back over the whitespace before the closing tag so the snippet, which brings
            // its own leading newline, lands right after the last entry.
            while ( ( ndxInsert > 0 ) && ( char.IsWhiteSpace( pCUIFileData[ ndxInsert - 1 ] ) ) )
            { // Track back to start of new console line
              --ndxInsert;
            }
            // Draft and Annotation and 3D Modeling workspaces get the toolbar hidden, since they
            // use the ribbon; Classic and any other workspace gets it shown.
            if ( ( ( wsStart < ndxDraftWS ) && ( wsEnd > ndxDraftWS ) )  ||  // Ribbon workspaces hide the PbPDF toolbar
                 ( ( wsStart < ndxModelWS ) && ( wsEnd > ndxModelWS ) ) )
              pCUIFileData = pCUIFileData.Insert( ndxInsert, m_ToolbarHide ); // Ribbon workspace; hide PbPDF toolbar
            else
              pCUIFileData = pCUIFileData.Insert( ndxInsert, m_ToolbarShow ); // Other workspace; show PbPDF toolbar
          }
          else if ( ! pProcessAdd )
          {
            if ( bBBRibbonFound )
            { // Remove CAD Manager XML code for the pushbuttonPDF toolbar
              // Searches back from the pUID match for the enclosing opening tag and forward for
              // its closing tag, then also removes the whitespace before it, so the layout the
              // insert made is restored.
              int wsBBStartRibbonAdd = pCUIFileData.LastIndexOf( m_sStartWSToolbarTag, wsBBRibbonStart ) ; // Find <WSToolbar
              int wsBBEndRibbonAdd = pCUIFileData.IndexOf( m_sEndWSToolbarTag, wsBBRibbonStart ); // Find </WSToolbar>
              if ( ( wsBBStartRibbonAdd != -1 )  &&  ( wsBBEndRibbonAdd != -1 ) )
              {
                while ( ( wsBBStartRibbonAdd > 0 )  &&  ( Char.IsWhiteSpace( pCUIFileData[ wsBBStartRibbonAdd - 1 ] ) ) ) // Track back to start of <XML
                {
                  --wsBBStartRibbonAdd;
                }
                wsBBEndRibbonAdd += m_sEndWSToolbarTag.Length; // Advance to end of matching </WSToolbar>
                pCUIFileData = pCUIFileData.Remove( wsBBStartRibbonAdd, wsBBEndRibbonAdd - wsBBStartRibbonAdd ); // remove lines
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reverses AddMenus: removes the per-user ARX key, the copied images and menus and the PMP
    /// files, then takes this product's entries out of the profile and the main CUI.
    /// </summary>
    public override bool DeleteMenus()
    {
      try
      {
        AdminManager.log.Begin( "AutoCAD17Plugin.DeleteMenus" );

        RegistryKey acadInstallDirKey = Registry.LocalMachine.OpenSubKey( m_sRegKeyPathLM );
        if ( acadInstallDirKey != null )
        {
          acadInstallDirKey.Close();
          if (IEPlugin2.IsUserSYSTEM)
          {
            MirilixPlugin.DeleteUserSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH);
          }
          else
            Registry.CurrentUser.DeleteSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH, false);

          string sAutocadFolder = GetAcadAppDataPath();
          // Ensures a trailing backslash since the folder names below are appended directly.
          if ( !sAutocadFolder.EndsWith( @"\" ) )
            sAutocadFolder += @"\";
          string sAutocadSupportFolder = sAutocadFolder + @"Support\";
          string sAutoCadPC3Folder = sAutocadFolder + @"Plotters\PMP Files\";
          if ( m_bUsesRibbon )
          {
            // delete the extra PNG toolbar bitmap files
            File.Delete( sAutocadSupportFolder + BB_PDF_16_PNG ); 
            File.Delete( sAutocadSupportFolder + BB_PDF_32_PNG ); 
            File.Delete( sAutocadSupportFolder + BB_SET_16_PNG ); 
            File.Delete( sAutocadSupportFolder + BB_SET_32_PNG ); 
            File.Delete( sAutocadSupportFolder + BB_BAT_16_PNG ); 
            File.Delete( sAutocadSupportFolder + BB_BAT_32_PNG ); 
            File.Delete( sAutocadSupportFolder + BB_OLP_16_PNG ); 
            // delete the extra BMP toolbar file files
            File.Delete( sAutocadSupportFolder + BB_PDF_16_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_PDF_LG_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_SET_16_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_SET_LG_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_BAT_16_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_BAT_LG_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_OLP_16_BMP ); 
          }
          else
          {
            // delete the extra BMP toolbar file files
            File.Delete( sAutocadSupportFolder + BB_PDF_SM_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_PDF_LG_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_SET_SM_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_SET_LG_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_BAT_SM_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_BAT_LG_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_OLP_SM_BMP ); 
            File.Delete( sAutocadSupportFolder + BB_OLP_LG_BMP ); 
          }
          if ( File.Exists( sAutocadSupportFolder + BB_MENU_CUI ) )
            File.Delete( sAutocadSupportFolder + BB_MENU_CUI ); 

          // delete the extra toolbar files supplied by PbPDF to earlier versions of AutoCAD
          File.Delete( sAutocadSupportFolder + BB_MENU_MNR ); 
          File.Delete( sAutocadSupportFolder + BB_MENU_MNC );

          bool bMakeBackup = true;
          ProcessPMPFiles( bMakeBackup, null, sAutoCadPC3Folder, new string[] { BB_PSDRV_PMP, BB_DWFDRV_PMP } );

          bool bRetVal = true;
          // The ribbon profile entry is removed only for R17.2; the result is combined with the
          // CUI removal, so either failing makes the method return false.
          if ( m_bUsesRibbon ) // remove profile for R17.2 and greater
            bRetVal = RemoveProfileEntry( m_sRoamableFolder + @"Support\Profiles\Unnamed Profile", @"Profile.aws" );

          bool bRetVal2 = RemoveCUIFile( m_sRoamableFolder + "Support", ACAD_MENU_CUI, BB_MENU_CUI, false );
          return ( bRetVal && bRetVal2 );
        }
      }
      catch (Exception ex)
      {
        AdminManager.log.Err( null, null, ex );
        return false;
      }
      finally
      {
        AdminManager.log.End( null );
      }
      // Reached only when the machine product key is missing; treated as success.
      return true;
    }

    public override void Rename()
    {
      AdminManager.log.Log( "AutoCAD17Plugin.Rename", "" );

      DoRename();
    }

    /// <summary>
    /// Ignores the flags and always marks this plugin for selection, returning false.
    /// </summary>
    public override bool CheckInstallFlags(int pInstFlags)
    {
      m_bNewSelected = true;
      return false;
    }
  }
}
