using Mirilix.Utilities.Brand;
using Mirilix.Windows.PDF.Dependencies;

namespace Mirilix.Framework.Dependencies
{
	public class WinProductInformation : WinProductInformationBase
	{
		/// <summary>
		/// The short single-word name of the product.
		/// </summary>
		/// <value></value>
		public override string ProductNameShort
		{
			get
			{
				// Due to the product split, when either of are "Reader", the text should be spelled
				// out so that customers without both products are not confused.
                if (Redline.Core != null && Redline.Core.Container.Reader)
					return BrandManager.ProductNameShortReader;
				// Also reached while Redline.Core is null, so startup code always gets the regular
				// short name.
				return BrandManager.ProductNameShort;
			}
		}
	}
}
