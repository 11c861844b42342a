/*
 * Installs and removes a CAD-application add-on. Init detects the application from a machine-wide
 * registry key passed to the constructor. AddMenus registers a loader subkey and copies toolbar
 * bitmaps, menu files and plotter files into the application's Support and Drv folders;
 * DeleteMenus removes them again. Static helpers copy bundled PC3, PMP and DWF files into a chosen
 * folder behind a progress form, passing the destination and mode through two static fields that
 * the worker reads. Further helpers edit the user's XML-like menu customization file, inserting or
 * removing a partial-menu entry after taking a one-time backup.
 */
#region Using directives

using System;
using System.IO;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using Mirilix.Utilities.GUI;

#endregion

namespace Mirilix.PbMngr5
{
  /// <summary>
  /// Summary description for AutoCADDataAccess
  /// </summary>
  public class AutoCADPlugin : MirilixPlugin
  {
    /// <summary>
    /// Relative to HKEY_CURRENT_USER; GetPC3Folder reads its PC3Path value to override the default
    /// PC3 folder.
    /// </summary>
    public const string REG_KEY_ACAD_APP    = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";

    /// <summary>
    /// AddMenus writes this as REGPATH under the loader subkey, and Init marks the add-on selected
    /// only when the stored REGPATH equals it exactly, so both uses must stay identical.
    /// </summary>
    protected const string REG_KEY_ARX_PATH		   = @"\\HKEY_LOCAL_MACHINE\Software\Mirilix Software\Pushbutton PDF\AutoCAD\ARX";
    /// <summary>
    /// Appended to m_sRegKeyPath under HKEY_LOCAL_MACHINE to form the loader subkey that AddMenus
    /// creates, DeleteMenus removes and Init reads.
    /// </summary>
    protected const string REG_KEY_ARX_SUBPATH		 = @"\Applications\PushbuttonPDF";
    /// <summary>
    /// Appended to m_sRegKeyPath under HKEY_CURRENT_USER; each subkey is one user profile scanned
    /// by ProcessPMPFiles.
    /// </summary>
    protected const string REG_KEY_ACAD_PROFILES   = @"\Profiles";
    /// <summary>
    /// Only the profile with this literal name is consulted by GetMenuFile for the MenuFile value.
    /// </summary>
    protected const string GENERAL_CONFIG_PATH	   = @"\Profiles\<<Unnamed Profile>>\General Configuration";
    
    /// <summary>
    /// Stored as LOADCTRLS beside REGPATH by AddMenus.
    /// </summary>
    protected const int REG_KEY_ARX_LOADCTRLS       = 2;

    /// <summary>
    /// Bitmaps copied into Support by AddMenus and deleted by DeleteMenus; both methods list the
    /// same eight files, so a new bitmap must be added to each.
    /// </summary>
    protected const string BB_PDF_SM_BMP = "BbPdfSm.bmp";
    protected const string BB_PDF_LG_BMP = "BbPdfLg.bmp";
    protected const string BB_SET_SM_BMP = "BbSetSm.bmp";
    protected const string BB_SET_LG_BMP = "BbSetLg.bmp";
    protected const string BB_BAT_SM_BMP = "BbBatSm.bmp";
    protected const string BB_BAT_LG_BMP = "BbBatLg.bmp";
    protected const string BB_OLP_SM_BMP = "BbOLPSm.bmp";
    protected const string BB_OLP_LG_BMP = "BbOLPLg.bmp";
    /// <summary>
    /// Text that CheckCUIFile looks for in the main menu file to decide whether the partial menu is
    /// already referenced.
    /// </summary>
    protected const string BB_LT_MENU_CUI = "pbpdflt.cui";

    protected const string BB_MENU_CUI   = "PbPDF.cui";
    /// <summary>
    /// AddMenus copies the MNS and MNU files and deletes the MNR and MNC files; DeleteMenus deletes
    /// all four.
    /// </summary>
    protected const string BB_MENU_MNS   = "PbPDF.mns";
    protected const string BB_MENU_MNU   = "PbPDF.mnu";
    protected const string BB_MENU_MNC   = "PbPDF.mnc";
    protected const string BB_MENU_MNR   = "PbPDF.mnr";

    protected const string BB_PMP_EXT = "*.pmp";
    protected const string BB_PC3_EXT = "*.pc3";
    /// <summary>
    /// Plotter files that AddMenus and DeleteMenus pass to ProcessPMPFiles; BB_PSDRV_PMP is also
    /// copied by the PC3 copy worker.
    /// </summary>
    protected const string BB_PSDRV_PMP = "Mirilix.pmp";
    protected const string BB_DWFDRV_PMP = "Mirilix DWF.pmp";
    protected const string BB_PDFDRV_PMP = "Mirilix PDF Printer.pmp";

    /// <summary>
    /// Added to the base class's process list by the constructor and returned by GetProcessNames.
    /// </summary>
    protected const string ACAD_PROCESS_NAME = "acad";

    /// <summary>
    /// Returns the default folder under the common application-data folder when pDefault is true;
    /// otherwise the per-user PC3Path value, falling back to that default when the key or value is
    /// absent.
    /// </summary>
    public static string GetPC3Folder(bool pDefault)
    {
      string sPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mirilix Software\Pushbutton PDF\AutoCAD\PC3");
      if (!pDefault)
      {
        RegistryKey hKeyApp = Registry.CurrentUser.OpenSubKey(REG_KEY_ACAD_APP);
        if (hKeyApp != null)
        {
          sPath = (string)hKeyApp.GetValue("PC3Path", sPath);
          hKeyApp.Close();
        }
      }
      return sPath;
    }

    /// <summary>
    /// Shared by CopyPC3FilesToFolder and DoProcessCopyPC3; because they are static, two copies
    /// running at once would overwrite each other's destination and mode.
    /// </summary>
    private static string m_sDest;
    private static CopyFilesEnum m_copy;
    /// <summary>
    /// Copies each source file into m_sDest, which must already end with a backslash, according to
    /// m_copy: All deletes any existing target first (delete errors ignored) and then overwrites,
    /// while Merge copies only files whose name is absent from the destination. Any other mode
    /// copies nothing. The progress bar advances by 25 after the batch whatever the file count,
    /// even for zero files.
    /// </summary>
    private static void CopyFilesToFolder(Mirilix.Utilities.GUI.IProgressCallback pCallback, string[] files)
    {
      string sFile;
      string sDest;
      foreach (string szFile in files)
      {
        switch (m_copy)
        {
          case CopyFilesEnum.All:   // Delete ALL files
            sFile = Path.GetFileName(szFile);
            sDest = m_sDest + sFile;
            try
            {
              if (File.Exists(sDest))
                File.Delete(sDest);
            }
            catch { }
            FormProgress.SetText(pCallback, "Copying file: " + sFile);
            // Copy errors are not caught here, so the first failure abandons this and the later
            // batches and reaches the worker's catch.
            File.Copy(szFile, m_sDest + sFile, true);
            break;

          case CopyFilesEnum.Merge:   // ONLY copy MISSING files
            sFile = Path.GetFileName(szFile);
            sDest = m_sDest + sFile;
            if (!File.Exists(sDest))
            {
                FormProgress.SetText(pCallback, "Copying file: " + sFile);
                File.Copy(szFile, m_sDest + sFile, true);
            }
            break;
        }
      }
      FormProgress.Inc(pCallback, 25);
    }

    /// <summary>
    /// Worker run by the progress form. It copies, in order, the PS PC3 files, the PS PMP file and
    /// every DWF file from the default PC3 folder. It sets Result to 0 on success; on any exception
    /// it sets Result to 2 and shows a warning owned by the progress form.
    /// </summary>
    private static void DoProcessCopyPC3(object pState)
    {
      IProgressCallback oCB = pState as IProgressCallback;
      Application.DoEvents();
      try
      {
        if (oCB != null)
          oCB.Begin(0, 100);

        string sSource = GetPC3Folder(true);

        // CopyFilesToFolder builds target paths by plain concatenation, so the separator is
        // appended once here before the first batch.
        m_sDest += "\\";

        string[] files = Directory.GetFiles(sSource, "Mirilix PS*.pc3");
        CopyFilesToFolder(oCB, files);

        // copy all PS pmp files
        files = Directory.GetFiles(sSource, BB_PSDRV_PMP);
        CopyFilesToFolder(oCB, files);

        // copy all DWF files
        files = Directory.GetFiles(sSource, "Mirilix DWF*.*");
        CopyFilesToFolder(oCB, files);

        oCB.Result = 0;
        // Progress reaches 3 × 25 + 10 = 85 of the 0–100 range set by Begin before End is called.
        FormProgress.Inc(oCB, 10);
        System.Threading.Thread.Sleep(100);   // small delay so form may be closed
      }
      catch (Exception ex)
      {
        oCB.Result = 2;
        MessageBox.Show(oCB as IWin32Window, "Error copying file:\n" + ex.Message, "Error Copying File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        FormPbMngr.log.Err("DoProcessCopyPC3", null, ex);
      }
      finally
      {
        // Cleared on every path, so the next call must set a fresh destination and the appended
        // backslash is not kept.
        m_sDest = null;
        if (oCB != null) oCB.End();
      }
      Application.DoEvents();
    }

    /// <summary>
    /// Stores the destination and mode in the static fields before ProgressShow starts
    /// DoProcessCopyPC3, which reads them, then returns true when the form's Result is 0.
    /// Exceptions from showing the form are logged and give false.
    /// </summary>
    public static bool CopyPC3FilesToFolder(IWin32Window pOwner, string pDestFolder, CopyFilesEnum pCopy)
    {
      try
      {
        m_sDest = pDestFolder;
        m_copy = pCopy;
        FormProgress oProgress = FormProgress.ProgressShow(pOwner, new System.Threading.WaitCallback(DoProcessCopyPC3), "Copy PC3 Files");
        Application.DoEvents();
        return (oProgress.Result == 0);
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err("AutoCADPlugin.CopyPC3FilesToFolder", null, ex);
        return false;
      }
    }

    /// <summary>
    /// pAutoCadKeyPath is a HKEY_LOCAL_MACHINE subkey path for one installed application; Init runs
    /// here, so IsInitialized reflects detection as soon as construction ends.
    /// </summary>
    public AutoCADPlugin(string pAutoCadKeyPath)
      : base(pAutoCadKeyPath)
    {
      Init();
      m_oProcessList.Add(ACAD_PROCESS_NAME);
    }

		/// <summary>
		/// The plug-in counts as initialized only when AcadLocation is a non-empty string other
		/// than the placeholder "$empty$". It is then selected when the loader subkey's REGPATH
		/// equals REG_KEY_ARX_PATH. If the key is absent, OpenSubKey gives null and the next call
		/// throws; that exception is logged and the stored flag is returned.
		/// </summary>
		public override bool Init()
		{
			try
			{
        FormPbMngr.log.Begin("AutoCADPlugin.Init");
        RegistryKey hKeyAcad = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);

        m_sAppFolder = (string)hKeyAcad.GetValue("AcadLocation");
        if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
				{
          m_sProductName = (string)hKeyAcad.GetValue("ProductName");
					m_sDescription = m_sProductName;

          RegistryKey hKeyArx = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
          if (hKeyArx != null)
          {
            string sRegPath = (string)hKeyArx.GetValue("REGPATH");
            m_bSelected = sRegPath == REG_KEY_ARX_PATH;
						hKeyArx.Close();
					}
					m_bIsInitialized = true;
				}
        hKeyAcad.Close();
			}
			catch (Exception ex)
			{
        FormPbMngr.log.Err(null, null, ex);
			}
			finally { FormPbMngr.log.End(m_bIsInitialized.ToString()); }
      return m_bIsInitialized;
		}

    /// <summary>
    /// Accepts the pro, CAD and server product codes declared in the base class.
    /// </summary>
    public override bool SupportedLicenseCode(int pProductCode)
    {
      return ((pProductCode == PRODUCT_CODE_PRO) || (pProductCode == PRODUCT_CODE_ACAD) || (pProductCode == PRODUCT_CODE_SERVER));
    }
    /// <summary>
    /// Tests only the CAD bit (value 2): flags 6 (2 | 4) pass, flags 4 fail.
    /// </summary>
    public override bool CheckInstallFlags(int pInstFlags)
    {
      return ((pInstFlags & INSTALL_FLAG_AUTOCAD) != 0);
    }

    /// <summary>
    /// A null, empty or missing destination folder skips all files. For each named file, deleting
    /// removes it only if it exists and its full path starts with "c:" in any case. Adding copies
    /// it from pSourcePath only when the target is absent, never overwriting. A failure on one file
    /// is logged and the loop goes on.
    /// </summary>
    protected void ProcessFilesNow(bool pDelete, string pSourcePath, string pDestPath, params string[] pFiles)
    {
      if ((pDestPath != null) && (pDestPath.Length > 0) && (Directory.Exists(pDestPath)))
      {
        foreach (string sFile in pFiles)
        {
          try
          {
            string sDestPath = Path.Combine(pDestPath, sFile);
            bool bDestExists = File.Exists(sDestPath);
            if (pDelete && (bDestExists == true))
            {
              if (sDestPath.ToLower().StartsWith(@"c:"))
                File.Delete(sDestPath);
            }
            else if (!pDelete && (bDestExists == false))
            {
              string sSrcPath = Path.Combine(pSourcePath, sFile);
              File.Copy(sSrcPath, sDestPath);
            }
          }
          catch (Exception ex)
          {
            FormPbMngr.log.Err("AutoCADPlugin.ProcessPMPFiles", null, ex);
          }
        }
      }
    }
    /// <summary>
    /// When the per-user Profiles key exists, ProcessFilesNow runs once per profile on that
    /// profile's PrinterDescDir, and pDestPath is not used. pDestPath is used only when the
    /// Profiles key is absent. A profile without a General key is skipped; an absent PrinterDescDir
    /// gives null, which ProcessFilesNow ignores.
    /// </summary>
    protected void ProcessPMPFiles(bool pDelete, string pSourcePath, string pDestPath, params string[] pFiles)
    {
      try
      {
        string sPrinterDescDir = pDestPath;
        // check if any user-specific profiles are set in AutoCAD
        RegistryKey hKeyArx = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + REG_KEY_ACAD_PROFILES);
        if (hKeyArx != null)
        {
          string[] sProfiles = hKeyArx.GetSubKeyNames();
          hKeyArx.Close();

          foreach (string sProfile in sProfiles)
          {
            string	sKeyPath = m_sRegKeyPath + @"\Profiles\" + sProfile + @"\General";

            RegistryKey	hKeyArx1 = Registry.CurrentUser.OpenSubKey(sKeyPath);
            if (hKeyArx1 != null)
            {
              sPrinterDescDir = (string)hKeyArx1.GetValue("PrinterDescDir");
              hKeyArx1.Close();
              ProcessFilesNow(pDelete, pSourcePath, sPrinterDescDir, pFiles);
            }
          }
        }
        else	// Check default location
          ProcessFilesNow(pDelete, pSourcePath, sPrinterDescDir, pFiles);
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err("AutoCADPlugin.ProcessPMPFiles", null, ex);
      }
    }

    /// <summary>
    /// Creates the loader subkey, copies the eight bitmaps and the MNS and MNU menus into Support
    /// with overwrite, and adds the PMP files without overwrite, then deletes the MNR and MNC
    /// files. Any exception returns false and leaves the steps already done in place.
    /// </summary>
    public override bool AddMenus()
		{
			try
			{
        FormPbMngr.log.Begin("AutoCADPlugin.AddMenus");
        RegistryKey reg = Registry.LocalMachine.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
        reg.SetValue("REGPATH", REG_KEY_ARX_PATH);
        reg.SetValue("LOADCTRLS", REG_KEY_ARX_LOADCTRLS);
        reg.Close();

        string sInstall = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"Mirilix Software\Pushbutton PDF\AutoCAD");
        string sSource = sInstall + @"\Menus\";
        // m_sAppFolder is the AcadLocation value read by Init.
        string sDest = m_sAppFolder + @"\Support\";
        string sCADDrv = sInstall + @"\PC3\";
        string sPMPDest = m_sAppFolder + @"\Drv\";
        File.Copy(sSource + BB_PDF_SM_BMP, sDest + BB_PDF_SM_BMP, true);
        File.Copy(sSource + BB_PDF_LG_BMP, sDest + BB_PDF_LG_BMP, true);
        File.Copy(sSource + BB_SET_SM_BMP, sDest + BB_SET_SM_BMP, true);
        File.Copy(sSource + BB_SET_LG_BMP, sDest + BB_SET_LG_BMP, true);
        File.Copy(sSource + BB_BAT_SM_BMP, sDest + BB_BAT_SM_BMP, true);
        File.Copy(sSource + BB_BAT_LG_BMP, sDest + BB_BAT_LG_BMP, true);
        File.Copy(sSource + BB_OLP_SM_BMP, sDest + BB_OLP_SM_BMP, true);
        File.Copy(sSource + BB_OLP_LG_BMP, sDest + BB_OLP_LG_BMP, true);

        // PBPDF 1.40 -----------------------------------------------------------
        File.Copy(sSource + BB_MENU_MNS, sDest + BB_MENU_MNS, true);
        File.Copy(sSource + BB_MENU_MNU, sDest + BB_MENU_MNU, true);
        // sPMPDest receives the files only when no per-user Profiles key exists; otherwise each
        // profile's printer-description folder does.
        ProcessPMPFiles(false, sCADDrv, sPMPDest, BB_PSDRV_PMP, BB_DWFDRV_PMP);
        // PBPDF 1.40 -----------------------------------------------------------

        // if file exists delete
        File.Delete(sDest + BB_MENU_MNR);
        File.Delete(sDest + BB_MENU_MNC);
			}
			catch (Exception ex)
			{
        FormPbMngr.log.Err(null, null, ex);
				return false;
			}
      finally { FormPbMngr.log.End(null); }
      return true;
    }

    /// <summary>
    /// Reverses AddMenus. It deletes the loader subkey without error if it is absent, deletes the
    /// bitmaps and the four menu files, and then has ProcessPMPFiles remove the PMP files on drive
    /// C:. An exception stops the remaining deletions and returns false.
    /// </summary>
    public override bool DeleteMenus()
		{
			try
			{
        FormPbMngr.log.Begin("AutoCADPlugin.DeleteMenus");
        Registry.LocalMachine.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);

        string sSource = m_sAppFolder + @"\Support\";
        string sCADDrv = m_sAppFolder + @"\Drv\";
        File.Delete(sSource + BB_PDF_SM_BMP);
        File.Delete(sSource + BB_PDF_LG_BMP);
        File.Delete(sSource + BB_SET_SM_BMP);
        File.Delete(sSource + BB_SET_LG_BMP);
        File.Delete(sSource + BB_BAT_SM_BMP);
        File.Delete(sSource + BB_BAT_LG_BMP);
        File.Delete(sSource + BB_OLP_SM_BMP);
        File.Delete(sSource + BB_OLP_LG_BMP);
        File.Delete(sSource + BB_MENU_MNS);
        File.Delete(sSource + BB_MENU_MNU);
        File.Delete(sSource + BB_MENU_MNR);
        File.Delete(sSource + BB_MENU_MNC);
        // The source path is null because the delete branch of ProcessFilesNow never reads it.
        ProcessPMPFiles(true, null, sCADDrv, BB_PSDRV_PMP, BB_DWFDRV_PMP);
			}
			catch (Exception ex)
			{
        FormPbMngr.log.Err(null, null, ex);
				return false;
			}
      finally { FormPbMngr.log.End(null); }
      return true;
		}

    /// <summary>
    /// When the profile key exists, the result is its MenuFile value (or path\filename if that
    /// value is absent) with the extension changed to .CUI; for example, menu.mnu becomes menu.CUI.
    /// Without the key, path\filename is returned unchanged. Errors are logged and the path
    /// computed so far is returned.
    /// </summary>
    protected string GetMenuFile(string path, string filename)
    {
      string sFile = Path.Combine(path, filename);

      try
      {
        RegistryKey hKeyArx = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + GENERAL_CONFIG_PATH);
        if (hKeyArx != null)
        {
          sFile = (string)hKeyArx.GetValue("MenuFile", sFile);
          hKeyArx.Close();
          sFile = Path.ChangeExtension(sFile, ".CUI");
        }
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
      }
      return sFile;
    }

    /// <summary>
    /// True only when the resolved menu file exists and its text contains BB_LT_MENU_CUI anywhere
    /// as a case-sensitive substring; a missing file or a read error gives false.
    /// </summary>
    protected bool CheckCUIFile(string path, string filename)
    {
      try
      {
        string sFile = GetMenuFile(path, filename);
        if (!File.Exists(sFile)) return false;

        StreamReader oSr = new StreamReader(sFile, Encoding.UTF8);
        string sText = oSr.ReadToEnd();
        oSr.Close();
        if (sText.IndexOf(BB_LT_MENU_CUI) > -1)
          return true;
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
      }
      return false;
    }
    /// <summary>
    /// Before editing, the menu file is copied once to a _BB.bak backup, which is never
    /// overwritten. The new PartialMenuFile entry goes before the first closing CommonItems tag.
    /// Returns true if the name was already present or the entry was written, and false if the file
    /// or the closing tag is missing or an error occurs.
    /// </summary>
    protected bool AddCUIFile(string path, string filename, string bbCuiFile)
    {
      try
      {
        string sFile = GetMenuFile(path, filename);
        string sbak = sFile + "_BB.bak";
        if (!File.Exists(sFile)) return false;
        if (!File.Exists(sbak)) File.Copy(sFile, sbak);

        // OK, Read the file
        StreamReader oSr = new StreamReader(sFile, Encoding.UTF8);
        string sText = oSr.ReadToEnd();
        oSr.Close();
        // The presence check matches the bare file name anywhere in the text, not only inside a
        // PartialMenuFile element.
        if (sText.IndexOf(bbCuiFile) > -1) return true;

        // Find the </CommonItems> tag - we will insert before it
        int iOff = sText.IndexOf("</CommonItems>");
        if (iOff > -1)
        {
          // find the end of the line
          int iln = sText.LastIndexOf('\n', iOff);
          int iRep = sText.LastIndexOf("<CommonItems>", iOff);
          if ((iln == -1) || (iln < iRep)) iln = iOff;

          // OK - we have a place to do this, now create the data to insert
          string sIns = "        <PartialMenuFile>" + bbCuiFile + "</PartialMenuFile>";
          sText = sText.Insert(iln, sIns);
          // Save it out again.
          StreamWriter oSw = new StreamWriter(sFile, false, Encoding.UTF8);
          oSw.Write(sText);
          oSw.Close();
          return true;
        }
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
        return false;
      }
      return false;
    }

    /// <summary>
    /// Takes the same one-time backup as AddCUIFile. It finds the first case-insensitive match of
    /// the name plus closing tag and removes the element together with the whitespace before it.
    /// Returns true once that end text is found, even when no opening tag precedes it and nothing
    /// is written; false when the file or entry is missing or an error occurs.
    /// </summary>
    protected bool RemoveCUIFile(string path, string filename, string bbCuiFile)
    {
      try
      {
        string sFile = GetMenuFile(path, filename);
        string sbak = sFile + "_BB.bak";
        if (!File.Exists(sFile)) return false;
        if (!File.Exists(sbak)) File.Copy(sFile, sbak);

        // OK, Read the file
        StreamReader oSr = new StreamReader(sFile, Encoding.UTF8);
        string sText = oSr.ReadToEnd();
        oSr.Close();

        // Find the end of our partial menu file entry
        string sRem = bbCuiFile + "</PartialMenuFile>";
        int iOff = sText.IndexOf(sRem, StringComparison.CurrentCultureIgnoreCase);
        if (iOff > -1)
        {
          // Then we need to find the beginning <PMF> tag
          int iPMF = sText.LastIndexOf("<PartialMenuFile>", iOff, StringComparison.CurrentCultureIgnoreCase);
          if (iPMF > -1)
          {
            while((iPMF > 0)&&(char.IsWhiteSpace(sText[iPMF-1]))) iPMF--;
            int iLen = (iOff - iPMF) + sRem.Length;
            sText = sText.Remove(iPMF, iLen);
            // Save it out again.
            StreamWriter oSw = new StreamWriter(sFile, false, Encoding.UTF8);
            oSw.Write(sText);
            oSw.Close();
          }
          return true;
        }
      }
      catch (Exception ex)
      {
        FormPbMngr.log.Err(null, null, ex);
        return false;
      }
      return false;
    }
  }
}
