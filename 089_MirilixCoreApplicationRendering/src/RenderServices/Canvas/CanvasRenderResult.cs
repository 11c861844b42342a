/*
 * Reports whether a canvas draw succeeded and whether every page's content was drawn, both fixed
 * at construction.
 */
namespace Mirilix.Core.Application.Rendering.RenderServices.Canvas
{
    public class CanvasRenderResult
    {
        public bool Success { get; }
        public bool AllPageContentDrawn { get; }

        public CanvasRenderResult(bool success, bool allPageContentDrawn)
        {
            Success = success;
            AllPageContentDrawn = allPageContentDrawn;
        }
    }
}
