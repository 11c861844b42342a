/*
 * Records a 3D part's bounding vertices after transformation, together with the axis-aligned box
 * around them, so parts can be ordered by depth. Compare orders two instances by the minimum Z of
 * their boxes.
 */
using System;

using Mirilix.NORTEVEX;
using Mirilix.Framework.View.BB3D;

namespace DradeZa.PDFGraphics3D
{
    public class Part3DSortInfo
    {
        public Part3DSortInfo(BBMatrix44 pTransform, PositionColored[] pBoundingVertices)
        {
            // Calculate the max and min x, y, and z points.
            const double minvalue = Double.MaxValue;
            // Each extreme starts at the opposite end of the double range, so the first finite
            // vertex replaces it. With null or empty input, the box keeps Minimum at
            // Double.MaxValue and Maximum at Double.MinValue.
            const double maxvalue = Double.MinValue;
            double max_x = maxvalue;
            double min_x = minvalue;
            double max_y = maxvalue;
            double min_y = minvalue;
            double max_z = maxvalue;
            double min_z = minvalue;
            if (pBoundingVertices != null)
            {
                int index = 0;
                _points = new BBVector3[pBoundingVertices.Length];
                foreach (PositionColored ptc3 in pBoundingVertices)
                {

                    // The bounds come from the transformed positions, not the raw ones, and
                    // _points keeps those transformed positions.
                    BBVector3 point = BBVector3.TransformCoordinate(ptc3.Position, ref pTransform);
                    _points[index++] = point;

                    if (max_x < point.X)
                    {
                        max_x = point.X;
                    }
                    if (min_x > point.X)
                    {
                        min_x = point.X;
                    }
                    if (max_y < point.Y)
                    {
                        max_y = point.Y;
                    }
                    if (min_y > point.Y)
                    {
                        min_y = point.Y;
                    }
                    if (max_z < point.Z)
                    {
                        max_z = point.Z;
                    }
                    if (min_z > point.Z)
                    {
                        min_z = point.Z;
                    }
                }
            }


            _BoundBox = new BBBoundingBox(new BBVector3(min_x, min_y, min_z), new BBVector3(max_x, max_y, max_z));
        }

        /// <summary>
        /// Returns 0 for the same instance, and otherwise compares the two boxes' minimum Z, so a
        /// minimum Z of 1.5 against 3.0 gives a negative result. pOther must not be null.
        /// </summary>
        public int Compare(Part3DSortInfo pOther)
        {
            if (pOther == this)
            {
                return 0;
            }

            return _BoundBox.Minimum.Z.CompareTo(pOther._BoundBox.Minimum.Z);
        }

        private BBVector3[]         _points     = null;
        private BBBoundingBox    _BoundBox   = null;
    }
}
