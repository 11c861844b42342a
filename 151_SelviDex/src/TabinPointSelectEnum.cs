/*
 * Int-backed selection modes with explicit values: pbNone is -1, pbPoint 0, pbRectangle 1.
 */
using Mirilix.PdfTools;
using Mirilix.Plugins.Batch;

namespace SelviDex
{
	public enum TabinPointSelectEnum : int
	{
		pbNone = -1,
		pbPoint = 0,
		pbRectangle = 1
	};
}
