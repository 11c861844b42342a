using System.Xml.Linq;
using DradeZa.Remote;

namespace DradeZa
{
    // Opening a remote document for BFXRemoteDocumentProject.Load.
    public partial class Documents
    {
        /// <summary>
        /// Opens the remote document of one file entry of a remote package for pProject. A file already
        /// open from the same package (same remote ID) is shared: the project is added to it and the
        /// entry merged into it. Otherwise a new remote document is made and loaded from the entry.
        /// An entry without an ID gives FileNotFound and null.
        /// </summary>
        public BFXRemoteDocument OpenRemoteDocument(BFXRemoteDocumentPackage pPackage, BFXRemoteDocumentProject pProject, XElement pXel, out DocumentOpenResultEnu pResult)
        {
            string id = BFXRemoteDocument.LoadID(pXel);
            if (id == null)
            {
                pResult = DocumentOpenResultEnu.FileNotFound;
                return null;
            }

            string remoteID = BFXRemoteDocument.BuildID(pPackage, id);
            foreach (Document doc in GetActiveAndInactiveDocuments())
            {
                BFXRemoteDocument open = doc.RemoteDocument as BFXRemoteDocument;
                if (open != null && open.RemoteID == remoteID)
                {
                    open.AddProject(pProject);
                    open.Load(pXel, true);
                    pResult = DocumentOpenResultEnu.Success;
                    return open;
                }
            }

            BFXRemoteDocument remote = new BFXRemoteDocument(this, pProject, pPackage.CheckUserPermission, pPackage.Reader, id);
            remote.Load(pXel, false);
            pResult = DocumentOpenResultEnu.Success;
            return remote;
        }

        /// <summary>
        /// The remote document of an open (active or inactive) document whose remote ID is pRemoteID,
        /// or null when none is open.
        /// </summary>
        public ARemoteDocument LookupRemoteDocument(string pRemoteID)
        {
            foreach (Document doc in GetActiveAndInactiveDocuments())
            {
                ARemoteDocument remote = doc.RemoteDocument;
                if (remote != null && remote.RemoteID == pRemoteID)
                {
                    return remote;
                }
            }
            return null;
        }

        /// <summary>
        /// Brings the document of an open remote document forward as an active, shown document.
        /// </summary>
        public void Activate(ARemoteDocument pRemoteDocument)
        {
            if (pRemoteDocument?.Document != null)
            {
                ActivateNewDocument(pRemoteDocument.Document);
            }
        }
    }
}
