/*
 * Keeps a list of file attachments for the active document and places them when pages are
 * produced. Each list row is a FileAttachment; Add, Modify and double-click open FileAttachForm
 * through ShowFileAttachForm, which leaves its result in m_otempFileAttachment. A dialog closed
 * with Retry leads to GetPoint, and OnGetPoint takes a picked point into that same temporary
 * attachment, reopens the dialog and on OK replaces the row at m_iIndex or appends, depending on
 * m_bModify. The list is stored in the document's native data under "Attachs" as five strings per
 * attachment. OnAddPage attaches each row whose layout matches the page, through either a
 * PostScript or a distillery-document path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using SelviDex;
using SelviDex.GUI;
using Mirilix.Windows.Utilities;

namespace Mirilix.Tab
{
    /// <summary>
    /// Tab for attaching files to the generated pages.
    /// </summary>
    public class FileAttachTab : ATabin
    {
        #region UI Members
        private ListView listView;
        private GroupBox groupBoxFileAttach;
        private Button buttonModify;
        private Button buttonDelete;
        private Button buttonAdd;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set by every ShowFileAttachForm call, even after Cancel; LayoutName and OnGetPoint read
        /// it.
        /// </summary>
        private FileAttachment m_otempFileAttachment; // the temporary FileAttachment
        /// <summary>
        /// OnGetPoint reads this to choose between Replace and appending a new row.
        /// </summary>
        private bool m_bModify; // true if we are modifying, false otherwise
        private ImageList imageList;
        private ColumnHeader columnHeaderTitle;
        private ColumnHeader columnHeaderPath;
        private ColumnHeader columnHeaderX;
        private ColumnHeader columnHeaderY;
        private ColumnHeader columnHeaderTab;
        #endregion
        #region Private Fields
        /// <summary>
        /// Row index captured by Modify and used by Replace; it only has meaning after a Modify.
        /// </summary>
        private int m_iIndex;
        #endregion
        #region Constructors
        public FileAttachTab()
        {
            InitializeComponent();

            HelpContextID = 48;

            m_otempFileAttachment = null;
            m_bModify = false;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Null until the first dialog has been shown; afterwards it is the layout of the
        /// attachment the dialog last returned.
        /// </summary>
        public override string LayoutName
        {
            get
            {
                if (null == m_otempFileAttachment)
                {
                    return null;
                }
                return m_otempFileAttachment.Layout;
            }
        }

        public override void OnGetPoint(double x, double y)
        {
            if (null != m_otempFileAttachment)
            {
                try
                {
                    // In metres the picked values are divided by the same factor AttachFileToPs
                    // multiplies by, e.g. x = 283.46 gives X ≈ 0.1; other units keep the values as
                    // given.
                    if (m_oPlugin.DefaultUnit() == "m")
                    {
                        m_otempFileAttachment.X = x / 2834.6456879999996; m_otempFileAttachment.Y = y / 2834.6456879999996;
                    }
                    else
                    {
                        m_otempFileAttachment.X = x; m_otempFileAttachment.Y = y;
                    }
                    // Reopens the dialog on the temporary attachment so the user can confirm or
                    // adjust the picked point.
                    switch (ShowFileAttachForm(m_otempFileAttachment))
                    {
                        case DialogResult.OK:
                            if (m_bModify == true)
                            {
                                Replace(m_otempFileAttachment);
                            }
                            else
                            {
                                listView.Items.Add(m_otempFileAttachment);
                            }
                            ProcessSettings();
                            break;
                        case DialogResult.Retry:
                            // Retry means another pick, so the sequence repeats until the dialog
                            // ends with OK or Cancel.
                            GetPoint();
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception exception)
                {
                    PushbuttonPub.log.Err("Tab.FileAttachTab.OnGetPoint()", null, exception);
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Saves the user settings when OK is pressed.
        /// </summary>
        public override void OnOk(object sender, System.EventArgs e)
        {
            SaveSettings();
        }

        public override void LoadSettings()
        {
            // An empty path makes LoadSettingsFromFile read from the active document itself rather
            // than from a file.
            LoadSettingsFromFile(string.Empty);
        }

        public override void LoadSettingsFromFile(string pathName)
        {
            // Cleared first, so a failed read leaves at most the rows read before the failure,
            // never stale rows.
            listView.Items.Clear();
            try
            {
                ANativeDoc doc = m_oPlugin.GetActiveDoc();
                string[] attachFields;
                if (string.IsNullOrEmpty(pathName))
                {
                    // With no active document, doc is null, attachFields stays null and the list
                    // stays empty.
                    attachFields = doc?.GetNativeData("Attachs");
                }
                else
                {
                    attachFields = doc?.GetNativeDataFromFile("Attachs", pathName);
                }

                if (null != attachFields)
                {
                    // Records are five strings: file name, path, X, Y, layout. The stored name is
                    // ignored and rebuilt from the path. If the length is not a multiple of five,
                    // reading the last record throws; its row is already added with default
                    // values, and the exception is logged.
                    for (int index = 0; index < attachFields.Length; index += 5)
                    {
                        FileAttachment fileAttachment;
                        fileAttachment = (FileAttachment)listView.Items.Add(new FileAttachment());
                        fileAttachment.Path = attachFields[index + 1];
                        fileAttachment.FileName = Path.GetFileName(fileAttachment.Path);
                        // Parsing with NFI matches the formatting SaveSettings uses, so the values
                        // round-trip.
                        fileAttachment.X = double.Parse(attachFields[index + 2], PushbuttonPub.NFI);
                        fileAttachment.Y = double.Parse(attachFields[index + 3], PushbuttonPub.NFI);
                        fileAttachment.Layout = attachFields[index + 4];
                    }
                }
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err("Tab.FileAttachTab.LoadSettings()", null, exception);
            }
            ProcessSettings();
        }

        /// <summary>
        /// Method to save the user settings.
        /// </summary>
        public override void SaveSettings()
        {
            // Writes the same five-string record layout LoadSettingsFromFile reads, e.g. two rows
            // give ten strings.
            ArrayList oList = new ArrayList();
            try
            {
                foreach (FileAttachment fileAttachment in listView.Items)
                {
                    oList.Add(fileAttachment.FileName);
                    oList.Add(fileAttachment.Path);
                    oList.Add(fileAttachment.X.ToString(PushbuttonPub.NFI));
                    oList.Add(fileAttachment.Y.ToString(PushbuttonPub.NFI));
                    oList.Add(fileAttachment.Layout);
                }
                // If GetActiveDoc returns null this throws, the exception is logged and nothing is
                // saved.
                m_oPlugin.GetActiveDoc().SetNativeData("Attachs", (String[])
                                                        oList.ToArray(typeof(string)));
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err("Tab.FileAttachTab.SaveSettings()", null, exception);
            }
        }

        private void AttachFileToPs(PubDoc pPubDoc, FileAttachment f)
        {
            double x, y;
            double fX = f.X;
            double fY = f.Y;

            // Metre values are scaled by the same factor OnGetPoint divides by, before the
            // document translates them.
            if (m_oPlugin.DefaultUnit() == "m")
            {
                fX *= 2834.6456879999996;
                fY *= 2834.6456879999996;
            }

            // First, translate the coordinates for post script.
            m_oPlugin.GetActiveDoc().TranslateCoordinates(fX, fY, out x, out y);

            pPubDoc.AddFileAttach(0, x, y, f.Path, false); // in PostScript 
        }

        private void AttachFileToPdf(PubDoc pPubDoc, FileAttachment f)
        {
            // construct to a valid Postscript units
            double x = f.X * 72d;
            double y = f.Y * 72d;

            // For metres the product is scaled again, e.g. X = 0.1 gives 0.1 × 72 × 39.370079 ≈
            // 283.46.
            if (m_oPlugin.DefaultUnit() == "m")
            {
                x *= 39.370079;
                y *= 39.370079;
            }

            // finally write it to PDF file
            // PubDoc.AddFileAttach takes a page number and refuses while a distillery document is set; the
            // attachment by layout name goes to the distillery document.
            pPubDoc.DistilleryDocs.PrimaryDocument.DoAddFileAttach(f.Layout, x, y, f.Path, false);
        }

        /// <summary>
        /// Every row whose layout names pSheetName is attached, so one sheet can get several
        /// attachments and rows for other sheets are skipped.
        /// </summary>
        public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
        {
            try
            {
                foreach (FileAttachment file in listView.Items)
                {
                    // Unless prefixSheets is true (false or null), the drawing-sheet prefix is
                    // stripped before comparing.
                    string name = (prefixSheets == true) ? file.Layout : RemoveSheetPrefix(file.Layout);
                    if (name == pSheetName)
                    {
                        // Without a distillery document the PostScript path is used; with one, the
                        // PDF path.
                        if (!pPubDoc.HasDistilleryDoc)
                        {
                            AttachFileToPs(pPubDoc, file);
                        }
                        else
                        {
                            AttachFileToPdf(pPubDoc, file);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err("Tab.FileAttachTab.OnAddPage()", null, exception);
            }
        }

        /// <summary>
        /// Replace removes every occurrence of the prefix, not just a leading one; with prefix text
        /// "P: ", "P: A" becomes "A", and names without it come back unchanged.
        /// </summary>
        public string RemoveSheetPrefix(string name)
        {
            string prefix = Properties.Resources.vtDrawingSheet + ": ";
            return name.Replace(prefix, "");
        }

        public override Bitmap PreviewBitmap =>
            LoadBitmapFromResource("Mirilix.Tab.FileAttach.bmp");

        /// <summary>
        /// Method to process Modify and Delete button based
        /// on if any item has been selected.
        /// </summary>
        public void ProcessSettings()
        {
            // Modify and Delete act on the selected row, so both are enabled only while a row is
            // selected.
            if (listView.Items.Count == 0 || 0 == listView.SelectedItems.Count)
            {
                buttonModify.Enabled = false;
                buttonDelete.Enabled = false;
            }
            else
            {
                buttonModify.Enabled = true;
                buttonDelete.Enabled = true;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
        #region Component Designer generated code

        #region Method: InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileAttachTab));
            this.groupBoxFileAttach = new System.Windows.Forms.GroupBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderX = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderY = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTab = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.groupBoxFileAttach.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxFileAttach
            // 
            this.groupBoxFileAttach.AccessibleDescription = null;
            this.groupBoxFileAttach.AccessibleName = null;
            resources.ApplyResources(this.groupBoxFileAttach, "groupBoxFileAttach");
            this.groupBoxFileAttach.BackgroundImage = null;
            this.groupBoxFileAttach.Controls.Add(this.buttonDelete);
            this.groupBoxFileAttach.Controls.Add(this.buttonModify);
            this.groupBoxFileAttach.Controls.Add(this.buttonAdd);
            this.groupBoxFileAttach.Controls.Add(this.listView);
            this.groupBoxFileAttach.Font = null;
            this.groupBoxFileAttach.Name = "groupBoxFileAttach";
            this.groupBoxFileAttach.TabStop = false;
            // 
            // buttonDelete
            // 
            this.buttonDelete.AccessibleDescription = null;
            this.buttonDelete.AccessibleName = null;
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.BackgroundImage = null;
            this.buttonDelete.Font = null;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonModify
            // 
            this.buttonModify.AccessibleDescription = null;
            this.buttonModify.AccessibleName = null;
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.BackgroundImage = null;
            this.buttonModify.Font = null;
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.AccessibleDescription = null;
            this.buttonAdd.AccessibleName = null;
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.BackgroundImage = null;
            this.buttonAdd.Font = null;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // listView
            // 
            this.listView.AccessibleDescription = null;
            this.listView.AccessibleName = null;
            resources.ApplyResources(this.listView, "listView");
            this.listView.BackgroundImage = null;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTitle,
            this.columnHeaderPath,
            this.columnHeaderX,
            this.columnHeaderY,
            this.columnHeaderTab});
            this.listView.Font = null;
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.StateImageList = this.imageList;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            // 
            // columnHeaderTitle
            // 
            resources.ApplyResources(this.columnHeaderTitle, "columnHeaderTitle");
            // 
            // columnHeaderPath
            // 
            resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
            // 
            // columnHeaderX
            // 
            resources.ApplyResources(this.columnHeaderX, "columnHeaderX");
            // 
            // columnHeaderY
            // 
            resources.ApplyResources(this.columnHeaderY, "columnHeaderY");
            // 
            // columnHeaderTab
            // 
            resources.ApplyResources(this.columnHeaderTab, "columnHeaderTab");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            // 
            // FileAttachTab
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxFileAttach);
            this.Name = "FileAttachTab";
            this.Load += new System.EventHandler(this.FileAttachTab_Load);
            this.groupBoxFileAttach.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            Add();
        }

        /// <summary>
        /// The new attachment's layout defaults to the active sheet; clearing m_bModify makes a
        /// later OnGetPoint append rather than replace.
        /// </summary>
        private void Add()
        {
            m_bModify = false;
            switch (ShowFileAttachForm(new FileAttachment(m_oPlugin.GetActiveDoc().CurrentSheetName)))
            {
                case DialogResult.OK:
                    // Appends the very instance the dialog edited, which ShowFileAttachForm left
                    // in m_otempFileAttachment.
                    listView.Items.Add(m_otempFileAttachment);
                    ProcessSettings();
                    break;
                case DialogResult.Retry:
                    GetPoint();
                    break;
                default:
                    break;
            }
        }

        private void buttonModify_Click(object sender, System.EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// Removes and reinserts at m_iIndex so the new item keeps the old row's position; a null
        /// argument leaves the list unchanged.
        /// </summary>
        private void Replace(FileAttachment pFileAttach)
        {
            if (null == pFileAttach)
            {
                return;
            }
            listView.Items.RemoveAt(m_iIndex);
            listView.Items.Insert(m_iIndex, pFileAttach);
        }

        private void Modify()
        {
            if (listView.SelectedIndices.Count == 0)
            {
                return;
            }
            m_iIndex = listView.SelectedIndices[0];
            m_bModify = true;
            // A copy is edited so Cancel leaves the listed row untouched; on OK the copy replaces
            // it.
            FileAttachment pFileAttach = ((FileAttachment)listView.SelectedItems[0]).copy();
            switch (ShowFileAttachForm(pFileAttach))
            {
                case DialogResult.OK:
                    Replace(m_otempFileAttachment);
                    break;
                case DialogResult.Retry:
                    GetPoint();
                    break;
                default:
                    break;
            }
        }

        private DialogResult ShowFileAttachForm(FileAttachment pFileAttach)
        {
            ArrayList layouts = new ArrayList();
            DialogResult dialogResult = System.Windows.Forms.DialogResult.None;
            try
            {
                // Get all the layouts which will be listed in combobox of the form.
                ANativeDoc doc = m_oPlugin.GetActiveDoc();
                // Each sheet name, in index order, becomes a choice in the dialog's layout box.
                int nSheetCount = doc.SheetCount;
                for (int index = 0; index < nSheetCount; index++)
                {
                    layouts.Add(doc.GetSheetName(index));
                }
                using (FileAttachForm fileAttachForm = new FileAttachForm(pFileAttach, m_oPlugin, layouts, m_oUnits))
                {
                    dialogResult = fileAttachForm.ShowDialog(this);
                    // Taken whatever the result, so after Cancel it holds the attachment passed
                    // in. If an exception is thrown before ShowDialog returns, it is logged and
                    // None is returned.
                    m_otempFileAttachment = fileAttachForm.File;
                }
            }
            catch (Exception exception)
            {
                PushbuttonPub.log.Err("Tab.FileAttachTab.ShowFileAttachForm()", null, exception);
            }
            return dialogResult;
        }

        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            Delete();
        }

        private void Delete()
        {
            if (0 == listView.SelectedIndices.Count)
            {
                return;
            }
            // MultiSelect is off, so the first selected index is the only one.
            listView.Items.RemoveAt(listView.SelectedIndices[0]);
            ProcessSettings();
        }

        private void listView_DoubleClick(object sender, System.EventArgs e)
        {
            Modify();
        }

        private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ProcessSettings();
        }

        private void FileAttachTab_Load(object sender, System.EventArgs e)
        {
        }

        private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The Delete key removes the selected row, the same as the Delete button.
            if (e.KeyCode == Keys.Delete)
            {
                Delete();
            }
        }
        #endregion
    }
}
