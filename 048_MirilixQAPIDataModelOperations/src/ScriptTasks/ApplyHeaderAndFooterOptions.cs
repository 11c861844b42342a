/*
 * Collects the settings for a header and footer script task and turns them into one
 * comma-separated argument string. The constructor gives every property a default, so
 * ToParamString can be called on a fresh object and still yields all twenty values. ToParamString
 * writes them in a fixed order: the six text slots, four margins, font settings, colour, the fit
 * flag, the Bates values and the page range. Every quoted text value goes through Escape first,
 * and every float is printed with the invariant culture.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class ApplyHeaderAndFooterOptions : OperationOptions
    {
        /// <summary>
        /// Every text slot starts as an empty string, which prints as an empty quoted value "", so
        /// a caller only needs to set the slots it wants filled.
        /// </summary>
        public ApplyHeaderAndFooterOptions() 
        {
            this.HeaderTextTopLeft = string.Empty;
            this.HeaderTextTopCenter = string.Empty;
            this.HeaderTextTopRight = string.Empty;

            this.FooterTextBottomLeft = string.Empty;
            this.FooterTextBottomCenter = string.Empty;
            this.FooterTextBottomRight = string.Empty;

            // The field comments call 72 one inch and 36 half an inch, so margins are in units of
            // 1/72 inch: left and right default to one inch, top and bottom to half an inch.
            this.MarginLeft = 72f;
            this.MarginTop = 36f;
            this.MarginRight = 72f;
            this.MarginBottom = 36f;

            this.Font = "Arial";
            this.FontSize = 8f;
            this.Bold = false;
            this.Italic = false;
            this.Underline = false;
            // The colour is a hex string in #RRGGBB form; it is passed on as quoted, escaped text
            // and is not parsed or checked here.
            this.TextColor = "#000000";

            this.FitToContent = false;

            // With an offset of 0 and an empty key the Bates fields are still written, as 0 and
            // "", so the value count never changes.
            this.BatesOffset = 0;
            this.BatesKey = string.Empty;

            this.PageRange = "-";
        }

        /// <summary>
        /// Header - Top Left
        /// </summary>
        private string headerTextTopLeft;
        public string HeaderTextTopLeft { get { return headerTextTopLeft; } set { headerTextTopLeft = value; } }

        /// <summary>
        /// Header - Top Center
        /// </summary>
        private string headerTextTopCenter;
        public string HeaderTextTopCenter { get { return headerTextTopCenter; } set { headerTextTopCenter = value; } }

        /// <summary>
        /// Header - Top Right
        /// </summary>
        private string headerTextTopRight;
        public string HeaderTextTopRight { get { return headerTextTopRight; } set { headerTextTopRight = value; } }

        /// <summary>
        /// Footer - Bottom Left
        /// </summary>
        private string footerTextBottomLeft;
        public string FooterTextBottomLeft { get { return footerTextBottomLeft; } set { footerTextBottomLeft = value; } }

        /// <summary>
        /// Footer - Bottom Center
        /// </summary>
        private string footerTextBottomCenter;
        public string FooterTextBottomCenter { get { return footerTextBottomCenter; } set { footerTextBottomCenter = value; } }

        /// <summary>
        /// Footer - Bottom Right
        /// </summary>
        private string footerTextBottomRight;
        public string FooterTextBottomRight { get { return footerTextBottomRight; } set { footerTextBottomRight = value; } }

        /// <summary>
        /// Left Margin (1.00 inch) 
        /// </summary>
        private float marginLeft;
        public float MarginLeft { get { return marginLeft; } set { marginLeft = value; } }

        /// <summary>
        /// Top Margin (0.50 inches)
        /// </summary>
        private float marginTop;
        public float MarginTop { get { return marginTop; } set { marginTop = value; } }

        /// <summary>
        /// Right Margin (1.00 inch)
        /// </summary>
        private float marginRight;
        public float MarginRight { get { return marginRight; } set { marginRight = value; } }

        /// <summary>
        /// Bottom Margin (0.50 inches)
        /// </summary>
        private float marginBottom;
        public float MarginBottom { get { return marginBottom; } set { marginBottom = value; } }

        /// <summary>
        /// Header/Footer font (Arial)
        /// </summary>
        private string font;
        public string Font { get { return font; } set { font = value; } }

        /// <summary>
        /// Header/Footer font size (8)
        /// </summary>
        private float fontSize;
        public float FontSize { get { return fontSize; } set { fontSize = value; } }

        private Boolean bold;
        public Boolean Bold { get { return bold; } set { bold = value; } }

        private Boolean italic;
        public Boolean Italic { get { return italic; } set { italic = value; } }

        private Boolean underline;
        public Boolean Underline { get { return underline; } set { underline = value; } }

        /// <summary>
        /// Header/Footer color (Black)
        /// </summary>
        private string textColor;
        public string TextColor { get { return textColor; } set { textColor = value; } }

        private Boolean fitToContent;
        public Boolean FitToContent { get { return fitToContent; } set { fitToContent = value; } }

        /// <summary>
        /// Adjust the sequence (default: 0)
        /// </summary>
        private int batesOffset;
        public int BatesOffset { get { return batesOffset; } set { batesOffset = value; } }

        /// <summary>
        /// Bates Key
        /// </summary>
        private string batesKey;
        public string BatesKey { get { return batesKey; } set { batesKey = value; } }

        /// <summary>
        /// PageRange (-) (Start-End).
        /// </summary>
        private string pageRange;
        public string PageRange { get { return pageRange; } set { pageRange = value; } }

        /// <summary>
        /// Each value after the first is appended with a leading comma and space. The positions are
        /// fixed, so adding, removing or reordering an Append moves every later value into a
        /// different slot. With the defaults the string begins "", "", "", "", "", "", 72, 36, 72,
        /// 36, "Arial", 8, False, False, False, "#000000", False, 0, "", "-".
        /// </summary>
        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            // Text values are wrapped in double quotes, with '|' and '"' escaped as "||" and "|\""
            // the way the script parser reads them back.
            options.Append("\"" + Escape(this.HeaderTextTopLeft) + "\"");
            options.Append(", \"" + Escape(this.HeaderTextTopCenter) + "\"");
            options.Append(", \"" + Escape(this.HeaderTextTopRight) + "\"");

            options.Append(", \"" + Escape(this.FooterTextBottomLeft) + "\"");
            options.Append(", \"" + Escape(this.FooterTextBottomCenter) + "\"");
            options.Append(", \"" + Escape(this.FooterTextBottomRight) + "\"");

            // Floats are turned into text with the invariant culture, so a margin of 72.5 always
            // prints as "72.5" whatever the current culture.
            options.Append(", " + this.MarginLeft.ToString(CultureInfo.InvariantCulture));
            options.Append(", " + this.MarginTop.ToString(CultureInfo.InvariantCulture));
            options.Append(", " + this.MarginRight.ToString(CultureInfo.InvariantCulture));
            options.Append(", " + this.MarginBottom.ToString(CultureInfo.InvariantCulture));

            options.Append(", \"" + Escape(this.Font) + "\"");
            options.Append(", " + this.FontSize.ToString(CultureInfo.InvariantCulture));
            // The bools are concatenated into the string, so they print as True or False with a
            // capital first letter.
            options.Append(", " + this.Bold);
            options.Append(", " + this.Italic);
            options.Append(", " + this.Underline);
            options.Append(", \"" + Escape(this.TextColor) + "\"");

            options.Append(", " + this.FitToContent);

            // The offset is an int and is not quoted, so it prints as bare digits, such as 0 or
            // 12.
            options.Append(", " + this.BatesOffset);
            options.Append(", \"" + Escape(this.BatesKey) + "\"");

            options.Append(", \"" + Escape(this.PageRange) + "\"");

            parameterSettings = options.ToString();

            return parameterSettings;
        }

        /// <summary>
        /// Returns null for null input, and concatenating null between the quotes gives "", the
        /// same as an empty slot. The pipe must be doubled before the quotes are replaced, or the
        /// pipe that each quote escape adds would be doubled too. For example, a"b|c becomes a"b||c
        /// and then a|"b||c; the reverse order would give a||"b||c.
        /// </summary>
        private static string Escape(string pText)
        {
            return pText == null ? null : pText.Replace("|", "||").Replace("\"", "|\"");
        }
    }
}
