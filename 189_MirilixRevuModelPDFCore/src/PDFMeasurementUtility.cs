using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core.Models;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.PDF.Core
{
	/// <summary>
	/// class to expose PDF Utility functions.
	/// </summary>
	public class PDFMeasurementUtility : IMeasurementUtility
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public PDFMeasurementUtility(PDFMeasurementContext pMeasurementContext)
		{
			// A null context is allowed; _currentMeasure then yields null and
			// CanConvertMeasurement returns false.
			_measurementContext = pMeasurementContext;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Measurement context used for measurement conversions
		/// </summary>
		private readonly PDFMeasurementContext _measurementContext;

		/// <summary>
		/// Current measurement context
		/// </summary>
		private Measure _currentMeasure
		{
			// Read through the context on every call, so a later change to CurrentMeasure takes
			// effect without rebuilding this utility.
			get { return _measurementContext == null ? null : _measurementContext.CurrentMeasure; }
		}

		#endregion

		#region Methods IMeasurementUtility

		/// <summary>
		/// Determines if measurement conversions are possible in the current measurement context
		/// </summary>
		/// <returns></returns>
		public bool CanConvertMeasurement()
		{
			// Measurement must not be null
			return _currentMeasure != null;
		}

		/// <summary>
		/// Calculates an angle using Origin.  Returns result as scale.
		/// </summary>
		/// <param name="pPointA">ref Point A</param>
		/// <param name="pPointB">Vertex</param>
		/// <param name="pPointC">Point C</param>
		/// <returns>Angle</returns>
		public float AngleScaled(BBPointF pPointA, BBPointF pPointB, BBPointF pPointC)
		{
			// The measure is passed even when null; callers are expected to check
			// CanConvertMeasurement first.
			return GraphicUtil.AngleScaled(pPointA, pPointB, pPointC, _currentMeasure);
		}

		/// <summary>
		/// Flattens a vertex in an annotation.  Internally flattens the
		/// bezier curve in the area of the vertex.
		/// </summary>
		/// <param name="pPoints">Polypoint List</param>
		/// <param name="pStartVertex">Start Vertex index</param>
		/// <param name="pLimit">When to stop flattening</param>
		/// <param name="pCurveToleranceQuality">User-Defined curve flattening quality</param>
		/// <returns></returns>
		public List<BBPointF> FlattenCurve(IPolyPointList pPoints, int pStartVertex, int pLimit, CurveToleranceQuality pCurveToleranceQuality)
		{
			// The list must be a PDFPolyPointList; any other IPolyPointList becomes null after the
			// cast and its PolyPointList access throws NullReferenceException.
			return GraphicUtil.FlattenCurve((pPoints as PDFPolyPointList).PolyPointList, pCurveToleranceQuality, pStartVertex, pLimit);
		}

		/// <summary>
		/// Flattens a curve by Bezier equations using the start and end points and control points.  
		/// </summary>
		/// <param name="pStartPoint">Start Point of the curve</param>
		/// <param name="pControlPoint1">First Control Point of the curve</param>
		/// <param name="pControlPoint2">Second Control Point of the curve</param>
		/// <param name="pEndPoint">End Point of the curve</param>
		/// <param name="pAddFirstPoint">Externally adding first point so we don't duplicate.</param>
		/// <param name="pCurveToleranceQuality">User-Defined curve flattening quality</param>
		/// <returns></returns>
		public List<BBPointF> FlattenCurve(BBPointF pStartPoint, BBPointF pControlPoint1, BBPointF pControlPoint2, BBPointF pEndPoint,
										   bool pAddFirstPoint, CurveToleranceQuality pCurveToleranceQuality)
		{
			// Parameter order differs from this method's signature: quality comes before the
			// add-first-point flag.
			return GraphicUtil.FlattenCurve(pStartPoint, pControlPoint1, pControlPoint2, pEndPoint, pCurveToleranceQuality, pAddFirstPoint);
		}

		/// <summary>
		/// Calculates the scaled area given a list of points. The area is scaled
		/// with the currently active measurement object.
		/// </summary>
		/// <param name="pPoints">NEW List of points to calculate area</param>
		/// <returns></returns>
		public float GetAreaScaled(IPolyPointList pPoints)
		{
			// Same cast rule as FlattenCurve: only a PDFPolyPointList works here.
			return GraphicUtil.GetAreaScaled((pPoints as PDFPolyPointList).PolyPointList, _currentMeasure);
		}

		/// <summary>
		/// Calculates the scaled area given a list of points. The area is scaled
		/// with the currently active measurement object.
		/// </summary>
		/// <param name="pStartPoint">Start Point</param>
		/// <param name="pEndPoint">Last point in the list; also closes the loop.</param>
		/// <returns></returns>
		public float GetAreaScaled(BBPointF pStartPoint, BBPointF pEndPoint)
		{

			return GraphicUtil.GetAreaScaled(pStartPoint, pEndPoint, _currentMeasure);
		}

		/// <summary>
		/// Get scaled length of a path
		/// </summary>
		/// <param name="pPoints">A collection of points</param>
		/// <param name="pClose">Whether to close the path and count from the last point to the first point.</param>
		/// <returns>Length of the path</returns>
		public float GetLengthScaled(IPolyPointList pPoints, bool pClose)
		{
			// pClose adds the segment from the last point back to the first; the PDFPolyPointList
			// cast rule applies.
			return GraphicUtil.GetLengthScaled((pPoints as PDFPolyPointList).PolyPointList, pClose, _currentMeasure);
		}

		/// <summary>
		/// Get scaled distance between a pair of points
		/// </summary>
		/// <param name="pPoint1">First point</param>
		/// <param name="pPoint2">Second point</param>
		/// <returns>Scaled distance between the points</returns>
		public float LineLengthScaled(BBPointF pPoint1, BBPointF pPoint2)
		{
			return GraphicUtil.LineLengthScaled(pPoint1, pPoint2, _currentMeasure);
		}

		/// <summary>
		/// Get scaled distance between a pair of points
		/// </summary>
		/// <param name="pPoint1">First point</param>
		/// <param name="pPoint2">Second point</param>
		/// <returns>Scaled distance between the points</returns>
		public float LineLengthScaled(IPolyPointItem pPoint1, BBPointF pPoint2)
		{
			// A point item that is not a PolyPointItem is passed on as null.
			return GraphicUtil.LineLengthScaled(pPoint1 as PolyPointItem, pPoint2, _currentMeasure);
		}

		/// <summary>
		/// Get scaled bezier curve length.
		/// </summary>
		/// <param name="pPoint1">Start point</param>
		/// <param name="pC1">First control point</param>
		/// <param name="pC2">Second control point</param>
		/// <param name="pPoint2">End point</param>
		/// <returns>Scaled bezier curve length</returns>
		public float LineLengthScaled(BBPointF pPoint1, BBPointF pC1, BBPointF pC2, BBPointF pPoint2)
		{
			return GraphicUtil.LineLengthScaled(pPoint1, pC1, pC2, pPoint2, _currentMeasure);
		}
		#endregion
	}
}
