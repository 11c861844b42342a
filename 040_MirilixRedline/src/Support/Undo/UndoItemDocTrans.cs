/*
 * Wraps a document transaction as an undo item. The menu text and image come from the transaction,
 * and Undo and Redo pass straight to the transaction's own Undo and Redo. The item is built with
 * the None command.
 */
using System;
using System.Drawing;
using DradeZa;
using Mirilix.Interops.Redline.Application;

namespace Mirilix.Redline.Support.Undo
{
    internal class UndoItemDocTrans : UndoItem
    {
        #region Member

        private DocumentTransaction docTrans;

        #endregion // Member


        #region Overrides

        protected override String MenuItemText
        {
            get { return docTrans.Text; }
        }

        protected override Image MenuItemImage
        {
            get { return docTrans.Image; }
        }

        #endregion // Overrides


        #region Constructor

        internal UndoItemDocTrans(Redline pRedline, UndoDocument pUndoDocument, DocumentTransaction pDocTrans)
            : base(pRedline, pUndoDocument, UndoItemCommand.None)
        {
            docTrans = pDocTrans;
            
			BuildMenuItem();
		}

        #endregion // Constructor


        #region Undo Item Override

        public override bool Undo()
        {
            return docTrans.Undo();
        }

        public override bool Redo()
        {
            return docTrans.Redo();
        }

        /// <summary>
        /// The annotation-specific undo paths do not apply to a transaction; each returns false.
        /// </summary>
        public override bool UndoAdd()
        {
            return false;
        }

        public override bool UndoEdit()
        {
            return false;
        }

        public override bool UndoDelete()
        {
            return false;
        }

        #endregion // Undo Item Override

    }
}
