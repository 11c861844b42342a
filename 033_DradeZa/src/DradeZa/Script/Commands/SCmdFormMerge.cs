/*
 * Collects form data from many PDF files into one .csv or .xml file. Run validates the output
 * extension and expands the file and folder arguments into a de-duplicated list of PDFs. It opens
 * each file in its own Documents collection, adds its form data to one FormData, and exports once
 * at the end. Every document it opened is closed in a finally block, whether the export succeeds
 * or an exception escapes.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using System.IO;
using DradeZa.Forms;

namespace DradeZa.Script.Commands
{
    class SCmdFormMerge : ASCmd
    {
        public const string NAME = "FormMerge";
        public const string NAME_LOWER = "formmerge";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Merges the form data from a set of PDF files into one output file, \r\neither an .xml or .csv file.");
            l_oHelpCmd.AddParam("pFileName", SCmdParamType.String, false, "formmerge.csv", "Filename (.xml or .csv) to merge the form data into");
            l_oHelpCmd.AddParam("pIncludeSubFolders", SCmdParamType.Bool, false, "false", "If true sub-folders will be processed recursively");
            l_oHelpCmd.AddParam("pPath", SCmdParamType.String, false, "File or directory of the PDF files to process for merging");
            l_oHelpCmd.AddParam("pPathN", SCmdParamType.String, true, true, "File or directory of additional set of PDF files to process for merging");

            return l_oHelpCmd;
        }

        public SCmdFormMerge(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // Output file, sub-folder flag and at least one path are all required; unlike Batch,
            // the flag cannot be left out.
            if (m_oParameters.Count < 3)
                throw new Exception("Invalid FormExport Parameters");

            string l_sPath = m_oParameters[0];

            // The output extension is checked before any input is touched, so a wrong extension
            // fails before files are opened.
            switch (Path.GetExtension(l_sPath).ToLower())
            {
                case ".csv":
                case ".xml":
                    break;
                default:
                    throw new Exception(String.Format("Invalid Extension '{0}'", Path.GetExtension(l_sPath)));
            }

            // bool.Parse accepts true or false in any letter case and throws a FormatException on
            // anything else.
            bool l_bIncSubFolders = bool.Parse(m_oParameters[1]);
            List<string> l_oFilePaths = new List<string>();
            // Seen-set keyed by full path and ignoring case, so a PDF named twice or reached
            // through overlapping folders is merged only once.
            HashSet<string> l_oFullPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            for (int i = 2; i < m_oParameters.Count; i++)
            {
                string l_sPathP = m_oParameters[i];
                if (Directory.Exists(l_sPathP))
                {
                    foreach (string l_sFile in Directory.GetFiles(l_sPathP, "*.pdf", l_bIncSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                        AddUnique(l_oFilePaths, l_oFullPaths, l_sFile);
                }
                else if (File.Exists(l_sPathP))
                {
                    AddUnique(l_oFilePaths, l_oFullPaths, l_sPathP);
                }
                else
                {
                    throw new Exception("File or Directory does not exist: " + l_sPathP);
                }
            }

            FormData l_oFormData = new FormData();

            List<Document> l_oDocsToClose = new List<Document>();

            Documents l_oDocs = new Documents();

            bool l_bOK = true;
            try
            {
                Documents.DocumentOpenResultEnu l_nRes;
                foreach (string l_sFile in l_oFilePaths)
                {
                    Document l_oDoc = l_oDocs.Open(l_sFile, out l_nRes);
                    if (l_nRes != Documents.DocumentOpenResultEnu.DOC_OPEN_OK)
                        throw new Exception("Error Opening File: " + l_sFile);

                    // The document is added to the close list before the permission check, so a
                    // file that fails that check is still closed by the finally block.
                    l_oDocsToClose.Add(l_oDoc);

                    if (!l_oDoc.DocSecurityFlags.CanFillFormFields)
                        throw new Exception("Permission Denied: " + l_sFile);

                    l_oFormData.AddDocument(l_oDoc);
                }

                // Export runs once, after all documents are added, and receives the collection
                // that opened them.
                l_bOK = l_oFormData.Export(l_oDocs, l_sPath);
            }
            finally
            {
                foreach (Document l_oDoc in l_oDocsToClose)
                {
                    // Each opened document is closed with false as the second argument, whether
                    // the loop finished or stopped early.
                    l_oDocs.Close(l_oDoc, false);
                }
            }


            return l_bOK;
        }

        /// <summary>
        /// Adds pFile only when its full path is new, because HashSet.Add returns false for a
        /// repeat. Example: "C:\Data\a.pdf" followed by "c:\data\A.PDF" normalize to paths equal
        /// under OrdinalIgnoreCase, so only the first spelling is kept, in its original order.
        /// </summary>
        private static void AddUnique(List<string> pFiles, HashSet<string> pFullPaths, string pFile)
        {
            if (pFullPaths.Add(Path.GetFullPath(pFile)))
                pFiles.Add(pFile);
        }

    }
}
