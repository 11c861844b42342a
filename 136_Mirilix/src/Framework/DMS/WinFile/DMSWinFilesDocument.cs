/*
 * Represents a plain local file as a store document. The remote name, the remote path and the
 * local name all return the local path. The checkout, check-in, undo and update calls are no-ops
 * that return false, while the automated variants and FinalizeSaveAs return true. GetDMSFolder
 * builds its folder from the file's directory.
 */
using System;
using System.IO;

using DradeZa.Dependencies.DocComponents;


namespace Mirilix.Framework.DMS.WinFile
{
    public class DMSWinFilesDocument : ADMSDocument
    {
        public DMSWinFilesDocument(DMSWinFiles pDMS, ADMSCheckoutState pCheckedOutState, string pFilePath, bool pNewDocument)
            : base(pDMS, pCheckedOutState, pFilePath, pNewDocument)
        { } 

        public DMSWinFilesDocument(DMSWinFiles pDMS, ADMSCheckoutState pCheckedOutState, string pFilePath)
            : base(pDMS, pCheckedOutState, pFilePath, false)
        { }

        public override void RefreshCheckOutState()
        { } // not used

        /// <summary>
        /// Rogue and Conflict are ignored, so the cached state keeps its previous value. The base
        /// constructor also calls this override, so a Rogue or Conflict initial state leaves the
        /// enum's default value cached.
        /// </summary>
        public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
        { // for LocalDocuments specific action not allowed...
            switch (pCheckoutState)
            {
                case ADMSCheckoutState.Rogue://nothing fine
                case ADMSCheckoutState.Conflict:
                    break;
                default:
                    base.SetCachedCheckedOutState(pCheckoutState);
                    break;
            }
        }

        /// <summary>
        /// A local file always reports itself as closed.
        /// </summary>
        public override bool Closed()
        { return true; }

        public override bool CheckOut(bool pIsBatchOpen = false)
        { return false; } // not used

        public override bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
        { return false; } // not used
        public override bool CheckInCommentDlg(int pProgressID)
        { return false; }

        public override bool UndoCheckOut()
        { return false; } // not used

        public override bool UpdateCheckOut(int pProgressID)
        { return false; } // not used

        public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            return true;
        }

        public override bool CheckForUpdate()
        { return false; } // not used

        public override bool AutomatedCheckin(int pProgressID, string pComments)
        { return true; }

        public override bool AutomatedCheckout(int pProgressID)
        { return true; }

        public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        { return true; }

        public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
        { return true; }

        public override void ShowProperties()
        { } // not used

        public override string RemoteFileName
        { get { return m_sLocalPath; } }

        public override string RemoteFilePath
        { get { return m_sLocalPath; } }

        public override string LocalFileName
        { get { return m_sLocalPath; } }

        public override void ExploreFilePath()
        { } // not used

        public override DradeZa.Dependencies.DocComponents.IDocComponentFactory CreateDocComponentFactory()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Path.GetDirectoryName returns null for a root such as "C:\", and the folder is then
        /// built with a null path.
        /// </summary>
        public override ADMSFolder GetDMSFolder()
        {
            return new DMSWinFilesFolder(m_oDMS, Path.GetDirectoryName(m_sLocalPath));
        }
    }
}
