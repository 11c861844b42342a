/*
 * Writes the active document's custom column definitions to an XML file. Run creates or truncates
 * the target file and opens an indented UTF-8 writer on it. It wraps whatever BSIColumns.SaveToXml
 * emits in a MirilixUserDefinedColumns root element. The nested using blocks close the writer and
 * the stream.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using System.IO;
using DradeZa.Columns;
using System.Xml;
using DradeZa.FDF;
using System.Xml.Serialization;

namespace DradeZa.Script.Commands
{
    class SCmdColumnsExport : ASCmd
    {
        public const string NAME = "ColumnsExport";
        public const string NAME_LOWER = "columnsexport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Exports the Custom Column definition of the active document to an .xml file.");
            l_oHelpCmd.AddParam("pFileName", SCmdParamType.String, false, "columns.xml", "Filename to export the columns into");
            
            l_oHelpCmd.AddExample(SCmdExampleType.Script, "ColumnsExport('columns.xml')");
            return l_oHelpCmd;
        }

        public SCmdColumnsExport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count != 1)
                throw new Exception("Invalid ColumnsExport Parameters");

            Document l_oDoc = m_oScriptEngine.ActiveDocument;

            BSIColumns l_oCols = l_oDoc.DocCatalog.BSIColumns;

            // FileMode.Create replaces any existing file at the path, which is used exactly as
            // given.
            using (FileStream l_oFileStream = new FileStream(m_oParameters[0], FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                // Disposing the writer flushes the XML before the outer using releases the file.
                using (XmlTextWriter l_oWriter = new XmlTextWriter(l_oFileStream, System.Text.Encoding.UTF8))
                {
                    l_oWriter.Formatting = Formatting.Indented;
                    l_oWriter.Indentation = 2;

                    l_oWriter.WriteStartDocument();
                    l_oWriter.WriteStartElement("MirilixUserDefinedColumns");

                    // A document without column definitions still produces a well-formed file
                    // holding only the empty root element.
                    if (l_oCols != null)
                    {
                        l_oCols.SaveToXml(l_oWriter);
                    }

                    l_oWriter.WriteEndElement();
                    l_oWriter.WriteEndDocument();
                }
            }

            return true;
        }


    }
}
