/*
 * Represents one on-screen handle of an annotation: its position, kind, drag offset and cursor.
 * CursorType turns the directional cursors by the page and markup rotation in 15-degree steps.
 * GetScaledPointF gives where the handle is drawn, which for rotation handles is the end of a
 * stem, and GetSelectRegion builds a hit square around that point, dividing pixel sizes by the
 * zoom scale.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using Mirilix.Core.Utilities.UI.Support;

namespace DradeZa.Annotations
{
    public class ControlPoint
    {
        private readonly CursorTypeEnum _cursorType;

        /// <summary>
        /// Pixel sizes pass through FormsUtil.ScaleUIHiRes before use.
        /// </summary>
        public static readonly int CONTROL_POINT_DISPLAY_RADIUS = FormsUtil.ScaleUIHiRes(4);

        private static readonly int ControlPointSelectionRadius = FormsUtil.ScaleUIHiRes(6);

        public static readonly int ROTATION_STEM_LENGTH = FormsUtil.ScaleUIHiRes(24);

        /// <summary>
        /// Touch input triples the selection radius, so a scaled radius of 6 becomes 18.
        /// </summary>
        public static int CONTROL_POINT_SELECTION_RADIUS => ControlPointSelectionRadius * (InputIsTouch ? 3 : 1);
        public static bool InputIsTouch { get; set; }

        public Annotation Annotation { get; }

        public BBPointF PointF
        {
            get;
            set;
        }

        public BBPointF Offset
        {
            get;
            private set;
        }

        public bool Group { get; }

        public bool CaptionRotation { get; set; }

        public TypeEnum BallType { get; }

        public CursorTypeEnum CursorType
        {
            get
            {
                // Rotation modulo 180, in 15-degree steps, plus 12 so the later mod 12 stays
                // non-negative; e.g. page rotation -90 gives -6 + 12 = 6, and page 90 gives 18.
                var angle = (int)Math.Round((Annotation.Page.Rotate + ((Annotation as AnnotationMarkup)?.Rotation ?? 0f)) % 180 / 15) + 12 /* clockwise */;

                // The four base cursors sit at steps 0, 3, 6 and 9 of a 12-step wheel; any other
                // cursor is returned unchanged.
                switch (_cursorType)
                {
                    case CursorTypeEnum.LeftRight:
                        break;
                    case CursorTypeEnum.NW_SE_45:
                        angle += 3;
                        break;
                    case CursorTypeEnum.UpDown:
                        angle += 6;
                        break;
                    case CursorTypeEnum.NE_SW_45:
                        angle += 9;
                        break;
                    default:
                        return _cursorType;
                }

                // Example: page rotation 90 with LeftRight gives 18 % 12 = 6, so UpDown.
                switch (angle % 12)
                {
                    case 0:
                        return CursorTypeEnum.LeftRight;
                    case 1:
                        return CursorTypeEnum.NW_SE_75;
                    case 2:
                        return CursorTypeEnum.NW_SE_60;
                    case 3:
                        return CursorTypeEnum.NW_SE_45;
                    case 4:
                        return CursorTypeEnum.NW_SE_30;
                    case 5:
                        return CursorTypeEnum.NW_SE_15;
                    case 6:
                        return CursorTypeEnum.UpDown;
                    case 7:
                        return CursorTypeEnum.NE_SW_15;
                    case 8:
                        return CursorTypeEnum.NE_SW_30;
                    case 9:
                        return CursorTypeEnum.NE_SW_45;
                    case 10:
                        return CursorTypeEnum.NE_SW_60;
                    case 11:
                        return CursorTypeEnum.NE_SW_75;
                    default:
                        return _cursorType;
                }

            }
        }

        public ControlPoint(Annotation pAnnotation, BBPointF pPoint, TypeEnum pBallType = TypeEnum.Normal, CursorTypeEnum pCursorType = CursorTypeEnum.All, bool pGroup = false)
        {
            Annotation = pAnnotation;

            PointF = pPoint;

            BallType = pBallType;

            _cursorType = pCursorType;

            Group = pGroup;

            CaptionRotation = false;
        }

        public void CalculateOffset(BBPointF pPoint)
        {
            // Offset is the handle minus the grab point, and GetScaledPointF subtracts it to
            // follow the drag.
            Offset = PointF - pPoint;
        }

        /// <summary>
        /// Get normal rotation line end point
        /// </summary>
        public BBPointF GetScaledPointF(float pScaleX, float pScaleY)
        {
            // Handles that aren't rotation handles, or whose annotation isn't a markup, use PointF
            // - Offset.
            if (BallType != TypeEnum.Rotation || !(Annotation is AnnotationMarkup annotation))
            {
                return PointF - Offset;
            }

            if (CaptionRotation)
            {
                // The stem length is in screen pixels, so dividing by pScaleY turns it into page
                // units before the point is rotated about PointF by the page rotation and the
                // negated caption rotation.
                BBPointF startPoint = new BBPointF(PointF.X, PointF.Y + (ROTATION_STEM_LENGTH / pScaleY));
                BBMatrix matrix = BBMatrix.Identity;
                if (Annotation.Page.Rotate != 0) { matrix.RotateAt(Annotation.Page.Rotate, PointF); }
                matrix.RotateAt(-annotation.ResolvedCaptionRotation, PointF);
                startPoint = matrix.TransformPoint(startPoint);

                return startPoint;
            }
            else
            {
                // Otherwise the handle sits on the line through the rotation box join point and
                // PointF, offset by the stem length in page units.
                return GraphicUtil.GetLineIndent(Group ? annotation.RotationBoxJoinPointGroup : annotation.RotationBoxJoinPoint, PointF, ROTATION_STEM_LENGTH / -pScaleX);
            }
        }

        public BBRectangleF GetSelectRegion(float pScaleX, float pScaleY)
        {
            var location = GetScaledPointF(pScaleX, pScaleY);

            // Scale is capped at 5, so past 5x zoom the region stops shrinking in page units; at
            // scale 2 a radius of 6 gives 3 units each side, a square 6 units wide.
            var scaleX = Math.Min(pScaleX, 5);
            var scaleY = Math.Min(pScaleY, 5);

            return new BBRectangleF(
                location.X - CONTROL_POINT_SELECTION_RADIUS * (1 / scaleX),
                location.Y - CONTROL_POINT_SELECTION_RADIUS * (1 / scaleY),
                CONTROL_POINT_SELECTION_RADIUS * (1 / scaleX) * 2,
                CONTROL_POINT_SELECTION_RADIUS * (1 / scaleY) * 2);
        }

        public enum TypeEnum : byte
        {
            Normal,
            Scale,
            Rotation,
            Stretch,
            // handles that move the whole markup, one vertex, or an arrow (newer callers)
            Move,
            Vertex,
            MoveArrow,
            // handle of a group of markups
            GROUP,
            // handles the newer editors read: a curve vertex's anchor, a side's middle, the handle
            // that adds a vertex, an arc's radius, and the point of a markup being created
            Anchor,
            Middle,
            ADD,
            Radius,
            Creating,
            // the handle at a markup's centre
            CENTER
        }

        public enum CursorTypeEnum : byte
        {
            /// <summary>
            /// Values from LeftRight to NW_SE_75 are in 15-degree order, which the CursorType
            /// lookup by step relies on.
            /// </summary>
            All,
            LeftRight,
            NE_SW_75,
            NE_SW_60,
            NE_SW_45,
            NE_SW_30,
            NE_SW_15,
            UpDown,
            NW_SE_15,
            NW_SE_30,
            NW_SE_45,
            NW_SE_60,
            NW_SE_75,
            Rotation
        }
    }
}
