namespace DradeZa.Script.Commands
{
    using Mirilix.Framework.View.Input;
    using DradeZa.Annotations;
    using DradeZa.Util;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Xml;
    using ContentEditor;

    /// <summary>
    /// <see cref="SCmdMarkupPaste"/> is a script command that pastes a markup ID 
    /// raw XML and returns the markup NameID of the pasted markup.
    /// </summary>
    internal class SCmdMarkupPaste : ASCmd
    {
        /// <summary>
        /// Name of the Script Command
        /// </summary>
        public const string NAME = "MarkupPaste";

        /// <summary>
        /// Name of the Script Command in lower case
        /// </summary>
        public const string NAME_LOWER = "markuppaste";

        /// <summary>
        /// Script Engine Command Type 
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Gets the Script Command type for this command
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get 
            {
                return CMD_TYPE;
            }
        }

        internal static HelpSCmd getSCHelp()
        {
            HelpSCmd lHelp = new HelpSCmd(SCmdMarkupPaste.NAME, SCmdMarkupPaste.CMD_TYPE, "Pastes a markup passed in as raw XML at the coordinates provided. The raw XML \r\n" + 
                "would have been returned from a call to %%MarkupCopy%%. Returns a list of markup \r\n" + 
                "IDs of the pasted markups.", SCmdReturnType.StringList);

            lHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of paste destination");
            lHelp.AddParam("pXML", SCmdParamType.String, false, string.Empty, "XML string containing raw markup data");
            lHelp.AddParam("pX", SCmdParamType.NumberFloat, false, "0", "X coordinate of paste location in points (72 points per inch)");
            lHelp.AddParam("pY", SCmdParamType.NumberFloat, false, "0", "Y coordinate of paste location in points (72 points per inch)");

            lHelp.AddExample(SCmdExampleType.Script, "MarkupPaste(1, \"< ... Raw XML returned from MarkupCopy( ... ) ...>\", 144, 72)");
            return lHelp;
        }

        /// <summary>
        /// Initializes a new instance of the SCmdMarkupPaste class.
        /// </summary>
        /// <param name="pScriptEngine">Script Engine creating this command.</param>
        /// <param name="pCmd">Command raw text.</param>
        /// <param name="pParms">Command parameters.</param>
        public SCmdMarkupPaste(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) 
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run the Scrip Command.
        /// </summary>
        /// <param name="pReturnValues">Out value to hold the IDs of the pasted markups</param>
        /// <returns>True if the markup was pasted.</returns>
        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();
            
            if (m_oParameters.Count == 4)
            {
                Document lDoc = m_oScriptEngine.ActiveDocument;

                int lPageIndex;
                // The script page number is 1-based. Text that does not parse becomes -1 and is
                // rejected by the range check below.
                if (int.TryParse(m_oParameters[0], out  lPageIndex))
                {
                    lPageIndex--;
                }
                else
                {
                    lPageIndex = -1;
                }

                if ((lPageIndex < 0) || (lPageIndex >= lDoc.DocCatalog.Pages.Count))
                {
                    throw new System.Exception("Invalid MarkupPaste PageIndex");
                }
                Page lPage = lDoc.DocCatalog.Pages[lPageIndex];

                string lDataXML = m_oParameters[1];
                // X and Y are in points with the invariant format, so 144, 72 means 2 inches
                // across and 1 inch up or down.
                float lX = float.Parse(m_oParameters[2], PDFUtil.NFI);
                float lY = float.Parse(m_oParameters[3], PDFUtil.NFI);
                
                // Turn the XML string into an Xml Node that is suitable for use with BBCopyItem
                StringReader lStrReader = new StringReader(lDataXML);
                XmlDocument lXMLDoc = new XmlDocument();
                // With no resolver, external entities and DTDs named in the pasted XML are not
                // fetched while loading.
                lXMLDoc.XmlResolver = null;
                lXMLDoc.Load(lStrReader);
                // The root element must be MarkupCopyItem, the shape that MarkupCopy produces. Any
                // other root gives a null node, which is passed straight to BBCopyItem.
                XmlNode lXMLNode = lXMLDoc.SelectSingleNode("MarkupCopyItem");
                // The URL action handler is set on BBCopyItem itself, not on this instance, so it
                // must be configured before the item is built and pasted.
                BBCopyItem.ConfigURLActionHandler(m_oScriptEngine.GetURLActionHandler());
                BBCopyItem lCopyItem = new BBCopyItem(lXMLNode);

                List<Annotation> lOutputAnnotations = new List<Annotation>();
                bool lPasted = lCopyItem.PasteItem(lPage, null, new PointF(lX, lY), false, null, null, false, true, null, out lOutputAnnotations);

                // The return list is null, not empty, when the paste fails, so callers must check
                // the result before using it.
                pReturnValues = null;
                if (lPasted)
                {
                    pReturnValues = new List<string>();
                    foreach (Annotation lAnnot in lOutputAnnotations)
                    {
                        pReturnValues.Add(lAnnot.NameID);
                    }
                }

                return lPasted;
            }
            else
            {
                throw new System.Exception("Invalid MarkupPaste Parameters");
            }
        }
    }
}
