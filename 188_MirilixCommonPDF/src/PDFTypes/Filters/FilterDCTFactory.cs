/*
 * Builds FilterDCT instances behind IFilterDCTFactory, with one overload per FilterDCT
 * constructor, returning them typed as AFilterDCT.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Dependencies;

namespace Mirilix.Common.PDF.PDFTypes.Filters
{
	class FilterDCTFactory : IFilterDCTFactory
	{
		public FilterDCTFactory() : base()
		{}
		
		#region IFilterDCTFactory implementation

		public AFilterDCT CreateFilterDCT()
		{
			return new FilterDCT();
		}
		
		public AFilterDCT CreateFilterDCT(int pColorTransform)
		{
			return new FilterDCT(pColorTransform);
		}
		
		/// <summary>
		/// Calls made through the IFilterDCTFactory interface use the interface's default for
		/// pQuality, not the 75 here.
		/// </summary>
		public AFilterDCT CreateFilterDCT ( PDFDictionary pParams,
		                                  int pQuality = 75 )
		{
		return new FilterDCT(pParams, pQuality);
		}
		
		#endregion
	}
}
