/*
 * Runs the external OCR executable as a child process and exchanges data with it through temporary
 * files. Each job is described by an XML file built from the shared FinereaderOCRConfig and an
 * optional OcrDocInfo. RunRecognitionAux starts the executable with that file's path, watches its
 * standard output on a background thread to judge whether it is still alive, and turns its exit
 * code into an OcrProcessResult. RunRecognitionAndGeneratePdf requests a PDF and returns its
 * temporary path, while RunRecognitionAndExtractText requests text and parses the result XML into
 * a dictionary. FinereaderOCRConfig must be set before either run starts.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Xml.Serialization;
using System.Linq;
using DradeZa.Util;
using ZenneTra.Properties;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;

namespace ZenneTra
{
    /// <summary>
    /// Ocr document info
    /// </summary>
    public class OcrDocInfo
    {
        /// <summary>
        /// File name
        /// </summary>
        public string InputFilename;
        /// <summary>
        /// First page number
        /// </summary>
        public int FirstIndex;
        /// <summary>
        /// Last page number
        /// </summary>
        public int LastIndex;
        /// <summary>
        /// Page count
        /// </summary>
        public int PageCount;

        /// <summary>
        /// Max DPI that we have seen among the images that we pass in for OCR.
        /// This is used to ensure that we do not do OCR at too low of a resolution for files that already have DPI information.
        /// </summary>
        public int MaxDpi;

        // Default max DPI, if none is recorded.
        public const int DEFAULT_MAX_DPI = 300;
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="ifn">File name</param>
        /// <param name="fi">First page number</param>
        /// <param name="li">Last page number</param>
        /// <param name="pc">Page count</param>
        public OcrDocInfo(string ifn="", int fi=0, int li=0, int pc=1, int md=DEFAULT_MAX_DPI)
        {
            // Every parameter is optional; with none given, the page range is 0 to 0, the page
            // count is 1 and MaxDpi is 300.
            InputFilename = ifn;
            FirstIndex = fi;
            LastIndex = li;
            PageCount = pc;
            MaxDpi = md;
        }
    }

    /// <summary>
    /// OCR process
    /// </summary>
    public class OcrProcess
    {
        private static Mutex mut = new Mutex();
        /// <summary>
        /// The child process of the current run, set in RunRecognitionAux and cleared when that
        /// method returns.
        /// </summary>
        Process m_oOCRProcess = null;
        /// <summary>
        /// The output reader thread sets this whenever it reads a line, and RunRecognitionAux
        /// clears it before each wait. After a wait, true therefore means the child printed
        /// something in the meantime.
        /// </summary>
        bool m_bResponding = false;

        public OcrProcess()
        {
            IsSilent = false;
        }

        public int CurrentDocumentIndex
        {
            get
            {
                return currentDocumentIndex;
            }
            set
            {
                currentDocumentIndex = value;
            }
        }
        public int DocumentCount
        {
            get
            {
                return documentCount;
            }
            set
            {
                documentCount = value;
            }
        }
        /// <summary>
        /// Both values are written into each job XML as CurrentDocumentIndex and DocumentCount, and
        /// both start at 1.
        /// </summary>
        protected int currentDocumentIndex = 1;
        protected int documentCount = 1;

        /// <summary>
        /// Runs on a background thread and drains the child's standard output, flagging activity on
        /// each read. It stops at end of stream or at a line that equals end under an ordinal,
        /// case-sensitive comparison. The text itself is discarded; reading it also keeps the child
        /// from blocking on a full output pipe.
        /// </summary>
        void OutputDataReceiver(object pObject)
        {
            StreamReader sr = pObject as StreamReader;
            if (null != sr)
            {
                string line = string.Empty;
                while ((null != line) && (0 != string.Compare(line, "end", StringComparison.Ordinal)))
                {
                    line = sr.ReadLine();
                    m_bResponding = true;
                }
            }
        }


        /// <summary>
        /// Values match the child process's exit codes. RunRecognitionAux casts the exit code
        /// straight to this enum, so codes outside this list produce unnamed values that the
        /// callers treat as failures.
        /// </summary>
        enum OcrProcessResult
        {
            ErrUnknown                      = -3,
            ErrOcrModuleNotResponding       = -2,
            ErrOcrModuleFailed              = -1,
            Success                         = 0,
            Canceled                        = 1,
        };


        /// <summary>
        /// Gets or sets finereader config
        /// </summary>
        public FinereaderOCRConfig FinereaderOCRConfig { get; set; }

        /// <summary>
        /// A best-effort delete: a missing file and any exception are ignored, so cleanup in
        /// finally blocks does not throw from here.
        /// </summary>
        protected void DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file at the base name, and the returned path is
        /// that name with .pdf appended.
        /// </summary>
        protected string GetNewPdfFileName()
        {
            string fileName = Path.GetTempFileName() + ".pdf";
            return fileName;
        }

        // Creates a path to a temporary file with the corresponding extension
        // Beware: The extension should be specified WITHOUT a period.  E.g., "xml" not ".xml"
        private static string GetTemporaryFileName(string extension)
        {
            // The GUID gives a unique name without creating any file; for example, extension xml
            // yields <temp folder>\<guid>.xml.
            return Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Guid.NewGuid().ToString(), extension));
        }

        // Calls the BBOCR.exe to extract text from the images in imageFiles
        public Dictionary<string, string> RunRecognitionAndExtractText(List<string> imageFiles, bool simpleTextArea=false)
        {
            // Null or empty input returns null before the config is touched, which is the same
            // result a failed or canceled run gives.
            if (null == imageFiles || !imageFiles.Any())
            {
                return null;
            }

            // This changes the shared config object for this run; the previous value is restored
            // afterwards.
            bool previousSimpleTextArea = FinereaderOCRConfig.UseSimpleTextAreaForRecognition;
            FinereaderOCRConfig.UseSimpleTextAreaForRecognition = simpleTextArea;

            var outputXml = GetTemporaryFileName("xml");

            // Note: do not swap these two lines!
            var inputXml = SaveOCRModuleInput2XML(ProcessingMode.TextExtraction, outputXml, imageFiles, null);
            Dictionary<string, string> extractedText = null;
            try
            {
                // Runs silently with a zero window handle. Only the four listed results are
                // handled, so ErrUnknown and any other exit code leave the result null without a
                // report.
                switch (RunRecognitionAux(inputXml, true, new IntPtr(0)))
                {
                    case OcrProcessResult.ErrOcrModuleNotResponding:
                        PDFUtil.Report.Err(Resources.ErrStrOCRModuleNotResponding);
                        break;
                    case OcrProcessResult.ErrOcrModuleFailed:
                        PDFUtil.Report.Err(Resources.ErrStrOCRModuleFailed);
                        break;
                    case OcrProcessResult.Success:
                        // A missing output file makes the StreamReader constructor throw outside
                        // ParseOcrOutputXml's catch, so the exception propagates after the finally
                        // block runs.
                        extractedText = ParseOcrOutputXml(outputXml);
                        break;
                    case OcrProcessResult.Canceled:
                        PDFUtil.Report.Log(Resources.MsgStrOCRModuleUserCanceled);
                        break;
                }
            }
            finally
            {
                // Both temporary files are removed and the flag is restored on every path,
                // including exceptions.
                DeleteFile(inputXml);
                DeleteFile(outputXml);
                FinereaderOCRConfig.UseSimpleTextAreaForRecognition = previousSimpleTextArea;
            }

            return extractedText;
        }

        public bool IsSilent { get; set; }


        /// <summary>
        /// A convenience overload. A null list throws here on ToArray, while the array overload
        /// accepts a null array.
        /// </summary>
        public string SaveOCRModuleInput2XML(ProcessingMode mode, string outputFile, List<string> imageList, OcrDocInfo info)
        {
            return SaveOCRModuleInput2XML(mode, outputFile, imageList.ToArray(), info);
        }
        /// <summary>
        /// Builds the job XML by string concatenation. Languages and the output path are written
        /// without XML escaping; image paths are XML-escaped and InputFileName is URL-encoded.
        /// </summary>
        public string SaveOCRModuleInput2XML(ProcessingMode mode, string outputFile, string[] pImagePaths, OcrDocInfo info)
        {
            // GetTempFileName reserves a unique name by creating an empty file. The job is written
            // to that name plus .xml, and the placeholder file is deleted at the end.
            string logfile = Path.GetTempFileName();
            string xmlFile = logfile + ".xml";

            StringBuilder sb = new StringBuilder();

            // Recognition mode uses a bare root element; any other mode sets mode="ExtractText".
            string rootStr = (mode == ProcessingMode.DocumentRecognition) ? "<Root>" : @"<Root mode=""ExtractText"">";
            sb.Append(rootStr + Environment.NewLine);
            sb.Append(@"<CurrentDocumentIndex>" + currentDocumentIndex.ToString() + @"</CurrentDocumentIndex>" + Environment.NewLine);
            sb.Append(@"<DocumentCount>" + documentCount.ToString() + @"</DocumentCount>" + Environment.NewLine);

            if ((null!=info) && (!string.IsNullOrEmpty(info.InputFilename)))
            {
                sb.Append(@"<InputFileName>" + WebUtil.BBUrlEncode(info.InputFilename) + @"</InputFileName>" + Environment.NewLine);
            }
            sb.Append(@"<OutputFileName>" + outputFile + "</OutputFileName>" + Environment.NewLine);

            if (mode == ProcessingMode.DocumentRecognition)
            {
                // DPI, skew and orientation are sent only for DocumentRecognition. Without info
                // the DPI is 300, the same value as OcrDocInfo.DEFAULT_MAX_DPI.
                int dpi = (null != info) ? info.MaxDpi : 300;
                sb.Append(@"<DPI>" + dpi.ToString() + @"</DPI>" + Environment.NewLine);
                // bool.ToString gives True or False, which is lower-cased here to true or false.
                sb.Append(@"<CorrectSkew>" + FinereaderOCRConfig.CorrectSkew.ToString().ToLower() + @"</CorrectSkew>" + Environment.NewLine);
                sb.Append(@"<DetectOrientation>" + FinereaderOCRConfig.DetectOrientation.ToString().ToLower() + @"</DetectOrientation>" + Environment.NewLine);
            }
            sb.Append(@"<DetectTextInPictures>" + FinereaderOCRConfig.DetectTextInPictures.ToString().ToLower() + @"</DetectTextInPictures>" + Environment.NewLine);
            sb.Append(@"<TextLanguages>" + Environment.NewLine);
            foreach (string item in FinereaderOCRConfig.TextLanguages)
            {
                sb.Append(@"<TextLanguage>" + item + @"</TextLanguage>" + Environment.NewLine);
            }
            sb.Append(@"</TextLanguages>" + Environment.NewLine);
            sb.Append(@"<FileList>" + Environment.NewLine);
            if (null != pImagePaths)
            {
                foreach (string item in pImagePaths)
                {
                    sb.Append(@"<FileName>" + System.Security.SecurityElement.Escape(item) + @"</FileName>" + Environment.NewLine);
                }
            }
            sb.Append(@"</FileList>" + Environment.NewLine);
            sb.Append(@"<UsePageChunkSize>" + FinereaderOCRConfig.UsePageChunkSize.ToString().ToLower() + @"</UsePageChunkSize>" + Environment.NewLine);
            // The page range and page count appear only when info is given.
            if (null != info)
            {
                sb.Append(@"<FirstIndex>" + info.FirstIndex.ToString() + @"</FirstIndex>" + Environment.NewLine);
                sb.Append(@"<LastIndex>" + info.LastIndex.ToString() + @"</LastIndex>" + Environment.NewLine);
                sb.Append(@"<PageCount>" + info.PageCount.ToString() + @"</PageCount>" + Environment.NewLine);
            }
            // This element is written only when the flag is true, and without ToLower, so it holds
            // True.
            if (FinereaderOCRConfig.UseSimpleTextAreaForRecognition)
            {
                string utstfr = string.Format("<UseSimpleTextAreaForRecognition>{0}</UseSimpleTextAreaForRecognition>{1}",
                    FinereaderOCRConfig.UseSimpleTextAreaForRecognition, Environment.NewLine);
                sb.Append(utstfr);
            }

            sb.Append(@"</Root>");

            var output = sb.ToString();
            // File.WriteAllText writes UTF-8 without a byte-order mark.
            File.WriteAllText(xmlFile, output);
            DeleteFile(logfile);
            return xmlFile;
        }

        // Parses the output xml from BBOCR into a dictionary mapping keys to text
        private static Dictionary<string, string> ParseOcrOutputXml(string outputXml)
        {
            // Expects the ExtractedText schema. Deserialization errors, and null or duplicate keys
            // rejected by ToDictionary, are caught, reported as a module failure, and give null.
            XmlSerializer ser = new XmlSerializer(typeof(ExtractedText));
            StreamReader sr = new StreamReader(outputXml);
            try
            {
                var et = (ExtractedText)(ser.Deserialize(sr));
                return et.Items.ToDictionary(item => item.Key, item => item.Text);
            }
            catch (Exception)
            {
                PDFUtil.Report.Err(Resources.ErrStrOCRModuleFailed);
                return null;
            }
            finally
            {
                sr.Close();
            }
        }


        /// <summary>
        /// Runs the ocr module to generate a pdf
        /// </summary>
        /// <param name="handle">pointer to the ZenneTra main window</param>
        /// <param name="pImagePaths">array of input files</param>
        /// <param name="info">input file information</param>
        /// <param name="reportItems">reports</param>
        /// <param name="userCanceled">user canceled</param>
        /// <returns>The path to the output pdf</returns>
        public string RunRecognitionAndGeneratePdf(IntPtr handle, string [] pImagePaths, OcrDocInfo info, out List<OCRReportItem> reportItems, out bool userCanceled)
        {
            // Both out values are set first. reportItems stays empty on success and gets one entry
            // on failure.
            userCanceled = false;

            reportItems = new List<OCRReportItem>();

            // The unique PDF path the child writes to. On success this path is returned and the
            // caller owns the file.
            var outputPdf = GetTemporaryFileName("pdf");

            // Note: do not swap these two lines!
            var inputXml = SaveOCRModuleInput2XML(ProcessingMode.DocumentRecognition, outputPdf, pImagePaths, info);
            try
            {
                // The document name in reports comes from info, and is empty without info.
                string iname = (info != null) ? info.InputFilename : "";
                PDFUtil.Report.Log("RunRecognitionAndGeneratePdf: " + inputXml);
                switch (RunRecognitionAux(inputXml, IsSilent, handle))
                {
                    case OcrProcessResult.ErrOcrModuleNotResponding:
                        PDFUtil.Report.Err(Resources.ErrStrOCRModuleNotResponding);
                        var rep1 = new OCRReportItem();
                        rep1.ErrorMessage = Resources.ErrStrOCRModuleFailedToRespond;
                        rep1.DocumentName = Path.GetFileName(iname);
                        reportItems.Add(rep1);
                        outputPdf = null;
                        break;
                    case OcrProcessResult.ErrOcrModuleFailed:
                    // The default case catches ErrUnknown and any unlisted exit code, so all of
                    // them count as a module failure.
                    default:
                        PDFUtil.Report.Err(Resources.ErrStrOCRModuleFailed);
                        var rep2 = new OCRReportItem();
                        rep2.ErrorMessage = Resources.ErrStrOCRModuleFailed;
                        rep2.DocumentName = Path.GetFileName(iname);
                        reportItems.Add(rep2);
                        outputPdf = null;
                        break;
                    case OcrProcessResult.Canceled:
                        PDFUtil.Report.Log(Resources.MsgStrOCRModuleUserCanceled);
                        userCanceled = true;
                        // A cancel returns null without a report item; callers tell it apart
                        // through userCanceled.
                        outputPdf = null;
                        break;
                    case OcrProcessResult.Success:
                        break;
                }
            }
            finally
            {
                // Only the job XML is removed here; the PDF path is left to the caller.
                DeleteFile(inputXml);
            }
            return outputPdf;
        }

        /// <summary>
        /// Starts the executable and polls it until it exits. The arguments are the product year,
        /// the quoted job path, the window handle as a decimal number and an optional silent flag;
        /// for product year P and handle 0 this gives: P "&lt;job&gt;.xml" 0 silent.
        /// </summary>
        OcrProcessResult RunRecognitionAux(string inputXml, bool silent, IntPtr handle)
        {
            try
            {
                m_bResponding = true;

                string strCommand = FinereaderOCRConfig.ZenneTraEXE;

                StringBuilder sb = new StringBuilder();
                sb.Append(UtilitiesFactory.Worker.GetBrand().ProductYear.ToString());
                sb.Append(' ');
                sb.Append('\"');
                sb.Append(inputXml);
                sb.Append('\"');
                sb.Append(' ');
                sb.Append(handle.ToInt64().ToString());
                if (silent)
                {
                    sb.Append(" silent");
                }
                PDFUtil.Report.Log(string.Format("Launching OCR at {0}", strCommand));
                ProcessStartInfo processStartInfo = new ProcessStartInfo(strCommand, sb.ToString());
                // Output is redirected so the reader thread can watch it; input is also
                // redirected, but nothing is written to it here.
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.RedirectStandardInput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.UseShellExecute = false;

                m_oOCRProcess = new Process();
                m_oOCRProcess.StartInfo = processStartInfo;
                m_oOCRProcess.Start();

                // A background thread, so a child that never closes its output cannot keep the
                // application running.
                Thread outputthread = new Thread(OutputDataReceiver);
                outputthread.IsBackground = true;
                outputthread.Start(m_oOCRProcess.StandardOutput);

                int notRespondingCount = 0;
                // Each pass waits up to 10 seconds. The counter rises only when the child is still
                // running and printed nothing during that wait, and resets otherwise. The loop
                // ends when the child exits or after 10000 silent passes in a row, which is about
                // 28 hours.
                while (!m_oOCRProcess.HasExited)
                {
                    if (notRespondingCount >= 10000)
                    {
                        break;
                    }

                    m_bResponding = false;
                    m_oOCRProcess.WaitForExit(10000);
                    if (!m_oOCRProcess.HasExited && !m_bResponding)
                    {
                        notRespondingCount++;
                    }
                    else
                    {
                        notRespondingCount = 0;
                    }
                }

                // This is reached with the child still running only after the silent-pass limit.
                // The child is then killed, its job file is deleted, and the run is reported as
                // not responding.
                if (!m_oOCRProcess.HasExited)
                {
                    if (notRespondingCount >= 30)
                    {
                        PDFUtil.Report.Err("OCR Failed to respond");
                        m_oOCRProcess.Kill();
                        DeleteFile(inputXml);
                        return OcrProcessResult.ErrOcrModuleNotResponding;
                    }
                }

                int exitCode = m_oOCRProcess.ExitCode;

                // A file named like the job path plus .exit marks a user cancel; it overrides the
                // exit code and is deleted.
                var exitFile = inputXml + ".exit";
                if (File.Exists(exitFile))
                {
                    exitCode = (int)(OcrProcessResult.Canceled);
                    File.Delete(exitFile);
                }

                return (OcrProcessResult)(exitCode);
            }
            catch (Exception ex)
            {
                // Any failure to start or watch the child, such as a missing executable, is logged
                // and ends as ErrUnknown.
                PDFUtil.Report.Err(Resources.ErrStrOCRModuleError + "\r\n" + ex.Message);
            }
            finally
            {
                m_oOCRProcess = null;
            }
            return OcrProcessResult.ErrUnknown;
        }
    }
}
