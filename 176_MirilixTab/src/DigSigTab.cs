/*
 * Keeps a list of signature fields and adds them to published pages. Each field has a name, a
 * description, two corner points and a layout name, and is edited through DigSigForm. Add and
 * Modify open the dialog. A Retry result calls GetRectangle, and OnGetRectangle reopens the dialog
 * with the corners it receives, so m_oTempDigSig, m_bModify and m_iIndex must stay valid between
 * those calls. The list is stored in the active document's native data under "DigSigs" as seven
 * strings per signature. OnAddPage adds each signature whose layout matches the sheet, through
 * either the PostScript route or the distillery route.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelviDex;
using SelviDex.GUI;
using Mirilix.Windows.Utilities;
using Mirilix.Tab.Properties;

namespace Mirilix.Tab
{
    public class DigSigTab : ATabin
    {
        private System.Windows.Forms.GroupBox groupBoxDigSig;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.Button buttonDelete;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The signature currently in the dialog round trip. ShowDigSigForm sets it from the
        /// dialog's result, and OnGetRectangle and LayoutName read it.
        /// </summary>
        private DigSig			m_oTempDigSig;
        /// <summary>
        /// Chooses what OK does after a rectangle pick: true replaces the row at m_iIndex, false
        /// appends a new row.
        /// </summary>
        private bool			m_bModify;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ColumnHeader columnHeaderTitle;
        private System.Windows.Forms.ColumnHeader columnHeaderDescription;
        private System.Windows.Forms.ColumnHeader columnHeaderX1;
        private System.Windows.Forms.ColumnHeader columnHeaderY1;
        private System.Windows.Forms.ColumnHeader columnHeaderX2;
        private System.Windows.Forms.ColumnHeader columnHeaderY2;
        private System.Windows.Forms.ColumnHeader columnHeaderTab;
        /// <summary>
        /// Row position captured by Modify; Replace removes and reinserts at this index, so it must
        /// be set before any replace.
        /// </summary>
        private int				m_iIndex;

        public DigSigTab()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            // Starts with no signature in progress and in add mode, so OnGetRectangle does nothing
            // until Add or Modify has run.
            base.HelpContextID	= 49;
            this.m_oTempDigSig	= null;
            this.m_bModify		= false;
        }

        public override string LayoutName
        {
            get
            {
                // Null when no signature is being edited.
                if (this.m_oTempDigSig == null)
                    return null;

                return this.m_oTempDigSig.Layout;
            }
        }

        /// <summary>
        /// Writes the received corners into the in-progress signature and reopens the dialog. When
        /// the default unit is "m", each value is divided by 2834.645688, which equals 72 ×
        /// 39.370079. For example, 2834.645688 becomes 1.0. AddDigitalSigPostscript multiplies by
        /// the same factor, so a stored 1.0 goes back to 2834.645688. Any other unit stores the
        /// values unchanged.
        /// </summary>
        public override void OnGetRectangle(double x1, double y1, double x2, double y2)
        {
            if (this.m_oTempDigSig == null)
                return;

            if (this.m_oPlugin.DefaultUnit() == "m")
            {
                this.m_oTempDigSig.X1 = x1 / 2834.6456879999996;
                this.m_oTempDigSig.Y1 = y1 / 2834.6456879999996;
                this.m_oTempDigSig.X2 = x2 / 2834.6456879999996;
                this.m_oTempDigSig.Y2 = y2 / 2834.6456879999996;
            }
            else
            {
                this.m_oTempDigSig.X1 = x1;
                this.m_oTempDigSig.Y1 = y1;
                this.m_oTempDigSig.X2 = x2;
                this.m_oTempDigSig.Y2 = y2;
            }

            // Retry requests another rectangle, which keeps the same temp signature and mode. OK
            // stores it by replacing or appending. Any other result drops the edit.
            switch (this.ShowDigSigForm(this.m_oTempDigSig))
            {
                case DialogResult.Retry:
                    this.GetRectangle();
                    break;
                case System.Windows.Forms.DialogResult.OK:
                    if(this.m_bModify)
                        this.Replace(this.m_oTempDigSig);
                    else
                        this.listView.Items.Add(this.m_oTempDigSig);
                    
                    this.ProcessSettings();
                    break;
            }
        }

        public override System.Drawing.Bitmap PreviewBitmap 
        { 
            // Each read calls LoadBitmapFromResource again; nothing is cached here.
            get { return base.LoadBitmapFromResource("Mirilix.Tab.hand2.bmp"); } 
        }

        public override Point PreviewHotSpot 
        {
            get { return new Point(31, 31); } 
        }
 
        public override void OnOk(object sender, EventArgs e)
        {
            // Accepting the tab writes the current list back into the active document.
            this.SaveSettings();
        }

        public override void LoadSettings()
        {
            // An empty path selects the active document's own native data rather than a file.
            this.LoadSettingsFromFile("");
        }

        /// <summary>
        /// Rebuilds the list from a flat string array read with a stride of seven: name,
        /// description, X1, Y1, X2, Y2, layout. For example, 14 strings give two rows. A null
        /// active document or missing data leaves the list empty and returns before ProcessSettings
        /// runs.
        /// </summary>
        public override void LoadSettingsFromFile(string pathName)
        {
            this.listView.Items.Clear();

            try
            {
                ANativeDoc activeDoc = this.m_oPlugin.GetActiveDoc();
                string[] sa = string.IsNullOrEmpty(pathName)
                                  ? activeDoc?.GetNativeData("DigSigs")
                                  : activeDoc?.GetNativeDataFromFile("DigSigs", pathName);
                if (sa == null) return;

                for (int i = 0; i < sa.Length; i += 7)
                {
                    // The row is added before its fields are filled. A parse error or a length
                    // that is not a multiple of seven therefore leaves the rows read so far,
                    // including the partly filled one, then logs the error.
                    DigSig d	= (DigSig)this.listView.Items.Add(new DigSig());
                    d.Name		= sa[i];
                    d.Description = sa[i + 1];
                    // Parsed with PushbuttonPub.NFI, the same provider SaveSettings formats with,
                    // so stored text reads back to the same numbers.
                    d.X1		= Double.Parse(sa[i + 2], PushbuttonPub.NFI);
                    d.Y1		= Double.Parse(sa[i + 3], PushbuttonPub.NFI);
                    d.X2		= Double.Parse(sa[i + 4], PushbuttonPub.NFI);
                    d.Y2		= Double.Parse(sa[i + 5], PushbuttonPub.NFI);
                    d.Layout	= sa[i + 6];
                }
            }
            catch(Exception e)
            {
                PushbuttonPub.log.Err("Tab.DigSigTab.LoadSettings()", null, e);
            }
            
            this.ProcessSettings();
        }

        public override void SaveSettings()
        {
            // Flattens rows in list order into the same seven-strings-per-signature layout that
            // LoadSettingsFromFile reads.
            ArrayList sa = new ArrayList();

            try
            {
                foreach (DigSig d in this.listView.Items)
                {
                    sa.Add(d.Name);
                    sa.Add(d.Description);
                    sa.Add(d.X1.ToString(PushbuttonPub.NFI));
                    sa.Add(d.Y1.ToString(PushbuttonPub.NFI));
                    sa.Add(d.X2.ToString(PushbuttonPub.NFI));
                    sa.Add(d.Y2.ToString(PushbuttonPub.NFI));
                    sa.Add(d.Layout);
                }

                // If anything fails, including a null active document, the error is logged and
                // nothing is written.
                this.m_oPlugin.GetActiveDoc().SetNativeData("DigSigs", (string[])sa.ToArray(typeof(string)));
            }
            catch(Exception e)
            {
                PushbuttonPub.log.Err("Tab.DigSigTab.SaveSettings()", null, e);
            }
        }

        /// <summary>
        /// PostScript route. Stored values are scaled back by 2834.645688 for the "m" unit. Both
        /// corners then go through the document's TranslateCoordinates before PubDoc.AddDigSig gets
        /// them.
        /// </summary>
        public void AddDigitalSigPostscript(PubDoc pPubDoc, DigSig d)
        {
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            double tempX1 = d.X1;
            double tempY1 = d.Y1;
            double tempX2 = d.X2;
            double tempY2 = d.Y2;

            if (m_oPlugin.DefaultUnit() == "m")
            {
                tempX1 = tempX1 * 2834.6456879999996;
                tempY1 = tempY1 * 2834.6456879999996;
                tempX2 = tempX2 * 2834.6456879999996;
                tempY2 = tempY2 * 2834.6456879999996;
            }
            m_oPlugin.GetActiveDoc().TranslateCoordinates(tempX1, tempY1, out x1, out y1);
            m_oPlugin.GetActiveDoc().TranslateCoordinates(tempX2, tempY2, out x2, out y2);

            pPubDoc.AddDigSig(0, x1, y1, x2, y2, d.Name, d.Description);
        }

        /// <summary>
        /// Distillery route. Values are multiplied by 72, and also by 39.370079 for the "m" unit.
        /// For example, a stored X1 of 0.5 in "m" gives 0.5 × 72 × 39.370079 ≈ 1417.32, the same
        /// total factor as the PostScript route.
        /// </summary>
        public void AddDigitalSigPdf(PubDoc pPubDoc, DigSig d)
        {
            double x1 = 72 * d.X1;
            double y1 = 72 * d.Y1;
            double x2 = 72 * d.X2;
            double y2 = 72 * d.Y2;
		
            if (m_oPlugin.DefaultUnit() == "m")
            {
                x1 = x1 * 39.370079;
                y1 = y1 * 39.370079;
                x2 = x2 * 39.370079;
                y2 = y2 * 39.370079;
            }

            // The signature field by layout name goes to the distillery document.
            pPubDoc.DistilleryDocs.PrimaryDocument.DoAddDigSig(d.Layout, x1, y1, x2, y2, d.Name, d.Description);
        }

        /// <summary>
        /// Adds every signature whose layout equals the sheet name. When prefixSheets is true, the
        /// raw layout is compared. When it is null or false, the sheet prefix is stripped first. An
        /// exception stops the loop, so later signatures are skipped for that page.
        /// </summary>
        public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
        {
            try
            {
                foreach (DigSig d in this.listView.Items)
                {
                    var val = prefixSheets != null && (bool) prefixSheets ? d.Layout : RemoveSheetPrefix(d.Layout);

                    if (val != pSheetName) continue;

                    // Uses the distillery document when the PubDoc has one, otherwise the
                    // PostScript route.
                    if (!pPubDoc.HasDistilleryDoc)
                        this.AddDigitalSigPostscript(pPubDoc, d);
                    else
                        this.AddDigitalSigPdf(pPubDoc, d);
                }
            }
            catch(Exception e)
            {
                PushbuttonPub.log.Err("Tab.DigSigTab.OnAddPage()", null, e);
            }
        }

        /// <summary>
        /// Removes every occurrence of the vtDrawingSheet resource text followed by ": ". If that
        /// text is P, "P: Plan" becomes "Plan". Names without it are returned unchanged.
        /// </summary>
        public string RemoveSheetPrefix(string name)
        {
            string prefix = Mirilix.Tab.Properties.Resources.vtDrawingSheet + ": ";
            return name.Replace(prefix, "");
        }

        /// <summary>
        /// Modify and Delete act only on a selected row, so both are enabled only while one is
        /// selected.
        /// </summary>
        public void ProcessSettings()
        {
            if (this.listView.Items.Count < 1 || this.listView.SelectedItems.Count < 1)
            {
                this.buttonModify.Enabled = false;
                this.buttonDelete.Enabled = false;
            }
            else
            {
                this.buttonModify.Enabled = true;
                this.buttonDelete.Enabled = true;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Additional Functions
        /// <summary>
        /// Offers every sheet of the active document as a layout choice. It passes the lowercased
        /// names of all listed rows, including the one being modified, together with the mode flag.
        /// The dialog's DigitalSignature is kept in m_oTempDigSig whatever the result, so a Retry
        /// carries it to OnGetRectangle.
        /// </summary>
        private System.Windows.Forms.DialogResult ShowDigSigForm(DigSig pDigSig)
        {
            ArrayList aLayouts = new ArrayList();
            ArrayList existingNames = new ArrayList();
            int layoutCount = this.m_oPlugin.GetActiveDoc().SheetCount;

            for (int i = 0; i < layoutCount; i++)
            {
                aLayouts.Add(this.m_oPlugin.GetActiveDoc().GetSheetName(i));
            }

            foreach (DigSig ds in this.listView.Items)
            {
                existingNames.Add(ds.Name.ToLower());
            }

            DigSigForm dlg = new DigSigForm(pDigSig, aLayouts, this.m_oPlugin, m_oUnits, existingNames, this.m_bModify);

            var digSigFormShowResult = dlg.ShowDialog(this);

            this.m_oTempDigSig = dlg.DigitalSignature;
            return digSigFormShowResult;
        }

        /// <summary>
        /// Captures the row index and sets modify mode before the dialog opens. The dialog gets a
        /// copy, and the listed row is replaced only on OK.
        /// </summary>
        private void Modify()
        {
            if (this.listView.SelectedIndices.Count < 1)
                return;

            this.m_iIndex = this.listView.SelectedIndices[0];
            this.m_bModify = true;
            DigSig d = ((DigSig)this.listView.SelectedItems[0]).copy();
            switch (this.ShowDigSigForm(d))
            {
                case DialogResult.Retry:
                    this.GetRectangle();
                    break;
                case System.Windows.Forms.DialogResult.OK:
                    this.Replace(this.m_oTempDigSig);
                    break;
            }
        }

        /// <summary>
        /// A null signature leaves the list untouched. Otherwise the row at m_iIndex is swapped in
        /// place, keeping its position.
        /// </summary>
        private void Replace(DigSig pDigSig)
        {
            if (pDigSig == null)
                return;

            this.listView.Items.RemoveAt(this.m_iIndex);
            this.listView.Items.Insert(m_iIndex, pDigSig);
        }

        /// <summary>
        /// New signatures default to the active document's current sheet; OK appends them at the
        /// end.
        /// </summary>
        private void Add()
        {
            this.m_bModify = false;
            switch (this.ShowDigSigForm(new DigSig(this.m_oPlugin.GetActiveDoc().CurrentSheetName)))
            {
                case DialogResult.Retry:
                    this.GetRectangle();
                    break;
                case System.Windows.Forms.DialogResult.OK:
                    this.listView.Items.Add(this.m_oTempDigSig);
                    this.ProcessSettings();
                    break;
            }
        }

        /// <summary>
        /// MultiSelect is off, so the first selected index is the only one.
        /// </summary>
        private void Delete()
        {
            if (this.listView.SelectedIndices.Count < 1)
                return;

            this.listView.Items.RemoveAt(this.listView.SelectedIndices[0]);
            this.ProcessSettings();
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigSigTab));
            this.groupBoxDigSig = new System.Windows.Forms.GroupBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderX1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderY1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderX2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderY2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTab = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            groupBoxDigSig.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDigSig
            // 
            this.groupBoxDigSig.AccessibleDescription = null;
            this.groupBoxDigSig.AccessibleName = null;
            resources.ApplyResources(this.groupBoxDigSig, "groupBoxDigSig");
            this.groupBoxDigSig.BackgroundImage = null;
            this.groupBoxDigSig.Controls.Add(this.buttonDelete);
            this.groupBoxDigSig.Controls.Add(this.buttonModify);
            this.groupBoxDigSig.Controls.Add(this.buttonAdd);
            this.groupBoxDigSig.Controls.Add(this.listView);
            this.groupBoxDigSig.Font = null;
            this.groupBoxDigSig.Name = "groupBoxDigSig";
            this.groupBoxDigSig.TabStop = false;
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
            this.columnHeaderDescription,
            this.columnHeaderX1,
            this.columnHeaderY1,
            this.columnHeaderX2,
            this.columnHeaderY2,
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
            // columnHeaderDescription
            // 
            resources.ApplyResources(this.columnHeaderDescription, "columnHeaderDescription");
            // 
            // columnHeaderX1
            // 
            resources.ApplyResources(this.columnHeaderX1, "columnHeaderX1");
            // 
            // columnHeaderY1
            // 
            resources.ApplyResources(this.columnHeaderY1, "columnHeaderY1");
            // 
            // columnHeaderX2
            // 
            resources.ApplyResources(this.columnHeaderX2, "columnHeaderX2");
            // 
            // columnHeaderY2
            // 
            resources.ApplyResources(this.columnHeaderY2, "columnHeaderY2");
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
            // DigSigTab
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxDigSig);
            this.Name = "DigSigTab";
            groupBoxDigSig.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            this.Add();
        }

        private void buttonModify_Click(object sender, System.EventArgs e)
        {
            this.Modify();
        }

        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            this.Delete();
        }

        /// <summary>
        /// Keeps the button states in step with the selection.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.ProcessSettings();
        }

        /// <summary>
        /// Double-clicking a row edits it, the same as the Modify button.
        /// </summary>
        private void listView_DoubleClick(object sender, System.EventArgs e)
        {
            this.Modify();
        }

        /// <summary>
        /// Only the Delete key is handled; it removes the selected row.
        /// </summary>
        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                this.Delete();
        }
    }

    /// <summary>
    /// A list row that also holds one signature's data. The name and the coordinate fields are
    /// mirrored into subitems 0 to 5, and the localized layout goes into subitem 6. Subitem 0 is
    /// the item's own text, and Init adds six more, so indices 0 to 6 exist for the seven columns.
    /// </summary>
    public class DigSig : ListViewItem
    {
        private string m_sName;
        private string m_sDescription;
        private double m_dX1;
        private double m_dY1;
        private double m_dX2;
        private double m_dY2;
        private string m_sLayout;
        /// <summary>
        /// Localized form of the layout, shown in the list. m_sLayout keeps the raw name used for
        /// matching and saving.
        /// </summary>
        private string m_sDisplayLayout;

        public DigSig()
        {
            this.Init();
            this.m_sLayout = "";
            this.m_sDisplayLayout = "";
            this.SubItems.Add(this.m_sLayout);
        }

        /// <summary>
        /// Shows the localized layout while keeping pLayout as given.
        /// </summary>
        public DigSig(string pLayout)
        {
            this.Init();
            this.m_sLayout = pLayout;
            this.m_sDisplayLayout = LocalizationUtil.GetLocalizedKeyword(pLayout);
            this.SubItems[6].Text = this.m_sDisplayLayout;
        }

        /// <summary>
        /// Resets all fields and adds six subitems after the text subitem, so that every setter's
        /// index exists.
        /// </summary>
        private void Init()
        {
            this.m_sName = "";
            this.m_sDescription = "";
            this.m_dX1 = 0.0;
            this.m_dY1 = 0.0;
            this.m_dX2 = 0.0;
            this.m_dY2 = 0.0;
            this.SubItems.Add(this.m_sName);
            this.SubItems.Add(this.m_sDescription);
            this.SubItems.Add(this.m_dX1.ToString());
            this.SubItems.Add(this.m_dY1.ToString());
            this.SubItems.Add(this.m_dX2.ToString());
            this.SubItems.Add(this.m_dY2.ToString());
            this.StateImageIndex = 0;
        }

        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                // Written to subitem 0, the row text in the first column.
                this.SubItems[0].Text = value;
                this.m_sName = value;
            }
        }

        public string Description
        {
            get
            {
                return this.m_sDescription;
            }
            set
            {
                this.SubItems[1].Text = value;
                this.m_sDescription = value;
            }
        }

        public double X1
        {
            get
            {
                return this.m_dX1;
            }
            set
            {
                // The list shows value.ToString(); saved text is formatted separately with
                // PushbuttonPub.NFI.
                this.SubItems[2].Text = value.ToString();
                this.m_dX1 = value;
            }
        }

        public double Y1
        {
            get
            {
                return this.m_dY1;
            }
            set
            {
                this.SubItems[3].Text = value.ToString();
                this.m_dY1 = value;
            }
        }

        public double X2
        {
            get
            {
                return this.m_dX2;
            }
            set
            {
                this.SubItems[4].Text = value.ToString();
                this.m_dX2 = value;
            }
        }

        public double Y2
        {
            get
            {
                return this.m_dY2;
            }
            set
            {
                this.SubItems[5].Text = value.ToString();
                this.m_dY2 = value;
            }
        }

        public string Layout
        {
            get
            {
                return this.m_sLayout;
            }
            set
            {
                // Display text is localized, but the getter returns the raw value, which OnAddPage
                // compares with sheet names.
                this.m_sDisplayLayout = LocalizationUtil.GetLocalizedKeyword(value);
                this.SubItems[6].Text = this.m_sDisplayLayout;
                this.m_sLayout = value;
            }
        }

        /// <summary>
        /// Builds a new row that is in no list, using the layout constructor and then the setters,
        /// so every subitem is filled from the copied values.
        /// </summary>
        public DigSig copy()
        {
            DigSig d = new DigSig(this.m_sLayout);
            d.Name = this.m_sName;
            d.Description = this.m_sDescription;
            d.X1 = this.m_dX1;
            d.Y1 = this.m_dY1;
            d.X2 = this.m_dX2;
            d.Y2 = this.m_dY2;
            return d;
        }
    }
}
