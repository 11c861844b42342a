using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using SelviDex;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Registration;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Brand;
using System.Collections.Generic;
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Windows.Utilities.Redline;
using Mirilix.Windows.Utilities.UI;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;

namespace DorsaVio
{
  internal class _3DConversion 
	{
		#region Variables

		protected string m_sPdfFileName = string.Empty;
		protected string m_sU3DFileName;
		// Type of U3D to generate
		// 0 - Default - a combination of 1, 2 and 3 below. 
		// Use this one unless you want to generate 
		// only a part of the U3D
		// 1 - Lighting only
		// 2 - Mesh only
		// 3 - Metadata (PRC text) only
		protected int m_iU3DProcessingType;
		protected bool m_bResponding;
		protected Process m_oU3D2PDFProcess = null;

		private static _3DModel m_o3DModel = null;

		public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
		public static readonly string REG_KEY_PLUGINS = "SOFTWARE\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";
		public static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";
		public const string BREW_DEFAULT_OPENINVIEWER = "1";

		public static bool m_bCopyToClipboard = false; 

		#endregion

		#region Helper Functions

		protected void DeleteFile(string fileName)
		{
			try  
			{
				if(File.Exists(fileName))
					File.Delete(fileName);
			}
			catch
			{
			}
		}

    public string SaveInput2XML( string inputU3DFileName, string outputPDFFileName )
    {
      string outputFName = Path.GetTempFileName();
      string cfgFile = outputFName + ".xml";
      StringBuilder builder = new StringBuilder();

      builder.Append( "<Root>" + Environment.NewLine );
      builder.Append( "<U3DFileName>" + WebUtil.BBUrlEncode( inputU3DFileName ) + "</U3DFileName>" + Environment.NewLine );
      builder.Append( "<PDFFileName>" + WebUtil.BBUrlEncode( outputPDFFileName ) + "</PDFFileName>" + Environment.NewLine );
      builder.Append( "<APP>Sketchup</APP>" + Environment.NewLine );
      builder.Append( "</Root>" );
      string sOutXML = builder.ToString();

      File.WriteAllText( cfgFile, sOutXML );
      // GetTempFileName creates an empty file to reserve the name; only its name plus ".xml" is
      // used, so the empty file is removed.
      DeleteFile( outputFName );
      return cfgFile;
    }

		private void OutputDataReceiver(object pObject)
		{
			StreamReader reader = pObject as StreamReader;
			if(reader != null)
			{
        try
        {
          string line = string.Empty;
          // Reads until the converter prints "end" or closes stdout (ReadLine returns null); every
          // line read marks the process as alive for the watchdog loop.
          while (line != null && line.CompareTo("end") != 0)
          {
            line = reader.ReadLine();
            m_bResponding = true;
          }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
      }
		}

		/// <summary>
		///  Converts a U3D file to a PDF file with the external converter process
		///  inputU3DFileName:  e.g. *.u3d
		///  outputPDFFileName: e.g. *.pdf
		/// </summary>
		public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
    {
      m_o3DModel.Logger.Debug("3DConversion.RunConversion", "Begin");
      try
      {
        // ** Get the path of the U3D path using its name stored in the registry
        string exeName = string.Empty;

        RegistryKey hkmm = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);
        if (hkmm != null)
        {
          exeName = (string)hkmm.GetValue(U3D2PDF_CONVERTER);
          hkmm.Close();
        }

        m_o3DModel.Logger.Debug("3DConversion.RunConversion", "exeName = " + exeName);
        m_o3DModel.Logger.Debug("3DConversion.RunConversion", "SaveInput2XML inputU3DFileName = " + inputU3DFileName);
        m_o3DModel.Logger.Debug("3DConversion.RunConversion", "SaveInput2XML outputPDFFileName = " + outputPDFFileName);

        string cfgFile = SaveInput2XML(inputU3DFileName, outputPDFFileName);

        m_o3DModel.Logger.Debug("3DConversion.RunConversion", "cfgFile = " + cfgFile);
   
        m_bResponding = true;

        Process currentProcess = Process.GetCurrentProcess();
        IntPtr pid = currentProcess.MainWindowHandle;

        HashSet<ProductCodeEnum> productCodes = new HashSet<ProductCodeEnum>()
        {
          ProductCodeEnum.PDF3D_2020,
          ProductCodeEnum.Pro,
          ProductCodeEnum.Revu
        };

        // Acquire the Mirilix3DPDF PB SKU and additional licenses if necessary
        bool bResult = PushbuttonPub.ShowRegister(pid, productCodes, false, CoreLocBind.Strings.SubProductSketchup);
        // Returning here still runs the finally block, so the licence is released even when
        // registration was cancelled.
        if (!bResult)
        {
          return false; // canceled or failed (ShowRegister shows a message on failure)
        }

        // Assemble command line options: the window handle and the quoted config file name
        StringBuilder exeArgs = new StringBuilder();
        // The converter receives the host window handle as a number, followed by the config path
        // in quotes so paths containing spaces stay a single argument.
        exeArgs.Append(pid.ToInt64().ToString());
        exeArgs.Append(' ');
        exeArgs.Append('"');
        exeArgs.Append(cfgFile);
        exeArgs.Append('"');

        m_o3DModel.Logger.Debug("3DConversion.RunConversion", "ProcessStartInfo args = " + exeArgs.ToString());

        ProcessStartInfo processStartInfo = new ProcessStartInfo(exeName, exeArgs.ToString());

        processStartInfo.RedirectStandardOutput	= true;
        // With UseShellExecute false the converter runs without a console window and its stdout
        // can be read by the background thread.
        processStartInfo.RedirectStandardInput = true;
        processStartInfo.CreateNoWindow					= true;
        processStartInfo.UseShellExecute				= false;

        m_oU3D2PDFProcess = new Process();
        m_oU3D2PDFProcess.StartInfo = processStartInfo;
        m_oU3D2PDFProcess.Start();

        // create a thread to handle reading the output from the new process
        Thread oOutThread = new Thread(new ParameterizedThreadStart(OutputDataReceiver));
        // Background thread, so a converter that never closes stdout cannot keep the host process
        // alive.
        oOutThread.IsBackground = true;
        oOutThread.Start(m_oU3D2PDFProcess.StandardOutput);

        int notRespondingTimes = 0;
        // Watchdog: each 10 s wait with no exit and no output counts once; any output resets the
        // count, so a silent process is killed after about 30 × 10 s = 5 minutes.
        while(!m_oU3D2PDFProcess.HasExited && notRespondingTimes < 30)
        {
          // Cleared before each wait so only output read during this wait counts as a sign of
          // life.
          m_bResponding = false;
          m_oU3D2PDFProcess.WaitForExit(10000);

          if(!m_oU3D2PDFProcess.HasExited && !m_bResponding)
          {
            notRespondingTimes++;
          }
          else
          {
            notRespondingTimes = 0;
          }
        }
        DeleteFile(cfgFile);
  
        // Reached only by the watchdog limit; ExitCode cannot be read from a process that has not
        // exited.
        if (! m_oU3D2PDFProcess.HasExited && notRespondingTimes >= 30)
        {
          m_oU3D2PDFProcess.Kill();
          return false;
        }

        int exitCode = m_oU3D2PDFProcess.ExitCode;
        m_o3DModel.Logger.Debug("3DConversion.RunConversion", "ExitCode = " +  m_oU3D2PDFProcess.ExitCode.ToString());

        // Exit codes: -5 is a user cancel, 0 and 1 are success; anything else is thrown so the
        // catch below shows the error dialog.
        switch(exitCode)
        {
          case -5:                       // canceled ... no error message
            return false;
          case 0:
          case 1:                        // success ...  no error message
            return true;
          default:                       // some kind of error other than Canceled or Success
            throw new Exception("Process failed");
        }
      }
      // Some of the conversion might fail and we want to catch all of them.
      catch(Exception e)
      {
        MessageBox.Show(Resource.StrConversionErrorMessage, Resource.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        m_o3DModel.Logger.Err("-> U3D to PDF conversion error:", null, e);
      }
      finally
      {
        // Runs on every path, including success, cancel, kill and error.
        PushbuttonPub.ReleaseLicense();
        if (m_oU3D2PDFProcess != null)
        {
          m_oU3D2PDFProcess.Dispose();
          m_oU3D2PDFProcess = null;
        }
      }
      return false;
    }

    protected void OpenPDFFile(string outputFileName)
		{
      var pdfOpenProc = new System.Diagnostics.Process();
      pdfOpenProc.StartInfo.FileName = outputFileName;
      pdfOpenProc.Start();
    }
		#endregion

		#region Process - Generate U3D

		internal void DoProcessGenerateU3DFile(object status)
		{
			IProgressCallback progressCallback = status as IProgressCallback;
			try
			{
				if (progressCallback != null)
					progressCallback.Begin(0, 100);

				// Result is reset to 0 so that a value set by the U3D generator, such as a cancel,
				// is not overwritten; 1 is written only when it is still 0.
				progressCallback.Result = 0;

				m_o3DModel.DoGenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (Form)progressCallback);
    
				int result = 1;
				if (progressCallback.Result == 0)
					progressCallback.Result = result;
					
				System.Threading.Thread.Sleep(100);
				return;
			}
			catch (Exception e)
			{		
                string msg = e.Message;
				if(e.InnerException != null)
					msg += e.InnerException.Message;
				progressCallback.Result = -1;
        m_o3DModel.Logger.Err("DoProcessGenerateU3DFile", msg, e);
				return;
			}
			finally
			{
				// End is skipped on cancel.
				if(progressCallback.Result != (int)EProgressResult.Cancel)
					progressCallback.End();
			}
		}

		public bool DoConvertToU3D(string outputFileName, int type)
		{
			m_iU3DProcessingType = type;
			m_sU3DFileName		 = outputFileName;

			Process currentProcess = Process.GetCurrentProcess();
			IntPtr pid = currentProcess.MainWindowHandle;
			// Create a progress dialog
			FormProgress fp = FormProgress.ProgressShow(
        new WinWrapper(pid), 
				new WaitCallback(this.DoProcessGenerateU3DFile), 
				UtilitiesFactory.Worker.GetBrand().ProductNameShort,
				CoreLoc.Translated.MsgComplete);

			// A negative result means generation failed.
			if(fp.Result < 0)
				return false;
						
			if(fp.Result == (int)EProgressResult.Cancel)
				return false;

			return true;
		}

		#endregion

		# region Helper Returns U3D FileName - 3DPDF or Clipboard
		private string GetU3DFileName(string pPdfFileName)
		{
			// if clipboard, generate temporary file name that will be in Revu's TEMP folder rather than the TEMP folder...
			// don't want to copy blank file name to clipboard so we add a file name to use to copy 3D model to clipboard
			string tempFile = m_bCopyToClipboard ? Path.GetTempFileName() : pPdfFileName + ".u3d";
			
			return tempFile;
		}
		
		#endregion

		/// <summary>
		///  1) get .u3d filename 
		///  2) DoConvertToU3D( u3dFileName ) -> generate the U3D file of the model
		///  3) copy to clipboard, or RunConversion( u3dFileName, outputFileName ) -> runs the converter process
		///  4) Open PDF in the viewer if so configured
		/// </summary>
		public bool DoConvertTo3DPDF(string outputFileName)
		{
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.ThreeDPDF, "BeginGenerate3DPDFFile");

			m_sPdfFileName				= outputFileName;
			bool bResult		            = false;
			m_iU3DProcessingType        = 1;
      string u3dFileName          = GetU3DFileName(outputFileName);

			try
			{
        // Removes any leftover U3D from an earlier run before it is generated again; a failed
        // delete is ignored.
        System.IO.File.Delete(u3dFileName);
			}
      catch(Exception e)
			{
        string msg = e.Message;
        if (e.InnerException != null)
          msg = msg + "\n" + e.InnerException.Message;
			}

      UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.ThreeDPDF, "Generate3DPDFFile");
			bResult = DoConvertToU3D(u3dFileName, 0 );

			if(bResult)
			{
				m_o3DModel.Logger.Debug("3DConversion.DoConvertTo3DPDF", "u3dFileName = " + u3dFileName);
        if (m_bCopyToClipboard)
				{
					m_o3DModel.Logger.Debug("3DConversion.DoConvertTo3DPDF", "Copy to clipboard");
					U3DClipboardUtil.CopyToClipboard(u3dFileName); 
				}

				m_o3DModel.Logger.Debug("3DConversion.DoConvertTo3DPDF", "outputFileName = " + outputFileName);
				if (!m_bCopyToClipboard)
				{
					// However, we do need the temp file name here to write the .u3d content to it and pass args to the process
          bResult = RunConversion(u3dFileName, outputFileName);
				}
			}

			// The clipboard case keeps the U3D file because the clipboard copy refers to it.
			if (!m_bCopyToClipboard)
			{
				try
				{
          System.IO.File.Delete(u3dFileName);
				}
				catch
				{
				}
			}

			// This only applies to generating the 3D PDF file, open viewer if necessary
			if(bResult && !(m_bCopyToClipboard))
			{
				// ** check whether Brewery is set to open the PDF file in Revu
				string key = "Sketchup" + ".plugin";
				// CreateSubKey opens the key, creating it if it is missing; a missing OpenInViewer
				// value falls back to "1", so the PDF opens unless the value is "0".
				RegistryKey hkmm = Registry.CurrentUser.CreateSubKey(BREWERY_REG_KEY + key);
				if (hkmm != null)
				{
					bool openPDF = ((string)hkmm.GetValue("OpenInViewer", BREW_DEFAULT_OPENINVIEWER) != "0");
					hkmm.Close();

					// if we are set to open the PDF...
					if (openPDF)
					{
            var pdfOpenProc = new System.Diagnostics.Process();
            pdfOpenProc.StartInfo.FileName = outputFileName;
            pdfOpenProc.Start();
					}
				}
			}

			return bResult;
		}

		#region Set Functions for 3DModel Object and Copy To Clipboard

		public static void Set3DModel(_3DModel p3DModel) { m_o3DModel = p3DModel; }
		public static void SetCopyToClipboard(bool pCopyToClipboard) { m_bCopyToClipboard=pCopyToClipboard; }

		#endregion
	}
}
