/*
 * Wraps one document transaction as a history entry: it exposes the transaction's visibility,
 * builds a menu entry for it only when it is visible, and on undo or redo first restores the
 * transaction's page position through the resolver when one was given.
 */
using System.Windows;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Support.Undo
{
    internal class UndoItem
    {
        protected UndoDocument m_oUndoDocument;
        
        protected readonly PagePositionResolver _pagePositionResolver;

        private DradeZa.DocumentTransaction m_oDocTrans;

        public UndoItem(UndoDocument pUndoDocument, DradeZa.DocumentTransaction pDocTrans, PagePositionResolver pPagePostionResolver)
        {
            m_oUndoDocument = pUndoDocument;
            m_oDocTrans = pDocTrans;
            _pagePositionResolver = pPagePostionResolver;
        }

        /// <summary>
        /// Makes a hidden transaction visible; AddUndo calls this for the first edit so that edit
        /// shows in the history.
        /// </summary>
        internal void ForceVisible()
        {
            if (m_oDocTrans.Visible == false)
            {
                m_oDocTrans.Visible = true;
            }
        }

        internal DradeZa.DocumentTransaction DocumentTransaction { get { return m_oDocTrans; } }

        /// <summary>
        /// Returns null for a hidden transaction, which the menu builders skip; the Tag lets the
        /// click handler and DetachMenuItemEvent find this item.
        /// </summary>
        internal NorraReltripMenuItem BuildToolStripMenuItem()
        {
            NorraReltripMenuItem oItem = null;

            if (m_oDocTrans.Visible == true)
            {
                oItem = new NorraReltripMenuItem(m_oDocTrans.Text, m_oDocTrans.TransactionImageName, m_oUndoDocument.UndoRedoItemClickHandler);
                oItem.Tag = this;
            }

            return oItem;
        }

        internal static void DetachMenuItemEvent(ToolStripItem pToolStripItem)
        {
            UndoItem oUndoItem = pToolStripItem?.Tag as UndoItem;

            if (oUndoItem != null)
            {
                pToolStripItem.Click -= oUndoItem.m_oUndoDocument.UndoRedoItemClickHandler;
            }
        }

        public DocTransRebuildEnum Undo()
        {
            // The page position is applied before the transaction itself is undone; an item
            // without a resolver skips this step.
            _pagePositionResolver?.ApplyPagePostion(m_oDocTrans?.GetPagePosition() as PagePosition);
            return m_oDocTrans.Undo();
        }

        public DocTransRebuildEnum Redo()
        {
            _pagePositionResolver?.ApplyPagePostion(m_oDocTrans?.GetPagePosition() as PagePosition);
            return m_oDocTrans.Redo();
        }

        /// <summary>
        /// Drops both references; after this Undo, Redo and BuildToolStripMenuItem would throw
        /// NullReferenceException.
        /// </summary>
        internal void Close()
        {
            m_oDocTrans = null;
            m_oUndoDocument = null;
        }
    }
}
