/*
 * Lists, adds, edits and deletes the signature appearances of one digital ID. SetID must run
 * before the dialog is shown: it stores the ID, titles the window with the subject's common name
 * and fills the list view, with each row's Tag holding its SignatureAppearance. Add, Edit and a
 * double-click open DialogSignatureAppearance on an appearance object. Adding and deleting change
 * the ID's Appearances collection at once rather than on OK. Edit and Delete are enabled only
 * while a row is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using static Mirilix.Framework.Support.Security.DigitalIDManager;
using DradeZa.Forms.Signature;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Signatures
{
    internal class DialogManageAppearances : Dialog
    {
        #region designer variables

        private IContainer components;
        private ListView listView;
        private Button buttonAdd;
        private Button buttonEdit;
        private Button buttonDelete;
        private ColumnHeader columnHeaderAppearances;
        private ToolTip toolTip;

        #endregion

        /// <summary>
        /// The ID whose appearances are shown; null until SetID, and the handlers read it.
        /// </summary>
        private ADigitalID _digitalID;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogManageAppearances));
            this.listView = new ListView();
            this.columnHeaderAppearances = new ColumnHeader();
            this.buttonAdd = new Button();
            this.buttonEdit = new Button();
            this.buttonDelete = new Button();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderAppearances});
            this.listView.Name = "listView";
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(listView_SelectedIndexChanged);
            this.listView.MouseDown += new MouseEventHandler(listView_DoubleClick);
            // 
            // columnHeaderAppearances
            // 
            resources.ApplyResources(this.columnHeaderAppearances, "columnHeaderAppearances");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Image = Mirilix.Properties.Resources.plus;
            this.buttonAdd.Name = "buttonAdd";
            this.toolTip.SetToolTip(this.buttonAdd, resources.GetString("buttonAdd.ToolTip"));
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Image = Mirilix.Properties.Resources.properties;
            this.buttonEdit.Name = "buttonEdit";
            this.toolTip.SetToolTip(this.buttonEdit, resources.GetString("buttonEdit.ToolTip"));
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = Mirilix.Properties.Resources.delete;
            this.buttonDelete.Name = "buttonDelete";
            this.toolTip.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // DialogManageAppearances
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.listView);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonEdit);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Name = "DialogManageAppearances";
            this.Load += new System.EventHandler(this.DialogManageAppearances_Load);
            this.Controls.SetChildIndex(this.buttonEdit, 0);
            this.Controls.SetChildIndex(this.buttonDelete, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.listView, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region constructor

        public DialogManageAppearances()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the appearances of the given ID; called before the dialog is shown.
        /// </summary>
        public void SetID(ADigitalID pDigitalID)
        {
            _digitalID = pDigitalID;
            Text = string.Format(Resources.StrDialogManageAppearancesTitleFormat, pDigitalID.Subject.CommonName);
            LoadAppearances();
        }
        #endregion
        
        #region methods

        private void LoadAppearances()
        {
            // Each row shows the title and keeps the appearance in Tag, so the handlers can map a
            // row back to its object.
            foreach (SignatureAppearance appearance in _digitalID.Appearances)
            {
                var item = new ListViewItem(appearance.Title);
                item.Tag = appearance;
                listView.Items.Add(item);
            }
            UpdateButtonEnables();
        }

        /// <summary>
        /// Only the first selected row counts; with no selection this returns null, which also
        /// covers a Tag that is not a SignatureAppearance.
        /// </summary>
        private SignatureAppearance SelectedAppearance
        {
            get
            {
                if (listView.SelectedItems.Count > 0)
                    return listView.SelectedItems[0].Tag as SignatureAppearance;
                return null;
            }
        }

        /// <summary>
        /// Runs after loading and on every selection change, so the two buttons follow the
        /// selection.
        /// </summary>
        private void UpdateButtonEnables()
        {
            SignatureAppearance item = SelectedAppearance;
            buttonEdit.Enabled = item != null; //contains item?
            buttonDelete.Enabled = item != null; //contains item?
        }

        /// <summary>
        /// On OK, the title is copied back into the first selected row so the list shows the edited
        /// name.
        /// </summary>
        private void EditAppearance(SignatureAppearance pAppearance)
        {
            DialogSignatureAppearance dialog = new DialogSignatureAppearance();
            dialog.SetIDAndAppearance(_digitalID, pAppearance);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                ListViewItem item = listView.SelectedItems[0];
                item.Text = pAppearance.Title;
            }
        }
        #endregion
        
        #region event handlers

        private void DialogManageAppearances_Load(object sender, EventArgs e)
        {
            // Positions the Add, Edit and Delete buttons against the list view once the form has
            // loaded.
            FormsUtil.LayoutVerticalButtons(listView, new Button[] { buttonAdd, buttonEdit, buttonDelete });
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonEnables();
        }

        void listView_DoubleClick(object sender, MouseEventArgs e)
        {
            // A click count of 2 on MouseDown is the second press of a double-click. GetItemAt
            // returns null over empty space, so those clicks do nothing.
            if (e.Clicks == 2)
            {
                ListViewItem item = listView.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    EditAppearance( item.Tag as SignatureAppearance );
                }
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // The new appearance joins the ID and the list only if the editor returns OK; on
            // cancel it is dropped.
            SignatureAppearance appearance = new SignatureAppearance();
            DialogSignatureAppearance dialog = new DialogSignatureAppearance();
            dialog.SetIDAndAppearance(_digitalID, appearance);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                _digitalID.Appearances.Add(appearance);
                ListViewItem item = new ListViewItem(appearance.Title);
                item.Tag = appearance;
                listView.Items.Add(item);
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            SignatureAppearance item = SelectedAppearance;
            if (item != null)
            {
                EditAppearance(item);
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // The appearance leaves the ID's collection and its row leaves the list together; with
            // no selection nothing happens.
            if (listView.SelectedItems.Count > 0)
            {
                ListViewItem item = listView.SelectedItems[0];
                var app = item.Tag as SignatureAppearance;
                _digitalID.Appearances.Remove(app);
                listView.Items.Remove(item);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            
        }
        #endregion

    }
}
