/*
 * Builds a preferences dialog that lists one category item per preference panel, shows the panel
 * of the selected item and commits or discards all panels together. Panels come from plugins and a
 * built-in set, are sorted by category, and are docked hidden into panelMain and filled from the
 * keg as they are added. Selecting a list item swaps the visible panel, calling Deactivate on the
 * old one and Activate on the new one. OK validates every panel before saving any, Cancel calls
 * CancelSettings on each, and Import and Export move the whole preference keg from or to an XML
 * file.
 */
namespace Mirilix.Framework.Dialogs.Preferences
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Mirilix.Framework.Dialogs.Preferences.Panels;
	using DradeZa;
	using Mirilix.Utilities.GUI.Support;


	public class DialogPreferences2 : Dialog
	{
		/// <summary>
		/// List item that carries its panel, so the selection handler and the buttons reach each
		/// panel through listView.Items; its text is the panel's Category, read once here.
		/// </summary>
		private class ListViewItemCategory : ListViewItem
		{
			private APreferencePanel panel;


			public ListViewItemCategory(APreferencePanel pPanel)
			{
				this.panel = pPanel;
				base.Text   = this.panel.Category;
			}


			public APreferencePanel Panel
			{
				get { return this.panel; }
			}
		}


		/// <summary>
		/// Key of the panel to remember as last opened; it is written to PreferenceKegManager only
		/// when OK succeeds.
		/// </summary>
		private string           activePanelName;
		/// <summary>
		/// One-shot flag: when true, the next selection change shows the panel without recording
		/// its key, and then clears the flag.
		/// </summary>
		private bool             openingWithActivePanel;
		/// <summary>
		/// Panel currently shown and activated, or null before the first selection.
		/// </summary>
		private APreferencePanel currentPanel;

		private IContainer   components;
		private Panel        panelMain;
		private ListView     listView;
		private ColumnHeader columnHeaderCategory;
		private Button       buttonImport;
		private Button       buttonExport;


		/// <summary>
		/// The flag is cleared before InitializeComponent wires the selection handler, and
		/// LoadPanels runs last because it needs listView and panelMain.
		/// </summary>
		public DialogPreferences2()
		{
			this.openingWithActivePanel = false;

			this.InitializeComponent();

			this.currentPanel = null;
			this.LoadPanels();
		}


		private void LoadPanels()
		{
			try
			{
				this.SuspendLayout();

				var panel_ = new List<APreferencePanel>();

				#region Plugin Preference Panels

				// Plugin panels are added first but end up mixed with the built-in ones by the
				// sort below.
				Redline.Core.DoPreferencePanelListAdd(panel_);

				#endregion


				#region Revu Preference Panels

				bool isReader_ = Redline.Core.Container.Reader;

				panel_.Add(new PreferencePanelDocument());
				panel_.Add(new PreferencePanelForms());
				panel_.Add(new PreferencePanelGeneral());
				panel_.Add(new PreferencePanelGridSnap());
				panel_.Add(new PreferencePanelHyperlinks());
				// The image import/export panel is left out when Container.Reader is set.
				if (!isReader_) panel_.Add(new PreferencePanelImageImportExport());
				panel_.Add(new PreferencePanelJavaScript());
				panel_.Add(new PreferencePanelMarkup());
				panel_.Add(new PreferencePanelMarkupsTab());
				panel_.Add(new PreferencePanelNavigation());
				panel_.Add(new PreferencePanelRendering());
				panel_.Add(new PreferencePanel3D());
				panel_.Add(new PreferencePanelSignature());
				panel_.Add(new PreferencePanelSketchToScale());
				panel_.Add(new PreferencePanelSnapshot());
				panel_.Add(new PreferencePanelSpelling());
				panel_.Add(new PreferencePanelTablet());
				panel_.Add(new PreferencePanelCamera());
				// Sorting by Category sets the list order; List.Sort is not stable, so panels with
				// equal categories may appear in any order.
				panel_.Sort(ComparePanels);
				#endregion


				foreach (APreferencePanel panel in panel_) this.AddPanel(panel);
			}
			finally
			{
				// Layout resumes even if a panel constructor or LoadSettings throws.
				this.ResumeLayout();
			}


			// Selecting the stored panel raises SelectedIndexChanged, which shows it; with the
			// flag false it also records the same key again. If no key matches, nothing is
			// selected and no panel is shown.
			this.activePanelName = Redline.Core.PreferenceKegManager.ActivePanel;
			foreach (ListViewItemCategory item in this.listView.Items)
			{
				if (item.Panel.Key == this.activePanelName)
				{
					item.Selected = true;
				}
			}
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The column layout runs while the form loads, after the constructor has added every
			// item.
			FormsUtil.LayoutListViewColumns(this.listView);
		}


		/// <summary>
		/// Opens the dialog on the panel whose Key equals pPanelName; a null or empty name leaves
		/// the selection unchanged. The flag is set only when the match was not yet selected,
		/// because only then does the selection event fire and consume it. Another item that was
		/// selected is deselected after the match is selected, and only if a match was found, so an
		/// unknown name keeps the current page.
		/// </summary>
		public void SetActivePanel(string pPanelName)
		{
			// The selection change raised below must not overwrite activePanelName, so a page opened
			// on request is not remembered as the user's own choice.
			this.openingWithActivePanel = false;

			if (!string.IsNullOrEmpty(pPanelName))
			{
				ListViewItemCategory universalItem_ = null;
				bool doneFindItem_ = false;
				foreach (ListViewItemCategory item in this.listView.Items)
				{
					if (item.Panel.Key == pPanelName)
					{
						this.openingWithActivePanel = !item.Selected;
						doneFindItem_ = item.Selected = true;
					}
					else if (item.Selected)
					{
						universalItem_ = item;
					}
				}
				if (universalItem_ != null)
				{
					if (doneFindItem_)
						universalItem_.Selected = false;
				}
			}
		}


		/// <summary>
		/// Orders panels by Category with String.CompareTo, which compares culture-sensitively; a
		/// null Category on pX throws.
		/// </summary>
		private int ComparePanels(APreferencePanel pX,
					  APreferencePanel pY)
		{
			return pX.Category.CompareTo(pY.Category);
		}


		/// <summary>
		/// Panels start hidden and fill panelMain; the selection handler makes one visible at a
		/// time. LoadSettings runs after the item is added, so each panel shows the keg's current
		/// values.
		/// </summary>
		private void AddPanel(APreferencePanel pPanel)
		{
			ListViewItemCategory item_ = new ListViewItemCategory(pPanel);

			pPanel.Dock    = DockStyle.Fill;
			pPanel.Visible = false;

			this.panelMain.Controls.Add(pPanel);

			this.listView.Items.Add(item_);
			pPanel.LoadSettings();
		}


		private void listView_SelectedIndexChanged(object aSender,
					   EventArgs aEventArgs)
		{
			// An empty selection, as while one item is being deselected, is ignored and the
			// current panel stays shown.
			if (this.listView.SelectedItems.Count > 0)
			{
				var item_ = this.listView.SelectedItems[0] as ListViewItemCategory;
				if (item_ != null)
				{
					const int kTopOfDialog_ = 0;
					APreferencePanel panel_ = item_.Panel;

					if (!this.openingWithActivePanel)
					// Don't change value when opening
					// Preferences with activePanelName.
					{
						this.activePanelName = panel_.Key;
					}
					else
					{
						this.openingWithActivePanel = false;
					}

					panel_.Visible = true;
					// Index 0 brings the panel to the front of panelMain's z-order, above the
					// other hidden docked panels.
					this.panelMain.Controls.SetChildIndex(panel_, kTopOfDialog_);
					if (this.currentPanel != null && this.currentPanel != panel_)
					{
						this.currentPanel.Visible = false;
						this.currentPanel.Deactivate();
					}

					// Reselecting the current panel does not call Activate a second time.
					if (this.currentPanel != panel_)
					{
						this.currentPanel = panel_;
						this.currentPanel.Activate();
					}
				}
			}
		}


		/// <summary>
		/// Validation of every panel finishes before any panel saves, so one invalid panel leaves
		/// the keg untouched, and DialogResult.None keeps the dialog open. After saving, the
		/// remembered panel key is stored, the view is refreshed and a preferences-updated notice
		/// is raised.
		/// </summary>
		private void buttonOK_Click(object aSender,
					   EventArgs aEventArgs)
		{
			foreach (ListViewItemCategory item in this.listView.Items)
			{
				APreferencePanel panel_ = item.Panel;
				if (!panel_.ValidateSettings())
				{
					this.DialogResult = DialogResult.None;
					return;
				}
			}

			foreach (ListViewItemCategory item in this.listView.Items)
			{
				APreferencePanel panel_ = item.Panel;
				panel_.SaveSettings();
			}

			Redline.Core.PreferenceKegManager.ActivePanel = this.activePanelName;

			Redline.Core.DoViewRefresh();
			APreferences.Keg.DoPreferencesUpdated();
		}


		/// <summary>
		/// Each panel gets CancelSettings; nothing is written to the keg here.
		/// </summary>
		private void buttonCancel_Click(object aSender,
					   EventArgs aEventArgs)
		{
			foreach (ListViewItemCategory item in this.listView.Items)
			{
				APreferencePanel panel_ = item.Panel;
				panel_.CancelSettings();
			}
		}


		/// <summary>
		/// Import writes the keg directly; on success every panel reloads from it, discarding edits
		/// not yet saved. Each of the two error results shows its own message, and any other result
		/// does nothing.
		/// </summary>
		private void buttonImport_Click(object aSender,
					   EventArgs aEventArgs)
		{
			OpenFileDialog dialog_ = new OpenFileDialog();
			dialog_.Filter           = Properties.Resources.StrFilterPreferencesXML;
			dialog_.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			if (dialog_.ShowDialog(this) == DialogResult.OK)
			{
				switch (APreferences.Keg.Import(dialog_.FileName))
				{
					case APreferences.PreferenceImportResultEnu.Success:
						foreach (ListViewItemCategory item in this.listView.Items)
						{
							APreferencePanel panel_ = item.Panel;
							panel_.LoadSettings();
						}
						break;

					case APreferences.PreferenceImportResultEnu.ErrorException:
						Redline.Core.DoErrorMessage(Properties.Resources.ErrStrExceptionImportingPreferences);
						break;

					case APreferences.PreferenceImportResultEnu.ErrorNewVersion:
						Redline.Core.DoErrorMessage(Properties.Resources.ErrStrErrorImportingPreferencesWrongVersion);
						break;
				}
			}
		}


		private void buttonExport_Click(object aSender,
					   EventArgs aEventArgs)
		{
			SaveFileDialog dialog_ = new SaveFileDialog();
			dialog_.Filter           = Properties.Resources.StrFilterPreferencesXML;
			dialog_.DefaultExt       = "xml";
			dialog_.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			dialog_.FileName         = "RevuPreferences.xml";
			if (dialog_.ShowDialog(this) == DialogResult.OK)
			{
				// Edits are validated and saved into the keg before exporting, so the file holds
				// what the panels show; these saves stay in the keg whether or not OK is pressed
				// later.
				foreach (ListViewItemCategory item in this.listView.Items)
				{
					APreferencePanel panel_ = item.Panel;
					if (!panel_.ValidateSettings()) return;
				}

				foreach (ListViewItemCategory item in this.listView.Items)
				{
					APreferencePanel panel_ = item.Panel;
					panel_.SaveSettings();
				}

				if (!APreferences.Keg.Export(dialog_.FileName))
				{
					Redline.Core.DoErrorMessage(Properties.Resources.ErrStrExceptionExportingPreferences);
				}
			}
		}


		/// <summary>
		/// Balances the last Activate, whichever button closed the dialog.
		/// </summary>
		private void DialogPreferences2_FormClosed(object aSender,
					   FormClosedEventArgs aEventArgs)
		{
			if (this.currentPanel != null) this.currentPanel.Deactivate();
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) this.components.Dispose();
			base.Dispose(disposing);
		}


		/// <summary>
		/// buttonOK and buttonCancel are inherited from Dialog and only get their handlers here.
		/// Each SetChildIndex call moves a control to index 0, so panelMain, moved last, ends up
		/// frontmost.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPreferences2));
			this.panelMain = new System.Windows.Forms.Panel();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonExport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.Name = "panelMain";
			// 
			// listView
			// 
			resources.ApplyResources(this.listView, "listView");
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCategory});
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView.HideSelection = false;
			this.listView.Name = "listView";
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// columnHeaderCategory
			// 
			resources.ApplyResources(this.columnHeaderCategory, "columnHeaderCategory");
			// 
			// buttonImport
			// 
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonExport
			// 
			resources.ApplyResources(this.buttonExport, "buttonExport");
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// DialogPreferences2
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonExport);
			this.Name = "DialogPreferences2";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogPreferences2_FormClosed);
			this.Controls.SetChildIndex(this.buttonExport, 0);
			this.Controls.SetChildIndex(this.buttonImport, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.listView, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.panelMain, 0);
			this.ResumeLayout(false);

		}
	}
}
