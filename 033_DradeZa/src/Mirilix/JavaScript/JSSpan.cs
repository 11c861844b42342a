/*
 * Converts between a JavaScript span object and a RichTextCopyItemItem in both directions.
 * TryParse reads the span's properties one at a time through JavaScriptEngine lookups, checks each
 * value's JavaScript type, and fills the item, using a fixed default for each property that is
 * absent. Set goes the other way and writes the item's fields as properties onto the object behind
 * m_oPointer. The two are shaped so that a span written by Set parses back: false booleans are
 * left absent and read back as false, and font weight is written as 700 or 400, on either side of
 * the 400 threshold TryParse uses for bold.
 */
using System;
using DradeZa.Fonts.RichText;

using static DradeZa.Annotations.Annotation;
using static DradeZa.Fonts.RichText.RichTextCopyItem;
using static DradeZa.Fonts.Type1.Standard14.Standard14;

using nint = System.IntPtr;

namespace Mirilix.JavaScript
{
    /// <summary>
    /// The span type is used with the O.richTextValue property. It represents
    /// an item in an array that defines the content in a rich text form
    /// field. A span is defined as a JavaScript object with properties.
    /// </summary>
    public class JSSpan : JSObject
    {
        internal JSSpan() { }

        protected override string ClassName
        {
            get { return "Span"; }
        }

        /// <summary>
        /// Parse an object into a rich text copy item.
        /// </summary>
        internal static bool TryParse(nint pContext,
                                  nint pObject,
                                  out RichTextCopyItem.RichTextCopyItemItem pCopyItem)
        {
            // pCopyItem is null on failure only when the text check fails. Every later failure
            // returns false with the item already created and partly filled, so callers must go by
            // the return value alone.
            pCopyItem = null;

            nint pValue = nint.Zero;

            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "text", ref pValue);
            // Text is the one required property: a missing or non-string text rejects the span
            // before any item exists.
            if (JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                return false;
            }
            if (!JavaScriptEngine.JSVAL_IS_STRING(pValue))
            {
                return false;
            }
            var text_ = JavaScriptEngine.JS_ValueToString(pContext, pValue);
            var text = JavaScriptEngine.JS_GetStringBytes(text_);

            pCopyItem = new RichTextCopyItem.RichTextCopyItemItem(text);

            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "alignment", ref pValue);
            // An absent alignment defaults to Left. A present one must be a string that
            // TryParseAlignment accepts, or the whole parse fails.
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(pValue))
                {
                    return false;
                }
                var alignment_ = JavaScriptEngine.JS_ValueToString(pContext, pValue);
                var alignment = JavaScriptEngine.JS_GetStringBytes(alignment_);
                JustificationEnu a;
                if (!TryParseAlignment(alignment, out a))
                {
                    return false;
                }
                pCopyItem.Alignment = a;
            }
            else
			{
				pCopyItem.Alignment = JustificationEnu.Left;
			}

            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "fontFamily", ref pValue);
            string fontFamily = null;
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(pValue))
                {
                    return false;
                }
                nint pFontFamily = JavaScriptEngine.JSVAL_TO_OBJECT(pValue);

                // fontFamily must be an array rather than a bare string, so a plain value such as
                // "Arial" fails here, and an empty array is rejected just below.
                if (!JavaScriptEngine.JS_IsArrayObject(pContext, pFontFamily))
                {
                    return false;
                }
                uint fontFamilyCount = 0;
                if (!JavaScriptEngine.JS_GetArrayLength(pContext, pFontFamily, ref fontFamilyCount))
                {
                    return false;
                }
                if (fontFamilyCount == 0)
                {
                    // We need at least one font to match against.
                    return false;
                }

                // Only element 0 is read, so ["Arial", "serif"] yields "Arial" and the later
                // entries are never looked at.
                if (!JavaScriptEngine.JS_GetElement(pContext, pFontFamily, 0, ref pValue))
                {
                    return false;
                }

                if (!JavaScriptEngine.JSVAL_IS_STRING(pValue))
                {
                    return false;
                }
                var fontFamily_ = JavaScriptEngine.JS_ValueToString(pContext, pValue);
                fontFamily = JavaScriptEngine.JS_GetStringBytes(fontFamily_);

            }
            else
            {
                // With no fontFamily property the item gets "sans-serif" rather than staying null.
                fontFamily = "sans-serif";
            }
            pCopyItem.FontFamily = fontFamily;

            string fontStretch;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "fontStretch", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(pValue))
                {
                    return false;
                }
                var fontStretch_ = JavaScriptEngine.JS_ValueToString(pContext, pValue);
                fontStretch = JavaScriptEngine.JS_GetStringBytes(fontStretch_);

                // The value is only checked against these nine keywords and then stored as the
                // same string. The C# switch is case-sensitive, so "Condensed" or any other text
                // rejects the span.
                switch (fontStretch)
                {
                    case "ultra-condensed":
                    case "extra-condensed":
                    case "condensed":
                    case "semi-condensed":
                    case "normal":
                    case "semi-expanded":
                    case "expanded":
                    case "extra-expanded":
                    case "ultra-expanded":
                    {
                        break;
                    }
                    default:
                    {
                        return false;
                    }
                }

                pCopyItem.FontStretch = fontStretch;
            }
            else
            {
                pCopyItem.FontStretch = "normal";
            }

            // get the font style.
            FontStyleEnu fontstyle = FontStyleEnu.None;
            // fontstyle starts with no flags and gains Italic and Bold independently. An absent
            // fontStyle or "normal" leaves Italic unset, and any other string fails the parse.
            bool isItalic = false;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "fontStyle", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(pValue))
                {
                    return false;
                }
                var fontStyle_ = JavaScriptEngine.JS_ValueToString(pContext, pValue);
                var fontStyle = JavaScriptEngine.JS_GetStringBytes(fontStyle_);

                switch (fontStyle)
                {
                    case "italic":
                    {
                        isItalic = true;
                        break;
                    }
                    case "normal":
                    {
                        isItalic = false;
                        break;
                    }
                    default:
                    {
                        return false;
                    }
                }
            }
            if (isItalic)
            {
                fontstyle |= FontStyleEnu.Italic;
            }
            bool isBold = false;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "fontWeight", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                // Only an integer-tagged value passes this check. The comparison then maps 700 or
                // 401 to bold, and 400 or 100 to not bold, with no weight between regular and
                // bold.
                if (!JavaScriptEngine.JSVAL_IS_INT(pValue))
                {
                    return false;
                }

                // If the weight is greater than 400 we just consider it as
                // "bold".  The weight should be 0-1000 where 400 is the normal value.
                var weight = JavaScriptEngine.JSVAL_TO_INT(pValue);
                isBold = weight > 400;
            }
            if (isBold)
            {
                fontstyle |= FontStyleEnu.Bold;
            }

            pCopyItem.FontStyle = fontstyle;

            // Strikethrough, subscript, superscript and underline all follow one pattern: absent
            // means false, and a present value that is not a JavaScript boolean, such as the
            // number 1, rejects the span.
            bool strikethrough = false;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "strikethrough", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(pValue))
                {
                    return false;
                }

                strikethrough = JavaScriptEngine.JSVAL_TO_BOOLEAN(pValue);
            }
            pCopyItem.Strikethrough = strikethrough;

            bool subscript = false;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "subscript", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(pValue))
                {
                    return false;
                }

                subscript = JavaScriptEngine.JSVAL_TO_BOOLEAN(pValue);
            }
            pCopyItem.Subscript = subscript;

            bool superscript = false;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "superscript", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(pValue))
                {
                    return false;
                }

                superscript = JavaScriptEngine.JSVAL_TO_BOOLEAN(pValue);
            }
            pCopyItem.Superscript = superscript;

            // An absent textColor defaults to black. A present value goes to TryParseColor, and
            // its failure rejects the span.
            var textColor = System.Drawing.Color.Black;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "textColor", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!TryParseColor(pContext, pValue, out textColor))
                {
                    return false;
                }
            }
            pCopyItem.TextColor = textColor;

            float textSize = 12.0f;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "textSize", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                // Unlike fontWeight, any JavaScript number is accepted here. The double is
                // narrowed to float, so 10.5 stays 10.5, and the size is 12 when the property is
                // absent.
                if (!JavaScriptEngine.JSVAL_IS_NUMBER(pValue))
                {
                    return false;
                }
                var textSize_ = 0d;
                if (!JavaScriptEngine.JS_ValueToNumber(pContext, pValue, ref textSize_))
                {
                    return false;
                }
                textSize = (float)textSize_;
            }
            pCopyItem.TextSize = textSize;

            bool underline = false;
            JavaScriptEngine.JS_LookupUCProperty(pContext, pObject, "underline", ref pValue);
            if (!JavaScriptEngine.JSVAL_IS_VOID(pValue))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(pValue))
                {
                    return false;
                }

                underline = JavaScriptEngine.JSVAL_TO_BOOLEAN(pValue);
            }
            pCopyItem.Underline = underline;    
            // Reaching this point is the only way to return true, with every property either read
            // or defaulted.
            return true;
        }

        /// <summary>
        /// Convert a copy item item into an object.
        /// </summary>
        internal void Set(nint pContext, RichTextCopyItem.RichTextCopyItemItem pItem)
        {
            // Each property is built the same way: a new engine string is copied from the .NET
            // value, wrapped as a jsval, then assigned on m_oPointer. pTempUnicode and pTempValue
            // are reused for every step.
            nint pTempUnicode = JavaScriptEngine.JS_NewUCStringCopyZ(pContext,
                AlignmentToString(pItem.Alignment));
            nint pTempValue = JavaScriptEngine.STRING_TO_JSVAL(pTempUnicode);
            JavaScriptEngine.JS_SetUCProperty(pContext, m_oPointer, "alignment", ref pTempValue);

            // font family - this is supposed to be an array of strings.
            nint pFontFamilyArray = JavaScriptEngine.JS_NewArrayObject(pContext, 0, nint.Zero);
            // The single family name is wrapped in a one-element array because TryParse requires
            // an array and reads element 0, so the same name comes back.
            pTempValue = JavaScriptEngine.OBJECT_TO_JSVAL(pFontFamilyArray);
            pTempUnicode = JavaScriptEngine.JS_NewUCStringCopyZ(pContext, pItem.FontFamily);
            var pTempFontFamilyValue = JavaScriptEngine.STRING_TO_JSVAL(pTempUnicode);
            JavaScriptEngine.JS_SetElement(pContext,
                                           pFontFamilyArray,
                                           0,
                                           ref pTempFontFamilyValue);
            JavaScriptEngine.JS_SetUCProperty(pContext,
            m_oPointer,
            "fontFamily",
            ref pTempValue);

            pTempUnicode = JavaScriptEngine.JS_NewUCStringCopyZ(pContext, pItem.FontStretch);
            pTempValue = JavaScriptEngine.STRING_TO_JSVAL(pTempUnicode);
            JavaScriptEngine.JS_SetUCProperty(pContext, m_oPointer, "fontStretch", ref pTempValue);

            // Only the Italic flag decides fontStyle, so the value written is "italic" or
            // "normal", both of which TryParse accepts.
            string fontStyle = pItem.FontStyle.HasFlag(FontStyleEnu.Italic) ?
              "italic" : "normal";
            pTempUnicode = JavaScriptEngine.JS_NewUCStringCopyZ(pContext, fontStyle);
            pTempValue = JavaScriptEngine.STRING_TO_JSVAL(pTempUnicode);
            JavaScriptEngine.JS_SetUCProperty(pContext, m_oPointer, "fontStyle", ref pTempValue);

            // Bold is written as 700 and non-bold as 400. Against TryParse's weight > 400 test,
            // these read back as bold and not bold respectively.
            int fontWeight = pItem.FontStyle.HasFlag(FontStyleEnu.Bold) ? 700 : 400;
            pTempValue = JavaScriptEngine.INT_TO_JSVAL(fontWeight);
            JavaScriptEngine.JS_SetUCProperty(pContext, m_oPointer, "fontWeight", ref pTempValue);

            bool strikethrough = pItem.Strikethrough;
            // False flags are not written at all. TryParse treats a missing property as false, so
            // the round trip still gives false.
            if (strikethrough)
            {
                pTempValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(pContext,
                                                  m_oPointer,
                                                  "strikethrough",
                                                  ref pTempValue);
            }

            bool subscript = pItem.Subscript;
            if (subscript)
            {
                pTempValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(pContext,
                                                  m_oPointer,
                                                  "subscript",
                                                  ref pTempValue);
            }

            bool superscript = pItem.Superscript;
            if (superscript)
            {
                pTempValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(pContext,
                                                  m_oPointer,
                                                  "superscript",
                                                  ref pTempValue);
            }

            pTempUnicode = JavaScriptEngine.JS_NewUCStringCopyZ(pContext, pItem.Text);
            pTempValue = JavaScriptEngine.STRING_TO_JSVAL(pTempUnicode);
            JavaScriptEngine.JS_SetUCProperty(pContext, m_oPointer, "text", ref pTempValue);

            var textColor = pItem.TextColor;
            // CreateColor builds the jsval for the color. It is stored under textColor, the key
            // whose value TryParse passes to TryParseColor.
            pTempValue = CreateColor(pContext, textColor);
            JavaScriptEngine.JS_SetUCProperty(pContext,
            m_oPointer,
            "textColor",
            ref pTempValue);

            // pTempValue is cleared because JS_NewNumberValue fills it through the ref parameter.
            // textSize widens from float to double on the way in.
            pTempValue = nint.Zero;
            var textSize = pItem.TextSize;
            JavaScriptEngine.JS_NewNumberValue(pContext, textSize, ref pTempValue);
            JavaScriptEngine.JS_SetUCProperty(pContext,
            m_oPointer,
            "textSize",
            ref pTempValue);

            bool underline = pItem.Underline;
            // Underline uses the same write-only-when-true convention as the other boolean flags.
            if (underline)
            {
                pTempValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(pContext,
                                                  m_oPointer,
                                                  "underline",
                                                  ref pTempValue);
            }
        }
    }
}
