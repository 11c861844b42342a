/*
 * Keeps a DataGridView's selection inside a single column. Whenever a change leaves cells in more
 * than one column, OnSelectionChanged collapses the selection onto one column in the same rows. It
 * then records that column so SelectedColumn can report it and the next collapse can reuse it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;

namespace Mirilix.Core.Utilities.UI
{
    public class SingleColumnSelectDataGridView : DataGridView
    {
        #region Private Fields

        /// <summary>
        /// Set while OnSelectionChanged rebuilds the selection. ClearSelection and each Selected
        /// assignment raise SelectionChanged again, and this flag makes those nested calls return
        /// at once.
        /// </summary>
        private bool _isInOnSelectionChanged;
        /// <summary>
        /// Column of the first selected cell after the last change, or -1 when nothing is selected.
        /// </summary>
        private int _indexSelectedColumn;

        #endregion

        #region Constructor

        public SingleColumnSelectDataGridView()
        {
            InitializeComponent();
            _isInOnSelectionChanged = false;
            _indexSelectedColumn = -1;
        }

        #endregion

        #region Private Properties

        private bool IsSingleColumnSelection
        {
            get
            {
                if (SelectedCells.Count == 0)
                    return false;

                // True only when every selected cell has the same column as SelectedCells[0].
                return !SelectedCells.Cast<DataGridViewCell>().Any(cell => cell.ColumnIndex != SelectedCells[0].ColumnIndex);
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnSelectionChanged(EventArgs e)
        {
            bool bEntered = false;
            try
            {
                if (_isInOnSelectionChanged || SelectedCells.Count == 0 || IsSingleColumnSelection)
                    return;

                _isInOnSelectionChanged = true;
                bEntered = true;
                // The column already held wins, so adding a cell from column 4 to a selection in
                // column 2 selects that row's column-2 cell instead.
                var columnIndex = _indexSelectedColumn >= 0 ? _indexSelectedColumn : SelectedCells[0].ColumnIndex;
                var rowIndicies = SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).ToList();

                ClearSelection();

                foreach (var rowIndex in rowIndicies)
                {
                    Rows[rowIndex].Cells[columnIndex].Selected = true;
                }
            }
            finally
            {
                // Only the outermost call clears the guard. Nested calls still update the column
                // and raise SelectionChanged to subscribers.
                if (bEntered)
                    _isInOnSelectionChanged = false;
                _indexSelectedColumn = SelectedCells.Count > 0 ? SelectedCells[0].ColumnIndex : -1;
                base.OnSelectionChanged(e);
            }
        }

        #endregion

        #region Public Properties

        public int SelectedColumn
        {
            get { return this._indexSelectedColumn; }
        }

        #endregion

        #region IDispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
