namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// Gridified region wrapper that does checks based on difference threshold
    /// </summary>
    public class DiffRegionWrapper : ARegionWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiffRegionWrapper"/> class.
        /// </summary>
        /// <param name="pHistogram">Grid to work off of</param>
        /// <param name="pDensity">Density threshold when grouping regions</param>
        public DiffRegionWrapper(Histogram pHistogram, int pDensity)
            : base(pHistogram, pDensity, true)
        {
        }

        /// <summary>
        /// Does the passed in x and y pass the check?
        /// </summary>
        /// <param name="pX">x location</param>
        /// <param name="pY">y location</param>
        /// <returns>True if thie location passes, false otherwise</returns>
        protected override bool Compare(int pX, int pY)
        {
            // The grid is indexed row first, so y comes before x. A cell passes when its count is
            // at or above the density. With the Printed preset density of 2, a count of 2 passes
            // and a count of 1 does not.
            return _grid[pY, pX] >= _density;
        }
    }
}
