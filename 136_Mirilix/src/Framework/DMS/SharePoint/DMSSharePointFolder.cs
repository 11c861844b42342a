/*
 * Represents a folder in a DMSSharePoint connection. The path is stored with an SP: prefix, and
 * the other members split it or forward it. ServerPath drops the prefix, and ParentPath then drops
 * the connection's SourcePath. RelativeDocumentLibraryName and RelativeName split ParentPath at
 * its first separator into the library and the path inside it. Document, subfolder and existence
 * calls go to the connection cast to DMSSharePoint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.Util;

namespace Mirilix.Framework.DMS.SharePoint
{
	public class DMSSharePointFolder : ADMSFolder
	{
        public DMSSharePointFolder(ADMS pDMS, string pPath)
            : base(pDMS, pPath)
		{
			m_sPath = pPath;

            if (!m_sPath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase))
            {
                m_sPath = "SP:" + pPath;
            }
		}

		internal string ServerPath
		{
			get
			{
				var sPath = Path;
				if (sPath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase))
				{
					sPath = sPath.Substring(3);
				}
				return sPath;
			}
		}

		internal string ParentPath
		{
			get
			{
				var sPath = ServerPath;
				if (m_oDMS != null && !string.IsNullOrEmpty(m_oDMS.SourcePath))
				{
					// Removes as many characters as SourcePath has without comparing them, so
					// ServerPath is expected to start with it. SourcePath srv/site and ServerPath
					// srv/site/Lib/A give Lib/A.
					sPath = sPath.Substring(m_oDMS.SourcePath.Length).Trim(new char[] { '/' });
				}
				return sPath;
			}
		}

		internal string RelativeName
		{
			get
			{
				var sPath = ParentPath;
				try
				{
					var i = sPath.IndexOfAny(new char[] { '/', '\\' });

					// Note: If no / is found this means you are on the site so just return that
					if (i == -1) { return string.Empty; }
					// Lib/A/B gives A/B, while a bare Lib is the library itself and gives an empty
					// string.
					sPath = sPath.Substring(i + 1);
				}
				catch (ArgumentOutOfRangeException)
				{
					sPath = string.Empty;
				}

				return sPath;
			}
		}

		internal string RelativeDocumentLibraryName
		{
			get
			{
				var sPath = ParentPath;

				var i = sPath.IndexOfAny(new char[] { '/', '\\' });

				// Note: If no / is found this means you are on the site so just return that
				if (i == -1) { return sPath; }
				// Lib/A/B gives Lib, and a bare Lib is returned whole.
				sPath = sPath.Substring(0, i);

				return sPath;
			}
		}

		public override string Combine(params string[] pPath)
		{
			return DMSSharePoint.SpPathCombine(pPath);
		}

		public override ADMSDocument CreateNewDocument(string pSourceFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false)
		{
			return (m_oDMS as DMSSharePoint).UploadFile(this, pSourceFileName, pOverwrite, pShowErrorMsg);
		}

		public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
		{
			return m_oDMS.CreateSubFolder(this, pSubFolderName, pCreateOnServer);
		}

		public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null)
		{
			return (m_oDMS as DMSSharePoint).GetDocuments(this, pFilterByExt);
		}

		public override ADMSFolder[] GetDMSFolders()
		{
			return (m_oDMS as DMSSharePoint).GetSubFolders(this);
		}

		public override bool FileExists(string pFileName)
		{
			// they can either pass us just a file name, or a full path
			// if it starts with our path, we need to strip it off
			if (pFileName.StartsWith(this.Path, StringComparison.OrdinalIgnoreCase)) { pFileName = pFileName.Substring(this.Path.Length + 1); }

			// With Path SP:srv/site/Lib, the input SP:srv/site/Lib/f.pdf is reduced to f.pdf
			// before the lookup.
			return (m_oDMS as DMSSharePoint).FileExistsInFolder(this, pFileName);
		}

		public override void GetAllFilesInFolder(bool pRecursive, string pFilterByExt, List<ADMSDocument> pFiles)
		{
			// The listing runs under the progress dialog. An error is reported and not rethrown,
			// so pFiles may hold only the files found before it.
			DMSDialogs.DialogSharePointProgress.RunProgress(delegate()
				{
					try
					{
						this.DoGetAllFilesInFolder(pRecursive, pFilterByExt, pFiles);
					}
					catch (Exception ex)
					{
						PDFUtil.Report.Err(ex);
					}
				}, false
			);
		}
	}
}
