/*
 * Handlers and helpers for the markup list tab. While spinnerTimer runs, the paint handler draws a
 * busy spinner centered over tlView, and each timer tick advances the spinner and repaints. The
 * toolbar handlers forward expand, collapse, previous and next to tlView. The filter handlers
 * change the current document context's MarkupFilterInfo, then rebuild the list and refresh the
 * view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Markup;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
		public interface IColumnItem
		{
			string Key
			{ get; }

			bool Visible
			{ get; }
		}

		void OnMarkupListPaint(object sender, PaintEventArgs e) {
			if (spinnerTimer.Enabled) {
				int maxSize = 64;
				// Spinner size is a quarter of the list height, capped at 64; for example, a
				// height of 200 gives 50 and a height of 400 gives 64.
				int width = Math.Min(((Control)tlView).Height / 4, maxSize);
				int x = ((Control)tlView).Width / 2;
				int y = ((Control)tlView).Height / 2;
				spinner.Draw(e.Graphics, ColorUtil.BB_COLOR_TABLE.PanelBackground, width, new Point(x, y), null);
			}
		}

		void OnSpinnerTimerTick(object sender, EventArgs e) {
			// Refresh repaints right away, so each tick shows the next spinner frame.
			spinner.Tick();
			((Control)tlView).Refresh();
		}

		void SuspendMarkupRebuild() {
			tlView.SuspendRebuild();
		}

		void ResumeMarkupRebuild() {
			tlView.ResumeRebuild();
		}

		void OnExpandAllClick(object sender, EventArgs e) {
			tlView.UnCollapseAll();
		}

		void OnCollapseAllClick(object sender, EventArgs e) {
			tlView.CollapseAll();
		}

		void OnPreviousClick(object sender, EventArgs e) {
			tlView.Previous();
		}

		void OnNextClick(object sender, EventArgs e) {
			tlView.Next();
		}

		void OnToggleFilterClick(object sender, EventArgs e) {
			// Any search text is cleared before filtering is toggled; the list is rebuilt even
			// when there is no document context.
			if (!string.IsNullOrEmpty(m_oSearchBox.Text)) {
				m_oSearchBox.Text = string.Empty;
			}
			if (m_oDocContext != null) {
				MarkupFilterInfo markupFilterInfo = GetMarkupFilterInfo(m_oDocContext);
				markupFilterInfo.FilteringEnabled = !markupFilterInfo.FilteringEnabled;
			}
			RebuildMarkupList(m_oDocContext);
			Redline.Core.DoViewRefresh();
		}

		void OnClearFilterClick(object sender, EventArgs e) {
			if (m_oDocContext != null) {
				MarkupFilterInfo markupFilterInfo = GetMarkupFilterInfo(m_oDocContext);
				markupFilterInfo.Clear();
				RebuildMarkupList(m_oDocContext);
				Redline.Core.DoViewRefresh();
			}
		}

		void OnSearchBoxParentChanged(object sender, EventArgs e) {
			// Conversion waits until the text box has a parent, so it is skipped while the box is
			// detached.
			if (m_oSearchBox.TextBox.Parent != null) {
				TextBoxSearch.ConvertToSearchBox(m_oSearchBox.TextBox);
			}
		}

		void OnFocusMarkupList(object sender, EventArgs e) {
			if (!((Control)tlView).Focused) {
				((Control)tlView).Focus();
			}
		}
	}
}
