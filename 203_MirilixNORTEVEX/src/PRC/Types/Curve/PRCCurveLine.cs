using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
    /// <summary>
    /// An infinite line. The line is oriented along the local X axis and can be translated and transformed by a local 
    /// transformation to the some global coordinates of the CAD, which may or may not exist.
    /// </summary>
    public class PRCCurveLine : APRCCurve
    {
        /// <summary>
        /// The local transformation.
        /// </summary>
        public PRCTransformation Transform { get; private set; }

        /// <summary>
        /// Defines the parameterization of this line.
        /// </summary>
        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// Indicates if a local transformation must be used
        /// </summary>
        public bool HasTransform { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PRCCurveLine() : base(PRCConstants.TYPE_CRV_LINE)
        {
        }

        /// <summary>
        /// Statically deserializes a CurveLine from the PRC writer to a new data structure.
        /// </summary>
        /// <param name="pReader">The reader object through which the data structure will be read.</param>
        /// <param name="pBlockType">Indicates if this call must read the type of the PRC structure in the reader.</param>
        /// <returns>The deserialized data structure.</returns>
        internal static PRCCurveLine Read(PRCReader pReader, bool pBlockType = true)
        {
            if (pBlockType && PRCConstants.TYPE_CRV_LINE != pReader.ReadUnsignedInteger())
                return null;

            pReader.Indent("CurveLine");
            var crv = new PRCCurveLine();
            crv.ReadBase(pReader);

            // Assignment inside the condition stores the flag; when it is false, Transform stays
            // null and the line lies on the local X axis.
            if (crv.HasTransform = pReader.ReadBoolean("hasTransform"))
                crv.Transform = PRCTransformation.Read(pReader, pBlockType: false);

            crv.Parameterization = PRCParameterization.Read(pReader);

            pReader.Dedent("CurveLine");

            return crv;
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            // The local X coordinate is the parameter mapped back by the parameterization, so the
            // point's distance along the line equals that value.
            var d = Parameterization.InverseInterval(pParam);
            if (HasTransform)
            {
                return Transform.TransformVector(new BBVector3(d, 0, 0));
            }
            return new BBVector3(d, 0, 0);
        }

        /// <summary>
        /// A line needs no subdivision, so the two end points are enough regardless of tolerance.
        /// </summary>
        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            return new List<BBVector3>
            {
                GetStartPoint(),
                GetEndPoint()
            };
        }

        /// <summary>
        /// The sub-interval version also returns only the two bounding points, evaluated at the
        /// given parameters.
        /// </summary>
        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength, double pIntervalMin, double pIntervalMax)
        {
            return new List<BBVector3>
            {
                GetPoint(pIntervalMin),
                GetPoint(pIntervalMax)
            };
        }

        internal override BBVector3 GetStartPoint()
        {
            return GetPoint(Parameterization.MinValue);
        }

        internal override BBVector3 GetEndPoint()
        {
            return GetPoint(Parameterization.MaxValue);
        }

        /// <summary>
        /// The tangent is the same everywhere, so pParam is not used; only rotation applies, and
        /// the result is normalized to stay unit length under a scaling transformation.
        /// </summary>
        internal override BBVector3 GetTangent(double pParam)
        {
            var r = HasTransform ? Transform.RotateVector(new BBVector3(1, 0, 0)) : new BBVector3(1, 0, 0);
            r.Normalize();
            return r;
        }
    }
}
