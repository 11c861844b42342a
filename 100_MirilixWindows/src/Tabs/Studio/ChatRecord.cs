/*
 * Chat-record entries for a session: one points at a document, the other at a set of markups on a
 * document. Neither entry holds the objects themselves. Each looks up its document ID and markup
 * IDs through the session every time it is used, so a document or markup that has gone away just
 * yields null. For markup entries, the icon, GrayedOut and TryGetType all sort the found markups
 * the same way: one markup, a lone group, a status reply, or several markups. Activate opens the
 * stored page and selects the markups, jumping to a shared 3D view when they all have one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Framework.View;
using System.Windows.Forms;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Entry for a document. Activating it selects that document in the session if the session
	/// still lists it.
	/// </summary>
	public class RecordItemDocument : ARecordItem
	{
		public override Bitmap Image
		{
			get
			{
				// Every document entry shows the same PDF icon, taken from the file manager's
				// recent-item class, whatever the document is.
				return (Bitmap)Mirilix.Windows.Tabs.FileManager.RecentItemFile.ICON_PDF;
			}
		}

		#region Ctor

		public RecordItemDocument(ISession pSession, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition)
			: base(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition)
		{
		}

		#endregion

		#region Abstract Method Implementation

		public override void Activate()
		{
			// A null or empty ID, or a document the session no longer lists, makes activation do
			// nothing.
			if (!string.IsNullOrEmpty(m_sDocumentID))
			{
				ISessionDocument oSessionDoc = m_oSession.SessionDocuments.FindSessionDocument(m_sDocumentID);
				if (oSessionDoc != null)
				{
					oSessionDoc.ProcessSelect();
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Entry for one or more markups on a document. The markups are held as IDs and looked up in
	/// the session document's markup registry each time they are needed.
	/// </summary>
	public class RecordItemMarkups : ARecordItem
	{
		/// <summary>
		/// May be null or empty, and the members below treat both the same way: the entry shows as
		/// deleted and grayed out.
		/// </summary>
		private int[] m_MarkupIDs = null;
		public int[] MarkupIDs
		{
			get
			{
				return m_MarkupIDs;
			}
		}

		public override Bitmap Image
		{
			get
			{
				return getImage();
			}
		}

		public override bool GrayedOut
		{
			get
			{
				// The entry stays active while any one of its IDs is still registered. For
				// example, IDs {4, 9} with only 9 registered returns false. Null or empty IDs, or
				// a missing document, fall through to true.
				if (m_MarkupIDs != null && m_MarkupIDs.Length > 0)
				{
					ISessionDocument oSessionDoc = m_oSession.SessionDocuments.FindSessionDocument(m_sDocumentID);
					if (oSessionDoc != null)
					{
						foreach (int MarkupID in m_MarkupIDs)
						{
							if (oSessionDoc.SessionMarkups.IsMarkupRegistered(MarkupID))
							{
								return false;
							}
						}
					}
				}
				return true;
			}
		}

		#region Ctor

		public RecordItemMarkups(ISession pSession, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition, int[] pMarkupIDs)
			: base(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition)
		{
			// The array is stored by reference, so if the caller later changes its elements, this
			// entry sees the change.
			m_MarkupIDs = pMarkupIDs;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Reads the entry the way its icon does: the type of its one markup, or of a lone group's
		/// primary; pStatus for a status reply, pMultipleMarkups for several other markups. False
		/// when the markups are deleted, or the one markup is not loaded yet.
		/// </summary>
		public bool TryGetType(out AnnotationTypeEnu pType, out bool pMultipleMarkups, out bool pStatus)
		{
			pType = AnnotationTypeEnu.Markup;
			pMultipleMarkups = false;
			pStatus = false;

			// Every false return leaves these defaults in place, so the caller sees Markup with
			// both flags cleared.
			if (m_MarkupIDs == null || m_MarkupIDs.Length == 0)
				return false;

			ISessionDocument oSessionDoc = m_oSession.SessionDocuments.FindSessionDocument(m_sDocumentID);
			if (oSessionDoc == null)
				return false;

			List<Annotation> oMarkups = new List<Annotation>();
			bool bAllMarkupsInvalid = true;
			foreach (int MarkupID in m_MarkupIDs)
			{
				ISessionMarkup oSessionMarkup = oSessionDoc.SessionMarkups.FindMarkup(MarkupID);
				// An ID counts as live if its markup object is loaded or merely registered. A
				// registered markup that is not loaded yet adds nothing to oMarkups, but it still
				// stops the set from reading as deleted.
				if (oSessionMarkup != null || oSessionDoc.SessionMarkups.IsMarkupRegistered(MarkupID))
					bAllMarkupsInvalid = false;

				AnnotationMarkup oMarkup = oSessionMarkup?.RemoteMarkup.Markup;
				if (oMarkup != null)
					oMarkups.Add(oMarkup);
			}

			// With a single ID, a markup object that is not loaded returns false. A status reply
			// short-circuits and leaves pType at Markup.
			if (m_MarkupIDs.Length == 1)
			{
				if (oMarkups.Count == 0)
					return false;

				pStatus = IsStatus(oMarkups);
				return pStatus || Annotation.TryGetType(oMarkups[0], out pType);
			}

			// With several IDs, the set reads as deleted only when none of them is loaded or
			// registered.
			if (bAllMarkupsInvalid)
				return false;

			Annotation oGroup;
			List<AnnotationMarkup> oContained;
			// When the loaded markups make up just one group, the group's own type is reported, as
			// for a single markup.
			if (AnnotationMarkup.IsGroupOnly(oMarkups, out oGroup, out oContained))
				return Annotation.TryGetType(oGroup, out pType);

			// Otherwise the set is either a status reply with the markup it answers, or several
			// markups. If IDs are registered but none is loaded, IsStatus sees an empty list, so
			// the result is multiple markups.
			pStatus = IsStatus(oMarkups);
			pMultipleMarkups = !pStatus;
			return true;
		}

		/// <summary>
		/// Picks the icon using the same classification as TryGetType. The one difference is the
		/// single-ID case: a missing markup gets the gray delete icon only after the document's
		/// markups have downloaded and the ID is no longer registered.
		/// </summary>
		private Bitmap getImage()
		{
			if (m_MarkupIDs != null && m_MarkupIDs.Length > 0)
			{
				ISessionDocument oSessionDoc = m_oSession.SessionDocuments.FindSessionDocument(m_sDocumentID);
				if (oSessionDoc != null)
				{
					if (m_MarkupIDs.Length == 1)
					{
						int MarkupID = m_MarkupIDs[0];
						ISessionMarkup oSessionMarkup = oSessionDoc.SessionMarkups.FindMarkup(MarkupID);
						if (oSessionMarkup != null)
						{
							AnnotationMarkup oMarkup = oSessionMarkup.RemoteMarkup.Markup;
							if (oMarkup != null)
							{
								AnnotationText oText = oMarkup as AnnotationText;
								// A text markup with a state model is a status reply, so it gets
								// the shared status icon instead of its own type icon.
								if (oText != null && oText.StateModel != null)
								{
									return Properties.Resources.status;
								}
								else
								{
									return Mirilix.Framework.Support.Annotations.AnnotationImages.GetImage(oMarkup, true);
								}
							}
						}
						else
						{
							// Before the markup list has downloaded, an unknown ID may simply not
							// be loaded yet. In that case the method returns null instead of the
							// delete icon.
							if (oSessionDoc.SessionMarkups.Downloaded && !oSessionDoc.SessionMarkups.IsMarkupRegistered(MarkupID))
							{
								return Properties.Resources.delete_gray;
							}
						}
						return null;
					}
					else
					{
						List<Annotation> oMarkups = new List<Annotation>();
						bool bAllMarkupsInvalid = true;
						foreach (int MarkupID in m_MarkupIDs)
						{
							ISessionMarkup oSessionMarkup = oSessionDoc.SessionMarkups.FindMarkup(MarkupID);
							if (oSessionMarkup != null)
							{
								bAllMarkupsInvalid = false;
								AnnotationMarkup oMarkup = oSessionMarkup.RemoteMarkup.Markup;
								if (oMarkup != null)
								{
									oMarkups.Add(oMarkup);
								}
							}
							else if (oSessionDoc.SessionMarkups.IsMarkupRegistered(MarkupID))
							{
								bAllMarkupsInvalid = false;
							}
						}

						// When none of the IDs is loaded or registered, the whole set was deleted.
						if (bAllMarkupsInvalid)
						{
							return Properties.Resources.delete_gray;
						}
						else
						{
							Annotation oGroup;
							List<AnnotationMarkup> oContained;
							if (AnnotationMarkup.IsGroupOnly(oMarkups, out oGroup, out oContained))
							{
								return Mirilix.Framework.Support.Annotations.AnnotationImages.GetImage(oGroup, true);
							}
							else
							{
								// Possibly like or question status, check if only one status is present
								bool bIsStatus = IsStatus(oMarkups);

								if (bIsStatus)
								{
									return Properties.Resources.status;
								}
								else
								{
									return Properties.Resources.multiple_markups;
								}
							}
						}
					}
				}
			}

			// Null or empty IDs, and a document the session no longer lists, both end here with
			// the gray delete icon.
			return Properties.Resources.delete_gray;
		}

		/// <summary>
		/// True when the markups are a lone status reply, or a status reply together with the markup
		/// it answers.
		/// </summary>
		private static bool IsStatus(List<Annotation> oMarkups)
		{
			AnnotationText oNote;
			AnnotationText oReply;

			bool bIsStatus = false;
			// Lists with any count other than one or two are never a status.
			if (oMarkups.Count == 1)
			{
				oNote = oMarkups[0] as AnnotationText;
				if (oNote != null && oNote.StateModel != null)
				{
					bIsStatus = true;
				}
			}
			else if (oMarkups.Count == 2)
			{
				oNote = null;
				AnnotationMarkup oOther = null;
				foreach (Annotation oMarkup in oMarkups)
				{
					oReply = oMarkup as AnnotationText;
					if (oReply != null && oReply.StateModel != null)
					{
						// If false, we found two text replies as well, must not be a status
						if (oNote != null)
						{
							// Clearing oNote makes the check after the loop fail, so two status
							// replies together are not a status.
							oNote = null;
							break;
						}
						else
						{
							oNote = oReply;
						}
					}
					else
					{
						// Holds the non-status item as the candidate parent. If that item is not
						// an AnnotationMarkup, the cast gives null and the pair is not a status.
						oOther = oMarkup as AnnotationMarkup;
					}
				}

				// If we found a note and another markup together, make sure the direct parent 
				// of the note is the other markup to see if this is a status
				if (oNote != null && oOther != null)
				{
					AnnotationMarkup oRoot = oNote.InReplyToRoot;
					// This is a reference comparison. A status on markup A paired with A is a
					// status; the same status paired with some other markup B is not.
					if (oRoot == oOther)
					{
						bIsStatus = true;
					}
				}
			}

			return bIsStatus;
		}

		#endregion

		#region Abstract Method Implementation

		/// <summary>
		/// Collects the loaded markups plus the root of each status reply, opens the stored page
		/// and selects them in the active document. With null IDs or a missing document, it falls
		/// back to base activation.
		/// </summary>
		public override void Activate()
		{
			// An empty, non-null array still takes this branch. If the document exists, the page
			// opens with nothing to select and base activation is skipped.
			if (m_MarkupIDs != null)
			{
				ISessionDocument oSessionDoc = m_oSession.SessionDocuments.FindSessionDocument(m_sDocumentID);
				if (oSessionDoc != null)
				{
					List<Annotation> oMarkups = new List<Annotation>();
					AnnotationMarkup oMarkup;
					AnnotationText oText;
					AnnotationMarkup oRoot;
					foreach (int MarkupID in m_MarkupIDs)
					{
						ISessionMarkup oSessionMarkup = oSessionDoc.SessionMarkups.FindMarkup(MarkupID);
						if (oSessionMarkup != null)
						{
							oMarkup = oSessionMarkup.RemoteMarkup.Markup;
							// The Contains checks stop duplicates, because an ID in the list and a
							// status root added below can be the same markup.
							if (oMarkup != null && !oMarkups.Contains(oMarkup))
							{
								oMarkups.Add(oMarkup);
							}

							// Make sure we include the parent root if this is a status markup
							// this is done because just the status would make it appear the root was there
							// (since the status automatically repeats it) when we select it.
							oText = oMarkup as AnnotationText;
							if (oText != null && oText.StateModel != null)
							{
								oRoot = oText.InReplyToRoot;
								if (oRoot != null && !oMarkups.Contains(oRoot))
								{
									oMarkups.Add(oRoot);
								}
							}
						}
					}

					// Workaround to jumping to a 3D Page from an activity due
					// to the 3D float comparison to find the correct annotation3D view.
					Annotation3D oAnnot3D = null;
					View3D oView3D = null;
					DocumentContext oContext = null;
					// When all markups share one 3D view, the page opens without the stored 3D
					// position and the canvas jumps to that view. Otherwise the stored 3D position
					// string is passed on.
					if (CanJumpToMarkupsInAnnotation3DView(oMarkups, out oAnnot3D, out oView3D))
					{
						m_oSession.ProcessPagePosition(m_sDocumentID, m_sPagePosition, null, false);
						// The context is read after the page is processed, so the selection goes
						// to whichever document is active at that point.
						oContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
						if (oContext != null)
						{
							Mirilix.Framework.View.DocumentCanvas oCanvas = oContext.DocumentCanvas;
							oCanvas.TryJumpToAnnotaton3DView(oAnnot3D, oView3D);
						}
					}
					else
					{
						m_oSession.ProcessPagePosition(m_sDocumentID, m_sPagePosition, m_s3DPosition, false);
						oContext = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
					}

					// With no active context, the navigation has still happened, but nothing gets
					// selected.
					if (oContext != null)
					{
						oContext.SelectAnnotations(oMarkups);
					}
					return;
				}
			}

			base.Activate();
		}

		#endregion

		/// <summary>
		/// True only when every item is an AnnotationMarkup, all share the first one's View3D by
		/// reference, and the first one has an Annotation3D. A null or empty list gives false. For
		/// example, markups A and B on view V return V and A's Annotation3D.
		/// </summary>
		public bool CanJumpToMarkupsInAnnotation3DView(List<Annotation> pAnnotations, out Annotation3D pAnnotation3D, out View3D pView3D)
		{
			pView3D = null;
			pAnnotation3D = null;
			if (pAnnotations == null)
			{
				return false;
			}
			AnnotationMarkup oMarkup;
			foreach (Annotation oAnnotation in pAnnotations)
			{
				oMarkup = oAnnotation as AnnotationMarkup;
				if (oMarkup == null)
				{
					return false;
				}

				if (pView3D == null)
				{
					// Annotation3D comes from the first markup only. Later markups are checked for
					// their view, not their Annotation3D.
					pView3D = oMarkup.View3D;
					pAnnotation3D = oMarkup.Annotation3D;
					if (pView3D == null)
					{
						return false;
					}
				}
				else if (pView3D != oMarkup.View3D)
				{
					return false;
				}
			}

			return pView3D != null && pAnnotation3D != null;
		}
	}
}
