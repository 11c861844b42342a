using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;

namespace Mirilix.Windows.Support.RoomExtraction
{
    /// <summary>
    /// The room-extraction fill tool ("Measure.DynamicFill"): pressing and dragging the left button
    /// floods the rooms under the floor tool; the tool's square follows the mouse.
    /// </summary>
    public class ExtractRoom : AInteraction, IRoomExtractionInteraction
    {
        private BBRectangleF _toolRect;
        private BBColor _color;

        public ExtractRoom(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        /// <summary>
        /// The manager of the room-extraction mode, set when the mode is entered.
        /// </summary>
        public RoomExtractionManager RoomExtractor { get; set; }

        public RexToolType RoomExtractionToolType
        {
            get { return RexToolType.Extract; }
        }

        public BBColor Color
        {
            set { _color = value; }
        }

        public bool IsStrokeInProgress
        {
            get { return RoomExtractor != null && RoomExtractor.IsStrokeInProgress; }
        }

        /// <summary>
        /// The fill ends in markups, so it needs the comment permission.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags.CanComment;
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            RoomExtractor?.StartRoomExStroke(e.Location);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            RoomExtractor?.ApplyRoomExStroke(e.Location);
            UpdateToolRect(e.Location);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            RoomExtractor?.EndRoomExStroke();
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            UpdateToolRect(e.Location);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (_toolRect.IsEmpty)
            {
                return;
            }

            var pen = pGraphics.CreatePen(_color, 1f);
            pGraphics.DrawRectangle(pen, _toolRect);
            pen.Dispose();
        }

        /// <summary>
        /// Moves the tool's square to the mouse, repainting where it was and where it is now.
        /// </summary>
        private void UpdateToolRect(Point pLocation)
        {
            if (RoomExtractor == null || ActiveDocumentCanvas == null)
            {
                return;
            }

            var oldRect = _toolRect;
            _toolRect = RoomExtractor.GetFloorToolRect(pLocation);
            ActiveDocumentCanvas.Invalidate(Rectangle.Ceiling(RectangleF.Union(oldRect.ToGDI(), _toolRect.ToGDI())));
        }
    }
}
