/*
 * Supplies the images and image-list keys used by the Studio tab. Each image comes from one of
 * three places: application resources, an icon looked up by file extension through
 * WinPDFFactoryBase.ICONINATOR, or a bitmap drawn at runtime and sized by FormsUtil scaling. Most
 * properties cache their image in a static field, either with an unlocked null check or with
 * Lazy<Image>, so every caller shares one instance per property. FromModel picks an icon for an
 * organization unit, and Find picks an icon for a file path. A few properties return null or a
 * blank bitmap instead of an image.
 */
using System;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Utilities.GUI;
using System.IO;
using Mirilix.Studio.Client;
using DradeZa.Dependencies;

namespace Mirilix.Windows.Tabs.Studio
{
	public static class StudioIcons
	{
		/// <summary>
		/// The key properties return fixed string literals and touch no image cache, so they give
		/// the same key on every read and can be compared directly.
		/// </summary>
		public static string SessionImageKey
		{
			get { return "SESSION"; }
		}

		public static string ProjectFileImageKey
		{
			get { return "PROJECT_FILE"; }
		}

		public static string ProjectImageKey
		{
			get { return "PROJECT"; }
		}

		public static string ProjectFolderImageKey
		{
			get { return "PROJECT_FOLDER"; }
		}

		private static Image _sendToNewSession;
		public static Image SendToNewSession
		{
			get
			{
				// Loads on first read and returns the stored instance afterwards. The null check
				// is not locked, so two threads reading together can both assign; the last write
				// wins and later reads see that single instance.
				if (_sendToNewSession == null)
				{
					_sendToNewSession = Resources.studio_session_create;
				}
				return _sendToNewSession;
			}
		}

		private static Image _session;
		public static Image Session
		{
			get
			{
				if (_session == null)
				{
					_session = Resources.studio_session;
				}
				return _session;
			}
		}

		/// <summary>
		/// Lazy&lt;Image&gt; with the default mode runs its factory at most once, even when first
		/// reads happen at the same time. JoinSession and SendToExistingSession cache separately
		/// from Session, although all three load studio_session.
		/// </summary>
		private static Lazy<Image> _joinSession = new Lazy<Image>(() => Resources.studio_session);
		public static Image JoinSession
		{
			get { return _joinSession.Value; }
		}

		private static Lazy<Image> _sendToExistingSession = new Lazy<Image>(() => Resources.studio_session);
		public static Image SendToExistingSession
		{
			get { return _sendToExistingSession.Value; }
		}

		private static Image _project;
		public static Image Project
		{
			get
			{
				if (_project == null)
				{
					_project = Resources.studio_projects;
				}
				return _project;
			}
		}

		private static Image _sendTo;
		public static Image SendTo
		{
			get
			{
				if (_sendTo == null)
				{
					_sendTo = Resources.studio_sessions;
				}
				return _sendTo;
			}
		}

		private static Image _pdfFile;
		public static Image PdfFile
		{
			get
			{
				// Open and OpenProjectCopy return this same cached instance, so it backs three
				// properties.
				if (_pdfFile == null)
				{
					_pdfFile = WinPDFFactoryBase.ICONINATOR.GetIcon(".pdf", false);
				}
				return _pdfFile;
			}
		}

		private static Image _folder;
		public static Image Folder
		{
			get
			{
				if (_folder == null)
				{
					_folder = WinPDFFactoryBase.ICONINATOR.GetFolderIcon(false, false);
				}
				return _folder;
			}
		}

		private static Image _defaultPermissions;
		public static Image DefaultPermissions
		{
			get
			{
				if (_defaultPermissions == null)
				{
					_defaultPermissions = Resources.studio_default_permissions;
				}
				return _defaultPermissions;
			}
		}

		private static Image _group;
		public static Image Group
		{
			get
			{
				if (_group == null)
				{
					_group = Resources.studio_groups;
				}
				return _group;
			}
		}

		private static Image _user;
		public static Image User
		{
			get
			{
				if (_user == null)
				{
					_user = Resources.studio_users;
				}
				return _user;
			}
		}

		/// <summary>
		/// Always returns null, so any caller has to accept having no image.
		/// </summary>
		public static Image Rename
		{
			get
			{
				return null;
			}
		}

		private static Image _delete;
		public static Image Delete
		{
			get
			{
				if (_delete == null)
				{
					_delete = Resources.delete;
				}
				return _delete;
			}
		}

		private static Image _copy;
		public static Image Copy
		{
			get
			{
				if (_copy == null)
				{
					_copy = Resources.copy;
				}
				return _copy;
			}
		}

		private static Image _cut;
		public static Image Cut
		{
			get
			{
				if (_cut == null)
				{
					_cut = Resources.cut;
				}
				return _cut;
			}
		}

		private static Image _paste;
		public static Image Paste
		{
			get
			{
				if (_paste == null)
				{
					_paste = Resources.paste;
				}
				return _paste;
			}
		}

		public static Image UploadFiles
		{
			get
			{
				// The backing field is declared after this property. Static fields start as null,
				// so declaration order does not affect this check.
				if (_uploadFiles == null)
				{
					_uploadFiles = Resources._new;
				}
				return _uploadFiles;
			}
		}

		private static Image _uploadFiles;
		public static Image NewFolder
		{
			get
			{
				if (_newFolder == null)
				{
					_newFolder = Resources.add_folder;
				}
				return _newFolder;
			}
		}

		public static Image Open
		{
			get { return PdfFile; }
		}

		public static Image OpenProjectCopy
		{
			get { return PdfFile; }
		}

		private static Image _newFolder;
		public static Image CheckOut
		{
			get
			{
				if (_checkOut == null)
				{
					_checkOut = Resources.dms_check_out;
				}
				return _checkOut;
			}
		}

		private static Image _checkOut;
		public static Image FileLocked
		{
			get
			{
				if (_fileLocked == null)
				{
					// Starts from the base edge size and swaps in the scaled value on hi-res
					// displays. The canvas is square and, as a new Bitmap, starts fully
					// transparent.
					int edgeSize = FormsUtil.ImageScalingSizeEdge;
					if (FormsUtil.IsHiRes)
					{
						edgeSize = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
					}
					_fileLocked = new Bitmap(edgeSize, edgeSize);

					int smallEdgeSize = FormsUtil.ImageScalingSizeTinyEdge;
					if (FormsUtil.IsHiRes)
					{
						smallEdgeSize = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeTinyEdge);
					}
					// The builder is extended to the canvas width and height and then asked for a
					// tiny-edge square centered in that area, so the lock lands in the middle with
					// transparent margins around it.
					IRectangleBuilder builder = new RectangleBuilder();
					builder.ExtendRight(_fileLocked.Width);
					builder.ExtendBottom(_fileLocked.Height);
					RectangleF centeredRect = builder.GetCenteredRectangleF(new SizeF(smallEdgeSize, smallEdgeSize));
					// The bitmap is cached, so this runs only once per process while the field
					// stays non-null.
					using (Graphics g = Graphics.FromImage(_fileLocked))
					using (Image lockImage = Resources.lock_gold)
					{
						// Only the composed bitmap is kept in the field; the graphics context and
						// the lock image are both disposed when the using blocks end.
						g.DrawImage(lockImage, centeredRect);
					}
				}
				return _fileLocked;
			}
		}

		private static Image _fileLocked;
		public static Image CheckedOut
		{
			get
			{
				if (_checkedOut == null)
				{
					_checkedOut = Resources.studio_users_checked_out;
				}
				return _checkedOut;
			}
		}

		private static Image _checkedOut;
		public static Image Active
		{
			get
			{
				if (_active == null)
				{
					int edgeSize = FormsUtil.ImageScalingSizeEdge;
					if (FormsUtil.IsHiRes)
					{
						edgeSize = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
					}
					_active = new Bitmap(edgeSize, edgeSize);
					GraphicsUnit unit = GraphicsUnit.Pixel;
					using (Graphics g = Graphics.FromImage(_active))
					{
						// GetBounds in pixel units gives the full canvas rectangle, starting at
						// the origin and edgeSize wide and high. DrawLockButton receives that
						// rectangle, right justification, the 12x12 check image and 0.
						RectangleF bounds = _active.GetBounds(ref unit);
						DrawingUtil.DrawLockButton(g, bounds, DrawingUtil.DrawingJustificationEnu.Right, Resources.check_12x12, 0);
					}
				}
				return _active;
			}
		}

		private static Image _active;
		public static Image CheckedOutToMe
		{
			get
			{
				// Draws exactly what Active and CompliantEdit draw, but keeps its own bitmap, so
				// these are three distinct instances.
				if (_checkedOutMe == null)
				{
					int edgeSize = FormsUtil.ImageScalingSizeEdge;
					if (FormsUtil.IsHiRes)
					{
						edgeSize = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
					}
					_checkedOutMe = new Bitmap(edgeSize, edgeSize);
					GraphicsUnit unit = GraphicsUnit.Pixel;
					using (Graphics g = Graphics.FromImage(_checkedOutMe))
					{
						RectangleF bounds = _checkedOutMe.GetBounds(ref unit);
						DrawingUtil.DrawLockButton(g, bounds, DrawingUtil.DrawingJustificationEnu.Right, Resources.check_12x12, 0);
					}
				}
				return _checkedOutMe;
			}
		}

		private static Image _checkedOutMe;
		private static Lazy<Image> _syncOverlayIcon = new Lazy<Image>(() => Resources.sync_12x12);
		public static Image SyncOverlayIcon
		{
			get { return _syncOverlayIcon.Value; }
		}

		private static Lazy<Image> _syncIcon = new Lazy<Image>(() => Resources.studio_sync);
		public static Image SyncIcon
		{
			get { return _syncIcon.Value; }
		}

		private static Lazy<Image> _syncExcludeIcon = new Lazy<Image>(() => Resources.delete);
		public static Image SyncExcludeIcon
		{
			get { return _syncExcludeIcon.Value; }
		}

		private static Lazy<Image> _syncIncludeIcon = new Lazy<Image>(() => Resources.designate_for_offline_use_16x16);
		public static Image SyncIncludeIcon
		{
			get { return _syncIncludeIcon.Value; }
		}

		/// <summary>
		/// A 1x1 bitmap created once. Unlike Rename, it gives callers a non-null image.
		/// </summary>
		private static Lazy<Image> _nullIcon = new Lazy<Image>(() => new Bitmap(1, 1));
		public static Image NullIcon
		{
			get { return _nullIcon.Value; }
		}

		private static Image _checkedOutToSession;
		public static Image CheckedOutToSession
		{
			get
			{
				if (_checkedOutToSession == null)
				{
					_checkedOutToSession = Resources.studio_session;
				}
				return _checkedOutToSession;
			}
		}

		private static Image _checkIn;
		public static Image CheckIn
		{
			get
			{
				if (_checkIn == null)
				{
					_checkIn = Resources.dms_check_in;
				}
				return _checkIn;
			}
		}

		private static Image _updateServerCopy;
		public static Image UpdateServerCopy
		{
			get
			{
				if (_updateServerCopy == null)
				{
					_updateServerCopy = Resources.dms_update_server_copy;
				}
				return _updateServerCopy;
			}
		}

		private static Image _undoCheckOut;
		public static Image UndoCheckOut
		{
			get
			{
				if (_undoCheckOut == null)
				{
					_undoCheckOut = Resources.dms_check_out_undo;
				}
				return _undoCheckOut;
			}
		}

		private static Lazy<Image> _revokeCheckOut = new Lazy<Image>(() => Resources.dms_check_out_undo);
		public static Image RevokeCheckOut
		{
			get { return _revokeCheckOut.Value; }
		}

		private static Image _projectItemProperties;
		public static Image ProjectItemProperties
		{
			get
			{
				if (_projectItemProperties == null)
				{
					_projectItemProperties = Resources.properties;
				}
				return _projectItemProperties;
			}
		}

		private static Image _uploadFolder;
		public static Image UploadFolder
		{
			get
			{
				if (_uploadFolder == null)
					_uploadFolder = Resources.import;
				return _uploadFolder;
			}
		}

		public static Image Find(string pFullPathToFile)
		{
			// Path.GetExtension keeps the leading dot. For example, "C:\docs\plan.pdf" gives
			// ".pdf", the same argument PdfFile uses. A path with no extension gives an empty
			// string, and a null path gives null. The result is not cached, so every call asks
			// ICONINATOR again.
			string ext = Path.GetExtension(pFullPathToFile);
			var img = WinPDFFactoryBase.ICONINATOR.GetIcon(ext, false);
			return img;
		}

		public static Image FromModel(object pModel)
		{
			// A null model, or an object that is not an OrganizationUnit, skips this block and
			// gets null.
			if (pModel is OrganizationUnit)
			{
				// The is check above guarantees that this as-cast succeeds.
				var model = pModel as OrganizationUnit;
				// ProjectGroup and SessionGroup share the permissions icon, and User and
				// RestrictedUser share the user icon. Any other type value falls out of the switch
				// and returns null.
				switch (model.Type)
				{
					case OrganizationUnitType.Group:
						return Group;
					case OrganizationUnitType.ProjectGroup:
					case OrganizationUnitType.SessionGroup:
						return DefaultPermissions;
					case OrganizationUnitType.User:
						return User;
					case OrganizationUnitType.RestrictedUser:
						return User;
				}
			}
			return null;
		}

		private static Lazy<Image> _revisionHistory = new Lazy<Image>(() => Resources.revision_history);
		public static Image RevisionHistory
		{
			get
			{
				return _revisionHistory.Value;
			}
		}

		private static Lazy<Image> _revisionHistorySmall = new Lazy<Image>(() => Resources.revision_history_12x12);
		public static Image RevisionHistorySmall
		{
			get
			{
				return _revisionHistorySmall.Value;
			}
		}

		private static Image _buildDocumentTransmittal16;
		/// <summary>
		/// The backing field name differs from the property name; the field holds plus_16x16.
		/// </summary>
		public static Image ProjectButton
		{
			get
			{
				if (_buildDocumentTransmittal16 == null)
				{
					_buildDocumentTransmittal16 = Resources.plus_16x16;
				}
				return _buildDocumentTransmittal16;
			}
		}

		private static Image _invite;
		public static Image Invite
		{
			get
			{
				if (_invite == null)
				{
					_invite = Resources.email;
				}
				return _invite;
			}
		}

		public static Image Refresh
		{
			get
			{
				// The _refresh field is declared further down the class and starts as null like
				// the others.
				if (_refresh == null)
				{
					_refresh = Resources.webtab_refresh;
				}
				return _refresh;
			}
		}

		/// <summary>
		/// Both this property and CheckedOutReview always return null.
		/// </summary>
		public static Image DownloadCopy
		{
			get { return null; }
		}

		public static Image CheckedOutReview
		{
			get { return null; }
		}

		private static Lazy<Image> _replaceFile = new Lazy<Image>(() => Resources.replace_pages);
		public static Image ReplaceFile
		{
			get { return _replaceFile.Value; }
		}

		private static Lazy<Image> _workOffline = new Lazy<Image>(() => Resources.studio_go_online);
		public static Image WorkOffline
		{
			get { return _workOffline.Value; }
		}

		public static Image SwitchUser
		{
			// Builds a new blank 20x20 bitmap on every read instead of caching one, so each caller
			// gets its own instance.
			get { return new Bitmap(20, 20); }
		}

		private static Lazy<Image> _workOnline = new Lazy<Image>(() => Resources.studio_go_offline);
		public static Image WorkOnline
		{
			get { return _workOnline.Value; }
		}

		private static Lazy<Image> _signOut = new Lazy<Image>(() => Resources.studio_leave);
		public static Image SignOut
		{
			get { return _signOut.Value; }
		}

		private static Image _refresh;

		private static Lazy<Image> _saveAs = new Lazy<Image>(() => Resources.save);
		public static Image SaveAs
		{
			get { return _saveAs.Value; }
		}

		private static Lazy<Image> _discardChanges = new Lazy<Image>(() => Resources.delete);
		public static Image DiscardChanges
		{
			get { return _discardChanges.Value; }
		}

		/// <summary>
		/// Also a blank 20x20 bitmap, but this one is created once and shared through Lazy.
		/// </summary>
		private static Lazy<Image> _revertChanges = new Lazy<Image>(() => new Bitmap(20, 20));
		public static Image RevertChanges
		{
			get { return _revertChanges.Value; }
		}

		private static Image _compliantEdit;
		public static Image CompliantEdit
		{
			get
			{
				if (_compliantEdit == null)
				{
					// Same sizing and drawing as Active and CheckedOutToMe: the scaled edge, a
					// square canvas, and a right-justified check drawn across its full pixel
					// bounds.
					int edgeSize = FormsUtil.ImageScalingSizeEdge;
					if (FormsUtil.IsHiRes)
					{
						edgeSize = FormsUtil.ScaleUIHiRes(FormsUtil.ImageScalingSizeEdge);
					}
					_compliantEdit = new Bitmap(edgeSize, edgeSize);
					GraphicsUnit unit = GraphicsUnit.Pixel;
					using (Graphics g = Graphics.FromImage(_compliantEdit))
					{
						RectangleF bounds = _compliantEdit.GetBounds(ref unit);
						DrawingUtil.DrawLockButton(g, bounds, DrawingUtil.DrawingJustificationEnu.Right, Resources.check_12x12, 0);
					}
				}
				return _compliantEdit;
			}
		}

		/// <summary>
		/// The remaining Lazy properties each load a single resource on first access and return
		/// that same object afterwards.
		/// </summary>
		private static Lazy<Image> _conflict = new Lazy<Image>(() => Resources.pdf_a_warning);
		public static Image Conflict
		{
			get { return _conflict.Value; }
		}

		private static Lazy<Image> _editOffline = new Lazy<Image>(() => Resources.studio_rogue_edit);
		public static Image EditOffline
		{
			get { return _editOffline.Value; }
		}
	}
}
