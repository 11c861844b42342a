namespace Mirilix.Utilities.Stamp
{
    using Mirilix.Brewery.PDFMark;
    using Mirilix.Brewery.V1;
    using System.Drawing;

    /// <summary>
    /// Writes a stamp's drawing commands into the appearance stream of a PDFMark annotation, one
    /// stream call for each command.
    /// </summary>
    public class TSPDFMarkChannel : ATSChannel
    {
        private AppearanceStream m_ApStream;

        public TSPDFMarkChannel(AppearanceStream pAppearanceStream)
        {
            m_ApStream = pAppearanceStream;
        }

        /// <summary>
        /// Width and height are turned into corner coordinates, as the stream takes the box.
        /// </summary>
        protected internal override void SetAPBox(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight)
        {
            m_ApStream.SetAPBox(pX, pY, pX + pWidth, pY + pHeight);
        }

        protected internal override void SetAPMatrix(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
        {
            m_ApStream.SetAPMatrix(pA, pB, pC, pD, pE, pF);
        }

        protected internal override void SetCM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
        {
            m_ApStream.SetCM(pA, pB, pC, pD, pE, pF);
        }

        protected internal override void SetTM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
        {
            m_ApStream.SetTM(pA, pB, pC, pD, pE, pF);
        }

        protected internal override void SetColorStroke(CommandState pCommandState, double pR, double pG, double pB)
        {
            m_ApStream.SetColorStroke(pR, pG, pB);
        }

        protected internal override void SetColorFill(CommandState pCommandState, double pR, double pG, double pB)
        {
            m_ApStream.SetColorFill(pR, pG, pB);
        }

        protected internal override void SetGrayStroke(CommandState pCommandState, double pGray)
        {
            m_ApStream.SetGrayStroke(pGray);
        }

        protected internal override void SetGrayFill(CommandState pCommandState, double pGray)
        {
            m_ApStream.SetGrayFill(pGray);
        }

        protected internal override void SetPenWidth(CommandState pCommandState, double pWidth)
        {
            m_ApStream.SetPenWidth(pWidth);
        }

        protected internal override void SetLineCap(CommandState pCommandState, int pLineCap)
        {
            m_ApStream.SetLineCap(pLineCap);
        }

        protected internal override void SetLineJoin(CommandState pCommandState, int pLineJoin)
        {
            m_ApStream.SetLineJoin(pLineJoin);
        }

        protected internal override void SetGraphicsState(CommandState pCommandState, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout)
        {
            m_ApStream.SetGraphicsState(pBlendMode, pAlphaStroke, pAlphaFill, pTextKnockout);
        }

        protected internal override void SetAxialGradient(CommandState pCommandState, PointF p1, PointF p2, Color c1, Color c2, bool pOutline)
        {
            m_ApStream.SetAxialGradient(p1, p2, c1, c2, pOutline);
        }

        protected internal override void DrawMoveTo(CommandState pCommandState, double pX, double pY)
        {
            m_ApStream.DrawMoveTo(pX, pY);
        }

        protected internal override void DrawLineTo(CommandState pCommandState, double pX, double pY)
        {
            m_ApStream.DrawLineTo(pX, pY);
        }

        protected internal override void DrawCurveTo(CommandState pCommandState, double pX1, double pY1, double pX2, double pY2, double pX3, double pY3)
        {
            m_ApStream.DrawCurveTo(pX1, pY1, pX2, pY2, pX3, pY3);
        }

        protected internal override void DrawCurveToB(CommandState pCommandState, double pX1, double pY1, double pX3, double pY3)
        {
            m_ApStream.DrawCurveToB(pX1, pY1, pX3, pY3);
        }

        protected internal override void DrawCurveToE(CommandState pCommandState, double pX2, double pY2, double pX3, double pY3)
        {
            m_ApStream.DrawCurveToE(pX2, pY2, pX3, pY3);
        }

        protected internal override void DrawClosePath(CommandState pCommandState)
        {
            m_ApStream.DrawClosePath();
        }

        protected internal override void DrawRect(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight)
        {
            m_ApStream.DrawRect(pX, pY, pWidth, pHeight);
        }

        protected internal override void Stroke(CommandState pCommandState, bool pClosePath)
        {
            m_ApStream.Stroke(pClosePath);
        }

        protected internal override void Fill(CommandState pCommandState, bool pStroke, bool pNonZeroWinding)
        {
            m_ApStream.Fill(pStroke, pNonZeroWinding);
        }

        protected internal override void Clip(CommandState pCommandState, bool pNonZeroWinding)
        {
            m_ApStream.Clip(pNonZeroWinding);
        }

        protected internal override void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize)
        {
            m_ApStream.TextBegin(pX, pY, pFontName, pFontSize);
        }

        protected internal override void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise)
        {
            m_ApStream.TextBeginEx(pX, pY, pFontName, pFontSize, pCharSpace, pWordSpace, pHoriScale, pLeading, pRender, pRise);
        }

        protected internal override void TextMoveTo(CommandState pCommandState, double pX, double pY)
        {
            m_ApStream.TextMoveTo(pX, pY);
        }

        protected internal override void TextFont(CommandState pCommandState, string pFontName, double pFontSize)
        {
            m_ApStream.TextFont(pFontName, pFontSize);
        }

        protected internal override void TextFont(CommandState pCommandState, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise)
        {
            m_ApStream.TextFontEx(pFontName, pFontSize, pCharSpace, pWordSpace, pHoriScale, pLeading, pRender, pRise);
        }

        protected internal override void TextRender(CommandState pCommandState, int pRender)
        {
            m_ApStream.TextRender(pRender);
        }

        protected internal override void TextWrite(CommandState pCommandState, string pText)
        {
            m_ApStream.TextWrite(pText);
        }

        protected internal override void TextWrite(CommandState pCommandState, string pText, double pLeading)
        {
            m_ApStream.TextWrite(pText, pLeading);
        }

        protected internal override void TextWrite(CommandState pCommandState, string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise)
        {
            m_ApStream.TextWriteEx(pText, pCharSpace, pWordSpace, pHoriScale, pRise);
        }

        protected internal override void TextWriteLn(CommandState pCommandState, string pText)
        {
            m_ApStream.TextWriteNextLn(pText);
        }

        protected internal override void TextWriteFormat(CommandState pCommandState, string pText)
        {
            m_ApStream.TextWriteFormat(pText);
        }

        protected internal override void TextWriteLns(CommandState pCommandState, string pText)
        {
            m_ApStream.TextWriteLns(pText);
        }

        protected internal override void TextEnd(CommandState pCommandState)
        {
            m_ApStream.TextEnd();
        }

        protected internal override void PutImageInline(CommandState pCommandState, string pFileName)
        {
            m_ApStream.PutImageInline(pFileName);
        }

        protected internal override void PutImage(CommandState pComandState, string pFileName)
        {
            m_ApStream.DoPutImage(pFileName);
        }

        /// <summary>
        /// The mask colour is made transparent in the image before the stream takes it.
        /// </summary>
        protected internal override void PutImage(CommandState pComandState, string pFileName, Color pMaskColor)
        {
            using (Bitmap image = new Bitmap(pFileName))
            {
                image.MakeTransparent(pMaskColor);
                m_ApStream.PutImage(image);
            }
        }

        protected internal override void UserCommand(CommandState pCommandState, string pCommand)
        {
            m_ApStream.UserCommand(pCommand);
        }

        protected internal override void Push(CommandState pCommandState)
        {
            m_ApStream.PushGraphicsState();
        }

        protected internal override void Pop(CommandState pPop)
        {
            m_ApStream.PopGraphicsState();
        }
    }
}
