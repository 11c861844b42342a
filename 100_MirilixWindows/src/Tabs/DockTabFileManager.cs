using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.Dock;
using Mirilix.Windows.Tabs.FileManager;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The file manager tab: the pinned folders, pinned categories and recent files of the recent
    /// file manager, drawn by a RecentFilePanel. It also keeps the files that were open when the
    /// application closed, so they can be opened again.
    /// </summary>
    public class DockTabFileManager : DockTab
    {
        private const string KEY_SECTIONS = "Sections";
        private const string KEY_OPEN_FILES = "OpenFiles";
        private const string KEY_OPEN_FILE = "File";

        private readonly RecentFilePanel m_oRecentFilePanel;
        private List<string> m_oApplicationCloseFiles = new List<string>();

        public DockTabFileManager()
        {
            m_oRecentFilePanel = new RecentFilePanel { Dock = DockStyle.Fill };
            this.Controls.Add(m_oRecentFilePanel);
        }

        /// <summary>
        /// Opens again the files that were open when the application last closed.
        /// </summary>
        public void ApplicationCloseOpenFiles()
        {
            foreach (string filePath in m_oApplicationCloseFiles.ToList())
            {
                try
                {
                    Redline.Core.DMSManager.Open(filePath, false, true, out _);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// Drops the tab's tool tip and open menus before a file is opened, so nothing of the
        /// panel stays over the document being opened.
        /// </summary>
        public void ResetPreviewForOpen(string pPath)
        {
            m_oRecentFilePanel.CloseContextMenus();
            m_oRecentFilePanel.Invalidate();
        }

        public override void LoadUserSettings(XElement pXel)
        {
            base.LoadUserSettings(pXel);
            if (pXel == null)
            {
                return;
            }

            XElement sections = pXel.Element(KEY_SECTIONS);
            if (sections != null)
            {
                m_oRecentFilePanel.LoadUserSettings(sections);
            }

            XElement openFiles = pXel.Element(KEY_OPEN_FILES);
            m_oApplicationCloseFiles = openFiles != null
                ? openFiles.Elements(KEY_OPEN_FILE).Select(file => file.Value).Where(path => !string.IsNullOrEmpty(path)).ToList()
                : new List<string>();
        }

        /// <summary>
        /// Saves the sections' settings and the files open now (the settings are saved as the
        /// application closes); new documents have no file to open again.
        /// </summary>
        public override void SaveUserSettings(XmlWriter pXmlWriter)
        {
            base.SaveUserSettings(pXmlWriter);

            pXmlWriter.WriteStartElement(KEY_SECTIONS);
            m_oRecentFilePanel.SaveUserSettings(pXmlWriter);
            pXmlWriter.WriteEndElement();

            pXmlWriter.WriteStartElement(KEY_OPEN_FILES);
            foreach (Document document in Redline.Core.Documents)
            {
                if (!document.IsNew && !string.IsNullOrEmpty(document.FileName))
                {
                    pXmlWriter.WriteElementString(KEY_OPEN_FILE, document.FileName);
                }
            }
            pXmlWriter.WriteEndElement();
        }
    }
}
