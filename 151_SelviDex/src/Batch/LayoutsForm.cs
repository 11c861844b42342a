/*
 * A dialog for choosing between plotting every page and plotting a checked subset. A ShowLayouts
 * overload clears the list, stores the files and layout, and calls setupLayouts. setupLayouts
 * fills the list with the plugin's supported plot options plus the sheet names shared by every
 * file the plugin can return a document for, then checks the preset layout. The dialog runs
 * modally; callers read SelectedPlotAll and CheckedItems once it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Plugin.Localization;

namespace SelviDex.Batch
{
	public partial class LayoutsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The help file and batch manager are stored before InitializeComponent. The radio and
		/// Show All texts are set after LocalizeTextContent from the plugin's page descriptor, so
		/// they replace the resource texts.
		/// </summary>
		public LayoutsForm(IBatchCommandManager pBcm, string helpFile)
		{
		//
			// Required for Windows Form Designer support
			//
			m_oBatchCommandManager = pBcm;
		    this.BATCH_OPTIONS = helpFile;
			InitializeComponent();
            LocalizeTextContent();
			m_oANativeDoc = null;

            // The plural form of the page descriptor fills the "plot all" and "show all" texts;
            // the singular form fills the "plot selected" text.
            this.radioButtonPlotAll.Text = string.Format(CoreLoc.Translated.BatchMsgLayoutPlotAll, Utilities.GetLocalizedKeyword(Utilities.GetPluralDescriptor(pBcm.PbPub.Plugin.PageDescriptor)));
            this.radioButtonPlotSelected.Text = string.Format(CoreLoc.Translated.BatchMsgLayoutPlotSelected, Utilities.GetLocalizedKeyword(pBcm.PbPub.Plugin.PageDescriptor));
            this.buttonShowAll.Text = string.Format(CoreLoc.Translated.BatchMsgLayoutShowAll, Utilities.GetLocalizedKeyword(Utilities.GetPluralDescriptor(pBcm.PbPub.Plugin.PageDescriptor)));
            m_oPlugin = m_oBatchCommandManager.PbPub.Plugin;
		}

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_LayoutsForm;
            this.buttonHelp.Text = CoreLoc.Translated.ShowHelpToolStripMenuItem;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
        }
        #region Member Variables
		private ANativeDoc m_oANativeDoc;
        private IBatchCommandManager m_oBatchCommandManager;
        private APlugin m_oPlugin;
		/// <summary>
		/// These two fields hold the arguments of the latest ShowLayouts call.
		/// </summary>
		System.Collections.Generic.IList<string> m_oFileNames;
        private string m_sLayout;
        private readonly string BATCH_OPTIONS;
        #endregion

        #region Private Member Functions
        #region Event Handlers
        /// <summary>
        /// The list is enabled only while the Selected radio is on. Both radios' Click events come
        /// here, and setupLayouts calls this at its end so the state follows the radio it chose in
        /// code.
        /// </summary>
        private void processShow() 
		{
			if (radioButtonPlotAll.Checked)
			{
				checkedListBoxLayouts.Enabled = false;
			}
			else
			{
				checkedListBoxLayouts.Enabled = true;
			}
		}

		private void radioButtonPlotAll_Click(object sender, System.EventArgs e)
		{
			processShow();
		}
        #endregion

        /// <summary>
        /// Shows the layouts.
        /// </summary>
        /// <param name="pFileNames">The p file names.</param>
        /// <param name="pLayout">The p layout.</param>
        private void setupLayouts(IList<string> pFileNames, string pLayout, bool pShowAll)
        {
            // Options are added only to an empty list; both ShowLayouts overloads clear it first,
            // so each show rebuilds it. The all-layouts constant and any option ending in "by
            // Name" are skipped.
            if (checkedListBoxLayouts.Items.Count == 0)
            {
                List<string> layoutList = m_oBatchCommandManager.PbPub.Plugin.BatchSupportedWhatToPlot;
                foreach (string layoutOption in layoutList)
                {
                    if (layoutOption != BatchConst.LAYOUT_ALL && !layoutOption.EndsWith("by Name"))
                    {
                        checkedListBoxLayouts.Items.Add(Utilities.GetLocalizedKeyword(layoutOption));
                    }
                }
            }

            // A null set means no document has been read yet; GetLayoutsFromDoc creates each set
            // on the first document and intersects it after that.
            HashSet<String> commonLayouts = null;
            HashSet<String> commonViews = null;
            GetLayoutsFromDoc(pFileNames, ref commonLayouts,  ref commonViews);
            
            if ((commonLayouts != null) && (commonLayouts.Count > 0))
                checkedListBoxLayouts.Items.AddRange(commonLayouts.ToArray());
            if ((commonViews != null) && (commonViews.Count > 0))
                checkedListBoxLayouts.Items.AddRange(commonViews.ToArray());
            
            // The list is rebuilt through a case-sensitive HashSet of localized strings, so a
            // document name equal to a localized option appears only once. The new order is the
            // set's enumeration order.
            HashSet<String> commonLayoutViews = new HashSet<string>();
            foreach (object item in checkedListBoxLayouts.Items)
            {
                if (item is string)
                {
                    commonLayoutViews.Add(Utilities.GetLocalizedKeyword((string)item));
                }
            }

            checkedListBoxLayouts.Items.Clear();
            checkedListBoxLayouts.Items.AddRange(commonLayoutViews.ToArray());

            // pLayout must not be null. LAYOUT_ALL selects Plot All. Otherwise, each item whose
            // unlocalized text exactly equals pLayout is checked, and an empty pLayout checks
            // nothing.
            if (pLayout == BatchConst.LAYOUT_ALL)
            {
                radioButtonPlotAll.Checked = true;
            }
            else
            {
                radioButtonPlotSelected.Checked = true;
            }
            if (pLayout.Length > 0)
            {
                for (int iii = 0; iii < checkedListBoxLayouts.Items.Count; ++iii)
                {
                    if (pLayout == Utilities.GetUnlocalizedKeyword((string)(checkedListBoxLayouts.Items[iii])))
                    {
                        checkedListBoxLayouts.SetItemChecked(iii, true);
                    }
                }
            }
            processShow();
        }

        /// <summary>
        /// Files for which GetDocByName returns null do not narrow the sets; they only enable Show
        /// All. Views by name are gathered only when the page descriptor is exactly "Layout".
        /// </summary>
        private void GetLayoutsFromDoc(IList<string> pFileNames, ref HashSet<string> commonLayouts, ref HashSet<string> commonViews)
        {
            bool isRemote = false;
            foreach ( string sInput in pFileNames)
            {
                ANativeDoc doc = m_oBatchCommandManager.PbPub.Plugin.GetDocByName(sInput, true);
                if (doc != null)
                {
                    List<string> thisDocLayouts = doc.FilterSheets(BatchConst.LAYOUT_ALL);

                    // Intersect the two lists
                    InsertLayoutsIntoSet(ref commonLayouts, thisDocLayouts);

                    if (m_oBatchCommandManager.PbPub.Plugin.PageDescriptor == "Layout")
                    {
                        thisDocLayouts = doc.FilterSheets("All Views by Name");
                        InsertLayoutsIntoSet(ref commonViews, thisDocLayouts);
                    }
                }
                else if (!isRemote)
                    isRemote = true;
            }
            buttonShowAll.Enabled = isRemote;
        }

        /// <summary>
        /// A null list counts as empty. The first call creates a set that ignores case under the
        /// current culture; later calls intersect with it and keep the first casing. Example:
        /// {"A","Layout1"} then {"layout1","B"} leaves {"Layout1"}.
        /// </summary>
        private static void InsertLayoutsIntoSet(ref HashSet<string> commonLayouts, List<string> a)
        {
            if (a == null)
            {
                a = new List<string>();
            }
            if (commonLayouts == null)
            {
                commonLayouts = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                commonLayouts.AddRange(a);
            }
            else
            {
                commonLayouts.IntersectWith(a);
            }
        }
        #endregion

        #region Public Member Functions
        /// <summary>
        /// The title is the localized plural descriptor, followed by " - file" when exactly one
        /// file is given. The method returns the modal result: OK, Cancel, or Ignore from Show All.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowLayouts(System.Windows.Forms.IWin32Window pOwner, IList<String> pFileNames, String pLayout)
        {
            checkedListBoxLayouts.Items.Clear();
            if (pFileNames.Count == 1)
            {
                this.Text = string.Format("{0} - {1}", Utilities.GetLocalizedKeyword(Utilities.GetPluralDescriptor(m_oBatchCommandManager.PbPub.Plugin.PageDescriptor)), pFileNames[0]);
            }
            else
            {
                this.Text = Utilities.GetLocalizedKeyword(Utilities.GetPluralDescriptor(m_oBatchCommandManager.PbPub.Plugin.PageDescriptor));
            }

            m_sLayout = pLayout;
            m_oFileNames = pFileNames;
            setupLayouts(pFileNames, pLayout, false);
            return ShowDialog(pOwner);
        }

        /// <summary>
        /// The single file name is wrapped in a one-item list. setupLayouts still looks the
        /// document up by name through the plugin rather than using pDoc.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowLayouts(System.Windows.Forms.IWin32Window pOwner, ANativeDoc pDoc, String pFileName, String pLayout)
        {
            checkedListBoxLayouts.Items.Clear();
            m_oANativeDoc = pDoc;
            this.Text = string.Format("{0} - {1}", Utilities.GetLocalizedKeyword(Utilities.GetPluralDescriptor(m_oBatchCommandManager.PbPub.Plugin.PageDescriptor)), pFileName);
            IList<String> x = new List<String>();
            x.Add(pFileName);
            m_sLayout = pLayout;
            m_oFileNames = x;
            setupLayouts(x, pLayout, false);
            return ShowDialog(pOwner);
        }
        #endregion

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            BatchCommandManagerRedux.ShowHelp(this.BATCH_OPTIONS);
        }

		public bool SelectedPlotAll
		{
			get
			{
				return this.radioButtonPlotAll.Checked;
			}
		}
		
		/// <summary>
		/// Items are the localized display strings added by setupLayouts.
		/// </summary>
		public System.Windows.Forms.CheckedListBox.CheckedItemCollection CheckedItems
		{
			get
			{
				return this.checkedListBoxLayouts.CheckedItems;
			}
		}

		private void buttonShowAll_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
