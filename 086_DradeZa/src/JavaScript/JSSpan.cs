/*
 * Moves one span of rich-text formatting between a host rich-text item and the object shape that
 * scripts see. The first constructor reads an item. It turns its font family into a one-element
 * script array and its color into a script color object, and maps its Italic and Bold flags to
 * fontStyle strings and weights. The second constructor copies the same properties off a script
 * object, falling back to defaults where values are missing or of another type.
 * TryCreateCopyItemItem goes the other way: it builds a new item, checks the alignment, stretch
 * and style strings, and stops with false at the first one it does not accept.
 */
using System;
using Mirilix.Core.Graphics;
using static Mirilix.JavaScript.JavaScriptEngine;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    public class JSSpan
    {
        public string  alignment    { get; set; }
        /// <summary>
        /// A script array of family names; when converting back, only its first element is used.
        /// </summary>
        public ScriptObject fontFamily { get; set; }
        public string  fontStretch  { get; set; }
        public string  fontStyle    { get; set; }
        /// <summary>
        /// Nullable so that a script weight that is missing or not a number can be held; any value
        /// above 400 is read as bold.
        /// </summary>
        public double? fontWeight   { get; set; }
        public bool    strikethrough{ get; set; }
        public bool    subscript    { get; set; }
        public bool    superscript  { get; set; }
        public string  text         { get; set; }
        public ScriptObject textColor  { get; set; }
        /// <summary>
        /// Set to 12 when the script object has no textSize.
        /// </summary>
        public float   textSize     { get; set; }
        public bool    underline    { get; set; }

        internal JSSpan(AJavaScriptContext pContext, IRichTextCopyItemItem pCopyItemItem)
        {
            // The item formats its own alignment here, and TryCreateCopyItemItem parses it back
            // with the same item type's TryParseAlignment.
            this.alignment = pCopyItemItem.AlignmentToString(pCopyItemItem.Alignment);

            var fontFamily           = pContext.CreateArrayWrapper();
            fontFamily.Push(pCopyItemItem.FontFamily);
            this.fontFamily          = fontFamily.ScriptObject;

            this.fontStretch         = pCopyItemItem.FontStretch;
            // Only the Italic and Bold flags are carried over. A weight of 700 passes the "greater
            // than 400" bold test when converting back, and 400 fails it, so bold round-trips.
            this.fontStyle           = pCopyItemItem.FontStyle.HasFlag(Standard14.FontStyleEnu.Italic) ? "italic" : "normal";
            this.fontWeight          = pCopyItemItem.FontStyle.HasFlag(Standard14.FontStyleEnu.Bold) ? 700 : 400;
            this.strikethrough       = pCopyItemItem.Strikethrough;
            this.subscript           = pCopyItemItem.Subscript;
            this.superscript         = pCopyItemItem.Superscript;
            this.text                = pCopyItemItem.Text;
            this.textColor           = pContext.CreateColor(pCopyItemItem.TextColor).ScriptObject; //JSColor object
            this.textSize            = pCopyItemItem.TextSize;
            this.underline           = pCopyItemItem.Underline;
        }

        internal JSSpan(ScriptObject pScriptObject)
        {
            // Each "as" cast gives null for a missing or differently typed value; a null alignment
            // later becomes Left.
            this.alignment = pScriptObject.GetProperty("alignment") as string;
            this.fontFamily = pScriptObject.GetProperty("fontFamily") as ScriptObject;
            this.fontStretch = pScriptObject.GetProperty("fontStretch") as string;
            this.fontStyle = pScriptObject.GetProperty("fontStyle") as string;
            // A script value that is neither a boxed int nor a boxed double yields null, which
            // later counts as not bold.
            var fontWeight = pScriptObject.GetProperty("fontWeight");
            this.fontWeight = fontWeight is int intWeight ? intWeight : fontWeight as Double?;

            // A missing or non-boolean value gives false, the same for each flag below.
            this.strikethrough = (pScriptObject.GetProperty("strikethrough") as bool?) ?? false;
            this.subscript = (pScriptObject.GetProperty("subscript") as bool?) ?? false;
            this.superscript = (pScriptObject.GetProperty("superscript") as bool?) ?? false;
            this.text = pScriptObject.GetProperty("text") as string;
            this.textColor = pScriptObject.GetProperty("textColor") as ScriptObject;
            var textSize = pScriptObject.GetProperty("textSize");
            // A present but non-numeric value, such as a string that is not a number, makes
            // Convert.ToSingle throw instead of falling back to 12.
            if (!(textSize is Undefined))
            {
                this.textSize = Convert.ToSingle(textSize);
            }
            else
            {
                this.textSize = 12.0f;
            }

            this.underline = (pScriptObject.GetProperty("underline") as bool?) ?? false;
        }

        /// <summary>
        /// The out item is already created and partly filled when false is returned, so callers
        /// must check the result before using it.
        /// </summary>
        internal bool TryCreateCopyItemItem(out IRichTextCopyItemItem pCopyItemItem)
        {
            pCopyItemItem = null;
            pCopyItemItem = PDFFactory.Internal.CreateRichTextCopyItemItem(this.text);

            // A null or blank alignment means Left; a non-blank string that does not parse returns
            // false.
            if (!string.IsNullOrWhiteSpace(this.alignment))
            {
                if (!pCopyItemItem.TryParseAlignment(this.alignment, out HorizontalAlignmentEnum newAlignment))
                {
                    return false;
                }

                pCopyItemItem.Alignment = newAlignment;
            }
            else
            {
                pCopyItemItem.Alignment = HorizontalAlignmentEnum.Left;
            }

            // The default is used when there is no array or the array is empty. A first element
            // that is not a string gives null through the "as" cast.
            var fontFamily = "sans-serif";
            if (this.fontFamily != null)
            {
                var jsArray = new JSArray(this.fontFamily);
                if (jsArray.Length > 0)
                {
                    fontFamily = jsArray[0] as string;
                }
            }
            pCopyItemItem.FontFamily = fontFamily;

            // Only the nine CSS font-stretch keywords are accepted; any other non-blank value
            // returns false, and blank means "normal".
            if (!string.IsNullOrWhiteSpace(this.fontStretch))
            {
                switch (this.fontStretch)
                {
                    case "ultra-condensed":
                    case "extra-condensed":
                    case "condensed":
                    case "semi-condensed":
                    case "extra-expanded":
                    case "ultra-expanded":
                    case "normal":
                    case "semi-expanded":
                    case "expanded":
                        pCopyItemItem.FontStretch = this.fontStretch;
                        break;

                    default:
                        return false;
                }
            }
            else
            {
                pCopyItemItem.FontStretch = "normal";
            }

            Standard14.FontStyleEnu fontStyle = Standard14.FontStyleEnu.None;
            var italic = false;
            // Only "italic" and "normal" are accepted; blank leaves the style upright.
            if (!string.IsNullOrWhiteSpace(this.fontStyle))
            {
                switch (this.fontStyle)
                {
                    case "italic":
                        italic = true;
                        break;
                    case "normal":
                        italic = false;
                        break;
                    default:
                        return false;
                }
            }
            if (italic)
            {
                fontStyle |= Standard14.FontStyleEnu.Italic;
            }

            var bold = false;
            // For example, 401 and 700 set Bold, while 400 or null do not.
            if (this.fontWeight != null && (this.fontWeight > 400))
            {
                bold = true;
            }
            if (bold)
            {
                fontStyle |= Standard14.FontStyleEnu.Bold;
            }

            pCopyItemItem.FontStyle = fontStyle;
            
            pCopyItemItem.Strikethrough = this.strikethrough;
            pCopyItemItem.Subscript = this.subscript;
            pCopyItemItem.Superscript = this.superscript;

            // With no color object the text is black; otherwise the context parses the script
            // color.
            if (this.textColor != null)
            {
                pCopyItemItem.TextColor = AJavaScriptContext.ParseColor(this.textColor);
            }
            else
            {
                pCopyItemItem.TextColor = BBColor.Black;
            }
            pCopyItemItem.TextSize = this.textSize;
            pCopyItemItem.Underline = this.underline;

            return true;
        }
    }
}
