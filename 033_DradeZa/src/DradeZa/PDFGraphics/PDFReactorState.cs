/*
 * Tracks the current PDF graphics and text state for a renderer, with a separate save stack for
 * each. GSave(GSCloneEnum) pushes the current graphics state and continues on a clone. GRestore
 * disposes that clone, pops the saved state, and raises OnTransparencyChange when fill opacity,
 * blend mode, dash or transfer function differ. TextSave and TextRestore do the same for text
 * state, independently of the graphics stack. Each restore needs an earlier matching save, because
 * popping an empty Stack throws InvalidOperationException.
 */
namespace DradeZa.PDFGraphics
{
    internal class PDFReactorState
    {
        public const float DASH_LINE_SCALE_CUTOFF = 0.225f;

        public delegate void TransparencyChangeHandler(PDFGraphicsState pGrapicsState);
        public event TransparencyChangeHandler OnTransparencyChange;
        private System.Collections.Generic.Stack<PDFGraphicsState> m_oStateStack;
        private System.Collections.Generic.Stack<PDFTextState> m_oTextStateStack;
        private PDFGraphicsState m_oGstate;//contains the current graphics state. only one should need to exist at any given time; others should be preserved in the stack to save time creating new objects.
        private PDFTextState m_oTstate;//contains the engine specific text state.
        private float m_fScale;

        public PDFReactorState(float pScale)
        {
            m_fScale = pScale;
            this.m_oStateStack = new System.Collections.Generic.Stack<PDFGraphicsState>();
            this.m_oTextStateStack = new System.Collections.Generic.Stack<PDFTextState>();
            this.m_oGstate = new PDFGraphicsState();
            this.m_oTstate = new PDFTextState();
        }

        /// <summary>
        /// The copy clones both current states but starts with empty stacks, so the copy cannot
        /// restore past the point it was made.
        /// </summary>
        public PDFReactorState(PDFReactorState pCopyFrom)
        {
            m_fScale = pCopyFrom.m_fScale;
            this.m_oStateStack = new System.Collections.Generic.Stack<PDFGraphicsState>();
            this.m_oTextStateStack = new System.Collections.Generic.Stack<PDFTextState>();
            this.m_oGstate = pCopyFrom.m_oGstate.Clone(GSCloneEnum.Full);
            this.m_oTstate = pCopyFrom.m_oTstate.Clone();
        }

        internal PDFReactorState GSave()
        {
            // Unlike the other overload, this pushes nothing and returns an independent copy.
            return new PDFReactorState(this);
        }

        internal void GSave(GSCloneEnum pCloneType)
        {
            PDFGraphicsState newState = m_oGstate.Clone(pCloneType);
            // The original is saved and the clone becomes current, so later edits never reach the
            // saved state.
            m_oStateStack.Push(m_oGstate);
            m_oGstate = newState;
        }

        internal void GRestore()
        {

            int prevAlpha = this.m_oGstate.FillOpacity;
            int prevDash = this.m_oGstate.DashID;
            Mirilix.Utilities.Redline.BlendModeEnum prevBlend = this.m_oGstate.BlendMode;
            byte[] prevTransferFunction = this.m_oGstate.TransferFunction;

            // The state being left is disposed before the saved one replaces it.
            m_oGstate.Dispose();
            m_oGstate = m_oStateStack.Pop();
            if (OnTransparencyChange != null)
            {
                // Transfer functions are compared as array references, so a different array with
                // equal contents still raises the event.
                if (prevAlpha != this.m_oGstate.FillOpacity || prevBlend != this.m_oGstate.BlendMode || prevDash != this.m_oGstate.DashID || prevTransferFunction != this.m_oGstate.TransferFunction)
                {
                    OnTransparencyChange(this.m_oGstate);
                }
            }
        }
        internal void TextSave()
        {
            PDFTextState newTextState = m_oTstate.Clone();
            // The clone is pushed while m_oTstate stays current, so edits after saving leave the
            // saved copy untouched.
            this.m_oTextStateStack.Push(newTextState);
        }
        internal void TextRestore()
        {
            m_oTstate = this.m_oTextStateStack.Pop();
        }

        public PDFGraphicsState CurrentGraphicsState
        { get { return m_oGstate; } }

        public PDFTextState CurrentTextState
        { get { return m_oTstate; } }

        public float Scale
        {
            get
            {
                return m_fScale;
            }
        }


        public void Dispose()
        {
            // Only the current text state is disposed here.
            m_oTstate.Dispose();
        }

        public void DoTransparencyChange()
        {
            if (OnTransparencyChange != null)
            {
                OnTransparencyChange(m_oGstate);
            }
        }
    }
}
