using System;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.Utilities
{
	/// <summary>
	/// The disk logger that the Windows programs and add-ins open by file name: the file goes to the
	/// product's log folder and the header carries the brand's company, year and build, the
	/// program's name and its serial number.
	/// </summary>
	public class WinLogger : DiskLogger
	{
		/// <summary>
		/// Opens pFileName in the log folder of the utilities factory that is set.
		/// </summary>
		public bool Open(string pFileName, string pAppName, string pSerialNumber)
		{
			IUtilitiesFactory factory = UtilitiesFactory.Worker;
			IBrandManager brand = factory.GetBrand();
			return Open(System.IO.Path.Combine(factory.LogFolder, pFileName), brand.CompanyName, brand.ProductYear, pAppName,
				brand.BuildVersion, new[] { Tuple.Create("Serial Number", pSerialNumber ?? string.Empty) });
		}
	}
}
