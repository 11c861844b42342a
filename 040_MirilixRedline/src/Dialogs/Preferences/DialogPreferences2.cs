/*
 * Builds a preferences dialog that gathers fourteen preference panels into one list and shows the
 * panel for whichever category is selected. Each panel is created, bound to the Redline instance,
 * hidden and filled from its stored settings before the user sees it. OK validates every panel
 * before saving any, then stores the active category, saves the config and announces the change
 * through PreferenceKeg. Cancel asks every panel to undo its edits. Import reloads every panel
 * from an imported file, and Export first saves every panel so the written file matches what the
 * dialog shows.
 */
using System;
using System.Security;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Redline.Dialogs.Preferences.Panels;
using Mirilix.Redline.Properties;
using Mirilix.Utilities;

namespace Mirilix.Redline.Dialogs.Preferences
{
	public partial class DialogPreferences2 : Dialog
	{
		#region ListViewItemCategory Class
		/// <summary>
		/// List entry that pairs a category's panel with its enum value, so selecting a row can
		/// find both the panel to show and the value to remember as the active category.
		/// </summary>
		class ListViewItemCategory : ListViewItem
		{
			private APreferencePanel m_oPanel;
			private PreferencePanelTypeEnu m_ePreferenceType;

			public ListViewItemCategory( APreferencePanel pPanel, PreferencePanelTypeEnu pPreferenceType )
			{
				m_oPanel = pPanel;
				m_ePreferenceType = pPreferenceType;
				// The row text is the panel's own Category string, so the panel must be able to
				// return it at construction time.
				Text = m_oPanel.Category;
			}


			public APreferencePanel Panel
			{
				get { return m_oPanel; }
			}
			
			public PreferencePanelTypeEnu PreferenceType
			{
				get { return m_ePreferenceType; }
			}
		}
		#endregion
		
		#region enums
#region Preference panel types
		/// <summary>
		/// Each value is stored in CurrentSettings.ActivePanel, so renumbering a member changes
		/// which panel a saved setting reopens.
		/// </summary>
		public enum PreferencePanelTypeEnu {
			Document = 0,
			General = 1,
			GridSnap = 2,
			Images = 3,
			Markup = 4,
			MarkupsTab = 5,
			Navigation = 6,
			Rendering = 7,
			Signature = 8,
			Snapshot = 9,
			Spelling = 10,
			Startup = 11,
			Tablet = 12,
			WebTab = 13
		}
#endregion
		#endregion
		
		private PreferencePanelTypeEnu m_ePreferencePanelType;
		private APreferencePanel m_oCurrentPanel;
		
		public DialogPreferences2( Redline pRedline )
		{
			InitializeComponent();
			m_oRedline = pRedline;
			m_oCurrentPanel = null;
			CreateList();
		}

		/// <summary>
		/// The order of the AddPanel calls is the order of the rows in the list.
		/// </summary>
		private void CreateList() {
			// Layout is suspended while fourteen docked panels are added, and the finally block
			// makes sure it resumes even if a panel throws while loading.
			try {
				this.SuspendLayout();
				AddPanel( new PreferencePanelDocument(), PreferencePanelTypeEnu.Document );
				AddPanel( new PreferencePanelGeneral(), PreferencePanelTypeEnu.General );
				AddPanel( new PreferencePanelGridSnap(), PreferencePanelTypeEnu.GridSnap );
				AddPanel( new PreferencePanelImageImportExport(), PreferencePanelTypeEnu.Images );
				AddPanel( new PreferencePanelMarkup(), PreferencePanelTypeEnu.Markup );
				AddPanel( new PreferencePanelMarkupsTab(), PreferencePanelTypeEnu.MarkupsTab );
				AddPanel( new PreferencePanelNavigation(), PreferencePanelTypeEnu.Navigation );
				AddPanel( new PreferencePanelRendering(), PreferencePanelTypeEnu.Rendering );
				AddPanel( new PreferencePanelSignature(), PreferencePanelTypeEnu.Signature );
				AddPanel( new PreferencePanelSnapshot(), PreferencePanelTypeEnu.Snapshot );
				AddPanel( new PreferencePanelSpelling(), PreferencePanelTypeEnu.Spelling );
				AddPanel( new PreferencePanelStartup(), PreferencePanelTypeEnu.Startup );
				AddPanel( new PreferencePanelTablet(), PreferencePanelTypeEnu.Tablet );
				AddPanel( new PreferencePanelWebTab(), PreferencePanelTypeEnu.WebTab );
			} finally {
				this.ResumeLayout();
			}
			// Setting Selected raises SelectedIndexChanged, which makes the matching panel
			// visible; if no row matches the stored value, every panel stays hidden until the user
			// picks one.
			m_ePreferencePanelType = m_oRedline.CurrentSettings.ActivePanel;
			// select the correct preference panel as active
			foreach (ListViewItem oListViewItem in listView.Items) {
				ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
				if (oListViewItemCategory.PreferenceType == m_ePreferencePanelType)
					oListViewItemCategory.Selected = true;
			}
		}

		/// <summary>
		/// SetRedline runs before LoadSettings so the panel has its Redline when it reads its
		/// values, and the panel starts hidden so that only the selected one is ever shown.
		/// </summary>
		private void AddPanel( APreferencePanel pPanel, PreferencePanelTypeEnu pPreferenceType ) {
			ListViewItemCategory itemCategory = new ListViewItemCategory( pPanel, pPreferenceType );
			pPanel.SetRedline( m_oRedline );
			pPanel.Dock = DockStyle.Fill;
			pPanel.Visible = false;
			panelMain.Controls.Add( pPanel );
			listView.Items.Add( itemCategory );
			pPanel.LoadSettings();
		}
		
		/// <summary>
		/// The handler also fires when the selection is cleared; with no selected row it does
		/// nothing, so the last panel stays on screen.
		/// </summary>
		private void ListView1_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			// Show the active panel
			if ( listView.SelectedItems.Count > 0 ) {
				ListViewItemCategory oListViewItemCategory = listView.SelectedItems[0] as ListViewItemCategory;
				if ( oListViewItemCategory != null ){
					m_ePreferencePanelType = oListViewItemCategory.PreferenceType;
					APreferencePanel pPanel = oListViewItemCategory.Panel;
					// The new panel is shown and brought to the front before the old one is
					// hidden, so panelMain is never left blank while switching.
					pPanel.Visible = true;
					panelMain.Controls.SetChildIndex( pPanel, 0 );
					// Hide the past panel
					if( m_oCurrentPanel != null && m_oCurrentPanel != pPanel )
						m_oCurrentPanel.Visible = false;
					// Set the current panel
					m_oCurrentPanel = pPanel;
				}
			}
		}
		
		private void ButtonOK_Click( object sender, System.EventArgs e )
		{
			// Every panel is validated before any is saved, so one bad value never leaves a
			// partial save behind.
			foreach ( ListViewItem oListViewItem in listView.Items ) {
				ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
				APreferencePanel pPanel = oListViewItemCategory.Panel;
				if (!pPanel.ValidateSettings()) {
					// Resetting DialogResult to None keeps the dialog open so the user can correct
					// the value.
					DialogResult = DialogResult.None;
					return;
				}
			}
			foreach(ListViewItem oListViewItem in listView.Items) {
				ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
				APreferencePanel pPanel = oListViewItemCategory.Panel;
				pPanel.SaveSettings();
			}
			// Save the panel that was opened when the dialog was closed.
			m_oRedline.CurrentSettings.ActivePanel = m_ePreferencePanelType;
			// The config is saved only after every panel has written to PreferenceKeg and the
			// active category has been stored; listeners are notified after that.
			m_oRedline.SaveConfig();
			PreferenceKeg.DoPreferencesUpdated( );
		}

		private void ButtonCancel_Click( object sender, System.EventArgs e )
		{
			foreach( ListViewItem oListViewItem in listView.Items ) {
				ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
				APreferencePanel pPanel = oListViewItemCategory.Panel;
				// Each panel rolls back its own state; the dialog itself neither changes nor saves
				// any settings on this path.
				pPanel.CancelSettings();
			}
		}

		private void buttonImport_Click( object sender, EventArgs e ) {
			OpenFileDialog fileDialog = new OpenFileDialog( );
			fileDialog.Filter = Resources.FilterAllDefinedFilesXML;
			fileDialog.InitialDirectory = Environment.GetFolderPath( Environment.SpecialFolder.Desktop );
			DialogResult importResult = fileDialog.ShowDialog( this );
			if ( importResult == DialogResult.OK ) {
				PreferenceKeg.PreferenceImportResultEnu result = PreferenceKeg.Import( fileDialog.FileName );
				switch (result) {
				case PreferenceKeg.PreferenceImportResultEnu.Success:
					foreach (ListViewItem oListViewItem in listView.Items) {
						ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
						APreferencePanel pPanel = oListViewItemCategory.Panel;
						// A successful import changes the values in PreferenceKeg, so every panel
						// reloads to show them.
						pPanel.LoadSettings();
					}
					break;
				case PreferenceKeg.PreferenceImportResultEnu.Failure:
					m_oRedline.DoErrorMessage( Resources.MessageErrorRevuCannotFindFile );
					break;
				case PreferenceKeg.PreferenceImportResultEnu.MismatchedProduct:
					m_oRedline.DoErrorMessage( Resources.MessageErrorRevuCannotFindProduct );
					break;
				}
			}
		}

		private void buttonExport_Click( object sender, EventArgs e ) {
			SaveFileDialog fileDialog = new SaveFileDialog( );
			fileDialog.Filter = Resources.FilterAllDefinedFilesXML;
			fileDialog.DefaultExt = "xml";
			fileDialog.InitialDirectory = Environment.GetFolderPath( Environment.SpecialFolder.Desktop );
			fileDialog.FileName = "RevuPreferences.xml";
			DialogResult exportResult = fileDialog.ShowDialog( this );
			if ( exportResult == DialogResult.OK ) {
				/* Check all panels before exporting */
				foreach( ListViewItem oListViewItem in listView.Items ) {
					ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
					APreferencePanel pPanel = oListViewItemCategory.Panel;
					if (!pPanel.ValidateSettings())
					{
						// Export stops without a message here when a panel fails validation, and
						// no panel has been saved at that point.
						return;
					}
				}
				/* Save all panels so the export holds the current values */
				foreach( ListViewItem oListViewItem in listView.Items ) {
					ListViewItemCategory oListViewItemCategory = oListViewItem as ListViewItemCategory;
					APreferencePanel pPanel = oListViewItemCategory.Panel;
					// Export writes what PreferenceKeg holds, so the values still being edited in
					// the panels are written into it first.
					pPanel.SaveSettings();
				}
				if(!PreferenceKeg.Export( fileDialog.FileName ) ) {
					m_oRedline.DoErrorMessage( Resources.MessageErrorRevuExportSettingsDoNotExist );
				}
			}
		}

		
	}
}
