/*
 * Ribbon plugin that handles four commands: settings, U3D export, copy to clipboard and PDF
 * export. Each export first passes the registration check and needs a non-empty selection. It then
 * sets m_sU3DFileName and shows a progress form whose worker calls
 * Navisworks3DModel.GenerateU3DFileStub with that path. The PDF export also writes an XML job file
 * and starts an external converter whose path comes from the registry. It watches the converter's
 * output to tell a slow converter from a hung one. The floating license is released after every
 * command.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Redline;
using Mirilix.Windows.Utilities;
using Microsoft.Win32;
using NavisworksRibbon.Dialogs;
using NavisworksRibbon.Settings;
using NavisworksRibbon.U3D;
using IProgressCallback = Mirilix.Core.Utilities.GUI.IProgressCallback;
using WinWrapper = Mirilix.Core.Utilities.WinWrapper;
using FormProgress = Mirilix.Windows.Utilities.UI.FormProgress;


namespace NavisworksRibbon
{
  /// <summary>
  /// The command ids declared here must match the strings switched on in ExecuteCommand and
  /// CanExecuteCommand.
  /// </summary>
  [Plugin("NavisworksRibbonCommandHandler", "BBSK",
    DisplayName = "Navisworks Ribbon")]
  [RibbonLayout("NavisworksRibbon.xaml")]
  [RibbonTab("ID_MIRILIX", DisplayName = "Mirilix")]

  [Command("ID_CREATEU3D")]
  [Command("ID_COPY2CLIPBOARD")]
  [Command("ID_SETTINGS")]
  [Command("ID_CREATEPDF")]
  [Strings("NavisworksRibbon.name")]
  public class NavisworksRibbonCommandHandler : CommandHandlerPlugin
  {
    public const string REG_KEY_PBPDF = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
    public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";

    /// <summary>
    /// Target path for GenerateU3DFile; every export sets it before calling ConvertToU3D.
    /// </summary>
    protected string m_sU3DFileName = string.Empty;
    /// <summary>
    /// Processing type passed to the exporter; ConvertToU3D overwrites it on each call.
    /// </summary>
    protected int m_iU3DProcessingType = 1;
    protected WinLogger Logger;
    protected RegistrationCoreVM m_oRegistration;
    /// <summary>
    /// Written by the output reader thread and cleared by the wait loop in RunConversion. It stays
    /// true only if the converter printed a line during the last wait.
    /// </summary>
    protected bool m_bResponding = false;
    /// <summary>
    /// Kept until the next conversion, which disposes it before starting a new process.
    /// </summary>
    protected Process m_oU3D2PDFProcess;

    public NavisworksRibbonCommandHandler()
    {
      DradeZa.Dependencies.Factory.Create(new Mirilix.Windows.PDF.Dependencies.WinFactoryBase());
      Logger = new WinLogger();
      Logger.Open("MelsaRenPlugin.log", "NavisworksPlugin 2012", string.Empty);
    }
   

    /// <summary>
    /// Unknown command ids do nothing. Any exception is logged and swallowed, and the method
    /// returns 0 in every case.
    /// </summary>
    public override int ExecuteCommand(string commandId, params string[] parameters)
    {
      try
      {
        switch (commandId)
        {
          case "ID_SETTINGS":
            ExecuteSettingsCommand();
            break;

          case "ID_CREATEPDF":
            ExecuteCreatePDFCommand();
            break;

          case "ID_CREATEU3D":
            ExecuteCreateU3DCommand();
            break;

          case "ID_COPY2CLIPBOARD":
            ExecuteCopy2ClipboardCommand();
            break;
        }
      }
      catch (Exception ex)
      {
        // there was a problem executing the command, we need to respond to this 
        Logger.Err("ExecuteCommand:", null, ex);
      }
      finally //make sure we get rid of any floating Licenses
      {
        Registration.FloatingLicenseRelease();
      }
      return 0;
    }

    /// <summary>
    /// Order matters: the registration check comes first, so the selection message is only shown to
    /// a registered user.
    /// </summary>
    protected void ExecuteCreatePDFCommand()
    {
      if (!CheckRegistration())
        return;

      var bResult = ObjectsSelected();
      if (!bResult)
        return;

      CreatePDF();
    }

    protected void ExecuteCreateU3DCommand()
    {
      if (!CheckRegistration())
        return;

      var bResult = ObjectsSelected();
      if (!bResult)
        return;

      CreateU3D();
    }

    protected void ExecuteCopy2ClipboardCommand()
    {
      if (!CheckRegistration())
        return;

      var bResult = ObjectsSelected();
      if (!bResult)
        return;

      Copy2Clipboard();
    }

    /// <summary>
    /// Any dialog result other than Cancel saves the settings.
    /// </summary>
    protected void ExecuteSettingsCommand()
    {
      if (!CheckRegistration())
        return;

      var oSettings = new ThreeDSettings();
      oSettings.Load();

      var oDlg3DSettings = new Dialog3DSettings();
      oDlg3DSettings.Init(oSettings);

      if (oDlg3DSettings.ShowDialog() == DialogResult.Cancel)
        return;

      oDlg3DSettings.SaveSettings();
    }

    /// <summary>
    /// Created on first use and reused afterwards, including by the license release in
    /// ExecuteCommand.
    /// </summary>
    protected RegistrationCoreVM Registration
    {
      get
      {
        if (m_oRegistration != null)
          return m_oRegistration;
        m_oRegistration = new RegistrationCoreVM(false, true, ApplicationContextType.eAppUnknown);
        return m_oRegistration;
      }
    }

    /// <summary>
    /// Uses the host process's main window as owner. A false result makes the calling command
    /// return without doing anything.
    /// </summary>
    private bool CheckRegistration()
    {
      var oProcess = Process.GetCurrentProcess();
      var hWnd = oProcess.MainWindowHandle;
      return Registration.ShowInProcess(new WinWrapper(hWnd), false, ProductCodes, false, BrandManager.SubProductNavisworksPlugin + " 2012", ApplicationContextType.eAppPlugin);
    }

    /// <summary>
    /// Returns a new array on each access.
    /// </summary>
    private static int[] ProductCodes
    {
      get
      {
        return new[]
               {
                 370,
                 505,
                 400
               };
      }
    }

    /// <summary>
    /// Shows an error box and returns false when the current selection is null or empty.
    /// </summary>
    protected bool ObjectsSelected()
    {
      var oModelItemColl = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
      if (oModelItemColl == null || oModelItemColl.Count == 0)
      {
        MessageBox.Show(Properties.Resources.strNoObjectsSelected, Properties.Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Every command is always enabled; the switch changes nothing.
    /// </summary>
    public override CommandState CanExecuteCommand(string commandId)
    {
      CommandState state = new CommandState();
      state.IsEnabled = true;

      switch (commandId)
      {
        case "ID_SETTINGS":
        case "ID_CREATEPDF":
        case "ID_CREATEU3D":
        case "ID_COPY2CLIPBOARD":
          break;
      }
      return state;
    }

    public override bool TryShowCommandHelp(string commandId)
    {
      return true;
    }

    public override bool CanExecuteRibbonTab(string ribbonTabId)
    {
      return true;
    }

    /// <summary>
    /// Shows a modal progress form that runs DoProcessGenerateU3DFile. A form result of -1 or less
    /// means failure and 2 means stop, and both give false. The worker's success value 1 gives
    /// true. The file written is m_sU3DFileName, not outputFileName, so callers set both to the
    /// same path.
    /// </summary>
    public bool ConvertToU3D(string outputFileName, int type)
    {
      Logger.Log("ConvertToU3D: creating " + outputFileName);
      m_iU3DProcessingType = type;

      var oProcess = Process.GetCurrentProcess();
      var hWnd = oProcess.MainWindowHandle;

      var oProgress = FormProgress.ProgressShow(new WinWrapper(hWnd), DoProcessGenerateU3DFile, Properties.Resources.strCreateU3DFile);
      if (oProgress.Result < 0)
      {
        return false;
      }
      else if (oProgress.Result == 2)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Runs inside the progress form with the form's callback as status. It sets Result to 1 or -1
    /// from GenerateU3DFile, or to -1 on an exception. It calls End for any Result other than 2.
    /// </summary>
    internal void DoProcessGenerateU3DFile(object status)
    {
      var oCallback = status as IProgressCallback;
      try
      {
        if (oCallback != null)
        {
          oCallback.Begin(0, 100);
        }

        oCallback.Result = GenerateU3DFile(oCallback);

        Thread.Sleep(100); // wait a moment before the form disappears - so the user can see the 100% progress bar?
      }
      catch (Exception ex)
      {
        Logger.Log("DoProcessGenerateU3DFile failed with exception:");
        oCallback.Result = -1;
        Logger.Log(ex.Message);
        if (ex.InnerException != null)
        {
          Logger.Log("Inner exception:");
          Logger.Log(ex.InnerException.Message);
        }
      }
      finally
      {
        if (oCallback.Result != 2)
        {
          oCallback.End();
        }
      }
    }

    /// <summary>
    /// The callback is cast to Form for the exporter, so the progress callback object must also be
    /// a Form. If it is not, the cast throws and the caller sets Result to -1.
    /// </summary>
    internal int GenerateU3DFile(IProgressCallback callback)
    {
      var oRevitU3DExport = new U3D.Navisworks3DModel();
      oRevitU3DExport.Logger = Logger;
      var bResult = false;
      bResult = oRevitU3DExport.GenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (Form) callback);
      if (!bResult)
        return -1;

      return 1;
    }

    /// <summary>
    /// Returns -1 when the export fails and 0 after the clipboard is set.
    /// </summary>
    public int Copy2Clipboard()
    {
      Logger.Log("Start Copy2Clipboard");

      // GetTempFileName creates an empty, uniquely named file and returns its path, which becomes
      // the U3D target.
      m_sU3DFileName = Path.GetTempFileName();
      var bResult = ConvertToU3D(m_sU3DFileName, 0);
      if (!bResult)
        return -1;

      // The data is stored under a custom format name, so only readers that ask for that name get
      // it.
      var oClipboardData = new System.Windows.Forms.DataObject("Mirilix.Utilities.Redline.U3DClipboardData", new U3DClipboardUtil.U3DClipboardData(m_sU3DFileName));
      // Passing true asks that the data stay on the clipboard after this application exits.
      System.Windows.Forms.Clipboard.SetDataObject(oClipboardData, true);

      Logger.Log("Done Copy2Clipboard");
      return 0;
    }

    public void CreateU3D()
    {
      Logger.Log("Start CreateU3D");
      var sActiveDocFileName = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;
      // A title such as "Plant.nwd" gives the default name "Plant.u3d". An empty title falls back
      // to the resource default.
      sActiveDocFileName = Path.GetFileNameWithoutExtension(sActiveDocFileName);

      var oSaveFileDlg = new SaveFileDialog();
      oSaveFileDlg.Filter = Properties.Resources.strU3DFilter;
      if (!string.IsNullOrEmpty(sActiveDocFileName))
      {
        oSaveFileDlg.FileName = sActiveDocFileName + ".u3d";
      }
      else
      {
        oSaveFileDlg.FileName = Properties.Resources.strDefaultU3DFile;
      }
      oSaveFileDlg.FilterIndex = 0;
      oSaveFileDlg.RestoreDirectory = true;

      // Display SaveFileDialog by calling ShowDialog method
      if (oSaveFileDlg.ShowDialog() != DialogResult.OK)
        return;

      // The result of ConvertToU3D is ignored, so the done message is logged on failure too.
      m_sU3DFileName = oSaveFileDlg.FileName;
      ConvertToU3D(m_sU3DFileName, 0);
      Logger.Log("Done CreateU3D");
    }

    public void CreatePDF()
    {
      Logger.Log("Start CreateU3D");
      var sActiveDocFileName = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;
      sActiveDocFileName = Path.GetFileNameWithoutExtension(sActiveDocFileName);

      var oSaveFileDlg = new SaveFileDialog();
      oSaveFileDlg.Filter = Properties.Resources.strPDFFilter;
      if (!string.IsNullOrEmpty(sActiveDocFileName))
      {
        oSaveFileDlg.FileName = sActiveDocFileName + ".pdf";
      }
      else
      {
        oSaveFileDlg.FileName = Properties.Resources.strDefaultPDFFile;
      }
      oSaveFileDlg.FilterIndex = 0;
      oSaveFileDlg.RestoreDirectory = true;

      // Display SaveFileDialog by calling ShowDialog method
      if (oSaveFileDlg.ShowDialog() != DialogResult.OK)
      {
        Logger.Log("Done CreateU3D");
        return;
      }

      // The intermediate U3D sits next to the PDF: "C:\out\model.pdf" gives
      // "C:\out\model.pdf.u3d". Deleting it first keeps an old file from being converted. A failed
      // delete is only logged.
      m_sU3DFileName = oSaveFileDlg.FileName + ".u3d";
      try
      {
        File.Delete(m_sU3DFileName);
      }
      catch (Exception ex)
      {
        var sMessage = ex.Message;
        if (ex.InnerException != null)
        {
          sMessage += "\n" + ex.InnerException.Message;
        }
        Logger.Log("Error: " + sMessage);
      }
      // The converter runs only if the U3D export succeeded.
      var bResult = ConvertToU3D(m_sU3DFileName, 0);
      if (bResult)
      {
        bResult = RunConversion(m_sU3DFileName, oSaveFileDlg.FileName);
      }

      try
      {
        // The intermediate file is removed whether or not the conversion worked, and errors here
        // are ignored.
        File.Delete(m_sU3DFileName);
      }
      catch
      {
        // ignored
      }


      // Settings are loaded again here. The PDF is opened by starting a process on its file name
      // only after a successful conversion with ShowInViewer set.
      var oSettings = new ThreeDSettings();
      oSettings.Load();
      if (bResult && oSettings.ShowInViewer)
      {
        var oProcess = new Process();
        oProcess.StartInfo.FileName = oSaveFileDlg.FileName;
        oProcess.Start();
        oProcess.Dispose();
      }


      Logger.Log("Done CreateU3D");
    }


    /// <summary>
    /// Returns true only for converter exit codes 0 or 1. Exit code -5 gives false without a
    /// message. A kill after a hang also gives false. Any other code, or any exception, is logged
    /// and shown in an error box, then gives false.
    /// </summary>
    public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
    {
      try
      {
        var sConversionApp = string.Empty;
        var oRegistryKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PBPDF);
        // If the key is missing, the converter path stays empty and Start throws into the catch
        // below.
        if (oRegistryKey != null)
        {
          sConversionApp = (string) oRegistryKey.GetValue(U3D2PDF_CONVERTER);
          oRegistryKey.Close();
        }

        string sTempPDFFileName = SaveInput2XML(inputU3DFileName, outputPDFFileName);


        // Set the start flag to true so that the processError and outputdata operations are watched
        m_bResponding = true;

        // Arguments: [Window Handle of parent process] [input XML File Path]
        var oProcess = Process.GetCurrentProcess();
        var hWnd = oProcess.MainWindowHandle;
        var sbArgument = new StringBuilder();

        // The command line becomes the handle as a decimal number, a space, then the quoted XML
        // path, for example 1234 "C:\Temp\tmp5.tmp.xml".
        sbArgument.Append(hWnd.ToInt64().ToString());
        sbArgument.Append(' ');
        sbArgument.Append('\"');
        sbArgument.Append(sTempPDFFileName);
        sbArgument.Append('\"');
        var sArgument = sbArgument.ToString();

        var oStartInfo = new ProcessStartInfo(sConversionApp, sArgument);
        oStartInfo.RedirectStandardOutput = true;
        oStartInfo.RedirectStandardInput = true;
        oStartInfo.CreateNoWindow = true; // Replace this with other window style option if need the converter UI
        oStartInfo.UseShellExecute = false; // Needed for redirection

        // Frees the process object from the previous run, if there is one.
        m_oU3D2PDFProcess?.Dispose();
        m_oU3D2PDFProcess = new Process();
        m_oU3D2PDFProcess.StartInfo = oStartInfo;

        m_oU3D2PDFProcess.Start();

        // Call asynchronous read for the outputdata
        var oOutputThread = new Thread(OutputDataReceiver);
        // A background thread does not keep the host process alive if the reader is still blocked.
        oOutputThread.IsBackground = true;
        oOutputThread.Start(m_oU3D2PDFProcess.StandardOutput);
        // Counts consecutive 10-second waits with no output; any output line resets it to 0.
        var i = 0;


        // Wait till the converter process exits
        while (!m_oU3D2PDFProcess.HasExited && i < 30)
        {
          // Reset the flag that checks for response status
          m_bResponding = false;

          m_oU3D2PDFProcess.WaitForExit(10000);

          // After 30 silent waits in a row, about 300 seconds, the loop ends with the process
          // still running.
          if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
          {
            //Application is not responding, increase counter before we end the process
            i++;
          }
          else
          {
            //Application is responding, reset counter
            i = 0;
          }
        }
        // The XML job file is removed before the exit code is checked, whether the converter
        // finished or hung.
        DeleteFile(sTempPDFFileName);


        // If process does not exit and the converter stops responding, kill the process
        if (!m_oU3D2PDFProcess.HasExited && i >= 30)
        {
          // kill process
          m_oU3D2PDFProcess.Kill();
          return false;
        }

        // Check for exit code of process to return success or error
        var ret = m_oU3D2PDFProcess.ExitCode;
        switch (ret)
        {
          case -5: // User pressed cancel button...do nothing
            return false;

          case 0:
          case 1:
            return true;
        }

        // Unknown exit codes are turned into an exception so they reach the shared error handling
        // below.
        throw new Exception("Process failed");
      }
      catch (Exception ex)
      {
        var sMessage = ex.Message;
        if (ex.InnerException != null)
        {
          sMessage += "\n" + ex.InnerException.Message;
        }
        Logger.Log("Error: " + sMessage);
        MessageBox.Show(Properties.Resources.StrConversionErrorMessage, Properties.Resources.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }

      return false;
    }


    /// <summary>
    /// Writes a small XML job file that names the input U3D, the output PDF and the calling
    /// application, then returns its path. GetTempFileName creates a file at path X. The XML goes
    /// to X plus ".xml", and X itself is deleted. Both paths are passed through WebUtil.BBUrlEncode
    /// before they go into the elements.
    /// </summary>
    public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
    {
      var sTempFile = Path.GetTempFileName();
      var sTempXMLFileName = sTempFile + ".xml";

      var sbXMLText = new StringBuilder();
      sbXMLText.Append("<Root>" + Environment.NewLine);
      sbXMLText.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
      sbXMLText.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + Environment.NewLine);
      sbXMLText.Append("<APP>NW</APP>" + Environment.NewLine); // Navisworks
      sbXMLText.Append("</Root>");

      var sXmlText = sbXMLText.ToString();

      File.WriteAllText(sTempXMLFileName, sXmlText);

      DeleteFile(sTempFile);

      return sTempXMLFileName;
    }

    /// <summary>
    /// Errors are swallowed, so callers can use this on files that may be missing or locked.
    /// </summary>
    protected void DeleteFile(string fileName)
    {
      try
      {
        if (File.Exists(fileName))
          File.Delete(fileName);
      }
      catch // file may not exist, or be locked by another process
      {
      }
    }

    // <summary>
    // This method that will read the command window of the console app for each character until a new line or eof
    // </summary>
    // <param name="pObject"> input object</param>
    private void OutputDataReceiver(object pObject)
    {
      var reader = pObject as StreamReader;
      if (reader != null)
      {
        var sOutputLine = string.Empty;
        while (sOutputLine != null && sOutputLine.CompareTo("end") != 0)
        {
          sOutputLine = reader.ReadLine();
          // Reset the flag that checks for response status
          m_bResponding = true;
        }
      }
    }
  }
}
