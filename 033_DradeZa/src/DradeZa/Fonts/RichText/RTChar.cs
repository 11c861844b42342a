/*
 * Represents one character of a TextElement, storing its raw value and whether it begins its run.
 * Char gives the displayed form, turning line breaks into spaces for single-line text and masking
 * all characters for password text, while RawChar keeps the stored value for saving. Width and
 * UnitWidth measure that displayed form with the parent's font.
 */
namespace DradeZa.Fonts.RichText
{
    using Mirilix.Fonts;
    using DradeZa.Fonts.Cache.FontItem;
    using DradeZa.Fonts.RichText.Elements;

    public class RTChar
    {
        private TextElement _objParent;
        private char _chrValue;
        private CharTypeEnu _objCharType;

        /// <summary>
        /// A '\n' is stored as '\r', so after construction line breaks always compare as '\r'; the
        /// internal Char setter does not repeat this.
        /// </summary>
        internal RTChar(TextElement pTextElement, char pChar, CharTypeEnu pCharType)
        {
            this._objParent = pTextElement;
            this._chrValue = pChar;
            if (this._chrValue == '\n')
            {
                this._chrValue = '\r';
            }
            this._objCharType = pCharType;
        }

        public char Char
        {
            get
            {
                // The order matters: in a single-line password field a stored '\r' shows as a
                // space, not '*'.
                if (!this._objParent.RichText.Multiline && (this._chrValue == '\r'))
                {
                    return ' ';
                }
                if (this._objParent.RichText.Password)
                {
                    return '*';
                }
                return this._chrValue;
            }
            internal set
            {
                this._chrValue = value;
            }
        }

        internal char RawChar
        {
            get
            {
                return this._chrValue;
            }
        }

        public CharTypeEnu CharType
        {
            get
            {
                return this._objCharType;
            }
            internal set
            {
                this._objCharType = value;
            }
        }

        public float Width
        {
            get
            {
                float adjustedFontSize = this._objParent.AdjustedFontSize;
                // A UnitWidth of 0.5 at an AdjustedFontSize of 12 gives 6.
                return (this.UnitWidth * adjustedFontSize);
            }
        }

        public float UnitWidth
        {
            get
            {
                AFontItem fontItem = this._objParent.FontItem;
                // A Type0 PDF font is measured through its MatchingFontItem instead.
                if ((fontItem is PDFFontItem) && ((fontItem as PDFFontItem).GetItem().FontType == PDFFont.FontTypeEnu.Type0))
                {
                    fontItem = (fontItem as PDFFontItem).GetItem().MatchingFontItem;
                }
                // Measurement uses the displayed character, so a password field measures '*' for
                // every character.
                int charCode = this.Char;
                if (fontItem.Symbol)
                {
                    charCode = CharCatalog.EncodeSymbolicChar(this.Char);
                }
                return fontItem.Font.GetWidthFromWindows(charCode);
            }
        }

        public TextElement Parent
        {
            get
            {
                return this._objParent;
            }
            internal set
            {
                this._objParent = value;
            }
        }

        public override string ToString()
        {
            return new string(this.Char, 1);
        }

        public enum CharTypeEnu
        {
            BeginSection,
            Normal
        }
    }
}
