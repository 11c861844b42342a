using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Core.Utilities;

namespace Mirilix.Utilities.GUI.Preferences
{
	public partial class Preferences : Form, IPreferences
	{
		#region Construction
		public Preferences()
		{
			InitializeComponent();
			Pages = new List<IPreferencePage>();
			ActivePageIndex = 0;
		}

		#endregion Construction
		#region Properties


		public string Title
		{
			get { return m_sTitle; }
			set { m_sTitle = value; }
		}
		private string m_sTitle;

		private int ActivePageIndex
		{
			get { return m_iActivePageIndex; }
			set { m_iActivePageIndex = value; }
		}
		int m_iActivePageIndex;

		public List<IPreferencePage> Pages
		{
			get { return m_oPages; }
			private set { m_oPages = value; }
		}
		List<IPreferencePage> m_oPages;

		public Button PreferencesOKButton
		{
			get { return m_oOKButton; }
		}
		public Button PreferencesCancelButton
		{
			get { return m_oCancelButton; }
		}
		public Button PreferencesApplyButton
		{
			get { return m_oApplyButton; }
		}
		public ListBox PreferencesPageListBox
		{
			get { return m_oPreferencesPageListBox; }
		}
		#endregion Properties


		#region Methods
		#region Form Logic
		private void Preferences_Shown(object sender, EventArgs e)
		{
			if (this.DesignMode)
				return;

			#region Verify that we have Pages to display
			if (Pages.Count == 0)
			{
				MessageBox.Show("Pages is empty, nothing to display.", "There is no Preference Pages to display for this session.", MessageBoxButtons.OK);
				// This closes the dialog before any code below indexes Pages by ActivePageIndex.
				DialogResult = DialogResult.Cancel;
				return;
			}
			#endregion //Verify that we have Pages to display

			#region Layout
			//Add all pages to panel
			foreach (IPreferencePage eTab in Pages)
			{
				UserControl eControl = eTab.GetUserControl();

				m_oPreferencesPanel.Controls.Add(eControl);			// add control to container panel
				eControl.Dock = DockStyle.Fill;						// make usercontrol fit container panel
				eControl.AutoScroll = true;							// make usercontrol scrollable if needed

				m_oPreferencesPageListBox.Items.Add(eTab.Title);	// add title to listBox

				eControl.Visible = false;							// keep control hidden until needed
			}

			//Refresh listBox to display items correctly
			m_oPreferencesPageListBox.Refresh();
			#endregion //Layout

			#region Setup
			// OnSetup runs only after every control is added and hidden, and before the active
			// page is shown.
			foreach (IPreferencePage ePage in Pages)
				ePage.OnSetup();
			#endregion //Setup

			#region Show Active Page
			// ActivePageIndex must be within Pages, or this and the next line throw.
			m_oPreferencesPageListBox.SelectedIndex = ActivePageIndex;
			Pages[ActivePageIndex].GetUserControl().Visible = true;
			#endregion //Show Active Page

			m_oApplyButton.Enabled = false; //Apply Button will only be enabled when a user has made a change that needs applying...
		}
		protected virtual bool ApplyChanges()
		{
			//Verify Changes Fields (errors will show messages where necessary)
			int iPageIndex = 0;
			foreach (IPreferencePage ePage in Pages)
			{
				// Only dirty pages are applied. A failure stops the loop, but pages before it have
				// already been applied.
				if (ePage.Dirty)
				{
					if (!ePage.OnApply())
					{
						// Selecting the failing page fires the selection handler, which brings
						// that page into view.
						m_oPreferencesPageListBox.SelectedIndex = iPageIndex;
						return false; //page didn't validate
					}
				}
				iPageIndex++;
			}

			// This is reached only when every dirty page applied successfully.
			m_oApplyButton.Enabled = false; //Apply Button will only be enabled when a user has made a change that needs applying...
			return true;
		}
		#endregion //Form Logic

		#region Event handlers
		private void OKButton_Click(object sender, EventArgs e)
		{
			if (ApplyChanges())
				DialogResult = DialogResult.OK;
		}
		private void CancelButton_Click(object sender, EventArgs e)
		{
			// The designer gives this button DialogResult.Cancel. Setting None is what keeps the
			// dialog open when the page refuses.
			if(Pages[ActivePageIndex].OnCancel())
				DialogResult = DialogResult.Cancel;
			else
				DialogResult = DialogResult.None;
		}
		private void ApplyButton_Click(object sender, EventArgs e)
		{
			ApplyChanges();
		}
		private void PreferencesPageListBox_SelectedValueChanged(object sender, EventArgs e)
		{
			// Runs on every selection change, including the one made when the dialog opens. At
			// that point the index is unchanged, so the first page never gets OnActivate or
			// OnShow.
			int iOldItem = ActivePageIndex;
			ActivePageIndex = m_oPreferencesPageListBox.SelectedIndex;
			if (iOldItem != ActivePageIndex)
			{
				// The new page is made visible before the old one is hidden. OnHide on the old
				// page runs before OnActivate and OnShow on the new one.
				Pages[ActivePageIndex].GetUserControl().Visible = true;
				Pages[iOldItem].GetUserControl().Visible = false;
				Pages[iOldItem].OnHide();
				Pages[ActivePageIndex].OnActivate();
				Pages[ActivePageIndex].OnShow();
			}
		}
		#endregion //Event handlers
		#endregion Methods
	}
}
