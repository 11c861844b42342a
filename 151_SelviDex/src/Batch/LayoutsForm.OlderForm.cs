/*
 * A modal dialog that asks whether to plot every page or only the pages checked in a list.
 * ShowLayouts saves the file names and layout, sets the title and calls setupLayouts, then shows
 * the dialog. setupLayouts adds the plugin's keywords, then the layouts and views that every
 * document found by name has in common, and drops duplicates. It then checks the entry that
 * matches the requested layout. GetLayoutsFromDoc intersects the per-document sets through
 * InsertLayoutsIntoSet. It enables Show All only when a file could not be found. After the dialog
 * closes, callers read SelectedPlotAll and CheckedItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;


namespace SelviDex.Batch
{
    /// <summary>
    /// Select layouts to output
    /// </summary>
    public class LayoutsForm : System.Windows.Forms.Form
    {
#pragma warning disable CS1591

        private RadioButton radioButtonPlotAll;
        private RadioButton radioButtonPlotSelected;
        private CheckedListBox checkedListBoxLayouts;
        private Button buttonOk;
        private Button buttonCancel;
        private Button buttonHelp;
        private Button buttonShowAll;
        private Container components = null;
        private ANativeDoc m_oANativeDoc;
        private IBatchCommandManager m_oBatchCommandManager;
        private APlugin m_oPlugin;
        private IList<string> m_oFileNames;
        private string m_sLayout;

        /// <summary>
        /// Relative help page that buttonHelp_Click passes to ShowHelp.
        /// </summary>
        private const string BATCH_OPTIONS = "html/Batch/Batch-Options.htm";

        public LayoutsForm(IBatchCommandManager pBcm)
        {
            this.m_oBatchCommandManager = pBcm;
            InitializeComponent();

            // Next trigger LocalizeTextContent() to be called just after the form has been constructed
            // but before it's shown to the user.
            this.LocalizeTextContent();

            // Only the ShowLayouts overload that takes a document assigns this field.
            this.m_oANativeDoc = null;

            // Localize the page descriptor (eg "sheets") and insert it into text which is
            // translated as a whole (eg "Sheets listed below are selected").
            this.radioButtonPlotAll.Text = string.Format(
                CoreLoc.Translated.BatchMsgLayoutPlotAll,
                Utilities.GetLocalizedKeyword(
                    Utilities.GetPluralDescriptor(pBcm.PbPub.Plugin.PageDescriptor)));
            // The "all" caption uses the plural page descriptor and this one uses the singular
            // form, for example "sheets" versus "sheet".
            this.radioButtonPlotSelected.Text = string.Format(
                CoreLoc.Translated.BatchMsgLayoutPlotSelected,
                Utilities.GetLocalizedKeyword(pBcm.PbPub.Plugin.PageDescriptor));
            this.buttonShowAll.Text = string.Format(
                CoreLoc.Translated.BatchMsgLayoutShowAll,
                Utilities.GetLocalizedKeyword(
                    Utilities.GetPluralDescriptor(pBcm.PbPub.Plugin.PageDescriptor)));

            // Cached from the same PbPub.Plugin the captions above used.
            this.m_oPlugin = this.m_oBatchCommandManager.PbPub.Plugin;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutsForm));
            this.radioButtonPlotAll = new System.Windows.Forms.RadioButton();
            this.radioButtonPlotSelected = new System.Windows.Forms.RadioButton();
            this.checkedListBoxLayouts = new System.Windows.Forms.CheckedListBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonShowAll = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButtonPlotAll
            // 
            resources.ApplyResources(this.radioButtonPlotAll, "radioButtonPlotAll");
            this.radioButtonPlotAll.Name = "radioButtonPlotAll";
            this.radioButtonPlotAll.Click += new System.EventHandler(this.radioButtonPlotAll_Click);
            // 
            // radioButtonPlotSelected
            // 
            this.radioButtonPlotSelected.Checked = true;
            resources.ApplyResources(this.radioButtonPlotSelected, "radioButtonPlotSelected");
            this.radioButtonPlotSelected.Name = "radioButtonPlotSelected";
            this.radioButtonPlotSelected.TabStop = true;
            this.radioButtonPlotSelected.Click += new System.EventHandler(this.radioButtonPlotAll_Click);
            // 
            // checkedListBoxLayouts
            // 
            resources.ApplyResources(this.checkedListBoxLayouts, "checkedListBoxLayouts");
            this.checkedListBoxLayouts.CheckOnClick = true;
            this.checkedListBoxLayouts.Name = "checkedListBoxLayouts";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            //
            // buttonShowAll
            //
            resources.ApplyResources(this.buttonShowAll, "buttonShowAll");
            this.buttonShowAll.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.buttonShowAll.Name = "buttonShowAll";
            this.buttonShowAll.Click += new System.EventHandler(this.buttonShowAll_Click);
            // 
            // LayoutsForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonShowAll);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.checkedListBoxLayouts);
            this.Controls.Add(this.radioButtonPlotSelected);
            this.Controls.Add(this.radioButtonPlotAll);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayoutsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Set all the strings which need to be localized to their localized value
        /// </summary>
        private void LocalizeTextContent()
        {
            // The code that's generated by the designer tags all the resources that need to be
            // localized with a resource name.  When we write the translation file, the software
            // knows which resource names to take the content from.
            this.Text = CoreLoc.Translated.Text_LayoutsForm;
            this.buttonHelp.Text = CoreLoc.Translated.ShowHelpToolStripMenuItem;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
        }
        #endregion

        private void processShow()
        {
            // The list is disabled while Plot All is checked, so its checks can't be edited then.
            // Otherwise it is re-enabled.
            if (this.radioButtonPlotAll.Checked)
            {
                this.checkedListBoxLayouts.Enabled = false;
                return;
            }
            else
                this.checkedListBoxLayouts.Enabled = true;
        }

        /// <summary>
        /// Both radio buttons are wired to this handler, so a click on either one updates the
        /// list's enabled state.
        /// </summary>
        private void radioButtonPlotAll_Click(object sender, System.EventArgs e)
        {
            this.processShow();
        }

        private void setupLayouts(IList<string> pFileNames, string pLayout, bool pShowAll)
        {
            // ShowLayouts clears the list before calling this method, so the keywords are added
            // again on every show. Keywords equal to LAYOUT_ALL or ending in "by Name" are
            // skipped.
            if (this.checkedListBoxLayouts.Items.Count == 0)
            {
                 List<string> pluginKeywords = this.m_oBatchCommandManager.PbPub.Plugin.BatchSupportedWhatToPlot;
                 foreach (string s in pluginKeywords)
                 {
                     // don't display "All *" keywords or anything with "by Name" at the end, 
                     // it's the list of layouts that are appended later
                     if (s != BatchConst.LAYOUT_ALL && !s.EndsWith("by Name"))
                     {
                         this.checkedListBoxLayouts.Items.Add(Utilities.GetLocalizedKeyword(s));
                     }
                 }
            }

            // These stay null when no file is found, because GetLayoutsFromDoc creates each set
            // only on the first document it finds.
            HashSet<string> commonLayouts = null;
            HashSet<string> commonViews = null;
            this.GetLayoutsFromDoc(pFileNames, ref commonLayouts, ref commonViews);

            // add the layouts common to all files
            if (commonLayouts != null && commonLayouts.Count > 0)
            {
                // Item AddRange takes object[], so the set is converted to an object array.
                this.checkedListBoxLayouts.Items.AddRange(commonLayouts.ToArray<object>());
            }

            // then add new list of views to the end
            if (commonViews != null && commonViews.Count > 0)
            {
                this.checkedListBoxLayouts.Items.AddRange(commonViews.ToArray<object>());
            }
            
            // localize the keywords and drop duplicates
            HashSet<string> set = new HashSet<string>();
            // The list is rebuilt from a set that uses the default case-sensitive comparison. An
            // entry that appears both as a keyword and as a layout remains once, but "Sheet1" and
            // "SHEET1" would both stay.
            foreach (object o in this.checkedListBoxLayouts.Items)
            {
                if (o is string)  // it should always be a string, but check or get an exception here
                    set.Add(Utilities.GetLocalizedKeyword((string)o));
            }
            this.checkedListBoxLayouts.Items.Clear();
            this.checkedListBoxLayouts.Items.AddRange(set.ToArray<string>());

            // Any value other than LAYOUT_ALL, including an empty string, selects Plot Selected.
            // pLayout must not be null, because its Length is read next.
            if (pLayout == BatchConst.LAYOUT_ALL)
                this.radioButtonPlotAll.Checked = true;
            else
                this.radioButtonPlotSelected.Checked = true;
            if (pLayout.Length > 0)
            {
                for (int i = 0; i < this.checkedListBoxLayouts.Items.Count; i++)
                {
                    // Items are compared in unlocalized form, so pLayout is matched as an
                    // unlocalized keyword. Every matching item is checked.
                    if (pLayout == Utilities.GetUnlocalizedKeyword((string)this.checkedListBoxLayouts.Items[i]))
                    {
                        this.checkedListBoxLayouts.SetItemChecked(i, true);
                    }
                }
            }
            // Setting Checked in code does not raise Click, so the list's enabled state is updated
            // here explicitly.
            this.processShow();
        }

        /// <summary>
        /// Looks up each file by name. For documents that are found, it narrows the sets to the
        /// layouts they all share. Views are collected only when the plugin's page descriptor is
        /// "Layout". For example, layouts {L1, L2} and {L2, L3} leave {L2}.
        /// </summary>
        private void GetLayoutsFromDoc(
            IList<String> pFileNames,
            ref HashSet<string> commonLayouts,
            ref HashSet<string> commonViews)
        {
            bool oneNotFound = false;
            foreach (String fileName in pFileNames)
            {
                ANativeDoc doc = this.m_oBatchCommandManager.PbPub.Plugin.GetDocByName(fileName, true);
                if (doc != null)
                {
                    // store in layouts variable
                    List<string> layouts = doc.FilterSheets(BatchConst.LAYOUT_ALL);
                    LayoutsForm.InsertLayoutsIntoSet(ref commonLayouts, layouts);

                    // then check for Views
                    if (this.m_oBatchCommandManager.PbPub.Plugin.PageDescriptor == "Layout")
                    {
                        layouts = doc.FilterSheets("All Views by Name");
                        LayoutsForm.InsertLayoutsIntoSet(ref commonViews, layouts);
                    }
                }
                // not found
                else if (!oneNotFound)
                {
                    // A single missing file is enough to set the flag; later misses change
                    // nothing.
                    oneNotFound = true;
                }
            }
            // Show All can be pressed only when at least one file was not found.
            this.buttonShowAll.Enabled = oneNotFound;
        }

        /// <summary>
        /// The first call creates a case-insensitive set holding this document's layouts. Later
        /// calls keep only the names also present here, in the spelling seen first. A null list
        /// counts as empty, so it empties the set from then on.
        /// </summary>
        private static void InsertLayoutsIntoSet(ref HashSet<string> commonLayouts, List<string> layouts)
        {
            if (layouts == null)
            {
                layouts = new List<string>();
            }

            if (commonLayouts == null)
            {
                commonLayouts = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                commonLayouts.AddRange(layouts);
            }
            else
            {
                commonLayouts.IntersectWith(layouts);
            }
        }

        public DialogResult ShowLayouts(
            System.Windows.Forms.IWin32Window pOwner, 
            IList<String> pFileNames,
            string pLayout)
        {
            this.checkedListBoxLayouts.Items.Clear();

            // If not multiple files then show file name in title bar.
            if (pFileNames.Count == 1)
            {
                this.Text = string.Format(
                    "{0} - {1}", 
                    Utilities.GetLocalizedKeyword(
                    Utilities.GetPluralDescriptor(this.m_oBatchCommandManager.PbPub.Plugin.PageDescriptor)),
                    pFileNames[0]);
            }
            else
            {
                this.Text = Utilities.GetLocalizedKeyword(
                    Utilities.GetPluralDescriptor(this.m_oBatchCommandManager.PbPub.Plugin.PageDescriptor));
            }

            this.m_sLayout = pLayout;
            this.m_oFileNames = pFileNames;
            this.setupLayouts(pFileNames, pLayout, false);

            return this.ShowDialog(pOwner);
        }

        /// <summary>
        /// Wraps the single file name in a list. The layouts are still gathered by looking the file
        /// up by name; pDoc is only stored.
        /// </summary>
        public DialogResult ShowLayouts(System.Windows.Forms.IWin32Window pOwner, ANativeDoc pDoc, string pFileName, string pLayout)
        {
            this.checkedListBoxLayouts.Items.Clear();

            this.m_oANativeDoc = pDoc;
            this.Text = string.Format(
                "{0} - {1}",
                Utilities.GetLocalizedKeyword(
                Utilities.GetPluralDescriptor(this.m_oBatchCommandManager.PbPub.Plugin.PageDescriptor)),
                pFileName);

            List<string> pFileNames = new List<string>();
            pFileNames.Add(pFileName);

            this.m_sLayout = pLayout;
            this.m_oFileNames = pFileNames;
            this.setupLayouts(pFileNames, pLayout, false);

            return this.ShowDialog(pOwner);
        }
        #region events

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            BatchCommandManagerRedux.ShowHelp(LayoutsForm.BATCH_OPTIONS);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Both properties are meant to be read after ShowDialog returns, when the user's choice is
        /// final.
        /// </summary>
        public bool SelectedPlotAll { get { return radioButtonPlotAll.Checked; } }
        public CheckedListBox.CheckedItemCollection CheckedItems { get { return checkedListBoxLayouts.CheckedItems; } }
        #endregion

        /// <summary>
        /// The button closes the dialog with DialogResult.Retry through its DialogResult property.
        /// This handler adds nothing to that.
        /// </summary>
        private void buttonShowAll_Click(object sender, EventArgs e)
        {
        }
  
        #pragma warning restore CS1591
}
}
