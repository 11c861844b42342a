using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Provides methods to convert input points to a measurement that is ready to be committed into a <see
    /// cref="Annotations.IMeasurementContainer"/>.
    /// </summary>
    public interface ISetMeasurementInteractor
    {
        /// <summary>
        /// Sets a value measuring a length of measurement to a given annotation
        /// </summary>
        /// <param name="pStartPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetLength(BBPointF pStartPoint, BBPointF pEndPoint);

        /// <summary>
        /// Sets a value measuring a length of a cloud
        /// </summary>
        /// <param name="pStartPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pControlPoint1">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pControlPoint2">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetLength(BBPointF pStartPoint, BBPointF pControlPoint1, BBPointF pControlPoint2, BBPointF pEndPoint);

        /// <summary>
        /// Sets a value measuring the area of given parameters on a shape with rectangular bounds (rect and ellipse)
        /// </summary>
        /// <param name="pStartPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetArea(BBPointF pStartPoint, BBPointF pEndPoint);

        /// <summary>
        /// Sets a value measuring the area of given parameters on a shape with polygon list(polyline, polygon, cloud)
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void SetArea(IPolyPointList pPoints);

        /// <summary>
        /// Measures the length of a given point in a point list adding it to increments of perimeter or polylength
        /// </summary>
        /// <param name="pPointA">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pPointB">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pCurrent">
        /// A <see cref="float"/>
        /// </param>
        void SetPerimeterOrPolylength(BBPointF pPointA, BBPointF pPointB, ref float pCurrent);

        /// <summary>
        /// Sets a value measuring a perimeter given the start/endpoint values of line segment of a list of points
        /// </summary>
        /// <param name="pPointA">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pPointB">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetPerimeter(BBPointF pPointA, BBPointF pPointB);

        /// <summary>
        /// Sets a value measuring a perimeter given a point list and the shape's closure state.
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        /// <param name="pClose">
        /// A <see cref="bool"/>
        /// </param>
        void SetPerimeter(IPolyPointList pPoints, bool pClose);

        /// <summary>
        /// Recalculates the total measurement of a list of points
        /// </summary>
        /// <param name="pClose">
        /// A <see cref="bool"/>
        /// </param>
        /// <param name="verts">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void UpdatePerimeter(bool pClose, IPolyPointList verts);

        /// <summary>
        /// Sets a value measuring a polylength of given start/endpoint values of a line segment of a points list
        /// </summary>
        /// <param name="pA">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pB">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetPolylength(BBPointF pA, BBPointF pB);

        /// <summary>
        /// Sets a value measuring a polylength given a point list and the shape's closure state.
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        /// <param name="pClose">
        /// A <see cref="bool"/>
        /// </param>
        void SetPolylength(IPolyPointList pPoints, bool pClose);

        /// <summary>
        /// Recalculates the total length of a list of points
        /// </summary>
        /// <param name="pClose">
        /// A <see cref="bool"/>
        /// </param>
        /// <param name="verts">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void UpdatePolylength(bool pClose, IPolyPointList verts);

        /// <summary>
        /// Updates a bezier curve's first control point's length to account for as it is drawn
        /// </summary>
        /// <param name="pPrev">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pNext">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="verts">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void UpdateFirstControlPoint(BBPointF pPrev, BBPointF pNext, IPolyPointList verts);

        /// <summary>
        /// Updates a bezier curve's last control point's length to account for as it is drawn
        /// </summary>
        /// <param name="pPrev">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="verts">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void UpdateLastControlPoint(BBPointF pPrev, IPolyPointList verts);

        /// <summary>
        /// Recalculates the total length of a rubber band'd polyline or polygon from is origin perimeter minus the current
        /// segment added by curve for a revert point as it is drawn
        /// </summary>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="verts">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void RecalcPerimeter(BBPointF pEndPoint, IPolyPointList verts);

        /// <summary>
        /// Recalculates the total length of a rubber band'd polyline or polygon from is origin polylength minus the current
        /// segment added by curve for a revert point as it is drawn
        /// </summary>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="verts">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        void RecalcPolylength(BBPointF pEndPoint, IPolyPointList verts);

        /// <summary>
        /// Sets a value measuring a diameter of a cirle
        /// </summary>
        /// <param name="pStartPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetCircle(BBPointF pStartPoint, BBPointF pEndPoint);

        /// <summary>
        /// Measures the angle given two points from an originating point
        /// </summary>
        /// <param name="pA">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pB">
        /// A <see cref="BBPointF"/>
        /// </param>
        void SetAngle(BBPointF pA, BBPointF pB);

        /// <summary>
        /// Measures the angle given two points from a potentially scaled coordinate space. This assumes that all measurements
        /// have been normalized to CS 0 to w. The distance between pA and pB is expectec to be exactly 100 independent of scale
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="pC"></param>
        void SetAngle(BBPointF pA, BBPointF pB, BBPointF pC);

        /// <summary>
        /// Sets a value measuring the angle of given parameters on a shape with 3 points
        /// </summary>
        /// <param name="pAngle">
        /// A <see cref="float"/>
        /// </param>
        void SetAngle(float pAngle);

        /// <summary>
        /// Sets a value measuring the radii of a given length
        /// </summary>
        /// <param name="pRadius">
        /// A <see cref="float"/>
        /// </param>
        void SetRadius(float pRadius);

        /// <summary>
        /// Measures value of volume of a rectangular region with a given depth
        /// </summary>
        /// <param name="pStartPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pScaledDepth">
        /// A <see cref="float"/>
        /// </param>
        void SetVolume(BBPointF pStartPoint, BBPointF pEndPoint, float pScaledDepth);

        /// <summary>
        /// Measures the value of a volume of given list of points with a given depth
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        /// <param name="pScaledDepth">
        /// A <see cref="float"/>
        /// </param>
        void SetVolume(IPolyPointList pPoints, float pScaledDepth);

        /// <summary>
        /// Sets a value measuring count of given parameters
        /// </summary>
        /// <param name="pCount">
        /// A <see cref="int"/>
        /// </param>
        void SetCount(int pCount);

        /// <summary>
        /// Adds a current measurement to a total length of all team measurements
        /// </summary>
        void AddCurrentToTotalLength();

        /// <summary>
        /// Adds a current measurement to a total area for all team measurements
        /// </summary>
        void AddCurrentToTotalArea();

        /// <summary>
        /// Adds a current measurement to the current perimeter of all team measurements
        /// </summary>
        void AddCurrentToTotalPerimeter();

        /// <summary>
        /// Adds a current measurement to the current polylength of all team measurements
        /// </summary>
        void AddCurrentToTotalPolylength();

        /// <summary>
        /// Adds a current measurement to the current diameter of all team measurements
        /// </summary>
        void AddCurrentToTotalDiameter();

        /// <summary>
        /// Adds a current measurement to the current angle of all team measurements
        /// </summary>
        void AddCurrentToTotalAngle();

        /// <summary>
        /// Adds a current measurement to the current radius of all team measurements
        /// </summary>
        void AddCurrentToTotalRadius();

        /// <summary>
        /// Adds a current measurement to the current volume of all team measurements
        /// </summary>
        void AddCurrentToTotalVolume();

        /// <summary>
        /// Adds a current measurement to the current count of all measurements
        /// </summary>
        /// <param name="pStartCount">
        /// A <see cref="int"/>
        /// </param>
        void AddCurrentToTotalCount(int pStartCount);

        /// <summary>
        ///    Undo a measurement from the current count of all team measurements
        /// </summary>
        void UndoAddToTotalCount();

        /// <summary>
        /// Resets the current length to 0 and updates the ui
        /// </summary>
        void ResetCurrentLength();
    }
}
