/*
 * Abstract contract for a drawing target, declaring state setters, path building, painting, text,
 * image, user-command and push/pop operations that a subclass must all implement. Every operation
 * receives a CommandState, the shared object that holds current points, font, pen, brush, paths
 * and page size, so state can be carried from one call to the next. Most members are abstract; the
 * only base behaviour is two virtual flags that return false unless a subclass overrides them.
 */
using System.Drawing;

namespace Mirilix.Brewery.V1
{
    public abstract class ATSChannel
    {
        /// <summary>
        /// Every member takes the CommandState as its first argument, so the caller passes one
        /// state object through the whole sequence of calls on a channel.
        /// </summary>
        protected internal abstract void SetAPBox(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight);
        /// <summary>
        /// This setter and the next two each take six coefficients in the order A to F.
        /// </summary>
        protected internal abstract void SetAPMatrix(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);
        protected internal abstract void SetCM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);
        protected internal abstract void SetTM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF);
        /// <summary>
        /// Colours arrive as three separate double components; the gray setters below take a single
        /// level instead.
        /// </summary>
        protected internal abstract void SetColorStroke(CommandState pCommandState, double pR, double pG, double pB);
        protected internal abstract void SetColorFill(CommandState pCommandState, double pR, double pG, double pB);
        protected internal abstract void SetGrayStroke(CommandState pCommandState, double pGray);
        protected internal abstract void SetGrayFill(CommandState pCommandState, double pGray);
        protected internal abstract void SetPenWidth(CommandState pCommandState, double pWidth);
        /// <summary>
        /// Line cap and join are plain integers with no enumeration, so each subclass fixes the
        /// meaning of each value.
        /// </summary>
        protected internal abstract void SetLineCap(CommandState pCommandState, int pLineCap);
        protected internal abstract void SetLineJoin(CommandState pCommandState, int pLineJoin);
        /// <summary>
        /// Bundles blend mode, separate stroke and fill alpha, and a text knockout switch into one
        /// call.
        /// </summary>
        protected internal abstract void SetGraphicsState(CommandState pCommandState, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout);
        /// <summary>
        /// Takes two end points and two colours as System.Drawing types, unlike the double-based
        /// setters above; the pOutline flag is left to the subclass.
        /// </summary>
        protected internal abstract void SetAxialGradient(CommandState pCommandState, PointF p1,PointF p2, Color c1, Color c2, bool pOutline);

        protected internal abstract void DrawMoveTo(CommandState pCommandState, double pX, double pY);
        protected internal abstract void DrawLineTo(CommandState pCommandState, double pX, double pY);
        /// <summary>
        /// Full curve form with two control points and an end point.
        /// </summary>
        protected internal abstract void DrawCurveTo(CommandState pCommandState, double pX1, double pY1, double pX2, double pY2, double pX3, double pY3);
        /// <summary>
        /// Shortened curve forms each drop one control point: this one keeps only the first control
        /// point and the end point, DrawCurveToE only the second control point and the end point.
        /// </summary>
        protected internal abstract void DrawCurveToB(CommandState pCommandState, double pX1, double pY1, double pX3, double pY3);
        protected internal abstract void DrawCurveToE(CommandState pCommandState, double pX2, double pY2, double pX3, double pY3);
        protected internal abstract void DrawClosePath(CommandState pCommandState);
        protected internal abstract void DrawRect(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight);
        /// <summary>
        /// pClosePath lets one call both close the path and stroke it.
        /// </summary>
        protected internal abstract void Stroke(CommandState pCommandState, bool pClosePath);
        /// <summary>
        /// Fill can also stroke in the same call, and the fill rule choice arrives as
        /// pNonZeroWinding.
        /// </summary>
        protected internal abstract void Fill(CommandState pCommandState, bool pStroke, bool pNonZeroWinding);
        protected internal abstract void Clip(CommandState pCommandState, bool pNonZeroWinding);

        /// <summary>
        /// Short overload takes only position and font; the long one adds character and word
        /// spacing, horizontal scale, leading, render mode and rise.
        /// </summary>
        protected internal abstract void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize);
        protected internal abstract void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);

        protected internal abstract void TextMoveTo(CommandState pCommandState, double pX, double pY);
        /// <summary>
        /// TextFont repeats the same short and long parameter sets as TextBegin.
        /// </summary>
        protected internal abstract void TextFont(CommandState pCommandState, string pFontName, double pFontSize);
        protected internal abstract void TextFont(CommandState pCommandState, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);
        protected internal abstract void TextRender(CommandState pCommandState, int pRender);

        /// <summary>
        /// The TextWrite overloads differ only in the extra spacing values passed with the text;
        /// TextWriteLn, TextWriteFormat and TextWriteLns take just the text.
        /// </summary>
        protected internal abstract void TextWrite(CommandState pCommandState, string pText);
        protected internal abstract void TextWrite(CommandState pCommandState, string pText, double pLeading);
        protected internal abstract void TextWrite(CommandState pCommandState, string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise);
        protected internal abstract void TextWriteLn(CommandState pCommandState, string pText);
        protected internal abstract void TextWriteFormat(CommandState pCommandState, string pText);
        protected internal abstract void TextWriteLns(CommandState pCommandState, string pText);
        protected internal abstract void TextEnd(CommandState pCommandState);
        /// <summary>
        /// Images are named by file path; one PutImage overload adds a mask colour.
        /// </summary>
        protected internal abstract void PutImageInline(CommandState pCommandState, string pFileName);
        protected internal abstract void PutImage(CommandState pComandState, string pFileName);
        protected internal abstract void PutImage(CommandState pComandState, string pFileName, Color pMaskColor);

        protected internal abstract void UserCommand(CommandState pCommandState, string pCommand);
        protected internal abstract void Push( CommandState pCommandState);
        protected internal abstract void Pop( CommandState pPop);

        /// <summary>
        /// Returns false here, so only subclasses that override it report true.
        /// </summary>
        protected internal virtual bool UseSimpleText { get { return false; } }
        /// <summary>
        /// Same default of false as UseSimpleText; a subclass overrides it to return true.
        /// </summary>
        protected internal virtual bool ImageRequiresMoveTo { get { return false; } }
    }
}
