/*
 * Keeps an axis-aligned box as its lowest and highest corner plus the distance between them. The
 * box is built from points or grown by Union, and it can test whether a point lies inside it and
 * how two boxes overlap. The constructor and Union both refresh Diameter whenever they set the
 * corners, so the three fields stay in step unless a caller writes the public fields directly.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.NORTEVEX {
    public partial struct BBBoundingBox {
        public BBVector3 Minimum;
        public BBVector3 Maximum;
        public double Diameter;

        /// <summary>
        /// The box that holds nothing (as FromPoints gives for no points): the first Union takes the
        /// other's limits.
        /// </summary>
        public static readonly BBBoundingBox Empty = FromPoints(new BBVector3[0]);

        public static BBBoundingBox FromPoints(IEnumerable<BBVector3> pVerts) {
            // Limits start inverted at double.MaxValue and double.MinValue on every axis, so the
            // first point replaces both; with no points the box keeps these limits. Example:
            // (1,5,0) and (3,2,4) give Minimum (1,2,0) and Maximum (3,5,4).
            var pMin = new BBVector3(double.MaxValue, double.MaxValue, double.MaxValue);
            var pMax = new BBVector3(double.MinValue, double.MinValue, double.MinValue);
            foreach (var pVertex in pVerts) {
                if (pVertex.X < pMin.X) pMin.X = pVertex.X;
                if (pVertex.X > pMax.X) pMax.X = pVertex.X;

                if (pVertex.Y < pMin.Y) pMin.Y = pVertex.Y;
                if (pVertex.Y > pMax.Y) pMax.Y = pVertex.Y;

                if (pVertex.Z < pMin.Z) pMin.Z = pVertex.Z;
                if (pVertex.Z > pMax.Z) pMax.Z = pVertex.Z;
            }
            return new BBBoundingBox(pMin, pMax);
        }

        public BBBoundingBox(BBVector3 pMin, BBVector3 pMax) {
            this.Minimum = pMin;
            this.Maximum = pMax;
            // Diameter is computed here and recomputed whenever Union changes Minimum and Maximum.
            Diameter = (pMax - pMin).Length();
        }
        /// <summary>
        /// Index 1 gives Maximum; 0 and any other value give Minimum.
        /// </summary>
        public BBVector3 this[int i] {
            get {
                switch (i) {
                    case 0:
                        return this.Minimum;
                    case 1:
                        return this.Maximum;
                    default:
                        return this.Minimum;
                }
            }
        }
        /// <summary>
        /// Comparisons are strict, so a point lying on a face or corner counts as outside.
        /// </summary>
        public bool Contains(BBVector3 pPosition) {
            return pPosition.X > this.Minimum.X &&
                pPosition.Y > this.Minimum.Y &&
                pPosition.Z > this.Minimum.Z &&
                pPosition.X < this.Maximum.X &&
                pPosition.Y < this.Maximum.Y &&
                pPosition.Z < this.Maximum.Z;
        }

        /// <summary>
        /// Contains means pA lies within pB, limits included; when pB lies within a larger pA the
        /// result is Intersects. Boxes that only touch, such as pA.Maximum.X equal to pB.Minimum.X,
        /// are not Disjoint because the tests use strict comparisons.
        /// </summary>
        public static ContainmentType Contains(BBBoundingBox pA, BBBoundingBox pB) {
            //test if all corner is in the same side of a face by just checking min and max
            if (pA.Maximum.X < pB.Minimum.X || pA.Minimum.X > pB.Maximum.X)
                return ContainmentType.Disjoint;

            if (pA.Maximum.Y < pB.Minimum.Y || pA.Minimum.Y > pB.Maximum.Y)
                return ContainmentType.Disjoint;

            if (pA.Maximum.Z < pB.Minimum.Z || pA.Minimum.Z > pB.Maximum.Z)
                return ContainmentType.Disjoint;


            //test if pA is completely contained within pB
            if (pA.Minimum.X >= pB.Minimum.X && pA.Maximum.X <= pB.Maximum.X &&
                pA.Minimum.Y >= pB.Minimum.Y && pA.Maximum.Y <= pB.Maximum.Y &&
                pA.Minimum.Z >= pB.Minimum.Z && pA.Maximum.Z <= pB.Maximum.Z)
                return ContainmentType.Contains;

            //if not completely contained but intersects
            return ContainmentType.Intersects;
        }

        public void Union(BBVector3 pVertex) {
            Minimum = BBVector3.Minimize(pVertex, this.Minimum);
            Maximum = BBVector3.Maximize(pVertex, this.Maximum);
            Diameter = (Maximum - Minimum).Length();
        }

        public void Union(BBBoundingBox pBB) {
            Minimum = BBVector3.Minimize(pBB.Minimum, this.Minimum);
            Maximum = BBVector3.Maximize(pBB.Maximum, this.Maximum);
            Diameter = (Maximum - Minimum).Length();
        }

        public BBVector3 Center {
            // This is the midpoint of the corners: Minimum (1,2,0) and Maximum (3,5,4) give
            // (2,3.5,2).
            get { return (Minimum + Maximum) / 2.0; }
        }

    }
}
