/*
 * Client-side wrapper for one markup in a Studio session. It builds the remote markup record from
 * either a key/value dictionary or a server response object, and registers itself with its markup
 * collection under that markup's ID. Download writes the markup to its local cache file, either in
 * one call or in chunks with progress in the Studio tab's record control, and removes the partial
 * file on failure. DownloadRequired decides whether a cached copy can be reused. DownloadResources
 * reads the resource list as XML and fetches each entry through DownloadMarkupResource. When the
 * markup belongs to the current user, it also deletes stored resources not confirmed in that pass.
 * Status values and locks on the remote objects keep downloads of the same item apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.ServiceModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Utilities;
using DradeZa.Util;
using Mirilix.Registration;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio
{
	using static Mirilix.Framework.Redline;
	/// <summary>
	/// Markups are ordered by delegating to the remote markup's comparison.
	/// </summary>
	public class SessionMarkup : ISessionMarkup, IComparable<ISessionMarkup>
	{
		#region Private Members

		private SessionMarkups m_oSessionMarkups;
		private DradeZa.Remote.StudioRemoteMarkup m_oRemoteMarkup = null;
		/// <summary>
		/// Byte counters for one DownloadResources pass. The total is the sum of the parsed S
		/// sizes, and the count grows with each chunk written. Both are reset per pass and together
		/// give the record control its progress fraction.
		/// </summary>
		private int m_TotalDownloadSize = 0;
		private int m_DownloadSize = 0;

		#endregion

		#region Public Properties

		public DradeZa.Remote.StudioRemoteMarkup RemoteMarkup
		{
			get
			{
				return m_oRemoteMarkup;
			}
		}

		public int MarkupID
		{
			get
			{
				// Read from the remote record, so each constructor must create that record before
				// registering under this ID.
				return m_oRemoteMarkup.MarkupID;
			}
		}

		#endregion

		#region Constructor

		public SessionMarkup(SessionMarkups pSessionMarkups, DradeZa.Remote.StudioRemoteDocument pRemoteDocument, Dictionary<string, string> pData)
		{
			m_oSessionMarkups = pSessionMarkups;
			// The remote record is created first because RegisterMarkup below reads MarkupID from
			// it.
			m_oRemoteMarkup = new DradeZa.Remote.StudioRemoteMarkup(pRemoteDocument.DocumentID, pSessionMarkups.SessionDocument.SessionDocuments.Session.SessionID, pData);
			m_oSessionMarkups.RegisterMarkup(MarkupID, this);
		}

		/// <summary>
		/// A markup the session's notifications carry as the server's response object, kept under
		/// the active Studio server.
		/// </summary>
		public SessionMarkup(SessionMarkups pSessionMarkups, DradeZa.Remote.StudioRemoteDocument pRemoteDocument, Mirilix.Studio.Data.ResponseObjects.Markup pData)
		{
			m_oSessionMarkups = pSessionMarkups;
			// Unlike the dictionary form, this record also receives the configured Studio URL.
			m_oRemoteMarkup = new DradeZa.Remote.StudioRemoteMarkup(pRemoteDocument.DocumentID, pSessionMarkups.SessionDocument.SessionDocuments.Session.SessionID, DradeZa.APreferences.Keg.StudioURL, pData);
			m_oSessionMarkups.RegisterMarkup(MarkupID, this);
		}

		#endregion

		#region Method

		public void Update(IDictionary<string, string> pData)
		{
			// The incoming data is copied into a new dictionary before it is handed on. If the
			// update leaves the markup with any resources, the resources are refreshed.
			m_oRemoteMarkup.Update(new Dictionary<string, string>(pData));
			if (m_oRemoteMarkup.ResourceCount > 0)
			{
				DownloadResources();
			}
		}

		public void Update(Mirilix.Studio.Data.ResponseObjects.Markup pData)
		{
			m_oRemoteMarkup.Update(pData);
			if (m_oRemoteMarkup.ResourceCount > 0)
			{
				DownloadResources();
			}
		}

		public void UpdatePopup(string pPopup)
		{
			m_oRemoteMarkup.UpdatePopup(pPopup);
		}

		private bool checkStudioCRC()
		{
			return m_oRemoteMarkup.CheckCRC();
		}

		public int GetSize()
		{
			return m_oRemoteMarkup.Size;
		}

		/// <summary>
		/// Fetches the markup file into the cache. Resources are refreshed first, and the final
		/// status is Ready or DownloadFailed.
		/// </summary>
		public void Download()
		{
			ISessionDocument oSessionDoc = m_oSessionMarkups.SessionDocument;
			SessionDocuments oDocuments = oSessionDoc.SessionDocuments;
			ISession oSession = oDocuments.Session;
			IStudioClient oConnection = StudioManager.Client;
			IStudioWebService oWebService = oConnection.StudioWebService;

			// Because downloads can occur in an asynchronous order, download resources with markup.
			if (HasResources)
			{
				DownloadResources();
			}

			if (oWebService == null || oConnection == null)
			{
				return;
			}

			try
			{
				// A download already in progress, or an inactive session, returns without changing
				// the status or the file.
				if (m_oRemoteMarkup.Status == DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Downloading
				 || !oSession.Active)
				{
					return;
				}

				m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Downloading;

				byte[] aryMarkupData = null;
				// The lock on the remote markup serializes this write with DownloadRequired, which
				// checks and may delete the same cache file under the same lock.
				lock (m_oRemoteMarkup)
				{
					bool bSuccessful = false;
					// FileMode.Create truncates any existing cache file. The finally below removes
					// the file if the download does not finish.
					using (FileStream oStream = new FileStream(m_oRemoteMarkup.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
					{
						try
						{
							// Markups larger than one chunk go through a start/chunk/finalize
							// session with progress shown; smaller ones arrive in a single call.
							if (m_oRemoteMarkup.Size > StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
							{
								DockTabStudio oDockTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
								RecordControl oRecordControl = oDockTabStudio.StudioPanel.RecordPanel.RecordControl;
								oRecordControl.MarkupProgressBegin(m_oRemoteMarkup.MarkupID);

								float progress = 0f;

								string rtn = oWebService.DownloadMarkupStart(oSession.SessionID, oSessionDoc.DocumentID, MarkupID);
								// An empty handle from the start call ends with status Ready and
								// nothing written, and the finally then deletes the empty file.
								if (string.IsNullOrEmpty(rtn))
								{
									m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
									return;
								}
								else
								{
									try
									{
										int position = 0;
										int bytesRead = 0;
										int DataCombinedSize = 0;
										// The server advances position through the ref argument.
										// The loop ends when position goes negative or the session
										// stops being active.
										while (position > -1 && oSession.Active)
										{
											aryMarkupData = oWebService.DownloadMarkupChunk(rtn, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref position, out DataCombinedSize);
											// A nonzero combined-size value is treated as failure.
											if (DataCombinedSize != 0)
											{
												m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
												return;
											}
											if (aryMarkupData != null)
											{
												bytesRead += aryMarkupData.Length;
												oStream.Write(aryMarkupData, 0, aryMarkupData.Length);
												// Progress is bytes read so far over the markup's
												// declared size; for example, 300 of 1200 bytes
												// gives 0.25.
												progress = (float)((float)bytesRead / (float)m_oRemoteMarkup.Size);
												oRecordControl.MarkupProgress(m_oRemoteMarkup.MarkupID, progress);
											}
										}

										m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
										bSuccessful = true;
									}
									finally
									{
										// Once a handle exists, finalize and progress-end run on
										// every exit, including the failure return above.
										oWebService.DownloadMarkupFinalize(rtn);
										oRecordControl.MarkupProgressEnd(m_oRemoteMarkup.MarkupID);
									}
								}
							}
							else
							{
								aryMarkupData = oWebService.DownloadMarkup(oSession.SessionID, oSessionDoc.DocumentID, m_oRemoteMarkup.MarkupID);
								if (aryMarkupData == null)
								{
									m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
									return;
								}
								oStream.Write(aryMarkupData, 0, aryMarkupData.Length);
								m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
								bSuccessful = true;
							}
						}
						finally
						{
							// Any path that did not reach success, including an exception, removes
							// the partial cache file.
							if (!bSuccessful)
							{
								m_oRemoteMarkup.DeleteCachedFile();
							}
						}
					}
				}
				m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
			}
			catch (Exception ex)
			{
				// Exceptions from the download are reported and mark the markup DownloadFailed
				// instead of propagating.
				PDFUtil.Report.Err(ex);
				m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
			}
		}

		/// <summary>
		/// Reuses the cached file only when its length equals the declared size, it is not older
		/// than the markup's modified time, and the CRC check passes; the markup is then marked
		/// Ready. Any mismatch deletes the file and reports that a download is needed, as does a
		/// missing file.
		/// </summary>
		public bool DownloadRequired()
		{
			lock (m_oRemoteMarkup)
			{
				string localFile = m_oRemoteMarkup.GetLocalFileName();
				if (File.Exists(localFile))
				{
					FileInfo oInfo = new FileInfo(localFile);
					if (oInfo.Length == m_oRemoteMarkup.Size 
						&& oInfo.LastWriteTimeUtc >= m_oRemoteMarkup.Modified
						&& checkStudioCRC())
					{
						m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
						return false;
					}
					else
					{
						File.Delete(localFile);
					}
				}
			}

			return true;
		}
		#endregion

		#region Resource Support

		public bool HasResources
		{
			get
			{
				return m_oRemoteMarkup.ResourceCount > 0;
			}
		}

		public bool DownloadResources()
		{
			// An empty string tells DownloadResources to fetch the resource list from the server
			// itself.
			return DownloadResources("");
		}

		/// <summary>
		/// rtn is the resource-list XML, or empty to fetch it. Returns false when the session is
		/// missing or inactive, there is no connection, or anything throws. Otherwise it returns
		/// true, even if some resources failed.
		/// </summary>
		public bool DownloadResources(string rtn)
		{
			try
			{
				ISession oSession = m_oSessionMarkups.SessionDocument.SessionDocuments.Session;
				IStudioClient oConnection = StudioManager.Client;
				IStudioWebService oWebService = oConnection.StudioWebService;

				if (oSession == null || !oSession.Active || oConnection == null || oWebService == null)
				{
					return false;
				}

				if (rtn == "")
				{
					rtn = oWebService.GetMarkupResources(m_oRemoteMarkup.MarkupID);
				}
				XmlDocument xDoc = new XmlDocument();
				// With a null resolver, loading the XML does not fetch external entities or DTDs.
				xDoc.XmlResolver = null;
				XmlNode oNode = null;

				// A null or empty list leaves oNode null, so the per-resource work below is
				// skipped.
				if (!string.IsNullOrEmpty(rtn))
				{
					xDoc.LoadXml(rtn);
					oNode = (XmlNode)xDoc.FirstChild;
				}

				DockTabStudio oDockTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
				RecordControl oRecordControl = oDockTabStudio.StudioPanel.RecordPanel.RecordControl;
				oRecordControl.MarkupProgressBegin(m_oRemoteMarkup.MarkupID);
				this.m_oSessionMarkups.SessionDocument.ProgressMarkupDownloadReset();

				if (oNode != null)
				{
					m_TotalDownloadSize = 0;
					m_DownloadSize = 0;

					HashSet<string> oExistingResources = new HashSet<string>();
					// Each MRN element describes one resource, with its properties as child
					// elements; S is the byte size.
					XmlNodeList resources = oNode.SelectNodes("MRN");
					if (resources != null && resources.Count > 0)
					{
						Dictionary<string, string> propDictionary = new Dictionary<string, string>();
						// Calculate the size which is used in this resource download session
						foreach (XmlNode markupResource in resources)
						{
							try
							{
								XmlNode node = markupResource.SelectSingleNode("S");
								string value = node.FirstChild.Value;
								int vaNew = 0;
								// Sizes that do not parse are skipped; for example, S values 100,
								// x and 250 give a total of 350.
								if (int.TryParse(value, out vaNew) == true)
									m_TotalDownloadSize += vaNew;
							}
							catch
							{
								//skip invalid chid nodes when enuerating
							}

						}
						foreach (XmlNode markupResource in resources)
						{
							try
							{
								// The dictionary is reused for every resource, so it is cleared
								// first. A repeated property name keeps its last value, and an
								// element with no child is left out.
								propDictionary.Clear();
								foreach (XmlNode markupProp in markupResource.ChildNodes)
								{
									XmlNode child = markupProp.FirstChild;
									if (child != null)
									{
										propDictionary[markupProp.Name] = child.Value;
									}
								}

								DradeZa.Remote.StudioRemoteMarkupResource oRemoteMarkupResource = new DradeZa.Remote.StudioRemoteMarkupResource(m_oRemoteMarkup, oSession.SessionID, propDictionary);
								// Only resources that download, or that are already valid in the
								// cache, are added and counted as confirmed.
								if (DownloadMarkupResource(oRemoteMarkupResource))
								{
									m_oRemoteMarkup.AddResource(oRemoteMarkupResource);
									oExistingResources.Add(oRemoteMarkupResource.Name);
								}
							}
							catch (Exception ex)
							{
								PDFUtil.Report.Err(ex);
								//skip invalid chid nodes when enuerating
							}

						}
					}

					oRecordControl.MarkupProgressEnd(m_oRemoteMarkup.MarkupID);
					if (m_oRemoteMarkup != null)
					{
						// Pruning runs only when the markup's user ID matches the signed-in user,
						// ignoring case. Any stored resource whose name was not confirmed in this
						// pass is deleted on the server and removed from the record.
						if (string.Compare(m_oRemoteMarkup.UserID, oConnection.UserID.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
						{
							foreach (DradeZa.Remote.StudioRemoteMarkupResource oResource in m_oRemoteMarkup.Resources)
							{
								try
								{
									if (!oExistingResources.Contains(oResource.Name))
									{
										oWebService.DeleteMarkupResource(oResource.ResourceID);
										m_oRemoteMarkup.RemoveResource(oResource);
									}
								}
								catch (Exception ex)
								{
									PDFUtil.Report.Err(ex);
									//skip invalid attachments
								}
							}
						}
					}
				}
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Brings one resource into its cache file. A valid cached copy is reused; otherwise the
		/// resource is downloaded whole or in chunks, as Download does. Returns true on success or
		/// reuse.
		/// </summary>
		private bool DownloadMarkupResource(DradeZa.Remote.StudioRemoteMarkupResource pMarkupResource)
		{
			ISessionDocument oSessionDoc = m_oSessionMarkups.SessionDocument;
			SessionDocuments oDocuments = oSessionDoc.SessionDocuments;
			ISession oSession = oDocuments.Session;
			IStudioClient oConnection = StudioManager.Client;
			IStudioWebService oWebService = oConnection.StudioWebService;
			try
			{
				// A resource that is already downloading, or an inactive session, returns false,
				// so the caller does not add that resource.
				if (pMarkupResource.Status == DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Downloading
				 || !oSession.Active)
				{
					return false;
				}

				pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Downloading;

				byte[] aryData = null;
				// The lock on the resource object serializes the cache check and the rewrite for
				// that resource.
				lock (pMarkupResource)
				{
					string localFile = pMarkupResource.GetLocalFileName();
					if (File.Exists(localFile))
					{
						FileInfo oInfo = new FileInfo(localFile);
						if (oInfo.Length == pMarkupResource.Size
							&& oInfo.LastWriteTimeUtc >= pMarkupResource.Modified
							&& pMarkupResource.CheckCRC())
						{
							m_oRemoteMarkup.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
							if (StudioContainer.Instance.ResourceProgressEnabled)
								oSessionDoc.ProgressMarkupDownloadAdd((int)oInfo.Length);
							return true;
						}
						else
						{
							File.Delete(localFile);
						}
					}

					DockTabStudio oDockTabStudio = Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio;
					RecordControl oRecordControl = oDockTabStudio.StudioPanel.RecordPanel.RecordControl;

					bool bSuccessful = false;
					using (FileStream oStream = new FileStream(pMarkupResource.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
					{
						try
						{
							if (pMarkupResource.Size > StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
							{
								float progress = 0f;
								string rtn = oWebService.DownloadMarkupResourceStart(oSession.SessionID, m_oRemoteMarkup.MarkupID, pMarkupResource.ResourceID);
								if (string.IsNullOrEmpty(rtn))
								{
									pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
									return false;
								}
								else
								{
									try
									{
										int position = 0;
										int dCombinedSize = 0;
										while (position > -1 && oSession.Active)
										{
											aryData = oWebService.DownloadMarkupResourceChunk(rtn, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, ref position, out dCombinedSize);
											if (dCombinedSize != 0)
											{
												pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
												return false;
											}
											if (aryData != null)
											{
												oStream.Write(aryData, 0, aryData.Length);
												m_DownloadSize += aryData.Length;
												// Progress spans the whole pass: bytes of all
												// resources so far over the summed S sizes, so 600
												// of 2400 gives 0.25. If no S value parsed, the
												// total is 0 and the float division gives infinity
												// or NaN instead of throwing.
												progress = (float)((float)m_DownloadSize / (float)m_TotalDownloadSize);
												if (StudioContainer.Instance.ResourceProgressEnabled)
													oSessionDoc.ProgressMarkupDownloadAdd((int)aryData.Length);
												oRecordControl.MarkupProgress(m_oRemoteMarkup.MarkupID, progress);
											}
										}

										pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
										bSuccessful = true;
									}
									finally
									{
										// Once a handle exists, the chunk session is finalized on
										// every exit.
										oWebService.DownloadMarkupResourceFinalize(rtn);
									}
								}
							}
							else
							{
								aryData = oWebService.DownloadMarkupResource(oSession.SessionID, m_oRemoteMarkup.MarkupID, pMarkupResource.ResourceID);
								if (aryData == null)
								{
									pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
									return false;
								}
								oStream.Write(aryData, 0, aryData.Length);
								m_DownloadSize += aryData.Length;
								float progress = (float)((float)m_DownloadSize / (float)m_TotalDownloadSize);
								if (StudioContainer.Instance.ResourceProgressEnabled)
									oSessionDoc.ProgressMarkupDownloadAdd((int)aryData.Length);
								oRecordControl.MarkupProgress(m_oRemoteMarkup.MarkupID, progress);
								pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
								bSuccessful = true;
							}
						}
						finally
						{
							// A failed or interrupted download removes the partial resource file.
							if (!bSuccessful)
							{
								pMarkupResource.DeleteResourceFile();
							}
						}
					}
				}
				pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.Ready;
				return true;
			}
			catch (Exception ex)
			{
				// Exceptions are reported, mark the resource DownloadFailed and return false, so
				// the caller skips it.
				PDFUtil.Report.Err(ex);
				pMarkupResource.Status = DradeZa.Remote.StudioRemoteMarkup.MarkupStatusEnum.DownloadFailed;
				return false;
			}
		}

		public DradeZa.Remote.StudioRemoteMarkupResource FindRemoteResource(string pID)
		{
			return m_oRemoteMarkup.FindRemoteResource(pID);
		}

		/// <summary>
		/// Builds a resource record from the given values and the signed-in user's ID, and attaches
		/// it to the remote markup. Nothing is downloaded here.
		/// </summary>
		public DradeZa.Remote.StudioRemoteMarkupResource AddMarkupResource(int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName)
		{
			ISession oSession = m_oSessionMarkups.SessionDocument.SessionDocuments.Session;
			DradeZa.Remote.StudioRemoteMarkupResource oResource = new DradeZa.Remote.StudioRemoteMarkupResource(m_oRemoteMarkup.MarkupID, m_oRemoteMarkup.DocumentID, oSession.SessionID, pResourceID, pDataSize, pCRC, pModified, pName, StudioManager.Client.UserID.ToString());
			m_oRemoteMarkup.AddResource(oResource);
			return oResource;
		}

		#endregion

		public int CompareTo(ISessionMarkup other)
		{
			if (other != null)
			{
				return m_oRemoteMarkup.CompareTo(other.RemoteMarkup);
			}
			// A null other returns -1, which sorts this markup before it.
			return -1;
		}
	}
}
