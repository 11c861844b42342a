/*
 * Holds the vectors whose bounding boxes touch one grid cell and picks a snap result among them.
 * AddVector appends without checking for duplicates. TrySnap tests every stored vector against the
 * point and keeps the one whose reported distance value is smallest. When intersection snapping is
 * on and no snap angle is set, the candidates are also tried in pairs, and an intersection within
 * reach takes priority over the closest vector.
 */
namespace DradeZa.Measurement.Vector
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    internal class PDFVectorGridRegion
    {
        /// <summary>
        /// Cell rectangle in offset page coordinates, exposed through BBox.
        /// </summary>
        private RectangleF m_bbox;

        private List<DradeZa.Measurement.Vector.PDFVector> m_vectors;

        public PDFVectorGridRegion(RectangleF pBBox)
        {
            this.m_bbox = pBBox;
            this.m_vectors = new List<DradeZa.Measurement.Vector.PDFVector>();
        }

        internal void AddVector(DradeZa.Measurement.Vector.PDFVector avector)
        {
            this.m_vectors.Add(avector);
        }

        /// <summary>
        /// Outputs start as an empty point, endpoint true, no vector and no intersection, and keep
        /// those values when the intersection step does not apply.
        /// </summary>
        internal bool TrySnap(System.Drawing.PointF apoint, PDFVectorDataSnapAngle asnapangle, float amaxdistance, out System.Drawing.PointF aresult, out bool areultendpoint, out DradeZa.Measurement.Vector.PDFVector aresultvector, out bool aresultintersection)
        {
            System.Drawing.PointF closest;
            float num;
            DradeZa.Measurement.Vector.PDFVector vector;
            aresult = System.Drawing.PointF.Empty;
            areultendpoint = true;
            aresultvector = null;
            aresultintersection = false;
            List<DradeZa.Measurement.Vector.PDFVector> list = null;
            closest = System.Drawing.PointF.Empty;
            float maxValue = float.MaxValue;
            bool flag2 = false;
            DradeZa.Measurement.Vector.PDFVector vector2 = null;
            foreach (DradeZa.Measurement.Vector.PDFVector vector3 in this.m_vectors)
            {
                // aresult and areultendpoint are overwritten by every test, so the best values are
                // copied into closest and flag2 as they are found.
                if (vector3.ᐁ(apoint, asnapangle, amaxdistance, out aresult, out areultendpoint, out num))
                {
                    // Intersection candidates are collected only when the preference is on and
                    // asnapangle is None.
                    if (PreferenceKeg.SnapToIntersections && (asnapangle == PDFVectorDataSnapAngle.None))
                    {
                        if (list == null)
                        {
                            list = new List<DradeZa.Measurement.Vector.PDFVector>();
                        }
                        list.Add(vector3);
                    }
                    if (num < maxValue)
                    {
                        maxValue = num;
                        closest = aresult;
                        flag2 = areultendpoint;
                        vector2 = vector3;
                    }
                }
            }
            if (list != null)
            {
                System.Drawing.PointF intersection = System.Drawing.PointF.Empty;
                float num3 = float.MaxValue;
                // Each candidate is passed with itself and then with each later candidate, so
                // every pair is tried once. intersection and num3 are passed by ref and carry the
                // best result from call to call.
                for (int i = 0; i < list.Count; i++)
                {
                    vector = list[i];
                    vector.ᐁ(apoint, vector, amaxdistance, ref intersection, ref num3);
                    for (int j = i + 1; j < list.Count; j++)
                    {
                        vector.ᐁ(apoint, list[j], amaxdistance, ref intersection, ref num3);
                    }
                }
                // An intersection is used only if num3 ends below the reach. It is then reported
                // as an endpoint with no vector.
                if (num3 < amaxdistance)
                {
                    aresult = intersection;
                    areultendpoint = true;
                    aresultintersection = true;
                    aresultvector = null;
                    return true;
                }
            }
            // Otherwise the closest single vector is returned, if any vector snapped at all.
            if (vector2 != null)
            {
                aresult = closest;
                areultendpoint = flag2;
                aresultvector = vector2;
                return true;
            }
            return false;
        }

        internal int VectorCount() => 
            this.m_vectors.Count;

        public RectangleF BBox =>
            this.m_bbox;
    }
}
