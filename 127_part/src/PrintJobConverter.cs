/*
 * Converts an input print job file into a saved document, with all settings taken from the command
 * line. Main needs six arguments and an existing input file, sets up the utilities factory, then
 * passes everything to ConvertAndSave. That method loads job options from the ini path, or falls
 * back to a best match, and adds the input file. It then tries the save up to five times, choosing
 * the file type from the extension map and falling back to the ".pdf" entry. Failures are only
 * logged, and the input path is deleted in every case.
 */
using Mirilix.Brewery;
using SelviDex;
using Mirilix.Utilities;
using System;
using System.IO;
using System.Windows.Forms;
using pbSaveAsResultEnu = Mirilix.Brewery.pbSaveAsResultEnu;
using pbColorDepthEnu = Mirilix.Brewery.pbColorDepthEnu;

class PrintJobConverter
{
    [STAThread]
    static void Main(string[] args)
    {
        // With fewer than six arguments the program ends silently, because the log is opened only
        // inside ConvertAndSave.
        if (args.Length < 6)
            return;

        var inputPath = args[0];
        var outputPath = args[1];
        var extension = args[2];
        var jobName = args[3];
        var iniPath = args[4];
        var color = args[5];

        if (!File.Exists(inputPath))
            return;

        // The plug-in framework and the Brewery read the brand and paths through the utilities factory.
        Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);

        ConvertAndSave(inputPath, outputPath, extension, jobName, iniPath, color);
    }

    public static void ConvertAndSave(string inputPath, string outputPath, string extension, string jobName, string iniPath, string color)
    {
        Lager log = new Lager();
        log.Open("PortMonitorHelper.log", "PortMonitorHelper", "");
        try
        {
            // Only the file name part is kept, so "C:\jobs\report.ps" becomes "report.ps".
            jobName = Path.GetFileName(jobName);

            PsDoc psDoc = new PsDoc(null, null);

            outputPath = Path.ChangeExtension(outputPath, extension);

            psDoc.ShowSaveAsEx(new NullWindowOwner(), outputPath, "Printer Driver", jobName, PsDoc.prompt.noDialog, out JobOptions jObj);
            // The loaded options replace whatever ShowSaveAsEx returned, and FindBest runs only
            // when Load yields null.
            jObj = JobOptions.Load(iniPath);
            if (jObj == null)
                jObj = JobOptions.FindBest("Printer Driver", jobName);

            outputPath = Path.ChangeExtension(outputPath, extension);

            pbAddPsFileResultEnu result = (pbAddPsFileResultEnu)psDoc.AddPsFile(inputPath, jObj);

            // A failed add is logged, but the save is still attempted.
            if (result != pbAddPsFileResultEnu.Success)
                log.Err("DisplayClient_ConvertAndSaveEvent", "AddPsFile error", null);

            psDoc.AddCustomInfo("Creator", "Contoso PDF Writer " + PushbuttonPub.Version);

            pbSaveAsResultEnu sResult = pbSaveAsResultEnu.UserCancel;
            for (int i = 0; i < 5; i++)
            {
                pbFileTypeEnu fileType = pbFileTypeEnu.PDF;
                Utilities util = new Utilities();

                if (util.Converter.FileTypeMap.ContainsKey(extension))
                    fileType = (pbFileTypeEnu)util.Converter.FileTypeMap[extension];
                else
                    fileType = (pbFileTypeEnu)util.Converter.FileTypeMap[".pdf"];

                // The color argument must parse as an integer; a non-numeric value throws
                // FormatException, which the outer catch logs.
                sResult = psDoc.SaveAsEx(null, outputPath, new int[] { 400 }, pbConverterEnu.NotSet, fileType, (pbColorDepthEnu)int.Parse(color), true, true,
                    true, false, true, jObj);
                if (sResult == pbSaveAsResultEnu.SaveAsSuccessful)
                    break;
            }

            // Source files are deleted whether or not the save succeeded.
            for (int i = 0; i < psDoc.InputFileCount(); i++)
                psDoc.GetInputFile(i).DeleteSourceFiles();

            if (sResult != pbSaveAsResultEnu.SaveAsSuccessful)
            {
                log.Err("DisplayClient_ConvertAndSaveEvent", "SaveAs error", null);
                return;
            }
        }
        catch (Exception saveEx)
        {
            log.Err("DisplayClient_ConvertAndSaveEvent", "Exception", saveEx);
        }
        finally
        {
            try
            {
                // Delete errors are swallowed so that log.Close still runs.
                File.Delete(inputPath);
            }
            catch (Exception)
            {
            }

            log.Close();
        }
    }

    /// <summary>
    /// Supplies a zero window handle as the owner for ShowSaveAsEx.
    /// </summary>
    class NullWindowOwner : IWin32Window
    {
        public IntPtr Handle => IntPtr.Zero;
    }
}
