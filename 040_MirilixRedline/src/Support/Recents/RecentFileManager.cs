/*
 * Keeps an ordered, most-recent-first list of up to ten full file paths and mirrors it into the
 * drop-down of one menu item. Paths come in from the document collection's open event and from
 * stored user settings, and they are written back to the settings in the same order. Each change
 * to the list rebuilds the menu and then raises OnRecentFilesUpdated. Clicking an entry reopens
 * its path or brings an already open document forward, and a path that turns out to be missing or
 * corrupt is dropped from the list after an error message.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DradeZa;
using DradeZa.Documents;
using System.Windows.Forms;
using System.IO;
using Mirilix.Redline;
using Mirilix.Redline.Properties;
using DradeZa.Util;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Redline.Support;
using Mirilix.Redline.Utility;

namespace Mirilix.Redline.Support.Recents
{
    public class RecentFileManager : IRedlineControl
    {
        #region delegate and events
        public delegate void RecentFileHandler();
        /// <summary>
        /// Backing delegate for OnRecentFilesUpdated; it stays null until a handler is added, which
        /// is why UpdateRecentFileMenu checks it before invoking.
        /// </summary>
        private RecentFileHandler m_delRecentFilesUpdated = null;
        public event RecentFileHandler OnRecentFilesUpdated
        {
            add { m_delRecentFilesUpdated += value; }
            remove { m_delRecentFilesUpdated -= value; }
        }
        #endregion

        private Redline m_oRedline = null;
        /// <summary>
        /// Index 0 holds the most recently opened file, and each entry keeps the path exactly as it
        /// was added.
        /// </summary>
        private List<string> m_oRecentFileList = null;
        private ToolStripMenuItem m_oMenuItem = null;
        
        public RecentFileManager(Redline pRedline, ToolStripMenuItem pRecentFileItem)
        {
            m_oRedline = pRedline;
            m_oMenuItem = pRecentFileItem;
            m_oRecentFileList = new List<string>();

            // Every document the collection opens passes through AddFile, so opening a file from
            // any part of the program updates the list.
            m_oRedline.Documents.OnDocOpen += OnDocumentOpen;
            m_oRedline.OnColorUpdate += OnColorUpdate;
        }

        void OnColorUpdate()
        {
           ColorUtil.UpdateMenuItem(m_oMenuItem);
        }

        /// <summary>
        /// Called by Redline when this object has been created.
        /// </summary>
        /// <param name="pRedline"></param>
        public void SetRedline(Redline pRedline)
        {
            // Registers this object in the settings store under the name RecentFileList;
            // LoadUserSettings reads that node's RecentFile children and SaveUserSettings writes
            // them back.
            pRedline.Settings.Register("RecentFileList", this, true);
        }

        private void OnDocumentOpen(Document pDocument)
        {
            AddFile(pDocument.FileName);
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
            // The list is replaced rather than merged: the first child value of each RecentFile
            // node becomes one entry, in document order.
            m_oRecentFileList.Clear();
            XmlNodeList lRecentNodeList = pXmlNode.SelectNodes("RecentFile");
            foreach (XmlNode lRecentNode in lRecentNodeList)
            {
                String lsFile = lRecentNode.FirstChild.Value;
                m_oRecentFileList.Add(lsFile);
            }
            UpdateRecentFileMenu();
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (String lsFile in m_oRecentFileList)
            {
                pXmlTextWriter.WriteElementString("RecentFile", lsFile);
            }
        }

        public String[] RecentFiles
        {
            get { return m_oRecentFileList.ToArray(); }
        }

        public bool LoadRecent(string pFile)
        {
            try
            {
                // A document that is already open is found by its path and only has its tab moved,
                // so it is not opened a second time.
                Document lDoc = m_oRedline.Documents[pFile];
                if (lDoc != null)
                {
                    m_oRedline.DockContainer.DocumentManager.MoveTab(lDoc);
                }
                else
                {
                    DocumentOpenResultEnu leOpenResult;
                    lDoc = m_oRedline.Documents.Open(pFile, out leOpenResult);

                    // Only FileNotFound leads to removal from the list; any other open result
                    // counts as success here.
                    if (leOpenResult == DocumentOpenResultEnu.FileNotFound)
                    {
                        RemoveAndShowError(Resources.ErrorMessage_DocumentMissing_Title + ":", pFile);
                        return false;
                    }
                }

                return true;
            }
            catch (PDFFileFormateException lePDFError)
            {
                PDFUtil.Report.Err(lePDFError);
                RemoveAndShowError(Resources.ErrorMessage_CorruptFileError_Title + ":", pFile);
                return false;
            }
        }

        private void RemoveAndShowError(string pTitle, string pFile)
        {
            m_oRedline.DoErrorMessage(pTitle + "\r\n" + pFile);
            m_oRecentFileList.Remove(pFile);
            UpdateRecentFileMenu();
        }

        internal void AddFile(string pFile)
        {
            // If the file passed in doesn't have a complete path, don't add it.
            string lsDirectoryName = Path.GetDirectoryName(pFile);
            // Bare file names are skipped: for "report.pdf" GetDirectoryName gives an empty
            // string, while "C:\docs\report.pdf" gives "C:\docs" and is accepted.
            if (lsDirectoryName == null || lsDirectoryName.Length == 0)
            {
                return;
            }

            //Add this file to the MRU list on Windows 7
            try
            {
                // Also hands the path to the Windows shell's recent-documents list; a failure
                // there is only logged and does not stop the file from being added here.
                Shell32.SHAddToRecentDocs(2, pFile);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "SHAddToRecentDocs Failed");
            }

            //Remove the file if it's listed
            RemoveFileWithoutNotificationOrUpdate(pFile);

            //Then add it
            m_oRecentFileList.Insert(0, pFile);

            //Only keep the 10 most recent
            if (m_oRecentFileList.Count > 10)
            {
                // Example: ten entries plus the one just inserted gives 11, so RemoveRange(10, 1)
                // drops the oldest entry.
                m_oRecentFileList.RemoveRange(10, m_oRecentFileList.Count - 10);
            }

            UpdateRecentFileMenu();
        }

        private void RemoveFileWithoutNotificationOrUpdate(string pFile)
        {
            // The comparison ignores letter case by lowering both sides, so a path appears only
            // once. The loop runs backwards so that RemoveAt does not shift entries that have not
            // been checked yet.
            string lsLower = pFile.ToLower();
            for (int liIndex = m_oRecentFileList.Count - 1; liIndex >= 0; liIndex--)
            {
                string lsFile = m_oRecentFileList[liIndex].ToLower();
                if (lsFile == lsLower)
                {
                    m_oRecentFileList.RemoveAt(liIndex);
                }
            }
        }

        internal void ClearList()
        {
            m_oRecentFileList.Clear();
            UpdateRecentFileMenu();
        }

        internal void UpdateRecentFileMenu()
        {
            // The drop-down is rebuilt from scratch in list order, and each item's text is the
            // full path that OnRecentFile_Click later passes to LoadRecent.
            m_oMenuItem.DropDownItems.Clear();
            foreach (string lsFile in m_oRecentFileList)
            {
                 ToolStripMenuItem lItem = new ToolStripMenuItem();
                 lItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                 lItem.Text = lsFile;
                 lItem.Click += OnRecentFile_Click;
                 
                 m_oMenuItem.DropDownItems.Add(lItem);
            }

            if (m_delRecentFilesUpdated != null)
            {
                m_delRecentFilesUpdated();
            }
        }

        private void OnRecentFile_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem lItem = sender as ToolStripMenuItem;
                LoadRecent(lItem.Text);
            }
            catch (PDFFileFormateException lePDFError)
            {
                PDFUtil.Report.Err(lePDFError);
                m_oRedline.DoErrorMessage(lePDFError.Message);
            }
        }
    }
}
