/*
 * Reads intersection curves, defined by two surfaces and a list of crossing points, from a PRC
 * stream, and evaluates points on them. PRCCrossingPoint holds one sampled point with its UV on
 * each surface, its tangent and its curve parameter. GetPoint finds the two crossing points around
 * a parameter and interpolates linearly between them to get a target. It then walks from the lower
 * crossing point along its tangent, projecting onto Surface1 and then Surface2 until the three
 * points agree within the context tolerance. The context saved in Read supplies that tolerance,
 * and each GetPoint call rewrites the shared points list.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCCrossingPoint
    {
        public BBVector3 Position { get; private set; }

        public BBVector2 UVSurface1 { get; private set; }

        public BBVector2 UVSurface2 { get; private set; }

        public BBVector3 Tangent { get; private set; }

        public double Parameter { get; private set; }

        public double Scale { get; private set; }

        public Byte Flags { get; private set; }

        public PRCCrossingPoint()
        {
        }

        /// <summary>
        /// Fields are read in record order: position, two UV pairs as separate doubles, tangent,
        /// parameter, scale and a one-byte flag value.
        /// </summary>
        internal static PRCCrossingPoint Read(PRCReader prcReader)
        {
            prcReader.Indent("CrossingPoint");

            PRCCrossingPoint newCP = new PRCCrossingPoint();

            newCP.Position = prcReader.ReadPoint3D("Position");

            double u = prcReader.ReadDouble("UVSurface1.X");
            double v = prcReader.ReadDouble("UVSurface1.Y");
            newCP.UVSurface1 = new BBVector2(u, v);

            u = prcReader.ReadDouble("UVSurface2.X");
            v = prcReader.ReadDouble("UVSurface2.Y");
            newCP.UVSurface2 = new BBVector2(u, v);

            newCP.Tangent = prcReader.ReadPoint3D("Tangent");
            newCP.Parameter = prcReader.ReadDouble("Parameter");
            newCP.Scale = prcReader.ReadDouble("Scale");
            newCP.Flags = prcReader.ReadCharacter("Flags");

            prcReader.Dedent("CrossingPoint");

            return newCP;
        }
    }

    public class PRCCurveIntersection : APRCCurve
    {
        public PRCTransformation Transform { get; private set; }

        public PRCParameterization Parameterization { get; private set; }

        /// <summary>
        /// Kept from Read because GetPoint needs its Tolerance.
        /// </summary>
        private PRCTopoContext m_oContext;
        public APRCSurface Surface1 { get; private set; }

        public APRCSurface Surface2 { get; private set; }

        public bool Sense1 { get; private set; }

        public bool Sense2 { get; private set; }

        public bool SenseCross { get; private set; }

        public uint CrossingsCount { get; private set; }

        public PRCCrossingPoint[] Crossings { get; private set; }

        public BBVector3 StartLimit { get; private set; }

        public uint StartLimitType { get; private set; }

        public BBVector3 EndLimit { get; private set; }

        public uint EndLimitType { get; private set; }

        public double ChordError { get; private set; }

        public double AngleError { get; private set; }

        public bool ParamRespected { get; private set; }

        /// <summary>
        /// Cleared at the start of each GetPoint and filled with the positions visited by that
        /// call, so it reflects only the most recent evaluation on this instance.
        /// </summary>
        List<BBVector3> points = new List<BBVector3>();

        public PRCCurveIntersection() : base(21)
        {
        }

        internal new static APRCCurve Read(
            PRCReader prcReader,
            PRCTopoContext pContext,
            bool pReadType = true)
        {
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger();
                if (type != 21)
                {
                    return null;
                }
            }

            prcReader.Indent("CurveIntersection");

            PRCCurveIntersection newCurve = new PRCCurveIntersection();
            newCurve.m_oContext = pContext;

            newCurve.ReadBase(prcReader);

            bool uHasTransform = prcReader.ReadBoolean("Hastransformation");
            if (uHasTransform)
            {
                newCurve.Transform = PRCTransformation.Read(prcReader, false);
            }

            newCurve.Parameterization = PRCParameterization.Read(prcReader);
            // Both surface pointers are resolved through the context while reading, so Surface1
            // and Surface2 hold surfaces rather than pointers.
            newCurve.Surface1 = PRCPtrSurface.Read(prcReader, pContext).GetSurface(pContext);
            newCurve.Surface2 = PRCPtrSurface.Read(prcReader, pContext).GetSurface(pContext);
            newCurve.Sense1 = prcReader.ReadBoolean("Sense1");
            newCurve.Sense2 = prcReader.ReadBoolean("Sense2");
            newCurve.SenseCross = prcReader.ReadBoolean("SenseCross");
            newCurve.CrossingsCount = prcReader.ReadUnsignedInteger("CrossingsCount");
            var crossings = new List<PRCCrossingPoint>();

            // GetPoint stops scanning at the first crossing whose Parameter exceeds the target, so
            // it relies on the stored order having increasing parameters.
            for (uint i = 0; i < newCurve.CrossingsCount; ++i)
            {
                crossings.Add(PRCCrossingPoint.Read(prcReader));
            }

            newCurve.Crossings = crossings.ToArray();

            newCurve.StartLimit = prcReader.ReadPoint3D("StartLimit");
            newCurve.StartLimitType = prcReader.ReadUnsignedInteger("StartLimitType");
            newCurve.EndLimit = prcReader.ReadPoint3D("EndLimit");
            newCurve.EndLimitType = prcReader.ReadUnsignedInteger("EndLimitType");
            newCurve.ChordError = prcReader.ReadDouble("ChordError");
            newCurve.AngleError = prcReader.ReadDouble("AngleError");
            newCurve.ParamRespected = prcReader.ReadBoolean("ParamRespected");

            prcReader.Dedent("CurveIntersection");

            return newCurve;
        }

        internal override APRCCurve GetDerivativeCurve()
        {
            throw new NotImplementedException("curveintersection.getderivative");
        }

        internal override BBVector3 GetPoint(double pParam)
        {
            double param = this.Parameterization.EvaluateImplicitParameter(pParam);
            points.Clear();

            DoubleComparer cmp = new DoubleComparer();

            // i counts the crossings whose Parameter is below param. Example with parameters 0, 1,
            // 2 and param 1.5: indices 0 and 1 are passed, index 2 ends the loop, so i = 2; an
            // exact match returns that crossing's position directly.
            int i = 0;
            for (uint ui = 0; ui < this.CrossingsCount; ++ui)
            {
                PRCCrossingPoint cp = this.Crossings[ui];
                if (cmp.Equals(cp.Parameter, param))
                {
                    return cp.Position;
                }

                if (param < cp.Parameter)
                {
                    break;
                }

                ++i;
            }

            // With no crossings the start limit is returned, and with one crossing its position,
            // because interpolation needs two.
            if (this.Crossings.Length < 2)
            {
                return this.Crossings.Length == 1 ? this.Crossings[0].Position : this.StartLimit;
            }

            // Clamping to 1..Length−1 always gives a valid pair, and beyond the ends the same
            // formula extrapolates. Example: param 1.5 between parameters 1 and 2 gives fraction
            // 0.5, the midpoint; param 3 clamps i to 2 and gives fraction 2.
            i = Math.Max(1, Math.Min(i, this.Crossings.Length - 1));
            PRCCrossingPoint pNaiveCrossingPoint = this.Crossings[i-1];
            PRCCrossingPoint nCrossingPoint = this.Crossings[i];

            BBVector3 centerDifference = nCrossingPoint.Position - pNaiveCrossingPoint.Position;
            BBVector3 naiveLocation = pNaiveCrossingPoint.Position + 
                centerDifference * (param - pNaiveCrossingPoint.Parameter) / 
                ( nCrossingPoint.Parameter -  pNaiveCrossingPoint.Parameter );

            BBVector3 tangent = pNaiveCrossingPoint.Tangent;
            BBVector3 p = pNaiveCrossingPoint.Position;
            points.Add(p);
            points.Add(p);
            points.Add(p + tangent * 0.00001);
            points.Add(p);

            double toleranceSquared = m_oContext.Tolerance * m_oContext.Tolerance;
            int z = 0;
            // At most eight iterations run; if none of them is accepted, the last Surface2
            // projection is returned.
            while (z++ < 8)
            {
                // Speed is the step along the tangent whose projection on the chord direction
                // reaches the target's projection; clamping to ±ChordError limits each step.
                double speed = BBVector3.Dot(naiveLocation - p, centerDifference) / BBVector3.Dot(tangent, centerDifference); ;

                speed = Math.Max(Math.Min(speed, this.ChordError), -this.ChordError);

                BBVector3 guess = p + speed * tangent;
                points.Add(guess);

                // The guess is projected onto Surface1, and that result onto Surface2; normals are
                // flipped when a sense flag is false so that their cross product gives the curve's
                // direction.
                BBVector2 uv1 = Surface1.Parameterize(guess);
                BBVector3 s1 = Surface1.GetPoint(uv1.X, uv1.Y);
                points.Add(s1);
                BBVector3 normal1 = Surface1.GetNormal(uv1.X, uv1.Y);
                if (!this.Sense1)
                {
                    normal1 = -normal1;
                }

                points.Add(s1 + normal1 * 0.00001);
                points.Add(s1);

                BBVector2 uv2 = Surface2.Parameterize(s1);
                BBVector3 s2 = Surface2.GetPoint(uv2.X, uv2.Y);
                points.Add(s2);
                BBVector3 normal2 = Surface2.GetNormal(uv2.X, uv2.Y);
                if (!this.Sense2)
                {
                    normal2 = -normal2;
                }

                points.Add(s2 + normal2 * 0.00001);
                points.Add(s2);

                // The guess is accepted only when guess, Surface1 point and Surface2 point are
                // pairwise within tolerance.
                if (PointIsCorrect(guess, s1, s2, toleranceSquared))
                {
                    return guess;
                }

                // Otherwise restart from the Surface2 point, moving along the cross product of the
                // two normals, which is tangent to both surfaces there.
                p = s2;
                tangent = BBVector3.Cross(normal1, normal2);
                tangent.Normalize();
                points.Add(p + tangent * 0.00001);
                points.Add(p);
            }
            points.Add(p);
            return p;
        }

        /// <summary>
        /// Compares squared lengths with the squared tolerance to avoid square roots; for example,
        /// a tolerance of 0.01 accepts squared distances below 0.0001. Returns false as soon as one
        /// pair is too far apart.
        /// </summary>
        private bool PointIsCorrect(BBVector3 pGuess, BBVector3 pS1, BBVector3 pS2, double pToleranceSquared)
        {
            if ((pGuess - pS1).LengthSquared() < pToleranceSquared)
            {
                if ((pS1 - pS2).LengthSquared() < pToleranceSquared)
                {
                    return (pGuess - pS2).LengthSquared() < pToleranceSquared;
                }
            }

            return false;
        }

        internal override List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength)
        {
            // Samples over the parameterization's whole interval through the base overload.
            return GetPointsAdaptive(pTolerance, pMinimumEdgeLength, Parameterization.MinValue, Parameterization.MaxValue);
        }

        internal override BBVector3 GetStartPoint()
        {
            throw new NotImplementedException();
        }

        internal override BBVector3 GetEndPoint()
        {
            throw new NotImplementedException();
        }

        internal override BBVector3 GetTangent(double pParam)
        {
            throw new NotImplementedException();
        }

        internal override double Parameterize(BBVector3 pPoint)
        {
            throw new NotImplementedException();
        }
    }
}
