namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    using System;
    using System.Windows.Forms;
    using Mirilix.Core.Localization;
    using Mirilix.Windows.DMS;
    using Mirilix.Windows.View.Input;
    using Mirilix.Windows.Dialogs.Wizard;

    /// <summary>
    /// Second page of the drawing log wizard: the output type, title, destination folder and the
    /// export flags of the options.
    /// </summary>
    public class DrawingLogOptionsPage : UserControl, IWizardPage
    {
        private readonly DrawingLogWizard _wizard;
        private readonly IWinDMSManager _dmsManager;
        private readonly ComboBox _type;
        private readonly TextBox _title;
        private readonly TextBox _folder;
        private readonly CheckBox _appendDate;
        private readonly CheckBox _prependSetName;
        private readonly CheckBox _overwrite;
        private readonly CheckBox _latestOnly;
        private readonly CheckBox _hyperlink;
        private readonly CheckBox _addToSet;
        private readonly CheckBox _landscape;
        private readonly CheckBox _open;

        public DrawingLogOptionsPage(DrawingLogWizard pWizard, IShowMessage messageManager, InputManager inputManager, IWinDMSManager dmsManager)
        {
            _wizard = pWizard;
            _dmsManager = dmsManager;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            _type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(DrawingLogExportType)) };
            _title = new TextBox { Dock = DockStyle.Fill };
            _title.TextChanged += (s, e) => EnableNext?.Invoke(ValidatePage());
            _folder = new TextBox { Dock = DockStyle.Fill };
            _folder.TextChanged += (s, e) => EnableNext?.Invoke(ValidatePage());
            var browse = new Button { Text = CoreLoc.Translated.StrBrowse };
            browse.Click += Browse_Click;
            layout.Controls.Add(_type, 0, 0);
            layout.Controls.Add(_title, 1, 0);
            layout.Controls.Add(_folder, 0, 1);
            layout.Controls.Add(browse, 1, 1);
            _appendDate = AddCheck(layout, "AppendDateToTitle", CoreLoc.Translated.StrAppendDateToTitle);
            _prependSetName = AddCheck(layout, "PrependSetNameToTitle");
            _overwrite = AddCheck(layout, "OverwriteExisting", CoreLoc.Translated.StrOverwriteExisting);
            _latestOnly = AddCheck(layout, "OnlyLatestRevisions", CoreLoc.Translated.StrSelectLatestRevisions);
            _hyperlink = AddCheck(layout, "HyperlinkLogToSheets", CoreLoc.Translated.StrCreateHyperlinks);
            _addToSet = AddCheck(layout, "AddToSet");
            _landscape = AddCheck(layout, "Landscape", CoreLoc.Translated.StrLandscape);
            _open = AddCheck(layout, "ShouldOpenDocument", CoreLoc.Translated.StrOpenDocument);
            Controls.Add(layout);
        }

        private static CheckBox AddCheck(TableLayoutPanel pLayout, string pName, string pText = null)
        {
            var check = new CheckBox { Name = pName, Text = pText ?? pName, AutoSize = true };
            pLayout.Controls.Add(check);
            pLayout.SetColumnSpan(check, 2);
            return check;
        }

        public Action<bool> EnableNext { get; set; }

        public Control PageControl
        {
            get { return this; }
        }

        public string Instructions
        {
            get { return CoreLoc.Translated.StrExportDrawingLog; }
        }

        /// <summary>
        /// The log needs a title and, for a local save, a folder that exists.
        /// </summary>
        public bool ValidatePage()
        {
            if (string.IsNullOrWhiteSpace(_title.Text))
                return false;
            if (!_dmsManager.IsADMS(_folder.Text) && !System.IO.Directory.Exists(_folder.Text))
                return false;
            return true;
        }

        public void OnPageShown()
        {
            PageSetDrawingLogOptions options = _wizard.Options;
            _type.SelectedItem = options.SaveAsType;
            _title.Text = options.Title;
            _folder.Text = options.FilePath;
            _appendDate.Checked = options.AppendDateToTitle;
            _prependSetName.Checked = options.PrependSetNameToTitle;
            _overwrite.Checked = options.OverwriteExisting;
            _latestOnly.Checked = options.OnlyLatestRevisions;
            _hyperlink.Checked = options.HyperlinkLogToSheets;
            _addToSet.Checked = options.AddToSet;
            _landscape.Checked = options.Landscape;
            _open.Checked = options.ShouldOpenDocument;
            EnableNext?.Invoke(ValidatePage());
        }

        public void OnPageSave()
        {
            PageSetDrawingLogOptions options = _wizard.Options;
            options.SaveAsType = (DrawingLogExportType)_type.SelectedItem;
            options.Title = _title.Text;
            options.FilePath = _folder.Text;
            options.AppendDateToTitle = _appendDate.Checked;
            options.PrependSetNameToTitle = _prependSetName.Checked;
            options.OverwriteExisting = _overwrite.Checked;
            options.OnlyLatestRevisions = _latestOnly.Checked;
            options.HyperlinkLogToSheets = _hyperlink.Checked;
            options.AddToSet = _addToSet.Checked;
            options.Landscape = _landscape.Checked;
            options.ShouldOpenDocument = _open.Checked;
        }

        public void OnPageClosed() { }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = _folder.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _folder.Text = dialog.SelectedPath;
                    EnableNext?.Invoke(ValidatePage());
                }
            }
        }
    }
}
