/*
 * Models one folder in a DMS, keeping the owning DMS and the folder path. Subclasses list its
 * documents and subfolders, create documents and subfolders, and test whether a file exists. The
 * base class builds recursive file collection on those two listing methods. GetAllFilesInFolder
 * wraps DoGetAllFilesInFolder and reports errors instead of throwing them. Combine joins path
 * parts with forward slashes, and GetTempFileName maps a file name into a local temporary folder.
 */
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mirilix.Framework.DMS
{
    public abstract class ADMSFolder
    {
        protected ADMS m_oDMS;

        protected string m_sPath;

        public ADMSFolder(ADMS pDMS, string pPath)
        {
            m_oDMS = pDMS;
            m_sPath = pPath;
        }


        public ADMS DMS
        {
            get
            {
                return m_oDMS;
            }
        }

        public string Path
        {
            get
            {
                return m_sPath;
            }
        }

        /// <summary>
        /// Only the file name part of pFileName is kept, so "C:\a\b.pdf" becomes
        /// &lt;temp&gt;\Mirilix Software\Revu\DMSTemp\b.pdf, and equal names from different folders
        /// map to the same temp path. The directory is created on first use.
        /// </summary>
        public virtual string GetTempFileName(string pFileName)
        {
            string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), @"Mirilix Software\Revu\DMSTemp");

            if (!Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }

            return System.IO.Path.Combine(tempPath, System.IO.Path.GetFileName(pFileName));
        }

        /// <summary>
        /// Any exception is passed to PDFUtil.Report.Err and swallowed, so pFiles can hold a
        /// partial result when listing fails partway.
        /// </summary>
        public virtual void GetAllFilesInFolder(bool pRecursive, string pFilterByExt, List<ADMSDocument> pFiles)
        {
            try
            {
                DoGetAllFilesInFolder(pRecursive, pFilterByExt, pFiles);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }


        /// <summary>
        /// Works depth first: all subfolder documents are appended before this folder's own
        /// documents. pFiles belongs to the caller and is only appended to, never cleared. Null
        /// arrays are skipped, and the extension filter applies to documents only, not to which
        /// folders are visited.
        /// </summary>
        protected void DoGetAllFilesInFolder(bool pRecursive, string pFilterByExt, List<ADMSDocument> pFiles)
        {
            if (pRecursive)
            {
                ADMSFolder[] folders = GetDMSFolders();
                if (folders != null)
                {
                    foreach (ADMSFolder curFolder in folders)
                    {
                        curFolder.DoGetAllFilesInFolder(pRecursive, pFilterByExt, pFiles);
                    }
                }
            }
            {
                // This block runs whether or not pRecursive is set; its braces only limit the
                // scope of files.
                ADMSDocument[] files = GetDMSDocuments(pFilterByExt);
                if (files != null)
                {
                    foreach (ADMSDocument curFile in files)
                    {
                        pFiles.Add(curFile);
                    }
                }
            }
        }

        public virtual string Combine(params string[] pPath)
        {
            StringBuilder path = new StringBuilder();

            foreach (string str in pPath)
            {
                path.Append(str);
                path.Append("/");
            }
            path.Replace(@"\", "/").Replace("///", "/").Replace("//", "/").Replace(":/", "://");

            return path.ToString().Trim('/');
        }

        public abstract ADMSDocument CreateNewDocument(string pSourceFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false);

        public abstract ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer);

        public abstract ADMSDocument[] GetDMSDocuments(string pFilterByExt = null);

        public abstract ADMSFolder[] GetDMSFolders();

        public abstract bool FileExists(string pFileName);
    }
}
