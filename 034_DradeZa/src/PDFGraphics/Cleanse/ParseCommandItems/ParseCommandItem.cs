/*
 * Represents one content-stream operator with its operands, optionally owning the path-building
 * operators that come before a paint operator, and writes the group back out as text. Operands are
 * kept as PDFBlockStream values in stream order. Sub-commands are written before the item's own
 * operands and operator, so a fill is emitted after the path it paints. The Droppable flag
 * suppresses an item and everything under it on output. Predicates inspect the operator code and
 * sub-commands to spot single-rectangle fills, degenerate line fills and fill-colour operators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItem
    {
        // Operator codes, packed as the operator's characters
        private const Int32 CMD_RECT = 29285;           // re
        private const Int32 CMD_FILL_EVENODD = 26154;   // f*
        private const Int32 CMD_FILL = 102;             // f
        private const Int32 CMD_MOVETO = 109;           // m
        private const Int32 CMD_LINETO = 108;           // l
        private const Int32 CMD_FILL_RGB = 29287;       // rg
        private const Int32 CMD_FILL_GRAY = 103;        // g
        private const Int32 CMD_FILL_CMYK = 107;        // k

        /// <summary>
        /// When true, WriteData emits nothing for this item, including its sub-commands.
        /// </summary>
        protected bool m_bDroppable;
        protected Int32 m_iCmd;
        protected PDFBlockStream[] m_oParams;
        protected List<ParseCommandItem> m_oSubCmds;

        public ParseCommandItem(Int32 pCmd)
        {
            m_iCmd = pCmd;
            m_oParams = null;
            m_oSubCmds = null;
        }

        public ParseCommandItem(Int32 pCmd, params string[] pData)
        {
            m_iCmd = pCmd;

            // Data parameters must be in order as given in the stream
            if (pData != null && pData.Length > 0)
            {
                m_oParams = new PDFBlockStream[pData.Length];
                for (int i = 0; i < pData.Length; i++)
                {
                    m_oParams[i] = new PDFBlockStream(pData[i]);
                }
            }
            else
            {
                m_oParams = null;
            }

            m_oSubCmds = null;
        }

        public ParseCommandItem(Int32 pCmd, params PDFObject[] pData)
        {
            m_iCmd = pCmd;

            // Data parameters must be in order as given in the stream
            if (pData != null && pData.Length > 0)
            {
                m_oParams = new PDFBlockStream[pData.Length];
                for (int i = 0; i < pData.Length; i++)
                {
                    m_oParams[i] = new PDFBlockStream(pData[i].ToPDFString());
                }
            }
            else
            {
                m_oParams = null;
            }

            m_oSubCmds = null;
        }

        // Copies the last pCount entries below pIndexTop out of pData
        public ParseCommandItem(Int32 pCmd, Int32 pIndexTop, Int32 pCount, PDFBlockStream[] pData)
        {
            // With pIndexTop 5 and pCount 2, i runs 2 then 1, so slot 0 gets a clone of pData[3]
            // and slot 1 a clone of pData[4]; pIndexTop must be at least pCount.
            m_iCmd = pCmd;

            // Data parameters must be in order as given in the stream
            if (pCount > 0 && pData != null)
            {
                m_oParams = new PDFBlockStream[pCount];
                for (int i = pCount; i > 0; i--)
                {
                    m_oParams[pCount - i] = pData[pIndexTop - i].Clone();
                }
            }
            else
            {
                m_oParams = null;
            }

            m_oSubCmds = null;
        }

        public Int32 Command
        {
            get { return m_iCmd; }
        }

        public List<ParseCommandItem> SubCommands
        {
            get { return m_oSubCmds; }
        }

        public void ChangeCommand(Int32 pNewCommand)
        {
            m_iCmd = pNewCommand;
        }

        /// <summary>
        /// No bounds or null check here; use ParameterCount first, which reports 0 when there are
        /// no operands.
        /// </summary>
        internal PDFBlockStream GetParameter(Int32 pIndex)
        {
            return m_oParams[pIndex];
        }

        internal Int32 ParameterCount
        {
            get
            {
                return m_oParams == null ? 0 : m_oParams.Length;
            }
        }

        public void AddSubCmd(ParseCommandItem pSubCmd)
        {
            if (m_oSubCmds == null)
            {
                m_oSubCmds = new List<ParseCommandItem>();
            }

            m_oSubCmds.Add(pSubCmd);
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes to that list show up here;
        /// passing null clears the sub-commands.
        /// </summary>
        public void AddSubCmdList(List<ParseCommandItem> pSubCmdList)
        {
            // Only use this to overwrite the existing list of sub-commands
            m_oSubCmds = pSubCmdList;
        }

        public virtual bool Droppable
        {
            get { return m_bDroppable; }
            set { m_bDroppable = value; }
        }

        /// <summary>
        /// Output order is the sub-commands, then each operand followed by one space, then the
        /// operator bytes and a carriage return. Droppable items return before any of this.
        /// </summary>
        internal virtual void WriteData(Stream pOutStream)
        {
            if (m_bDroppable) return;

            // This function writes to the out stream itself and all its sub-commands
            if (m_oSubCmds != null)
            {
                foreach (ParseCommandItem subCmd in m_oSubCmds)
                {
                    subCmd.WriteData(pOutStream);
                }
            }

            byte a, b, c;
            if (m_oParams != null)
            {
                foreach (PDFBlockStream param in m_oParams)
                {
                    param.ToPDFStream(pOutStream);
                    pOutStream.WriteByte((byte)' ');
                }
            }

            // Picked direct bit extraction over conversion just as an exercise.
            a = (byte)(m_iCmd >> 16);
            b = (byte)(m_iCmd >> 8);
            c = (byte)(m_iCmd);

            // Only the low three bytes are written, highest first, and zero bytes are skipped, so
            // an operator whose code fits in the low byte comes out as that single byte.
            if (a != 0) pOutStream.WriteByte(a);
            if (b != 0) pOutStream.WriteByte(b);
            if (c != 0) pOutStream.WriteByte(c);
            pOutStream.WriteByte((byte)'\r');
        }

        /// <summary>
        /// Reads the first sub-command's four operands as x, y, width and height in stream order.
        /// The sample below gives X 20.1484, Y 696.0303, width 273.5732 and height -695.9428, with
        /// the negative height kept as written. Without a leading rectangle operator it returns
        /// BBRectangleF.Empty.
        /// </summary>
        internal BBRectangleF GetFillRect()
        {
            // looking for this command path
            // 20.1484 696.0303 273.5732 -695.9428 re

            if (m_oSubCmds != null && m_oSubCmds[0].Command == CMD_RECT)
            {
                var f = m_oSubCmds[0].m_oParams;
                var fHeight = f[3].ToFloat();
                var fWidth = f[2].ToFloat();
                var fY = f[1].ToFloat();
                var fX = f[0].ToFloat();
                return new BBRectangleF(fX, fY, fWidth, fHeight);
            }
            return BBRectangleF.Empty;
        }

        /// <summary>
        /// True only for a nonzero or even-odd fill whose path is exactly one rectangle operator; a
        /// fill with more path operators fails the count check.
        /// </summary>
        internal bool IsFillRect()
        {
            if (m_iCmd == CMD_FILL_EVENODD || m_iCmd == CMD_FILL)
            {
                if (m_oSubCmds != null && m_oSubCmds.Count == 1)
                {
                    return m_oSubCmds[0].Command == CMD_RECT;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches a fill whose path is a move and two lines that end back at the start, with the
        /// middle point sharing the start's x or y, which is an axis-aligned segment drawn out and
        /// back. For example, 10 20 m, 10 50 l, 10 20 l passes, while ending at 11 20 fails. All
        /// comparisons use exact float equality.
        /// </summary>
        internal bool IsFillLine()
        {
            if (m_iCmd == CMD_FILL_EVENODD || m_iCmd == CMD_FILL)
            {
                if (m_oSubCmds != null && m_oSubCmds.Count == 3)
                {
                    if (m_oSubCmds[0].Command == CMD_MOVETO &&
                        m_oSubCmds[1].Command == CMD_LINETO &&
                        m_oSubCmds[2].Command == CMD_LINETO)
                    {
                        // move to
                        float fInX = m_oSubCmds[0].m_oParams[0].ToFloat();
                        float fInY = m_oSubCmds[0].m_oParams[1].ToFloat();

                        // line to
                        float fM1X = m_oSubCmds[1].m_oParams[0].ToFloat();
                        float fM1Y = m_oSubCmds[1].m_oParams[1].ToFloat();

                        // line to
                        float fOutX = m_oSubCmds[2].m_oParams[0].ToFloat();
                        float fOutY = m_oSubCmds[2].m_oParams[1].ToFloat();

                        return fInX == fOutX            // path returns to its start x
                            && fInY == fOutY            // path returns to its start y
                            && (fInX == fM1X || fInY == fM1Y); // in and middle perfectly aligned
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True for the three fill-colour operators; any other code returns false.
        /// </summary>
        internal bool IsFillColor()
        {
            switch (m_iCmd)
            {
                case CMD_FILL_RGB:
                case CMD_FILL_GRAY:
                case CMD_FILL_CMYK:
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Produces a debugging line. Dropped items are indented and marked with a dash, then all
        /// four bytes of the code are appended with zero bytes skipped, then each operand after a
        /// space.
        /// </summary>
        public override string ToString()
        {
            StringBuilder oBuilder = new StringBuilder();

            if (m_bDroppable)
                oBuilder.Append("    -");
            else
                oBuilder.Append(" ");

            byte a, b, c, d;
            // Picked direct bit extraction over conversion just as an exercise.
            d = (byte)(m_iCmd >> 24);
            a = (byte)(m_iCmd >> 16);
            b = (byte)(m_iCmd >> 8);
            c = (byte)(m_iCmd);

            if (d > 0) oBuilder.Append((char)d);
            if (a > 0) oBuilder.Append((char)a);
            if (b > 0) oBuilder.Append((char)b);
            if (c > 0) oBuilder.Append((char)c);

            if (m_oParams != null)
            {
                foreach (PDFBlockStream param in m_oParams)
                {
                    oBuilder.Append(' ');
                    oBuilder.Append(param.ToString());
                }
            }

            return oBuilder.ToString();
        }
    }
}
