using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Shows a project item's properties: name, location and creation date, and for a file its size,
    /// version and state.
    /// </summary>
    public class DialogProperties : Dialog
    {
        private ListView listViewProperties;
        private ColumnHeader columnName;
        private ColumnHeader columnValue;

        public DialogProperties(IStudioProjectItem pItem)
        {
            InitializeComponent();

            Add(Properties.Resources.StrName, pItem.Name);
            Add(Properties.Resources.StrLocation, pItem.Path);
            Add(Properties.Resources.StrCreated, pItem.Created.ToString());

            var file = pItem as IStudioProjectFile;
            if (file != null)
            {
                Add(Properties.Resources.StrSize, StudioClientUtil.FormatByteSize(file.Size));
                Add(Properties.Resources.StrVersion, file.VersionNumber);
                Add(Properties.Resources.StrStatus, file.State.ToString());
                if (!string.IsNullOrEmpty(file.LockOwner))
                    Add(Properties.Resources.StrCheckedOutBy, file.LockOwner);
            }
        }

        private void Add(string pName, string pValue)
        {
            var item = new ListViewItem(pName);
            item.SubItems.Add(pValue ?? string.Empty);
            listViewProperties.Items.Add(item);
        }

        private void InitializeComponent()
        {
            listViewProperties = new ListView();
            columnName = new ColumnHeader();
            columnValue = new ColumnHeader();
            SuspendLayout();

            columnName.Text = Properties.Resources.StrName;
            columnName.Width = 120;
            columnValue.Text = string.Empty;
            columnValue.Width = 240;

            listViewProperties.Columns.AddRange(new[] { columnName, columnValue });
            listViewProperties.FullRowSelect = true;
            listViewProperties.HeaderStyle = ColumnHeaderStyle.None;
            listViewProperties.Location = new Point(12, 12);
            listViewProperties.Name = "listViewProperties";
            listViewProperties.Size = new Size(380, 180);
            listViewProperties.View = System.Windows.Forms.View.Details;

            buttonOK.Location = new Point(236, 202);
            buttonCancel.Location = new Point(317, 202);

            ClientSize = new Size(404, 237);
            Controls.Add(listViewProperties);
            Name = "DialogProperties";
            Text = Properties.Resources.StrProperties;
            ResumeLayout(false);
        }
    }
}
