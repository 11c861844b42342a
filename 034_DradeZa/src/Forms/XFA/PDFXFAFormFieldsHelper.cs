/*
 * Holds stateless helpers that connect XFA form content to the PDF form layer. One path runs the
 * JavaScript carried by an XFA action event in an AJavaScriptContext and folds the script's string
 * result into an XFAScriptRetVal. The other turns an XFA font and paragraph into a CSS-like
 * default style string, which PDFXFAFormFieldText.Initialize uses for its rich text editor.
 * Neither helper keeps any state between calls.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using DradeZa.Fonts.RichText;
using DradeZa.Forms.XFA;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Text;

namespace DradeZa.Forms.XFA
{
    public static class PDFXFAFormFieldsHelper
    {
        internal static XFAScriptRetVal JavaSriptActionTriggered(IJSXFANode formField, EventArgs e, AJavaScriptContext context, PDFXFAForm xfaForm)
        {
            var eventArgs = e as Mirilix.Core.XFA.DOMForm.JavaSriptActionTriggeredEventArgs;
            // e must be a JavaSriptActionTriggeredEventArgs, or the cast yields null and the
            // property access throws NullReferenceException.
            return TakeXFAJavaScriptAction(formField, eventArgs.JavaScript, context, eventArgs.isGlobal);
        }

        private static XFAScriptRetVal TakeXFAJavaScriptAction(IJSXFANode formField, string javaScript,
                           AJavaScriptContext context, bool isGlobal)
        {
            // Without a script context nothing runs and the result is "not handled" with no value.
            if (context == null)
            {
                return new XFAScriptRetVal(false, null);
            }

            XFAScriptRetVal xfaScriptRetVal = null;
            var jsEvent = new XFAJavaScriptEvent(context, EventTypeEnu.XFA) { SenderObj = formField };

            // Results are mapped by their string form. A failed run or "undefined" gives (false,
            // null), "null" gives (true, null), and any other string gives (true, that string).
            if (!context.Run(jsEvent, formField, javaScript, isGlobal,
                             out var retVal) || retVal == "undefined")
            {
                xfaScriptRetVal = new XFAScriptRetVal(false, null);
            }
            else if (retVal == "null")
            {
                xfaScriptRetVal = new XFAScriptRetVal(true, null);
            }
            else
            {
                xfaScriptRetVal = new XFAScriptRetVal(true, retVal);
            }
            return xfaScriptRetVal;
        }
        /// <summary>
        /// Returns an empty string unless the font is present and has a typeface. Otherwise it
        /// emits font, text-align, an optional text-valign, four margins, line-height and color,
        /// plus text-decoration and vertical-align when needed. For example, bold "Times New Roman"
        /// at 12pt, centred and middle-aligned with zero margins gives "font: bold 'Times New
        /// Roman' 12pt; text-align:center; text-valign:middle; margin-left:0pt; margin-right:0pt;
        /// margin-top:0pt; margin-bottom:0pt; line-height:normal; color:#" followed by the colour
        /// hex.
        /// </summary>
        public static string BuildTextDefaultStyle(IFont pFont, IPara pPara)
        {
            var styleBuild = new StringBuilder();
            string typeface = null;
            // These defaults apply to every property the font or paragraph does not supply: 10pt,
            // black, left and top, no margins and no decoration.
            var size = 10.0f;
            var italic = false;
            var bold = false;
            var underline = false;
            var linethrough = false;
            var baseline = 0.0f;
            var spaceabove = 0.0f;
            var spacebelow = 0.0f;
            var marginleft = 0.0f;
            var marginright = 0.0f;
            var hjust = HorizontalAlignmentEnum.Left;
            var vjust = VerticalAlignmentEnum.Top;
            BBColor color = BBColor.Black;

            if (pFont != null)
            {
                typeface = pFont.Typeface;
                size = pFont.SizePts;
                if (pFont.Posture == Posture.italic)
                {
                    italic = true;
                }
                if (pFont.Weight == Weight.bold)
                {
                    bold = true;
                }
                // Both the _1 and _2 values of Underline, and likewise of LineThrough, only switch
                // the decoration on; the style string does not tell them apart.
                if (pFont.Underline == LineThrough._1)
                {
                    underline = true;
                }
                else if (pFont.Underline == LineThrough._2)
                {
                    underline = true;
                }
                if (pFont.LineThrough == LineThrough._1)
                {
                    linethrough = true;
                }
                else if (pFont.LineThrough == LineThrough._2)
                {
                    linethrough = true;
                }
                baseline = pFont.BaselineShiftPts;
                // The fill is used only when it has exactly three components; any other count
                // keeps black.
                if (pFont.Fill != null && pFont.Fill.Count == 3)
                {
                    color = BBColor.FromArgb(pFont.Fill[0], pFont.Fill[1], pFont.Fill[2]);
                }
            }

            if (pPara != null)
            {
                var linespace = pPara.LineHeight;
                spaceabove = pPara.SpaceAbove;
                spacebelow = pPara.SpaceBelow;
                marginleft = pPara.MarginLeft;
                marginright = pPara.MarginRight;

                switch (pPara.HAlign)
                {
                    case HAlign.left:
                        {
                            hjust = HorizontalAlignmentEnum.Left;
                            break;
                        }
                    case HAlign.center:
                        {
                            hjust = HorizontalAlignmentEnum.Center;
                            break;
                        }
                    case HAlign.right:
                        {
                            hjust = HorizontalAlignmentEnum.Right;
                            break;
                        }
                    // Justified and radix alignments have no output here and are written as left.
                    case HAlign.justify:
                    case HAlign.justifyAll:
                    case HAlign.radix:
                        {
                            hjust = HorizontalAlignmentEnum.Left;
                            break;
                        }
                }

                switch (pPara.VAlign)
                {
                    case VAlign.top:
                        {
                            vjust = VerticalAlignmentEnum.Top;
                            break;
                        }
                    case VAlign.middle:
                        {
                            vjust = VerticalAlignmentEnum.Middle;
                            break;
                        }
                    case VAlign.bottom:
                        {
                            vjust = VerticalAlignmentEnum.Bottom;
                            break;
                        }
                }
            }
            if (typeface != null)
            {
                styleBuild.Append("font");
                styleBuild.Append(": ");
                if (italic)
                {
                    styleBuild.Append("italic");
                    styleBuild.Append(" ");
                }
                if (bold)
                {
                    styleBuild.Append("bold");
                    styleBuild.Append(" ");
                }
                // Quotes are added only when the typeface contains a space and neither starts nor
                // ends with a quote. So "Arial Black" becomes "'Arial Black'", while a name that
                // already starts or ends with a quote is left as is.
                bool needsEnclosingSingleQuote = typeface.Contains(" ") && !typeface.StartsWith("'") && !typeface.EndsWith("'");
                if (needsEnclosingSingleQuote)
                {
                    styleBuild.Append('\'');
                }
                styleBuild.Append(typeface);
                if (needsEnclosingSingleQuote)
                {
                    styleBuild.Append('\'');
                }
                styleBuild.Append(" ");
                styleBuild.Append(size.ToString(PDFUtil.NFI));
                styleBuild.Append("pt");
                styleBuild.Append("; ");
                styleBuild.Append("text-align");
                styleBuild.Append(":");
                switch (hjust)
                {
                    case HorizontalAlignmentEnum.Left:
                        {
                            styleBuild.Append("left");
                            break;
                        }
                    case HorizontalAlignmentEnum.Center:
                        {
                            styleBuild.Append("center");
                            break;
                        }
                    case HorizontalAlignmentEnum.Right:
                        {
                            styleBuild.Append("right");
                            break;
                        }
                }
                styleBuild.Append(";");
                styleBuild.Append(" ");
                // Top is the default and is omitted entirely, so the Top case in the inner switch
                // is never reached.
                if (vjust != VerticalAlignmentEnum.Top)
                {
                    styleBuild.Append("text-valign");
                    styleBuild.Append(":");
                    switch (vjust)
                    {
                        case VerticalAlignmentEnum.Top:
                            {
                                styleBuild.Append("top");
                                break;
                            }
                        case VerticalAlignmentEnum.Middle:
                            {
                                styleBuild.Append("middle");
                                break;
                            }
                        case VerticalAlignmentEnum.Bottom:
                            {
                                styleBuild.Append("bottom");
                                break;
                            }
                    }

                    styleBuild.Append(";");
                    styleBuild.Append(" ");
                }
                styleBuild.Append("margin-left");
                styleBuild.Append(":");
                // Like the font size, these ToString calls use PDFUtil.NFI, so the decimal
                // separator does not vary by locale.
                styleBuild.Append(marginleft.ToString(PDFUtil.NFI) + "pt");
                styleBuild.Append(";");
                styleBuild.Append(" ");
                styleBuild.Append("margin-right");
                styleBuild.Append(":");
                styleBuild.Append(marginright.ToString(PDFUtil.NFI) + "pt");
                styleBuild.Append(";");
                styleBuild.Append(" ");
                styleBuild.Append("margin-top");
                styleBuild.Append(":");
                styleBuild.Append(spaceabove.ToString(PDFUtil.NFI) + "pt");
                styleBuild.Append(";");
                styleBuild.Append(" ");
                styleBuild.Append("margin-bottom");
                styleBuild.Append(":");
                styleBuild.Append(spacebelow.ToString(PDFUtil.NFI) + "pt");
                styleBuild.Append(";");
                styleBuild.Append(" ");
                styleBuild.Append("line-height");
                styleBuild.Append(":");
                styleBuild.Append("normal");
                styleBuild.Append(";");
                styleBuild.Append(" ");
                styleBuild.Append("color");
                styleBuild.Append(":");
                styleBuild.Append("#");
                // BitConverter formats R=255, G=0, B=0 as "FF-00-00", and removing the dashes
                // gives the uppercase hex "FF0000".
                styleBuild.Append(BitConverter.ToString(new byte[] { color.R, color.G, color.B }).Replace("-", ""));
                // Each optional property that follows colour adds its own leading separator, so
                // the string never ends with a semicolon.
                if (underline || linethrough)
                {
                    styleBuild.Append(";");
                    styleBuild.Append(" ");
                    styleBuild.Append("text-decoration");
                    styleBuild.Append(":");
                    if (underline)
                    {
                        styleBuild.Append("underline");
                        if (linethrough)
                        {
                            styleBuild.Append(" " + "line-through");
                        }
                    }
                    else if (linethrough)
                    {
                        styleBuild.Append("line-through");
                    }
                }
                if (baseline != 0.0f)
                {
                    styleBuild.Append(";");
                    styleBuild.Append(" ");
                    styleBuild.Append("vertical-align");
                    styleBuild.Append(":");
                    // The sign is flipped, so a BaselineShiftPts of 3 is written as
                    // "vertical-align:-3pt", and zero writes nothing.
                    styleBuild.Append((-baseline).ToString(PDFUtil.NFI) + "pt");
                }
            }
            return styleBuild.ToString();
        }
    }
}
