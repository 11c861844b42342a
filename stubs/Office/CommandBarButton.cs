// Stand-in for the office suite's API (office.dll, Microsoft.Office.Core): the command bar
// button, the control collection, the button styles and bar positions, and the ribbon's
// callback interfaces, as 032's AddinShared and the office add-ins (002, 085, 150, 172) call
// them. The host (or a test playing the host) supplies the objects that implement them.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	public enum MsoButtonStyle
	{
		msoButtonAutomatic = 0,
		msoButtonIcon = 1,
		msoButtonCaption = 2,
		msoButtonIconAndCaption = 3,
		msoButtonIconAndWrapCaption = 7,
		msoButtonIconAndCaptionBelow = 11
	}

	public enum MsoBarPosition
	{
		msoBarLeft = 0,
		msoBarTop = 1,
		msoBarRight = 2,
		msoBarBottom = 3,
		msoBarFloating = 4,
		msoBarPopup = 5,
		msoBarMenuBar = 6
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public interface CommandBarControls : IEnumerable
	{
		CommandBarControl Add([Optional] object Type, [Optional] object Id, [Optional] object Parameter,
			[Optional] object Before, [Optional] object Temporary);
	}

	public interface CommandBarButton : CommandBarControl
	{
		string Tag { get; set; }
		string Caption { get; set; }
		string TooltipText { get; set; }
		bool Visible { get; set; }
		bool BeginGroup { get; set; }
		MsoButtonStyle Style { get; set; }
		int FaceId { get; set; }
		void PasteFace();
		stdole.IPictureDisp Picture { get; set; }
		stdole.IPictureDisp Mask { get; set; }
		event _CommandBarButtonEvents_ClickEventHandler Click;
	}

	public interface IRibbonControl
	{
		string Id { get; }
		object Context { get; }
		string Tag { get; }
	}

	public interface IRibbonExtensibility
	{
		string GetCustomUI(string RibbonID);
	}
}
