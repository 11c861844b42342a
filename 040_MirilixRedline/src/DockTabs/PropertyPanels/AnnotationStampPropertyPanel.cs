/*
 * Shows and edits a stamp annotation's blend mode, opacity, scale and stamp file, where the file
 * is picked from the .brx files in the folder that StampUtil reports. RefreshDisplay copies the
 * active stamp into the controls with m_bLoading set, so the control events it triggers do not
 * write back. User edits call UpdateAnnotation, and the UpdateAnnotationData override copies the
 * control values onto the stamp. A FileSystemWatcher on the stamp folder keeps the list current:
 * creations, changes and renames rebuild it at once, while deletions are collected and applied
 * later by timer2. The Load handler measures a height margin that RefreshDisplay later uses to
 * resize the appearance panel when snapshot stamps hide the stamp selection group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Stamp;
using Res = Mirilix.Redline.Properties.Resources;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;
    using StampUtil = Mirilix.Utilities.Stamp.StampUtil;
    using DialogQuestion = Mirilix.Framework.Dialogs.DialogQuestion;

    public partial class AnnotationStampPropertyPanel : AnnotationPropertyPanel
    {
        #region Variable Declaration

        /// <summary>
        /// Guards deletedList, which the watcher's Deleted handling appends to and timer2_Tick
        /// drains. It is static, so every instance of this panel shares the same lock.
        /// </summary>
        private static Object foo = new Object(); // locks

        /// <summary>
        /// Folder last read from StampUtil.GetStampFolder. It is null until the first
        /// RefreshDisplay, so the first refresh always sees a difference and fills the list. Stamp
        /// paths are built as this folder, a backslash, then the list item's file name.
        /// </summary>
        private String strStampFolderPath;
        /// <summary>
        /// Full paths reported as deleted by the watcher. They are held until timer2 fires, so a
        /// burst of deletions is handled in one pass.
        /// </summary>
        private List<String> deletedList;
        /// <summary>
        /// Set by DoAddClick. The next UpdateStampPreview call clears it and returns without
        /// touching the preview.
        /// </summary>
        private bool bAddClick;
        /// <summary>
        /// Space between the bottom of the stamp selection group and the bottom of the expanded
        /// appearance panel, measured once on Load. For example, a panel height of 300 with a group
        /// bottom of 260 gives 40.
        /// </summary>
        private int iAppearanceHeightDiff;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls, fills the blend mode list and subscribes to StampUtil's static
        /// directory-change event. The stamp folder itself is not read here; that happens on the
        /// first RefreshDisplay.
        /// </summary>
        public AnnotationStampPropertyPanel()
        {
            InitializeComponent();

            PanelCaption = Res.STR_ANNOT_STAMP;
            strStampFolderPath = null;
            deletedList = new List<String>();

            // blend mode
            comboBoxBlendMode.Items.Clear();
            // RefreshDisplay selects an item by matching its BlendMode, not by index, so this
            // order only decides what the user sees.
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Normal));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Multiply));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Screen));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Overlay));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Darken));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Lighten));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.ColorDodge));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.ColorBurn));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.HardLight));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.SoftLight));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Difference));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Exclusion));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Hue));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Saturation));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Color));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Luminosity));

            bAddClick = false;

            // add the listener for the stamp directory changing
            StampUtil.OnStampDirectoryChange += StampUtil_OnStampDirectoryChange;

            // set up context menu strip
            contextMenuStripStampPath.Renderer = ColorUtil.BB_RENDERER;
            ColorUtil.UpdateContextMenu(contextMenuStripStampPath);
        }

        #endregion

        #region Overrides - SidePanel

        /// <summary>
        /// Adds the blend mode and scale labels after the base class's labels; BuildRightControls
        /// adds the matching combo box and scale box, plus the percentage label.
        /// </summary>
        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);

            pLeftControls.Add(labelBlendMode);
            pLeftControls.Add(labelScale);
        }

        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);

            pRightControls.Add(comboBoxBlendMode);
            pRightControls.Add(numericUpDownScale);
            pRightControls.Add(labelScalePercentage);
        }

        /// <summary>
        /// Reapplies the color scheme to the stamp path context menu, as the constructor does at
        /// setup.
        /// </summary>
        public override void OnColorUpdate()
        {
            ColorUtil.UpdateContextMenu(contextMenuStripStampPath);
        }

        #endregion

        #region Methods - Event Handlers

        /// <summary>
        /// The parameter is not used; RefreshDisplay reads the folder from StampUtil itself. A
        /// hidden panel does nothing here.
        /// </summary>
        private void StampUtil_OnStampDirectoryChange(String strStampFolderPath)
        {
            if (Visible)
                RefreshDisplay();
        }

        /// <summary>
        /// The finally block resets m_bLoading even if an exception is thrown. While it is true,
        /// setting control values does not fire the handlers that push changes into the annotation.
        /// </summary>
        public override void RefreshDisplay()
        {
            m_bLoading = true;

            try
            {
                RefreshEnabled();

                // The list is rebuilt only when the folder string differs from the cached one. An
                // unchanged folder keeps the current list and selection.
                String strSaved = StampUtil.GetStampFolder();
                if (strSaved != this.strStampFolderPath) // ticket #32782 - fix problems with intemittent setting of directory
                {
                    this.strStampFolderPath = strSaved;
                    labelStampPath.Text = this.strStampFolderPath;
                    fileSystemWatcher.Path = this.strStampFolderPath;
                    toolTip.SetToolTip(labelStampPath, this.strStampFolderPath);
                    PopulateStampListBox();
                }

                var stamp = ActiveAnnotation as AnnotationBRXStamp;
                if (stamp != null)
                {
                    // For snapshot stamps the caption changes and the appearance panel is hidden.
                    bool bSnapshot = stamp.Snapshot;
                    PanelCaption = bSnapshot ? Mirilix.Redline.Properties.Resources.STR_ANNOT_STAMPSNAPSHOT :
                                               Mirilix.Redline.Properties.Resources.STR_ANNOT_STAMP;

                    collapsePanelAppearance.Visible = !bSnapshot;
                    // Acts only when the snapshot state differs from what the group's visibility
                    // shows, so repeated refreshes of the same kind of stamp do not resize. For
                    // example, a combo bottom of 60 and a margin of 40 give a height of 100. When
                    // the panel is collapsed, ExpandedHeight is set instead, so the size applies
                    // on expand.
                    if (bSnapshot && groupBoxStampSelection.Visible)
                    {
                        groupBoxStampSelection.Visible = false;
                        if (collapsePanelAppearance.Collapsed)
                        {
                            collapsePanelAppearance.ExpandedHeight = comboBoxBlendMode.Bottom + iAppearanceHeightDiff;
                        }
                        else
                        {
                            collapsePanelAppearance.Height = comboBoxBlendMode.Bottom + iAppearanceHeightDiff;
                        }
                    }
                    else if (!bSnapshot && !groupBoxStampSelection.Visible)
                    {
                        groupBoxStampSelection.Visible = true;
                        if (collapsePanelAppearance.Collapsed)
                        {
                            collapsePanelAppearance.ExpandedHeight = groupBoxStampSelection.Bottom + iAppearanceHeightDiff;
                        }
                        else
                        {
                            collapsePanelAppearance.Height = groupBoxStampSelection.Bottom + iAppearanceHeightDiff;
                        }
                    }

                    // If no item matches, the previous selection stays.
                    foreach (BlendModeItem item in comboBoxBlendMode.Items)
                    {
                        if (item.BlendMode == stamp.BlendMode)
                        {
                            comboBoxBlendMode.SelectedItem = item;
                            break;
                        }
                    }

                    // Opacity is stored from 0 to 1 and shown as a percentage, so 0.75 shows as
                    // 75.
                    numericUpDownOpacity.Value = (decimal)(stamp.Opacity * 100);
                    // The stamp's file is selected only if its name appears in the current
                    // folder's list; a file from another folder leaves the list unselected.
                    String strStampFileName = Path.GetFileName(stamp.BRXFileName);
                    if (strStampFileName != null && listBoxStamps.Items.Contains(strStampFileName))
                        listBoxStamps.Text = strStampFileName;
                    else
                        listBoxStamps.SelectedItem = null;

                    // Loads the preview for the selected item, or clears it when nothing is
                    // selected.
                    UpdateStampPreview();

                    // Scale can be edited only on non-temp documents; on a temp document the box
                    // is disabled and blanked.
                    if (!(stamp.Document.IsTemp)) 
                    {
                        numericUpDownScale.Enabled = labelScale.Enabled = !stamp.Locked && !stamp.ReadOnly;

                        float sX = stamp.ScaleX, sY = stamp.ScaleY;
                        // A single percentage is shown only when Compare returns 0 for the two
                        // axes at a 0.01 tolerance. Otherwise the box is blanked, and
                        // UpdateAnnotationData then leaves the scale alone.
                        if (Mirilix.Core.Graphics.BBMath.Compare(sX, sY, 0.01f) == 0)
                        {
                            // The box limits of 1 and 5000 percent become 0.01 and 50, and a scale
                            // of 1.5 shows as 150. Outside that range, setting Value would throw,
                            // so the number is written to Text instead.
                            float minimumScale = decimal.ToSingle(numericUpDownScale.Minimum) / 100;
                            float maximumScale = decimal.ToSingle(numericUpDownScale.Maximum) / 100;
                            if (sX >= minimumScale && sX <= maximumScale) // it is looking for a BETWEEN
                                numericUpDownScale.Value = (decimal)(sX * 100);
                            else
                                numericUpDownScale.Text = (sX * 100) + "";
                        }
                        else
                            numericUpDownScale.Text = "";
                    }
                    else
                    {
                        numericUpDownScale.Enabled = labelScale.Enabled = false;
                        numericUpDownScale.Text = "";
                    }

                    // Delete and Modify need a selected stamp file and an annotation that is
                    // neither locked nor read-only.
                    buttonDelete.Enabled = buttonModify.Enabled = listBoxStamps.SelectedItem != null && !stamp.Locked && !stamp.ReadOnly;

                    base.RefreshDisplay();
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// pAnn is only passed to the base call; the values are written to ActiveAnnotation. The
        /// file is replaced only when the folder plus the list text names an existing file, so an
        /// empty list text leaves BRXFileName unchanged.
        /// </summary>
        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            var stamp = ActiveAnnotation as AnnotationBRXStamp;
            if (stamp != null)
            {
                bool bIsTempDoc = stamp.Document.IsTemp;

                String strFilePath = strStampFolderPath + "\\" + listBoxStamps.Text;
                if (File.Exists(strFilePath))
                    ((AnnotationBRXStamp)stamp).BRXFileName = strFilePath;

                stamp.Opacity = decimal.ToSingle(numericUpDownOpacity.Value) / 100;
                if (comboBoxBlendMode.SelectedItem != null)
                    stamp.BlendMode = ((BlendModeItem)comboBoxBlendMode.SelectedItem).BlendMode;
                // The layout size is captured before the base update so a change made there can be
                // detected. On temp documents it stays Empty, and scaling is skipped anyway.
                Mirilix.Core.Graphics.BBSizeF szLayout = Mirilix.Core.Graphics.BBSizeF.Empty;
                if (!bIsTempDoc)
                    szLayout = stamp.LayoutSize;
                base.UpdateAnnotationData(pAnn); // called here to not modify layout size just after scaling 

                // layout size can change in UpdateAnnotationData, don't rescale then since we don't refresh
                if (!bIsTempDoc &&
                    numericUpDownScale.Text != "" &&
                    GraphicUtil.CompareSize(szLayout, stamp.LayoutSize, 0.01)) 
                {
                    // A value of 150 becomes 1.5 on both axes. The range check repeats the box's
                    // own limits of 1 to 5000 percent.
                    float currentScale = decimal.ToSingle(numericUpDownScale.Value) / 100;
                    float minimumScale = decimal.ToSingle(numericUpDownScale.Minimum) / 100;
                    float maximumScale = decimal.ToSingle(numericUpDownScale.Maximum) / 100;
                    if (currentScale >= minimumScale && currentScale <= maximumScale)
                    {
                        stamp.ScaleX = currentScale;
                        stamp.ScaleY = currentScale;
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Changes made while loading are ignored, so the selection RefreshDisplay makes is not
        /// written back.
        /// </summary>
        private void comboBoxBlendMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;

            UpdateAnnotation();
        }

        /// <summary>
        /// Opens the stamp folder through the shell; any failure is swallowed.
        /// </summary>
        private void toolStripMenuItemExplore_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(strStampFolderPath);
            }
            catch
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lists the file names, not full paths, of the .brx files directly in the folder. Other
        /// code rebuilds full paths from strStampFolderPath. If GetFiles throws, the exception
        /// reaches the caller. The selection is cleared, so callers that want it back restore it by
        /// Text.
        /// </summary>
        private void PopulateStampListBox()
        {
            // populate the stamps list box
            listBoxStamps.Items.Clear();
            String[] astrFiles = Directory.GetFiles(strStampFolderPath, "*.brx");
            foreach (String str in astrFiles)
            {
                String strFile = Path.GetFileName(str);
                listBoxStamps.Items.Add(strFile);
            }
            listBoxStamps.SelectedItem = null;
        }

        /// <summary>
        /// Causes exactly one later UpdateStampPreview call to be skipped.
        /// </summary>
        internal void DoAddClick()
        {
            bAddClick = true;
        }

        /// <summary>
        /// Loads the selected file into the previewer and builds its tooltip from the stamp name,
        /// the author and the file's creation time. If nothing is selected, the file is missing or
        /// LoadStamp returns false, the list text is cleared and the preview closed. Exceptions are
        /// reported, not rethrown.
        /// </summary>
        private void UpdateStampPreview()
        {
            try
            {
                if (bAddClick)
                {
                    bAddClick = false;
                    return;
                }

                String strFilePath = null;
                if (listBoxStamps.SelectedItem != null)
                    strFilePath = strStampFolderPath + "\\" + ((String)listBoxStamps.SelectedItem);

                // LoadStamp receives the application's password prompt handler for opening
                // protected stamp files.
                if (!String.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath) && stampPreviewer.LoadStamp(strFilePath, new DradeZa.HandlerDocumentPassword(Mirilix.Windows.Revu.Application.DocumentsOnPromptPassword)))
                {
                    StringBuilder strd = new StringBuilder();
                    strd.Append(Res.STR_STAMP + " " + Res.STR_NAME + " ");
                    strd.Append(stampPreviewer.StampWrapper.StampName);
                    strd.Append("\r\n");
                    strd.Append(Res.STR_STAMP + " " + Res.STR_AUTHOR + " ");
                    strd.Append(stampPreviewer.StampWrapper.StampAuthor);
                    strd.Append("\r\n");
                    DateTime dtTime = File.GetCreationTime(strFilePath);
                    strd.Append(Res.STR_STAMP + " " + Res.STR_DATE + " ");
                    strd.Append(dtTime.ToShortDateString() + " " + dtTime.ToShortTimeString());
                    stampPreviewer.ToolTip = strd.ToString();
                }
                else
                {
                    listBoxStamps.Text = "";
                    stampPreviewer.CloseStamp();
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Ignored while loading. Otherwise the preview is refreshed first, then UpdateAnnotation
        /// pushes the newly selected file to the stamp.
        /// </summary>
        private void listBoxStamps_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;

            UpdateStampPreview();
            UpdateAnnotation();
        }

        /// <summary>
        /// The dialog opens at the current folder. On OK, the new folder is stored through
        /// StampUtil, and RefreshDisplay then sees the change and rebuilds the list.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = strStampFolderPath;
            if (folderBrowserDialog.ShowDialog(m_oRedline.ParentWindow) == DialogResult.OK)
            {
                StampUtil.SetStampFolder(folderBrowserDialog.SelectedPath);
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Starts the stamp editor as a separate process; a failure is reported silently.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                String strStampApp = StampUtil.GetStampEditorPath();
                Process.Start(new ProcessStartInfo() { FileName = strStampApp });
            }
            catch (Exception exc)
            {
                PDFUtil.Report.ErrSilent(exc);
            }
        }

        /// <summary>
        /// Opens the selected .brx file with the program the shell associates with it; this does
        /// nothing without a selection.
        /// </summary>
        private void buttonModify_Click(object sender, EventArgs e)
        {
            try
            {
                if (listBoxStamps.SelectedIndex >= 0)
                {
                    Process.Start(new ProcessStartInfo() { FileName = strStampFolderPath + "\\" + listBoxStamps.SelectedItem });
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.ErrSilent(exc);
            }
        }

        /// <summary>
        /// Deletes a file only after a Yes answer, and only when the access check returns
        /// FileReadWrite; read-only and other results show an error message. The item leaves the
        /// list before the file is deleted, so timer2 later finds nothing to remove. Setting
        /// SelectedIndex here fires the selection handler, which updates the preview and the
        /// annotation.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            int index = listBoxStamps.SelectedIndex;
            if (index < 0)
                return;

            String strFilePath = strStampFolderPath + "\\" + ((String)listBoxStamps.SelectedItem);
            //Does the BRX file in inside of a folder the user has write access.
            if (File.Exists(strFilePath))
            {
                switch (BBFileAccess.GetFileAccess(strFilePath))
                {
                    case BBFileAccessEnum.FileReadWrite:
                        DialogQuestion q = new DialogQuestion();
                        q.SetupQuestion(q.Text, String.Format(Res.STR_RESET_CLEAR_WARNING, strFilePath), DialogQuestion.DialogQuestionEnum.Yes_No);
                        if (q.ShowDialog(this) != DialogResult.Yes)
                            return;

                        listBoxStamps.Items.RemoveAt(index);
                        // The next item takes the same index, or index 0 if the last item went;
                        // deleting index 2 of 3 leaves 2 items and selects 0. An empty list falls
                        // back to RefreshDisplay.
                        if (index < listBoxStamps.Items.Count)
                            listBoxStamps.SelectedIndex = index;
                        else if (listBoxStamps.Items.Count > 0)
                            listBoxStamps.SelectedIndex = 0;
                        else
                            RefreshDisplay();

                        try
                        {
                            File.Delete(strFilePath);
                        }
                        catch (Exception exc)
                        {
                            PDFUtil.Report.ErrSilent(exc);
                        }
                        break;

                    case BBFileAccessEnum.FileReadOnly:
                        m_oRedline.DoErrorMessage("'" + strFilePath + "' " + Res.STR_CANT_DELETE_FILE);
                        break;

                    default:
                        m_oRedline.DoErrorMessage("'" + strFilePath + "' " + Res.STR_CANT_FIND_FILE);
                        break;
                }
            }
        }

        /// <summary>
        /// Ignored while loading, so RefreshDisplay writing the scale does not rescale the stamp.
        /// </summary>
        private void numericUpDownScale_ValueChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;

            UpdateAnnotation();
        }

        /// <summary>
        /// Stops first, so each start gives one preview refresh.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            UpdateStampPreview();
        }

        /// <summary>
        /// The watcher raises events only while the panel is visible, and its state changes only
        /// when its Path exists. On becoming visible, the list is rebuilt from disk and the
        /// previous selection restored by name while loading, so changes made meanwhile appear
        /// without writing into the annotation.
        /// </summary>
        private void AnnotationStampPropertyPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (Directory.Exists(fileSystemWatcher.Path))
                fileSystemWatcher.EnableRaisingEvents = Visible;

            if (Visible)
            {
                // ticket #38016 - if they are in another document they may have added
                // or deleted stamps that are reflected in that document but not in this one
                String strLast = listBoxStamps.Text;
                try
                {
                    m_bLoading = true;
                    PopulateStampListBox();
                    listBoxStamps.Text = strLast;
                }
                finally
                {
                    m_bLoading = false;
                }
            }
        }

        /// <summary>
        /// Runs on the panel's thread because SynchronizingObject is the panel. Each deletion
        /// restarts timer2, so removals happen 500 ms after the last deletion in a burst. A
        /// creation or change rebuilds the list at once and keeps the selection by name. If the
        /// affected file is the selected one, the preview reloads after a 100 ms pause.
        /// </summary>
        private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                WatcherChangeTypes eType = e.ChangeType;
                if (eType == WatcherChangeTypes.Deleted)
                {
                    timer2.Stop();
                    lock(foo)
                        deletedList.Add(e.FullPath);
                    timer2.Start();
                }
                else
                {
                    String strNewName = Path.GetFileName(e.FullPath);
                    String strLast = listBoxStamps.Text;
                    bool bUpdatePreview = strLast == strNewName;

                    try
                    {
                        m_bLoading = true;
                        PopulateStampListBox();
                        listBoxStamps.Text = strLast;
                    }
                    finally
                    {
                        m_bLoading = false;
                    }

                    if (bUpdatePreview)
                    {
                        Thread.Sleep(100);
                        UpdateStampPreview();
                    }
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Rebuilds the list. If the selected file was the one renamed, the selection follows it to
        /// its new name. The outer finally resets m_bLoading even when the rebuild fails.
        /// </summary>
        private void fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                try
                {
                    bool bDidRename = listBoxStamps.Text == e.OldName;
                    String strLast = bDidRename ? Path.GetFileName(e.FullPath) : listBoxStamps.Text;
                    m_bLoading = true;
                    PopulateStampListBox();
                    listBoxStamps.Text = strLast;
                }
                catch (Exception exc)
                {
                    PDFUtil.Report.Err(exc);
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// Handles the collected deletions under the lock; a path that exists again by the time the
        /// timer fires stays in the list. If the removed item was selected, the same index is
        /// reselected, or index 0, or RefreshDisplay runs when the list is empty. After the pass,
        /// the collection is cleared.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            try
            {
                timer2.Stop();

                lock(foo)
                {
                    foreach (String str in deletedList)
                    {
                        if (!File.Exists(str))
                        {
                            String strNewName = Path.GetFileName(str);
                            if (listBoxStamps.Items.Contains(strNewName))
                            {
                                int index = listBoxStamps.Items.IndexOf(strNewName);
                                bool bWasSelected = index == listBoxStamps.SelectedIndex;
                                listBoxStamps.Items.RemoveAt(index);
                                if (bWasSelected) // re-select selected stamp (but will not update preview image since selected index has not changed)
                                {
                                    if (index < listBoxStamps.Items.Count)
                                        listBoxStamps.SelectedIndex = index;
                                    else if (listBoxStamps.Items.Count > 0)
                                    {
                                        listBoxStamps.SelectedIndex = 0;
                                    }
                                    else
                                        RefreshDisplay();
                                }
                            }
                        }
                    }
                    deletedList.Clear();
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Uses ExpandedHeight when the panel is collapsed, so the margin is taken from the
        /// expanded layout.
        /// </summary>
        private void AnnotationStampPropertyPanel_Load(object sender, EventArgs e)
        {
            int iHeight = collapsePanelAppearance.Collapsed ? collapsePanelAppearance.ExpandedHeight : collapsePanelAppearance.Height;
            iAppearanceHeightDiff = iHeight - groupBoxStampSelection.Bottom;
        }

        #endregion
    }
}
