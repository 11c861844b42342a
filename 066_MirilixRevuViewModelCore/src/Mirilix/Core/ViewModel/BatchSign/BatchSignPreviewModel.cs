using Mirilix.Core.Graphics;

namespace Mirilix.Core.ViewModel.BatchSign
{
    /// <summary>
    /// Contains live preview properties for the BatchSign settings window
    /// </summary>
    public class BatchSignPreviewModel
    {
        /// <summary>
        /// Preview: Clicked Position
        /// </summary>
        public BBPoint ClickPos { get; set; }

        /// <summary>
        /// Preview: Current Position
        /// </summary>
        public BBPoint CurrentPos { get; set; }

        /// <summary>
        /// Preview: Cursor Offset
        /// </summary>
        public BBPointF Offset { get; set; }

        /// <summary>
        /// Preview: Resize Rectangle
        /// </summary>
        public BBRectangle ResizeRect { get; set; }

        /// <summary>
        /// Preview: Viewer ScaleX
        /// </summary>
        public float ScaleX { get; set; }

        /// <summary>
        /// Preview: Viewer ScaleY
        /// </summary>
        public float ScaleY { get; set; }

        /// <summary>
        /// Initializes the <see cref="BatchSignPreviewModel"/>
        /// </summary>
        public BatchSignPreviewModel()
        {
            // Scale starts at 1 so that a preview not yet given a viewer scale maps positions one
            // to one instead of collapsing them to zero.
            ScaleX = 1;
            ScaleY = 1;

            // Every position and rectangle starts as Empty rather than null, so the preview can
            // read them before the first click.
            ClickPos = BBPoint.Empty;
            ResizeRect = BBRectangle.Empty;
            CurrentPos = BBPoint.Empty;
            // The float offset is made from the integer empty point through an explicit
            // conversion.
            Offset = (BBPointF)BBPoint.Empty;
        }
    }
}
