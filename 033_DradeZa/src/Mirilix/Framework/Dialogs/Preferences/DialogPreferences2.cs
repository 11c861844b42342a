using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs.Layout;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using DradeZa;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using Redline;

namespace Mirilix.Framework.Dialogs.Preferences
{
  /// <summary>
  /// Settings window that lists one category per preference panel and shows the selected panel's
  /// page. OK validates every panel before any is saved, Cancel discards changes, and Import/Export
  /// go through an XML file.
  /// </summary>
  public class DialogPreferences2 : Dialog
  {
    #region Private Classes
    /// <summary>
    /// List row bound to a single preference panel. Its text is the panel's Category, which is also
    /// the sort key for the list.
    /// </summary>
    private class ListViewItemCategory : ListViewItem
    {
      private APreferencePanel        m_panel;

      public ListViewItemCategory( APreferencePanel pPanel )
      {
        m_panel = pPanel;
        Text    = m_panel.Category;
      }

      public APreferencePanel Panel
      {
        get { return m_panel; }
      }
    }
    #endregion

    #region Private Fields
    // Keep track of the active panel so that we can re-display it
    private string                           m_activePanelName;
    // Flag if import caused the active panel to be set
    private bool                             m_activePanelHandled;

    // Keeps track of the current panel
    private APreferencePanel                 m_activePanel;

    private IContainer                       components;
    private Panel                            panelMain;
    private ListView                         listView;
    private ColumnHeader                     columnHeaderCategory;
    private Button                           buttonImport;
    private Button                           buttonExport;
    #endregion

    #region Constructors
    public DialogPreferences2()
    {
      // Must be false before any selection is made, so that the first selection change records its
      // panel name.
      m_activePanelHandled = false;
      this.InitializeComponent();
      m_activePanel        = null;
      // Runs after InitializeComponent because it adds panels into panelMain and rows into
      // listView, and both must already exist.
      this.InitializeControl();
    }
    #endregion

    #region Override Methods
    protected override void OnLoad( EventArgs e )
    {
      base.OnLoad( e );

      FormsUtil.LayoutListViewColumns( listView );
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Selects the category whose Key matches pPanelName. The selection event it raises will not
    /// overwrite the remembered active panel name. A null or empty name does nothing.
    /// </summary>
    public void SetActivePanel( string pPanelName )
    {
      // Flag that we have imported only when a selection event will follow
      m_activePanelHandled = false;

      if ( !string.IsNullOrEmpty( pPanelName ) )
      {
        ListViewItemCategory oldPanel = null;
        bool categorySet              = false;

        foreach ( ListViewItem item in listView.Items )
        {
          ListViewItemCategory cat = item as ListViewItemCategory;

          if ( cat.Panel.Key == pPanelName )
          {
            // Setting Selected raises SelectedIndexChanged, which switches the visible page and
            // clears m_activePanelHandled.
            m_activePanelHandled = !cat.Selected;
            categorySet = cat.Selected = true;
          }
          else if ( cat.Selected )
          {
            oldPanel = cat;
          }
        }

        // The old selection is cleared only when a match was found, so an unknown name leaves the
        // current page showing.
        if ( oldPanel != null )
        {
          if ( categorySet )
          {
            oldPanel.Selected = false;
          }
        }
      }
    }
    #endregion

    #region Private Methods
    private void InitializeControl()
    {
      List< APreferencePanel > panels = new List< APreferencePanel >();

      try
      {
        SuspendLayout();
        
        // Build the list of panels
        panels = new List< APreferencePanel >();

        // Panels supplied by the core come first. Their position in the list does not matter,
        // because the full list is sorted by category below.
        Redline.Core.AddPreferencePanels( panels );
        bool isCollab = Redline.Core.Container.Reader;
        panels.Add( new PreferencePanelDocument() );
        panels.Add( new PreferencePanelForms() );
        panels.Add( new PreferencePanelGeneral() );
        panels.Add( new PreferencePanelGridSnap() );

        // The image import/export page is left out when the container reports Reader.
        if (!isCollab)
        {
          panels.Add( new PreferencePanelImageImportExport() );
        }

        panels.Add( new PreferencePanelMarkup() );
        panels.Add( new PreferencePanelMarkupsTab() );
        panels.Add( new PreferencePanelNavigation() );
        panels.Add( new PreferencePanelRendering() );
        panels.Add( new PreferencePanel3D() );
        panels.Add( new PreferencePanelSignature() );
        panels.Add( new PreferencePanelSnapshot() );
        panels.Add( new PreferencePanelSpelling() );
        panels.Add( new PreferencePanelTablet() );

        // Sort by category
        panels.Sort( SortCategories );

        // Populate the panel with panels
        foreach ( APreferencePanel panel in panels )
        {
          AddPanel( panel );
        }
      }
      finally
      {
        this.ResumeLayout();
      }

      // The active panel name is restored after all rows exist, so a key saved from an earlier
      // session can find its row. If no key matches, nothing is selected and no page is shown.
      m_activePanelName = Redline.Core.PreferenceKegManager.ActivePanel;

      foreach ( ListViewItem item in listView.Items )
      {
        ListViewItemCategory cat = item as ListViewItemCategory;

        if ( cat.Panel.Key == m_activePanelName )
        {
          cat.Selected = true;
        }
      }
    }

    private int SortCategories( APreferencePanel a, APreferencePanel b )
    {
      // Ordinal-culture string comparison of the localized category text, so the row order can
      // change with the UI language.
      return a.Category.CompareTo( b.Category );
    }

    private void AddPanel( APreferencePanel pPanel )
    {
      // setup the list view item
      ListViewItemCategory item = new ListViewItemCategory( pPanel );
      
      // setup the panel
      pPanel.Dock    = DockStyle.Fill;
      // Every page is docked into panelMain and starts hidden. Selection alone decides which page
      // is visible.
      pPanel.Visible = false;
      panelMain.Controls.Add( pPanel );

      // add the list view item
      listView.Items.Add( item );

      // The panel is loaded after being parented, so it starts from the stored preferences before
      // it is ever shown.
      pPanel.LoadSettings();
    }

    private void OnListViewSelectedIndexChanged( object sender, EventArgs e )
    {
      if ( listView.SelectedItems.Count > 0 )
      {
        ListViewItemCategory item = listView.SelectedItems[ 0 ] as ListViewItemCategory;

        if ( item != null )
        {
          // Set the selected panel for display
          APreferencePanel panel = item.Panel;

          // We should store the active panel if we didn't just key the active panel.
          // In the event that the user keys the new active panel, we want to store that
          // for next time they display the dialog.
          if ( !m_activePanelHandled )
          {
            m_activePanelName = panel.Key;
          }
          else
          {
            m_activePanelHandled = false;
          }

          panel.Visible = true;
          // The shown page is brought to the front of the z-order before the previous one is
          // hidden, which avoids an empty frame.
          panelMain.Controls.SetChildIndex( panel, 0 );

          // Hide the previous panel
          if ( m_activePanel != null && m_activePanel != panel )
          {
            m_activePanel.Visible = false;
          }

          // Activate runs only when the page actually changes, not when the same row is selected
          // again.
          if ( m_activePanel != panel )
          {
            m_activePanel = panel;
            m_activePanel.Activate();
          }
        }
      }
    }

    private void OnButtonOKClick( object sender, EventArgs e )
    {
      // Tell each panel the user has clicked OK and wants to save the settings
      foreach ( ListViewItem panel in listView.Items )
      {
        ListViewItemCategory item = panel as ListViewItemCategory;
        APreferencePanel     p    = item.Panel;

        // Validate the settings
        if ( !p.ValidateSettings() )
        {
          // Don't allow the dialog to close if the settings don't validate
          DialogResult = DialogResult.None;

          return;
        }
      }

      foreach ( ListViewItem panel in listView.Items )
      {
        ListViewItemCategory item = panel as ListViewItemCategory;
        APreferencePanel     p    = item.Panel;

        // Tell the panels to save the settings
        p.SaveSettings();
      }

      // The active panel name is persisted only on OK. Cancel does not remember which page was
      // open.
      Redline.Core.PreferenceKegManager.ActivePanel = m_activePanelName;

      // Need to bet 3D stuff of the newly digested settings.
      Redline.Core.DoViewRefresh();
     
      // Notify anyone interested that things have been updated
      PreferenceKeg.DoPreferencesUpdated();
    }

    private void OnButtonCancelClick( object sender, EventArgs e )
    {
      // Cancel any changes the user may have made
      foreach ( ListViewItem panel in listView.Items )
      {
        ListViewItemCategory item = panel as ListViewItemCategory;
        APreferencePanel     p    = item.Panel;

        p.CancelSettings();
      }

      // We do not reload the preferences if the user cancels the preference dialog
    }

    private void OnButtonImportClick( object sender, EventArgs e )
    {
      // Allow them to pick a file to import
      OpenFileDialog openFileDialog = new OpenFileDialog();

      openFileDialog.Filter = Resources.StrFilterPreferencesXML;
      openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

      // If the user selects OK import the file
      if ( openFileDialog.ShowDialog( this ) == DialogResult.OK )
      {
        PreferenceKeg.PreferenceImportResultEnu result = PreferenceKeg.Import(openFileDialog.FileName);
        switch (result)
        {
          case PreferenceKeg.PreferenceImportResultEnu.Success:
            foreach ( ListViewItem item in listView.Items )
            {
              ListViewItemCategory cat   = item as ListViewItemCategory;
              APreferencePanel     panel = cat.Panel;

              panel.LoadSettings();
            }

            break;
          case PreferenceKeg.PreferenceImportResultEnu.ErrorException:
            Redline.Core.DoErrorMessage(Resources.ErrStrExceptionImportingPreferences);
            break;
          case PreferenceKeg.PreferenceImportResultEnu.ErrorNewVersion:
            Redline.Core.DoErrorMessage(Resources.ErrStrErrorImportingPreferencesWrongVersion);
            break;
        }
      }
    }

    private void OnButtonExportClick( object sender, EventArgs e )
    {
      // Allow them to pick a file to export
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      
      saveFileDialog.Filter = Resources.StrFilterPreferencesXML;
      saveFileDialog.DefaultExt = "xml";
      saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
      saveFileDialog.FileName = "RevuPreferences.xml"; // setting default name

      // If the user selects OK export the file
      if ( saveFileDialog.ShowDialog( this ) == DialogResult.OK )
      {
        // Validate all the panels before doing the export
        foreach ( ListViewItem item in listView.Items )
        {
          ListViewItemCategory cat   = item as ListViewItemCategory;
          APreferencePanel     panel = cat.Panel;

          if ( !panel.ValidateSettings() )
          {
            return;
          }
        }

        // Tell the panels to save the settings
        foreach ( ListViewItem item in listView.Items )
        {
          ListViewItemCategory cat   = item as ListViewItemCategory;
          APreferencePanel     panel = cat.Panel;

          panel.SaveSettings();
        }

        // Export the preferences
        if ( !PreferenceKeg.Export( saveFileDialog.FileName ) )
        {
          Redline.Core.DoErrorMessage( Resources.ErrStrExceptionExportingPreferences );
        }
      }
    }
    #endregion

    #region Dispose
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion

    #region Component Designer generated code
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager( typeof( DialogPreferences2 ) );
      this.panelMain            = new Panel();
      this.listView             = new ListView();
      this.columnHeaderCategory = new ColumnHeader();
      this.buttonImport         = new Button();
      this.buttonExport         = new Button();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources( this.buttonOK, "buttonOK" );
      this.buttonOK.Click += new EventHandler( this.OnButtonOKClick );
      // 
      // buttonCancel
      // 
      resources.ApplyResources( this.buttonCancel, "buttonCancel" );
      this.buttonCancel.Click += new EventHandler( this.OnButtonCancelClick );
      // 
      // panelMain
      // 
      resources.ApplyResources( this.panelMain, "panelMain" );
      this.panelMain.Name = "panelMain";
      // 
      // listView
      // 
      resources.ApplyResources( this.listView, "listView" );
      this.listView.Columns.AddRange( new ColumnHeader[] { this.columnHeaderCategory } );
      this.listView.FullRowSelect                   = true;
      this.listView.HeaderStyle                     = ColumnHeaderStyle.None;
      this.listView.HideSelection                   = false;
      this.listView.Name                            = "listView";
      this.listView.UseCompatibleStateImageBehavior = false;
      this.listView.View                            = View.Details;
      this.listView.SelectedIndexChanged += new EventHandler( this.OnListViewSelectedIndexChanged );
      // 
      // columnHeaderCategory
      // 
      resources.ApplyResources( this.columnHeaderCategory, "columnHeaderCategory" );
      // 
      // buttonImport
      // 
      resources.ApplyResources( this.buttonImport, "buttonImport" );
      this.buttonImport.Name                    = "buttonImport";
      this.buttonImport.UseVisualStyleBackColor = true;
      this.buttonImport.Click += new EventHandler( this.OnButtonImportClick );
      // 
      // buttonExport
      // 
      resources.ApplyResources( this.buttonExport, "buttonExport" );
      this.buttonExport.Name                    = "buttonExport";
      this.buttonExport.UseVisualStyleBackColor = true;
      this.buttonExport.Click += new EventHandler( this.OnButtonExportClick );
      // 
      // DialogPreferences2
      // 
      resources.ApplyResources( this, "$this" );
      this.Controls.Add( this.panelMain );
      this.Controls.Add( this.listView );
      this.Controls.Add( this.buttonImport );
      this.Controls.Add( this.buttonExport );
      this.Name = "DialogPreferences2";
      this.Controls.SetChildIndex( this.buttonExport, 0 );
      this.Controls.SetChildIndex( this.buttonImport, 0 );
      this.Controls.SetChildIndex( this.buttonOK, 0 );
      this.Controls.SetChildIndex( this.listView, 0 );
      this.Controls.SetChildIndex( this.buttonCancel, 0 );
      this.Controls.SetChildIndex( this.panelMain, 0 );
      this.ResumeLayout( false );
    }
    #endregion
  }
}
