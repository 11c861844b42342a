using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// The members of the bounding box that the 3D scene (DradeZa.PDFGraphics3D) reads: the eight
    /// corners, the index tables of its edges and faces over those corners, the limits of one or
    /// many boxes seen through a matrix, and the tests against bounding planes (inside a plane is
    /// its front side, where the normal points, as the selection volumes and view planes are built).
    /// </summary>
    public partial struct BBBoundingBox
    {
        /// <summary>
        /// Pairs of corner indexes (into Vertices) of the twelve edges: a line list.
        /// </summary>
        public static readonly short[] BOUNDING_BOX_INDEXES = new short[]
        {
            0, 1, 1, 2, 2, 3, 3, 0,
            4, 5, 5, 6, 6, 7, 7, 4,
            0, 4, 1, 5, 2, 6, 3, 7
        };

        /// <summary>
        /// Triples of corner indexes (into Vertices) of the twelve triangles of the six faces.
        /// </summary>
        public static readonly short[] BOUNDING_BOX_FACE_INDEXES = new short[]
        {
            0, 2, 1, 0, 3, 2, // -Z
            4, 5, 6, 4, 6, 7, // +Z
            0, 1, 5, 0, 5, 4, // -Y
            3, 7, 6, 3, 6, 2, // +Y
            0, 4, 7, 0, 7, 3, // -X
            1, 2, 6, 1, 6, 5  // +X
        };

        /// <summary>
        /// The eight corners: the Minimum face (z = Minimum.Z) counter-clockwise from Minimum,
        /// then the same four at z = Maximum.Z.
        /// </summary>
        public BBVector3[] Vertices
        {
            get
            {
                return new BBVector3[]
                {
                    new BBVector3(Minimum.X, Minimum.Y, Minimum.Z),
                    new BBVector3(Maximum.X, Minimum.Y, Minimum.Z),
                    new BBVector3(Maximum.X, Maximum.Y, Minimum.Z),
                    new BBVector3(Minimum.X, Maximum.Y, Minimum.Z),
                    new BBVector3(Minimum.X, Minimum.Y, Maximum.Z),
                    new BBVector3(Maximum.X, Minimum.Y, Maximum.Z),
                    new BBVector3(Maximum.X, Maximum.Y, Maximum.Z),
                    new BBVector3(Minimum.X, Maximum.Y, Maximum.Z)
                };
            }
        }

        /// <summary>
        /// True for a box that holds no point (as FromPoints gives for no points): Minimum lies
        /// beyond Maximum on some axis.
        /// </summary>
        public bool IsEmpty
        {
            get { return Minimum.X > Maximum.X || Minimum.Y > Maximum.Y || Minimum.Z > Maximum.Z; }
        }

        /// <summary>
        /// The smallest and largest coordinates of the corners transformed by pMatrix.
        /// </summary>
        public void GetBoundingLimits(BBMatrix44 pMatrix, out BBVector3 pMin, out BBVector3 pMax)
        {
            GetBoundingLimits(new[] { this }, pMatrix, out pMin, out pMax);
        }

        /// <summary>
        /// The smallest and largest coordinates of the corners of all the boxes transformed by
        /// pMatrix. With no boxes, pMin is at MaxValue and pMax at MinValue (an empty box).
        /// </summary>
        public static void GetBoundingLimits(IEnumerable<BBBoundingBox> pBoxes, BBMatrix44 pMatrix, out BBVector3 pMin, out BBVector3 pMax)
        {
            pMin = new BBVector3(double.MaxValue, double.MaxValue, double.MaxValue);
            pMax = new BBVector3(double.MinValue, double.MinValue, double.MinValue);
            foreach (BBBoundingBox box in pBoxes)
            {
                foreach (BBVector3 corner in box.Vertices)
                {
                    BBVector3 v = BBVector3.TransformCoordinate(corner, pMatrix);
                    pMin = BBVector3.Minimize(pMin, v);
                    pMax = BBVector3.Maximize(pMax, v);
                }
            }
        }

        /// <summary>
        /// The six face planes of pBox, their normals pointing into the box.
        /// </summary>
        public static BBPlane[] GetInsidePlanes(BBBoundingBox pBox)
        {
            return new BBPlane[]
            {
                new BBPlane(pBox.Minimum, BBVector3.UnitX),
                new BBPlane(pBox.Maximum, -BBVector3.UnitX),
                new BBPlane(pBox.Minimum, BBVector3.UnitY),
                new BBPlane(pBox.Maximum, -BBVector3.UnitY),
                new BBPlane(pBox.Minimum, BBVector3.UnitZ),
                new BBPlane(pBox.Maximum, -BBVector3.UnitZ)
            };
        }

        /// <summary>
        /// With allInside, true when every corner lies on the inner (front) side of every plane or
        /// on it; otherwise true when no plane has the whole box behind it.
        /// </summary>
        public bool IsInBoundingPlanes(BBPlane[] pPlanes, bool allInside)
        {
            BBVector3[] corners = Vertices;
            foreach (BBPlane plane in pPlanes)
            {
                int inside = 0;
                foreach (BBVector3 corner in corners)
                {
                    if (BBPlane.DotCoordinate(plane, corner) >= 0)
                    {
                        inside++;
                    }
                }

                if (allInside ? inside < corners.Length : inside == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
