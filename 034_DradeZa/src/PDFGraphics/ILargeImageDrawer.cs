/*
 * A contract for drawing a bitmap in indexed calls while exposing progress through DrawProgress
 * and ProgressUpdateDraw.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics
{
    public interface ILargeImageDrawer
    {
        /// <returns>指示是否继续绘制。</returns>
        bool DrawLid(IRenderableBitmap pPDFBmp, int pIndex);

        int DrawProgress { get; }
        void ProgressUpdateDraw(int pProgress, bool pForceUpdate);
    }
}
