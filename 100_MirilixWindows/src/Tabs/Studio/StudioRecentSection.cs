/*
 * Keeps the studio panel's list of the user's recent sessions and projects: it fetches the list,
 * sorts it, paints it and routes mouse input to its rows. UpdateProjectsAndSession pulls session
 * XML from the panel's web service and projects from StudioManager.Client, and merges both into
 * the existing items. UpdateSessions must run first, because each project's rows are copies of
 * matching recent sessions, stored per project PublicID. Draw lays out both halves and records the
 * header rectangles that the mouse, tooltip and sort-menu code hit-test against, so those handlers
 * rely on an earlier Draw. Sort menus reorder the lists through comparers keyed on the current
 * sort type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Owns no controls of its own: the owning StudioPanel paints it and forwards mouse events with
    /// a scroll offset, and content Y equals mouse Y plus that offset.
    /// </summary>
    public class StudioRecentSection
    {
        #region Private Member Variables

        /// <summary>
        /// Height reserved below the sessions header when there are no sessions, so an empty
        /// sessions half still takes 10 pixels beyond its header.
        /// </summary>
        internal readonly int ITEM_HEIGHT = 10;
        /// <summary>
        /// The owning panel supplies the fonts, the web service, the repaint target and the control
        /// the sort menus open on.
        /// </summary>
        private StudioPanel parentPanel;
        /// <summary>
        /// Static, with -1 meaning "not measured yet". The first Draw of any instance measures both
        /// header heights from that instance's font, and every instance then shares the values.
        /// </summary>
        internal static int headerHeightSmall = -1;
        internal static int headerHeight = -1;
        /// <summary>
        /// Hover flag, set only in HandleMouseMove. It is true while the pointer is inside the
        /// sessions header and is separate from the SessionPreviewVisible property, which tracks
        /// whether the sessions list is expanded.
        /// </summary>
        private bool sessionPreviewVisible = false;
        /// <summary>
        /// Both sort types start at their enum's default value until LoadXML or a sort menu sets
        /// them.
        /// </summary>
        private RecentSessionSortType sessionSortType;
        private RecentProjectSortType projectSortType;

        /// <summary>
        /// The open sort menus, or null when none is open. A non-null value makes the next
        /// header-button click hide the menu instead of building a new one.
        /// </summary>
        private ContextMenuStrip sortMenu;
        private ContextMenuStrip projectSortMenu;

        /// <summary>
        /// Time the last sort menu closed. Both show methods ignore clicks that arrive within 250
        /// ms of it.
        /// </summary>
        private DateTime contextMenuTimer;
        /// <summary>
        /// XML element name for the projects expansion state. LoadXML and SaveXML both use it, so
        /// changing it makes stored values unreadable.
        /// </summary>
        private readonly string openTrackerKey = "ProjectsOpen";

        /// <summary>
        /// Header buttons, at most one per half, that show the current sort type.
        /// FillSessionItemButtons and FillProjectItemButtons rebuild them.
        /// </summary>
        private List<ItemButton> sessionItemButtons;
        private List<ItemButton> projectItemButtons;

        /// <summary>
        /// Recent sessions in display order. It is the only source from which project session rows
        /// are copied.
        /// </summary>
        private List<SessionItem> sessionItemList = new List<SessionItem>();

        /// <summary>
        /// Whether the sessions list is expanded; saved and loaded as the Open element.
        /// </summary>
        private bool SessionPreviewVisible { get; set; }
        /// <summary>
        /// Set on each Draw to the full-width header strip in content coordinates. Until the first
        /// Draw it is empty, so clicks and hovers never match it.
        /// </summary>
        private Rectangle sessionItemsHeaderRect = Rectangle.Empty;

        private bool ProjectPreviewVisible { get; set; }
        private Rectangle projectItemsHeaderRect = Rectangle.Empty;
        /// <summary>
        /// Every project in ProjectsList is expected to have an entry here, keyed by its PublicID.
        /// UpdateProjects writes one for each fetched project. The draw, mouse, menu and tooltip
        /// loops index this dictionary directly, and each throws KeyNotFoundException for a project
        /// without an entry.
        /// </summary>
        List<ProjectItem> ProjectsList = new List<ProjectItem>();
        Dictionary<string, List<SessionItem>> ProjectSessionsDictionary = new Dictionary<string, List<SessionItem>>();

        #endregion

        #region Public Properties

        public bool HasSessionItems => sessionItemList.Any();

        /// <summary>
        /// Removes every row with the session's ID from the recent list and from each project, so
        /// it works for the recent row and for its copies under projects alike.
        /// </summary>
        public void ForgetSession(SessionItem pToForget)
        {
            sessionItemList.RemoveAll(s => s.SessionID == pToForget.SessionID);

            // The per-project lists are touched only for projects whose HasSessions flag is set.
            // The draw loops refresh that flag from whether the project's list was non-empty at
            // the last paint.
            foreach (var domain in ProjectsList)
            {
                if (domain.HasSessions)
                {
                    ProjectSessionsDictionary[domain.Project.PublicID].RemoveAll(s => s.SessionID == pToForget.SessionID);
                }
            }
            Invalidate();
        }

        public bool HasProjectItems => ProjectsList.Any();

        /// <summary>
        /// Removes by reference, so only that exact ProjectItem is dropped. Its entry in
        /// ProjectSessionsDictionary stays until Reset or a later refresh overwrites it.
        /// </summary>
        public void ForgetProject(ProjectItem pToForget)
        {
            ProjectsList.Remove(pToForget);
            Invalidate();
        }

        /// <summary>
        /// Each checks ProjectType on the wrapped project. DrawProjects uses them to skip a
        /// sub-panel that would have no rows.
        /// </summary>
        public bool HasCreatedProjectItems => ProjectsList.Any(x => x.Project.Type == ProjectType.Created);
        public bool HasJoinedProjectItems => ProjectsList.Any(x => x.Project.Type == ProjectType.Joined);

        /// <summary>
        /// Both are reassigned by Draw, so they describe the last paint. Height is their sum: 120
        /// and 80 give 200 pixels of content.
        /// </summary>
        public int SessionItemsHeight { get; private set; } = 0;
        public int ProjectItemsHeight { get; private set; } = 0;
        public int Height => SessionItemsHeight + ProjectItemsHeight;

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Starts with both halves expanded and all lists empty, then builds the sort buttons from
        /// the default sort types so that each header has its button from the start.
        /// </summary>
        public StudioRecentSection(StudioPanel pParentPanel)
        {
            parentPanel = pParentPanel;
            SessionPreviewVisible = true;
            ProjectPreviewVisible = true;
            sessionItemsHeaderRect = Rectangle.Empty;
            projectItemsHeaderRect = Rectangle.Empty;
            sortMenu = null;
            projectSortMenu = null;
            sessionItemButtons = new List<ItemButton>();
            projectItemButtons = new List<ItemButton>();

            sessionItemList = new List<SessionItem>();
            ProjectsList = new List<ProjectItem>();
            ProjectSessionsDictionary = new Dictionary<string, List<SessionItem>>();

            FillSessionItemButtons();
            FillProjectItemButtons();
        }

        #endregion Constructor

        #region Setup and Teardown

        /// <summary>
        /// Reads the saved state from the given node; a null node or a missing child leaves the
        /// current value. Sort is applied first because SetSortType forces the sessions list open.
        /// Open is read after it, so the saved expansion state wins. Only the session sort type is
        /// read here.
        /// </summary>
        internal void LoadXML(XmlNode pOpenSessionProjectsNode)
        {
            if (pOpenSessionProjectsNode != null)
            {
                XmlNode sortNode = pOpenSessionProjectsNode.SelectSingleNode("Sort");
                // Sort holds the enum's integer value as written by SaveXML. When it is absent,
                // the current type is applied again, which still rebuilds the button and opens the
                // list. A non-numeric value makes int.Parse throw to the caller.
                SetSortType(sortNode != null ? (RecentSessionSortType)int.Parse(sortNode.InnerText, PDFUtil.NFI) : sessionSortType);

                XmlNode openNode = pOpenSessionProjectsNode.SelectSingleNode("Open");
                // A value of 1 means expanded and any other number means collapsed. The value
                // comes from the element's first child node.
                SessionPreviewVisible = openNode != null ? int.Parse(openNode.FirstChild.Value) == 1 : SessionPreviewVisible;

                XmlNode openFolderedProjectTrackerNode = pOpenSessionProjectsNode.SelectSingleNode(openTrackerKey);
                ProjectPreviewVisible = openFolderedProjectTrackerNode != null ? int.Parse(openFolderedProjectTrackerNode.InnerText) == 1 : ProjectPreviewVisible;
            }
        }

        /// <summary>
        /// Writes three sibling elements into whatever element the caller has open. The names must
        /// match the ones LoadXML selects.
        /// </summary>
        internal void SaveXML(XmlTextWriter pWriter)
        {
            pWriter.WriteElementString("Open", SessionPreviewVisible ? "1" : "0");
            pWriter.WriteElementString("Sort", ((int)sessionSortType).ToString(PDFUtil.NFI));
            pWriter.WriteElementString(openTrackerKey, ProjectPreviewVisible ? "1" : "0");
        }

        /// <summary>
        /// Empties sessions, projects and per-project rows, but keeps the sort types, the expansion
        /// flags and the sort buttons. No repaint is requested here.
        /// </summary>
        public void Reset()
        {
            sessionItemList.Clear();
            ProjectsList.Clear();
            ProjectSessionsDictionary.Clear();
        }

        #endregion Setup and Teardown

        #region Sort

        /// <summary>
        /// Switching a sort type also expands that half and rebuilds its header button to show the
        /// new type. The menu handlers reorder the list itself after this returns.
        /// </summary>
        private void SetSortType(RecentSessionSortType pSortType)
        {
            sessionSortType = pSortType;
            SessionPreviewVisible = true;
            FillSessionItemButtons();
            Invalidate();
        }

        private void SetProjectSortType(RecentProjectSortType pProjectSortType)
        {
            projectSortType = pProjectSortType;
            ProjectPreviewVisible = true;
            FillProjectItemButtons();
            Invalidate();
        }

        /// <summary>
        /// Builds the single header button whose icon and label match the session sort type. A
        /// value outside the three cases leaves the list empty, so no button is drawn or clickable.
        /// Clicking the button opens the sessions sort menu.
        /// </summary>
        private void FillSessionItemButtons()
        {
            sessionItemButtons.Clear();

            switch (sessionSortType)
            {
                case RecentSessionSortType.ByDate:
                    sessionItemButtons.Add(new ItemButton(Mirilix.Windows.Properties.Resources.sort_date_16x16, Mirilix.Windows.Properties.Resources.StrByDate, ShowSessionsSortMenu));
                    break;
                case RecentSessionSortType.ByName:
                    sessionItemButtons.Add(new ItemButton(Mirilix.Windows.Properties.Resources.sort_alpha_16x16, Mirilix.Windows.Properties.Resources.StrByName, ShowSessionsSortMenu));
                    break;
                case RecentSessionSortType.ByID:
                    sessionItemButtons.Add(new ItemButton(Mirilix.Windows.Properties.Resources.sort_history_16x16, Mirilix.Windows.Properties.Resources.StrByID, ShowSessionsSortMenu));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same as the session version, but keyed on the project sort type; the button's click
        /// opens the project sort menu through ShowSortMenu.
        /// </summary>
        private void FillProjectItemButtons()
        {
            projectItemButtons.Clear();

            switch (projectSortType)
            {
                case RecentProjectSortType.ByDateCreated:
                    projectItemButtons.Add(new ItemButton(Mirilix.Windows.Properties.Resources.sort_date_16x16, Mirilix.Windows.Properties.Resources.StrByDate, ShowSortMenu));
                    break;
                case RecentProjectSortType.ByName:
                    projectItemButtons.Add(new ItemButton(Mirilix.Windows.Properties.Resources.sort_alpha_16x16, Mirilix.Windows.Properties.Resources.StrByName, ShowSortMenu));
                    break;
                case RecentProjectSortType.ByID:
                    projectItemButtons.Add(new ItemButton(Mirilix.Windows.Properties.Resources.sort_history_16x16, Mirilix.Windows.Properties.Resources.StrByID, ShowSortMenu));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each menu handler sets the type first and sorts second. The comparer reads the current
        /// sort type, so the reverse order would sort by the previous choice.
        /// </summary>
        private void HandleDateOnClickEvent(object sender, EventArgs e)
        {
            SetSortType(RecentSessionSortType.ByDate);
            sessionItemList.Sort(SortByDate);
        }

        private void HandleProjectDateOnClickEvent(object sender, EventArgs e)
        {
            SetProjectSortType(RecentProjectSortType.ByDateCreated);
            ProjectsList.Sort(SortProjectsByDate);
        }

        private void HandleNameOnClickEvent(object sender, EventArgs args)
        {
            // SortByDate is the comparer for every session order; it orders by name here because
            // the type was just set to ByName.
            SetSortType(RecentSessionSortType.ByName);
            sessionItemList.Sort(SortByDate);
        }

        private void HandleProjectNameOnClickEvent(object sender, EventArgs args)
        {
            // SortProjectsByDate likewise follows projectSortType, which was just set to ByName.
            SetProjectSortType(RecentProjectSortType.ByName);
            ProjectsList.Sort(SortProjectsByDate);
        }

        private void HandleSessionIDOnClickEvent(object sender, EventArgs args)
        {
            SetSortType(RecentSessionSortType.ByID);
            sessionItemList.Sort(SortByDate);
        }

        private void HandleProjectIDOnClickEvent(object sender, EventArgs args)
        {
            SetProjectSortType(RecentProjectSortType.ByID);
            ProjectsList.Sort(SortProjectsByDate);
        }
        #endregion Sort

        #region Retrieve Projects & Sessions

        /// <summary>
        /// Fetches sessions, then projects, under a wait cursor. An exception from either is
        /// reported as an error and not rethrown. If UpdateSessions fails, the projects are not
        /// refreshed. The finally block restores the default cursor even on failure.
        /// </summary>
        private void UpdateSessionsAndProjects()
        {
            Cursor preDownloadCursor = Cursor.Current;

            try
            {
                Revu.Application.WaitCursor();

                // Order matters: UpdateProjects copies project rows out of sessionItemList, so the
                // sessions must be current first.
                UpdateSessions();
                UpdateProjects();
            }
            catch (Exception exceptionCaught)
            {
                PDFUtil.Report.Err(exceptionCaught.ToString());
            }
            finally
            {
                Revu.Application.ResetCursorToDefault();
            }
        }

        /// <summary>
        /// Merges the web service's session XML into sessionItemList by PublicID. Known sessions
        /// are updated, new ones are added, and sessions absent from the response are removed.
        /// </summary>
        private void UpdateSessions()
        {
            string sessionXML = parentPanel.StudioWebService.GetUserSessions();

            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external DTDs or entities named in
            // the returned XML.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(sessionXML);

            // The document's first child node is taken as the root. If it is null, nothing changes
            // and the existing list is kept.
            XmlNode rootNode = xmlDoc.FirstChild;
            if (rootNode != null)
            {
                // Merge bookkeeping, traced: existing IDs [A, B] and a response with [B, C] update
                // B in place, add C, and leave [A] after the RemoveAll below, so A is dropped.
                var existingIDs = sessionItemList.Select(s => s.SessionID).ToList();
                var refreshedIDs = new List<string>();

                Dictionary<string, string> sessionNode = new Dictionary<string, string>();
                foreach (XmlNode node in rootNode.SelectNodes("SessionNode"))
                {
                    // One dictionary is reused for every SessionNode, so it is cleared first. Each
                    // child element becomes a name-to-text entry, and a repeated element name
                    // keeps its last value.
                    sessionNode.Clear();

                    foreach (XmlNode sessionNodeChild in node.ChildNodes)
                    {
                        sessionNode[sessionNodeChild.Name] = sessionNodeChild.InnerText;
                    }

                    // A SessionNode without a PublicID child throws KeyNotFoundException, which
                    // aborts the whole refresh through the caller's catch.
                    string sessionID = sessionNode["PublicID"];
                    refreshedIDs.Add(sessionID);

                    // Known IDs are updated in place, so the same SessionItem object stays in the
                    // list. Only unseen IDs get new SessionItem objects.
                    if (existingIDs.Contains(sessionID))
                    {
                        SessionItem existingItem = sessionItemList.Find(p => p.SessionID == sessionID);

                        if (existingItem != null)
                        {
                            existingItem.UpdateFromData(sessionNode);
                        }
                    }
                    else
                    {
                        SessionItem newItem = new SessionItem(sessionNode);
                        sessionItemList.Add(newItem);
                    }
                }

                // Whatever remains in existingIDs was missing from this response, so those
                // sessions are removed from the list.
                existingIDs.RemoveAll(p => refreshedIDs.Contains(p));
                sessionItemList.RemoveAll(p => existingIDs.Contains(p.SessionID));

                // New items were appended at the end, so the list is sorted again with the current
                // session sort type.
                sessionItemList.Sort(SortByDate);
            }
        }

        /// <summary>
        /// Merges StudioManager.Client.GetProjects() into ProjectsList the same way UpdateSessions
        /// merges sessions, and rebuilds the session rows of every fetched project.
        /// </summary>
        private void UpdateProjects()
        {
            var existingProjectIDs = ProjectsList.Select(s => s.Project.PublicID).ToList();
            var refreshedProjectIDs = new List<string>();
            List<IProject> searchResults = StudioManager.Client.GetProjects();

            foreach (var project in searchResults)
            {
                refreshedProjectIDs.Add(project.PublicID);

                ProjectItem existing = ProjectsList.Find(p => p.Project.PublicID == project.PublicID);

                // An existing ProjectItem keeps its object and its event subscriptions. Only the
                // listed IProject fields are copied from the fresh result.
                if (existing != null)
                {
                    existing.Project.AccessControlMode = project.AccessControlMode;
                    existing.Project.Created = project.Created;
                    existing.Project.Name = project.Name;
                    existing.Project.OwnerEmail = project.OwnerEmail;
                    existing.Project.PublicID = project.PublicID;
                    existing.Project.Type = project.Type;
                }
                else
                {
                    // New rows are wired to the click, arrow and dispose handlers. The dispose
                    // handler later unhooks the first two.
                    ProjectItem newItem = new ProjectItem(parentPanel, project);
                    newItem.ProjectItemClickedEvent += HandleProjectItemClicked;
                    newItem.ArrowClickedEvent += HandleToggleCollapsedEvent;
                    newItem.DisposeEvent += HandleDisposingCallback;
                    ProjectsList.Add(newItem);
                }

                // A project's rows are rebuilt on every refresh. Only sessions already in
                // sessionItemList appear, each as a CreateCopy of the recent row, so a project
                // session missing from the recent list is not shown.
                ProjectSessionsDictionary[project.PublicID] = new List<SessionItem>();
                var projectSessions = project.Sessions;
                foreach (var session in projectSessions)
                {
                    SessionItem currSessionItem = sessionItemList.Find(p => p.SessionID == session.PublicID);

                    if (currSessionItem != null)
                    {
                        SessionItem newItem = SessionItem.CreateCopy(currSessionItem);
                        ProjectSessionsDictionary[project.PublicID].Add(newItem);
                    }
                }
            }

            // Projects absent from the response are removed by PublicID, as in UpdateSessions.
            // Their dictionary entries are left in place.
            existingProjectIDs.RemoveAll(p => refreshedProjectIDs.Contains(p));
            ProjectsList.RemoveAll(p => existingProjectIDs.Contains(p.Project.PublicID));

            // Sorted with the current project sort type, since new projects were appended at the
            // end.
            ProjectsList.Sort(SortProjectsByDate);
        }
        #endregion Retrieve Projects & Sessions

        #region Event Handler Delegates

        /// <summary>
        /// Raised by a project's arrow. It only repaints, so the rows below move to match that
        /// project's Collapsed state.
        /// </summary>
        private void HandleToggleCollapsedEvent()
        {
            Invalidate();
        }

        /// <summary>
        /// Clicking the project that is already active opens the project panel. Any other project,
        /// or a click while no project is active, joins that project by PublicID.
        /// </summary>
        private void HandleProjectItemClicked(IProject proj)
        {
            if (StudioManager.Client.InProject && StudioManager.Client.ActiveProject.PublicID == proj.PublicID)
            {
                parentPanel.ShowProjectPanel();
            }
            else
            {
                StudioManager.Client.JoinProject(proj.PublicID);
            }
        }

        /// <summary>
        /// Unhooks the click and arrow handlers that UpdateProjects attached to this row.
        /// </summary>
        private void HandleDisposingCallback(ProjectItem instance)
        {
            instance.ProjectItemClickedEvent -= HandleProjectItemClicked;
            instance.ArrowClickedEvent -= HandleToggleCollapsedEvent;
        }

        #endregion

        #region Sort Functions

        /// <summary>
        /// Comparer for every session sort, chosen by the current sessionSortType. ByDate puts the
        /// newest first by comparing q to p: with p on day 1 and q on day 5 the result is positive,
        /// so p sorts after q. Name and ID use ascending string comparison. Any other type returns
        /// 0 for all pairs.
        /// </summary>
        private int SortByDate(SessionItem p, SessionItem q)
        {
            switch (sessionSortType)
            {
                case RecentSessionSortType.ByDate:
                    return q.DateLastConnected.CompareTo(p.DateLastConnected);
                case RecentSessionSortType.ByName:
                    return p.Name.CompareTo(q.Name);
                case RecentSessionSortType.ByID:
                    return p.SessionID.CompareTo(q.SessionID);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same scheme for projects: ByDateCreated is newest first on Project.Created, while Name
        /// and PublicID are ascending. Any other type treats all pairs as equal.
        /// </summary>
        private int SortProjectsByDate(ProjectItem p, ProjectItem q)
        {
            switch (projectSortType)
            {
                case RecentProjectSortType.ByDateCreated:
                    return q.Project.Created.CompareTo(p.Project.Created);
                case RecentProjectSortType.ByName:
                    return p.Project.Name.CompareTo(q.Project.Name);
                case RecentProjectSortType.ByID:
                    return p.Project.PublicID.CompareTo(q.Project.PublicID);
                default:
                    return 0;
            }
        }

        #endregion

        #region Public Functions
        /// <summary>
        /// Every repaint in this class goes through the owning panel, which invalidates as a whole
        /// rather than just this section.
        /// </summary>
        public void Invalidate()
        {
            parentPanel.Invalidate();
        }

        /// <summary>
        /// Draws the list of sessions and projects
        /// </summary>
        /// <param name="pOffset">Pixel offset</param>
        public void Draw(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            // Stacks sessions and then projects from pOffset downward. Each helper returns the
            // height it used, and that height becomes SessionItemsHeight or ProjectItemsHeight.
            // Exceptions are swallowed, so a failing paint leaves any height not yet assigned at
            // its previous value.
            try
            {
                if (headerHeightSmall == -1)
                {
                    //cache these only once when drawing
                    headerHeightSmall = DrawingUtil.GetHeaderHeightSmall(parentPanel.Font);
                    headerHeight = DrawingUtil.GetHeaderHeight(parentPanel.Font, FormsUtil.ImageScalingSize.Height);
                }

                // Traced: offset 0 with a sessions half 150 pixels tall starts the projects header
                // at y = 150.
                int sectionHeight = pOffset;

                SessionItemsHeight =  DrawSessionsItems(pGraphics, sectionHeight, pDrawRect);
                sectionHeight += SessionItemsHeight;

                ProjectItemsHeight = DrawProjects(pGraphics, sectionHeight, pDrawRect);
                sectionHeight += ProjectItemsHeight;
            }
            catch
            {
                //just in case.  Drawing code shouldn't crash the app
            }
        }

        /// <summary>
        /// Returns the header height plus the three groups, or the header height plus ITEM_HEIGHT
        /// when there are no sessions. The header rectangle is recorded before drawing so that
        /// mouse handling can hit-test it.
        /// </summary>
        private int DrawSessionsItems(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int itemHeight = pOffset;

            //header
            this.sessionItemsHeaderRect = new Rectangle(0, pOffset, pDrawRect.Width, headerHeightSmall);

            // With no sessions and the studio manager instance loaded, the list is forced open, so
            // an earlier collapse does not carry over to an empty list.
            if (!HasSessionItems && Revu.Application.StudioManagerInstance.IsLoaded)
            {
                SessionPreviewVisible = true;
            }

            // draw header
            itemHeight += DrawSessionsHeader(pGraphics, itemHeight, pDrawRect);
            // draw open session items
            if (HasSessionItems)
            {
                // Three groups by SessionType: created, joined and archived. A session of any
                // other type appears in none of them. Each call returns 0 for a collapsed or empty
                // group.
                itemHeight += DrawSessions(pGraphics, itemHeight, pDrawRect, Mirilix.Windows.Properties.Resources.StrMySessions, sessionItemList.Where(x => x.SessionType == SessionType.Created).ToList());
                itemHeight += DrawSessions(pGraphics, itemHeight, pDrawRect, Mirilix.Windows.Properties.Resources.StrAttendedSessions, sessionItemList.Where(x => x.SessionType == SessionType.Joined).ToList());
                itemHeight += DrawSessions(pGraphics, itemHeight, pDrawRect, Mirilix.Windows.Properties.Resources.StrInactive, sessionItemList.Where(x => x.SessionType == SessionType.Archived).ToList());
            }
            else
            {
                itemHeight += ITEM_HEIGHT;
            }

            return itemHeight - pOffset;
        }


        /// <summary>
        /// Draws the 'Open Session' header
        /// </summary>
        private int DrawSessionsHeader(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            // Paints only when the header strip meets the visible rectangle, but always reports
            // headerHeightSmall, so the layout below stays the same while the header is scrolled
            // out of view.
            int itemHeight = pOffset;

            // draw header
            if (pDrawRect.IntersectsWith(sessionItemsHeaderRect))
            {
                Rectangle buttonArrowRect = DrawingUtil.DrawCollapseButton(pGraphics, sessionItemsHeaderRect, !SessionPreviewVisible, DrawingUtil.DrawingJustificationEnu.Right);

                //draw header text
                Rectangle textRect = Rectangle.Empty;
                // Text starts one spacer past the collapse arrow and stops 24 scaled pixels short
                // of the right edge, where the sort button sits.
                textRect.X = buttonArrowRect.X + buttonArrowRect.Width + DrawingUtil.BUTTON_SPACER;
                textRect.Y = sessionItemsHeaderRect.Y;
                textRect.Width = sessionItemsHeaderRect.Width - textRect.X - FormsUtil.ScaleUIHiRes(24);
                textRect.Height = sessionItemsHeaderRect.Height;

                if (pDrawRect.IntersectsWith(textRect))
                {
                    DrawingUtil.DrawText(pGraphics, parentPanel.FontBold, Mirilix.Windows.Properties.Resources.StrSessions, textRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }

                // Button i sits BUTTON_H_OFFSET further left per index, starting 24 scaled pixels
                // from the right, and is centred vertically. A 24-pixel header and a 16-pixel
                // button put the button's top 4 pixels below pOffset.
                if (HasSessionItems)
                {
                    for (int i = 0; i < sessionItemButtons.Count; i++)
                    {
                        int xPos = pDrawRect.Width - (ItemButton.BUTTON_H_OFFSET * i) - FormsUtil.ScaleUIHiRes(24);
                        int yPos = pOffset + (headerHeightSmall - sessionItemButtons[i].Height) / 2;
                        sessionItemButtons[i].Draw(pGraphics, new Point(xPos, yPos));
                    }
                }
            }
            itemHeight += StudioRecentSection.headerHeightSmall;

            return itemHeight - pOffset;
        }

        /// <summary>
        /// Draws one titled group: a label row, the items (each reporting its own height), then a
        /// trailing gap of headerHeightSmall. When the list is collapsed or the group is empty, it
        /// returns 0 and calls NoDraw on every item in the group.
        /// </summary>
        private int DrawSessions(Graphics pGraphics, int pOffset, Rectangle pDrawRect, string pDisplayName, List<SessionItem> pSessionItems)
        {
            int itemHeight = pOffset;
            // draw open session items
            if (SessionPreviewVisible && pSessionItems.Any())
            {
                Rectangle sectionNameHeaderRect = Rectangle.Empty;

                //spacer is image height and gap between title
                sectionNameHeaderRect.X = DrawingUtil.BUTTON_SPACER;
                sectionNameHeaderRect.Y = itemHeight;
                sectionNameHeaderRect.Width = sessionItemsHeaderRect.Width - sectionNameHeaderRect.X - FormsUtil.ScaleUIHiRes(24);
                // The group label row uses the same height as the sessions header.
                sectionNameHeaderRect.Height = sessionItemsHeaderRect.Height;

                if (pDrawRect.IntersectsWith(sectionNameHeaderRect))
                {
                    DrawingUtil.DrawText(pGraphics, parentPanel.Font, pDisplayName, sectionNameHeaderRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }

                itemHeight += StudioRecentSection.headerHeightSmall;

                for (int i = 0; i < pSessionItems.Count(); i++)
                {
                    // Each item receives headerHeight as its row height and returns the height it
                    // actually used; three items at 30 pixels add 90.
                    itemHeight += pSessionItems[i].Draw(pGraphics, parentPanel.Font, parentPanel.FontBold, itemHeight, StudioRecentSection.headerHeight, pDrawRect);
                }

                itemHeight += StudioRecentSection.headerHeightSmall;

            }
            else
            {
                // Items not painted in this pass are told so through NoDraw.
                for (int i = 0; i < pSessionItems.Count(); i++)
                {
                    pSessionItems[i].NoDraw();
                }
            }
            return itemHeight - pOffset;
        }

        /// <summary>
        /// The header always takes its height. The created and joined sub-panels are added only
        /// while the list is expanded and only when that project type has at least one project.
        /// </summary>
        private int DrawProjects(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int itemHeight = pOffset;

            itemHeight += DrawProjectsPanelHeader(pGraphics, itemHeight, pDrawRect);

            if (ProjectPreviewVisible)
            {
                if (HasCreatedProjectItems)
                {
                    itemHeight += DrawCreatedSessionProjectPanel(pGraphics, itemHeight, pDrawRect);
                }

                if (HasJoinedProjectItems)
                {
                    itemHeight += DrawJoinedSessionProjectPanel(pGraphics, itemHeight, pDrawRect);
                }
            }
            return itemHeight - pOffset;
        }

        private int DrawProjectsPanelHeader(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            // Same rule as the sessions half: an empty project list is forced open once the studio
            // manager instance is loaded.
            if (!HasProjectItems && Revu.Application.StudioManagerInstance.IsLoaded)
            {
                ProjectPreviewVisible = true;
            }

            int itemHeight = pOffset;

            // Recorded on every Draw in content coordinates; mouse handling, the project sort
            // menu's position and tooltips all read it.
            this.projectItemsHeaderRect = new Rectangle(0, itemHeight, pDrawRect.Width, headerHeightSmall);

            if (pDrawRect.IntersectsWith(this.projectItemsHeaderRect))
            {
                // Paints only while visible, but the header height is added below either way.
                Rectangle buttonArrowRect = DrawingUtil.DrawCollapseButton(pGraphics, this.projectItemsHeaderRect, !ProjectPreviewVisible, DrawingUtil.DrawingJustificationEnu.Right);

                //draw header text
                Rectangle textRect = Rectangle.Empty;
                textRect.X = buttonArrowRect.X + buttonArrowRect.Width + DrawingUtil.BUTTON_SPACER;
                textRect.Y = this.projectItemsHeaderRect.Y;
                textRect.Width = this.projectItemsHeaderRect.Width - textRect.X - FormsUtil.ScaleUIHiRes(24);
                textRect.Height = this.projectItemsHeaderRect.Height;

                if (pDrawRect.IntersectsWith(textRect))
                {
                    DrawingUtil.DrawText(pGraphics, parentPanel.FontBold, Mirilix.Windows.Properties.Resources.StrProjects, textRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }

                //divider above the projects header
                pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, this.projectItemsHeaderRect.X, this.projectItemsHeaderRect.Y, this.projectItemsHeaderRect.Width, 2);

                // Project sort buttons use the same right-to-left placement and vertical centring
                // as the session buttons.
                if (HasProjectItems)
                {
                    for (int i = 0; i < projectItemButtons.Count; i++)
                    {
                        int xPos = pDrawRect.Width - (ItemButton.BUTTON_H_OFFSET * i) - FormsUtil.ScaleUIHiRes(24);

                        int yPos = pOffset + (headerHeightSmall - projectItemButtons[i].Height) / 2;
                        projectItemButtons[i].Draw(pGraphics, new Point(xPos, yPos));
                    }
                }
            }

            itemHeight += StudioRecentSection.headerHeightSmall;

            return itemHeight - pOffset;
        }

        /// <summary>
        /// My-projects sub-panel: a label row, the created projects with their session rows, then a
        /// trailing gap of headerHeightSmall.
        /// </summary>
        private int DrawCreatedSessionProjectPanel(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int itemHeight = pOffset;

            Rectangle sectionNameHeaderRect = Rectangle.Empty;

            sectionNameHeaderRect.X = DrawingUtil.BUTTON_SPACER;
            sectionNameHeaderRect.Y = itemHeight;
            sectionNameHeaderRect.Width = this.projectItemsHeaderRect.Width - sectionNameHeaderRect.X - FormsUtil.ScaleUIHiRes(24);
            sectionNameHeaderRect.Height = this.projectItemsHeaderRect.Height;

            if (pDrawRect.IntersectsWith(sectionNameHeaderRect))
            {
                DrawingUtil.DrawText(pGraphics, parentPanel.Font, Mirilix.Windows.Properties.Resources.StrMyProjects, sectionNameHeaderRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
            }
            itemHeight += StudioRecentSection.headerHeightSmall;

            itemHeight += DrawProjectSessions(pGraphics, itemHeight, pDrawRect);

            itemHeight += StudioRecentSection.headerHeightSmall;
            return itemHeight - pOffset;
        }

        /// <summary>
        /// Walks a snapshot of ProjectsList and draws only Created projects, each followed by its
        /// session rows unless it is collapsed. HasSessions is refreshed here from the project's
        /// list, and ForgetSession later relies on it.
        /// </summary>
        private int DrawProjectSessions(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int itemHeight = pOffset;
            // ToList takes a fixed copy, so the loop runs over the list as it stood when the paint
            // began.
            List<ProjectItem> pProjectItems = ProjectsList.ToList();

            for (int i = 0; i < pProjectItems.Count; i++)
            {
                if (pProjectItems[i].Project.Type == ProjectType.Created)
                {
                    // The lookup throws for a project without a dictionary entry; Draw's catch
                    // swallows that and stops the paint.
                    List<SessionItem> projectSessionItems = ProjectSessionsDictionary[pProjectItems[i].Project.PublicID].ToList();
                    pProjectItems[i].HasSessions = projectSessionItems.Count > 0;

                    itemHeight += pProjectItems[i].Draw(pGraphics, parentPanel.Font, parentPanel.FontBold, itemHeight, StudioRecentSection.headerHeight, pDrawRect);
                    if (!pProjectItems[i].Collapsed)
                    {
                        for (int j = 0; j < projectSessionItems.Count; j++)
                        {
                            itemHeight += projectSessionItems[j].Draw(pGraphics, parentPanel.Font, parentPanel.FontBold, itemHeight, StudioRecentSection.headerHeight, pDrawRect);
                        }
                    }
                }
            }

            return itemHeight - pOffset;
        }

        /// <summary>
        /// Same layout as the created panel, for joined projects. Its label is drawn whenever the
        /// width, reduced by an unscaled 24, stays positive, without the visible-rectangle test the
        /// other labels use.
        /// </summary>
        private int DrawJoinedSessionProjectPanel(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int itemHeight = pOffset;

            int iconWidth = DrawingUtil.BUTTON_SPACER;
            int y = itemHeight;
            int width = this.projectItemsHeaderRect.Width - iconWidth - 24;
            int height = this.projectItemsHeaderRect.Height;
            if (width > 0)
            {
                Rectangle directionName = new Rectangle(iconWidth, y, width, height);
                DrawingUtil.DrawText(pGraphics, parentPanel.Font, Mirilix.Windows.Properties.Resources.StrAttendedProjects, directionName, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
            }
            itemHeight += StudioRecentSection.headerHeightSmall;

            itemHeight += DrawProjectJoinedSessions(pGraphics, itemHeight, pDrawRect);
            itemHeight += StudioRecentSection.headerHeightSmall;

            return itemHeight - pOffset;
        }


        /// <summary>
        /// Mirror of DrawProjectSessions, filtered to Joined projects, with the same HasSessions
        /// refresh and collapse rule.
        /// </summary>
        private int DrawProjectJoinedSessions(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            int itemHeight = pOffset;
            List<ProjectItem> pProjectItems = ProjectsList.ToList();

            for (int i = 0; i < pProjectItems.Count; i++)
            {
                if (pProjectItems[i].Project.Type == ProjectType.Joined)
                {
                    List<SessionItem> projectSessionItems = ProjectSessionsDictionary[pProjectItems[i].Project.PublicID].ToList();
                    pProjectItems[i].HasSessions = projectSessionItems.Count > 0;

                    itemHeight += pProjectItems[i].Draw(pGraphics, parentPanel.Font, parentPanel.FontBold, itemHeight, StudioRecentSection.headerHeight, pDrawRect);
                    if (!pProjectItems[i].Collapsed)
                    {
                        for (int j = 0; j < projectSessionItems.Count; j++)
                        {
                            itemHeight += projectSessionItems[j].Draw(pGraphics, parentPanel.Font, parentPanel.FontBold, itemHeight, StudioRecentSection.headerHeight, pDrawRect);
                        }
                    }
                }
            }

            return itemHeight - pOffset;
        }
        #endregion Public Functions

        #region Mouse Over Events

        // called when the sort menu is closed
        private void OnSortMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Both menu fields are cleared whichever menu closed. The close time starts the 250 ms
            // window in which the show methods ignore clicks.
            contextMenuTimer = System.DateTime.Now;
            sortMenu = null;
            projectSortMenu = null;
            // The closed menu is disposed once the click that closed it has been handled.
            var closedMenu = (ToolStripDropDown)sender;
            closedMenu.BeginInvoke(new Action(closedMenu.Dispose));
            // Refresh repaints the panel at once instead of queuing a paint.
            parentPanel.Refresh();
        }

        /// <summary>
        /// Show the sort menu
        /// </summary>
        internal void ShowSortMenu(object sender, MouseEventArgs e, int pOffset)
        {
            try
            {
                // A click while the menu is open hides it. A click within 250 ms after a menu
                // closed is ignored, so the click that dismissed a menu does not reopen it at
                // once.
                if (projectSortMenu != null || (DateTime.Now - contextMenuTimer).TotalMilliseconds < 250)
                {
                    if (projectSortMenu != null)
                    {
                        projectSortMenu.Hide();
                    }
                    return;
                }

                List<ToolStripMenuItem> sortChildren = new List<ToolStripMenuItem>();
                sortChildren.Add(new ToolStripMenuItem(Mirilix.Windows.Properties.Resources.StrByDate, Mirilix.Windows.Properties.Resources.sort_date, HandleProjectDateOnClickEvent));
                sortChildren.Add(new ToolStripMenuItem(Mirilix.Windows.Properties.Resources.StrByName, Mirilix.Windows.Properties.Resources.sort_alpha, HandleProjectNameOnClickEvent));
                sortChildren.Add(new ToolStripMenuItem(Mirilix.Windows.Properties.Resources.StrByID, Mirilix.Windows.Properties.Resources.sort_history, HandleProjectIDOnClickEvent));

                // Checks the entry for the current project sort type; an unknown type leaves every
                // entry unchecked.
                switch (projectSortType)
                {
                    case RecentProjectSortType.ByDateCreated:
                        sortChildren[0].Checked = true;
                        break;
                    case RecentProjectSortType.ByName:
                        sortChildren[1].Checked = true;
                        break;
                    case RecentProjectSortType.ByID:
                        sortChildren[2].Checked = true;
                        break;
                }
                projectSortMenu = FormsUtil.BuildContextMenu();
                projectSortMenu.Items.AddRange(sortChildren.ToArray());
                ColorUtil.UpdateContextMenu(projectSortMenu);

                Control control = sender as Control;
                // The x position sits 20 pixels inside the right edge, also left of the scroll bar
                // width when the sender is a StudioPanel. The header's bottom minus pOffset
                // converts content coordinates back to control coordinates, so the menu opens just
                // under the scrolled header. A sender that is not a Control leads to an exception
                // that the catch reports.
                int scrollWidth = (control is StudioPanel) ? (control as StudioPanel).ScrollWidth : 0;
                // The Closed handler clears both menu fields, starts the 250 ms window and
                // disposes this menu.
                projectSortMenu.Closed += new ToolStripDropDownClosedEventHandler(OnSortMenuClosed);

                projectSortMenu.Show(control, new Point(control.Width - 20 - scrollWidth, (projectItemsHeaderRect.Bottom) - pOffset));
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }

        }

        /// <summary>
        /// Show the sort menu
        /// </summary>
        internal void ShowSessionsSortMenu(object sender, MouseEventArgs e, int pOffset)
        {
            // Counterpart of ShowSortMenu for sessions, with the same 250 ms rule, entry checking
            // and placement, but under the sessions header.
            try
            {
                if (sortMenu != null || (DateTime.Now - contextMenuTimer).TotalMilliseconds < 250)
                {
                    if (sortMenu != null)
                    {
                        sortMenu.Hide();
                    }
                    return;
                }

                List<ToolStripMenuItem> sortChildren = new List<ToolStripMenuItem>();
                sortChildren.Add(new ToolStripMenuItem(Mirilix.Windows.Properties.Resources.StrByDate, Mirilix.Windows.Properties.Resources.sort_date, HandleDateOnClickEvent));
                sortChildren.Add(new ToolStripMenuItem(Mirilix.Windows.Properties.Resources.StrByName, Mirilix.Windows.Properties.Resources.sort_alpha, HandleNameOnClickEvent));
                sortChildren.Add(new ToolStripMenuItem(Mirilix.Windows.Properties.Resources.StrByID, Mirilix.Windows.Properties.Resources.sort_history, HandleSessionIDOnClickEvent));

                switch (sessionSortType)
                {
                    case RecentSessionSortType.ByDate:
                        sortChildren[0].Checked = true;
                        break;
                    case RecentSessionSortType.ByName:
                        sortChildren[1].Checked = true;
                        break;
                    case RecentSessionSortType.ByID:
                        sortChildren[2].Checked = true;
                        break;
                }
                sortMenu = FormsUtil.BuildContextMenu();
                sortMenu.Items.AddRange(sortChildren.ToArray());
                ColorUtil.UpdateContextMenu(sortMenu);

                Control control = sender as Control;
                int scrollWidth = (control is StudioPanel) ? (control as StudioPanel).ScrollWidth : 0;
                sortMenu.Closed += new ToolStripDropDownClosedEventHandler(OnSortMenuClosed);

                sortMenu.Show(control, new Point(control.Width - 20 - scrollWidth, (sessionItemsHeaderRect.Bottom) - pOffset));
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Call function to close the menus the current item may have open
        /// </summary>
        internal void CloseMenus()
        {
            // close sort menu
            if (sortMenu != null)
            {
                sortMenu.Close();
            }

            if (projectSortMenu != null)
            {
                projectSortMenu.Close();
            }

            // close session context menus
            if (SessionPreviewVisible)
            {
                foreach (SessionItem listitem in sessionItemList)
                {
                    listitem.CloseContextMenus();
                }

            }

            // close project context menus
            if (ProjectPreviewVisible)
            {
                foreach (ProjectItem i in ProjectsList)
                {
                    i.CloseContextMenus();

                    var projectSessionItems = ProjectSessionsDictionary[i.Project.PublicID].ToList();
                    foreach (SessionItem currSessionItem in projectSessionItems)
                    {
                        currSessionItem.CloseContextMenus();
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the first hit only, in priority order: session sort button, project sort button,
        /// session header, project header, then the rows. Each hit either returns or ends the
        /// search.
        /// </summary>
        internal void HandleMouseDown(MouseEventArgs pMouseEvent, int pOffset)
        {
            // if managing any buttons then let them respond first
            if (HasSessionItems)
            {
                foreach (ItemButton button in sessionItemButtons)
                {
                    // Click receives the scroll offset and returns true when the button took the
                    // press, which ends all further handling.
                    if (button.Click(parentPanel, pMouseEvent, pOffset))
                    {
                        return;
                    }
                }
            }

            if (HasProjectItems)
            {
                foreach (ItemButton button in projectItemButtons)
                {
                    if (button.Click(parentPanel, pMouseEvent, pOffset))
                    {
                        return;
                    }
                }
            }

            // Mouse Y plus the scroll offset gives content coordinates, which match the header
            // rectangles recorded in Draw.
            Point pt = new Point(pMouseEvent.X, pMouseEvent.Y + pOffset);

            // toggle expansion
            if (sessionItemsHeaderRect.Contains(pt))
            {
                switch (pMouseEvent.Button)
                {
                    case MouseButtons.Left:
                        // check expansion toggle

                        if (HasSessionItems)
                        {
                            // Only a half with items can be collapsed. An empty half stays open,
                            // which is also what Draw forces.
                            SessionPreviewVisible = !SessionPreviewVisible;
                            Invalidate();
                        }
                        break;
                    case MouseButtons.Right:
                        break;
                    default:
                        break;
                }
            }
            else if (projectItemsHeaderRect.Contains(pt))
            {
                switch (pMouseEvent.Button)
                {
                    case MouseButtons.Left:
                        if (HasProjectItems)
                        {
                            // Same toggle rule for the projects half: ignored while there are no
                            // projects.
                            ProjectPreviewVisible = !ProjectPreviewVisible;
                            Invalidate();
                        }
                        break;
                    case MouseButtons.Right:
                        break;
                    default:
                        break;
                }
            }
            else
            {

                // now check all the items for intersection
                int i;
                // Rows get the click only while their half is expanded. The first row whose
                // CheckMouseUp returns true stops the search and triggers a repaint. Session rows
                // under collapsed projects are skipped.
                if (SessionPreviewVisible)
                {
                    for (i = 0; i < sessionItemList.Count; i++)
                    {
                        if (sessionItemList[i].CheckMouseUp(parentPanel, pMouseEvent, pOffset))
                        {
                            Invalidate();
                            return;
                        }
                    }
                }

                if (ProjectPreviewVisible)
                {
                    foreach (ProjectItem projectItem in ProjectsList)
                    {
                        if (projectItem.CheckMouseUp(parentPanel, pMouseEvent, pOffset))
                        {
                            Invalidate();
                            return;
                        }

                        if (!projectItem.Collapsed)
                        {
                            var projectSessionItems = ProjectSessionsDictionary[projectItem.Project.PublicID].ToList();
                            foreach (SessionItem currSessionItem in projectSessionItems)
                            {
                                if (currSessionItem.CheckMouseUp(parentPanel, pMouseEvent, pOffset))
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

        /// <summary>
        /// Called when the section is getting a mouse-over event
        /// </summary>
        internal void HandleMouseMove(IItemPreviewContainer pPreviewContainer, MouseEventArgs pMouseEvent, int dOffset)
        {
            // While the session sort menu is open, hover tracking is skipped entirely.
            if (sortMenu != null)
            {
                return;
            }

            // Collects every hover change so that a single Invalidate at the end covers them all.
            bool bRedraw = false;

            //handle mouse hover over to generate "display mouse over text"
            Point ptMousePosition = new Point(pMouseEvent.X, pMouseEvent.Y + dOffset);

            //hover over one of the open session project headers
            bool bInHeaderRect = sessionItemsHeaderRect.Contains(ptMousePosition);
            // Reports to the container only when the pointer enters or leaves the sessions header,
            // not on every move inside it.
            if (bInHeaderRect != sessionPreviewVisible)
            {
                sessionPreviewVisible = bInHeaderRect;
                bRedraw = true;
                pPreviewContainer.SelectionChanged(this, sessionPreviewVisible);
            }

            // check buttons for mouse over effects
            if (HasSessionItems)
            {
                // Every button is checked with no early exit, so each one can also clear its hover
                // state when the pointer leaves it.
                foreach (ItemButton button in sessionItemButtons)
                {
                    // check if buttons need to redraw for mouse over effects
                    if (button.CheckOverChanged(pPreviewContainer, ptMousePosition))
                    {
                        bRedraw = true;
                    }
                }
            }

            if (HasProjectItems)
            {
                foreach (ItemButton button in projectItemButtons)
                {
                    // check if buttons need to redraw for mouse over effects
                    if (button.CheckOverChanged(pPreviewContainer, ptMousePosition))
                    {
                        bRedraw = true;
                    }
                }
            }

            // now check all the items for intersection
            int i;
            if (SessionPreviewVisible)
            {
                for (i = 0; i < sessionItemList.Count; i++)
                {
                    // Rows receive the raw mouse location and the offset separately, unlike the
                    // header test above, which uses the shifted point.
                    if (sessionItemList[i].CheckMouseOverChanged(pPreviewContainer, pMouseEvent.Location, dOffset))
                    {
                        bRedraw = true;
                    }
                }
            }

            if (ProjectPreviewVisible)
            {
                // Project rows and the session rows of expanded projects follow the same pattern;
                // session rows under collapsed projects are not checked.
                foreach (ProjectItem projectItem in ProjectsList)
                {
                    if (projectItem.CheckMouseOverChanged(pPreviewContainer, pMouseEvent.Location, dOffset))
                    {
                        bRedraw = true;
                    }

                    if (!projectItem.Collapsed)
                    {
                        var projectSessionItems = ProjectSessionsDictionary[projectItem.Project.PublicID].ToList();
                        foreach (SessionItem currSessionItem in projectSessionItems)
                        {
                            if (currSessionItem.CheckMouseOverChanged(pPreviewContainer, pMouseEvent.Location, dOffset))
                            {
                                bRedraw = true;
                            }
                        }
                    }
                }
            }

            // if a change occurred, then redraw
            if (bRedraw)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Offers the drag to visible rows in the same order as clicks, and the first row that
        /// reports handling it ends the search. Nothing is offered while the session sort menu is
        /// open.
        /// </summary>
        internal void HandleDrag(Control parent, MouseEventArgs e, int pOffset)
        {
            if (sortMenu != null)
            {
                return;
            }

            if (SessionPreviewVisible)
            {
                for (int i = 0; i < sessionItemList.Count; i++)
                {
                    // check if the item has handled the event (i.e. if the user is dragging out of app)
                    // ignore drags when the context menu is displayed.
                    if (sessionItemList[i].MouseDrag(parent, e, pOffset))
                        return;
                }
            }
            if (ProjectPreviewVisible)
            {
                foreach (ProjectItem projectItem in ProjectsList)
                {
                    // check if the item has handled the event (i.e. if the user is dragging out of app)
                    // ignore drags when the context menu is displayed.
                    if (projectItem.MouseDrag(parent, e, pOffset))
                        return;

                    if (!projectItem.Collapsed)
                    {
                        var projectSessionItems = ProjectSessionsDictionary[projectItem.Project.PublicID].ToList();
                        foreach (SessionItem currSessionItem in projectSessionItems)
                        {
                            if (currSessionItem.MouseDrag(parent, e, pOffset))
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows any tooltips
        /// </summary>
        internal void ShowToolTips(EventArgs e, IItemPreviewContainer pPreviewContainer, Point ptMouseHoverPos, int dOffset)
        {
            // The OR records whether any button tooltip was shown; that flag is then passed to
            // every row below.
            bool buttonsShowingToolTips = false;

            // buttons come first for priority display
            if (HasSessionItems)
            {
                // ptMaxSize carries the header width and the header top in control coordinates.
                // Both header rectangles are built at the draw width, so the sessions width also
                // serves the project buttons.
                Point ptMaxSize = new Point(sessionItemsHeaderRect.Width, sessionItemsHeaderRect.Top - dOffset);

                foreach (ItemButton button in sessionItemButtons)
                {
                    buttonsShowingToolTips |= button.ShowToolTip(pPreviewContainer, ptMouseHoverPos, ptMaxSize);
                }
            }

            if (HasProjectItems)
            {
                // Uses the project header's top shifted by the offset, so the project button tips
                // are bounded by their own header.
                Point ptMaxSize = new Point(sessionItemsHeaderRect.Width, projectItemsHeaderRect.Top - dOffset);

                foreach (ItemButton button in projectItemButtons)
                {
                    buttonsShowingToolTips |= button.ShowToolTip(pPreviewContainer, ptMouseHoverPos, ptMaxSize);
                }
            }

            // open sessions
            if (SessionPreviewVisible)
            {
                for (int i = 0; i < sessionItemList.Count; i++)
                {
                    sessionItemList[i].ShowToolTip(pPreviewContainer, ptMouseHoverPos, dOffset, buttonsShowingToolTips);
                }
            }

            // project items
            if (ProjectPreviewVisible)
            {
                // Unlike mouse handling, this offers tooltips to the session rows of every listed
                // project, collapsed or not.
                foreach (ProjectItem projectItem in ProjectsList)
                {
                    projectItem.ShowToolTip(pPreviewContainer, ptMouseHoverPos, dOffset, buttonsShowingToolTips);
                }

                // Looks up each listed project's session rows by its PublicID.
                for (int j = 0; j < ProjectsList.Count; j++)
                {
                    var sessionItems = ProjectSessionsDictionary[ProjectsList[j].Project.PublicID].ToList();
                    foreach (SessionItem sessionItem in sessionItems)
                    {
                        sessionItem.ShowToolTip(pPreviewContainer, ptMouseHoverPos, dOffset, buttonsShowingToolTips);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a refresh: fetches and merges both lists, then repaints. Errors are
        /// reported inside the fetch and do not reach the caller.
        /// </summary>
        internal void UpdateProjectsAndSession()
        {
            UpdateSessionsAndProjects();
            Invalidate();
        }

        #endregion
    }
}
