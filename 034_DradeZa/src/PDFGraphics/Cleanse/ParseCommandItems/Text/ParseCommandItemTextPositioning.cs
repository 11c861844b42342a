/*
 * Represents a text command item that keeps the text state it was parsed with and exposes links to
 * a begin-text item and to the preceding matrix and newline items, which callers set.
 */
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using Mirilix.Fonts;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    internal class ParseCommandItemTextPositioning : ParseCommandItemText
    {
        /// <summary>
        /// The base also gets this state. This copy only backs the TextState property.
        /// </summary>
        private PDFTextState _textState;
        public ParseCommandItemTextPositioning(PDFTextData pTextData, int pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData, PDFTextState pTextState, 
            BBMatrix pCTM, IHitTester pIncludeRegion)
            : base(pTextData, pCmd, pIndexTop, pCount, pData, pTextState, pCTM, pIncludeRegion)
        {
            _textState = pTextState;
        }

        /// <summary>
        /// Set by callers, and null until assigned. The same applies to the two preceding-command
        /// properties.
        /// </summary>
        public ParseCommandItem BeginTextItem
        {
            get;
            set;
        }

        public ParseCommandItemTextMatrix PrecedingMatrixCommand
        {
            get;
            set;
        }

        public ParseCommandItemTextNewline PrecedingNewlineCommand
        {
            get;
            set;
        }

        public PDFTextState TextState
        {
            get { return _textState; }
        }
    }
}
