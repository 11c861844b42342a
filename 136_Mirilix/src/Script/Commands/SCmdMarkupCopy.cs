/*
 * Serialises one markup into an XML string that the script receives as its return value, together
 * with the rest of its group when the markup is a group parent. Run validates the page number and
 * markup ID the same way the other markup commands do. It then collects the annotations, computes
 * one bounding box over all of them and feeds each one into a BBCopyItem prepared by
 * BBCopyItem.Init. After sorting and storing resources, the copy item writes itself inside a
 * MarkupCopyItem root element on a string writer that declares ASCII. Register wires the command
 * into ASCmd's command list and creation event.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;

namespace Mirilix.Script.Commands
{
    public class SCmdMarkupCopy : ASCmd
    {
        public const string NAME = "MarkupCopy";
        public const string NAME_LOWER = "markupcopy";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Returns an xml string that contains raw markup data that can be passed \r\n" +
                                                         "into %%MarkupPaste%% to be placed at a new location. If the markup is the parent \r\n" +
                                                         "of a group, then the whole group will be copied.", SCmdReturnType.String);

            help.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            help.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
            help.AddExample(SCmdExampleType.Script, "MarkupCopy(1, “YIBKQIOZSROMNDGD”)");

            return (help);
        }

        /// <summary>
        /// Adds the command's help to the script command list and creates the command when a script names it.
        /// </summary>
        public static void Register()
        {
            // The help entry is keyed by the lowercase name, so a later assignment replaces any
            // earlier entry.
            ASCmd.CommandList[NAME_LOWER] = GetHelp();
            ASCmd.OnCreateCommand += (pScriptEngine, pCmd, pParms, pReturnCommands) =>
            {
                // The script's command name is lowercased before the comparison, so the match
                // ignores letter case; a call with any other command name leaves the list
                // untouched.
                if (pCmd.ToLower() == NAME_LOWER)
                {
                    pReturnCommands.Add(new SCmdMarkupCopy(pScriptEngine, pCmd, pParms));
                }
            };
        }

        public SCmdMarkupCopy(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Unlike the other commands, this overload returns data: on success the list holds exactly
        /// one string, the XML.
        /// </summary>
        public override Boolean Run(out List<String> pReturnValues)
        {
            this.ReportRun();

            // Exactly two parameters are required: the page number and the markup ID.
            if (m_oParameters.Count != 2)
            {
                throw (new Exception("Invalid MarkupCopy Parameters"));
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            // get page index
            Int32 lPageIndex;

            // Same 1-based conversion as in the other markup commands: "1" selects index 0, while
            // "0", a non-number or a number above the page count fails the range check.
            if (Int32.TryParse(m_oParameters[0], out lPageIndex) == true)
            {
                lPageIndex--;
            }
            else
            {
                lPageIndex = -1;
            }

            if (lPageIndex < 0 || lPageIndex >= oDoc.DocCatalog.Pages.Count)
            {
                throw (new Exception("Invalid MarkupCopy PageIndex"));
            }

            Page oPage = oDoc.DocCatalog.Pages[lPageIndex];

            oPage.Annotations.Load(false);       // dont render the page (save time)

            // get the annotation
            String oStringID = m_oParameters[1];

            // The as cast turns an annotation that is not a markup into null, so it is reported as
            // an invalid ID.
            AnnotationMarkup oMarkup = oPage.Annotations.Find(oStringID) as AnnotationMarkup;

            if (oMarkup == null)
            {
                throw (new Exception("Invalid Markup ID"));
            }

            // ok so we got the annotation
            // let's check if the parent is grouped, if so, we need to copy them all
            List<Annotation> oAnnots = new List<Annotation>();

            // The selected markup goes first, followed by its children only when it is a group
            // parent; a markup that is only a child in a group is copied alone.
            oAnnots.Add(oMarkup);

            if (oMarkup.IsGroupedParent == true)
            {
                foreach (Annotation oChild in oMarkup.GetGroupChildren())
                {
                    oAnnots.Add(oChild);
                }
            }

            // now lets just get the bounding box of everything
            BBRectangleF oEntireBounds = Annotation.FindBoundingBoxControlPoints(oAnnots);

            // now yet another copysession!
            BBCopyItem.Init(m_oScriptEngine.Documents);

            // BBCopyItem.Init, called just above with the engine's document collection, runs
            // before this item is created and filled.
            BBCopyItem oCopyItem = new BBCopyItem();

            foreach (Annotation oAnnot in oAnnots)
            {
                // Each annotation is added with the same group-wide bounding box, not with its own
                // bounds.
                oCopyItem.AddItem(oAnnot, oEntireBounds);
            }

            // Sorting and resource storage both happen after every annotation is added and before
            // SaveCopyItem writes the XML.
            oCopyItem.SortAnnotations();
            oCopyItem.StoreGlobalResources();

            // now save it out
            AsciiStringWriter oStringWriter = new AsciiStringWriter();
            XmlTextWriter oXML = new XmlTextWriter(oStringWriter);

            // No indentation or line breaks are written, so the returned XML is a single-line
            // string.
            oXML.Formatting = Formatting.None;

            oXML.WriteStartDocument();
            oXML.WriteStartElement("MarkupCopyItem");

            oCopyItem.SaveCopyItem(oXML);

            oXML.WriteEndElement();
            oXML.WriteEndDocument();

            String oXMLString = oStringWriter.ToString();

            pReturnValues = new List<String>();
            pReturnValues.Add(oXMLString);

            return (true);
        }

        /// <summary>
        /// XmlTextWriter takes the encoding named in the XML declaration from the TextWriter's
        /// Encoding property. A plain StringWriter reports UTF-16, so this override makes the
        /// declaration name ASCII instead.
        /// </summary>
        private class AsciiStringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.ASCII;
                }
            }
        }
    }
}
