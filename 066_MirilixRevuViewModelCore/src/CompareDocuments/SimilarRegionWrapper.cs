/*
 * Treats a grid cell as matching when its value is below the density given at construction.
 */
namespace Mirilix.Revu.ViewModel.Core.CompareDocuments {
	public class SimilarRegionWrapper : ARegionWrapper {
		public SimilarRegionWrapper(Histogram pHistogram, int pDensity) : base(pHistogram, pDensity, false) {
		}

		protected override bool Compare(int pX, int pY) {
			// The grid is indexed row first, so Y picks the row and X the column.
			return _grid[pY, pX] < _density;
		}
	}
}
