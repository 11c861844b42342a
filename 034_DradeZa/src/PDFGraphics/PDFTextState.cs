/*
 * Tracks the text state of a content stream: the spacing, scale, leading, font size, render mode,
 * rise and font, plus the text matrix TM and the text line matrix TLM. BeginText and EndText
 * adjust a nesting counter that InText reads, and both reset the matrices and release the working
 * clip path. TextMatrix sets both matrices, TextNewLine moves the line matrix and restarts TM from
 * it, and TextTranslate moves only TM. Clone copies the values and matrices so a state can be
 * saved.
 */
using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics
{
    public class PDFTextState
    {
        internal PDFFont PDFFont;

        #region Member Variables

        internal float CharSpace;
        internal float WordSpace;
        internal float Scale;
        internal float Leading;
        internal float FontSize;
        internal int Render;
        internal float Rise;

        internal BBMatrix TM;
        internal BBMatrix TLM;

        internal DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath WorkingClipPath;
        /// <summary>
        /// Depth of BeginText calls not yet matched by EndText.
        /// </summary>
        private int m_iBTCount;

        #endregion

        #region Constructors
        public PDFTextState()
        {
            PDFFont = null;
            Initialize();
        }


        /// <summary>
        /// The font reference is shared, while the matrices are cloned so the copies move
        /// independently. WorkingClipPath is not copied, so a clone starts without one.
        /// </summary>
        private PDFTextState(PDFTextState pCloneSource)
        {
            PDFFont = pCloneSource.PDFFont;
            CharSpace = pCloneSource.CharSpace;
            WordSpace = pCloneSource.WordSpace;
            Scale = pCloneSource.Scale;
            Leading = pCloneSource.Leading;
            FontSize = pCloneSource.FontSize;
            Render = pCloneSource.Render;
            Rise = pCloneSource.Rise;

            m_iBTCount = pCloneSource.m_iBTCount;

            if (pCloneSource.TM != (BBMatrix)null)
            {
                TM = pCloneSource.TM.Clone();
            }
            else
            {
                TM = BBMatrix.Identity;
            }

            if (pCloneSource.TLM != (BBMatrix)null)
            {
                TLM = pCloneSource.TLM.Clone();
            }
            else
            {
                TLM = BBMatrix.Identity;
            }
        }

        /// <summary>
        /// Resets the parameters to their defaults but leaves PDFFont and WorkingClipPath as they
        /// are.
        /// </summary>
        public void Initialize()
        {
            CharSpace = 0;
            WordSpace = 0;
            Scale = 1;
            Leading = 0;
            FontSize = 12;
            Render = 0;
            Rise = 0;

            m_iBTCount = 0;

            TM = BBMatrix.Identity;
            TLM = BBMatrix.Identity;
        }
        #endregion

        #region Properties
        public bool InText
        {
            get { return m_iBTCount > 0; }
        }
        #endregion

        #region Methods
        public void BeginText()
        {
            TM = BBMatrix.Identity;
            TLM = BBMatrix.Identity;

            ReleaseClipPath();

            m_iBTCount++;
        }

        /// <summary>
        /// The matrices and clip path are reset only when the outermost block ends, that is, when
        /// the count reaches zero.
        /// </summary>
        public void EndText()
        {
            m_iBTCount--;

            if (m_iBTCount == 0)
            {
                ReleaseClipPath();

                TM = BBMatrix.Identity;
                TLM = BBMatrix.Identity;
            }
        }

        public void TextMatrix(BBMatrix pMatrix)
        {
            TLM = pMatrix.Clone();
            TM = TLM.Clone();
        }

        /// <summary>
        /// TM is rebuilt from the moved line matrix, so offsets applied by TextTranslate on the
        /// previous line are dropped.
        /// </summary>
        public void TextNewLine(float tx, float ty)
        {
            TLM.Translate(tx, ty);
            TM = TLM.Clone();
        }

        public void TextTranslate(float tx, float ty)
        {
            TM.Translate(tx, ty);
        }


        /// <summary>
        /// Releases the clip path and the font reference.
        /// </summary>
        public void Dispose()
        {
            ReleaseClipPath();
            PDFFont = null;
        }

        /// <summary>
        /// Setting the field to null after disposing keeps a second call from disposing the same
        /// path twice.
        /// </summary>
        private void ReleaseClipPath()
        {
            if (WorkingClipPath != null)
            {
                WorkingClipPath.Dispose();
            }
            WorkingClipPath = null;
        }

        public PDFTextState Clone()
        {
            return new PDFTextState(this);
        }
        #endregion
    }
}
