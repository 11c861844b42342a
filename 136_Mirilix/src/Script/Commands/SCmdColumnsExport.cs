/*
 * Writes the active document's custom column definitions to an indented UTF-8 XML file whose path
 * is the single script parameter. The root element MirilixUserDefinedColumns is always written,
 * and the column set saves its own content inside it only when the document has one, so a document
 * without columns still yields a valid file.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Columns;

namespace Mirilix.Script.Commands
{
    class SCmdColumnsExport : ASCmd
    {
        public const string NAME = "ColumnsExport";
        public const string NAME_LOWER = "columnsexport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Exports the Custom Column definition of the active document to an .xml file.");

            help.AddParam("pFileName", SCmdParamType.String, false, "columns.xml", "Filename to export the columns into");
            help.AddExample(SCmdExampleType.Script, "ColumnsExport('columns.xml')");

            return (help);
        }

        public SCmdColumnsExport(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            if (m_oParameters.Count != 1)
            {
                throw (new Exception("Invalid ColumnsExport Parameters"));
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            BSIColumns oColumns = oDoc.DocCatalog.BSIColumns;

            // FileMode.Create replaces any existing file. The path is used exactly as given, so a
            // relative name resolves against the process's current directory and does not go
            // through ScriptUtilities.BuildPath.
            FileStream oStream = new FileStream(m_oParameters[0], FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            XmlTextWriter oXML = new XmlTextWriter(oStream, Encoding.UTF8);

            oXML.Formatting = Formatting.Indented;
            oXML.Indentation = 2;

            oXML.WriteStartDocument();
            oXML.WriteStartElement("MirilixUserDefinedColumns");

            // save it here

            // if no columns to save, still export a root 'empty' element
            if (oColumns != null)
            {
                oColumns.SaveToXml(oXML);
            }

            oXML.WriteEndElement();
            oXML.WriteEndDocument();

            // Closing the XmlTextWriter flushes the output and also closes the underlying
            // FileStream.
            oXML.Close();

            return (true);
        }
    }
}
