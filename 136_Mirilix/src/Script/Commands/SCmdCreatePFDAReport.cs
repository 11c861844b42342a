/*
 * Checks the script engine's active document against PDF/A-1b and appends a plain-text verdict to
 * a report file. Run needs exactly one parameter. If that parameter names an existing directory, a
 * fixed file name is added to it. The path is then checked with isValidFilePath and handed to
 * generatePDFAReport, which runs the validator and writes either a one-line pass or a fail line
 * followed by every message and its direct children. Help builds the command's help entry, with
 * its single string parameter and a script example.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using System.IO;
using DradeZa.ArchiveFormats;

namespace Mirilix.Script.Commands
{
    internal class SCmdCreatePFDAReport : ASCmd
    {

        #region Variables/Enums
        //-------------------------------------------------  Variables/Enums  ------------------------------------------------

        public const string NAME = "CreatePDFAReport";
        public const string NAME_LOWER = "createpdfareport";
        /// <summary>
        /// Combines both flags, so the command is accepted in ordinary scripts and in
        /// watched-folder scripts alike.
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return CMD_TYPE; }
        }

        #endregion Variables/Enums

        #region Help
        //------------------------------------------------------  Help  ------------------------------------------------------

        internal static HelpSCmd Help()
        {
            HelpSCmd retVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder,
                "Generate a text report on whether a PDF file is PDF/A-1b compliant. Results will always be appended to the report file specified by the pFileName parameter.");
           
            retVal.AddParam("pFileName", SCmdParamType.String, false,
                "Absolute full path to the report file to be created or updated.");
            
            retVal.AddExample(SCmdExampleType.Script, "CreatePDFAReport(“C:\\pdfa\\report.txt”)");
            
            return retVal;
        }

        #endregion Help

        #region Construction
        //----------------------------------------------  Construction  ------------------------------------------------------

        public SCmdCreatePFDAReport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms) { }

        #endregion Construction

        #region Run
        //---------------------------------------------------  Run  ------------------------------------------------------

        public override bool Run()
        {
            // ReportRun is called before the parameter count is checked, so it happens even when
            // the call then throws below.
            ReportRun();
            int parameterCount = m_oParameters.Count;

            // Only a single parameter is accepted; zero or two or more parameters fall through to
            // the exception at the end.
            if (parameterCount == 1)
            {
                string path = m_oParameters[0];
                if (Directory.Exists(path))
                {
                    // For example, an existing directory "C:\pdfa" becomes
                    // "C:\pdfa\PDFAReport.txt", so a folder can be passed instead of a file.
                    path = Path.Combine(path, "PDFAReport.txt");
                }
                if (!isValidFilePath(path))
                {
                    throw new Exception(string.Format("Invalid path argument \"{0}\"", path));
                }
                generatePDFAReport(path);
                return true;
            }

            throw new Exception("Invalid Close Parameters");
        }

        /// <summary>
        /// A relative or null string makes the Uri constructor throw, and the catch turns that into
        /// false. For an absolute path, only the file-name part is checked against the invalid
        /// file-name characters; the directory part is not inspected here.
        /// </summary>
        private bool isValidFilePath(string pPath)
        {
            try
            {
                if (new Uri(pPath).IsAbsoluteUri)
                {
                    string fileName = Path.GetFileName(pPath);
                    char[] invalidChars = Path.GetInvalidFileNameChars();
                    foreach (char c in fileName)
                    {
                        if (invalidChars.Contains(c))
                            return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void generatePDFAReport(string pFilePath)
        {
            // The append flag creates the file if it is absent and otherwise adds to its end, so
            // earlier reports in the same file are kept.
            using (StreamWriter sw = new StreamWriter(pFilePath, true))
            {
                DradeZa.Document currentDoc = m_oScriptEngine.ActiveDocument;
                string docName = currentDoc.FileName;
                FormatterPDFA1b validator = new FormatterPDFA1b(currentDoc);

                bool errorExists = false;
                // Validate may return null. That leaves errorExists false, so the document is then
                // reported as compliant.
                List<IMessageItem> messageList = validator.Validate();

                if (messageList != null)
                {
                    foreach (IMessageItem m in messageList)
                    {
                        // The flag is OR-ed across all messages, so one erroring message is enough
                        // to mark the document as not compliant.
                        errorExists |= m.CheckForErrors();
                    }
                }

                if (errorExists)
                {
                    sw.WriteLine("Document {0} is not PDF/A-1b compliant.", docName);
                    // Every message is written once a single error exists, not only the erroring
                    // ones. Only one level of children is printed; grandchildren are not written.
                    foreach (IMessageItem m in messageList)
                    {
                        sw.WriteLine(m.ToFormattedString());
                        if (m.Children.Count > 0)
                        {
                            foreach (IMessageItem m1 in m.Children)
                            {
                                sw.WriteLine(m1.ToFormattedString());
                            }
                        }
                    }
                    // The blank line separates this failing entry from the next appended report; a
                    // passing entry gets no blank line.
                    sw.WriteLine();
                }
                else
                {
                    sw.WriteLine("Document {0} is PDF/A-1b compliant.", docName);
                }

                sw.Flush();
            }
        }

        #endregion Run
    }
}
