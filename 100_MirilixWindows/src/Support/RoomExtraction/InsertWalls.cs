using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;

namespace Mirilix.Windows.Support.RoomExtraction
{
    /// <summary>
    /// The room-extraction wall tool ("InsertWalls"): a stroke drawn with the left button becomes a
    /// wall the fill cannot cross. The stroke is drawn as it goes, as wide as the wall tool, and is
    /// handed to the manager when the button is released.
    /// </summary>
    public class InsertWalls : AInteraction, IRoomExtractionInteraction
    {
        private readonly List<PointF> _strokePoints = new List<PointF>();
        private BBRectangleF _toolRect;
        private BBColor _color;

        public InsertWalls(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        /// <summary>
        /// The manager of the room-extraction mode, set when the mode is entered.
        /// </summary>
        public RoomExtractionManager RoomExtractor { get; set; }

        public RexToolType RoomExtractionToolType
        {
            get { return RexToolType.WallLine; }
        }

        public BBColor Color
        {
            set { _color = value; }
        }

        public bool IsStrokeInProgress
        {
            get { return _strokePoints.Count > 0; }
        }

        /// <summary>
        /// The walls lead to markups, so the tool needs the comment permission.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags.CanComment;
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            _strokePoints.Clear();
            _strokePoints.Add(e.Location);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (_strokePoints.Count > 0)
            {
                _strokePoints.Add(e.Location);
                ActiveDocumentCanvas?.Invalidate();
            }
            UpdateToolRect(e.Location);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (_strokePoints.Count == 0)
            {
                return;
            }

            _strokePoints.Add(e.Location);
            var points = _strokePoints.ToList();
            _strokePoints.Clear();

            RoomExtractor?.InsertPolylineWall(points);
            ActiveDocumentCanvas?.Invalidate();
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            UpdateToolRect(e.Location);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (_strokePoints.Count > 1)
            {
                // The stroke is as wide as the wall tool's square.
                var pen = pGraphics.CreatePen(_color, _toolRect.IsEmpty ? 1f : _toolRect.Width);
                pen.StrokeLineCap = PDFLineCap.Round;
                pen.StrokeLineJoin = PDFLineJoin.Round;
                for (int i = 1; i < _strokePoints.Count; i++)
                {
                    pGraphics.DrawLine(pen, _strokePoints[i - 1].X, _strokePoints[i - 1].Y, _strokePoints[i].X, _strokePoints[i].Y);
                }
                pen.Dispose();
            }

            if (!_toolRect.IsEmpty)
            {
                var pen = pGraphics.CreatePen(_color, 1f);
                pGraphics.DrawRectangle(pen, _toolRect);
                pen.Dispose();
            }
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
            _toolRect = RoomExtractor.GetWallToolRect(pLocation);
            // While a stroke is drawn, MouseMoveLeft repaints the whole canvas.
            if (_strokePoints.Count == 0)
                ActiveDocumentCanvas.Invalidate(Rectangle.Ceiling(RectangleF.Union(oldRect.ToGDI(), _toolRect.ToGDI())));
        }
    }
}
