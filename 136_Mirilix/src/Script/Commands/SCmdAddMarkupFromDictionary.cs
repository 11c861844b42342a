/*
 * Script command that adds an annotation to a page from a dictionary string and an annotation type
 * name. Run requires exactly three arguments and turns the 1-based page number into a page. It
 * loads the page's annotations and adds an annotation of the parsed type with the dictionary. It
 * then applies the dictionary again through StudioRendererAPI, reloads the annotations and
 * rebuilds the new annotation.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Windows;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;


namespace Mirilix.Script.Commands
{
    internal class SCmdAddMarkupFromDictionary : ASCmd
    {
        #region Fields

        public const string NAME = "AddMarkupFromDictionary";
        public const string NAME_LOWER = "addmarkupfromdictionary";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Q;

        #endregion Fields

        #region Overrides
        
        /// <summary>
        /// Returns the same value as CMD_TYPE; keep the two equal if either changes.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.Q;
            }
        }

        #endregion Overrides

        #region Methods

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdAddMarkupFromDictionary.NAME,
                ScriptCmdTypeEnum.Q,
                "Adds a new markup based on the provided dictionary and type to the specified page.");

            oHelpCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1",
                "Page Index of the markup");
            oHelpCmd.AddParam("pMarkupDictionary", SCmdParamType.String, false, string.Empty,
                "PDF Dictionary of the markup you are adding");
            oHelpCmd.AddParam("pMarkupType", SCmdParamType.String, false, string.Empty,
                "Type of Markup");

            oHelpCmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(1, \"<*dictionary*>\",\"Square\")");

            return oHelpCmd;
        }

        #endregion Methods

        #region Constructor

        public SCmdAddMarkupFromDictionary(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count != 3)
            {
                throw new Exception("Invalid AddMarkupFromDictionary Parameters");
            }

            Document oDocument = m_oScriptEngine.ActiveDocument;

            int iPageIndex;

            // The page argument is 1-based, so "1" becomes 0. Text that is not an integer becomes
            // -1, so it fails the range check below with the same error as 0 or a number past the
            // last page.
            if (Int32.TryParse(m_oParameters[0], out iPageIndex))
            {
                iPageIndex--; //Adjust page to zero based index
            }
            else
            {
                iPageIndex = -1;
            }

            // Validate specified page
            if (iPageIndex < 0 || iPageIndex >= oDocument.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid AddMarkupFromDictionary PageIndex");
            }

            // Get page
            Page oPage = oDocument.DocCatalog.Pages[iPageIndex];
            oPage.Annotations.Load(false);

            string sDictionary = m_oParameters[1];
            string sType = m_oParameters[2];
            // Enum.Parse matches the type name case-sensitively and throws for a name that is not
            // an AnnotationTypeEnu member, so "Square" works where "square" does not.
            AnnotationTypeEnu oEnum = (AnnotationTypeEnu)Enum.Parse(typeof(AnnotationTypeEnu), sType);
            Annotation oAnnot = oPage.Annotations.Add(oEnum, sDictionary);
            AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
            oMarkup = StudioRendererAPI.SetAnnotationMarkupDictionary(oMarkup, sDictionary);

            // Annotations are loaded again after the add and the dictionary update; Rebuild then
            // runs on the annotation object that Add returned.
            oPage.Annotations.Load(false);

            oAnnot.Rebuild(false);

            return true;
        }

        #endregion Overrides
    }
}
