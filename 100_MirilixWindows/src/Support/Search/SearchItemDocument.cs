/*
 * Wraps an already loaded Document as a batch-search item that is limited to a fixed list of page
 * indexes. The constructor records whether the document belongs to the page set shown in the Sets
 * dock tab. GetDocument records whether the document is open in a view. When editing is requested
 * for a DMS document, it takes or confirms a checkout and rejects documents that forbid
 * commenting, logging each rejection in the summary. CloseDocument must follow GetDocument,
 * because it uses those flags to decide whether to save, check in, update the server copy, release
 * the checkout and close.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs;
using DradeZa.Dependencies;

namespace Mirilix.Windows.Support.Search
{
	public class SearchItemDocument : ASearchItem
	{
		private readonly Document m_oDocument;
		/// <summary>
		/// Page indexes to process, copied once so that later changes to the caller's sequence do
		/// not affect this item.
		/// </summary>
		private readonly List<int> m_oPageRange;
		/// <summary>
		/// True when the document had a view context at the last GetDocument call; it starts true,
		/// so CloseDocument leaves the document open if GetDocument never ran.
		/// </summary>
		private bool m_bWasOpen;
		private readonly bool m_bIsInSet;
		/// <summary>
		/// Set when the DMS file was not available for a new checkout but could already be edited,
		/// so the checkout is held outside this item and is never checked in or released here.
		/// </summary>
		private bool m_bWasCheckedOutToMe;

		/// <summary>
		/// Defaults the page range to every page in the document's catalog.
		/// </summary>
		public SearchItemDocument(Document pDocument, bool pIsInSet=false):this(pDocument, pDocument.DocCatalog.Pages.Select(p=>p.Index), pIsInSet) {
		}
		
		public SearchItemDocument(Document pDocument, IEnumerable<int> pPageRange, bool pIsInSet=false)
		{
			m_oDocument = pDocument;
			m_oPageRange = pPageRange.ToList();
			m_bWasOpen = true;
			m_bIsInSet = pIsInSet;
			m_bWasCheckedOutToMe = false;

			// When the caller has not marked the document as in a set, membership is checked
			// against the page set open in the Sets tab, if that tab is loaded and has a file.
			if (!pIsInSet && Redline.Core.DockTabs.IsLoaded("Sets"))
			{
				var pageSetBEX = (Redline.Core.DockTabs["Sets"] as DockTabPageSet).PageSetBEXFile;
				if (pageSetBEX != null)
				{
					m_bIsInSet = pageSetBEX.ContainsDocument(pDocument);
				}
			}
		}

		public override Document GetDocument (Documents pTempDocuments, BatchSearchSummary pSummary, bool pForEdit=true)
		{
			// Re-evaluated on each call: a document without a view context counts as opened only
			// for this run, and CloseDocument closes it again.
			m_bWasOpen = Redline.Core.FindDocumentContext(m_oDocument) != null;
			if (m_oDocument.DMSDocument != null && pForEdit)
			{
				if (m_oDocument.DMSDocument.IsAvailable(true))
				{
					// The checkout runs through the application invoker, which returns the bool
					// result boxed as an object; false means no checkout was taken.
					if (!(bool)Revu.Application.GetInvoker().Invoke(new HandlerRetBool(() =>
	                {
	                    return m_oDocument.DMSDocument.AutomatedCheckout(-1);
	                }), new object[] {}))
					{
						if (pSummary != null)
						{
							pSummary.UnableToOpen.Add(m_oDocument.DMSDocument.RemoteFilePathDisplay);
						}

						return null;
					}

					// Make sure the checkout did not leave a rogue file.
					ADMSCheckoutState st = (m_oDocument.DMSDocument as ADMSDocument).GetCheckoutState(false);
					if (st == DMS.ADMSCheckoutState.Rogue)
					{
						// Release the checkout
						m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);

                        if (pSummary != null)
                        {
                            pSummary.UnableToOpen.Add(m_oDocument.DMSDocument.RemoteFilePathDisplay);
                        }

                        return null;
					}

					// The checkout succeeded, but a document with security restrictions or a
					// locked archive format is processed only if commenting is allowed; otherwise
					// the fresh checkout is released and a document in the temporary collection is
					// closed.
					if (m_oDocument.DocSecurityFlags.HasRestrictions || m_oDocument.DocCatalog.PDFArchiveFormatIsLocked)
					{
						if(!m_oDocument.DocSecurityFlags.CanComment)
						{
							m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
							if (m_oDocument.Documents == pTempDocuments)
							{
								pTempDocuments.Close(m_oDocument, false, false, false);
							}

							if (pSummary != null)
							{
								pSummary.Restricted.Add(m_oDocument.DMSDocument.RemoteFilePathDisplay);
							}

							return null;
						}
					}
				}
				else
				{
					// The DMS file is not available for checkout, so processing continues only if
					// it can already be edited.
					if (!m_oDocument.DMSDocument.CanEdit(false))
					{
						if (pSummary != null)
						{
							pSummary.Restricted.Add(m_oDocument.DMSDocument.RemoteFilePathDisplay);
						}

						return null;
					}
					else
					{
						m_bWasCheckedOutToMe = true;
					}

					if (m_oDocument.DocSecurityFlags.HasRestrictions || m_oDocument.DocCatalog.PDFArchiveFormatIsLocked)
					{
						if(!m_oDocument.DocSecurityFlags.CanComment)
						{
							if (m_oDocument.Documents == pTempDocuments)
							{
								if (!m_bWasCheckedOutToMe)
								{
									m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
								}
								pTempDocuments.Close(m_oDocument, false, false, false);
							}

							if (pSummary != null)
							{
								pSummary.Restricted.Add(m_oDocument.DMSDocument.RemoteFilePathDisplay);
							}

							return null;
						}
					}
				}
			}

			// Reached when no edit is requested, the document has no DMS link, or every check
			// passed.
			return m_oDocument;
		}

		public override List<int> GetPageRange ()
		{
			return m_oPageRange;
		}

		public override void CloseDocument(DMSCheckInToken pCheckInToken)
		{
			// A document that was not open before this run is saved if modified and, unless it
			// belongs to the open page set, closed.
			if (!m_bWasOpen)
			{
				if (m_oDocument.IsDirty)
				{
					m_oDocument.Save(DradeZa.APreferences.Keg.DocumentSaveMode);

					// If we didn't change any containers or sets
					// then do a DMS check-in
					if (!m_bIsInSet)
					{
						// Check-in or update is skipped when the checkout was held outside this
						// item; any CheckInMode other than these two does neither.
						if(!m_bWasCheckedOutToMe && m_oDocument.DMSDocument != null && pCheckInToken != null)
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

						m_oDocument.Documents.Close(m_oDocument, false, false, false);
					}
				}
				else if(!m_bIsInSet)
				{
					m_oDocument.Documents.Close(m_oDocument, false, false, false);
					if (m_oDocument.DMSDocument != null && pCheckInToken != null && pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy && !m_bWasCheckedOutToMe)
					{
						m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
					}
				}
			}
			else
			{
				// A document that was already open stays open; only an unmodified one outside the
				// page set has its checkout released, and here a null token also leads to release.
				if (!m_oDocument.IsDirty)
				{
					if (!m_bIsInSet && m_oDocument.DMSDocument != null)
					{
						if (pCheckInToken == null || pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy)
						{
							if (!m_bWasCheckedOutToMe)
							{
								m_oDocument.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// DMS-backed documents are identified by the URI of their remote path, others by their
		/// base file name.
		/// </summary>
		public override string GetFilename ()
		{
			if (m_oDocument.DMSDocument == null)
			{
				return m_oDocument.BaseFileName;
			}

			return DMSManager.GetURI (m_oDocument.DMSDocument.RemoteFilePath);
		}
	}
}
