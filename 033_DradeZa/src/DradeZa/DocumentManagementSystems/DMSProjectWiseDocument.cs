/*
 * Represents one document in the ProjectWise-backed system, identified by a project ID, a document
 * ID and a project path, alongside the local copy path kept by the base class. The checkout
 * actions (check-out, check-in, undo, update, release, properties) cast the owning system m_oDMS
 * to DMSProjectWise and hand this object over, so that class does the work using these IDs. Most
 * actions started by the user first reset the input interaction to its default. The remote names
 * are built from the system's source path, the project path and only the file name part of the
 * local copy.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DradeZa.Util;
using DradeZa;
using DradeZa.Languages;
using DradeZa.DocComponents;
using Mirilix.Framework.Redline;
using Mirilix.Framework.Redline.Core;

namespace DradeZa.DocumentManagementSystems
{
	public class DMSProjectWiseDocument : ADMSDocument
	{
		private int m_iProjectID;
		private int m_iDocumentID;
		private string m_sProjectPath;

		#region Constructors

		/// <summary>
		/// Used when a local copy exists; the local path and the new-document flag go to the base
		/// class.
		/// </summary>
		public DMSProjectWiseDocument(
					DMSProjectWise pDMS, 
					ADMSCheckoutState pCheckedOutState, 
					int pProjectID,
					int pDocumentID,
					string pProjectPath,
					string pLocalPath, 
					bool pNewDocument)
			: base(pDMS, pCheckedOutState, pLocalPath, pNewDocument)
		{
			m_iProjectID = pProjectID;
			m_iDocumentID = pDocumentID;
			m_sProjectPath = pProjectPath;
		}
		// End Constructor

		public DMSProjectWiseDocument(
					DMSProjectWise pDMS,
					ADMSCheckoutState pCheckedOutState,
					int pProjectID,
					int pDocumentID,
					string pProjectPath)
			: base(pDMS, pCheckedOutState, null, false)
		{
			// No local path is given here, so the base receives null and the document is marked as
			// not new.
			m_iProjectID = pProjectID;
			m_iDocumentID = pDocumentID;
			m_sProjectPath = pProjectPath;
		}
		// End Constructor

		#endregion Constructors
        #region private methodes

		internal int ProjectID
		{
			get { return m_iProjectID; }
		}

		internal int DocumentID
		{
			get { return m_iDocumentID; }
		}


		protected override void RefreshCheckedOutFlag()
		{
			((DMSProjectWise)m_oDMS).IsCheckedOutByMe(this);
		}
		// End RefreshCheckedOutFlag()
		
		#endregion private methodes

		#region Close Document Event

		public override Boolean Closed()
		{
			// Closing succeeds at once unless the cached state says the document is checked out to
			// the current user; only then is the check-in dialog shown, and its result is
			// returned.
			if (CachedCheckedOutState != ADMSCheckoutState.toMe) { return true; }

			// Check-in document, if checked out to me
			return ((DMSProjectWise)m_oDMS).CheckinDlg(this);
		}
		// End Closed()

		#endregion Close Document Event
		#region CheckOut Event

		public override bool CheckOut()
		{
			// Any exception from the checkout is reported through PDFUtil.Report.Err and turned
			// into false, so callers get a failed result instead of an exception.
			try
			{
                InputManager.SetDefaultInteraction();

				return ((DMSProjectWise)m_oDMS).CheckOut(this, true);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
		}
		// End Checkout()

		#endregion CheckOut Event
		#region CheckIn Event

		public override bool CheckIn(String pComments, int pProgressID)
		{
            InputManager.SetDefaultInteraction();

			// pComments is not passed on; only the document and the progress ID reach
			// DMSProjectWise.CheckIn.
			return ((DMSProjectWise)m_oDMS).CheckIn(this, pProgressID);
		}
		// End CheckIn(...)

		/// <summary>
		/// Check in document with comment dlg (Projectwise version does not have a comments option)
		/// </summary>
		/// <returns></returns>
		public override bool CheckInCommentDlg(int pProgressID)
		{
            InputManager.SetDefaultInteraction();
			
			// The dialog's progress ID is passed on, and no comment is asked for.
			return this.CheckIn(null, pProgressID);
		}
		// End CheckInCommentDlg()

		#endregion CheckIn Event
		#region Undo CheckOut Event

		public override bool UndoCheckOut()
		{
            InputManager.SetDefaultInteraction();

			return ((DMSProjectWise)m_oDMS).UndoCheckOut(this);
		}
		// End UndoCheckOut()

		#endregion Undo CheckOut Event
		#region Update CheckOut Event

		public override bool UpdateCheckOut(int pProgressID)
		{
			// Unlike the other checkout actions, this one does not reset the input interaction
			// first.
			return ((DMSProjectWise)m_oDMS).UpdateCheckOut(this, pProgressID);
		}
		// End UpdateCheckOut()

		#endregion Update CheckOut Event

		#region FinalizeSaveAs Event

		/// <summary>
		/// Update checkout the document, and call the Core DM to update local copy link parameter for the
		/// original checkout DMS document.
		/// </summary>
		/// <param name="pProgressID"></param>
		/// <returns></returns>
		public override bool FinalizeSaveAs(int pProgressID)
		{
			// The save-as copy is finalized through the same update-checkout call used by
			// UpdateCheckOut.
			bool bRet = ((DMSProjectWise)m_oDMS).UpdateCheckOut(this, pProgressID);
			// Only a successful update clears m_bNewDocument, so a failed save-as leaves the
			// document marked as new.
			if (bRet) { m_bNewDocument = false; }
			return bRet;
		}
		// End FinalizeSaveAs(...)

		#endregion FinalizeSaveAs Event

		#region ReleaseCheckOut Event

		public override bool ReleaseCheckOut()
		{
            InputManager.SetDefaultInteraction();

			// Releasing the checkout is done by uploading the document without keeping it checked
			// out.
			return ((DMSProjectWise)m_oDMS).UploadWithoutCheckout(this);
		}
		// End ReleaseCheckOut()

		#endregion ReleaseCheckOut Event

		#region ShowProperties Event

		public override void ShowProperties()
		{
			((DMSProjectWise)m_oDMS).ShowProperties(this);
		}
		// End ShowProperties()

		#endregion ShowProperties Event

		#region Properties

		public override string RemoteFileName
		{
			// Only the file name of the local copy is used; for example, project path "Proj\Sub"
			// and local path "C:\tmp\a.pdf" give "Proj\Sub\a.pdf".
			get { return Path.Combine(m_sProjectPath, Path.GetFileName(m_sLocalPath)); }
		}
		// End RemoteFileName

		public override string RemoteFilePathSimple
		{
			// Continuing the example with source path "Src", this gives "PW:Src\Proj\Sub\a.pdf".
			get { return "PW:" + Path.Combine(m_oDMS.SourcePath, Path.Combine(m_sProjectPath, Path.GetFileName(m_sLocalPath))); }
		}
		// End RemoteFilePathSimple

		public override string RemoteFilePath
		{
			get
			{
				StringBuilder sbRemoteFile = new StringBuilder();

				// The same text as RemoteFilePathSimple, followed by ".projectID,documentID"; for
				// example, IDs 12 and 345 give "PW:Src\Proj\Sub\a.pdf.12,345".
				sbRemoteFile.Append("PW:" + Path.Combine(m_oDMS.SourcePath, Path.Combine(m_sProjectPath, Path.GetFileName(m_sLocalPath))));
				sbRemoteFile.Append('.');
				sbRemoteFile.Append(m_iProjectID);
				sbRemoteFile.Append(',');
				sbRemoteFile.Append(m_iDocumentID);

				return sbRemoteFile.ToString();
			}
		}
		// End RemoteFilePath

		public override string LocalFileName
		{
			// Returns the full local path, not just the file name.
			get { return m_sLocalPath; }
		}
		// End LocalFileName

		#endregion Properties

		#region Explore Path Event

		public override void ExploreFilePath()
		{
			try
			{
				// Starts pwc.exe from the ProjectWise install folder with the quoted source path
				// as its argument; any exception from starting it is ignored, so nothing is shown
				// if it fails.
				System.Diagnostics.Process.Start(Path.Combine(DMSProjectWise.m_sProjectWisePath, "pwc.exe"), "\"" + m_oDMS.SourcePath + "\"");
			}
			catch 
			{
			}
		}
		// End ExploreFilePath()

		#endregion Explore Path Event

		#region Inserting URLs as a Link

		public override DMSHyperlinkMode HyperlinkGoToRMode
		{
			get { return DMSHyperlinkMode.None; }
		}
		// End HyperlinkGoToRMode

		internal DMSProjectWise.AADOC_ITEM GetAADOC_ITEM()
		{
			// Only the two IDs are filled in; any other members of the item keep their default
			// values.
			return new DMSProjectWise.AADOC_ITEM()
			{
				lProjectId = m_iProjectID,
				lDocumentId = m_iDocumentID
			};
		}
		// End GetAADOC_ITEM

		#endregion Inserting URLs as a Link

		#region Document Factory

		public override IDocComponentFactory CreateFactory()
		{
			// Both PDFMain.Core and PDFMain.Container must be set to use the container's factory;
			// otherwise a DefaultDocComponentFactory is returned.
			if (PDFMain.Core != null && PDFMain.Container != null)
			{
				return PDFMain.Container.CreateFactory();
			}
			else
			{
				return new DefaultDocComponentFactory();
			}
		}
		// End CreateFactory()

		#endregion Document Factory

	}
	// End DMSProjectWiseDocument

}
// End Namespace DradeZa.DocumentManagementSystems
