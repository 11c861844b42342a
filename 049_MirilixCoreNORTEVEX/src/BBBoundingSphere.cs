using System;

namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// Represents a bounding sphere in 3D space (BBVector3).
    /// </summary>
    public class BBBoundingSphere
    {
        // Center of the sphere.
        private BBVector3 _Center;

        /// <summary>
        /// Gets the Center of the BBBoundingSphere.
        /// </summary>
        public BBVector3 Center
        {
            get { return _Center; }
        }

        private double _Radius;

        /// <summary>
        /// Gets the Radius of the BBBoundingSphere.
        /// </summary>
        public Double Radius
        {
            get { return _Radius; }
        }


        /// <summary>
        /// Creates a new BBBoundingSphere instance.
        /// </summary>
        /// <param name="pCenter">Center of the BBBoundingSphere.</param>
        /// <param name="pRadius">Radius of the BBBoundingSphere.</param>
        public BBBoundingSphere(BBVector3 pCenter, double pRadius)
        {
            _Center = pCenter;
            _Radius = pRadius;
        }


        /// <summary>
        /// Tests the intersection between a BBBoundingSphere and a BBBoundingBox.
        /// </summary>
        /// <param name="pBoundingSphere">Bounding sphere to test against.</param>
        /// <param name="pBoundingBox">Bounding box to test against.</param>
        /// <returns>True, which means Intersect.</returns>
        public static bool Intersects(BBBoundingSphere pBoundingSphere, BBBoundingBox pBoundingBox)
        {
            // A centre inside the box always intersects, whatever the radius.
            if (pBoundingBox.Contains(pBoundingSphere.Center))
            {
                return true;
            }

            // Clamping the centre component-wise to the box gives the closest box point to the
            // centre; for example centre (5,0,0) with box (-1,-1,-1)..(1,1,1) clamps to (1,0,0),
            // distance squared 16.
            BBVector3 temp = pBoundingSphere.Center;
            temp = BBVector3.Maximize(temp, pBoundingBox.Minimum);
            temp = BBVector3.Minimize(temp, pBoundingBox.Maximum);

            // Squared distances avoid a square root; a point exactly at the radius counts as
            // touching.
            return BBVector3.DistanceSquared(temp, pBoundingSphere.Center) <= pBoundingSphere.Radius * pBoundingSphere.Radius;
        }
    } // BBBoundingSphere class
}
