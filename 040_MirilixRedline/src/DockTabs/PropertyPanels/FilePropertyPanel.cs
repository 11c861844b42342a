/*
 * Shows a side panel for one PDF document with four collapsible sections: the signature
 * certificate, editable standard info fields, a custom properties editor and a list of file
 * attachments. LoadItems is the entry point: it remembers the document, then refreshes the
 * certificate, attachment and info sections in that order. SetRedline subscribes to save,
 * form-validation and attachment-loaded events so the sections refresh later without another
 * LoadItems call. Attachment edits (add, delete, describe, drag and drop) each run inside a
 * document transaction, then rebuild the list and refresh the view. The list rebuild restores the
 * remembered selection and scroll row, and it sets m_bSelectingItems so its own re-selection is
 * not recorded as a user choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;


using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms.Signature;
using DradeZa.Util;
using Mirilix.Redline;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Windows;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using DialogFileExtract = Mirilix.Framework.Dialogs.DialogFileExtract;
    using Redline = Mirilix.Framework.Redline;
    using FilePropertiesEditor = Mirilix.Framework.View.FilePropertiesEditor;
    using DialogInputBox = Mirilix.Framework.Dialogs.DialogInputBox;

    public class FilePropertyPanel : PropertyPanel
    {
        /// <summary>
        /// List row that keeps its FileAttachment so the toolbar, context menu and drag handlers
        /// can act on the selected rows directly. The constructor fills the text, page column, icon
        /// and a multi-line tooltip.
        /// </summary>
        private class FileAttachmentListViewItem : ListViewItem
        {
            private FileAttachment m_drFileAttachment;

            public FileAttachment FileAttachment
            {
                get
                {
                    return m_drFileAttachment;
                }
            }

            public FileAttachmentListViewItem(FileAttachment pFileAttachment)
                : base()
            {
                m_drFileAttachment = pFileAttachment;

                string _name = m_drFileAttachment.FileName;
                // Document-level attachments show a fixed resource text in the location column.
                // Annotation attachments show the label of the page that holds the annotation.
                string _page = m_drFileAttachment.IsDocFileAttachment ? Resources.FileAttachInDocument : m_drFileAttachment.AnnotationFileAttactment.Page.PageLabel();
                string _description = m_drFileAttachment.Description;
                int _size = m_drFileAttachment.FileSize;
                DateTime _modDate = m_drFileAttachment.ModDate;

                this.Text = _name;
                this.SubItems.Add(_page);

                // The icon is looked up by the extension of the file name, which was just set as
                // Text. This means the file's contents play no part in the choice.
                Mirilix.Core.Utilities.IconIndex _iconIndex = Mirilix.Windows.PDF.Dependencies.WinFactoryBase.ICONINATOR.GetIconIndex(false, Path.GetExtension(Text));
                this.ImageIndex = _iconIndex.SmallIcon;

                // Each tooltip line after the name starts with a line break and two spaces. A line
                // is added only when its value is present: a non-empty description and location, a
                // size other than -1, and a date other than DateTime.MinValue.
                StringBuilder _tooltipText = new StringBuilder();

                _tooltipText.Append(_name);
                if (!string.IsNullOrEmpty(_description))
                {
                    _tooltipText.Append("\r\n  ");
                    _tooltipText.Append(Resources.FileAttachDesc);
                    _tooltipText.Append(" : ");
                    _tooltipText.Append(_description);
                }
                if (!string.IsNullOrEmpty(_page))
                {
                    _tooltipText.Append("\r\n  ");
                    _tooltipText.Append(Resources.Location);
                    _tooltipText.Append(" : ");
                    _tooltipText.Append(_page);
                }
                if (_size != -1)
                {
                    _tooltipText.Append("\r\n  ");
                    _tooltipText.Append(Resources.FileAttachSize);
                    _tooltipText.Append(" : ");
                    // Sizes are shown in decimal units, with 1000 bytes per KB, and rounded with
                    // Math.Round, which sends ties to the even number. For example, 400 bytes
                    // gives 0.4, which rounds to 0 and is then raised to 1 KB. 1500 bytes gives 2
                    // KB. 2 600 000 bytes goes to the MB branch and shows as 3 MB.
                    if (_size < 1000000)
                    {
                        _size = (int)Math.Round(_size / 1000.0f);
                        if (_size == 0)
                        {
                            _size = 1;
                        }
                        _tooltipText.Append(_size);
                        _tooltipText.Append(' ');
                        _tooltipText.Append(Resources.FileKB);
                    }
                    else
                    {
                        _tooltipText.Append((int)Math.Round(_size / 1000000.0f));
                        _tooltipText.Append(' ');
                        _tooltipText.Append(Resources.FileMB);
                    }
                }
                if (_modDate != DateTime.MinValue)
                {
                    _tooltipText.Append("\r\n  ");
                    _tooltipText.Append(Resources.FileAttchModified);
                    _tooltipText.Append(" : ");
                    _tooltipText.Append(_modDate);
                }

                this.ToolTipText = _tooltipText.ToString();
            }
        }


        /// <summary>
        /// The document whose properties are shown. LoadItems compares against it to decide whether
        /// the remembered list position still applies.
        /// </summary>
        private Document    m_drCurrentDocument;

        // remembered selection of the file attachment list
        private int m_iRowSelected;
        /// <summary>
        /// Index of the list's top visible row when the selection last changed, or -1 for none. The
        /// rebuild restores it only while it is below the new item count.
        /// </summary>
        private int m_iFirstRowDisplayed;
        /// <summary>
        /// True while UpdateFileAttachmentPanel is rebuilding the list. OnSelectedIndexChanged then
        /// ignores the selection events raised by clearing and re-selecting rows.
        /// </summary>
        private bool m_bSelectingItems;

        /// <summary>
        /// Created on first use and then reused for every attachment that is shown, opened or
        /// saved.
        /// </summary>
        private DialogFileExtract m_oDialogFileExtract;

        private IContainer components;
        private Mirilix.Framework.Tabs.CollapsePanel collapsePanelCertificate;
        private Mirilix.Framework.Tabs.CollapsePanel collapsePanelFileProperties;
        private PictureBox pictureBoxCertImage;
        private Label labelCertName;
        private Label labelCertStatus;
        private Label labelCertContactInfo;
        private Label labelCertLocation;
        private Label labelCertReason;
        private Label labelCertDate;
        private Label labelCertEmail;
        private Label labelCertIssuedBy;
        private Mirilix.Framework.Tabs.CollapsePanel collapsePanelFileAttachmens;
        private Mirilix.Framework.Tabs.CollapsePanel collapsePanelCustomProperties;
        private FilePropertiesEditor filePropertiesEditor1;
        internal Panel panelMain;
        private ListView listViewFileAttach;
        private ColorUtil.MirilixToolStrip toolStripFileAttachments;
        private ToolStripButton toolStripButtonFileAttachOpen;
        private ToolStripButton toolStripButtonFileAttachSave;
        private ToolStripButton toolStripButtonFileAttachAdd;
        private ToolStripButton toolStripButtonFileAttachDelete;
        private ColumnHeader columnHeaderFileAttachName;
        private ColumnHeader columnHeaderFileAttachLocation;
        private ToolTip toolTipFileAttachments;
        private OpenFileDialog openFileDialogFileAttachment;
        private ContextMenuStrip contextMenuStripFileAttachment;
        private ToolStripMenuItem toolStripMenuItemOpenFileAttachment;
        private ToolStripMenuItem toolStripMenuItemSaveFileAttachment;
        private ToolStripMenuItem toolStripMenuItemEditDescription;
        private ToolStripMenuItem toolStripMenuItemDeleteFileAttachment;

        // the fields we want to offer to be edited
        private static List<string> g_lsFieldsFilter = new List<string> { "Title", "Author", "Subject", "Project", "Revisor", "Client" };
        // the associated descriptions
        private static Dictionary<string, string> g_lsFieldsDictionary = new Dictionary<string, string>() 
        { 
            { "Title", Resources.FilePropTitle }, 
            { "Author", Resources.FilePropAuthor },  
            { "Subject", Resources.FilePropSubject},
 			{ "Project", Resources.FilePropProject},
 			{ "Revisor", Resources.FilePropReviser},
 			{ "Client", Resources.FilePropClient}
        };

        #region Cert
        /// <summary>
        /// Fills the certificate section from the document's DocMDP signature and hides the whole
        /// section when there is none. A null subject or issuer leaves the name, issuer and email
        /// values empty after the colon. The document itself must be non-null, because its catalog
        /// is read first.
        /// </summary>
        internal void UpdateCertificatePanel(Document pDoc)
        {
            DigitalSignature _sig = pDoc.DocCatalog.PermsDocMDP;

            if (_sig != null)
            {
                pictureBoxCertImage.Image = Mirilix.Framework.Support.Signatures.SignatureImages.GetValidationImage(_sig.Validation);

                DistinguishedName _subject = _sig.Subject;
                DistinguishedName _issuedBy = _sig.IssuedBy;

                labelCertStatus.Text = _sig.ValidationStatus;
                labelCertName.Text = Resources.Subject + Resources.Colon + " " + (_subject != null ? _subject.CommonName : "");
                labelCertIssuedBy.Text = Resources.IssuedBy + Resources.Colon + " " + (_issuedBy != null ? _issuedBy.CommonName : "");
                labelCertEmail.Text = Resources.Email + Resources.Colon + " " + (_subject != null ? _subject.Email : "");
                labelCertDate.Text = Resources.Modified + Resources.Colon + " " + _sig.ModifiedFormatted;
                labelCertReason.Text = Resources.ReasonField + Resources.Colon + " " + _sig.Reason;
                labelCertLocation.Text = Resources.Location + Resources.Colon + " " + _sig.Location;
                labelCertContactInfo.Text = Resources.ContactInfoField + Resources.Colon + " " + _sig.ContactInfo;

                collapsePanelCertificate.Visible = true;
            }
            else
            {
                collapsePanelCertificate.Visible = false;
            }
        }

        /// <summary>
        /// Double-clicking validates the form first, then opens the certificate dialog from a 10 ms
        /// timer. The dialog therefore opens after this event handler has returned, rather than
        /// inside it.
        /// </summary>
        private void collapsePanelCertificate_DoubleClick(object sender, EventArgs e)
        {
            Document _doc = m_oRedline.ActiveDocument;

            if (_doc != null)
            {
                DigitalSignature _sig = _doc.DocCatalog.PermsDocMDP;

                if (_sig != null)
                {
                    _doc.DocCatalog.AcroForm.Validate();
                    Timer _timer = new Timer();
                    _timer.Interval = 10;
                    _timer.Tick += ShowValidationPanelDelayedTick;
                    _timer.Start();
                }
            }
        }

        /// <summary>
        /// The timer is stopped and disposed before anything else, so it fires only once. The
        /// active document and its signature are read again here, because either may have changed
        /// during the delay.
        /// </summary>
        void ShowValidationPanelDelayedTick(object sender, EventArgs e)
        {
            Timer _timer = sender as Timer;
            _timer.Stop();
            _timer.Dispose();

            Document _doc = m_oRedline.ActiveDocument;

            if (_doc != null)
            {
                DigitalSignature _sig = _doc.DocCatalog.PermsDocMDP;

                if (_sig != null)
                {
                    DradeZa.Signature.WinSignatureProcessor.ShowCertificate(this.Handle, _sig);
                }
            }
        }

        // puts the text in the correct positions
        private void UpdateLabelPositions()
        {
            // Labels start to the right of the image plus both margins, and stretch to the panel's
            // right edge minus the status label's right margin. For example, an image at x 8 and
            // 32 wide, with margins of 3, gives a start of 46. A 200-pixel panel then gives a
            // label width of 151. The same start and width are applied to every Label in the
            // section.
            int _start = pictureBoxCertImage.Width + pictureBoxCertImage.Location.X + pictureBoxCertImage.Margin.Right + labelCertStatus.Margin.Left;
            int _width = collapsePanelCertificate.Width - _start - labelCertStatus.Margin.Right;
            foreach (Control ctrl in collapsePanelCertificate.Controls)
            {
                Label _label = ctrl as Label;
                if (_label != null)
                {
                    _label.Location = new Point(_start, _label.Location.Y);
                    _label.Size = new Size(_width, _label.Height);
                }
            }
        }

        #endregion

        /// <summary>
        /// Colours are applied after InitializeComponent so they override the designer values. Two
        /// sections also have their header padding set to 0 here, replacing the designer's 8.
        /// </summary>
        public FilePropertyPanel()
        {
            InitializeComponent();

            // Make the colors stand out a bit more
            BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            collapsePanelCertificate.BackColor = SystemColors.Control;
            collapsePanelFileProperties.BackColor = SystemColors.Control;
            collapsePanelFileAttachmens.BackColor = SystemColors.Control;

            // Adjust proper alignment of content in this panel
            collapsePanelCustomProperties.HeaderPaddingOffset = 0;
            collapsePanelFileAttachmens.HeaderPaddingOffset = 0;
            // Apply Mirilix colors, visuals to the panel
            toolStripFileAttachments.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStripFileAttachments.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            contextMenuStripFileAttachment.Renderer = ColorUtil.BB_RENDERER;
            contextMenuStripFileAttachment.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }

        /// <summary>
        /// Passes straight through to the section's Collapsed state, so the section's own collapse
        /// behaviour and stored expanded height apply.
        /// </summary>
        public bool CollapseFileAttachments
        {
            get
            {
                return this.collapsePanelFileAttachmens.Collapsed;
            }
            set
            {
                this.collapsePanelFileAttachmens.Collapsed = value;
            }
        }

        public bool CollapseFileProperties
        {
            get
            {
                return this.collapsePanelFileProperties.Collapsed;
            }
            set
            {
                this.collapsePanelFileProperties.Collapsed = value;
            }
        }

        public bool CollapseCustomProperties
        {
            get
            {
                return this.collapsePanelCustomProperties.Collapsed;
            }
            set
            {
                this.collapsePanelCustomProperties.Collapsed = value;
            }
        }

        /// <summary>
        /// Detaches the custom properties editor and empties and hides the attachment list. The
        /// current document and the remembered row positions are kept.
        /// </summary>
        public void ClearItems()
        {
            filePropertiesEditor1.Document = null;
            listViewFileAttach.Items.Clear();
            listViewFileAttach.Visible = false;
        }

        /// <summary>
        /// The remembered row positions are reset only when a different document arrives. Reloading
        /// the same document re-selects the row the user had picked.
        /// </summary>
        public void LoadItems(Document pDoc)
        {
            if (m_drCurrentDocument != pDoc)
            {
                m_drCurrentDocument = pDoc;

                // a new document: ignore the previous remembered row selection
                m_iRowSelected = -1;
                m_iFirstRowDisplayed = -1;
            }

            UpdateCertificatePanel(m_drCurrentDocument);

            UpdateFileAttachmentPanel();

            LoadCustomPropertiesPanel();
        }

        /// <summary>
        /// Rebuilds the standard-field editors from scratch on every load and hands the same field
        /// list to the custom properties editor. The section's height is then set to fit the rows
        /// that were created.
        /// </summary>
        private void LoadCustomPropertiesPanel()
        {
            int _top = 8;
            int _spacing = 8;

            filePropertiesEditor1.Document = m_drCurrentDocument;
            filePropertiesEditor1.Filter = g_lsFieldsFilter;

            // Suspend panel layout, clear items
            collapsePanelFileProperties.SuspendLayout();
            // The child controls are copied to an array first, because Controls.Clear only removes
            // them and does not dispose them. Disposing them while walking the live collection
            // would also change that collection mid-loop.
            Control[] oldControls = new Control[panelMain.Controls.Count];
            panelMain.Controls.CopyTo(oldControls, 0);
            panelMain.Controls.Clear();
            foreach (Control oldControl in oldControls)
            {
                oldControl.Dispose();
            }

            // Build all file properties GUI from scratch
            foreach (string _field in g_lsFieldsFilter)
            {
                // The standard fields are always shown, the custom ones only when valid
                if (m_drCurrentDocument.DocumentInfo.IsValidCustomInfoKey(_field) ||
                    _field == "Title" ||
                    _field == "Author" ||
                    _field == "Subject")
                {
                    string _lbl = g_lsFieldsDictionary[_field];

                    // Create textbox with label and information for a file property
                    Label _lblName = new Label();
                    TextBox _txtValue = new TextBox();

                    _lblName.Text = _lbl + ":";
                    int _wadd = 0;
                    // A localized width offset lets translations widen the label column. A missing
                    // or non-numeric value falls back to 0.
                    if (!int.TryParse(Resources.FileAttachLabelWidthAdd, out _wadd))
                        _wadd = 0;
                    _lblName.Width = 65 + _wadd;
                    _lblName.Tag = _field;
                    _lblName.TextAlign = ContentAlignment.MiddleRight;
                    _lblName.Location = new Point(_spacing, _top);
                    // With an offset of 0, the label sits at x 8 and is 65 wide. The text box then
                    // starts at 8*2+65 = 81 and stretches to 8 pixels short of the panel width.
                    // The right anchor keeps that gap when the panel is resized.
                    _txtValue.Location = new Point(_spacing * 2 + _lblName.Width, _top);
                    _txtValue.Width = Width - _txtValue.Location.X - _spacing;
                    // The text box keeps its label in Tag, and the label keeps the field key.
                    // HandleUpdateFieldEvent follows this chain back to the key.
                    _txtValue.Tag = _lblName;
                    // Both leaving the box and pressing Return commit the value. After Return, the
                    // later Leave sees an unchanged value, so it starts no second transaction.
                    _txtValue.Leave += new EventHandler(HandleUpdateFieldEvent);
                    _txtValue.KeyDown += new KeyEventHandler(HandleUpdateFieldEvent);
                    // The boxes are read-only when the document's security flags forbid editing.
                    _txtValue.ReadOnly = !m_drCurrentDocument.DocSecurityFlags.CanEdit;

                    _txtValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                    _top += _lblName.Height + _spacing;

                    if (m_drCurrentDocument.DocumentInfo.GetBuiltAllInInfo().ContainsKey(_field))
                    {
                        _txtValue.Text = m_drCurrentDocument.DocumentInfo.GetBuiltAllInInfo()[_field];
                    }
                    else
                    {
                        _txtValue.Text = "";
                    }

                    panelMain.Controls.Add(_lblName);
                    panelMain.Controls.Add(_txtValue);
                }
            }

            // Calculate new height, resume layout
            int _expandedHeight = _top + collapsePanelFileProperties.HeaderHeight + (collapsePanelFileProperties.HeaderPaddingOffset * 2);

            if (collapsePanelFileProperties.Collapsed)
            {
                collapsePanelFileProperties.ExpandedHeight = _expandedHeight;
            }
            else
            {
                collapsePanelFileProperties.Height = _expandedHeight;
            }

            collapsePanelFileProperties.ResumeLayout(false);

        }

        /// <summary>
        /// Only Return commits. It is forwarded to the EventArgs overload so both triggers share
        /// one code path.
        /// </summary>
        private void HandleUpdateFieldEvent(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                HandleUpdateFieldEvent(sender, (EventArgs)e);
            }
        }

        private void HandleUpdateFieldEvent(object sender, EventArgs e)
        {
            TextBox _txtValue = sender as TextBox;
            Label _lblName = _txtValue.Tag as Label;
            string _field = _lblName.Tag as string;
            string _newValue = _txtValue.Text;

            // logic to make sure an empty string is not set
            string _oldValue = m_drCurrentDocument.DocumentInfo.GetInfo(_field);
            // A field that has no value and a box left empty count as equal. Leaving such a box
            // therefore starts no transaction and writes no empty entry.
            if (_oldValue == null && _newValue == "" || _oldValue == "" && _newValue == null)
            {
                return;
            }

            if (_oldValue != _newValue)
            {
                // The write is wrapped in a transaction with the info rebuild flag, and the view
                // is refreshed afterwards.
                m_drCurrentDocument.TransactionStart(Resources.UpdateFileProperties, DocTransRebuildEnum.info, null);
                m_drCurrentDocument.DocumentInfo.SetInfo(_field, _newValue);
                m_drCurrentDocument.TransactionEnd();

                m_oRedline.DoViewRefresh();
            }
        }


        /// <summary>
        /// Subscriptions are added each time this runs. The three document events redraw the
        /// certificate section, and the attachment-loaded event rebuilds the attachment list.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);

            m_oRedline.Documents.OnDocSaved += new HandlerDocument(OnDocSaved);
            m_oRedline.Documents.OnAcroFormValidate += new HandlerDocument(OnAcroFormValidated);
            m_oRedline.Documents.OnAcroFormInvalidate += new HandlerDocument(OnAcroFormUpdate);
            m_oRedline.AnnotationManager.OnFileAttachmentsLoaded += new DradeZa.Handler(UpdateFileAttachmentPanel);
        }

        #region Cert Events.
        /// <summary>
        /// Update the property panel if any of the digital signatures were modified
        /// </summary>
        /// <param name="pDoc"></param>
        private void OnDocSaved(Document pDoc)
        {
            // The event may arrive on a worker thread, so the update is marshalled to the UI
            // thread with a blocking Invoke. The two handlers below do the same for the form
            // events.
            if (InvokeRequired)
            {
                Invoke(new HandlerDocument(UpdateCertificatePanel), pDoc);
            }
            else
            {
                UpdateCertificatePanel(pDoc);
            }
        }

        /// <summary>
        /// Update the property panel if the AcroForm was invalidated
        /// </summary>
        /// <param name="pDoc"></param>
        private void OnAcroFormUpdate(Document pDoc)
        {
            if (InvokeRequired)
            {
                Invoke(new HandlerDocument(UpdateCertificatePanel), pDoc);
            }
            else
            {
                UpdateCertificatePanel(pDoc);
            }
        }

        /// <summary>
        /// Update the property panel if the AcroForm was validated
        /// </summary>
        /// <param name="pDoc"></param>
        private void OnAcroFormValidated(Document pDoc)
        {
            if (InvokeRequired)
            {
                Invoke(new HandlerDocument(UpdateCertificatePanel), pDoc);
            }
            else
            {
                UpdateCertificatePanel(pDoc);
            }
        }
        #endregion

        /// <summary>
        /// Let the custom properties panel fill the remaining height.
        /// </summary>
        private void FilePropertyPanel_Resize(object sender, EventArgs e)
        {
            // Only an expanded custom properties section is stretched to the panel's bottom edge.
            // A non-positive remaining height leaves the size unchanged.
            if (!collapsePanelCustomProperties.Collapsed)
            {
                int _h = Height - collapsePanelCustomProperties.Top;
                if (_h > 0)
                {
                    collapsePanelCustomProperties.Height = _h;
                }
            }
        }

        /// <summary>
        /// Re-applies the theme colours and picks the add-button image, which depends on whether
        /// the alternate icon set is enabled.
        /// </summary>
        public override void OnColorUpdate()
        {
            toolStripFileAttachments.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            BackColor = ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            toolStripButtonFileAttachAdd.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Resources.add : Resources.fileattach_add);
            contextMenuStripFileAttachment.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }

        public override void LoadUserSettings(System.Xml.XmlNode pXmlNode)
        {
        }

        public override void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
        {
        }

        private void FilePropertyPanel_Load(object sender, EventArgs e)
        {
            // The certificate labels are laid out once, when the panel is first loaded.
            UpdateLabelPositions();
        }

        #region File Attachment Panel
        /// <summary>
        /// Rebuilds the attachment list from document-level attachments first, then annotation
        /// attachments, so row indices follow that order. Package documents always get an empty,
        /// hidden list. Without a document or catalog, nothing changes.
        /// </summary>
        private void UpdateFileAttachmentPanel()
        {
            if (m_drCurrentDocument == null || m_drCurrentDocument.DocCatalog == null)
            {
                return;
            }

            List<AnnotationFileAttachment> _annotAttach = m_oRedline.AnnotationManager.GetFileAttachments(m_drCurrentDocument);
            List<FileAttachment> _docAttach = m_drCurrentDocument.DocCatalog.FileAttachments;
            bool _hasAttach = (!m_drCurrentDocument.IsPackage) && ((_docAttach != null && _docAttach.Count > 0) || (_annotAttach != null && _annotAttach.Count > 0));

            try
            {
                m_bSelectingItems = true;
                listViewFileAttach.SuspendLayout();

                listViewFileAttach.Items.Clear();
                // The list is visible only while it has rows.
                listViewFileAttach.Visible = _hasAttach;
                listViewFileAttach.SmallImageList = Mirilix.Windows.PDF.Dependencies.WinFactoryBase.ICONINATOR.IconImageListSmall;
                listViewFileAttach.LargeImageList = Mirilix.Windows.PDF.Dependencies.WinFactoryBase.ICONINATOR.IconImageListLarge;

                if (_hasAttach)
                {
                    // Document attachments
                    if (_docAttach != null)
                    {
                        foreach (FileAttachment _item in _docAttach)
                        {
                            listViewFileAttach.Items.Add(new FileAttachmentListViewItem(_item));
                        }
                    }
                    // Annotation attchaments
                    if (_annotAttach != null)
                    {
                        foreach (AnnotationFileAttachment _item in _annotAttach)
                        {
                            listViewFileAttach.Items.Add(new FileAttachmentListViewItem(_item.FileAttachment));
                        }
                    }
                }

                // At this stage the list of file attachments was completely re-built
                // so we are safe to assume the indices are no longer valid, we will
                // bring the current index into bounds and try to re-select the item.
                int _items = listViewFileAttach.Items.Count;
                // The remembered index is pulled into range before re-selecting. For example, with
                // rows 0 to 2 left after a delete and index 3 remembered, the index becomes 2 and
                // the last row is selected. With an empty list and index 0, it becomes -1 and
                // nothing is selected. An index above the count selects nothing.
                if (m_iRowSelected <= _items)
                {
                    if (m_iRowSelected == _items)
                        m_iRowSelected--;
                    if (m_iRowSelected != -1)
                    {
                        listViewFileAttach.Items[m_iRowSelected].Focused = true;
                        listViewFileAttach.Items[m_iRowSelected].Selected = true;
                        // The earlier scroll position is restored only when it still points at an
                        // existing row.
                        if (m_iFirstRowDisplayed != -1 && m_iFirstRowDisplayed < _items)
                            listViewFileAttach.TopItem = listViewFileAttach.Items[m_iFirstRowDisplayed];

                    }
                }

                //actually updating the panel
                if (InvokeRequired)
                {
                    Invoke(new DradeZa.Handler(UpdateFileAttachmentPanelInvoke));
                }
                else
                {
                    UpdateFileAttachmentPanelInvoke();
                }

            }
            finally
            {
                // ResumeLayout and clearing the flag sit in finally, so a failure while building
                // rows cannot leave the list suspended or selection tracking switched off.
                listViewFileAttach.ResumeLayout();
                m_bSelectingItems = false;
            }
        }

        // This is just a helper function that can be invoked on the GUI thread
        // from the above function
        private void UpdateFileAttachmentPanelInvoke()
        {
            // Sets the toolbar, context menu and section height from the current selection. Adding
            // needs the comment permission. Open and save only need a current document.
            bool _canAttach = m_drCurrentDocument != null && m_drCurrentDocument.DocSecurityFlags.CanComment;
            bool _activeDoc = m_drCurrentDocument != null;

            toolStripButtonFileAttachAdd.Enabled = _canAttach;

            ListView.SelectedListViewItemCollection _items = listViewFileAttach.SelectedItems;

            if (_items != null && _items.Count >= 1)
            {
                // The context menu is attached only while rows are selected. With no selection, a
                // right-click shows no menu.
                listViewFileAttach.ContextMenuStrip = contextMenuStripFileAttachment;

                bool _enableDelete = true;
                foreach (FileAttachmentListViewItem _item in _items)
                {
                    AnnotationFileAttachment _annot = _item.FileAttachment.AnnotationFileAttactment;

                    if (_annot != null)
                    {
                        // Every selected annotation attachment must be neither locked nor
                        // read-only for delete to be enabled. Document-level attachments do not
                        // restrict it.
                        _enableDelete &= (!_annot.Locked && !_annot.ReadOnly);
                    }
                }

                toolStripButtonFileAttachDelete.Enabled = (m_drCurrentDocument != null && m_drCurrentDocument.DocSecurityFlags.CanComment) ?
                    _enableDelete : false;
                toolStripButtonFileAttachOpen.Enabled = _activeDoc;
                toolStripButtonFileAttachSave.Enabled = _activeDoc;

                toolStripMenuItemDeleteFileAttachment.Enabled = toolStripButtonFileAttachDelete.Enabled;
                // Editing the description uses the same rule as deleting, so both menu items are
                // enabled and disabled together.
                toolStripMenuItemEditDescription.Enabled = toolStripButtonFileAttachDelete.Enabled;

                toolStripMenuItemOpenFileAttachment.Enabled = _activeDoc;
                toolStripMenuItemSaveFileAttachment.Enabled = _activeDoc;
            }
            else
            {
                listViewFileAttach.ContextMenuStrip = null;
                toolStripButtonFileAttachDelete.Enabled = false;
                toolStripButtonFileAttachOpen.Enabled = false;
                toolStripButtonFileAttachSave.Enabled = false;
            }

            const int _padding = 1;
            const int _yspacing = 22;
            collapsePanelFileAttachmens.Visible = !m_drCurrentDocument.IsPackage;

            if (!collapsePanelFileAttachmens.Collapsed)
            {
                if (listViewFileAttach.Visible)
                {
                    // The height allows one row more than the item count, each row plus 1 pixel,
                    // plus 22 pixels of spacing, with a minimum of 150. For example, a list top of
                    // 25 with 3 rows of 17 pixels gives 25 + 4*18 + 22 = 119, so 150 is used. The
                    // designer's MaximumSize caps the section at 400.
                    int _h = listViewFileAttach.Top + (listViewFileAttach.Items.Count + 1) *
                        (listViewFileAttach.Items[0].Bounds.Height + _padding) + _yspacing;


                    if (_h < 150f)
                    {
                        collapsePanelFileAttachmens.Height = 150;
                    }
                    else
                    {
                        collapsePanelFileAttachmens.Height = _h;
                    }
                }
                else
                {
                    collapsePanelFileAttachmens.Height = 150;
                }
            }
        }

        /// <summary>
        /// Works on each selected row in turn. When pShow is true, the extract dialog is shown for
        /// each attachment. Otherwise each file is saved when pSave is true, or opened when it is
        /// false.
        /// </summary>
        public void ExtractFileAttachment(bool pShow, bool pSave)
        {
            bool _activeDoc = m_drCurrentDocument != null;

            if (_activeDoc)
            {
                ListView.SelectedListViewItemCollection _atts = listViewFileAttach.SelectedItems;

                if (_atts != null && _atts.Count >= 1)
                {
                    bool _extWarningAccepted = false;
                    foreach (FileAttachmentListViewItem _item in _atts)
                    {
                        if (m_oDialogFileExtract == null)
                            m_oDialogFileExtract = new DialogFileExtract();

                        FileAttachment _att = _item.FileAttachment;

                        m_oDialogFileExtract.SetFileAttachment(_att);
                        if (pShow)
                        {
                            m_oDialogFileExtract.ShowDialog();
                        }
                        else
                        {
                            // The warning is shown at most once per call, for the first file whose
                            // extension is not .pdf (compared case-insensitively), and it applies
                            // to saving as well as opening. Once accepted, it covers the remaining
                            // files. Cancelling stops the loop, but files handled earlier in the
                            // loop stay handled.
                            if (!_extWarningAccepted && String.Compare(Path.GetExtension(_att.FileName), ".pdf", true) != 0)
                            {
                                _extWarningAccepted = (m_oRedline.DialogShowAgainManager.ShowDialog(Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.OK_Cancel, Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.Warn, Resources.OpenFileAtt, Mirilix.Core.Localization.CoreLoc.Translated.WarnStartOnlyOpenTrustedSourceFiles, "OpenFileAttachMsg") == DialogResult.OK);
                                if (!_extWarningAccepted)
                                    break;
                            }

                            if (pSave)
                            {
                                m_oDialogFileExtract.SaveFile();
                            }
                            else
                            {
                                m_oDialogFileExtract.OpenFile();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every selected attachment inside one transaction. Any exception is reported and
        /// the whole transaction is cancelled.
        /// </summary>
        public void DeleteFileAttachment()
        {
            bool _canAttach = m_drCurrentDocument != null && m_drCurrentDocument.DocSecurityFlags.CanComment;

            if (_canAttach)
            {
                ListView.SelectedListViewItemCollection _items = listViewFileAttach.SelectedItems;

                if (_items != null && _items.Count >= 1)
                {
                    bool _wasDeleted = false;
                    try
                    {
                        m_drCurrentDocument.TransactionStart(Resources.FileAtt_Remove, DocTransRebuildEnum.none, null);
                        foreach (FileAttachmentListViewItem _item in _items)
                        {
                            FileAttachment _att = _item.FileAttachment;

                            if (_att.IsDocFileAttachment)
                            {
                                // In a package, the attachment may be open as its own document
                                // under its temporary file name. That document is released before
                                // the attachment is removed from the catalog.
                                if (m_drCurrentDocument.IsPackage)
                                {
                                    string _tempAttach = _att.GetTempFileName();
                                    Document _fileDoc = m_oRedline.Documents[_tempAttach];
                                    if (_fileDoc != null)
                                        _fileDoc.PackageAttachmentRelease();
                                }
                                m_drCurrentDocument.DocCatalog.DeleteFileAttachment(_att);
                                _wasDeleted = true;
                            }
                            else
                            {
                                AnnotationFileAttachment _annot = _att.AnnotationFileAttactment;

                                // Locked or read-only annotation attachments are skipped without
                                // notice, and the remaining rows are still processed.
                                if (!_annot.Locked && !_annot.ReadOnly)
                                {
                                    _annot.Page.Annotations.Delete(_annot);
                                }
                            }
                        }

                        m_drCurrentDocument.TransactionEnd();

                    }
                    catch (Exception _exc)
                    {
                        PDFUtil.Report.Err(_exc);
                        m_drCurrentDocument.TransactionCancelInvoke(m_oRedline.GetInvoker(), true);
                    }

                    // The list is rebuilt here only when a document-level attachment was removed.
                    // The view is refreshed in every case.
                    if (_wasDeleted)
                        UpdateFileAttachmentPanel();
                    m_oRedline.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Records the focused row, or else the first selected row, or else -1, along with the top
        /// visible row, so a later rebuild can restore both. Button states are then refreshed.
        /// Events raised during a rebuild are ignored.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bSelectingItems)
            {
                if (listViewFileAttach.FocusedItem != null)
                {
                    m_iRowSelected = listViewFileAttach.FocusedItem.Index;
                }
                else
                {
                    ListView.SelectedListViewItemCollection _items = listViewFileAttach.SelectedItems;
                    if (_items.Count >= 1)
                    {
                        m_iRowSelected = _items[0].Index;
                    }
                    else
                    {
                        m_iRowSelected = -1;
                    }
                }

                if (listViewFileAttach.TopItem != null)
                {
                    m_iFirstRowDisplayed = listViewFileAttach.TopItem.Index;
                }
                else
                {
                    m_iFirstRowDisplayed = -1;
                }

                UpdateFileAttachmentPanelInvoke();
            }
        }

        #region Menu Items Delegates
        // toolStripButtonFileAttachOpen, toolStripMenuItemOpenFileAttachment
        private void toolStripButtonFileAttachOpen_Click(object sender, EventArgs e)
        {
            ExtractFileAttachment(false, false);
        }

        // toolStripButtonFileAttachSave, toolStripMenuItemSaveFileAttachment
        private void toolStripButtonFileAttachSave_Click(object sender, EventArgs e)
        {
            ExtractFileAttachment(false, true);
        }

        private void listViewFileAttach_DoubleClick(object sender, EventArgs e)
        {
            // Package mode already opens it upon fileattachment entrance
            if (!m_drCurrentDocument.IsPackage)
            {
                ExtractFileAttachment(true, false);
            }
            else
            {
                ExtractFileAttachment(false, false);
            }
        }

        // toolStripButtonFileAttachAdd
        private void toolStripButtonFileAttachAdd_Click(object sender, EventArgs e)
        {
            // Clearing FileName stops the dialog from offering the previous choice. The dialog
            // allows several files, and all of them are added in one transaction.
            if (m_drCurrentDocument != null)
            {
                openFileDialogFileAttachment.FileName = "";
                if (openFileDialogFileAttachment.ShowDialog(m_oRedline.ParentWindow) == DialogResult.OK)
                {
                    try
                    {
                        m_drCurrentDocument.TransactionStart(Resources.FileAtt_Add, DocTransRebuildEnum.none, null);
                        foreach (String _name in openFileDialogFileAttachment.FileNames)
                        {
                            m_drCurrentDocument.DocCatalog.AddFileAttachment(_name);
                        }
                        m_drCurrentDocument.TransactionEnd();
                    }
                    catch (Exception _exc)
                    {
                        PDFUtil.Report.Err(_exc);
                        m_drCurrentDocument.TransactionCancelInvoke(m_oRedline.GetInvoker(), true);
                    }

                    // The list is rebuilt and the view refreshed even when adding failed and the
                    // transaction was cancelled.
                    UpdateFileAttachmentPanel();
                    m_oRedline.DoViewRefresh();

                }
            }
        }

        // toolStripButtonFileAttachDelete, toolStripMenuItemDeleteFileAttachment
        private void toolStripButtonFileAttachDelete_Click(object sender, EventArgs e)
        {
            DeleteFileAttachment();
        }

        private void listViewFileAttach_KeyUp(object sender, KeyEventArgs e)
        {
            // Up and Down stay with the list for row navigation. Every other key is passed on to
            // the application's input manager.
            if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
            {
                m_oRedline.InputManager.KeyUp(e);
            }
        }

        private void listViewFileAttach_KeyPress(object sender, KeyPressEventArgs e)
        {
            m_oRedline.InputManager.KeyPress(e);
        }

        private void listViewFileAttach_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the selected attachments, with the same permission and lock rules as
            // the toolbar button.
            if (e.KeyCode == Keys.Delete)
            {
                DeleteFileAttachment();
            }
            else if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
            {
                m_oRedline.InputManager.KeyDown(e);
            }
        }

        // contextMenuStripFileAttachment
        //toolStripMenuItemEditDescription
        private void toolStripMenuItemEditDescription_Click(object sender, EventArgs e)
        {
            bool _canAttach = m_drCurrentDocument != null && m_drCurrentDocument.DocSecurityFlags.CanComment;

            if (_canAttach)
            {
                ListView.SelectedListViewItemCollection _items = listViewFileAttach.SelectedItems;

                if (_items != null && _items.Count >= 1)
                {
                    string _description = null;
                    // Works out one shared description for the selected rows. It is the common
                    // value when all rows agree and an empty string when they differ. For example,
                    // "A" and "A" prefill "A", while "A" and "B" prefill an empty box.
                    foreach (FileAttachmentListViewItem _item in _items)
                    {
                        if (_description == null)
                        {
                            _description = _item.FileAttachment.Description;
                        }
                        else if (_description != _item.FileAttachment.Description)
                        {
                            _description = "";
                        }
                    }

                    if (_description != null)
                    {
                        DialogInputBox _input = new DialogInputBox(Resources.FileAttachTitle, Resources.FileAttachNotice, Resources.FileAttachDesc);
                        _input.Value = _description;
                        if (_input.ShowDialog(m_oRedline.ParentWindow) == DialogResult.OK)
                        {
                            try
                            {
                                m_drCurrentDocument.TransactionStart(Resources.FileAttachTitle, DocTransRebuildEnum.none, null);
                                // The confirmed value is written to every selected attachment
                                // inside one transaction.
                                foreach (FileAttachmentListViewItem _item in _items)
                                {
                                    _item.FileAttachment.Description = _input.Value;
                                }
                                m_drCurrentDocument.TransactionEnd();
                            }
                            catch (Exception _exc)
                            {
                                PDFUtil.Report.Err(_exc);
                                m_drCurrentDocument.TransactionCancelInvoke(m_oRedline.GetInvoker(), true);
                            }

                            UpdateFileAttachmentPanel();
                            m_oRedline.DoViewRefresh();
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Drag and Drop
        /// <summary>
        /// Shared by the attachment section, the list and the toolbar. The dock parent gets the
        /// event first, and when it reports that it handled it, nothing else happens. Otherwise
        /// only file drops are accepted. Exceptions are reported, not thrown.
        /// </summary>
        private void listViewFileAttach_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                Document activeDoc = m_oRedline.ActiveDocument;

                // Only allow drag and drop if the property tab is enabled.
                // Let this tab interior handle cases when enabled or disabled.
                DockTabProperties _mainTab = m_oRedline.DockTabs["Properties"] as DockTabProperties;
                if (_mainTab.DockParent.DragEnterData(sender, e, activeDoc == null))
                    return;

                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    e.Effect = DragDropEffects.All;
                }
            }
            catch (Exception _exc)
            {
                PDFUtil.Report.Err(_exc);
            }
        }

        private void listViewFileAttach_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                Document activeDoc = m_oRedline.ActiveDocument;

                // Only allow drag and drop if the property tab is enabled.
                // Let this tab interior handle cases when enabled or disabled.
                DockTabProperties _mainTab = m_oRedline.DockTabs["Properties"] as DockTabProperties;
                if (_mainTab.DockParent.DragDropData(sender, e, activeDoc == null))
                    return;

                if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                {
                    // Every dropped path is added inside one transaction. _attachmentAdded becomes
                    // true after the first successful add, so the list is rebuilt only when at
                    // least one file went in.
                    string[] _attachments = (string[])e.Data.GetData(DataFormats.FileDrop);
                    bool _attachmentAdded = false;

                    try
                    {
                        m_drCurrentDocument.TransactionStart(Resources.FileAtt_Add, DocTransRebuildEnum.none, null);
                        foreach (string _att in _attachments)
                        {
                            activeDoc.DocCatalog.AddFileAttachment(_att);
                            _attachmentAdded = true;
                        }
                        m_drCurrentDocument.TransactionEnd();
                    }
                    catch (Exception _exc)
                    {
                        PDFUtil.Report.Err(_exc);
                        m_drCurrentDocument.TransactionCancelInvoke(m_oRedline.GetInvoker(), true);
                    }

                    if (_attachmentAdded)
                    {
                        UpdateFileAttachmentPanel();
                        m_oRedline.DoViewRefresh();
                    }
                }
            }
            catch (Exception _exc)
            {
                PDFUtil.Report.Err(_exc);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer container, which owns the context menu and tooltip, before the
        /// base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree, applies the localized layout from the resource file and wires
        /// the events. The open and save buttons share their click handlers with the matching
        /// context menu items, and the delete button shares its handler with the delete menu item.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FilePropertyPanel));
            this.collapsePanelCertificate = new Mirilix.Framework.Tabs.CollapsePanel();
            this.labelCertContactInfo = new Label();
            this.labelCertLocation = new Label();
            this.labelCertReason = new Label();
            this.labelCertDate = new Label();
            this.labelCertEmail = new Label();
            this.labelCertIssuedBy = new Label();
            this.labelCertName = new Label();
            this.labelCertStatus = new Label();
            this.pictureBoxCertImage = new PictureBox();
            this.collapsePanelFileProperties = new Mirilix.Framework.Tabs.CollapsePanel();
            this.panelMain = new Panel();
            this.collapsePanelFileAttachmens = new Mirilix.Framework.Tabs.CollapsePanel();
            this.listViewFileAttach = new ListView();
            this.columnHeaderFileAttachName = new ColumnHeader();
            this.columnHeaderFileAttachLocation = new ColumnHeader();
            this.contextMenuStripFileAttachment = new ContextMenuStrip(this.components);
            this.toolStripMenuItemOpenFileAttachment = new ToolStripMenuItem();
            this.toolStripMenuItemSaveFileAttachment = new ToolStripMenuItem();
            this.toolStripMenuItemEditDescription = new ToolStripMenuItem();
            this.toolStripMenuItemDeleteFileAttachment = new ToolStripMenuItem();
            this.toolStripFileAttachments = new ColorUtil.MirilixToolStrip();
            this.toolStripButtonFileAttachOpen = new ToolStripButton();
            this.toolStripButtonFileAttachSave = new ToolStripButton();
            this.toolStripButtonFileAttachAdd = new ToolStripButton();
            this.toolStripButtonFileAttachDelete = new ToolStripButton();
            this.collapsePanelCustomProperties = new Mirilix.Framework.Tabs.CollapsePanel();
            this.filePropertiesEditor1 = new FilePropertiesEditor();
            this.toolTipFileAttachments = new ToolTip(this.components);
            this.openFileDialogFileAttachment = new OpenFileDialog();
            this.collapsePanelCertificate.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxCertImage).BeginInit();
            this.collapsePanelFileProperties.SuspendLayout();
            this.collapsePanelFileAttachmens.SuspendLayout();
            this.contextMenuStripFileAttachment.SuspendLayout();
            this.toolStripFileAttachments.SuspendLayout();
            this.collapsePanelCustomProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsePanelCertificate
            // 
            this.collapsePanelCertificate.Collapsed = false;
            this.collapsePanelCertificate.Controls.Add(this.labelCertContactInfo);
            this.collapsePanelCertificate.Controls.Add(this.labelCertLocation);
            this.collapsePanelCertificate.Controls.Add(this.labelCertReason);
            this.collapsePanelCertificate.Controls.Add(this.labelCertDate);
            this.collapsePanelCertificate.Controls.Add(this.labelCertEmail);
            this.collapsePanelCertificate.Controls.Add(this.labelCertIssuedBy);
            this.collapsePanelCertificate.Controls.Add(this.labelCertName);
            this.collapsePanelCertificate.Controls.Add(this.labelCertStatus);
            this.collapsePanelCertificate.Controls.Add(this.pictureBoxCertImage);
            resources.ApplyResources(this.collapsePanelCertificate, "collapsePanelCertificate");
            this.collapsePanelCertificate.ExpandedHeight = 100;
            this.collapsePanelCertificate.HeaderPaddingOffset = 8;
            this.collapsePanelCertificate.Name = "collapsePanelCertificate";
            this.collapsePanelCertificate.DoubleClick += new EventHandler(this.collapsePanelCertificate_DoubleClick);
            // 
            // labelCertContactInfo
            // 
            resources.ApplyResources(this.labelCertContactInfo, "labelCertContactInfo");
            this.labelCertContactInfo.AutoEllipsis = true;
            this.labelCertContactInfo.Name = "labelCertContactInfo";
            // 
            // labelCertLocation
            // 
            resources.ApplyResources(this.labelCertLocation, "labelCertLocation");
            this.labelCertLocation.AutoEllipsis = true;
            this.labelCertLocation.Name = "labelCertLocation";
            // 
            // labelCertReason
            // 
            resources.ApplyResources(this.labelCertReason, "labelCertReason");
            this.labelCertReason.AutoEllipsis = true;
            this.labelCertReason.Name = "labelCertReason";
            // 
            // labelCertDate
            // 
            resources.ApplyResources(this.labelCertDate, "labelCertDate");
            this.labelCertDate.AutoEllipsis = true;
            this.labelCertDate.Name = "labelCertDate";
            // 
            // labelCertEmail
            // 
            resources.ApplyResources(this.labelCertEmail, "labelCertEmail");
            this.labelCertEmail.AutoEllipsis = true;
            this.labelCertEmail.Name = "labelCertEmail";
            // 
            // labelCertIssuedBy
            // 
            resources.ApplyResources(this.labelCertIssuedBy, "labelCertIssuedBy");
            this.labelCertIssuedBy.AutoEllipsis = true;
            this.labelCertIssuedBy.Name = "labelCertIssuedBy";
            // 
            // labelCertName
            // 
            resources.ApplyResources(this.labelCertName, "labelCertName");
            this.labelCertName.AutoEllipsis = true;
            this.labelCertName.Name = "labelCertName";
            // 
            // labelCertStatus
            // 
            resources.ApplyResources(this.labelCertStatus, "labelCertStatus");
            this.labelCertStatus.AutoEllipsis = true;
            this.labelCertStatus.Name = "labelCertStatus";
            // 
            // pictureBoxCertImage
            // 
            resources.ApplyResources(this.pictureBoxCertImage, "pictureBoxCertImage");
            this.pictureBoxCertImage.Name = "pictureBoxCertImage";
            this.pictureBoxCertImage.TabStop = false;
            // 
            // collapsePanelFileProperties
            // 
            this.collapsePanelFileProperties.Collapsed = false;
            this.collapsePanelFileProperties.Controls.Add(this.panelMain);
            resources.ApplyResources(this.collapsePanelFileProperties, "collapsePanelFileProperties");
            this.collapsePanelFileProperties.ExpandedHeight = 100;
            this.collapsePanelFileProperties.HeaderPaddingOffset = 8;
            this.collapsePanelFileProperties.Name = "collapsePanelFileProperties";
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // collapsePanelFileAttachmens
            // 
            this.collapsePanelFileAttachmens.AllowDrop = true;
            this.collapsePanelFileAttachmens.Collapsed = false;
            this.collapsePanelFileAttachmens.Controls.Add(this.listViewFileAttach);
            this.collapsePanelFileAttachmens.Controls.Add(this.toolStripFileAttachments);
            resources.ApplyResources(this.collapsePanelFileAttachmens, "collapsePanelFileAttachmens");
            this.collapsePanelFileAttachmens.ExpandedHeight = 100;
            this.collapsePanelFileAttachmens.HeaderPaddingOffset = 8;
            this.collapsePanelFileAttachmens.MaximumSize = new Size(0, 400);
            this.collapsePanelFileAttachmens.Name = "collapsePanelFileAttachmens";
            this.collapsePanelFileAttachmens.DragDrop += new DragEventHandler(this.listViewFileAttach_DragDrop);
            this.collapsePanelFileAttachmens.DragEnter += new DragEventHandler(this.listViewFileAttach_DragEnter);
            // 
            // listViewFileAttach
            // 
            this.listViewFileAttach.AllowDrop = true;
            this.listViewFileAttach.Columns.AddRange(new ColumnHeader[] {
                this.columnHeaderFileAttachName,
                this.columnHeaderFileAttachLocation});
            this.listViewFileAttach.ContextMenuStrip = this.contextMenuStripFileAttachment;
            resources.ApplyResources(this.listViewFileAttach, "listViewFileAttach");
            this.listViewFileAttach.FullRowSelect = true;
            this.listViewFileAttach.HideSelection = false;
            this.listViewFileAttach.Name = "listViewFileAttach";
            this.listViewFileAttach.ShowItemToolTips = true;
            this.listViewFileAttach.UseCompatibleStateImageBehavior = false;
            this.listViewFileAttach.View = System.Windows.Forms.View.Details;
            this.listViewFileAttach.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
            this.listViewFileAttach.DoubleClick += new EventHandler(this.listViewFileAttach_DoubleClick);
            this.listViewFileAttach.DragDrop += new DragEventHandler(this.listViewFileAttach_DragDrop);
            this.listViewFileAttach.DragEnter += new DragEventHandler(this.listViewFileAttach_DragEnter);
            this.listViewFileAttach.KeyPress += new KeyPressEventHandler(this.listViewFileAttach_KeyPress);
            this.listViewFileAttach.KeyUp += new KeyEventHandler(this.listViewFileAttach_KeyUp);
            this.listViewFileAttach.KeyDown += new KeyEventHandler(this.listViewFileAttach_KeyDown);
            // 
            // columnHeaderFileAttachName
            // 
            resources.ApplyResources(this.columnHeaderFileAttachName, "columnHeaderFileAttachName");
            // 
            // columnHeaderFileAttachLocation
            // 
            resources.ApplyResources(this.columnHeaderFileAttachLocation, "columnHeaderFileAttachLocation");
            // 
            // contextMenuStripFileAttachment
            // 
            this.contextMenuStripFileAttachment.Items.AddRange(new ToolStripItem[] {
                this.toolStripMenuItemOpenFileAttachment,
                this.toolStripMenuItemSaveFileAttachment,
                this.toolStripMenuItemEditDescription,
                this.toolStripMenuItemDeleteFileAttachment});
            this.contextMenuStripFileAttachment.Name = "contextMenuStripFileAttachment";
            resources.ApplyResources(this.contextMenuStripFileAttachment, "contextMenuStripFileAttachment");
            // 
            // toolStripMenuItemOpenFileAttachment
            // 
            this.toolStripMenuItemOpenFileAttachment.Name = "toolStripMenuItemOpenFileAttachment";
            resources.ApplyResources(this.toolStripMenuItemOpenFileAttachment, "toolStripMenuItemOpenFileAttachment");
            this.toolStripMenuItemOpenFileAttachment.Click += new EventHandler(this.toolStripButtonFileAttachOpen_Click);
            // 
            // toolStripMenuItemSaveFileAttachment
            // 
            this.toolStripMenuItemSaveFileAttachment.Name = "toolStripMenuItemSaveFileAttachment";
            resources.ApplyResources(this.toolStripMenuItemSaveFileAttachment, "toolStripMenuItemSaveFileAttachment");
            this.toolStripMenuItemSaveFileAttachment.Click += new EventHandler(this.toolStripButtonFileAttachSave_Click);
            // 
            // toolStripMenuItemEditDescription
            // 
            this.toolStripMenuItemEditDescription.Name = "toolStripMenuItemEditDescription";
            resources.ApplyResources(this.toolStripMenuItemEditDescription, "toolStripMenuItemEditDescription");
            this.toolStripMenuItemEditDescription.Click += new EventHandler(this.toolStripMenuItemEditDescription_Click);
            // 
            // toolStripMenuItemDeleteFileAttachment
            // 
            this.toolStripMenuItemDeleteFileAttachment.Name = "toolStripMenuItemDeleteFileAttachment";
            resources.ApplyResources(this.toolStripMenuItemDeleteFileAttachment, "toolStripMenuItemDeleteFileAttachment");
            this.toolStripMenuItemDeleteFileAttachment.Click += new EventHandler(this.toolStripButtonFileAttachDelete_Click);
            // 
            // toolStripFileAttachments
            // 
            this.toolStripFileAttachments.AllowDrop = true;
            this.toolStripFileAttachments.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripFileAttachments.ImageScalingSize = new Size(20, 20);
            this.toolStripFileAttachments.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonFileAttachOpen,
                this.toolStripButtonFileAttachSave,
                this.toolStripButtonFileAttachAdd,
                this.toolStripButtonFileAttachDelete});
            resources.ApplyResources(this.toolStripFileAttachments, "toolStripFileAttachments");
            this.toolStripFileAttachments.Name = "toolStripFileAttachments";
            this.toolStripFileAttachments.DragEnter += new DragEventHandler(this.listViewFileAttach_DragEnter);
            this.toolStripFileAttachments.DragDrop += new DragEventHandler(this.listViewFileAttach_DragDrop);
            // 
            // toolStripButtonFileAttachOpen
            // 
            this.toolStripButtonFileAttachOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFileAttachOpen, "toolStripButtonFileAttachOpen");
            this.toolStripButtonFileAttachOpen.Image = Resources.fileattach_open;
            this.toolStripButtonFileAttachOpen.Name = "toolStripButtonFileAttachOpen";
            this.toolStripButtonFileAttachOpen.Click += new EventHandler(this.toolStripButtonFileAttachOpen_Click);
            // 
            // toolStripButtonFileAttachSave
            // 
            this.toolStripButtonFileAttachSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFileAttachSave, "toolStripButtonFileAttachSave");
            this.toolStripButtonFileAttachSave.Image = Resources.fileattach_save;
            this.toolStripButtonFileAttachSave.Name = "toolStripButtonFileAttachSave";
            this.toolStripButtonFileAttachSave.Click += new EventHandler(this.toolStripButtonFileAttachSave_Click);
            // 
            // toolStripButtonFileAttachAdd
            // 
            this.toolStripButtonFileAttachAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFileAttachAdd, "toolStripButtonFileAttachAdd");
            this.toolStripButtonFileAttachAdd.Image = Resources.fileattach_add;
            this.toolStripButtonFileAttachAdd.Name = "toolStripButtonFileAttachAdd";
            this.toolStripButtonFileAttachAdd.Click += new EventHandler(this.toolStripButtonFileAttachAdd_Click);
            // 
            // toolStripButtonFileAttachDelete
            // 
            this.toolStripButtonFileAttachDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFileAttachDelete, "toolStripButtonFileAttachDelete");
            this.toolStripButtonFileAttachDelete.Image = Resources.fileattach_delete;
            this.toolStripButtonFileAttachDelete.Name = "toolStripButtonFileAttachDelete";
            this.toolStripButtonFileAttachDelete.Click += new EventHandler(this.toolStripButtonFileAttachDelete_Click);
            // 
            // collapsePanelCustomProperties
            // 
            this.collapsePanelCustomProperties.Collapsed = false;
            this.collapsePanelCustomProperties.Controls.Add(this.filePropertiesEditor1);
            resources.ApplyResources(this.collapsePanelCustomProperties, "collapsePanelCustomProperties");
            this.collapsePanelCustomProperties.ExpandedHeight = 100;
            this.collapsePanelCustomProperties.HeaderPaddingOffset = 8;
            this.collapsePanelCustomProperties.Name = "collapsePanelCustomProperties";
            // 
            // filePropertiesEditor1
            // 
            this.filePropertiesEditor1.ApplyChanges = true;
            resources.ApplyResources(this.filePropertiesEditor1, "filePropertiesEditor1");
            this.filePropertiesEditor1.Document = null;
            this.filePropertiesEditor1.Filter = null;
            this.filePropertiesEditor1.Name = "filePropertiesEditor1";
            // 
            // openFileDialogFileAttachment
            // 
            this.openFileDialogFileAttachment.Multiselect = true;
            resources.ApplyResources(this.openFileDialogFileAttachment, "openFileDialogFileAttachment");
            // 
            // FilePropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.collapsePanelCustomProperties);
            this.Controls.Add(this.collapsePanelFileProperties);
            this.Controls.Add(this.collapsePanelFileAttachmens);
            this.Controls.Add(this.collapsePanelCertificate);
            this.Name = "FilePropertyPanel";
            this.Load += new EventHandler(this.FilePropertyPanel_Load);
            this.Resize += new EventHandler(this.FilePropertyPanel_Resize);
            this.collapsePanelCertificate.ResumeLayout(false);
            this.collapsePanelCertificate.PerformLayout();
            ((ISupportInitialize)this.pictureBoxCertImage).EndInit();
            this.collapsePanelFileProperties.ResumeLayout(false);
            this.collapsePanelFileAttachmens.ResumeLayout(false);
            this.collapsePanelFileAttachmens.PerformLayout();
            this.contextMenuStripFileAttachment.ResumeLayout(false);
            this.toolStripFileAttachments.ResumeLayout(false);
            this.toolStripFileAttachments.PerformLayout();
            this.collapsePanelCustomProperties.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
