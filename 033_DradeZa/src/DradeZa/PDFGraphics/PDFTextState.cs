/*
 * Holds the PDF text state parameters and the two text matrices while page content is read.
 * BeginText and EndText are counted in m_iTextDepth rather than tracked as a flag. Each BeginText
 * resets both matrices to identity and drops the current path, and only the EndText that brings
 * the depth back to zero releases the matrices and the path. TextMatrix sets both matrices,
 * TextNewLine moves the line matrix and restarts the text matrix from it, and TextTranslate moves
 * only the text matrix. Clone copies the matrices and shares the font.
 */
using System.Linq;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Text state for one graphics state. Clone gives each saved state its own matrices.
    /// </summary>
    public class PDFTextState
    {
        //The resolved font.
        internal PDFFont m_oFont;

        /// <summary>
        /// Extra spacing applied between characters.
        /// </summary>
        internal float m_fCharSpacing;
        //In unscaled text space units
        internal float m_fWordSpacing;

        //As a factor
        internal float m_fHorizScale; 

        /// <summary>
        /// Leading, the line spacing used when moving to the next line.
        /// </summary>
        internal float m_fLead;
        
        //In unscaled text space units
        internal float m_fFontSize;
        
        /// <summary>
        /// Text rendering mode; 0 is the default set by Initialize.
        /// </summary>
        internal int m_iRender;
        /// <summary>
        /// Vertical rise of the baseline.
        /// </summary>
        internal float m_fRise;

        /// <summary>
        /// Text line matrix (start of the current line) and text matrix (current glyph position).
        /// Both are null after the outermost EndText until the next BeginText or TextMatrix.
        /// </summary>
        internal Matrix m_oTLM;
        internal Matrix m_oTM;

        /// <summary>
        /// Path collected for the current text object; released by BeginText, by the outermost
        /// EndText and by Dispose, and never copied by Clone.
        /// </summary>
        internal IPDFGraphicsPath m_oPath;

        int m_iTextDepth;//Some files dance the line between revealing and clipping. To save on resources, we waw the depth so we don't keep re-starting the text.

        /// <summary>
        /// Starts with no font and the default parameters from Initialize.
        /// </summary>
        public PDFTextState()
        {
            m_oFont = null;
            Initialize();
        }

        /// <summary>
        /// The font reference is shared, while the matrices are cloned so a later change to one
        /// state leaves the other alone. The path is not copied, so the clone starts with none.
        /// </summary>
        private PDFTextState(PDFTextState pCloneSource)
        {
            m_oFont = pCloneSource.m_oFont;

            m_fCharSpacing = pCloneSource.m_fCharSpacing;
            m_fWordSpacing = pCloneSource.m_fWordSpacing;
            m_fHorizScale = pCloneSource.m_fHorizScale;
            m_fLead = pCloneSource.m_fLead;
            m_fFontSize = pCloneSource.m_fFontSize;
            m_iRender = pCloneSource.m_iRender;
            m_fRise = pCloneSource.m_fRise;

            m_iTextDepth = pCloneSource.m_iTextDepth;

            if (pCloneSource.m_oTLM != null)
                m_oTLM = pCloneSource.m_oTLM.Clone();
            else
                m_oTLM = null;

            if (pCloneSource.m_oTM != null)
                m_oTM = pCloneSource.m_oTM.Clone();
            else
                m_oTM = null;
        }

        /// <summary>
        /// Defaults: no spacing, 100% horizontal scale (factor 1), a 12-unit font size, render mode
        /// 0, no rise and depth 0, with fresh identity matrices.
        /// </summary>
        public void Initialize()
        {
            //Text state parameters
            m_fCharSpacing = 0f;
            m_fWordSpacing = 0f;
            m_fHorizScale = 1f;
            m_fLead = 0f;
            m_fFontSize = 12f;
            m_iRender = 0;
            m_fRise = 0.0f;

            m_iTextDepth = 0;

            //Text Objects (Matrices)
            m_oTLM = new Matrix();
            m_oTM = new Matrix();
        }

        public bool InText
        {
            get
            {
                return m_iTextDepth > 0;
            }
        }

        /// <summary>
        /// Every call raises the depth, even when a text object is already open, and starts both
        /// matrices again at identity.
        /// </summary>
        public void BeginText()
        {
            if (m_oTLM != null)
                m_oTLM.Dispose();
            if (m_oTM != null)
                m_oTM.Dispose();

            m_oTLM = new Matrix(1, 0, 0, 1, 0, 0);
            m_oTM = new Matrix(1, 0, 0, 1, 0, 0);

            if (m_oPath != null)
                m_oPath.Dispose();
            m_oPath = null;
            ++m_iTextDepth;
        }

        /// <summary>
        /// Only the call that brings the depth to zero disposes the matrices and the path and sets
        /// them to null, so nested objects keep their state.
        /// </summary>
        public void EndText()
        {
            --m_iTextDepth;
            if (m_iTextDepth == 0)
            {
                if (m_oTLM != null)
                    m_oTLM.Dispose();
                if (m_oTM != null)
                    m_oTM.Dispose();
                if (m_oPath != null)
                {
                    m_oPath.Dispose();
                }

                m_oPath = null;
                m_oTLM = null;
                m_oTM = null;
            }
        }

        public void TextMatrix(Matrix pMatrix)
        {
            // The argument is cloned, so the caller keeps ownership of pMatrix. The text matrix
            // then gets its own copy of the new line matrix.
            Matrix oMatrix = pMatrix.Clone();
            if (m_oTLM != null)
                m_oTLM.Dispose();
            if (m_oTM != null)
                m_oTM.Dispose();

            m_oTLM = oMatrix;
            m_oTM = m_oTLM.Clone();
        }

        public void TextNewLine(float tx, float ty)
        {
            // Prepending applies the offset in the line matrix's own space (new = T(tx, ty) ×
            // TLM), so the move follows any scaling or rotation. The text matrix is then reset to
            // the new line start.
            m_oTLM.Translate(tx, ty, MatrixOrder.Prepend);
            if (m_oTM != null)
                m_oTM.Dispose();

            m_oTM = m_oTLM.Clone();
        }

        public void TextTranslate(float tx, float ty)
        {
            // Moves only the current glyph position, so the start of the line is unchanged for the
            // next new-line move.
            m_oTM.Translate(tx, ty, MatrixOrder.Prepend);
        }

        public void Dispose()
        {
            // Releases the matrices and the path. The matrix references are not set to null.
            if (m_oTLM != null)
                m_oTLM.Dispose();
            if (m_oTM != null)
                m_oTM.Dispose();
            if (m_oPath != null)
                m_oPath.Dispose();
            m_oPath = null;

            m_oFont = null;
        }

        public PDFTextState Clone()
        {
            return new PDFTextState(this);
        }
    }
}
