using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
	/// <summary>
	/// Hatch Item to be used in the Hatch ListView
	///   - Stores a Hatch Pattern object
	///   - Displays name and description in listview
	/// </summary>
	internal class HatchItem : ListViewItem
	{
		HatchPattern m_oHatch;

		/// <summary>
		/// The pattern's name and description are read only here, so later edits to the pattern do
		/// not update this row's text.
		/// </summary>
		public HatchItem(HatchPattern pHatch)
		{
			m_oHatch = pHatch;
			Text = m_oHatch.Name;
			SubItems.Add(m_oHatch.Description);
		}

		public HatchPattern Hatch
		{
			get { return m_oHatch; }
		}
	}
}
