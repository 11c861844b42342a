using System;
using System.Collections.Generic;
using System.IO;

namespace DradeZa.Script.Commands
{
    internal class SCmdPageExtract : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public const String NAME = "PageExtract";
        public const String NAME_LOWER = "pageextract";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Extracts pages from the currently active pdf document.");
            hSCmd.AddParam("pPageRange", SCmdParamType.String, false, "1", "List or range of pages to Extract, -1 will extract all pages, exp: 1,2,10-20");
            hSCmd.AddParam("pFileNameOrDirectory", SCmdParamType.String, false, "Filename or directory to save the extracted pages to");
            hSCmd.AddParam("pPrefix", SCmdParamType.String, true, "A prefix that can be appended to the filename");
            hSCmd.AddParam("pSuffix", SCmdParamType.String, true, "A suffix that can be appended to the filename");
            hSCmd.AddExample(SCmdExampleType.Script, "PageExtract(“1-3”, “c:\\Directory\\file.pdf”)");
            hSCmd.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “c:\\Directory”)");
            hSCmd.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “filename.pdf”)");
            hSCmd.AddExample(SCmdExampleType.Script, "PageExtract(“1,5,10-20”, “”, “prefix_”, “_suffix”)");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdPageExtract(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        public override Boolean Run()
        {
            ReportRun();

            if (m_oParameters.Count < 2 || m_oParameters.Count > 4)
                throw new Exception("Invalid Page Extract Parameters");
            
            Document doc = m_oScriptEngine.ActiveDocument;

            List<Int32> pageIndexs = new List<Int32>();
            ParsePageRange(doc, m_oParameters[0], pageIndexs);

            String file = m_oParameters[1];
            String prefix = m_oParameters.Count >= 3 ? m_oParameters[2] : String.Empty;
            String suffix = m_oParameters.Count >= 4 ? m_oParameters[3] : String.Empty;

            if (Path.GetExtension(file).ToLower() == ".pdf")
            {
                // filename
                file = ScriptUtilities.BuildPath(file, doc, prefix, suffix);
            }
            else if (Path.IsPathRooted(file))
            {
                // absolute path
                file = Path.Combine(file, prefix + Path.GetFileNameWithoutExtension(doc.FileName) + suffix + ".pdf");
            }
            else
            {
                // relative path
                file = Path.Combine(Path.GetDirectoryName(doc.FileName), Path.Combine(file, prefix + Path.GetFileNameWithoutExtension(doc.FileName) + suffix + ".pdf"));
            }

            if (String.Compare(file, doc.FileName, true) == 0)
                file = Path.Combine(Path.GetDirectoryName(file), "Pages from " + Path.GetFileNameWithoutExtension(file) + ".pdf");

            String dir = Path.GetDirectoryName(file);

            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            return ExtractPages(doc, pageIndexs, file);
        }
        #endregion

        public Boolean ExtractPages(Document pDoc, List<Int32> pages, String filename)
        {
            Document extractedDoc = null;

            if (pDoc == null || pages == null || String.IsNullOrEmpty(filename))
                return false;

            extractedDoc = m_oScriptEngine.ScriptObject().CreateNewDocument(filename, true);
            try
            {
            extractedDoc.CopyDocDataForExtract(pDoc);
            extractedDoc.DocCatalog.PageInsert(0, pDoc, pages, false, false, false, false, false, -1);
            extractedDoc.Save(PreferenceKeg.DocumentSaveMode, -1);
            }
            finally
            {
            m_oScriptEngine.ScriptObject().Close(extractedDoc, false);
            }

            return true;
        }
    }
}
