/*
 * Helpers for reading typed values out of a PDFDictionary with a null or default fallback, writing
 * values back only when they differ from a default, and drawing one aligned line of text with
 * optional underline and strikethrough. The readers cast the entry to the expected PDF type and
 * fall back when the cast fails. The setters keep the dictionary free of entries equal to their
 * defaults. PrintString relies on the private GetXOffsetForAlignment and on the LineArgs and
 * PrintArgs holders filled in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Brand;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Legend
{
    public static class Extensions
    {
        /** Compare to Lists of Integers to determine if they are the same, and in the same order 
         */
        public static bool IsEqualTo(this List<int> me, List<int> other)
        {
            if (me.Count != other.Count)
            {
                return false;
            }

            for (int i = 0; i < me.Count; ++i)
            {
                if (me[i] != other[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static BBColor? TryGetIntColor(this PDFDictionary dict, string key)
        {
            // The as-cast yields null both when the entry is absent and when it holds another PDF
            // type, so either case falls through to null.
            PDFNumber number = dict[key] as PDFNumber;
            if (number != null && number.IsInteger)
            {
                return BBColor.FromArgb(number.ValueInt);
            }
            return null;
        }

        public static int? TryGetInt(this PDFDictionary dict, string key)
        {
            PDFNumber number = dict[key] as PDFNumber;
            if (number != null && number.IsInteger)
            {
                return number.ValueInt;
            }
            return null;
        }

        /// <summary>
        /// Only integer numbers count as colors; a real number is treated like a missing entry and
        /// the default is returned.
        /// </summary>
        public static BBColor GetIntColor(this PDFDictionary dict, string key, BBColor defaultValue)
        {
            PDFNumber number = dict[key] as PDFNumber;
            if (number!=null && number.IsInteger)
            {
                return BBColor.FromArgb(number.ValueInt);
            }
            return defaultValue;
        }

        public static int GetInt(this PDFDictionary dict, string key, int defaultValue = 0)
        {
            PDFNumber number = dict[key] as PDFNumber;
            if (number != null && number.IsInteger)
            {
                return number.ValueInt;
            }
            return defaultValue;
        }

        /// <summary>
        /// Integers are read through ValueInt and widened to float, so integer and real entries
        /// both succeed; any other type gives null.
        /// </summary>
        public static float? TryGetFloat(this PDFDictionary dict, string key)
        {
            PDFNumber number = dict[key] as PDFNumber;
            if (number != null)
            {
                if (number.IsInteger)
                {
                    return number.ValueInt;
                }
                return number.ValueFloat;
            }
            return null;
        }

        public static float GetFloat(this PDFDictionary dict, string key, float defaultValue = 0)
        {
            PDFNumber number = dict[key] as PDFNumber;
            if (number != null)
            {
                if (number.IsInteger)
                {
                    return number.ValueInt;
                }
                return number.ValueFloat;
            }
            return defaultValue;
        }

        public static bool? TryGetBool(this PDFDictionary dict, string key)
        {
            PDFBool b = dict[key] as PDFBool;
            if (b!=null)
            {
                return b.Value;
            }
            return null;
        }

        public static bool GetBool(this PDFDictionary dict, string key, bool defaultValue = false)
        {
            PDFBool b = dict[key] as PDFBool;
            if (b != null)
            {
                return b.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// A PDFString is decoded through PDFTextString, a PDFName supplies its raw name, and any
        /// other entry type yields null.
        /// </summary>
        public static string TryGetString(this PDFDictionary dict, string key)
        {
            PDFString pdfString = dict[key] as PDFString;
            if (pdfString != null)
            {
                return new PDFTextString(pdfString).Value;
            }
            PDFName name = dict[key] as PDFName;
            if (name != null)
            {
                return name.Value;
            }
            return null;
        }

        public static string GetString(this PDFDictionary dict, string key, string defaultValue = "")
        {
            PDFString pdfString = dict[key] as PDFString;
            if (pdfString != null)
            {
                return new PDFTextString(pdfString).Value;
            }
            PDFName name = dict[key] as PDFName;
            if (name != null)
            {
                return name.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Writing only non-default values means a reader passing the same default to GetBool gets
        /// the original value back while the dictionary stays small.
        /// </summary>
        public static void SetOrRemoveIfDefault(this PDFDictionary dict, string key, bool value, bool defaultValue)
        {
            if (value != defaultValue)
            {
                dict.Set(key, value);
            }
            else
            {
                dict.Remove(key);
            }
        }

        public static void SetOrRemoveIfDefault(this PDFDictionary dict, string key, int value, int defaultValue)
        {
            if (value != defaultValue)
            {
                dict.Set(key, value);
            }
            else
            {
                dict.Remove(key);
            }
        }

        /// <summary>
        /// The comparison is exact, so a float that differs from the default by rounding alone is
        /// still stored.
        /// </summary>
        public static void SetOrRemoveIfDefault(this PDFDictionary dict, string key, float value, float defaultValue)
        {
            if (value != defaultValue)
            {
                dict.Set(key, value);
            }
            else
            {
                dict.Remove(key);
            }
        }

        /// <summary>
        /// C# string == compares contents, so an equal string removes the key even if it is a
        /// different instance.
        /// </summary>
        public static void SetOrRemoveIfDefault(this PDFDictionary dict, string key, string value, string defaultValue)
        {
            if (value != defaultValue)
            {
                dict.Set(key, value);
            }
            else
            {
                dict.Remove(key);
            }
        }

        /// <summary>
        /// With width 40 and maxWidth 100, Right gives 60, Center gives 30 and every other
        /// alignment gives 0; text wider than maxWidth yields a negative offset for Right and
        /// Center.
        /// </summary>
        static float GetXOffsetForAlignment(PDFContentBuilder pcb, HorizontalAlignmentEnum alignment, float width, float maxWidth)
        {
            switch (alignment)
            {
                case HorizontalAlignmentEnum.Right:
                    return maxWidth - width;
                case HorizontalAlignmentEnum.Center:
                    return (maxWidth - width) / 2f;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// HalfAscent and HalfDescent are y coordinates relative to the text baseline, used as the
        /// heights of the strikethrough and underline strokes.
        /// </summary>
        public class LineArgs
        {
            public bool UnderlineText;
            public bool StrikeThroughText;
            public BBColor LineColor;
            public float LineWidth;
            public float HalfAscent;
            public float HalfDescent;

        }
        /// <summary>
        /// TextWidth is measured by the caller and drives both the alignment offset and the length
        /// of the decoration lines.
        /// </summary>
        internal class PrintArgs
        {
            public PCBTextRenderer TextRenderer;
            public string Text;
            public float TextWidth;
            public float AvailableWidth;
            public float YOffset;
            public HorizontalAlignmentEnum Alignment;
            public LineArgs LineArgs;
        }

        internal static void PrintString(this PDFContentBuilder pcb, PrintArgs args)
        {
            // Returning before Push leaves no unmatched graphics-state save.
            if (args.Text == null)
            {
                return;
            }
            // Push and Pop bracket every change made here, including stroke color, line width and
            // the translation, so none of it leaks into later drawing.
            pcb.Push();
            float xOffset = GetXOffsetForAlignment(pcb, args.Alignment, args.TextWidth, args.AvailableWidth);
            // Line breaks become spaces so the string is shown as a single line; the no-break
            // space is likewise shown as an ordinary space.
            string text = args.Text.Replace('\r', ' ').Replace('\n', ' ');
            text = text.Replace('\u00A0', ' ');
            pcb.BeginText();
            args.TextRenderer.ShowText(text, xOffset, args.YOffset);
            pcb.EndText();
            // After the text is drawn, the origin moves to the text's start, so the decoration
            // strokes can run from x 0 to TextWidth.
            pcb.TransformMatrix(BBMatrix.Translation(xOffset, args.YOffset));

            //Draw underline and strikethrough
            if (args.LineArgs.UnderlineText)
            {
                pcb.SetStrokeRGB(args.LineArgs.LineColor);
                pcb.SetLineWidth(args.LineArgs.LineWidth);
                pcb.MoveTo(0, args.LineArgs.HalfDescent);
                pcb.LineTo(args.TextWidth, args.LineArgs.HalfDescent);
                pcb.Stroke();
            }

            if (args.LineArgs.StrikeThroughText)
            {
                // When underline already ran, its stroke color and width are still in effect
                // inside the same Push, so they are set again only if no underline was drawn.
                if (!args.LineArgs.UnderlineText)
                {
                    pcb.SetStrokeRGB(args.LineArgs.LineColor);
                    pcb.SetLineWidth(args.LineArgs.LineWidth);
                }

                pcb.MoveTo(0, args.LineArgs.HalfAscent);
                pcb.LineTo(args.TextWidth, args.LineArgs.HalfAscent);
                pcb.Stroke();
            }

            pcb.Pop();
        }

    }
}
