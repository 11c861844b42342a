/*
 * Converts rich-text span data in both directions between JavaScript engine objects and
 * RichTextCopyItem.RichTextCopyItemItem instances. TryParse reads each property of an existing
 * engine object through the context handle. It checks the property's type and allowed values, and
 * fills a new item, using defaults for anything absent. Add goes the other way and writes an
 * item's fields as properties onto the object this JSSpan wraps. The one-element font family
 * array, the italic/normal style and the 400/700 weight that Add writes are all forms that
 * TryParse accepts back.
 */
namespace DradeZa.JavaScript
{
    using System;
    using System.Drawing;
    using DradeZa.Annotations;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.Type1.Standard14;
    using Mirilix.Utilities;

    /// <summary>
    /// Keeps no state of its own; Add writes through m_oPointer, which comes from the JSObject
    /// base.
    /// </summary>
    public class JSSpan : JSObject
    {
        internal JSSpan()
        {
        }

        protected override string ClassName
        {
            get
            {
                return "Span";
            }
        }

        /// <summary>
        /// Returns false as soon as any present property has the wrong type or an unsupported
        /// value, and only text is required. Absent properties get defaults: Left alignment,
        /// sans-serif, normal stretch, neither italic nor bold, black text, size 12, and false for
        /// strikethrough, subscript, superscript and underline. Once text has been read, item is
        /// already non-null, so a false return can still hand back a partly filled item; callers
        /// must go by the return value.
        /// </summary>
        internal static bool TryParse(IntPtr cx, IntPtr span, out RichTextCopyItem.RichTextCopyItemItem item)
        {
            item = null;

            // One value slot is reused for every lookup, and each JS_LookupProperty call
            // overwrites it. A void result is how an absent property is detected, and the lookup's
            // own return value is not checked.
            var jsVal = 0;
            JavaScriptEngine.JS_LookupProperty(cx, span, "text", ref jsVal);
            if (JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                return false;
            }

            // Text must already be a string; a number or object is rejected here rather than
            // converted.
            if (!JavaScriptEngine.JSVAL_IS_STRING(jsVal))
            {
                return false;
            }

            string text = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jsVal));
            item = new RichTextCopyItem.RichTextCopyItemItem(text);

            // Alignment strings are validated by RichTextCopyItem.TryParseAlignment; an
            // unrecognised string fails the whole parse instead of falling back to Left.
            JavaScriptEngine.JS_LookupProperty(cx, span, "alignment", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(jsVal))
                {
                    return false;
                }

                string alignString = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jsVal));
                Annotation.JustificationEnu alignment;
                if (!RichTextCopyItem.TryParseAlignment(alignString, out alignment))
                {
                    return false;
                }

                item.Alignment = alignment;
            }
            else
            {
                item.Alignment = Annotation.JustificationEnu.Left;
            }

            // fontFamily must be an array, and only its first element is used, which must be a
            // string. For example, an empty array returns false, while ["serif", "sans-serif"]
            // yields "serif". Reading the element overwrites jsVal, which is harmless because the
            // next lookup refills it.
            JavaScriptEngine.JS_LookupProperty(cx, span, "fontFamily", ref jsVal);
            string fontFamily = null;
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_OBJECT(jsVal))
                {
                    return false;
                }

                IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(jsVal);
                if (!JavaScriptEngine.JS_IsArrayObject(cx, obj))
                {
                    return false;
                }

                uint length = 0;
                if (!JavaScriptEngine.JS_GetArrayLength(cx, obj, ref length))
                {
                    return false;
                }

                if (length == 0)
                {
                    return false;
                }

                if (!JavaScriptEngine.JS_GetElement(cx, obj, 0, ref jsVal))
                {
                    return false;
                }

                if (!JavaScriptEngine.JSVAL_IS_STRING(jsVal))
                {
                    return false;
                }

                fontFamily = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jsVal));
            }
            else
            {
                fontFamily = "sans-serif";
            }

            item.FontFamily = fontFamily;

            JavaScriptEngine.JS_LookupProperty(cx, span, "fontStretch", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(jsVal))
                {
                    return false;
                }

                string fontStretch = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jsVal));
                // Only these nine stretch keywords pass, and C# string switches match
                // case-sensitively, so "Condensed" fails.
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
                        break;
                    default:
                        return false;
                }

                item.FontStretch = fontStretch;
            }
            else
            {
                item.FontStretch = "normal";
            }

            // Italic and bold are decided separately and OR-ed into one flag value that starts at
            // None, so both can be set together.
            var fontStyle = Standard14.FontStyleEnu.None;
            bool italic = false;
            JavaScriptEngine.JS_LookupProperty(cx, span, "fontStyle", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(jsVal))
                {
                    return false;
                }

                string fontstyle = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, jsVal));
                // Only "italic" and "normal" are accepted; any other style string fails the parse.
                switch (fontstyle)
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
                fontStyle = fontStyle | Standard14.FontStyleEnu.Italic;
            }

            bool bold = false;
            JavaScriptEngine.JS_LookupProperty(cx, span, "fontWeight", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                // The weight must be an integer jsval, so a fractional number such as 700.5 fails.
                // Anything above 400 counts as bold: 400 stays normal while 500 or 700 become
                // bold, and no finer weight is kept.
                if (!JavaScriptEngine.JSVAL_IS_INT(jsVal))
                {
                    return false;
                }

                var fontWeight = JavaScriptEngine.JSVAL_TO_INT(jsVal);
                bold = fontWeight > 400;
            }

            if (bold)
            {
                fontStyle = fontStyle | Standard14.FontStyleEnu.Bold;
            }

            item.FontStyle = fontStyle;

            bool strikethrough = false;
            JavaScriptEngine.JS_LookupProperty(cx, span, "strikethrough", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                // Strikethrough, subscript, superscript and underline all require a boolean jsval;
                // numbers such as 0 or 1 are rejected rather than coerced.
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(jsVal))
                {
                    return false;
                }

                strikethrough = JavaScriptEngine.JSVAL_TO_BOOLEAN(jsVal);
            }

            item.Strikethrough = strikethrough;

            bool subscript = false;
            JavaScriptEngine.JS_LookupProperty(cx, span, "subscript", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(jsVal))
                {
                    return false;
                }

                subscript = JavaScriptEngine.JSVAL_TO_BOOLEAN(jsVal);
            }

            item.Subscript = subscript;

            bool superscript = false;
            JavaScriptEngine.JS_LookupProperty(cx, span, "superscript", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(jsVal))
                {
                    return false;
                }

                superscript = JavaScriptEngine.JSVAL_TO_BOOLEAN(jsVal);
            }

            item.Superscript = superscript;

            Color textColor = Color.Black;
            JavaScriptEngine.JS_LookupProperty(cx, span, "textColor", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                // Colour parsing is delegated to TryParseColor, and a failure there fails the
                // whole span.
                if (!TryParseColor(cx, jsVal, out textColor))
                {
                    return false;
                }
            }

            item.TextColor = textColor;

            float textSize = 12f;
            JavaScriptEngine.JS_LookupProperty(cx, span, "textSize", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                // Any number is accepted, integer or fractional, and it is narrowed to float with
                // no range enforced here.
                if (!JavaScriptEngine.JSVAL_IS_NUMBER(jsVal))
                {
                    return false;
                }

                double size = 0;
                if (!JavaScriptEngine.JS_ValueToNumber(cx, jsVal, ref size))
                {
                    return false;
                }

                textSize = (float)size;
            }

            item.TextSize = textSize;

            bool underline = false;
            JavaScriptEngine.JS_LookupProperty(cx, span, "underline", ref jsVal);
            if (!JavaScriptEngine.JSVAL_IS_VOID(jsVal))
            {
                if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(jsVal))
                {
                    return false;
                }

                underline = JavaScriptEngine.JSVAL_TO_BOOLEAN(jsVal);
            }

            item.Underline = underline;

            return true;
        }

        /// <summary>
        /// Writes properties in a fixed order. Alignment, fontFamily, fontStretch, fontStyle,
        /// fontWeight, text, textColor and textSize are always written. Strikethrough, subscript,
        /// superscript and underline are written only when true, so a false value leaves whatever
        /// the object already held for that property.
        /// </summary>
        internal void Add(IntPtr cx, RichTextCopyItem.RichTextCopyItemItem item)
        {
            IntPtr temp = JavaScriptEngine.JS_NewStringCopyZ(cx, RichTextCopyItem.AlignmentToString(item.Alignment));
            var jsVal = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "alignment", ref jsVal);

            // The family goes into a new one-element array so that it matches the array form
            // TryParse expects.
            var jsFontFamily = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            jsVal = JavaScriptEngine.OBJECT_TO_JSVAL(jsFontFamily);
            temp = JavaScriptEngine.JS_NewStringCopyZ(cx, item.FontFamily);
            var elementVal = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetElement(cx, jsFontFamily, 0, ref elementVal);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "fontFamily", ref jsVal);

            temp = JavaScriptEngine.JS_NewStringCopyZ(cx, item.FontStretch);
            jsVal = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "fontStretch", ref jsVal);

            // Style flags are split back out: the italic flag becomes "italic" and otherwise
            // "normal". The bold flag becomes weight 700 and otherwise 400, which TryParse maps
            // back to the same flags because 700 is above 400 and 400 is not.
            string fontStyle = ((item.FontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic) ? "italic" : "normal";
            temp = JavaScriptEngine.JS_NewStringCopyZ(cx, fontStyle);
            jsVal = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "fontStyle", ref jsVal);

            int fontWeight = ((item.FontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold) ? 700 : 400;
            jsVal = JavaScriptEngine.INT_TO_JSVAL(fontWeight);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "fontWeight", ref jsVal);

            if (item.Strikethrough)
            {
                jsVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "strikethrough", ref jsVal);
            }

            if (item.Subscript)
            {
                jsVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "subscript", ref jsVal);
            }

            if (item.Superscript)
            {
                jsVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "superscript", ref jsVal);
            }

            temp = JavaScriptEngine.JS_NewStringCopyZ(cx, item.Text);
            jsVal = JavaScriptEngine.STRING_TO_JSVAL(temp);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "text", ref jsVal);

            Color color = item.TextColor;
            jsVal = CreateColor(cx, color);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "textColor", ref jsVal);

            // jsVal is cleared and then filled by reference by JS_NewNumberValue with a number
            // value for the float size.
            jsVal = 0;
            float size = item.TextSize;
            JavaScriptEngine.JS_NewNumberValue(cx, size, ref jsVal);
            JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "textSize", ref jsVal);

            if (item.Underline)
            {
                jsVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
                JavaScriptEngine.JS_SetProperty(cx, m_oPointer, "underline", ref jsVal);
            }
        }
    }
}
