/*
 * Edits the look of one signature appearance without touching it until the user confirms.
 * SetIDAndAppearance clones the given appearance into the preview control, and SyncUIToAppearance
 * fills the controls from that working copy. After that, each event handler writes one change into
 * the copy and calls SyncStateOfUI, which recomputes enabled states and the alignment highlight
 * and redraws the preview. On OK the title is checked for being present and unique among the
 * digital ID's appearances, and Populate copies the working values back into the original.
 * SetIDAndAppearance has to run before the user interacts, because the handlers dereference the
 * preview's appearance, which InitializeComponent sets to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs.Open;
using Mirilix.Framework.Forms;
using Mirilix.Framework.Support.Security;
using Mirilix.Framework.Support.Security.DigitalIDManager;
using DradeZa.Forms.Signature;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;

using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using GroupBox = System.Windows.Forms.GroupBox;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;
using Label = System.Windows.Forms.Label;
using ListViewItem = System.Windows.Forms.ListViewItem;
using Panel = System.Windows.Forms.Panel;
using RadioButton = System.Windows.Forms.RadioButton;
using TextBox = System.Windows.Forms.TextBox;

namespace Mirilix.Framework.Dialogs.Signatures
{
    /// <summary>
    /// A dialog use to allow the user to specify the visual appearance of their
    /// digital signature. A signature appearance consists of text and graphics.
    /// </summary>
    internal class DialogSignatureAppearance : Dialog
    {
        /// <summary>
        /// The digital ID to which the appearance applies.
        /// </summary>
        private ADigitalID myDigitalID;

        /// <summary>
        /// The signature appearance to edit.
        /// </summary>
        private SignatureAppearance myAppearance;

        /// <summary>
        /// True if the UI is being populated, false otherwise.
        /// </summary>
        private bool mySyncingToAppearance;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label labelTitle;
        private TextBox textBoxTitle;
        private GroupBox groupBoxGraphic;
        private Label labelFile;
        private RadioButton radioButtonGraphicFile;
        private RadioButton radioButtonGraphicName;
        private RadioButton radioButtonGraphicNone;
        private GroupBox groupBoxText;
        private GroupBox groupBoxPreview;
        private Button buttonGraphicFileBrowse;
        private TextBox textBoxGraphicFile;
        private Panel panelGraphicPosition;
        private RadioButton radioButtonGraphicBackground;
        private RadioButton radioButtonGraphicRight;
        private RadioButton radioButtonGraphicLeft;
        private Button buttonAlignmentBottomRight;
        private Button buttonAlignmentBottomCenter;
        private Button buttonAlignmentBottomLeft;
        private Button buttonAlignmentRight;
        private Button buttonAlignmentCenter;
        private Button buttonAlignmentLeft;
        private Button buttonAlignmentTopRight;
        private Button buttonAlignmentTopCenter;
        private Button buttonAlignmentTopLeft;
        private Label labelAlignment;
        private ComboBox comboBoxFontSize;
        private CheckBox checkBoxFontSizeAuto;
        private Label labelFontSize;
        private Button buttonTextDown;
        private Button buttonTextUp;
        /// <summary>
        /// Each row's Tag holds a text item taken from the working copy, so checking or reordering
        /// rows edits that copy directly.
        /// </summary>
        private ListView listViewText;
        private ColumnHeader columnHeaderItem;
        private CheckBox checkBoxShowLabels;
        private CheckBox checkBoxShowLogo;
        /// <summary>
        /// Its Appearance property holds the working copy that every handler reads and writes; the
        /// caller's object is written only in buttonOK_Click.
        /// </summary>
        private SignaturePreview signaturePreview;

        #endregion

        public DialogSignatureAppearance()
        {
            InitializeComponent();
            mySyncingToAppearance = false;
            // Clearing first drops any entries already present, so the list holds only the
            // supported sizes.
            comboBoxFontSize.Items.Clear();
            comboBoxFontSize.Items.AddRange(Constants.SUPPORTED_FONT_SIZES);
        }

        /// <summary>
        /// Keeps the digital ID for the title-uniqueness check on OK and the original appearance as
        /// the target of Populate. All edits go to a clone instead.
        /// </summary>
        public void SetIDAndAppearance(ADigitalID pDigitalID, SignatureAppearance pAppearance)
        {
            myDigitalID = pDigitalID;
            myAppearance = pAppearance;

            // The preview edits this clone, so the caller's appearance keeps its old values unless
            // OK succeeds.
            signaturePreview.Appearance = myAppearance.Clone();

            SyncUIToAppearance();
        }

        /// <summary>
        /// Copies the working copy into the controls. Only the font-size handler checks
        /// mySyncingToAppearance; the Checked assignments below still raise their CheckedChanged
        /// handlers, which write the same values back and call SyncStateOfUI.
        /// </summary>
        private void SyncUIToAppearance()
        {
            try
            {
                mySyncingToAppearance = true;

                textBoxTitle.Text = signaturePreview.Appearance.Title;
                // The three graphic-mode radios share a group, so setting the matching one
                // unchecks the others and OnGraphicModeChanged ends with the same mode.
                radioButtonGraphicNone.Checked = signaturePreview.Appearance.Graphic == SignatureAppearance.SignatureGraphicEnu.None;
                radioButtonGraphicName.Checked = signaturePreview.Appearance.Graphic == SignatureAppearance.SignatureGraphicEnu.Name;
                radioButtonGraphicFile.Checked = signaturePreview.Appearance.Graphic == SignatureAppearance.SignatureGraphicEnu.File;
                textBoxGraphicFile.Text = signaturePreview.Appearance.GraphicFile;
                radioButtonGraphicLeft.Checked = signaturePreview.Appearance.GraphicPosition == SignatureAppearance.SignatureGraphicPositionEnu.Left;
                radioButtonGraphicRight.Checked = signaturePreview.Appearance.GraphicPosition == SignatureAppearance.SignatureGraphicPositionEnu.Right;
                radioButtonGraphicBackground.Checked = signaturePreview.Appearance.GraphicPosition == SignatureAppearance.SignatureGraphicPositionEnu.Background;

                checkBoxShowLogo.Checked = signaturePreview.Appearance.Logo;

                // Appends one row per text item in the appearance's enumeration order, so row
                // order starts out matching item order; the up and down buttons depend on that.
                foreach (SignatureAppearance.SignatureAppearanceTextItem item in signaturePreview.Appearance)
                {
                    ListViewItem listViewItem = new ListViewItem(item.ToString());
                    listViewItem.Checked = item.Show;
                    listViewItem.Tag = item;
                    listViewText.Items.Add(listViewItem);
                }
                checkBoxShowLabels.Checked = signaturePreview.Appearance.Labels;

                // If AutoSize is true this changes the box from unchecked and runs
                // checkBoxFontSizeAuto_CheckedChanged, which can rewrite the alignment. For
                // example, a stored TopLeft alignment becomes Left when the dialog opens.
                checkBoxFontSizeAuto.Checked = signaturePreview.Appearance.AutoSize;
                // Setting Text can select a matching list entry and raise SelectedIndexChanged;
                // the flag makes that handler skip parsing while values are still being loaded.
                comboBoxFontSize.Text = signaturePreview.Appearance.FontSize.ToString();
            }
            finally
            {
                // Cleared in finally so an exception while populating cannot leave the font-size
                // handler permanently disabled.
                mySyncingToAppearance = false;
            }

            SyncStateOfUI();
        }

        /// <summary>
        /// Derives every dependent control state from the working copy and the current control
        /// values, then asks the preview to redraw. Every handler that changes the appearance calls
        /// this afterwards.
        /// </summary>
        private void SyncStateOfUI()
        {
            // The file box and its Browse button are usable only in File mode.
            buttonGraphicFileBrowse.Enabled = textBoxGraphicFile.Enabled = signaturePreview.Appearance.Graphic == SignatureAppearance.SignatureGraphicEnu.File;

            // Position makes no sense without a graphic, so the three position radios are disabled
            // while None is checked.
            radioButtonGraphicLeft.Enabled = radioButtonGraphicRight.Enabled = radioButtonGraphicBackground.Enabled = radioButtonGraphicNone.Checked == false;

            // Up is enabled unless the selected row is first, and Down unless it is last. With 3
            // rows and index 2 selected, Up is enabled and Down is disabled because 2 < 2 is
            // false.
            bool itemSelected = listViewText.SelectedItems.Count > 0;
            if (itemSelected)
            {
                ListViewItem item = listViewText.SelectedItems[0];
                int index = listViewText.Items.IndexOf(item);
                buttonTextUp.Enabled = index > 0;
                buttonTextDown.Enabled = index < listViewText.Items.Count - 1;
            }
            else
            {
                buttonTextUp.Enabled = false;
                buttonTextDown.Enabled = false;
            }

            // A manual size can be typed or picked only while automatic sizing is off.
            comboBoxFontSize.Enabled = checkBoxFontSizeAuto.Checked == false;

            // The chosen alignment is marked by a black background; the other eight buttons keep
            // the default control color.
            buttonAlignmentTopLeft.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.TopLeft ? Color.Black : SystemColors.Control;
            buttonAlignmentTopCenter.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.TopCenter ? Color.Black : SystemColors.Control;
            buttonAlignmentTopRight.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.TopRight ? Color.Black : SystemColors.Control;

            buttonAlignmentLeft.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.Left ? Color.Black : SystemColors.Control;
            buttonAlignmentCenter.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.Center ? Color.Black : SystemColors.Control;
            buttonAlignmentRight.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.Right ? Color.Black : SystemColors.Control;

            buttonAlignmentBottomLeft.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.BottomLeft ? Color.Black : SystemColors.Control;
            buttonAlignmentBottomCenter.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.BottomCenter ? Color.Black : SystemColors.Control;
            buttonAlignmentBottomRight.BackColor = signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.BottomRight ? Color.Black : SystemColors.Control;

            // With automatic sizing, only the middle row (Left, Center, Right) stays enabled,
            // matching the mapping applied in checkBoxFontSizeAuto_CheckedChanged.
            buttonAlignmentTopLeft.Enabled = !signaturePreview.Appearance.AutoSize;
            buttonAlignmentTopCenter.Enabled = !signaturePreview.Appearance.AutoSize;
            buttonAlignmentTopRight.Enabled = !signaturePreview.Appearance.AutoSize;

            buttonAlignmentBottomLeft.Enabled = !signaturePreview.Appearance.AutoSize;
            buttonAlignmentBottomCenter.Enabled = !signaturePreview.Appearance.AutoSize;
            buttonAlignmentBottomRight.Enabled = !signaturePreview.Appearance.AutoSize;

            // Every state change ends here, so the preview always reflects the latest working
            // values.
            signaturePreview.StartRefreshPreview();
        }

        private void DialogSignatureAppearance_Load(object sender, EventArgs e)
        {
            // Positions the up and down buttons beside the text list once the form's layout is
            // known.
            FormsUtil.LayoutVerticalButtons(listViewText, buttonTextUp, buttonTextDown);
        }

        private void radioButtonGraphicNone_CheckedChanged(object sender, EventArgs e)
        {
            OnGraphicModeChanged();
        }

        private void radioButtonGraphicName_CheckedChanged(object sender, EventArgs e)
        {
            OnGraphicModeChanged();
        }

        private void radioButtonGraphicFile_CheckedChanged(object sender, EventArgs e)
        {
            OnGraphicModeChanged();
        }

        /// <summary>
        /// Called when the user changes the graphic mode (None, Name, Graphic).
        /// </summary>
        private void OnGraphicModeChanged()
        {
            // Reads all three buttons rather than the sender, so whichever of the paired
            // CheckedChanged calls (cleared button and newly set button) runs last writes the mode
            // that matches the final radio state. If neither None nor Name is checked, the mode
            // falls through to File.
            SignatureAppearance.SignatureGraphicEnu mode = SignatureAppearance.SignatureGraphicEnu.None;
            if (radioButtonGraphicNone.Checked) mode = SignatureAppearance.SignatureGraphicEnu.None;
            else if (radioButtonGraphicName.Checked) mode = SignatureAppearance.SignatureGraphicEnu.Name;
            else mode = SignatureAppearance.SignatureGraphicEnu.File;
            signaturePreview.Appearance.Graphic = mode;
            SyncStateOfUI();
        }

        /// <summary>
        /// Offers the document-management open dialog first. A Retry result means the user asked
        /// for the desktop file dialog, which is then shown. Cancel, Abort and any other result
        /// leave the graphic file unchanged.
        /// </summary>
        private void buttonGraphicFileBrowse_Click(object sender, EventArgs e)
        {
            List<ADMSDocument> openedFiles;
            DialogResult result = Redline.Core.DMSManager.OpenFilesDialog(null, true, false, false, false, DMSFileFilterType.All, out openedFiles);
            switch (result)
            {
                case DialogResult.OK: // Opened a DMS file.
                    if (openedFiles != null && openedFiles.Count > 0)
                    {
                        // Only the first opened document is used; its local file name becomes the
                        // graphic path in both the text box and the working copy.
                        textBoxGraphicFile.Text = openedFiles[0].LocalFileName;
                        signaturePreview.Appearance.GraphicFile = textBoxGraphicFile.Text;
                        SyncStateOfUI();
                    }
                    break;
                case DialogResult.Retry: // User wanted to switch to Desktop Dialog.
                    OpenFileDialog desktopOpenFileDialog = new OpenFileDialog();
                    desktopOpenFileDialog.Filter = Resources.StrFilterSignatureGraphics;
                    desktopOpenFileDialog.RestoreDirectory = true;
                    if (desktopOpenFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        textBoxGraphicFile.Text = desktopOpenFileDialog.FileName;
                        signaturePreview.Appearance.GraphicFile = textBoxGraphicFile.Text;
                        SyncStateOfUI();
                    }
                    // The desktop dialog is disposed after use whether or not a file was chosen.
                    desktopOpenFileDialog.Dispose();
                    break;
                case DialogResult.Cancel:
                case DialogResult.Abort:
                default:
                    break;
            }
        }

        private void radioButtonGraphicLeft_CheckedChanged(object sender, EventArgs e)
        {
            OnGraphicPositionChanged();
        }

        private void radioButtonGraphicRight_CheckedChanged(object sender, EventArgs e)
        {
            OnGraphicPositionChanged();
        }

        private void radioButtonGraphicBackground_CheckedChanged(object sender, EventArgs e)
        {
            OnGraphicPositionChanged();
        }

        /// <summary>
        /// Called when the user changes the position of the graphic
        /// (Left, Right, Background).
        /// </summary>
        private void OnGraphicPositionChanged()
        {
            // Same pattern as OnGraphicModeChanged: all three buttons are read, and the value
            // falls through to Background when neither Left nor Right is checked.
            SignatureAppearance.SignatureGraphicPositionEnu position = SignatureAppearance.SignatureGraphicPositionEnu.Left;
            if (radioButtonGraphicLeft.Checked) position = SignatureAppearance.SignatureGraphicPositionEnu.Left;
            else if (radioButtonGraphicRight.Checked) position = SignatureAppearance.SignatureGraphicPositionEnu.Right;
            else position = SignatureAppearance.SignatureGraphicPositionEnu.Background;
            signaturePreview.Appearance.GraphicPosition = position;
            SyncStateOfUI();
        }

        /// <summary>
        /// Moves the underlying text item first and moves the row only when MoveUp reports success,
        /// so list order stays in step with the appearance's item order. For example, a row at
        /// index 2 is removed and reinserted at index 1.
        /// </summary>
        private void buttonTextUp_Click(object sender, EventArgs e)
        {
            if (listViewText.SelectedItems.Count <= 0)
                return;
            ListViewItem item = listViewText.SelectedItems[0];
            SignatureAppearance.SignatureAppearanceTextItem text = item.Tag as SignatureAppearance.SignatureAppearanceTextItem;
            if (text.MoveUp())
            {
                int index = listViewText.Items.IndexOf(item);
                listViewText.Items.RemoveAt(index);
                listViewText.Items.Insert(index - 1, item);
                // Reselecting and focusing the list keeps the highlight on the moved row, so
                // repeated clicks keep moving the same item.
                item.Selected = true;
                listViewText.Focus();
                SyncStateOfUI();
            }
        }

        /// <summary>
        /// Mirror of buttonTextUp_Click: the row moves only if MoveDown succeeds. For example,
        /// index 1 is reinserted at index 2.
        /// </summary>
        private void buttonTextDown_Click(object sender, EventArgs e)
        {
            if (listViewText.SelectedItems.Count <= 0)
                return;
            ListViewItem item = listViewText.SelectedItems[0];
            SignatureAppearance.SignatureAppearanceTextItem text = item.Tag as SignatureAppearance.SignatureAppearanceTextItem;
            if (text.MoveDown())
            {
                int index = listViewText.Items.IndexOf(item);
                listViewText.Items.RemoveAt(index);
                listViewText.Items.Insert(index + 1, item);
                item.Selected = true;
                listViewText.Focus();
                SyncStateOfUI();
            }
        }

        /// <summary>
        /// Selection changes only affect whether the up and down buttons are enabled.
        /// </summary>
        private void listViewText_SelectedIndexChanged(object sender, EventArgs e)
        {
            SyncStateOfUI();
        }


        /// <summary>
        /// Writes the row's check state to the Show flag of the tagged text item in the working
        /// copy. Rows whose Tag is not a text item are ignored.
        /// </summary>
        private void listViewText_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SignatureAppearance.SignatureAppearanceTextItem item = e.Item.Tag as SignatureAppearance.SignatureAppearanceTextItem;
            if (item != null)
            {
                item.Show = e.Item.Checked;
                SyncStateOfUI();
            }
        }

        /// <summary>
        /// Also called directly from buttonOK_Click to apply a typed size. Text that float.Parse
        /// rejects leaves the font size unchanged, because the catch discards the exception. Unlike
        /// the Enter path, no range limit is applied here.
        /// </summary>
        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If we are refreshing, then ignore precise font size event because we are already
            // calculating that.
            if (!mySyncingToAppearance)
            {
                try
                {
                    signaturePreview.Appearance.FontSize = float.Parse(comboBoxFontSize.Text);
                    SyncStateOfUI();
                }
                catch
                {
                }
            }
        }

        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Which keystrokes are accepted is decided by the shared number-entry helper, not by
            // this dialog.
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(comboBoxFontSize.Text, e);
        }

        /// <summary>
        /// Enter applies a typed size with limits. For example, "0.5" is below 1 and becomes 8,
        /// "200" becomes 144, and "12" is kept. Text that does not parse does nothing.
        /// </summary>
        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        float fontSize;
                        if (!float.TryParse(comboBoxFontSize.Text, out fontSize))
                            break;
                        if (fontSize < 1.0f) fontSize = 8.0f;
                        if (fontSize > 144.0f) fontSize = 144.0f;
                        signaturePreview.Appearance.FontSize = fontSize;
                        SyncStateOfUI();
                    }
                    break;
            }
        }

        /// <summary>
        /// Turning automatic sizing on folds top and bottom alignments into the middle row; for
        /// example, TopRight becomes Right and BottomCenter becomes Center. Turning it off keeps
        /// whatever alignment is current.
        /// </summary>
        private void checkBoxFontSizeAuto_CheckedChanged(object sender, EventArgs e)
        {
            signaturePreview.Appearance.AutoSize = checkBoxFontSizeAuto.Checked;

            // The various automatic sizes don't support all the alignment options.
            if (checkBoxFontSizeAuto.Checked)
            {
                if (signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.TopLeft || signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.BottomLeft)
                {
                    signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.Left;
                }
                if (signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.TopCenter || signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.BottomCenter)
                {
                    signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.Center;
                }
                if (signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.TopRight || signaturePreview.Appearance.Alignment == SignatureAppearance.SignatureTextAlignmentEnu.BottomRight)
                {
                    signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.Right;
                }
            }

            SyncStateOfUI();
        }

        private void checkBoxShowLabels_CheckedChanged(object sender, EventArgs e)
        {
            // Stored directly on the working copy; the preview picks it up through SyncStateOfUI.
            signaturePreview.Appearance.Labels = checkBoxShowLabels.Checked;
            SyncStateOfUI();
        }

        private void checkBoxShowLogo_CheckedChanged(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Logo = checkBoxShowLogo.Checked;
            SyncStateOfUI();
        }

        /// <summary>
        /// Each of the nine alignment buttons stores its own alignment on the working copy, and
        /// SyncStateOfUI then moves the black highlight to it.
        /// </summary>
        private void buttonAlignmentTopLeft_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.TopLeft;
            SyncStateOfUI();
        }

        private void buttonAlignmentTopCenter_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.TopCenter;
            SyncStateOfUI();
        }

        private void buttonAlignmentTopRight_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.TopRight;
            SyncStateOfUI();
        }

        private void buttonAlignmentLeft_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.Left;
            SyncStateOfUI();
        }

        private void buttonAlignmentCenter_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.Center;
            SyncStateOfUI();
        }

        private void buttonAlignmentRight_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.Right;
            SyncStateOfUI();
        }

        private void buttonAlignmentBottomLeft_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.BottomLeft;
            SyncStateOfUI();
        }

        private void buttonAlignmentBottomCenter_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.BottomCenter;
            SyncStateOfUI();
        }

        private void buttonAlignmentBottomRight_Click(object sender, EventArgs e)
        {
            signaturePreview.Appearance.Alignment = SignatureAppearance.SignatureTextAlignmentEnu.BottomRight;
            SyncStateOfUI();
        }

        #region Final Setup

        /// <summary>
        /// Validates and commits. Setting DialogResult to None keeps the dialog open, which is how
        /// every rejected case below stops the close.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // When the font box still has focus, this press only applies the typed size and keeps
            // the dialog open, so a second OK press is needed to commit.
            if (this.ActiveControl == comboBoxFontSize)
            {
                this.DialogResult = DialogResult.None;
                // The handler ignores its arguments, so passing null event data is harmless here.
                comboBoxFontSize_SelectedIndexChanged(this.ActiveControl, null);
            }
            else
            {
                // An empty title is rejected with an error message, and the dialog stays open.
                if (string.IsNullOrEmpty(textBoxTitle.Text))
                {
                    Redline.Core.DoErrorMessage(Resources.ErrStrTitleIsRequired);
                    this.DialogResult = DialogResult.None;
                    return;
                }

                // Ensure that the appearance has a unique name.
                foreach (SignatureAppearance appearance in myDigitalID.Appearances)
                {
                    // The reference check skips the appearance being edited, so keeping its own
                    // title is allowed. The text comparison is exact and case-sensitive: "Work"
                    // clashes with another "Work", but "work" does not.
                    if (!object.ReferenceEquals(appearance, myAppearance) && textBoxTitle.Text == appearance.Title)
                    {
                        Redline.Core.DoErrorMessage(Resources.ErrStrTitleMustBeUnique);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }

                // The title and file boxes have no change handlers, so their typed text reaches
                // the working copy only here.
                signaturePreview.Appearance.Title = textBoxTitle.Text;
                // A path typed into the box rather than chosen through Browse is applied at this
                // point, which means the preview did not show it beforehand.
                signaturePreview.Appearance.GraphicFile = textBoxGraphicFile.Text;

                // Copy appearance values to passed in object.
                myAppearance.Populate(signaturePreview.Appearance);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only during an explicit dispose, then
            // lets the base dialog release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSignatureAppearance));
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.groupBoxGraphic = new System.Windows.Forms.GroupBox();
            this.buttonGraphicFileBrowse = new System.Windows.Forms.Button();
            this.textBoxGraphicFile = new System.Windows.Forms.TextBox();
            this.panelGraphicPosition = new System.Windows.Forms.Panel();
            this.radioButtonGraphicBackground = new System.Windows.Forms.RadioButton();
            this.radioButtonGraphicRight = new System.Windows.Forms.RadioButton();
            this.radioButtonGraphicLeft = new System.Windows.Forms.RadioButton();
            this.labelFile = new System.Windows.Forms.Label();
            this.radioButtonGraphicFile = new System.Windows.Forms.RadioButton();
            this.radioButtonGraphicName = new System.Windows.Forms.RadioButton();
            this.radioButtonGraphicNone = new System.Windows.Forms.RadioButton();
            this.checkBoxShowLogo = new System.Windows.Forms.CheckBox();
            this.groupBoxText = new System.Windows.Forms.GroupBox();
            this.checkBoxShowLabels = new System.Windows.Forms.CheckBox();
            this.listViewText = new System.Windows.Forms.ListView();
            this.columnHeaderItem = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.buttonAlignmentBottomRight = new System.Windows.Forms.Button();
            this.buttonAlignmentBottomCenter = new System.Windows.Forms.Button();
            this.buttonAlignmentBottomLeft = new System.Windows.Forms.Button();
            this.buttonAlignmentRight = new System.Windows.Forms.Button();
            this.buttonAlignmentCenter = new System.Windows.Forms.Button();
            this.buttonAlignmentLeft = new System.Windows.Forms.Button();
            this.buttonAlignmentTopRight = new System.Windows.Forms.Button();
            this.buttonAlignmentTopCenter = new System.Windows.Forms.Button();
            this.buttonAlignmentTopLeft = new System.Windows.Forms.Button();
            this.labelAlignment = new System.Windows.Forms.Label();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.checkBoxFontSizeAuto = new System.Windows.Forms.CheckBox();
            this.labelFontSize = new System.Windows.Forms.Label();
            this.buttonTextDown = new System.Windows.Forms.Button();
            this.buttonTextUp = new System.Windows.Forms.Button();
            this.groupBoxPreview = new System.Windows.Forms.GroupBox();
            this.signaturePreview = new SignaturePreview();
            this.groupBoxGraphic.SuspendLayout();
            this.panelGraphicPosition.SuspendLayout();
            this.groupBoxText.SuspendLayout();
            this.groupBoxPreview.SuspendLayout();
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
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            // 
            // groupBoxGraphic
            // 
            resources.ApplyResources(this.groupBoxGraphic, "groupBoxGraphic");
            this.groupBoxGraphic.Controls.Add(this.buttonGraphicFileBrowse);
            this.groupBoxGraphic.Controls.Add(this.textBoxGraphicFile);
            this.groupBoxGraphic.Controls.Add(this.panelGraphicPosition);
            this.groupBoxGraphic.Controls.Add(this.labelFile);
            this.groupBoxGraphic.Controls.Add(this.radioButtonGraphicFile);
            this.groupBoxGraphic.Controls.Add(this.radioButtonGraphicName);
            this.groupBoxGraphic.Controls.Add(this.radioButtonGraphicNone);
            this.groupBoxGraphic.Name = "groupBoxGraphic";
            this.groupBoxGraphic.TabStop = false;
            // 
            // buttonGraphicFileBrowse
            // 
            resources.ApplyResources(this.buttonGraphicFileBrowse, "buttonGraphicFileBrowse");
            this.buttonGraphicFileBrowse.Name = "buttonGraphicFileBrowse";
            this.buttonGraphicFileBrowse.UseVisualStyleBackColor = true;
            this.buttonGraphicFileBrowse.Click += new System.EventHandler(this.buttonGraphicFileBrowse_Click);
            // 
            // textBoxGraphicFile
            // 
            resources.ApplyResources(this.textBoxGraphicFile, "textBoxGraphicFile");
            this.textBoxGraphicFile.Name = "textBoxGraphicFile";
            // 
            // panelGraphicPosition
            // 
            this.panelGraphicPosition.Controls.Add(this.radioButtonGraphicBackground);
            this.panelGraphicPosition.Controls.Add(this.radioButtonGraphicRight);
            this.panelGraphicPosition.Controls.Add(this.radioButtonGraphicLeft);
            resources.ApplyResources(this.panelGraphicPosition, "panelGraphicPosition");
            this.panelGraphicPosition.Name = "panelGraphicPosition";
            // 
            // radioButtonGraphicBackground
            // 
            resources.ApplyResources(this.radioButtonGraphicBackground, "radioButtonGraphicBackground");
            this.radioButtonGraphicBackground.Name = "radioButtonGraphicBackground";
            this.radioButtonGraphicBackground.TabStop = true;
            this.radioButtonGraphicBackground.UseVisualStyleBackColor = true;
            this.radioButtonGraphicBackground.CheckedChanged += new System.EventHandler(this.radioButtonGraphicBackground_CheckedChanged);
            // 
            // radioButtonGraphicRight
            // 
            resources.ApplyResources(this.radioButtonGraphicRight, "radioButtonGraphicRight");
            this.radioButtonGraphicRight.Name = "radioButtonGraphicRight";
            this.radioButtonGraphicRight.TabStop = true;
            this.radioButtonGraphicRight.UseVisualStyleBackColor = true;
            this.radioButtonGraphicRight.CheckedChanged += new System.EventHandler(this.radioButtonGraphicRight_CheckedChanged);
            // 
            // radioButtonGraphicLeft
            // 
            resources.ApplyResources(this.radioButtonGraphicLeft, "radioButtonGraphicLeft");
            this.radioButtonGraphicLeft.Name = "radioButtonGraphicLeft";
            this.radioButtonGraphicLeft.TabStop = true;
            this.radioButtonGraphicLeft.UseVisualStyleBackColor = true;
            this.radioButtonGraphicLeft.CheckedChanged += new System.EventHandler(this.radioButtonGraphicLeft_CheckedChanged);
            // 
            // labelFile
            // 
            resources.ApplyResources(this.labelFile, "labelGraphicPosition");
            this.labelFile.Name = "labelGraphicPosition";
            // 
            // radioButtonGraphicFile
            // 
            resources.ApplyResources(this.radioButtonGraphicFile, "radioButtonGraphicFile");
            this.radioButtonGraphicFile.Name = "radioButtonGraphicFile";
            this.radioButtonGraphicFile.TabStop = true;
            this.radioButtonGraphicFile.UseVisualStyleBackColor = true;
            this.radioButtonGraphicFile.CheckedChanged += new System.EventHandler(this.radioButtonGraphicFile_CheckedChanged);
            // 
            // radioButtonGraphicName
            // 
            resources.ApplyResources(this.radioButtonGraphicName, "radioButtonGraphicName");
            this.radioButtonGraphicName.Name = "radioButtonGraphicName";
            this.radioButtonGraphicName.TabStop = true;
            this.radioButtonGraphicName.UseVisualStyleBackColor = true;
            this.radioButtonGraphicName.CheckedChanged += new System.EventHandler(this.radioButtonGraphicName_CheckedChanged);
            // 
            // radioButtonGraphicNone
            // 
            resources.ApplyResources(this.radioButtonGraphicNone, "radioButtonGraphicNone");
            this.radioButtonGraphicNone.Name = "radioButtonGraphicNone";
            this.radioButtonGraphicNone.TabStop = true;
            this.radioButtonGraphicNone.UseVisualStyleBackColor = true;
            this.radioButtonGraphicNone.CheckedChanged += new System.EventHandler(this.radioButtonGraphicNone_CheckedChanged);
            // 
            // checkBoxShowLogo
            // 
            resources.ApplyResources(this.checkBoxShowLogo, "checkBoxShowLogo");
            this.checkBoxShowLogo.Name = "checkBoxShowLogo";
            this.checkBoxShowLogo.UseVisualStyleBackColor = true;
            this.checkBoxShowLogo.CheckedChanged += new System.EventHandler(this.checkBoxShowLogo_CheckedChanged);
            // 
            // groupBoxText
            // 
            resources.ApplyResources(this.groupBoxText, "groupBoxText");
            this.groupBoxText.Controls.Add(this.checkBoxShowLogo);
            this.groupBoxText.Controls.Add(this.checkBoxShowLabels);
            this.groupBoxText.Controls.Add(this.listViewText);
            this.groupBoxText.Controls.Add(this.buttonAlignmentBottomRight);
            this.groupBoxText.Controls.Add(this.buttonAlignmentBottomCenter);
            this.groupBoxText.Controls.Add(this.buttonAlignmentBottomLeft);
            this.groupBoxText.Controls.Add(this.buttonAlignmentRight);
            this.groupBoxText.Controls.Add(this.buttonAlignmentCenter);
            this.groupBoxText.Controls.Add(this.buttonAlignmentLeft);
            this.groupBoxText.Controls.Add(this.buttonAlignmentTopRight);
            this.groupBoxText.Controls.Add(this.buttonAlignmentTopCenter);
            this.groupBoxText.Controls.Add(this.buttonAlignmentTopLeft);
            this.groupBoxText.Controls.Add(this.labelAlignment);
            this.groupBoxText.Controls.Add(this.comboBoxFontSize);
            this.groupBoxText.Controls.Add(this.checkBoxFontSizeAuto);
            this.groupBoxText.Controls.Add(this.labelFontSize);
            this.groupBoxText.Controls.Add(this.buttonTextDown);
            this.groupBoxText.Controls.Add(this.buttonTextUp);
            this.groupBoxText.Name = "groupBoxText";
            this.groupBoxText.TabStop = false;
            // 
            // checkBoxShowLabels
            // 
            resources.ApplyResources(this.checkBoxShowLabels, "checkBoxShowLabels");
            this.checkBoxShowLabels.Name = "checkBoxShowLabels";
            this.checkBoxShowLabels.UseVisualStyleBackColor = true;
            this.checkBoxShowLabels.CheckedChanged += new System.EventHandler(this.checkBoxShowLabels_CheckedChanged);
            // 
            // listViewText
            // 
            resources.ApplyResources(this.listViewText, "listViewText");
            this.listViewText.CheckBoxes = true;
            this.listViewText.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderItem});
            this.listViewText.FullRowSelect = true;
            this.listViewText.MultiSelect = false;
            this.listViewText.Name = "listViewText";
            this.listViewText.UseCompatibleStateImageBehavior = false;
            this.listViewText.View = System.Windows.Forms.View.List;
            this.listViewText.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewText_ItemChecked);
            this.listViewText.SelectedIndexChanged += new System.EventHandler(this.listViewText_SelectedIndexChanged);
            // 
            // columnHeaderItem
            // 
            resources.ApplyResources(this.columnHeaderItem, "columnHeaderItem");
            // 
            // buttonAlignmentBottomRight
            // 
            resources.ApplyResources(this.buttonAlignmentBottomRight, "buttonAlignmentBottomRight");
            this.buttonAlignmentBottomRight.Name = "buttonAlignmentBottomRight";
            this.buttonAlignmentBottomRight.UseVisualStyleBackColor = true;
            this.buttonAlignmentBottomRight.Click += new System.EventHandler(this.buttonAlignmentBottomRight_Click);
            // 
            // buttonAlignmentBottomCenter
            // 
            resources.ApplyResources(this.buttonAlignmentBottomCenter, "buttonAlignmentBottomCenter");
            this.buttonAlignmentBottomCenter.Name = "buttonAlignmentBottomCenter";
            this.buttonAlignmentBottomCenter.UseVisualStyleBackColor = true;
            this.buttonAlignmentBottomCenter.Click += new System.EventHandler(this.buttonAlignmentBottomCenter_Click);
            // 
            // buttonAlignmentBottomLeft
            // 
            resources.ApplyResources(this.buttonAlignmentBottomLeft, "buttonAlignmentBottomLeft");
            this.buttonAlignmentBottomLeft.Name = "buttonAlignmentBottomLeft";
            this.buttonAlignmentBottomLeft.UseVisualStyleBackColor = true;
            this.buttonAlignmentBottomLeft.Click += new System.EventHandler(this.buttonAlignmentBottomLeft_Click);
            // 
            // buttonAlignmentRight
            // 
            resources.ApplyResources(this.buttonAlignmentRight, "buttonAlignmentRight");
            this.buttonAlignmentRight.Name = "buttonAlignmentRight";
            this.buttonAlignmentRight.UseVisualStyleBackColor = true;
            this.buttonAlignmentRight.Click += new System.EventHandler(this.buttonAlignmentRight_Click);
            // 
            // buttonAlignmentCenter
            // 
            resources.ApplyResources(this.buttonAlignmentCenter, "buttonAlignmentCenter");
            this.buttonAlignmentCenter.Name = "buttonAlignmentCenter";
            this.buttonAlignmentCenter.UseVisualStyleBackColor = true;
            this.buttonAlignmentCenter.Click += new System.EventHandler(this.buttonAlignmentCenter_Click);
            // 
            // buttonAlignmentLeft
            // 
            resources.ApplyResources(this.buttonAlignmentLeft, "buttonAlignmentLeft");
            this.buttonAlignmentLeft.Name = "buttonAlignmentLeft";
            this.buttonAlignmentLeft.UseVisualStyleBackColor = true;
            this.buttonAlignmentLeft.Click += new System.EventHandler(this.buttonAlignmentLeft_Click);
            // 
            // buttonAlignmentTopRight
            // 
            resources.ApplyResources(this.buttonAlignmentTopRight, "buttonAlignmentTopRight");
            this.buttonAlignmentTopRight.Name = "buttonAlignmentTopRight";
            this.buttonAlignmentTopRight.UseVisualStyleBackColor = true;
            this.buttonAlignmentTopRight.Click += new System.EventHandler(this.buttonAlignmentTopRight_Click);
            // 
            // buttonAlignmentTopCenter
            // 
            resources.ApplyResources(this.buttonAlignmentTopCenter, "buttonAlignmentTopCenter");
            this.buttonAlignmentTopCenter.Name = "buttonAlignmentTopCenter";
            this.buttonAlignmentTopCenter.UseVisualStyleBackColor = true;
            this.buttonAlignmentTopCenter.Click += new System.EventHandler(this.buttonAlignmentTopCenter_Click);
            // 
            // buttonAlignmentTopLeft
            // 
            resources.ApplyResources(this.buttonAlignmentTopLeft, "buttonAlignmentTopLeft");
            this.buttonAlignmentTopLeft.Name = "buttonAlignmentTopLeft";
            this.buttonAlignmentTopLeft.UseVisualStyleBackColor = true;
            this.buttonAlignmentTopLeft.Click += new System.EventHandler(this.buttonAlignmentTopLeft_Click);
            // 
            // labelAlignment
            // 
            resources.ApplyResources(this.labelAlignment, "labelAlignment");
            this.labelAlignment.Name = "labelAlignment";
            // 
            // comboBoxFontSize
            // 
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
            this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxFontSize_KeyUp);
            // 
            // checkBoxFontSizeAuto
            // 
            resources.ApplyResources(this.checkBoxFontSizeAuto, "checkBoxFontSizeAuto");
            this.checkBoxFontSizeAuto.Name = "checkBoxFontSizeAuto";
            this.checkBoxFontSizeAuto.UseVisualStyleBackColor = true;
            this.checkBoxFontSizeAuto.CheckedChanged += new System.EventHandler(this.checkBoxFontSizeAuto_CheckedChanged);
            // 
            // labelFontSize
            // 
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            this.labelFontSize.Name = "labelFontSize";
            // 
            // buttonTextDown
            // 
            resources.ApplyResources(this.buttonTextDown, "buttonTextDown");
            this.buttonTextDown.Image = global::Mirilix.Properties.Resources.down;
            this.buttonTextDown.Name = "buttonTextDown";
            this.buttonTextDown.UseVisualStyleBackColor = true;
            this.buttonTextDown.Click += new System.EventHandler(this.buttonTextDown_Click);
            // 
            // buttonTextUp
            // 
            resources.ApplyResources(this.buttonTextUp, "buttonTextUp");
            this.buttonTextUp.Image = global::Mirilix.Properties.Resources.up;
            this.buttonTextUp.Name = "buttonTextUp";
            this.buttonTextUp.UseVisualStyleBackColor = true;
            this.buttonTextUp.Click += new System.EventHandler(this.buttonTextUp_Click);
            // 
            // groupBoxPreview
            // 
            resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
            this.groupBoxPreview.Controls.Add(this.signaturePreview);
            this.groupBoxPreview.Name = "groupBoxPreview";
            this.groupBoxPreview.TabStop = false;
            // 
            // signaturePreview
            // 
            this.signaturePreview.Appearance = null;
            this.signaturePreview.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.signaturePreview, "signaturePreview");
            this.signaturePreview.Name = "signaturePreview";
            // 
            // DialogSignatureAppearance
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.groupBoxText);
            this.Controls.Add(this.groupBoxPreview);
            this.Controls.Add(this.groupBoxGraphic);
            this.Controls.Add(this.labelTitle);
            this.Name = "DialogSignatureAppearance";
            this.Load += new System.EventHandler(this.DialogSignatureAppearance_Load);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.groupBoxGraphic, 0);
            this.Controls.SetChildIndex(this.groupBoxPreview, 0);
            this.Controls.SetChildIndex(this.groupBoxText, 0);
            this.Controls.SetChildIndex(this.textBoxTitle, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxGraphic.ResumeLayout(false);
            this.groupBoxGraphic.PerformLayout();
            this.panelGraphicPosition.ResumeLayout(false);
            this.panelGraphicPosition.PerformLayout();
            this.groupBoxText.ResumeLayout(false);
            this.groupBoxText.PerformLayout();
            this.groupBoxPreview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
