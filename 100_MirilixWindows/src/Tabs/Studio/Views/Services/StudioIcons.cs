/*
 * Supplies the images for the studio views as static properties, most of them cached after the
 * first read. Two caching styles are mixed: a private field filled while it is still null, and a
 * readonly Lazy<Image> whose factory runs on the first Value. Images come from embedded resources,
 * from the ICONINATOR service for file-type and folder icons, or are composed at the UI scaling
 * size by drawing onto a blank canvas. A cached image is the same instance for every caller, so
 * disposing it affects all users. SwitchUser is the only property that allocates a new bitmap on
 * every read, and Rename, DownloadCopy and CheckedOutReview always return null.
 */
using Mirilix.Framework;
using Mirilix.Studio.Client;
using System;
using System.Drawing;
using Mirilix.Windows.Properties;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.PDF;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI;
using System.IO;

namespace Mirilix.Windows.Tabs.Studio.Views.Services
{
    public static class StudioIcons
    {
        #region Session
        public static string SessionImageKey { get { return "SESSION"; } }
        private static Image iconSession;
        /// <summary>
        /// Reads studio_session_create the first time and stores it in iconSession; later reads
        /// skip the resource lookup and return the stored instance. Every field-backed property
        /// below uses this same null-check caching.
        /// </summary>
        public static Image SendToNewSession
        {
            get
            {
                if (iconSession == null) { iconSession = Resources.studio_session_create; }
                return iconSession;
            }
        }
        private static Image iconJoinSession;
        /// <summary>
        /// Reads the same studio_session resource as JoinSession, SendToExistingSession and
        /// CheckedOutToSession, but each of these caches its result independently in its own field
        /// or Lazy.
        /// </summary>
        public static Image Session
        {
            get
            {
                if (iconJoinSession == null) { iconJoinSession = Resources.studio_session; }
                return iconJoinSession;
            }
        }
        /// <summary>
        /// A Lazy&lt;Image&gt; built with only a factory uses the default thread-safe mode: the
        /// delegate runs once even if several threads read Value together, and every later read
        /// returns that first result.
        /// </summary>
        private static readonly Lazy<Image> iconJoinSessionLazy = new Lazy<Image>(delegate { return Resources.studio_session; });
        public static Image JoinSession
        {
            get
            {
                return iconJoinSessionLazy.Value;
            }
        }
        private static readonly Lazy<Image> iconSendToExistingSession = new Lazy<Image>(delegate { return Resources.studio_session; });
        public static Image SendToExistingSession
        {
            get
            {
                return iconSendToExistingSession.Value;
            }
        }
        #endregion

        #region Project
        /// <summary>
        /// Each key is returned as a fixed literal, so the same text comes back on every read.
        /// </summary>
        public static string ProjectFileImageKey { get { return "PROJECT_FILE"; } }
        public static string ProjectImageKey { get { return "PROJECT"; } }
        public static string ProjectFolderImageKey { get { return "PROJECT_FOLDER"; } }

        private static Image iconProject;
        public static Image Project
        {
            get
            {
                if (iconProject == null)
                {
                    iconProject = Resources.studio_projects;
                }
                return iconProject;
            }
        }
        #endregion

        private static Image iconSendTo;
        /// <summary>
        /// Uses the plural studio_sessions resource, unlike Session, which uses studio_session.
        /// </summary>
        public static Image SendTo
        {
            get
            {
                if (iconSendTo == null)
                {
                    iconSendTo = Resources.studio_sessions;
                }
                return iconSendTo;
            }
        }

        private static Image iconPdfFile;
        /// <summary>
        /// Asks ICONINATOR once for the icon of the .pdf extension and caches it; Open and
        /// OpenProjectCopy return this same object.
        /// </summary>
        public static Image PdfFile
        {
            get
            {
                if (iconPdfFile == null)
                {
                    iconPdfFile = WinFactoryBase.ICONINATOR.GetIcon(".pdf", false);
                }
                return iconPdfFile;
            }
        }

        private static Image iconFolder;
        /// <summary>
        /// Fetched once for the closed, non-shared folder variant only; no other folder variant is
        /// cached here.
        /// </summary>
        public static Image Folder
        {
            get
            {
                if (iconFolder == null)
                {
                    iconFolder = WinFactoryBase.ICONINATOR.GetFolderIcon(isOpen: false, isShared: false);
                }
                return iconFolder;
            }
        }

        private static Image iconDefaultPermissions;
        /// <summary>
        /// DefaultPermissions, Group and User are also what FromModel returns for organization
        /// units, so tree items and other uses share these cached instances.
        /// </summary>
        public static Image DefaultPermissions
        {
            get
            {
                if (iconDefaultPermissions == null)
                {
                    iconDefaultPermissions = Resources.studio_default_permissions;
                }
                return iconDefaultPermissions;
            }
        }

        private static Image iconGroup;
        public static Image Group
        {
            get
            {
                if (iconGroup == null)
                {
                    iconGroup = Resources.studio_groups;
                }
                return iconGroup;
            }
        }

        private static Image iconUser;
        public static Image User
        {
            get
            {
                if (iconUser == null)
                {
                    iconUser = Resources.studio_users;
                }
                return iconUser;
            }
        }

        /// <summary>
        /// Always null, so any consumer of Rename has to cope with a missing image.
        /// </summary>
        public static Image Rename
        {
            get { return null; }
        }

        private static Image iconDelete;
        /// <summary>
        /// The delete resource is also used by SyncExcludeIcon and DiscardChanges, each of which
        /// caches it separately through its own Lazy.
        /// </summary>
        public static Image Delete
        {
            get
            {
                if (iconDelete == null)
                {
                    iconDelete = Resources.delete;
                }
                return iconDelete;
            }
        }

        private static Image iconCopy;
        public static Image Copy
        {
            get
            {
                if (iconCopy == null)
                {
                    iconCopy = Resources.copy;
                }
                return iconCopy;
            }
        }

        private static Image iconCut;
        public static Image Cut
        {
            get
            {
                if (iconCut == null)
                {
                    iconCut = Resources.cut;
                }
                return iconCut;
            }
        }

        private static Image iconPaste;
        public static Image Paste
        {
            get
            {
                if (iconPaste == null)
                {
                    iconPaste = Resources.paste;
                }
                return iconPaste;
            }
        }

        private static Image iconUploadFiles;
        public static Image UploadFiles
        {
            get
            {
                if (iconUploadFiles == null)
                {
                    iconUploadFiles = Resources._new;
                }
                return iconUploadFiles;
            }
        }

        private static Image iconNewFolder;
        public static Image NewFolder
        {
            get
            {
                if (iconNewFolder == null)
                {
                    iconNewFolder = Resources.add_folder;
                }
                return iconNewFolder;
            }
        }

        /// <summary>
        /// Both are aliases of PdfFile and return the exact object it caches, so disposing any one
        /// of them disposes what all three hand out.
        /// </summary>
        public static Image Open { get { return PdfFile; } }
        public static Image OpenProjectCopy { get { return PdfFile; } }

        static private Image iconCheckOut;
        public static Image CheckOut
        {
            get
            {
                if (iconCheckOut == null)
                {
                    iconCheckOut = Resources.dms_check_out;
                }
                return iconCheckOut;
            }
        }

        private static Image iconFileLocked;
        /// <summary>
        /// Builds a lock badge on the first read, then caches it. A blank square canvas at the
        /// standard image edge gets a smaller lock drawn into the square chosen by
        /// GetCenteredRectangleF.
        /// </summary>
        public static Image FileLocked
        {
            get
            {
                if (iconFileLocked == null)
                {
                    // On hi-res displays the canvas edge is passed through ScaleUIHiRes. For
                    // example, on a non-hi-res display with an edge of 16, the canvas is 16 by 16.
                    int width = FormsUtil.ImageScalingSizeEdge;
                    if (FormsUtil.IsHiRes)
                    {
                        width = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
                    }
                    // A new Bitmap defaults to 32-bit ARGB with every pixel zero, so the canvas
                    // starts fully transparent and only what is drawn on it shows.
                    iconFileLocked = new Bitmap(width, width);

                    //scale icon smaller
                    int height = FormsUtil.ImageScalingSizeTinyEdge;
                    // height is the side of the lock square. It is taken from the tiny edge size
                    // and goes through the same ScaleUIHiRes call on hi-res displays, so canvas
                    // and lock are scaled together.
                    if (FormsUtil.IsHiRes)
                    {
                        height = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeTinyEdge);
                    }

                    // The builder is extended right by the canvas width and down by its height,
                    // giving it the canvas extent before a rectangle is requested from it.
                    IRectangleBuilder rectangleBuilder = new RectangleBuilder();
                    rectangleBuilder.ExtendRight(iconFileLocked.Width);
                    rectangleBuilder.ExtendBottom(iconFileLocked.Height);

                    // newIconRect is a height-by-height rectangle placed within that extent by
                    // GetCenteredRectangleF; DrawImage then scales the lock to exactly that
                    // rectangle.
                    System.Drawing.RectangleF newIconRect = rectangleBuilder.GetCenteredRectangleF(new System.Drawing.Size(height, height));

                    //frame is a lock
                    using (Graphics g = Graphics.FromImage(iconFileLocked))
                    using (Image lockImage = Resources.lock_gold)
                    {
                        // When both using blocks end, the Graphics and the lock image are
                        // disposed. iconFileLocked itself stays alive as the cached result.
                        g.DrawImage(lockImage, newIconRect);
                    }
                }
                return iconFileLocked;
            }
        }

        static private Image iconCheckedOut;
        public static Image CheckedOut
        {
            get
            {
                if (iconCheckedOut == null)
                {
                    iconCheckedOut = Resources.studio_users_checked_out;
                }
                return iconCheckedOut;
            }
        }

        private static Image iconActive;
        /// <summary>
        /// Draws a lock button onto a blank canvas sized like FileLocked's, using the 12x12 check
        /// image justified right. CheckedOutToMe and CompliantEdit run identical code but keep
        /// their own bitmaps, so they look alike yet are different objects.
        /// </summary>
        public static Image Active
        {
            get
            {
                if (iconActive == null)
                {
                    //draw overlay with icon
                    int width = FormsUtil.ImageScalingSizeEdge;
                    if (FormsUtil.IsHiRes)
                    {
                        width = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
                    }
                    iconActive = new Bitmap(width, width);

                    // GetBounds takes the unit by reference; for a Bitmap it reports pixels, so
                    // bounds spans the whole canvas from 0,0 to width by width.
                    GraphicsUnit scale = GraphicsUnit.Pixel;
                    using (Graphics graphics = Graphics.FromImage(iconActive))
                    {
                        RectangleF bounds = iconActive.GetBounds(ref scale);
                        DrawingUtil.DrawLockButton(graphics, bounds, DrawingUtil.DrawingJustificationEnu.Right, Resources.check_12x12, 0);
                    }
                }
                return iconActive;
            }
        }

        private static Image iconCheckedOutToMe;
        /// <summary>
        /// Same composition as Active, cached in a separate field.
        /// </summary>
        public static Image CheckedOutToMe
        {
            get
            {
                if (iconCheckedOutToMe == null)
                {
                    //draw overlay with icon
                    int width = FormsUtil.ImageScalingSizeEdge;
                    if (FormsUtil.IsHiRes)
                    {
                        width = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
                    }
                    iconCheckedOutToMe = new Bitmap(width, width);

                    GraphicsUnit scale = GraphicsUnit.Pixel;
                    using (Graphics graphics = Graphics.FromImage(iconCheckedOutToMe))
                    {
                        RectangleF bounds = iconCheckedOutToMe.GetBounds(ref scale);
                        DrawingUtil.DrawLockButton(graphics, bounds, DrawingUtil.DrawingJustificationEnu.Right, Resources.check_12x12, 0);
                    }
                }
                return iconCheckedOutToMe;
            }
        }

        private static readonly Lazy<Image> iconSyncOverlayIcon = new Lazy<Image>(delegate { return Resources.sync_12x12; });
        public static Image SyncOverlayIcon
        {
            get
            {
                return iconSyncOverlayIcon.Value;
            }
        }

        private static readonly Lazy<Image> iconSyncIcon = new Lazy<Image>(delegate { return Resources.studio_sync; });
        public static Image SyncIcon
        {
            get { return iconSyncIcon.Value; }
        }

        private static readonly Lazy<Image> iconSyncExcludeIcon = new Lazy<Image>(delegate { return Resources.delete; });
        public static Image SyncExcludeIcon
        {
            get
            {
                return iconSyncExcludeIcon.Value;
            }
        }

        private static readonly Lazy<Image> iconSyncIncludeIcon = new Lazy<Image>(delegate { return Resources.designate_for_offline_use_16x16; });
        public static Image SyncIncludeIcon
        {
            get
            {
                return iconSyncIncludeIcon.Value;
            }
        }

        /// <summary>
        /// A 1 by 1 transparent bitmap built once. Unlike Rename, DownloadCopy and
        /// CheckedOutReview, it gives callers a non-null image with no visible content.
        /// </summary>
        private static readonly Lazy<Image> iconNullIcon = new Lazy<Image>(delegate { return new Bitmap(1, 1); });
        public static Image NullIcon
        {
            get
            {
                return iconNullIcon.Value;
            }
        }

        static private Image iconCheckedOutToSession;
        /// <summary>
        /// Reuses the studio_session resource, the same image Session shows, held in its own cache
        /// field.
        /// </summary>
        public static Image CheckedOutToSession
        {
            get
            {
                if (iconCheckedOutToSession == null)
                {
                    //just use the same session icon for now
                    iconCheckedOutToSession = Resources.studio_session;
                }
                return iconCheckedOutToSession;
            }
        }

        static private Image iconCheckIn;
        public static Image CheckIn
        {
            get
            {
                if (iconCheckIn == null)
                {
                    iconCheckIn = Resources.dms_check_in;
                }
                return iconCheckIn;
            }
        }

        static private Image iconUpdateServerCopy;
        public static Image UpdateServerCopy
        {
            get
            {
                if (iconUpdateServerCopy == null)
                {
                    iconUpdateServerCopy = Resources.dms_update_server_copy;
                }
                return iconUpdateServerCopy;
            }
        }

        static private Image iconUndoCheckOut;
        public static Image UndoCheckOut
        {
            get
            {
                if (iconUndoCheckOut == null)
                {
                    iconUndoCheckOut = Resources.dms_check_out_undo;
                }
                return iconUndoCheckOut;
            }
        }

        /// <summary>
        /// Uses the same dms_check_out_undo resource as UndoCheckOut, cached separately through a
        /// Lazy.
        /// </summary>
        private static readonly Lazy<Image> iconRevokeCheckOut = new Lazy<Image>(delegate { return Resources.dms_check_out_undo; });
        public static Image RevokeCheckOut
        {
            get { return iconRevokeCheckOut.Value; }
        }

        static private Image iconProjectItemProperties;
        public static Image ProjectItemProperties
        {
            get
            {
                if (iconProjectItemProperties == null)
                {
                    iconProjectItemProperties = Resources.properties;
                }
                return iconProjectItemProperties;
            }
        }

        static private Image iconUploadFolder;
        public static Image UploadFolder
        {
            get
            {
                if (iconUploadFolder == null)
                {
                    iconUploadFolder = Resources.@import;
                }
                return iconUploadFolder;
            }
        }

        /// <summary>
        /// Uses the revu icon library to return an icon based on a files extension.
        /// </summary>
        /// <param name="pFullPathToFile"></param>
        /// <returns></returns> 
        public static Image Find(string pFullPathToFile)
        {
            // Path.GetExtension keeps the leading dot, so "plan.pdf" yields ".pdf", the same form
            // PdfFile passes. A name with no extension yields an empty extension, and a null path
            // yields null. Nothing is cached here, so each call goes back to ICONINATOR.
            string extension = Path.GetExtension(pFullPathToFile);
            return WinFactoryBase.ICONINATOR.GetIcon(extension, false);
           
        }

        public static Image FromModel(object pModel)
        {
            // Only OrganizationUnit models get an image: a null or any other object fails the is
            // test and falls through to the null return.
            if (pModel is OrganizationUnit)
            {
                OrganizationUnit unit = pModel as OrganizationUnit;
                // Both default-permission types map to DefaultPermissions, and User and Contact
                // both map to User. A Type not listed leaves the switch and also ends in null.
                switch (unit.Type)
                {
                    case (OrganizationUnitType.Group):
                        return Group;
                    case (OrganizationUnitType.DefaultPermissions):
                    case (OrganizationUnitType.DefaultPermissionsAllUsers):
                        return DefaultPermissions;
                    case (OrganizationUnitType.User):
                    case (OrganizationUnitType.Contact):
                        return User;
                }
            }
            return null;
        }

        private static readonly Lazy<Image> iconRevisionHistory = new Lazy<Image>(delegate { return Resources.revision_history; });
        public static Image RevisionHistory
        {
            get { return iconRevisionHistory.Value; }
        }

        private static readonly Lazy<Image> iconRevisionHistorySmall = new Lazy<Image>(delegate { return Resources.revision_history_12x12; });
        public static Image RevisionHistorySmall
        {
            get { return iconRevisionHistorySmall.Value; }
        }

        private static Image iconProjectButton;
        public static Image ProjectButton
        {
            get
            {
                if (iconProjectButton == null)
                {
                    iconProjectButton = Resources.plus_16x16;
                }
                return iconProjectButton;
            }
        }

        private static Image iconInvite;
        public static Image Invite
        {
            get
            {
                if (iconInvite == null)
                {
                    iconInvite = Resources.email;
                }
                return iconInvite;
            }
        }

        private static Image iconRefresh;
        public static Image Refresh
        {
            get
            {
                if (iconRefresh == null)
                {
                    iconRefresh = Resources.webtab_refresh;
                }
                return iconRefresh;
            }
        }

        /// <summary>
        /// Both always return null, like Rename.
        /// </summary>
        public static Image DownloadCopy { get { return null; } }
        public static Image CheckedOutReview { get { return null; } }

        private static readonly Lazy<Image> iconReplaceFile = new Lazy<Image>(delegate { return Resources.replace_pages; });
        public static Image ReplaceFile { get { return iconReplaceFile.Value; } }

        private static readonly Lazy<Image> iconWorkOffline = new Lazy<Image>(delegate { return Resources.studio_go_online; });
        public static Image WorkOffline
        {
            get { return iconWorkOffline.Value; }
        }

        /// <summary>
        /// Each read returns a newly allocated blank 20 by 20 bitmap owned by that caller.
        /// RevertChanges, by contrast, builds the same kind of bitmap once and caches it.
        /// </summary>
        public static Image SwitchUser
        {
            get
            {
                return new Bitmap(20, 20);
            }
        }

        private static readonly Lazy<Image> iconWorkOnline = new Lazy<Image>(delegate { return Resources.studio_go_offline; });
        public static Image WorkOnline
        {
            get { return iconWorkOnline.Value; }
        }

        private static readonly Lazy<Image> iconSignOut = new Lazy<Image>(delegate { return Resources.studio_leave; });
        public static Image SignOut
        {
            get { return iconSignOut.Value; }
        }

        private static readonly Lazy<Image> iconSaveAs = new Lazy<Image>(delegate { return Resources.save; });
        public static Image SaveAs
        {
            get { return iconSaveAs.Value; }
        }

        private static readonly Lazy<Image> iconDiscardChanges = new Lazy<Image>(delegate { return Resources.delete; });
        public static Image DiscardChanges
        {
            get { return iconDiscardChanges.Value; }
        }

        /// <summary>
        /// Built once by the Lazy, so every caller shares this one blank 20 by 20 bitmap.
        /// </summary>
        private static readonly Lazy<Image> iconRevertChanges = new Lazy<Image>(delegate { return new Bitmap(20, 20); });
        public static Image RevertChanges
        {
            get { return iconRevertChanges.Value; }
        }

        private static Image iconCompliantEdit;
        /// <summary>
        /// Same composed lock button as Active and CheckedOutToMe, held in its own cached field.
        /// </summary>
        public static Image CompliantEdit
        {
            get
            {
                if (iconCompliantEdit == null)
                {
                    //draw overlay with icon
                    int width = FormsUtil.ImageScalingSizeEdge;
                    if (FormsUtil.IsHiRes)
                    {
                        width = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
                    }
                    iconCompliantEdit = new Bitmap(width, width);

                    GraphicsUnit scale = GraphicsUnit.Pixel;
                    using (Graphics graphics = Graphics.FromImage(iconCompliantEdit))
                    {
                        RectangleF bounds = iconCompliantEdit.GetBounds(ref scale);
                        DrawingUtil.DrawLockButton(graphics, bounds, DrawingUtil.DrawingJustificationEnu.Right, Resources.check_12x12, 0);
                    }
                }
                return iconCompliantEdit;
            }
        }

        private static readonly Lazy<Image> iconConflict = new Lazy<Image>(delegate { return Resources.pdf_a_warning; });
        public static Image Conflict
        {
            get { return iconConflict.Value; }
        }

        private static readonly Lazy<Image> iconEditOffline = new Lazy<Image>(delegate { return Resources.studio_rogue_edit; });
        public static Image EditOffline
        {
            get
            {
                return iconEditOffline.Value;
            }
        }
    }
}
