/*
 * Converts a supported web file to PDF by running the external command built by
 * DirectConverterFactory.GetCommand, waiting for the process, then polling until the output file
 * is ready. PreConvert only stores its arguments and PostConvert passes them to Convert, so they
 * must be called in that order. Convert records the executable, process and title on the job's sub
 * job at subJobIndex. It returns a one-item list holding the output path, or null when the command
 * fails, an exception is caught or the file never becomes ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;              // Process
using Mirilix.Core.Logger;
using static Mirilix.Converters.Logger;

namespace Mirilix.Converters
{
    /// <summary>
    /// Summary description for DirectConverter.
    /// </summary>
    public class DirectConverter : MarshalByRefObject, IConverter
    {
        /// <summary>
        /// Parent factory whose WaitTime, AfterExitWaitTime and CheckInterval, in milliseconds, set
        /// how long Convert waits.
        /// </summary>
        DirectConverterFactory _parent { get; set; }
        string _inputFileName          { get; set; }
        string _outputFileName         { get; set; }
        IJob   _job                    { get; set; }
        int    _subJobIndex            { get; set; }


        public string ClassName
        {
            get
            {
                return "DirectConverter";
            }
        }

        public string Name
        {
            get
            {
                return "DirectConverter";
            }
        }

        public DirectConverter(DirectConverterFactory parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Does no work and always returns true; the stored values are what PostConvert later
        /// converts.
        /// </summary>
        public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            _inputFileName  = inputFileName;
            _outputFileName = outputFileName;
            _job            = job;
            _subJobIndex    = subJobIndex;

            return true;
        }

        public List<string> PostConvert()
        {            
            return Convert(_inputFileName, _outputFileName, _job, _subJobIndex);
        }

        public List<string> Convert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            SysLog.Debug(ClassName, "Convert", "inputFileName: " + inputFileName);
            SysLog.Debug(ClassName, "Convert", "outputFileName: " + outputFileName);
            SysLog.Debug(ClassName, "Convert", "Time before Convert: " + DateTime.Now.ToString());

            try
            {
                PrintData printData = new PrintData();
                // cmd.Error is non-null when GetCommand rejected the type or found no executable,
                // or when FilePrinter.ProcessStart left a value in printData.ret; either way null
                // is returned before the job is touched.
                var cmd = StartConvert(inputFileName, outputFileName, printData);
                if (cmd.Error != null)
                {
                    SysLog.Debug("Direct Converter", "Convert", $" {cmd.Error} :  {inputFileName} -> {outputFileName}");
                    return null;
                }
                // The sub job must already exist: an out-of-range subJobIndex throws here, and the
                // outer catch logs it and returns null.
                job.SubJobs[subJobIndex].ExeName            = cmd.ExeName;
                job.SubJobs[subJobIndex].ApplicationProcess = printData.process;
                job.SubJobs[subJobIndex].ApplicationTitle   = printData.title;
                try
                {
                    // A null process skips the wait. WaitForExit's result is ignored, so a process
                    // still running after WaitTime (600000 ms by default) does not end the
                    // conversion; an exception is only logged and the file check below still runs.
                    printData.process?.WaitForExit(_parent.WaitTime);
                    SysLog.Debug("Direct Converter", "Convert", "Time after exit returned: " + DateTime.Now.ToString());
                }
                catch(Exception e)
                {
                    SysLog.Error(ClassName, "Convert", e);
                }

                // The output can still be incomplete when the process ends, so it is polled; with
                // the defaults 10000 and 500 that is up to 20 checks.
                var found = DirectConverterFactory.WaitForFile(outputFileName, _parent.AfterExitWaitTime, _parent.CheckInterval);

                if (found)
                    return new List<string>() { outputFileName };
            }
            catch (Exception e)
            {
                SysLog.Error(ClassName, "Convert " + inputFileName + " -> " + outputFileName, e);
            }

            return null;
        }

        private ConvertCommand StartConvert(string inputFileName, string outputFileName, PrintData printData)
        {
            // Lowercased extension without its dot, e.g. "C:\web\Page.HTML" gives "html". A name
            // with no extension gives an empty string, Substring(1) throws
            // ArgumentOutOfRangeException, and Convert's catch turns that into a null result.
            var type = Path.GetExtension(inputFileName).ToLower().Substring(1);
            var cmd = DirectConverterFactory.GetCommand(type);
            if (cmd.Error != null)
            {
                return cmd;
            }
            // %1 becomes the input path and %3 the output path, inserted as-is into the quoted
            // spots GetCommand's template provides.
            var arguments = cmd.Arguments.Replace("%1", inputFileName).Replace("%3", outputFileName);
            var processStartInfo = new ProcessStartInfo(cmd.ExeName, arguments)
            {
                UseShellExecute = cmd.UseShellExecute,
                WindowStyle     = cmd.WindowStyle,
                CreateNoWindow  = cmd.CreateNoWindow
            };
            FilePrinter.ProcessStart(processStartInfo, printData, false, true);
            cmd.Error = printData.ret;
            return cmd;
        }

        public bool SupportsInputType(string type)
        {
            return DirectConverterFactory.SupportsInputTypeStatic(type);
        }

        public bool SupportsOutputType(string type)
        {
            return DirectConverterFactory.SupportsOutputTypeStatic(type);
        }

        /// <summary>
        /// Returns null rather than a list; accepted input types are only reachable through
        /// SupportsInputType.
        /// </summary>
        public List<string> InputTypes()
        {
            return null;
        }

        public List<string> OutputTypes()
        {
            return new List<string>(new string[] { "pdf" });
        }

        public List<string> Convert(List<string> inputFileNames, string outputFileName, IJob job, int subJobIndex)
        {
            throw new System.NotSupportedException();
        }

        #region IConverter Members

        public bool DoConvert()
        {
            return true;
        }

        public string Get(string variable)
        {
            return null;
        }

        public bool Set(string variable, string value)
        {
            return false;
        }

        public bool UpdatePluginSettings()
        {
            return false;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
