// Stand-in for WebChart's ChartControl (the third-party ASP.NET chart control, not served by any registry): only the
// members that 266_ServerReporting's graph controls call. It keeps what it is given; it draws nothing.
using System.Collections.Generic;
using System.Drawing;

namespace WebChart
{
	public enum GridLines
	{
		None,
		Horizontal,
		Vertical,
		Both
	}

	public class ChartLineMarker
	{
		public Color Color { get; set; }
		public Color BorderColor { get; set; }
	}

	public class Chart
	{
		public object DataSource { get; set; }
		public ChartLineMarker LineMarker { get; } = new ChartLineMarker();
		public void DataBind() { }
	}

	public class ChartCollection : List<Chart>
	{
	}

	public class ChartControl : System.Web.UI.WebControls.WebControl
	{
		public ChartCollection Charts { get; } = new ChartCollection();
		public int XValuesInterval { get; set; }
		public GridLines GridLines { get; set; }
		public void RedrawChart() { }
	}
}
