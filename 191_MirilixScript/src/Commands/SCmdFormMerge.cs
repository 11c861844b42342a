using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Forms;

namespace Mirilix.Script.Commands
{
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command merges the form data from a set of PDF files into one output file, 
	/// either an .xml or .csv file.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> FormMerge 
	/// <br/>
	/// <b>Return Type          :</b> void
	/// <br/>
	/// <b>Minimum Product      :</b> Mirilix PDF Revu
	/// <br/>
	/// <b>Palette              :</b> Core\Forms\Mirilix PDF
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 2.0.1
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Required Parameters: <br/></b> 
	/// <b>1                    :</b> Filename (.xml or .csv) to merge the form data into
    /// \nType: String
    /// \nDefault: formmerge.csv
    /// <br/>
	/// <b>2                    :</b> If true sub-folders will be processed recursively
    /// \nType: Bool
    /// \nDefault: false
    /// <br/>
	/// <b>3                    :</b> File or directory of the PDF files to process for merging
    /// \nType: String
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
	/// <b>4                    :</b> File or directory of additional set of PDF files to process for merging
    /// \nType: String
    /// \nRequired: true
    /// \nDefault: True    
    /// <br/>
	/// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFormMerge : ASCmd
	{
        #region - Members
		
		public const string NAME = "FormMerge";
		public const string NAME_LOWER = "formmerge";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Merges the form data from a set of PDF files into one output file, \r\neither an .xml or .csv file.");
            oHelpMessage.AddParam("pFileName", SCmdParamType.String, false, "formmerge.csv", "Filename (.xml or .csv) to merge the form data into");
            oHelpMessage.AddParam("pIncludeSubFolders", SCmdParamType.Bool, false, "false", "If true sub-folders will be processed recursively");
            oHelpMessage.AddParam("pPath", SCmdParamType.String, false, "File or directory of the PDF files to process for merging");
            oHelpMessage.AddParam("pPathN", SCmdParamType.String, true, true, "File or directory of additional set of PDF files to process for merging");
            return oHelpMessage;
        }

        public SCmdFormMerge(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }


        /// <summary>
        /// Needs at least output file, sub-folder flag and one source path. Any further parameters
        /// are more sources.
        /// </summary>
        public override bool Run()
        {
            ReportRun();
            if (m_oParameters.Count < 3)
                throw new Exception("Invalid FormExport Parameters");

            string strOutFile = m_oParameters[0]; // 1st parameter should be output file name.

            // The output extension is validated before any PDF is opened, so a bad name fails
            // fast.
            string strExtension = Path.GetExtension(strOutFile).ToLower();
            if (strExtension != ".csv" && strExtension != ".xml")
                throw new Exception("Invalid Extension '" + Path.GetExtension(strOutFile) + "'");

            bool bSubFolders = bool.Parse(m_oParameters[1]); // 2nd parameter tells if subfolders need to be included.

            // 3rd and etc parameters could be directory and/or file names of PDF files to be merged.
            List<string> FilesToMerge = new List<string>();
            HashSet<string> FullPathsToMerge = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < m_oParameters.Count; ++i)
            {
                string path = m_oParameters[i];

                // Directories contribute their .pdf files, going into sub-folders only when the
                // flag is true. A path that is neither a file nor a directory aborts the whole
                // merge before anything is opened.
                if (Directory.Exists(path))
                {
                    foreach (string f in Directory.GetFiles(path, "*.pdf", bSubFolders ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly))
                        AddUnique(FilesToMerge, FullPathsToMerge, f);
                }
                else if (File.Exists(path))
                    AddUnique(FilesToMerge, FullPathsToMerge, path);
                else
                    throw new Exception("File or Directory does not exist: " + path);
            }


            // Merge fields
            FormData oFormData = new FormData();

            // If we open the same document twice: assigning document object uids doesn't work properly, you will 
            // get random document object uid on the second instance and this causes uid mismatch in the form data name merge.
            List<Document> oDocs = new List<Document>();
            // A private document collection with no owner is used, so the source PDFs are kept
            // apart from the engine's open documents.
            Documents docs = new Documents(null);
            bool result = true;
            try
            {
                // Open specified PDF file documents to read their form field data and add them into export output
                foreach(string file in FilesToMerge)
                {
                    DradeZa.Documents.DocumentOpenResultEnu DocumentOpenResult;
                    Document doc = docs.Open(file, out DocumentOpenResult);
                    // Any file that fails to open, or lacks fill permission, aborts the merge and
                    // no output is written.
                    if (DocumentOpenResult != DradeZa.Documents.DocumentOpenResultEnu.Success)
                        throw new Exception("Error Opening File: " + file);

                    // Each document is recorded before the permission check, so the finally block
                    // still closes it when that check throws.
                    oDocs.Add(doc);

                    if (!doc.DocSecurityFlags.CanFillFormFields)
                        throw new Exception("Permission Denied: " + file);

                    oFormData.AddDocument(doc);
                }

                // Merge content of the document in queue into .xml or .csv file
                result = oFormData.Export(docs, strOutFile);
            }
            finally
            {
                // Every opened source is closed without saving, whether the merge succeeded or
                // threw.
                foreach( Document d in oDocs)
                    docs.Close(d, false, false, false);
            }

            return result;
        }

        private static void AddUnique(List<string> pFiles, HashSet<string> pFullPaths, string pFile)
        {
            if (pFullPaths.Add(Path.GetFullPath(pFile)))
                pFiles.Add(pFile);
        }
	}
}
