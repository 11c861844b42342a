using System;
using System.Text;
using System.Diagnostics;

using System.IO;

using DradeZa.Dependencies;

namespace Mirilix.Framework.DMS.ProjectWise
{
	public class DMSProjectWiseDocument : ADMSDocument
	{
		private int m_iProjectID;
		private int m_iDocumentID;
		private string m_sProjectPath;
		
		public DMSProjectWiseDocument(DMSProjectWise pDMS, ADMSCheckoutState pCheckedOutState, int pProjectID, int pDocumentID, string pProjectPath, string pLocalPath, bool pNewDocument) 
			: base(pDMS, pCheckedOutState, pLocalPath, pNewDocument)
		{
			m_iProjectID = pProjectID;
			m_iDocumentID = pDocumentID;
			m_sProjectPath = pProjectPath;
		}
		
		/// <summary>
		/// Used when there is no local copy: the base gets a null local path and the document is
		/// marked as not new.
		/// </summary>
		public DMSProjectWiseDocument(DMSProjectWise pDMS, ADMSCheckoutState pCheckedOutState, int pProjectID, int pDocumentID, string pProjectPath) 
			: base(pDMS, pCheckedOutState, null, false)
		{
			m_iProjectID = pProjectID;
			m_iDocumentID = pDocumentID;
			m_sProjectPath = pProjectPath;
		}

		internal int GetProjectID() 
		{
			return m_iProjectID;
		}

		internal int GetDocumentID() 
		{
			return m_iDocumentID;
		}

		public override bool AllowRelativePath
		{
			get { return false; }
		}

		/// <summary>
		/// The bool result of IsCheckedOutByMe is discarded, so any effect of this refresh comes
		/// from inside that call.
		/// </summary>
		public override void RefreshCheckOutState()
		{
			DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
			pw.IsCheckedOutByMe(this);
		}
		

		/// <summary>
		/// Rogue and Conflict are dropped without reaching the base, so the cached state keeps its
		/// previous value; every other state is stored as given.
		/// </summary>
		public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
		{
			switch (pCheckoutState)
			{
				case ADMSCheckoutState.Rogue: break;
				case ADMSCheckoutState.Conflict: break;
				default: base.SetCachedCheckedOutState(pCheckoutState); break;
			}
		}

        /// <summary>
        /// If CanCheckIn(false) is true, the check-in dialog's result decides the return value;
        /// otherwise this returns true without prompting.
        /// </summary>
        public override bool Closed()
        {
            if (CanCheckIn(false))
            {
                DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
                return pw.CheckinDlg(this);
            }
            return true;
        }


		/// <summary>
		/// Checks out the file from this DMS.
		/// </summary>
		/// <returns>Whether the operation was successful or not</returns>
		public override bool CheckOut(bool pIsBatchOpen = false)
		{
			try
			{
                Redline.Core.InputManager.SetDefaultInteraction();
				DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
				// Passes true for the second argument, whereas AutomatedCheckout passes false for
				// the same call.
				bool bRet = pw.CheckOut(this, true);
                if (bRet)
                {
                    DMSManager.Get().DoUpdatedLocalFile(this, false);
                }

				return bRet;
			}
			catch( System.Exception exc )
			{
				DradeZa.Util.PDFUtil.Report.Err( exc );
				return false;
			}
		}



		/// <summary>
		/// Check a new file into this DMS 
		/// </summary>
		/// <returns>Whether the operation was successful or not</returns>
		public override bool CheckIn( string pComments, int pProgressID, bool pIsMajor = false)
		{
			// DoBeforeCheckIn runs before the ProjectWise check-in so its handlers see the
			// document before it is sent.
			DMSManager.Get().DoBeforeCheckIn(this);
            Redline.Core.InputManager.SetDefaultInteraction();
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
			return pw.CheckIn(this, pComments, pProgressID);
		}

		public override bool CheckInCommentDlg( int pProgressID)
		{
            Redline.Core.InputManager.SetDefaultInteraction();
			// Passes a null comment and a minor check-in; this method shows no comment dialog
			// itself.
			return CheckIn(null, pProgressID, false);
		}

				

		/// <summary>
		/// Undoes a check out, abandoning any unsaved changes.
		/// </summary>
		/// <returns>Whether the operation was successful or not</returns>
		public override bool UndoCheckOut()
		{
            Redline.Core.InputManager.SetDefaultInteraction();
			DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
			bool bRet = pw.UndoCheckOut(this);
            if (bRet)
            {
                // Signals the local-file update with true here, whereas the check-out paths pass
                // false.
                DMSManager.Get().DoUpdatedLocalFile(this, true);
            }
            return bRet;
		}

        public override bool UpdateCheckOut(int pProgressID)
        {
            DMSManager.Get().DoBeforeCheckIn(this);
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
            return pw.UpdateCheckOut(this, null, pProgressID);
        }


        public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            bool bRet;
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
            // The assignment inside the condition stores the update result. m_bNewDocument is
            // cleared only on success, so a failed save leaves the document marked new.
            if (bRet = pw.UpdateCheckOut(this, null, pProgressID))
            {
                m_bNewDocument = false;
            }
            return bRet;
        }

        public override bool CheckForUpdate() 
        {
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
            return pw.RefreshDocument(this);
        }



        public override bool AutomatedCheckout(int pProgressID)
        {
            try
            {
                Redline.Core.InputManager.SetDefaultInteraction();
                DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
                bool bRet = pw.CheckOut(this, false);
                if (bRet)
                {
                    DMSManager.Get().DoUpdatedLocalFile(this, false);
                }

                return bRet;
            }
            catch (System.Exception exc)
            {
                DradeZa.Util.PDFUtil.Report.Err(exc);
                return false;
            }
        }




        /// <summary>
        /// Unlike CheckIn, this path does not call DoBeforeCheckIn before handing the document to
        /// ProjectWise.
        /// </summary>
        public override bool AutomatedCheckin(int pProgressID, string pComments)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
            return pw.CheckIn(this, pComments, pProgressID);
        }

        public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        {
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
            return pw.UpdateCheckOut(this, pComments, pProgressID);
        }

        public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
            return pw.ReleaseCheckOut(this);
        }



		public override void ShowProperties()
		{
			DMSProjectWise pw = this.m_oDMS as DMSProjectWise;
			pw.ShowProperties(this);
		}

		
		/// <summary>
		/// Only the file name of the local path is kept; for example, project path "Proj\Sub" with
		/// local path "C:\tmp\a.dgn" gives "Proj\Sub\a.dgn".
		/// </summary>
		public override string RemoteFileName
		{
			get { return Path.Combine(m_sProjectPath, Path.GetFileName(m_sLocalPath)); }
		}

		
		/// <summary>
		/// Same combination as RemoteFileName, but it is also prefixed with the DMS source path and
		/// "PW:".
		/// </summary>
		public override string RemoteFilePathDisplay
		{
			get { return "PW:" + Path.Combine(m_oDMS.SourcePath, Path.Combine(m_sProjectPath, Path.GetFileName(m_sLocalPath))); }
		}

		
		/// <summary>
		/// Appends ".projectID,documentID" to the display path; for example, source "Src", project
		/// "Proj", file "a.dgn" and IDs 12 and 34 give "PW:Src\Proj\a.dgn.12,34".
		/// </summary>
		public override string RemoteFilePath
		{
			get 
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("PW:" + Path.Combine(m_oDMS.SourcePath, Path.Combine(m_sProjectPath, Path.GetFileName(m_sLocalPath))));
				sb.Append('.');
				sb.Append(m_iProjectID);
				sb.Append(',');
				sb.Append(m_iDocumentID);
				return sb.ToString();
			}
		}

		
		public override string LocalFileName
		{
			get { return m_sLocalPath; }
		}

		/// <summary>
		/// Launches pwc.exe from the ProjectWise DLL folder with the quoted source path; any
		/// failure to start it is swallowed silently.
		/// </summary>
		public override void ExploreFilePath()
		{
			try
			{
				string sFilename = Path.Combine(DMSProjectWise.s_dllLocation, "pwc.exe");
				{
					Process.Start(sFilename, "\"" + m_oDMS.SourcePath + "\"");			
				}
              
			}
			catch { }
		}


		/// <summary>
		/// Only the project and document IDs are set; every other field of the item keeps its
		/// default value.
		/// </summary>
		internal DMSProjectWise.AADOC_ITEM ToDocItem()
		{
			DMSProjectWise.AADOC_ITEM item = new DMSProjectWise.AADOC_ITEM();
			item.lProjectId = m_iProjectID;
			item.lDocumentId = m_iDocumentID;
			return item;
		}

		/// <summary>
		/// Builds a new folder object on each call from the stored project ID and path.
		/// </summary>
		public override ADMSFolder GetDMSFolder()
		{
			return new DMSProjectWiseFolder(m_oDMS, m_iProjectID, m_sProjectPath);
		}
	}
}
