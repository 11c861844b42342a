/*
 * Keeps the recent-sessions and recent-projects lists of a studio panel and paints them directly
 * onto the parent's Graphics instead of building child controls. The parent calls Draw with a
 * starting y and a clip rectangle. Draw lays out the session block and then the project block from
 * top to bottom, records each header rectangle and section height, and pulls fresh data from the
 * service when a list is empty and the application is loaded. Mouse, MouseMove, MouseDrag and
 * ShowToolTip hit-test against the rectangles recorded by the last Draw, so they depend on a paint
 * having happened first. Session rows live in one list, and each project keeps copies of its
 * sessions in a dictionary keyed by project public ID; the project refresh fills that dictionary
 * and runs after the session refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    public class StudioRecentSection
    {
        #region Members, private

        /// <summary>
        /// Besides its name, this value is also the vertical gap that DrawSessionItems adds below
        /// the session header when there are no sessions to list.
        /// </summary>
        internal readonly int ItemButtonWidth = 10;
        private StudioPanel _parentPanel;
        /// <summary>
        /// Records whether the pointer was inside the session header rectangle on the previous
        /// MouseMove. SelectionChanged is therefore reported only when the pointer enters or leaves
        /// the header, not on every move.
        /// </summary>
        private bool _mouseOverCollapseButton;
        private RecentSessionSortType _recentSessionSortType;
        private RecentProjectSortType _recentProjectSortType;
        private ContextMenuStrip _sortSessionContextMenu;
        private ContextMenuStrip _sortProjectContextMenu;
        /// <summary>
        /// Holds the time the last sort menu closed. Both Show…SortMenu methods refuse to open a
        /// menu within 250 ms of it, so a click on the sort button that lands just as a menu closes
        /// does not reopen the menu at once.
        /// </summary>
        private DateTime _dateTimeLastContextMenuClosed;
        /// <summary>
        /// Holds the header button for the current session sort type. RebuildSessionButtons clears
        /// it and refills it on each sort change, and it stays empty when the sort type matches
        /// none of the three cases.
        /// </summary>
        private List<ItemButton> _sessionButtonList;
        private List<ItemButton> _projectButtonList;
        private List<SessionItem> _sessionItems;
        /// <summary>
        /// Stores the pixel heights measured by the last Draw. Before the first paint they are
        /// zero, so Height reports zero until then.
        /// </summary>
        private int _sessionItemsHeight;
        private int _projectItemsHeight;
        private bool _sessionItemsOpen;
        /// <summary>
        /// Stores the header rectangles assigned during each paint. Mouse, MouseMove and
        /// ShowToolTip later hit-test against them after adding or subtracting the scroll offset.
        /// </summary>
        private Rectangle _sessionItemsHeaderRect;
        private bool _projectItemsOpen;
        private Rectangle _projectItemsHeaderRect;
        private List<ProjectItem> _projectItems;
        private readonly string PrefProjectsOpen = "ProjectsOpen";
        /// <summary>
        /// Maps a project public ID to copies of that project's sessions. Only RefreshProjects
        /// fills it, creating one entry for each project the service returns. Drawing, mouse and
        /// tooltip code index it directly, so every ProjectItem they reach must have an entry.
        /// </summary>
        private Dictionary<string, List<SessionItem>> _projectSessionItems;
        /// <summary>
        /// The value -1 means not yet measured. The first Draw fills both fields from the parent's
        /// font. Because they are static, every instance shares the measurement, and a later font
        /// change is not picked up.
        /// </summary>
        internal static int ColumnHeaderHeight = -1;
        internal static int ColumnHeaderHeightWthImage = -1;

        #endregion

        #region Properties

        ///////////////////////////////////////

        private List<SessionItem> SessionItems
        {
            get
            {
                return _sessionItems;
            }
            set
            {
                _sessionItems = value;
            }
        }

        /// <summary>
        /// Drives the lazy refresh in DrawSessionItems. It also decides whether the session sort
        /// button is drawn and clickable and whether the session header can be collapsed.
        /// </summary>
        public bool HasSessionItems
        {
            get
            {
                return SessionItems.Any();
            }
        }

        /// <summary>
        /// Every row with the session's ID is removed from the main list and from every project
        /// list, whose rows are copies, then a repaint is requested.
        /// </summary>
        public void ForgetSession(SessionItem pToForget)
        {
            SessionItems.RemoveAll(s => s.SessionID == pToForget.SessionID);
            foreach (ProjectItem projectItem in ProjectItems)
            {
                // HasSessions is assigned during drawing from the number of copies in the
                // project's list. This check therefore reflects the state as of the last paint.
                if (projectItem.HasSessions)
                {
                    ProjectSessionItems[projectItem.Project.PublicID].RemoveAll(s => s.SessionID == pToForget.SessionID);
                }
            }
            Invalidate();
        }

        ///////////////////////////////////////

        private List<ProjectItem> ProjectItems
        {
            get
            {
                return _projectItems;
            }
            set
            {
                _projectItems = value;
            }
        }

        public bool HasProjectItems
        {
            get
            {
                return ProjectItems.Any();
            }
        }

        /// <summary>
        /// Removes the item by reference only. Its entry in ProjectSessionItems stays in place, and
        /// a later RefreshProjects adds the project again if the service still returns it.
        /// </summary>
        public void ForgetProject(ProjectItem pToForget)
        {
            ProjectItems.Remove(pToForget);
            Invalidate();
        }

        ///////////////////////////////////////

        private Dictionary<string, List<SessionItem>> ProjectSessionItems
        {
            get
            {
                return _projectSessionItems;
            }
            set
            {
                _projectSessionItems = value;
            }
        }

        ///////////////////////////////////////

        public bool HasCreatedProjectItems
        {
            get
            {
                // Decides whether DrawProjectItems draws the created-projects subsection.
                // HasJoinedProjectItems below does the same for the joined subsection.
                return ProjectItems.Any(a => a.Project.Type == ProjectType.Created);
            }
        }


        ///////////////////////////////////////

        public bool HasJoinedProjectItems
        {
            get
            {
                return ProjectItems.Any(a => a.Project.Type == ProjectType.Joined);
            }
        }

        /// ///////////////////////////////////////

        public int SessionItemsHeight
        {
            get
            {
                return _sessionItemsHeight;
            }
            private set
            {
                _sessionItemsHeight = value;
            }
        }

        /// ///////////////////////////////////////

        public int ProjectItemsHeight
        {
            get
            {
                return _projectItemsHeight;
            }
            private set
            {
                _projectItemsHeight = value;
            }
        }

        /// ///////////////////////////////////////

        public int Height
        {
            get
            {
                // Sums the two section heights recorded by the last Draw. The parent can use it to
                // size the scrollable area, and it is zero before any paint.
                return SessionItemsHeight + ProjectItemsHeight;
            }
        }

        private bool SessionItemsOpen
        {
            get
            {
                return _sessionItemsOpen;
            }
            set
            {
                _sessionItemsOpen = value;
            }
        }

        private Rectangle SessionItemsHeaderRect
        {
            get
            {
                return _sessionItemsHeaderRect;
            }
            set
            {
                _sessionItemsHeaderRect = value;
            }
        }

        private bool ProjectItemsOpen
        {
            get
            {
                return _projectItemsOpen;
            }
            set
            {
                _projectItemsOpen = value;
            }
        }

        private Rectangle ProjectItemsHeaderRect
        {
            get
            {
                return _projectItemsHeaderRect;
            }
            set
            {
                _projectItemsHeaderRect = value;
            }
        }

        #endregion

        #region Constructors

        ///////////////////////////////////////

        public StudioRecentSection(StudioPanel pParentPanel)
        {
            _parentPanel = pParentPanel;

            // Both sections start expanded. LoadUserPreferences can collapse either one from
            // stored values.
            SessionItemsOpen = true;
            ProjectItemsOpen = true;
            SessionItemsHeaderRect = Rectangle.Empty;
            ProjectItemsHeaderRect = Rectangle.Empty;
            // A null menu field means no sort menu is showing. ShowSortMenu, MouseMove and
            // MouseDrag test these fields to decide how to behave.
            _sortSessionContextMenu = null;
            _sortProjectContextMenu = null;
            _sessionButtonList = new List<ItemButton>();
            _projectButtonList = new List<ItemButton>();
            SessionItems = new List<SessionItem>();
            ProjectItems = new List<ProjectItem>();
            ProjectSessionItems = new Dictionary<string, List<SessionItem>>();

            // The buttons are built from the sort-type fields' default enum values. A header
            // button therefore exists before preferences load only if that default matches one of
            // the three switch cases.
            RebuildSessionButtons();
            RebuildProjectButtons();
        }

        #endregion

        ///////////////////////////////////////

        internal void LoadUserPreferences(XmlNode pPreferences)
        {
            // With no preferences node, the constructor defaults (both sections open, default
            // sort) stay in effect.
            if (pPreferences == null) return;

            // Sort
            var node = pPreferences.SelectSingleNode("Sort");
            // The stored sort type, or else the current one, is applied, which also sorts the list
            // and rebuilds the header button.
            SetSessionSortType(node != null ? (RecentSessionSortType)int.Parse(node.InnerText, PDFUtil.NFI) : _recentSessionSortType);

            // Open/Hide button
            node = pPreferences.SelectSingleNode("Open");
            // The value is read through FirstChild, so an empty Open element has no child and the
            // access fails. Any number other than 1 collapses the session section, and a
            // non-numeric value makes int.Parse throw to the caller.
            SessionItemsOpen = node != null ? int.Parse(node.FirstChild.Value) == 1 : SessionItemsOpen;

            // Projects open/hide button
            var projectsNode = pPreferences.SelectSingleNode(PrefProjectsOpen);
            // This flag is read from InnerText, so an empty element reaches int.Parse as an empty
            // string. Only the session sort type is stored; the project sort type is neither saved
            // nor loaded and keeps its default each run.
            ProjectItemsOpen = projectsNode != null ? int.Parse(projectsNode.InnerText) == 1 : ProjectItemsOpen;
        }

        ///////////////////////////////////////

        internal void SaveUserPreferences(XmlTextWriter pWriter)
        {
            // Writes the three elements that LoadUserPreferences reads back: 1 or 0 for the two
            // open flags, and the session sort enum as an integer formatted with the same format
            // provider that LoadUserPreferences parses with.
            pWriter.WriteElementString("Open", SessionItemsOpen ? "1" : "0");
            pWriter.WriteElementString("Sort", ((int)_recentSessionSortType).ToString(PDFUtil.NFI));
            pWriter.WriteElementString(PrefProjectsOpen, ProjectItemsOpen ? "1" : "0");
        }

        #region Utility Methods

        ///////////////////////////////////////

        public void Reset()
        {
            // Clears all three collections without rebuilding buttons or repainting. On the next
            // Draw the empty lists trigger a fresh RefreshSessionItems, provided the application
            // is loaded.
            SessionItems.Clear();
            ProjectItems.Clear();
            ProjectSessionItems.Clear();
        }

        ///////////////////////////////////////

        private void SetSessionSortType(RecentSessionSortType pType)
        {
            // The field must be assigned before Sort, because SessionItemComparer reads it on
            // every comparison. Rebuilding the header button afterwards keeps its icon matched to
            // the new order.
            _recentSessionSortType = pType;
            // List.Sort is not stable, so items whose keys compare equal may change places between
            // sorts.
            SessionItems.Sort(new Comparison<SessionItem>(SessionItemComparer));
            RebuildSessionButtons();
            Invalidate();
        }

        ///////////////////////////////////////

        private void SetProjectSortType(RecentProjectSortType pType)
        {
            // As with sessions, the field is set first because ProjectItemComparer reads
            // _recentProjectSortType on each comparison.
            _recentProjectSortType = pType;
            ProjectItems.Sort(new Comparison<ProjectItem>(ProjectItemComparer));
            RebuildProjectButtons();
            Invalidate();
        }

        ///////////////////////////////////////

        private void RebuildSessionButtons()
        {
            _sessionButtonList.Clear();

            // Produces at most one button, whose icon and text show the active sort. Clicking it
            // calls ShowSortMenu, which offers the three choices.
            switch (_recentSessionSortType)
            {
                case RecentSessionSortType.Date:
                    _sessionButtonList.Add(new ItemButton(Resources.sort_date_16x16, Resources.StrByDate, ShowSortMenu));
                    break;
                case RecentSessionSortType.Name:
                    _sessionButtonList.Add(new ItemButton(Resources.sort_alpha_16x16, Resources.StrByName, ShowSortMenu));
                    break;
                case RecentSessionSortType.ID:
                    _sessionButtonList.Add(new ItemButton(Resources.sort_history_16x16, Resources.StrByID, ShowSortMenu));
                    break;
                default:
                    break;
            }
        }

        ///////////////////////////////////////

        private void RebuildProjectButtons()
        {
            _projectButtonList.Clear();

            switch (_recentProjectSortType)
            {
                case RecentProjectSortType.Date:
                    _projectButtonList.Add(new ItemButton(Resources.sort_date_16x16, Resources.StrByDate, ShowProjectSortMenu));
                    break;
                case RecentProjectSortType.Name:
                    _projectButtonList.Add(new ItemButton(Resources.sort_alpha_16x16, Resources.StrByName, ShowProjectSortMenu));
                    break;
                case RecentProjectSortType.ID:
                    _projectButtonList.Add(new ItemButton(Resources.sort_history_16x16, Resources.StrByID, ShowProjectSortMenu));
                    break;
                default:
                    break;
            }
        }


        ///////////////////////////////////////

        private void ByDateSessionClicked(object sender, EventArgs e)
        {
            // Menu handler: SetSessionSortType stores the choice, sorts, rebuilds the header
            // button and requests a repaint. The by-name and by-ID handlers below follow the same
            // pattern for sessions and projects.
            SetSessionSortType(RecentSessionSortType.Date);
            SessionItems.Sort(new Comparison<SessionItem>(SessionItemComparer));
        }


        ///////////////////////////////////////

        private void ByDateProjectClicked(object sender, EventArgs e)
        {
            SetProjectSortType(RecentProjectSortType.Date);
            ProjectItems.Sort(new Comparison<ProjectItem>(ProjectItemComparer));
        }



        ///////////////////////////////////////

        private void ByNameSessionClicked(object sender, EventArgs e)
        {
            SetSessionSortType(RecentSessionSortType.Name);
            SessionItems.Sort(new Comparison<SessionItem>(SessionItemComparer));
        }


        ///////////////////////////////////////

        private void ByNameProjectClicked(object sender, EventArgs e)
        {
            SetProjectSortType(RecentProjectSortType.Name);
            ProjectItems.Sort(new Comparison<ProjectItem>(ProjectItemComparer));
        }

        ///////////////////////////////////////

        private void ByIDSessionClicked(object sender, EventArgs e)
        {
            SetSessionSortType(RecentSessionSortType.ID);
            SessionItems.Sort(new Comparison<SessionItem>(SessionItemComparer));
        }

        ///////////////////////////////////////

        private void ByIdProjectClicked(object sender, EventArgs e)
        {
            SetProjectSortType(RecentProjectSortType.ID);
            ProjectItems.Sort(new Comparison<ProjectItem>(ProjectItemComparer));
        }

        ///////////////////////////////////////

        private void RefreshSessionItems()
        {
            var cursor = Cursor.Current;
            try
            {
                // Shows the wait cursor because the UI thread blocks in WaitAll below until both
                // service calls return.
                Revu.Application.RevuControl.WaitCursor();
                // The refreshes run on thread-pool threads one after the other, because the project
                // refresh reads the session list, and WaitAll blocks the calling thread until both
                // finish. A failure in either one arrives here as an AggregateException, is
                // reported, and leaves whatever state that refresh had reached. The cursor is
                // always reset in finally, even when a refresh throws.
                var sessionTask = Task.Run(() => RefreshUserSessions());
                // ContinueWith without options runs RefreshProjects even when the session refresh
                // faulted. The projects are then built against whatever session list exists.
                var projectTask = sessionTask.ContinueWith(t => RefreshProjects());
                Task.WaitAll(sessionTask, projectTask);
            }
            catch (Exception e)
            {
                // The error is reported and swallowed, so Draw and RefreshSessions carry on with
                // the partly refreshed lists.
                PDFUtil.Report.Err(e.ToString());
            }
            finally
            {
                Revu.Application.RevuControl.ResetCursorToDefault();
            }
        }

        private void RefreshUserSessions()
        {
            // When the service returns null, the existing list is left as it is, including its
            // alert counts.
            var nodes = _parentPanel.StudioInterest.GetUserSessions();
            if (nodes == null)
            {
                return;
            }

            // Takes a snapshot of the IDs held before the merge. After the loop, the IDs left in
            // it that the service did not return mark the items to drop.
            var existingIDs = SessionItems.Select(s => s.SessionID).ToList();
            var refreshedIDs = new List<string>();
            foreach (var sessionNode in nodes)
            {
                refreshedIDs.Add(sessionNode.PublicID);
                if (existingIDs.Contains(sessionNode.PublicID))
                {
                    //Already exists, update info
                    var item = SessionItems.Find(p => p.SessionID == sessionNode.PublicID);
                    if (item != null)
                    {
                        // Updating in place keeps the same SessionItem object, so its state that
                        // does not come from the service data survives the refresh.
                        item.UpdateFromData(sessionNode);
                    }
                }
                else
                {
                    var item = new SessionItem(sessionNode);
                    SessionItems.Add(item);
                }
            }

            //Get rid of items that dont have correlated data from the webservice call
            existingIDs.RemoveAll(p => refreshedIDs.Contains(p));
            // Worked example: held {A, B, C}, service returns {B, D}. B is updated and D is added,
            // the snapshot shrinks to {A, C}, and those two are removed, leaving {B, D} before the
            // sort.
            SessionItems.RemoveAll(p => existingIDs.Contains(p.SessionID));

            SessionItems.Sort(new Comparison<SessionItem>(SessionItemComparer));
            // Counts are zeroed before the recount below, so repeated refreshes do not keep adding
            // to the previous totals.
            SessionItems.ForEach(a => a.UnreadAlertCount = 0);

            // Only alerts tied to a session that are neither read nor dismissed count. Each one
            // adds one to the matching session, and alerts whose session is not in the list are
            // ignored. For example, three alerts for session X with one read gives X a count of 2.
            IEnumerable<AlertResponse> alerts = StudioManager.Client.MarkupAlertManager.GetAlerts().Where(a => a.SessionPublicID != null && !a.Read && !a.Dismissed);
            foreach (AlertResponse alert in alerts)
            {
                SessionItem sessionItem = SessionItems.FirstOrDefault(a => a.SessionID == alert.SessionPublicID);
                if (sessionItem != null)
                {
                    sessionItem.UnreadAlertCount = sessionItem.UnreadAlertCount + 1;
                }
            }
        }

        private void RefreshProjects()
        {
            // Takes a snapshot of the project IDs held before the merge. It is used after the
            // loop, just as in RefreshUserSessions, to drop projects the service no longer
            // returns.
            var existingProjectIDs = ProjectItems.Select(p => p.Project.PublicID).ToList();
            var refreshedProjectIDs = new List<string>();
            var projects = StudioManager.Client.GetProjects();
            foreach (var project in projects)
            {
                refreshedProjectIDs.Add(project.PublicID);
                // Matched projects keep their ProjectItem object, with its subscriptions and
                // Collapsed state; only the fields listed are copied from the service result.
                var item = ProjectItems.Find(p => p.Project.PublicID == project.PublicID);
                if (item != null)
                {
                    item.Project.AccessControlMode = project.AccessControlMode;
                    item.Project.Created = project.Created;
                    item.Project.Name = project.Name;
                    item.Project.OwnerEmail = project.OwnerEmail;
                    item.Project.PublicID = project.PublicID;
                    item.Project.Type = project.Type;
                }
                else
                {
                    // New items get three subscriptions. The DisposingEvent handler later removes
                    // the click and arrow ones.
                    item = new ProjectItem(_parentPanel, project);
                    item.RecentProjectItemClickedEvent += ItemRecentProjectItemClickedEvent;
                    item.ArrowClickedEvent += item_ArrowClickedEvent;
                    item.DisposingEvent += item_DisposingEvent;
                    ProjectItems.Add(item);
                }

                //Grab Sessions for Project
                ProjectSessionItems[project.PublicID] = new List<SessionItem>();
                // Each returned project gets a fresh copy list that replaces the previous one.
                // Copies are made only for sessions already in SessionItems, which is why this
                // must run after RefreshUserSessions. Project sessions missing from the user's
                // list are skipped.
                var sessions = project.Sessions;
                foreach (var session in sessions)
                {
                    var sessionItem = SessionItems.Find(p => p.SessionID == session.PublicID);
                    if (sessionItem != null)
                    {
                        // A copy, not the shared item, goes into the project list. The project row
                        // and the main-list row are therefore separate objects that are drawn and
                        // hit-tested on their own.
                        var item2 = SessionItem.CreateCopy(sessionItem);
                        ProjectSessionItems[project.PublicID].Add(item2);
                    }
                }
            }

            //Get rid of items that don't have correlated data from the web service call
            existingProjectIDs.RemoveAll(p => refreshedProjectIDs.Contains(p));
            // Dropped projects leave the list, but their dictionary entries stay, and their event
            // subscriptions are not removed here.
            ProjectItems.RemoveAll(p => existingProjectIDs.Contains(p.Project.PublicID));

            ProjectItems.Sort(new Comparison<ProjectItem>(ProjectItemComparer));
        }

        /// <summary>
        /// The arrow toggles state inside the item itself, so the section only needs a repaint to
        /// lay out again.
        /// </summary>
        void item_ArrowClickedEvent(object pSender, EventArgs e)
        {
            Invalidate();
        }

        ///////////////////////////////////////

        void ItemRecentProjectItemClickedEvent(object sender, RecentProjectItemClickedEventArgs e)
        {
            // If the clicked project is already the active one, its panel is shown; any other
            // project is joined through the client.
            if(StudioManager.Client.InProject && ((IStudioProject)StudioManager.Client.ActiveProject).PublicID == e.StudioProject.PublicID)
            {
                _parentPanel.ShowProjectPanel();
            }
            else
            {
                StudioManager.Client.JoinProject(e.StudioProject.PublicID);
            }
        }

        ///////////////////////////////////////

        void item_DisposingEvent(object sender, EventArgs e)
        {
            // Releases the click and arrow subscriptions that RefreshProjects added. The
            // DisposingEvent subscription itself is not removed.
            ProjectItem pi = sender as ProjectItem;
            if (pi != null)
            {
                pi.RecentProjectItemClickedEvent -= ItemRecentProjectItemClickedEvent;
                pi.ArrowClickedEvent -= item_ArrowClickedEvent;
            }
        }

        ///////////////////////////////////////

        private int SessionItemComparer(SessionItem pLeft, SessionItem pRight)
        {
            // Date sorts newest first because the operands are swapped; Name and ID sort
            // ascending. For example, sessions last connected on day 5 and day 1 come out day 5
            // first. An unknown sort type returns 0 and leaves the order undefined.
            switch (_recentSessionSortType)
            {
                case RecentSessionSortType.Date:
                    return pRight.DateLastConnected.CompareTo(pLeft.DateLastConnected);
                case RecentSessionSortType.Name:
                    return pLeft.Name.CompareTo(pRight.Name);
                case RecentSessionSortType.ID:
                    return pLeft.SessionID.CompareTo(pRight.SessionID);
                default:
                    return 0;
            }

        }

        ///////////////////////////////////////

        private int ProjectItemComparer(ProjectItem pLeft, ProjectItem pRight)
        {
            // Project order follows the same rules: creation date newest first, name and public ID
            // ascending.
            switch (_recentProjectSortType)
            {
                case RecentProjectSortType.Date:
                    return pRight.Project.Created.CompareTo(pLeft.Project.Created);
                case RecentProjectSortType.Name:
                    return pLeft.Project.Name.CompareTo(pRight.Project.Name);
                case RecentProjectSortType.ID:
                    return pLeft.Project.PublicID.CompareTo(pRight.Project.PublicID);
                default:
                    return 0;
            }
        }

        #endregion

        ///////////////////////////////////////

        public void Invalidate()
        {
            // Only requests a repaint of the whole parent panel. Nothing is drawn until the
            // parent's paint calls Draw.
            _parentPanel.Invalidate();
        }

        ///////////////////////////////////////

        public void Draw(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            // Any exception during painting is swallowed. A failed paint therefore leaves each
            // section height at whatever was last assigned.
            try
            {
                // Measurement happens once, on the first paint, when a Graphics-bearing call is
                // certain to have the parent's font available.
                if (ColumnHeaderHeight == -1)
                {
                    ColumnHeaderHeight = DrawingUtil.GetHeaderHeightSmall(_parentPanel.Font);
                    ColumnHeaderHeightWthImage = DrawingUtil.GetHeaderHeight(_parentPanel.Font, FormsUtil.ImageScalingSize.Height);
                }

                // Each section returns the height it consumed, and y advances by that amount, so
                // the project block starts directly below the session block.
                var y = pOffset;

                // Draw Session items area
                SessionItemsHeight = DrawSessionItems(pGraphics, y, pDrawRect);
                y += SessionItemsHeight;

                //Draw Project items area
                ProjectItemsHeight = DrawProjectItems(pGraphics, y, pDrawRect);
                y += ProjectItemsHeight;
            }
            catch
            {
            }
        }

        #region Session Drawing

        ///////////////////////////////////////

        private int DrawSessionItems(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;

            // The header rectangle is recorded before drawing even when it is off-screen, so later
            // hit tests use the current layout.
            SessionItemsHeaderRect = new Rectangle(0, pOffset, pDrawRect.Width, ColumnHeaderHeight);

            // This refresh runs synchronously inside the paint and blocks the UI thread. While the
            // service returns no sessions, each paint repeats it.
            if (!HasSessionItems && Revu.Application.IsLoaded)
            {
                //Grab data first time and upon login
                RefreshSessionItems();
            }

            //Session Items Header
            y += DrawSessionHeader(pGraphics, y, pDrawRect);

            //Session Items
            if (HasSessionItems)
            {
                // Sessions are grouped by type into host, attended and inactive groups. A session
                // of any other type is drawn in none of them.
                y += DrawSessionItemsWithHeader(pGraphics, y, pDrawRect, Resources.StrMySessions,
                    SessionItems.Where(p => p.SessionType == SessionType.Host).ToList());
                y += DrawSessionItemsWithHeader(pGraphics, y, pDrawRect, Resources.StrAttendedSessions,
                    SessionItems.Where(p => p.SessionType == SessionType.Attended).ToList());
                y += DrawSessionItemsWithHeader(pGraphics, y, pDrawRect, Resources.StrInactive,
                    SessionItems.Where(p => p.SessionType == SessionType.Inactive).ToList());
            }
            else
            {
                // With nothing to list, only a small fixed gap follows the header.
                y += ItemButtonWidth;
            }

            // Returns the height used rather than the end position, so callers can add it to their
            // own running y.
            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawSessionHeader(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;

            // When the header lies outside the clip rectangle, nothing is drawn, but its full
            // height is still counted below so the layout stays the same.
            if (pDrawRect.IntersectsWith(SessionItemsHeaderRect))
            {
                //Draw header item that allows for collapse
                Rectangle collapseRect = DrawingUtil.DrawCollapseButton(pGraphics, SessionItemsHeaderRect, !SessionItemsOpen,
                    DrawingUtil.DrawingJustificationEnu.Left);
                Rectangle headerRect = Rectangle.Empty;
                // The title starts to the right of the collapse glyph plus a spacer and stops a
                // scaled 24 pixels short of the right edge, which leaves room for the sort button.
                headerRect.X = collapseRect.X + collapseRect.Width + DrawingUtil.BUTTON_SPACER;
                headerRect.Y = SessionItemsHeaderRect.Y;
                headerRect.Width = SessionItemsHeaderRect.Width - headerRect.X - FormsUtil.ScaleUIHiRes(24);
                headerRect.Height = SessionItemsHeaderRect.Height;
                if (pDrawRect.IntersectsWith(headerRect))
                {
                    DrawingUtil.DrawText(pGraphics, _parentPanel.FontBold, Resources.StrSessions, headerRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }

                // Draw Buttons
                if (HasSessionItems)
                {
                    for (int i = 0; i < _sessionButtonList.Count; i++)
                    {
                        // Buttons are placed from the right edge, with index 0 rightmost and each
                        // later index BUTTON_H_OFFSET further left. The y value centres each
                        // button: a 24-pixel header with a 16-pixel button puts the button 4
                        // pixels down.
                        int x = pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * i - FormsUtil.ScaleUIHiRes(24);
                        int yb = pOffset + (ColumnHeaderHeight - _sessionButtonList[i].Height)/2;
                        _sessionButtonList[i].Draw(pGraphics, new Point(x, yb));
                    }
                }
            }

            y += ColumnHeaderHeight;
            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawSessionItemsWithHeader(Graphics pGraphics, int pOffset, Rectangle pDrawRect, String pHeader,
            List<SessionItem> pItems)
        {
            int y = pOffset;

            // A collapsed section or an empty group consumes no height.
            if (SessionItemsOpen && pItems.Any())
            {
                {
                    // Headers (My Sessions, Attended Sessions, Inactive .. )
                    var rect = Rectangle.Empty;
                    // Group titles are indented by one spacer and have no collapse glyph.
                    rect.X = DrawingUtil.BUTTON_SPACER;
                    rect.Y = y;
                    rect.Width = SessionItemsHeaderRect.Width - rect.X - FormsUtil.ScaleUIHiRes(24);
                    rect.Height = SessionItemsHeaderRect.Height;


                    if (pDrawRect.IntersectsWith(rect))
                    {
                        DrawingUtil.DrawText(pGraphics, _parentPanel.Font, pHeader, rect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                    }

                    y += ColumnHeaderHeight;
                }

                // Status Column
                for (int i = 0; i < pItems.Count(); i++)
                {
                    // Each row draws itself at y and returns its own height, so rows stack with no
                    // gaps. A group of two rows of height h takes ColumnHeaderHeight + 2h +
                    // ColumnHeaderHeight in total, counting the trailing gap below.
                    y += pItems[i].Draw(pGraphics, _parentPanel.Font, _parentPanel.FontBold, y, ColumnHeaderHeightWthImage, pDrawRect);
                }
                y += ColumnHeaderHeight;
            }
            else
            {
                //Have to set even the Nodraw items
                for (var index = 0; index < pItems.Count(); index++)
                {
                    pItems[index].NoDraw();
                }
            }
            return y - pOffset; ;
        }

        #endregion

        #region Project DrawingCode

        ///////////////////////////////////////

        private int DrawProjectItems(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;

            y += DrawProjectHeader(pGraphics, y, pDrawRect);

            // When collapsed, the project block is just its header.
            if (ProjectItemsOpen)
            {
                //Header
                if (HasCreatedProjectItems)
                {
                    y += DrawCreatedProjectSection(pGraphics, y, pDrawRect);
                }

                if (HasJoinedProjectItems)
                {
                    y += DrawJoinedProjectSection(pGraphics, y, pDrawRect);
                }
            }

            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawProjectHeader(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            // This is the second lazy-refresh trigger. RefreshSessionItems reloads sessions and
            // projects together, so an empty project list also refetches sessions, and while no
            // projects come back, each paint repeats the call.
            if (!HasProjectItems && Revu.Application.IsLoaded)
            {
                //Grab data first time and upon login
                RefreshSessionItems();
            }

            int y = pOffset;

            //Draw Projects Header
            ProjectItemsHeaderRect = new Rectangle(0, y, pDrawRect.Width, ColumnHeaderHeight);
            // The rectangle is assigned before the clip test, so Mouse and ShowToolTip see the
            // current position even when the header was not drawn.
            if (pDrawRect.IntersectsWith(ProjectItemsHeaderRect))
            {
                //Draw header item that allows for collapse
                Rectangle collapseRect = DrawingUtil.DrawCollapseButton(pGraphics, ProjectItemsHeaderRect, !ProjectItemsOpen, DrawingUtil.DrawingJustificationEnu.Left);
                Rectangle headerRect = Rectangle.Empty;
                headerRect.X = collapseRect.X + collapseRect.Width + DrawingUtil.BUTTON_SPACER;
                headerRect.Y = ProjectItemsHeaderRect.Y;
                headerRect.Width = ProjectItemsHeaderRect.Width - headerRect.X - FormsUtil.ScaleUIHiRes(24);
                headerRect.Height = ProjectItemsHeaderRect.Height;
                if (pDrawRect.IntersectsWith(headerRect))
                {
                    DrawingUtil.DrawText(pGraphics, _parentPanel.FontBold, Resources.StrProjects, headerRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true,
                        true);
                }

                //draw a line
                pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, ProjectItemsHeaderRect.X, ProjectItemsHeaderRect.Y, ProjectItemsHeaderRect.Width, 2);

                // Draw Buttons
                if (HasProjectItems)
                {
                    // The layout matches the session header buttons: the rightmost button sits a
                    // scaled 24 pixels in from the right edge and is centred vertically in the
                    // header.
                    for (int i = 0; i < _projectButtonList.Count; i++)
                    {
                        int x = pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * i - FormsUtil.ScaleUIHiRes(24);
                        int yb = pOffset + (ColumnHeaderHeight - _projectButtonList[i].Height) / 2;
                        _projectButtonList[i].Draw(pGraphics, new Point(x, yb));
                    }
                }
            }

            y += ColumnHeaderHeight;

            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawCreatedProjectSection(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;

            {
                var rect = Rectangle.Empty;
                rect.X = DrawingUtil.BUTTON_SPACER;
                rect.Y = y;
                // The subheading is sized from the session header rectangle. Both header
                // rectangles are built from pDrawRect.Width and ColumnHeaderHeight, so the values
                // are the same.
                rect.Width = SessionItemsHeaderRect.Width - rect.X - FormsUtil.ScaleUIHiRes(24);
                rect.Height = SessionItemsHeaderRect.Height;

                if (pDrawRect.IntersectsWith(rect))
                {
                    DrawingUtil.DrawText(pGraphics, _parentPanel.Font, Resources.StrMyProjects, rect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }

                y += ColumnHeaderHeight;
            }

            // The subsection ends with a gap of one header height, the same as the session groups.
            y += DrawAllProjectSessions(pGraphics, y, pDrawRect);
            y += ColumnHeaderHeight;

            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawAllProjectSessions(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;

            // The loop iterates a snapshot of the list, so the loop itself works on a copy of the
            // list.
            var items = ProjectItems.ToList();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Project.Type == ProjectType.Created)
                {
                    // The indexer requires a dictionary entry for every project; RefreshProjects
                    // creates one for each project it returns.
                    var sItems = ProjectSessionItems[items[i].Project.PublicID].ToList();
                    // HasSessions is refreshed on each paint from the copy count. ForgetSession
                    // reads this flag later.
                    items[i].HasSessions = sItems.Count > 0;
                    y += items[i].Draw(pGraphics, _parentPanel.Font, _parentPanel.FontBold, y, ColumnHeaderHeightWthImage, pDrawRect);
                    // A collapsed project shows only its own row; when expanded, its session
                    // copies follow directly beneath it.
                    if (!items[i].Collapsed)
                    {
                        for (int j = 0; j < sItems.Count; j++)
                        {
                            y += sItems[j].Draw(pGraphics, _parentPanel.Font, _parentPanel.FontBold, y, ColumnHeaderHeightWthImage, pDrawRect);
                        }
                    }
                }
            }

            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawJoinedProjectSection(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;

            {
                var pointX = DrawingUtil.BUTTON_SPACER;
                var pointY = y;
                var rectW = ProjectItemsHeaderRect.Width - pointX - 24;
                var rectH = ProjectItemsHeaderRect.Height;

                // Unlike the created-projects subheading, this text is not tested against
                // pDrawRect; it is drawn whenever the computed width is positive.
                if (rectW > 0)
                {
                    var rect = new Rectangle(pointX, pointY, rectW, rectH);
                    DrawingUtil.DrawText(pGraphics, _parentPanel.Font, Resources.StrAttendedProjects, rect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }

                y += ColumnHeaderHeight;
            }

            // The subsection ends with a gap of one header height, the same as the
            // created-projects subsection.
            y += DrawAllProjectSessionsUnderMe(pGraphics, y, pDrawRect);
            y += ColumnHeaderHeight;

            return y - pOffset;
        }

        ///////////////////////////////////////

        private int DrawAllProjectSessionsUnderMe(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int y = pOffset;
            var items = ProjectItems.ToList();
            for (int i = 0; i < items.Count; i++)
            {
                // Only joined projects are drawn here. A project of another type appears in
                // neither subsection, yet it still makes HasProjectItems true.
                if (items[i].Project.Type == ProjectType.Joined)
                {
                    var sItems = ProjectSessionItems[items[i].Project.PublicID].ToList();
                    items[i].HasSessions = sItems.Count > 0;
                    y += items[i].Draw(pGraphics, _parentPanel.Font, _parentPanel.FontBold, y, ColumnHeaderHeightWthImage, pDrawRect);
                    if (!items[i].Collapsed)
                    {
                        for (int j = 0; j < sItems.Count; j++)
                        {
                            y += sItems[j].Draw(pGraphics, _parentPanel.Font, _parentPanel.FontBold, y, ColumnHeaderHeightWthImage, pDrawRect);
                        }
                    }
                }
            }

            return y - pOffset;
        }

        #endregion

        #region Mouse Functionality

        ///////////////////////////////////////

        private void sortContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The timestamp feeds the 250 ms check in both Show…SortMenu methods. Both menu fields
            // are cleared whichever menu closed.
            _dateTimeLastContextMenuClosed = DateTime.Now;
            _sortSessionContextMenu = null;
            _sortProjectContextMenu = null;
            var closedMenu = sender as ContextMenuStrip;
            if (closedMenu != null)
            {
                // Disposal is posted to the message loop, so the menu is disposed after its Closed
                // event has finished running.
                _parentPanel.BeginInvoke(new Action(closedMenu.Dispose));
            }

            // Refresh repaints synchronously, unlike Invalidate, so the header reflects the closed
            // menu at once.
            _parentPanel.Refresh();
        }

        private void ShowProjectSortMenu(object pSender, MouseEventArgs pEvent, int pOffset)
        {
            try
            {
                // Turning on context menu
                var arguments = (Control)pSender;

                // The button acts as a toggle. A click while the menu is open hides it, which
                // raises Closed and clears the field, and a click within 250 ms of a close does
                // nothing. For example, a menu closed at t ignores a click at t+100 ms and reopens
                // for one at t+300 ms.
                if (_sortProjectContextMenu != null || (DateTime.Now - _dateTimeLastContextMenuClosed).TotalMilliseconds < 250)
                {
                    // Turning off
                    if (_sortProjectContextMenu != null)
                    {
                        _sortProjectContextMenu.Hide();
                    }
                }
                else
                {
                    var items = new List<ToolStripMenuItem>();
                    items.Add(new ToolStripMenuItem(Resources.StrByDate, Resources.sort_date, ByDateProjectClicked));
                    items.Add(new ToolStripMenuItem(Resources.StrByName, Resources.sort_alpha, ByNameProjectClicked));
                    items.Add(new ToolStripMenuItem(Resources.StrByID, Resources.sort_history, ByIdProjectClicked));

                    // A check mark goes on the entry for the active sort. If the type matches none
                    // of the cases, no entry is checked.
                    switch (_recentProjectSortType)
                    {
                        case RecentProjectSortType.Date:
                            items[0].Checked = true;
                            break;
                        case RecentProjectSortType.Name:
                            items[1].Checked = true;
                            break;
                        case RecentProjectSortType.ID:
                            items[2].Checked = true;
                            break;
                    }

                    _sortProjectContextMenu = FormsUtil.BuildContextMenu();
                    _sortProjectContextMenu.Items.AddRange(items.ToArray());
                    ColorUtil.UpdateContextMenu(_sortProjectContextMenu);

                    // The menu opens 20 pixels left of the sender's right edge, less the scroll
                    // bar width when the sender is the studio panel. Its y comes from the header
                    // bottom minus pOffset, which undoes the offset that Mouse adds to event
                    // coordinates.
                    int vscroll = 0;
                    if (arguments is StudioPanel)
                    {
                        vscroll = (arguments as StudioPanel).GetStudioVScrollWidth();
                    }

                    // The Closed handler is attached before Show, so even an immediate dismissal
                    // records the close time and clears the field.
                    _sortProjectContextMenu.Closed += sortContextMenu_Closed;
                    _sortProjectContextMenu.Show(arguments, new Point((arguments.Width - 20) - vscroll, this.ProjectItemsHeaderRect.Bottom - pOffset));
                }
            }
            catch (Exception ex)
            {
                // Failures, such as a sender that is not a Control, are reported and not rethrown.
                PDFUtil.Report.Err(ex);
            }
        }

        ///////////////////////////////////////

        private void ShowSortMenu(object pSender, MouseEventArgs pEvent, int pOffset)
        {
            try
            {
                // Turning on context menu
                var arguments = (Control)pSender;

                // This uses the same toggle and 250 ms rule as the project menu, but tests only
                // the session menu field.
                if (_sortSessionContextMenu != null || (DateTime.Now - _dateTimeLastContextMenuClosed).TotalMilliseconds < 250)
                {
                    // Turning off
                    if (_sortSessionContextMenu != null)
                    {
                        _sortSessionContextMenu.Hide();
                    }
                }
                else
                {
                    var items = new List<ToolStripMenuItem>();
                    items.Add(new ToolStripMenuItem(Resources.StrByDate, Resources.sort_date, ByDateSessionClicked)); //0
                    items.Add(new ToolStripMenuItem(Resources.StrByName, Resources.sort_alpha, ByNameSessionClicked)); //1
                    items.Add(new ToolStripMenuItem(Resources.StrByID, Resources.sort_history, ByIDSessionClicked)); //2

                    switch (_recentSessionSortType)
                    {
                        case RecentSessionSortType.Date:
                            items[0].Checked = true;
                            break;
                        case RecentSessionSortType.Name:
                            items[1].Checked = true;
                            break;
                        case RecentSessionSortType.ID:
                            items[2].Checked = true;
                            break;
                    }

                    // The menu is built fresh on each open and disposed after close through
                    // sortContextMenu_Closed.
                    _sortSessionContextMenu = FormsUtil.BuildContextMenu();
                    _sortSessionContextMenu.Items.AddRange(items.ToArray());
                    ColorUtil.UpdateContextMenu(_sortSessionContextMenu);

                    int vscroll = 0;
                    if (arguments is StudioPanel)
                    {
                        vscroll = (arguments as StudioPanel).GetStudioVScrollWidth();
                    }

                    _sortSessionContextMenu.Closed += sortContextMenu_Closed;
                    // The position is computed as for the project menu, anchored to the session
                    // header's bottom edge.
                    _sortSessionContextMenu.Show(arguments, new Point((arguments.Width - 20) - vscroll, this.SessionItemsHeaderRect.Bottom - pOffset));
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        ///////////////////////////////////////

        internal void CloseContextMenus()
        {
            // Close raises Closed, whose handler clears both fields and schedules disposal.
            if (_sortSessionContextMenu != null)
            {
                _sortSessionContextMenu.Close();
            }

            if (_sortProjectContextMenu != null)
            {
                _sortProjectContextMenu.Close();
            }

            // Item menus are closed only for expanded sections, so rows in a collapsed section
            // keep any open menus.
            if (SessionItemsOpen)
            {
                foreach (var item in SessionItems)
                {
                    item.CloseContextMenus();
                }
            }

            if (ProjectItemsOpen)
            {
                foreach (var item in ProjectItems)
                {
                    item.CloseContextMenus();
                    // Session copies are closed whether or not the project is collapsed, and each
                    // project needs its dictionary entry here.
                    var sessionItems = ProjectSessionItems[item.Project.PublicID].ToList();
                    for (int i = 0; i < sessionItems.Count; i++)
                    {
                        sessionItems[i].CloseContextMenus();
                    }
                }
            }

            
        }

        ///////////////////////////////////////

        internal void Mouse(MouseEventArgs pEvent, int pOffset)
        {
            // Header buttons get the first chance, and a click a button handles ends all further
            // processing.
            if (HasSessionItems)
            {
                foreach (var button in _sessionButtonList)
                {
                    if (button.Click(_parentPanel, pEvent, pOffset))
                    {
                        return;
                    }
                }
            }

            if (HasProjectItems)
            {
                foreach (var button in _projectButtonList)
                {
                    if (button.Click(_parentPanel, pEvent, pOffset))
                    {
                        return;
                    }
                }
            }

            // The scroll offset is added to the event y, which turns it into the same coordinates
            // the header rectangles were recorded in.
            Point p = new Point(pEvent.X, pEvent.Y + pOffset);
            if (SessionItemsHeaderRect.Contains(p))
            {
                switch (pEvent.Button)
                {
                    case MouseButtons.Left:
                        // A header whose list is empty cannot be collapsed, so its open flag stays
                        // unchanged.
                        if (HasSessionItems)
                        {
                            SessionItemsOpen = !SessionItemsOpen;
                            Invalidate();
                        }
                        break;
                    // Right clicks on either header are accepted and ignored.
                    case MouseButtons.Right:
                        break;
                }
            }
            else if (ProjectItemsHeaderRect.Contains(p))
            {
                switch (pEvent.Button)
                {
                    case MouseButtons.Left:
                        if (HasProjectItems)
                        {
                            ProjectItemsOpen = !ProjectItemsOpen;
                            Invalidate();
                        }
                        break;
                    case MouseButtons.Right:
                        break;
                }
            }
            else
            {
                // Change made here to looping through item as other wise the foreach loop becomes invalid
                // and can break application if for example user leaves project it may reference to items
                // that are no longer valid.
                if (SessionItemsOpen)
                {
                    for (int x = 0; x < SessionItems.Count; x++)
                    {
                        if (SessionItems[x].CheckMouseUp(_parentPanel, pEvent, pOffset))
                        {
                            Invalidate();
                            return;
                        }
                    }
                }

                if (ProjectItemsOpen)
                {
                    // Each project row gets the click before its session copies. Copies under a
                    // collapsed project are skipped, and the first item to handle the click ends
                    // the search.
                    foreach (var item in ProjectItems)
                    {
                        if (item.CheckMouseUp(_parentPanel, pEvent, pOffset))
                        {
                            Invalidate();
                            return;
                        }
                        if (!item.Collapsed) //open 
                        {
                            var sessions = ProjectSessionItems[item.Project.PublicID].ToList();
                            foreach (var sItem in sessions.ToList())
                            {
                                if (sItem.CheckMouseUp(_parentPanel, pEvent, pOffset))
                                {
                                    Invalidate();
                                    return;
                                }
                            }
                        }
                    }
                }

            }
        }

        ///////////////////////////////////////

        internal void MouseMove(FileManager.IItemPreviewContainer pFileManager, MouseEventArgs pEvent, int pOffset)
        {
            // While the session sort menu is open, hover tracking pauses entirely. An open project
            // sort menu does not pause it.
            if (_sortSessionContextMenu != null) return;

            bool reDraw = false;
            // Status Bar Change
            Point p = new Point(pEvent.X, pEvent.Y + pOffset);
            // This compares against the whole session header rectangle and passes the new state on
            // only when it changes.
            bool collapseMouseState = SessionItemsHeaderRect.Contains(p);
            if (collapseMouseState != _mouseOverCollapseButton)
            {
                _mouseOverCollapseButton = collapseMouseState;
                reDraw = true;

                // Update based on dot state
                pFileManager.SelectionChanged(this, _mouseOverCollapseButton);
            }

            //Header Button States
            if (HasSessionItems)
            {
                foreach (var button in _sessionButtonList)
                {
                    // MouseMove returns true when a button's hover state changed. Any such change
                    // across all items leads to a single repaint at the end.
                    if (button.MouseMove(pFileManager, p))
                    {
                        reDraw = true;
                    }
                }
            }

            if (HasProjectItems)
            {
                foreach (var button in _projectButtonList)
                {
                    if (button.MouseMove(pFileManager, p))
                    {
                        reDraw = true;
                    }
                }
            }

            // Status Column
            if (SessionItemsOpen)
            {
                for (int i = 0; i < SessionItems.Count; i++)
                {
                    // Rows receive the raw event location plus the offset separately, unlike the
                    // header tests above, which use the already-shifted point p.
                    if (SessionItems[i].CheckMouseOverChanged(pFileManager, pEvent.Location, pOffset))
                    {
                        reDraw = true;
                    }
                }
            }
            //Project Column
            if (ProjectItemsOpen)
            {
                foreach (var item in ProjectItems)
                {
                    if (item.CheckMouseOverChanged(pFileManager, pEvent.Location, pOffset))
                    {
                        reDraw = true;
                    }
                    if (!item.Collapsed) //open 
                    {
                        var sessions = ProjectSessionItems[item.Project.PublicID].ToList();
                        foreach (var sItem in sessions.ToList())
                        {
                            if (sItem.CheckMouseOverChanged(pFileManager, pEvent.Location, pOffset))
                            {
                                reDraw = true;
                            }
                        }
                    }
                }
            }

            // One invalidate covers every hover change found in this pass.
            if (reDraw)
            {
                Invalidate();
            }
        }

        ///////////////////////////////////////

        internal void MouseDrag(Control pControl, MouseEventArgs pEvent, int pOffset)
        {
            // Drag handling pauses while the session sort menu is open. The first row that takes
            // the drag stops the search, with session rows tried before project rows.
            if (_sortSessionContextMenu != null) return;

            // Status Column
            if (SessionItemsOpen)
            {
                for (int i = 0; i < SessionItems.Count; i++)
                {
                    if (SessionItems[i].MouseDrag(pControl, pEvent, pOffset))
                    {
                        return;
                    }
                }
            }

            //Project Column
            if (ProjectItemsOpen)
            {
                foreach (var item in ProjectItems)
                {
                    if (item.MouseDrag(pControl, pEvent, pOffset))
                    {
                        return;
                    }
                    if (!item.Collapsed) //open 
                    {
                        var sessions = ProjectSessionItems[item.Project.PublicID].ToList();
                        foreach (var sItem in sessions.ToList())
                        {
                            if (sItem.MouseDrag(pControl, pEvent, pOffset))
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        ///////////////////////////////////////

        internal void ShowToolTip(EventArgs pEvent, IItemPreviewContainer pFileManager, Point pTip, int pOffset)
        {
            bool drawn = false;
            if (HasSessionItems)
            {
                // The reference point is the header's right edge, moved back into control
                // coordinates by subtracting the offset, which places the button tooltips.
                Point refPointSessions = new Point(SessionItemsHeaderRect.Width, SessionItemsHeaderRect.Top - pOffset);
                foreach (var button in _sessionButtonList)
                {
                    // The results are ORed, so once any header button shows a tooltip, every row
                    // below is told that a tooltip is already drawn.
                    drawn |= button.ShowToolTip(pFileManager, pTip, refPointSessions);
                }
            }
            if (HasProjectItems)
            {
                Point refPointProjects = new Point(SessionItemsHeaderRect.Width, ProjectItemsHeaderRect.Top - pOffset);
                foreach (var button in _projectButtonList)
                {
                    drawn |= button.ShowToolTip(pFileManager, pTip, refPointProjects);
                }
            }

            if (SessionItemsOpen)
            {
                for (int i = 0; i < SessionItems.Count; i++)
                {
                    // Every session row is visited whether or not the pointer is over it, and each
                    // row receives the shared drawn flag.
                    SessionItems[i].ShowToolTip(pFileManager, pTip, pOffset, drawn);
                }
            }

            if (ProjectItemsOpen)
            {
                foreach (var item in ProjectItems)
                {
                    item.ShowToolTip(pFileManager, pTip, pOffset, drawn);
                }


                // Session copies are visited for every project, including collapsed ones whose
                // sessions are not on screen.
                for (int i = 0; i < ProjectItems.Count; i++)
                {
                    var projectSessionItems =
                        ProjectSessionItems[ProjectItems[i].Project.PublicID].ToList();
                    foreach (var item in projectSessionItems)
                    {
                        item.ShowToolTip(pFileManager, pTip, pOffset, drawn);
                    }
                }
            }
        }

        ///////////////////////////////////////

        internal void RefreshSessions()
        {
            // This refresh blocks until both service calls finish and then requests a repaint, so
            // the new data is laid out on the next paint.
            RefreshSessionItems();
            Invalidate();
        }

        #endregion
    }
}
