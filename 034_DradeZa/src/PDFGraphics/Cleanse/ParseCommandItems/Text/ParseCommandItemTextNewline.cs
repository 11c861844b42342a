/*
 * Represents a line move written as a Td operator, with its x and y offsets and copies of the CTM
 * and text matrix from when it was created. Items from the parsed stream have New false, and items
 * built from offsets alone have New true. Only items with New true are written and applied by the
 * edit text item.
 */
using System;

using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// This class represents an item in a PDF parse.
    /// </summary>
    internal class ParseCommandItemTextNewline : ParseCommandItem
    {
        private const int CMD_NEXT_LINE = ('T' << 8) | '*';

        private const int CMD_MOVE_TEXT = ('T' << 8) | 'd';

        private BBMatrix m_oCtm;

        private BBMatrix m_oTm;

        private float m_fXOffset;

        private float m_fYOffset;

        private bool m_bNew;

        public ParseCommandItemTextNewline(int pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData, float pXOffset, float pYOffset,
            BBMatrix pCtm, BBMatrix pTm)
            : base(pCmd, pIndexTop, pCount, pData)
        {
            m_oCtm = pCtm.Clone();

            m_oTm = pTm.Clone();

            m_fXOffset = pXOffset;
            m_fYOffset = pYOffset;

            // A T* has no operands, so two are created and filled from the offsets, which lets it
            // be written as "x y Td".
            if(m_oParams == null)
            {
                m_oParams = new PDFBlockStream[2];

                this.XOffset = m_fXOffset;
                this.YOffset = m_fYOffset;
            }

            //A T* new line is kept as a Td command.
            if(m_iCmd == CMD_NEXT_LINE)
            {
                m_iCmd = CMD_MOVE_TEXT;
            }

            m_bNew = false;
        }

        public ParseCommandItemTextNewline(float pXOffset, float pYOffset, BBMatrix pCtm, BBMatrix pTm)
            : base(CMD_MOVE_TEXT)
        {
            m_oCtm = pCtm.Clone();

            m_oTm = pTm.Clone();

            m_oParams = new PDFBlockStream[2];

            this.XOffset = pXOffset;
            this.YOffset = pYOffset;

            m_bNew = true;
        }

        public bool New
        {
            get { return m_bNew; }
        }

        public float XOffset
        {
            get { return m_fXOffset; }
            // Setting an offset also rewrites its operand, so the written Td always matches the
            // stored value.
            set
            {
                m_fXOffset = value;
                m_oParams[0] = new PDFBlockStream(new PDFNumberFloat(m_fXOffset).ToPDFString());
            }
        }

        public float YOffset
        {
            get { return m_fYOffset; }
            set
            {
                m_fYOffset = value;
                m_oParams[1] = new PDFBlockStream(new PDFNumberFloat(m_fYOffset).ToPDFString());
            }
        }

        /// <summary>
        /// True when the vertical move is within 0.05 of zero: a YOffset of 0.03 counts as the same
        /// line, and 0.1 does not.
        /// </summary>
        public bool ContinuesCurrentLine
        {
            get
            {
                return BBMath.Equals(this.YOffset, 0.0f, .05);
            }
        }

        /// <summary>
        /// Returns a new matrix: the CTM copy with the text matrix prepended, leaving both copies
        /// unchanged.
        /// </summary>
        public BBMatrix GenerateTextMatrix()
        {
            BBMatrix oTextMatrix = m_oCtm.Clone();
            oTextMatrix.MultiplyPrepend(m_oTm);

            return oTextMatrix;
        }
    }
}
