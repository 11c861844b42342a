/*
 * Drives the right-docked search tab's tool strip, the "search in" scope list, the saved search
 * options and the results list. LoadUserSettings and SaveUserSettings read and write options as
 * XML child elements with the same names, so saved values load back as they were saved.
 * RefreshDisplay rebuilds m_oSearchInItems, the list bound to comboBoxSearchIn, from the active
 * document, its selected pages, the Sets tab's set file and the active Studio project. It then
 * enables controls to match the chosen scope. While the Studio Projects scope forces the option
 * checkboxes, m_cachedValues holds the user's own states so they can be put back later. Results
 * hang under _parentNode, a dummy root that ClearResults creates and that ClearResult and
 * NextResult/PreviousResult walk.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Features;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;

namespace Mirilix.Windows.Tabs
{
  using Redline = Mirilix.Framework.Redline;
  using DockTabPageSet = Mirilix.Framework.Tabs.DockTabPageSet;
  using Mirilix.Framework.Dock;
  using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;
  using TLTree = Mirilix.Utilities.GUI.TreeListView.TLTree;
  public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
  {
    /// <summary>
    /// Builds the tab's tool strip with a hidden grip, a caption holding the translated
    /// category-search text, and then the text and visual mode buttons in that order.
    /// </summary>
    public override Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip BuildToolStrip()
    {
      Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip tls = new() { GripStyle = ToolStripGripStyle.Hidden };
      NorraReltripLabel tsl = new() { Text = CoreLoc.Translated.StrAutoCompleteCategorySearch };
      tls.Items.AddRange(
        new ToolStripItem[]
        {
          tsl,
          toolStripButtonText, toolStripButtonVisual
        });
      return tls;
    }

    public override DockSideEnu DefaultDockSide => DockSideEnu.Right;

    /// <summary>
    /// Each call wraps the handler in a new processor, appends it to m_oProcessors and returns it;
    /// nothing filters out duplicate handlers. It also turns on the mark-for-redaction action in
    /// the actions view model.
    /// </summary>
    public SearchProcessor AddSearchProcessor( SearchProcessorHandler pHandler )
    {
      _searchActionsVM.MarkForRedactionVisible = true;
      SearchProcessor oProcessor = new( pHandler );
      m_oProcessors.Add( oProcessor );
      return oProcessor;
    }

    // properly handle scrolling beyond the ends of the list
    private bool tlView_OnBeforeMouseWheel( object sender, MouseEventArgs e )
    {
      // The wheel position arrives in list coordinates; it is moved into this tab's client
      // coordinates to test whether the pointer is still over the tab. If it is, the method
      // returns true; otherwise it forwards the event to _inputManager with the list as source and
      // returns false.
      Point ptScreen = tlView.PointToScreen(e.Location);
      Point ptClient = PointToClient(ptScreen);

      if (ClientRectangle.Contains(ptClient))
        return true;

      _inputManager.MouseWheel(tlView, e);
      return false;
    }

    /// <summary>
    /// When the sender is a control, the wheel position is rebuilt relative to tlView, so that a
    /// wheel event raised on any child reaches the list in the list's own coordinates. Events whose
    /// sender is not a control pass through unchanged.
    /// </summary>
    public override void OnMouseWheel( object sender, MouseEventArgs e )
    {
      if (sender is Control control)
      {
        Point pt = control.PointToScreen(e.Location);
        Point pt2 = tlView.PointToClient(pt);
        e = new MouseEventArgs(e.Button, e.Clicks, pt2.X, pt2.Y, e.Delta);
      }

      tlView.DoMouseWheel(tlView, e);
    }

    /// <summary>
    /// Key events raised on the results list go to the base class handlers here, while the tab's
    /// own key overrides below do nothing.
    /// </summary>
    private void tlView_OnKeyDownExtra( object sender, KeyEventArgs e )
    {
      base.OnKeyDown(sender, e);
    }

    private void tlView_OnKeyUpExtra( object sender, KeyEventArgs e ) { base.OnKeyUp(sender, e); }

    /// <summary>
    /// These empty overrides stop the base key handling for events raised directly on the tab, so
    /// base key handling runs only through tlView_OnKeyDownExtra and tlView_OnKeyUpExtra.
    /// </summary>
    protected override void OnKeyDown( object sender, KeyEventArgs e ) {}

    protected override void OnKeyUp( object sender, KeyEventArgs e ) {}

    protected override void OnKeyPress( object sender, KeyPressEventArgs e ) {}

    /// <summary>
    /// When an element is missing, that option takes its default. Pages, form fields, text mode and
    /// collapsed options default to true, the other flags default to false, and the mode defaults
    /// to CurrentFile. A present value that bool.Parse or Enum.Parse cannot read, such as "yes",
    /// throws and stops the load partway.
    /// </summary>
    public override void LoadUserSettings( XElement pXel )
    {
      XElement pSubXel = pXel.Element("Pages");
      checkBoxSearchPages.Checked = pSubXel == null || bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("FormFields");
      checkBoxSearchFormFields.Checked = pSubXel == null || bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("Markups");
      checkBoxSearchMarkups.Checked = pSubXel != null && bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("Filenames");
      // The file-name flag is kept in a field as well as in the checkbox, because RefreshDisplay
      // forces that checkbox on or off depending on the scope and later puts it back from this
      // field.
      m_bCachedSearchFileNames = pSubXel != null && bool.Parse(pSubXel.Value);
      checkBoxSearchFilenames.Checked = m_bCachedSearchFileNames;

      pSubXel = pXel.Element("FileProperties");
      checkBoxSearchFileProperties.Checked = pSubXel != null && bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("CaseSensitive");
      checkBoxCaseSensitive.Checked = pSubXel != null && bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("WholeWordsOnly");
      checkBoxWholeWordsOnly.Checked = pSubXel != null && bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("Mode");
      // The mode is stored by enum name, the same text SaveUserSettings writes with ToString; an
      // unknown name makes Enum.Parse throw.
      m_eDefaultMode = pSubXel != null ?
                         (SearchManager.SearchModeItem.SearchModeEnum)Enum.Parse(
                           typeof(SearchManager.SearchModeItem.SearchModeEnum),
                           pSubXel.Value) :
                         SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;

      pSubXel = pXel.Element("Text");
      // This flag picks text or visual mode at the next RefreshDisplay.
      m_bDefaultSearchIsText = pSubXel == null || bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("Folder");
      if (pSubXel != null)
        textBoxFolder.Text = pSubXel.Value;

      pSubXel = pXel.Element("IncludeSubFolders");
      checkBoxIncludeSubFolders.Checked = pSubXel != null && bool.Parse(pSubXel.Value);

      pSubXel = pXel.Element("CollapseOptions");
      var collapseOptions = pSubXel == null || bool.Parse(pSubXel.Value);
      try
      {
        // The loading flag is true only while both panels receive the same saved collapsed value.
        // The finally block resets it even if setting Collapsed throws.
        m_bCollapsePanelCollapsedLoading = true;
        collapsePanelOptions.Collapsed = collapseOptions;
        collapsePanelOptionsVisualSearch.Collapsed = collapseOptions;
      }
      finally
      {
        m_bCollapsePanelCollapsedLoading = false;
      }

      pSubXel = pXel.Element("VisualSensitivity");
      trackBarSensitivity.Value = 1;

      base.LoadUserSettings(pXel);
    }

    /// <summary>
    /// Any checkbox states cached while the Studio Projects scope forced them are put back first,
    /// so the user's choices are saved instead of the forced ones. This also changes the visible
    /// checkboxes and clears the cache. The file-name flag is written from its field rather than
    /// the checkbox. Folder is left out when empty, so a later load keeps the text box's current
    /// text.
    /// </summary>
    public override void SaveUserSettings( XmlWriter pXmlTextWriter )
    {
      if(m_cachedValues.isCached)
      {
        RestoreCachedCheckboxes();
      }
      pXmlTextWriter.WriteElementString("Pages", checkBoxSearchPages.Checked.ToString());
      pXmlTextWriter.WriteElementString("FormFields", checkBoxSearchFormFields.Checked.ToString());
      pXmlTextWriter.WriteElementString("Markups", checkBoxSearchMarkups.Checked.ToString());
      pXmlTextWriter.WriteElementString("Filenames", m_bCachedSearchFileNames.ToString());
      pXmlTextWriter.WriteElementString("FileProperties", checkBoxSearchFileProperties.Checked.ToString());
      pXmlTextWriter.WriteElementString("CaseSensitive", checkBoxCaseSensitive.Checked.ToString());
      pXmlTextWriter.WriteElementString("WholeWordsOnly", checkBoxWholeWordsOnly.Checked.ToString());
      pXmlTextWriter.WriteElementString("Mode", m_eDefaultMode.ToString());
      pXmlTextWriter.WriteElementString("Text", m_bDefaultSearchIsText.ToString());
      if (!string.IsNullOrEmpty(textBoxFolder.Text))
        pXmlTextWriter.WriteElementString("Folder", textBoxFolder.Text);
      pXmlTextWriter.WriteElementString("IncludeSubFolders", checkBoxIncludeSubFolders.Checked.ToString());
      pXmlTextWriter.WriteElementString("CollapseOptions", collapsePanelOptions.Collapsed.ToString());
      pXmlTextWriter.WriteElementString("VisualSensitivity", trackBarSensitivity.Value.ToString());

      base.SaveUserSettings(pXmlTextWriter);
    }

    public void RefreshDisplay()
    {
      // When called off the UI thread, the method queues itself on the invoker returned by
      // Redline.Core and returns at once; the real work happens in that queued call.
      var dockTabsPanel = Redline.Core.GetInvoker();
      if(dockTabsPanel.InvokeRequired)
      {
        dockTabsPanel.BeginInvoke(new Action(RefreshDisplay));
        return;
      }

      try
      {
        // m_bRefreshing is true for the whole refresh, and the finally block clears it even if a
        // step throws.
        m_bRefreshing = true;

        bool bDocumentNotNull = Redline.Core.ActiveDocument != null;

        var projectID = StudioManager.Instance.GetActiveTabProjectId();
        bool projectLocalFolderExists = projectID != null;

        // check if BEX is in use
        bool bIsBEXInUse = false;
        // A set file counts as in use only when the Sets tab is loaded and its PageSetBEXFile is
        // non-null.
        if (Redline.Core.DockTabs.IsLoaded("Sets"))
        {
          DockTabPageSet pdstSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
          bIsBEXInUse = (pdstSet.PageSetBEXFile != null);
        }

        if (bDocumentNotNull)
        {
          DocumentContext dc = Redline.Core.ActiveDocumentContext;
          bool bHasSelectedPages = dc != null && dc.GetSelectedPagesCount() > 0;

          // With a document open, five entries are always present: current file, current page, all
          // files, recent files and folder. Each optional entry adds one. For example, selected
          // pages plus a Studio project but no set file gives 7.
          int nNumEntries = 5;  // CurrentFile, All Files, recent files, Folder, Studio Projects
          if (bHasSelectedPages)
            nNumEntries++;
          if (bIsBEXInUse)
            nNumEntries++;
          if (projectLocalFolderExists)
            nNumEntries++;

          // The fallback changes only which item gets selected. Saved SelectedPages with no pages
          // selected becomes CurrentPage, and CurrentSet without a set file becomes CurrentFile;
          // m_eDefaultMode itself is kept.
          var eMode = m_eDefaultMode;
          if ((eMode == SearchManager.SearchModeItem.SearchModeEnum.SelectedPages)
            && !bHasSelectedPages)
            eMode = SearchManager.SearchModeItem.SearchModeEnum.CurrentPage;
          else if ((eMode == SearchManager.SearchModeItem.SearchModeEnum.CurrentSet)
            && !bIsBEXInUse)
            eMode = SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;

          // The count alone can match while the entries differ. Switching from selected pages to a
          // set file keeps the count at 6, so each optional entry's presence in the combo is also
          // compared.
          bool bNeedsRefresh = (m_oSearchInItems.Count != nNumEntries);
          if (!bNeedsRefresh)
          {
            if (bHasSelectedPages != comboBoxSearchIn.Items.Contains(SELECTED_PAGES_ITEM))
              bNeedsRefresh = true;
            else if (bIsBEXInUse != comboBoxSearchIn.Items.Contains(CURRENT_SET_ITEM))
              bNeedsRefresh = true;
            else if (projectLocalFolderExists != comboBoxSearchIn.Items.Contains(STUDIO_PROJECT_ITEM))
              bNeedsRefresh = true;
          }

          if (bNeedsRefresh)
          {
            m_oSearchInItems.Clear();

            // The data source is unbound before the list is rebuilt and rebound afterwards, inside
            // BeginUpdate/EndUpdate, so the combo picks up the new contents in one redraw. The
            // order of the Add calls is the display order.
            comboBoxSearchIn.BeginUpdate();
            comboBoxSearchIn.DataSource = null;

            m_oSearchInItems.Add(CURRENT_FILE_ITEM);
            m_oSearchInItems.Add(CURRENT_PAGE_ITEM);
            if (bHasSelectedPages)
              m_oSearchInItems.Add(SELECTED_PAGES_ITEM);
            m_oSearchInItems.Add(ALL_FILES_ITEM);
            if (bIsBEXInUse)
              m_oSearchInItems.Add(CURRENT_SET_ITEM);
            // this is the order explorer uses
            m_oSearchInItems.Add(RECENT_FILES_ITEM);
            m_oSearchInItems.Add(FOLDER_ITEM);
            if (projectLocalFolderExists)
              m_oSearchInItems.Add(STUDIO_PROJECT_ITEM);

            comboBoxSearchIn.DataSource = m_oSearchInItems;
            comboBoxSearchIn.EndUpdate();

            // set selected item
            foreach (SearchInItem item in comboBoxSearchIn.Items)
            {
              if (item.Mode == eMode)
              {
                comboBoxSearchIn.SelectedItem = item;
                break;
              }
            }
          }

          // refresh dynamic item descriptions
          for (int i = 0; i < m_oSearchInItems.Count; i++)
          {
            if (m_oSearchInItems[i].Dynamic)
              m_oSearchInItems.ResetItem(i);
          }

          // change the search mode if needed
          if (m_bDefaultSearchIsText || !_isVisualSearchFeatureEnabled )
          {
            toolStripButtonText.Checked = true;
            toolStripButtonVisual.Checked = false;
            AdjustCriteriaPanelHeight();
          }
          else
          {
            toolStripButtonText.Checked = false;
            toolStripButtonVisual.Checked = true;
            AdjustCriteriaPanelHeight();
          }
        }
        else
        {
          // Without a document, only recent files and folder are always offered and the rebuild
          // test checks only the count and the set entry. Any previous selection is reapplied
          // after the rebuild, or RECENT_FILES_ITEM is chosen when nothing was selected. Text mode
          // is always forced here.
          int nNumEntries = 2;  // recent files, folder
          if (bIsBEXInUse)
            nNumEntries++;
          if (projectLocalFolderExists)
            nNumEntries++;

          bool bNeedsRefresh = (m_oSearchInItems.Count != nNumEntries)
            || (bIsBEXInUse != comboBoxSearchIn.Items.Contains(CURRENT_SET_ITEM));


          var currentSelection = comboBoxSearchIn.SelectedItem;
         
          if (bNeedsRefresh)
          {
            comboBoxSearchIn.BeginUpdate();
            comboBoxSearchIn.DataSource = null;

            m_oSearchInItems.Clear();
            // this is the order explorer uses
            m_oSearchInItems.Add(RECENT_FILES_ITEM);
            m_oSearchInItems.Add(FOLDER_ITEM);
            if (bIsBEXInUse)
              m_oSearchInItems.Add(CURRENT_SET_ITEM);
            if (projectLocalFolderExists)
              m_oSearchInItems.Add(STUDIO_PROJECT_ITEM);

            comboBoxSearchIn.DataSource = m_oSearchInItems;
            comboBoxSearchIn.EndUpdate();
            comboBoxSearchIn.SelectedItem = currentSelection ?? RECENT_FILES_ITEM;
          }

          toolStripButtonText.Checked = true;
          toolStripButtonVisual.Checked = false;
          AdjustCriteriaPanelHeight();
        }

        // finally, set looks and setup, looking at the mode choice that might have just been selected

        toolStripButtonVisual.Enabled = buttonVisualSelect.Enabled = _isVisualSearchFeatureEnabled &&
                                                                     bDocumentNotNull &&
                                                                     !m_oSearchManager.Searching &&
                                                                     (comboBoxSearchIn.SelectedItem as SearchInItem != STUDIO_PROJECT_ITEM);

        buttonFineTune.Enabled = checkBoxFilterColors.Checked &&
                                 !m_oSearchManager.Searching &&
                                 (comboBoxSearchIn.SelectedItem as SearchInItem != STUDIO_PROJECT_ITEM);

        {
          // The chained assignment gives the folder box, the browse button and both subfolder
          // checkboxes the same state. They are enabled only for the Folder scope while no search
          // is running.
          var enabled = textBoxFolder.Enabled = buttonBrowse.Enabled =
            (comboBoxSearchIn.SelectedItem == FOLDER_ITEM) &&
            !m_oSearchManager.Searching;
          checkBoxIncludeSubFolders.Enabled = checkBoxIncludeSubFoldersVisual.Enabled = enabled;
        }

        // update tool strip items
        bool bHasResults = HasResults;
        toolStrip.Visible = bHasResults;
        toolStripCheckBox.Enabled = bHasResults &&
                                    (comboBoxSearchIn.SelectedItem as SearchInItem != STUDIO_PROJECT_ITEM) &&
                                    !m_bIsViewMode;

        toolStripDropDownButtonCheckOptions.Enabled = bHasResults &&
                                                      (comboBoxSearchIn.SelectedItem as SearchInItem != STUDIO_PROJECT_ITEM) &&
                                                      !m_bIsViewMode;

        toolStripButtonReplaceChecked.Enabled = bHasResults &&
                                                !m_oSearchManager.Searching &&
                                                Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.ReplaceAnnotsWithPDFContent) &&
                                                (comboBoxSearchIn.SelectedItem as SearchInItem != STUDIO_PROJECT_ITEM) &&
                                                !m_bIsViewMode;

        toolStripButtonClearSearchResults.Enabled = bHasResults &&
                                                    !m_oSearchManager.Searching;

        // doesn't make sense to have a selected mode other than text when Studio Projects is selected
        if (comboBoxSearchIn.SelectedItem == STUDIO_PROJECT_ITEM)
        {
          if (!toolStripButtonText.Checked)
          {
            toolStripButtonText.Select();
          }

          if (buttonFineTune.Visible)
          {
            ClearVisualSelection();
          }

          if (!checkBoxSearchFilenames.Checked ||
              checkBoxSearchFileProperties.Checked ||
              checkBoxSearchFormFields.Checked ||
              checkBoxSearchMarkups.Checked ||
              checkBoxSearchPages.Checked ||
              checkBoxWholeWordsOnly.Checked)
          {
            CacheCheckboxes();
          }

          checkBoxSearchFilenames.Enabled = false;
          checkBoxSearchFilenames.Checked = true;
          checkBoxSearchFileProperties.Enabled = false;
          checkBoxSearchFileProperties.Checked = false;
          checkBoxSearchFormFields.Enabled = false;
          checkBoxSearchFormFields.Checked = false;
          checkBoxSearchMarkups.Enabled = false;
          checkBoxSearchMarkups.Checked = false;
          checkBoxSearchPages.Enabled = false;
          checkBoxSearchPages.Checked = false;
          checkBoxWholeWordsOnly.Enabled = false;
          checkBoxWholeWordsOnly.Checked = false;
        }
        else
        {
          // Other scopes re-enable the checkboxes and restore cached values once, since restoring
          // clears isCached. The file-name checkbox is enabled only for the Folder and Recent
          // Files scopes, and its checked state comes from m_bCachedSearchFileNames, which
          // overrides the file-name value just restored.
          checkBoxSearchFileProperties.Enabled = true;
          checkBoxSearchFormFields.Enabled = true;
          checkBoxSearchMarkups.Enabled = true;
          checkBoxSearchPages.Enabled = true;
          checkBoxWholeWordsOnly.Enabled = true;
          if(m_cachedValues.isCached)
          {
            RestoreCachedCheckboxes();
          }
          if (comboBoxSearchIn.SelectedItem == FOLDER_ITEM ||
              comboBoxSearchIn.SelectedItem == RECENT_FILES_ITEM)
          {
            checkBoxSearchFilenames.Enabled = !m_oSearchManager.Searching;
            checkBoxSearchFilenames.Checked = m_bCachedSearchFileNames;
          }
          else
          {
            checkBoxSearchFilenames.Enabled = false;
            checkBoxSearchFilenames.Checked = false;
          }
        }

        // _parentNode stays null until ClearResults creates it, so this tool strip update is
        // skipped before the first clear.
        if(_parentNode != null)
        {
          toolStrip_OnVorHScroll();
        }
      }
      finally
      {
        m_bRefreshing = false;
      }
    }

    private void AdjustCriteriaPanelHeight()
    {
      if (toolStripButtonVisual.Checked)
      {
        // In visual mode, the select and fine-tune buttons are given the search button's height
        // before the table's bottom is measured.
        buttonVisualSelect.Height = buttonFineTune.Height = buttonSearch.Height;
      }
      // The panel height is the table's top plus the inner table's bottom plus 6 scaled pixels.
      // The table is then made 16 scaled pixels narrower and 6 scaled pixels shorter than the
      // panel.
      collapsePanelCriteria.SetHeight(criteriaTableLayoutPanel.Top + innerTable.Bottom + FormsUtil.ScaleUIHiRes(6));
      criteriaTableLayoutPanel.Width = collapsePanelCriteria.Width - FormsUtil.ScaleUIHiRes(16);
      criteriaTableLayoutPanel.Height = collapsePanelCriteria.Height - FormsUtil.ScaleUIHiRes(6);
    }
    
    private void CacheCheckboxes()
    {
       // Replaces any earlier snapshot with the six current checkbox states and marks it as
       // cached.
       m_cachedValues = new CachedSearchSettingsValues
      {
        isCached = true,
        checkBoxSearchFileProperties = checkBoxSearchFileProperties.Checked,
        checkBoxSearchFilenames = checkBoxSearchFilenames.Checked,
        checkBoxSearchFormFields = checkBoxSearchFormFields.Checked,
        checkBoxSearchMarkups = checkBoxSearchMarkups.Checked,
        checkBoxSearchPages = checkBoxSearchPages.Checked,
        checkBoxWholeWordsOnly = checkBoxWholeWordsOnly.Checked
      };
    }
    
    /// <summary>
    /// Only isCached is cleared and the stored values remain. Callers check isCached first, because
    /// calling this without a snapshot would apply old or default values.
    /// </summary>
    private void RestoreCachedCheckboxes()
    {
      checkBoxSearchFilenames.Checked = m_cachedValues.checkBoxSearchFilenames;
      checkBoxSearchFileProperties.Checked = m_cachedValues.checkBoxSearchFileProperties;
      checkBoxSearchFormFields.Checked = m_cachedValues.checkBoxSearchFormFields;
      checkBoxSearchMarkups.Checked = m_cachedValues.checkBoxSearchMarkups;
      checkBoxSearchPages.Checked = m_cachedValues.checkBoxSearchPages;
      checkBoxWholeWordsOnly.Checked = m_cachedValues.checkBoxWholeWordsOnly;
      m_cachedValues.isCached = false;
    }


    /// <summary>
    /// Counts the search manager's results, not the nodes shown in the tree.
    /// </summary>
    public bool HasResults => m_oSearchManager.Results.Count > 0;

    public void FocusTextBox() { textBoxSearchTerms.Focus(); }

    /// <summary>
    /// Replaces the search text and focuses the box; no search is started here.
    /// </summary>
    public void FocusTextBox( string pWord )
    {
      textBoxSearchTerms.Text = pWord;
      textBoxSearchTerms.Focus();
    }

    /// <summary>
    /// Selects the first offered item with the given mode. If that mode is not offered, for example
    /// SelectedPages with no pages selected, the selection is left unchanged. m_eDefaultMode is not
    /// updated.
    /// </summary>
    public void SetSearchMode( SearchManager.SearchModeItem.SearchModeEnum pMode )
    {
      foreach (SearchInItem searchInItem in comboBoxSearchIn.Items)
      {
        if (searchInItem.Mode != pMode)
          continue;
        comboBoxSearchIn.SelectedItem = searchInItem;
        break;
      }
    }

    public void NextResult()
    {
      // go beyond margins when nothing is selected
      if (tlView.Nodes.Count > 0)
      {
        // With nothing selected, the search starts at the first node. After the last node it wraps
        // back to the first.
        TLNode pNode = tlView.SelectedNode;

        if (pNode is null)
        {
          pNode = tlView.Nodes[0];
        }
        else
        {
          pNode = pNode.NextNode ?? tlView.Nodes[0];
        }

        // for page hits, document nodes have no contents. might be null
        if (pNode is TLTree pTreeNode)
        {
          // A document node is never selected itself; its first hit is selected instead, and a
          // document with no child hits selects nothing.
          pNode = pTreeNode.ChildCount > 0 ? pTreeNode.Children[0] : null;
        }

        if(pNode != null)
        {
          // The list is repainted only when ForceNodeVisible returns true.
          bool refresh = tlView.ForceNodeVisible(pNode, false);
          tlView.SelectedNode = pNode;

          if (refresh)
            tlView.Refresh();
        }
      }
    }

    public void PreviousResult()
    {
      // go beyond margins when nothing is selected
      if (tlView.Nodes.Count > 0)
      {
        // With nothing selected, this also starts at the first node, not the last. Before the
        // first node it wraps to the last, and a document node gives way to its last child hit.
        TLNode pNode = tlView.SelectedNode;

        if (pNode is null)
        {
          pNode = tlView.Nodes[0];
        }
        else
        {
          pNode = pNode.PrevNode ?? tlView.Nodes[tlView.Nodes.Count - 1];
        }

        // for page hits, document nodes have no contents. might be null
        if (pNode is TLTree pTreeNode)
        {
          int nNumChildren = pTreeNode.ChildCount;
          pNode = nNumChildren > 0 ? pTreeNode.Children[nNumChildren - 1] : null;
        }

        if (pNode != null)
        {
          bool refresh = tlView.ForceNodeVisible(pNode, false);
          tlView.SelectedNode = pNode;

          if (refresh)
            tlView.Refresh();
        }
      }
    }
    /// <summary>
    /// Clears the status text and the list, installs a fresh dummy root that draws the hierarchy,
    /// and resets the manager's results. It then refreshes the display, which hides the results
    /// tool strip because HasResults is now false.
    /// </summary>
    public void ClearResults()
    {
      labelStatus.Text = "";
      tlView.ClearManualNodes(true);
      _parentNode = new TLNode {IsDummy = true, DrawsHierarchy = true};
      tlView.AddManualNode(_parentNode);    
      m_oSearchManager.ResetResults();
      RefreshDisplay();
    }

    /// <summary>
    /// Removes the first top-level node whose tag is the result for pDoc and rebuilds the list
    /// locations. The break stops the loop right after the removal, so the modified child
    /// collection is not enumerated further. The manager's results for pDoc are reset even when no
    /// node matched.
    /// </summary>
    public void ClearResult( Document pDoc )
    {
      foreach (TLNode node in _parentNode.Children)
      {
        if (node == null) continue;
        if (!(node.Tag is SearchManager.SearchResultDoc searchResultDoc)) continue;
        if (searchResultDoc.Document != pDoc) continue;
        _parentNode.RemoveChild(node);
        tlView.RebuildLocations(true);
        break;
      }

      m_oSearchManager.ResetResults(pDoc);
    }
  }
}
