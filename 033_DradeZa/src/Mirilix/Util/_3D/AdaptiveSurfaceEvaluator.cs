using System.Collections.Generic;

using Mirilix.PRC.Types;

namespace Mirilix.Util._3D
{
	/// <summary>
	/// Evaluates a function iteratively until accuracy tolerance is reached.
	/// </summary>
	public class AdaptiveSurfaceEvaluator : AAdaptiveEvaluator<UVPair>
	{
		/// <summary>
		/// Samples are generated only by repeatedly averaging pairs that start from pStart and
		/// pEnd, so they follow the path between those two UV values.
		/// </summary>
		public AdaptiveSurfaceEvaluator(
			AAdaptiveEvaluator<UVPair>.PointEvaluator pGetPoint,
			UVPair pStart,
			UVPair pEnd,
			double pTolerance)
			: base(pGetPoint, pStart, (pStart + pEnd)/2, pEnd, pTolerance)
		{ }

		protected override UVPair AverageParameterValue(NodePair pair)
		{
			return (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;
		}

		/// <summary>
		/// Evaluates the function at entered points, until the difference in the middle
		/// of the two points is smaller than the tolerance.  This will run fastest if 
		/// the function is mostly linear
		/// </summary>
		/// <returns>List of evaluated points and their original parameter values</returns>
		public LinkedList<AAdaptiveEvaluator<UVPair>.Node> EvaluateToNodes()
		{
			return base.EvaluateToNodes(
				delegate(NodePair pair, out Node node) 
				{
					// The UV midpoint of the pair comes from UVPair's own + and / operators.
					UVPair oAverage = (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;

					//Evaluate the point at the average parameter value
					PRCVector3d oAverageOfSegment = m_oPointEvaluator(oAverage);

					//Get midpoint of segment 
					PRCVector3d oMidpoint = (pair.A.Value.Position + pair.B.Value.Position) / 2;

					//If midpoint of segment and the surface evaluation are further apart than the tolerance, subdivide
					if ((oAverageOfSegment - oMidpoint).LengthSquared() > m_dTolerance)
					{
						node = new AAdaptiveEvaluator<UVPair>.Node(oAverageOfSegment, oAverage);
						return true;
					}
					else
					{
						node = null;
						return false;
					}
				});
		}
	}
}
