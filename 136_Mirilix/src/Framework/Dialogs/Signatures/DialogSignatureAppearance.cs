/*
 * Lets the user edit one signature appearance of a digital ID in a modal dialog with a live
 * preview. SetIDAndAppearance stores the caller's appearance and hands a clone of it to the
 * preview control. LoadAppearance copies that clone into the controls. Each control handler writes
 * its change into the clone and then calls UpdateState, which recomputes enabled states and
 * alignment highlights and restarts the preview render. The caller's object is changed only when
 * OK passes the title checks, by populating it from the clone; no other path in this class writes
 * to it.
 */
namespace Mirilix.Framework.Dialogs.Signatures
{
    using DradeZa.Forms.Signature;
    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Derives from the framework Dialog, which supplies the buttonOK and buttonCancel controls
    /// that InitializeComponent lays out.
    /// </summary>
    public class DialogSignatureAppearance : Mirilix.Framework.Dialogs.Dialog
    {
        /// <summary>
        /// Kept only for the title-uniqueness check in buttonOK_Click; it is null until
        /// SetIDAndAppearance runs.
        /// </summary>
        private Mirilix.Framework.Support.Security.DigitalIDManager.ADigitalID digitalID;
        /// <summary>
        /// The caller's object; it is modified only through Populate when OK succeeds.
        /// </summary>
        private DradeZa.Forms.Signature.SignatureAppearance originalAppearance;
        /// <summary>
        /// True only while LoadAppearance fills the controls; only the font-size selection handler
        /// checks it.
        /// </summary>
        private bool loading;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.GroupBox groupBoxGraphic;
        private System.Windows.Forms.Label labelGraphicPosition;
        private System.Windows.Forms.RadioButton radioButtonGraphicFile;
        private System.Windows.Forms.RadioButton radioButtonGraphicName;
        private System.Windows.Forms.RadioButton radioButtonGraphicNone;
        private System.Windows.Forms.GroupBox groupBoxText;
        private System.Windows.Forms.GroupBox groupBoxPreview;
        private System.Windows.Forms.Button buttonGraphicFileBrowse;
        private System.Windows.Forms.TextBox textBoxGraphicFile;
        private System.Windows.Forms.Panel panelGraphicPosition;
        private System.Windows.Forms.RadioButton radioButtonGraphicBackground;
        private System.Windows.Forms.RadioButton radioButtonGraphicRight;
        private System.Windows.Forms.RadioButton radioButtonGraphicLeft;
        private System.Windows.Forms.Button buttonAlignmentBottomRight;
        private System.Windows.Forms.Button buttonAlignmentBottomCenter;
        private System.Windows.Forms.Button buttonAlignmentBottomLeft;
        private System.Windows.Forms.Button buttonAlignmentRight;
        private System.Windows.Forms.Button buttonAlignmentCenter;
        private System.Windows.Forms.Button buttonAlignmentLeft;
        private System.Windows.Forms.Button buttonAlignmentTopRight;
        private System.Windows.Forms.Button buttonAlignmentTopCenter;
        private System.Windows.Forms.Button buttonAlignmentTopLeft;
        private System.Windows.Forms.Label labelAlignment;
        private System.Windows.Forms.ComboBox comboBoxFontSize;
        private System.Windows.Forms.CheckBox checkBoxFontSizeAuto;
        private System.Windows.Forms.Label labelFontSize;
        private System.Windows.Forms.Button buttonTextDown;
        private System.Windows.Forms.Button buttonTextUp;
        private System.Windows.Forms.ListView listViewText;
        private System.Windows.Forms.ColumnHeader columnHeaderItem;
        private System.Windows.Forms.CheckBox checkBoxShowLabels;
        private System.Windows.Forms.CheckBox checkBoxShowLogo;
        /// <summary>
        /// Owns the working clone; every edit in the dialog is made on signaturePreview.Appearance,
        /// not on the original.
        /// </summary>
        private Mirilix.Framework.Dialogs.Signatures.SignaturePreview signaturePreview;

        /// <summary>
        /// Fills the font-size drop-down from Constants.SUPPORTED_FONT_SIZES after designer setup,
        /// clearing first so any designer-supplied entries are replaced. The loading flag starts
        /// cleared, so the font-size handler is live until LoadAppearance raises it.
        /// </summary>
        public DialogSignatureAppearance()
        {
            this.InitializeComponent();
            this.loading = false;
            this.comboBoxFontSize.Items.Clear();
            this.comboBoxFontSize.Items.AddRange(Constants.SUPPORTED_FONT_SIZES);
        }

        /// <summary>
        /// The appearance given to SetIDAndAppearance; OK copies the edits into it.
        /// </summary>
        public DradeZa.Forms.Signature.SignatureAppearance Appearance
        {
            get { return this.originalAppearance; }
        }

        /// <summary>
        /// Must be called before the dialog is shown, because loading, preview and the OK check all
        /// depend on these two values. The preview receives a clone, so edits land on the copy and
        /// the caller's appearance stays as it was unless OK copies the result back.
        /// </summary>
        public void SetIDAndAppearance(Mirilix.Framework.Support.Security.DigitalIDManager.ADigitalID pDigitalID, DradeZa.Forms.Signature.SignatureAppearance pAppearance)
        {
            this.digitalID = pDigitalID;
            this.originalAppearance = pAppearance;
            this.signaturePreview.Appearance = this.originalAppearance.Clone();
            this.LoadAppearance();
        }

        /// <summary>
        /// Pushes the clone's values into the controls. The loading flag mutes only
        /// comboBoxFontSize_SelectedIndexChanged; the radio and check box handlers still fire as
        /// their Checked values change and write those values back into the clone, each ending in
        /// UpdateState. The finally block clears the flag even if a step throws, so later font-size
        /// edits are not ignored.
        /// </summary>
        private void LoadAppearance()
        {
            try
            {
                this.loading = true;
                this.textBoxTitle.Text = this.signaturePreview.Appearance.Title;
                this.radioButtonGraphicNone.Checked = this.signaturePreview.Appearance.Graphic == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.None;
                this.radioButtonGraphicName.Checked = this.signaturePreview.Appearance.Graphic == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.Name;
                this.radioButtonGraphicFile.Checked = this.signaturePreview.Appearance.Graphic == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.File;
                this.textBoxGraphicFile.Text = this.signaturePreview.Appearance.GraphicFile;
                this.radioButtonGraphicLeft.Checked = this.signaturePreview.Appearance.GraphicPosition == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Left;
                this.radioButtonGraphicRight.Checked = this.signaturePreview.Appearance.GraphicPosition == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Right;
                this.radioButtonGraphicBackground.Checked = this.signaturePreview.Appearance.GraphicPosition == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Background;
                this.checkBoxShowLogo.Checked = this.signaturePreview.Appearance.Logo;
                // Enumerating the appearance yields its text items; each row keeps its item in Tag
                // so the check and move handlers edit the clone's item directly. Rows are
                // appended, so the list is expected to start empty.
                foreach (DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem pTextItem in this.signaturePreview.Appearance)
                {
                    ListViewItem item = new ListViewItem(pTextItem.ToString());
                    item.Checked = pTextItem.Show;
                    item.Tag = pTextItem;
                    this.listViewText.Items.Add(item);
                }
                this.checkBoxShowLabels.Checked = this.signaturePreview.Appearance.Labels;
                this.checkBoxFontSizeAuto.Checked = this.signaturePreview.Appearance.AutoSize;
                // Setting Text may select a matching list entry and raise SelectedIndexChanged,
                // which the loading flag keeps from parsing and writing back.
                this.comboBoxFontSize.Text = this.signaturePreview.Appearance.FontSize.ToString();
            }
            finally
            {
                this.loading = false;
            }
            // Runs after the flag is cleared, so enabled states and the preview reflect the loaded
            // values.
            this.UpdateState();
        }

        /// <summary>
        /// Single refresh point after every edit: derives each control's enabled state and the
        /// alignment highlight from the clone and the current control states, then restarts the
        /// preview.
        /// </summary>
        private void UpdateState()
        {
            bool flag;
            int selectedIndex;
            // The browse button and path box are usable only when the clone's graphic is File.
            this.buttonGraphicFileBrowse.Enabled = this.textBoxGraphicFile.Enabled = this.signaturePreview.Appearance.Graphic == DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.File;
            // Position choices are disabled only for the None radio; Name and File both allow a
            // position.
            this.radioButtonGraphicLeft.Enabled = this.radioButtonGraphicRight.Enabled = this.radioButtonGraphicBackground.Enabled = !this.radioButtonGraphicNone.Checked;
            // With 3 rows and row 2 selected, Up is enabled (2 > 0) and Down disabled (2 is not
            // below 3 - 1); with no selection both are off. MultiSelect is off, so
            // SelectedItems[0] is the only selection.
            flag = this.listViewText.SelectedItems.Count > 0;
            if (flag)
            {
                ListViewItem selectedItem = this.listViewText.SelectedItems[0];
                selectedIndex = this.listViewText.Items.IndexOf(selectedItem);
                this.buttonTextUp.Enabled = selectedIndex > 0;
                this.buttonTextDown.Enabled = selectedIndex < (this.listViewText.Items.Count - 1);
            }
            else
            {
                this.buttonTextUp.Enabled = false;
                this.buttonTextDown.Enabled = false;
            }
            // A typed or picked size applies only when auto size is off.
            this.comboBoxFontSize.Enabled = !this.checkBoxFontSizeAuto.Checked;
            // Only the button matching the clone's current Alignment is painted black; the others
            // get the normal control color.
            this.buttonAlignmentTopLeft.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopLeft) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentTopCenter.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopCenter) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentTopRight.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopRight) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentLeft.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Left) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentCenter.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Center) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentRight.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Right) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentBottomLeft.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomLeft) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentBottomCenter.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomCenter) ? Color.Black : SystemColors.Control;
            this.buttonAlignmentBottomRight.BackColor = (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomRight) ? Color.Black : SystemColors.Control;
            // With auto size on, the top and bottom rows are disabled while Left, Center and Right
            // stay enabled, matching the middle-row values that
            // checkBoxFontSizeAuto_CheckedChanged collapses to.
            this.buttonAlignmentTopLeft.Enabled = !this.signaturePreview.Appearance.AutoSize;
            this.buttonAlignmentTopCenter.Enabled = !this.signaturePreview.Appearance.AutoSize;
            this.buttonAlignmentTopRight.Enabled = !this.signaturePreview.Appearance.AutoSize;
            this.buttonAlignmentBottomLeft.Enabled = !this.signaturePreview.Appearance.AutoSize;
            this.buttonAlignmentBottomCenter.Enabled = !this.signaturePreview.Appearance.AutoSize;
            this.buttonAlignmentBottomRight.Enabled = !this.signaturePreview.Appearance.AutoSize;
            // Every handler reaches this call through UpdateState, so the preview refreshes after
            // each change.
            this.signaturePreview.StartRefreshPreview();
        }

        private void DialogSignatureAppearance_Load(object sender, EventArgs e)
        {
            // Passes the list and the up/down buttons to FormsUtil.LayoutVerticalButtons once the
            // form loads and designer layout has been applied.
            FormsUtil.LayoutVerticalButtons(this.listViewText, new Button[] { this.buttonTextUp, this.buttonTextDown });
        }

        /// <summary>
        /// All three graphic radios share UpdateGraphic, which reads the whole group rather than
        /// the sender, so both checking and unchecking events leave the clone matching the group.
        /// </summary>
        private void radioButtonGraphicNone_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGraphic();
        }

        private void radioButtonGraphicName_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGraphic();
        }

        private void radioButtonGraphicFile_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGraphic();
        }

        /// <summary>
        /// Maps the radio group to a graphic value: None is tried first, then Name, and anything
        /// else falls to File, including the case where no radio is checked.
        /// </summary>
        private void UpdateGraphic()
        {
            DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu pValue = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.None;
            if (this.radioButtonGraphicNone.Checked)
            {
                pValue = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.None;
            }
            else if (this.radioButtonGraphicName.Checked)
            {
                pValue = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.Name;
            }
            else
            {
                pValue = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicEnu.File;
            }
            this.signaturePreview.Appearance.Graphic = pValue;
            this.UpdateState();
        }

        /// <summary>
        /// Picks a graphic file through the document-management open dialog. OK with at least one
        /// document takes the first document's local file name. Retry falls back to a standard file
        /// dialog filtered by StrFilterSignatureGraphics. Any other result, or OK with a null or
        /// empty list, changes nothing.
        /// </summary>
        private void buttonGraphicFileBrowse_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<Mirilix.Framework.DMS.ADMSDocument> pDocument = null;
            DialogResult result = Redline.Core.DMSManager.OpenFilesDialog(null, true, false, false, false, Mirilix.Framework.DMS.DMSFileFilterType.All, out pDocument, "");
            switch (result)
            {
                case DialogResult.OK:
                    {
                        if ((pDocument != null) && (pDocument.Count > 0))
                        {
                            this.textBoxGraphicFile.Text = pDocument[0].LocalFileName;
                            // The clone is updated now so the preview shows the file; OK later
                            // copies the text box value into the clone again.
                            this.signaturePreview.Appearance.GraphicFile = this.textBoxGraphicFile.Text;
                            this.UpdateState();
                        }
                        break;
                    }
                case DialogResult.Retry:
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        dialog.Filter = Mirilix.Properties.Resources.StrFilterSignatureGraphics;
                        dialog.RestoreDirectory = true;
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            this.textBoxGraphicFile.Text = dialog.FileName;
                            this.signaturePreview.Appearance.GraphicFile = this.textBoxGraphicFile.Text;
                            this.UpdateState();
                        }
                        // The dialog is disposed after either outcome of ShowDialog.
                        dialog.Dispose();
                        break;
                    }
            }
        }

        /// <summary>
        /// The three position radios share UpdateGraphicPosition, which reads the whole group.
        /// </summary>
        private void radioButtonGraphicLeft_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGraphicPosition();
        }

        private void radioButtonGraphicRight_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGraphicPosition();
        }

        private void radioButtonGraphicBackground_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateGraphicPosition();
        }

        /// <summary>
        /// Left is tried first, then Right, and anything else falls to Background, including the
        /// case where no position radio is checked.
        /// </summary>
        private void UpdateGraphicPosition()
        {
            DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu pPosition = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Left;
            if (this.radioButtonGraphicLeft.Checked)
            {
                pPosition = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Left;
            }
            else if (this.radioButtonGraphicRight.Checked)
            {
                pPosition = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Right;
            }
            else
            {
                pPosition = DradeZa.Forms.Signature.SignatureAppearance.SignatureGraphicPositionEnu.Background;
            }
            this.signaturePreview.Appearance.GraphicPosition = pPosition;
            this.UpdateState();
        }

        /// <summary>
        /// MoveUp reorders the item inside the clone and reports whether it moved; only then is the
        /// row moved, keeping the list in the model's order. For example, a row at index 2 is
        /// removed and reinserted at index 1.
        /// </summary>
        private void buttonTextUp_Click(object sender, EventArgs e)
        {
            if (this.listViewText.SelectedItems.Count > 0)
            {
                ListViewItem pItem = this.listViewText.SelectedItems[0];
                DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem tag = pItem.Tag as DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem;
                if (tag.MoveUp())
                {
                    int pIndex = this.listViewText.Items.IndexOf(pItem);
                    this.listViewText.Items.RemoveAt(pIndex);
                    this.listViewText.Items.Insert(pIndex - 1, pItem);
                    // The row is reselected and the list focused after the reinsert, then
                    // UpdateState recomputes which move buttons apply at the new index.
                    pItem.Selected = true;
                    this.listViewText.Focus();
                    this.UpdateState();
                }
            }
        }

        /// <summary>
        /// Mirror of buttonTextUp_Click using MoveDown; for example, a row at index 1 is removed
        /// and reinserted at index 2.
        /// </summary>
        private void buttonTextDown_Click(object sender, EventArgs e)
        {
            if (this.listViewText.SelectedItems.Count > 0)
            {
                ListViewItem pItem = this.listViewText.SelectedItems[0];
                DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem tag = pItem.Tag as DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem;
                if (tag.MoveDown())
                {
                    int pIndex = this.listViewText.Items.IndexOf(pItem);
                    this.listViewText.Items.RemoveAt(pIndex);
                    this.listViewText.Items.Insert(pIndex + 1, pItem);
                    pItem.Selected = true;
                    this.listViewText.Focus();
                    this.UpdateState();
                }
            }
        }

        /// <summary>
        /// Selection changes affect only the up/down enabled states and trigger a preview refresh.
        /// </summary>
        private void listViewText_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateState();
        }

        /// <summary>
        /// Copies the row's check state into the item's Show flag; rows whose Tag holds no text
        /// item are ignored.
        /// </summary>
        private void listViewText_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem tag = e.Item.Tag as DradeZa.Forms.Signature.SignatureAppearance.SignatureAppearanceTextItem;
            if (tag != null)
            {
                tag.Show = e.Item.Checked;
                this.UpdateState();
            }
        }

        /// <summary>
        /// Commits the combo text as the font size when an entry is picked; buttonOK_Click also
        /// calls it for typed values. It does nothing while loading. float.Parse uses the current
        /// culture. Text that does not parse is swallowed by the empty catch, leaving the size
        /// unchanged, and no range clamping applies on this path.
        /// </summary>
        private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.loading)
            {
                try
                {
                    this.signaturePreview.Appearance.FontSize = float.Parse(this.comboBoxFontSize.Text);
                    this.UpdateState();
                }
                catch
                {
                }
            }
        }

        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Hands the current text and the key event to
            // Redline.Core.ProcessComboBoxNumberEntryKeyPress.
            Redline.Core.ProcessComboBoxNumberEntryKeyPress(this.comboBoxFontSize.Text, e);
        }

        /// <summary>
        /// Return commits a typed size with clamping: below 1 becomes 8, above 144 becomes 144, and
        /// others pass through. For example, 0.5 gives 8, 200 gives 144 and 12 stays 12. Unparsable
        /// text returns with no change, and the combo text is not rewritten to the clamped value.
        /// </summary>
        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                float fontSize;
                if (!float.TryParse(this.comboBoxFontSize.Text, out fontSize))
                {
                    return;
                }
                if (fontSize < 1f)
                {
                    fontSize = 8f;
                }
                if (fontSize > 144f)
                {
                    fontSize = 144f;
                }
                this.signaturePreview.Appearance.FontSize = fontSize;
                this.UpdateState();
            }
        }

        /// <summary>
        /// Turning auto size on moves a top or bottom alignment to the middle row of the same
        /// column; for example, TopCenter or BottomCenter becomes Center. The three checks cannot
        /// chain, because each result is a middle-row value. Turning auto size off keeps the
        /// current alignment.
        /// </summary>
        private void checkBoxFontSizeAuto_CheckedChanged(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.AutoSize = this.checkBoxFontSizeAuto.Checked;
            if (this.checkBoxFontSizeAuto.Checked)
            {
                if ((this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopLeft) || (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomLeft))
                {
                    this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Left;
                }
                if ((this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopCenter) || (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomCenter))
                {
                    this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Center;
                }
                if ((this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopRight) || (this.signaturePreview.Appearance.Alignment == DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomRight))
                {
                    this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Right;
                }
            }
            this.UpdateState();
        }

        /// <summary>
        /// Each of these check boxes writes its flag straight into the clone and refreshes.
        /// </summary>
        private void checkBoxShowLabels_CheckedChanged(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Labels = this.checkBoxShowLabels.Checked;
            this.UpdateState();
        }

        private void checkBoxShowLogo_CheckedChanged(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Logo = this.checkBoxShowLogo.Checked;
            this.UpdateState();
        }

        /// <summary>
        /// Each alignment button stores its value in the clone and relies on UpdateState to move
        /// the black highlight; the top and bottom buttons are disabled while auto size is on.
        /// </summary>
        private void buttonAlignmentTopLeft_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopLeft;
            this.UpdateState();
        }

        private void buttonAlignmentTopCenter_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopCenter;
            this.UpdateState();
        }

        private void buttonAlignmentTopRight_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.TopRight;
            this.UpdateState();
        }

        private void buttonAlignmentLeft_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Left;
            this.UpdateState();
        }

        private void buttonAlignmentCenter_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Center;
            this.UpdateState();
        }

        private void buttonAlignmentRight_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.Right;
            this.UpdateState();
        }

        private void buttonAlignmentBottomLeft_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomLeft;
            this.UpdateState();
        }

        private void buttonAlignmentBottomCenter_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomCenter;
            this.UpdateState();
        }

        private void buttonAlignmentBottomRight_Click(object sender, EventArgs e)
        {
            this.signaturePreview.Appearance.Alignment = DradeZa.Forms.Signature.SignatureAppearance.SignatureTextAlignmentEnu.BottomRight;
            this.UpdateState();
        }

        /// <summary>
        /// Validates before committing. If the font-size combo still has focus, its typed text is
        /// committed instead and the dialog stays open, so a second OK is needed. An empty title is
        /// rejected, but a whitespace-only title passes.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (object.ReferenceEquals(this.ActiveControl, this.comboBoxFontSize))
            {
                // Clearing DialogResult keeps the form from closing on this click.
                base.DialogResult = DialogResult.None;
                this.comboBoxFontSize_SelectedIndexChanged(this.ActiveControl, null);
            }
            else if (string.IsNullOrEmpty(this.textBoxTitle.Text))
            {
                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrTitleIsRequired);
                base.DialogResult = DialogResult.None;
            }
            else
            {
                // Titles must be unique among the ID's appearances, using case-sensitive string
                // equality. The appearance being edited is skipped by reference, so keeping its
                // own title is allowed.
                foreach (DradeZa.Forms.Signature.SignatureAppearance appearance in this.digitalID.Appearances)
                {
                    if (!object.ReferenceEquals(appearance, this.originalAppearance) && (this.textBoxTitle.Text == appearance.Title))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrTitleMustBeUnique);
                        base.DialogResult = DialogResult.None;
                        return;
                    }
                }
                // The title and graphic path are read from the text boxes here, because no handler
                // writes them while editing; Populate then copies the clone's full state into the
                // caller's appearance.
                this.signaturePreview.Appearance.Title = this.textBoxTitle.Text;
                this.signaturePreview.Appearance.GraphicFile = this.textBoxGraphicFile.Text;
                this.originalAppearance.Populate(this.signaturePreview.Appearance);
            }
        }

        /// <summary>
        /// Disposes the component container when one exists, then the base form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: ApplyResources supplies each control's layout and text from the form's
        /// resources, and every event handler is wired here. Of the inherited buttons, only OK gets
        /// a handler. The preview starts with no appearance until SetIDAndAppearance assigns the
        /// clone. The text list uses check boxes with single selection, which the handlers rely on
        /// when reading SelectedItems[0].
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(DialogSignatureAppearance));
            this.labelTitle = new Label();
            this.textBoxTitle = new TextBox();
            this.groupBoxGraphic = new GroupBox();
            this.buttonGraphicFileBrowse = new Button();
            this.textBoxGraphicFile = new TextBox();
            this.panelGraphicPosition = new Panel();
            this.radioButtonGraphicBackground = new RadioButton();
            this.radioButtonGraphicRight = new RadioButton();
            this.radioButtonGraphicLeft = new RadioButton();
            this.labelGraphicPosition = new Label();
            this.radioButtonGraphicFile = new RadioButton();
            this.radioButtonGraphicName = new RadioButton();
            this.radioButtonGraphicNone = new RadioButton();
            this.checkBoxShowLogo = new CheckBox();
            this.groupBoxText = new GroupBox();
            this.checkBoxShowLabels = new CheckBox();
            this.listViewText = new ListView();
            this.columnHeaderItem = new ColumnHeader();
            this.buttonAlignmentBottomRight = new Button();
            this.buttonAlignmentBottomCenter = new Button();
            this.buttonAlignmentBottomLeft = new Button();
            this.buttonAlignmentRight = new Button();
            this.buttonAlignmentCenter = new Button();
            this.buttonAlignmentLeft = new Button();
            this.buttonAlignmentTopRight = new Button();
            this.buttonAlignmentTopCenter = new Button();
            this.buttonAlignmentTopLeft = new Button();
            this.labelAlignment = new Label();
            this.comboBoxFontSize = new ComboBox();
            this.checkBoxFontSizeAuto = new CheckBox();
            this.labelFontSize = new Label();
            this.buttonTextDown = new Button();
            this.buttonTextUp = new Button();
            this.groupBoxPreview = new GroupBox();
            this.signaturePreview = new SignaturePreview();
            this.groupBoxGraphic.SuspendLayout();
            this.panelGraphicPosition.SuspendLayout();
            this.groupBoxText.SuspendLayout();
            this.groupBoxPreview.SuspendLayout();
            base.SuspendLayout();
            manager.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            manager.ApplyResources(this.buttonCancel, "buttonCancel");
            manager.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            manager.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            manager.ApplyResources(this.groupBoxGraphic, "groupBoxGraphic");
            this.groupBoxGraphic.Controls.Add(this.buttonGraphicFileBrowse);
            this.groupBoxGraphic.Controls.Add(this.textBoxGraphicFile);
            this.groupBoxGraphic.Controls.Add(this.panelGraphicPosition);
            this.groupBoxGraphic.Controls.Add(this.labelGraphicPosition);
            this.groupBoxGraphic.Controls.Add(this.radioButtonGraphicFile);
            this.groupBoxGraphic.Controls.Add(this.radioButtonGraphicName);
            this.groupBoxGraphic.Controls.Add(this.radioButtonGraphicNone);
            this.groupBoxGraphic.Name = "groupBoxGraphic";
            this.groupBoxGraphic.TabStop = false;
            manager.ApplyResources(this.buttonGraphicFileBrowse, "buttonGraphicFileBrowse");
            this.buttonGraphicFileBrowse.Name = "buttonGraphicFileBrowse";
            this.buttonGraphicFileBrowse.UseVisualStyleBackColor = true;
            this.buttonGraphicFileBrowse.Click += new System.EventHandler(this.buttonGraphicFileBrowse_Click);
            manager.ApplyResources(this.textBoxGraphicFile, "textBoxGraphicFile");
            this.textBoxGraphicFile.Name = "textBoxGraphicFile";
            this.panelGraphicPosition.Controls.Add(this.radioButtonGraphicBackground);
            this.panelGraphicPosition.Controls.Add(this.radioButtonGraphicRight);
            this.panelGraphicPosition.Controls.Add(this.radioButtonGraphicLeft);
            manager.ApplyResources(this.panelGraphicPosition, "panelGraphicPosition");
            this.panelGraphicPosition.Name = "panelGraphicPosition";
            manager.ApplyResources(this.radioButtonGraphicBackground, "radioButtonGraphicBackground");
            this.radioButtonGraphicBackground.Name = "radioButtonGraphicBackground";
            this.radioButtonGraphicBackground.TabStop = true;
            this.radioButtonGraphicBackground.UseVisualStyleBackColor = true;
            this.radioButtonGraphicBackground.CheckedChanged += new System.EventHandler(this.radioButtonGraphicBackground_CheckedChanged);
            manager.ApplyResources(this.radioButtonGraphicRight, "radioButtonGraphicRight");
            this.radioButtonGraphicRight.Name = "radioButtonGraphicRight";
            this.radioButtonGraphicRight.TabStop = true;
            this.radioButtonGraphicRight.UseVisualStyleBackColor = true;
            this.radioButtonGraphicRight.CheckedChanged += new System.EventHandler(this.radioButtonGraphicRight_CheckedChanged);
            manager.ApplyResources(this.radioButtonGraphicLeft, "radioButtonGraphicLeft");
            this.radioButtonGraphicLeft.Name = "radioButtonGraphicLeft";
            this.radioButtonGraphicLeft.TabStop = true;
            this.radioButtonGraphicLeft.UseVisualStyleBackColor = true;
            this.radioButtonGraphicLeft.CheckedChanged += new System.EventHandler(this.radioButtonGraphicLeft_CheckedChanged);
            manager.ApplyResources(this.labelGraphicPosition, "labelGraphicPosition");
            this.labelGraphicPosition.Name = "labelGraphicPosition";
            manager.ApplyResources(this.radioButtonGraphicFile, "radioButtonGraphicFile");
            this.radioButtonGraphicFile.Name = "radioButtonGraphicFile";
            this.radioButtonGraphicFile.TabStop = true;
            this.radioButtonGraphicFile.UseVisualStyleBackColor = true;
            this.radioButtonGraphicFile.CheckedChanged += new System.EventHandler(this.radioButtonGraphicFile_CheckedChanged);
            manager.ApplyResources(this.radioButtonGraphicName, "radioButtonGraphicName");
            this.radioButtonGraphicName.Name = "radioButtonGraphicName";
            this.radioButtonGraphicName.TabStop = true;
            this.radioButtonGraphicName.UseVisualStyleBackColor = true;
            this.radioButtonGraphicName.CheckedChanged += new System.EventHandler(this.radioButtonGraphicName_CheckedChanged);
            manager.ApplyResources(this.radioButtonGraphicNone, "radioButtonGraphicNone");
            this.radioButtonGraphicNone.Name = "radioButtonGraphicNone";
            this.radioButtonGraphicNone.TabStop = true;
            this.radioButtonGraphicNone.UseVisualStyleBackColor = true;
            this.radioButtonGraphicNone.CheckedChanged += new System.EventHandler(this.radioButtonGraphicNone_CheckedChanged);
            manager.ApplyResources(this.checkBoxShowLogo, "checkBoxShowLogo");
            this.checkBoxShowLogo.Name = "checkBoxShowLogo";
            this.checkBoxShowLogo.UseVisualStyleBackColor = true;
            this.checkBoxShowLogo.CheckedChanged += new System.EventHandler(this.checkBoxShowLogo_CheckedChanged);
            manager.ApplyResources(this.groupBoxText, "groupBoxText");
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
            manager.ApplyResources(this.checkBoxShowLabels, "checkBoxShowLabels");
            this.checkBoxShowLabels.Name = "checkBoxShowLabels";
            this.checkBoxShowLabels.UseVisualStyleBackColor = true;
            this.checkBoxShowLabels.CheckedChanged += new System.EventHandler(this.checkBoxShowLabels_CheckedChanged);
            manager.ApplyResources(this.listViewText, "listViewText");
            this.listViewText.CheckBoxes = true;
            this.listViewText.Columns.AddRange(new ColumnHeader[] { this.columnHeaderItem });
            this.listViewText.FullRowSelect = true;
            this.listViewText.MultiSelect = false;
            this.listViewText.Name = "listViewText";
            this.listViewText.UseCompatibleStateImageBehavior = false;
            this.listViewText.View = View.List;
            this.listViewText.ItemChecked += new ItemCheckedEventHandler(this.listViewText_ItemChecked);
            this.listViewText.SelectedIndexChanged += new System.EventHandler(this.listViewText_SelectedIndexChanged);
            manager.ApplyResources(this.columnHeaderItem, "columnHeaderItem");
            manager.ApplyResources(this.buttonAlignmentBottomRight, "buttonAlignmentBottomRight");
            this.buttonAlignmentBottomRight.Name = "buttonAlignmentBottomRight";
            this.buttonAlignmentBottomRight.UseVisualStyleBackColor = true;
            this.buttonAlignmentBottomRight.Click += new System.EventHandler(this.buttonAlignmentBottomRight_Click);
            manager.ApplyResources(this.buttonAlignmentBottomCenter, "buttonAlignmentBottomCenter");
            this.buttonAlignmentBottomCenter.Name = "buttonAlignmentBottomCenter";
            this.buttonAlignmentBottomCenter.UseVisualStyleBackColor = true;
            this.buttonAlignmentBottomCenter.Click += new System.EventHandler(this.buttonAlignmentBottomCenter_Click);
            manager.ApplyResources(this.buttonAlignmentBottomLeft, "buttonAlignmentBottomLeft");
            this.buttonAlignmentBottomLeft.Name = "buttonAlignmentBottomLeft";
            this.buttonAlignmentBottomLeft.UseVisualStyleBackColor = true;
            this.buttonAlignmentBottomLeft.Click += new System.EventHandler(this.buttonAlignmentBottomLeft_Click);
            manager.ApplyResources(this.buttonAlignmentRight, "buttonAlignmentRight");
            this.buttonAlignmentRight.Name = "buttonAlignmentRight";
            this.buttonAlignmentRight.UseVisualStyleBackColor = true;
            this.buttonAlignmentRight.Click += new System.EventHandler(this.buttonAlignmentRight_Click);
            manager.ApplyResources(this.buttonAlignmentCenter, "buttonAlignmentCenter");
            this.buttonAlignmentCenter.Name = "buttonAlignmentCenter";
            this.buttonAlignmentCenter.UseVisualStyleBackColor = true;
            this.buttonAlignmentCenter.Click += new System.EventHandler(this.buttonAlignmentCenter_Click);
            manager.ApplyResources(this.buttonAlignmentLeft, "buttonAlignmentLeft");
            this.buttonAlignmentLeft.Name = "buttonAlignmentLeft";
            this.buttonAlignmentLeft.UseVisualStyleBackColor = true;
            this.buttonAlignmentLeft.Click += new System.EventHandler(this.buttonAlignmentLeft_Click);
            manager.ApplyResources(this.buttonAlignmentTopRight, "buttonAlignmentTopRight");
            this.buttonAlignmentTopRight.Name = "buttonAlignmentTopRight";
            this.buttonAlignmentTopRight.UseVisualStyleBackColor = true;
            this.buttonAlignmentTopRight.Click += new System.EventHandler(this.buttonAlignmentTopRight_Click);
            manager.ApplyResources(this.buttonAlignmentTopCenter, "buttonAlignmentTopCenter");
            this.buttonAlignmentTopCenter.Name = "buttonAlignmentTopCenter";
            this.buttonAlignmentTopCenter.UseVisualStyleBackColor = true;
            this.buttonAlignmentTopCenter.Click += new System.EventHandler(this.buttonAlignmentTopCenter_Click);
            manager.ApplyResources(this.buttonAlignmentTopLeft, "buttonAlignmentTopLeft");
            this.buttonAlignmentTopLeft.Name = "buttonAlignmentTopLeft";
            this.buttonAlignmentTopLeft.UseVisualStyleBackColor = true;
            this.buttonAlignmentTopLeft.Click += new System.EventHandler(this.buttonAlignmentTopLeft_Click);
            manager.ApplyResources(this.labelAlignment, "labelAlignment");
            this.labelAlignment.Name = "labelAlignment";
            manager.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
            this.comboBoxFontSize.KeyPress += new KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new KeyEventHandler(this.comboBoxFontSize_KeyUp);
            manager.ApplyResources(this.checkBoxFontSizeAuto, "checkBoxFontSizeAuto");
            this.checkBoxFontSizeAuto.Name = "checkBoxFontSizeAuto";
            this.checkBoxFontSizeAuto.UseVisualStyleBackColor = true;
            this.checkBoxFontSizeAuto.CheckedChanged += new System.EventHandler(this.checkBoxFontSizeAuto_CheckedChanged);
            manager.ApplyResources(this.labelFontSize, "labelFontSize");
            this.labelFontSize.Name = "labelFontSize";
            manager.ApplyResources(this.buttonTextDown, "buttonTextDown");
            this.buttonTextDown.Image = Mirilix.Properties.Resources.down;
            this.buttonTextDown.Name = "buttonTextDown";
            this.buttonTextDown.UseVisualStyleBackColor = true;
            this.buttonTextDown.Click += new System.EventHandler(this.buttonTextDown_Click);
            manager.ApplyResources(this.buttonTextUp, "buttonTextUp");
            this.buttonTextUp.Image = Mirilix.Properties.Resources.up;
            this.buttonTextUp.Name = "buttonTextUp";
            this.buttonTextUp.UseVisualStyleBackColor = true;
            this.buttonTextUp.Click += new System.EventHandler(this.buttonTextUp_Click);
            manager.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
            this.groupBoxPreview.Controls.Add(this.signaturePreview);
            this.groupBoxPreview.Name = "groupBoxPreview";
            this.groupBoxPreview.TabStop = false;
            this.signaturePreview.Appearance = null;
            this.signaturePreview.BackColor = Color.White;
            manager.ApplyResources(this.signaturePreview, "signaturePreview");
            this.signaturePreview.Name = "signaturePreview";
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.textBoxTitle);
            base.Controls.Add(this.groupBoxText);
            base.Controls.Add(this.groupBoxPreview);
            base.Controls.Add(this.groupBoxGraphic);
            base.Controls.Add(this.labelTitle);
            base.Name = "DialogSignatureAppearance";
            base.Load += new System.EventHandler(this.DialogSignatureAppearance_Load);
            base.Controls.SetChildIndex(this.labelTitle, 0);
            base.Controls.SetChildIndex(this.groupBoxGraphic, 0);
            base.Controls.SetChildIndex(this.groupBoxPreview, 0);
            base.Controls.SetChildIndex(this.groupBoxText, 0);
            base.Controls.SetChildIndex(this.textBoxTitle, 0);
            base.Controls.SetChildIndex(this.buttonOK, 0);
            base.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxGraphic.ResumeLayout(false);
            this.groupBoxGraphic.PerformLayout();
            this.panelGraphicPosition.ResumeLayout(false);
            this.panelGraphicPosition.PerformLayout();
            this.groupBoxText.ResumeLayout(false);
            this.groupBoxText.PerformLayout();
            this.groupBoxPreview.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
