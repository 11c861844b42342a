/*
 * Keeps the document list of one collaboration session in step with the server and draws it as a
 * collapsible panel section with sort and add-file buttons. Server refreshes parse an XML list,
 * update entries in place by ID, add new ones, close ones the server no longer lists, then re-sort
 * and start the session's download thread. Files added from the DMS or from a local file dialog
 * are checked, uploaded through the session, and followed by a refresh and a chat record per new
 * document. Every list change goes through the private document list, and the sort order setting
 * is kept in preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Recents;
using Mirilix.Windows.Tabs.FileManager;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio
{
	using static Mirilix.Framework.Redline;
	/// <summary>
	/// Panel section holding the session's documents; enumeration, indexing and lookups all work on
	/// the private list below.
	/// </summary>
	public class SessionDocuments : ASessionPanel, IEnumerable<ISessionDocument>, IEnumerable
	{
		/// <summary>
		/// Ordered by the current sort setting after every refresh or direct add; entries are
		/// closed and removed by refresh cleanup, CloseSessionDocument and Close.
		/// </summary>
		private List<ISessionDocument> documents;


		/// <summary>
		/// Read from and written back to the user preferences as an int, so the chosen order
		/// survives restarts.
		/// </summary>
		private RecentFileSortType sortOrder;

		/// <summary>
		/// Open-height of the rows alone, excluding the title: for example 5 documents give 5 times
		/// ROW_HEIGHT.
		/// </summary>
		public int HeightOfItems { get { return documents.Count * StudioClientUtil.ROW_HEIGHT; } }

		public int Count
		{
			get { return documents.Count; }
		}

		/// <summary>
		/// Sum of every listed document's Size; an empty list gives 0.
		/// </summary>
		public long TotalSize
		{
			get { return documents.Sum(doc => doc.Size); }
		}
		/// <summary>
		/// Builds the buttons before subscribing to client events, so the first refresh already
		/// finds the sort button in place; the handlers are removed again in Close.
		/// </summary>
		public SessionDocuments(ISession pSession) : base (pSession)
		{
			sortOrder = (RecentFileSortType)DradeZa.APreferences.Keg.SessionFileSortOrder;

			documents = new List<ISessionDocument>();

			BuildSortButton();

			StudioManager.Client.OnDocumentUpdate += Client_OnDocumentUpdate;
			StudioManager.Client.LoadedSessionEvent += Client_LoadedSessionEvent;
		}

		public ISessionDocument this[int pIndex]
		{
			get { return documents[pIndex]; }
		}
		/// <summary>
		/// Rebuilds the title buttons from scratch: one sort button whose icon shows the current
		/// order, then the add-file button if the user may add files.
		/// </summary>
		public void BuildSortButton()
		{
			m_oButtons.Clear();
			// A sort order other than byDate or byAlpha gets no sort button.
			switch (sortOrder)
			{
				case RecentFileSortType.byDate:
					m_oButtons.Add(new ItemButton(Properties.Resources.sort_date_16x16, Properties.Resources.StrByDate, ShowContextMenuSort));
					break;

				case RecentFileSortType.byAlpha:
					m_oButtons.Add(new ItemButton(Properties.Resources.sort_alpha_16x16, Properties.Resources.StrByAlpha, ShowContextMenuSort));
					break;
			}

			// Readers never get the add button; version 1.0 servers also need the user to be host,
			// version 2.0 servers need the AddDocuments privilege, and other versions only apply
			// the Reader check.
			bool lShowButton = !Revu.Application.Reader;
			if (m_oSession.Version == StudioServerVersions.Version1_0)
			{
				lShowButton = lShowButton && m_oSession.HostOfSession; //Only show if you are the host
			}
			else if (m_oSession.Version == StudioServerVersions.Version2_0)
			{
				lShowButton = lShowButton && m_oSession.Privileges.AddDocuments; //Only show if you have priviledges
			}

			if (lShowButton)
			{
				m_oButtons.Add(new ItemButton(Properties.Resources.plus_16x16, Properties.Resources.StrAddFile, AddFileToSession));
			}
		}

		/// <summary>
		/// A session load refreshes without alerts, so the initial list does not flash the section.
		/// </summary>
		private void Client_LoadedSessionEvent()
		{
			RefreshSessionDocumentList(false);
		}

		/// <summary>
		/// Server-side document changes refresh with alerts enabled.
		/// </summary>
		private void Client_OnDocumentUpdate()
		{
			RefreshSessionDocumentList(true);
		}

		/// <summary>
		/// Convenience overload for callers that do not need the list of newly added documents.
		/// </summary>
		public void RefreshSessionDocumentList(bool pAlert)
		{
			List<ISessionDocument> lUnknownAddedDocuments;
			RefreshSessionDocumentList(pAlert, out lUnknownAddedDocuments);
		}


		/// <param name="pAddedDocuments">documents that were added because they did not previously exist</param>
		public void RefreshSessionDocumentList(bool pAlert, out List<ISessionDocument> pAddedDocuments)
		{
			// Always assigned first, so callers get an empty list even when the fetch or parse
			// fails.
			pAddedDocuments = new List<ISessionDocument>();
			try
			{
				var lClient = StudioManager.Client;
			

				// Empty or null XML leaves the existing list unchanged, because lNode stays null
				// and the whole update is skipped.
				string lXml = m_oSession.StudioWebService.GetSessionDocuments(m_oSession.SessionID);

				XmlDocument lRoot = new XmlDocument();
				// Clearing the resolver stops the XML document from resolving external resources
				// while loading the server reply.
				lRoot.XmlResolver = null;
				XmlNode lNode = null;

				if (!string.IsNullOrEmpty(lXml))
				{
					lRoot.LoadXml(lXml);
					lNode = lRoot.FirstChild;
				}

				if (lNode != null)
				{
					//Reset the flag for all documents already loaded
					foreach (ISessionDocument item in documents)
					{
						// Marks every known document; entries matched in the server reply below go
						// through Update, and any still flagged afterwards are treated as removed
						// by the server.
						item.RequireUpdate = true; 
					}

					// Each DocNode child holds one document as child elements, such as
					// <ID>12</ID>, which becomes lNewVals["ID"] = "12".
					XmlNodeList lDocs = lNode.SelectNodes("DocNode");

					if (lDocs != null)
					{

						// One dictionary is reused for every node, so it is cleared before each
						// document is read; a child element without a first child is skipped.
						var lNewVals = new Dictionary<string, string>();

						foreach (XmlNode doc in lDocs)
						{
							// A single bad node, including one with no ID element (the dictionary
							// lookup then throws), is reported and skipped without stopping the
							// rest of the list.
							try
							{
								lNewVals.Clear();

								foreach (XmlNode lNewNode in doc.ChildNodes)
								{
									XmlNode lValueNode = lNewNode.FirstChild;
									if (lValueNode != null)
									{
										lNewVals[lNewNode.Name] = lValueNode.Value;
									}
								}

								//Lets see if we have this doc already....
								ISessionDocument lExisingDoc = FindSessionDocument(lNewVals["ID"]);
								if (lExisingDoc == null)
								{
									// New documents are kept and also returned to the caller,
									// which uses them to post chat records.
									lExisingDoc = new SessionDocument(this, lNewVals);
									documents.Add(lExisingDoc);
									pAddedDocuments.Add(lExisingDoc);
									// Only non-host users are alerted about new documents, and
									// only when the caller asked for alerts.
									if (pAlert && !m_oSession.HostOfSession)
									{
										Alert();
									}
								}
								else
								{
									//Its already there, update it, dont kill it!
									lExisingDoc.Update(lNewVals);
								}
							}
							catch (Exception ex)
							{
								PDFUtil.Report.Err(ex);
							}
						}

						//Clean up if the server has removed a doc
						for (int i = documents.Count - 1; i >= 0; i--)
						{
							// Walks backwards because CloseSessionDocument removes entries;
							// entries whose status is already kDocRemoved are left in the list.
							if (documents[i].RequireUpdate && documents[i].Status != ARemoteDocument.StatusEnum.kDocRemoved)
							{
								var lDoc = documents[i];
								CloseSessionDocument(lDoc);
								if (pAlert && !m_oSession.HostOfSession)
								{
									Alert();
								}
							}
						}

						// Sorting and the download thread start only when the reply had a DocNode
						// list, so a reply without one changes nothing but the update flags.
						documents.Sort((a, b) => CompareSessionDocumetsBySortSetting(a, b));

						m_oSession.StartMainDownloadThread();

						m_oSession.Invalidate();
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Date order compares UploadDate ascending; every other setting falls back to FileName
		/// comparison with the default string CompareTo.
		/// </summary>
		private int CompareSessionDocumetsBySortSetting(ISessionDocument a, ISessionDocument b)
		{
			var sortType = sortOrder;
			if (sortType == RecentFileSortType.byDate)
			{
				return a.UploadDate.CompareTo(b.UploadDate);
			}
			else
			{
				return a.FileName.CompareTo(b.FileName);
			}
		}

		/// <summary>
		/// A non-numeric or empty ID returns null instead of throwing; "12" searches for document
		/// ID 12.
		/// </summary>
		public ISessionDocument FindSessionDocument(string pID)
		{
			int lID = -1;

			if (Int32.TryParse(pID, out lID))
			{
				return FindSessionDocument(lID);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Linear search returning the first entry with that ID, or null.
		/// </summary>
		public ISessionDocument FindSessionDocument(int pID)
		{
			foreach (ISessionDocument item in documents)
			{
				if (item.DocumentID == pID)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Case-insensitive match on SourcePath; null when none matches.
		/// </summary>
		public ISessionDocument FindSessionDocumentBySourcePath(string pSourcePath)
		{
			return documents.FirstOrDefault(document => string.Equals(document.SourcePath, pSourcePath, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Case-insensitive match on Name, used when a file name must be unique within the session.
		/// </summary>
		internal ISessionDocument FindSessionDocumentByName(string pName)
		{
			return documents.FirstOrDefault(document => string.Equals(document.Name, pName, StringComparison.OrdinalIgnoreCase));
		}

		#region Drawing & Layout

		/// <summary>
		/// Draws the title and, when open, the document rows, and returns the section height; any
		/// drawing exception is swallowed, and the finally block always restores the caller's clip
		/// and transform.
		/// </summary>
		public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect, int pDocumentsScrollOffset, int pDocumentsScrollBarWidth)
		{
			var lOldTransform = pGraphics.Transform;
			try
			{
				// A closed section is only as tall as its title.
				m_iHeight = m_bOpen ? m_iOpenHeight : StudioClientUtil.TITLE_HEIGHT;

				TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, StudioClientUtil.TITLE_HEIGHT);

				// Reserves room for all but one button: with 3 buttons the left title width is the
				// rect width minus 2 times BUTTON_H_OFFSET.
				int lLeftWidth = pDrawRect.Width - (Math.Max(0, m_oButtons.Count - 1) * ItemButton.BUTTON_H_OFFSET);

				Rectangle lLeftTitle = new Rectangle(0, pOffset, lLeftWidth, StudioClientUtil.TITLE_HEIGHT);

				if (pDrawRect.IntersectsWith(TitleRect))
				{
					DrawingUtil.DrawCollapsibleHeader(pGraphics, pParent.FontBold, Properties.Resources.StrDocuments, TitleRect, lLeftTitle, false, !m_bOpen, Alerted && m_oSession.Flash);

					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, TitleRect.X, TitleRect.Y, TitleRect.Width, 2);

					//Draw buttons from right to left
					int n = 1;
					foreach (var button in m_oButtons)
					{
						// The first button sits furthest right at width minus one BUTTON_H_OFFSET
						// minus a scaled 4-pixel margin, and each further button moves one offset
						// left.
						button.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * n++ - FormsUtil.ScaleUIHiRes(4),
							 pOffset + (StudioClientUtil.TITLE_HEIGHT - button.Height) / 2));
					}
				}

				if (m_bOpen)
				{
					// Clips to the area below the title and shifts by the scroll offset, so
					// scrolled rows neither overdraw the title nor need their own scroll math.
					pGraphics.SetClip(new Rectangle(0, TitleRect.Bottom, TitleRect.Width, m_iHeight - TitleRect.Height));
					pGraphics.TranslateTransform(0, -pDocumentsScrollOffset);

					//Documents
					pDrawRect = new Rectangle(pDrawRect.X, pOffset + pDocumentsScrollOffset, pDrawRect.Width - pDocumentsScrollBarWidth, m_iOpenHeight);
					int lRowOffset = pOffset + StudioClientUtil.TITLE_HEIGHT;
					foreach (var doc in documents)
					{
						// Each document returns the height it used, which advances the row
						// position for the next one.
						lRowOffset += doc.Draw(pGraphics, pParent.Font, pParent.FontBold, lRowOffset, StudioClientUtil.ROW_HEIGHT, pDrawRect);
					}
				}
				else
				{
					foreach (var doc in documents)
					{
						// Lets hidden documents know they were not drawn this pass while the
						// section is collapsed.
						doc.NoDraw();
					}
				}
			}
			catch
			{

			}
			finally
			{
				pGraphics.ResetClip();
				pGraphics.Transform = lOldTransform;
			}
			return Height;
		}


		#endregion

		#region Mouse Handling

		/// <summary>
		/// Mouse-up order: the section check first, then title buttons, then the title toggle, then
		/// document rows; the first handler that takes the click ends processing.
		/// </summary>
		internal void CheckMouseUp(StudioPanel sSouce, MouseEventArgs e, int ScrollOffset)
		{

			if (!OverMouseSection(e.Y))
			{
				return;
			}

			//Check to see if any of the buttons were clicked
			int n;
			for (n = 0; n < m_oButtons.Count; n++)
			{
				// Buttons are checked without the scroll offset because they live in the title,
				// which is drawn unscrolled.
				if (m_oButtons[n].CheckMouseUp(sSouce, e, 0))
				{
					return;
				}
			}

			Point lPt = e.Location;

			if (TitleRect.Contains(lPt))
			{
				switch (e.Button)
				{
					case System.Windows.Forms.MouseButtons.Left:
						// A left click on the title toggles the section open or closed.
						m_bOpen = !m_bOpen;
						sSouce.Invalidate();
						return;
					// Right clicks on the title are consumed without action, so they never reach
					// document rows.
					case System.Windows.Forms.MouseButtons.Right:
						return;
				}
			}

			if (documents != null && m_bOpen)
			{
				foreach (var doc in documents)
				{
					// Rows receive the scroll offset because they are drawn translated by it.
					if (doc.CheckMouseUp(sSouce, e, ScrollOffset))
					{
						sSouce.Invalidate();
						return;
					}
				}
			}
		}

		/// <summary>
		/// The sizer is a band of 3 pixels either side of the title's top edge.
		/// </summary>
		internal bool MouseOnSizer(Point pMousePosition)
		{
			return Math.Abs(pMousePosition.Y - TitleRect.Top) < 4;
		}

		/// <summary>
		/// Hover updates are skipped while the sort menu is open, so the menu's owner does not
		/// repaint under it.
		/// </summary>
		internal void CheckMouseOverChanged(StudioPanel sSource, MouseEventArgs e, int ScrollOffset)
		{
			if (m_oContextMenu != null)
			{
				return;
			}

			bool lRepaint = false;
			Point lPt = e.Location;

			if (!OverMouseSection(e.Y))
			{
				// Outside the section a point no rectangle can contain is used, which clears title
				// and button hover states; document rows still receive the real mouse location.
				lPt = new Point(-10, Int32.MinValue);
			}


			bool lMouseOver = TitleRect.Contains(lPt);
			// The container is told only when the title's hover state actually changes.
			if (lMouseOver != m_bSelected)
			{
				m_bSelected = lMouseOver;
				lRepaint = true;
				((IItemPreviewContainer)sSource).SelectionChanged(this, m_bSelected);
			}

			//Check so see if they are over a button
			foreach (var button in m_oButtons)
			{
				if (button.CheckOverChanged(sSource, lPt))
				{
					lRepaint = true;
				}
			}

			if (documents != null && m_bOpen)
			{
				foreach (var doc in documents)
				{
					if (doc.CheckMouseOverChanged(sSource, e.Location, ScrollOffset))
					{
						lRepaint = true;
					}
				}
			}

			// At most one invalidate per mouse move, however many items changed.
			if (lRepaint)
			{
				sSource.Invalidate();
			}
		}

		/// <summary>
		/// Same 3-pixel band test as MouseOnSizer.
		/// </summary>
		internal bool OverResizeSection(Point pPoint)
		{

			//Check to see if we are over the top bar
			return Math.Abs(pPoint.Y - TitleRect.Top) < 4;
		}

		internal void ShowToolTip(StudioPanel pSource, EventArgs pArgs, Point pLocation, int pScrollOffset)
		{
			if (!OverMouseSection(pLocation.Y))
			{
				return;
			}

			// Button tooltips are placed relative to the title's right edge and top.
			Point lOffset = new Point(TitleRect.Width, TitleRect.Top);

			bool lShowing = false;
			foreach (ItemButton button in m_oButtons)
			{
				lShowing |= button.ShowToolTip(pSource, pLocation, lOffset);
			}

			if (m_bOpen && documents != null)
			{
				foreach (ISessionDocument doc in documents)
				{
					// Rows are told whether a button tooltip is already showing.
					doc.ShowToolTip(pSource, pLocation, pScrollOffset, lShowing);
				}
			}
		}

		#endregion


		/// <summary>
		/// Button callback; opens the add dialogs with no suggested file and no replacement.
		/// </summary>
		private void AddFileToSession(object sender, MouseEventArgs e, int pScrollOffset)
		{
			AddFileToSession(null, false);
		}

		/// <summary>
		/// OK from the DMS dialog adds the chosen DMS documents; Retry falls back to a local PDF
		/// file dialog; any other result adds nothing but still refreshes below.
		/// </summary>
		public bool AddFileToSession(string pFilePath, bool pReplace)
		{
			List<ADMSDocument> admsDocs;
			var dialogResult = Core.DMSManager.OpenFilesDialog(null, false, true, false, false, DMSFileFilterType.PDF, out admsDocs);

			string previousFileName = null;
			bool wasOk = false;
			switch (dialogResult)
			{
				case DialogResult.OK:
					wasOk = AddDocuments(admsDocs);
					break;
				case DialogResult.Retry:
					var dialog = new OpenFileDialog();
					dialog.Title = Mirilix.Windows.Properties.Resources.StrAddFilesToSession;
					dialog.DefaultExt = ".pdf"; //Lock to PDF
					dialog.Filter = Properties.Resources.StrFilterPDF; //Lock to PDF

					// The dialog starts in the folder of pFilePath when that folder exists,
					// otherwise in the last directory saved in preferences.
					if (!string.IsNullOrEmpty(pFilePath) && System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(pFilePath)))
					{
						dialog.InitialDirectory = System.IO.Path.GetDirectoryName(pFilePath);
					}
					else
					{
						dialog.InitialDirectory = DradeZa.APreferences.Keg.InitialOpenDirectory;
					}

					if (!string.IsNullOrEmpty(pFilePath) && System.IO.File.Exists(pFilePath))
					{
						dialog.FileName = System.IO.Path.GetFileName(pFilePath);
					}

					// Replacing swaps exactly one file, so multi-select is turned off.
					dialog.Multiselect = !pReplace;

					if (dialog.ShowDialog(Core.ParentControl) == DialogResult.OK)
					{
						if (pReplace)
						{
							// The old document's name is kept for the chat record, and the new
							// files are uploaded only if deleting the old one succeeded.
							var doc = FindSessionDocumentBySourcePath(pFilePath);
							previousFileName = doc.FileName;
							bool deleted = doc.Delete(false, true);
							if (deleted)
							{
								wasOk = AddDocuments(dialog.FileNames);
							}
						}
						else
						{
							wasOk = AddDocuments(dialog.FileNames);
						}

						// Remembers the folder of the first chosen file for the next dialog.
						DradeZa.APreferences.Keg.InitialOpenDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
					}
					break;
			}

			List<ISessionDocument> justAddedDocuments;
			// New documents are found through the refresh rather than the upload, and each one
			// gets a chat record; a replacement record is posted only when the old name was
			// captured.
			RefreshSessionDocumentList(true, out justAddedDocuments);
			foreach (var sessionDocument in justAddedDocuments)
			{
				if (pReplace)
				{
					if (!string.IsNullOrEmpty(previousFileName))
					{
						StudioManager.Client.ChatDocument(string.Format(Mirilix.Windows.Properties.Resources.StrStudioRecordReplacedDocument, previousFileName, sessionDocument.FileName), sessionDocument.DocumentID.ToString());
					}
				}
				else
				{
					StudioManager.Client.ChatDocument(string.Format(Mirilix.Windows.Properties.Resources.StrStudioRecordAddedDocument, sessionDocument.FileName), sessionDocument.DocumentID.ToString());
				}
			}

			StudioManager.Client.RefreshDocuments();

			return wasOk;
		}

		private bool CanMarkup(Document pDocument)
		{
			return pDocument.DocSecurityFlags.CanComment;
		}

		/// <summary>
		/// DMS-backed documents go through the DMS upload path, others through their local file;
		/// new entries then get an added-document chat record.
		/// </summary>
		public bool AddDocument(Document pDocument)
		{
			bool lDocAdded = false;
						
			if (pDocument.DMSDocument != null)
			{
				List<ADMSDocument> oDocsList = new List<ADMSDocument>();
				oDocsList.Add(pDocument.DMSDocument as ADMSDocument);
				lDocAdded = AddDocuments(oDocsList);
			}
			else
			{
				lDocAdded = AddDocuments(pDocument.LocalFileName);
			}

			List<ISessionDocument> justAddedDocuments;
			RefreshSessionDocumentList(true, out justAddedDocuments);
			foreach (var sessionDocument in justAddedDocuments)
			{
				StudioManager.Client.ChatDocument(string.Format(Mirilix.Windows.Properties.Resources.StrStudioRecordAddedDocument, sessionDocument.FileName), sessionDocument.DocumentID.ToString());
			}

			return lDocAdded;
		}


		/// <summary>
		/// Checks and uploads local files; returns true only when at least one file passed every
		/// check.
		/// </summary>
		private bool AddDocuments(params string[] pFileList)
		{
			// The limit counts every requested file, including ones later skipped as duplicates:
			// with a limit of 10 and 8 documents listed, adding 3 files is refused outright.
			if ((pFileList.Length + documents.Count) > StudioClientUtil.FILE_COUNT_LIMIT)
			{
				Core.DoErrorMessage(string.Format(Properties.Resources.ErrStrSessionFileLimitReached, StudioClientUtil.FILE_COUNT_LIMIT));
				return false;
			}

			// Temporary collection for files not already open; its password prompts go to Core's
			// handler, and it is emptied in the finally block.
			Documents lDocuments = new Documents();
			lDocuments.OnPromptPassword += Core.DocumentsOnPromptPassword;

			try
			{
				List<Document> lDocList = new List<Document>();

				foreach (var f in pFileList)
				{
					try
					{
						bool lAlreadyExists = false;
						string lFileName = System.IO.Path.GetFileName(f);
						// File names must be unique in the session, compared case-insensitively
						// with each document's Name.
						foreach (var existingSessionDocument in documents)
						{
							if (lAlreadyExists = string.Equals(existingSessionDocument.Name, lFileName, StringComparison.OrdinalIgnoreCase))
							{
								break;
							}
						}

						if (lAlreadyExists)
						{
							Core.DoErrorMessage(string.Format(Mirilix.Windows.Properties.Resources.StrFileAlreadyExistsCanNotAdd, lFileName));
							continue;
						}

						// A document already open in the application is reused instead of being
						// opened again.
						Document lNewDoc = Core.Documents[f];

						if (lNewDoc == null)
						{
							Documents.DocumentOpenResultEnu lResult;

							lNewDoc = lDocuments.Open(f, out lResult);
							if (lResult != Documents.DocumentOpenResultEnu.Success) { continue; }
						}

						var lFileInfo = new System.IO.FileInfo(f);
						var lFileSize = lFileInfo.Length;

						// Oversized files are reported with both sizes formatted and skipped.
						if (lFileSize > StudioClientUtil.FILE_SIZE_LIMIT)
						{
							string lActualFileSizeString = StudioClientUtil.FormatByteSize(lFileSize);
							string lFileSizeLimitString = StudioClientUtil.FormatByteSize(StudioClientUtil.FILE_SIZE_LIMIT);
							Core.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStudioFileLimitExceeded, System.IO.Path.GetFileName(lNewDoc.FileName), lActualFileSizeString, lFileSizeLimitString));
							continue;
						}

						// Secured files without comment rights are still added, with only a
						// warning.
						if (lNewDoc.SecurityEnabled && !CanMarkup(lNewDoc))
						{
							StringBuilder lPermissionBuilder = new StringBuilder();

							lPermissionBuilder.AppendFormat(Mirilix.Windows.Properties.Resources.StrCanNotMarkupFile, System.IO.Path.GetFileName(lNewDoc.FileName));
							Core.DoWarningMessage(lPermissionBuilder.ToString());
						}

						// Packages are refused with an error message.
						if (!lNewDoc.IsPackage)
						{
							lDocList.Add(lNewDoc);
						}
						else
						{
							Core.DoErrorMessage(Mirilix.Windows.Properties.Resources.StrCanNotAddPackageToSession);
						}
					}
					catch (DradeZa.PDFFileFormateException ex)
					{
						PDFUtil.Report.Err(ex);
						Core.DoErrorMessage(ex.Message);
					}
				}

				// Files that passed are uploaded in one call, even when none did.
				m_oSession.UploadDocuments(lDocList, true);

				StudioManager.Client.RefreshDocuments();

				return (lDocList.Count > 0);
			}
			finally
			{
				lDocuments.OnPromptPassword -= Core.DocumentsOnPromptPassword;
				lDocuments.CloseAll(false, false);
			}
		}

		/// <summary>
		/// DMS counterpart of the local-file overload, with the same count limit, duplicate check,
		/// size limit and markup warning.
		/// </summary>
		private bool AddDocuments(List<ADMSDocument> oDocs)
		{

			if ((oDocs.Count + documents.Count) > StudioClientUtil.FILE_COUNT_LIMIT)
			{
				Core.DoErrorMessage(string.Format(Properties.Resources.ErrStrSessionFileLimitReached, StudioClientUtil.FILE_COUNT_LIMIT));
				return false;
			}

			Documents lDocuments = new Documents();
			lDocuments.OnPromptPassword += Core.DocumentsOnPromptPassword;

			try
			{
				List<Document> lDocList = new List<Document>();

				foreach (var lDoc in oDocs)
				{
					try
					{
						bool lAlreadyExists = false;
						string lFileName = System.IO.Path.GetFileName(lDoc.LocalFileName);
						foreach (var existingSessionDocument in documents)
						{
							if (lAlreadyExists = string.Equals(existingSessionDocument.Name, lFileName, StringComparison.OrdinalIgnoreCase))
							{
								break;
							}
						}

						if (lAlreadyExists)
						{
							Core.DoErrorMessage(string.Format(Mirilix.Windows.Properties.Resources.StrFileAlreadyExistsCanNotAdd, lFileName));
							continue;
						}

						// Already-open documents are looked up by their remote path, and their
						// checkout details are then refreshed from the chosen DMS entry.
						Document lNewDoc = Core.Documents[lDoc.RemoteFilePath];

						if (lNewDoc == null)
						{
							Documents.DocumentOpenResultEnu lResult;

							// Files not yet open are opened from their local copy, with the DMS
							// entry passed along.
							lNewDoc = lDocuments.Open(lDoc.LocalFileName, false, out lResult, false, lDoc);

							if (lResult != Documents.DocumentOpenResultEnu.Success) { continue; }
						}
						else
						{
							(lNewDoc.DMSDocument as ADMSDocument).UpdateCheckOut(lDoc);
						}

						var lFileInfo = new System.IO.FileInfo(lDoc.LocalFileName);
						var lFileSize = lFileInfo.Length;

						if (lFileSize > StudioClientUtil.FILE_SIZE_LIMIT)
						{
							string lActualFileSizeString = StudioClientUtil.FormatByteSize(lFileSize);
							string lFileSizeLimitString = StudioClientUtil.FormatByteSize(StudioClientUtil.FILE_SIZE_LIMIT);
							Core.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStudioFileLimitExceeded, System.IO.Path.GetFileName(lNewDoc.FileName), lActualFileSizeString, lFileSizeLimitString));
							continue;
						}

						if (lNewDoc.SecurityEnabled && !CanMarkup(lNewDoc))
						{
							StringBuilder lPermissionBuilder = new StringBuilder();
							lPermissionBuilder.AppendFormat(Mirilix.Windows.Properties.Resources.StrCanNotMarkupFile, System.IO.Path.GetFileName(lNewDoc.FileName));
							Core.DoWarningMessage(lPermissionBuilder.ToString());
						}

						// Packages are dropped here without an error message.
						if (!lNewDoc.IsPackage)
						{
							lDocList.Add(lNewDoc);
						}
					}
					catch (DradeZa.PDFFileFormateException ex)
					{
						PDFUtil.Report.Err(ex);
						Core.DoErrorMessage(ex.Message);
					}
				}

				m_oSession.UploadDocuments(lDocList, true);

				StudioManager.Client.RefreshDocuments();

				return (lDocList.Count > 0);
			}
			finally
			{
				lDocuments.OnPromptPassword -= Core.DocumentsOnPromptPassword;
				lDocuments.CloseAll(false, false);
			}
		}

		public bool Contains(ISessionDocument pSessionDocument)
		{
			return documents.Contains(pSessionDocument);
		}

		#region IEnumerable<ISessionDocument> Members

		/// <summary>
		/// Indexes the list by position and rereads Count on each step, so changes made during
		/// enumeration do not throw.
		/// </summary>
		public IEnumerator<ISessionDocument> GetEnumerator()
		{
			for (int i = 0; i < documents.Count; i++)
			{
				yield return documents[i];
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < documents.Count; i++)
			{
				yield return documents[i];
			}
		}

		#endregion

		/// <summary>
		/// Closes and removes every document from the front until the list is empty, then detaches
		/// from the client events so the client no longer refreshes this object.
		/// </summary>
		internal void Close()
		{
			while (documents.Count > 0)
			{
				var doc = documents[0];
				doc.Close();
				documents.RemoveAt(0);
			}

			StudioManager.Client.OnDocumentUpdate -= Client_OnDocumentUpdate;
			StudioManager.Client.LoadedSessionEvent -= Client_LoadedSessionEvent;
		}

		#region Refresh controls

		/// <summary>
		/// Drops the document's row; the document itself is left as it is.
		/// </summary>
		internal void RemoveDocument(ISessionDocument pDocument)
		{
			// Removes every entry with that ID, walking backwards so removals do not shift
			// unvisited indexes.
			for (int i = documents.Count - 1; i >= 0; i--)
			{
				if (documents[i].DocumentID == pDocument.DocumentID)
					documents.RemoveAt(i);
			}
		}

		/// <summary>
		/// Closes the given document once for each matching entry and removes those entries.
		/// </summary>
		internal void CloseSessionDocument(ISessionDocument pDocument)
		{
			for (int i = documents.Count - 1; i >= 0; i--)
			{
				if (documents[i].DocumentID == pDocument.DocumentID)
				{
					pDocument.Close();
					documents.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Matches by object identity with the closing Document and notifies each matching session
		/// document.
		/// </summary>
		internal void oFormDocument_DocClose(Document pDoc)
		{
			for (int i = documents.Count - 1; i >= 0; i--)
			{
				if (ReferenceEquals(documents[i].Document, pDoc))
				{
					documents[i].OnDocClose();
					CloseSessionIfNoDocs();
				}
			}
		}

		/// <summary>
		/// Asks the client to close its current document when exactly one listed document has Open
		/// status.
		/// </summary>
		private void CloseSessionIfNoDocs()
		{
			if (this.documents.Count(a => a.Status == ARemoteDocument.StatusEnum.Open) == 1)
			{
				StudioManager.Client.CloseCurrentDocument();
			}
		}

		/// <summary>
		/// Documents not tied to a studio remote document are ignored; otherwise matches are by
		/// DocumentID.
		/// </summary>
		internal void oFormDocument_OnDocClosed(Document pDoc)
		{
			var lRemoteDoc = pDoc.RemoteDocument as StudioRemoteDocument;
			if (lRemoteDoc == null)
			{
				return;
			}

			for (int i = documents.Count - 1; i >= 0; i--)
			{
				if (documents[i].DocumentID == lRemoteDoc.DocumentID)
				{
					documents[i].OnDocClosed();
				}
			}
		}

		/// <summary>
		/// True when a session document has the same file name as the given document; null gives
		/// false.
		/// </summary>
		internal bool oFormDocument_OnSourceDocumentChanged(Document pDoc)
		{
			return (pDoc != null) && (FindSessionDocumentByName(System.IO.Path.GetFileName(pDoc.FileName)) != null);
		}
		#endregion


		/// <summary>
		/// Toggles the sort menu; a click within 250 ms of the menu closing is ignored, so a click
		/// that has just closed it does not reopen it at once.
		/// </summary>
		internal virtual  void ShowContextMenuSort(object sender, MouseEventArgs e, int pScrollOffset)
		{
			try
			{
				if (m_oContextMenu != null || ((DateTime.Now - m_oContextMenuClosed).TotalMilliseconds < 250.0))
				{
					if (m_oContextMenu != null) { m_oContextMenu.Hide(); }
					return;
				}

				var lItems = new List<ToolStripMenuItem>();

				lItems.Add(new ToolStripMenuItem(Properties.Resources.StrByAlpha, Properties.Resources.sort_alpha, sortByAlpha_Click));
				lItems.Add(new ToolStripMenuItem(Properties.Resources.StrByDate, Properties.Resources.sort_date, sortByDate_Click));


				// Checks the menu item matching the current order; item 0 is alphabetical and item
				// 1 is by date.
				switch (sortOrder)
				{
					case RecentFileSortType.byDate:
						lItems[1].Checked = true;
						break;

					case RecentFileSortType.byAlpha:
						lItems[0].Checked = true;
						break;
				}

				m_oContextMenu = FormsUtil.BuildContextMenu();
				m_oContextMenu.Items.AddRange(lItems.ToArray());

				ColorUtil.UpdateContextMenu(m_oContextMenu);

				Control lSource = sender as Control;
				int lWidth = 0;
				// The scroll bar width is subtracted only when the sender is a RecentFilePanel, so
				// the menu is not placed under the bar.
				if (lSource is RecentFilePanel)
				{
					lWidth = (lSource as RecentFilePanel).GetScrollBarWidth();
				}

				m_oContextMenu.Closed += BaseMenu_Closed;
				m_oContextMenu.Show(lSource, new Point(lSource.Width -20 - lWidth, TitleRect.Bottom - pScrollOffset));
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Recording the close time feeds the 250 ms guard in ShowContextMenuSort, and clearing the
		/// field re-enables hover handling.
		/// </summary>
		void BaseMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			m_oContextMenuClosed = DateTime.Now;
			m_oContextMenu = null;
			// Disposed once the click that closed it has been handled.
			var lMenu = (ToolStripDropDown)sender;
			lMenu.BeginInvoke(new Action(lMenu.Dispose));
		}
		void sortByDate_Click(object sender, EventArgs e)
		{
			ChangeSortOption(RecentFileSortType.byDate);
		}

		void sortByAlpha_Click(object sender, EventArgs e)
		{
			ChangeSortOption(RecentFileSortType.byAlpha);
		}
		
		/// <summary>
		/// Saves the new order, opens the section and rebuilds the sort button so its icon matches;
		/// the refresh refetches and re-sorts the list.
		/// </summary>
		void ChangeSortOption(RecentFileSortType pType)
		{
			sortOrder = pType;
			DradeZa.APreferences.Keg.SessionFileSortOrder = (int)sortOrder;
			m_bOpen = true;
			BuildSortButton();

			RefreshSessionDocumentList(false);
			m_oSession.Invalidate();
		}

		/// <summary>
		/// Re-sorts after each direct add so the list keeps the current sort order between server
		/// refreshes.
		/// </summary>
		public void AddSessionDocument(ISessionDocument sessionDocument)
		{
			documents.Add(sessionDocument);
			documents.Sort((a, b) => CompareSessionDocumetsBySortSetting(a, b));
		}
	}
}
