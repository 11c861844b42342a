/*
 * Appends a PDF/A-1b compliance verdict for the active document to a text report. Run takes one
 * path. An existing folder is turned into PDFAReport.txt inside it, and the path is checked by
 * IsValidFullPath before anything is written. GenerateReport runs the PDF/A-1b validator, writes
 * one line for a compliant document, and for a non-compliant one writes every message with its
 * direct children followed by a blank line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.ArchiveFormats;
using DradeZa.Dependencies;

namespace Mirilix.Script.Commands
{
    internal class SCmdCreatePFDAReport : ASCmd
    {
        public const string NAME = "CreatePDFAReport";
        public const string NAME_LOWER = "createpdfareport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;
        public override ScriptCmdTypeEnum CmdType => SCmdCreatePFDAReport.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdCreatePFDAReport.NAME, SCmdCreatePFDAReport.CMD_TYPE, "Generate a text report on whether a PDF file is PDF/A-1b compliant. Results will always be appended to the report file specified by the pFileName parameter.");
            help.AddParam("pFileName", SCmdParamType.String, false, "Absolute full path to the report file to be created or updated.");
            help.AddExample(SCmdExampleType.Script, "CreatePDFAReport(“C:\\pdfa\\report.txt”)");
            return help;
        }
        public SCmdCreatePFDAReport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            if (this.m_oParameters.Count == 1)
            {
                string str = m_oParameters[0];
                // Example: "C:\\pdfa" naming an existing folder becomes
                // "C:\\pdfa\\PDFAReport.txt".
                if (Directory.Exists(str))
                    str = Path.Combine(str, "PDFAReport.txt");
                if (!IsValidFullPath(str))
                    throw new Exception(string.Format("Invalid path argument \"{0}\"", (object)str));
                GenerateReport(str);
                return true;
            }
            throw new Exception("Invalid Close Parameters");
        }

        private bool IsValidFullPath(string pFileName)
        {
            try
            {
                // The Uri constructor throws for a relative path, and the catch turns that into
                // false. Only the file-name part is checked for invalid characters. The folders in
                // the path are not checked.
                if (new Uri(pFileName).IsAbsoluteUri)
                {
                    string fileName = Path.GetFileName(pFileName);
                    char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                    foreach(char c in fileName)
                    {
                        if (invalidFileNameChars.Contains(c))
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
        private void GenerateReport(string pFullPath)
        {
            // Opening with append set to true creates the report if it is missing and otherwise
            // adds to the end, so results from many documents build up in one file.
            using (StreamWriter streamWriter = new StreamWriter(pFullPath, true))
            {
                Document activeDocument = this.m_oScriptEngine.ActiveDocument;
                string fileName = activeDocument.FileName;
                activeDocument.ToString();
                bool flag = false;
                List<IMessageItem> messageItemList = new FormatterPDFA1b(activeDocument).Validate();
                // A null message list leaves the flag false, so the document is reported as
                // compliant.
                if (messageItemList != null)
                {
                    // The flag is ORed over all items, so a single item with errors marks the
                    // whole document as non-compliant.
                    foreach (IMessageItem messageItem in messageItemList)
                        flag |= messageItem.CheckForErrors();
                }
                if (flag)
                {
                    streamWriter.WriteLine("Document {0} is not PDF/A-1b compliant.", (object)fileName);
                    foreach (IMessageItem messageItem1 in messageItemList)
                    {
                        streamWriter.WriteLine(messageItem1.ToFormattedString());
                        if (messageItem1.Children.Count > 0)
                        {
                            // Only one level of children is written. Deeper descendants do not
                            // appear in the report.
                            foreach (IMessageItem child in messageItem1.Children)
                                streamWriter.WriteLine(child.ToFormattedString());
                        }
                    }
                    // The blank line separates this document's messages from the next entry
                    // appended to the same report.
                    streamWriter.WriteLine();
                }
                else
                    streamWriter.WriteLine("Document {0} is PDF/A-1b compliant.", (object)fileName);
                streamWriter.Flush();
            }
        }
    }
}
