/*
 * Lets the user pick which printable Revit views and sheets to plot, filter them by view type,
 * reorder or sort them, and keep the choice as named view sets. GenerateTree collects the
 * printable sheets and then the other printable views, orders them by the view-type list, and
 * fills parallel lists of views, names, localized names, displayed flags and checked flags, plus
 * unsorted backup copies. Check boxes in the type list change the displayed flags and rebuild the
 * view list, while check boxes in the view list write back into the checked flags by item name.
 * Set data is read and written through RevitNativeDoc.GetNativeData and SetNativeData under keys
 * built from the set name, and OK stores the current set, the plot selection and the active set
 * name. The RevitNativeDoc setter must run before GenerateTree, because only the setter fills the
 * document reference that GenerateTree collects from.
 */
#region Namespaces

using Autodesk.Revit.DB;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugin.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using View = Autodesk.Revit.DB.View;

#endregion

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// The five working collections m_ViewList, m_ViewNames, m_ViewNamesLocalized, m_bViewDisplayed
    /// and m_bViewChecked share one index per view. Every sort and move below rebuilds or swaps
    /// them together so that position i always describes the same view.
    /// </summary>
    public class SelectViewsDialog : Form
    {
        #region Members

        /// <summary>
        /// Set only when the form closes with OK and the checked item positions differ from those
        /// recorded when the form was first shown.
        /// </summary>
        private bool m_ListChanged = false;

        // by default all sheets and plans are displayed
        // a user can change this if he wants to see different views
        protected bool m_bTreeGenerated = false;

        // list of views to plot
        protected List<View> m_ViewList = null;
        /// <summary>
        /// Internal view names; list items carry these in Name, and check changes, moves and
        /// ordering look views up by this text.
        /// </summary>
        protected List<string> m_ViewNames = null;
        protected List<string> m_ViewNamesLocalized = null; // Needed for Sheet names in German (e.g.,: "A 111" vs. "A11")
        protected List<ElementId> m_viewIds = null;

        // backup of m_ViewList
        protected List<View> m_bkViewList = null;
        /// <summary>
        /// Restored into the working lists by GetViewSetData before a stored order is applied, so
        /// every set load starts from the same base order.
        /// </summary>
        protected List<string> m_bkViewNames = null;
        protected List<string> m_bkViewNamesLocalized;

        // list of booleans of which view should be displayed (displayed != selected so both lists have to exist)
        protected bool[] m_bViewDisplayed = null;

        // check status of the displayed views
        protected bool[] m_bViewChecked = null;

        // by default the dialog tree regenerates with each event
        // this boolean is used to disable that when you want to
        protected bool m_bSkipBuildTree = false;

        /// <summary>
        /// True while the set combo box loads a set; type check changes then only update flags and
        /// leave the single rebuild to GetViewSetData.
        /// </summary>
        protected bool m_changingSet = false;

        // while initializing from settings file (no treeview selections should result)
        protected bool m_initializing = false;

        // indicates if view ordering has been applied by user
        protected bool m_bOrdered = false;

        /// <summary>
        /// False until the Shown event; before that the type list's ItemCheck handler does nothing
        /// and GetViewSetData computes the displayed flags itself.
        /// </summary>
        protected bool m_bWindowShown = false;

        // access to all document relevant data
        protected RevitNativeDoc m_revitNativeDoc;

        // currently loaded revit document
        private Document revitDoc = null;

        // passed in from constructor or GUI creation
        protected string[] m_SelectedViewTypes;

        // passed in from constructor or GUI creation
        protected string[] m_SelectedViewNames = null;

        // SelectedViewTags are Revit-Internal IDs, which are unique
        protected string[] m_SelectedViewTags = null;

        /// <summary>
        /// Write-only; besides keeping the wrapper it caches the wrapper's document, which
        /// GenerateTree uses for its element collectors.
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
        /// Returns the document cached by the RevitNativeDoc setter, or null if the setter has not
        /// run.
        /// </summary>
        public Document RevitDoc
        {
            get
            {
                return revitDoc;
            }
        }

        /// <summary>
        /// Replaced by SaveCurrentViewSetData with the Name values of the checked type items.
        /// </summary>
        public string[] SelectedViewTypes
        {
            get { return m_SelectedViewTypes; }
            set
            {
                m_SelectedViewTypes = value;
            }
        }

        /// <summary>
        /// Used by GenerateTree for the initial check states and for the warning about views not
        /// found; SaveCurrentViewSetData replaces it with the checked items' names.
        /// </summary>
        public string[] SelectedViewNames
        {
            get { return m_SelectedViewNames; }
            set
            {
                m_SelectedViewNames = value;
            }
        }

        /// <summary>
        /// Read after the dialog closes; false for any result other than OK.
        /// </summary>
        public bool IsListChanged
        {
            get { return m_ListChanged; }
        }

        /// <summary>
        /// Positions of the checked view items captured in the Shown event, compared with the
        /// positions at close.
        /// </summary>
        List<int> m_SelectedItemsIndexes = new List<int>();

        /// <summary>
        /// Name of the active set as stored when the dialog opened; Save refreshes the plot
        /// selection only for this set, and rename and delete keep it pointing at a set that still
        /// exists.
        /// </summary>
        protected string m_originalSelection = String.Empty;

        /// <summary>
        /// Direction flag shared by both sort menu items, so each click of either one flips the
        /// direction used by the next sort.
        /// </summary>
        protected bool m_bAscending = true;

        /// <summary>
        /// Active set name read in the constructor and applied to the combo box at the end of
        /// GenerateTree.
        /// </summary>
        private string m_selectedViewSet = String.Empty;

        #endregion

        #region PublicMethods

        // constructor takes a list of strings which describe the view types that are selected
        // if this is NULL then all sheet views will be displayed
        // the view list box contains the:  Sheet Name// Sheet Title// Sheet Number if this is a Sheet View,
        // else the view name is displayed
        public SelectViewsDialog(string[] storedViewTypes, RevitNativeDoc revitNativeDoc)
        {
            // Stays true for the whole constructor so that filling the combo box cannot start a
            // set load before any views exist.
            m_initializing = true;

            m_revitNativeDoc = revitNativeDoc;

            InitializeComponent();

            LocalizeTextContent();

            // A width of -1 makes WinForms size the single column to its longest item; with no
            // header the list reads as a plain checked list.
            listViewSelectedViewsSheets.Columns[0].Width = -1;
            listViewSelectedViewsSheets.HeaderStyle = ColumnHeaderStyle.None;

            listViewTypes.Items.Clear();

            // view sets
            string[] viewSetList = revitNativeDoc.GetNativeData("ViewSetList");
            // GetNativeData can return null; both values then fall back to a one-element array
            // holding the default set name, so index 0 below is always present.
            string[] activeViewSet = revitNativeDoc.GetNativeData("ActiveViewSet");

            if (viewSetList == null)
            {
                viewSetList = new string[1] { CoreLoc.Translated.StrDefault };
            }

            if (activeViewSet == null)
            {
                activeViewSet = new string[1] { CoreLoc.Translated.StrDefault };
            }

            comboBoxSets.Items.Clear();
            foreach (string set in viewSetList)
            {
                comboBoxSets.Items.Add(set);
            }

            // set variables up
            if (comboBoxSets.Text == CoreLoc.Translated.StrDefault)
            {
                buttonRename.Enabled = false;
                buttonDelete.Enabled = false;
            }

            // Only the first element of the stored active set is used.
            m_originalSelection = activeViewSet[0];

            // view types
            string[] viewTypeNames = Enum.GetNames(typeof(ViewType));
            // Sorting the enum names gives the type list its alphabetical order after the sheet
            // entry, and GenerateTree later orders the views by this same list order.
            Array.Sort(viewTypeNames);

            // add sheets first
            var viewTypeName = "DrawingSheet";
            // Text is the localized caption, while Name holds the enum name; all later matching
            // and Enum.Parse calls use Name, never Text.
            var item = listViewTypes.Items.Add(GetViewTypeToText(viewTypeName));
            item.Name = viewTypeName;
            // ViewTypeChecked returns true when no types were stored, so a first use shows every
            // view type checked.
            item.Checked = ViewTypeChecked(viewTypeName, storedViewTypes);
            m_SelectedViewTypes = storedViewTypes;

            var viewTypeText = string.Empty;
            foreach (string viewType in viewTypeNames)
            {
                // DrawingSheet was already added at the top, and the other two names are never
                // listed, so views of those types find no type item later.
                if (viewType == "Undefined" || viewType == "Internal" || viewType == "DrawingSheet")
                {
                    // hide all "undefined" views because we want to skip them
                    continue;
                }

                viewTypeText = GetViewTypeToText(viewType);
                var itemToAdd = listViewTypes.Items.Add(viewTypeText);
                itemToAdd.Name = viewType;
                itemToAdd.Checked = ViewTypeChecked(viewType, storedViewTypes);
            }

            // Applied to the combo box only at the end of GenerateTree, once the view data exists
            // to load into.
            m_selectedViewSet = activeViewSet[0];

            m_initializing = false;
        }

        /// <summary>
        /// Returns the views whose id text matches an entry of m_SelectedViewTags, in the order of
        /// the tags, and hands back their internal names through viewNames. Within this class only
        /// SaveCurrentViewSetData assigns the tags, so before any save the result is an empty list
        /// and viewNames becomes an empty ArrayList.
        /// </summary>
        public List<View> GetSelectedViews(ref ArrayList viewNames)
        {
            var selectedViews = new List<View>();
            var viewNameList = new ArrayList();

            if (m_SelectedViewTags != null && m_ViewList != null)
            {
                int totalItems = m_ViewList.Count();
                foreach (string viewTag in m_SelectedViewTags)
                {
                    for (int iIter = 0; iIter < totalItems; iIter++)
                    {
                        // Tags are compared as strings, so a tag matches only when it equals the
                        // id's ToString text exactly.
                        if (m_ViewList[iIter].Id.ToString() != viewTag)
                        {
                            continue;
                        }

                        // The "tag" is what we actually want to use for selection
                        selectedViews.Add(m_ViewList[iIter]);
                        // The name is taken from m_ViewNames at the same index, which relies on
                        // the lists being parallel.
                        viewNameList.Add(m_ViewNames[iIter]);
                    }
                }
            }

            viewNames = viewNameList;
            return selectedViews;
        }

        /// <summary>
        /// Exact, case-sensitive match against the stored type names; a null list means no data was
        /// stored and every type counts as checked, while an empty array checks none.
        /// </summary>
        protected bool ViewTypeChecked(string viewType, string[] viewTypeList)
        {
            if (viewTypeList == null)
            {
                // if there isn't any data default to showing all
                return true;
            }

            foreach (string type in viewTypeList)
            {
                if (viewType == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds every per-view collection from the document and sets the initial check state
        /// from m_SelectedViewNames. Its last step assigns the stored active set to the combo box;
        /// when that changes the selected index, the SelectedIndexChanged handler calls
        /// GetViewSetData, which replaces the check states with the set's stored tags and applies
        /// its stored order.
        /// </summary>
        public void GenerateTree()
        {
            List<View> viewList = new List<View>();
            List<string> viewNames = new List<string>();
            List<string> viewNamesLocalized = new List<string>();
            ArrayList displayedList = new ArrayList();
            ArrayList checkedList = new ArrayList();

            View tempView = null;

            // clear the current data
            listViewSelectedViewsSheets.Items.Clear();

            // fill the sheets
            FilteredElementCollector collector = new FilteredElementCollector(revitDoc);
            // Sheets are collected first, so within the same type they keep collection order ahead
            // of nothing else but each other.
            collector.OfClass(typeof(ViewSheet));

            foreach (Element element in collector.ToElements())
            {
                if (element is ViewSheet)
                {
                    tempView = (View)element;
                    // A view that cannot be printed is skipped before anything is added, so it
                    // gets no entry in any of the parallel lists.
                    if (!tempView.CanBePrinted)
                    {
                        continue;
                    }

                    var viewName = m_revitNativeDoc.GetNameFromView(tempView);
                    var viewNameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(tempView);
                    ViewType viewType = tempView.ViewType;

                    if (IsTypeSelected(viewType.ToString()))
                    {
                        ListViewItem item = new ListViewItem();
                        // Tag holds the integer id here; the later rebuilds store the id's
                        // ToString text, and code that reads tags calls ToString on whatever is
                        // stored.
                        item.Tag = tempView.Id.IntegerValue;
                        item.Text = viewNameLocalized;
                        var name = listViewSelectedViewsSheets.Items.Add(item).Name = viewName;
                        // One displayed flag and one checked flag are added for every printable
                        // view whether or not its type is checked, which keeps these lists the
                        // same length as viewList.
                        displayedList.Add(true);
                    }
                    else
                    {
                        displayedList.Add(false);
                    }

                    // store the view in the list
                    if (IsNameInList(viewName, m_SelectedViewNames))
                    {
                        checkedList.Add(true);
                    }
                    else
                    {
                        checkedList.Add(false);
                    }

                    viewNames.Add(viewName);
                    viewNamesLocalized.Add(viewNameLocalized);
                    viewList.Add((View)element);
                }
            }

            // fill the other views
            FilteredElementCollector viewCollector = new FilteredElementCollector(revitDoc);
            // OfClass(View) also yields sheets, since ViewSheet derives from View; the type test
            // below keeps the sheets collected above from being added a second time.
            viewCollector.OfClass(typeof(View));

            foreach (Element element in viewCollector.ToElements())
            {
                if (element is View && !(element is ViewSheet))
                {
                    tempView = (View)element;
                    if (!tempView.CanBePrinted)
                    {
                        continue;
                    }

                    var viewName = m_revitNativeDoc.GetNameFromView(tempView);
                    var viewNameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(tempView);
                    ViewType viewType = tempView.ViewType;

                    if (IsTypeSelected(viewType.ToString()))
                    {
                        ListViewItem item = new ListViewItem();
                        item.Tag = tempView.Id.IntegerValue;
                        item.Text = viewNameLocalized;
                        var name = listViewSelectedViewsSheets.Items.Add(item).Name = viewName;
                        displayedList.Add(true);
                    }
                    else
                    {
                        displayedList.Add(false);
                    }

                    // store the view in the list
                    if (IsNameInList(viewName, m_SelectedViewNames))
                    {
                        checkedList.Add(true);
                    }
                    else
                    {
                        checkedList.Add(false);
                    }

                    viewNames.Add(viewName);
                    viewNamesLocalized.Add(viewNameLocalized);
                    viewList.Add(tempView);
                }
            }

            // Sort the Views and Sheets before adding them to the list of items to be displayed in the window.
            List<View> orderedViewList = new List<View>();
            List<string> orderedViewNames = new List<string>();

            // Id does not have implementation for "as" keyword, so use list the one using Linq
            var orderedViewIds = new List<object>();
            var orderedViewNamesLocalized = new List<string>();

            ArrayList displayedArrayList = new ArrayList();
            ArrayList checkedArrayList = new ArrayList();

            // Reorders by the type list: for each type item in list order, every collected view of
            // that type is appended in collection order. Example: collected [FloorPlan X, Sheet S,
            // CeilingPlan C] with type items [DrawingSheet, ..., CeilingPlan, ..., FloorPlan]
            // gives [S, C, X]. A view whose type has no item in the list is not carried into the
            // ordered lists.
            var listCount = listViewTypes.Items.Count;
            var viewListCount = viewList.Count;

            for (var iIter = 0; iIter < listCount; iIter++)
            {
                // Use the name of the list item, since the text has been localized and contains spaces.
                var viewTypeName = listViewTypes.Items[iIter].Name;
                // Item names come from Enum.GetNames in the constructor, so this parse matches a
                // defined value.
                var viewType = (ViewType)Enum.Parse(typeof(ViewType), viewTypeName, true);

                // but now that sorted list's order must be something we follow in order to sort the main View/Sheet object list.
                for (var jIter = 0; jIter < viewListCount; jIter++)
                {
                    if (viewList[jIter].ViewType == viewType)
                    {
                        orderedViewList.Add(viewList[jIter]);

                        // Document, Elements 
                        orderedViewNames.Add(viewNames[jIter]);
                        orderedViewIds.Add(viewList[jIter].Id);
                        orderedViewNamesLocalized.Add(viewNamesLocalized[jIter]);

                        // Window list
                        displayedArrayList.Add(displayedList[jIter]);
                        checkedArrayList.Add(checkedList[jIter]);
                    }
                }
            }

            // Replace the old lists with what are now the sorted versions.
            m_ViewList = orderedViewList;

            // Useful to have a backup list with no sort applied.
            m_bkViewList = new List<View>();
            // Element-by-element copies, so later sorting of the working lists leaves these
            // backups in type order for GetViewSetData to restore.
            foreach (View item in orderedViewList)
            {
                m_bkViewList.Add(item);
            }

            m_ViewNames = orderedViewNames;
            m_bkViewNames = new List<string>();
            foreach (string item in orderedViewNames)
            {
                m_bkViewNames.Add(item);
            }

            m_ViewNamesLocalized = orderedViewNamesLocalized;
            m_bkViewNamesLocalized = new List<string>();
            foreach (string item in orderedViewNamesLocalized)
            {
                m_bkViewNamesLocalized.Add(item);
            }

            // The flag arrays are built from the same ordered pass, so their length equals
            // m_ViewList.Count.
            m_bViewDisplayed = (bool[])displayedArrayList.ToArray(typeof(bool));
            m_bViewChecked = (bool[])checkedArrayList.ToArray(typeof(bool));

            m_bTreeGenerated = true;

            // This assignment can raise SelectedIndexChanged, which now runs GetViewSetData
            // because m_initializing is already false.
            comboBoxSets.Text = m_selectedViewSet;

            // handle missing views/sheets
            string strMissingViews = String.Empty;
            // Each previously selected name not found among the collected internal names is listed
            // once in a warning. Example: selected ["A101", "Level 1"] with only "Level 1"
            // collected shows one line for "A101", passed through LocalizeSheetName first.
            if (m_SelectedViewNames != null && m_SelectedViewNames.Length > 0)
            {
                bool bFound = false;
                foreach (var loopViewName in m_SelectedViewNames)
                {
                    bFound = false;
                    foreach (string viewNameFoundInList in m_ViewNames)
                    {
                        if (loopViewName == viewNameFoundInList)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        // The displayed text is converted with LocalizeSheetName so it matches the
                        // form the user sees for sheet names.
                        var correctedSelectedName = m_revitNativeDoc.LocalizeSheetName(loopViewName);
                        strMissingViews += correctedSelectedName + "\n";
                    }
                }
            }


            if (!String.IsNullOrEmpty(strMissingViews))
            {
                MessageBox.Show("The following Views/Sheets are missing and will be ignored:\n\n" + strMissingViews, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Replaces the captions set by InitializeComponent with translated strings; it runs in the
        /// constructor right after the controls are created.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_SelectViewsDialog;
            buttonCheckAll.Text = CoreLoc.Translated.ButtonCheckAll;
            buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
            buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            buttonCheckAllViewType.Text = CoreLoc.Translated.ButtonCheckAll;
            buttonCheckNone.Text = CoreLoc.Translated.ButtonCheckNoneViewType;
            buttonCheckNoneViewType.Text = CoreLoc.Translated.ButtonCheckNoneViewType;
            buttonDelete.Text = CoreLoc.Translated.ButtonImageResDelete;
            buttonRename.Text = CoreLoc.Translated.StrRename;
            buttonSave.Text = CoreLoc.Translated.ButtonSaveGlobal;
            buttonSaveAs.Text = CoreLoc.Translated.SaveAsDialogTitle;
            columnHeaderSet.Text = CoreLoc.Translated.ColumnHeaderSet_SelectViewsDialog;
            groupBoxShow.Text = CoreLoc.Translated.GroupBoxShow;
            labelName.Text = CoreLoc.Translated.LabelName;
            setCheckedItemsToTheTopToolStripMenuItem.Text = CoreLoc.Translated.SetCheckedItemsToTheTopToolStripMenuItem;
            sortAlphabeticallyToolStripMenuItem.Text = CoreLoc.Translated.SortAlphabeticallyToolStripMenuItem;
            sortOnViewTypeToolStripMenuItem.Text = CoreLoc.Translated.SortOnViewTypeToolStripMenuItem;
        }

        /// <summary>
        /// A type counts as selected only when an item with that exact Name exists in the type list
        /// and is checked, so types without an item are never selected.
        /// </summary>
        private bool IsTypeSelected(string typeName)
        {
            foreach (ListViewItem item in listViewTypes.Items)
            {
                if (item.Checked && item.Name == typeName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null list yields false, otherwise an exact, case-sensitive match.
        /// </summary>
        private bool IsNameInList(string name, string[] nameList)
        {
            if (nameList == null)
            {
                return false;
            }

            return nameList.Contains(name);
        }

        /// <summary>
        /// Same rule as IsNameInList; GetViewSetData uses it with stored tags, so a set without
        /// stored tags leaves every view unchecked.
        /// </summary>
        private bool IsTagInList(string tag, string[] tagList)
        {
            if (tagList == null)
            {
                return false;
            }

            return tagList.Contains(tag);
        }

        /// <summary>
        /// ItemCheck is raised before the item's Checked value changes, so the new state is read
        /// from e.NewValue rather than from the item.
        /// </summary>
        private void listViewTypes_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Before the Shown event GetViewSetData sets the type boxes and computes the displayed
            // flags itself, so any rebuild here would be premature.
            if (!m_bWindowShown)
            {
                return;
            }
            ListView listView = (ListView)sender;

            bool itemChecked = false;
            if (e.NewValue == CheckState.Checked)
            {
                itemChecked = true;
            }
            string viewTypeName = listView.Items[e.Index].Name;
            if (m_bSkipBuildTree)
            {
                // we are resetting all the filter checkboxes so don't regenerate the tree each time
                return;
            }

            // generate the tree based on what the user clicks
            GenerateTreeFromSelection2(viewTypeName, itemChecked);

            // During a set load GetViewSetData sizes the column once after it has finished.
            if (!m_changingSet)
            {
                listViewSelectedViewsSheets.Columns[0].Width = -1;
            }
        }

        /// <summary>
        /// Sets the displayed flag of every view whose type matches a type item to bChecked, then
        /// rebuilds the view list. Used by the check-all and check-none type buttons, which pass
        /// the state they just gave every type box.
        /// </summary>
        private void GenerateTreeAll(bool bChecked)
        {
            foreach (ListViewItem item in listViewTypes.Items)
            {
                // first update our lists of views so that the changes will stay if the tree is regenerated
                //  for example because a checkbox is clicked
                string typeName = item.Name;

                // A type item whose Name is not a ViewType name ends the whole method here, before
                // the view list is rebuilt.
                string[] typeNames = Enum.GetNames(typeof(ViewType));
                bool exists = typeNames.Any(f => f.Equals(typeName));
                if (!exists)
                {
                    return;
                }
                ViewType viewType = (ViewType)Enum.Parse(typeof(ViewType), typeName, true);
                int iIter = -1;
                foreach (View view in m_ViewList)
                {
                    iIter++;
                    if (view.ViewType == viewType)
                    {
                        m_bViewDisplayed[iIter] = bChecked;
                    }
                }
            }

            // view list should only regenerate if this is a change made by automatically checking the box!
            listViewSelectedViewsSheets.Items.Clear();
            // Check states come from m_bViewChecked, so a view hidden and shown again keeps the
            // check it had before.
            int totalCount = m_ViewList.Count;
            for (int iIter = 0; iIter < totalCount; iIter++)
            {
                if (m_bViewDisplayed[iIter])
                {
                    ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[iIter]);
                    item.Name = m_ViewNames[iIter];
                    item.Checked = m_bViewChecked[iIter];
                    item.Tag = m_ViewList[iIter].Id.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the displayed flag of every view of one type to bChecked and, outside a set load,
        /// rebuilds the view list from the flags. An unknown type name leaves everything unchanged.
        /// </summary>
        private void GenerateTreeFromSelection2(string text, bool bChecked)
        {
            string viewTypeName = text;
            string[] typeNames = Enum.GetNames(typeof(ViewType));
            bool exists = typeNames.Any(f => f.Equals(text));
            if (!exists)
            {
                return;
            }
            ViewType viewType = (ViewType)Enum.Parse(typeof(ViewType), viewTypeName, true);

            // now update our list of views so that the changes will stay if the tree is regenerated
            //  for example because a checkbox is clicked
            int iIter = -1;
            foreach (View view in m_ViewList)
            {
                iIter++;
                if (view.ViewType == viewType)
                {
                    m_bViewDisplayed[iIter] = bChecked;
                }
            }
            // view list should only regenerate if this is a change made by automatically checking the box!
            if (m_changingSet)
            {
                // GetViewSetData rebuilds the list once after all type boxes are set, so
                // rebuilding here would repeat that work once per type box.
                return;
            }

            listViewSelectedViewsSheets.Items.Clear();

            int totalCount = m_ViewList.Count;
            for (iIter = 0; iIter < totalCount; iIter++)
            {
                if (m_bViewDisplayed[iIter])
                {
                    ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[iIter]);
                    item.Name = m_ViewNames[iIter];
                    item.Checked = m_bViewChecked[iIter];
                    // NOTE: We have selection of views based on .Tag being ID ("tag" is actually in the form of ID)
                    // rather than the .Name
                    item.Tag = m_ViewList[iIter].Id.ToString();
                }
            }
        }

        /// <summary>
        /// Copies a view item's new check state into m_bViewChecked, finding the row by internal
        /// name. Only the first row with that name is updated, so with two views sharing a name the
        /// second row's flag is never set from here.
        /// </summary>
        private void listViewSelectedViewsSheets_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListView listView = (ListView)sender;

            bool itemChecked = false;
            if (e.NewValue == CheckState.Checked)
            {
                itemChecked = true;
            }

            string itemName = listView.Items[e.Index].Name;

            for (int iIter = 0; iIter < m_ViewList.Count; iIter++)
            {
                if (m_ViewNames[iIter] == itemName)
                {
                    m_bViewChecked[iIter] = itemChecked;
                    break;
                }
            }
        }

        /// <summary>
        /// Unchecks every type box with rebuilding suppressed, then hides all views and rebuilds
        /// the list once.
        /// </summary>
        private void buttonCheckNoneViewType_Click(object sender, System.EventArgs e)
        {
            // rebuild the tree
            m_bSkipBuildTree = true;
            // Each Checked change raises ItemCheck, which returns early while m_bSkipBuildTree is
            // set, so no rebuild happens per item.
            int iIter = listViewTypes.Items.Count;
            for (var jIter = 0; jIter < iIter; jIter++)
            {
                listViewTypes.Items[jIter].Checked = false;
            }
            m_bSkipBuildTree = false;

            GenerateTreeAll(false);
            listViewSelectedViewsSheets.Columns[0].Width = -1;
        }

        /// <summary>
        /// Checks every type box with rebuilding suppressed, then shows all views and rebuilds the
        /// list once.
        /// </summary>
        private void buttonCheckAllViewType_Click(object sender, System.EventArgs e)
        {
            // rebuild the tree
            m_bSkipBuildTree = true;
            int iIter = listViewTypes.Items.Count;
            for (var jIter = 0; jIter < iIter; jIter++)
            {
                listViewTypes.Items[jIter].Checked = true;
            }
            m_bSkipBuildTree = false;

            GenerateTreeAll(true);
            listViewSelectedViewsSheets.Columns[0].Width = -1;
        }

        /// <summary>
        /// Only displayed items change; each change raises ItemCheck, which records it in
        /// m_bViewChecked, while hidden views keep their earlier check state.
        /// </summary>
        private void buttonCheckAll_Click(object sender, System.EventArgs e)
        {
            // set all
            foreach (ListViewItem item in listViewSelectedViewsSheets.Items)
            {
                item.Checked = true;
            }
        }

        /// <summary>
        /// Same as Check All with false; hidden views are not affected.
        /// </summary>
        private void buttonCheckNone_Click(object sender, System.EventArgs e)
        {
            // clear all
            foreach (ListViewItem item in listViewSelectedViewsSheets.Items)
            {
                item.Checked = false;
            }
        }

        /// <summary>
        /// Maps an enum name to its localized caption through the document wrapper.
        /// </summary>
        private string GetViewTypeToText(string viewType)
        {
            return m_revitNativeDoc.GetViewTypeNameLocalized(viewType);
        }

        /// <summary>
        /// The button's DialogResult is OK, so the form closes after this handler has saved
        /// everything.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // The null-conditional calls skip tracking when there is no worker or no analytics
            // object.
            IAnalytics analytics = UtilitiesFactory.Worker?.GetAnalytics();
            analytics?.EventTrack(AnalyticsCategory.RevitResources, "SaveViewsSettings");

            SaveSelection();
            SaveActiveViewSet();
        }

        /// <summary>
        /// Stores the current set's data, then hands the checked views to the wrapper as the custom
        /// plot list and clears the name-based plot list.
        /// </summary>
        private void SaveSelection()
        {
            SaveCurrentViewSetData();

            ArrayList viewNameList = null;
            // SaveCurrentViewSetData has just refreshed m_SelectedViewTags, so this returns the
            // views checked right now, in list order.
            List<View> selectedViews = GetSelectedViews(ref viewNameList);
            m_revitNativeDoc.ViewsToPlotCustom = selectedViews;
            m_revitNativeDoc.ViewNamesToPlot = null;
        }

        /// <summary>
        /// Keeps prompting until the user enters a non-blank name that is not already a set, or
        /// cancels; Cancel leaves bAgain false and ends the loop with no change.
        /// </summary>
        private void buttonSaveAs_Click(object sender, System.EventArgs e)
        {
            bool bAgain = false;
            do
            {
                bAgain = false;

                TextInput newSetWindow = new TextInput();
                newSetWindow.Text = CoreLoc.Translated.StrNew;
                newSetWindow.SetInputText(CoreLoc.Translated.StrNewSet);
                if (newSetWindow.ShowDialog() == DialogResult.OK)
                {
                    string newName = newSetWindow.GetInputText();
                    // Blank or whitespace-only input is rejected. Example: "   " trims to empty
                    // and shows the warning, then prompts again.
                    if (string.IsNullOrEmpty(newName.Trim()))
                    {
                        MessageBox.Show(CoreLoc.Translated.StrNameNonEmpty, CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        bAgain = true;
                    }
                    else
                    {
                        // ensure we don't have an existing set with this name
                        int iItems = comboBoxSets.Items.Count;
                        for (var iIter = 0; iIter < iItems; iIter++)
                        {
                            // Names are compared exactly and without trimming, so "Set A" clashes
                            // with an existing "Set A" while "set a" or "Set A " are accepted.
                            if ((string)comboBoxSets.Items[iIter] == newName)
                            {
                                MessageBox.Show(string.Format(CoreLoc.Translated.StrNameAlreadyExists, newName), CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                bAgain = true;
                                break;
                            }
                        }

                        if (!bAgain)
                        {
                            AddNewSet(newName);
                        }
                    }
                }
            } while (bAgain);
        }

        /// <summary>
        /// Same prompt loop as Save As, prefilled with the current set name.
        /// </summary>
        private void buttonRename_Click(object sender, System.EventArgs e)
        {
            bool bAgain = false;
            do
            {
                bAgain = false;

                TextInput renameWindow = new TextInput();
                renameWindow.Text = CoreLoc.Translated.StrRename;

                string textName = comboBoxSets.Text;
                renameWindow.SetInputText(textName);
                if (renameWindow.ShowDialog() == DialogResult.OK)
                {
                    //This is the value entered by a user.
                    string newName = renameWindow.GetInputText();
                    if (string.IsNullOrEmpty(newName.Trim()))
                    {
                        MessageBox.Show(CoreLoc.Translated.StrNameNonEmpty, CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        bAgain = true;
                    }
                    else
                    {
                        // ensure we don't have an existing set with this name
                        int iItems = comboBoxSets.Items.Count;
                        for (var iIter = 0; iIter < iItems; iIter++)
                        {
                            // The current name is itself in the list, so confirming it unchanged
                            // counts as a duplicate and prompts again.
                            if ((string)comboBoxSets.Items[iIter] == newName)
                            {
                                MessageBox.Show(string.Format(CoreLoc.Translated.StrNameAlreadyExists, newName), CoreLoc.Translated.StrWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                bAgain = true;
                                break;
                            }
                        }

                        if (!bAgain)
                        {
                            RenameActiveSet(newName);
                        }
                    }
                }
            } while (bAgain);
        }

        /// <summary>
        /// Saves the current dialog state under the new name, swaps the combo box item, removes the
        /// old set's stored data, persists the name list and, if the renamed set was the active one
        /// at open, stores the new name as active.
        /// </summary>
        private void RenameActiveSet(string newName)
        {
            // save the data to perserve changes
            string oldName = comboBoxSets.Text;

            // update the list of old name to renamed name
            SaveCurrentViewSetData(newName);
            // The old name must be an item; with a drop-down list the combo box text always is
            // one, so the index is valid.
            int index = comboBoxSets.FindStringExact(oldName);
            comboBoxSets.Items.RemoveAt(index);
            // The renamed set moves to the end of the list rather than keeping its position.
            comboBoxSets.Items.Add(newName);
            // Selecting the new item raises SelectedIndexChanged, which reloads the data just
            // saved under the new name.
            comboBoxSets.Text = newName;

            // remove the old set
            bool wasOriginalSelection = oldName == m_originalSelection;
            DeleteSet(oldName, newName);

            // always need to do this after rename because the set name list in Revit is a pipe delimited list
            SaveViewSetList();

            if (wasOriginalSelection)
            {
                // the renamed set was the original active selection set so we need to update this
                m_originalSelection = newName;

                SaveActiveViewSet();
            }
        }

        /// <summary>
        /// The new set starts as a copy of the dialog's current state: that state is stored under
        /// the new name before the name is added to the list.
        /// </summary>
        private void AddNewSet(string newName)
        {
            SaveCurrentViewSetData(newName);

            // update the list with the new data
            comboBoxSets.Items.Add(newName);

            // always need to do this after rename
            SaveViewSetList();

            // this will trigger the selected change which will fill in the data for this new set
            comboBoxSets.Text = newName;
        }

        /// <summary>
        /// Enables rename and delete only for sets other than the default one, then loads the
        /// chosen set's stored data once construction is over.
        /// </summary>
        private void comboBoxSets_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Items is indexed with SelectedIndex, so this handler relies on an item being
            // selected.
            int item = ((ComboBox)sender).SelectedIndex;
            string newName = (string)comboBoxSets.Items[item];

            if (newName == CoreLoc.Translated.StrDefault)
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

            // m_changingSet stops the type-list handler from rebuilding the view list for each
            // type box GetViewSetData changes.
            m_changingSet = true;
            GetViewSetData(newName);
            listViewSelectedViewsSheets.Columns[0].Width = -1;
            m_changingSet = false;
        }

        /// <summary>
        /// Reorders the working lists from the backup lists: first the views named in the array, in
        /// array order, then every backup view not named there, in backup order. Names with no
        /// matching view are skipped. Example: backup [A, B, C] and array [C, X, A] give [C, A, B].
        /// </summary>
        private void SyncronizeViewList(string[] orderedViewTypes)
        {
            if (orderedViewTypes == null)
            {
                return;
            }

            // this method orders the m_ViewList according to the m_orderedViewNames
            List<View> viewList = new List<View>();
            List<string> viewNames = new List<string>();

            // Id does not have implementation for "as" keyword, so use list the one using Linq
            var viewIds = new List<object>();
            var viewNamesLocalized = new List<string>();

            int ordIter = orderedViewTypes.Length;

            // order first set of views
            for (var iIter = 0; iIter < ordIter; iIter++)
            {
                // GetViewNameIndex searches m_ViewNames, which GetViewSetData has just reset to a
                // copy of m_bkViewNames, so the index found is valid for the backup lists.
                int index = GetViewNameIndex(orderedViewTypes[iIter]);
                if (index >= 0)
                {
                    viewList.Add(m_bkViewList[index]);
                    viewNames.Add(m_bkViewNames[index]);
                    viewIds.Add(m_bkViewList[index].Id);
                    viewNamesLocalized.Add(m_bkViewNamesLocalized[index]);
                }
            }

            // then order unlisted views
            foreach (View v in m_bkViewList)
            {
                string viewName = m_revitNativeDoc.GetNameFromView(v);

                int jIter = 0;
                for (; jIter < ordIter; jIter++)
                {
                    if (viewName == orderedViewTypes[jIter])
                    {
                        break;
                    }
                }

                if (jIter >= ordIter)
                {
                    // add only if it is not found in list
                    viewList.Add(v);
                    viewNames.Add(viewName);
                    viewIds.Add(v.Id);
                    string viewNameLocalized = m_revitNativeDoc.GetNameFromViewLocalized(v);
                    viewNamesLocalized.Add(viewNameLocalized);
                }
            }

            // The flag arrays are not reordered here; GetViewSetData, the only caller, clears and
            // refills them right afterwards.
            m_ViewList = viewList;
            m_ViewNames = viewNames;
            m_ViewNamesLocalized = viewNamesLocalized;
        }

        /// <summary>
        /// Loads one set: restores the base order from the backups, applies the set's stored order,
        /// checks the type boxes from its stored types, computes which views are displayed,
        /// rebuilds the list and checks items whose tags were stored. Stored keys are the set name
        /// prefixed with "orderedviewnames_", "selectedviewtypes_" and "selectedviewtags_".
        /// </summary>
        private void GetViewSetData(string viewSetName)
        {
            // clear out any data first in case we have messed with it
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

            string[] orderedViewNames = null;
            // Without a stored order the restored base order stays, and the wrapper's ordered
            // names are cleared.
            orderedViewNames = m_revitNativeDoc.GetNativeData("orderedviewnames_" + viewSetName);
            if (orderedViewNames != null)
            {
                SyncronizeViewList(orderedViewNames);
                m_bOrdered = true;

                // Must set ordered data to ensure it is loaded
                m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();
            }
            else
            {
                m_bOrdered = false;
                m_revitNativeDoc.OrderedViewNames = null;
            }

            string[] selectedViewTypes = null;
            selectedViewTypes = m_revitNativeDoc.GetNativeData("selectedviewtypes_" + viewSetName);

            // Every view starts hidden and unchecked; the type boxes and stored tags below decide
            // both again.
            int nbOfViews = m_bViewChecked.Length;
            for (var iIter = 0; iIter < nbOfViews; iIter++)
            {
                m_bViewChecked[iIter] = false;
                m_bViewDisplayed[iIter] = false;
            }

            int nbOfListItems = 0;
            nbOfListItems = listViewTypes.Items.Count;
            for (var iIter = 0; iIter < nbOfListItems; iIter++)
            {
                // A set with no stored types gets every type box checked, because ViewTypeChecked
                // treats null as show all.
                listViewTypes.Items[iIter].Checked = false;
                string viewTypeName = listViewTypes.Items[iIter].Name;
                listViewTypes.Items[iIter].Checked = ViewTypeChecked(viewTypeName, selectedViewTypes);
                // After the Shown event the ItemCheck handler updates these flags from each type
                // box change instead.
                if (!m_bWindowShown)
                {
                    // This is the first time we show the list
                    ViewType viewType = (ViewType)Enum.Parse(typeof(ViewType), viewTypeName, true);
                    int index = -1;
                    foreach (View view in m_ViewList)
                    {
                        index++;
                        // The bound check keeps the index inside the flag arrays even if
                        // m_ViewList holds more entries.
                        if (index < nbOfViews && view.ViewType == viewType)
                        {
                            m_bViewDisplayed[index] = listViewTypes.Items[iIter].Checked;
                        }
                    }

                }
            }

            // Items are added unchecked; their checks come only from the stored tags below.
            listViewSelectedViewsSheets.Items.Clear();
            int totalCount = m_ViewList.Count;
            for (int iIter = 0; iIter < totalCount; iIter++)
            {
                if (m_bViewDisplayed[iIter])
                {
                    ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[iIter]);
                    item.Name = m_ViewNames[iIter];
                    item.Tag = m_ViewList[iIter].Id.ToString();
                }
            }

            // go through the check states of the items list in the dialog
            string[] tags = null;
            tags = m_revitNativeDoc.GetNativeData("selectedviewtags_" + viewSetName);
            nbOfListItems = listViewSelectedViewsSheets.Items.Count;
            for (var iIter = 0; iIter < nbOfListItems; iIter++)
            {
                string itemTag = listViewSelectedViewsSheets.Items[iIter].Tag.ToString();
                // Each Checked assignment raises ItemCheck, which copies the state into
                // m_bViewChecked, so flags and boxes agree after loading.
                listViewSelectedViewsSheets.Items[iIter].Checked = IsTagInList(itemTag, tags);
            }
        }

        /// <summary>
        /// Removes the selected set, switches to the default set and stores the dialog state there,
        /// persists the name list and active set, and finally removes the old set's stored data.
        /// The delete button is disabled for the default set.
        /// </summary>
        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            // remove the item from the list
            System.Int32 item = comboBoxSets.SelectedIndex;

            // save the name so that we can unassign the data later
            string oldName = (string)comboBoxSets.Items[item];

            comboBoxSets.Items.RemoveAt(item);

            // new set
            comboBoxSets.Text = CoreLoc.Translated.StrDefault;

            SaveSelection();

            // always need to do this after rename
            SaveViewSetList();
            SaveActiveViewSet();
            // DeleteSet also moves m_originalSelection to the default set when the deleted set was
            // the one active at open.
            DeleteSet(oldName, comboBoxSets.Text);
        }

        /// <summary>
        /// Removes a set's data by storing null under each of its three keys, and redirects
        /// m_originalSelection when the removed set was the active one.
        /// </summary>
        private void DeleteSet(string setName, string newActiveSet)
        {
            if (setName == m_originalSelection)
            {
                m_originalSelection = newActiveSet;
            }

            // remove all data that corresponds to the set name
            m_revitNativeDoc.SetNativeData("selectedviewtypes_" + setName, null);
            m_revitNativeDoc.SetNativeData("selectedviewtags_" + setName, null);
            m_revitNativeDoc.SetNativeData("orderedviewnames_" + setName, null);
        }

        /// <summary>
        /// Stores the combo box text as a one-element array under "ActiveViewSet", the key the
        /// constructor reads back.
        /// </summary>
        private void SaveActiveViewSet()
        {
            // save a list of the set names
            string activeSet = comboBoxSets.Text;
            string[] sets = new string[1] { activeSet };

            m_revitNativeDoc.SetNativeData("ActiveViewSet", sets);
        }

        /// <summary>
        /// Stores every set name in combo box order under "ViewSetList", the key the constructor
        /// reads to fill the combo box.
        /// </summary>
        private void SaveViewSetList()
        {
            // save a list of the set names
            List<string> setNames = new List<string>();
            for (int iIter = comboBoxSets.Items.Count, jIter = 0; jIter < iIter; jIter++)
            {
                setNames.Add((string)comboBoxSets.Items[jIter]);
            }

            string[] setNameList = setNames.ToArray();

            m_revitNativeDoc.SetNativeData("ViewSetList", setNameList);
        }

        /// <summary>
        /// Stores the current set; when it is the set that was active at open, the plot selection
        /// is refreshed too, since it was built from that set.
        /// </summary>
        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            SaveCurrentViewSetData();

            // if we clicked save and the set we are saving is the active set then something in the list
            // will have changed and we need to update the current selection
            if (comboBoxSets.Text == m_originalSelection)
            {
                SaveSelection();
            }
        }

        /// <summary>
        /// An empty name makes the overload below use the combo box text.
        /// </summary>
        private void SaveCurrentViewSetData()
        {
            SaveCurrentViewSetData(String.Empty);
        }

        /// <summary>
        /// Writes the checked type names and checked view tags both under the global keys and under
        /// the given set's keys, records the order only if the user or a stored order has arranged
        /// the list, and refreshes the custom plot list. Example: a name of "New" writes
        /// "selectedviewtypes_New" and "selectedviewtags_New".
        /// </summary>
        private void SaveCurrentViewSetData(string name)
        {
            // save the selection for the current set
            string[] viewTypes = null;
            string currentViewSetName = string.IsNullOrEmpty(name) ? comboBoxSets.Text : name;

            ArrayList selectedViewTypes = new ArrayList();
            foreach (ListViewItem item in listViewTypes.CheckedItems)
            {
                selectedViewTypes.Add(item.Name);
            }

            viewTypes = (string[])selectedViewTypes.ToArray(typeof(string));

            // data for the current set
            m_revitNativeDoc.SetNativeData("SelectedViewTypes", viewTypes);
            // The global keys always mirror the set saved last.
            m_revitNativeDoc.SetNativeData("selectedviewtypes_" + currentViewSetName, viewTypes);

            m_SelectedViewTypes = viewTypes;

            // the actual views selected
            ArrayList checkedViewNames = new ArrayList();
            ArrayList viewTags = new ArrayList();
            // CheckedItems follows display order, so tags are stored in list order and
            // GetSelectedViews returns the views in that order.
            foreach (ListViewItem item in listViewSelectedViewsSheets.CheckedItems)
            {
                viewTags.Add(item.Tag.ToString());
                checkedViewNames.Add(item.Name);
            }
            viewTypes = (string[])viewTags.ToArray(typeof(string));

            m_revitNativeDoc.SetNativeData("SelectedViewTags", viewTypes);
            m_revitNativeDoc.SetNativeData("selectedviewtags_" + currentViewSetName, viewTypes);

            m_SelectedViewTags = (string[])viewTags.ToArray(typeof(string));

            // SelectedViewNames is depricated in favor of SelectedViewTags as of Revit 2009.
            m_SelectedViewNames = (string[])checkedViewNames.ToArray(typeof(string));

            // the ordering of the views
            if (m_bOrdered)
            {
                viewTypes = m_ViewNames.ToArray();
                m_revitNativeDoc.SetNativeData("orderedviewnames_" + currentViewSetName, viewTypes);
            }

            // Views that will be exported are stored in this property.
            ArrayList viewNameList = null;
            // Uses the tags assigned just above, so the plot list matches the current check boxes.
            List<View> selectedViews = GetSelectedViews(ref viewNameList);
            m_revitNativeDoc.ViewsToPlotCustom = selectedViews;
        }

        /// <summary>
        /// Layout fixes only: aligns the type buttons, enlarges the set and check buttons, and
        /// places the sort and move buttons beside the view list.
        /// </summary>
        private void SelectViewsDialog_Load(object sender, System.EventArgs e)
        {
            //Improve small windows support
            Control[] smallControls = new Control[] { this.buttonCheckAllViewType, this.buttonCheckNoneViewType };
            FormAdjustment.AlignFormControlsToLeft(smallControls);

            var saveButtons = new Button[] { this.buttonSaveAs, this.buttonRename, this.buttonDelete };
            FormAdjustment.IncreaseButtonsHeight(saveButtons);

            var checkOrNoneButtons = new Button[] { this.buttonCheckAll, this.buttonCheckNone };
            FormAdjustment.IncreaseButtonsHeight(checkOrNoneButtons);

            FormsUtil.LayoutVerticalButtons(listViewSelectedViewsSheets, buttonSort, buttonUp, buttonDown);
        }

        /// <summary>
        /// Moves each selected item up one row by swapping its text, name, tag and check with the
        /// row above, moves the selection with it and swaps the matching data rows. When the first
        /// selected item is already at the top, nothing moves.
        /// </summary>
        private void buttonUp_Click(object sender, System.EventArgs e)
        {
            ListView.SelectedIndexCollection selectedItems = listViewSelectedViewsSheets.SelectedIndices;

            if (selectedItems.Count == 0)
            {
                return;
            }

            int selectedIndex = selectedItems[0];
            if (selectedIndex == 0)
            {
                // its already at the top so don't do anything
                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();
                return;
            }

            // The wrapper receives m_ViewNames as it stands before this move.
            m_bOrdered = true;
            m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

            // we have at least 1 item and it isn't the first one so we can move it up
            int selectedItemsCount = selectedItems.Count;
            for (int iIter = 0; iIter < selectedItemsCount; iIter++)
            {
                selectedIndex = selectedItems[iIter];

                string curSelItemName = listViewSelectedViewsSheets.Items[selectedIndex].Name;
                string prevItemName = listViewSelectedViewsSheets.Items[selectedIndex - 1].Name;

                // Data rows are found by name across the whole list, including hidden views, so
                // only these two rows change places. Example: data [A, h, B] with h hidden shows
                // [A, B]; moving B up swaps rows 0 and 2, giving [B, h, A].
                int curSelViewIndex = GetViewNameIndex(curSelItemName);
                int prevViewIndex = GetViewNameIndex(prevItemName);

                string text = listViewSelectedViewsSheets.Items[selectedIndex - 1].SubItems[0].Text;
                string name = listViewSelectedViewsSheets.Items[selectedIndex - 1].Name;
                object tag = listViewSelectedViewsSheets.Items[selectedIndex - 1].Tag;
                bool check = listViewSelectedViewsSheets.Items[selectedIndex - 1].Checked;
                listViewSelectedViewsSheets.Items[selectedIndex - 1].SubItems[0].Text = listViewSelectedViewsSheets.Items[selectedIndex].SubItems[0].Text;
                listViewSelectedViewsSheets.Items[selectedIndex - 1].Name = listViewSelectedViewsSheets.Items[selectedIndex].Name;
                listViewSelectedViewsSheets.Items[selectedIndex - 1].Tag = listViewSelectedViewsSheets.Items[selectedIndex].Tag;
                listViewSelectedViewsSheets.Items[selectedIndex - 1].Checked = listViewSelectedViewsSheets.Items[selectedIndex].Checked;

                listViewSelectedViewsSheets.Items[selectedIndex].SubItems[0].Text = text;
                listViewSelectedViewsSheets.Items[selectedIndex].Name = name;
                listViewSelectedViewsSheets.Items[selectedIndex].Tag = tag;
                listViewSelectedViewsSheets.Items[selectedIndex].Checked = check;

                // The selection follows the moved item so repeated clicks keep moving it.
                listViewSelectedViewsSheets.Items[selectedIndex - 1].Selected = true;
                listViewSelectedViewsSheets.Items[selectedIndex].Selected = false;

                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();

                // move the data too
                MoveData(curSelViewIndex, prevViewIndex);
            }
        }

        /// <summary>
        /// Mirror of the up move; when the last selected item is already at the bottom, nothing
        /// moves.
        /// </summary>
        private void buttonDown_Click(object sender, System.EventArgs e)
        {
            ListView.SelectedIndexCollection selectedItems = listViewSelectedViewsSheets.SelectedIndices;

            if (selectedItems.Count == 0)
            {
                return;
            }

            int selectedItem = selectedItems[selectedItems.Count - 1];
            if (selectedItem == listViewSelectedViewsSheets.Items.Count - 1)
            {
                // its already at the bottom so don't do anything
                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();
                return;
            }

            m_bOrdered = true;
            m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

            // we have at least 1 item and it isn't the last one so we can move it down
            for (int iIter = selectedItems.Count - 1; iIter >= 0; iIter--)
            {
                selectedItem = selectedItems[iIter];

                string curSelItemName = listViewSelectedViewsSheets.Items[selectedItem].Name;
                string nextItemName = listViewSelectedViewsSheets.Items[selectedItem + 1].Name;

                object curSelItemTag = listViewSelectedViewsSheets.Items[selectedItem].Tag;
                object nextItemTag = listViewSelectedViewsSheets.Items[selectedItem + 1].Tag;

                int curSelViewIndex = GetViewNameIndex(curSelItemName);
                int nextViewIndex = GetViewNameIndex(nextItemName);

                string text = listViewSelectedViewsSheets.Items[selectedItem + 1].SubItems[0].Text;
                bool check = listViewSelectedViewsSheets.Items[selectedItem + 1].Checked;

                listViewSelectedViewsSheets.Items[selectedItem].Name = nextItemName;
                listViewSelectedViewsSheets.Items[selectedItem + 1].Name = curSelItemName;

                listViewSelectedViewsSheets.Items[selectedItem].Tag = nextItemTag;
                listViewSelectedViewsSheets.Items[selectedItem + 1].Tag = curSelItemTag;

                listViewSelectedViewsSheets.Items[selectedItem + 1].SubItems[0].Text = listViewSelectedViewsSheets.Items[selectedItem].SubItems[0].Text;
                listViewSelectedViewsSheets.Items[selectedItem + 1].Checked = listViewSelectedViewsSheets.Items[selectedItem].Checked;

                listViewSelectedViewsSheets.Items[selectedItem].SubItems[0].Text = text;
                listViewSelectedViewsSheets.Items[selectedItem].Checked = check;

                listViewSelectedViewsSheets.Items[selectedItem + 1].Selected = true;
                listViewSelectedViewsSheets.Items[selectedItem].Selected = false;

                listViewSelectedViewsSheets.Refresh();
                listViewSelectedViewsSheets.Focus();

                // move the data too
                MoveData(curSelViewIndex, nextViewIndex);
            }
        }

        /// <summary>
        /// Swaps two rows in all five parallel collections so they stay aligned. An index of -1
        /// from GetViewNameIndex, or any index outside the list, makes it return without changing
        /// anything.
        /// </summary>
        private void MoveData(int indexFrom, int indexTo)
        {
            // move the view list item
            int viewCount = m_ViewList.Count;
            if (indexFrom < 0 || indexTo < 0 || indexFrom >= viewCount || indexTo >= viewCount)
            {
                return;
            }

            View temp = m_ViewList[indexFrom];
            m_ViewList[indexFrom] = m_ViewList[indexTo];
            m_ViewList[indexTo] = temp;

            string text = m_ViewNames[indexFrom];
            m_ViewNames[indexFrom] = m_ViewNames[indexTo];
            m_ViewNames[indexTo] = text;

            text = m_ViewNamesLocalized[indexFrom];
            m_ViewNamesLocalized[indexFrom] = m_ViewNamesLocalized[indexTo];
            m_ViewNamesLocalized[indexTo] = text;

            bool bShow = m_bViewDisplayed[indexFrom];
            m_bViewDisplayed[indexFrom] = m_bViewDisplayed[indexTo];
            m_bViewDisplayed[indexTo] = bShow;

            bShow = m_bViewChecked[indexFrom];
            m_bViewChecked[indexFrom] = m_bViewChecked[indexTo];
            m_bViewChecked[indexTo] = bShow;
        }

        /// <summary>
        /// Returns the first position whose internal name equals viewName exactly, or -1 when the
        /// list is null or has no match.
        /// </summary>
        private int GetViewNameIndex(string viewName)
        {
            if (m_ViewNames == null)
            {
                return -1;
            }

            int itemCount = m_ViewNames.Count;
            for (var iIter = 0; iIter < itemCount; iIter++)
            {
                if (m_ViewNames[iIter] == viewName)
                {
                    return iIter;
                }
            }

            return -1;
        }

        /// <summary>
        /// Enables the type-list handler from now on and records the checked positions as the
        /// baseline for the change test at close.
        /// </summary>
        private void SelectViewsDialog_Shown(object sender, System.EventArgs e)
        {
            m_bWindowShown = true;
            MakeSelectionCopy(listViewSelectedViewsSheets, ref m_SelectedItemsIndexes);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it first.
        /// </summary>
        private void MakeSelectionCopy(ListView listview, ref List<int> copy)
        {
            var checkedIndices = listview.CheckedIndices;
            foreach (int index in checkedIndices)
            {
                copy.Add(index);
            }
        }

        /// <summary>
        /// Compares checked positions, not views. Example: before [0, 2] and after [0, 3] counts as
        /// changed; swapping two checked items keeps the positions and counts as unchanged.
        /// </summary>
        private void SelectViewsDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_ListChanged = false;
            if (DialogResult.OK == this.DialogResult)
            {
                List<int> currSelectionIndexes = new List<int>();
                MakeSelectionCopy(listViewSelectedViewsSheets, ref currSelectionIndexes);

                if(currSelectionIndexes.Count != m_SelectedItemsIndexes.Count || currSelectionIndexes.Except(m_SelectedItemsIndexes).Any())
                {
                    this.m_ListChanged = true;
                }
            }
        }

        private void buttonSort_Click(object sender, EventArgs e)
        {
            // Opens the sort menu at the button's right edge, two button heights above its top,
            // converted to screen coordinates through the button's parent.
            contextMenuStripSort.Show(buttonSort.Parent.PointToScreen(new Point(buttonSort.Location.X + buttonSort.Size.Width, buttonSort.Location.Y - 2 * buttonSort.Size.Height)));
        }

        /// <summary>
        /// Stable partition: the first pass copies checked rows and the second unchecked rows, each
        /// in current order. Example: checked flags [F, T, F, T] give the order [1, 3, 0, 2].
        /// </summary>
        private void setCheckedItemsToTheTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<View> checkedViewList = new List<View>();
            List<string> checkedViewNames = new List<string>();
            List<object> checkedViewIds = new List<object>();
            List<string> checkedViewNamesLocalized = new List<string>();
            ArrayList checkedDisplayedArrayList = new ArrayList();
            ArrayList checkedCheckedArrayList = new ArrayList();

            // The count comes from the checked flags, whose length matches the other parallel
            // lists.
            int viewListCount = m_bViewChecked.Count();

            const int SORT_COUNT = 2;
            bool bChecked = true;
            for (int kIter = 0; kIter < SORT_COUNT; kIter++)
            {
                for (var iIter = 0; iIter < viewListCount; iIter++)
                {
                    if (m_bViewChecked[iIter] == bChecked)
                    {
                        checkedViewList.Add(m_ViewList[iIter]);
                        checkedViewNames.Add(m_ViewNames[iIter]);
                        checkedViewIds.Add(m_ViewList[iIter].Id);
                        checkedViewNamesLocalized.Add(m_ViewNamesLocalized[iIter]);
                        checkedDisplayedArrayList.Add(m_bViewDisplayed[iIter]);
                        checkedCheckedArrayList.Add(m_bViewChecked[iIter]);
                    }
                }
                bChecked = !bChecked;
            }

            // Replace the old lists with what are now the sorted versions.
            m_ViewList = checkedViewList;
            m_ViewNames = checkedViewNames;
            m_ViewNamesLocalized = checkedViewNamesLocalized;

            m_bViewDisplayed = (bool[])checkedDisplayedArrayList.ToArray(typeof(bool));
            m_bViewChecked = (bool[])checkedCheckedArrayList.ToArray(typeof(bool));

            m_bOrdered = true;
            m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

            RebuildViewList();
        }

        /// <summary>
        /// Insertion sort of the type items' enum names. Ascending inserts before the first greater
        /// name and descending before the first smaller one, so equal names keep their input order.
        /// Example: inserting "CeilingPlan" into ["AreaPlan", "FloorPlan"] ascending gives position
        /// 1.
        /// </summary>
        private List<string> SortViewTypeNames(Sorting sortType)
        {
            List<string> sortedViewTypeNames = new List<string>();

            int viewNameCount = listViewTypes.Items.Count;
            for (int iIter = 0; iIter < viewNameCount; iIter++)
            {
                int orderCount = sortedViewTypeNames.Count;
                int jIter = 0;
                for (; jIter < orderCount; jIter++)
                {
                    if (sortType == Sorting.Ascending && string.Compare(listViewTypes.Items[iIter].Name, sortedViewTypeNames[jIter]) < 0 ||
                        sortType == Sorting.Descending && string.Compare(listViewTypes.Items[iIter].Name, sortedViewTypeNames[jIter]) > 0)
                    {
                        // insert at this location
                        break;
                    }
                }

                sortedViewTypeNames.Insert(jIter, listViewTypes.Items[iIter].Name);
            }

            return sortedViewTypeNames;
        }

        /// <summary>
        /// Sorts with the current direction, then flips the flag shared with the alphabetical sort.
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
        /// Groups the views by type in the sorted type order; within a group views are placed by
        /// localized name, always ascending, so the direction only affects the order of the groups.
        /// Only views whose type has an item in the type list reach the new lists.
        /// </summary>
        private void SortOnViewType(Sorting sortType)
        {
            List<View> sortedViewList = new List<View>();
            List<string> sortedViewNames = new List<string>();

            // Id does not have implementation for "as" keyword, so use list the one using Linq
            var sortedViewIds = new List<object>();
            var sortedViewNamesLocalized = new List<string>();

            ArrayList sortedDisplayedArrayList = new ArrayList();
            ArrayList sortedCheckedArrayList = new ArrayList();

            var sortedViewTypeNames = SortViewTypeNames(sortType);

            int sortCount = sortedViewTypeNames.Count;
            int viewListCount = m_ViewList.Count;
            for (int iIter = 0; iIter < sortCount; iIter++)
            {
                var viewTypeName = sortedViewTypeNames[iIter];
                ViewType viewType = (ViewType)Enum.Parse(typeof(ViewType), viewTypeName, true);
                for (int jIter = 0; jIter < viewListCount; jIter++)
                {
                    if (m_ViewList[jIter].ViewType == viewType)
                    {
                        // Only rows of the same type are compared; when no later name is found the
                        // index ends at the list's end, which is the end of the current group
                        // because groups are filled one type at a time.
                        int orderCount = sortedViewList.Count;
                        int kIter = 0;
                        for (; kIter < orderCount; kIter++)
                        {
                            if (sortedViewList[kIter].ViewType != viewType)
                            {
                                continue;
                            }
                            var viewName = m_ViewNamesLocalized[jIter];
                            var sortedViewName = sortedViewNamesLocalized[kIter];
                            if (string.Compare(viewName, sortedViewName) < 0)
                            {
                                // insert at this location
                                break;
                            }
                        }

                        sortedViewList.Insert(kIter, m_ViewList[jIter]);
                        sortedViewNames.Insert(kIter, m_ViewNames[jIter]);
                        sortedViewIds.Insert(kIter, m_ViewList[jIter].Id);
                        sortedViewNamesLocalized.Insert(kIter, m_ViewNamesLocalized[jIter]);
                        sortedDisplayedArrayList.Insert(kIter, m_bViewDisplayed[jIter]);
                        sortedCheckedArrayList.Insert(kIter, m_bViewChecked[jIter]);
                    }
                }
            }

            // Replace the old lists with what are now the sorted versions.
            m_ViewList = sortedViewList;
            m_ViewNames = sortedViewNames;
            m_ViewNamesLocalized = sortedViewNamesLocalized;
            m_bViewDisplayed = (bool[])sortedDisplayedArrayList.ToArray(typeof(bool));
            m_bViewChecked = (bool[])sortedCheckedArrayList.ToArray(typeof(bool));

            m_bOrdered = true;
            m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

            RebuildViewList();
        }

        /// <summary>
        /// Repopulates the view list from the flags, showing only displayed rows and restoring each
        /// one's check and tag.
        /// </summary>
        private void RebuildViewList()
        {
            listViewSelectedViewsSheets.Items.Clear();
            // The row count comes from the checked flags, which the sort methods keep the same
            // length as the other lists.
            int viewListCount = Enumerable.Count(m_bViewChecked);
            for (int iIter = 0; iIter < viewListCount; iIter++)
            {
                if (m_bViewDisplayed[iIter])
                {
                    ListViewItem item = listViewSelectedViewsSheets.Items.Add(m_ViewNamesLocalized[iIter]);
                    item.Name = m_ViewNames[iIter];
                    item.Tag = m_ViewList[iIter].Id.ToString();
                    item.Checked = m_bViewChecked[iIter];
                }
            }
        }

        /// <summary>
        /// Insertion sort of the localized names, with the same tie rule as SortViewTypeNames; a
        /// null list yields an empty result.
        /// </summary>
        private List<string> SortAlphabetically(Sorting sortType)
        {
            List<string> sortedViewNames = new List<string>();

            if (m_ViewNamesLocalized == null)
            {
                return sortedViewNames;
            }

            int viewListCount = m_ViewNamesLocalized.Count;
            for (int iIter = 0; iIter < viewListCount; iIter++)
            {
                int orderCount = sortedViewNames.Count;
                int jIter = 0;
                for (; jIter < orderCount; jIter++)
                {
                    if (sortType == Sorting.Ascending && string.Compare(m_ViewNamesLocalized[iIter], sortedViewNames[jIter]) < 0 ||
                        sortType == Sorting.Descending && string.Compare(m_ViewNamesLocalized[iIter], sortedViewNames[jIter]) > 0)
                    {
                        // insert at this location
                        break;
                    }
                }

                sortedViewNames.Insert(jIter, m_ViewNamesLocalized[iIter]);
            }

            return sortedViewNames;
        }

        /// <summary>
        /// Reorders all five collections into the alphabetical order of the localized names and
        /// rebuilds the list.
        /// </summary>
        private void SortOnNames(Sorting sortType)
        {
            List<View> sortedViewList = new List<View>();
            List<string> sortedViewNames = new List<string>();
            List<object> sortedViewIds = new List<object>();
            List<string> sortedViewNamesLocalized = new List<string>();

            ArrayList sortedDisplayedArrayList = new ArrayList();
            ArrayList sortedCheckedArrayList = new ArrayList();

            // These are localized display names sorted alphabetically, despite the variable name.
            // Each name is then mapped back to the first not yet placed view with the same
            // localized text.
            var sortedViewTypeNames = SortAlphabetically(sortType);
            var viewListCount = sortedViewTypeNames.Count;
            // Marks views already placed, so duplicate names go to different views. Example: two
            // views both shown as "Level 1" take the first and then the second matching row.
            var placedViews = new bool[viewListCount];

            for (int iIter = 0; iIter < viewListCount; iIter++)
            {
                var viewTypeName = sortedViewTypeNames[iIter];

                for (var jIter = 0; jIter < viewListCount; jIter++)
                {
                    if (!placedViews[jIter] && m_ViewNamesLocalized[jIter] == viewTypeName)
                    {
                        placedViews[jIter] = true;
                        sortedViewList.Add(m_ViewList[jIter]);
                        sortedViewNames.Add(m_ViewNames[jIter]);
                        sortedViewIds.Add(m_ViewList[jIter].Id);
                        sortedViewNamesLocalized.Add(m_ViewNamesLocalized[jIter]);
                        sortedDisplayedArrayList.Add(m_bViewDisplayed[jIter]);
                        sortedCheckedArrayList.Add(m_bViewChecked[jIter]);
                        break;
                    }
                }
            }

            // Replace the old lists with what are now the sorted versions.
            m_ViewList = sortedViewList;
            m_ViewNames = sortedViewNames;
            m_ViewNamesLocalized = sortedViewNamesLocalized;

            m_bViewDisplayed = (bool[])sortedDisplayedArrayList.ToArray(typeof(bool));
            m_bViewChecked = (bool[])sortedCheckedArrayList.ToArray(typeof(bool));

            m_bOrdered = true;
            m_revitNativeDoc.OrderedViewNames = m_ViewNames.ToArray();

            RebuildViewList();
        }

        /// <summary>
        /// Same toggle as the view-type sort, sharing the direction flag.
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

        #endregion

        #region Form Controls

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created components, such as the sort menu, and is
            // disposed only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each item carries the internal view name in Name and the view id in Tag; Text is the
        /// localized name the user sees.
        /// </summary>
        private System.Windows.Forms.ListView listViewSelectedViewsSheets;
        private System.Windows.Forms.GroupBox groupBoxShow;
        private System.Windows.Forms.Button buttonCheckAll;
        private System.Windows.Forms.Button buttonCheckNone;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ColumnHeader columnHeaderSet;
        /// <summary>
        /// Each item carries a ViewType enum name in Name, which filtering, parsing and saving rely
        /// on.
        /// </summary>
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
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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

        /// <summary>
        /// Used only as a direction flag compared by equality in the sort helpers; the numeric
        /// values are not read.
        /// </summary>
        private enum Sorting
        {
            Ascending = 1,
            Descending = 2
        }

        #endregion
    }
}
