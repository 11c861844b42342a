using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DradeZa.Remote;

namespace DradeZa
{
    // The open remote packages (BFX descriptor files) and their Open, Close and Activate events.
    public partial class Documents
    {
        private readonly List<BFXRemoteDocumentPackage> m_oRemotePackages = new List<BFXRemoteDocumentPackage>();

        public event HandlerRemotePackage OnRemotePackageOpen;
        public event HandlerRemotePackage OnRemotePackageClose;
        public event HandlerRemotePackage OnRemotePackageActivate;

        /// <summary>
        /// The remote packages open now, in the order they were opened.
        /// </summary>
        public List<BFXRemoteDocumentPackage> RemotePackages
        {
            get
            {
                lock (m_oSyncRoot)
                {
                    return new List<BFXRemoteDocumentPackage>(m_oRemotePackages);
                }
            }
        }

        /// <summary>
        /// Opens the remote package described by the file pFileName. The header is read first (it
        /// throws for a file that is no remote package, a newer version or a missing ID). When a
        /// package with the same ID is already open, the file's projects are merged into it and it
        /// is activated; otherwise the new package is loaded, added, announced with
        /// OnRemotePackageOpen and activated. pReader opens the documents for viewing only;
        /// pCheckUserPermissions tells whether the user may open a package that needs registration.
        /// </summary>
        public BFXRemoteDocumentPackage OpenRemotePackage(string pFileName, bool pReader, Func<bool> pCheckUserPermissions)
        {
            BFXRemoteDocumentPackage package = new BFXRemoteDocumentPackage(this, pFileName, pReader, pCheckUserPermissions);
            XElement packageXel = package.LoadHeader();

            BFXRemoteDocumentPackage open = FindRemotePackage(package.ID);
            if (open != null)
            {
                open.Load(packageXel);
                DoRemotePackageActivate(open);
                return open;
            }

            package.Load(packageXel);
            lock (m_oSyncRoot)
            {
                m_oRemotePackages.Add(package);
            }
            DoRemotePackageOpen(package);
            DoRemotePackageActivate(package);
            return package;
        }

        /// <summary>
        /// Closes every document of pPackage that no other open package shares, removes the package
        /// and raises OnRemotePackageClose. A package that is not open is left alone.
        /// </summary>
        public void CloseRemotePackage(BFXRemoteDocumentPackage pPackage)
        {
            lock (m_oSyncRoot)
            {
                if (!m_oRemotePackages.Remove(pPackage))
                {
                    return;
                }
            }
            pPackage.Close();
            DoRemotePackageClose(pPackage);
        }

        /// <summary>
        /// The open package with the ID pID, or null.
        /// </summary>
        public BFXRemoteDocumentPackage FindRemotePackage(string pID)
        {
            lock (m_oSyncRoot)
            {
                foreach (BFXRemoteDocumentPackage p in m_oRemotePackages)
                {
                    if (p.ID == pID)
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        public void DoRemotePackageOpen(BFXRemoteDocumentPackage pPackage)
        {
            var oHandler = OnRemotePackageOpen;
            if (oHandler != null)
            {
                oHandler(pPackage);
            }
        }

        public void DoRemotePackageClose(BFXRemoteDocumentPackage pPackage)
        {
            var oHandler = OnRemotePackageClose;
            if (oHandler != null)
            {
                oHandler(pPackage);
            }
        }

        public void DoRemotePackageActivate(BFXRemoteDocumentPackage pPackage)
        {
            var oHandler = OnRemotePackageActivate;
            if (oHandler != null)
            {
                oHandler(pPackage);
            }
        }
    }
}
