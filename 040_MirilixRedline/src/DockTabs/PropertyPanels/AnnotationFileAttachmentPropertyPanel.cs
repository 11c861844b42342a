/*
 * Shows and edits the properties of a file attachment annotation: opacity, icon, whether the file
 * name is shown, the attachment's name and description, and its read-only size and modification
 * date. RefreshDisplay copies values from the active annotation into the controls while m_bLoading
 * is set, which makes the change handlers return early. Once loading ends, user edits go through
 * the inherited UpdateAnnotation path, and UpdateAnnotationData writes the control values back
 * onto the annotation. The extract button opens a file extraction dialog, but only when the
 * document allows extraction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using PDF = DradeZa;

    /// <summary>
    /// This dialog lets the user view and modify file attachment annotation.
    /// </summary>
    public partial class AnnotationFileAttachmentPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Pairs an icon enum value with its localized name. ToString returns the name, and the
        /// ListBox uses that text to show the item.
        /// </summary>
        private class ListBoxIconItem
        {
            private Mirilix.Types.Core.Enums.FileAttachmentIconEnum m_eIcon;
            private string m_sDisplayName;

            public ListBoxIconItem(Mirilix.Types.Core.Enums.FileAttachmentIconEnum pIcon, string pDisplayName) {
                m_eIcon = pIcon;
                m_sDisplayName = pDisplayName;
            }

            public Mirilix.Types.Core.Enums.FileAttachmentIconEnum Icon {
                get {
                    return m_eIcon;
                }
            }
             
            public string DisplayName {
                get {
                    return m_sDisplayName;
                }
            }

            public override string ToString() {
                return m_sDisplayName;
            }
        }

        public AnnotationFileAttachmentPropertyPanel() {
            InitializeComponent();
            this.PanelCaption = Resources.ANNOTATION_FILE_ATTACHMENT;

            // PopulateFields clears the resource-string entries that InitializeComponent put in
            // the list and replaces them with ListBoxIconItem objects. The foreach cast in
            // RefreshDisplay and the SelectedItem cast in UpdateAnnotationData both depend on
            // every item being of that type.
            PopulateFields();

            // Both text boxes share the inherited cache handlers for entering, leaving and key
            // presses.
            textBoxFilename.Enter += new EventHandler(textBoxCache_Enter);
            textBoxFilename.Leave += new EventHandler(textBoxCache_Leave);
            textBoxFilename.KeyDown += new KeyEventHandler(textBoxCache_KeyDown);
            textBoxDescription.Enter += new EventHandler(textBoxCache_Enter);
            textBoxDescription.Leave += new EventHandler(textBoxCache_Leave);
            textBoxDescription.KeyDown += new KeyEventHandler(textBoxCache_KeyDown);
        }

        /// <summary>
        /// The labels are appended after the base panel's own left-column controls.
        /// </summary>
        protected override void BuildLeftControls(List<System.Windows.Forms.Control> pLeftControls) {
            base.BuildLeftControls(pLeftControls);
            pLeftControls.Add(labelIcon);
            pLeftControls.Add(labelFilename);
            pLeftControls.Add(labelDescription);
            pLeftControls.Add(labelModifiedFileAttachment);
            pLeftControls.Add(labelSize);
        }

        /// <summary>
        /// The value controls are appended after the base panel's own right-column controls.
        /// </summary>
        protected override void BuildRightControls(List<System.Windows.Forms.Control> pRightControls) {
            base.BuildRightControls(pRightControls);
            pRightControls.Add(listBoxIcon);
            pRightControls.Add(checkBoxShowFilename);
            pRightControls.Add(textBoxFilename);
            pRightControls.Add(textBoxDescription);
            pRightControls.Add(labelDateFileAttachment);
            pRightControls.Add(labelSizeValue);
            pRightControls.Add(buttonExtract);
        }

        private void PopulateFields() {
            listBoxIcon.Items.Clear();
            listBoxIcon.Items.Add(new ListBoxIconItem(Mirilix.Types.Core.Enums.FileAttachmentIconEnum.Caption, Resources.ICON_CAPTION));
            listBoxIcon.Items.Add(new ListBoxIconItem(Mirilix.Types.Core.Enums.FileAttachmentIconEnum.Attachment, Resources.ICON_ATTACHMENT));
            listBoxIcon.Items.Add(new ListBoxIconItem(Mirilix.Types.Core.Enums.FileAttachmentIconEnum.PushPin, Resources.ICON_PUSHPIN));
            listBoxIcon.Items.Add(new ListBoxIconItem(Mirilix.Types.Core.Enums.FileAttachmentIconEnum.Graph, Resources.ICON_GRAPH));
            listBoxIcon.Items.Add(new ListBoxIconItem(Mirilix.Types.Core.Enums.FileAttachmentIconEnum.Paperclip, Resources.ICON_PAPERCLIP));
        }

        public override void RefreshDisplay() {
            // While this flag is set, the SelectedIndexChanged and CheckedChanged events raised by
            // the assignments below return at once, so loading values does not write them straight
            // back to the annotation. The finally block clears the flag even if an assignment
            // throws.
            m_bLoading = true;
            try {
                RefreshEnabled();

                var oAnnotation = this.ActiveAnnotation as PDF.Annotations.AnnotationFileAttachment;
                if (oAnnotation != null) {
                    // Stored opacity runs from 0 to 1 and the control shows a percentage, so 0.5
                    // appears as 50.
                    numericUpDownOpacity.Value = (decimal)(oAnnotation.Opacity * 100.0f);
                    // If no item matches the annotation's icon, the previous selection is left as
                    // it was.
                    foreach (ListBoxIconItem item in listBoxIcon.Items) {
                        if (item.Icon == oAnnotation.Icon) {
                            listBoxIcon.SelectedItem = item;
                            break;
                        }
                    }
                    // The show-filename option can be edited only with the Caption icon, and only
                    // when the annotation is neither locked nor read-only.
                    checkBoxShowFilename.Enabled = (oAnnotation.Icon == Mirilix.Types.Core.Enums.FileAttachmentIconEnum.Caption) && !oAnnotation.Locked && !oAnnotation.ReadOnly;
                    checkBoxShowFilename.Checked = oAnnotation.ShowFileName;

                    var oFileAttachment = oAnnotation.FileAttachment;
                    if (oFileAttachment != null) {
                        textBoxFilename.Text = oFileAttachment.FileName;
                        textBoxDescription.Text = oFileAttachment.Description;

                        var iFileSize = oFileAttachment.FileSize;
                        // A size of -1 means the size is unknown, and the label is cleared.
                        if(iFileSize != -1) {
                            var sbSize = new StringBuilder();
                            if(iFileSize < 1000000) {
                                // The size uses decimal kilobytes, rounded to the nearest whole
                                // number with Math.Round's default round-half-to-even. For
                                // example, 1,499 bytes shows 1 KB and 2,500 bytes shows 2 KB. A
                                // value of 999,600 rounds up to 1000 KB rather than switching to
                                // megabytes.
                                iFileSize = (int)Math.Round(iFileSize / 1000.0f);
                                if(iFileSize == 0) {
                                    // A file under 500 bytes, including an empty one, would round
                                    // to 0, so it is shown as 1 KB instead.
                                    iFileSize = 1;
                                }
                                sbSize.Append(iFileSize);
                                sbSize.Append(' ');
                                sbSize.Append(Resources.KILOBYTES);
                            } else {
                                // Megabytes are also decimal: 2,600,000 bytes becomes 2.6, which
                                // rounds to 3 MB.
                                sbSize.Append((int)Math.Round(iFileSize / 1000000.0f));
                                sbSize.Append(' ');
                                sbSize.Append(Resources.MEGABYTES);
                            }
                            labelSizeValue.Text = sbSize.ToString();
                        } else {
                            labelSizeValue.Text = "";
                        }

                        var occModificationDate = oFileAttachment.ModDate;
                        // DateTime.MinValue is treated as no date, so the label is left blank.
                        if(occModificationDate != DateTime.MinValue) {
                            labelDateFileAttachment.Text = occModificationDate.ToShortDateString() + " " + occModificationDate.ToLongTimeString();
                        } else {
                            labelDateFileAttachment.Text = "";
                        }
                    } else {
                        textBoxFilename.Text = "";
                        textBoxDescription.Text = "";
                        textBoxFilename.Enabled = false;
                        textBoxDescription.Enabled = false;
                        labelSizeValue.Text = "";
                        labelDateFileAttachment.Text = "";
                    }
                    // Extraction needs an embedded file, so the button is disabled when the
                    // annotation has none.
                    buttonExtract.Enabled = (oFileAttachment != null);
                }

                // The base refresh runs even when the active annotation is not a file attachment.
                base.RefreshDisplay();
            }
            finally {
                m_bLoading = false;
            }
        }

        protected override void UpdateAnnotationData(PDF.Annotations.Annotation pAnn) {
            // The values are written to ActiveAnnotation, and pAnn is used only when passed on to
            // the base method.
            var AnnFileAttachment = (this.ActiveAnnotation as PDF.Annotations.AnnotationFileAttachment);
            if(AnnFileAttachment != null) {
                // This converts the percentage back to the 0 to 1 range, so 50 becomes 0.5.
                AnnFileAttachment.Opacity = (float)(((double)numericUpDownOpacity.Value) / 100.0);
                AnnFileAttachment.Icon = (listBoxIcon.SelectedItem as ListBoxIconItem).Icon;
                AnnFileAttachment.ShowFileName = checkBoxShowFilename.Checked;
                var fileAttachment = AnnFileAttachment.FileAttachment;
                // Name and description are written only when an embedded file exists, which
                // matches RefreshDisplay clearing those boxes when there is none.
                if(fileAttachment != null) {
                    fileAttachment.FileName = textBoxFilename.Text;
                    fileAttachment.Description = textBoxDescription.Text;
                }

                // The base update runs only for a file attachment annotation.
                base.UpdateAnnotationData(pAnn);
            }
        }


        private void listBoxIcon_SelectedIndexChanged(object sender, EventArgs e) {
            // This skips the change while RefreshDisplay is filling the controls.
            if(m_bLoading == true) {
                return;
            }

            UpdateAnnotation();
        }

        private void checkBoxShowFilename_CheckedChanged(object sender, EventArgs e) {
            if(m_bLoading == true) {
                return;
            }

            UpdateAnnotation();
        }

        private void textBoxFilename_TextChanged(object sender, EventArgs e) {
            if(m_bLoading == true) {
                return;
            }

            UpdateAnnotation();
        }

        private void buttonExtract_Click(object sender, EventArgs e) {
            var oAnnotationFileAttachment = this.ActiveAnnotation as PDF.Annotations.AnnotationFileAttachment;
            if(oAnnotationFileAttachment != null) {
                // When the document's security flags forbid extraction, the click does nothing and
                // no message is shown.
                if(oAnnotationFileAttachment.Document.DocSecurityFlags.CanExtract) {
                    var oFileAttachment = oAnnotationFileAttachment.FileAttachment;
                    var oDialogFileExtract = new Mirilix.Framework.Dialogs.DialogFileExtract();
                    oDialogFileExtract.SetFileAttachment(oFileAttachment);
                    // The dialog is modal and owned by the main window, so the user must close it
                    // before returning to the panel.
                    oDialogFileExtract.ShowDialog(m_oRedline.ParentWindow);
                }
            }
        }
    }
}
