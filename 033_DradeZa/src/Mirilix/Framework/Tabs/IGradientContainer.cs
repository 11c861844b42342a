/*
 * Contract for building a control's linear gradient brush and reporting header offsets and
 * header-only gradient use.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Framework.Tabs
{
	public interface IGradientContainer
	{
		LinearGradientBrush BuildLinearGradientBrush(Control pControl);

		bool GradientInHeadersOnly { get; }

		int GetGradientHeaderOffset(CollapsePanel pCollapsePanel);

		int GradientTopOffset { get; }
	}
}
