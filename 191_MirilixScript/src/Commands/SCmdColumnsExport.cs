/*
 * Writes the active document's Custom Column definitions to an XML file inside a
 * MirilixUserDefinedColumns root element. Run needs exactly one parameter, the target file, which
 * is created or truncated before the column definitions are checked. When the document has none,
 * the file still gets a valid document containing only the empty root element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DradeZa.Columns;

namespace Mirilix.Script.Commands
{
    internal class SCmdColumnsExport : ASCmd
    {
        public const string NAME = "ColumnsExport";
        public const string NAME_LOWER = "columnsexport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType => SCmdColumnsExport.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdColumnsExport.NAME, SCmdColumnsExport.CMD_TYPE, "Exports the Custom Column definition of the active document to an .xml file.");
            help.AddParam("pFileName", SCmdParamType.String, false, "columns.xml", "Filename to export the columns into");
            help.AddExample(SCmdExampleType.Script, "ColumnsExport('columns.xml')");
            return help;
        }
        public SCmdColumnsExport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            if (this.m_oParameters.Count != 1)
                throw new Exception("Invalid ColumnsExport Parameters");
            BSIColumns bsiColumns = this.m_oScriptEngine.ActiveDocument.DocCatalog.BSIColumns;
            // FileMode.Create replaces any existing file, and the file is opened before the try
            // block.
            XmlTextWriter xmlTextWriter = new XmlTextWriter((Stream)new FileStream(this.m_oParameters[0], FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8);
            try
            {
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                xmlTextWriter.Indentation = 2;
                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("MirilixUserDefinedColumns");
                if (bsiColumns != null)
                    bsiColumns.SaveToXml((System.Xml.XmlWriter)xmlTextWriter);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
            }
            finally
            {
                // Closing the XmlTextWriter also closes the FileStream under it, so the file is
                // released even when SaveToXml throws.
                xmlTextWriter.Close();
            }
            return true;
        }
    }
}
