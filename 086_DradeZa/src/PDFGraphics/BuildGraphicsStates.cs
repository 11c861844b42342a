using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Command wrapper creator, for BDF, this is not an exhuastive set of the possible commands in 
    /// the PDF spec, but instead only the GS commands that need to be safely serialized on one another
    /// </summary>
    class BuildGraphicsStates
    {
        // toggle to tell future GS commands to clone, or tells the end command how much to 'pop'
        private GSCloneEnum m_eGSClone;
        // working list from the bdf / redact pass.
        private List<GCommand> m_oCommandList;
        // the next command we'll write. It's slightly deferred as the end command to this is what actually writes, but is only 
        // written if there is GS cloning attempted / GS Commands occur.
        private GCommand m_oGCmdGS;

        // color space storage (push out when pushing) these are set externally, but can be set internally by
        private AColorSpace m_oCurrentStrokeColorSpace;
        private AColorSpace m_oCurrentFillColorSpace;

        // line width state
        private float m_fLineWidth;
        private float m_fMiterLimit;
        private int m_iLineCap;
        private int m_iLineJoin;
        private bool m_bDashPattern;

        #region GCommand Support items (basically GS commands that aren't mentioned in http://partners.adobe.com/public/developer/en/ps/sdk/5002.PDF_Reference.pdf)
        /// <summary>
        /// Slightly hackish way to get around needing to move the state object around.
        /// if we'll just grab the CommandList, she should be fine for future pushes
        /// CommandList is a reference object. 
        /// </summary>
        public GCommand PushCommand 
        {
            get
            {
                return m_oGCmdGS;
            }
            set
            {
                // if we've already used this element and pushed it to the command list, clone the change
                if (PushCommandIndex != -1)
                {
                    m_oCommandList[PushCommandIndex] = value;
                }
                m_oGCmdGS = value;
            }
        }
        /// <summary>
        /// Required for keeping our push status in sync if its changed ... 
        /// </summary>
        public int PushCommandIndex { get; private set; }
        #endregion

        /// <summary>
        /// Sets it all to None, or default
        /// </summary>
        public BuildGraphicsStates(List<GCommand> pCommandList, AColorSpace pStrokeColorSpace, AColorSpace pFillColorSpace)
        {
            m_eGSClone = GSCloneEnum.None;
            m_oCommandList = pCommandList; // NOTE: this is a reference
            m_oCurrentFillColorSpace = pFillColorSpace;
            m_oCurrentStrokeColorSpace = pStrokeColorSpace;

            m_fLineWidth = -1;
            m_fMiterLimit = 10;
            m_iLineCap = 0;
            m_iLineJoin = 0;
            m_bDashPattern = false;
            m_oGCmdGS = new GCommand(GCommandEnum.PushGS, GSCloneEnum.None); // defaults to a GS delete, and will be overridden
            PushCommandIndex = -1;
        }

        /// <summary>
        /// Copies all the important values
        /// </summary>
        /// <returns></returns>
        public BuildGraphicsStates Clone()
        {
            BuildGraphicsStates oClone = new BuildGraphicsStates(m_oCommandList, m_oCurrentStrokeColorSpace, m_oCurrentFillColorSpace);
            oClone.m_fLineWidth = m_fLineWidth;
            oClone.m_fMiterLimit = m_fMiterLimit;
            oClone.m_iLineCap = m_iLineCap;
            oClone.m_iLineJoin = m_iLineJoin;
            oClone.m_bDashPattern = m_bDashPattern;
            if (m_oCommandList != null)
            {
                m_oCommandList.Add(oClone.m_oGCmdGS);
                oClone.PushCommandIndex = m_oCommandList.Count - 1;
            }
            return oClone;
        }

        /// <summary>
        /// Basically only used in place of Clone when Cloning and implicit assumptions can be made
        /// about cloning downstream objects ... 
        /// 
        /// By default, we should have already gone through quite a bit of the PDF stream, and unless otherwise specified,
        /// GSave commands implicitly imply color, width, etc.
        /// </summary>
        public GSCloneEnum GSCloneType
        {
            get
            {
                return m_eGSClone;
            }
            set
            {
                switch (value)
                {
                    case GSCloneEnum.Value:
                        switch (m_eGSClone)
                        {
                            case GSCloneEnum.None:
                                m_eGSClone = GSCloneEnum.Value;
                                break;
                            case GSCloneEnum.Value:
                                break;
                            case GSCloneEnum.Matrix:
                                m_eGSClone = GSCloneEnum.MatrixValue;
                                break;
                            case GSCloneEnum.MatrixValue:
                                break;
                            case GSCloneEnum.MatrixwText:
                                m_eGSClone = GSCloneEnum.FullwText; // this is used in text that is under a matrix
                                break;
                        }
                        break;

                    case GSCloneEnum.Matrix:
                        switch (m_eGSClone)
                        {
                            case GSCloneEnum.None:
                                m_eGSClone = GSCloneEnum.Matrix;
                                break;
                            case GSCloneEnum.Value:
                                m_eGSClone = GSCloneEnum.MatrixValue;
                                break;
                        }
                        break;

                    case GSCloneEnum.MatrixValue:
                        switch (m_eGSClone)
                        {
                            case GSCloneEnum.None:
                            case GSCloneEnum.Matrix:
                            case GSCloneEnum.Value:
                                m_eGSClone = GSCloneEnum.MatrixValue;
                                break;
                            case GSCloneEnum.MatrixwText:
                                m_eGSClone = GSCloneEnum.FullwText;
                                break;
                        }
                        break;
                    case GSCloneEnum.MatrixwText:
                        switch (m_eGSClone)
                        {
                            case GSCloneEnum.None:
                            case GSCloneEnum.Matrix:
                                m_eGSClone = GSCloneEnum.MatrixwText;
                                break;
                            case GSCloneEnum.Value:
                            case GSCloneEnum.MatrixValue:
                                m_eGSClone = GSCloneEnum.FullwText;
                                break;
                            case GSCloneEnum.MatrixwText:
                                m_eGSClone = GSCloneEnum.MatrixwText;
                                break;
                            case GSCloneEnum.Full:
                            case GSCloneEnum.FullwText:
                                m_eGSClone = GSCloneEnum.FullwText;
                                break;
                        }
                        break;

                    case GSCloneEnum.Full:
                        switch (m_eGSClone)
                        {
                            case GSCloneEnum.None:
                            case GSCloneEnum.Matrix:
                            case GSCloneEnum.Value:
                            case GSCloneEnum.MatrixValue:
                                m_eGSClone = GSCloneEnum.Full;
                                break;
                            case GSCloneEnum.MatrixwText:
                                m_eGSClone = GSCloneEnum.FullwText;
                                break;
                        }
                        break;
                    case GSCloneEnum.FullwText:
                        m_eGSClone = GSCloneEnum.FullwText;
                        break;
                }
            }
        }
        /// <summary>
        /// Issue the 'end' command, which pops the items above us up to our GSave
        /// </summary>
        internal bool PreparePOP(bool pInsideText)
        {
            if (pInsideText)
            {
                m_eGSClone = GSCloneEnum.FullwText; // don't let it be able to remove the matrix if inside text
            }
            m_oGCmdGS.CommandData[0] = m_eGSClone; // 'type' for our push command
            switch (m_eGSClone)
            {
                // NOP, state is clean, dump the command
                case GSCloneEnum.None:
                    m_oGCmdGS.Drop();
                    return true;

                // treat value changes as full cloned ... 
                case GSCloneEnum.Value:
                case GSCloneEnum.MatrixValue:
                    m_oGCmdGS.CommandData[0] = GSCloneEnum.Full;
                    break;

                // keep the type as is, just emit the restore
                case GSCloneEnum.Matrix:
                case GSCloneEnum.Full:
                    break;

                // keep it just as is
                case GSCloneEnum.MatrixwText:
                case GSCloneEnum.FullwText:
                    if (m_oCommandList != null)
                    {
                        m_oCommandList.Add(new GCommand(GCommandEnum.EndText)); // close our text we're inside of 
                        m_oCommandList.Add(new GCommand(GCommandEnum.PopGS)); // and restore our GSave state we cloned
                    }
                    return false; // don't emit cloned anything

                default:
                    return false; // don't emit cloned anything
            }
            if (m_oCommandList != null)
            {
                m_oCommandList.Add(new GCommand(GCommandEnum.PopGS));
            }
            return false;
        }

        internal bool PreparePOPDrop(bool pInsideText, bool pAllowValue)
        {
            switch (m_eGSClone)
            {
                case GSCloneEnum.Matrix:
                    m_oGCmdGS.Drop();
                    return true;

                case GSCloneEnum.Value:
                case GSCloneEnum.MatrixValue:
                    if (pAllowValue)
                    {
                        m_oGCmdGS.Drop();
                        return true;
                    }
                    break;
            }
            PreparePOP(pInsideText);
            return false;
        }


        #region Color Space switcheroo
        // ALWAYS build a new stroke command, regardless.
        public AColorSpace CurrentStrokeColorSpace
        {
            get
            {
                return m_oCurrentStrokeColorSpace;
            }
            set
            {
                GSCloneType = GSCloneEnum.Value; // this is such a cheap command there's no point in checking if its changed ... 
                // for pattern color spaces, pass the color values too
                if (value is CSPattern)
                {
                    (value as CSPattern).SetPatternColors(m_oCurrentFillColorSpace, m_oCurrentStrokeColorSpace);
                }
                m_oCurrentStrokeColorSpace = value;
            }
        }
        // ALWAYS build a new fill command, regardless.
        public AColorSpace CurrentFillColorSpace
        {
            get
            {
                return m_oCurrentFillColorSpace;
            }
            set
            {
                GSCloneType = GSCloneEnum.Value; // this is such a cheap command there's no point in checking if its changed ... 
                // for pattern color spaces, pass the color values too
                if (value is CSPattern)
                {
                    (value as CSPattern).SetPatternColors(m_oCurrentFillColorSpace, m_oCurrentStrokeColorSpace);
                }
                m_oCurrentFillColorSpace = value;
            }
        }
        /// <summary>
        /// Get the current pattern that should be painted
        /// </summary>
        public APattern CurrentFillPattern
        {
            get
            {
                if (!(m_oCurrentFillColorSpace is CSPattern))
                {
                    return null;
                }
                return (m_oCurrentFillColorSpace as CSPattern).Pattern;
            }
        }
        #endregion

        #region Stroke Info (width, joins, caps, miter limits, dash patterns)
        public float LineWidth
        {
            get
            {
                // treat negative widths as positive for the sake of clients
                return Math.Abs(m_fLineWidth);
            }
        }
        /// <summary>
        /// Set the width of the stroke. Other code will need to handle this information directly rather than 
        /// depending on the GSCloning mechanism.
        /// </summary>
        /// <param name="pLineWidth"></param>
        public void SetLineWidth(float pLineWidth)
        {
            if (m_fLineWidth != pLineWidth)
            {
                GSCloneType = GSCloneEnum.Value; // push full if our line widths have changed
                m_fLineWidth = pLineWidth;
                if (m_oCommandList != null)
                {
                    m_oCommandList.Add(new GCommand(GCommandEnum.LineWidth, m_fLineWidth));
                }
            }
        }
        /// <summary>
        /// We're using the state arrangement, but don't actually want to record a command
        /// </summary>
        /// <param name="pLineWidth"></param>
        public void SetLineWidthNoAdd(float pLineWidth)
        {
            if (m_fLineWidth != pLineWidth)
            {
                GSCloneType = GSCloneEnum.Value; // push full if our line widths have changed
                m_fLineWidth = pLineWidth;
            }
        }

        internal void SetLineCap(int pLineCap)
        {
            if (m_iLineCap != pLineCap)
            {
                GSCloneType = GSCloneEnum.Value; // push full if our line widths have changed
                m_iLineCap = pLineCap;
                if (m_oCommandList != null)
                {
                    m_oCommandList.Add(new GCommand(GCommandEnum.LineCap, m_iLineCap));
                }
            }
        }

        internal void SetLineCapNoAdd(int pLineCap)
        {
            if (m_iLineCap != pLineCap)
            {
                GSCloneType = GSCloneEnum.Value;
                m_iLineCap = pLineCap;
            }
        }

        internal void SetLineJoin(int pLineJoin)
        {
            if (m_iLineJoin != pLineJoin)
            {
                GSCloneType = GSCloneEnum.Value; // push full if our line widths have changed
                m_iLineJoin = pLineJoin;
                if (m_oCommandList != null)
                {
                    m_oCommandList.Add(new GCommand(GCommandEnum.LineJoin, m_iLineJoin));
                }
            }
        }

        internal void SetMiterLimit(float pMiterLimit)
        {
            if (m_fMiterLimit != pMiterLimit)
            {
                GSCloneType = GSCloneEnum.Value; // push full if our line widths have changed
                m_fMiterLimit = pMiterLimit;
                if (m_oCommandList != null)
                {
                    m_oCommandList.Add(new GCommand(GCommandEnum.MiterLimit, m_fMiterLimit));
                }
            }
        }

        internal void SetMiterLimitNoAdd(float pMiterLimit)
        {
            if (m_fMiterLimit != pMiterLimit)
            {
                GSCloneType = GSCloneEnum.Value;
                m_fMiterLimit = pMiterLimit;
            }
        }

        // no access without outputting a stroke command
        internal bool DashPattern
        {
            get
            {
                return m_bDashPattern;				
            }
            set
            {
                m_bDashPattern = value;
            }
        }
        #endregion Stroke Info (width, joins, caps, miter limits, dash patterns)

    }
}
