/*
 * Returns the properties of one markup annotation to a script. Run requires at least a page index
 * and a markup ID. RunHelper then finds the page (1-based in the script), loads its annotations,
 * looks up the markup by ID and collects any property names given after the ID. BuildMarkupData
 * turns the markup into a key/value dictionary, adding each key only when the filter allows it
 * and, for many keys, only when the markup supports that property. Run returns nothing, a bare
 * value or an encoded dictionary, depending on how many entries came back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupGet : ASCmdMarkup
    {
        public const String NAME = "MarkupGet";
        public const String NAME_LOWER = "markupget";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        override public ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hCmd = new HelpSCmd(SCmdMarkupGet.NAME, ScriptCmdTypeEnum.Normal, 
                "Retrieves the properties associated with a particular markup that returns \r\n" +
                "multiple properties as a string dictionary, or a single property as a string. \r\n" +
                "Refer to the %%Markups%% section for description of the available properties." 
                , SCmdReturnType.String);
            hCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            hCmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            hCmd.AddParam("pProperty", SCmdParamType.String, true, true, "Particular markup property to retrieve");
            hCmd.AddExample(SCmdExampleType.Script, @"MarkupGet(1, “YIBKQIOZSROMNDGD”)");
            hCmd.AddExample(SCmdExampleType.Script, @"MarkupGet(1, “YIBKQIOZSROMNDGD”, “subject”)");
            hCmd.AddExample(SCmdExampleType.Script, @"MarkupGet(1, “YIBKQIOZSROMNDGD”, “type”, “comment”)");
            return hCmd;
        }

        public SCmdMarkupGet(ScriptEngine pScriptEngine, String pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {

        }

        /// <summary>
        /// At most one return value is produced: either a single property value or the whole
        /// encoded dictionary.
        /// </summary>
        override public bool Run(out List<string> pReturnValues)
        {
            ReportRun();
            pReturnValues = new List<string>();

            if (m_oParameters.Count >= 2)
            {
                Dictionary<string, string> hData = RunHelper();
                // A single entry is returned as its plain value, and two or more are encoded with
                // ScriptUtilities.EncodeDictionary. Asking for "opacity" and "subject" on a markup
                // without opacity support therefore yields just the subject text, unencoded. No
                // entries yields an empty list.
                switch (hData.Count)
                {
                    case 0:
                        break;
                    case 1:
                        pReturnValues.Add(hData[hData.Keys.First()]);
                        break;
                    default:
                        pReturnValues.Add(ScriptUtilities.EncodeDictionary(hData));
                        break;

                }


            }
            else
            {
                throw new Exception("Invalid MarkupGet Parameters");
            }
            return true;
        }

        protected Dictionary<string, string> RunHelper()
        {
            Document doc = m_oScriptEngine.ActiveDocument;
            int pageIndex;
            // The script's page number is 1-based, so "3" becomes index 2. Non-numeric text
            // becomes -1 and falls into the same range error as 0 or a number past the last page.
            if(Int32.TryParse(m_oParameters[0], out pageIndex))
            {
                pageIndex = pageIndex - 1;
            }
            else
            {
                pageIndex = -1;
            }
            if (pageIndex < 0 || pageIndex >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid MarkupGet PageIndex");
            }
            Page hPage = doc.DocCatalog.Pages[pageIndex];
            // The page's annotations are loaded before Find, so the lookup by ID sees them.
            hPage.Annotations.Load(false);
            String markupID = m_oParameters[1];
            // The ID must belong to a markup annotation on this page. A missing ID and an
            // annotation of another kind both raise "Invalid Markup ID".
            AnnotationMarkup annotationMarkup = hPage.Annotations.Find(markupID) as AnnotationMarkup;
            if (annotationMarkup == null)
            {
                throw new Exception("Invalid Markup ID");
            }
            // markupParms stays null when only page and ID are given, and CheckFilter receives
            // that null for every key. Names after the ID are lower-cased, so "Subject" and
            // "subject" are the same filter, and repeated names collapse to one entry.
            HashSet<string> markupParms = null;
            if (m_oParameters.Count > 2)
            {
                markupParms = new HashSet<string>();
                for (int i = 2; i < m_oParameters.Count; i++)
                {
                    String parmKey = m_oParameters[i].ToLower();
                    if (!markupParms.Contains(parmKey))
                    {
                        markupParms.Add(parmKey);
                    }
                }
            }
            return BuildMarkupData(annotationMarkup, markupParms);
        }

        /// <summary>
        /// Builds the result through a fixed sequence of checks. Keys tied to a PropertyFlag are
        /// added only when SupportedProperties has that flag, so a requested property the markup
        /// does not support is left out rather than raising an error.
        /// </summary>
        protected Dictionary<string, string> BuildMarkupData(AnnotationMarkup pAnnMarkup, HashSet<string> pParms)
        {
            Dictionary<String, String> hData = new Dictionary<string, string>();
          
            if (CheckFilter(KEY_TYPE, pParms))
            {
                SetData(hData, KEY_TYPE, pAnnMarkup.SubType);
            }
            if (CheckFilter(KEY_PAGE, pParms))
            {
                // Page.Index is 0-based, so adding 1 gives the same numbering the script used to
                // find the page.
                SetData(hData, KEY_PAGE, (pAnnMarkup.Page.Index + 1).ToString());
            }
            if (CheckFilter(KEY_AUTHOR, pParms))
            {
                // The author value is read from the markup's Title.
                SetData(hData, KEY_AUTHOR, pAnnMarkup.Title);
            }
            if (CheckFilter(KEY_SUBJECT, pParms))
            {
                SetData(hData, KEY_SUBJECT, pAnnMarkup.Subject);
            }
            if (CheckFilter(KEY_COMMENT, pParms))
            {
                SetData(hData, KEY_COMMENT, pAnnMarkup.Contents);
            }
            if (CheckFilter(KEY_COLOR, pParms))
            {
                // Free-text markups report their LineColor as the color, and every other markup
                // reports its Color.
                Color col;
                AnnotationFreeText ft = pAnnMarkup as AnnotationFreeText;
                if (ft != null)
                {
                    col = ft.LineColor.ToGDIColor();
                }
                else
                {
                    col = pAnnMarkup.Color.ToGDIColor();
                }
                SetData(hData, KEY_COLOR, ScriptUtilities.EncodeColor(col));
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.InteriorColor) && CheckFilter(KEY_COLOR_FILL, pParms))
            {
                SetData(hData, KEY_COLOR_FILL, ScriptUtilities.EncodeColor(pAnnMarkup.InteriorColor.ToGDIColor()));
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.RichText) && CheckFilter(KEY_COLOR_TEXT, pParms))
            {
                SetData(hData, KEY_COLOR_TEXT, ScriptUtilities.EncodeColor(pAnnMarkup.RichText.DefaultColor.ToGDIColor()));
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.Opacity) && CheckFilter(KEY_OPACITY, pParms))
            {
                // Every number returned by this method is formatted with PDFUtil.NFI, the same
                // format InsertBlankPages parses with.
                SetData(hData, KEY_OPACITY, pAnnMarkup.Opacity.ToString(PDFUtil.NFI));
            }
            // Shape markups report fill opacity only when SupportsFillOpacity is true. Free-text
            // markups report it whenever the flag is set. Any other markup carrying the flag adds
            // no fill-opacity key.
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.OpacityFill))
            {
                //Check if the AnnotationShapeBase supports OpacityFill (Rectangle, Ellipse, Triangle, Polygon, PolyLine)
                AnnotationShapeBase shapeBase = pAnnMarkup as AnnotationShapeBase;
                AnnotationFreeText annFreeText = pAnnMarkup as AnnotationFreeText;
                if ((shapeBase != null) && (shapeBase.SupportsFillOpacity) && (CheckFilter(KEY_OPACITY_FILL, pParms)))
                {
                    SetData(hData, KEY_OPACITY_FILL, shapeBase.OpacityFill.ToString(PDFUtil.NFI));
                }
                else if ((annFreeText != null) && CheckFilter(KEY_OPACITY_FILL, pParms))
                {
                    SetData(hData, KEY_OPACITY_FILL, annFreeText.OpacityFill.ToString(PDFUtil.NFI));
                }
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.DisplayRotation) && CheckFilter(KEY_ROTATION, pParms))
            {
                SetData(hData, KEY_ROTATION, pAnnMarkup.DisplayRotation.ToString(PDFUtil.NFI));
            }
            // The parent key exists only for replies and holds the NameID of the markup being
            // replied to.
            if (pAnnMarkup.InReplyTo != null && CheckFilter(KEY_PARENT,pParms))
            {
                SetData(hData, KEY_PARENT, pAnnMarkup.InReplyTo.NameID);
            }
            // The grouped key is added only when the markup is grouped, so an ungrouped markup has
            // no such key rather than "False".
            if (pAnnMarkup.IsGrouped && CheckFilter(KEY_GROUPED, pParms))
            {
                SetData(hData, KEY_GROUPED, true.ToString());
            }
            // The status falls back to "None" when the markup has no latest state, so a requested
            // status key is always filled.
            string sStatus = "None";
            if (pAnnMarkup.StateLatest != null)
            {
                sStatus = pAnnMarkup.StateLatest.State;
            }
            if (CheckFilter(KEY_STATUS, pParms))
            {
                SetData(hData, KEY_STATUS, sStatus);
            }
            if (CheckFilter(KEY_CHECKED, pParms))
            {
                // Checked and Locked use bool.ToString, which gives "True" or "False".
                SetData(hData, KEY_CHECKED, pAnnMarkup.Checked.ToString());
            }
            if (CheckFilter(KEY_LOCKED, pParms))
            {
                SetData(hData, KEY_LOCKED, pAnnMarkup.Locked.ToString());
            }
            if (CheckFilter(KEY_DATECREATED, pParms))
            {
                SetData(hData, KEY_DATECREATED, ScriptUtilities.ToISO8601Date(pAnnMarkup.CreationDate));
            }
            if (CheckFilter(KEY_DATEMODIFIED, pParms))
            {
                SetData(hData, KEY_DATEMODIFIED, ScriptUtilities.ToISO8601Date(pAnnMarkup.ModDate));
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.BorderWidth))
            {
                if (CheckFilter(KEY_LINEWIDTH, pParms))
                {
                    SetData(hData, KEY_LINEWIDTH, pAnnMarkup.BorderWidth.ToString(PDFUtil.NFI));
                }
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.LayoutLocation))
            {
                BBPointF ptLocation = pAnnMarkup.LayoutLocation;
                // The location keys are the literal strings "x" and "y", filled from
                // LayoutLocation.
                if (CheckFilter("x", pParms))
                {
                    SetData(hData, "x", ptLocation.X.ToString(PDFUtil.NFI));
                }
                if (CheckFilter("y", pParms))
                {
                    SetData(hData, "y", ptLocation.Y.ToString(PDFUtil.NFI));
                }
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.LayoutSize))
            {
                BBSizeF szSize = pAnnMarkup.LayoutSize;
                if (CheckFilter(KEY_WIDTH, pParms))
                {
                    SetData(hData, KEY_WIDTH, szSize.Width.ToString(PDFUtil.NFI));
                }
                if (CheckFilter(KEY_HEIGHT, pParms))
                {
                    SetData(hData, KEY_HEIGHT, szSize.Height.ToString(PDFUtil.NFI));
                }
            }
            if (pAnnMarkup.SupportedProperties.HasFlag(Annotation.PropertyFlag.BorderInfo))
            {
                if (CheckFilter(KEY_LINESTYLE, pParms))
                {
                    // Solid, and any style without its own case, goes to the border-effect check.
                    // No effect gives solid. A cloudy effect with intensity below 1.5 gives
                    // cloudy1, and 1.5 or more gives cloudy2, so 1.0 gives cloudy1 and 2.0 gives
                    // cloudy2. Dashed borders are named through MatchDashPattern from the border
                    // pattern.
                    switch (pAnnMarkup.BorderStyle)
                    {
                        case Annotation.BorderStyleEnu.Solid:
                        default:
                        {
                            switch (pAnnMarkup.BorderEffect)
                            {
                                case Annotation.BorderEffectEnum.None:
                                {
                                    SetData(hData, KEY_LINESTYLE, KEY_LINESTYLE_SOLID);
                                    break;
                                }
                                case Annotation.BorderEffectEnum.Cloudy:
                                {
                                     if (pAnnMarkup.BorderEffectIntensity < 1.5F)
                                     {
                                         SetData(hData, KEY_LINESTYLE, KEY_LINESTYLE_CLOUDY1);
                                     }
                                     else
                                     {
                                         SetData(hData, KEY_LINESTYLE, KEY_LINESTYLE_CLOUDY2);
                                     }
                                    break;
                                }
                            }
                            break;
                        }
                        case Annotation.BorderStyleEnu.Dashed:
                        {
                            SetData(hData, KEY_LINESTYLE, MatchDashPattern(pAnnMarkup.BorderPattern));
                            break;
                        }
                    }
                }
            }
            // Space and layer are added only when they are non-empty, so a markup without an
            // optional content group has no layer key even when one is requested.
            if (CheckFilter(KEY_SPACE, pParms))
            {
                string sSpace = pAnnMarkup.GetSpace();
                if (!String.IsNullOrEmpty(sSpace))
                {
                    SetData(hData, KEY_SPACE, sSpace);
                }
            }
            if (CheckFilter(KEY_LAYER, pParms))
            {
                String sLayerName = null;
                IOCGroup hOCGroup = pAnnMarkup.GetOptionalContentGroup();
                if (hOCGroup != null)
                {
                    sLayerName = hOCGroup.ToString();
                }
                if (!String.IsNullOrEmpty(sLayerName))
                {
                    SetData(hData, KEY_LAYER, sLayerName);
                }
            }
            return hData;
        }
    }
}
