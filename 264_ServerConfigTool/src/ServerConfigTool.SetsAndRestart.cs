/*
 * Backs the form's filter, application-setting, save and process-monitor controls, all editing the
 * selected watched folder (curWatched), the global watched config and the basic and per-plugin
 * configs. User edits set one of seven dirty flags: m_bWatchedConfigDirty plus one each for the
 * basic, AutoCAD, Excel, PowerPoint, SolidWorks and Word configs. OK and Apply call SaveXmlFiles,
 * which first pulls control values into the config objects through GetConfigChanges, then checks
 * the watched-folder layout, offers backups and writes only dirty files. PromptRestartServer then
 * clears the flags and offers a restart. Process-list refreshes reconcile grid rows with
 * m_oServerProcesses and prune m_oProcTimes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace Server_Config_Tool
{
  public partial class ServerConfigTool : System.Windows.Forms.Form
  {
    private void AddAllow()
    {
      // An empty box adds nothing, so no blank filter entry can reach the list.
      if (textBoxAllow.Text == "")
        return;

      // The item is appended both to the list view and to curWatched.allows, so row index N in the
      // view stays equal to index N in the list; DeleteAllow relies on that to remove by index.
      listViewSubAllow.Items.Add(textBoxAllow.Text);
      curWatched.allows.Add(textBoxAllow.Text);
      textBoxAllow.Text = "";
      m_bWatchedConfigDirty = true;
    }

    private void DeleteDeny()
    {
      if (listViewSubDeny.SelectedItems.Count == 0)
        return;

      if (!ConfirmDelete("Delete", "Ignore Filter"))
        return;

      // The selected row's position is used as the index into curWatched.denys; this holds because
      // RefreshSubDenyDisplay builds the view from that list in the same order.
      int rowItem = listViewSubDeny.Items.IndexOf(listViewSubDeny.SelectedItems[0]);
      curWatched.denys.RemoveAt(rowItem);
      // The view is rebuilt from the list instead of removing the one row, so both stay aligned
      // after the removal.
      RefreshSubDenyDisplay();
      buttonFilterDelete.Enabled = false;
      m_bWatchedConfigDirty = true;
    }

    private void DeleteAllow()
    {
      if (listViewSubAllow.SelectedItems.Count == 0)
        return;

      if (!ConfirmDelete("Delete", "Include Only Filter"))
        return;

      // As with DeleteDeny, the view position doubles as the list index, which depends on the view
      // being built from curWatched.allows in order.
      int rowItem = listViewSubAllow.Items.IndexOf(listViewSubAllow.SelectedItems[0]);
      curWatched.allows.RemoveAt(rowItem);
      RefreshSubAllowDisplay();
      buttonFilterDelete.Enabled = false;
      m_bWatchedConfigDirty = true;
    }

    private void RefreshSubDenyDisplay()
    {
      // Clearing first makes the view a full copy of curWatched.denys each time, so repeated calls
      // never duplicate rows.
      listViewSubDeny.Items.Clear();

      foreach (string deny in curWatched.denys)
        listViewSubDeny.Items.Add(deny);
    }

    private void RefreshSubAllowDisplay()
    {
      listViewSubAllow.Items.Clear();

      foreach (string allow in curWatched.allows)
        listViewSubAllow.Items.Add(allow);
    }

    private void RefreshFiltersTab()
    {
      comboBoxLayout.Text = curWatched.layout;
      checkBoxDatabaseFilter.Checked = curWatched.filterFromDatabase;
      // The date filter is stored as text and handed to the picker's Text property, so the picker
      // parses it.
      dateTimePickerDateFilter.Text = curWatched.datefilter;
      // A stored date with the enabled flag off unchecks the picker, keeping the date visible but
      // not applied; with no stored date the checked state is left unchanged.
      if (curWatched.datefilter != null && !curWatched.isDateTimeEnabled)
        dateTimePickerDateFilter.Checked = false;
      // Only one of the two radio buttons is checked, chosen by useAllows, so the tab shows either
      // the include or the exclude mode, never both.
      if (curWatched.useAllows)
        radioButtonFilterAllow.Checked = true;
      else
        radioButtonFilterDeny.Checked = true;

      RefreshSubDenyDisplay();
      RefreshSubAllowDisplay();
    }

    private void checkBoxArchive_CheckedChanged(object sender, EventArgs e)
    {
      // m_bRefreshing is set while code rather than the user changes controls, and in that case
      // this handler must not prompt or mark the config dirty.
      if (m_bRefreshing)
        return;

      string msgCaption = "Move Files After Conversion?";
      string msgMessage = "Warning:  This setting should NOT be enabled if you are configuring\n" +
        "a watched folder for an existing document repository.";

      // Turning archiving on needs confirmation; Cancel reverts the box and leaves
      // curWatched.archiveAndDelete and the dirty flag untouched.
      if (checkBoxArchive.Checked)
      {
        DialogResult msgResult = System.Windows.Forms.MessageBox.Show(this, msgMessage, msgCaption,
          MessageBoxButtons.OKCancel);

        if (msgResult == DialogResult.Cancel)
        {
          checkBoxArchive.Checked = false;
          return;
        }
      }
      else
      {
        // if database filtering is off or logging is off, show message
        if (!checkBoxDatabaseFilter.Checked || !checkBoxEnableLogging.Checked)
        {
          // With archiving off, files remain in the input folder, so logging and the per-folder
          // database filter are switched on together here whenever either one is off.
          msgCaption = "Enabling Database Filter";
          msgMessage = "Since files will no longer be removed from the input folder, the database needs to be enabled, and the database filtering option needs to be enabled for this folder.  These options will be changed automatically for you.";
          MessageBox.Show(msgMessage, msgCaption);

          // m_bRefreshing is raised around the two checkbox changes so that any handler checking
          // it, this one included, skips its own prompts; curWatched.filterFromDatabase is then
          // set directly because its handler was skipped.
          m_bRefreshing = true;
          checkBoxEnableLogging.Checked = true;
          checkBoxDatabaseFilter.Checked = true;
          curWatched.filterFromDatabase = true;
          m_bRefreshing = false;
        }
      }

      // The stored value is read back from the checkbox, so the reverted state after a Cancel is
      // what gets saved.
      curWatched.archiveAndDelete = checkBoxArchive.Checked;
      m_bWatchedConfigDirty = true;
    }

    private void listViewSet_DoubleClick(object sender, EventArgs e)
    {
      AddSet(true);
    }

    private void listViewSet_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
        DeleteSet();
    }

    private void listViewSet_SelectedIndexChanged(object sender, EventArgs e)
    {
      AdjustSetButtonStates();
    }

    private void listViewSet_ItemDrag(object sender, ItemDragEventArgs e)
    {
      // The drag carries only the fixed string payload as a copy operation, not the dragged set
      // item.
      this.DoDragDrop("setcalldrag", DragDropEffects.Copy);
    }

    private void buttonSetAdd_Click(object sender, EventArgs e)
    {
      AddSet(false);
    }

    private void buttonSetEdit_Click(object sender, EventArgs e)
    {
      AddSet(true);
    }

    private void buttonSetDelete_Click(object sender, EventArgs e)
    {
      DeleteSet();
    }

    private void AdjustSetButtonStates()
    {
      // Edit and Delete act on SelectedItems[0], so both are enabled only while at least one row
      // is selected.
      if (listViewSet.SelectedItems.Count == 0)
      {
        buttonSetEdit.Enabled = false;
        buttonSetDelete.Enabled = false;
      }
      else
      {
        buttonSetEdit.Enabled = true;
        buttonSetDelete.Enabled = true;
      }
    }

    /// <summary>
    /// With pEdit true the dialog is pre-filled from the selected set and the changes are written
    /// back into that same object; otherwise a new set is created. The using declaration disposes
    /// the dialog when the method returns, on every path.
    /// </summary>
    private void AddSet(bool pEdit)
    {
      using FormSubSet oFormSubSet = new FormSubSet(m_fDpiScaleFactor);

      ServerConfigData.SetType oEditedSet = null;

      if (pEdit)
      {
        // Editing with no selection returns before the dialog is shown, so oEditedSet is never
        // dereferenced as null below.
        if (listViewSet.SelectedItems.Count == 0)
          return;

        // The row's Tag holds the very SetType object kept in curWatched.sets, so editing its
        // fields in place updates the list without re-inserting anything.
        oEditedSet = (ServerConfigData.SetType)listViewSet.SelectedItems[0].Tag;
        oFormSubSet.Plugin = oEditedSet.plugin;
        oFormSubSet.SetName = oEditedSet.name;
        oFormSubSet.Value = oEditedSet.value;
        oFormSubSet.Restore = oEditedSet.restore;
      }

      DialogResult msgResult = oFormSubSet.ShowDialog(this);

      // Cancel discards all dialog input: no field is copied back and the dirty flag stays as it
      // was.
      if (msgResult == DialogResult.Cancel)
        return;

      if (pEdit)
      {
        oEditedSet.plugin = oFormSubSet.Plugin;
        oEditedSet.name = oFormSubSet.SetName;
        oEditedSet.value = oFormSubSet.Value;
        oEditedSet.restore = oFormSubSet.Restore;
      }
      else
      {
        ServerConfigData.SetType newSet = new ServerConfigData.SetType(curWatched, oFormSubSet.Plugin,
                                   oFormSubSet.SetName, oFormSubSet.Value, oFormSubSet.Restore);
        curWatched.sets.Add(newSet);

        // Count equal to 1 means the list was empty before this add. For example, adding
        // AutoCAD.Plugin "LineWeight" as the first set gives Count 1, the plugin matches and the
        // name is not PlotType, so a default PlotType with value "1" and restore true is appended.
        // A second AutoCAD set later does not trigger this.
        if ((curWatched.sets.Count == 1) && (oFormSubSet.Plugin == "AutoCAD.Plugin") && (oFormSubSet.SetName != "PlotType"))
        {
          String msgCaption = "Adding a PlotType";
          String msgMessage = "Currently a PlotType definition must accompany any other AutoCAD set statements.\n" +
                              "A default PlotType configuration will be added for you, which you may edit if you wish.";
          System.Windows.Forms.MessageBox.Show(msgMessage, msgCaption);

          ServerConfigData.SetType defPlotType = new ServerConfigData.SetType(curWatched, "AutoCAD.Plugin", "PlotType", "1", true);
          curWatched.sets.Add(defPlotType);
        }
      }

      RefreshSetDisplay();
      m_bWatchedConfigDirty = true;
    }

    private void DeleteSet()
    {
      if (listViewSet.SelectedItems.Count == 0)
        return;

      if (!ConfirmDelete("Delete", "Application Setting"))
        return;

      // Removal is by object reference through the row's Tag, which RefreshSetDisplay sets to the
      // matching SetType, so row order does not matter here.
      curWatched.sets.Remove(listViewSet.SelectedItems[0].Tag);
      RefreshSetDisplay();
      // Rebuilding the list drops the selection, so the button states are recomputed to disable
      // Edit and Delete.
      AdjustSetButtonStates();
      m_bWatchedConfigDirty = true;
    }

    private void RefreshSetDisplay()
    {
      listViewSet.Items.Clear();

      foreach (ServerConfigData.SetType set in curWatched.sets)
      {
        // Columns are plugin, name, value and restore, with restore shown as "True" or "False"
        // through bool.ToString.
        String[] setItems = { set.plugin, set.name, set.value, set.restore.ToString() };
        ListViewItem item = new ListViewItem(setItems);
        // Each row keeps a reference to its SetType in Tag; AddSet and DeleteSet read the selected
        // set back from there.
        item.Tag = set;
        listViewSet.Items.Add(item);
      }
    }

    private void RefreshAdvancedTab()
    {
      checkBoxArchive.Checked = curWatched.archiveAndDelete;
      RefreshSetDisplay();
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      // Any of the seven dirty flags triggers the prompt; answering No keeps the form open, while
      // with no pending changes it closes at once.
      if (m_bWatchedConfigDirty || m_bBasicConfigDirty || m_bAcadConfigDirty || m_bExcelConfigDirty
        || m_bPptConfigDirty || m_bSldworksConfigDirty || m_bWordConfigDirty)
      {
        String msgCaption = "Exit without Saving?";
        String msgMessage = "Are you sure you want to exit without saving your changes?";
        DialogResult msgResult = System.Windows.Forms.MessageBox.Show(this, msgMessage, msgCaption,
          MessageBoxButtons.YesNo);

        if (msgResult == DialogResult.No)
          return;
      }
      this.Close();
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // The converter counts are written before the XML save and are not undone if the save fails.
      m_oBbServiceCount.WriteCounts();

      NetPrinterPort = numericUpDownNetPrinterPort.Value.ToString();

      // A failed or cancelled save returns here and keeps the form open so nothing is lost.
      if (!SaveXmlFiles())
        return;

      string msgCaption, msgMessage;
      DialogResult msgResult;
      // m_sCurrentMode holds "0", "1" or "2", matched against the interactive, basic-service and
      // advanced-service radio buttons; a mismatch means the selected mode is not the running one.
      if ((radioButtonInteractive.Checked && m_sCurrentMode != "0")
        || (radioButtonBasicSvc.Checked && m_sCurrentMode != "1")
        || (radioButtonAdvancedSvc.Checked && m_sCurrentMode != "2"))
      {
        msgCaption = "Change Server Mode?";
        msgMessage = "Would you like to change the server mode before exiting?";
        msgResult = System.Windows.Forms.MessageBox.Show(this, msgMessage, msgCaption,
          MessageBoxButtons.YesNo);

        if (msgResult == DialogResult.Yes)  // mode change will take care of restarting the server
          InitiateModeChange();
        else
          PromptRestartServer();
      }
      else
        PromptRestartServer();

      this.Close();
    }

    private void buttonApply_Click(object sender, EventArgs e)
    {
      // On the processes tab Apply only changes mode and saves nothing; on the other tabs it
      // writes the counts only from the converters tab and the printer port only from the general
      // tab, then saves and offers a restart.
      if (tabControlConfig.SelectedTab == tabPageProcesses)
      {
        InitiateModeChange();
      }
      else
      {
        if (tabControlConfig.SelectedTab == tabPageConverters)
          m_oBbServiceCount.WriteCounts();
        else if (tabControlConfig.SelectedTab == tabPageGeneral)
          NetPrinterPort = numericUpDownNetPrinterPort.Value.ToString();

        if (SaveXmlFiles())
          PromptRestartServer();
      }
    }

    private void InitiateModeChange()
    {
      // The process buttons stay disabled while ChangeMode runs and are re-enabled once it
      // returns, whether or not it succeeded.
      DisableAllProcessButtons();

      if (ChangeMode())
      {
        // The display and buttons are refreshed only after a successful change; the restart-button
        // visibility is updated either way from m_sCurrentMode.
        updateDisplay();
        updateButtons();
      }

      EnableAllProcessButtons();
      UpdateRestartDisplayVisibility();
    }

    private bool SaveXmlFiles()
    {
      // GetConfigChanges must run first, because several dirty flags are set only when it compares
      // the controls with the config objects.
      GetConfigChanges();
      if (!m_bWatchedConfigDirty && !m_bBasicConfigDirty && !m_bAcadConfigDirty && !m_bExcelConfigDirty && !m_bPptConfigDirty
        && !m_bSldworksConfigDirty && !m_bWordConfigDirty)
      {
        // nothing to save
        return true;
      }

      // The layout check can prompt the user; Cancel there aborts the whole save before any backup
      // or write.
      if (m_bWatchedConfigDirty && !IsGoodWatchedFolderDesign())
        return false;

      String msgCaption = "Make Backups?";
      String msgMessage = "Would you like to save backup copies of the old configuration \n" +
        "files before applying your changes?\n\nBackup files are created in the \"Config Backup\" subfolder.";

      DialogResult msgResult = System.Windows.Forms.MessageBox.Show(this, msgMessage, msgCaption,
        MessageBoxButtons.YesNoCancel);

      if (msgResult == DialogResult.Cancel)
        return false;

      // Backups are made only for files whose flag is set, and always before any file is
      // overwritten; BackupFile logs its own errors, so a failed backup does not stop the save.
      if (DialogResult.Yes == msgResult)
      {
        if (m_bWatchedConfigDirty)
          BackupFile(m_sWatchedDirectoryPath);

        if (m_bBasicConfigDirty)
          BackupFile(m_sBasicConfigPath);

        if (m_bAcadConfigDirty)
          BackupFile(m_sConversionServerFolder + "\\BBServiceAcad.exe.config");

        if (m_bExcelConfigDirty)
          BackupFile(m_sConversionServerFolder + "\\BBServiceExcel.exe.config");

        if (m_bPptConfigDirty)
          BackupFile(m_sConversionServerFolder + "\\BBServicePowerPoint.exe.config");

        if (m_bSldworksConfigDirty)
          BackupFile(m_sConversionServerFolder + "\\BBServiceSolidWorks.exe.config");

        if (m_bWordConfigDirty)
          BackupFile(m_sConversionServerFolder + "\\BBServiceWord.exe.config");
      }

      if (m_bWatchedConfigDirty)
      {
        // Only one global filter list is kept in effect: with the allow radio checked the allow
        // view is copied into watched.allows and watched.denys is left as it stands, otherwise the
        // deny view is copied and allows is emptied.
        if (radioButtonGlobalFilterAllow.Checked)
          ListViewToArrayList(listViewAllow.Items, watched.allows);
        else
        {
          ListViewToArrayList(listViewDeny.Items, watched.denys);
          // clear this out because only one will apply to a watched folder at a time
          watched.allows.Clear();
        }

        updateDpiList();
      }

      // The watched flag is cleared as soon as its file is saved, while the basic and plugin flags
      // stay set so that PromptRestartServer can tell a restart is needed. A later failed write
      // returns false with the watched file already written and its flag cleared.
      if (m_bWatchedConfigDirty && !ServerConfigSerializationPrimatives.Bridge.Save(watched, m_sWatchedDirectoryPath))
        return false;
      else
        m_bWatchedConfigDirty = false;

      // Each file is written only when its flag is set, in a fixed order; the first failure
      // returns false and leaves the remaining files unwritten with their flags still set.
      if (m_bBasicConfigDirty && !ServerConfigSerializationPrimatives.Bridge.SaveBasicConfig(basicConfig, m_sBasicConfigPath))
        return false;

      if (m_bAcadConfigDirty && !ServerConfigSerializationPrimatives.Bridge.SavePluginConfig(acadConfig,
          m_sConversionServerFolder + "\\BBServiceAcad.exe.config"))
        return false;

      if (m_bExcelConfigDirty && !ServerConfigSerializationPrimatives.Bridge.SavePluginConfig(excelConfig,
          m_sConversionServerFolder + "\\BBServiceExcel.exe.config"))
        return false;

      if (m_bPptConfigDirty && !ServerConfigSerializationPrimatives.Bridge.SavePluginConfig(powerpntConfig,
          m_sConversionServerFolder + "\\BBServicePowerPoint.exe.config"))
        return false;

      if (m_bSldworksConfigDirty && !ServerConfigSerializationPrimatives.Bridge.SavePluginConfig(sldworksConfig,
          m_sConversionServerFolder + "\\BBServiceSolidWorks.exe.config"))
        return false;

      if (m_bWordConfigDirty && !ServerConfigSerializationPrimatives.Bridge.SavePluginConfig(winwordConfig,
          m_sConversionServerFolder + "\\BBServiceWord.exe.config"))
        return false;

      return true;
    }

    /// <summary>
    /// Returns false only when the user cancels. Every recursive watched folder is compared with
    /// every other watched folder; a child found beneath it must appear in the parent's excludes by
    /// its first path segment, or it is added automatically for pre-3.5.0 configs, or the user is
    /// asked.
    /// </summary>
    private bool IsGoodWatchedFolderDesign()
    {
      List<ServerConfigData.WatchedDirectoryType> recursiveDirs = new List<ServerConfigData.WatchedDirectoryType>();
      foreach (ServerConfigData.WatchedDirectoryType dirConfig in watched.watchedDirs)
      {
        if (dirConfig.recursive)
          recursiveDirs.Add(dirConfig);
      }

      foreach (ServerConfigData.WatchedDirectoryType dirConfigParent in recursiveDirs)
      {
        foreach (ServerConfigData.WatchedDirectoryType dirConfigChild in watched.watchedDirs)
        {
          // The child must start with the parent path followed by a separator, and the slash count
          // only makes sure the child is deeper than the parent. Two identical paths never match
          // here because their slash counts are equal.
          if ((dirConfigChild != dirConfigParent)
            && dirConfigChild.fullInputPath.StartsWith(dirConfigParent.fullInputPath.TrimEnd('\\') + "\\",
                 StringComparison.Ordinal)
            && (SlashCount(dirConfigChild.fullInputPath) > SlashCount(dirConfigParent.fullInputPath)))
          {
            // Example: parent "C:\In" and child "C:\In\A\B" give the remainder "\A\B", trimmed to
            // "A\B"; relativeChild is then cut at the first backslash to "A", the folder directly
            // under the parent.
            string childwithoutparent = dirConfigChild.fullInputPath.Substring(dirConfigParent.fullInputPath.Length);
            childwithoutparent = childwithoutparent.TrimStart(new char[] { '\\' });

            string relativeChild = childwithoutparent;
            if (relativeChild.Contains("\\"))
              relativeChild = relativeChild.Substring(0, relativeChild.IndexOf("\\"));

            if (!dirConfigParent.excludes.Contains(relativeChild))
            {
              // The flag is set before asking, so the watched file is saved even when the user
              // answers No and the excludes list is left unchanged.
              this.m_bWatchedConfigDirty = true;

              if (ServerConfigSerializationPrimatives.IsConfigPreVersionThreeFiveZero)  // handle automatically
                dirConfigParent.excludes.Add(relativeChild);
              else
              {
                String msgCaption = "Duplicate Folder Design";
                String msgMessage = "You have a child watched folder (" + childwithoutparent + ") defined beneath a recursive watched folder.\n" +
                  "Would you like to add the child folder to the excludes list of the parent folder?\n\n" +
                  "Alternatively, you may cancel the save and change your watched folder configuration.";
                DialogResult msgResult = System.Windows.Forms.MessageBox.Show(msgMessage, msgCaption,
                  MessageBoxButtons.YesNoCancel);

                // No adds nothing and the loop goes on checking other pairs; only Cancel stops the
                // check and the save.
                if (msgResult == DialogResult.Cancel)
                  return false;
                else if (msgResult == DialogResult.Yes)
                  dirConfigParent.excludes.Add(relativeChild);
              }
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Counts backslashes only, so forward slashes do not add depth; for example "C:\In\A" gives 2.
    /// </summary>
    private int SlashCount(string pInput)
    {
      int slashCount = 0;
      foreach (char c in pInput.ToCharArray())
      {
        if (c == '\\')
          slashCount++;
      }

      return slashCount;
    }

    private void PromptRestartServer()
    {
      // The watched flag is left out, so changing only watched folders never prompts for a
      // restart.
      if (m_bBasicConfigDirty || m_bAcadConfigDirty || m_bExcelConfigDirty || m_bPptConfigDirty || m_bSldworksConfigDirty
        || m_bWordConfigDirty)
      {
        // clear flags if it's time to restart
        ClearDirtyFlags();

        String msgCaption = "Restart Server?";
        String msgMessage = "Parameters in configuration files have changed.  The Conversion Server will need to be\n" +
          "restarted for these changes to take effect.  Would you like to restart now?";
        DialogResult msgResult = System.Windows.Forms.MessageBox.Show(this, msgMessage, msgCaption,
          MessageBoxButtons.YesNo);

        if (msgResult == DialogResult.Yes)
          RestartServer(m_sScStartQuiet);
      }
    }

    private void ClearDirtyFlags()
    {
      m_bWatchedConfigDirty = false;
      m_bBasicConfigDirty = false;
      m_bAcadConfigDirty = false;
      m_bExcelConfigDirty = false;
      m_bPptConfigDirty = false;
      m_bSldworksConfigDirty = false;
      m_bWordConfigDirty = false;
    }

    /// <summary>
    /// Replaces the whole ArrayList with the items' Text values in display order, so rows removed
    /// from the view are dropped from the list as well.
    /// </summary>
    private void ListViewToArrayList(ListView.ListViewItemCollection pLVIC, ArrayList pAL)
    {
      pAL.Clear();

      foreach (ListViewItem lvi in pLVIC)
        pAL.Add(lvi.Text);
    }

    /// <summary>
    /// Each setting is compared with its config field and copied over only on a difference, and
    /// only a difference sets the owning file's dirty flag; unchanged values leave the flags as
    /// they are.
    /// </summary>
    private void GetConfigChanges()
    {
      if (basicConfig.archiveDir != textBoxArchiveDirectory.Text)
      {
        m_bBasicConfigDirty = true;
        basicConfig.archiveDir = textBoxArchiveDirectory.Text;
      }

      // defOutputDir is read and written through the BasicConfigData type, not the basicConfig
      // instance. The watched file is marked too when watched.bDefOutputUsed is set, so watched
      // folders using the default output are saved along with it.
      if (ServerConfigData.BasicConfigData.defOutputDir != textBoxDefaultOutputDirectory.Text)
      {
        m_bBasicConfigDirty = true;
        if (watched.bDefOutputUsed)
          m_bWatchedConfigDirty = true;

        ServerConfigData.BasicConfigData.defOutputDir = textBoxDefaultOutputDirectory.Text;
      }

      if (basicConfig.actualDbDir != textBoxDatabaseFolder.Text)
      {
        m_bBasicConfigDirty = true;
        basicConfig.actualDbDir = textBoxDatabaseFolder.Text;
      }

      if (basicConfig.defOverwrite != checkBoxDefaultOverwrite.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.defOverwrite = checkBoxDefaultOverwrite.Checked;
      }

      if (basicConfig.enableLogging != checkBoxEnableLogging.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.enableLogging = checkBoxEnableLogging.Checked;
      }

      if (basicConfig.reconvertSameType != checkBoxReconvertSameType.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.reconvertSameType = checkBoxReconvertSameType.Checked;
      }

      if (basicConfig.tempCleanActive != checkBoxTempCleanup.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.tempCleanActive = checkBoxTempCleanup.Checked;
      }

      if (basicConfig.archiveCleanActive != checkBoxArchiveCleanup.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.archiveCleanActive = checkBoxArchiveCleanup.Checked;
      }

      if (basicConfig.outputCleanActive != checkBoxOutputCleanup.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.outputCleanActive = checkBoxOutputCleanup.Checked;
      }

      if (basicConfig.watchedCleanActive != checkBoxWatchedCleanup.Checked)
      {
        m_bBasicConfigDirty = true;
        basicConfig.watchedCleanActive = checkBoxWatchedCleanup.Checked;
      }

      // Each kill-application checkbox belongs to one plugin config and marks only that plugin's
      // file dirty.
      if (acadConfig.killApp != checkBoxKillAcad.Checked)
      {
        m_bAcadConfigDirty = true;
        acadConfig.killApp = checkBoxKillAcad.Checked;
      }

      if (sldworksConfig.killApp != checkBoxKillSw.Checked)
      {
        m_bSldworksConfigDirty = true;
        sldworksConfig.killApp = checkBoxKillSw.Checked;
      }

      if (winwordConfig.killApp != checkBoxKillWord.Checked)
      {
        m_bWordConfigDirty = true;
        winwordConfig.killApp = checkBoxKillWord.Checked;
      }

      if (excelConfig.killApp != checkBoxKillExcel.Checked)
      {
        m_bExcelConfigDirty = true;
        excelConfig.killApp = checkBoxKillExcel.Checked;
      }

      if (powerpntConfig.killApp != checkBoxKillPpt.Checked)
      {
        m_bPptConfigDirty = true;
        powerpntConfig.killApp = checkBoxKillPpt.Checked;
      }

      // num up/downs
      if (basicConfig.timeout != numericUpDownTimeout.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.timeout = numericUpDownTimeout.Value;
      }

      if (basicConfig.tempCleanFrequency != numericUpDownTempCleanupFrequency.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.tempCleanFrequency = numericUpDownTempCleanupFrequency.Value;
      }

      if (basicConfig.tempCleanAge != numericUpDownTempCleanupAge.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.tempCleanAge = numericUpDownTempCleanupAge.Value;
      }

      if (basicConfig.watchedCleanFrequency != numericUpDownWatchedCleanupFrequency.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.watchedCleanFrequency = numericUpDownWatchedCleanupFrequency.Value;
      }

      if (basicConfig.watchedCleanAge != numericUpDownWatchedCleanupAge.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.watchedCleanAge = numericUpDownWatchedCleanupAge.Value;
      }

      if (basicConfig.outputCleanFrequency != numericUpDownOutputCleanupFrequency.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.outputCleanFrequency = numericUpDownOutputCleanupFrequency.Value;
      }

      if (basicConfig.outputCleanAge != numericUpDownOutputCleanupAge.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.outputCleanAge = numericUpDownOutputCleanupAge.Value;
      }

      if (basicConfig.archiveCleanFrequency != numericUpDownArchiveCleanupFrequency.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.archiveCleanFrequency = numericUpDownArchiveCleanupFrequency.Value;
      }

      if (basicConfig.archiveCleanAge != numericUpDownArchiveCleanupAge.Value)
      {
        m_bBasicConfigDirty = true;
        basicConfig.archiveCleanAge = numericUpDownArchiveCleanupAge.Value;
      }

      // The conversion-before-reload counts are per plugin as well, each marking only its own
      // plugin file.
      if (acadConfig.conversionBeforeReload != numericUpDownAutoCAD.Value)
      {
        m_bAcadConfigDirty = true;
        acadConfig.conversionBeforeReload = numericUpDownAutoCAD.Value;
      }

      if (sldworksConfig.conversionBeforeReload != numericUpDownSolidWorks.Value)
      {
        m_bSldworksConfigDirty = true;
        sldworksConfig.conversionBeforeReload = numericUpDownSolidWorks.Value;
      }

      if (winwordConfig.conversionBeforeReload != numericUpDownWord.Value)
      {
        m_bWordConfigDirty = true;
        winwordConfig.conversionBeforeReload = numericUpDownWord.Value;
      }

      if (excelConfig.conversionBeforeReload != numericUpDownExcel.Value)
      {
        m_bExcelConfigDirty = true;
        excelConfig.conversionBeforeReload = numericUpDownExcel.Value;
      }

      if (powerpntConfig.conversionBeforeReload != numericUpDownPowerpoint.Value)
      {
        m_bPptConfigDirty = true;
        powerpntConfig.conversionBeforeReload = numericUpDownPowerpoint.Value;
      }
    }

    private void BackupFile(string pFile)
    {
      try
      {
        // backupFolder and the file name are joined by plain concatenation, so the backup lands
        // inside the folder only when CONFIG_BACKUP ends with a separator.
        string backupFolder = m_sConversionServerFolder + CONFIG_BACKUP;
        // Example: "BBServiceWord.exe.config" becomes "BBServiceWord.exe.bak"; if that exists the
        // loop tries "BBServiceWord.exe.bk1", then "BBServiceWord.exe.bk2", each time replacing
        // the last extension, until an unused name is found, so older backups are never
        // overwritten.
        string backupPath = Path.ChangeExtension(backupFolder + Path.GetFileName(pFile), ".bak");

        if (!Directory.Exists(backupFolder))
          Directory.CreateDirectory(backupFolder);

        int i = 0;
        while (File.Exists(backupPath))
        {
          i++;
          backupPath = Path.ChangeExtension(backupPath, ".bk" + i.ToString());
        }

        // A missing source file yields no backup and no error; any exception is logged and
        // swallowed so the save can go on.
        if (File.Exists(pFile))
          File.Copy(pFile, backupPath);
      }
      catch (Exception err)
      {
        log.Err("Backup File", "Exception caught", err);
      }
    }

    private void tabControlConfig_Selected(object sender, TabControlEventArgs e)
    {
      // When m_bBaseChanged is set, every folder's full input path is recomputed before the tree
      // is redrawn; the flag is reset afterwards so this runs once per change.
      if (tabControlConfig.SelectedTab == tabPageWatched && m_bBaseChanged)
      {
        foreach (ServerConfigData.WatchedDirectoryType dirConfig in watched.watchedDirs)
        {
          dirConfig.UpdateFullInputPath();
        }
        RefreshInputsTreeviewDisplay(null);
        m_bBaseChanged = false;
      }

      // On the processes tab Apply triggers a mode change, so it is enabled only while one of the
      // three mode radio buttons is checked; other tabs always enable it.
      if (tabControlConfig.SelectedTab == tabPageProcesses)
      {
        // Requires that the modes are selected first.
        if (radioButtonInteractive.Checked || radioButtonBasicSvc.Checked || radioButtonAdvancedSvc.Checked)
          buttonApply.Enabled = true;
        else
          buttonApply.Enabled = false;
      }
      else
        buttonApply.Enabled = true;
    }

    private void buttonStopServer_Click(object sender, EventArgs e)
    {
      callServerShortcut(m_sScStop);
    }

    private void buttonRestartServer_Click(object sender, EventArgs e)
    {
      RestartServer(m_sScStartQuiet);
    }

    private void buttonRestartSrvDisplay_Click(object sender, EventArgs e)
    {
      RestartServer(m_sScStartDisplay);
    }

    /// <summary>
    /// The process buttons are disabled while restartServerOnly runs and re-enabled once it
    /// returns.
    /// </summary>
    private void RestartServer(string pShortcut)
    {
      DisableAllProcessButtons();

      restartServerOnly(pShortcut);

      EnableAllProcessButtons();
    }

    private void DisableAllProcessButtons()
    {
      buttonApply.Enabled = false;
      buttonOK.Enabled = false;
      buttonCancel.Enabled = false;
      buttonStopServer.Enabled = false;
      buttonRestartServer.Enabled = false;
      buttonRestartSrvDisplay.Enabled = false;
      buttonKillProcess.Enabled = false;
    }

    private void EnableAllProcessButtons()
    {
      buttonApply.Enabled = true;
      buttonOK.Enabled = true;
      buttonCancel.Enabled = true;
      buttonStopServer.Enabled = true;
      buttonRestartServer.Enabled = true;
      buttonRestartSrvDisplay.Enabled = true;
      buttonKillProcess.Enabled = true;
    }

    private void UpdateRestartDisplayVisibility()
    {
      // Mode "0" shows the extra restart-with-display button and relabels the main one as quiet;
      // in the other modes only the plain restart button remains.
      if (m_sCurrentMode == "0")
      {
        buttonRestartSrvDisplay.Visible = true;
        buttonRestartServer.Text = "Restart Server (Quiet)";
      }
      else
      {
        buttonRestartSrvDisplay.Visible = false;
        buttonRestartServer.Text = "Restart Server";
      }
    }

    private void buttonKillProcess_Click(object sender, EventArgs e)
    {
      if (dataGridViewProcesses.SelectedRows.Count == 0)
        return;

      if (!ConfirmDelete("End", "Process"))
        return;

      try
      {
        // The row's Tag holds the Process object placed by RefreshProcessList; a process that has
        // already exited is not killed, and failures such as access denied are logged.
        Process selPro = (Process)dataGridViewProcesses.SelectedRows[0].Tag;
        if (selPro != null && !selPro.HasExited)
          selPro.Kill();
      }
      catch (Exception exc)
      {
        log.Err("buttonKillProcess_Click", null, exc);
      }

      // After the kill the process list is fetched again and the grid reconciled, so the ended
      // process's row goes away.
      GetProcesses();
      RefreshProcessList();
    }

    private void buttonTaskManager_Click(object sender, EventArgs e)
    {
      try
      {
        Process windowsTaskManager = new Process();
        // The path is built from the system directory, so the system copy of taskmgr.exe is
        // started rather than one found through the search path.
        windowsTaskManager.StartInfo.FileName = Environment.SystemDirectory + "\\taskmgr.exe";
        windowsTaskManager.Start();
      }
      catch
      {
        // Eat exceptions because this functionality isn't critical.
      }
    }

    private void dataGridViewProcesses_SelectionChanged(object sender, EventArgs e)
    {
      if (dataGridViewProcesses.SelectedRows.Count != 0)
        buttonKillProcess.Enabled = true;
      else
        buttonKillProcess.Enabled = false;
    }

    /// <summary>
    /// Runs in three passes: drop grid rows whose process is gone, add or update a row for each
    /// live process, then prune m_oProcTimes to the process ids seen alive in this pass.
    /// </summary>
    private void RefreshProcessList()
    {
      DataGridViewRow currentRow = null;
      List<DataGridViewRow> killList = new List<DataGridViewRow>();
      List<int> seenProcesses = new List<int>();

      // The rows are copied into killList first because removing rows from the grid while
      // enumerating its Rows collection would change the collection during the loop.
      foreach (DataGridViewRow gridRow in dataGridViewProcesses.Rows)
        killList.Add(gridRow);

      foreach (DataGridViewRow gridRow in killList)
      {
        bool deleted = false;

        // Here deleted becomes true when a live process in m_oServerProcesses has the row's id,
        // and that row is kept; any row with no live match is removed below.
        foreach (Process proc in m_oServerProcesses)
        {
          try
          {
            Process rowPro = (Process)gridRow.Tag;
            if (proc.Id == rowPro.Id && !proc.HasExited)
            {
              deleted = true;
              break;
            }
          }
          catch (Exception exc)
          {
            log.Err("RefreshProcessList", "Error getting process from Tag", exc);
          }
        }

        if (!deleted)
          dataGridViewProcesses.Rows.Remove(gridRow);
      }

      foreach (Process proc in m_oServerProcesses)
      {
        try
        {
          bool deleted = false;
          // if process is dead the entry was already deleted (or was never added in the first place)
          if (proc == null || proc.HasExited)
            continue;

          // Only live processes are recorded, so the cleanup at the end drops timing entries for
          // exited processes too.
          seenProcesses.Add(proc.Id);

          foreach (DataGridViewRow row in dataGridViewProcesses.Rows)
          {
            Process rowPro = (Process)row.Tag;
            if (proc.Id == rowPro.Id)
            {
              currentRow = row;
              deleted = true;
              break;
            }
          }

          // The memory values are bytes divided by 1024 and formatted with group separators, for
          // example 52,428,800 bytes gives 51,200 and is shown as "51,200 K".
          long totalMemory = proc.WorkingSet64 / 1024;
          long peakMemory = proc.PeakWorkingSet64 / 1024;
          string totalMemoryDisp = totalMemory.ToString("n0") + " K";
          string peakMemoryDisp = peakMemory.ToString("n0") + " K";

          string cpuUsage = GetCpuUsage(proc.Id, proc.TotalProcessorTime);

          if (!deleted)
          {
            // A new row is filled in column order: name, id, CPU, working set, peak working set,
            // user; the Process is stored in Tag for the kill button and later refreshes.
            dataGridViewProcesses.Rows.Add(proc.ProcessName, proc.Id, cpuUsage, totalMemoryDisp, peakMemoryDisp,
                 GetProcessUsername(proc.Id));
            dataGridViewProcesses.Rows[dataGridViewProcesses.Rows.Count - 1].Tag = proc;
          }
          else
          {
            // just update the columns that will change
            if ((string)currentRow.Cells[2].Value != cpuUsage)
              currentRow.Cells[2].Value = cpuUsage;
            // Only columns 2 to 4 change between refreshes, and each cell is written only when its
            // text differs, which avoids needless grid updates.
            if ((string)currentRow.Cells[3].Value != totalMemoryDisp)
              currentRow.Cells[3].Value = totalMemoryDisp;
            if ((string)currentRow.Cells[4].Value != peakMemoryDisp)
              currentRow.Cells[4].Value = peakMemoryDisp;
          }
        }
        catch (Exception exc)
        {
          log.Err("RefreshProcessList", "Error updating DataGridView", exc);
        }
      }

      // cleanup m_oProcTimes
      int[] keys = new int[m_oProcTimes.Keys.Count];
      // The keys are copied to an array before any removal because entries cannot be removed from
      // m_oProcTimes while its own Keys collection is being enumerated.
      m_oProcTimes.Keys.CopyTo(keys, 0);
      foreach (int pid in keys)
      {
        if (!seenProcesses.Contains(pid))
          m_oProcTimes.Remove(pid);
      }
    }
  }
}
