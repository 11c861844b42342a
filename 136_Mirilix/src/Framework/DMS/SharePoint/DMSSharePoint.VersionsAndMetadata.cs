/*
 * Wraps version-history, folder-creation, people-search and list-metadata calls to the remote
 * document service for this partial class, turning the raw XML replies of the locked request
 * services into DataTables or list items. GetVersionData is the shared parser: it fetches the
 * version list itself, or parses the replies that RestoreVersion and DeleteVersion pass to it.
 * Calls that block run inside DialogSharePointProgress.RunProgress, and the code reads the
 * captured locals after that call returns, so it relies on the action having finished by then.
 * GetListContentType fills shared caches under m_oDocLibraryContentsCacheLock. Choice and lookup
 * lists go into side dictionaries under random eight-character keys, and the row's choices column
 * holds only the key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using Mirilix.Framework.Printing;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;

namespace Mirilix.Framework.DMS.SharePoint
{
	public partial class DMSSharePoint : ADMS
	{
		#region VersionHistory

		
		/// <summary>
		/// Builds one row per "result" element of a version reply. When xmlData is null or empty,
		/// the version list for filePath is fetched from the service; otherwise the given XML, such
		/// as a restore or delete reply, is parsed instead. Any exception is reported and gives
		/// null, so callers must check for null.
		/// </summary>
		internal DataTable GetVersionData(string filePath, string xmlData)
		{
			try
			{
				DataTable oRet = new DataTable();
				oRet.Columns.Add(SP_VERSIONDATA_VERSION);
				oRet.Columns.Add("created");
				oRet.Columns.Add("createdBy");
				oRet.Columns.Add(SP_VERSIONDATA_FILESIZE);
				oRet.Columns.Add(SP_VERSIONDATA_COMMENTS);
				oRet.Columns.Add(SP_VERSIONDATA_URL);
				oRet.Columns.Add(SP_VERSIONDATA_IS_LATEST);

				String strXML = "";
				if (String.IsNullOrEmpty(xmlData))
				{
					XmlElement oVersions = (XmlElement)m_oLockedRequestVersionsSvc.GetVersions(filePath);
					strXML = oVersions.InnerXml;

					// When the XML debug preference is on, the fetched element is written to the
					// debug cache before parsing.
					if (APreferences.Keg.DMSSharePointXmlDebug && strXML != null)
						logCache(oVersions, "VersionData", true);
				}
				else
				{
					strXML = xmlData;
				}

				XmlDocument oXml = new XmlDocument();
				String sAttr = String.Empty;

				// The inner XML is a run of sibling elements with no single root, so it is wrapped
				// in a synthetic root; LoadXml would reject more than one top-level element.
				oXml.LoadXml("<root>" + strXML + "</root>");
				XmlNodeList oNodes = oXml.ChildNodes[0].ChildNodes;

				for (int i = 0; i < oNodes.Count; i++)
				{
					if (oNodes[i].Name != "result")
						continue;
					DataRow dr = oRet.NewRow();
					XmlAttributeCollection oAttrs = oNodes[i].Attributes;
					// A row is added only if at least one recognised attribute was seen, so result
					// nodes whose attributes are all unknown are dropped.
					Boolean bValidEntry = false;
					foreach (XmlAttribute oAttr in oAttrs)
					{
						sAttr = oAttr.Name;
						switch (sAttr)
						{
							case SP_VERSIONDATA_VERSION:
								string sVersion = oAttr.Value;
								// The current version carries an "@" in its version string, for
								// example "@3.0" is stored as version "3.0" with the latest flag
								// set to the yes value, and any other version gets the no value.
								if (sVersion.Contains("@"))
								{
									dr[SP_VERSIONDATA_IS_LATEST] = SP_DATA_YES;
									sVersion = sVersion.Replace("@", "");
								}
								else
								{
									dr[SP_VERSIONDATA_IS_LATEST] = SP_DATA_NO;
								}
								dr[SP_VERSIONDATA_VERSION] = sVersion;
								bValidEntry = true;
								break;
							case "created":
								dr["created"] = oAttr.Value;
								bValidEntry = true;
								break;
							case "createdBy":
								string sUser = oAttr.Value;
								// Only the text after the last "|" and then after the last ":" is
								// kept, so "x|y:name" becomes "name" and a plain "name" is
								// unchanged.
								if (sUser.Contains("|"))
									sUser = sUser.Substring(sUser.LastIndexOf("|") + 1);
								if (sUser.Contains(":"))
									sUser = sUser.Substring(sUser.LastIndexOf(":") + 1);
								dr["createdBy"] = sUser;
								bValidEntry = true;
								break;
							case "size":
								int fsize = 0;
								// The size arrives in bytes and is stored in whole kilobytes
								// rounded down, with a floor of 1. So 500 gives 1, 2048 gives 2,
								// and an unparsable value, which TryParse leaves at 0, also gives
								// 1.
								int.TryParse(oAttr.Value, out fsize);
								dr[SP_VERSIONDATA_FILESIZE] = Math.Max(1, fsize / 1024);
								bValidEntry = true;
								break;
							case "comments":
								dr[SP_VERSIONDATA_COMMENTS] = oAttr.Value;
								bValidEntry = true;
								break;
							case "url":
								dr[SP_VERSIONDATA_URL] = oAttr.Value;
								bValidEntry = true;
								break;
						}
					}
					if (bValidEntry)
					{
						oRet.Rows.Add(dr);
						// Each added row is committed at once, so the returned table reports no
						// pending changes.
						oRet.AcceptChanges();
						bValidEntry = false;
					}
				}

				return oRet;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return null;
			}
		}

		/// <summary>
		/// Downloads the given version to a temp file and opens it as a document. PDFs open
		/// directly and the listed image types are converted to PDF. Other extensions, a failed
		/// login, a failed download or any exception all return null.
		/// </summary>
		internal Document GetPreviousFileVersion(string onlinePath, string version)
		{
			Document oDoc = null;
			try
			{
				if (!Login())
					return null;

				String sPath = System.IO.Path.GetTempPath();
				String sSuffix = string.Empty;
				string oldVerFileName = string.Empty;

				// Increment index to avoid gotcha where a thread is reading a file while a second file request of the same name tries to delete it.
				int iIndex = 0;
				// Tries name_version.ext, then name_version_1.ext, name_version_2.ext and so on
				// until a name is free, so a file still being read by another request is not
				// overwritten. After name_version_1000.ext the loop stops and that last name is
				// used even if the file exists.
				do
				{
					if (iIndex++ > 1000)
						break;
					oldVerFileName = System.IO.Path.Combine(sPath, String.Format("{0}_{1}{2}{3}", System.IO.Path.GetFileNameWithoutExtension(onlinePath), version, sSuffix, System.IO.Path.GetExtension(onlinePath)));
					sSuffix = String.Format("_{0}", iIndex);
				} while (File.Exists(oldVerFileName));
				
				
				bool bDownloadedFile = false;
				string sErrorMessage = String.Empty;

				// The download runs under the progress dialog. bDownloadedFile and sErrorMessage
				// are captured and read after it returns.
				DialogSharePointProgress.RunProgress(() =>
				{
					bDownloadedFile = DownloadFile(oldVerFileName, onlinePath, DateTime.Now, null, out sErrorMessage);
				}, false);

				if (bDownloadedFile)
				{
					var extLower = System.IO.Path.GetExtension(onlinePath).ToLower();

					switch (extLower)
					{
						case ".pdf":
							DocumentOpenResultEnu oResult = default(DocumentOpenResultEnu);
							oDoc = Redline.Core.Documents.Open(oldVerFileName, out oResult);
							break;
						// These extensions are downloaded but not opened, and the method returns
						// null for them.
						case ".bex":
						case ".bfx":
						case ".fdf":
							return null;
						case ".bmp":
						case ".dib":
						case ".jpg":
						case ".jpeg":
						case ".jpe":
						case ".jfif":
						case ".gif":
						case ".tif":
						case ".tiff":
						case ".png":
							oDoc = ImageToPDFProgress.Convert(true, false, true, true, oldVerFileName);
							break;
						default:
							return null;
					}

					return oDoc;
				}

				// On a failed download, the problem is always logged, and the user sees a message
				// only when the download call produced an error text.
				PDFUtil.Report.Err(String.Format("Problem accessing version {0} of file {1}", version,  Path.GetFileName(oldVerFileName)));
				if (!string.IsNullOrEmpty(sErrorMessage))
				{
					Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.ErrStrSharePointFailedToDownload, sErrorMessage));
				}
				// return default
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				// return default
			}
			return null;
		}

		/// <summary>
		/// Asks the service to restore pVersion and rebuilds oData from the reply. Returns true
		/// only when the reply's latest version was created after pDocWriteTime. In that case the
		/// open document whose remote name matches pCurFileName, compared without case, is checked
		/// out again with that creation time. A null reply, an unparsable reply or an exception
		/// inside the progress action all return false.
		/// </summary>
		internal bool RestoreVersion(string pCurFileName, string pVersion, string pDocWriteTime, out DataTable oData)
		{
			XmlElement xOut = null;
			oData = null;

			DialogSharePointProgress.RunProgress(() =>
			{
				try
				{
					xOut = (XmlElement)m_oLockedRequestVersionsSvc.RestoreVersion(pCurFileName, pVersion);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}				
			}, false);
			
			if (xOut == null)
				return false;

			oData = GetVersionData(pCurFileName, xOut.InnerXml);
			if (oData == null)
				return false;

			DateTime oRootFileWrite = DateTime.MinValue;
			DateTime oLocalFileWrite = DateTime.MinValue;
			bool iIsNewer = false;

			// Only the first row flagged as latest is examined. If its created value or
			// pDocWriteTime cannot be parsed, iIsNewer stays false and the method returns false.
			foreach (DataRow dr in oData.Rows)
			{
				if ((String)dr[SP_VERSIONDATA_IS_LATEST] == SP_DATA_YES)
				{
					DateTime.TryParse((String)dr["created"], out oRootFileWrite);
					DateTime.TryParse(pDocWriteTime, out oLocalFileWrite);
					if (oRootFileWrite == DateTime.MinValue || oLocalFileWrite == DateTime.MinValue)
						break;
					// The comparison is strict, so equal timestamps count as not newer.
					iIsNewer = oRootFileWrite > oLocalFileWrite;
					break;
				}
			}
			if (iIsNewer)
			{
				// Only the first matching open document is checked out. If no document matches,
				// the method still returns true.
				foreach (Document doc in Redline.Core.Documents)
				{
					if (doc.DMSDocument != null)
					{
						if (String.Compare(doc.DMSDocument.RemoteFileName, pCurFileName, true) == 0)
						{
							CheckOutFromProgress((doc.DMSDocument as DMSSharePointDocument), oRootFileWrite);
							break;
						}
					}
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Deletes pVersion and refreshes oData from the reply. Success is judged by the reply
		/// text: if it still contains version="pVersion", for example version="2.0" after deleting
		/// 2.0, the delete counts as failed.
		/// </summary>
		internal bool DeleteVersion(string pCurFileName, string pVersion, out DataTable oData)
		{
			XmlElement xOut = null;
			oData = null;

			DialogSharePointProgress.RunProgress(() =>
			{
				try
				{
					xOut = (XmlElement)m_oLockedRequestVersionsSvc.DeleteVersion(pCurFileName, pVersion);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}, false);

			if (xOut == null)
				return false;

			oData = GetVersionData(pCurFileName, xOut.InnerXml);
			
			if (xOut.InnerXml.Contains(String.Format("version=\"{0}\"", pVersion)))
				return false;

			return true;
		}
		#endregion		//Version History

		#region Folder Creation

		/// <summary>
		/// Creates pSubFolder through the workspace service. Returns true when the reply is exactly
		/// "&lt;Result/&gt;", or when it contains "AlreadyExists", in which case pAlreadyExisted is
		/// also set. Returns false on login failure, on an exception (sRet stays null) or on any
		/// other reply.
		/// </summary>
		internal Boolean NewSubFolder(string pSubFolder, out Boolean pAlreadyExisted)
		{
			pAlreadyExisted = false;
			if (!Login())
				return false;
			string sRet = null;

			DialogSharePointProgress.RunProgress(() =>
			{
				try
				{
					sRet = m_oLockedRequestDwsSvc.CreateFolder(pSubFolder);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}, false);

			if (sRet == "<Result/>")
				return true;
			if (sRet != null && sRet.Contains("AlreadyExists"))
			{
				pAlreadyExisted = true;
				return true;
			}
			return false;
		}

		#endregion	//Folder Creation
		
		#region User Search

		/// <summary>
		/// Builds one list item per principal with columns for display name, account, email,
		/// department, title and principal type, and tags each item with its UserInfoID. A result
		/// count equal to the configured maximum is reported through pTooManyResults. This call
		/// runs on the caller's thread without a progress dialog.
		/// </summary>
		internal Boolean SearchPrincipals(string findStr, SPPrincipalType user, out List<ListViewItem> outArray, out bool pTooManyResults)
		{
			outArray = new List<ListViewItem>();
			pTooManyResults = false;
			try
			{
				PrincipalInfo[] retList = m_oLockedRequestPeopleSvc.SearchPrincipals(findStr, APreferences.Keg.DMSSharePointPeopleMax, user);
				if (retList.Count() == APreferences.Keg.DMSSharePointPeopleMax)
					pTooManyResults = true;
				foreach (PrincipalInfo info in retList)
				{
					ListViewItem oItem = new ListViewItem(info.DisplayName);
					oItem.SubItems.Add(info.AccountName);
					// Missing optional values are added as empty subitems, so every item has the
					// same number of columns in the same order.
					if (!String.IsNullOrEmpty(info.Email))
						oItem.SubItems.Add(info.Email);
					else
						oItem.SubItems.Add("");
					if (!String.IsNullOrEmpty(info.Department))
						oItem.SubItems.Add(info.Department);
					else
						oItem.SubItems.Add("");
					if (!String.IsNullOrEmpty(info.Title))
						oItem.SubItems.Add(info.Title);
					else
						oItem.SubItems.Add("");
					oItem.SubItems.Add(info.PrincipalType.ToString());
					oItem.Tag = info.UserInfoID;
					outArray.Add(oItem);
				}
				return true;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Resolves one name and returns the UserInfoID of the first result. Any exception gives
		/// -1, including an empty result array, where the index 0 access throws.
		/// </summary>
		internal int ResolvePrincipal(string pToResolve, SPPrincipalType peopleRes)
		{
			try
			{
				string[] inList = new string[]{pToResolve};
				PrincipalInfo[] usersInfo = m_oLockedRequestPeopleSvc.ResolvePrincipals(inList, peopleRes, true);
				return usersInfo[0].UserInfoID; 
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return -1;
			}
		}
		#endregion //"User Search

		#region Metadata

		/// <summary>
		/// Looks up the row for filePath at remoteVersion and shows the properties dialog modally
		/// over ParentForm. If no row is found, nothing is shown. Unlike the overload that takes a
		/// document, this one does not log in first.
		/// </summary>
		internal void Properties(string filePath, string remoteVersion, bool isFolder)
		{
			try
			{
				string sListUrl;
				DataRow drDocument = GetDocument(filePath, remoteVersion, out sListUrl, true);
				if (drDocument != null)
				{
					DialogSharePointDocumentProperties oDlg = new DialogSharePointDocumentProperties(this, sListUrl, drDocument, remoteVersion, isFolder);
					oDlg.ShowDialog(ParentForm);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}


		/// <summary>
		/// Must run on the UI thread. When called from another thread, it re-invokes itself through
		/// the core invoker with the same document and does nothing further on the calling thread.
		/// </summary>
		internal void Properties(DMSSharePointDocument pDoc)
		{
			try
			{
				if (!Redline.Core.GetInvoker().InvokeRequired)
				{
					if (!Login())
						return;
					string sListUrl;
					// The current remote version is looked up first, so the dialog shows the
					// metadata of that version.
					string sFileVersion = GetFileVersion(pDoc.RemoteFileName);
					DataRow drDocument = GetDocument(pDoc.RemoteFileName, sFileVersion, out sListUrl, true);
					if (drDocument != null)
					{
						DialogSharePointDocumentProperties oDlg = new DialogSharePointDocumentProperties(this, sListUrl, drDocument, sFileVersion, pDoc.RemoteFileName);
						DialogResult iRet = oDlg.ShowDialog(ParentForm);

						// Confirming the dialog sets the document to OnlyDownload.
						if (iRet == DialogResult.OK)
							pDoc.OnlyDownload = true;

						if (pDoc.NewDocument)
						{
							// For a new document, m_bDidShowValidateMarksPrompt is set to whether
							// the dialog was cancelled.
							m_bDidShowValidateMarksPrompt = iRet == DialogResult.Cancel;
						}
					}
				}
				else                
					Redline.Core.GetInvoker().Invoke(new HandlerShowProperties(Properties), new object[] { pDoc });
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Sends a Batch holding one Update Method to UpdateListItems for the item. The Method's
		/// first Field is ID=itemID, followed by one Field per data entry in key enumeration order.
		/// OnError="Continue" is set on the Batch. Returns false only when the reply contains an
		/// ErrorText element.
		/// </summary>
		internal Boolean SetMetadata(string onlineFileOrFolder, string itemID, Dictionary<string, string> data)
		{
			// xBatch only creates the elements; oBatch is built as a detached element and sent as
			// it is.
			XmlDocument xBatch = new XmlDocument();
			XmlElement oBatch = xBatch.CreateElement("Batch");
			oBatch.SetAttribute("OnError", "Continue");
			oBatch.SetAttribute("ListVersion", "1");

			XmlElement oMethod = xBatch.CreateElement("Method");
			oMethod.SetAttribute("ID", "1");
			oMethod.SetAttribute("Cmd", "Update");

			oBatch.AppendChild(oMethod);

			PopulateField(xBatch, oMethod, "ID", itemID);
			foreach (string sKey in data.Keys)
			{
				PopulateField(xBatch, oMethod, sKey, data[sKey]);
			}

			XmlNode xRet = m_oLockedRequestListsSvc.UpdateListItems(onlineFileOrFolder, oBatch);
			if (APreferences.Keg.DMSSharePointXmlDebug && xRet != null)
				logCache(xRet, "UpdatedProperties", false);

			if (xRet.InnerXml.Contains("<ErrorText>"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Appends one Field element by reassigning the method node's InnerXml, so the built string
		/// is parsed as markup. The field name comes from DecodeXmlCName, and EscapeAmpersands is
		/// applied to the whole string before parsing. For example, name Title and value x become
		/// &lt;Field Name='Title'&gt;x&lt;/Field&gt;.
		/// </summary>
		private void PopulateField(XmlDocument doc, XmlElement batchNode, String fieldName, String val)
		{
			batchNode.InnerXml += EscapeAmpersands(String.Format("<Field Name='{0}'>{1}</Field>", DecodeXmlCName(fieldName, true), val));
		}

		/// <summary>
		/// Fills the content-type caches once per serverFilePath. It fetches the list's non-folder
		/// content type IDs and builds a metadata table for each ID not yet in m_asContentsCache.
		/// IDs that have a required field with no default go into m_asDocLibraries. Returns false
		/// on any exception, and true otherwise, including when the path was already cached.
		/// </summary>
		internal Boolean GetListContentType(string listUrl, string serverFilePath, Dictionary<string, string> choiceLookups)
		{
			try
			{
				lock (m_oDocLibraryContentsCacheLock)
				{
					if (!m_asDocLibraryTitles.ContainsKey(serverFilePath))
					{
						// oLists is shared by all content types in this call, so a lookup list
						// used by several of them is fetched only once.
						Dictionary<string, List<XmlNode>> oLists = new Dictionary<string, List<XmlNode>>();

						string listName;
						var fileContentTypes = GetFileContentTypes(listUrl, out listName);

						foreach (string fileType in fileContentTypes)
						{
							if (!m_asContentsCache.ContainsKey(fileType))
							{
								bool bHasRequired;
								m_asContentsCache.Add(fileType, GetListContentTypeMetaFields(listUrl, fileType, oLists, choiceLookups, out bHasRequired));

								if (bHasRequired)
									m_asDocLibraries.Add(fileType);
							}
						}

						// The title entry is added last, so if an exception happens earlier the
						// path stays uncached and the next call retries. Content types already
						// added to m_asContentsCache are skipped on that retry.
						m_asDocLibraryTitles.Add(serverFilePath, listName);
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the ID of each content type of the list except one named Folder, and sets
		/// pListName to the ID of the one named Document, or leaves it empty. Service errors are
		/// reported, and the IDs collected so far are returned.
		/// </summary>
		private List<String> GetFileContentTypes(String pListUrl, out String pListName)
		{
			List<string> sRet = new List<string>();
			pListName = String.Empty;

			string sType = String.Empty;
			bool bTypeFound = false;
			bool bIsFolder = false;
			bool bIsDoc = false;

			try
			{
				XmlNode listContentTypes = m_oLockedRequestListsSvc.GetListContentTypes(pListUrl, null);

				if (listContentTypes != null)
				{
					foreach (XmlNode ct in listContentTypes.ChildNodes)
					{
						// Only the folder flag is reset for each node. The type and document flags
						// are cleared when they are used.
						bIsFolder = false;
						foreach (XmlAttribute att in ct.Attributes)
						{
							switch (att.Name)
							{
								case SP_METADATA_NAME:
									if (att.Value == "Folder")
										bIsFolder = true;
									else if (att.Value == "Document")
										bIsDoc = true;
									break;

								case "ID":
									sType = att.Value;
									bTypeFound = true;
									break;
							}
						}

						// We have all we need for this row so we can add it to the available list
						if (bTypeFound && !bIsFolder)
						{
							sRet.Add(sType);
							bTypeFound = false;

							if (bIsDoc)
							{
								pListName = sType;
								bIsDoc = false;
							}
						}
					}
					if (APreferences.Keg.DMSSharePointXmlDebug)
						logCache(listContentTypes, "ListsContentTypes", true);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return sRet;
		}


		/// <summary>
		/// Returns a table of the fields of one content type, with one row per Field node whose
		/// Name is not in the skip list. Each recognised attribute is copied into its column as a
		/// string. pHasRequiredFields becomes true when a kept field is required and has no
		/// non-empty Default child. Returns null if the fetch or the walk throws.
		/// </summary>
		private DataTable GetListContentTypeMetaFields(string listUrl, string listName, Dictionary<string, List<XmlNode>> oLists, Dictionary<string, string> choiceLookups, out bool pHasRequiredFields)
		{
			List<string> possibleMissingOptionalFields = new List<string>();
			pHasRequiredFields = false;

			DataTable dtMetadata = new DataTable();
			dtMetadata.Columns.Add(SP_METADATA_NAME, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_TYPE, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_DISPLAY_NAME, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_HIDDEN, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_REQUIRED, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_FORMAT, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_READ_ONLY, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_MIN, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_MAX, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_DECIMALS, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_PERCENTAGE, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_MAX_LENGTH, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_CHOICES, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_USER_SELECTION_MODE, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_LCID, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_RESULT_TYPE, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_LIST, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_SHOW_FIELD, typeof(System.String));
			dtMetadata.Columns.Add(SP_METADATA_MULT, typeof(System.String));

			try
			{
				// Get the columns
				XmlNode fields = m_oLockedRequestListsSvc.GetListContentType(listUrl, listName);
				if (fields != null)
				{
					// Some of the attributes are assumed fixed and vrys with time, we don't need to show these fields
					possibleMissingOptionalFields.Add("ContentType");
					possibleMissingOptionalFields.Add("SelectFilename");
					possibleMissingOptionalFields.Add("FileLeafRef");
					possibleMissingOptionalFields.Add("Created");
					possibleMissingOptionalFields.Add("Title");
					possibleMissingOptionalFields.Add("Modified");
					possibleMissingOptionalFields.Add("Modified_x0020_By");
					possibleMissingOptionalFields.Add("Created_x0020_By");
					possibleMissingOptionalFields.Add("_dlc_DocId");
					possibleMissingOptionalFields.Add("_dlc_DocIdUrl");
					possibleMissingOptionalFields.Add("_dlc_DocIdPersistId");
					foreach (XmlNode oAlpha in fields.ChildNodes)
					{
						// Only the Fields child of the reply is walked. Each of its children is
						// one field definition.
						if (oAlpha.Name == "Fields")
						{
							foreach (XmlNode oBeta in oAlpha.ChildNodes)
							{
								DataRow dr = dtMetadata.NewRow();
								bool bValidEntry = false;
								bool bReqFound = false;
								bool bIsCollectionLookup = false;
								bool bHidden = false;
								bool bReadOnly = false;
								bool bReqWithoutDefault = false;
								List<XmlNode> collectionLookup = null;
								String sLookupFieldDisplayName = null;
								String sLookupFieldStaticName = null;

								foreach (XmlAttribute att in oBeta.Attributes)
								{
									switch (att.Name)
									{
										case SP_METADATA_NAME:
											if (!possibleMissingOptionalFields.Contains(att.Value))
											{
												bValidEntry = true;
												dr[SP_METADATA_NAME] = DecodeXmlCName(att.Value, false);
											}
											break;
										case SP_METADATA_TYPE:
											dr[SP_METADATA_TYPE] = att.Value;
											// For choice, multi-choice and workflow status types,
											// the texts of the first Choices child are stored as a
											// list in m_asDocLibraryFiles. Errors while reading
											// the choices are ignored, and the row keeps no
											// choices key.
											if (att.Value == SP_METADATA_CHOICE || att.Value == SP_METADATA_MULTI_CHOICE || att.Value == SP_METADATA_WORKFLOW_STATUS)
											{
												try
												{
													foreach (XmlNode oGamma in oBeta.ChildNodes)
													{
														if (oGamma.Name == SP_METADATA_CHOICES)
														{
															List<string> choices = new List<string>();
															foreach (XmlNode individualChoice in oGamma.ChildNodes)
															{
																choices.Add(individualChoice.InnerText);
															}
															String refKey;
															// The key is the first eight characters of a random
															// file name, which come before its dot. It is
															// redrawn until unused, so each choice list gets its
															// own entry.
															do
															{
																refKey = System.IO.Path.GetRandomFileName().Substring(0, 8);
															} while (m_asDocLibraryFiles.ContainsKey(refKey));
															
															m_asDocLibraryFiles.Add(refKey, choices);
															dr[SP_METADATA_CHOICES] = refKey;
															break;
														}
													}
												}
												catch (Exception)
												{
												}
											}
											break;
										case SP_METADATA_DISPLAY_NAME:
											dr[SP_METADATA_DISPLAY_NAME] = att.Value;
											break;
										case SP_METADATA_HIDDEN:
											dr[SP_METADATA_HIDDEN] = att.Value;
											bHidden = att.Value == SP_METADATA_TRUE;
											break;
										case SP_METADATA_REQUIRED:
											dr[SP_METADATA_REQUIRED] = att.Value;
											if (att.Value == SP_METADATA_TRUE)
											{
												bReqFound = true;

												// Once this content type already has a required
												// field without a default, the Default check is
												// skipped. Here continue moves on to the field's
												// next attribute, not to the next field.
												if (pHasRequiredFields)
													continue;
												try
												{
													bool bHasDefaultMarker = false;
													foreach (XmlNode oGamma in oBeta.ChildNodes)
													{
														if (oGamma.Name == SP_METADATA_DEFAULT)
														{
															// A Default child with empty text counts as no
															// default.
															if (String.IsNullOrEmpty(oGamma.InnerText))
																break;
															bHasDefaultMarker = true;
															break;
														}
													}
													bReqWithoutDefault = !bHasDefaultMarker;													
												}
												catch (Exception)
												{
													bReqWithoutDefault = true;													
												}													
											}
											break;
										case SP_METADATA_FORMAT:
											dr[SP_METADATA_FORMAT] = att.Value;
											break;
										case SP_METADATA_READ_ONLY:
											dr[SP_METADATA_READ_ONLY] = att.Value;
											bReadOnly = att.Value == SP_METADATA_TRUE;
											break;
										case SP_METADATA_MIN:
											dr[SP_METADATA_MIN] = att.Value;
											break;
										case SP_METADATA_MAX:
											dr[SP_METADATA_MAX] = att.Value;
											break;
										case SP_METADATA_DECIMALS:
											dr[SP_METADATA_DECIMALS] = att.Value;
											break;
										case SP_METADATA_PERCENTAGE:
											dr[SP_METADATA_PERCENTAGE] = att.Value;
											break;
										case SP_METADATA_MAX_LENGTH:
											dr[SP_METADATA_MAX_LENGTH] = att.Value;
											break;
										case SP_METADATA_USER_SELECTION_MODE:
											dr[SP_METADATA_USER_SELECTION_MODE] = att.Value;
											break;
										case SP_METADATA_LCID:
											dr[SP_METADATA_LCID] = att.Value;
											break;
										case SP_METADATA_RESULT_TYPE:
											dr[SP_METADATA_RESULT_TYPE] = att.Value;
											break;
										case SP_METADATA_LIST:
											dr[SP_METADATA_LIST] = att.Value;
											try
											{
												// The upper-cased List value is matched, without
												// case, against the values of choiceLookups, and the
												// matching key becomes the static name used to fetch
												// the lookup items.
												sLookupFieldDisplayName = att.Value.ToUpper();
												if (choiceLookups != null && choiceLookups.ContainsValue(sLookupFieldDisplayName))
												{
													foreach (string processedLookupKey in choiceLookups.Keys)
													{
														if (String.Compare(choiceLookups[processedLookupKey], sLookupFieldDisplayName, true) == 0)
														{
															sLookupFieldStaticName = processedLookupKey;
															break;
														}
													}
												}
											}
											catch (Exception e)
											{
												PDFUtil.Report.Err(e);
											}
											break;
										case SP_METADATA_SHOW_FIELD:
											dr[SP_METADATA_SHOW_FIELD] = att.Value;
											break;
										case SP_METADATA_MULT:
											dr[SP_METADATA_MULT] = att.Value;
											bIsCollectionLookup = att.Value == SP_METADATA_TRUE;
											break;
									}		// Switch att.Name
								}			// Foreach XML Attribute


								if (bValidEntry)
								{
									if (bReqWithoutDefault)
										pHasRequiredFields = true;

									// Gather up lookup fields
									if (APreferences.Keg.DMSSharePointAllowMetadataLookup && !String.IsNullOrEmpty(sLookupFieldDisplayName) && !string.IsNullOrEmpty(sLookupFieldStaticName) && !bHidden && !bReadOnly)
									{
										// The cache key combines list and show field, for example
										// "LIST:Title", so fields sharing both reuse one fetch.
										String sList = String.Format("{0}:{1}", sLookupFieldDisplayName, (String)dr[SP_METADATA_SHOW_FIELD]);

										if (oLists.ContainsKey(sList))
										{
											collectionLookup = oLists[sList];
										}
										else
										{
											collectionLookup = GetFileFolderInfo(sLookupFieldDisplayName, true, sLookupFieldStaticName, null, null, (String)dr[SP_METADATA_SHOW_FIELD]);
											oLists.Add(sList, collectionLookup);
										}

										SortedDictionary<int, string> outputOptions = GetLookupOptions(collectionLookup, (String)dr[SP_METADATA_SHOW_FIELD]);

										if (outputOptions != null && outputOptions.Count > 0)
										{
											String choicesReference;
											do
											{
												choicesReference = System.IO.Path.GetRandomFileName().Substring(0, 8);
											} while (m_asUnderscoreMetadataFileStack.ContainsKey(choicesReference));

											// Optional single-value lookups get a first entry
											// keyed 0 with the StrNone text in parentheses. Key 0
											// cannot clash because GetLookupOptions keeps only IDs
											// above 0.
											if (!bReqFound && !bIsCollectionLookup)
												outputOptions.Add(0, String.Format("({0})", Mirilix.Properties.Resources.StrNone));
											m_asUnderscoreMetadataFileStack.Add(choicesReference, outputOptions);
											dr[SP_METADATA_CHOICES] = choicesReference;
										}
									}

									// Add metadata row to the data table
									dtMetadata.Rows.Add(dr);
								} // If we could find name-value
							}		// Foreach Records
						}			// If Fields contain records
					}				// Foreach Fields xml sub-node
					if (APreferences.Keg.DMSSharePointXmlDebug)
						logCache(fields, "ListsContentTypeMetadataFields", true);				// Debug dump of the xml
				}					// XML is not null
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return null;
			}
			return dtMetadata;
		}

		/// <summary>
		/// Maps item ID to display text, read from the ows_ attributes of each fetched row. For
		/// example, a row with ows_ID="5" and ows_Title="Alpha" gives 5 → "Alpha" when ShowField2
		/// is Title. When ShowField2 is ID, the ID text itself is shown. A null or blank ShowField2
		/// returns null.
		/// </summary>
		private SortedDictionary<int, string> GetLookupOptions(List<XmlNode> collectionLookup, string ShowField2)
		{
			if (string.IsNullOrWhiteSpace(ShowField2))
				return null;

			String sShowField = "ows_" + ShowField2;
			string sLookUpSpecial = "ows_ID";

			SortedDictionary<int, string> oOutput = new SortedDictionary<int, string>();
			
			try
			{
				XmlDocument oXml = new XmlDocument();
				foreach (XmlNode oRecords in collectionLookup)
				{
					// Each record's inner XML is loaded as its own document, and the children of
					// its root are the item rows.
					oXml.LoadXml(oRecords.InnerXml);
					XmlNodeList oNodes = oXml.ChildNodes[0].ChildNodes;
					for (int i = 0; i < oNodes.Count; i++)
					{
						XmlAttributeCollection oAttrs = oNodes[i].Attributes;
						int iIdAtt = -1;
						String sText = "";
						if (ShowField2 == "ID")
						{
							foreach (XmlAttribute oAttr in oAttrs)
							{
								if (oAttr.Name == sLookUpSpecial)
								{
									sText = oAttr.Value;
									int.TryParse(oAttr.Value, out iIdAtt);
									break;
								}
							}
						}
						else
						{
							foreach (XmlAttribute oAttr in oAttrs)
							{
								if (oAttr.Name == sShowField)
								{
									sText = oAttr.Value;
								}
								else if (oAttr.Name == sLookUpSpecial)
								{
									int.TryParse(oAttr.Value, out iIdAtt);
								}
							}
						}
						// Rows without a positive ID or without text are skipped, and a text
						// already present keeps its first ID. A repeated ID with new text makes
						// Add throw, and the error is reported with the entries gathered so far
						// returned.
						if (iIdAtt > 0 && !String.IsNullOrEmpty(sText) && !oOutput.ContainsValue(sText))
						{
							oOutput.Add(iIdAtt, sText);
						}
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return oOutput;
		}

		/// <summary>
		/// Writes the pairs as a flat JSON object of strings in key enumeration order. Only double
		/// quotes are escaped with a backslash, so a value of say "hi" is written as "say \"hi\"".
		/// </summary>
		private static string SerializeJson(Dictionary<string, string> value)
		{
			var builder = new StringBuilder();
			builder.Append('{');
			char c;
			foreach (var key in value.Keys)
			{
				// A length above 1 means a pair already follows the opening brace, so a comma is
				// needed; for example, two pairs give {"a":"1","b":"2"}.
				if (builder.Length > 1)
				{
					builder.Append(',');
				}
				var val = value[key];
				builder.Append('\"');
				foreach (var t in key)
				{
					c = t;
					if (c == '\"')
					{
						builder.Append('\\');
					}
					builder.Append(c);
				}
				builder.Append('\"');
				builder.Append(':');
				builder.Append('\"');
				foreach (var t in val)
				{
					c = t;
					if (c == '\"')
					{
						builder.Append('\\');
					}
					builder.Append(c);
				}
				builder.Append('\"');
			}
			builder.Append('}');
			return builder.ToString();
		}
		#endregion		//Metadata
	}
	
}
