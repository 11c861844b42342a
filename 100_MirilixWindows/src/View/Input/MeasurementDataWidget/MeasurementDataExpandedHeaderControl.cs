using System.Windows.Forms;

namespace Mirilix.Windows.View.Input.MeasurementDataWidget
{
	/// <summary>
	/// Header of the measurement data panel shown open over the document canvas. Clicking the canvas
	/// does not take the focus away from it.
	/// </summary>
	public class MeasurementDataExpandedHeaderControl : UserControl
	{
	}
}
