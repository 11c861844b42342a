/*
 * Holds a page index, a markup id and a list of markup properties, and renders them as a parameter
 * string: the index unquoted, then the id and each property's short code in double quotes. Two
 * static methods translate between MarkupPropertyName values and those short codes, one in each
 * direction. ToParamString uses the forward method for every listed property.
 */
#region Using Directives

using System.Collections.Generic;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class GetMarkupOptions : OperationOptions
    {
        /// <summary>
        /// Gives PropertyNames an empty list, so ToParamString can loop over it before any property
        /// has been added.
        /// </summary>
        public GetMarkupOptions()
            : base()
        {
            this.PropertyNames = new List<MarkupPropertyName>();
        }

        /// <summary>
        /// Starts at 1 and is written as a plain integer with no range check.
        /// </summary>
        private int _PageIndex = 1;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// The id is written between quotes exactly as given, and no format is checked here.
        /// </summary>
        private string _MarkupID;
        public string MarkupId
        {
            get { return _MarkupID; }
            set { _MarkupID = value; }
        }

        /// <summary>
        /// Entries are written in list order, and a duplicate is written once for each occurrence.
        /// The list must stay non-null, because ToParamString loops over it without a check.
        /// </summary>
        private List<MarkupPropertyName> _MarkupProperties;
        public List<MarkupPropertyName> PropertyNames
        {
            get { return _MarkupProperties; }
            set { _MarkupProperties = value; }
        }

        private bool _getExtended = false;
        public bool GetExtended
        {
            get { return _getExtended; }
            set { _getExtended = value; }
        }

        /// <summary>
        /// Page 2, id m7 and the properties Author then Color give 2, "m7", "a", "co". With no
        /// properties, only the first two values appear.
        /// </summary>
        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            // The int is appended first as its decimal text, so the index is always the leading,
            // unquoted parameter.
            bufferWriter.Append(this.PageIndex);
            // A null id concatenates as empty text and still takes its slot as "".
            bufferWriter.Append(@", " + @"""" + MarkupId + @"""");

            foreach (MarkupPropertyName markupPropertyName in PropertyNames)
            {
                // A property with no matching case maps to empty text, so it still adds an empty
                // quoted entry "".
                bufferWriter.Append(@", " + @"""" + MarkupProperty2String(markupPropertyName) + @"""");
            }
            results = bufferWriter.ToString();
            return results;
        }

        /// <summary>
        /// Maps each property to a short lowercase code. All the codes are distinct, and
        /// String2MarkupProperty holds the same pairs in reverse, so every code produced here
        /// converts back to the value it came from. Extended is the one member written as a full
        /// word, extended, and it converts back as well, because Extended is the reverse method's
        /// fallback.
        /// </summary>
        public static string MarkupProperty2String(MarkupPropertyName markupPropertyName)
        {
            string result = string.Empty;
            // Each case sets result and breaks. With no default branch, a value that has no case
            // returns the empty string it started with.
            switch (markupPropertyName)
            {
                case MarkupPropertyName.Type:
                    result = @"t";
                    break;
                case MarkupPropertyName.Page:
                    result = @"p";
                    break;
                case MarkupPropertyName.Author:
                    result = @"a";
                    break;
                case MarkupPropertyName.Subject:
                    result = @"s";
                    break;
                case MarkupPropertyName.Comment:
                    result = @"c";
                    break;
                case MarkupPropertyName.Color:
                    result = @"co";
                    break;
                case MarkupPropertyName.ColorFill:
                    result = @"cf";
                    break;
                case MarkupPropertyName.ColorText:
                    result = @"ct";
                    break;
                case MarkupPropertyName.Opacity:
                    result = @"o";
                    break;
                case MarkupPropertyName.OpacityFill:
                    result = @"of";
                    break;
                case MarkupPropertyName.Rotation:
                    result = @"an";
                    break;
                case MarkupPropertyName.Parent:
                    result = @"pa";
                    break;
                case MarkupPropertyName.Grouped:
                    result = @"g";
                    break;
                case MarkupPropertyName.Status:
                    result = @"sta";
                    break;
                case MarkupPropertyName.Checked:
                    result = @"ch";
                    break;
                case MarkupPropertyName.Locked:
                    result = @"l";
                    break;
                case MarkupPropertyName.DateCreated:
                    result = @"dc";
                    break;
                case MarkupPropertyName.DateModified:
                    result = @"dm";
                    break;
                case MarkupPropertyName.LineWidth:
                    result = @"lw";
                    break;
                case MarkupPropertyName.LineStyle:
                    result = @"ls";
                    break;
                case MarkupPropertyName.X:
                    result = @"x";
                    break;
                case MarkupPropertyName.Y:
                    result = @"y";
                    break;
                case MarkupPropertyName.Width:
                    result = @"w";
                    break;
                case MarkupPropertyName.Height:
                    result = @"h";
                    break;
                case MarkupPropertyName.Space:
                    result = @"sp";
                    break;
                case MarkupPropertyName.Layer:
                    result = @"la";
                    break;
                case MarkupPropertyName.Extended:
                    result = @"extended";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reverses MarkupProperty2String. Extended doubles as the fallback, so null, empty,
        /// unknown codes and the word extended all yield Extended. This means an Extended result
        /// does not tell a caller whether the input was recognised.
        /// </summary>
        public static MarkupPropertyName String2MarkupProperty(string markupPropertyNameString)
        {
            // Checked first, because calling ToLower on a null reference would throw.
            if (string.IsNullOrEmpty(markupPropertyNameString))
            {
                return MarkupPropertyName.Extended;
            }

            // Every case label is lowercase, so lowering the input first lets callers pass codes
            // in any case: CO and co both give Color. ToLower uses the current culture.
            markupPropertyNameString = markupPropertyNameString.ToLower();
            // Preset to Extended, so any string missing from the switch, such as xyz, leaves it
            // unchanged.
            MarkupPropertyName result = MarkupPropertyName.Extended;
            switch (markupPropertyNameString)
            {
                case @"t":
                    result = MarkupPropertyName.Type;
                    break;
                case @"p":
                    result = MarkupPropertyName.Page;
                    break;
                case @"a":
                    result = MarkupPropertyName.Author;
                    break;
                case @"s":
                    result = MarkupPropertyName.Subject;
                    break;
                case @"c":
                    result = MarkupPropertyName.Comment;
                    break;
                case @"co":
                    result = MarkupPropertyName.Color;
                    break;
                case @"cf":
                    result = MarkupPropertyName.ColorFill;
                    break;
                case @"ct":
                    result = MarkupPropertyName.ColorText;
                    break;
                case @"o":
                    result = MarkupPropertyName.Opacity;
                    break;
                case @"of":
                    result = MarkupPropertyName.OpacityFill;
                    break;
                case @"an":
                    result = MarkupPropertyName.Rotation;
                    break;
                case @"pa":
                    result = MarkupPropertyName.Parent;
                    break;
                case @"g":
                    result = MarkupPropertyName.Grouped;
                    break;
                case @"sta":
                    result = MarkupPropertyName.Status;
                    break;
                case @"ch":
                    result = MarkupPropertyName.Checked;
                    break;
                case @"l":
                    result = MarkupPropertyName.Locked;
                    break;
                case @"dc":
                    result = MarkupPropertyName.DateCreated;
                    break;
                case @"dm":
                    result = MarkupPropertyName.DateModified;
                    break;
                case @"lw":
                    result = MarkupPropertyName.LineWidth;
                    break;
                case @"ls":
                    result = MarkupPropertyName.LineStyle;
                    break;
                case @"x":
                    result = MarkupPropertyName.X;
                    break;
                case @"y":
                    result = MarkupPropertyName.Y;
                    break;
                case @"w":
                    result = MarkupPropertyName.Width;
                    break;
                case @"h":
                    result = MarkupPropertyName.Height;
                    break;
                case @"sp":
                    result = MarkupPropertyName.Space;
                    break;
                case @"la":
                    result = MarkupPropertyName.Layer;
                    break;
            }
            return result;
        }


    }
}
