using System;
using System.Collections.Generic;

using Mirilix.Windows.PDF;
using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Script.Commands
{
	internal class SCmdRebuildMarkup : ASCmd
	{
		public const string NAME = "RebuildMarkup";
		public const string NAME_LOWER = "rebuildmarkup";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Q;
		public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

		internal static HelpSCmd GetHelp()
		{
			HelpSCmd helpSCmd = new HelpSCmd("RebuildMarkup", ScriptCmdTypeEnum.Q, "Re-creates an existing Markup on a given page number. Note: All Markups may not be supported.");
			helpSCmd.AddParam("Pagenum", SCmdParamType.NumberInt, false, "1", "Page number (1 based) that holds markups to save.");
			helpSCmd.AddParam("MarkupXML", SCmdParamType.String, false, string.Empty, "XML value representing a single Markup annotation.");
			helpSCmd.AddExample(SCmdExampleType.Script, "RebuildMarkup 1 \"<Markup Name=\\\"myName\\\" Type=\\\"Popup\\\"/>\"");
			return helpSCmd;
		}

		public SCmdRebuildMarkup(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{ }

		/// <summary>
		/// Applies the XML properties to an existing markup on the page and redraws it; the markup
		/// is matched by the name found inside the XML.
		/// </summary>
		public override bool Run()
		{
			ReportRun();

			if (m_oParameters.Count != 2)
			{
				throw new Exception("RebuildMarkup command requires two parameters");
			}
			DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

			int nPageIndex;
			// The page number is 1-based; parse failure maps to -1 so that every bad value raises
			// the same error.
			if (int.TryParse(m_oParameters[0], out nPageIndex)) { nPageIndex--; } else { nPageIndex = -1; }

			if (nPageIndex < 0 || nPageIndex >= oDoc.DocCatalog.Pages.Count)
			{
				throw new Exception("Invalid PageNum Parameter passed to RebuildMarkup.");
			}
			DradeZa.Page oSelectedPage = oDoc.DocCatalog.Pages[nPageIndex];

            // Must call LoadAnnotations() on the page to ensure that we can find the Annotation we are about to rebuild.
            oSelectedPage.Annotations.Load(false);

            string Xml = m_oParameters[1];

            // The XML must name a markup already on the page, because this command only updates
            // and never creates.
            string sName = StudioRendererAPI.GetMarkupName(Xml);

            Annotation oAnnot = oSelectedPage.Annotations.Find(sName);
            // The as cast gives null when the found annotation is not a markup.
            AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
            // Set all of the property data on the markup.
            oMarkup = StudioRendererAPI.SetAnnotationMarkupDictionary(oMarkup, Xml);

            // Must call LoadAnnotations() so that all of the hashtable data will
            // be reset to the newly rebuilt Markups below. (DEV-117491)
            oSelectedPage.Annotations.Load(false);

            // Passing false here is important.  We want to rebuild this annotation
            // even its properties haven't changed.  The incremental update code in Rebuild()
            // is looking at the properties are see if there is anything to do in the
            // drawing engine.  But, if we don't have the changes applied first, we won't see
            // the changes on the rebuild.  We have done this in the past by calling Annotation.Rebuild(true)
            // for the changes and then Annotation.Rebuild(false) again but this causes the overhead of
            // having to call  PDFComponentFactory.Create() twice.  Passing false here not only saves an
            // addition call to PDFComponentFactory.Create() but it incrementally updates the current markup
            // which is much faster and more accurate.  Also, all of the unrecognized XML will not be dropped
            // on the updated markup so that it can be persisted back (DEV-117334).
            oAnnot.Rebuild(false);
            return true;
        }
    }
}
