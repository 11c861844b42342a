/*
 * Asks preview windows that hold a file to release it, and later tells them to reopen it. The
 * constructor reads the file's preview entries. CheckPipes opens a pipe to each entry, sends
 * CloseFile and keeps the pipes whose reply is Success. FinializePipes sends OpenFile on every
 * kept pipe and closes it. So CheckPipes must run first, and only the pipes kept by that call are
 * used by FinializePipes.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Redline;
using DradeZa.JavaScript;
using DradeZa.Util;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.JavaScript;


namespace DradeZa.Dependencies
{
    public class WinPreviewClientPipeChecker : IPreviewClientPipeChecker
    {
        private readonly string _fileName;
        /// <summary>
        /// Pipes that agreed to close the file. They stay open until FinializePipes closes them.
        /// </summary>
        private readonly HashSet<PipeClient> _successPipes;
        private readonly List<PreviewFileData> _previewData;
        /// <summary>
        /// The message payload, built in CheckPipes and reused unchanged by FinializePipes.
        /// </summary>
        private readonly Dictionary<string, string> _data;

        public WinPreviewClientPipeChecker(IFileSource pFileSource)
        {
            _fileName = pFileSource.FilePath;
            _successPipes = new HashSet<PipeClient>();
            _previewData = PreviewShareFile.CheckPreview(pFileSource.FilePath);
            _data = new Dictionary<string, string>();
        }

        public bool CheckPipes()
        {
            try
            {
                // Every backslash is doubled in the payload, for example C:\a\b.pdf is sent as
                // C:\\a\\b.pdf.
                _data["File"] = _fileName.Replace("\\", "\\\\");

                foreach (var previewFileData in _previewData)
                {
                    // Each pipe is named from the current process id and the preview entry's ID,
                    // under the "RevuPreviewIPC." prefix.
                    var pipeClient = new Mirilix.Core.Utilities.PipeClient(Process.GetCurrentProcess().Id.ToString(), previewFileData.ID, "RevuPreviewIPC.", null);
                    try
                    {
                        pipeClient.ExceptionEvent += ReportException;
                        // Waits for CloseFileResponse, and only a "Return" value of "Success"
                        // keeps the pipe. A pipe with any other reply is closed at once.
                        if (pipeClient.SendWaitForResponse("CloseFile", "CloseFileResponse", _data)["Return"] == "Success")
                        {
                            _successPipes.Add(pipeClient);
                        }
                        else
                        {
                            pipeClient.Close();
                        }
                    }
                    catch
                    {
                        pipeClient.Close();
                        // The pipe is closed before the exception reaches the outer handler, which
                        // reports it and returns false. Entries not yet visited are skipped, and
                        // pipes already kept stay open.
                        throw;
                    }
                }

                // True when at least one preview released the file.
                return _successPipes.Count > 0;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return false;
        }

        public void FinializePipes()
        {
            try
            {
                foreach (var pipeClient in _successPipes)
                {
                    try
                    {
                        // A failed send is reported, and the pipe is still closed in finally.
                        pipeClient.Send("OpenFile", _data);
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                    }
                    finally
                    {
                        pipeClient.Close();
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        private void ReportException(object sender, Exception e)
        {
            PDFUtil.Report.Err(e);
        }
    }
}
