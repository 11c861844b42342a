using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Provides measurement tools for measurement agents that need helper math when generating their measurements.
    /// </summary>
    public interface IMeasurementUtility
    {
        /// <summary>
        /// Finds the length of a given line
        /// </summary>
        /// <param name="pPoint1">
        /// A <see cref="IPolyPointItem"/>
        /// </param>
        /// <param name="pPoint2">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <returns>
        /// A <see cref="float"/>
        /// </returns>
        float LineLengthScaled(IPolyPointItem pPoint1, BBPointF pPoint2);

        /// <summary>
        /// Finds the length of a given line without taking annotation scaling into account
        /// </summary>
        /// <param name="pPoint1">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pPoint2">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <returns>
        /// A <see cref="float"/>
        /// </returns>
        float LineLengthScaled(BBPointF pPoint1, BBPointF pPoint2);

        /// <summary>
        /// Finds the length of a given bezier curve
        /// </summary>
        /// <param name="pPoint1">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pC1">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pC2">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pPoint2">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <returns>
        /// A <see cref="float"/>
        /// </returns>
        float LineLengthScaled(BBPointF pPoint1, BBPointF pC1, BBPointF pC2, BBPointF pPoint2);

        /// <summary>
        /// Finds the length of a given line of points taking the given annotation's scaling into account
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        /// <param name="pClose">
        /// A <see cref="bool"/>
        /// </param>
        float GetLengthScaled(IPolyPointList pPoints, bool pClose);

        /// <summary>
        /// Findsuses an angle between two lines (A-B and A-C) taking annotation scaling into account
        /// </summary>
        /// <param name="pPointA">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pPointB">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pPointC">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <returns>
        /// A <see cref="float"/>
        /// </returns>
        float AngleScaled(BBPointF pPointA, BBPointF pPointB, BBPointF pPointC);

        /// <summary>
        /// Finds an area in space with started end points scaled to annotations sizes and degree of zoom
        /// </summary>
        /// <param name="pStartPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pEndPoint">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <returns>
        /// A <see cref="float"/>
        /// </returns>
        float GetAreaScaled(BBPointF pStartPoint, BBPointF pEndPoint);

        /// <summary>
        /// Gets the area of a given shape with regard to its annotations size and degree of zoom
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        /// <returns>
        /// A <see cref="float"/>
        /// </returns>
        float GetAreaScaled(IPolyPointList pPoints);

        /// <summary>
        /// Flattens a bezier curve into a series of points given the starting and ending point of the curve.
        /// <returns>
        /// A <see cref="System.Collections.Generic.List&lt;BBPointF&gt;"/>
        /// </returns>
        /// </summary>
        List<BBPointF> FlattenCurve(BBPointF pStartPoint, BBPointF pControlPoint1, BBPointF pControlPoint2, BBPointF pEndPoint,
                                    bool pAddFirstPoint, CurveToleranceQuality pCurveToleranceQuality);

        /// <summary>
        /// Flattens a bezier curve into a series of points given the point list and starting vertex
        /// </summary>
        /// <param name="pPoints">
        /// A <see cref="IPolyPointList"/>
        /// </param>
        /// <param name="pStartVertex">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <param name="pLimit">
        /// A <see cref="BBPointF"/>
        /// </param>
        /// <returns>
        /// A <see cref="List&lt;BBPointF&gt;"/>
        /// </returns>
        List<BBPointF> FlattenCurve(IPolyPointList pPoints, int pStartVertex, int pLimit, CurveToleranceQuality pCurveToleranceQuality);

        /// <summary>
        /// Determine if Revu supports converting measurements on the current document. In CS6, Revu does not support conversion if
        /// the document contains unscaled pages.
        /// </summary>
        /// <returns>
        /// A <see cref="bool"/>
        /// </returns>
        bool CanConvertMeasurement();
    }
}
