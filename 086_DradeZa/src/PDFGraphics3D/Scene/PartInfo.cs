/*
 * Stores the mutable display state of one 3D part: current and previous position matrices,
 * selection, a visibility override, several bounding box and outline drawing flags, and a render
 * mode override. The constructor seeds both matrices with the same value, turns bounding box
 * drawing on and leaves every other flag off.
 */
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Animation;
using DradeZa.PDFGraphics3D.Rendering;

namespace DradeZa.PDFGraphics3D.Scene
{
    public class PartInfo
    {
        /// <summary>
        /// Part3DGroup reads this matrix as the start position of a view transition when the end
        /// node exists or the end view resets.
        /// </summary>
        public BBMatrix44 PreviousPositionMatrix { get; set; }
        public BBMatrix44 PositionMatrix { get; set; }
        public bool Selected { get; set; }
        public bool VisibleOverride { get; set; }
        public bool DrawBoundingBox { get; set; }
        public bool DrawBoundingBoxOnly { get; set; }
        public bool DrawBoundingMeshOnly { get; set; }
        public bool DrawOutline { get; set; }
        public bool IgnoreDiffuse { get; set; }
        public RenderMode3D.RenderModeEnum OverrideRenderMode { get; set; }

        public PartInfo(BBMatrix44 pPositionMatrix, bool pVisible)
        {
            PreviousPositionMatrix = pPositionMatrix;
            PositionMatrix = pPositionMatrix;
            Selected = false;
            VisibleOverride = pVisible;
            DrawBoundingBox = true;
            DrawBoundingBoxOnly = false;
            DrawBoundingMeshOnly = false;
            DrawOutline = false;
            IgnoreDiffuse = false;
            OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
        }
    }
}
