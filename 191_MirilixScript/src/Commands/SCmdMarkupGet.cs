/*
 * Implements the MarkupGet script command, which reads the properties of one markup annotation
 * into a string dictionary. Run checks the parameter count and calls RunHelper. RunHelper turns
 * the one-based page number into a page, loads that page's annotations, finds the markup by ID and
 * builds a lowercase filter set from any extra parameters. BuildMarkupData then adds each property
 * that passes CheckFilter; many properties are also added only when the markup's
 * SupportedProperties flags include them. Run returns nothing, the lone value, or the encoded
 * dictionary, depending on how many entries were collected, and SCmdMarkupGetEx reuses RunHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Linq;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupGet : ASCmdMarkup
	{
		#region Public

		public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType
        {
            get { return CMD_TYPE; }
        }

        public new const string NAME = "MarkupGet";
        public new const string NAME_LOWER = "markupget";

        /// <summary>
        /// Registers the help entry. The examples show that property names may be listed after the
        /// page and the ID.
        /// </summary>
        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd cmdHelp = new HelpSCmd(NAME, CMD_TYPE, "Retrieves the properties associated with a particular markup that returns \nmultiple properties as a string dictionary, or a single property as a string. \nRefer to the %%Markups%% section for description of the available properties.", SCmdReturnType.String);
            cmdHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            cmdHelp.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            cmdHelp.AddParam("pProperty", SCmdParamType.String, true, true, "Particular markup property to retrieve");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGet(1, “YIBKQIOZSROMNDGD”)");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGet(1, “YIBKQIOZSROMNDGD”, “subject”)");
            cmdHelp.AddExample(SCmdExampleType.Script, "MarkupGet(1, “YIBKQIOZSROMNDGD”, “type”, “comment”)");

            return cmdHelp;
        }

        public SCmdMarkupGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms)
		{
        }

        /// <summary>
        /// Needs at least a page and a markup ID, and throws otherwise. When it returns, it always
        /// returns true, so failures surface only as exceptions.
        /// </summary>
        public override bool Run(out List<string> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();

            if (m_oParameters.Count >= 2)
            {
                Dictionary<string, string> markupData = RunHelper();

                // With zero entries the return list stays empty, for example when the one
                // requested property is not supported by this markup. With one entry the bare
                // value is returned, so MarkupGet(1, id, "subject") yields only the subject text.
                // With two or more entries the whole dictionary is encoded into one string.
                switch (markupData.Count)
                {
                    case 0:
                        break;
                    case 1:
                        pReturnValues.Add(markupData[markupData.Keys.First()]);
                        break;
                    default:
                        pReturnValues.Add(ScriptUtilities.EncodeDictionary(markupData));
                        break;
                }
            }
            else
            {
                throw new Exception("Invalid MarkupGet Parameters");
            }

			return true;
        }

        /// <summary>
        /// Resolves the markup named by the first two parameters and collects the property filters.
        /// It throws on a bad page or an unknown ID, so callers never receive a partial result.
        /// </summary>
        protected Dictionary<string, string> RunHelper()
        {
            Document doc = m_oScriptEngine.ActiveDocument;

            // A non-numeric page becomes -1 so that it fails the same range check as an
            // out-of-range number.
            if (!int.TryParse(m_oParameters[0], out int pageIndex))
            {
                pageIndex = -1;
            }
            else
            {
                // Script page numbers are one-based. With three pages, "1" maps to index 0, while
                // "0" (giving -1) and "4" (giving 3) both throw below.
                pageIndex--;
            }

            if ((pageIndex < 0) || pageIndex >= doc.DocCatalog.Pages.Count) 
            {
                throw new Exception("Invalid MarkupGet PageIndex");
            }

            Page page = doc.DocCatalog.Pages[pageIndex];
            // The page's annotations must be loaded before Find can locate the markup by ID.
            page.Annotations.Load(false, true);

            string markupId = m_oParameters[1];

            // The "as" cast means an ID that matches a non-markup annotation is rejected just like
            // an ID that matches nothing.
            var markup = page.Annotations.Find(markupId) as AnnotationMarkup;

            if (markup == null)
            {
                throw new Exception("Invalid Markup ID");
            }

            // The filter set stays null when only a page and an ID are given, and CheckFilter
            // receives that null.
            HashSet<string> filters = null;

            if (m_oParameters.Count > 2)
            {
                filters = new HashSet<string>();

                for (int i = 2; i < m_oParameters.Count; i++)
                {
                    // Names are lowercased so that matching does not depend on how the script
                    // spells them, and repeated names collapse into one entry.
                    string filter = m_oParameters[i].ToLower();

                    if (!filters.Contains(filter))
                    {
                        filters.Add(filter);
                    }
                }
            }

            return BuildMarkupData(markup, filters);
        }

        /// <summary>
        /// Builds the property dictionary in a fixed order. Each block first checks whether the
        /// property applies to this markup, then checks whether it passes the filter, so
        /// unsupported properties are left out even when they are explicitly requested.
        /// </summary>
        protected Dictionary<string, string> BuildMarkupData(AnnotationMarkup pAnnMarkup, HashSet<string> pParms)
        {
            Dictionary<string, string> markupData = new Dictionary<string, string>();

            if (CheckFilter(KEY_TYPE, pParms))
            {
                SetData(markupData, KEY_TYPE, pAnnMarkup.SubType);
            }

            if (CheckFilter(KEY_PAGE, pParms))
            {
                // Adds one to the page's Index so that the reported page matches the one-based
                // number the command accepts.
                SetData(markupData, KEY_PAGE, (pAnnMarkup.Page.Index + 1).ToString());
            }

            if (CheckFilter(KEY_AUTHOR, pParms))
            {
                // The author value is read from the annotation's Title.
                SetData(markupData, KEY_AUTHOR, pAnnMarkup.Title);
            }

            if (CheckFilter(KEY_SUBJECT, pParms))
            {
                SetData(markupData, KEY_SUBJECT, pAnnMarkup.Subject);
            }

            if (CheckFilter(KEY_COMMENT, pParms))
            {
                SetData(markupData, KEY_COMMENT, pAnnMarkup.Contents);
            }

            string status;

            if (CheckFilter(KEY_COLOR, pParms))
            {
                Color color;

                // Free-text markups report their LineColor as the colour; every other markup
                // reports its Color.
                if (pAnnMarkup is AnnotationFreeText freeText)
                {
                    color = WinExtentions.ToGDIColor(freeText.LineColor);
                }
                else
                {
                    color = WinExtentions.ToGDIColor(pAnnMarkup.Color);
                }

                SetData(markupData, KEY_COLOR, ScriptUtilities.EncodeColor(color));
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill && CheckFilter(KEY_COLOR_FILL, pParms))
            {
                SetData(markupData, KEY_COLOR_FILL, ScriptUtilities.EncodeColor(WinExtentions.ToGDIColor(pAnnMarkup.InteriorColor)));
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont && CheckFilter(KEY_COLOR_TEXT, pParms))
            {
                SetData(markupData, KEY_COLOR_TEXT, ScriptUtilities.EncodeColor(WinExtentions.ToGDIColor(pAnnMarkup.RichText.DefaultColor)));
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity && CheckFilter(KEY_OPACITY, pParms))
            {
                // Numbers are formatted with PDFUtil.NFI rather than the current culture, so
                // scripts see the same decimal format on every machine.
                SetData(markupData, KEY_OPACITY, pAnnMarkup.Opacity.ToString(PDFUtil.NFI));
            }

            // Fill opacity comes from shapes only when SupportsFillOpacity is true, and from
            // free-text markups unconditionally. Other types that carry the OpacityFill flag add
            // nothing.
            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill)
            {
                if (pAnnMarkup is AnnotationShapeBase shape && shape.SupportsFillOpacity && CheckFilter(KEY_OPACITY_FILL, pParms))
                {
                    SetData(markupData, KEY_OPACITY_FILL, shape.OpacityFill.ToString(PDFUtil.NFI));
                }
                else if (pAnnMarkup is AnnotationFreeText freeTextFill && CheckFilter(KEY_OPACITY_FILL, pParms))
                {
                    SetData(markupData, KEY_OPACITY_FILL, freeTextFill.OpacityFill.ToString(PDFUtil.NFI));
                }
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.Rotation) == AnnotationPropertyEnu.Rotation && CheckFilter(KEY_ROTATION, pParms))
            {
                SetData(markupData, KEY_ROTATION, pAnnMarkup.DisplayRotation.ToString(PDFUtil.NFI));
            }

            // The parent ID is present only for replies, that is, markups whose InReplyTo is set.
            if (pAnnMarkup.InReplyTo != null && CheckFilter(KEY_PARENT, pParms))
            {
                SetData(markupData, KEY_PARENT, pAnnMarkup.InReplyTo.NameID);
            }

            // The grouped flag is written only when it is true, so "False" never appears under
            // this key.
            if (pAnnMarkup.IsGrouped && CheckFilter(KEY_GROUPED, pParms))
            {
                SetData(markupData, KEY_GROUPED, true.ToString());
            }

            // A markup with no recorded state reports "None".
            status = pAnnMarkup.StateLatest != null ? pAnnMarkup.StateLatest.State : "None";

            if (CheckFilter(KEY_STATUS, pParms))
            {
                SetData(markupData, KEY_STATUS, status);
            }

            if (CheckFilter(KEY_CHECKED, pParms))
            {
                SetData(markupData, KEY_CHECKED, pAnnMarkup.Checked.ToString());
            }

            if (CheckFilter(KEY_LOCKED, pParms))
            {
                SetData(markupData, KEY_LOCKED, pAnnMarkup.Locked.ToString());
            }

            if (CheckFilter(KEY_DATECREATED, pParms))
            {
                // Both dates go through ToISO8601Date so that scripts receive a standard date
                // text.
                SetData(markupData, KEY_DATECREATED, ScriptUtilities.ToISO8601Date(pAnnMarkup.CreationDate));
            }

            if (CheckFilter(KEY_DATEMODIFIED, pParms))
            {
                SetData(markupData, KEY_DATEMODIFIED, ScriptUtilities.ToISO8601Date(pAnnMarkup.ModDate));
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth && CheckFilter(KEY_LINEWIDTH, pParms))
            {
                SetData(markupData, KEY_LINEWIDTH, pAnnMarkup.BorderWidth.ToString(PDFUtil.NFI));
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation)
            {
                BBPointF location = pAnnMarkup.LayoutLocation;

                // The position keys are the literal names "x" and "y" and are taken from
                // LayoutLocation.
                if (CheckFilter("x", pParms))
                {
                    SetData(markupData, "x", location.X.ToString(PDFUtil.NFI));
                }

                if (CheckFilter("y", pParms))
                {
                    SetData(markupData, "y", location.Y.ToString(PDFUtil.NFI));
                }
            }

            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize)
            {
                BBSizeF size = pAnnMarkup.LayoutSize;

                if (CheckFilter(KEY_WIDTH, pParms))
                {
                    SetData(markupData, KEY_WIDTH, size.Width.ToString(PDFUtil.NFI));
                }

                if (CheckFilter(KEY_HEIGHT, pParms))
                {
                    SetData(markupData, KEY_HEIGHT, size.Height.ToString(PDFUtil.NFI));
                }
            }

            // Dashed borders are named by MatchDashPattern. Otherwise the border effect decides:
            // None gives the solid style, and Cloudy gives the first cloudy style below intensity
            // 1.5 (for example 1.0) and the second at 1.5 or above (for example 2.0). Any other
            // effect adds no line style.
            if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineStyle) == AnnotationPropertyEnu.LineStyle && CheckFilter(KEY_LINESTYLE, pParms))
            {
                if (pAnnMarkup.BorderStyle == Annotation.BorderStyleEnu.Dashed)
                {
                    SetData(markupData, KEY_LINESTYLE, MatchDashPattern(pAnnMarkup.BorderPattern));
                }
                else
                {
                    switch (pAnnMarkup.BorderEffect)
                    {
                        case Annotation.BorderEffectEnum.None:
                            SetData(markupData, KEY_LINESTYLE, KEY_LINESTYLE_SOLID);
                            break;
                        case Annotation.BorderEffectEnum.Cloudy:
                            if (pAnnMarkup.BorderEffectIntensity < 1.5f)
                            {
                                SetData(markupData, KEY_LINESTYLE, KEY_LINESTYLE_CLOUDY1);
                            }
                            else
                            {
                                SetData(markupData, KEY_LINESTYLE, KEY_LINESTYLE_CLOUDY2);
                            }
                            break;
                    }
                }
            }

            // The space and layer entries are omitted when their value is null or empty, instead
            // of being written as blank strings.
            if (CheckFilter(KEY_SPACE, pParms))
            {
                string space = pAnnMarkup.GetSpace();

                if (!string.IsNullOrEmpty(space))
                {
                    SetData(markupData, KEY_SPACE, space);
                }
            }

            if (CheckFilter(KEY_LAYER, pParms))
            {
                string layer = null;
                IOCGroup group = pAnnMarkup.GetOptionalContentGroup();

                if (group != null)
                {
                    // The layer name is the ToString text of the markup's optional content group.
                    layer = group.ToString();
                }

                if (!string.IsNullOrEmpty(layer))
                {
                    SetData(markupData, KEY_LAYER, layer);
                }
            }

            if (CheckFilter(KEY_CAPTURE_COUNT, pParms))
            {
                // The capture count is the number of attachments and is written even when it is 0.
                int captureCount = pAnnMarkup.Attachments.Count;
                SetData(markupData, KEY_CAPTURE_COUNT, captureCount.ToString());
            }

            return markupData;
        }

        #endregion
    }
}
