using System.Windows.Forms;

namespace Mirilix.Windows.View.Input.MeasurementDataWidget
{
	/// <summary>
	/// The measurement data panel folded shut over the document canvas. Clicking the canvas does not
	/// take the focus away from it.
	/// </summary>
	public class MeasurementDataCollapsedControl : UserControl
	{
	}
}
