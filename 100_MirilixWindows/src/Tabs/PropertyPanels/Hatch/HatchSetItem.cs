using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
	/// <summary>
	/// Hatch Set Item to be used in the hatch pattern set listviews
	/// </summary>
	internal class HatchSetItem : ListViewItem
	{
		private HatchSet m_oHatchSet;

		/// <summary>
		/// Checked mirrors the inverse of Hidden at construction time only; toggling the box does
		/// not write back to the set.
		/// </summary>
		public HatchSetItem(HatchSet pHatchSet)
		{
			m_oHatchSet = pHatchSet;
			Text = m_oHatchSet.Title;
			Checked = !m_oHatchSet.Hidden;

			string sPath = m_oHatchSet.FilePath;

			// Sets loaded from the offline cache get a localized suffix after the path so the user
			// can tell they are read-only copies.
			if (m_oHatchSet.IsCached)
				sPath += string.Format(" ({0})", CoreLoc.Translated.StrOffline);

			SubItems.Add(sPath);
		}

		public HatchSet HatchSet
		{
			get { return m_oHatchSet; }
		}
	}
}
