/*
 * Asks other preview processes that hold the given file to close it, and later tells them to
 * reopen it. The constructor collects process entries from the preview share file. CheckPipes
 * sends each entry a CloseFile request and keeps the pipes that answer Success. FinializePipes
 * must follow; it sends OpenFile over each kept pipe and then closes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;

namespace Mirilix.Windows.PDF.Dependencies
{
    public class WinPreviewClientPipeChecker : IPreviewClientPipeChecker
    {
        private string myCompareFile;
        private HashSet<PipeClient> myPipes;
        private List<PreviewFileData> myFilePaths;
        private Dictionary<string, string> myMessage;

        public WinPreviewClientPipeChecker(string pFileName)
        {
            myCompareFile = pFileName;
            myPipes = new HashSet<PipeClient>();
            myFilePaths = PreviewShareFile.CheckPreview(pFileName);

            myMessage = new Dictionary<string, string>();
        }

        public bool CheckPipes()
        {
            try
            {
                // The same message, with backslashes in the path doubled, is reused for both the
                // close and the reopen requests.
                myMessage["File"] = myCompareFile.Replace(@"\", @"\\");

                foreach (var pid in myFilePaths)
                {
                    string processId = Process.GetCurrentProcess().Id.ToString();
                    PipeClient tester = new PipeClient(processId, pid.ID, "RevuPreviewIPC.", null);

                    try
                    {
                        // Blocks until the CloseFileResponse reply arrives; only a "Return" of
                        // "Success" keeps the pipe open for the later reopen.
                        var replyData = tester.SendWaitForResponse("CloseFile", "CloseFileResponse", myMessage);
                        var status = replyData["Return"];
                        if (status == "Success")
                        {
                            myPipes.Add(tester);
                        }
                        else
                        {
                            tester.Close();
                        }
                    }
                    catch
                    {
                        tester.Close();
                        // A failing pipe is closed and the error rethrown, which stops the loop;
                        // the method then logs it and returns false, and pipes added earlier stay
                        // in the set.
                        throw;
                    }
                }
                return myPipes.Count > 0;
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
                foreach (PipeClient pipe in myPipes)
                {
                    // Each pipe is closed in finally, so one failed send neither skips its close
                    // nor stops the others.
                    try
                    {
                        pipe.Send("OpenFile", myMessage);
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                    }
                    finally
                    {
                        pipe.Close();
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
    }
}
