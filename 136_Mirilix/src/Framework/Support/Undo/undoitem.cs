using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Framework.View;
using Mirilix.Utilities.GUI.Support;
using RES = Mirilix.Properties.Resources;

namespace Mirilix.Framework.Support.Undo
{
    /// <summary>
    /// The undo item is a link to a specific document transaction so that it can
    /// be undone or redone all as part of an overall undo item structure in the undo document
    /// engine.
    /// </summary>
    /// <gendoc>
    /// Feature:Undo/Redo
    /// </gendoc>
    class UndoItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoItem"/> class.
        /// </summary>
        /// <param name="pUndoDocument">The p undo document.</param>
        /// <param name="pDocTrans">The p doc trans.</param>
        public UndoItem(UndoDocument pUndoDocument, DocumentTransaction pDocTrans)
        {
            m_oUndoDocument = pUndoDocument;
            m_oDocTrans = pDocTrans;

            // Builds the menu entry at once, so a visible transaction always has a drop-down item
            // and a hidden one has none (MenuItem is null).
            BuildMenuItem();
        }

        /// <summary>
        /// Makes the transaction visible and rebuilds the menu item if it was hidden.
        /// </summary>
        /// Feature:Undo/Redo
        internal void EnsureVisible()
        {
            // Only a hidden transaction needs the rebuild; a visible one already has its menu
            // item, and rebuilding it would add a second click handler to a fresh item.
            if (!m_oDocTrans.Visible)
            {
                m_oDocTrans.Visible = true;
                BuildMenuItem();
            }
        }
        /// <summary>
        /// Builds the menu item.
        /// </summary>
        protected void BuildMenuItem()
        {
            // Hidden transactions get no menu item, so BuildUndoMenu and BuildRedoMenu skip them
            // and they are undone or redone only together with a visible neighbour.
            if (m_oDocTrans.Visible)
            {
                m_oToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                m_oToolStripMenuItem.Text = MenuItemText;
                m_oToolStripMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // The tag links the clicked item back to this UndoItem; OnMenuItemClick reads it
                // to find how far to step.
                m_oToolStripMenuItem.Tag = this;
                m_oToolStripMenuItem.Image = MenuItemImage;
                m_oToolStripMenuItem.Visible = m_oDocTrans.Visible;
                // This handler has to be removed through DetachMenuItem before the item is
                // dropped, or the menu item keeps the UndoDocument reachable.
                m_oToolStripMenuItem.Click += new EventHandler(m_oUndoDocument.OnMenuItemClick);
            }
            else
                m_oToolStripMenuItem = null;
        }

        /// <summary>
        /// Detaches the menu item from its click handler.
        /// </summary>
        internal void DetachMenuItem()
        {
            if (m_oToolStripMenuItem != null)
                m_oToolStripMenuItem.Click -= m_oUndoDocument.OnMenuItemClick;
        }

        /// <summary>
        /// Gets the menu item text.
        /// </summary>
        /// <value>The menu item text.</value>
        protected string MenuItemText
        {
            get { return m_oDocTrans.Text; }
        }

        /// <summary>
        /// Gets the image for the menu item.
        /// </summary>
        /// <value>The menu item image.</value>
        protected System.Drawing.Image MenuItemImage
        {
            get
            {
                // Transactions without an image show a text-only menu entry.
                if (String.IsNullOrEmpty(this.m_oDocTrans.TransactionImageName))
                    return null;
                // The image name is the markup type the step was recorded for.
                return Mirilix.Framework.Support.Annotations.AnnotationImages.GetImage((DradeZa.Annotations.AnnotationTypeEnu)Enum.Parse(typeof(DradeZa.Annotations.AnnotationTypeEnu), m_oDocTrans.TransactionImageName));
            }
        }

         /// <summary>
        /// Gets the doc trans.
        /// </summary>
        /// <value>The doc trans.</value>
        internal DocumentTransaction DocumentTransaction
        {
            get { return m_oDocTrans; }
        }

        /// <summary>
        /// Gets the tool strip menu item.
        /// </summary>
        /// <value>The tool strip menu item.</value>
        internal ToolStripMenuItem MenuItem
        {
            get { return m_oToolStripMenuItem; }
        }

        #region Support methods and properties

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        /// <returns>DocTransRebuildEnum</returns>
        public DocTransRebuildEnum Undo()
        {
            var dc = Redline.Core.ActiveDocumentContext;
            if(dc != null)
            {
                // The page is moved only when the transaction belongs to the document in the
                // active view, so undoing in a background document does not scroll the view the
                // user is looking at.
                if(dc.Document == this.m_oDocTrans.Document)
                {
                    var position = m_oDocTrans.GetPagePosition() as DocumentContext.PagePosition;
                    if(position != null)
                    {
                        // A position saved from another context of the same document is not
                        // applied here.
                        if(position.DocumentContext == dc)
                        {
                            position.ApplyPosition(false);
                        }
                    }
                }
            }

            // The page move comes first so the change is undone on the page the user is looking
            // at.
            return m_oDocTrans.Undo();
        }

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        /// <returns></returns>
        public DocTransRebuildEnum Redo()
        {
            var dc = Redline.Core.ActiveDocumentContext;
            if (dc != null)
            {
                if (dc.Document == this.m_oDocTrans.Document)
                {
                    // Same check as in Undo: move the page only for the active document and its
                    // own view context.
                    var position = m_oDocTrans.GetPagePosition() as DocumentContext.PagePosition;
                    if (position != null)
                    {
                        if (position.DocumentContext == dc)
                        {
                            position.ApplyPosition(false);
                        }
                    }
                }
            }

            // The page move comes first so the change is redone on the page the user is looking
            // at.
            return m_oDocTrans.Redo();
        }
 
        /// <summary>
        /// Destroys this instance.
        /// </summary>
        internal void Destroy()
        {
            // Clears the references only; the caller must detach the click handler first, as
            // UndoDocument.Clear does.
            m_oDocTrans = null;
            if (m_oToolStripMenuItem != null)
                m_oToolStripMenuItem.Tag = null;
            m_oToolStripMenuItem = null;
            m_oUndoDocument = null;
        }

        #endregion Support methods and properties

        #region protected members

        /// <summary>
        /// The m_o undo document
        /// </summary>
        protected UndoDocument m_oUndoDocument;
        /// <summary>
        /// The m_o tool strip menu item
        /// </summary>
        protected ToolStripMenuItem m_oToolStripMenuItem;
        /// <summary>
        /// The m_o doc trans
        /// </summary>
        DocumentTransaction m_oDocTrans;

        #endregion
    }
}
