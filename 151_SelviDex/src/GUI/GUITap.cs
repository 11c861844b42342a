/*
 * Builds and runs the plugin's tab-in dialogs. The constructor reads tab-in entries from a
 * LocalMachine registry key and orders them by priority. It loads each matching assembly into a
 * list for the multi-tab form, and for two particular captions also into a list for the single-tab
 * form. ShowAllTabs and ShowSingleTab show those forms modally. When a tab-in asks for a point or
 * rectangle, they let the user pick it in the active document and then reopen the dialog with that
 * location. Page additions from the plugin are forwarded to the multi-tab tab-ins.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Dependencies;

using _CL = Mirilix.Plugin.Localization.CoreLoc;
using System;

namespace SelviDex.GUI
{
  public sealed class GUITap : IGUITap
  {
    /// <summary>
    /// Both forms are created once in the constructor and reused; tab-ins are attached before each
    /// showing and removed after it.
    /// </summary>
    GUITapForm m_GUITapForm;
    GUITapSingleForm m_GUITapSingleForm;
    APlugin m_oPlugin;
    /// <summary>
    /// Computed once, from the brand's product year. Each subkey below it is one tab-in, with its
    /// priority in the default value and Type, Path and Name values.
    /// </summary>
    private static readonly string PLUGINS_TABIN_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Tabins";

    /// <summary>
    /// Tab-ins shown together in GUITapForm; only these receive page additions and the shared OK,
    /// Cancel and Help clicks.
    /// </summary>
    List<ATabin> m_Tabins;
    /// <summary>
    /// Separate instances used only by ShowSingleTab, created for two captions in LoadTabIn.
    /// </summary>
    List<ATabin> m_SingleTabins;
    GUITapAboutInfo _info = new GUITapAboutInfo();	//Holds About dialog information
    public GUITap(APlugin pPlugin)
    {
      try
      {
        PushbuttonPub.log.Begin("SDK.GUITap.GUITap()");
        pPlugin.OnAddPage += new OnAddPageDelegate(OnAddPage);

        m_GUITapForm = new GUITapForm(pPlugin);
        m_GUITapSingleForm = new GUITapSingleForm(pPlugin);

        m_Tabins = new List<ATabin>();
        m_SingleTabins = new List<ATabin>();
        m_oPlugin = pPlugin;

        //get all Tabins from the registry

        List<string> tabinList;
        // A missing key is only logged, and the plugin then runs without tab-ins.
        IBBRegistryKey registryKey = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(PLUGINS_TABIN_REG_KEY);
        if (registryKey != null)
        {
          tabinList = new List<string>(registryKey.GetSubKeyNames());

          Hashtable htPriCProPri = new Hashtable();
          List<int> lstnPri = new List<int>();
          int nIndex = 0;

          foreach (string sTabin in tabinList)
          {
            try
            {
              IBBRegistryKey TabinSubKey = registryKey.OpenSubKey(sTabin);
              // The key is priority * 256 plus the enumeration index, so equal priorities keep
              // registry order and still get distinct Hashtable keys. Example: priority 3 at index
              // 0 gives 768 and priority 1 at index 2 gives 258, so the second loads first. A
              // missing or non-numeric priority throws, is logged, and that subkey is skipped.
              htPriCProPri.Add(int.Parse((string)TabinSubKey.GetValue("")) * 256 + nIndex++, TabinSubKey);
            }
            catch (System.Exception e)
            {
              PushbuttonPub.log.Err(null, null, e);
            }
          }
          int[] a = new int[htPriCProPri.Keys.Count];
          htPriCProPri.Keys.CopyTo(a, 0);
          lstnPri.AddRange(a);
          // Hashtable key order is unspecified, so the keys are copied out and sorted ascending to
          // get the load order.
          lstnPri.Sort();
          foreach (int n in lstnPri)
          {
            try
            {
              IBBRegistryKey TabinSubKey = (IBBRegistryKey)htPriCProPri[n];
              string s_AppName = (string)TabinSubKey.GetValue("Type");
              // Type "all" matches any host regardless of case; any other Type must equal the host
              // application name exactly.
              if (s_AppName.ToLower() == "all" || s_AppName == m_oPlugin.GlobalConversionSettings.AppName)
                LoadTabIn((string)TabinSubKey.GetValue("Path"), (string)TabinSubKey.GetValue("Name"));
            }
            catch (System.Exception e)
            {
              PushbuttonPub.log.Err(null, null, e);
            }
          }
        }
        else
          PushbuttonPub.log.Log(null, "No Tabins Could Be Found.");
      }
      catch (System.Exception e)
      {
        PushbuttonPub.log.Err("SelviDex.GUITap.GUITap", null, e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }
    }

    /// <summary>
    /// Returns the final DialogResult as an int, or 0 (None) when the interface is already locked
    /// for this window.
    /// </summary>
    public int ShowAllTabs(System.IntPtr pHwnd)
    {
      DialogResult eResult = 0;
      try
      {
        PushbuttonPub.log.Begin("SDK.GUITap.ShowAllTabs()");

        if (m_oPlugin.GetInterfaceLocked(pHwnd))
        {
          return (int)eResult;
        }
        m_oPlugin.GetActiveDoc().Refresh();
        // These carry a picked location into the next opening of the dialog; they start empty.
        bool bMaintainSelection = false;
        double pointX = 0;
        double pointY = 0;
        double width = 0;
        double height = 0;
        try
        {

          do
          {
            if (m_GUITapForm != null)
            {
              // Tab-ins are attached again on every pass because ClearTabIns removes them after
              // each showing.
              foreach (ATabin Tabin in m_Tabins)
              {
                m_GUITapForm.ActivateTabIn(Tabin, bMaintainSelection, pointX, pointY, width, height);
              }
              WinWrapper win32Wrapper = new WinWrapper(pHwnd);
              //Save into app so we can get the main HWND
              m_oPlugin.Owner = win32Wrapper;
              eResult = m_GUITapForm.ShowDialog(win32Wrapper);
              m_GUITapForm.ClearTabIns();
              // Yes asks for conversion now: the lock is released first, and since Yes is not OK
              // the loop ends.
              if (eResult == DialogResult.Yes)
              {
                m_oPlugin.SetInterfaceLocked(false);
                m_oPlugin.ConvertToPDF(pHwnd);
              }
              else if (eResult == DialogResult.OK)	// One of the tabs must have requested point or rectangle location
              {
                // Only the first tab-in with a pending point or rectangle request is served per
                // pass.
                ATabin hPoint = null;
                foreach (ATabin Tabin in m_Tabins)
                {
                  if (Tabin.PointSelection != TabinPointSelectEnum.pbNone)
                  {
                    hPoint = Tabin;
                    break;
                  }
                }
                // If OK came back and no tab-in asked for a location, eResult stays OK and the
                // dialog opens again.
                if (hPoint != null)
                {
                  // The interface stays locked while the user picks in the document; the finally
                  // block below releases it.
                  m_oPlugin.SetInterfaceLocked(true);
                  if (hPoint.PointSelection == TabinPointSelectEnum.pbRectangle)
                  {
                    // The bitmap overload also passes the hot spot and scale settings; either
                    // overload's bool result becomes OK or Cancel.
                    if (hPoint.PreviewBitmap != null)
                      eResult = m_oPlugin.GetActiveDoc().GetRectangle(out pointX, out pointY, out width, out height, hPoint.PreviewBitmap, hPoint.PreviewHotSpot, hPoint.ScalePreviewBitmap, hPoint.PreviewBitmapScale, hPoint.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                    else
                      eResult = m_oPlugin.GetActiveDoc().GetRectangle(out pointX, out pointY, out width, out height, hPoint.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                  }
                  else // hPoint.PointSelection=pbPoint
                  {
                    if (hPoint.PreviewBitmap != null)
                      eResult = m_oPlugin.GetActiveDoc().GetPoint(out pointX, out pointY, hPoint.PreviewBitmap, hPoint.PreviewHotSpot, hPoint.ScalePreviewBitmap, hPoint.PreviewBitmapScale, hPoint.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                    else
                      eResult = m_oPlugin.GetActiveDoc().GetPoint(out pointX, out pointY, hPoint.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                  }
                  if (eResult == DialogResult.Cancel)		// User Cancels Mark-Location Dialog
                  {
                    // Clearing the request stops this tab-in from asking for a location again, and
                    // Cancel also ends the loop.
                    hPoint.PointSelection = TabinPointSelectEnum.pbNone;
                    bMaintainSelection = false;
                  }
                  else
                    bMaintainSelection = true;
                }
              }
            }
          }
          while (eResult == DialogResult.OK);	// Re-open Dialog with Tabins Maintained
        }
        catch (System.Exception e)
        {
          PushbuttonPub.log.Err(null, null, e);
          // Errors inside the dialog loop are shown in a message box owned by pHwnd as well as
          // logged; errors outside it are only logged.
          string sErrText = string.Format(_CL.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin, e.Message);
          PushbuttonPub.MsgBox(pHwnd, sErrText);
        }
        finally
        {
          // Runs whether the loop ended normally or by an exception, so a lock taken for location
          // picking is released.
          m_oPlugin.SetInterfaceLocked(false);
        }
        return (int)eResult;
      }
      catch (System.Exception e)
      {
        PushbuttonPub.log.Err("SelviDex.GUITap.ShowAllTabs", null, e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }
      return (int)eResult;
    }
    /// <summary>
    /// Shows only the single-form tab-ins whose Caption equals pName, titled with pName. If none
    /// matches, eResult stays 0 (None) and the loop ends.
    /// </summary>
    public int ShowSingleTab(System.IntPtr pHwnd, string pName)
    {
      DialogResult eResult = 0;

      try
      {
        PushbuttonPub.log.Begin("SDK.GUITap.ShowSingleTab()");

        if (m_oPlugin.GetInterfaceLocked(pHwnd))
        {
          return (int)eResult;
        }

        m_oPlugin.GetActiveDoc().Refresh();
        bool bMaintainSelection = false;
        double pointX = 0;
        double pointY = 0;
        double width = 0;
        double height = 0;

        try
        {
          do
          {
            if (m_GUITapForm != null)
            {
              foreach (ATabin Tabin in m_SingleTabins)
              {
                if (Tabin.Caption == pName)
                {
                  m_GUITapSingleForm.ActivateTabIn(Tabin, bMaintainSelection, pointX, pointY, width, height);
                  m_GUITapSingleForm.Text = pName;
                  eResult = m_GUITapSingleForm.ShowDialog(new WinWrapper(pHwnd));
                  // Detached after every showing so the tab-in can be activated again on the next
                  // pass.
                  m_GUITapSingleForm.DeActivateTabIn(Tabin);
                  if (eResult == DialogResult.OK)
                  {
                    m_oPlugin.SetInterfaceLocked(true);
                    switch (Tabin.PointSelection)
                    {
                      case TabinPointSelectEnum.pbRectangle:
                        if (Tabin.PreviewBitmap != null)
                          eResult = m_oPlugin.GetActiveDoc().GetRectangle(out pointX, out pointY, out width, out height, Tabin.PreviewBitmap, Tabin.PreviewHotSpot, Tabin.ScalePreviewBitmap, Tabin.PreviewBitmapScale, Tabin.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                        else
                          eResult = m_oPlugin.GetActiveDoc().GetRectangle(out pointX, out pointY, out width, out height, Tabin.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                        break;
                      case TabinPointSelectEnum.pbPoint:
                        if (Tabin.PreviewBitmap != null)
                          eResult = m_oPlugin.GetActiveDoc().GetPoint(out pointX, out pointY, Tabin.PreviewBitmap, Tabin.PreviewHotSpot, Tabin.ScalePreviewBitmap, Tabin.PreviewBitmapScale, Tabin.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                        else
                          eResult = m_oPlugin.GetActiveDoc().GetPoint(out pointX, out pointY, Tabin.LayoutName) ? DialogResult.OK : DialogResult.Cancel;
                        break;
                      case TabinPointSelectEnum.pbNone:
                        break;
                    }
                    if (eResult == DialogResult.Cancel)
                    {
                      Tabin.PointSelection = TabinPointSelectEnum.pbNone;
                      bMaintainSelection = false;
                    }
                    else
                      bMaintainSelection = true;
                  }
                }
              }
            }
          }
          while (eResult == DialogResult.OK);	// Re-open with or without point
        }
        catch (System.Exception e)
        {
          string sErrText = string.Format(_CL.Translated.MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin, e.Message);
          PushbuttonPub.MsgBox(pHwnd, sErrText);
          PushbuttonPub.log.Err(null, null, e);
        }
        finally
        {
          m_oPlugin.SetInterfaceLocked(false);
        }
        return (int)eResult;
      }
      catch (System.Exception e)
      {
        PushbuttonPub.log.Err("SelviDex.GUITap.ShowSingleTab", null, e);
      }
      finally
      {
        PushbuttonPub.log.End("0");
      }
      return (int)eResult;
    }

    /// <summary>
    /// Opens the logger's current file in Notepad through the shell and returns without waiting.
    /// Does nothing when the logger is null, has no open file path, or the file does not exist;
    /// start failures go to the same logger.
    /// </summary>
    public static void ShowLog(ILogger log)
    {
      if (log == null || string.IsNullOrEmpty(log.OpenLogFilePath) || !File.Exists(log.OpenLogFilePath))
        return;
      try
      {
        log.Begin("SDK.GUITap.ShowLog()");
        // Held only while the process is launched, serializing this with other code that locks the
        // same logger instance.
        lock (log)
        {

          using Process p = new Process();
          p.StartInfo.FileName = "notepad.exe";
          p.StartInfo.Arguments = log.OpenLogFilePath;
          p.StartInfo.UseShellExecute = true;
          p.Start();
        }
      }
      catch (System.Exception e)
      {
        log.Err("SDK.GUITap.ShowLog", null, e);
      }
      finally
      {
        log.End("0");
      }
    }

    /// <summary>
    /// Errors while opening help are logged and not passed to the caller.
    /// </summary>
    public void ShowHelp()
    {
      try
      {
        PushbuttonPub.log.Begin("SDK.GUITap.ShowHelp()");
        PushbuttonPub.ShowHelp(null, 10);
      }
      catch (System.Exception e)
      {
        PushbuttonPub.log.Err("SDK.GUITap.ShowHelp", null, e);
      }
      finally
      {
        PushbuttonPub.log.End("0");
      }
    }

    public void ShowAbout(System.IntPtr pHwnd)
    {
      PushbuttonPub.ShowAbout(pHwnd, _info);
    }

    /// <summary>
    /// Loads the assembly at location, creates the type named controlName, and adds the initialized
    /// instance to the multi-tab list. Each call resets the shared button texts and adds this
    /// tab-in's OnOk, OnCancel and OnHelp to those buttons, so with n tab-ins loaded one click
    /// calls n handlers in load order. A type name not found in the assembly yields null, Init then
    /// throws, and the error is logged.
    /// </summary>
    private void LoadTabIn(string location, string controlName) // Tooltip caption
    {
      try
      {
        // Every occurrence of "Tabins", in any letter case, is replaced, so a registered path
        // ...\Tabins\X.dll is loaded from ...\Tabins.net8\X.dll.
        location = location.Replace("Tabins", "Tabins.net8", StringComparison.InvariantCultureIgnoreCase);
        PushbuttonPub.log.Begin("SDK.GUITap.LoadTabIn()");

        PushbuttonPub.log.Log(null, "Loading Tabin " + controlName + " From " + location);
        Assembly assembly;
        ATabin galleryTabin = null;
        assembly = Assembly.LoadFrom(location);
        galleryTabin = (ATabin)assembly.CreateInstance(controlName);

        galleryTabin.Init(m_oPlugin);
        galleryTabin.Dock = DockStyle.Fill;
        galleryTabin.Visible = true;		//Set active

        m_Tabins.Add(galleryTabin);
        //Localize Text Here. Product-specific RESX in each tab-in

        m_GUITapForm.buttonOK.Text = _CL.Translated.M_oButtonOK;
        m_GUITapForm.buttonCancel.Text = _CL.Translated.ButtonCancel;
        m_GUITapForm.buttonHelp.Text = _CL.Translated.MenuHelp_Addin;
        m_GUITapForm.buttonCreatePDF.Text = _CL.Translated.ButtonCreatePDF;

        //Cancel, Ok, Help
        m_GUITapForm.buttonOK.Click += new System.EventHandler(galleryTabin.OnOk);
        m_GUITapForm.buttonCancel.Click += new System.EventHandler(galleryTabin.OnCancel);
        m_GUITapForm.buttonHelp.Click += new System.EventHandler(galleryTabin.OnHelp);

        // The captions are compared with the current translations, so which tab-ins get a
        // single-form copy depends on the active language. The copy is a separate instance and is
        // not wired to the multi-tab form buttons.
        if (galleryTabin.Caption == _CL.Translated.ToolBarButtonPageSetupToolTipText || galleryTabin.Caption == _CL.Translated.StrFilePropertiesCaption)
        {	// If Single Tab create two Tab ins for MultipleForm and SingleForm
          galleryTabin = (ATabin)assembly.CreateInstance(controlName);
          galleryTabin.Init(m_oPlugin);
          galleryTabin.Dock = DockStyle.Fill;
          galleryTabin.Visible = true;		//Set active

          m_SingleTabins.Add(galleryTabin);
        }
      }
      catch (System.Exception e)
      {
        PushbuttonPub.log.Err(null, "Error Loading Tabin", e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }
    }
    /// <summary>
    /// Each multi-tab tab-in reloads its settings before handling the page. A failure in one is
    /// logged with its stack trace and does not stop the rest; single-form instances are not
    /// notified.
    /// </summary>
    void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets)
    {
      try
      {
        PushbuttonPub.log.Begin("SDK.GUITap.OnAddPage()");
        foreach (ATabin Tabin in m_Tabins)
        {
          try
          {
            Tabin.LoadSettings();
            Tabin.OnAddPage(pPubDoc, pSheetName, pSilent, prefixSheets);
          }
          catch (System.Exception e)
          {
            PushbuttonPub.log.Err(null, null, e);
            PushbuttonPub.log.Log(e.StackTrace);
          }
        }
      }
      catch (System.Exception e)
      {
        PushbuttonPub.log.Err(null, null, e);
      }
      finally
      {
        PushbuttonPub.log.End();
      }
    }
  }
}
