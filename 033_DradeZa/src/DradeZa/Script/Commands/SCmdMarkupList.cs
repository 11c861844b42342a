namespace DradeZa.Script.Commands
{
    using DradeZa.Annotations;
    using System.Collections.Generic;
    using ContentEditor;

    /// <summary>
    /// Script command to return all of the markups on a given page.
    /// </summary>
    internal class SCmdMarkupList : ASCmd
    {
        /// <summary>
        /// Name of the Script Command
        /// </summary>
        public const string NAME = "MarkupList";

        /// <summary>
        /// Name of the Script Command in lower case
        /// </summary>
        public const string NAME_LOWER = "markuplist";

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
            HelpSCmd lHelp = new HelpSCmd(SCmdMarkupList.NAME, SCmdMarkupList.CMD_TYPE, "Retrieves the list of markup IDs associated with a particular page.", SCmdReturnType.StringList);

            lHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index");

            lHelp.AddExample(SCmdExampleType.Script, "MarkupList(1)");
            return lHelp;
        }

        /// <summary>
        /// Initializes a new instance of the SCmdMarkupList class.
        /// </summary>
        /// <param name="pScriptEngine">Script Engine creating this command.</param>
        /// <param name="pCmd">Command raw text.</param>
        /// <param name="pParms">Command parameters.</param>
        public SCmdMarkupList(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) 
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run the Scrip Command.
        /// </summary>
        /// <param name="pReturnValues">Out value to hold the markup IDs on the page</param>
        /// <returns>True if command completed.</returns>
        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();
            
            // The list is created before the argument checks, so it is never null, and a page with
            // no markups gives an empty list.
            pReturnValues = new List<string>();

            if (m_oParameters.Count == 1)
            {
                Document lDoc = m_oScriptEngine.ActiveDocument;

                int lPageIndex;
                // The script page number is 1-based and becomes 0-based here. Text that does not
                // parse is mapped to -1 so it fails the same range check as an out-of-range
                // number.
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
                    throw new System.Exception("Invalid MarkupList PageIndex");
                }
                
                Page lPage = lDoc.DocCatalog.Pages[lPageIndex];

                // Annotations are loaded before they are enumerated.
                lPage.LoadAnnotations(false);

                foreach (Annotation lAnnot in lPage.Annotations)
                {
                    // Text annotations with a StateModel are left out of the list, so only markups
                    // proper are reported.
                    AnnotationText lAnnotText = lAnnot as AnnotationText;
                    if (lAnnotText != null && !string.IsNullOrEmpty(lAnnotText.StateModel))
                    {
                        continue;
                    }

                    // Annotations that are not AnnotationMarkup are skipped, so the list holds
                    // only markup NameIDs.
                    AnnotationMarkup lAnnotMarkup = lAnnot as AnnotationMarkup;
                    if (lAnnotMarkup != null)
                    {
                        pReturnValues.Add(lAnnotMarkup.NameID);
                    }
                }
            }
            else
            {
                throw new System.Exception("Invalid MarkupList Parameters");
            }

            return true;
        }
    }
}
