/*
 * Pairs a graphics command with a bounding rectangle so it can be tested against a render area,
 * and carries descriptive fields about an image command.
 */
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    public class GCommandBound : GCommand
    {
        public BBRectangleF Bounds;

        /// <summary>
        /// Takes the kind and the very same data array from the base command, not a copy, so later
        /// edits to that array's contents show in both objects.
        /// </summary>
        public GCommandBound(GCommand pCmdBase, BBRectangleF pPDFBounds)
            : base(pCmdBase.CommandEnum, pCmdBase.CommandData)
        {
            Bounds = pPDFBounds;
        }

        public GCommandBound(GCommandEnum pCommandEnum, BBRectangleF pPDFBounds, params object[] pCommandData)
            : base(pCommandEnum, pCommandData)
        {
            Bounds = pPDFBounds;
        }

        internal bool IntersectsWith(BBRectangleF pRenderBounds)
        {
            // 0-width only contains an edge, and 0-height only contains an edge. 
            // We consider an edge to be trivial and not intersecting.

            if (BBMath.IsZero(Bounds.Width) || BBMath.IsZero(Bounds.Height))
            {
                return false;
            }

            return Bounds.IntersectsWith(pRenderBounds);
        }
    }

    public class ImageCommandAnalytics
    {
        public bool InlineImage;
        public bool LargeMask;
        public string ImageType;

        public ImageCommandAnalytics()
        {
        }
    }
}
