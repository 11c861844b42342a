using System;
using System.Linq;

using DradeZa.Util.Report;
using static DradeZa.Util.Report.ReportBuilder;
using Mirilix.Windows.PDF.Properties;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinReportFactory : IReportFactory
	{
		/// <summary>
		/// One shared loader for the report icon, created on first request.
		/// </summary>
		static IconLoader mReportIcon;

		// Because the DataContexts lives in PDF.dll the icon location technically also has to live
		// in PDF.dll as well (Resources.resx)
		// Or at least this is backwards compatiblity that doesn't load any different name from what the
		// PDF.dll wants
		public IconLoader CreateIconLoader(ReportIconEnum pIcon)
		{
			switch (pIcon)
			{
				case ReportIconEnum.CapturePlayOverlay:
					// The lazy check has no lock, so two threads may each create a loader; either
					// one works.
					if (mReportIcon == null)
						mReportIcon = new IconLoader(delegate { return Resources.capture_play_overlay; });
					return mReportIcon;
			}

			// Only the Report icon is supported.
			throw new NotSupportedException();
		}
	}
}
