/*
 * Converts between script span objects and rich-text copy items in both directions.
 * TryCreateCopyItemItem reads each property from a script object, checks its type and fills an
 * item built from the mandatory text, using defaults for absent properties. StoreCopyItemItem
 * writes an item back as properties on this wrapper's own script object. Italic and bold are
 * packed into one font style flag value, with bold derived from a weight above 400 and written
 * back as 700 or 400. A weight therefore round-trips only as one of those two numbers.
 */
using System;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Class to create span object
    /// </summary>
    /// <example>
    ///  var p = app.newFontPicker( { oSpan: [ {
    /// 	text: "", // mandatory
    /// 	alignment: "left" // optional
    /// 	fontFamily: ["serif"], // optional
    /// 	fontStretch: "", // optional, CSS font stretch
    /// 	fontStyle: "normal", // optional, see Font Style
    /// 	fontWeight: 12, // optional, any integer from CSS defined by MIN/MAX_FONTWEIGHT constants in Graphics\BBFont.cs 
    /// 	strikethrough: false, // optional
    /// 	subscript: false, // optional
    /// 	superscript: false, // optional
    /// 	textColor: color.blue, // optional
    /// 	textSize: 12, // optional
    /// 	underline: false // optional
    /// } ]},["Reset", "Cancel"] );
    /// console.println("p.oSpan[0].text = " + p.oSpan[0].text );
    /// console.println("p.oSpan[0].alignment = " + p.oSpan[0].alignment );
    /// console.println("p.oSpan[0].fontFamily = " + p.oSpan[0].fontFamily[0] );
    /// console.println("p.oSpan[0].strikethrough = " + p.oSpan[0].strikethrough );
    /// console.println("p.oSpan[0].subscript = " + p.oSpan[0].subscript );
    /// console.println("p.oSpan[0].superscript = " + p.oSpan[0].superscript );
    /// console.println("p.oSpan[0].textColor = " + p.oSpan[0].textColor );
    /// </example>
    public class JSSpan : JSObject
    {
        internal JSSpan()
        {
        }

        protected override string ClassName => "Span";

        /// <summary>
        /// Returns false if one of the values has an invalid object / type.
        /// <para>SMP-6852 - If no property is set use the defaults.</para>
        /// </summary>
        /// <param name="cx">Javascript engine context</param>
        /// <param name="pObjPointer">Javascript objecty pointer</param>
        /// <param name="pCopyItemItem">Destination copyitem item.</param>
        /// <returns></returns>
        internal static bool TryCreateCopyItemItem(IntPtr cx, IntPtr pObjPointer, out IRichTextCopyItemItem pCopyItemItem)
        {
            // On the earliest failures the out value stays null. Once text has been read, a later
            // failure still returns false, but the partly filled item is left in the out
            // parameter. Only the return value tells whether every property was valid.
            pCopyItemItem = null;
            IntPtr value = IntPtr.Zero;
            // Text is the only required property; if it is absent or not a string, the conversion
            // fails before any item exists.
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "text", ref value);
            if (JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                return false;
            }
            if (!JavaScriptEngine.JSVAL_IS_STRING(value))
            {
                return false;
            }
            IntPtr stringobj = JavaScriptEngine.JS_ValueToString(cx, value);
            string sResult = JavaScriptEngine.JS_GetStringBytes(cx, stringobj);
            pCopyItemItem = PDFFactory.Internal.CreateRichTextCopyItemItem(sResult);

            // The same value slot is reused for every lookup. An absent alignment defaults to
            // Left. A present one must be a string that the item's own TryParseAlignment accepts,
            // or the whole conversion fails.
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "alignment", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(value))
                {
                    return false;
                }
                stringobj = JavaScriptEngine.JS_ValueToString(cx, value);
                string sAlign = JavaScriptEngine.JS_GetStringBytes(cx, stringobj);
                HorizontalAlignmentEnum eParsedAlign;
                if (!pCopyItemItem.TryParseAlignment(sAlign, out eParsedAlign))
                {
                    return false;
                }
                pCopyItemItem.Alignment = eParsedAlign;
            }
            else
            {
                pCopyItemItem.Alignment = HorizontalAlignmentEnum.Left;
            }

            //Reading fontFamily[0]
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "fontFamily", ref value);
            // Only the first element of fontFamily is used: the value must be an array with at
            // least one element, that element must be a string, and later elements are ignored. An
            // absent property gives "sans-serif".
            string sFamilyName = null;
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(value))
                {
                    return false;
                }
                IntPtr objArray = JavaScriptEngine.JSVAL_TO_OBJECT(value);
                if (!JavaScriptEngine.JS_IsArrayObject(cx, objArray))
                {
                    return false;
                }

                uint jsLength = 0;
                if (!JavaScriptEngine.JS_GetArrayLength(cx, objArray, ref jsLength))
                {
                    return false;
                }
                if (jsLength == 0) //Must have at least one string in array
                {
                    return false;
                }
                if (!JavaScriptEngine.JS_GetElement(cx, objArray, 0, ref value))
                {
                    return false;
                }
                if (!JavaScriptEngine.JSVAL_IS_STRING(value))
                {
                    return false;
                }
                stringobj = JavaScriptEngine.JS_ValueToString(cx, value);
                sFamilyName = JavaScriptEngine.JS_GetStringBytes(cx, stringobj);
            }
            else
            {
                //set default.
                sFamilyName = "sans-serif";
            }
            pCopyItemItem.FontFamily = sFamilyName;

            // Reading FontStretch                   
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "fontStretch", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(value))
                {
                    return false;
                }
                stringobj = JavaScriptEngine.JS_ValueToString(cx, value);
                string sFontStretch = JavaScriptEngine.JS_GetStringBytes(cx, stringobj);
                // Only these nine keyword spellings are accepted, matched exactly and
                // case-sensitively. Any other string, for example "Condensed", fails the
                // conversion, and an absent value gives "normal".
                switch (sFontStretch)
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
                        {
                            pCopyItemItem.FontStretch = sFontStretch;
                        }
                        break;
                    default:
                        return false;
                }
            }
            else
            {
                pCopyItemItem.FontStretch = "normal";
            }


            // Starts with no flags; italic and bold are OR'd in separately below.
            Standard14.FontStyleEnu eFontStyle = Standard14.FontStyleEnu.None;

            // Reading fontStyle
            bool bFontStyleItalic = false;
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "fontStyle", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(value))
                {
                    return false;
                }
                stringobj = JavaScriptEngine.JS_ValueToString(cx, value);
                string sFontStyle = JavaScriptEngine.JS_GetStringBytes(cx, stringobj);
                // Only "italic" and "normal" are valid. Any other string fails, and an absent
                // value leaves the style non-italic.
                switch (sFontStyle)
                {
                    case "italic":
                        bFontStyleItalic = true;
                        break;
                    case "normal":
                        bFontStyleItalic = false;
                        break;
                    default:
                        return false;
                }
            }
            if (bFontStyleItalic)
            {
                eFontStyle |= Standard14.FontStyleEnu.Italic;
            }

            // Reading fontWeight
            bool isBold = false;
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "fontWeight", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                // The weight must be an integer script value. It is used only to choose bold, so
                // 401 and 700 both become bold, and 400 or below stays regular.
                if (!JavaScriptEngine.JSVAL_IS_INT(value))
                {
                    return false;
                }
                int nFontWeight = JavaScriptEngine.JSVAL_TO_INT(value);
                isBold = nFontWeight > 400;
            }
            if (isBold)
            {
                eFontStyle |= Standard14.FontStyleEnu.Bold;
            }

            // The combined flags are assigned once, after both italic and bold have been decided.
            pCopyItemItem.FontStyle = eFontStyle;

            // Read strikethrough
            bool bStrikethrough = false;
            // This and the following flags must be real booleans; a value such as 1 or "true"
            // fails the conversion, and an absent value means false.
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "strikethrough", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(value))
                {
                    return false;
                }
                bStrikethrough = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
            }
            pCopyItemItem.Strikethrough = bStrikethrough;

            // Read subscript
            bool bSubscript = false;
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "subscript", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(value))
                {
                    return false;
                }
                bSubscript = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
            }
            pCopyItemItem.Subscript = bSubscript;

            // Read superscript
            bool bSuperscript = false;
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "superscript", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(value))
                {
                    return false;
                }
                bSuperscript = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
            }
            pCopyItemItem.Superscript = bSuperscript;

            // Read textColor
            BBColor oBbColor = BBColor.Black;
            // Defaults to black. A present value is handed to TryParseColor, and any value that
            // method rejects fails the conversion.
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "textColor", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!TryParseColor(cx, value, out oBbColor))
                {
                    return false;
                }
            }
            pCopyItemItem.TextColor = oBbColor;

            // Read textsize
            float textSize = 12f;
            // Any number, integer or fractional, is accepted and narrowed to float, with no range
            // check; an absent value gives 12.
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "textSize", ref value);
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_NUMBER(value))
                {
                    return false;
                }
                double jsDouble = 0;
                if (!JavaScriptEngine.JS_ValueToNumber(cx, value, ref jsDouble))
                {
                    return false;
                }
                textSize = (float)jsDouble;
            }
            pCopyItemItem.TextSize = textSize;

            // Read underline
            JavaScriptEngine.JS_LookupUCProperty(cx, pObjPointer, "underline", ref value);
            bool bUnderline = false;
            if (!JavaScriptEngine.JSVAL_IS_VOID(value))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(value))
                {
                    return false;
                }
                bUnderline = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
            }
            pCopyItemItem.Underline = bUnderline;
            // Reaching this point means every present property passed its type check and has been
            // copied or defaulted.
            return true;
        }


        /// <summary>
        /// Writes the item's values as properties of the script object this span wraps. Alignment,
        /// font and text values are turned into new script strings through the item's own
        /// formatting.
        /// </summary>
        internal void StoreCopyItemItem(IntPtr cx, IRichTextCopyItemItem pCopyItemItem)
        {
            IntPtr retValue = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, pCopyItemItem.AlignmentToString(pCopyItemItem.Alignment)));
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "alignment", retValue);

            // fontFamily is written as a one-element array holding the item's family, matching the
            // array form the reader expects.
            IntPtr retObjValue = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            retValue = JavaScriptEngine.OBJECT_TO_JSVAL(retObjValue);
            IntPtr jsFamilyValue = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, pCopyItemItem.FontFamily));
            JavaScriptEngine.JS_SetElement(cx, retObjValue, 0, ref jsFamilyValue);
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "fontFamily", retValue);

            retValue = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, pCopyItemItem.FontStretch));
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "fontStretch", retValue);

            // Italic maps to "italic" and anything else to "normal", the two values the reader
            // accepts.
            string sStyle = (pCopyItemItem.FontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic ?
                "italic" : "normal";
            retValue = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, sStyle));
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "fontStyle", retValue);

            // Bold maps to 700 and regular to 400, and both read back correctly because the reader
            // treats only values above 400 as bold.
            retValue = JavaScriptEngine.INT_TO_JSVAL((pCopyItemItem.FontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold ? 700 : 400);
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "fontWeight", retValue);

            // Strikethrough, subscript, superscript and underline are written only when true. A
            // false value writes nothing, so the property keeps whatever the object already holds.
            if (pCopyItemItem.Strikethrough)
            {
                retValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "strikethrough", retValue);
            }
            if (pCopyItemItem.Subscript)
            {
                retValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "subscript", retValue);
            }
            if (pCopyItemItem.Superscript)
            {
                retValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "superscript", retValue);
            }

            retValue = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, pCopyItemItem.Text));
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "text", retValue);

            BBColor oTextColor = pCopyItemItem.TextColor;
            // The color is turned into a script color value by the shared JSObject helper before
            // being attached.
            retValue = JSObject.CreateColor(cx, oTextColor);
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "textColor", retValue);

            retValue = IntPtr.Zero;
            float textSize = pCopyItemItem.TextSize;
            // The float size becomes a script number value, starting from a zeroed slot.
            JavaScriptEngine.JS_NewNumberValue(cx, textSize, ref retValue);
            JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "textSize", retValue);

            if (pCopyItemItem.Underline)
            {
                retValue = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetUCProperty(cx, m_oPointer, "underline", retValue);
            }
        }

    }
}
