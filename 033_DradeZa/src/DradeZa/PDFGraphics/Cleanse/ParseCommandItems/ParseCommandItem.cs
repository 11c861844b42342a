/*
 * Represents one content-stream operator with its operands and any sub-commands that must be
 * written before it. The operator is an int that packs its ASCII characters, one per byte with the
 * first character highest. WriteData emits the sub-commands, then the space-separated operands,
 * then the operator bytes and a carriage return. A droppable item writes nothing at all, not even
 * its sub-commands. GetRect and IsBorderedRect inspect the sub-commands to recognise fills of an
 * re path.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;
using System.Drawing;
using DradeZa.PDFExecution.PDFExecutionObjects;
using DradeZa.PDFExecution;
using DradeZa.XML;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    //****************************************************************************
    // Class:       ParseCommandItem
    //
    /// <summary>
    ///  A command, the base of color command item which is just command item.
    /// </summary>
    //
    //****************************************************************************
    internal class ParseCommandItem
    {
        #region Protected Members

        /// <summary>
        /// When true, WriteData skips this item and its sub-commands, and ToString prefixes it with
        /// "-".
        /// </summary>
        protected bool m_bDroppable;
        /// <summary>
        /// Operator characters packed high byte first. For example, 102 is 'f' alone, and 29285 is
        /// 'r' in the second byte followed by 'e' in the low byte.
        /// </summary>
        protected int m_iCmd;
        protected PDFBlock[] m_oParams;
        /// <summary>
        /// Null until AddSubCmd or AddSubCmdList sets it, so readers must check for null.
        /// </summary>
        protected List<ParseCommandItem> m_oSubCmds;

        #endregion

        #region Constructors


        /// <summary>
        ///  Constructor
        /// </summary>
        public ParseCommandItem(int pCmd)
        {
            m_iCmd = pCmd;
            m_oParams = null;
            m_oSubCmds = null;
        }

        /// <summary>
        ///  Constructor
        /// </summary>
        public ParseCommandItem(int pCmd, params string[] pData)
        {
            // Null or empty data leaves the operands null, so Count reports 0.
            m_iCmd = pCmd;
            if ((pData != null) && (pData.Length > 0))
            {
                m_oParams = new PDFBlock[pData.Length];
                for (int i = 0; i < pData.Length; i++)
                {
                    m_oParams[i] = new PDFBlock(pData[i]);
                }
            }
            else
                m_oParams = null;

            m_oSubCmds = null;
        }

        /// <summary>
        ///  Constructor
        /// </summary>
        public ParseCommandItem(int pCmd, params PDFObject[] pData)
        {
            m_iCmd = pCmd;
            if ((pData != null) && (pData.Length > 0))
            {
                m_oParams = new PDFBlock[pData.Length];
                for (int i = 0; i < pData.Length; i++)
                {
                    // Each operand is stored as its PDF string form.
                    m_oParams[i] = new PDFBlock(pData[i].ToPDFString());
                }
            }
            else
                m_oParams = null;

            m_oSubCmds = null;
        }

        /// <summary>
        /// Copies, as clones, the pCount blocks that end just before pIndexTop, keeping stack
        /// order. For example, pIndexTop 5 and pCount 3 copy indices 2, 3 and 4 into operands 0, 1
        /// and 2. This needs pIndexTop &gt;= pCount.
        /// </summary>
        public ParseCommandItem(int pCmd, int pIndexTop, int pCount, PDFBlock[] pData)
        {
            m_iCmd = pCmd;
            if (pCount > 0 && pData != null)
            {
                m_oParams = new PDFBlock[pCount];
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
        #endregion

        #region Properties

        public int Command
        {
            get { return m_iCmd; }
        }

        public List<ParseCommandItem> SubCommands
        {
            get { return m_oSubCmds; }
        }

        #endregion

        #region Methods

        public void ChangeCommand(int pNewCommand)
        {
            m_iCmd = pNewCommand;
        }

        /// <summary>
        /// Indexes the operand array directly, so it fails when there are no operands.
        /// </summary>
        internal PDFBlock this[int pIndex]
        {
            get { return m_oParams[pIndex]; }
        }


        /// <summary>
        ///  Returns the number of parameters
        /// </summary>
        internal int Count
        {
            get
            {
                if (m_oParams == null)
                    return 0;
                else
                    return m_oParams.Length;
            }
        }


        public void AddSubCmd(ParseCommandItem pSubCmd)
        {
            if (m_oSubCmds == null)
                m_oSubCmds = new List<ParseCommandItem>();

            m_oSubCmds.Add(pSubCmd);
        }

        /// <summary>
        /// Replaces any existing sub-commands with the caller's list object itself.
        /// </summary>
        public void AddSubCmdList(List<ParseCommandItem> pSubCmdList)
        {
            m_oSubCmds = pSubCmdList;
        }
        #endregion


        #region Virtual Properties and Methods

        public virtual bool Droppable
        {
            get { return m_bDroppable; }
            set { m_bDroppable = value; }
        }


        internal virtual void WriteData(Stream pOutStream)
        {
            if (m_bDroppable)
                return;

            if (m_oSubCmds != null)
                foreach (ParseCommandItem pCmdItem in m_oSubCmds)
                    pCmdItem.WriteData(pOutStream);

            if (m_oParams != null)
            {
                foreach (PDFBlock pBlock in m_oParams)
                {
                    pBlock.Write(pOutStream);
                    pOutStream.WriteByte((byte)' ');
                }
            }

            // Only the three low bytes are written, and zero bytes are skipped, so operators of
            // one to three characters come out without padding.
            byte v1 = (byte)(m_iCmd >> 16);
            byte v2 = (byte)(m_iCmd >> 8);
            byte v3 = (byte)(m_iCmd);

            if (v1 != 0) pOutStream.WriteByte(v1);
            if (v2 != 0) pOutStream.WriteByte(v2);
            if (v3 != 0) pOutStream.WriteByte(v3);
            // A carriage return ends each operator line.
            pOutStream.WriteByte((byte)'\r');
        }


        /// <summary>
        /// Obtain the rectangle that is being replaced by
        /// the command.  Limited to the specification of a rectangle
        /// in the re operator.
        /// </summary>
        /// <returns>rectangle value</returns>
        internal System.Drawing.RectangleF GetRect()
        {
            // Only the first sub-command is checked; its first four operands are read in re order
            // as x, y, width, height.
            if (m_oSubCmds != null && m_oSubCmds[0].Command == 29285) // re
            {
                PDFBlock[] oData = m_oSubCmds[0].m_oParams;
                float fHeight = oData[3].ToFloat();
                float fWidth = oData[2].ToFloat();
                float fY = oData[1].ToFloat();
                float fX = oData[0].ToFloat();

                return new System.Drawing.RectangleF(fX, fY, fWidth, fHeight);
            }

            return System.Drawing.RectangleF.Empty;
        }

        /// <summary>
        /// Obtain whether the command is a fill (f or f*) of a single
        /// re operator.
        /// </summary>
        /// <returns>whether the command is a filled rect</returns>
        internal bool IsBorderedRect()
        {
            // The fill must have exactly one sub-command, and that sub-command must be re.
            if (m_iCmd == 26154 || m_iCmd == 102) // f* or f
            {
                if (m_oSubCmds != null && m_oSubCmds.Count == 1)
                {
                    return m_oSubCmds[0].Command == 29285; // re
                }
            }

            return false;
        }

        /// <summary>
        /// Obtain whether the command is a fill color operator (rg, g or k).
        /// </summary>
        /// <returns>whether the command is a fill color operator</returns>
        internal bool IsFill()
        {
            return (m_iCmd == 29287 || m_iCmd == 103 || m_iCmd == 107);
        }



        /// <summary>
        /// Debug text; unlike WriteData it also prints a fourth, highest operator byte when
        /// present.
        /// </summary>
        public override string ToString()
        {
            StringBuilder oString = new StringBuilder();
            if (m_bDroppable)
                oString.Append("    -");
            else
                oString.Append(" ");

            byte v1 = (byte)(m_iCmd >> 24);
            byte v2 = (byte)(m_iCmd >> 16);
            byte v3 = (byte)(m_iCmd >> 8);
            byte v4 = (byte)(m_iCmd);

            if (v1 > 0)
                oString.Append(((char)v1));
            if (v2 > 0)
                oString.Append(((char)v2));
            if (v3 > 0)
                oString.Append(((char)v3));
            if (v4 > 0)
                oString.Append(((char)v4));

            if (m_oParams != null)
            {
                foreach (PDFBlock oParam in m_oParams)
                {
                    oString.Append(' ');
                    oString.Append(oParam.ToString());
                }
            }

            return oString.ToString();
        }
        #endregion
    }
}
