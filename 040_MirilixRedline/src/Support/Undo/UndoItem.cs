/*
 * Each instance wraps one DocumentTransaction for an UndoDocument and, while that transaction is
 * visible, a menu entry that shows the transaction's text and image. The menu entry is built when
 * the item is created and rebuilt when a hidden transaction is made visible. Its click goes to the
 * owning UndoDocument's OnMenuItemClick, and DetachMenuItem unhooks that again. Undo and Redo
 * first move the document's view to the page position recorded by the transaction, then hand the
 * work to the transaction and pass back its rebuild result.
 */
namespace Mirilix.Redline.Support.Undo
{
    using DradeZa;
    using Mirilix.Redline.View;
    using Mirilix.Redline.View.DocumentTab;
    using Mirilix.Redline.View.DocumentTab.PDFTab;
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal class UndoItem
    {
        // Fields
        private DocumentTransaction m_oDocTrans;
        protected Redline m_oRedline;
        protected UndoDocument m_oUndoDocument;
        /// <summary>
        /// Null whenever the transaction is hidden, so the MenuItem property can return null.
        /// </summary>
        protected ToolStripMenuItem m_oToolStripMenuItem;

        // Methods
        public UndoItem(Redline pRedline, UndoDocument pUndoDocument, DocumentTransaction pDocTrans)
        {
            this.m_oRedline = pRedline;
            this.m_oUndoDocument = pUndoDocument;
            this.m_oDocTrans = pDocTrans;
            // Because the menu entry is built here, a transaction that starts hidden gives an item
            // with no menu entry until MakeVisible is called.
            this.BuildMenuItem();
        }

        internal void MakeVisible()
        {
            // Only a change from hidden to visible builds a menu entry; calling this on an already
            // visible item keeps its current entry.
            if (!this.m_oDocTrans.Visible)
            {
                this.m_oDocTrans.Visible = true;
                this.BuildMenuItem();
            }
        }

        protected void BuildMenuItem()
        {
            if (this.m_oDocTrans.Visible)
            {
                this.m_oToolStripMenuItem = new ToolStripMenuItem();
                this.m_oToolStripMenuItem.Text = this.MenuItemText;
                this.m_oToolStripMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // All items of one UndoDocument attach the same handler, so Tag is what ties a
                // clicked entry back to its UndoItem.
                this.m_oToolStripMenuItem.Tag = this;
                this.m_oToolStripMenuItem.Image = this.MenuItemImage;
                this.m_oToolStripMenuItem.Visible = this.m_oDocTrans.Visible;
                this.m_oToolStripMenuItem.Click += new EventHandler(this.m_oUndoDocument.OnMenuItemClick);
            }
            else
            {
                this.m_oToolStripMenuItem = null;
            }
        }

        internal void DetachMenuItem()
        {
            if (this.m_oToolStripMenuItem != null)
            {
                // Removing a freshly created delegate works because delegates compare equal by
                // target and method; the menu entry itself is left in place.
                this.m_oToolStripMenuItem.Click -= new EventHandler(this.m_oUndoDocument.OnMenuItemClick);
            }
        }

        // Properties
        protected string MenuItemText
        {
            get
            {
                return this.m_oDocTrans.Text;
            }
        }

        protected Image MenuItemImage
        {
            get
            {
                return this.m_oDocTrans.Image;
            }
        }

        internal DocumentTransaction Transaction
        {
            get
            {
                return this.m_oDocTrans;
            }
        }

        internal ToolStripMenuItem MenuItem
        {
            get
            {
                return this.m_oToolStripMenuItem;
            }
        }

        // Methods
        public DocTransRebuildEnum Undo()
        {
          // The view is moved before the change is reverted, using the position stored in the
          // transaction rather than the view's current one.
          ShowPagePosition();
          return this.m_oDocTrans.Undo();
        }

        public DocTransRebuildEnum Redo()
        {
          ShowPagePosition();
          return this.m_oDocTrans.Redo();
        }

        /// <summary>
        /// Looks up the tab of this document rather than the active tab, so the position is
        /// restored on the right view.
        /// </summary>
        private void ShowPagePosition()
        {
          PDFDocumentTab oTab = this.m_oRedline.ActiveViewManager.GetTab(this.m_oUndoDocument.Document) as PDFDocumentTab;
          if (oTab != null)
          {
            oTab.DocumentView.SetPagePosition(this.m_oDocTrans.GetPagePosition());
          }
        }
    }
}
