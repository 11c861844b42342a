/*
 * Base for hit-test shapes that fold a point, rectangle or polygon test into a running boolean
 * state according to their ShapeActionType; subclasses also return a matrix-transformed shape with
 * the same action.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Util.Clipping;

namespace DradeZa.Dependencies.HitTesters
{
    internal abstract class AHitTestShape
    {
        public ShapeActionType ShapeActionType { get; }

        internal AHitTestShape(ShapeActionType shapeActionType)
        {
            ShapeActionType = shapeActionType;
        }

        internal abstract bool IsVisible(float x, float y, bool pCurrentState);
        internal abstract HitTestResult IsVisible(RectangleF rectangleF, bool pCurrentState, bool pIsLastItem);
        internal abstract HitTestResult IsVisible(Polygon polygon, bool pCurrentState, bool pIsLastItem);

        internal abstract AHitTestShape Transform(Matrix matrix);
    }
}
