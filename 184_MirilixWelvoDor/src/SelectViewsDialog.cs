/*
 * A modal form for choosing which sheets and views from the model to use, filtered by view type,
 * and for keeping named view sets. Each set's choices are stored as string arrays through
 * RevitNativeDoc under selectedviewtypes_, selectedviewnames_ and orderedviewnames_ keys followed
 * by the set name. GenerateTree reads every sheet and view into five index-aligned collections
 * plus backup copies. Type checks, set switches, sorts and Up/Down moves then reorder or flag
 * those collections and redraw the list from them. The RevitNativeDoc setter must run before
 * GenerateTree, and OK or Save writes the final choices back to the store.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

using Autodesk.Revit;
using System.Linq;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Tick and check changes on both list views are mirrored into the parallel collections by
    /// ItemCheck handlers. Because of that, any code that sets a ListViewItem's Checked value also
    /// updates those collections.
    /// </summary>
    public class SelectViewsDialog : System.Windows.Forms.Form
    {
        #region Fields
        /// <summary>
        /// Name of the set that was active when the dialog opened. Rename and Delete carry it along
        /// with the set, and Save on this set also refreshes the global SelectedViewTypes and
        /// SelectedViewNames keys.
        /// </summary>
        protected String m_originalSelection = String.Empty;
        /// <summary>
        /// Set to true once GenerateTree has filled the collections below.
        /// </summary>
        protected bool m_bTreeGenerated = false;
        /// <summary>
        /// The working order of views. Index i here matches index i in m_ViewNames,
        /// m_ViewNamesLocalized, m_bViewDisplayed and m_bViewChecked, so every reorder must move
        /// all five together.
        /// </summary>
        protected System.Collections.Generic.List<Autodesk.Revit.Elements.View> m_ViewList;
        /// <summary>
        /// Internal names, used as ListViewItem.Name and as the values written to the store; the
        /// localized list holds the text shown to the user.
        /// </summary>
        protected System.Collections.Generic.List<String> m_ViewNames;
        protected System.Collections.Generic.List<String> m_ViewNamesLocalized;

        /// <summary>
        /// Copies of the three lists as GenerateTree grouped them by type. GetViewSetData restores
        /// from these before applying a set's stored order, so sorts and moves never change them.
        /// </summary>
        protected System.Collections.Generic.List<Autodesk.Revit.Elements.View> m_bkViewList;
        protected System.Collections.Generic.List<String> m_bkViewNames;
        protected System.Collections.Generic.List<String> m_bkViewNamesLocalized;

        /// <summary>
        /// True where the view's type is checked in the type list, which means the view appears in
        /// the lower list.
        /// </summary>
        protected bool[] m_bViewDisplayed;
        /// <summary>
        /// True where the view is ticked; the flag survives while the view is hidden by an
        /// unchecked type.
        /// </summary>
        protected bool[] m_bViewChecked;
        /// <summary>
        /// Raised while the check-all and check-none type buttons tick every item, so the per-item
        /// handler does not rebuild the list once per type.
        /// </summary>
        protected bool m_bSkipBuildTree = false;
        /// <summary>
        /// Raised while another set is being loaded; the type-item handler then only updates flags
        /// and leaves the list rebuild to GetViewSetData.
        /// </summary>
        protected bool m_changingSet = false;
        /// <summary>
        /// True for the whole constructor, so filling the set combo box does not try to load set
        /// data before the collections exist.
        /// </summary>
        protected bool m_initializing = false;
        /// <summary>
        /// True once a move, a sort or a stored order has fixed the view order. While it is true,
        /// every save also stores the full m_ViewNames order for the set.
        /// </summary>
        protected bool m_bOrdered = false;
        /// <summary>
        /// Set by the Shown event. Until then type-item checks are ignored, and GetViewSetData sets
        /// the display flags itself.
        /// </summary>
        protected bool m_bWindowShown = false;

        /// <summary>
        /// Store and name service. GetNativeData and SetNativeData read and write string arrays by
        /// key, and it also supplies internal and localized view names.
        /// </summary>
        protected RevitNativeDoc m_revitNativeDoc;

        /// <summary>
        /// Assigned only by the RevitNativeDoc setter, not by the constructor.
        /// </summary>
        Autodesk.Revit.Document revitDoc;

        /// <summary>
        /// Type names checked when the dialog opened; SaveSelection replaces them. A null value
        /// means every type counts as checked.
        /// </summary>
        protected String[] m_SelectedViewTypes;
        /// <summary>
        /// Internal names of the ticked views. GenerateTree reads it for the initial ticks and for
        /// the missing-view warning, and SaveSelection replaces it.
        /// </summary>
        protected String[] m_SelectedViewNames;

        /// <summary>
        /// One direction flag shared by both sort menu items. Each click flips it, so successive
        /// sorts alternate between ascending and descending, whichever item is used.
        /// </summary>
        protected bool m_bAscending = true;

        /// <summary>
        /// Name of the set that GenerateTree selects in the combo box at the end, taken from the
        /// stored ActiveViewSet.
        /// </summary>
        String m_selectedViewSet = String.Empty;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView listViewSelectedViewsSheets;
        private System.Windows.Forms.GroupBox groupBoxShow;
        private System.Windows.Forms.Button buttonCheckAll;
        private System.Windows.Forms.Button buttonCheckNone;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ColumnHeader columnHeaderSet;
        private System.Windows.Forms.ListView listViewTypes;
        private System.Windows.Forms.Button buttonCheckNoneViewType;
        private System.Windows.Forms.Button buttonCheckAllViewType;
        private System.Windows.Forms.Label labelName;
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
        #endregion

        #region Properties

        /// <summary>
        /// Besides keeping the store, this caches the document that GenerateTree queries, so it
        /// must be set before GenerateTree runs; a null value throws when RevitDoc is read from it.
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
        public Autodesk.Revit.Document RevitDoc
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
        /// GenerateTree reads this value, so a value set after GenerateTree does not affect the
        /// initial ticks.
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
        #endregion

        #region Methods

        /// <summary>
        /// Returns the views whose internal names are in m_SelectedViewNames, in the order of that
        /// array rather than list order, and replaces viewNames with the matching names. Each
        /// selected name is compared with every row, so a name shared by two views returns both,
        /// and a name no longer in the model returns nothing. If either list is null, both results
        /// are empty.
        /// </summary>
        public List<Autodesk.Revit.Elements.View> GetSelectedViews(ref ArrayList viewNames)
        {
            List<Autodesk.Revit.Elements.View> selectedViews = new List<Autodesk.Revit.Elements.View>();
            ArrayList localNames = new ArrayList();
            if (m_SelectedViewNames != null && m_ViewList != null)
            {
                int viewCount = m_ViewList.Count;
                foreach (String selectedName in m_SelectedViewNames)
                {
                    for (int i = 0; i < viewCount; i++)
                    {
                        if (m_ViewNames[i] == selectedName)
                        {
                            selectedViews.Add(m_ViewList[i]);
                            localNames.Add(m_ViewNames[i]);
                        }
                    }
                }
            }
            viewNames = localNames;
            return selectedViews;
        }

        /// <summary>
        /// A null list means nothing was stored yet, so every type is treated as checked; an empty
        /// array checks none. The comparison is exact and case-sensitive.
        /// </summary>
        protected bool ViewTypeChecked(String viewType, String[] viewTypeList)
        {
            if (viewTypeList == null)
            {
                return true;
            }

            foreach (String type in viewTypeList)
            {
                if (viewType == type)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Fills the set combo box from the store and the type list from the ViewType enum. The
        /// view list stays empty until GenerateTree. If ViewSetList or ActiveViewSet data is
        /// missing, a single set named Default is used instead.
        /// </summary>
        public SelectViewsDialog(String[] storedViewTypes, 
            RevitNativeDoc revitNativeDoc)
        {
            // Keeps the combo box handler from loading set data while items are added here.
            m_initializing = true;
            m_revitNativeDoc = revitNativeDoc;
            InitializeComponent();

            // A width of -1 makes the column fit its longest item.
            listViewSelectedViewsSheets.Columns[0].Width = -1;
            listViewSelectedViewsSheets.HeaderStyle = ColumnHeaderStyle.None;

            listViewTypes.Items.Clear();

            // Both keys hold string arrays; only the first element of ActiveViewSet is used.
            String[] viewSets = revitNativeDoc.GetNativeData("ViewSetList");
            String[] activeViewSet = revitNativeDoc.GetNativeData("ActiveViewSet");

            if (viewSets == null)
            {
                viewSets = new string[] { "Default" };
            }

            if (activeViewSet == null)
            {
                activeViewSet = new String[] { "Default" };
            }

            comboBoxSets.Items.Clear();
            foreach (String viewSetName in viewSets)
            {
                comboBoxSets.Items.Add(viewSetName);
            }
            // Disable Rename and Delete buttons if the default set is highlighted
            if (comboBoxSets.Text == "Default")
            {
                buttonRename.Enabled = false;
                buttonDelete.Enabled = false;
            }

            m_originalSelection = activeViewSet[0];

            // Sorting the enum names makes the type list alphabetical by internal name, and
            // GenerateTree later uses that list order as its grouping order.
            String[] namesList = System.Enum.GetNames(typeof(Autodesk.Revit.Enums.ViewType));
            System.Array.Sort<String>(namesList);

            // Sheets are added first, so they lead the type list and, through GenerateTree's
            // regrouping, the view list.
            String text = "DrawingSheet";
            ListViewItem item = listViewTypes.Items.Add(GetViewTypeToText(text));
            // Name holds the internal enum name that handlers parse back into ViewType; the item
            // text is the localized label.
            item.Name = text;
            item.Checked = ViewTypeChecked(text, storedViewTypes);

            m_SelectedViewTypes = storedViewTypes;

            String viewTypeName = String.Empty;
            foreach (String type in namesList)
            {
                // Undefined and Internal get no item, and DrawingSheet was already added above.
                // Views of types that have no item are later dropped by GenerateTree's regrouping.
                if (type == "Undefined"
                    || type == "Internal"
                    || type == "DrawingSheet")
                {
                    continue;
                }
                viewTypeName = GetViewTypeToText(type);
                item = listViewTypes.Items.Add(viewTypeName);
                item.Name = type;
                item.Checked = ViewTypeChecked(type, storedViewTypes);
            }

            // Kept until the end of GenerateTree, which selects this set in the combo box.
            m_selectedViewSet = activeViewSet[0];

            // From here on, selecting a combo item loads that set's data.
            m_initializing = false;
        }

        /// <summary>
        /// Matches against the item's Name, the internal enum name, which callers take from
        /// ViewType.ToString(); only checked items can match.
        /// </summary>
        private bool IsTypeSelected(String typeName)
        {
            String listItemName = String.Empty;
            foreach (ListViewItem item in listViewTypes.Items)
            {
                if (item.Checked)
                {
                    listItemName = item.Name;
                    if (listItemName == typeName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null list matches nothing, unlike ViewTypeChecked, where null matches everything.
        /// </summary>
        private bool IsNameInList(String name, String[] nameList)
        {
            if (nameList == null)
            {
                return false;
            }

            foreach (String testName in nameList)
            {
                if (testName == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects sheets first and then other views, recording for each view whether its type is
        /// checked and whether its name is in m_SelectedViewNames. It then regroups the five
        /// collections by type-list order, copies them to the backups and selects the active set,
        /// which reloads the list from that set's stored data. Stored names not found in the model
        /// are reported in a warning.
        /// </summary>
        public void GenerateTree()
        {
            List<Autodesk.Revit.Elements.View> viewList = new List<Autodesk.Revit.Elements.View>();
            List<String> viewNames = new List<String>();
            List<String> viewNamesLocalized = new List<String>();

            ArrayList alViewDisplayed = new ArrayList();
            ArrayList alViewChecked = new ArrayList();

            Autodesk.Revit.Elements.View baseView = null;

            // Items are added during the scan, so until the regroup and the set load below the
            // list shows displayed views in scan order.
            listViewSelectedViewsSheets.Items.Clear();

            // First pass: the sheet category, keeping only ViewSheet elements.
            Autodesk.Revit.Filter viewSheetFilter = revitDoc.Application.Create.Filter.NewCategoryFilter(Autodesk.Revit.BuiltInCategory.OST_Sheets);
            Autodesk.Revit.ElementIterator iterator = revitDoc.get_Elements(viewSheetFilter);
            ListViewItem listViewItem;

            String internalName;
            String localName;
            // MoveNext must succeed before each read of Current.
            while (iterator.MoveNext())
            {
                if (iterator.Current is Autodesk.Revit.Elements.ViewSheet)
                {
                    baseView = iterator.Current as Autodesk.Revit.Elements.View;
                    internalName = m_revitNativeDoc.GetNameFromView(baseView);
                    localName = m_revitNativeDoc.GetNameFromViewLocalized(baseView);
                    // Only views of a checked type are listed now; the flag records the same
                    // choice for later redraws.
                    if (IsTypeSelected(baseView.ViewType.ToString()))
                    {
                        listViewItem = listViewSelectedViewsSheets.Items.Add(localName);
                        listViewItem.Name = internalName;
                        alViewDisplayed.Add(true);
                    }
                    else
                    {
                        alViewDisplayed.Add(false);
                    }

                    // The initial tick comes from the names given to the dialog, not from any set.
                    if (IsNameInList(internalName, m_SelectedViewNames))
                    {
                        alViewChecked.Add(true);
                    }
                    else
                    {
                        alViewChecked.Add(false);
                    }

                    // All five collections are appended together, keeping them index-aligned.
                    viewNames.Add(internalName);
                    viewNamesLocalized.Add(localName);
                    viewList.Add(iterator.Current as Autodesk.Revit.Elements.View);
                }
            }

            // Second pass: the view category. Sheets are skipped here, so each sheet is recorded
            // only once.
            viewSheetFilter = revitDoc.Application.Create.Filter.NewCategoryFilter(Autodesk.Revit.BuiltInCategory.OST_Views);
            iterator = revitDoc.get_Elements(viewSheetFilter);

            String internalNameView;
            String localNameView;
            while (iterator.MoveNext())
            {
                if (iterator.Current is Autodesk.Revit.Elements.ViewSheet)
                {
                    continue;
                }
                if (iterator.Current is Autodesk.Revit.Elements.View)
                {
                    baseView = iterator.Current as Autodesk.Revit.Elements.View;
                    internalNameView = m_revitNativeDoc.GetNameFromView(baseView);
                    localNameView = m_revitNativeDoc.GetNameFromViewLocalized(baseView);
                    if (IsTypeSelected(baseView.ViewType.ToString()))
                    {
                        listViewItem = listViewSelectedViewsSheets.Items.Add(localNameView);
                        listViewItem.Name = internalNameView;
                        alViewDisplayed.Add(true);
                    }
                    else
                    {
                        alViewDisplayed.Add(false);
                    }

                    if (IsNameInList(internalNameView, m_SelectedViewNames))
                    {
                        alViewChecked.Add(true);
                    }
                    else
                    {
                        alViewChecked.Add(false);
                    }

                    viewNames.Add(internalNameView);
                    viewNamesLocalized.Add(localNameView);
                    viewList.Add(iterator.Current as Autodesk.Revit.Elements.View);
                }
            }

            // Regroup by type: for each type item in list order, append every collected view of
            // that type, keeping scan order within the type. Example: type items [DrawingSheet,
            // FloorPlan, Section] and scan order [Section S1, sheet A, plan P1] give [sheet A,
            // plan P1, Section S1]. Views whose type has no item are not copied.
            List<Autodesk.Revit.Elements.View> viewListTemp = new List<Autodesk.Revit.Elements.View>();
            List<String> viewNamesTemp = new List<String>();
            List<String> viewNamesLocalizedTemp = new List<String>();

            ArrayList alViewDisplayedTemp = new ArrayList();
            ArrayList alViewCheckedTemp = new ArrayList();

            int typesCount = listViewTypes.Items.Count;
            int viewCount = viewList.Count;

            for (int index = 0; index < typesCount; index++)
            {
                String type = listViewTypes.Items[index].Name;
                // The third argument makes the parse ignore case.
                Autodesk.Revit.Enums.ViewType viewType = (Autodesk.Revit.Enums.ViewType)System.Enum.Parse(typeof(Autodesk.Revit.Enums.ViewType), type, true);
                for (int j = 0; j < viewCount; j++)
                {
                    if (viewList[j].ViewType == viewType)
                    {
                        viewListTemp.Add(viewList[j]);
                        viewNamesTemp.Add(viewNames[j]);
                        viewNamesLocalizedTemp.Add(viewNamesLocalized[j]);
                        alViewDisplayedTemp.Add(alViewDisplayed[j]);
                        alViewCheckedTemp.Add(alViewChecked[j]);
                    }
                }
            }
            //view list
            m_ViewList = viewListTemp;
            // The backups are separate lists, so later reordering of the working lists leaves the
            // baseline untouched.
            m_bkViewList = new List<Autodesk.Revit.Elements.View>();
            foreach (Autodesk.Revit.Elements.View view in viewListTemp)
            {
                m_bkViewList.Add(view);
            }
            //view names
            m_ViewNames = viewNamesTemp;
            m_bkViewNames = new List<string>();
            foreach (String name in viewNamesTemp)
            {
                m_bkViewNames.Add(name);
            }
            //view local names
            m_ViewNamesLocalized = viewNamesLocalizedTemp;
            m_bkViewNamesLocalized = new List<string>();
            foreach (String name in viewNamesLocalizedTemp)
            {
                m_bkViewNamesLocalized.Add(name);
            }

            // ToArray with typeof(bool) yields bool arrays with one entry per row of the lists
            // above.
            m_bViewDisplayed = alViewDisplayedTemp.ToArray(typeof(bool)) as bool[];
            m_bViewChecked = alViewCheckedTemp.ToArray(typeof(bool)) as bool[];
            m_bTreeGenerated = true;
            // If the name matches an item, this selects it and raises SelectedIndexChanged.
            // Because m_initializing is now false, the handler loads that set's types, order and
            // ticks, replacing the flags computed above.
            comboBoxSets.Text = m_selectedViewSet;

            //check if the stored view names are all still in the model
            String missing = String.Empty;
            // Each stored name that is not among the model's internal names is listed on its own
            // line in its localized form. Example: stored [A, B] with only A in the model lists B.
            if (m_SelectedViewNames != null)
            {
                if (m_SelectedViewNames.Length > 0)
                {
                    bool bFound = false;
                    foreach (String name in m_SelectedViewNames)
                    {
                        bFound = false;
                        foreach (String view in m_ViewNames)
                        {
                            if (name == view)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            String missingItem = m_revitNativeDoc.LocalizeSheetName(name);
                            missing = missing + missingItem + "\n";
                        }
                    }
                }
            }
            if (!String.IsNullOrEmpty(missing))
            {
                MessageBox.Show("The following Views/Sheets are missing and will be ignored:\n\n" + missing, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's Checked value changes, so the new state is read from
        /// e.NewValue. The handler does nothing until the form is shown, and nothing while the
        /// check-all and check-none type buttons run.
        /// </summary>
        private void listViewTypes_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!m_bWindowShown)
            {
                return;
            }
            ListView view = sender as System.Windows.Forms.ListView;

            //type checked?
            bool bChecked = false;
            if (e.NewValue == CheckState.Checked)
            {
                bChecked = true;
            }
            //Type
            String text = view.Items[e.Index].Name;
            if (m_bSkipBuildTree)
            {
                return;
            }

            GenerateTreeFromSelection2(text, bChecked);

            // During a set change, GetViewSetData sizes the column after its own rebuild.
            if (!m_changingSet)
            {
                listViewSelectedViewsSheets.Columns[0].Width = -1;
            }

        }

        /// <summary>
        /// Sets the display flag of every view of every listed type to bChecked, then rebuilds the
        /// list with the stored ticks. The name guard returns before any rebuild if an item's Name
        /// is not a ViewType name.
        /// </summary>
        private void GenerateTreeAll(bool bChecked)
        {
            foreach (ListViewItem viewItem in listViewTypes.Items)
            {
                string viewTypeName = viewItem.Name;
                // Checked before Enum.Parse, which throws on an unknown name.
                bool bFound = System.Enum.GetNames(typeof(Autodesk.Revit.Enums.ViewType)).Any(f => f.Equals(viewTypeName));
                if (!bFound)
                {
                    return;
                }
                Autodesk.Revit.Enums.ViewType viewType = (Autodesk.Revit.Enums.ViewType)System.Enum.Parse(typeof(Autodesk.Revit.Enums.ViewType), viewTypeName, true);
                int index = -1;
                foreach (Autodesk.Revit.Elements.View view in m_ViewList)
                {
                    index++;
                    if (view.ViewType == viewType)
                    {
                        m_bViewDisplayed[index] = bChecked;
                    }
                }
            }
            listViewSelectedViewsSheets.Items.Clear();

            int count = m_ViewList.Count;
            for (int i = 0; i < count; i++)
            {
                if (m_bViewDisplayed[i])
                {
                    String localName = m_ViewNamesLocalized[i];
                    String name = m_ViewNames[i];
                    ListViewItem aItem = listViewSelectedViewsSheets.Items.Add(localName);
                    aItem.Name = name;
                    aItem.Checked = m_bViewChecked[i];
                }
            }
        }

        /// <summary>
        /// Updates the display flags for one type's views. Unless a set change is in progress, it
        /// then rebuilds the list from all flags, so the order follows m_ViewList and the ticks
        /// follow m_bViewChecked.
        /// </summary>
        private void GenerateTreeFromSelection2(String text, bool bChecked)
        {
            // An unknown name returns without any change, since Enum.Parse would throw on it.
            bool bFound = System.Enum.GetNames(typeof(Autodesk.Revit.Enums.ViewType)).Any(f=>f.Equals(text));
            if (!bFound)
            {
                return;
            }

            Autodesk.Revit.Enums.ViewType viewType = (Autodesk.Revit.Enums.ViewType)System.Enum.Parse(typeof(Autodesk.Revit.Enums.ViewType), text, true);
            int index = -1;

            foreach (Autodesk.Revit.Elements.View view in m_ViewList)
            {
                index++;
                if (view.ViewType == viewType)
                {
                    m_bViewDisplayed[index] = bChecked;
                }
            }
            // GetViewSetData rebuilds the list itself once every type is set, so no rebuild is
            // done per type here.
            if (m_changingSet)
            {
                return;
            }

            listViewSelectedViewsSheets.Items.Clear();

            int count = m_ViewList.Count;
            for (index = 0; index < count; index++)
            {
                if (m_bViewDisplayed[index])
                {
                    String localName = m_ViewNamesLocalized[index];
                    String name = m_ViewNames[index];
                    ListViewItem aItem = listViewSelectedViewsSheets.Items.Add(localName);
                    aItem.Name = name;
                    aItem.Checked = m_bViewChecked[index];
                }
            }
        }

        /// <summary>
        /// Copies a tick change into m_bViewChecked for the first row with the item's internal
        /// name. This handler also runs when code sets Checked, as in RebuildViewList, the move
        /// buttons and GetViewSetData.
        /// </summary>
        private void listViewSelectedViewsSheets_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListView view = sender as System.Windows.Forms.ListView;

            bool bChecked = false;
            if (e.NewValue == CheckState.Checked)
            {
                bChecked = true;
            }

            String text = view.Items[e.Index].Name;

            int i = 0;
            for (i = 0; i < m_ViewList.Count; i++)
            {
                if (m_ViewNames[i] == text)
                {
                    m_bViewChecked[i] = bChecked;
                    break;
                }
            }
        }

        /// <summary>
        /// Unchecks every type with the per-item handler suppressed, then applies the change once
        /// through GenerateTreeAll. Ticks of the now hidden views stay in m_bViewChecked.
        /// </summary>
        private void buttonCheckNoneViewType_Click(object sender, EventArgs e)
        {
            m_bSkipBuildTree = true;
            int viewTypeCount = listViewTypes.Items.Count;
            for (int i = 0; i < viewTypeCount; i++)
            {
                listViewTypes.Items[i].Checked = false;
            }
            m_bSkipBuildTree = false;

            GenerateTreeAll(false);
            listViewSelectedViewsSheets.Columns[0].Width = -1;
        }

        /// <summary>
        /// Same as the check-none button, but every view becomes displayed.
        /// </summary>
        private void buttonCheckAllViewType_Click(object sender, EventArgs e)
        {
            m_bSkipBuildTree = true;
            int viewTypeCount = listViewTypes.Items.Count;
            for (int i = 0; i < viewTypeCount; i++)
            {
                listViewTypes.Items[i].Checked = true;
            }
            m_bSkipBuildTree = false;
            GenerateTreeAll(true);
            listViewSelectedViewsSheets.Columns[0].Width = -1;
        }


        /// <summary>
        /// Ticks only the views currently listed. Each change goes through
        /// listViewSelectedViewsSheets_ItemCheck into m_bViewChecked, and hidden views keep their
        /// flags.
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

        /// <summary>
        /// Type items show this localized label while their Name keeps the internal enum name.
        /// </summary>
        private String GetViewTypeToText(String viewType)
        {
            return m_revitNativeDoc.GetViewTypeNameLocalized(viewType);
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes after this handler. The selection
        /// is written first, and then the current set is stored as the active one.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            SaveSelection();

            // Save the active view set to the document
            SaveActiveViewSet();
        }

        /// <summary>
        /// Writes the checked types and ticked view names both to the global keys and to the
        /// current set's keys, and stores the full view order if the order is custom. It then
        /// passes the selected views and names to RevitNativeDoc for plotting. With nothing
        /// checked, an empty array is stored, which later loads as no types checked rather than
        /// all.
        /// </summary>
        private void SaveSelection()
        {
            // Set the view types and view names, and save the current view sets data.
            String[] viewTypes = null;
            String viewTypeName = String.Empty;
            ArrayList alNames = new ArrayList();
            int count = listViewTypes.Items.Count;
            for (int i = 0; i < count; i++)
            {
                if (listViewTypes.Items[i].Checked)
                {
                    viewTypeName = listViewTypes.Items[i].Name;
                    alNames.Add(viewTypeName);
                }
            }
            viewTypes = alNames.ToArray(typeof(String)) as String[];
            m_revitNativeDoc.SetNativeData("SelectedViewTypes", viewTypes);
            // The combo text names the current set for the per-set keys.
            String currentSet = comboBoxSets.Text;
            m_revitNativeDoc.SetNativeData("selectedviewtypes_" + currentSet, viewTypes);
            m_SelectedViewTypes = viewTypes;

            alNames.Clear();
            // Ticked names are read from the listed items only, so a ticked view hidden by an
            // unchecked type is not saved.
            count = listViewSelectedViewsSheets.Items.Count;
            for (int i = 0; i < count; i++)
            {
                if (listViewSelectedViewsSheets.Items[i].Checked)
                {
                    alNames.Add(listViewSelectedViewsSheets.Items[i].Name);
                }
            }
            viewTypes = alNames.ToArray(typeof(String)) as String[];
            m_revitNativeDoc.SetNativeData("SelectedViewNames", viewTypes);
            m_revitNativeDoc.SetNativeData("selectedviewnames_" + currentSet, viewTypes);
            m_SelectedViewNames = viewTypes;

            if (m_bOrdered)
            {
                // All names in working order, displayed or not, so SyncronizeViewList can restore
                // the whole order.
                viewTypes = m_ViewNames.ToArray();
                m_revitNativeDoc.SetNativeData("orderedviewnames_" + currentSet, viewTypes);
            }

            ArrayList alViewNames = null;
            // Runs after m_SelectedViewNames is updated, so the results follow the names just
            // saved.
            List<Autodesk.Revit.Elements.View> views = GetSelectedViews(ref alViewNames);
            m_revitNativeDoc.ViewsToPlotCustom = views;
            m_revitNativeDoc.ViewNamesToPlotCustom = alViewNames.ToArray(typeof(String)) as String[];
            m_revitNativeDoc.ViewNamesToPlot = null;
        }

        /// <summary>
        /// Prompts until a name is accepted or the prompt is cancelled. A blank name, or one equal
        /// to an existing set, shows a warning and prompts again.
        /// </summary>
        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            bool bReSave = false;
            do
            {
                bReSave = false;

                // A fresh prompt each round, prefilled with a default set name from the resources.
                TextInput ti = new TextInput();
                ti.Text = Mirilix.WelvoDor.Properties.Resources.strNew;
                ti.SetInputText(Mirilix.WelvoDor.Properties.Resources.strNewSet);
                DialogResult re = ti.ShowDialog();
                if (re == DialogResult.OK)
                {
                    String name = ti.GetInputText();
                    if (String.IsNullOrEmpty(name.Trim()))
                    {
                        MessageBox.Show(Mirilix.WelvoDor.Properties.Resources.strNameNonEmpty, Mirilix.WelvoDor.Properties.Resources.strWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        bReSave = true;
                    }
                    else
                    {
                        //check if view set name already exists
                        bool foundSameName = false;
                        int count = comboBoxSets.Items.Count;
                        for (int i = 0; i < count; i++)
                        {
                            // The comparison is exact, so names that differ only in case are
                            // accepted.
                            if ((String)comboBoxSets.Items[i] == name)
                            {
                                String message = String.Format(Mirilix.WelvoDor.Properties.Resources.strNameExists, name);
                                MessageBox.Show(message, Mirilix.WelvoDor.Properties.Resources.strWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                bReSave = true;
                                foundSameName = true;
                                break;
                            }
                        }
                        if (!foundSameName)
                        {
                            // Stores the current choices under the new name and makes it the
                            // selected set.
                            AddNewSet(name);
                        }
                    }
                }
            }
            while (bReSave);
        }

        /// <summary>
        /// Prompts with the current set name already filled in. Submitting the name unchanged
        /// counts as a duplicate and prompts again.
        /// </summary>
        private void buttonRename_Click(object sender, EventArgs e)
        {
            bool bRename = false;
            do
            {
                bRename = false;

                TextInput ti = new TextInput();
                ti.Text = Mirilix.WelvoDor.Properties.Resources.strRename;
                ti.SetInputText(comboBoxSets.Text);
                DialogResult re = ti.ShowDialog();
                if (re == DialogResult.OK)
                {
                    String name = ti.GetInputText();
                    if (String.IsNullOrEmpty(name.Trim()))
                    {
                        MessageBox.Show(Mirilix.WelvoDor.Properties.Resources.strNameNonEmpty, Mirilix.WelvoDor.Properties.Resources.strWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        bRename = true;
                    }
                    else
                    {
                        //check if view set name already exists
                        bool foundSameName = false;
                        int count = comboBoxSets.Items.Count;
                        for (int i = 0; i < count; i++)
                        {
                            if ((String)comboBoxSets.Items[i] == name)
                            {
                                String message = String.Format(Mirilix.WelvoDor.Properties.Resources.strNameExists, name);
                                MessageBox.Show(message, Mirilix.WelvoDor.Properties.Resources.strWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                bRename = true;
                                foundSameName = true;
                                break;
                            }
                        }
                        if (!foundSameName)
                        {
                            RenameActiveSet(name);
                        }
                    }
                }
            }
            while (bRename);
        }

        /// <summary>
        /// The order of steps matters. Data is saved under the new name while the controls still
        /// show the old set's choices; then the combo item is replaced, and setting Text selects
        /// the new item, which reloads the data just saved. Only after that are the old keys
        /// cleared and the set list stored. The renamed set moves to the end of the combo list.
        /// </summary>
        private void RenameActiveSet(String newName)
        {
            String activeSetName= comboBoxSets.Text;

            // Save the current settings under the new name
            SaveCurrentViewSetData(newName);

            // The old item is found by its exact text and removed before the new name is appended
            // at the end.
            int index = comboBoxSets.FindStringExact(activeSetName);
            comboBoxSets.Items.RemoveAt(index);
            comboBoxSets.Items.Add(newName);
            comboBoxSets.Text = newName;

            // delete the old set
            bool wasOriginalSelection = activeSetName == m_originalSelection;
            // wasOriginalSelection is read before this call because DeleteSet already moves
            // m_originalSelection to the new name. The flag then also rewrites the stored
            // ActiveViewSet.
            DeleteSet(activeSetName, newName);

            // Stored after the swap, so the list holds the new name and not the old one.
            SaveViewSetList();
            if (wasOriginalSelection)
            {
                m_originalSelection = newName;
                SaveActiveViewSet();
            }
        }

        /// <summary>
        /// The set list is stored before the new item is selected; that selection then reloads the
        /// data just saved under the new name.
        /// </summary>
        private void AddNewSet(String newName)
        {
            // Save the current settings under the new name
            SaveCurrentViewSetData(newName);

            comboBoxSets.Items.Add(newName);
            SaveViewSetList();
            comboBoxSets.Text = newName;
        }

        /// <summary>
        /// Rename and Delete are enabled for every set except Default. Outside the constructor,
        /// switching sets reloads the view list from the set's stored data, with m_changingSet
        /// raised so that type-item checks do not rebuild the list one type at a time.
        /// </summary>
        private void comboBoxSets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set the display data for the selected set.
            ComboBox cb = sender as ComboBox;
            int index = cb.SelectedIndex;
            String viewSetName = comboBoxSets.Items[index] as String;

            // Disable Rename and Delete buttons if the default set is highlighted
            if (viewSetName == "Default")
            {
                buttonRename.Enabled = false;
                buttonDelete.Enabled = false;
            }
            else
            {
                buttonRename.Enabled = true;
                buttonDelete.Enabled = true;
            }

            if (m_initializing)
            {
                return;
            }
            m_changingSet = true;
            GetViewSetData(viewSetName);
            listViewSelectedViewsSheets.Columns[0].Width = -1;
            m_changingSet = false;
        }

        /// <summary>
        /// Reorders the working lists to a stored name order: first the stored names found in the
        /// model, in stored order, then every remaining view in backup order. Example: backup [A,
        /// B, C] and stored [C, X, A] give [C, A, B], with X skipped. The flag arrays are not
        /// reordered here; GetViewSetData resets them afterwards.
        /// </summary>
        private void SyncronizeViewList(String[] orderedViewTypes)
        {
            if (orderedViewTypes == null)
            {
                return;
            }

            List<Autodesk.Revit.Elements.View> viewListTemp = new List<Autodesk.Revit.Elements.View>();
            List<String> viewNamesTemp = new List<String>();
            List<String> viewNamesLocalizedTemp = new List<String>();

            int count = orderedViewTypes.Length;
            for (int i = 0; i < count;i++ )
            {
                // Looks up m_ViewNames, which at this point is a fresh copy of the backup names,
                // so the index is valid for the backup lists.
                int index = GetViewNameIndex(orderedViewTypes[i]);
                if (index >= 0)
                {
                    viewListTemp.Add(m_bkViewList[index]);
                    viewNamesTemp.Add(m_bkViewNames[index]);
                    viewNamesLocalizedTemp.Add(m_bkViewNamesLocalized[index]);
                }
            }
            // Views whose name is not in the stored order are appended, including any view absent
            // when the order was saved.
            foreach (Autodesk.Revit.Elements.View view in m_bkViewList)
            {
                string viewTypeName = m_revitNativeDoc.GetNameFromView(view);
            
                int resultIndex = 0;
                for (; resultIndex < count; resultIndex++)
                {
                    if (viewTypeName == orderedViewTypes[resultIndex])
                    {
                        break;
                    }
                }
                // resultIndex reaching count means no stored name matched.
                if (resultIndex >= count)
                {
                    viewListTemp.Add(view);
                    viewNamesTemp.Add(viewTypeName);
                    String viewTypeNameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(view);
                    viewNamesLocalizedTemp.Add(viewTypeNameLocalized);
                }
            }
            //view list
            m_ViewList = viewListTemp;
            //view names
            m_ViewNames = viewNamesTemp;
            //view local names
            m_ViewNamesLocalized = viewNamesLocalizedTemp;
        }

        /// <summary>
        /// Loads a set in this order: restore the working lists from the backups, apply the stored
        /// order if any, clear all flags, check types from the stored type list, rebuild the list
        /// of displayed views, then tick the stored names. Missing type data checks every type;
        /// missing name data ticks nothing.
        /// </summary>
        private void GetViewSetData(String viewSetName)
        {
            // Get the data for the set
            //view list
            m_ViewList = new List<Autodesk.Revit.Elements.View>();
            if (m_bkViewList != null)
            {
                foreach (Autodesk.Revit.Elements.View view in m_bkViewList)
                {
                    m_ViewList.Add(view);
                }
            }
            //view names
            m_ViewNames = new List<string>();
            if (m_bkViewNames != null)
            {
                foreach (String name in m_bkViewNames)
                {
                    m_ViewNames.Add(name);
                }
            }
            //view local names
            m_ViewNamesLocalized = new List<string>();
            if (m_bkViewNamesLocalized != null)
            {
                foreach (String name in m_bkViewNamesLocalized)
                {
                    m_ViewNamesLocalized.Add(name);
                }
            }

            String parameterName = "orderedviewnames_" + viewSetName;
            String[] orderedViewTypes = null;
            orderedViewTypes = m_revitNativeDoc.GetNativeData(parameterName);
            // A stored order marks the set as ordered, so its later saves keep storing the order;
            // without one, m_bOrdered is reset.
            if (orderedViewTypes != null)
            {
                SyncronizeViewList(orderedViewTypes);
                m_bOrdered = true;
            }
            else
            {
                m_bOrdered = false;
            }

            // Null when the set has no stored types, which ViewTypeChecked treats as all checked.
            String[] storedViewTypes = null;
            parameterName = "selectedviewtypes_" + viewSetName;
            storedViewTypes = m_revitNativeDoc.GetNativeData(parameterName);

            // Flags are cleared before the type items are set, so a display flag becomes true
            // again only through a checked type.
            int count = m_bViewChecked.Length;
            for (int i = 0; i < count; i++)
            {
                m_bViewChecked[i] = false;
                m_bViewDisplayed[i] = false;
            }

            int viewTypeCount = 0;
            viewTypeCount = listViewTypes.Items.Count;
            for (int i = 0; i < viewTypeCount; i++)
            {
                // Each Checked assignment raises listViewTypes_ItemCheck. Once the form is shown,
                // that handler sets the display flags for the type, while m_changingSet stops it
                // from rebuilding the list.
                listViewTypes.Items[i].Checked = false;
                String viewType = listViewTypes.Items[i].Name;

                // select this view type if it's x-refed in
                listViewTypes.Items[i].Checked = ViewTypeChecked(viewType, storedViewTypes);
                // Before Shown, the handler returns at once, so the flags are set here directly;
                // the index < count test keeps writes within the flag arrays.
                if (!m_bWindowShown)
                {
                    Autodesk.Revit.Enums.ViewType type = (Autodesk.Revit.Enums.ViewType)System.Enum.Parse(typeof(Autodesk.Revit.Enums.ViewType), viewType, true);

                    int index = -1;
                    foreach (Autodesk.Revit.Elements.View view in m_ViewList)
                    {
                        index++;
                        if (index < count && view.ViewType == type)
                        {
                            m_bViewDisplayed[index] = listViewTypes.Items[i].Checked;
                        }
                    }
                }
            }
            // Items are added without ticks; the loop below sets the ticks from the stored data.
            listViewSelectedViewsSheets.Items.Clear();
            count = m_ViewList.Count;

            for (int i = 0; i < count; i++)
            {
                if (m_bViewDisplayed[i])
                {
                    String localName = m_ViewNamesLocalized[i];
                    String name = m_ViewNames[i];
                    ListViewItem item = listViewSelectedViewsSheets.Items.Add(localName);
                    item.Name = name;
                }
            }

            // select only the views/sheets that were x-refed in
            String[] viewNamesToSelect = null;
            parameterName = "selectedviewnames_" + viewSetName;
            viewNamesToSelect = m_revitNativeDoc.GetNativeData(parameterName);

            viewTypeCount = listViewSelectedViewsSheets.Items.Count;
            for (int i = 0; i < viewTypeCount; i++)
            {
                String viewName = listViewSelectedViewsSheets.Items[i].Name;
                // Each assignment raises listViewSelectedViewsSheets_ItemCheck, which copies the
                // tick into m_bViewChecked; hidden views keep the false value set above.
                listViewSelectedViewsSheets.Items[i].Checked = IsNameInList(viewName, viewNamesToSelect);
            }
        }

        /// <summary>
        /// Removes the selected set, then shows Default, saves that selection globally and under
        /// Default, stores the set list and the active set, and clears the deleted set's keys. The
        /// button is disabled while Default is selected.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            int index = comboBoxSets.SelectedIndex;
            String setName = comboBoxSets.Items[index] as String;

            // Setting Text to Default below selects that item when it is present, which loads its
            // data before SaveSelection reads the controls.
            comboBoxSets.Items.RemoveAt(index);
            // Highlight Default as the active set
            comboBoxSets.Text = "Default";
            // Store the current settings under the active set
            SaveSelection();

            SaveViewSetList();
            SaveActiveViewSet();
            // Runs last, once the combo box already shows Default, so a deleted original set hands
            // its role to Default.
            DeleteSet(setName, comboBoxSets.Text);
        }

        /// <summary>
        /// Clears the three per-set keys by writing null. If the removed set was the one active
        /// when the dialog opened, newActiveSet takes over that role.
        /// </summary>
        private void DeleteSet(String setName, String newActiveSet)
        {
            if (setName == m_originalSelection)
            {
                m_originalSelection = newActiveSet;
            }
            String parameterName = "selectedviewtypes_" + setName;
            m_revitNativeDoc.SetNativeData(parameterName, (String[])null);
            parameterName = "selectedviewnames_" + setName;
            m_revitNativeDoc.SetNativeData(parameterName, (String[])null);
            parameterName = "orderedviewnames_" + setName;
            m_revitNativeDoc.SetNativeData(parameterName, (String[])null);
        }

        /// <summary>
        /// Stores the combo box text as a one-element array, the form the constructor reads back.
        /// </summary>
        private void SaveActiveViewSet()
        {
            String viewSetName = comboBoxSets.Text;
            String[] viewSet = new String[] { viewSetName };

            m_revitNativeDoc.SetNativeData("ActiveViewSet", viewSet);
        }

        /// <summary>
        /// Stores the names in combo box order, so the next opening lists the sets in this order.
        /// </summary>
        private void SaveViewSetList()
        {
            List<String> sets = new List<string>();
            int count = comboBoxSets.Items.Count;
            for (int i = 0; i < count; i++)
            {
                sets.Add(comboBoxSets.Items[i] as String);
            }

            String[] setList = sets.ToArray();
            m_revitNativeDoc.SetNativeData("ViewSetList", setList);
        }

        /// <summary>
        /// Stores the current choices under the selected set. Only for the set that was active when
        /// the dialog opened does it also update the global keys and the views to plot.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            SaveCurrentViewSetData();

            if (comboBoxSets.Text == m_originalSelection)
            {
                SaveSelection();
            }
        }

        private void SaveCurrentViewSetData()
        {
            SaveCurrentViewSetData(String.Empty);
        }

        /// <summary>
        /// An empty name means the currently selected set. As in SaveSelection, ticks come only
        /// from the listed items, and the full order is stored only when m_bOrdered is true.
        /// </summary>
        private void SaveCurrentViewSetData(String name)
        {
            ArrayList alNames = new ArrayList();
            int count = listViewTypes.Items.Count;
            for (int i = 0; i < count; i++)
            {
                if (listViewTypes.Items[i].Checked)
                {
                    alNames.Add(listViewTypes.Items[i].Name);
                }
            }
            String[] viewTypes = alNames.ToArray(typeof(String)) as String[];
            String viewSetName = name;
            if (String.IsNullOrEmpty(viewSetName))
            {
                viewSetName = comboBoxSets.Text;
            }
            String parameterName = "selectedviewtypes_" + viewSetName;
            m_revitNativeDoc.SetNativeData(parameterName, viewTypes);

            alNames.Clear();
            count = listViewSelectedViewsSheets.Items.Count;
            for (int i = 0; i < count; i++)
            {
                if (listViewSelectedViewsSheets.Items[i].Checked)
                {
                    alNames.Add(listViewSelectedViewsSheets.Items[i].Name);
                }
            }
            viewTypes = alNames.ToArray(typeof(String)) as String[];
            parameterName = "selectedviewnames_" + viewSetName;
            m_revitNativeDoc.SetNativeData(parameterName, viewTypes);

            if (m_bOrdered)
            {
                viewTypes = m_ViewNames.ToArray();
                parameterName = "orderedviewnames_" + viewSetName;
                m_revitNativeDoc.SetNativeData(parameterName, viewTypes);
            }
        }

        private void SelectViewsDialog_Load(object sender, EventArgs e)
        {
            FormsUtil.LayoutVerticalButtons(
                listViewSelectedViewsSheets,
                new Button[]
                    {
                        buttonSort,
                        buttonUp,
                        buttonDown,
                    });
        }

        /// <summary>
        /// Moves each selected item up by one, swapping its text, name and tick with the item
        /// above, and moves the selection along. The matching rows are swapped in the working lists
        /// by name, since list positions skip hidden views. Example: working order [A, X, B] with X
        /// hidden shows A, B; moving B up swaps rows 2 and 0 to give [B, X, A]. Nothing moves when
        /// the first selected item is already at the top.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            ListView.SelectedIndexCollection selectedItems = listViewSelectedViewsSheets.SelectedIndices;

            if (selectedItems.Count == 0)
            {
                return;
            }

            int indexFirst = selectedItems[0];

            // Returning here also prevents reading the item at index -1 below.
            if (indexFirst == 0)
            {
                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();
                return;
            }


            // Any move makes the order custom, so saves will store it.
            m_bOrdered = true;
            for (int i = 0; i < selectedItems.Count; i++)
            {
                indexFirst = selectedItems[i];
                String nameFirst = listViewSelectedViewsSheets.Items[indexFirst].Name;
                // The item directly above in the list, which may be several rows away in the
                // working lists.
                String name = listViewSelectedViewsSheets.Items[indexFirst - 1].Name;

                // Row indices in the working lists, looked up by internal name before the items
                // swap names.
                int indexTo = GetViewNameIndex(nameFirst);
                int indexFrom = GetViewNameIndex(name);

                String textFrom = listViewSelectedViewsSheets.Items[indexFirst - 1].SubItems[0].Text;
                String nameFrom = listViewSelectedViewsSheets.Items[indexFirst - 1].Name;
                bool bChecked = listViewSelectedViewsSheets.Items[indexFirst - 1].Checked;

                listViewSelectedViewsSheets.Items[indexFirst - 1].SubItems[0].Text = listViewSelectedViewsSheets.Items[indexFirst].SubItems[0].Text;
                listViewSelectedViewsSheets.Items[indexFirst - 1].Name = listViewSelectedViewsSheets.Items[indexFirst].Name;
                listViewSelectedViewsSheets.Items[indexFirst - 1].Checked = listViewSelectedViewsSheets.Items[indexFirst].Checked;

                listViewSelectedViewsSheets.Items[indexFirst].SubItems[0].Text = textFrom;
                listViewSelectedViewsSheets.Items[indexFirst].Name = nameFrom;
                listViewSelectedViewsSheets.Items[indexFirst].Checked = bChecked;

                // The selection follows the moved item, so repeated clicks keep moving it.
                listViewSelectedViewsSheets.Items[indexFirst - 1].Selected = true;
                listViewSelectedViewsSheets.Items[indexFirst].Selected = false;

                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();

                MoveData(indexFrom, indexTo);
            }

        }

        /// <summary>
        /// Mirror of the Up button, walking the selection from its last entry backwards. Nothing
        /// moves when the last selected item is already at the bottom.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            ListView.SelectedIndexCollection selectedItems = listViewSelectedViewsSheets.SelectedIndices;

            if (selectedItems.Count == 0)
            {
                return;
            }

            int indexLast = selectedItems[selectedItems.Count - 1];

            if (indexLast == listViewSelectedViewsSheets.Items.Count - 1)
            {
                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();
                return;
            }
            m_bOrdered = true;
            for (int i = selectedItems.Count - 1; i >= 0; i--)
            {
                indexLast = selectedItems[i];

                String nameFirst = listViewSelectedViewsSheets.Items[indexLast].Name;
                String name = listViewSelectedViewsSheets.Items[indexLast + 1].Name;

                int indexTo = GetViewNameIndex(nameFirst);
                int indexFrom = GetViewNameIndex(name);

                String textFrom = listViewSelectedViewsSheets.Items[indexLast + 1].SubItems[0].Text;
                bool bChecked = listViewSelectedViewsSheets.Items[indexLast + 1].Checked;

                // Names are swapped first; the text and tick follow below.
                listViewSelectedViewsSheets.Items[indexLast].Name = name;
                listViewSelectedViewsSheets.Items[indexLast + 1].Name = nameFirst;

                listViewSelectedViewsSheets.Items[indexLast + 1].SubItems[0].Text = listViewSelectedViewsSheets.Items[indexLast].SubItems[0].Text;
                listViewSelectedViewsSheets.Items[indexLast + 1].Checked = listViewSelectedViewsSheets.Items[indexLast].Checked;

                listViewSelectedViewsSheets.Items[indexLast].SubItems[0].Text = textFrom;
                listViewSelectedViewsSheets.Items[indexLast].Checked = bChecked;

                listViewSelectedViewsSheets.Items[indexLast + 1].Selected = true;
                listViewSelectedViewsSheets.Items[indexLast].Selected = false;
                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();

                MoveData(indexFrom, indexTo);
            }
        }

        /// <summary>
        /// Swaps two rows in all five parallel structures. A -1 from GetViewNameIndex, or any index
        /// beyond the list, leaves everything unchanged.
        /// </summary>
        private void MoveData(int indexFrom, int indexTo)
        {
            int count = m_ViewList.Count;
            if (indexFrom < 0 || indexTo < 0
                || indexFrom >= count || indexTo >= count)
            {
                return;
            }

            Autodesk.Revit.Elements.View view = m_ViewList[indexFrom];
            m_ViewList[indexFrom] = m_ViewList[indexTo];
            m_ViewList[indexTo] = view;

            String name = m_ViewNames[indexFrom];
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
        }

        /// <summary>
        /// Linear search that returns the first row with that internal name, or -1 when there is
        /// none or GenerateTree has not run.
        /// </summary>
        private int GetViewNameIndex(String viewName)
        {
            if (m_ViewNames == null)
            {
                return -1;
            }

            int count = m_ViewNames.Count;
            for (int i = 0; i < count; i++)
            {
                if (m_ViewNames[i] == viewName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// From here on, type-item checks rebuild the list.
        /// </summary>
        private void SelectViewsDialog_Shown(object sender, EventArgs e)
        {
            m_bWindowShown = true;
        }

        /// <summary>
        /// Opens the sort menu to the right of the button, two button heights above its top. The
        /// point is in the parent's client coordinates, hence the conversion to screen coordinates.
        /// </summary>
        private void buttonSort_Click(object sender, EventArgs e)
        {
            contextMenuStripSort.Show(
                buttonSort.Parent.PointToScreen(new Point(
                    buttonSort.Location.X + buttonSort.Size.Width, 
                    buttonSort.Location.Y - (2 * buttonSort.Size.Height))));
        }

        /// <summary>
        /// A stable partition: the first round copies ticked rows and the second copies unticked
        /// rows, each in current order. Example: [A, B ticked, C, D ticked] becomes [B, D, A, C].
        /// Hidden rows are moved too and keep their display flags.
        /// </summary>
        private void setCheckedItemsToTheTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<Autodesk.Revit.Elements.View> viewList = new List<Autodesk.Revit.Elements.View>();
            List<String> viewNames = new List<String>();
            List<String> viewNamesLocalized = new List<String>();

            ArrayList alViewDisplayed = new ArrayList();
            ArrayList alViewChecked = new ArrayList();

            int viewCount = m_bViewChecked.Count();

            int checkIndex = 0;
            bool bSetCheck = true;

            // Two rounds: bSetCheck is true in the first and false in the second.
            while (checkIndex < 2)
            {
                for (int i = 0; i < viewCount; i++)
                {
                    if (m_bViewChecked[i] == bSetCheck)
                    {
                        viewList.Add(m_ViewList[i]);
                        viewNames.Add(m_ViewNames[i]);
                        viewNamesLocalized.Add(m_ViewNamesLocalized[i]);
                        alViewDisplayed.Add(m_bViewDisplayed[i]);
                        alViewChecked.Add(m_bViewChecked[i]);
                    }
                }
                checkIndex++;
                bSetCheck = false;
            }
            //view list
            m_ViewList = viewList;
            //view names
            m_ViewNames = viewNames;
            //view local names
            m_ViewNamesLocalized = viewNamesLocalized;

            m_bViewDisplayed = alViewDisplayed.ToArray(typeof(bool)) as bool[];
            m_bViewChecked = alViewChecked.ToArray(typeof(bool)) as bool[];
            m_bOrdered = true;

            RebuildViewList();
        }

        /// <summary>
        /// Selects only the comparison direction used by the sort helpers.
        /// </summary>
        private enum Sorting { Ascending = 1, Descending = 2 }

        /// <summary>
        /// Insertion sort of the type items' internal names: each name is inserted before the first
        /// existing name it sorts ahead of, so equal names keep their item order. String.Compare is
        /// culture-sensitive. Example, ascending: Section, FloorPlan, DrawingSheet gives
        /// DrawingSheet, FloorPlan, Section.
        /// </summary>
        private List<string> SortViewTypeNames(Sorting sortType)
        {
            List<String> viewTypeNames = new List<string>();
            int count = listViewTypes.Items.Count;
            for (int i = 0; i < count; i++)
            {
                int size = viewTypeNames.Count;
                int j = 0;
                for (; j < size; j++)
                {
                    if ((sortType == Sorting.Ascending && String.Compare(listViewTypes.Items[i].Name, viewTypeNames[j]) < 0) ||
                    (sortType == Sorting.Descending && String.Compare(listViewTypes.Items[i].Name, viewTypeNames[j]) > 0))
                    {
                        break;
                    }
                }
                viewTypeNames.Insert(j, listViewTypes.Items[i].Name);
            }
            return viewTypeNames;
        }

        /// <summary>
        /// Uses the shared direction flag and then flips it.
        /// </summary>
        private void sortOnViewTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_bAscending)
            {
                SortOnViewType(Sorting.Ascending);
            }
            else
            {
                SortOnViewType(Sorting.Descending);
            }
            m_bAscending = !m_bAscending;
        }

        /// <summary>
        /// Groups rows by type in the order from SortViewTypeNames and orders each group by
        /// localized name. For each row, k first finds the start of its type's group and then moves
        /// past names that do not sort after it, so a new row goes after equal names. Inside a
        /// group the names are always ascending; only the group order reverses when sorting
        /// descending.
        /// </summary>
        private void SortOnViewType(Sorting sortType)
        {
            List<Autodesk.Revit.Elements.View> viewList = new List<Autodesk.Revit.Elements.View>();
            List<String> viewNames = new List<String>();
            List<String> viewNamesLocalized = new List<String>();

            ArrayList alViewDisplayed = new ArrayList();
            ArrayList alViewChecked = new ArrayList();

            // Type order for the groups; it is reversed for a descending sort.
            List<String> viewTypeNames = SortViewTypeNames(sortType);

            int viewTypesCount = viewTypeNames.Count;
            int viewCount = m_ViewList.Count;
            for (int i = 0; i < viewTypesCount; i++)
            {
                String viewTypeName = viewTypeNames[i];
                // Types are parsed from the item names; a view whose type has no item is not
                // copied.
                Autodesk.Revit.Enums.ViewType viewType = (Autodesk.Revit.Enums.ViewType)System.Enum.Parse(typeof(Autodesk.Revit.Enums.ViewType), viewTypeName, true);
                for (int j = 0; j < viewCount; j++)
                {
                    if (m_ViewList[j].ViewType == viewType)
                    {
                        int size = viewList.Count;
                        int k =0;
                        for (; k < size; k++)
                        {
                            if (viewList[k].ViewType == viewType)
                            {
                                break;
                            }
                        }
                        // Example: group [Alpha, Gamma] and new row Beta: the loop stops at Gamma,
                        // and Beta is inserted before it.
                        for ( ; k < size; k++)
                        { 
                            if (String.Compare(m_ViewNamesLocalized[j], viewNamesLocalized[k]) < 0)
                            {
                                break;
                            }
                        }
                        // The same k is used for all five lists, so they stay aligned.
                        viewList.Insert(k, m_ViewList[j]);
                        viewNames.Insert(k, m_ViewNames[j]);
                        viewNamesLocalized.Insert(k, m_ViewNamesLocalized[j]);
                        alViewDisplayed.Insert(k, m_bViewDisplayed[j]);
                        alViewChecked.Insert(k, m_bViewChecked[j]);
                    }
                }
            }
            //view list
            m_ViewList = viewList;
            //view names
            m_ViewNames = viewNames;
            //view local names
            m_ViewNamesLocalized = viewNamesLocalized;

            m_bViewDisplayed = alViewDisplayed.ToArray(typeof(bool)) as bool[];
            m_bViewChecked = alViewChecked.ToArray(typeof(bool)) as bool[];
            m_bOrdered = true;

            RebuildViewList();
        }

        /// <summary>
        /// Redraws the lower list from the working collections, showing displayed rows with their
        /// ticks. Setting Checked runs the tick handler, which writes back the same value.
        /// </summary>
        private void RebuildViewList()
        {
            listViewSelectedViewsSheets.Items.Clear();

            // The loop length comes from the tick-flag array, which the sort methods rebuild
            // together with the lists.
            int count = m_bViewChecked.Count();
            for (int i = 0; i < count; i++)
            {
                if (m_bViewDisplayed[i])
                {
                    String localName = m_ViewNamesLocalized[i];
                    String name = m_ViewNames[i];
                    ListViewItem aItem = listViewSelectedViewsSheets.Items.Add(localName);
                    aItem.Name = name;
                    aItem.Checked = m_bViewChecked[i];
                }
            }
        }

        /// <summary>
        /// Returns a sorted copy of the localized names, using the same insertion sort as
        /// SortViewTypeNames; the list is empty before GenerateTree.
        /// </summary>
        private List<string> SortAlphabetically(Sorting sortType)
        {
            List<string> viewListNames = new List<string>();
            if (m_ViewNamesLocalized == null)
            {
                return viewListNames;
            }

            int count = m_ViewNamesLocalized.Count;
            for (int i = 0; i < count; i++)
            {
                int size = viewListNames.Count;
                int j = 0;
                for (; j < size; j++)
                {
                    if ((sortType == Sorting.Ascending && String.Compare(m_ViewNamesLocalized[i], viewListNames[j]) < 0) ||
                    (sortType == Sorting.Descending && String.Compare(m_ViewNamesLocalized[i], viewListNames[j]) > 0))
                    {
                        break;
                    }
                }
                viewListNames.Insert(j, m_ViewNamesLocalized[i]);
            }
            return viewListNames;
        }

        /// <summary>
        /// Rebuilds all five collections in the order of the sorted localized names. Each sorted
        /// name takes the first unplaced row with that name, so duplicate names map to distinct
        /// rows. Example: names [b, a, b] sort to [a, b, b]; a takes row 1, the first b takes row 0
        /// and the second b takes row 2.
        /// </summary>
        private void SortOnNames(Sorting sortType)
        {
            List<Autodesk.Revit.Elements.View> viewList = new List<Autodesk.Revit.Elements.View>();
            List<String> viewNames = new List<String>();
            List<String> viewNamesLocalized = new List<String>();

            ArrayList alViewDisplayed = new ArrayList();
            ArrayList alViewChecked = new ArrayList();

            List<String> viewListNames = SortAlphabetically(sortType); 

            int nameCount = viewListNames.Count;
            // Marks rows already copied, so duplicate localized names never copy the same row
            // twice.
            bool[] placedViews = new bool[nameCount];
            for (int i = 0; i < nameCount; i++)
            {
                String viewName = viewListNames[i];
                for (int j = 0; j < nameCount; j++)
                {
                    if (!placedViews[j] && m_ViewNamesLocalized[j] == viewName)
                    {
                        placedViews[j] = true;
                        viewList.Add(m_ViewList[j]);
                        viewNames.Add(m_ViewNames[j]);
                        viewNamesLocalized.Add(m_ViewNamesLocalized[j]);
                        alViewDisplayed.Add(m_bViewDisplayed[j]);
                        alViewChecked.Add(m_bViewChecked[j]);
                        break;
                    }
                }
            }
            //view list
            m_ViewList = viewList;
            //view names
            m_ViewNames = viewNames;
            //view local names
            m_ViewNamesLocalized = viewNamesLocalized;

            m_bViewDisplayed = alViewDisplayed.ToArray(typeof(bool)) as bool[];
            m_bViewChecked = alViewChecked.ToArray(typeof(bool)) as bool[];
            m_bOrdered = true;

            RebuildViewList();
        }

        /// <summary>
        /// Shares m_bAscending with the type sort, so a type sort followed by this one sorts
        /// descending.
        /// </summary>
        private void sortAlphabeticallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_bAscending)
            {
                SortOnNames(Sorting.Ascending);
            }
            else
            {
                SortOnNames(Sorting.Descending);
            }
            m_bAscending = !m_bAscending;
        }

        /// <summary>
        /// Releases the container that holds the sort menu, then the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls, applies sizes and texts from the form's resources and wires the
        /// event handlers. OK and Cancel carry DialogResult values, so either one closes a modal
        /// dialog. The view list uses detail view with a single column and check boxes, and the
        /// type list uses list view with check boxes. The sort menu lists alphabetical, by type, a
        /// separator, then checked to top.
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
            this.setCheckedItemsToTheTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortOnViewTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.sortAlphabeticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            this.buttonSort.Image = Mirilix.WelvoDor.Properties.Resources.arrow_sort_black;
            this.buttonSort.Name = "buttonSort";
            this.buttonSort.UseVisualStyleBackColor = true;
            this.buttonSort.Click += new System.EventHandler(this.buttonSort_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Image = Mirilix.WelvoDor.Properties.Resources.arrow_up_black;
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Image = Mirilix.WelvoDor.Properties.Resources.arrow_down_black;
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
            // setCheckedItemsToTheTopToolStripMenuItem
            // 
            this.setCheckedItemsToTheTopToolStripMenuItem.Name = "setCheckedItemsToTheTopToolStripMenuItem";
            resources.ApplyResources(this.setCheckedItemsToTheTopToolStripMenuItem, "setCheckedItemsToTheTopToolStripMenuItem");
            this.setCheckedItemsToTheTopToolStripMenuItem.Click += new System.EventHandler(this.setCheckedItemsToTheTopToolStripMenuItem_Click);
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
            // sortAlphabeticallyToolStripMenuItem
            // 
            this.sortAlphabeticallyToolStripMenuItem.Name = "sortAlphabeticallyToolStripMenuItem";
            resources.ApplyResources(this.sortAlphabeticallyToolStripMenuItem, "sortAlphabeticallyToolStripMenuItem");
            this.sortAlphabeticallyToolStripMenuItem.Click += new System.EventHandler(this.sortAlphabeticallyToolStripMenuItem_Click);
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
            this.groupBoxShow.ResumeLayout(false);
            this.contextMenuStripSort.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
