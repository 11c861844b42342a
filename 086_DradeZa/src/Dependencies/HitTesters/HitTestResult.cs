/*
 * Carries what one shape decided for a query area. Either the answer is settled in VisibleState,
 * or Split is true and the query was cut into an inside part with InState and an outside part
 * OutShape with OutState. HitTestShapeCluster reads VisibleState only when Split is false, and
 * otherwise tests both parts against the following shapes.
 */
using System.Drawing;
using DradeZa.Util.Clipping;

namespace DradeZa.Dependencies.HitTesters
{
    public struct HitTestResult
    {
        public readonly bool VisibleState;
        public readonly bool Split;
        public readonly bool InState;
        public readonly RectangleF InRect;
        public readonly Polygon InShape;
        public readonly bool OutState;
        public readonly Polygon OutShape;

        public HitTestResult(bool pReturnVisibleSate)
        {
            VisibleState = pReturnVisibleSate;
            Split = false;
            InState = false;
            InRect = RectangleF.Empty;
            InShape = null;
            OutState = false;
            OutShape = null;
        }

        /// <summary>
        /// InShape stays null here, which tells HitTestShapeCluster to test InRect as the inside
        /// part.
        /// </summary>
        public HitTestResult(bool pInState, RectangleF pInRect, bool pOutState, Polygon pOutShape)
        {
            VisibleState = false;
            Split = true;
            InState = pInState;
            InRect = pInRect;
            InShape = null;
            OutState = pOutState;
            OutShape = pOutShape;
        }

        public HitTestResult(bool pInState, Polygon pInShape, bool pOutState, Polygon pOutShape)
        {
            VisibleState = false;
            Split = true;
            InState = pInState;
            InRect = RectangleF.Empty;
            InShape = pInShape;
            OutState = pOutState;
            OutShape = pOutShape;
        }
    }
}
