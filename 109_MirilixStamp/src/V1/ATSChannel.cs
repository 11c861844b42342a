/*
 * Declares the abstract target that drawing commands are sent to, with one abstract operation per
 * command for a subclass to implement. The operations cover matrices, colours and pen settings,
 * then path building, painting, clipping, text and images, and finally saving and restoring state.
 * Every operation also receives the CommandState the caller is drawing with, so an implementation
 * can read and update shared drawing state. Two virtual flags let a subclass state how it wants
 * text and images fed to it, and both default to false.
 */
using System.Drawing;

namespace Mirilix.Stamp.V1
{
    public abstract class ATSChannel
    {
        protected internal abstract void SetAPBox(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight);

        /// <summary>
        /// The six-number matrix methods take the coefficients a through f of a 2D affine
        /// transform.
        /// </summary>
        protected internal abstract void SetAPMatrix(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);

        protected internal abstract void SetCM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);

        protected internal abstract void SetTM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);

        /// <summary>
        /// RGB and gray setters come in stroke and fill pairs, so stroking and filling keep
        /// separate colours.
        /// </summary>
        protected internal abstract void SetColorStroke(CommandState pCommandState, double pR, double pG, double pB);

        protected internal abstract void SetColorFill(CommandState pCommandState, double pR, double pG, double pB);

        protected internal abstract void SetGrayStroke(CommandState pCommandState, double pGray);

        protected internal abstract void SetGrayFill(CommandState pCommandState, double pGray);

        protected internal abstract void SetPenWidth(CommandState pCommandState, double pWidth);

        protected internal abstract void SetLineCap(CommandState pCommandState, int pLineCap);

        protected internal abstract void SetLineJoin(CommandState pCommandState, int pLineJoin);

        /// <summary>
        /// Sets the blend mode, separate stroke and fill alpha values and a text knockout flag in
        /// one call.
        /// </summary>
        protected internal abstract void SetGraphicsState(CommandState pCommandState, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout);

        /// <summary>
        /// Gradient between two points with one colour at each end; pOutline is passed through to
        /// the implementation unchanged.
        /// </summary>
        protected internal abstract void SetAxialGradient(CommandState pCommandState, PointF p1, PointF p2, Color c1, Color
                c2, bool pOutline);

        protected internal abstract void DrawMoveTo(CommandState pCommandState, double pX, double pY);

        protected internal abstract void DrawLineTo(CommandState pCommandState, double pX, double pY);

        protected internal abstract void DrawCurveTo(CommandState pCommandState, double pX1, double pY1, double pX2, double pY2, double pX3, double pY3);

        /// <summary>
        /// The B and E variants take two points instead of three: the B form omits the second
        /// control point, and the E form omits the first.
        /// </summary>
        protected internal abstract void DrawCurveToB(CommandState pCommandState, double pX1, double pY1, double pX3, double pY3);

        protected internal abstract void DrawCurveToE(CommandState pCommandState, double pX2, double pY2, double pX3, double pY3);

        protected internal abstract void DrawClosePath(CommandState pCommandState);

        protected internal abstract void DrawRect(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight);

        protected internal abstract void Stroke(CommandState pCommandState, bool pClosePath);

        /// <summary>
        /// Painting takes flags rather than one method per combination; pNonZeroWinding chooses
        /// between the nonzero and even-odd fill rules.
        /// </summary>
        protected internal abstract void Fill(CommandState pCommandState, bool pStroke, bool pNonZeroWinding);

        protected internal abstract void Clip(CommandState pCommandState, bool pNonZeroWinding);

        protected internal abstract void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize);

        /// <summary>
        /// TextBegin and TextFont each have a short overload and a long one that also carries
        /// character and word spacing, horizontal scale, leading, render mode and rise.
        /// </summary>
        protected internal abstract void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);

        protected internal abstract void TextMoveTo(CommandState pCommandState, double pX, double pY);

        protected internal abstract void TextFont(CommandState pCommandState, string pFontName, double pFontSize);

        protected internal abstract void TextFont(CommandState pCommandState, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);

        protected internal abstract void TextRender(CommandState pCommandState, int pRender);

        protected internal abstract void TextWrite(CommandState pCommandState, string pText);

        protected internal abstract void TextWrite(CommandState pCommandState, string pText, double pLeading);

        protected internal abstract void TextWrite(CommandState pCommandState, string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise);

        protected internal abstract void TextWriteLn(CommandState pCommandState, string pText);

        protected internal abstract void TextWriteFormat(CommandState pCommandState, string pText);

        protected internal abstract void TextWriteLns(CommandState pCommandState, string pText);

        protected internal abstract void TextEnd(CommandState pCommandState);

        protected internal abstract void PutImageInline(CommandState pCommandState, string pFileName);

        protected internal abstract void PutImage(CommandState pComandState, string pFileName);

        protected internal abstract void PutImage(CommandState pComandState, string pFileName, Color pMaskColor);

        protected internal abstract void UserCommand(CommandState pCommandState, string pCommand);

        /// <summary>
        /// Push and Pop form a pair for saving and restoring state.
        /// </summary>
        protected internal abstract void Push(CommandState pCommandState);

        protected internal abstract void Pop(CommandState pPop);

        public ATSChannel()
        {
        }

        /// <summary>
        /// Virtual with a false default, so only subclasses that override it report true.
        /// </summary>
        protected internal virtual bool UseSimpleText
        {
            get { return false; }
        }

        /// <summary>
        /// Same pattern as UseSimpleText: false unless a subclass overrides it.
        /// </summary>
        protected internal virtual bool ImageRequiresMoveTo
        {
            get { return false; }
        }
    }
}
