using System;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Tabs
{
	public partial class DockTabSearch2 : DockTab, Mirilix.Windows.UI.WinForms.Controls.ICollapsePanelContainer
	{
		/// <summary>
		/// The visual search options hand their state to the search manager's configuration as they
		/// change; the rotation, size and colour filters are also copied again when a search starts.
		/// </summary>
		private void checkBoxVisualSearchMarkups_CheckedChanged(object sender, EventArgs e)
		{
			m_oSearchManager.VisualSearchConfiguration.SearchMarkups = checkBoxVisualSearchMarkups.Checked;
		}

		private void checkBoxFineTune_CheckedChanged(object sender, EventArgs e)
		{
			m_oSearchManager.VisualSearchConfiguration.FineTune = checkBoxFineTune.Checked;
		}

		private void checkBoxFilterLargeObjects_CheckedChanged(object sender, EventArgs e)
		{
			m_oSearchManager.VisualSearchConfiguration.FilterLargeObjects = checkBoxFilterLargeObjects.Checked;
		}

		private void checkBoxFilterColors_CheckedChanged(object sender, EventArgs e)
		{
			m_oSearchManager.VisualSearchConfiguration.FilterColors = checkBoxFilterColors.Checked;

			// Refining the colours is offered only while the colour filter is on.
			RefreshDisplay();
		}

		private void checkBoxSearchRotated_CheckedChanged(object sender, EventArgs e)
		{
			m_oSearchManager.VisualSearchConfiguration.SearchRotatedSymbols = checkBoxSearchRotated.Checked;
		}

		/// <summary>
		/// Lets the colours of the selection be ticked or unticked for the colour filter.
		/// </summary>
		private void buttonFineTune_Click(object sender, EventArgs e)
		{
			var colors = m_oSearchManager.VisualSearchConfiguration.SelectedColorsVectorSpace;
			if (colors == null || colors.Count == 0)
			{
				return;
			}
			using (var dialog = new Mirilix.Windows.Tabs.Search.DialogRefineColors(colors))
			{
				if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					m_oSearchManager.VisualSearchConfiguration.SelectedColorsVectorSpace = dialog.SelectedColors;
				}
			}
		}
	}
}
