namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Mirilix.Core.Localization;
    using Mirilix.Windows.Dialogs;
    using Mirilix.Windows.Dialogs.Wizard;

    /// <summary>
    /// First page of the drawing log wizard: lists the log's columns in order and lets the user
    /// pick which of them are shown.
    /// </summary>
    public class DrawingLogColumnsPage : UserControl, IWizardPage
    {
        private readonly DrawingLogWizard _wizard;
        private readonly CheckedListBox _columns;

        public DrawingLogColumnsPage(DrawingLogWizard pWizard)
        {
            _wizard = pWizard;
            _columns = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            _columns.ItemCheck += (s, e) => BeginInvoke(new Action(UpdateNext));
            Controls.Add(_columns);
        }

        public Action<bool> EnableNext { get; set; }

        public Control PageControl
        {
            get { return this; }
        }

        public string Instructions
        {
            get { return CoreLoc.Translated.StrColumns; }
        }

        /// <summary>
        /// At least one column must stay shown.
        /// </summary>
        public bool ValidatePage()
        {
            return _columns.CheckedItems.Count > 0;
        }

        /// <summary>
        /// Reads the columns from the set the first time the page is shown.
        /// </summary>
        public void OnPageShown()
        {
            PageSetDrawingLogOptions options = _wizard.Options;
            if (options.Columns.Count == 0)
                options.DoInitializeColumns(new DialogProgressViewModel(CoreLoc.Translated.StrExportDrawingLog));
            _columns.Items.Clear();
            foreach (ColumnInfo column in options.Columns.OrderBy(c => c.Index))
                _columns.Items.Add(new ColumnItem(column), column.IsVisible);
            UpdateNext();
        }

        public void OnPageSave()
        {
            for (int i = 0; i < _columns.Items.Count; i++)
                ((ColumnItem)_columns.Items[i]).Column.IsVisible = _columns.GetItemChecked(i);
        }

        public void OnPageClosed() { }

        private void UpdateNext()
        {
            EnableNext?.Invoke(ValidatePage());
        }

        private class ColumnItem
        {
            public readonly ColumnInfo Column;

            public ColumnItem(ColumnInfo pColumn)
            {
                Column = pColumn;
            }

            public override string ToString()
            {
                return string.IsNullOrEmpty(Column.Title) ? Column.Key : Column.Title;
            }
        }
    }
}
