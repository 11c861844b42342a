/*
 * Collects form field data from many PDF files into one .xml or .csv file. The parameters are the
 * output file, a true/false flag for recursing into subfolders, then one or more file or directory
 * paths. The paths are first expanded into a file list. Each file is then opened in a private
 * Documents collection, checked for form-filling rights and added to a FormData, which exports
 * everything at once. Every document that was opened is closed in the finally block, whether or
 * not the merge succeeds.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DradeZa;
using DradeZa.FDF;
using DradeZa.Forms;

namespace Mirilix.Script.Commands
{
    class SCmdFormMerge : ASCmd
    {
        public const string NAME = "FormMerge";
        public const string NAME_LOWER = "formmerge";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Merges the form data from a set of PDF files into one output file, \r\n" +
                                                         "either an .xml or .csv file.");

            help.AddParam("pFileName", SCmdParamType.String, false, "formmerge.csv", "Filename (.xml or .csv) to merge the form data into");
            help.AddParam("pIncludeSubFolders", SCmdParamType.Bool, false, "false", "If true sub-folders will be processed recursively");
            help.AddParam("pPath", SCmdParamType.String, false, "File or directory of the PDF files to process for merging");
            help.AddParam("pPathN", SCmdParamType.String, true, true, "File or directory of additional set of PDF files to process for merging");

            return (help);
        }

        public SCmdFormMerge(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            // At least one path must follow the output file and the flag; every further parameter
            // is treated as another path.
            if (m_oParameters.Count < 3)
            {
                throw (new Exception("Invalid FormExport Parameters"));
            }

            String oOutFile = m_oParameters[0];
            String oExtension = Path.GetExtension(oOutFile).ToLower();

            // The extension is validated before any file system scan or document opening, so a bad
            // output name fails before any work is done.
            switch (oExtension)
            {
                case ".csv":
                case ".xml":
                    break;

                default:
                    throw (new Exception(string.Format("Invalid Extension '{0}'", Path.GetExtension(oOutFile))));
            }

            // Boolean.Parse accepts only "true" or "false", in any letter case, and throws on
            // anything else, such as "1" or "yes".
            Boolean bIncludeSubFolders = Boolean.Parse(m_oParameters[1]);
            List<String> oFiles = new List<String>();

            for (Int32 lIndex = 2; lIndex < m_oParameters.Count; lIndex++)
            {
                String oPath = m_oParameters[lIndex];

                // A directory expands to its *.pdf files, while a path naming an existing file is
                // taken whatever its extension. Nothing is de-duplicated, so a file reached
                // through two paths is added twice. A path that does not exist aborts the command
                // before any document is opened.
                if (Directory.Exists(oPath) == true)
                {
                    oFiles.AddRange(Directory.GetFiles(oPath, "*.pdf", (bIncludeSubFolders == true) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                }
                else if (File.Exists(oPath) == true)
                {
                    oFiles.Add(oPath);
                }
                else
                {
                    throw (new Exception("File or Directory does not exist: " + oPath));
                }
            }

            // create a new form data setup
            Boolean bResult = true;
            FormData fData = new FormData();
            List<Document> oOpenedDocs = new List<Document>();
            // A separate Documents collection keeps the merged files out of the script engine's
            // own open documents.
            Documents oDocs = new Documents();

            try
            {
                // add all docs 
                foreach (String oFile in oFiles)
                {
                    Documents.DocumentOpenResultEnu oResult;

                    Document oDoc = oDocs.Open(oFile, out oResult);

                    if (oResult != Documents.DocumentOpenResultEnu.Success)
                    {
                        throw (new Exception("Error Opening File: " + oFile));
                    }

                    // The document is recorded before the permission check, so a file that is
                    // denied is still closed by the finally block.
                    oOpenedDocs.Add(oDoc);

                    if (!oDoc.DocSecurityFlags.CanFillFormFields)
                    {
                        throw (new Exception("Permission Denied: " + oFile));
                    }

                    fData.AddDocument(oDoc);
                }
                // Any failure in the loop throws before this line, so Export never runs on a
                // partial set. If every path is a directory with no PDF files, the list is empty
                // and Export runs with no documents added.
                bResult = fData.Export(oDocs, oOutFile);
            }
            finally
            {
                foreach (Document oDoc in oOpenedDocs)
                {
                    oDocs.Close(oDoc, false);
                }
            }

            return (bResult);
        }
    }
}
