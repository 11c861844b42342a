/*
 * Implements the MarkupDelete script command, which removes one markup, found by its 1-based page
 * index and ID, from the active document.
 */
namespace DradeZa.Script.Commands
{
	using System;
	using System.Collections.Generic;
	using DradeZa;
	using DradeZa.Annotations;
	using DradeZa.Script;

	class SCmdMarkupDelete : ASCmd
	{
		public const String NAME = "MarkupDelete";
		public const String NAME_LOWER = "markupdelete";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal;

		new internal static HelpSCmd Help()
		{
			HelpSCmd aHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
					"Deletes a particular markup from the active document.");

			aHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
			aHelp.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
			aHelp.AddExample(SCmdExampleType.Script, "MarkupDelete(1, “YIBKQIOZSROMNDGD”)");

			return aHelp;
		}

		public SCmdMarkupDelete(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) 
			: base(pScriptEngine, pCmd, pParms)
		{
		}

		/// <summary>
		/// Run this command.
		/// </summary>
		/// <returns>True if this command should be sticky on the command line.</returns>
		public override Boolean Run()
		{
			ReportRun();

			if (m_oParameters.Count != 2)
				throw new Exception("Invalid MarkupDelete Parameters");

			Document aDoc = m_oScriptEngine.ActiveDocument;

			// The comment permission is checked before any parameter is parsed, so a document that
			// forbids commenting refuses the command even when the page index is also bad.
			if (!aDoc.DocSecurityFlags.CanComment)
				throw new Exception("Permission Denied");

			// Page number
			Int32 nPageIndex;

			// "1" maps to page 0; a non-number becomes -1 and is rejected by the range check along
			// with 0 and out-of-range pages.
			if (Int32.TryParse(m_oParameters[0], out nPageIndex))
				nPageIndex--;
			else
				nPageIndex = -1;

			if (nPageIndex < 0 || nPageIndex >= aDoc.DocCatalog.Pages.Count)
				throw new Exception("Invalid MarkupDelete PageIndex");

			Page aPage = aDoc.DocCatalog.Pages[nPageIndex];
			aPage.LoadAnnotations(false);

			String strMarkerUID = m_oParameters[1];

			// Only an AnnotationMarkup can be deleted; any other annotation kind carrying the ID
			// throws as an invalid ID.
			AnnotationMarkup aMarkup = aPage.FindAnnotation(strMarkerUID) as AnnotationMarkup;

			if (aMarkup == null)
				throw new Exception("Invalid Markup ID");
			
			// Only the found annotation is passed to DeleteAnnotation; unlike MarkupCopy, nothing
			// here collects group children.
			aPage.DeleteAnnotation(aMarkup);
			
			return true;
		}

	}
}
