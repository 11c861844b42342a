/*
 * Implements the MarkupCopy script command, which turns one markup into an XML string returned to
 * the script for MarkupPaste; when the markup is a group parent, its group children are included.
 * Run checks the 1-based page index and the markup ID, gathers the annotations and computes their
 * shared bounding box. It then clears the viewer's copy item, fills a new BBCopyItem and
 * serializes it inside a MarkupCopyItem element. AsciiStringWriter makes the writer report ASCII,
 * so the XML declaration names that encoding.
 */
namespace DradeZa.Script.Commands
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Xml;
	using Mirilix.Framework.View.Input;
	using DradeZa;
	using DradeZa.Annotations;
	using DradeZa.Script;

	class SCmdMarkupCopy : ASCmd
	{
		public const String NAME = "MarkupCopy";
		public const String NAME_LOWER = "markupcopy";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal;

		new internal static HelpSCmd Help()
		{
			HelpSCmd aHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
					"Returns an xml string that contains raw markup data that can be passed \r\n" +
					"into %%MarkupPaste%% to be placed at a new location. If the markup is the parent \r\n" +
					"of a group, then the whole group will be copied.", SCmdReturnType.String);

			aHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
			aHelp.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
			aHelp.AddExample(SCmdExampleType.Script, "MarkupCopy(1, “YIBKQIOZSROMNDGD”)");

			return aHelp;
		}

		public SCmdMarkupCopy(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms)
		{
		}

		/// <summary>
		/// Run this command.
		/// </summary>
		/// <returns>True if this command should be sticky on the command line.</returns>
		public override Boolean Run(out List<String> pReturnValues)
		{
			ReportRun();

			if (m_oParameters.Count != 2)
				throw new Exception("Invalid MarkupCopy Parameters");

			Document aDoc = m_oScriptEngine.ActiveDocument;

			// Page number
			Int32 nPageIndex;

			// The script's page index is 1-based: "1" becomes 0. A non-number becomes -1, so the
			// range check rejects it together with 0 and values past the last page.
			if (Int32.TryParse(m_oParameters[0], out nPageIndex))
				nPageIndex--;
			else
				nPageIndex = -1;

			if (nPageIndex < 0 || nPageIndex >= aDoc.DocCatalog.Pages.Count)
				throw new Exception("Invalid MarkupCopy PageIndex");

			Page aPage = aDoc.DocCatalog.Pages[nPageIndex];
			// Annotations are loaded before FindAnnotation searches the page.
			aPage.LoadAnnotations(false);

			String strMarkerUID = m_oParameters[1];

			// Because of the as-cast, an ID that names an annotation which is not an
			// AnnotationMarkup is also reported as an invalid ID.
			AnnotationMarkup aMarkup = aPage.FindAnnotation(strMarkerUID) as AnnotationMarkup;

			if (aMarkup == null)
				throw new Exception("Invalid Markup ID");

			// Determine items to copy
			List<Annotation> aMarkups = new List<Annotation>();
			aMarkups.Add(aMarkup);

			// The parent goes first and its children follow. The bounding box is computed over all
			// of them, and each item is added relative to that box.
			if (aMarkup.IsGroupedParent)
			{
				foreach (Annotation aChild in aMarkup.GroupChildren)
					aMarkups.Add(aChild);
			}

			// Calculate the offsets for the markup copy flattening.
			RectangleF aBoundinBox = Annotation.FindBoundingBoxControlPoints(aMarkups);

			// Copy
			BBCopyItem.ClearCopyItem(m_oScriptEngine.GetViewer());

			BBCopyItem aCopyItem = new BBCopyItem();

			foreach (Annotation anAnn in aMarkups)
				aCopyItem.AddItem(anAnn, aBoundinBox);

			aCopyItem.SortAnnotations();
			aCopyItem.StoreGlobalResources();

			// Serialize out the markup copy object.
			AsciiStringWriter aStringWriter = new AsciiStringWriter();
			// XmlTextWriter takes the encoding it writes into the XML declaration from its
			// TextWriter, which is where the ASCII override takes effect.
			XmlTextWriter aXMLTextWriter = new XmlTextWriter(aStringWriter);
			aXMLTextWriter.Formatting = Formatting.None;
			aXMLTextWriter.WriteStartDocument();
			aXMLTextWriter.WriteStartElement("MarkupCopyItem");
			aCopyItem.SaveCopyItem(aXMLTextWriter);
			aXMLTextWriter.WriteEndElement();
			aXMLTextWriter.WriteEndDocument();

			String strCopyItem = aStringWriter.ToString();
			pReturnValues = new List<String>();
			pReturnValues.Add(strCopyItem);

			return true;
		}

		/// <summary>
		/// Forces the XmlTextWriter to be Encoding.ASCII - Needed to be compatible with Windows XP.
		/// </summary>
		private class AsciiStringWriter : StringWriter
		{
			/// <summary>
			/// Only the reported encoding changes; the StringWriter still builds an ordinary .NET
			/// string.
			/// </summary>
			public override System.Text.Encoding Encoding
			{
				get
				{
					return System.Text.Encoding.ASCII;
				}
			}
		}
	}
}
