/*
 * Lists locked files under a Studio project folder for a checkout review list, and draws and
 * handles one Studio project row in a recent-items panel. ProjectFileCheckoutReview walks a folder
 * tree from an IProjectContext and turns each locked file into a row that carries itself in its
 * Tag. ProjectItem paints the project name and public ID and toggles a collapse arrow when the
 * project has sessions. Its context menu opens the project, copies its ID, and either deletes it
 * or removes it from the list, depending on the user's privileges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Xml.Serialization;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Windows.Tabs.Studio.Views.Services;

namespace Mirilix.Windows.Tabs.Studio {
    using static Mirilix.Framework.Redline;
    using Mirilix.Framework;
    using Mirilix.Framework.Dialogs;
    using DradeZa;
    using Mirilix.Revu;
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Cache;
    using Mirilix.Studio.Client.Cache.Exceptions;
    using Mirilix.Studio.Data.ResponseObjects;
    using ProjectFile = Mirilix.Studio.Client.SDK.Data.ProjectFile;
    using ProjectFolder = Mirilix.Studio.Client.SDK.Data.ProjectFolder;
    using Mirilix.Studio.Services;
    using Mirilix.Utilities;
    using Mirilix.Utilities.Collaboration;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.FileManager;
    using Mirilix.Windows.Tabs.Studio.Dialogs;
    using Mirilix.Windows.Tabs.Studio.Models;

    /// <summary>
    /// One locked project file with its lock owner and session, built only through CreateList so
    /// the setters stay private.
    /// </summary>
    public class ProjectFileCheckoutReview
    {
        public int ProjectFileID { get; private set; }

        public string ProjectFilePath { get; private set; }

        public ProjectFileState ProjectFileState { get; private set; }

        public string UserName { get; private set; }

        public string UserEmail { get; private set; }

        public string SessionName { get; private set; }

        public string SessionID { get; private set; }

        /// <summary>
        /// Columns are path, lock owner email, session name and session ID in that order. Tag
        /// points back to this object so a selected row can be mapped back to its file.
        /// </summary>
        public ListViewItem ToListViewItem()
        {
            var item = new ListViewItem(new[]
            {
                this.ProjectFilePath,
                this.UserEmail,
                this.SessionName,
                this.SessionID
            });

            item.Tag = this;

            return item;
        }


        /// <summary>
        /// Copies ID, path, lock owner email and session name and ID from the SDK file; the
        /// remaining properties keep their defaults.
        /// </summary>
        private static ProjectFileCheckoutReview _createFromProjectFile(ProjectFile pProjectFile)
        {
            return new ProjectFileCheckoutReview()
            {
                ProjectFileID = pProjectFile.ID,
                ProjectFilePath = pProjectFile.Path,
                UserEmail = pProjectFile.LockOwnerEmail,
                SessionName = pProjectFile.SessionName,
                SessionID = pProjectFile.SessionID
            };
        }


        /// <summary>
        /// Loads the whole item tree under pProjectFolderID from the context, collects locked files
        /// from every subfolder depth-first, then adds this folder's own locked files. For a folder
        /// holding subfolder A with locked file x, and its own locked file y, the result is [x, y].
        /// A folder with no locked files gives an empty list, not null.
        /// </summary>
        public static List<ProjectFileCheckoutReview> CreateList(IProjectContext pProjectContext, int pProjectFolderID)
        {
            var folderContents = pProjectContext.GetAllProjectItems(pProjectFolderID);

            List<ProjectFileCheckoutReview> checkouts = new List<ProjectFileCheckoutReview>();

            foreach (var folder in folderContents.ProjectFolders)
            {
                var nestedCheckouts = _getCheckoutsRecursive(folder);
                
                checkouts.AddRange(nestedCheckouts);
            }

            foreach (var file in folderContents.ProjectFiles.Where(f=>f.IsLocked))
            {
                checkouts.Add(_createFromProjectFile(file));
            }

            return checkouts;
        }


        /// <summary>
        /// Uses the same order as CreateList: nested folders first, then this folder's locked
        /// files. Recursion depth follows the folder depth.
        /// </summary>
        private static List<ProjectFileCheckoutReview> _getCheckoutsRecursive(ProjectFolder folder)
        {
            List<ProjectFileCheckoutReview> checkouts = new List<ProjectFileCheckoutReview>();

            foreach (var nestedFolder in folder.ProjectFolders)
            {
                var nestedCheckouts = _getCheckoutsRecursive(nestedFolder);

                checkouts.AddRange(nestedCheckouts);
            }

            foreach (var file in folder.ProjectFiles.Where(f => f.IsLocked))
            {
                checkouts.Add(_createFromProjectFile(file));
            }

            return checkouts;
        }

    }

    /// <summary>
    /// A recent-items row for one Studio project; the owning panel listens to its events to react
    /// to clicks, arrow toggles and disposal.
    /// </summary>
    public class ProjectItem : RecentItem, IDisposable
    {
        #region events

        public event Action ArrowClickedEvent;

        public event Action<IProject> ProjectItemClickedEvent;

        public event Action<ProjectItem> DisposeEvent;

        #endregion

        private readonly StudioPanel mStudioPanel;
        /// <summary>
        /// Guards Dispose so DisposeEvent fires at most once.
        /// </summary>
        private bool mDisposed;


        /// <summary>
        /// Flipped by a click on the arrow and passed to DrawCollapseButton so the arrow shows its
        /// state.
        /// </summary>
        public bool Collapsed { get; set; }

        /// <summary>
        /// Only when true is the arrow drawn and hit-tested.
        /// </summary>
        public bool HasSessions { get; set; }

        public IProject Project { get; private set; }


        /// <summary>
        /// Set only by Draw when HasSessions is true, so CheckMouseUp hit-tests whatever rectangle
        /// the last paint produced.
        /// </summary>
        public Rectangle Arrow { get; private set; }

        /// <summary>
        /// Combines name and public ID, e.g. "Plans - 123-456-789"; Path and FullPath return the
        /// same text.
        /// </summary>
        public override string Name { get { return string.Format("{0} - {1}", Project.Name, Project.PublicID); } }

        public override string Path { get { return this.Name; } }

        public override string FullPath { get { return this.Name; } }

        /// <summary>
        /// The &amp;&amp; short-circuits, so ActiveProject is read only while the client reports
        /// being in a project.
        /// </summary>
        public bool IsActive
        {
            get { return StudioManager.Client.InProject && StudioManager.Client.ActiveProject.PublicID == Project.PublicID; }
        }

        /// <summary>
        /// Passes null to the base because the row stands for a project rather than a file.
        /// </summary>
        public ProjectItem(StudioPanel pStudioPanel, IProject pProject)
            : base(null)
        {
            mStudioPanel = pStudioPanel;
            Project = pProject;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Listeners hear DisposeEvent only on an explicit Dispose. The finalizer path just marks
        /// the item disposed, because other objects may already be gone at that point.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    if (DisposeEvent != null)
                    {
                        DisposeEvent(this);
                    }
                }
                mDisposed = true;
            }
        }

        ~ProjectItem()
        {
            Dispose(false);
        }

        #region protected methods

        /// <summary>
        /// A selecting click reports the project to listeners instead of opening anything itself.
        /// </summary>
        protected override void OnMouseSelect(object sender, MouseEventArgs e)
        {
            RaiseProjectItemClickedEvent();
        }

        public override bool CheckMouseOverChanged(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset)
        {
            return base.CheckMouseOverChanged(pPanel, pMousePosition, pScrollOffset);
        }

        /// <summary>
        /// The hit area is the arrow grown by 5 px on every side, so a 10x10 arrow at (4,4) accepts
        /// clicks from (-1,-1) to (19,19). Returning false after a toggle keeps the base class from
        /// also treating the click as a normal mouse-up.
        /// </summary>
        public override bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset)
        {
            if (HasSessions)
            {
                Rectangle rect = Arrow;
                rect.Inflate(5, 5);
                if (rect.Contains(e.Location))
                {
                    Collapsed = !Collapsed;
                    RaiseArrowClickedEvent();

                    return false;
                }
            }

            return  base.CheckMouseUp(sender, e, pScrollOffset);
        }

        public override bool MouseDrag(Control pControl, MouseEventArgs e, int pScrollOffset)
        {
            return base.MouseDrag(pControl, e, pScrollOffset);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Bounds span the full panel width at pOffset and are refreshed on every call, even
        /// off-screen. Painting happens only if the row meets pDrawRect. The row height is always
        /// returned so the caller can advance to the next row.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            this.m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);

            if (pDrawRect.IntersectsWith(this.m_rBounds))
            {
                Color textColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

                // Hover, or an open context menu, wins over plain selection for the highlight.
                if (m_bMouseOver || ContextMenuVisible)
                {
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelectionHighlight, this.m_rBounds);
                    textColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
                }
                else if (m_bSelected)
                {
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, this.m_rBounds);
                    textColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
                }

                // Narrow panels give the name back up to 20 scaled px. At 100% scaling a 240 px
                // panel yields 10, and a 200 px panel yields 50, capped to 20.
                int prWidth = 0;

                if (pDrawRect.Width < FormsUtil.ScaleUIHiRes(250))
                {
                    prWidth = FormsUtil.ScaleUIHiRes(250) - pDrawRect.Width;
                }

                if (prWidth > FormsUtil.ScaleUIHiRes(20))
                {
                    prWidth = FormsUtil.ScaleUIHiRes(20);
                }

                // The public ID column is 90 scaled px wide, and only when the panel is wider than
                // 180 scaled px. Otherwise the name takes that space.
                var periodWidth = 0;
                if (pDrawRect.Width > FormsUtil.ScaleUIHiRes(180))
                {
                    periodWidth = FormsUtil.ScaleUIHiRes(90);
                }


                Image img = StudioIcons.Project;

                Size size = FormsUtil.ImageScalingSize;

                // The name starts after the indent, the icon and a 4 px gap. Its width subtracts
                // those, a 24 px right margin and the ID column, then adds prWidth back.
                Rectangle textRect = new Rectangle(
                    RecentItem.FILE_INDENT + size.Width + FormsUtil.ScaleUIHiRes(4),
                    pOffset,
                    pDrawRect.Width - RecentItem.FILE_INDENT - FormsUtil.ScaleUIHiRes(4) - size.Width + prWidth - FormsUtil.ScaleUIHiRes(24) - periodWidth,
                    pRowHeight
                    );

                // Centers the icon vertically within the row.
                Rectangle imgRect = new Rectangle(new Point(RecentItem.FILE_INDENT, pOffset + (pRowHeight - size.Height) / 2), size);

                if (HasSessions)
                {
                    Arrow = DrawingUtil.DrawCollapseButton(pGraphics, this.m_rBounds, Collapsed, DrawingUtil.DrawingJustificationEnu.Left);
                }

                Font font = pFont;
                // The active project's row is drawn in bold. That font is created on each paint
                // and released below.
                if (IsActive)
                {
                    font = new Font(font, FontStyle.Bold);
                }

                pGraphics.DrawImage(img, imgRect);

                TextRenderer.DrawText(
                    pGraphics,
                    Project.Name,
                    font,
                    textRect,
                    textColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);



                // The ID is placed right-aligned just left of the same 24 px margin. With
                // periodWidth at 0 this rectangle has zero width.
                textRect = new Rectangle(
                    pDrawRect.Width - periodWidth + prWidth - FormsUtil.ScaleUIHiRes(24),
                    pOffset,
                    periodWidth,
                    pRowHeight
                    );

                TextRenderer.DrawText(
                    pGraphics,
                    Project.PublicID,
                    font,
                    textRect,
                    textColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);

                // Only the bold copy made above is disposed; pFont belongs to the caller.
                if (font != pFont)
                {
                    font.Dispose();
                }
                 
                // buttons
                if (m_oButtons != null)
                {
                    // Buttons are laid out from the right edge, each BUTTON_H_OFFSET further left.
                    // They show only while hovered or while a menu is open. Otherwise the first
                    // button is unchecked so it does not stay pressed.
                    if (m_bMouseOver || m_oContextMenu != null)
                    {
                        for (int i = 0; i < m_oButtons.Count; i++)
                        {
                            m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET, pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
                        }
                    }
                    else if (m_oButtons.Count > 0)
                    {
                        m_oButtons[0].Checked = false;
                    }
                }
            }

            return pRowHeight;
        }

        #endregion


        #region context menu handlers

        /// <summary>
        /// Joins by public ID; the client's handling of the join decides what the panel shows next.
        /// </summary>
        private void openProject(object sender, EventArgs args)
        {
            StudioManager.Client.JoinProject(Project.PublicID);
        }


        /// <summary>
        /// Uses a show-again dialog keyed "StudioRemoveFromList", so a user who chose not to see it
        /// again gets the stored answer. Anything but OK leaves the list unchanged.
        /// </summary>
        private void removeProjectFromList(object sender, EventArgs args)
        {
            var result = Core.DialogShowAgainManager.ShowDialog(
                DialogQuestion.DialogQuestionEnum.OK_Cancel,
                DialogMessage.DialogMessageEnum.Warn,
                string.Format(Resources.StrAreYouSureYouWantToRemoveX, Project.Name),
                "StudioRemoveFromList"
                );

            if (result != DialogResult.OK) { return; }

            // The panel is reached through the Studio dock tab rather than mStudioPanel.
            var studioPanel = Core.DockTabs["Studio"] as DockTabStudio;

            studioPanel.StudioPanel.ForgetProject(this);
        }



        /// <summary>
        /// Signs in first and stops if sign-in did not succeed or the service lacks project
        /// deletion.
        /// </summary>
        private void deleteProject(object sender, EventArgs args)
        {
            this.mStudioPanel.SignInOnline();

            if (!StudioManager.Client.SignedIn) { return; }

            if (!StudioManager.Client.StudioWebService.IsFeatureSupported(Feature.DeleteProject)) { return; }

            // The ID is copied before JoinProject because this item may not stay usable past that
            // call.
            string publicId = this.Project.PublicID;

            // ProjectItem can become disposed during JoinProject(),
            // where system messages containing information about the project being opened are handled
            // causing ActiveProject to be returned as null
            StudioManager.Client.JoinProject(publicId);

            // Deletion goes ahead only if joining actually made this project the active one.
            if (StudioManager.Client.ActiveProject == null || StudioManager.Client.ActiveProject.PublicID != publicId) { return; }

            using (var dialog = new DialogQuestion())
            {
                var aiq = string.Format("\"{0}\" - {1}", this.Project.Name, this.Project.PublicID);

                var instruction = string.Format(Resources.StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone, aiq);

                dialog.SetupQuestion(
                    Resources.StrDelete,
                    instruction,
                    DialogQuestion.DialogQuestionEnum.Yes_No
                    );

                // The dialog is owned by the main application window; only Yes deletes.
                DialogResult result = dialog.ShowDialog(Revu.Application);

                switch (result)
                {
                    case DialogResult.Yes:

                        try
                        {
                            // Leaves the project before deleting it. A StudioException shows its
                            // own message, and any other failure shows a generic delete error.
                            StudioManager.Client.LeaveProject();

                            StudioManager.Client.DeleteProject(publicId);
                        }
                        catch (StudioException exc)
                        {
                            Core.DoErrorMessage(exc.Message);
                        }
                        catch (Exception)
                        {
                            Core.DoErrorMessage(Resources.ErrStrFailedToDeleteProject);
                        }

                        break;

                    default:
                        break;
                }
            }
        }


        private void copyPublicIDText(object sender, EventArgs args)
        {
            Clipboard.SetText(Project.PublicID);
        }

        #endregion

        /// <summary>
        /// Open and Copy Project ID are always listed. The last item depends on the refreshed
        /// privileges.
        /// </summary>
        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            List<ToolStripItem> items = new List<ToolStripItem>();

            items.Add(new ToolStripMenuItem(Resources.StrOpenProject, StudioIcons.Project, new EventHandler(openProject)));

            items.Add(new ToolStripMenuItem(Resources.StrCopyProjectID, null, new EventHandler(copyPublicIDText)));

            // Get the latest privileges
            if (StudioClientUtil.ForgettingEnabled)
            {
                try
                {
                    // Retrieve this user's privileges on this project
                    var projectPrivs = StudioManager.StudioCacheService.GetProjectUserPrivileges(StudioManager.Credentials.Email, this.Project.PublicID);

                    var xmlResponse = Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(projectPrivs);

                    // This list can only have one element, the user's privileges in this project
                    this.Project.Privileges.UpdatePropertiesFrom(xmlResponse.UserPermissions[0]);
                }
                catch (ProjectPrivilegesNotFoundException)
                {
                }
            }

            // Creators and full-control users get Delete. Others get Remove From List only when
            // forgetting is enabled, and otherwise no third item.
            if (this.Project.Type == ProjectType.Created || this.Project.Privileges.FullControl)
            {
                items.Add(new ToolStripSeparator());
                items.Add(new ToolStripMenuItem(Resources.StrDelete, null, new EventHandler(deleteProject)));
            }
            else if (StudioClientUtil.ForgettingEnabled)
            {
                items.Add(new ToolStripSeparator());
                items.Add(new ToolStripMenuItem(Resources.StrRemoveFromList, null, new EventHandler(removeProjectFromList)));
            }

            // A fresh menu is built on each right-click. While it is set, Draw keeps the buttons
            // visible.
            m_oContextMenu = FormsUtil.BuildContextMenu();
            m_oContextMenu.Items.AddRange(items.ToArray());

            ColorUtil.UpdateContextMenu(this.m_oContextMenu);

            Control ctl = sender as Control;

            // The handler is removed again in ContextMenu_Closed, so repeated menus do not stack
            // subscriptions.
            m_oContextMenu.Closed += ContextMenu_Closed;

            m_oContextMenu.Show(ctl, new Point(RecentItem.FILE_INDENT - 2, this.m_rBounds.Bottom - pScrollOffset));
        }

        /// <summary>
        /// Records the close time and clears the menu reference so the row stops painting as
        /// menu-open. It then resets the first button's checked and hover state and refreshes the
        /// File Manager tab to repaint.
        /// </summary>
        private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.m_oContextMenu != null)
            {
                m_oContextMenu.Closed -= ContextMenu_Closed;
            }

            this.m_oContextMenuClosed = DateTime.Now;
            this.m_oContextMenu = null;

            if (this.m_oButtons != null && this.m_oButtons.Count > 0)
            {
                m_oButtons[0].Checked = false;
                m_oButtons[0].CheckOverChanged(null, Point.Empty);
            }

            ((Control)Core.DockTabs["File Manager"]).Refresh();

        }


        #region event handlers

        /// <summary>
        /// Fires after Collapsed has already been flipped, so listeners see the new state.
        /// </summary>
        protected void RaiseArrowClickedEvent()
        {
            if (ArrowClickedEvent != null)
            {
                ArrowClickedEvent();
            }
        }


        /// <summary>
        /// Passes the project rather than the row to listeners.
        /// </summary>
        protected void RaiseProjectItemClickedEvent()
        {
            if (ProjectItemClickedEvent != null)
            {
                ProjectItemClickedEvent(Project);
            }
        }
        #endregion

    }
}
