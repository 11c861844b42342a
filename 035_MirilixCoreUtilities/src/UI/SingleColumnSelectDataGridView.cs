/*
 * Keeps a DataGridView's selection inside one column. When a selection change spans several
 * columns, the override rebuilds it as the same rows in the column selected before, or in the
 * first selected cell's column if no column was recorded. The column of the resulting selection is
 * stored for the next change and exposed through SelectedColumn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    public class SingleColumnSelectDataGridView : DataGridView
    {
        private bool _isInOnSelectionChanged;
        private int _indexSelectedColumn;
        private IContainer components;

        public SingleColumnSelectDataGridView()
        {
            InitializeComponent();
            _isInOnSelectionChanged = false;
            _indexSelectedColumn = -1;
        }

        private bool IsSingleColumnSelection
        {
            get
            {
                if (SelectedCells.Count == 0)
                    return false;

                return !SelectedCells.Cast<DataGridViewCell>().Any(cell => cell.ColumnIndex != SelectedCells[0].ColumnIndex);
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            bool bEntered = false;
            try
            {
                // A guard flag stops the re-entrant calls raised while cells are reselected below.
                // The finally block still records the column and raises the base event on every
                // call, early returns included.
                if (_isInOnSelectionChanged || SelectedCells.Count == 0 || IsSingleColumnSelection)
                    return;

                _isInOnSelectionChanged = true;
                bEntered = true;

                int iColumn = _indexSelectedColumn >= 0 ? _indexSelectedColumn : SelectedCells[0].ColumnIndex;
                // Row indexes are copied before ClearSelection empties SelectedCells. A row
                // selected in several columns appears more than once here, which only reselects
                // the same cell.
                List<int> arrRows = SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).ToList();
                ClearSelection();

                foreach (int iRow in arrRows)
                    Rows[iRow].Cells[iColumn].Selected = true;
            }
            finally
            {
                if (bEntered)
                    _isInOnSelectionChanged = false;
                _indexSelectedColumn = SelectedCells.Count > 0 ? SelectedCells[0].ColumnIndex : -1;
                base.OnSelectionChanged(e);
            }
        }

        public int SelectedColumn
        {
            get { return _indexSelectedColumn; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
