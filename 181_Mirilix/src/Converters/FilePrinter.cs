/*
 * Prints a file by looking up an external command for its extension and launching that command as
 * a process. Print first calls MirilixPrinterSetter.SetMiriLixDefault; PrintByMime then checks the
 * name, and GetPrintInfo builds the ProcessStartInfo from the command and the brand's printer
 * name. ProcessStart launches it through one static ProcessHandler shared by every call. Errors
 * are reported through PrintData.ret or logged, not thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Converters
{
   /// <summary>
   /// Print with Mime pdfprinter
   /// </summary>
   internal static class FilePrinter
   {
      /// <summary>
      /// Counts processes tracked by the shared handler. Print calls add to it; a process leaves it
      /// shortly after it has exited.
      /// </summary>
      public static int ProcessCount { get { return processHandler.Count; } }

      /// <summary>
      /// Disposes the handler shared by all callers, since the class is static.
      /// </summary>
      public static void Dispose()
      {
         processHandler.Dispose();
      }

      /// <summary>
      /// Never throws: any exception is logged and an empty PrintData is returned. The sleep flag
      /// is passed through to the process handler.
      /// </summary>
      public static PrintData Print(string filename, bool sleep = true)
      {
         try
         {
            MirilixPrinterSetter.SetMiriLixDefault();
            return PrintByMime(filename, sleep);
         }
         catch (Exception e) { Logger.SysLog.Error("FilePrinter", "Print", e); }
         return new PrintData();
      }

      private static PrintData PrintByMime(string pFileName, bool sleep = true)
      {
         PrintData retData = new PrintData();
         if (pFileName == null)
         {
            retData.ret = "No file name send to PrintByMime Function";
            return retData;
         }
         try
         {
            // GetPrintInfo signals failure by setting retData.ret, so a non-null ret here means no
            // process is started.
            ProcessStartInfo processStartInfo = GetPrintInfo(pFileName, ref retData);
            if (retData.ret != null)
               return retData;
            ProcessStart(processStartInfo, retData, false, sleep);
         }
         catch (Exception e)
         {
            Logger.SysLog.Error("FilePrinter", "PrintMyMime", e);
         }
         return retData;
      }

      private static ProcessStartInfo GetPrintInfo(string pFileName, ref PrintData printData)
      {
         // Takes the extension without its dot, in lower case; for example, "Report.PDF" gives
         // "pdf". A name with no extension makes Substring(1) throw, and PrintByMime catches and
         // logs that exception.
         string ext = Path.GetExtension(pFileName).ToLower().Substring(1);
         ConvertCommand command = MimeConverterFactory.GetCommand(ext);
         printData.exename = command.ExeName;
         printData.ret = command.Error;
         if (printData.ret != null)
            return null;
         IBrandManager prop = UtilitiesFactory.Worker.GetBrand();
         string printerName = prop.PrinterName;
         // In the command's argument template, %1 becomes the file path and %2 the printer name;
         // for example, the template "%1 %2" with C:\a.pdf and printer P yields "C:\a.pdf P".
         ProcessStartInfo processStartInfo = new ProcessStartInfo()
         {
            UseShellExecute = command.UseShellExecute,
            WindowStyle = command.WindowStyle,
            CreateNoWindow = command.CreateNoWindow,
            FileName = printData.exename,
            Arguments = command.Arguments.Replace("%1", pFileName).Replace("%2", printerName)
         };
         return processStartInfo;
      }

      private static ProcessHandler processHandler = new ProcessHandler();

      public static void ProcessStart(ProcessStartInfo processStartInfo, PrintData printData, bool wait, bool sleep)
      {
         Process process = processHandler.StartPrint(processStartInfo, wait, sleep);

         if (process != null)
         {
            printData.process = process;
            try
            {
               // The window handle and title are read only while the process is still running; any
               // exception while reading them is ignored, leaving those fields unset.
               if (!process.HasExited)
               {
                  printData.hwnd = process.MainWindowHandle;
                  printData.title = process.MainWindowTitle;
               }
            }
            catch
            {
            }
         }
      }
   }
}
