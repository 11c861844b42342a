using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.FileManager;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Hover pop-up, 400 pixels wide, that previews a list item's file: its name, where it is and,
    /// for a file on disk, its size and last change. The mouse entering and leaving the pop-up is
    /// reported to the container, which keeps the pop-up open while the mouse is over it.
    /// </summary>
    public class ItemPreviewDropDown : ToolStripDropDown
    {
        private const int PREVIEW_WIDTH = 400;

        private IItemPreviewContainer m_oContainer;
        private readonly Label m_oLabel;

        public ItemPreviewDropDown(IItemPreviewContainer pContainer)
        {
            Padding = new Padding(0);
            Margin = new Padding(0);
            AutoClose = false;

            m_oLabel = new Label();
            m_oLabel.AutoSize = false;
            m_oLabel.Padding = new Padding(6);
            m_oLabel.Size = new Size(PREVIEW_WIDTH, 80);
            m_oLabel.MouseEnter += (sender, e) => OnPreviewMouseEnter();
            m_oLabel.MouseLeave += (sender, e) => OnPreviewMouseLeave();

            var host = new ToolStripControlHost(m_oLabel);
            host.Margin = new Padding(0);
            host.Padding = new Padding(0);
            Items.Add(host);

            SetContainer(pContainer);
        }

        public void SetContainer(IItemPreviewContainer pContainer)
        {
            m_oContainer = pContainer;
        }

        /// <summary>
        /// Clears the previewed item before another one is set.
        /// </summary>
        public void Reset()
        {
            m_oLabel.Text = string.Empty;
        }

        public void SetFile(IBaseItem pBaseItem)
        {
            if (pBaseItem == null)
            {
                Reset();
                return;
            }

            string text = pBaseItem.Name + Environment.NewLine + pBaseItem.FullPathSimple;

            string localPath = pBaseItem.LocalPath;
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                var fileInfo = new FileInfo(localPath);
                text += Environment.NewLine + StudioClientUtil.FormatByteSize(fileInfo.Length)
                      + Environment.NewLine + fileInfo.LastWriteTime.ToString();
            }

            m_oLabel.Text = text;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            OnPreviewMouseEnter();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            OnPreviewMouseLeave();
        }

        private void OnPreviewMouseEnter()
        {
            if (m_oContainer != null)
                m_oContainer.PreviewMouseEnter();
        }

        private void OnPreviewMouseLeave()
        {
            if (m_oContainer != null)
                m_oContainer.PreviewMouseLeave();
        }
    }
}
