using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// Base of the rows drawn in the file manager and the collaboration panels (recent items,
    /// session documents and attendees, project items). A row keeps the bounds it was last drawn
    /// at and its item buttons; the mouse methods hit-test the bounds shifted up by the caller's
    /// scroll offset. Subclasses draw the row and build its context menu.
    /// </summary>
    public abstract class BaseItem : IBaseItem
    {
        protected readonly IWinDMSManager m_oDMSManager;
        protected List<ItemButton> m_oButtons;
        protected ContextMenuStrip m_oContextMenu;
        protected DateTime m_oContextMenuClosed;
        protected Rectangle m_rBounds;
        protected bool m_bMouseOver;
        protected bool m_bSelected;

        protected BaseItem() : this(null)
        {
        }

        protected BaseItem(IWinDMSManager dmsManager)
        {
            m_oDMSManager = dmsManager;
            m_oButtons = new List<ItemButton>();
            m_oContextMenuClosed = DateTime.MinValue;
            m_rBounds = Rectangle.Empty;
        }

        /// <summary>
        /// True while the row's context menu is open.
        /// </summary>
        protected bool ContextMenuVisible => m_oContextMenu != null && m_oContextMenu.Visible;

        public abstract string Path { get; }

        public abstract string Name { get; }

        public virtual string LocalPath => FullPath;

        public virtual string FullPathSimple => FullPath;

        /// <summary>
        /// The path and the name joined; the path alone when there is no name, the name alone when
        /// there is no path.
        /// </summary>
        public virtual string FullPath
        {
            get
            {
                string path = Path;
                string name = Name;
                if (string.IsNullOrEmpty(name))
                    return path;
                if (string.IsNullOrEmpty(path))
                    return name;
                return System.IO.Path.Combine(path, name);
            }
        }

        public int ButtonCount => m_oButtons.Count;

        public bool Selected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }

        public Rectangle Bounds => m_rBounds;

        /// <summary>
        /// The current theme, read on each access.
        /// </summary>
        protected ITheme Theme => BBTheme.Theme;

        public void AddButton(ItemButton pItemButton)
        {
            m_oButtons.Add(pItemButton);
        }

        public void RemoveButtonAt(int pIndex)
        {
            m_oButtons.RemoveAt(pIndex);
        }

        /// <summary>
        /// Marks the row as not drawn (scrolled out or hidden), so it and its buttons take no
        /// mouse input until they are drawn again.
        /// </summary>
        public void NoDraw()
        {
            m_rBounds = Rectangle.Empty;
            m_bMouseOver = false;
            foreach (ItemButton button in m_oButtons)
                button.ClearBounds();
        }

        public virtual void CloseContextMenus()
        {
            if (m_oContextMenu != null && m_oContextMenu.Visible)
                m_oContextMenu.Close();
        }

        public abstract int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect);

        public virtual void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
        }

        /// <summary>
        /// Tints the row's bounds with the theme's focus colour: lightly while the mouse is over it or its context menu
        /// is open, more while it is selected. A row in neither state is left as drawn.
        /// </summary>
        protected void DrawBackgroundFill(Graphics pGraphics)
        {
            bool hot = m_bMouseOver || m_oContextMenu != null;
            double opacity;
            if (m_bSelected)
                opacity = hot ? Theme.SelectedHoverOpacity : Theme.SelectedOpacity;
            else if (hot)
                opacity = Theme.HoverOpacity;
            else
                return;
            using (SolidBrush brush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(Theme.UIBackgroundColor, Theme.ItemFocusedColor, opacity)))
                pGraphics.FillRectangle(brush, m_rBounds);
        }

        /// <summary>
        /// Shows the tool tip of the button under the mouse, if any.
        /// </summary>
        public virtual void ShowToolTip(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset, bool pClearActivate)
        {
            Point rightTop = new Point(m_rBounds.Right, m_rBounds.Top - pScrollOffset);
            foreach (ItemButton button in m_oButtons)
            {
                if (button.ShowToolTip(pPanel, pMousePosition, rightTop))
                    return;
            }
        }

        public virtual bool MouseDrag(Control pControl, MouseEventArgs e, int pScrollOffset)
        {
            return false;
        }

        /// <summary>
        /// A release over one of the buttons runs that button; otherwise a left release over the
        /// row selects it and a right release opens its context menu. Returns whether the row took
        /// the event.
        /// </summary>
        public virtual bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset)
        {
            IItemPreviewContainer panel = sender as IItemPreviewContainer;
            foreach (ItemButton button in m_oButtons)
            {
                if (button.CheckMouseUp(panel, e, pScrollOffset))
                    return true;
            }
            if (!Hit(e.Location, pScrollOffset))
                return false;
            if (e.Button == MouseButtons.Right)
                ShowContextMenu(sender, e, pScrollOffset);
            else if (e.Button == MouseButtons.Left)
                OnMouseSelect(sender, e);
            return true;
        }

        /// <summary>
        /// A press over one of the buttons marks that button pressed; returns whether a button
        /// took the press.
        /// </summary>
        public virtual bool CheckMouseDown(object sender, MouseEventArgs e, int pScrollOffset)
        {
            IItemPreviewContainer panel = sender as IItemPreviewContainer;
            foreach (ItemButton button in m_oButtons)
            {
                if (button.CheckMouseDown(panel, e, pScrollOffset))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the mouse moved onto or off the row or one of its buttons.
        /// </summary>
        public virtual bool CheckMouseOverChanged(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset)
        {
            bool changed = false;
            bool over = Hit(pMousePosition, pScrollOffset);
            if (over != m_bMouseOver)
            {
                m_bMouseOver = over;
                changed = true;
            }
            Point shifted = new Point(pMousePosition.X, pMousePosition.Y + pScrollOffset);
            foreach (ItemButton button in m_oButtons)
                changed |= button.CheckOverChanged(pPanel, shifted);
            return changed;
        }

        public virtual Point GetToolTipShowPoint(int pScrollOffset)
        {
            return new Point(m_rBounds.Left, m_rBounds.Bottom - pScrollOffset);
        }

        /// <summary>
        /// Runs when the row is chosen with the left button; the base marks it selected.
        /// </summary>
        protected virtual void OnMouseSelect(object sender, MouseEventArgs e)
        {
            m_bSelected = true;
            (sender as IItemPreviewContainer)?.SelectionChanged(this, true);
        }

        private bool Hit(Point pPoint, int pScrollOffset)
        {
            if (m_rBounds.IsEmpty)
                return false;
            Rectangle bounds = m_rBounds;
            bounds.Offset(0, -pScrollOffset);
            return bounds.Contains(pPoint);
        }

        /// <summary>
        /// The click handler of a row's check-out entry: checks out the open document of the path
        /// and refreshes its DMS status; with no open document the path is checked out through the
        /// row's DMS manager.
        /// </summary>
        public static EventHandler MenuItemCheckout(string pFullPath, IBaseItem pItem)
        {
            return (sender, e) =>
            {
                DradeZa.Document document = FindOpenDocument(pFullPath);
                if (document?.DMSDocument is Mirilix.Framework.DMS.ADMSDocument dmsDoc)
                {
                    dmsDoc.CheckOut();
                    Revu.Application.RefreshDMSStatus(document);
                }
                else if ((pItem as BaseItem)?.m_oDMSManager is IWinDMSManager dmsManager)
                {
                    string localPath;
                    dmsManager.CheckOut(pFullPath, out localPath);
                }
            };
        }

        /// <summary>
        /// The click handler of a row's check-in entry: checks in the open document of the path with
        /// the check-in comment dialog and refreshes its DMS status and project state.
        /// </summary>
        public static EventHandler MenuItemCheckin(string pFullPath)
        {
            return (sender, e) =>
            {
                DradeZa.Document document = FindOpenDocument(pFullPath);
                if (document?.DMSDocument is Mirilix.Framework.DMS.ADMSDocument dmsDoc)
                {
                    dmsDoc.CheckInCommentDlg();
                    Revu.Application.RefreshDMSStatus(document);
                    document.Documents?.UpdatedProjectDocumentState(document);
                }
            };
        }

        /// <summary>
        /// The click handler of a row's update-server-copy entry: sends the open document of the
        /// path to the server, keeping it checked out, and refreshes its DMS status.
        /// </summary>
        public static EventHandler MenuItemUpdateServerCopy(string pFullPath)
        {
            return (sender, e) =>
            {
                DradeZa.Document document = FindOpenDocument(pFullPath);
                if (document?.DMSDocument is Mirilix.Framework.DMS.ADMSDocument dmsDoc)
                {
                    dmsDoc.UpdateCheckOut(-1);
                    Revu.Application.RefreshDMSStatus(document);
                }
            };
        }

        /// <summary>
        /// The click handler of a row's undo-check-out entry: releases the check-out of the open
        /// document of the path and refreshes its DMS status.
        /// </summary>
        public static EventHandler MenuItemUndoCheckout(string pFullPath)
        {
            return (sender, e) =>
            {
                DradeZa.Document document = FindOpenDocument(pFullPath);
                if (document?.DMSDocument is Mirilix.Framework.DMS.ADMSDocument dmsDoc)
                {
                    dmsDoc.UndoCheckOut();
                    Revu.Application.RefreshDMSStatus(document);
                }
            };
        }

        /// <summary>
        /// The open document whose file name or DMS path is the given path, or null.
        /// </summary>
        private static DradeZa.Document FindOpenDocument(string pFullPath)
        {
            foreach (DradeZa.Document document in Mirilix.Framework.Redline.Core.Documents)
            {
                if (string.Equals(document.FileName, pFullPath, StringComparison.OrdinalIgnoreCase))
                    return document;
                if (document.DMSDocument is Mirilix.Framework.DMS.ADMSDocument dmsDoc
                    && string.Equals(dmsDoc.RemoteFilePath, pFullPath, StringComparison.OrdinalIgnoreCase))
                    return document;
            }
            return null;
        }
    }
}
