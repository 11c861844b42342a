/*
 * Lets the user edit the tablet, pen, touch, camera and photo drag-and-drop preferences stored in
 * PreferenceKeg. The constructor fills the drop-downs in a fixed order, and LoadSettings and
 * SaveSettings both turn list positions into stored values using that order, so reordering items
 * here changes what gets saved. LoadSettings copies the stored values into the controls, then
 * hides or disables controls the machine cannot use and moves the remaining rows up so no gaps are
 * left. SaveSettings writes every control back, including hidden ones, so a hidden control saves
 * whatever value it was left with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.DirectShow;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  public class PreferencePanelTablet : APreferencePanel
  {
    public PreferencePanelTablet()
    {
      InitializeComponent();
      // Each item wraps the enum value, so the list shows the localized text from ToString while
      // SelectedInkCursor reads the enum back.
      cmbInkCursor.Items.Add(new InkCursorItem(PreferenceKeg.InkCursorEnum.Default));
      cmbInkCursor.Items.Add(new InkCursorItem(PreferenceKeg.InkCursorEnum.TabletPC));
      cmbInkCursor.Items.Add(new InkCursorItem(PreferenceKeg.InkCursorEnum.None));
      // Starting at index 0 gives the ink cursor combo a selected item before LoadSettings runs,
      // which the SelectedInkCursor getter depends on.
      cmbInkCursor.SelectedIndex = 0;

      // Setup touchscreen panning options.
      comboTouchPanZoom.Items.Add(Resources.StrPreferenceTabletTouchPanZoomOff);
      // Index 0 means off and 1 means on in both LoadSettings and SaveSettings.
      comboTouchPanZoom.Items.Add(Resources.StrPreferenceTabletTouchPanZoomOn);
      comboTouchPanZoom.SelectedIndex = 0;

      #region Photo Drag and Drop
      comboBoxPhotoDragDropBehavior.Items.Add(Resources.StrPreferencePhotoDragDropAttachPhoto);
      // Index 0 is AttachPhoto and 1 is CreateLink, matching the switch in LoadSettings and the
      // test in SaveSettings.
      comboBoxPhotoDragDropBehavior.Items.Add(Resources.StrPreferencePhotoDragDropCreateLink);
      comboBoxPhotoDragDropBehavior.SelectedIndex = 0;
      #endregion

      #region Camera
      cbCameraResolution.Items.Add(Resources.StrCameraResLow);
      cbCameraResolution.Items.Add(Resources.StrCameraResMedium);
      // Indexes 0, 1 and 2 map to Low, Medium and High when loading and saving.
      cbCameraResolution.Items.Add(Resources.StrCameraResHigh);
      cbCameraResolution.SelectedIndex = 0;

      cbPortraitRotation.Items.Add(Resources.StrCameraPortraitRotationNormal);
      cbPortraitRotation.Items.Add(Resources.StrCameraPortraitRotationInverted);
      // Index 1 means CameraToolReverseOnPortrait is true.
      cbPortraitRotation.SelectedIndex = 0;
      #endregion
    }

    public override string Category
    {
      get { return Resources.StrPreferencePanelTablet; }
    }

    public override string Key
    {
      // A fixed identifier, unlike Category, which comes from localized resources.
      get { return "Tablet"; }
    }

    /// <summary>
    /// Pairs an ink cursor enum value with the localized text the combo box shows for it.
    /// </summary>
    private class InkCursorItem
    {
      private PreferenceKeg.InkCursorEnum oCursor;

      public InkCursorItem(PreferenceKeg.InkCursorEnum pCursor)
      {
        oCursor = pCursor;
      }

      public PreferenceKeg.InkCursorEnum Cursor
      {
        get { return oCursor; }
      }

      public override string ToString()
      {
        // Any value other than the three listed falls back to the Default text.
        switch (oCursor)
        {
          case PreferenceKeg.InkCursorEnum.TabletPC:
            return Resources.StrTabletPC;
          case PreferenceKeg.InkCursorEnum.Default:
            return Resources.StrDefault;
          case PreferenceKeg.InkCursorEnum.None:
            return Resources.StrNone;
          default:
            return Resources.StrDefault;
        }
      }
    }

    private PreferenceKeg.InkCursorEnum SelectedInkCursor
    {
      // Needs a selected item: with no selection the as-cast result is null and reading Cursor
      // throws.
      get { return (cmbInkCursor.SelectedItem as InkCursorItem).Cursor; }
      set
      {
        // Linear search by enum value; if no item matches, the current selection stays as it is,
        // which is Default after construction.
        foreach (object vItem in cmbInkCursor.Items)
        {
          if ((vItem as InkCursorItem).Cursor != value) continue;
          cmbInkCursor.SelectedItem = vItem;
          break;
        }
      }
    }

    public override void LoadSettings()
    {
      checkBoxEnableTabletZoom.Checked = PreferenceKeg.TabletEnableZoomFeature;
      SelectedInkCursor = PreferenceKeg.TabletInkCursor;
      checkBoxEnableTextHighlighting.Checked = PreferenceKeg.EnableTextHighlighting;
      // The designer sets a 0 to 5000 range, so a stored value outside it makes the Value setter
      // throw ArgumentOutOfRangeException.
      numericUpDownPenCommitInterval.Value = PreferenceKeg.PenCommitInterval;
      // Without the tablet SDK the box is disabled and unchecked, so SaveSettings then stores
      // false.
      if (TabletUtil.SupportsTabletSDK)
        checkBoxCopyInkForCompatibility.Checked = PreferenceKeg.CopyInkForCompatibility;
      else
      {
        checkBoxCopyInkForCompatibility.Enabled = false;
        checkBoxCopyInkForCompatibility.Checked = false;
      }
      checkBoxEnableRightClickLasso.Checked = PreferenceKeg.EnableRightClickLasso;
      bool vRecongizerExists = TabletUtil.RECOGNIZER_EXISTS;
      // The chained assignment shows or hides all three recognition controls together.
      comboBoxPenAutoRecognizeTolerance.Visible = labelPenAutoRecongizeTolerance.Visible = checkBoxPenAutoRecongizeText.Visible = vRecongizerExists;
      // With no recognizer the box is unchecked regardless of the stored value, so saving writes
      // false.
      checkBoxPenAutoRecongizeText.Checked = vRecongizerExists && PreferenceKeg.PenAutoRecongnizeText;
      // The stored sensitivity is used directly as an index into the three designer items, so it
      // must be between -1 and 2.
      comboBoxPenAutoRecognizeTolerance.SelectedIndex = PreferenceKeg.PenAutoRecognizeSensitivity;
      // This sets the starting enabled state; the CheckedChanged handler keeps it in step
      // afterwards.
      comboBoxPenAutoRecognizeTolerance.Enabled = labelPenAutoRecongizeTolerance.Enabled = checkBoxPenAutoRecongizeText.Checked;
      bool vHasTablet = TabletUtil.HAS_TABLET;
      // Only visibility depends on the tablet; the value is still loaded and saved.
      checkBoxUseIntegratedTabletInputPanel.Visible = vHasTablet;
      checkBoxUseIntegratedTabletInputPanel.Checked = PreferenceKeg.UseIntegratedTIP;
      checkBoxPressureSensitive.Visible = TabletUtil.SUPPORTS_PRESSURE;
      checkBoxPressureSensitive.Checked = PreferenceKeg.PressureSensitive;

      // Load up touch pan/zoom settings.
      if (TabletUtil.SupportsPointerApi)
      {
        if (PreferenceKeg.TabletTouchPanZoom)
          comboTouchPanZoom.SelectedIndex = 1;
        else
          comboTouchPanZoom.SelectedIndex = 0;
      }
      else
      {
        // When hidden, the combo keeps index 0, so SaveSettings stores TabletTouchPanZoom as
        // false.
        comboTouchPanZoom.Visible = false;
        labelTouchPanZoom.Visible = false;
      }


      #region PhotoDragDrop
      // An unrecognized stored value leaves the constructor's index 0.
      switch (PreferenceKeg.PhotoDragDropBehavior)
      {
        case PreferenceKeg.PhotoDragDropBehaviorEnu.AttachPhoto: comboBoxPhotoDragDropBehavior.SelectedIndex = 0; break;
        case PreferenceKeg.PhotoDragDropBehaviorEnu.CreateLink: comboBoxPhotoDragDropBehavior.SelectedIndex = 1; break;
      }
      #endregion
      #region Camera
      // An unrecognized stored value leaves the constructor's index 0 (Low).
      switch (PreferenceKeg.CameraToolResolution)
      {
        case PreferenceKeg.CameraToolResolutionEnu.Low: cbCameraResolution.SelectedIndex = 0; break;
        case PreferenceKeg.CameraToolResolutionEnu.Medium: cbCameraResolution.SelectedIndex = 1; break;
        case PreferenceKeg.CameraToolResolutionEnu.High: cbCameraResolution.SelectedIndex = 2; break;
      }

      if (PreferenceKeg.CameraToolReverseOnPortrait)
        cbPortraitRotation.SelectedIndex = 1;
      else
        cbPortraitRotation.SelectedIndex = 0;
      #endregion

      #region Reposition the controls
      // nBottom is the lower edge of the last visible row plus its bottom margin, and each
      // following row is moved just below it. The starting value uses the integrated input panel
      // checkbox even when that box is hidden.
      int nBottom = checkBoxUseIntegratedTabletInputPanel.Bottom + checkBoxUseIntegratedTabletInputPanel.Margin.Bottom;
      if (TabletUtil.SUPPORTS_PRESSURE)
      {
        // The pressure checkbox is taken to sit below the input panel checkbox, so it becomes the
        // new lower edge.
        nBottom = checkBoxPressureSensitive.Bottom + checkBoxPressureSensitive.Margin.Bottom;
      }

      int nNewTop, nChange;

      if (TabletUtil.SupportsPointerApi)
      {
        // Example: if nBottom is 200 and Margin.Top is 3, the combo moves to 203. If it was at
        // 240, nChange is 37 and the label also moves up 37, so it stays level with the combo.
        nNewTop = nBottom + comboTouchPanZoom.Margin.Top;
        nChange = comboTouchPanZoom.Top - nNewTop;
        comboTouchPanZoom.Top = nNewTop;
        labelTouchPanZoom.Top -= nChange;

        nBottom = comboTouchPanZoom.Bottom + comboTouchPanZoom.Margin.Bottom;
      }

      // Camera rows stay visible only when a camera device exists. Otherwise nBottom is unchanged,
      // so the photo row moves up into their space.
      if (DirectShowCamera.CameraDeviceExists)
      {
        nNewTop = nBottom + cbCameraResolution.Margin.Top;
        nChange = cbCameraResolution.Top - nNewTop;
        cbCameraResolution.Top = nNewTop;
        lblCameraResolution.Top -= nChange;
        nBottom = cbCameraResolution.Bottom + cbCameraResolution.Margin.Bottom;

        nNewTop = nBottom + cbPortraitRotation.Margin.Top;
        nChange = cbPortraitRotation.Top - nNewTop;
        cbPortraitRotation.Top = nNewTop;
        lblCameraFlip.Top -= nChange;
        nBottom = cbPortraitRotation.Bottom + cbPortraitRotation.Margin.Bottom;
      }
      else
      {
        cbCameraResolution.Visible = false;
        lblCameraResolution.Visible = false;
        cbPortraitRotation.Visible = false;
        lblCameraFlip.Visible = false;
      }

      // The photo drag-and-drop row always goes last, below whichever rows are visible.
      nNewTop = nBottom + comboBoxPhotoDragDropBehavior.Margin.Top;
      nChange = comboBoxPhotoDragDropBehavior.Top - nNewTop;
      comboBoxPhotoDragDropBehavior.Top = nNewTop;
      labelPhotoDragDropBehavior.Top -= nChange;
      #endregion

    }

    /// <summary>
    /// Writes every control regardless of visibility, so hidden controls save their loaded or
    /// default values.
    /// </summary>
    public override void SaveSettings()
    {
      PreferenceKeg.TabletEnableZoomFeature = checkBoxEnableTabletZoom.Checked;
      PreferenceKeg.TabletInkCursor = SelectedInkCursor;
      PreferenceKeg.EnableTextHighlighting = checkBoxEnableTextHighlighting.Checked;
      // The cast drops any fraction; the designer range keeps the value between 0 and 5000.
      PreferenceKeg.PenCommitInterval = (int)numericUpDownPenCommitInterval.Value;
      PreferenceKeg.CopyInkForCompatibility = checkBoxCopyInkForCompatibility.Checked;
      PreferenceKeg.EnableRightClickLasso = checkBoxEnableRightClickLasso.Checked;
      PreferenceKeg.PenAutoRecongnizeText = checkBoxPenAutoRecongizeText.Checked;
      // An empty selection would store -1.
      PreferenceKeg.PenAutoRecognizeSensitivity = comboBoxPenAutoRecognizeTolerance.SelectedIndex;
      PreferenceKeg.UseIntegratedTIP = checkBoxUseIntegratedTabletInputPanel.Checked;
      PreferenceKeg.PressureSensitive = checkBoxPressureSensitive.Checked;

      // Any index other than 0 counts as on.
      if (comboTouchPanZoom.SelectedIndex == 0)
        PreferenceKeg.TabletTouchPanZoom = false;
      else
        PreferenceKeg.TabletTouchPanZoom = true;

      if (comboBoxPhotoDragDropBehavior.SelectedIndex == 0)
        PreferenceKeg.PhotoDragDropBehavior = PreferenceKeg.PhotoDragDropBehaviorEnu.AttachPhoto;
      else
        PreferenceKeg.PhotoDragDropBehavior = PreferenceKeg.PhotoDragDropBehaviorEnu.CreateLink;

      // An index outside 0 to 2 matches no case and leaves the stored resolution unchanged.
      switch (cbCameraResolution.SelectedIndex)
      {
        case 0: PreferenceKeg.CameraToolResolution = PreferenceKeg.CameraToolResolutionEnu.Low; break;
        case 1: PreferenceKeg.CameraToolResolution = PreferenceKeg.CameraToolResolutionEnu.Medium; break;
        case 2: PreferenceKeg.CameraToolResolution = PreferenceKeg.CameraToolResolutionEnu.High; break;
      }

      if (cbPortraitRotation.SelectedIndex == 0) PreferenceKeg.CameraToolReverseOnPortrait = false;
      else PreferenceKeg.CameraToolReverseOnPortrait = true;
    }

    /// <summary>
    /// The tolerance combo and its label are usable only while auto-recognition is checked.
    /// </summary>
    private void checkBoxPenAutoRecongizeText_CheckedChanged(object pSender, EventArgs pE)
    {
      comboBoxPenAutoRecognizeTolerance.Enabled = labelPenAutoRecongizeTolerance.Enabled = checkBoxPenAutoRecongizeText.Checked;
    }

    #region Component Designer
    private IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    private GroupBox groupBoxTablet;
    private CheckBox checkBoxEnableTabletZoom;
    private CheckBox checkBoxEnableTextHighlighting;
    private Label labelPenCommitIntervalMS;
    private NumericUpDown numericUpDownPenCommitInterval;
    private Label labelPenCommitInterval;
    private ComboBox comboBoxPenAutoRecognizeTolerance;
    private Label labelPenAutoRecongizeTolerance;
    private CheckBox checkBoxPenAutoRecongizeText;
    private CheckBox checkBoxCopyInkForCompatibility;
    private CheckBox checkBoxPressureSensitive;
    private CheckBox checkBoxEnableRightClickLasso;
    private ComboBox cmbInkCursor;
    private Label labelInkCursor;
    private CheckBox checkBoxUseIntegratedTabletInputPanel;
    private ComboBox comboTouchPanZoom;
    private Label labelTouchPanZoom;
    private ComboBox comboBoxPhotoDragDropBehavior;
    private Label labelPhotoDragDropBehavior;
    private ComboBox cbCameraResolution;
    private Label lblCameraResolution;
    private ComboBox cbPortraitRotation;
    private Label lblCameraFlip;

    /// <summary>
    /// Builds the controls and applies their text and positions from resources; LoadSettings later
    /// moves rows starting from these positions. The commit interval steps by 100 up to 5000, and
    /// the three tolerance items are the indexes used for PenAutoRecognizeSensitivity.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelTablet));
      this.groupBoxTablet = new System.Windows.Forms.GroupBox();
      this.comboBoxPhotoDragDropBehavior = new System.Windows.Forms.ComboBox();
      this.labelPhotoDragDropBehavior = new System.Windows.Forms.Label();
      this.cbPortraitRotation = new System.Windows.Forms.ComboBox();
      this.lblCameraFlip = new System.Windows.Forms.Label();
      this.cbCameraResolution = new System.Windows.Forms.ComboBox();
      this.lblCameraResolution = new System.Windows.Forms.Label();
      this.comboTouchPanZoom = new System.Windows.Forms.ComboBox();
      this.labelTouchPanZoom = new System.Windows.Forms.Label();
      this.checkBoxUseIntegratedTabletInputPanel = new System.Windows.Forms.CheckBox();
      this.cmbInkCursor = new System.Windows.Forms.ComboBox();
      this.labelInkCursor = new System.Windows.Forms.Label();
      this.checkBoxEnableRightClickLasso = new System.Windows.Forms.CheckBox();
      this.checkBoxCopyInkForCompatibility = new System.Windows.Forms.CheckBox();
      this.checkBoxPressureSensitive = new System.Windows.Forms.CheckBox();
      this.checkBoxEnableTabletZoom = new System.Windows.Forms.CheckBox();
      this.checkBoxEnableTextHighlighting = new System.Windows.Forms.CheckBox();
      this.labelPenCommitIntervalMS = new System.Windows.Forms.Label();
      this.numericUpDownPenCommitInterval = new System.Windows.Forms.NumericUpDown();
      this.labelPenCommitInterval = new System.Windows.Forms.Label();
      this.comboBoxPenAutoRecognizeTolerance = new System.Windows.Forms.ComboBox();
      this.labelPenAutoRecongizeTolerance = new System.Windows.Forms.Label();
      this.checkBoxPenAutoRecongizeText = new System.Windows.Forms.CheckBox();
      this.groupBoxTablet.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPenCommitInterval)).BeginInit();
      this.SuspendLayout();
      //
      // groupBoxTablet
      //
      this.groupBoxTablet.Controls.Add(this.comboBoxPhotoDragDropBehavior);
      this.groupBoxTablet.Controls.Add(this.labelPhotoDragDropBehavior);
      this.groupBoxTablet.Controls.Add(this.cbPortraitRotation);
      this.groupBoxTablet.Controls.Add(this.lblCameraFlip);
      this.groupBoxTablet.Controls.Add(this.cbCameraResolution);
      this.groupBoxTablet.Controls.Add(this.lblCameraResolution);
      this.groupBoxTablet.Controls.Add(this.comboTouchPanZoom);
      this.groupBoxTablet.Controls.Add(this.labelTouchPanZoom);
      this.groupBoxTablet.Controls.Add(this.checkBoxUseIntegratedTabletInputPanel);
      this.groupBoxTablet.Controls.Add(this.cmbInkCursor);
      this.groupBoxTablet.Controls.Add(this.labelInkCursor);
      this.groupBoxTablet.Controls.Add(this.checkBoxEnableRightClickLasso);
      this.groupBoxTablet.Controls.Add(this.checkBoxCopyInkForCompatibility);
      this.groupBoxTablet.Controls.Add(this.checkBoxPressureSensitive);
      this.groupBoxTablet.Controls.Add(this.checkBoxEnableTabletZoom);
      this.groupBoxTablet.Controls.Add(this.checkBoxEnableTextHighlighting);
      this.groupBoxTablet.Controls.Add(this.labelPenCommitIntervalMS);
      this.groupBoxTablet.Controls.Add(this.numericUpDownPenCommitInterval);
      this.groupBoxTablet.Controls.Add(this.labelPenCommitInterval);
      this.groupBoxTablet.Controls.Add(this.comboBoxPenAutoRecognizeTolerance);
      this.groupBoxTablet.Controls.Add(this.labelPenAutoRecongizeTolerance);
      this.groupBoxTablet.Controls.Add(this.checkBoxPenAutoRecongizeText);
      resources.ApplyResources(this.groupBoxTablet, "groupBoxTablet");
      this.groupBoxTablet.Name = "groupBoxTablet";
      this.groupBoxTablet.TabStop = false;
      //
      // comboBoxPhotoDragDropBehavior
      //
      this.comboBoxPhotoDragDropBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPhotoDragDropBehavior.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxPhotoDragDropBehavior, "comboBoxPhotoDragDropBehavior");
      this.comboBoxPhotoDragDropBehavior.Name = "comboBoxPhotoDragDropBehavior";
      //
      // labelPhotoDragDropBehavior
      //
      resources.ApplyResources(this.labelPhotoDragDropBehavior, "labelPhotoDragDropBehavior");
      this.labelPhotoDragDropBehavior.Name = "labelPhotoDragDropBehavior";
      //
      // cbPortraitRotation
      //
      this.cbPortraitRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbPortraitRotation.FormattingEnabled = true;
      resources.ApplyResources(this.cbPortraitRotation, "comboBoxCameraFlip");
      this.cbPortraitRotation.Name = "comboBoxCameraFlip";
      //
      // lblCameraFlip
      //
      resources.ApplyResources(this.lblCameraFlip, "lblCameraFlip");
      this.lblCameraFlip.Name = "lblCameraFlip";
      //
      // cbCameraResolution
      //
      this.cbCameraResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCameraResolution.FormattingEnabled = true;
      resources.ApplyResources(this.cbCameraResolution, "comboBoxCameraResolution");
      this.cbCameraResolution.Name = "comboBoxCameraResolution";
      //
      // lblCameraResolution
      //
      resources.ApplyResources(this.lblCameraResolution, "lblCameraResolution");
      this.lblCameraResolution.Name = "lblCameraResolution";
      //
      // comboTouchPanZoom
      //
      this.comboTouchPanZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboTouchPanZoom.FormattingEnabled = true;
      resources.ApplyResources(this.comboTouchPanZoom, "comboTouchPanZoom");
      this.comboTouchPanZoom.Name = "comboTouchPanZoom";
      //
      // labelTouchPanZoom
      //
      resources.ApplyResources(this.labelTouchPanZoom, "lblTouchPanZoom");
      this.labelTouchPanZoom.Name = "lblTouchPanZoom";
      //
      // checkBoxUseIntegratedTabletInputPanel
      //
      resources.ApplyResources(this.checkBoxUseIntegratedTabletInputPanel, "checkBoxUseIntegratedTabletInputPanel");
      this.checkBoxUseIntegratedTabletInputPanel.Name = "checkBoxUseIntegratedTabletInputPanel";
      this.checkBoxUseIntegratedTabletInputPanel.UseVisualStyleBackColor = true;
      //
      // cmbInkCursor
      //
      this.cmbInkCursor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbInkCursor.FormattingEnabled = true;
      resources.ApplyResources(this.cmbInkCursor, "comboBoxInkCursor");
      this.cmbInkCursor.Name = "comboBoxInkCursor";
      //
      // labelInkCursor
      //
      resources.ApplyResources(this.labelInkCursor, "labelInkCursor");
      this.labelInkCursor.Name = "labelInkCursor";
      //
      // checkBoxEnableRightClickLasso
      //
      resources.ApplyResources(this.checkBoxEnableRightClickLasso, "checkBoxEnableRightClickLasso");
      this.checkBoxEnableRightClickLasso.Name = "checkBoxEnableRightClickLasso";
      this.checkBoxEnableRightClickLasso.UseVisualStyleBackColor = true;
      //
      // checkBoxCopyInkForCompatibility
      //
      resources.ApplyResources(this.checkBoxCopyInkForCompatibility, "checkBoxCopyInkForCompatibility");
      this.checkBoxCopyInkForCompatibility.Name = "checkBoxCopyInkForCompatibility";
      this.checkBoxCopyInkForCompatibility.UseVisualStyleBackColor = true;
      //
      // checkBoxPressureSensitive
      //
      resources.ApplyResources(this.checkBoxPressureSensitive, "checkBoxPressureSensitive");
      this.checkBoxPressureSensitive.Name = "checkBoxPressureSensitive";
      this.checkBoxPressureSensitive.UseVisualStyleBackColor = true;
      //
      // checkBoxEnableTabletZoom
      //
      resources.ApplyResources(this.checkBoxEnableTabletZoom, "checkBoxEnableTabletZoom");
      this.checkBoxEnableTabletZoom.Name = "checkBoxEnableTabletZoom";
      this.checkBoxEnableTabletZoom.UseVisualStyleBackColor = true;
      //
      // checkBoxEnableTextHighlighting
      //
      resources.ApplyResources(this.checkBoxEnableTextHighlighting, "checkBoxEnableTextHighlighting");
      this.checkBoxEnableTextHighlighting.Name = "checkBoxEnableTextHighlighting";
      this.checkBoxEnableTextHighlighting.UseVisualStyleBackColor = true;
      //
      // labelPenCommitIntervalMS
      //
      resources.ApplyResources(this.labelPenCommitIntervalMS, "labelPenCommitIntervalMS");
      this.labelPenCommitIntervalMS.Name = "labelPenCommitIntervalMS";
      //
      // numericUpDownPenCommitInterval
      //
      this.numericUpDownPenCommitInterval.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
      resources.ApplyResources(this.numericUpDownPenCommitInterval, "numericUpDownPenCommitInterval");
      this.numericUpDownPenCommitInterval.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
      this.numericUpDownPenCommitInterval.Name = "numericUpDownPenCommitInterval";
      //
      // labelPenCommitInterval
      //
      resources.ApplyResources(this.labelPenCommitInterval, "labelPenCommitInterval");
      this.labelPenCommitInterval.Name = "labelPenCommitInterval";
      //
      // comboBoxPenAutoRecognizeTolerance
      //
      this.comboBoxPenAutoRecognizeTolerance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPenAutoRecognizeTolerance.FormattingEnabled = true;
      this.comboBoxPenAutoRecognizeTolerance.Items.AddRange(new object[] {
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items1"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items2")});
      resources.ApplyResources(this.comboBoxPenAutoRecognizeTolerance, "comboBoxPenAutoRecognizeTolerance");
      this.comboBoxPenAutoRecognizeTolerance.Name = "comboBoxPenAutoRecognizeTolerance";
      //
      // labelPenAutoRecongizeTolerance
      //
      resources.ApplyResources(this.labelPenAutoRecongizeTolerance, "labelPenAutoRecongizeTolerance");
      this.labelPenAutoRecongizeTolerance.Name = "labelPenAutoRecongizeTolerance";
      //
      // checkBoxPenAutoRecongizeText
      //
      resources.ApplyResources(this.checkBoxPenAutoRecongizeText, "checkBoxPenAutoRecongizeText");
      this.checkBoxPenAutoRecongizeText.Name = "checkBoxPenAutoRecongizeText";
      this.checkBoxPenAutoRecongizeText.UseVisualStyleBackColor = true;
      this.checkBoxPenAutoRecongizeText.CheckedChanged += new System.EventHandler(this.checkBoxPenAutoRecongizeText_CheckedChanged);
      //
      // PreferencePanelTablet
      //
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBoxTablet);
      this.Name = "PreferencePanelTablet";
      this.groupBoxTablet.ResumeLayout(false);
      this.groupBoxTablet.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPenCommitInterval)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

  }
}
