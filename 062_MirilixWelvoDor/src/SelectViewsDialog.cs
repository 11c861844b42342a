/*
 * Lets the user choose which printable Revit sheets and views to plot, filtered by view-type
 * checkboxes and kept in named view sets stored through RevitNativeDoc native data. The
 * RevitNativeDoc property must be set before GenerateTree, which gathers the views into five
 * index-aligned arrays plus backups of the build order. Type checks, sorts and up/down moves
 * rewrite those arrays and rebuild the visible rows from them, while row ItemCheck events copy
 * checks back into the arrays. Switching sets reloads the arrays from the backups and stored keys.
 * The save, rename, delete and OK buttons write state back and pass the chosen views to
 * ViewsToPlotCustom.
 */
#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI.Support;

using View = Autodesk.Revit.DB.View;

#endregion

namespace Mirilix.WelvoDor
{
    public class SelectViewsDialog : Form
    {
        #region Private Fields

        /// <summary>
        /// Reported by IsListChanged. It is recomputed in SelectViewsDialog_FormClosed and is true
        /// only when the dialog closed with OK and its checked row positions differ from those
        /// captured when it was shown.
        /// </summary>
        private bool m_ListChanged = false;

        protected bool m_bTreeGenerated = false;

        /// <summary>
        /// m_ViewList, m_ViewNames and m_ViewNamesLocalized are parallel lists. Index i in each of
        /// them, and in m_bViewDisplayed and m_bViewChecked, describes the same view, so every
        /// reorder must move all five together (see MoveData and the sort methods). m_ViewNames
        /// holds the names from GetNameFromView, which serve as row Name keys; m_ViewNamesLocalized
        /// holds the row text.
        /// </summary>
        protected List<View> m_ViewList = null;
        protected List<string> m_ViewNames = null;
        protected List<string> m_ViewNamesLocalized = null;
        protected List<ElementId> m_viewIds = null;
        /// <summary>
        /// Copies of the three lists as GenerateTree built them, grouped by type. GetViewSetData
        /// restores the working lists from these before applying a set's saved order, so they must
        /// not be reordered in place.
        /// </summary>
        protected List<View> m_bkViewList = null;
        protected List<string> m_bkViewNames = null;
        protected List<string> m_bkViewNamesLocalized = null;
        /// <summary>
        /// Per-view flags aligned with m_ViewList. A displayed flag means the view's type is
        /// checked and the view has a row in the visible list. A checked flag holds the row
        /// checkbox and is kept for hidden views too, so their state survives a type being
        /// unchecked and rechecked.
        /// </summary>
        protected bool[] m_bViewDisplayed = null;
        protected bool[] m_bViewChecked = null;

        /// <summary>
        /// Raised by the check-all and check-none type buttons while they toggle every type, so
        /// listViewTypes_ItemCheck does not rebuild the list once per item; a single
        /// GenerateTreeAll call follows instead.
        /// </summary>
        protected bool m_bSkipBuildTree = false;

        /// <summary>
        /// True while comboBoxSets_SelectedIndexChanged loads a set. During that time
        /// GenerateTreeFromSelection2 only updates display flags and leaves the rebuild to
        /// GetViewSetData.
        /// </summary>
        protected bool m_changingSet = false;

        /// <summary>
        /// True only inside the constructor, so any SelectedIndexChanged raised then returns before
        /// trying to load a set into view arrays that do not exist yet.
        /// </summary>
        protected bool m_initializing;

        /// <summary>
        /// True once the working order may differ from the type-grouped build order. It is set by
        /// any sort, by an up/down move, or by loading a set with a saved order.
        /// SaveCurrentViewSetData stores m_ViewNames as the set's order only when this flag is set.
        /// </summary>
        protected bool m_bOrdered = false;

        /// <summary>
        /// False until the Shown event. Before then listViewTypes_ItemCheck ignores events, and
        /// GetViewSetData computes display flags itself.
        /// </summary>
        protected bool m_bWindowShown = false;

        /// <summary>
        /// Supplies native data storage, view naming and localization. The constructor stores it,
        /// but only the RevitNativeDoc setter also fills revitDoc.
        /// </summary>
        protected RevitNativeDoc m_revitNativeDoc = null;

        private Autodesk.Revit.DB.Document revitDoc;

        /// <summary>
        /// Checked view-type names. SaveCurrentViewSetData replaces them with the names of the
        /// checked type items.
        /// </summary>
        protected String[] m_SelectedViewTypes = null;

        /// <summary>
        /// Internal names of the views that start checked. GenerateTree uses them for the initial
        /// row checks and the missing-view warning, and SaveCurrentViewSetData replaces them with
        /// the names of the checked rows.
        /// </summary>
        protected String[] m_SelectedViewNames = null;

        /// <summary>
        /// View id strings of the checked rows, filled by SaveCurrentViewSetData. GetSelectedViews
        /// matches m_ViewList ids against these, so it returns nothing until a save has run.
        /// </summary>
        protected String[] m_SelectedViewTags = null;

        /// <summary>
        /// Direction for the sort helpers. SortOnViewType applies it only to the order of the
        /// types, not to the names within a type.
        /// </summary>
        enum Sorting
        {
            Ascending = 1,
            Descending= 2
        }

        /// <summary>
        /// Checked row positions captured when the dialog is shown, compared on close to set
        /// m_ListChanged.
        /// </summary>
        private List<int> m_SelectedItemsIndexes = new List<int>();
        /// <summary>
        /// Name of the set that was active when the dialog opened, or the name that replaced it
        /// after a rename or delete. buttonSave_Click hands the selection to RevitNativeDoc only
        /// when saving this set.
        /// </summary>
        protected string m_originalSelection = string.Empty;
        /// <summary>
        /// Shared by both sort menu items and flipped after each use. Each sort therefore runs in
        /// the opposite direction to the previous sort, whichever kind that was.
        /// </summary>
        protected bool m_bAscending = true;
        /// <summary>
        /// Active set name read in the constructor. GenerateTree puts it into the combo, and
        /// selecting it there loads that set's stored data.
        /// </summary>
        private string m_selectedViewSet = string.Empty;

        #endregion

        #region Public Fields

        /// <summary>
        /// The selected views list changed
        /// </summary>
        public bool IsListChanged { get { return m_ListChanged; } }

        /// <summary>
        /// Write-only property that also caches the wrapped document in revitDoc, which
        /// GenerateTree's collectors need. It must therefore be assigned before GenerateTree. A
        /// null value throws when its RevitDoc is read.
        /// </summary>
        public RevitNativeDoc RevitNativeDoc
        { 
            set 
            { 
                m_revitNativeDoc = value;
                revitDoc = m_revitNativeDoc.RevitDoc;
            }
        }

        /// <summary>
        /// Null until the RevitNativeDoc setter has run.
        /// </summary>
        public Autodesk.Revit.DB.Document RevitDoc
        {
            get
            {
                return revitDoc;
            }
        }

        public String[] SelectedViewTypes
        {
            get
            {
                return m_SelectedViewTypes;
            }
            set
            {
                m_SelectedViewTypes = value;
            }
        }

        /// <summary>
        /// Must be set before GenerateTree for the initial row checks and the missing-view warning
        /// to reflect it. After any save it holds the names of the checked rows.
        /// </summary>
        public String[] SelectedViewNames
        {
            get
            {
                return m_SelectedViewNames;
            }
            set
            {
                m_SelectedViewNames = value;
            }
            
        }

        /// <summary>
        /// Walks m_SelectedViewTags in order and, for each tag, scans m_ViewList for a view whose
        /// Id string equals it. The output therefore follows tag order, not list order: for tags
        /// "12", "7" and m_ViewList ids 7 and 12 it returns the view with id 12 and then the view
        /// with id 7. A tag with no matching view is skipped. With no saved tags, or no tree built,
        /// it returns an empty list.
        /// </summary>
        public List<View> GetSelectedViews(ref ArrayList viewNames)
        {
            List<View> viewList = new List<View>();
            ArrayList names = new ArrayList();
            if (m_SelectedViewTags != null && m_ViewList != null)
            {
                int i;
                int nCount = m_ViewList.Count();
                foreach (string s in m_SelectedViewTags)
                {
                    for (i = 0; i < nCount; i++)
                    {
                        if (m_ViewList[i].Id.ToString() == s)
                        {
                            viewList.Add(m_ViewList[i]);
                            names.Add(m_ViewNames[i]);
                        }                    
                    }
                }
            }
            // The caller's list is replaced, not appended to; it holds the internal names in the
            // same order as the returned views.
            viewNames = names;
            return viewList;
        }

        #endregion

        #region Constructors

		/// <summary>
		/// Fills the view-type list and the set combo but not the views; GenerateTree must be
		/// called afterwards. m_initializing is raised first so the combo does not load set data
		/// during construction.
		/// </summary>
		public SelectViewsDialog(String[] storedViewTypes, RevitNativeDoc revitNativeDoc)
        {
			m_initializing = true;

			m_revitNativeDoc = revitNativeDoc;

            InitializeComponent();
            LocalizeTextContent();

			// Set correct sized for sub item 
			listViewSelectedViewsSheets.Columns[0].Width = -1;
			listViewSelectedViewsSheets.HeaderStyle = ColumnHeaderStyle.None;

			listViewTypes.Items.Clear();

			// Stored set names and the single stored active set. When either is absent, the
			// localized default set name is used.
			string[] viewSetList = revitNativeDoc.GetNativeData("ViewSetList");
			string[] viewSet = revitNativeDoc.GetNativeData("ActiveViewSet");

			if (viewSetList == null)
			{
				viewSetList = new string[] { Plugin.Localization.CoreLoc.Translated.StrDefault };
			}

			if (viewSet == null)
			{
				viewSet = new string[] { Plugin.Localization.CoreLoc.Translated.StrDefault };
			}

			comboBoxSets.Items.Clear();
			foreach (string set in viewSetList)
			{
				comboBoxSets.Items.Add(set);
			}

			// The default set cannot be renamed or deleted. comboBoxSets_SelectedIndexChanged
			// keeps these two buttons in step afterwards.
			if (comboBoxSets.Text == Plugin.Localization.CoreLoc.Translated.StrDefault)
			{
				buttonRename.Enabled = false;
				buttonDelete.Enabled = false;
			}

			// Remembered as the set whose save also becomes the plot selection; see
			// buttonSave_Click.
			m_originalSelection = viewSet[0];

			// Build list of all view types
			String[] viewNames = System.Enum.GetNames(typeof(ViewType));
			Array.Sort<String>(viewNames);

			// Sheets go first as an explicit item. The loop below skips DrawingSheet so it is not
			// listed twice, and it also leaves out Undefined and Internal, so views of those types
			// never get an item and GenerateTree drops them. Each item's Name keeps the enum name
			// for parsing, while its text is localized.
			string viewTypeName = "DrawingSheet";
			ListViewItem lvi = listViewTypes.Items.Add(GetViewTypeToText(viewTypeName));
			lvi.Name = viewTypeName;
			// Null stored types check every type, and an empty array checks none (see
			// ViewTypeChecked). Any ItemCheck raised here is ignored because m_bWindowShown is
			// still false.
			lvi.Checked = ViewTypeChecked(viewTypeName, storedViewTypes);
			m_SelectedViewTypes = storedViewTypes;
			
			string viewName = String.Empty;
            foreach (String name in viewNames)
            {
                if ((name == "Undefined") || (name == "Internal") || (name == "DrawingSheet"))
                {
                    continue;
                }
                else
                {
				    viewName = GetViewTypeToText(name);
				    lvi = listViewTypes.Items.Add(viewName);
				    lvi.Name = name;
				    lvi.Checked = ViewTypeChecked(name, storedViewTypes);
                }
            }

			// Applied to the combo by GenerateTree, after the views exist.
			m_selectedViewSet = viewSet[0];

			m_initializing = false;
        }

		/// <summary>
		/// Must run after InitializeComponent, whose ApplyResources calls set the designer text
		/// that this method overwrites with localized strings.
		/// </summary>
		private void LocalizeTextContent()
		{
			Text = Plugin.Localization.CoreLoc.Translated.Text_SelectViewsDialog;
			buttonCheckAll.Text = Plugin.Localization.CoreLoc.Translated.ButtonCheckAll;
			buttonOK.Text = Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
			buttonCancel.Text = Plugin.Localization.CoreLoc.Translated.ButtonCancel;
			buttonCheckAllViewType.Text = Plugin.Localization.CoreLoc.Translated.ButtonCheckAll;
			buttonCheckNone.Text = Plugin.Localization.CoreLoc.Translated.ButtonCheckNoneViewType;
			buttonCheckNoneViewType.Text = Plugin.Localization.CoreLoc.Translated.ButtonCheckNoneViewType;
			buttonDelete.Text = Plugin.Localization.CoreLoc.Translated.ButtonImageResDelete;
			buttonRename.Text = Plugin.Localization.CoreLoc.Translated.StrRename;
			buttonSave.Text = Plugin.Localization.CoreLoc.Translated.ButtonSaveGlobal;
			buttonSaveAs.Text = Plugin.Localization.CoreLoc.Translated.SaveAsDialogTitle;
			columnHeaderSet.Text = Plugin.Localization.CoreLoc.Translated.ColumnHeaderSet_SelectViewsDialog;
			groupBoxShow.Text = Plugin.Localization.CoreLoc.Translated.GroupBoxShow;
			labelName.Text = Plugin.Localization.CoreLoc.Translated.LabelName;
			setCheckedItemsToTheTopToolStripMenuItem.Text = Plugin.Localization.CoreLoc.Translated.SetCheckedItemsToTheTopToolStripMenuItem;
			sortAlphabeticallyToolStripMenuItem.Text = Plugin.Localization.CoreLoc.Translated.SortAlphabeticallyToolStripMenuItem;
			sortOnViewTypeToolStripMenuItem.Text = Plugin.Localization.CoreLoc.Translated.SortOnViewTypeToolStripMenuItem;
		}

        /// <summary>
        /// Checks to see if a viewType is in the given list.
        /// </summary>
        /// <param name="viewType">The type of view.</param>
        /// <param name="viewTypeList">
        ///     The list of view types to check in.
        /// </param>
        /// <returns>Whether or not the view type was in the given list.</returns>
		protected bool ViewTypeChecked(string viewType, string[] viewTypeList)
		{
			if (viewTypeList == null)
			{
				return true;
			}

			foreach (String str in viewTypeList)
			{
				if (viewType == str)
				{
					return true;
				}
			}

			return false;
		}

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks to see if a view type was selected to be ploted.
        /// </summary>
        /// <param name="typeName">A string that's the name of the view type.</param>
        /// <returns>Whether the view type was selected.</returns>
        private bool IsTypeSelected(string typeName)
        {
            // Compares the item Name (the enum name), not the localized text, and only against
            // checked items. A type with no item therefore returns false.
            foreach (ListViewItem lvi in listViewTypes.Items)
            {
                if (lvi.Checked == false)
				    continue;

				if (lvi.Name == typeName)
					return true;
            }
			return false;
        }

		/// <summary>
		/// A null list yields false, so no row starts checked when SelectedViewNames was never set.
		/// </summary>
		private bool IsNameInList(string name, string[] nameList)
		{
			if (nameList == null)
				return false;
			return nameList.Contains(name);
		}

		/// <summary>
		/// Exact match of a view id string. A null list leaves every row unchecked.
		/// </summary>
		private bool IsTagInList(string tag, string[] tagList)
		{
			if (tagList == null)
				return false;
			return tagList.Contains(tag);
		}

		/// <summary>
		/// Fills the tree with all the names of the printable views/sheets in the document.
		/// </summary>
		public void GenerateTree()
		{
			List<View> list = new List<View>();
			List<string> viewNamesTemp = new List<string>();
			List<string> viewNamesTempLocalized = new List<string>();
			// bListTemp and bChecked grow by one entry per collected view, in step with list,
			// viewNamesTemp and viewNamesTempLocalized. Index n in all five therefore refers to
			// the same view.
			ArrayList bListTemp = new ArrayList();
			ArrayList bChecked = new ArrayList();

			View view = null;
			// Rows added below follow collection order, sheets first. The arrays saved at the end
			// are grouped by type instead, and every later rebuild uses that grouping.
			listViewSelectedViewsSheets.Items.Clear();

			// Revit - get sheets
			FilteredElementCollector collAveFormat = new FilteredElementCollector(RevitDoc);
			collAveFormat.OfClass(typeof(ViewSheet));

			foreach (Element e in collAveFormat.ToElements())
			{
				if (e is ViewSheet)
				{
					view = (View)e;
					// Views that cannot be printed are skipped entirely and never enter the
					// arrays.
					if (view.CanBePrinted == false)
					{
						continue;
					}
					string name = m_revitNativeDoc.GetNameFromView(view);
					string nameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(view);

					ViewType viewtype = view.ViewType;
					// NOTE: just comparing strings

					if (IsTypeSelected(viewtype.ToString()))
					{
						ListViewItem item = new ListViewItem();
						item.Tag = RevitNativeDoc.GetElementId(view.Id);
						item.Text = nameLocalized;
						item = listViewSelectedViewsSheets.Items.Add(item);
						item.Name = name;
						// The display flag records whether this view got a row.
						bListTemp.Add(true);
					}
					else
					{
						bListTemp.Add(false);
					}

					// The check state comes from the stored names even for views that get no row,
					// so the check reappears when their type is checked.
					if (IsNameInList(name, this.m_SelectedViewNames))
					{
						bChecked.Add(true);
					}
					else
					{
						bChecked.Add(false);
					}

					viewNamesTemp.Add(name);
					viewNamesTempLocalized.Add(nameLocalized);
					list.Add((View)e);
				}
			}

			// Add regular views
			FilteredElementCollector collAveManFormat = new FilteredElementCollector(RevitDoc);
			// Sheets are kept out of this pass by the test below, since the first pass already
			// took them.
			collAveManFormat.OfClass(typeof(View));

			foreach (Element e in collAveManFormat.ToElements())
			{
				if ((e is View) && (e is ViewSheet == false))
				{
					view = (View)e;					
					if (view.CanBePrinted == false)
					{
						continue;
					}
					string name = m_revitNativeDoc.GetNameFromView(view);
					string nameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(view);

					ViewType viewtype = view.ViewType;
					// NOTE: just comparing strings

					if (IsTypeSelected(viewtype.ToString()))
					{
						ListViewItem item = new ListViewItem();
						item.Tag = RevitNativeDoc.GetElementId(view.Id);
						item.Text = nameLocalized;
						item = listViewSelectedViewsSheets.Items.Add(item);
						item.Name = name;
						bListTemp.Add(true);
					}
					else
					{
						bListTemp.Add(false);
					}

					if (IsNameInList(name, this.m_SelectedViewNames))
					{
						bChecked.Add(true);
					}
					else
					{
						bChecked.Add(false);
					}

					viewNamesTemp.Add(name);
					viewNamesTempLocalized.Add(nameLocalized);
					list.Add(view);
				}
			}


			// Regroups the collected views in the order of the listViewTypes items (DrawingSheet,
			// then the other enum names alphabetically), keeping collection order within each
			// type. Views whose type has no item are not copied, so the final arrays can be
			// shorter than list. For example, S1, P1, S2 collected as sheet, plan, sheet become
			// S1, S2, P1.
			List<View> vList = new List<View>();
			List<string> names = new List<string>();
            List<object> idList = new List<object>();
			List<string> txtList = new List<string>();
			ArrayList bDisplayList = new ArrayList();
			ArrayList bCheckedList = new ArrayList();

			// Sort per view type
            int width = listViewTypes.Items.Count;
            int nameCount = list.Count;
            for (Int32 widthIndex = 0; widthIndex < width; widthIndex++)
            {
                String name = listViewTypes.Items[widthIndex].Name;
                // Parsing ignores case, and the item names come from Enum.GetNames, so each one
                // parses.
                ViewType viewType = ((ViewType)System.Enum.Parse(typeof(ViewType), name, true));
                for (Int32 nameIndex = 0; nameIndex < nameCount; nameIndex++)
                {
                    if (list[nameIndex].ViewType == viewType)
                    {
                        vList.Add(list[nameIndex]);
                        names.Add(viewNamesTemp[nameIndex]);
						idList.Add(list[nameIndex].Id);
						txtList.Add(viewNamesTempLocalized[nameIndex]);
                        bDisplayList.Add(bListTemp[nameIndex]);
                        bCheckedList.Add(bChecked[nameIndex]);
                    }
                }
            }

			// save off main list so we can re-order
			m_ViewList = vList;
			// The backups are element-by-element copies, so later in-place swaps on the working
			// lists leave the built order intact for GetViewSetData.
			m_bkViewList = new List<View>();
			foreach (View v in vList)
			{
				m_bkViewList.Add(v);
			}

			m_ViewNames = names;
			m_bkViewNames = new List<string>();
			foreach (string ss in names)
			{
				m_bkViewNames.Add(ss);
			}

			m_ViewNamesLocalized = txtList;
			m_bkViewNamesLocalized = new List<string>();
			foreach (string ss in txtList)
			{
				m_bkViewNamesLocalized.Add(ss);
			}
			
			// The flag arrays have a fixed length equal to the grouped view count. The reorder
			// methods replace them with new arrays rather than resizing them.
			m_bViewDisplayed = (bool[])(bDisplayList.ToArray(typeof(bool)));
			m_bViewChecked = (bool[])(bCheckedList.ToArray(typeof(bool)));

			m_bTreeGenerated = true;

			// Setting Text on this DropDownList combo selects the matching item. When that changes
			// the selected index, SelectedIndexChanged loads the set's stored types, order and
			// checks through GetViewSetData, which needs the arrays just built.
			comboBoxSets.Text = m_selectedViewSet;

			String missingSheetsList = String.Empty;
			// Collects every stored name that matches no collected view, localized through
			// LocalizeSheetName, one per line. For example, stored A, B, C with only A collected
			// lists B and C. Names of unprintable views, or of views whose type has no item, also
			// count as missing.
			if (m_SelectedViewNames != null && m_SelectedViewNames.Length > 0)
			{

				bool bFound = false;
				foreach (String s in m_SelectedViewNames)
				{
					bFound = false;

					foreach (String str in m_ViewNames)
					{
						if (s == str)
						{
							bFound = true;
							break;
						}
					}
					if (bFound == false)
					{
						String localized = m_revitNativeDoc.LocalizeSheetName(s);
						missingSheetsList += localized + "\n";
					}
				}
			}

			if (!string.IsNullOrEmpty(missingSheetsList))
			{
				// Shown once for all missing names; m_SelectedViewNames is not changed here.
				MessageBox.Show("The following Views/Sheets are missing and will be ignored:\n\n" + missingSheetsList, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		#endregion

        #region UI Events

        /// <summary>
        /// ItemCheck fires before the item's Checked value changes, so the new state is read from
        /// e.NewValue. Events before the dialog is shown, and those raised while the all/none
        /// buttons toggle every item, are ignored. Otherwise the display flags of that type are
        /// updated and the list is rebuilt.
        /// </summary>
        private void listViewTypes_ItemCheck(object sender, ItemCheckEventArgs e)
		{
            if (m_bWindowShown == false)
            {
		        return;
            }

            ListView view = (ListView)sender;
            bool bChecked = false;
            if (e.NewValue == CheckState.Checked)
            {
                bChecked = true;
            }
            string name = view.Items[e.Index].Name;

			if (m_bSkipBuildTree == true)
				return;

			GenerateTreeFromSelection2(name, bChecked);

			// While a set is loading, comboBoxSets_SelectedIndexChanged resizes the column once
			// instead.
			if (m_changingSet == false)
			{
				// Set correct sized for sub item 
				listViewSelectedViewsSheets.Columns[0].Width = -1;
			}
			return;

		}

		/// <summary>
		/// Sets the display flag of every view whose type has an item to bChecked, then rebuilds
		/// the rows once from the arrays with their saved checks. An item name that is not a
		/// ViewType name ends the method before the rebuild.
		/// </summary>
		private void GenerateTreeAll(bool bChecked)
		{
            foreach (ListViewItem item in listViewTypes.Items)
            {                
                String name = item.Name;
               
                if (!Enum.GetNames(typeof(ViewType)).Any(f => f.Equals(name)))
                {
                    return;
                }
                ViewType viewType = ((ViewType)Enum.Parse(typeof(ViewType), name, true));

                int i = -1;

                foreach (View view in m_ViewList)
				{
                    i++;

                    if (view.ViewType == viewType)
                    {
                        m_bViewDisplayed[i] = bChecked;
                    }
                }
            }

            listViewSelectedViewsSheets.Items.Clear();
			int numViews = m_ViewList.Count;
			for (int i = 0; i < numViews; ++i)
			{
				if (m_bViewDisplayed[i])
				{
					ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[i]);
					item.Name = m_ViewNames[i]; 
					item.Checked = m_bViewChecked[i];
					item.Tag = m_ViewList[i].Id.ToString();
				}
			}
		}

		/// <summary>
		/// Updates the display flags of one type. With views plan A, sheet S, plan B and text
		/// FloorPlan unchecked, the flags at 0 and 2 become false. An unknown name changes nothing.
		/// The rows are rebuilt from all flags unless a set is loading, in which case
		/// GetViewSetData rebuilds them afterwards.
		/// </summary>
		private void GenerateTreeFromSelection2(String text, bool bChecked)
		{
            String name = text;
            if (!Enum.GetNames(typeof(ViewType)).Any(f => f.Equals(name)))
            {
                return;
            }
			ViewType viewType = ((ViewType)Enum.Parse(typeof(ViewType), name, true));

			int i = -1;
			foreach (View view in m_ViewList)
			{
				i++;
				if (view.ViewType == viewType)
				{
					m_bViewDisplayed[i] = bChecked;
				}
			}

			if (m_changingSet == true)
			{
				return;
			}

			listViewSelectedViewsSheets.Items.Clear();
			int count = m_ViewList.Count;
			for (i = 0; i < count; i++)
			{
				if (m_bViewDisplayed[i])
				{
					ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[i]);
					item.Name = m_ViewNames[i];
					item.Checked = m_bViewChecked[i];
					item.Tag = m_ViewList[i].Id.ToString();
				}
			}

			return;
		}


		/// <summary>
		/// Copies a row's pending check state into m_bViewChecked, finding the entry by the row's
		/// internal Name. Only the first entry with that name is updated, and a name not in
		/// m_ViewNames changes nothing. Programmatic changes to a row's Checked that raise this
		/// event keep the flags in step the same way.
		/// </summary>
		private void listViewSelectedViewsSheets_ItemCheck(object sender, ItemCheckEventArgs e)
		{
            ListView view = (ListView)sender;
            bool bChecked = false;
            if (e.NewValue == CheckState.Checked)
            {
                bChecked = true;
            }
            string name = view.Items[e.Index].Name;
			for (int i = 0; i < m_ViewList.Count; i++)
			{
				if (m_ViewNames[i] == name)
				{
					m_bViewChecked[i] = bChecked;
					return;
				}
			}

		}

		/// <summary>
		/// Unchecks every type with the per-item rebuilds suppressed, then hides all views and
		/// rebuilds the rows once.
		/// </summary>
		private void buttonCheckNoneViewType_Click(object sender, EventArgs e)
		{
			m_bSkipBuildTree = true;
			int count = listViewTypes.Items.Count;

			for (int i = 0; i < count; i++)
			{
				listViewTypes.Items[i].Checked = false;
			}
			m_bSkipBuildTree = false;

			GenerateTreeAll(false);

			// Set correct sized for sub item 
			listViewSelectedViewsSheets.Columns[0].Width = -1;		
		}

		/// <summary>
		/// Counterpart of buttonCheckNoneViewType_Click that checks every type and shows every
		/// view.
		/// </summary>
		private void buttonCheckAllViewType_Click(object sender, EventArgs e)
		{
			m_bSkipBuildTree = true;
			int count = listViewTypes.Items.Count;

			for (int i = 0; i < count; i++)
			{
				listViewTypes.Items[i].Checked = true;
			}
			m_bSkipBuildTree = false;

			GenerateTreeAll(true);

			// Set correct sized for sub item 
			listViewSelectedViewsSheets.Columns[0].Width = -1;
		}

		/// <summary>
		/// Only rows in the list are touched, so views of hidden types keep their check flags. Each
		/// change reaches m_bViewChecked through the row ItemCheck handler.
		/// </summary>
		private void buttonCheckAll_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in listViewSelectedViewsSheets.Items)
			{
				item.Checked = true;
			}
		}

		private void buttonCheckNone_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in listViewSelectedViewsSheets.Items)
			{
				item.Checked = false;
			}
		}

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps an enum name such as DrawingSheet to its localized display text.
        /// </summary>
        string GetViewTypeToText(String viewType)
        {
            return m_revitNativeDoc.GetViewTypeNameLocalized(viewType);
        }

        #endregion

		/// <summary>
		/// buttonOK carries DialogResult.OK, so the form closes after this handler. The selection
		/// is stored under the current set and the global keys, and that set becomes the stored
		/// active set.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.UI_PdfSettings, "SaveViewsSettings");

			SaveSelection();
			SaveActiveViewSet();
		}

		/// <summary>
		/// Saves the current set, passes the views of the checked rows to ViewsToPlotCustom and
		/// clears ViewNamesToPlot. It relies on SaveCurrentViewSetData having just refreshed
		/// m_SelectedViewTags, which GetSelectedViews reads.
		/// </summary>
		private void SaveSelection()
		{
			// Might want to save off active view set
			SaveCurrentViewSetData();

			ArrayList viewNames = null;
			List<View> views = GetSelectedViews(ref viewNames);

			m_revitNativeDoc.ViewsToPlotCustom = views;
			m_revitNativeDoc.ViewNamesToPlot = null;

			return;
		}

		/// <summary>
		/// Asks for a name until it is non-blank and not already a set name, or until the input
		/// dialog is cancelled. The duplicate check is an exact, case-sensitive comparison against
		/// the combo items.
		/// </summary>
		private void buttonSaveAs_Click(object sender, EventArgs e)
		{
			// Get name
			bool bRepeat = false;

			do
			{
				bRepeat = false;

				TextInput InputDialog = new TextInput();
				InputDialog.Text = Plugin.Localization.CoreLoc.Translated.StrNew;
				InputDialog.SetInputText(Plugin.Localization.CoreLoc.Translated.StrNewSet);

				if (InputDialog.ShowDialog() == DialogResult.OK)
				{
					string newName = InputDialog.GetInputText();

					if (newName.Trim() == string.Empty)
					{
						MessageBox.Show(Plugin.Localization.CoreLoc.Translated.StrNameNonEmpty, Plugin.Localization.CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						bRepeat = true;
						// A continue in a do-while goes to the loop test, which bRepeat keeps
						// true, so the prompt shows again.
						continue;
					}

					// See if it already exists in the combo box
					int count = comboBoxSets.Items.Count;
					for (int i = 0; i < count; i++)
					{
						if ((string)comboBoxSets.Items[i] == newName)
						{
							MessageBox.Show(String.Format(Plugin.Localization.CoreLoc.Translated.StrNameAlreadyExists, newName), Plugin.Localization.CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							bRepeat = true;
							break;
						}
					}

					if (bRepeat == false)
					{
						AddNewSet(newName);
					}
				}
			}
			while (bRepeat == true);
		}

		/// <summary>
		/// Same prompt loop as buttonSaveAs_Click, preset with the current set name. Entering the
		/// unchanged name counts as a duplicate and prompts again.
		/// </summary>
		private void buttonRename_Click(object sender, EventArgs e)
		{
			// Get name
			bool bRepeat = false;

			do
			{
				bRepeat = false;

				TextInput InputDialog = new TextInput();
				InputDialog.Text = Plugin.Localization.CoreLoc.Translated.StrRename;
				InputDialog.SetInputText(comboBoxSets.Text);

				if (InputDialog.ShowDialog() == DialogResult.OK)
				{
					string newName = InputDialog.GetInputText();

					if (newName.Trim() == string.Empty)
					{
						MessageBox.Show(Plugin.Localization.CoreLoc.Translated.StrNameNonEmpty, Plugin.Localization.CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						bRepeat = true;
						continue;
					}

					// See if it already exists in the combo box
					int count = comboBoxSets.Items.Count;
					for (int i = 0; i < count; i++)
					{
						if ((string)comboBoxSets.Items[i] == newName)
						{
							MessageBox.Show(String.Format(Plugin.Localization.CoreLoc.Translated.StrNameAlreadyExists, newName), Plugin.Localization.CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							bRepeat = true;
							break;
						}
					}

					if (bRepeat == false)
					{
						RenameActiveSet(newName);
					}
				}
			}
			while (bRepeat == true);

		}

		/// <summary>
		/// Order matters here. The data are saved under the new name first, so when the new name is
		/// selected below and the combo loads it, the stored data already exist. Only then are the
		/// old keys removed. If the renamed set was the active one, the active-set record is
		/// rewritten with the new name.
		/// </summary>
		private void RenameActiveSet(string newName)
		{
			string curName = comboBoxSets.Text;

			// Save cur data under new name
			SaveCurrentViewSetData(newName);

			// Remove combo box entry of old name
			int ai = comboBoxSets.FindStringExact(curName);
			comboBoxSets.Items.RemoveAt(ai);

			// Add new name in CB
			comboBoxSets.Items.Add(newName);
			comboBoxSets.Text = newName;

			// Delete old name data
			bool wasOriginalSelection = curName == m_originalSelection;
			DeleteSet(curName, newName);

			// Save set List
			SaveViewSetList();

			if (wasOriginalSelection)
			{
				m_originalSelection = newName;
				SaveActiveViewSet();
			}
		}

		/// <summary>
		/// Saves the current state under newName before selecting it, so the load triggered by the
		/// combo finds the data just stored. The save also overwrites the global SelectedViewTypes
		/// and SelectedViewTags keys, but the previous set's own keys are left as they were.
		/// </summary>
		private void AddNewSet(string newName)
		{
			// Save data under new name
			SaveCurrentViewSetData(newName);

			// Add new name in CB
			comboBoxSets.Items.Add(newName);

			// Save set List
			SaveViewSetList();

			comboBoxSets.Text = newName;
		}

		/// <summary>
		/// Enables rename and delete for every set except the default. Outside construction it then
		/// reloads the rows from the chosen set's stored data, with m_changingSet raised so that
		/// type ItemCheck events only update flags.
		/// </summary>
		private void comboBoxSets_SelectedIndexChanged(object sender, EventArgs e)
		{
			int ai = ((ComboBox)sender).SelectedIndex;
			string set = (string)comboBoxSets.Items[ai];

			if (set == Plugin.Localization.CoreLoc.Translated.StrDefault)
			{
				// Change button focus
				buttonRename.Enabled = false;
				buttonDelete.Enabled = false;
			}
			else
			{
				buttonRename.Enabled = true;
				buttonDelete.Enabled = true;
			}

			if (m_initializing == true)
				return;

			m_changingSet = true;
			GetViewSetData(set);

			// Set correct sized for sub item 
			listViewSelectedViewsSheets.Columns[0].Width = -1;

			m_changingSet = false;
			return;
		}

		/// <summary>
		/// Rebuilds the three working lists in a saved order: views named in orderedViewTypes come
		/// first, in that order, followed by every other view in backup order. Names with no view
		/// are dropped, so backup A, B, C with saved C, X, A gives C, A, B. GetViewNameIndex
		/// searches m_ViewNames, so the caller must have just reset it to backup order for the
		/// indexes to fit the backup lists.
		/// </summary>
		private void SyncronizeViewList(string[] orderedViewTypes)
		{
			if (orderedViewTypes == null)
			{
				return;
			}

			List<View> vList = new List<View>();
			List<string> names = new List<string>();
			List<object> idList = new List<object>();
			List<string> txtList = new List<string>();

			int iCount = orderedViewTypes.Length;
			for (int i = 0; i < iCount; i++)
			{
				int iIndex = GetViewNameIndex(orderedViewTypes[i]);
				if (iIndex >= 0)
				{
					
					vList.Add(m_bkViewList[iIndex]);
					names.Add(m_bkViewNames[iIndex]);
					idList.Add(m_bkViewList[iIndex].Id);
					txtList.Add(m_bkViewNamesLocalized[iIndex]);
				}
			}

			// The name is recomputed from the view rather than taken from m_bkViewNames.
			foreach (View v in m_bkViewList)
			{
				string name = m_revitNativeDoc.GetNameFromView(v);
				int i = 0;

				for (i = 0; i < iCount; i++)
				{
					if (name == orderedViewTypes[i])
					{
						break;
					}
				}

				if (i >= iCount)
				{
					// name is not in orchedViewTypes
					vList.Add(v);
					names.Add(name);
					idList.Add(v.Id);
					string nameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(v);
					txtList.Add(nameLocalized);
				}
			}

			m_ViewList = vList;
			m_ViewNames = names;
			m_ViewNamesLocalized = txtList;
		}

		/// <summary>
		/// Loads one set into the dialog. It resets the working lists from the backups, applies the
		/// set's saved order if there is one, checks the set's stored view types and derives the
		/// display flags. It then rebuilds the rows and checks those whose id string is among the
		/// set's stored tags. GenerateTree must have filled the flag arrays first.
		/// </summary>
		private void GetViewSetData(string viewSetName)
		{
			m_ViewList = new List<View>();
			if (m_bkViewList != null)
			{
				foreach (View v in m_bkViewList)
				{
					m_ViewList.Add(v);
				}
			}

			m_ViewNames = new List<string>();
			if (m_bkViewNames != null)
			{
				foreach (string s in m_bkViewNames)
				{
					m_ViewNames.Add(s);
				}
			}

			m_ViewNamesLocalized = new List<string>();
			if (m_bkViewNamesLocalized != null)
			{
				foreach (string s in m_bkViewNamesLocalized)
				{
					m_ViewNamesLocalized.Add(s);
				}
			}

			// With no saved order the type-grouped build order is used and m_bOrdered is cleared,
			// so a later save stores no order for this set.
			string[] orderedViewNames = null;
			orderedViewNames = m_revitNativeDoc.GetNativeData("orderedviewnames_" + viewSetName);
			if (orderedViewNames != null)
			{
				SyncronizeViewList(orderedViewNames);
				m_bOrdered = true;
				m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();
			}
			else
			{
				m_bOrdered = false;
				m_revitNativeDoc.OrderedViewNames = null;
			}

			String[] viewTypes = null;
			viewTypes = m_revitNativeDoc.GetNativeData("selectedviewtypes_" + viewSetName);

			// Clean up rows
			int Nrows = this.m_bViewChecked.Length;
			for (int iRow = 0; iRow < Nrows; iRow++)
			{
				m_bViewChecked[iRow] = false;
				m_bViewDisplayed[iRow] = false;
			}


			int Ncolumns = 0;
			Ncolumns = listViewTypes.Items.Count;
			for (int iColumn = 0; iColumn < Ncolumns; iColumn++)
			{
				// Checking items here raises listViewTypes_ItemCheck. Once the dialog is shown,
				// that handler sets the type's display flags without rebuilding, because
				// m_changingSet is true. Before then it returns early, so the block below sets the
				// flags instead. Of the two checks per item, the last one decides.
				listViewTypes.Items[iColumn].Checked = false;
				String viewtypenameStr = listViewTypes.Items[iColumn].Name;
				listViewTypes.Items[iColumn].Checked = ViewTypeChecked(viewtypenameStr, viewTypes);


				// When the dialog is showed, the checkstates of the items are changing when iterating through them.
				// So we need to enable the below lines after the dialog is showed.
                if (m_bWindowShown == false)
                {
				    ViewType viewType = ((ViewType)Enum.Parse(typeof(ViewType), viewtypenameStr, true));
                    int i = -1;
				
				    foreach (View view in m_ViewList)
				    {
					    i++;
					    // Stops if m_ViewList is longer than the flag arrays.
					    if (i >= Nrows)
						     break;

					    if (view.ViewType == viewType)
					    {
						    m_bViewDisplayed[i] = listViewTypes.Items[iColumn].Checked;
					    }
				    }
                }
			}


			// Rows are added unchecked; their checks come from the stored tags next.
			listViewSelectedViewsSheets.Items.Clear();
			int count = m_ViewList.Count;
			for (int i = 0; i < count; i++)
			{
				if (m_bViewDisplayed[i])
				{
					ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[i]);
					item.Name = m_ViewNames[i];
					item.Tag = m_ViewList[i].Id.ToString();
				}
			}

			// Get Checked
			String[] viewTags = m_revitNativeDoc.GetNativeData("selectedviewtags_" + viewSetName);
			count = listViewSelectedViewsSheets.Items.Count;
			for (int i = 0; i < count; i++)
			{
				String tag = (String)listViewSelectedViewsSheets.Items[i].Tag;
				// Tags are id strings here, matched exactly against the stored tags. A set with no
				// stored tags leaves every row unchecked.
				listViewSelectedViewsSheets.Items[i].Checked = IsTagInList(tag, viewTags);
			}
		}

		/// <summary>
		/// Removes the selected set from the combo and selects the default set, whose stored data
		/// the combo change loads. That state is then saved, the set list and active set are
		/// stored, and finally the removed set's keys are cleared.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			int ai = comboBoxSets.SelectedIndex;
			string set = (string)comboBoxSets.Items[ai];
			comboBoxSets.Items.RemoveAt(ai);
			comboBoxSets.Text = Plugin.Localization.CoreLoc.Translated.StrDefault;

			// Always save current settings
			SaveSelection();

			// Save set List
			SaveViewSetList();

			// Save active set
			SaveActiveViewSet();

			// comboBoxSets.Text now holds the default name, which DeleteSet makes the remembered
			// active set if the deleted set was that set.
			DeleteSet(set, comboBoxSets.Text);
		}

		/// <summary>
		/// Clears the three per-set keys by storing null. The global keys and the set list are left
		/// to the caller.
		/// </summary>
		private void DeleteSet(string setName, string newActiveSet)
		{
			// If we deleted the last 'active' set, make sure to reset that back to default
			if (setName == m_originalSelection)
			{
				m_originalSelection = newActiveSet;
			}

			// delete data all keyed to this name
			m_revitNativeDoc.SetNativeData("selectedviewtypes_" + setName, null);
			m_revitNativeDoc.SetNativeData("selectedviewtags_" + setName, null);
			m_revitNativeDoc.SetNativeData("orderedviewnames_" + setName, null);
		}

		/// <summary>
		/// Stores the combo's current text as a one-element array; the constructor reads element 0
		/// back as the active set.
		/// </summary>
		private void SaveActiveViewSet()
		{
			string activeSet = comboBoxSets.Text;

			string[] viewSets = new string[1];
			viewSets[0] = activeSet;

			m_revitNativeDoc.SetNativeData("ActiveViewSet", viewSets);
		}

		/// <summary>
		/// Stores all combo entries in combo order, which is the order in which the constructor
		/// adds them back.
		/// </summary>
		private void SaveViewSetList()
		{
			List<string> sets = new List<string>();

			int Ncount = comboBoxSets.Items.Count;
			for (int i = 0; i < Ncount; i++)
			{
				sets.Add((string)comboBoxSets.Items[i]);
			}

			string[] setsStr = sets.ToArray();
			m_revitNativeDoc.SetNativeData("ViewSetList", setsStr);
		}

		/// <summary>
		/// Saving a set other than the remembered active one updates its stored data plus the
		/// global type and tag keys. Saving the active set also hands the selection to
		/// RevitNativeDoc through SaveSelection, which saves the set again.
		/// </summary>
		private void buttonSave_Click(object sender, EventArgs e)
		{
			// At minimum we just save off the stuff for the current set
			SaveCurrentViewSetData();

			// Only save off global views data if we are saving off the 'active' set
			if (comboBoxSets.Text == m_originalSelection)
			{
				SaveSelection();
			}
		}

		/// <summary>
		/// Save data to the current view set
		/// </summary>
		private void SaveCurrentViewSetData()
		{
			SaveCurrentViewSetData(string.Empty);
		}

		/// <summary>
		/// Writes the checked type names and the id strings of the checked rows twice: under global
		/// keys, and under keys suffixed with the set name (name, or the combo text when name is
		/// empty). It then refreshes the selection fields. Only rows in the list can be checked
		/// items, so checked views of hidden types are not saved. When m_bOrdered is set, the full
		/// working order, hidden views included, is stored as the set's order.
		/// </summary>
		private void SaveCurrentViewSetData(string name)
		{
			string[] viewNames = null;
            string setName = string.IsNullOrEmpty(name) ? comboBoxSets.Text : name;

			// Save off checked types
			ArrayList viewTypes = new ArrayList();
			foreach(ListViewItem item in listViewTypes.CheckedItems)
			{
				viewTypes.Add(item.Name);
			}

			viewNames = (String[])viewTypes.ToArray(typeof(String));
			m_revitNativeDoc.SetNativeData("SelectedViewTypes", viewNames);
			m_revitNativeDoc.SetNativeData("selectedviewtypes_" + setName, viewNames);
			m_SelectedViewTypes = viewNames;

			// Save off checked views

			ArrayList viewNameList = new ArrayList();
			ArrayList viewTags = new ArrayList();
			foreach (ListViewItem item in listViewSelectedViewsSheets.CheckedItems)
			{
                // The tag string is what GetSelectedViews and GetViewSetData match against view
                // ids.
                viewTags.Add(item.Tag.ToString());
				viewNameList.Add(item.Name);
			}

			viewNames = (string[])(viewTags.ToArray(typeof(string)));
			m_revitNativeDoc.SetNativeData("SelectedViewTags", viewNames);
			m_revitNativeDoc.SetNativeData("selectedviewtags_" + setName, viewNames);
			m_SelectedViewTags = (String[])(viewTags.ToArray(typeof(String)));
			m_SelectedViewNames = (String[])(viewNameList.ToArray(typeof(String)));

			if (m_bOrdered == true)
			{
				// Need to save off our ordered version
				viewNames = m_ViewNames.ToArray();
				m_revitNativeDoc.SetNativeData("orderedviewnames_" + setName, viewNames);
			}

			// Just to make ready to plot...
			m_revitNativeDoc.ViewsToPlotCustom = GetSelectedViews(ref viewNameList);
		}

		/// <summary>
		/// Adjusts button layout when the form loads; no view data is touched.
		/// </summary>
		private void SelectViewsDialog_Load(object sender, EventArgs e)
		{
			FormAdjustment.AlignFormControlsToLeft(new Control[] { buttonCheckAllViewType, buttonCheckNoneViewType });
			FormAdjustment.IncreaseButtonsHeight(20, new Button[] { buttonSaveAs, buttonRename, buttonDelete });
			FormAdjustment.IncreaseButtonsHeight(20, new Button[] { buttonCheckAll, buttonCheckNone });
			FormsUtil.LayoutVerticalButtons(listViewSelectedViewsSheets, new Button[] { buttonSort, buttonUp, buttonDown });
		}

		/// <summary>
		/// Moves each selected row up one place, working from the top selected row down so a block
		/// of adjacent rows shifts as a unit. For example, selected rows 3 and 4 move to 2 and 3,
		/// and the old row 2 ends at 4. Nothing moves when the top selected row is already first.
		/// Each row swap is mirrored in the arrays by MoveData, and the order is marked as custom.
		/// </summary>
		private void buttonUp_Click(object sender, EventArgs e)
		{
			ListView.SelectedIndexCollection sicol = listViewSelectedViewsSheets.SelectedIndices;

			if (sicol.Count == 0) {return;}
			int selectedIndex = sicol[0];

			// selectionIndex == 0? cannot move up, nothing to see for us
			if (selectedIndex == 0)
			{
				listViewSelectedViewsSheets.Refresh();
				listViewSelectedViewsSheets.Focus();
				return;
			}


			m_bOrdered = true;

			// We are doing a reorder, save off existing list in case it's different from complete list (which should be the 1st save)
			m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();


			for (int i = 0; i < sicol.Count; i++)
			{
				// For each selected item, move up those rows BUT AT THE SAME TIME move the lists
				selectedIndex = sicol[i];

				String name1 = listViewSelectedViewsSheets.Items[selectedIndex].Name;
				String name2 = listViewSelectedViewsSheets.Items[selectedIndex - 1].Name;

				// Array positions are looked up by internal name before the rows swap, since the
				// names move with the rows.
				int iIndex1 = GetViewNameIndex(name1);
				int iIndex2 = GetViewNameIndex(name2);
				
				
				// Move item up, then re-assign selected item
				String displayText = listViewSelectedViewsSheets.Items[selectedIndex - 1].SubItems[0].Text;
				String displayName = listViewSelectedViewsSheets.Items[selectedIndex - 1].Name;
				Object idTag = listViewSelectedViewsSheets.Items[selectedIndex - 1].Tag;
				bool bIsChecked = (bool)listViewSelectedViewsSheets.Items[selectedIndex - 1].Checked;

				// Text, Name, Tag and Checked are exchanged between the two rows. A Checked change
				// that raises ItemCheck updates m_bViewChecked by the name already moved to that
				// row, so each flag stays with its own view.
				listViewSelectedViewsSheets.Items[selectedIndex - 1].SubItems[0].Text = listViewSelectedViewsSheets.Items[selectedIndex].SubItems[0].Text;
				listViewSelectedViewsSheets.Items[selectedIndex - 1].Name = listViewSelectedViewsSheets.Items[selectedIndex].Name;
				listViewSelectedViewsSheets.Items[selectedIndex - 1].Tag = listViewSelectedViewsSheets.Items[selectedIndex].Tag;
				listViewSelectedViewsSheets.Items[selectedIndex - 1].Checked = (bool)listViewSelectedViewsSheets.Items[selectedIndex].Checked;

				listViewSelectedViewsSheets.Items[selectedIndex].SubItems[0].Text = displayText;
				listViewSelectedViewsSheets.Items[selectedIndex].Name = displayName;
				listViewSelectedViewsSheets.Items[selectedIndex].Tag = idTag;
				listViewSelectedViewsSheets.Items[selectedIndex].Checked = bIsChecked;


				// Move selected up now by one
				listViewSelectedViewsSheets.Items[selectedIndex - 1].Selected = true;
				listViewSelectedViewsSheets.Items[selectedIndex].Selected = false;

				listViewSelectedViewsSheets.Refresh();
				listViewSelectedViewsSheets.Focus();


				// MoveData runs last, so the positions found above still match the arrays.
				MoveData(iIndex1, iIndex2);
			}			
		}

		/// <summary>
		/// Counterpart of buttonUp_Click that walks the selected rows from the bottom up, so a
		/// block moves down as a unit. Nothing moves when the bottom selected row is already last.
		/// </summary>
		private void buttonDown_Click(object sender, EventArgs e)
		{
			ListView.SelectedIndexCollection sicol = listViewSelectedViewsSheets.SelectedIndices;

			if (sicol.Count == 0) { return; }
			int selectedIndex = sicol[sicol.Count-1];


			// selectionIndex == count-1? cannot move down, nothing to see for us
			if (selectedIndex == listViewSelectedViewsSheets.Items.Count - 1)
			{
				listViewSelectedViewsSheets.Refresh();
				listViewSelectedViewsSheets.Focus();
				return;
			}


			m_bOrdered = true;

			// We are doing a reorder, save off existing list in case it's different from complete list (which should be the 1st save)
			m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();


			for (int i = sicol.Count - 1; i >= 0; i--)
			{
				// For each selected item, move down those rows BUT AT THE SAME TIME move the lists
				// What this means is we keep going bottom up
				selectedIndex = sicol[i];

				String name1 = listViewSelectedViewsSheets.Items[selectedIndex].Name;
				String name2 = listViewSelectedViewsSheets.Items[selectedIndex + 1].Name;

				Object tag1 = listViewSelectedViewsSheets.Items[selectedIndex].Tag;
				Object tag2 = listViewSelectedViewsSheets.Items[selectedIndex + 1].Tag;

				int iIndex1 = GetViewNameIndex(name1);
				int iIndex2 = GetViewNameIndex(name2);


				// Move item down, then reassign selected item
				String displayText = listViewSelectedViewsSheets.Items[selectedIndex + 1].SubItems[0].Text;
				bool bIsChecked = (bool)listViewSelectedViewsSheets.Items[selectedIndex + 1].Checked;

				listViewSelectedViewsSheets.Items[selectedIndex].Name = name2;
				listViewSelectedViewsSheets.Items[selectedIndex + 1].Name = name1;

				listViewSelectedViewsSheets.Items[selectedIndex].Tag = tag2;
				listViewSelectedViewsSheets.Items[selectedIndex + 1].Tag = tag1;


				listViewSelectedViewsSheets.Items[selectedIndex + 1].SubItems[0].Text = listViewSelectedViewsSheets.Items[selectedIndex].SubItems[0].Text;
				listViewSelectedViewsSheets.Items[selectedIndex + 1].Checked = (bool)listViewSelectedViewsSheets.Items[selectedIndex].Checked;

				listViewSelectedViewsSheets.Items[selectedIndex].SubItems[0].Text = displayText;
				listViewSelectedViewsSheets.Items[selectedIndex].Checked = bIsChecked;


				listViewSelectedViewsSheets.Items[selectedIndex + 1].Selected = true;
				listViewSelectedViewsSheets.Items[selectedIndex].Selected = false;

				listViewSelectedViewsSheets.Refresh();
				listViewSelectedViewsSheets.Focus();

				MoveData(iIndex1, iIndex2);
			}
		}

		// Swap the data at indexFrom and indexTo
		private void MoveData(int indexFrom, int indexTo)
		{
			// Swaps the two positions in all five parallel arrays. Positions of hidden views lying
			// between them are untouched: with A, h, B where h is hidden, moving B up swaps
			// positions 0 and 2 to give B, h, A. An index of -1, or any out-of-range index, makes
			// the method do nothing.
			int count = m_ViewList.Count;
			if (indexFrom < 0 || indexTo < 0 || indexFrom >= count || indexTo >= count)
				return;

			View view = m_ViewList[indexFrom];
			m_ViewList[indexFrom] = m_ViewList[indexTo];
			m_ViewList[indexTo] = view;

			string name = m_ViewNames[indexFrom];
			m_ViewNames[indexFrom] = m_ViewNames[indexTo];
			m_ViewNames[indexTo] = name;

			name = m_ViewNamesLocalized[indexFrom];
			m_ViewNamesLocalized[indexFrom] = m_ViewNamesLocalized[indexTo];
			m_ViewNamesLocalized[indexTo] = name;

			bool b = m_bViewDisplayed[indexFrom];
			m_bViewDisplayed[indexFrom] = m_bViewDisplayed[indexTo];
			m_bViewDisplayed[indexTo] = b;

			b = m_bViewChecked[indexFrom];
			m_bViewChecked[indexFrom] = m_bViewChecked[indexTo];
			m_bViewChecked[indexTo] = b;

			return;
		}

		/// <summary>
		/// Linear search that returns the first position of an internal name in the working order.
		/// It returns -1 when the name is absent or the tree has not been built.
		/// </summary>
		private int GetViewNameIndex(String viewName)
		{
			if (m_ViewNames == null)
			{
				return -1;
			}

			int iCount = m_ViewNames.Count;
			for (int i = 0; i < iCount; i++)
			{
				if (m_ViewNames[i] == viewName)
				{
					return i;
				}
			}
			return -1;
		}

        /// <summary>
        /// From here on, type ItemCheck events rebuild the list, and the checked row positions are
        /// captured for the change test on close.
        /// </summary>
        private void SelectViewsDialog_Shown(object sender, EventArgs e)
        {
            m_bWindowShown = true;
            MakeSelectionCopy(ref listViewSelectedViewsSheets, ref m_SelectedItemsIndexes);
        }

        /// <summary>
        /// Appends the list's checked row positions to copy without clearing it first.
        /// </summary>
        private void MakeSelectionCopy(ref ListView listview, ref List<int> copy)
        {
            foreach (int checkedIndex in listview.CheckedIndices)
            {
                copy.Add(checkedIndex);
            }
        }

        /// <summary>
        /// Flags a change only for an OK close where the checked row positions differ from the
        /// snapshot taken on Shown, either in count or by a new position. For example, snapshot 0,
        /// 2 and final 0, 1 give Except = {1}, so the list counts as changed. Positions are
        /// compared rather than views, so moving a checked row also counts as a change.
        /// </summary>
        private void SelectViewsDialog_FormClosed(object sender, FormClosedEventArgs e)
        {            
            m_ListChanged = false;
            if (DialogResult.OK == this.DialogResult)
            {
                List<int> selItemsIndexes = new List<int>();
                MakeSelectionCopy(ref listViewSelectedViewsSheets, ref selItemsIndexes);

                if (selItemsIndexes.Count != m_SelectedItemsIndexes.Count || selItemsIndexes.Except(m_SelectedItemsIndexes).Any())
                {
                    m_ListChanged = true;
                }
            }           
        }

		/// <summary>
		/// Opens the sort menu at a point computed from the button's own location and size.
		/// </summary>
		private void buttonSort_Click(object sender, EventArgs e)
		{
			contextMenuStripSort.Show(buttonSort.PointToScreen(new System.Drawing.Point(buttonSort.Location.X + buttonSort.Size.Width, buttonSort.Location.Y - 2 * buttonSort.Size.Height)));
		}

		/// <summary>
		/// Stable partition of the working order: the first pass takes views whose check flag is
		/// true, and the second pass takes the rest, each in current order. Flags F, T, F, T
		/// therefore give the order 1, 3, 0, 2. Hidden views are placed by their flags too. New
		/// flag arrays are built, the order is marked as custom and the rows are rebuilt.
		/// </summary>
		private void setCheckedItemsToTheTopToolStripMenuItem_Click(object sender, EventArgs e)
		{
			List<View> vList = new List<View>();
			List<string> names = new List<string>();
			List<object> idList = new List<object>();
			List<string> txtList = new List<string>();
			ArrayList bDisplayList = new ArrayList();
			ArrayList bCheckedList = new ArrayList();

			int nCount = m_bViewChecked.Count();
			for (int nChecked = 0; nChecked < 2; ++nChecked)
			{
				for (int i = 0; i < nCount; i++)
				{
					// nChecked == 0 is true only on the first pass, which selects the checked
					// views; the second pass selects the unchecked ones.
					if (m_bViewChecked[i] == (nChecked == 0))
					{
						vList.Add(m_ViewList[i]);
						names.Add(m_ViewNames[i]);
						idList.Add(m_ViewList[i].Id);
						txtList.Add(m_ViewNamesLocalized[i]);
						bDisplayList.Add(m_bViewDisplayed[i]);
						bCheckedList.Add(m_bViewChecked[i]);
					}
				}
			}

			// save off main list so we can re-order
			m_ViewList = vList;
			m_ViewNames = names;
			m_ViewNamesLocalized = txtList;

			m_bViewDisplayed = (bool[])(bDisplayList.ToArray(typeof(bool)));
			m_bViewChecked = (bool[])(bCheckedList.ToArray(typeof(bool)));

			m_bOrdered = true;

			// We are doing a reorder, save off existing list in case it's different from complete list (which should be the 1st save)
			m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();
		
			RebuildViewList();
		}

		/// <summary>
		/// Insertion sort of the type items' enum names using culture-aware string.Compare.
		/// Ascending inserts each name before the first greater name, and descending before the
		/// first smaller one, so equal names keep their item order.
		/// </summary>
		private List<string> SortViewTypeNames(Sorting sortType)
		{
			List<string> viewTypes = new List<string>();
			int count = listViewTypes.Items.Count;

			for (int i = 0; i < count; i++)
			{
				int foundViewTypesCount = viewTypes.Count;
				int j;
				for (j = 0; j < foundViewTypesCount; j++)
				{
					if( ( sortType == Sorting.Ascending  && string.Compare(listViewTypes.Items[i].Name, viewTypes[j])<0) ||
						( sortType == Sorting.Descending && string.Compare(listViewTypes.Items[i].Name, viewTypes[j])> 0))
						break;
				}
				viewTypes.Insert(j, listViewTypes.Items[i].Name);
			}
			return viewTypes;
		}

		/// <summary>
		/// m_bAscending is flipped after each sort, so repeated clicks alternate direction. The
		/// flag is shared with the alphabetical sort.
		/// </summary>
		private void sortOnViewTypeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_bAscending)
				SortOnViewType(Sorting.Ascending);
			else
				SortOnViewType(Sorting.Descending);
			m_bAscending = !m_bAscending;
		}

		/// <summary>
		/// Builds a new order grouped by type, in the order from SortViewTypeNames. Within a type,
		/// views are insertion-sorted ascending by localized name whatever sortType is. For
		/// example, descending with plans B, A and sheet S puts FloorPlan before DrawingSheet,
		/// giving A, B, S. Views of each type are appended after all earlier types, so the search
		/// below walks only this type's block, or appends when the view is the first of its type.
		/// </summary>
		private void SortOnViewType(Sorting sortType)
		{
			List<View> viewList = new List<View>();
			List<string> viewNamesList = new List<string>();
			List<object> viewIDList = new List<object>();
			List<string> viewNamesLocalizedList = new List<string>();
			ArrayList viewDisplayedList = new ArrayList();
			ArrayList viewCheckedList = new ArrayList();

			// sort
			List<string> viewTypeNames = SortViewTypeNames(sortType);

			int viewTypeCount = viewTypeNames.Count;
			int viewCount = m_ViewList.Count;
			for (int v = 0; v < viewTypeCount; v++)
			{
				string vtStr = viewTypeNames[v];
				ViewType viewType = ((ViewType)Enum.Parse(typeof(ViewType), vtStr, true));
				for (int i = 0; i < viewCount; i++)
				{
					if (m_ViewList[i].ViewType == viewType)
					{
						int nCount = viewList.Count;
						int j = 0;
						for (j = 0; j < nCount; j++)
						{
							if (viewList[j].ViewType == viewType)
							{
								break;
							}
						}

						// Advances past names that are not greater, so equal localized names keep
						// their earlier order.
						for (; j < nCount; j++)
						{
							if (string.Compare(m_ViewNamesLocalized[i], viewNamesLocalizedList[j]) < 0)
								break;
						}

						viewList.Insert(j, m_ViewList[i]);
						viewNamesList.Insert(j, m_ViewNames[i]);
						viewIDList.Insert(j, m_ViewList[i].Id);
						viewNamesLocalizedList.Insert(j, m_ViewNamesLocalized[i]);
						viewDisplayedList.Insert(j, m_bViewDisplayed[i]);
						viewCheckedList.Insert(j, m_bViewChecked[i]);
					}
				}
			}

			// save off main list so we can re-order
			m_ViewList = viewList;
			m_ViewNames = viewNamesList;
			m_ViewNamesLocalized = viewNamesLocalizedList;

			// New flag arrays are sized to the views placed; views whose type has no item are not
			// placed.
			m_bViewDisplayed = (bool[])(viewDisplayedList.ToArray(typeof(bool)));
			m_bViewChecked = (bool[])(viewCheckedList.ToArray(typeof(bool)));

			m_bOrdered = true;

			// We are doing a reorder, save off existing list in case it's different from complete list (which should be the 1st save)
			m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

			RebuildViewList();
		}

		/// <summary>
		/// Repopulates the rows from the arrays in current order, showing only views whose display
		/// flag is set and restoring their checks. The loop length comes from m_bViewChecked, which
		/// every reorder rebuilds to match m_ViewList.
		/// </summary>
		private void RebuildViewList()
		{
			listViewSelectedViewsSheets.Items.Clear();
			int count = m_bViewChecked.Count();
			for (int i = 0; i < count; i++)
			{
				if (m_bViewDisplayed[i])
				{
					ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[i]);
					item.Name = m_ViewNames[i];
					item.Tag = m_ViewList[i].Id.ToString();
					item.Checked = m_bViewChecked[i];
				}
			}
		}

		/// <summary>
		/// Returns the localized names in insertion-sorted order, not the views themselves. A
		/// duplicated name appears once per view, and the result is empty when no tree exists.
		/// </summary>
		private List<string>  SortAlphabetically(Sorting sortType)
		{
			List<string> result = new List<string>();
			if (m_ViewNamesLocalized == null)
			{
				return result;
			}

			int viewCount = m_ViewNamesLocalized.Count;
			for (int viewIndex = 0; viewIndex < viewCount; viewIndex++)
			{
				int foundViewTypesCount = result.Count;
				int j;
				for (j = 0; j < foundViewTypesCount; j++)
				{
					if ((sortType == Sorting.Ascending && string.Compare(m_ViewNamesLocalized[viewIndex], result[j]) < 0) ||
						(sortType == Sorting.Descending && string.Compare(m_ViewNamesLocalized[viewIndex], result[j]) > 0))
						break;
				}
				result.Insert(j, m_ViewNamesLocalized[viewIndex]);
			}
			return result;
		}

		/// <summary>
		/// Maps each sorted name back to a view by taking the first view with that localized name
		/// that has not been placed yet. placedViews makes two views both named Level 1 land in
		/// separate positions instead of the first one appearing twice. Like the other sorts, it
		/// rebuilds all five arrays, marks the order as custom and rebuilds the rows.
		/// </summary>
		private void SortOnNames(Sorting sortType)
		{
			List<View> viewList = new List<View>();
			List<string> viewNamesList = new List<string>();
			List<object> viewIDList = new List<object>();
			List<string> viewNamesLocalizedList = new List<string>();
			ArrayList viewDisplayedList = new ArrayList();
			ArrayList viewCheckedList = new ArrayList();

			// sort
			List<string> viewNames = SortAlphabetically(sortType);

			int viewTypeCount = viewNames.Count;
			int viewCount = m_ViewList.Count;
			bool[] placedViews = new bool[viewCount];
			for (int v = 0; v < viewTypeCount; v++)
			{
				string vtStr = viewNames[v];
				for (int i = 0; i < viewCount; i++)
				{
					if (!placedViews[i] && m_ViewNamesLocalized[i] == vtStr)
					{
						placedViews[i] = true;
						viewList.Add(m_ViewList[i]);
						viewNamesList.Add(m_ViewNames[i]);
						viewIDList.Add(m_ViewList[i].Id);
						viewNamesLocalizedList.Add(m_ViewNamesLocalized[i]);
						viewDisplayedList.Add(m_bViewDisplayed[i]);
						viewCheckedList.Add(m_bViewChecked[i]);
						break;
					}
				}
			}

			// save off main list so we can re-order
			m_ViewList = viewList;
			m_ViewNames = viewNamesList;
			m_ViewNamesLocalized = viewNamesLocalizedList;

			m_bViewDisplayed = (bool[])(viewDisplayedList.ToArray(typeof(bool)));
			m_bViewChecked = (bool[])(viewCheckedList.ToArray(typeof(bool)));

			m_bOrdered = true;

			// We are doing a reorder, save off existing list in case it's different from complete list (which should be the 1st save)
			m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

			RebuildViewList();
		}

		/// <summary>
		/// Shares m_bAscending with the view-type sort, so the direction alternates across both
		/// menu items.
		/// </summary>
		private void sortAlphabeticallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_bAscending)
				SortOnNames(Sorting.Ascending);
			else
				SortOnNames(Sorting.Descending);
			m_bAscending = !m_bAscending;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Container for designer components such as the sort context menu; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Main checklist. Each row's text is the localized view name, its Name is the internal
		/// name used to find its array index, and its Tag is the view id used when saving checks.
		/// </summary>
		private System.Windows.Forms.ListView listViewSelectedViewsSheets;
		private System.Windows.Forms.GroupBox groupBoxShow;
		private System.Windows.Forms.Button buttonCheckAll;
		private System.Windows.Forms.Button buttonCheckNone;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ColumnHeader columnHeaderSet;
		/// <summary>
		/// Type checklist. Each item's Name is a ViewType enum name, and its check decides which
		/// views have rows.
		/// </summary>
		private System.Windows.Forms.ListView listViewTypes;
		private System.Windows.Forms.Button buttonCheckNoneViewType;
		private System.Windows.Forms.Button buttonCheckAllViewType;
		private System.Windows.Forms.Label labelName;
		/// <summary>
		/// DropDownList of saved set names; changing the selection loads that set.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxSets;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonSaveAs;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonRename;
		private System.Windows.Forms.Button buttonSort;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripSort;
		private System.Windows.Forms.ToolStripMenuItem sortOnViewTypeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem setCheckedItemsToTheTopToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem sortAlphabeticallyToolStripMenuItem;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, applies the localized resources and wires every event handler.
		/// LocalizeTextContent later replaces the text of the controls it lists.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectViewsDialog));
			this.listViewSelectedViewsSheets = new System.Windows.Forms.ListView();
			this.columnHeaderSet = new System.Windows.Forms.ColumnHeader();
			this.groupBoxShow = new System.Windows.Forms.GroupBox();
			this.buttonCheckNoneViewType = new System.Windows.Forms.Button();
			this.buttonCheckAllViewType = new System.Windows.Forms.Button();
			this.listViewTypes = new System.Windows.Forms.ListView();
			this.buttonCheckAll = new System.Windows.Forms.Button();
			this.buttonCheckNone = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelName = new System.Windows.Forms.Label();
			this.comboBoxSets = new System.Windows.Forms.ComboBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonSaveAs = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonRename = new System.Windows.Forms.Button();
			this.buttonSort = new System.Windows.Forms.Button();
			this.buttonUp = new System.Windows.Forms.Button();
			this.buttonDown = new System.Windows.Forms.Button();
			this.contextMenuStripSort = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.sortAlphabeticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sortOnViewTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.setCheckedItemsToTheTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBoxShow.SuspendLayout();
			this.contextMenuStripSort.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewSelectedViewsSheets
			// 
			this.listViewSelectedViewsSheets.CheckBoxes = true;
			this.listViewSelectedViewsSheets.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderSet});
			resources.ApplyResources(this.listViewSelectedViewsSheets, "listViewSelectedViewsSheets");
			this.listViewSelectedViewsSheets.Name = "listViewSelectedViewsSheets";
			this.listViewSelectedViewsSheets.UseCompatibleStateImageBehavior = false;
			this.listViewSelectedViewsSheets.View = System.Windows.Forms.View.Details;
			this.listViewSelectedViewsSheets.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewSelectedViewsSheets_ItemCheck);
			// 
			// columnHeaderSet
			// 
			resources.ApplyResources(this.columnHeaderSet, "columnHeaderSet");
			// 
			// groupBoxShow
			// 
			this.groupBoxShow.Controls.Add(this.buttonCheckNoneViewType);
			this.groupBoxShow.Controls.Add(this.buttonCheckAllViewType);
			this.groupBoxShow.Controls.Add(this.listViewTypes);
			resources.ApplyResources(this.groupBoxShow, "groupBoxShow");
			this.groupBoxShow.Name = "groupBoxShow";
			this.groupBoxShow.TabStop = false;
			// 
			// buttonCheckNoneViewType
			// 
			resources.ApplyResources(this.buttonCheckNoneViewType, "buttonCheckNoneViewType");
			this.buttonCheckNoneViewType.Name = "buttonCheckNoneViewType";
			this.buttonCheckNoneViewType.UseVisualStyleBackColor = true;
			this.buttonCheckNoneViewType.Click += new System.EventHandler(this.buttonCheckNoneViewType_Click);
			// 
			// buttonCheckAllViewType
			// 
			resources.ApplyResources(this.buttonCheckAllViewType, "buttonCheckAllViewType");
			this.buttonCheckAllViewType.Name = "buttonCheckAllViewType";
			this.buttonCheckAllViewType.UseVisualStyleBackColor = true;
			this.buttonCheckAllViewType.Click += new System.EventHandler(this.buttonCheckAllViewType_Click);
			// 
			// listViewTypes
			// 
			resources.ApplyResources(this.listViewTypes, "listViewTypes");
			this.listViewTypes.CheckBoxes = true;
			this.listViewTypes.Name = "listViewTypes";
			this.listViewTypes.UseCompatibleStateImageBehavior = false;
			this.listViewTypes.View = System.Windows.Forms.View.List;
			this.listViewTypes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewTypes_ItemCheck);
			// 
			// buttonCheckAll
			// 
			resources.ApplyResources(this.buttonCheckAll, "buttonCheckAll");
			this.buttonCheckAll.Name = "buttonCheckAll";
			this.buttonCheckAll.UseVisualStyleBackColor = true;
			this.buttonCheckAll.Click += new System.EventHandler(this.buttonCheckAll_Click);
			// 
			// buttonCheckNone
			// 
			resources.ApplyResources(this.buttonCheckNone, "buttonCheckNone");
			this.buttonCheckNone.Name = "buttonCheckNone";
			this.buttonCheckNone.UseVisualStyleBackColor = true;
			this.buttonCheckNone.Click += new System.EventHandler(this.buttonCheckNone_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// comboBoxSets
			// 
			this.comboBoxSets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSets.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxSets, "comboBoxSets");
			this.comboBoxSets.Name = "comboBoxSets";
			this.comboBoxSets.SelectedIndexChanged += new System.EventHandler(this.comboBoxSets_SelectedIndexChanged);
			// 
			// buttonSave
			// 
			resources.ApplyResources(this.buttonSave, "buttonSave");
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonSaveAs
			// 
			resources.ApplyResources(this.buttonSaveAs, "buttonSaveAs");
			this.buttonSaveAs.Name = "buttonSaveAs";
			this.buttonSaveAs.UseVisualStyleBackColor = true;
			this.buttonSaveAs.Click += new System.EventHandler(this.buttonSaveAs_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonRename
			// 
			resources.ApplyResources(this.buttonRename, "buttonRename");
			this.buttonRename.Name = "buttonRename";
			this.buttonRename.UseVisualStyleBackColor = true;
			this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
			// 
			// buttonSort
			// 
			resources.ApplyResources(this.buttonSort, "buttonSort");
			this.buttonSort.Image = global::Mirilix.WelvoDor.Properties.Resources.arrow_sort_black;
			this.buttonSort.Name = "buttonSort";
			this.buttonSort.UseVisualStyleBackColor = true;
			this.buttonSort.Click += new System.EventHandler(this.buttonSort_Click);
			// 
			// buttonUp
			// 
			resources.ApplyResources(this.buttonUp, "buttonUp");
			this.buttonUp.Image = global::Mirilix.WelvoDor.Properties.Resources.arrow_up_black;
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonDown
			// 
			resources.ApplyResources(this.buttonDown, "buttonDown");
			this.buttonDown.Image = global::Mirilix.WelvoDor.Properties.Resources.arrow_down_black;
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// contextMenuStripSort
			// 
			this.contextMenuStripSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.sortAlphabeticallyToolStripMenuItem,
			this.sortOnViewTypeToolStripMenuItem,
			this.toolStripMenuItem2,
			this.setCheckedItemsToTheTopToolStripMenuItem});
			this.contextMenuStripSort.Name = "contextMenuStripSort";
			this.contextMenuStripSort.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.contextMenuStripSort.ShowImageMargin = false;
			resources.ApplyResources(this.contextMenuStripSort, "contextMenuStripSort");
			// 
			// sortAlphabeticallyToolStripMenuItem
			// 
			this.sortAlphabeticallyToolStripMenuItem.Name = "sortAlphabeticallyToolStripMenuItem";
			resources.ApplyResources(this.sortAlphabeticallyToolStripMenuItem, "sortAlphabeticallyToolStripMenuItem");
			this.sortAlphabeticallyToolStripMenuItem.Click += new System.EventHandler(this.sortAlphabeticallyToolStripMenuItem_Click);
			// 
			// sortOnViewTypeToolStripMenuItem
			// 
			this.sortOnViewTypeToolStripMenuItem.Name = "sortOnViewTypeToolStripMenuItem";
			resources.ApplyResources(this.sortOnViewTypeToolStripMenuItem, "sortOnViewTypeToolStripMenuItem");
			this.sortOnViewTypeToolStripMenuItem.Click += new System.EventHandler(this.sortOnViewTypeToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// setCheckedItemsToTheTopToolStripMenuItem
			// 
			this.setCheckedItemsToTheTopToolStripMenuItem.Name = "setCheckedItemsToTheTopToolStripMenuItem";
			resources.ApplyResources(this.setCheckedItemsToTheTopToolStripMenuItem, "setCheckedItemsToTheTopToolStripMenuItem");
			this.setCheckedItemsToTheTopToolStripMenuItem.Click += new System.EventHandler(this.setCheckedItemsToTheTopToolStripMenuItem_Click);
			// 
			// SelectViewsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.buttonSort);
			this.Controls.Add(this.buttonRename);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonSaveAs);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.comboBoxSets);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.buttonCheckNone);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCheckAll);
			this.Controls.Add(this.groupBoxShow);
			this.Controls.Add(this.listViewSelectedViewsSheets);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectViewsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.SelectViewsDialog_Load);
			this.Shown += new System.EventHandler(this.SelectViewsDialog_Shown);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectViewsDialog_FormClosed);
			this.groupBoxShow.ResumeLayout(false);
			this.contextMenuStripSort.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
