using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// A single column selection only data grid view.
    /// </summary>
    public class SingleColumnSelectDataGridView : DataGridView
    {
        /// <summary>
        /// Blocks re-entry, because ClearSelection and setting Selected raise SelectionChanged
        /// again while the selection is being rewritten.
        /// </summary>
        private bool _isInOnSelectionChanged;

        /// <summary>
        /// Column of the first selected cell after the last change, or -1 when nothing is selected.
        /// </summary>
        private int _indexSelectedColumn;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SingleColumnSelectDataGridView()
        {
            InitializeComponent();

            _isInOnSelectionChanged = false;

            _indexSelectedColumn = -1;
        }

        /// <summary>
        /// Are we in single column selection mode
        /// </summary>
        private bool IsSingleColumnSelection
        {
            get
            {
                if (SelectedCells.Count == 0)
                {
                    return false;
                }
                // True only when every selected cell shares the column of SelectedCells[0].
                return SelectedCells.Cast<DataGridViewCell>().Any(cell => cell.ColumnIndex != SelectedCells[0].ColumnIndex) == false;
            }
        }

        /// <summary>
        /// Don't allow more than one column to be selected at a time.
        /// 
        /// Call _base.OnSelectionChanged always.
        /// </summary>
        /// <param name="e">arguments</param>
        protected override void OnSelectionChanged(System.EventArgs e)
        {
            bool bEntered = false;
            try
            {
                if (_isInOnSelectionChanged
                    || SelectedCells.Count == 0
                    || IsSingleColumnSelection)
                {
                    return;
                }

                _isInOnSelectionChanged = true;
                bEntered = true;

                // The previously selected column wins, so a selection extended into another column
                // snaps back to the column already in use.
                int indexColumn = _indexSelectedColumn >= 0 ? _indexSelectedColumn : SelectedCells[0].ColumnIndex;

                // Row indices are copied before ClearSelection empties SelectedCells.
                var listSelectedRowIndex = SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.RowIndex).ToList();

                ClearSelection();

                foreach (int index in listSelectedRowIndex)
                {
                    // A row that had several selected cells just selects the same cell again.
                    Rows[index].Cells[indexColumn].Selected = true;
                }
            }
            finally
            {
                if (bEntered)
                {
                    _isInOnSelectionChanged = false;
                }
                // use this var to keep track of what the previously selected column was
                _indexSelectedColumn = (SelectedCells.Count > 0) ? SelectedCells[0].ColumnIndex : -1;
                // The finally also runs on the early returns, so the tracked column and the base
                // event follow every change. The outer call finishes last and records the final
                // column.
                base.OnSelectionChanged(e);
            }
        }

        /// <summary>
        /// The currently selected column, if any selection has notbeen made returns -1.
        /// </summary>
        public int SelectedColumn
        {
            get
            {
                return _indexSelectedColumn;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
