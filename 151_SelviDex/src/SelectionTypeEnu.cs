/*
 * Names three int-backed selection kinds, implicitly numbered 0, 1 and 2 in declaration order.
 */
using Mirilix.PdfTools;
using Mirilix.Plugins.Batch;

namespace SelviDex
{
	public enum SelectionTypeEnu : int
	{
		pbPageSize,
		pbPlotStyle,
		pbJobOpts
	};
}
