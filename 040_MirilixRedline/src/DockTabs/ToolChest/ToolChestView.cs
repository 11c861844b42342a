using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.LocalDatabase;
using Mirilix.Redline.DockTabs.AreaList;
using System.Security.Permissions;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Redline;
using Mirilix.Redline.Dock;
using Mirilix.Redline.LocationManager;
using System.Xml.XPath;
using System.Xml.Xsl;
using Mirilix.Registration;
using Mirilix.Redline.DockTabs.ToolChest.WalkThruHelper;
using Mirilix.Redline.Actions;
using Mirilix.Redline.UndoRedo;
using System.Runtime.Remoting;
using Mirilix.Redline.Dock.Controls;
using Mirilix.Redline.Overrides;
using Mirilix.Redline.NPR;
using System.Linq;


namespace Mirilix.Redline.DockTabs.ToolChest
{
	/// <summary>
	/// Represents a single ToolChest pane.
	/// </summary>
	public class ToolChestView
	{
		#region Private Fields
		protected Redline m_oRedline;
		protected DockTabToolChest m_oDockTabToolChest;
		protected ToolSetLock m_oToolSetLock;


		private ToolStripMenuItem tsmiVisibilityToggle;
        private ToolStripMenuItem tsmiVisibilityToggleView;
		private ToolChestItem m_oHoverItem;

		/// <summary>
		/// List of rows for this tool chest
		/// </summary>
		protected List<ToolChestRow> m_oRows;

		/// <summary>
		/// The rectangle, in screen-space, of the header for this tool chest
		/// </summary>
		private Rectangle m_rHeaderRectangle;

		/// <summary>
		/// The rectangle, in screen-space, of the rows for this tool chest
		/// </summary>
		private Rectangle m_rIconRectangle;

		/// <summary>
		/// The rectangle of the icon bounds
		/// </summary>
		private Rectangle m_rIconBounds;

		/// <summary>
		/// The size of each icon slot
		/// </summary>
		protected int m_iItemHeight;

		/// <summary>
		///  The size of each icon slot
		/// </summary>
		protected int m_iItemWidth;

		/// <summary>
		/// The title of this tool chest
		/// </summary>
		protected string m_sTitle;

		/// <summary>
		/// If true then the contents of this tool chest are
		/// collapsed.
		/// </summary>
		protected bool m_bCollapsed;

		/// <summary>
		/// True if this tool chest is hidden
		/// </summary>
		protected bool m_bHidden;

		/// <summary>
		/// True if this tool chest contains modifications that
		/// still haven't been saved to file.
		/// </summary>
		protected bool m_bDirty;

		/// <summary>
		/// True if Tool set is locked by me.
		/// </summary>
		protected bool m_bLockedByMe;

		protected bool m_bLockable;

		/// <summary>
		/// Status of tool set locked.
		/// </summary>
		protected BBFileAccessEnum m_eFileAccess;

		/// <summary>
		/// This path of the tool set as loaded from the XML document.
		/// NOTE: could be relative or absolute path, so resolve before using
		/// See also: FullPath, RelativePath
		/// </summary>
		protected string m_sPath;

		/// <summary>
		/// The rectangle, in screen-space, of the close-box for this tool chest
		/// </summary>
		protected Rectangle m_oCloseBox;

		/// <summary>
		/// The rectangle, in screen-space, of the lock-box for this tool chest
		/// </summary>
		protected Rectangle m_oLockBox;

		/// <summary>
		/// The status of the tool set.
		/// </summary>
		protected ToolSetLoadStatus m_eLoadStatus;

		#endregion Private Fields

		#region Public Protected Fields

		protected object m_oSyncRoot;

		#endregion Public Protected Fields

		public ToolChestView(DockTabToolChest pDockTabToolChest, string pTitle, string pPath)
		{
			m_oSyncRoot = new object();
			m_oToolSetLock = null;
			m_bDirty = false;
			m_oDockTabToolChest = pDockTabToolChest;
			m_oRows = new List<ToolChestRow>();
			m_sPath = pPath;
			m_sTitle = pTitle;
			m_iItemHeight = 0;
			m_iItemWidth = 0;
			m_oHoverItem = null;
			m_bCollapsed = false;
			m_bHidden = false;
			m_oCloseBox = Rectangle.Empty;
			m_oLockBox = Rectangle.Empty;

			// Two menu entries, in separate menus, mirror one visibility flag. Title, Hidden and
			// the colour handler keep both in step.
			this.tsmiVisibilityToggle = new ToolStripMenuItem(m_sTitle);
			this.tsmiVisibilityToggle.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			this.tsmiVisibilityToggle.Click += new EventHandler(this.tsmiVisibilityToggle_Click);
			this.tsmiVisibilityToggle.Checked = true;

            this.tsmiVisibilityToggleView = new ToolStripMenuItem(m_sTitle);
            this.tsmiVisibilityToggleView.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            this.tsmiVisibilityToggleView.Click += new EventHandler(this.tsmiVisibilityToggle_Click);
            this.tsmiVisibilityToggleView.Checked = true;

			m_eLoadStatus = ToolSetLoadStatus.None;
		}


		/// <summary>
		/// Checks if we should and can lock or unlock and then attempts to do so.
		/// </summary>
		/// <returns>True if lock event should be done.</returns>
		protected bool CheckLockFile(bool pProcessLocked, bool pShowErrors)
		{
			bool bReturn;
			
			lock (m_oSyncRoot)
			{

				// A set that has not loaded successfully can never be locked by this user. Marking
				// it lockable keeps the lock box visible in the header.
				if (m_eLoadStatus != ToolSetLoadStatus.Success)
				{
					m_bLockable = true;
					m_bLockedByMe = false;
					return false;
				}

				// Recents have no shared file. They are always treated as owned and editable, with
				// no lock box.
				if (IsRecents)
				{
					m_eFileAccess = BBFileAccessEnum.Success;
					m_bLockable = false;
					m_bLockedByMe = true;
					return true;
				}

				string sFullPath = FullPath;
				m_eFileAccess = BBFileAccess.GetFileAccess(sFullPath);


				// Error: Maybe no write permissions for user, so can't lock and edit tool set
				// Just load without locking.  Only do this if tool set not in users locations path.
				if (m_eFileAccess == BBFileAccessEnum.Success)
				{
					// Files in the user's own preference location need no lock and are always
					// treated as owned. Other writable files are lockable.
					m_bLockable = !Win32Util.ComparePaths(Mirilix.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetDirectoryName(sFullPath));
				}
				else
				{
					m_bLockable = true;
				}

				// Error:
				if (pShowErrors)
				{
					switch (m_eFileAccess)
					{
						case BBFileAccessEnum.Success:
							break;

						case BBFileAccessEnum.Err_ReadOnlyAccess:
							m_oRedline.DoErrorMessage("'" + m_sPath + "' " + Properties.Resources.strTOOL_SET_DOES_NOT_HAVE_WRITE_ACCESS());
							return false;

						case BBFileAccessEnum.Err_NotFound:
							m_oRedline.DoErrorMessage("'" + m_sTitle + "' " + Properties.Resources.strTOOL_SET_NOT_FOUND());
							return false;

						case BBFileAccessEnum.Err_WrongOSType:
							m_oRedline.DoErrorMessage("'" + m_sTitle + "' " + Properties.Resources.strTOOL_SET_NOT_CORRECT_OS_TYPE());
							return false;

						case BBFileAccessEnum.Err_Unknown:
							m_oRedline.DoErrorMessage("'" + m_sTitle + "' " + Properties.Resources.strTOOL_SET_WAS_NOT_LOADED_NOT_SURE_REASON());
							return false;
					}
				}

				// Determine if locked
				if (pProcessLocked)
				{
					// Only called with true once m_oToolSetLock has been created, in
					// SetLoadStatus.
					if(m_bLockable)
						m_bLockedByMe = m_oToolSetLock.IsMyLock();
					else
						m_bLockedByMe = true;
				}

				bReturn = true;
			}
			return bReturn;
		}


		/// <summary>
		/// Toggles the visibility of this tool chest from its menu entries.
		/// </summary>
		private void tsmiVisibilityToggle_Click(object sender, EventArgs e)
		{
			Hidden = !Hidden;
			m_oDockTabToolChest.RefreshToolChests();
			// Only the entry from the view menu also brings the dock tab into view.
			if (sender == tsmiVisibilityToggleView)
			{
				m_oDockTabToolChest.ShowTab(m_oDockTabToolChest.DefaultDockSide);
			}
		}

		#region Public Properties
		public string Title
		{
			get
			{
				return m_sTitle;
			}
			set
			{
				m_sTitle = value;
				if (value != null)
				{
					tsmiVisibilityToggle.Text = value;
					tsmiVisibilityToggleView.Text = value;
				}
				else
				{
					tsmiVisibilityToggle.Text = "";
					tsmiVisibilityToggleView.Text = "";
				}
			}
		}

        /// <summary>
        /// Gets the ScreenSpace rectangle of the drag-able desktop
        /// </summary>
        public Rectangle HeaderRectangle
        {
            get
            {
                return m_rHeaderRectangle;
            }
        }

        

        /// <summary>
		/// Gets the ScreenSpace rectangle of the desktop
		/// </summary>
		public Rectangle IconRectangle
		{
			get
			{
				return m_rIconRectangle;
			}
		}



		/// <summary>
		/// Gets the item bounds inside tool chest
		/// </summary>
		public Rectangle IconBounds
		{
			get
			{
				return m_rIconBounds;
			}
		}


		/// <summary>
		/// Gets the rectangle of the close-box, in Screen-Space
		/// </summary>
		public Rectangle CloseBox
		{
			get
			{
				return m_oCloseBox;
			}
		}

		/// <summary>
		/// Gets the rectangle of the lock-box, in Screen-Space
		/// </summary>
		public Rectangle LockBox
		{
			get
			{
				return m_oLockBox;
			}
		}

		/// <summary>
		/// Gets the top of the tool chest in screen-space
		/// </summary>
		public int Top
		{
			get
			{
				return m_rHeaderRectangle.Y;
			}
		}

		/// <summary>
		/// Gets the left-edge of the tool chest in screen-space
		/// </summary>
		public int Left
		{
			get
			{
				return m_rHeaderRectangle.X;
			}
		}

		/// <summary>
		/// Gets the width of the tool chest
		/// </summary>
		public int Width
		{
			get
			{
				return m_rHeaderRectangle.Width;
			}
		}

		/// <summary>
		/// Gets the height of the tool chest
		/// </summary>
		public int Height
		{
			get
			{
				return m_rHeaderRectangle.Height + m_rIconRectangle.Height;
			}
		}

		/// <summary>
		/// Gets whether or not this tool chest has unsaved changes in it
		/// </summary>
		public bool Dirty
		{
			get
			{
				return m_bDirty;
			}
		}

		/// <summary>
		/// Gets a reference to the rows in this tool chest
		/// </summary>
		public List<ToolChestRow> Rows
		{
			get
			{
				return m_oRows;
			}
		}


        /// <summary>
        /// Status of tool set, e.g. loading, none, success...
        /// </summary>
        public ToolSetLoadStatus Status
        {
            get
            {
                return m_eLoadStatus;
            }
        }


		/// <summary>
		/// True if the tool chest view is numbered tools.
		/// </summary>
		public virtual bool IsNumbered 
		{ 
			get 
			{ 
				return false; 
			} 
		}


		/// <summary>
		/// True if contents of this tool chest is recently used items.
		/// </summary>
		public virtual bool IsRecents
		{ 
			get 
			{ 
				return false; 
			} 
		}

		/// <summary>
		/// True if contents of this tool chest is My Tools.
		/// </summary>
		public virtual bool IsMyTools
		{ 
			get 
			{ 
				return false; 
			} 
		}

		/// <summary>
		/// True if contents of this tool chest is My Tools or recently used tools.
		/// </summary>
		public bool IsMyToolsOrRecents
		{
			get
			{
				return (IsMyTools || IsRecents);
			}
		}


		/// <summary>
		/// If true then this tool chest is hidden
		/// </summary>
		public bool Hidden
		{
			get
			{
				return m_bHidden;
			}
			set
			{
                // TryEnter means the change is silently skipped if another thread holds the lock.
                // The menu check marks are updated only when the change is applied.
                if (Monitor.TryEnter(m_oSyncRoot))
                {
                    try
                    {
                        // Setting the same value again returns early, which also avoids reloading
                        // the file.
                        if (m_bHidden == value)
                            return;
                        m_bHidden = value;

                        tsmiVisibilityToggle.Checked = !value;
                        tsmiVisibilityToggleView.Checked = !value;

                        // If showing previously hidden tool set then load from file
                        if (!m_bHidden && this is ToolChestViewToolSet)
                        {
                            try
                            {
                                (this as ToolChestViewToolSet).LoadFromFile(true);
                            }
                            catch (Exception oEx)
                            {
                                PDFUtil.Report.Err(oEx);
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_oSyncRoot);
                    }
                }
			}
		}


        /// <summary>
        /// Shows a message if the tool set is not loaded, otherwise
        /// attempts to aquire the lock if not already held.
        /// </summary>
        /// <returns>True if lock is gotten and changes can be made.</returns>
        internal bool ComplyPermissionAction()
        {
            bool bReturn = false;
            // Returns false without asking when another thread holds m_oSyncRoot.
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    // If load error then not lockable.  Watch for status.
                    string sMsg = null;
                    DialogMessage.DialogMessageEnum eType = DialogMessage.DialogMessageEnum.Msg;
                    // Only Success falls through to the lock question. Every other status shows a
                    // message and returns false.
                    switch (Status)
                    {
                        // If not success then strange race condition, issue load first
                        case ToolChestView.ToolSetLoadStatus.None:
                            sMsg = Properties.Resources.strSTR_NOT_LOADED_YET_TRY_AGAIN();
                            break;

                        // Probably still loading, wait for load!
                        case ToolChestView.ToolSetLoadStatus.Loading:
                            sMsg = Properties.Resources.strSTR_TOOLSET_STILL_IN_PROCESS_OF_LOADING_TRY_AGAIN();
                            break;

                        case ToolChestView.ToolSetLoadStatus.Error:
                            sMsg = Properties.Resources.STR_NO_WRITE_ACCESS_FOLDER_SELECT_ANOTHER();
                            eType = DialogMessage.DialogMessageEnum.Err;
                            break;
                    }


                    // Display the error if any
                    if (sMsg != null)
                    {
                        DialogMessage oMessageDialog = new DialogMessage(m_oRedline, eType, sMsg);
                        oMessageDialog.ShowDialog();
                        bReturn = false;
                    }
                    else
                    {
                        if (!LockedByMe)
                        {
                            DialogQuestion oDialog = new DialogQuestion();
                            oDialog.SetRedline(m_oRedline);
                            oDialog.SetupQuestion(Properties.Resources.strSTR_EDIT_TOOLSET_WARNING(),
                                String.Format(Properties.Resources.STR_TOOLSET_PERMISSION_EDIT_WARNING(), m_sTitle).Replace("\\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (oDialog.ShowDialog(m_oRedline) == DialogResult.Yes)
                            {
                                // Setting LockedByMe tries the lock. Reading it back tells whether
                                // the lock was actually taken.
                                LockedByMe = true;
                                bReturn = LockedByMe;
                            }
                            else
                                bReturn = false;
                        }
                        else
                            bReturn = true;
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
            return bReturn;
        }
        
        public bool Lockable
        {
            get
            {
                return m_bLockable;
            }
        }


		/// <summary>
		/// If true then you can modify this tool set
		/// </summary>
		public bool LockedByMe
		{
			get
			{
				return m_bLockedByMe;
			}
			set
			{
				ProcessLock(value, true);
			}
		}


		protected void ProcessLock(bool pLock, bool pSaveChanges)
		{
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{

					// Locking applies only to a successfully loaded, lockable set. Otherwise the
					// call does nothing.
					if (m_bLockable && m_eLoadStatus == ToolSetLoadStatus.Success)
					{
						if (m_bLockedByMe == pLock)
							return;

						// Unlocking?
						if (m_bLockedByMe)
						{
							// Save in-memory changes to file first, but not if file is already unlocked!
							bool bSave = pSaveChanges && m_bDirty && this is ToolChestViewToolSet;
							if (bSave)
								(this as ToolChestViewToolSet).Save(false, false);
                        
							// Unlock file
							if (m_oToolSetLock.Unlock())
								m_bLockedByMe = false;
						}

						// Locking
						else
						{
							// The time stamp is refreshed before the file access check and the
							// lock attempt.
							UpdateTimeStamp();

							// If can't load, then don't lock
							if (CheckLockFile(false, true))
							{
								m_bLockedByMe = m_oToolSetLock.Lock();
							}
							else
							{
								m_bLockedByMe = false;
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
		}


		/// <summary>
		/// If true then this tool chest currently contains no
		/// items and thus looks like a large empty space in which
		/// you can drop tool chest items
		/// </summary>
		public bool Collapsed
		{
			get
			{
				return m_bCollapsed;
			}
			set
			{
				m_bCollapsed = value;
			}
		}


		/// <summary>
		/// Gets the file path from which this tool chest was
		/// loaded (this can/could be relative to the LPlist).
		/// </summary>
		public string FilePath
		{
			get
			{
				return m_sPath;
			}
			internal set
			{
				m_sPath = value;
			}
		}



        public bool IsPathRelative
        {
            get
            {
                return !Path.IsPathRooted(m_sPath);
            }
        }

        public string FullPath
        {
            get
            {
				string sPreferenceCan = m_oRedline.GetPreferenceCan().ProfilePath;
				return Win32Util.GetFullPath(sPreferenceCan, m_sPath);
            }
        }

        public string RelativePath
        {
            get
            {
				string sPreferenceCan = m_oRedline.GetPreferenceCan().ProfilePath;
                return Win32Util.GetRelativePath(sPreferenceCan, m_sPath);
            }
        }



		/// <summary>
		/// Gets the menu entry that lists this tool chest as being
		/// visible or invisible
		/// </summary>
		public ToolStripMenuItem MenuItem
		{
			get
			{
				return tsmiVisibilityToggle;
			}
		}

        public ToolStripMenuItem MenuItemView
        {
            get
            {
                return tsmiVisibilityToggleView;
            }
        }

		internal void SetIconBounds(Rectangle pRectangle)
		{
			m_rIconBounds = pRectangle;
		}

		internal void SetIconBounds(int x, int y, int width, int height)
		{
			m_rIconBounds = new Rectangle(x, y, width, height);
		}

		/// <summary>
		/// Changes the position of this tool chest
		/// (automatically updates all the icon positions)
		/// </summary>
		/// <param name="x">The starting X</param>
		/// <param name="y">The starting Y</param>
		/// <param name="width">The width</param>
		/// <param name="headerHeight">The height</param>
        /// <param name="pItemSize">Size of item w/o stuff for lock, spacing etc</param>
        internal virtual void SetSize(int x, int y, int width, int headerHeight, int pItemSize, int pItemSpacing)
		{
            // Row pitch is the item size plus three spacings, column pitch the size plus two. With
            // a size of 32 and spacing of 4 that is 44 pixels per row and 40 per column. MoveItem
            // and AddItem divide by these values, so SetSize must run before any drop is handled.
            m_iItemHeight = pItemSize + (pItemSpacing * 3);
            m_iItemWidth = pItemSize + (pItemSpacing * 2);

			if (m_bHidden)
				headerHeight = 0;
			m_rHeaderRectangle = new Rectangle(new Point(x, y), new Size(width, headerHeight));

			// Figure out the correct height
			int iHeight = m_oRows.Count * m_iItemHeight;
			if (m_bCollapsed || m_bHidden)
				iHeight = 0;
			else if (iHeight == 0)
				iHeight = m_iItemHeight;
			m_rIconRectangle = new Rectangle(new Point(x, y + headerHeight), new Size(width, iHeight));

			// Reset all the following positions
			int iIconY = m_rIconRectangle.Y;
			// When another thread holds the lock, row bounds are left as they were until the next
			// layout.
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					foreach (ToolChestRow oRow in m_oRows)
					{
						Rectangle rRect = new Rectangle(m_rIconRectangle.X, iIconY,
							m_rIconRectangle.Width, pItemSize + (pItemSpacing * 2));
						oRow.SetIconBounds(rRect, pItemSize, pItemSpacing);
						iIconY += m_iItemHeight;
					}
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
		}

		/// <summary>
		/// Sets the tool chest to dirty, so will know if should save back to tool set file.
		/// </summary>
		internal virtual void SetDirty()
		{
		}


		internal virtual bool UpdateTimeStamp()
		{
			return false;
		}


		/// <summary>
		/// Moves a ToolChestItem from one tool chest to another (or possibly
		/// within the same tool chest because "this" is removed first).
		/// </summary>
		/// <param name="pToolChestItem">The tool chest item to move</param>
		/// <param name="pMouseLocation">The mouse location, in screen coordinates</param>
		/// <returns>Returns true if the item was moved (this doesn't include it's location
		/// being adjusted within it's own tool chest), false otherwise</returns>
		internal bool MoveItem(ToolChestItem pToolChestItem, Point pMouseLocation)
		{
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					///
					///	Step 1 - Figure out which location within the tool chest
					///           it was dropped
					///

					int iCurRow = -1;
					int iCurCol = -1;

					// Find the item in the current row
					for (int i = 0; i < m_oRows.Count; ++i)
					{
						ToolChestRow oRow = m_oRows[i];
						iCurCol = oRow.Items.IndexOf(pToolChestItem);
						if (iCurCol > -1)
						{
							iCurRow = i;
							break;
						}
					}

					// If we don't own the item, return false
					if (iCurRow == -1)
						return false;

					// Figure out which row (in screen-space) was under the mouse
					int iNewRowIndex = (pMouseLocation.Y - m_rIconRectangle.Y) / m_iItemHeight;
					if (iNewRowIndex < 0)
						iNewRowIndex = 0;

					int iNewColIndex = (pMouseLocation.X - m_rIconRectangle.X) / m_iItemWidth;
					if (iNewColIndex < 0)
						iNewColIndex = 0;


					// If the tool was dropped back in the same rect then bail
					if (iNewRowIndex == iCurRow && iNewColIndex == iCurCol)
						return false;


					///
					///	Step 2 - Update locations
					///


                    if (ComplyPermissionAction())
                    {
                        // When moving downward in list, did remove and insert which affects index
                        if (iNewRowIndex > iCurRow)
                        {
                            // Removing the item first shifts later indices, so a drop on a lower
                            // row is bumped one column. A drop in the same row keeps the raw
                            // column index.
                            iNewColIndex++;
                        }

						// RemoveAt returns null when nothing was removed, and the move is then
						// abandoned before anything is inserted.
						ToolChestItem oTempItem = m_oRows[iCurRow].RemoveAt(iCurCol);
						if (oTempItem != null)
						{
							// A row index past the last row appends to the end of the last row
							// instead of creating a new row.
							if (m_oRows.Count <= iNewRowIndex)
							{
								m_oRows[m_oRows.Count - 1].Add(pToolChestItem, false);
							}
							else
							{
								m_oRows[iNewRowIndex].Insert(iNewColIndex, pToolChestItem, false);
							}
						}
						else
						{
							return false;
						}

						// Different tool chests have different auto-synching features
						SetDirty();
						return true;
					}
					else
						return false;
				}
				catch (Exception oEx)
				{
					PDFUtil.Report.Err(oEx);
					return false;
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			return false;
		}

		/// <summary>
		/// Adds an item to this tool chest based on the current location
		/// of the mouse
		/// </summary>
		/// <param name="pToolChestItem">The tool chest item to move</param>
		/// <param name="pMouseLocation">The mouse location, in screen coordinates</param>
		/// <returns>Returns true if the item was moved (this doesn't include it's location
		/// being adjusted within it's own tool chest), false otherwise</returns>
		internal bool AddItem(ToolChestItem pToolChestItem, Point pMouseLocation)
		{
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					// Un-collapse the View, if collapsed.
					if (ComplyPermissionAction())
					{
						m_bCollapsed = false;


						// See if we have to build up the first row...
						if (m_oRows.Count == 0)
						{
							m_oRows.Add(new ToolChestRow(this, "", true));
						}

						///
						///	Step 1 - Figure out which position this was dropped in and which
						///           location within the tool chest it was dropped
						///

						// Click below last item.
                        int iNewRowIndex = (pMouseLocation.Y - m_rIconRectangle.Y) / m_iItemHeight;
						if (iNewRowIndex < 0)
							iNewRowIndex = 0;

                        int iNewColIndex = (pMouseLocation.X - m_rIconRectangle.X) / m_iItemWidth;
						if (iNewColIndex < 0)
							iNewColIndex = 0;


						///
						///	Step 2 - Insert item into correct position
						///
						if (m_oRows.Count <= iNewRowIndex)
						{
							m_oRows[m_oRows.Count - 1].Add(pToolChestItem, false);
						}
						else
						{
							m_oRows[iNewRowIndex].Insert(iNewColIndex, pToolChestItem, false);
						}

						// Different tool chests have different auto-synching features
						SetDirty();
						return true;
					}
					else
						return false;
				}
				catch (Exception oEx)
				{
					PDFUtil.Report.Err(oEx);
					return false;
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			return false;
		}




		/// <summary>
		/// Status of tool set load to indicate trouble reading.
		/// Marker for different views.
		/// </summary>
		internal void SetLoadStatusError(string pErrorMessage)
		{
			m_eLoadStatus = ToolSetLoadStatus.Error;
			Title = pErrorMessage;
		}

		/// <summary>
		/// Toggle lock manager into redline when load is completed.
		/// </summary>
		/// <param name="pSuccess"></param>
		internal void SetLoadStatus(bool pSuccess)
		{
			lock (m_oSyncRoot)
			{
				if (pSuccess)
				{
					// A successful load marks the chest dirty.
					m_eLoadStatus = ToolSetLoadStatus.Success;
					m_bDirty = true;
				}

				// Create/check lock file
				if (m_eLoadStatus == ToolSetLoadStatus.Success && m_oToolSetLock == null && m_oRedline.IsEditable())
				{
					m_oToolSetLock = new ToolSetLock(m_oRedline, this);
					CheckLockFile(true, false);
				}
			}
		}

		public void SetRedline(Redline pRedline)
		{
			try
			{
				m_oRedline = pRedline;
				m_oRedline.OnRedlineLoadComplete += new Redline.RedlineHandler(m_oRedline_OnLoadEvent);
				m_oRedline.OnColorUpdate += new Redline.RedlineHandler(m_oRedline_OnColorUpdate);
			}
			catch (Exception oEx)
			{
				PDFUtil.Report.Err(oEx);
			}
		}


		private void m_oRedline_OnColorUpdate()
		{
			tsmiVisibilityToggle.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			tsmiVisibilityToggleView.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
		}

		private void m_oRedline_OnLoadEvent()
		{
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{   
					// A set that has never been loaded is loaded when the document finishes
					// loading. Any other state only re-runs the lock setup.
					if (m_eLoadStatus == ToolSetLoadStatus.None)
					{
						if (this is ToolChestViewToolSet)
						{
							(this as ToolChestViewToolSet).LoadFromFile(true);
						}
					}
					else
					{
						SetLoadStatus(false);
					}
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
		}

		/// <summary>
		/// Loads the tool chest from the current user's XML file
		/// </summary>
		/// <param name="pXmlNode">The node representing this tool chest</param>
		public void LoadUserSettings(XmlNode pXmlNode)
		{
			lock (m_oSyncRoot)
			{
				m_eLoadStatus = ToolSetLoadStatus.Loading;
				ClearDeleteItems();
				XmlNodeList oList = pXmlNode.SelectNodes("ToolChestItem");
				if (oList != null)
				{
					foreach (XmlNode oNode in oList)
					{
						ToolChestItem oItem = ToolChestItem.CreateFromXml(m_oRedline, oNode);
						if (oItem != null)
						{
							this.AddItem(oItem);
						}
					}
				}

				// Recents have no file load step, so reading the user settings completes their
				// load. Other sets stay in Loading until SetLoadStatus is called.
				if (this.IsRecents)
				{
					m_eLoadStatus = ToolSetLoadStatus.Success;
				}
			}
		}


		/// <summary>
		/// Saves the tool chest to the current user's XML file
		/// </summary>
		/// <param name="pXmlTextWriter">The writer to attach the tool chest to</param>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
            // Wait until done loading, but not forever...
            int iMaxTries = 8;
            // Polls at most 8 times, 250 ms apart, so a save waits about two seconds for a load.
            // After that it writes whatever rows exist, which may be a partial set.
            while (m_eLoadStatus == ToolSetLoadStatus.Loading && iMaxTries-- > 0)
			{
				Thread.Sleep(250);
			}

			lock (m_oSyncRoot)
			{
                foreach (ToolChestRow oRow in m_oRows)
                {
                    foreach (ToolChestItem oItem in oRow.Items)
					{
						pXmlTextWriter.WriteStartElement("ToolChestItem");
						oItem.SaveToXml(pXmlTextWriter);
						pXmlTextWriter.WriteEndElement();
					}
				}
			}
		}

		/// <summary>
		/// Ensures the hover item is cleared.  Locks the object and then simply calls "ShowHover"
		/// </summary>
		internal void ClearHover()
		{
			lock (m_oSyncRoot)
			{
				// pAllowChanges is false here, so only the hover is cleared.
				ShowHover(Point.Empty, false);
			}
		}

		/// <summary>
		/// Shows the hover ToolChestItem that was under this mouse.
		/// </summary>
		/// <param name="rPanPos">The pan position</param>
		/// <returns>The tool chest itme under the mouse</returns>
		internal ToolChestItem ShowHover(int rPanPos)
		{
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					// Tool chest isn't open - return nothing
					if (!m_bCollapsed && !m_bHidden)
					{
						ToolChestItem oReturn = null;
						ToolChestItem oRowItem = null;

						// Every row is asked, so each row can update its own hover state. The last
						// row that reports an item wins.
						foreach (ToolChestRow oRow in m_oRows)
						{
							oRowItem = oRow.ShowHover(rPanPos);
							if (oRowItem != null)
							{
								oReturn = oRowItem;
							}
						}
						m_oHoverItem = oReturn;
					}
					else
					{
						m_oHoverItem = null;
					}

					return  m_oHoverItem;
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			return null;
        }

        /// <summary>
        /// Returns the ToolChestItem that is under this mouse.
        /// </summary>
        /// <param name="pMouseLocation">The mouse location, in screen space</param>
        /// <returns>The tool chest itme under the mouse</returns>
        internal ToolChestItem ShowHover(Point pMouseLocation)
        {
            if (Monitor.TryEnter(m_oSyncRoot))
            {
                try
                {
                    // If mouse is over me, and not closed then check for part hover
                    if (!m_bCollapsed && !m_bHidden && m_rIconRectangle.Contains(pMouseLocation))
                    {
                        // Unlike the other ShowHover overloads, this one only looks up the item.
                        // It does not change any hover state.
                        foreach (ToolChestRow oRow in m_oRows)
                        {
                            ToolChestItem oRowItem = oRow.GetItemAt(pMouseLocation);
                            if (oRowItem != null)
                            {
                                return oRowItem;
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(m_oSyncRoot);
                }
            }
            return null;
        }

		/// <summary>
		/// Shows the hover ToolChestItem that was under this mouse.
		/// </summary>
		/// <param name="pMouseLocation">The mouse location, in screen space</param>
		/// <returns>The tool chest itme under the mouse</returns>
		internal ToolChestItem ShowHover(Point pMouseLocation, bool pAllowChanges)
		{
			if (Monitor.TryEnter(m_oSyncRoot))
			{
				try
				{
					if (pAllowChanges)
					{   
						// Click checks go in priority order: close box, then lock box, then
						// header. A click on the lock box does not also collapse the chest.
						if (m_oCloseBox.Contains(pMouseLocation))
						{
							Hidden = true;
						}
						else if (m_bLockable && m_oLockBox.Contains(pMouseLocation))
						{
							LockedByMe = !LockedByMe;
						}
						else if (m_rHeaderRectangle.Contains(pMouseLocation))
						{
							m_bCollapsed = !m_bCollapsed;
						}
					}

					// Only an open tool chest under the mouse can have a hover item
					if (!m_bCollapsed && !m_bHidden && m_rIconRectangle.Contains(pMouseLocation))
					{
						ToolChestItem oReturn = null;
						ToolChestItem oRowItem = null;

						foreach (ToolChestRow oRow in m_oRows)
						{
							oRowItem = oRow.ShowHover(pMouseLocation);
							if (oRowItem != null)
							{
								oReturn = oRowItem;
							}
						}
						if (oReturn != null)
						{
							// Must come after the locked test so the item sees the current lock
							// state.
							oReturn.OpenAssignPropertyIfLocked(LockedByMe);
						}
						m_oHoverItem = oReturn;

						return oReturn;
					}

					// Members with no hover
					else
					{
						// Clearing every row keeps a stale highlight from staying on when the
						// mouse leaves or the chest closes.
						foreach (ToolChestRow oRow in m_oRows)
						{
							oRow.ShowHover(Point.Empty);
						}
						m_oHoverItem = null;
					}

					return null;
				}
				finally
				{
					Monitor.Exit(m_oSyncRoot);
				}
			}
			return null;
		}


		/// <summary>
		/// Gets the current tool chest item being hovered over
		/// </summary>
		internal ToolChestItem HoverItem
		{
			get
			{
				return m_oHoverItem;
			}
		}

		/// <summary>
		/// Adds an item to the start of the first row in this tool chest and
		/// refreshes the layout of the entire tool chest.
		/// </summary>
		/// <param name="pToolChestItem">The item to add</param>
		/// <returns></returns>
		internal virtual bool AddItem(ToolChestItem pToolChestItem)
		{
			return false;
		}

		/// <summary>
		/// Inserts an item to the desired position the first row in this tool chest and
		/// refreshes the layout of the entire tool chest.
		/// </summary>
		/// <param name="pIndex">The index of the item before which the item is to be inserted.</param>
		/// <param name="pToolChestItem">The item to add</param>
		/// <returns></returns>
		internal virtual bool InsertItem(int pIndex, ToolChestItem pToolChestItem)
		{
			return false;
		}


		/// <summary>
		/// Clears and deletes the items of every row in this tool chest.
		/// </summary>
		internal virtual void ClearDeleteItems()
		{
			lock (m_oSyncRoot)
			{
				if (m_oRows != null)
				{
					foreach (ToolChestRow oRow in m_oRows)
					{
						oRow.ClearDeleteItems();
					}
				}
			}
		}


		/// <summary>
		/// Unlocks and reloads tool set if locked by me and last save not flushed
		/// to original source file.
		/// </summary>
        internal void UnloadToFile()
        {
            lock (m_oSyncRoot)
            {
                if (m_bLockedByMe)
                {
                    // Only tool sets, not recents, can be locked
                    if (this is ToolChestViewToolSet)
                    {
                        // Save changes if any and reload before unlock
                        if (m_bDirty)
                        {
                            // Dirty is cleared before unlocking, so the unlock does not save. The
                            // reload then discards the in-memory edits.
                            m_bDirty = false;
                            LockedByMe = false;
                            (this as ToolChestViewToolSet).LoadFromFile(true);
                        }
                        else
                        {
                            LockedByMe = false;
                        }
                    }
                }
            }
        }



		/// <summary>
		/// Draws this tool chest
		/// </summary>
		/// <param name="g">The graphics surface to draw upon</param>
		/// <param name="pHeaderFont">The font used to draw the header</param>
		public void Draw(Graphics g, Font pHeaderFont)
		{
			if (m_bHidden)
				return;


			///
			/// Draw the header
			///
			DrawingUtil.DrawHeader(g, m_rHeaderRectangle);

			Rectangle oArrowBox = DrawingUtil.DrawCollapseButton(g, m_rHeaderRectangle, m_bCollapsed, DrawingUtil.DrawingJustificationEnu.Left);


			///
			/// Draw the close box
			///
			int iTextWidth = m_rHeaderRectangle.Width;
			// The close box and lock box are recorded while drawing, so the hit tests in ShowHover
			// use the last drawn positions.
			m_oCloseBox = DrawingUtil.DrawCloseButton(g, m_rHeaderRectangle, DrawingUtil.DrawingJustificationEnu.Right);



			///
			///	Draw the lock box
			///
			if (m_bLockable)
			{
				// The lock box is placed left of the close box with an 8-pixel gap. The title then
				// ends 8 pixels before the leftmost button.
				m_oLockBox = DrawingUtil.DrawLockButton(g, m_rHeaderRectangle, DrawingUtil.DrawingJustificationEnu.Right, !m_bLockedByMe, m_oCloseBox.Width + 8);

				// Adjust dist of title
				iTextWidth =  m_oLockBox.X - 8;
			}
			else
			{
				m_oLockBox = Rectangle.Empty;
				iTextWidth = m_oCloseBox.X - 8;
			}



			///
			///	Draw the title
			///
			int iTextX = oArrowBox.X + oArrowBox.Width + 8;
			int iTextY = m_rHeaderRectangle.Y;
			int iTextWidthAdj = iTextWidth - iTextX;
			int iTextHeight = m_rHeaderRectangle.Height;
			
			// The title is skipped when the buttons leave no room for it.
			if (iTextWidthAdj > 0)
			{
				// Using a preliminary rectagle in case I want to truncate the text or add dots in the future
				Rectangle oRect = new Rectangle(iTextX, iTextY, iTextWidthAdj, iTextHeight);
                DrawingUtil.DrawText(g, pHeaderFont, m_sTitle, oRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, false);
			}


			///
			/// Draw the icon area
			///
			if (!m_bCollapsed)
			{
				g.FillRectangle(SystemBrushes.Control, m_rIconRectangle);

				// Flag for load status
                string sMsg = null;
				switch (Status)
				{
					case ToolChestView.ToolSetLoadStatus.None:
                        sMsg = Properties.Resources.strSTR_LISTED_ONLY();
						break;

					case ToolChestView.ToolSetLoadStatus.Error:
                        sMsg = Properties.Resources.ToolSetMissingOrCorruptWarning();
						break;

                    // Probably still loading, wait for load!
                    case ToolChestView.ToolSetLoadStatus.Loading:
                        sMsg = Properties.Resources.strLISTED_CURRENTLY_LOADING();
                        break;

					case ToolChestView.ToolSetLoadStatus.Success:
                        sMsg = null;
						break;
				}


                // Draw the error if any
                if (sMsg != null)
                {
                    Size sizeText = DrawingUtil.MeasureText(pHeaderFont, sMsg, m_rIconRectangle.Width);
                    // The status message is centred in the icon area. An area 200 wide with text
                    // 80 wide starts 60 pixels in.
                    Point pPoint = new Point((m_rIconRectangle.Width - sizeText.Width) / 2 + m_rIconRectangle.X,
                        (m_rIconRectangle.Height - sizeText.Height) / 2 + m_rIconRectangle.Y);
                    DrawingUtil.DrawText(g, pHeaderFont, sMsg, pPoint, Color.Red);
                }
                else
                {
                    // See if we can get out of the way of current load/saving operation...
                    if (Monitor.TryEnter(m_oSyncRoot))
                    {
                        try
                        {
                            foreach (ToolChestRow oRow in m_oRows)
                            {
                                oRow.Draw(g);
                            }
                        }
                        finally
                        {
                            Monitor.Exit(m_oSyncRoot);
                        }
                    }
                }
			}

			
			// Draw a border around the ouside of the docked maindock away from redline
			if (m_oDockTabToolChest.DockSide == DockSideEnu.Bottom)
			{
                g.DrawLine( Pens.DarkGray, m_rHeaderRectangle.X, m_rHeaderRectangle.Y,
                    m_rHeaderRectangle.X, m_rHeaderRectangle.Y + this.Height);
			}
		}

        #region Toolset Status

        /// <summary>
        /// All the possibilities of the status of a ToolSet file.
        /// </summary>
        public enum ToolSetLoadStatus
        {
            /// <summary>
            /// The load has yet to be attempted, can occur if first time Redline is opened.
            /// </summary>
            None,

			/// <summary>
			/// The load is underway by another thread, ie either loading or saving.
			/// </summary>
			Loading,

            /// <summary>
            /// The loaded file was read successfully, if loaded again then will have new 
            /// profile preferences.
            /// </summary>
            Success,

            /// <summary>
            /// There was trouble loading the file, perhaps it is missing, or bad file info syntax, 
            /// or invalid tool type.
            /// </summary>
            Error,
        }

        #endregion Toolset Status

		#endregion



	}
}
