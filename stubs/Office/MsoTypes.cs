// Stand-in for the office suite's API (office.dll, Microsoft.Office.Core): the tri-state flag, page orientation, macro
// security level and shape types the office programs' object models take, with the API's values.
namespace Microsoft.Office.Core
{
	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse = 0
	}

	public enum MsoOrientation
	{
		msoOrientationMixed = -2,
		msoOrientationHorizontal = 1,
		msoOrientationVertical = 2
	}

	public enum MsoAutomationSecurity
	{
		msoAutomationSecurityForceDisable = 3
	}

	public enum MsoShapeType
	{
		msoChart = 3,
		msoPicture = 13
	}
}

namespace Microsoft.Office.Core
{
	public enum MsoHyperlinkType
	{
		msoHyperlinkRange = 0,
		msoHyperlinkShape = 1,
		msoHyperlinkInlineShape = 2
	}
}

namespace Microsoft.Office.Core
{
	public enum MsoAutoShapeType
	{
		msoShapeRectangle = 1
	}
}
