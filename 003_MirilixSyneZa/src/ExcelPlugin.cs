using System;
using System.Collections.Generic;
using SelviDex;
using Excel = Microsoft.Office.Interop.Excel;

namespace Mirilix.SyneZa
{
  /// <summary>
  /// The Excel plug-in's connection to the Excel application: taking it when the add-in starts the
  /// plug-in, and quitting it.
  /// </summary>
  public partial class ExcelPlugin
  {
    /// <summary>
    ///	Takes the Excel application the add-in is connected to
    /// </summary>
    public override bool Initialize(object pNativeApp)
    {
      bool bRetVal = true;

      try
      {
        PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");

        m_oNativeApp = pNativeApp;
        m_oExcelApp = (Excel.Application)pNativeApp;

        m_oGlobalConversionSettings = new ExcelConversionSettings();

        // Workbooks opened, made and saved in Excel are reported to the plug-in's listeners.
        EnableOpenDocEvent();
        m_oExcelApp.NewWorkbook += OnDocNewX;
        m_oExcelApp.WorkbookBeforeSave += OnDocBeforeSave;

        _analytics?.Start(new[] { new KeyValuePair<string, string>("pluginVer", GetOfficeVersion()) });
        openedAnalytics = _analytics != null;
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err(e);
        bRetVal = false;
      }
      finally
      {
        PushbuttonPub.log.End();
      }
      return bRetVal;
    }

    /// <summary>
    /// Stops reporting opened workbooks, while the plug-in opens one itself.
    /// </summary>
    internal void DisableOpenDocEvent()
    {
      if (m_oExcelApp != null)
        m_oExcelApp.WorkbookOpen -= OnDocOpenX;
    }

    /// <summary>
    /// Reports the workbooks Excel opens (once, however often it is called).
    /// </summary>
    internal void EnableOpenDocEvent()
    {
      if (m_oExcelApp != null)
      {
        m_oExcelApp.WorkbookOpen -= OnDocOpenX;
        m_oExcelApp.WorkbookOpen += OnDocOpenX;
      }
    }

    public override void QuitApp()
    {
      try
      {
        PushbuttonPub.log.Begin(CLASS_NAME + "QuitApp()");
        if (m_oExcelApp != null)
        {
          if (openedAnalytics)
          {
            _analytics.Stop();
          }

          // Excel quits without saving: open workbooks with changes are discarded.
          foreach (Excel.Workbook lWorkbook in m_oExcelApp.Workbooks)
          {
            lWorkbook.Saved = true;
          }
          DisableOpenDocEvent();
          m_oExcelApp.NewWorkbook -= OnDocNewX;
          m_oExcelApp.WorkbookBeforeSave -= OnDocBeforeSave;
          m_oExcelApp.Quit();
          ReleaseObject(m_oExcelApp);
          m_oExcelApp = null;
        }
      }
      catch (Exception err)
      {
        PushbuttonPub.log.Err("", "", err);
      }
      finally
      {
        PushbuttonPub.log.End();
      }
    }
  }
}
