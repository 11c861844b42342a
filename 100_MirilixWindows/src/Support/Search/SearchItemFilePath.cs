/*
 * Represents a batch-search item given by a file path, loading the document on the first
 * GetDocument call and caching it for repeated calls with the same temporary collection. An
 * already loaded document is reused and checked for page-set membership and view context.
 * Otherwise the file is opened into the temporary collection through the DMS manager, and
 * password-protected, failed or package files are rejected. For DMS documents opened for edit it
 * takes or confirms a checkout, then rejects files that forbid commenting, recording each
 * rejection in the summary. CloseDocument relies on the flags set by GetDocument to save, check
 * in, release and close.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Support.Search
{
	public class SearchItemFilePath : ASearchItem
	{
		string m_sFilename;
		/// <summary>
		/// Starts true and becomes false only when GetDocument has to open the file itself, which
		/// makes CloseDocument save and close it.
		/// </summary>
		bool m_bWasOpen;
		Document m_oDocument;
		bool m_bIsInSet;
		/// <summary>
		/// True when the file was not available for checkout but was already editable, so the
		/// checkout belongs elsewhere and is never checked in or released here.
		/// </summary>
		bool m_bWasCheckedOutToMe;
		private readonly IWinDMSManager _dmsManager;

		public SearchItemFilePath(string pFilename, IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			m_sFilename = pFilename;
			m_bWasOpen = true;
			m_bIsInSet = false;
			m_bWasCheckedOutToMe = false;
		}

		public override Document GetDocument (Documents pTempDocuments, BatchSearchSummary pSummary, bool pForEdit=true)
		{
			// Cache hit: an earlier call already opened the document into this same temporary
			// collection, so none of the checks run again.
			if (m_oDocument != null && m_oDocument.Documents == pTempDocuments)
			{
				return m_oDocument;
			}

			// A missing file is skipped without being recorded in the summary.
			if (!File.Exists (m_sFilename))
			{
				return null;
			}

			try
			{
				m_bWasOpen = true;
				// Looks for the file among documents that are already loaded, active or not,
				// before opening it.
				m_oDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(m_sFilename);
				if (m_oDocument == null)
				{
					m_bWasOpen = false;
					Documents.DocumentOpenResultEnu eRes;
					// Opens into pTempDocuments so that the caller's temporary collection owns
					// documents opened only for this run.
					m_oDocument = _dmsManager.Open(m_sFilename, false, false, out eRes, pTempDocuments, false, true);
					if (eRes == Documents.DocumentOpenResultEnu.ErrPWDSecErr)
					{
						if (pSummary != null)
						{
							pSummary.PasswordProtected.Add(m_sFilename);
						}
						return null;
					}
					else if (eRes != Documents.DocumentOpenResultEnu.OK)
					{
						if (pSummary != null)
						{
							pSummary.UnableToOpen.Add(m_sFilename);
						}
						return null;
					}

					// Package documents are not processed, and one opened here is closed again.
					if (m_oDocument.IsPackage)
					{
						if (m_oDocument.Documents == pTempDocuments)
						{
							pTempDocuments.Close(m_oDocument, false, false, false);
						}

						if (pSummary != null)
						{
							pSummary.UnableToOpen.Add(m_sFilename);
						}
						return null;
					}
				}
				else
				{
					if (Redline.Core.DockTabs.IsLoaded("Sets"))
					{
						var pageSetBEX = (Redline.Core.DockTabs["Sets"] as DockTabPageSet).PageSetBEXFile;
						if (pageSetBEX != null)
						{
							m_bIsInSet = pageSetBEX.ContainsDocument(m_oDocument);
						}
					}
                    
					// An already loaded document counts as open only if it has a view context.
					m_bWasOpen = Redline.Core.FindDocumentContext(m_oDocument) != null;
				}

				if (m_oDocument.DMSDocument != null && pForEdit)
				{
					if (m_oDocument.DMSDocument.IsAvailable(true))
					{
						// The checkout runs through the application invoker; its boxed bool is
						// false on failure, and the document is then closed if it belongs to the
						// temporary collection.
						if (!(bool)Revu.Application.GetInvoker().Invoke(new HandlerRetBool(delegate()
                        {
                            return m_oDocument.DMSDocument.AutomatedCheckout(-1);
                        }), new object[] {}))
						{
							if (m_oDocument.Documents == pTempDocuments)
							{
								pTempDocuments.Close(m_oDocument, false, false, false);
							}

							if (pSummary != null)
							{
								pSummary.UnableToOpen.Add(m_sFilename);
							}
							return null;
						}
					}
					else if (!m_oDocument.DMSDocument.CanEdit(false))
					{
						if (m_oDocument.Documents == pTempDocuments)
						{
							pTempDocuments.Close(m_oDocument, false, false, false);
						}

						if (pSummary != null)
						{
							pSummary.Restricted.Add(m_sFilename);
						}
						return null;
					}
					else
					{
						m_bWasCheckedOutToMe = true;
					}
				}
                
				// Unlike the DMS checks, this restriction test applies to every document, whether
				// or not it is linked to a DMS or opened for edit.
				if (m_oDocument.DocSecurityFlags.HasRestrictions || m_oDocument.DocCatalog.PDFArchiveFormatIsLocked)
				{
					if(!m_oDocument.DocSecurityFlags.CanComment)
					{
						System.Text.StringBuilder addMenu = new System.Text.StringBuilder();
						addMenu.AppendFormat(CoreLoc.Translated.StrTheFileIsProtectedBatch, Path.GetFileName(m_oDocument.FileName), CoreLoc.Translated.StrBatchLink);
						
						// Releases the checkout taken above for this run.
						if (m_oDocument.DMSDocument != null && pForEdit && !m_bWasCheckedOutToMe)
						{
							m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
						}

						if (m_oDocument.Documents == pTempDocuments)
						{
							pTempDocuments.Close(m_oDocument, false, false, false);
						}

						if (pSummary != null)
						{
							pSummary.Restricted.Add(m_sFilename);
						}

						return null;
					}
				}

				return m_oDocument;
			}
			catch (Exception)
			{
				if (pSummary != null)
				{
					pSummary.UnableToOpen.Add(m_sFilename);
				}
				return null;
			}
		}

		public override List<int> GetPageRange ()
		{
			// Before a document is loaded there are no pages; afterwards every page index is
			// returned, read fresh on each call.
			if (m_oDocument == null)
			{
				return new List<int>();
			}

			return m_oDocument.DocCatalog.Pages.Select(x => x.Index).ToList();
		}

		public override void CloseDocument(DMSCheckInToken pCheckInToken)
		{
			if (!m_bWasOpen)
			{
				if (m_oDocument.IsDirty)
				{
					m_oDocument.Save(DradeZa.APreferences.Keg.DocumentSaveMode);

					// If we didn't change any containers or sets
					// then do a DMS check-in
					if (!m_bIsInSet && !m_bWasCheckedOutToMe)
					{
						// Check-in also requires the DMS to report that check-in is possible;
						// otherwise no check-in or update happens, but the document is still
						// closed below.
						if ((m_oDocument.DMSDocument != null) && (pCheckInToken != null) && m_oDocument.DMSDocument.CanCheckIn(false))
						{
							switch (pCheckInToken.CheckInMode)
							{
								case CheckInMode.CheckIn:
									m_oDocument.DMSDocument.AutomatedCheckin(-1, pCheckInToken.Comment);
									break;
								case CheckInMode.UpdateServerCopy:
									m_oDocument.DMSDocument.AutomatedUpdateCheckout(-1, pCheckInToken.Comment);
									break;
							}
						}
					}
					// Closing is kept apart from the check-in test, so an externally checked-out
					// file is still closed after saving.
					if (!m_bIsInSet)
					{
						m_oDocument.Documents.Close(m_oDocument, false, false, false);
					}
				}
				else if(!m_bIsInSet)
				{
					m_oDocument.Documents.Close(m_oDocument, false, false, false);
					// After an unmodified document is closed, its checkout is released unless the
					// token is null, asks to update the server copy, or the checkout was held
					// elsewhere.
					if ((m_oDocument.DMSDocument != null) && (pCheckInToken != null) && (pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy) && !m_bWasCheckedOutToMe)
					{
						m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
					}
				}
			}
			else
			{
				// A document that was already open is never closed; its checkout is released only
				// when it is unmodified, outside the page set, and the token is null or not an
				// update.
				if (!m_oDocument.IsDirty && !m_bIsInSet && (m_oDocument.DMSDocument != null))
				{
					if ((pCheckInToken == null) || (pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy))
					{
						if (!m_bWasCheckedOutToMe)
						{
							m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the path passed to the constructor, even for DMS documents.
		/// </summary>
		public override string GetFilename ()
		{
			return m_sFilename;
		}
	}
}
