using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Shows the properties of one session document, read-only, under the document's file name.
    /// </summary>
    public class DialogStudioDocumentProperties : Dialog
    {
        private PropertyGrid propertyGrid;

        public DialogStudioDocumentProperties()
        {
            InitializeComponent();
        }

        public void Initialize(ISessionDocument pDocument)
        {
            ShowProperties(pDocument, pDocument.FileName);
        }

        private void ShowProperties(object pDocument, string pFileName)
        {
            Text = string.Format("{0} - {1}", Resources.StrProperties, pFileName);
            TypeDescriptor.AddAttributes(pDocument, new ReadOnlyAttribute(true));
            propertyGrid.SelectedObject = pDocument;
        }

        private void InitializeComponent()
        {
            propertyGrid = new PropertyGrid();
            SuspendLayout();
            propertyGrid.Location = new Point(12, 12);
            propertyGrid.Size = new Size(ClientSize.Width - 24, ClientSize.Height - 60);
            propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertyGrid.ToolbarVisible = false;
            propertyGrid.Name = "propertyGrid";
            Controls.Add(propertyGrid);
            Name = "DialogStudioDocumentProperties";
            ResumeLayout(false);
        }
    }
}
