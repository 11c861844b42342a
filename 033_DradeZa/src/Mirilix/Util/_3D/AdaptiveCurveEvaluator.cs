using System.Collections.Generic;

using Mirilix.PRC.Types;

namespace Mirilix.Util._3D
{
	/// <summary>
	/// Evaluates a function iteratively until accuracy tolerance is reached.
	/// </summary>
	public class AdaptiveCurveEvaluator : AAdaptiveEvaluator<double>
	{
		/// <summary>
		/// The seed middle is the arithmetic mean. For example, 0 and 1 give 0.5.
		/// </summary>
		public AdaptiveCurveEvaluator(
			AAdaptiveEvaluator<double>.PointEvaluator pEvaluator,
			double pStart,
			double pEnd,
			double pTolerance)
			: base(pEvaluator, pStart, (pStart + pEnd) / 2, pEnd, pTolerance)
		{ }

		protected override double AverageParameterValue(NodePair pair)
		{
			return (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;
		}

		/// <summary>
		/// Evaluates the function at entered points, until the difference in the middle
		/// of the two points is smaller than the tolerance.  This will run fastest if 
		/// the function is mostly linear.
		/// </summary>
		/// <returns>List of evaluated points and their original parameter values</returns>
		public LinkedList<AAdaptiveEvaluator<double>.Node> EvaluateToNodes()
		{
			return base.EvaluateToNodes( 
				delegate(NodePair pair, out Node node)
				{
					// Parameter midpoint of the pair. For example, 0.25 and 0.5 give 0.375.
					double dAverageParameterValue = (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;

					//Evaluate the point at the average parameter value
					PRCVector3d oAverageOfSegment = m_oPointEvaluator(dAverageParameterValue);

					//Get midpoint of segment 
					PRCVector3d oMidpoint = (pair.A.Value.Position + pair.B.Value.Position) / 2;

					//If midpoint of segment and the surface evaluation are further apart than the tolerance, subdivide
					if ((oAverageOfSegment - oMidpoint).LengthSquared() > m_dTolerance)
					{
						// The node stores the point already evaluated, so an accepted split costs
						// no second evaluation.
						node = new AAdaptiveEvaluator<double>.Node(oAverageOfSegment, dAverageParameterValue);
						return true;
					}
					else
					{
						// The out parameter must be assigned. A false return tells the caller to
						// ignore it.
						node = null;
						return false;
					}
				});
		}

		/// <summary>
		/// Same as EvaluateToNodes, but return the nodes as a list
		/// </summary>
		public List<AAdaptiveEvaluator<double>.Node> EvaluateToList()
		{
			// This subdivider is identical to the one in EvaluateToNodes. A change to the split
			// rule must be made in all four methods, or the outputs will differ.
			return base.EvaluateToList(
				delegate(NodePair pair, out Node node)
				{
					double dAverageParameterValue = (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;

					//Evaluate the point at the average parameter value
					PRCVector3d oAverageOfSegment = m_oPointEvaluator(dAverageParameterValue);

					//Get midpoint of segment 
					PRCVector3d oMidpoint = (pair.A.Value.Position + pair.B.Value.Position) / 2;

					//If midpoint of segment and the surface evaluation are further apart than the tolerance, subdivide
					if ((oAverageOfSegment - oMidpoint).LengthSquared() > m_dTolerance)
					{
						node = new AAdaptiveEvaluator<double>.Node(oAverageOfSegment, dAverageParameterValue);
						return true;
					}
					else
					{
						node = null;
						return false;
					}
				});
		}

		/// <summary>
		/// Same as EvaluateToList, but just return the evaluated points as PRCVectors
		/// </summary>
		public List<PRCVector3d> EvaluateToPRCVectorList()
		{
			// The same subdivider again. It must stay in step with EvaluateToNodes.
			return base.EvaluateToPRCVectorList(
				delegate(NodePair pair, out Node node)
				{
					double dAverageParameterValue = (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;

					//Evaluate the point at the average parameter value
					PRCVector3d oAverageOfSegment = m_oPointEvaluator(dAverageParameterValue);

					//Get midpoint of segment 
					PRCVector3d oMidpoint = (pair.A.Value.Position + pair.B.Value.Position) / 2;

					//If midpoint of segment and the surface evaluation are further apart than the tolerance, subdivide
					if ((oAverageOfSegment - oMidpoint).LengthSquared() > m_dTolerance)
					{
						node = new AAdaptiveEvaluator<double>.Node(oAverageOfSegment, dAverageParameterValue);
						return true;
					}
					else
					{
						node = null;
						return false;
					}
				});
		}

		/// <summary>
		/// Same as EvaluateToList, but just return the evaluated points as Vector3s
		/// </summary>
		public List<SlimDX.Vector3> EvaluateToVector3List()
		{
			// The same subdivider again. It must stay in step with EvaluateToNodes.
			return base.EvaluateToVector3List(
				delegate(NodePair pair, out Node node)
				{
					double dAverageParameterValue = (pair.A.Value.ParameterValue + pair.B.Value.ParameterValue) / 2;

					//Evaluate the point at the average parameter value
					PRCVector3d oAverageOfSegment = m_oPointEvaluator(dAverageParameterValue);

					//Get midpoint of segment
					PRCVector3d oMidpoint = (pair.A.Value.Position + pair.B.Value.Position) / 2;

					//If midpoint of segment and the surface evaluation are further apart than the tolerance, subdivide
					if ((oAverageOfSegment - oMidpoint).LengthSquared() > m_dTolerance)
					{
						node = new AAdaptiveEvaluator<double>.Node(oAverageOfSegment, dAverageParameterValue);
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
