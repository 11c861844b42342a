using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// The steps of a bombardment run in the order they run: markups added, deleted, undone and
    /// redone, and documents saved and closed. A delete acts on the markup last added; undo and
    /// redo follow the steps as the document's undo stack holds them, so an undo takes back the
    /// latest markup step not yet undone and a redo puts back the latest undone one. A markup in
    /// another document starts a new stack.
    /// </summary>
    internal class BombardmentTransactionLog : IEnumerable<IBombTrans>
    {
        private readonly List<IBombTrans> _transactions = new List<IBombTrans>();
        private readonly Stack<BombTransMarkup> _undoStack = new Stack<BombTransMarkup>();
        private readonly Stack<BombTransMarkup> _redoStack = new Stack<BombTransMarkup>();
        private BombTransMarkup _lastAdded;

        public void AddBombTrans(IBombTrans pBombTrans)
        {
            _transactions.Add(pBombTrans);

            var markup = pBombTrans as BombTransMarkup;
            if (markup != null && markup.AnnotAction == AnnotationActionType.Add)
            {
                if (_lastAdded != null && string.Compare(_lastAdded.FileName, markup.FileName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _undoStack.Clear();
                }

                _lastAdded = markup;
                Done(markup);
            }
        }

        public void AddDelete()
        {
            if (_lastAdded == null) return;

            var delete = new BombTransMarkup(_lastAdded, AnnotationActionType.Delete);
            _transactions.Add(delete);
            Done(delete);
        }

        public void AddUndo()
        {
            if (_undoStack.Count == 0) return;

            var undone = _undoStack.Pop();
            _redoStack.Push(undone);
            _transactions.Add(new BombTransMarkup(undone, undone.AnnotAction == AnnotationActionType.Add ? AnnotationActionType.UndoAdd
                                                        : undone.AnnotAction == AnnotationActionType.Delete ? AnnotationActionType.UndoDelete
                                                        : AnnotationActionType.UndoEdit));
        }

        public void AddRedo()
        {
            if (_redoStack.Count == 0) return;

            var redone = _redoStack.Pop();
            _undoStack.Push(redone);
            _transactions.Add(new BombTransMarkup(redone, redone.AnnotAction == AnnotationActionType.Add ? AnnotationActionType.RedoAdd
                                                        : redone.AnnotAction == AnnotationActionType.Delete ? AnnotationActionType.RedoDelete
                                                        : AnnotationActionType.RedoEdit));
        }

        /// <summary>
        /// Writes the steps, one a line, to a new file in the program's log folder and returns its
        /// path.
        /// </summary>
        public string SaveTransactionLog()
        {
            string path = NewLogFilePath("Steps");
            using (var writer = new StreamWriter(path))
            {
                foreach (var trans in _transactions)
                {
                    trans.ToTextWriter(writer);
                }
            }

            return path;
        }

        /// <summary>
        /// A new file "AnnotationBombardment (time) (pKind).log" in the program's log folder (the
        /// temporary folder when the program sets none).
        /// </summary>
        internal static string NewLogFilePath(string pKind)
        {
            string folder = UtilitiesFactory.Worker?.LogFolder;
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.GetTempPath();
            }

            Directory.CreateDirectory(folder);
            return Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "AnnotationBombardment {0:yyyyMMdd-HHmmss-fff} {1}.log", DateTime.Now, pKind));
        }

        public IEnumerator<IBombTrans> GetEnumerator()
        {
            return _transactions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A new markup step is on the stack: what was undone before it can no longer be redone.
        /// </summary>
        private void Done(BombTransMarkup pMarkup)
        {
            _undoStack.Push(pMarkup);
            _redoStack.Clear();
        }
    }
}
