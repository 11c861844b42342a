/*
 * Holds one place a batch search should look, and works out what kind of place a path names.
 * CheckPath asks the document-store manager first (the one passed in, or else Redline.Core's),
 * then the file system, then the open documents. It sets Type and any store folder or document it
 * opened. Constructors that take a store object set these directly without a check. IsValid, XML
 * output of the flag and path, and path-only equality all build on that result.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Framework.DMS;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;

namespace Mirilix.Framework.Support.Search
{
    public class BatchSearchLocation : IEquatable<BatchSearchLocation>
    {
        /// <summary>
        /// Element names that ToXML writes.
        /// </summary>
        public const string KEY_LOCATION = "Location";
        public const string KEY_DOSEARCH = "DoSearch";
        public const string KEY_PATH = "Path";

        /// <summary>
        /// The document-store manager the caller hands in; without one the program's own is used.
        /// </summary>
        private Mirilix.Windows.DMS.IWinDMSManager m_oDMSManager;

        /// <summary>
        /// Cache for DMSFolderDocs, filled on first read.
        /// </summary>
        private ADMSDocument[] m_DMSFolderDocs;

        private bool m_DoSearch;
        public bool DoSearch
        {
            get { return m_DoSearch; }
            set { m_DoSearch = value; }
        }

        private string m_Path;
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        private LocationType m_TypeOfPath;
        public LocationType Type
        {
            get { return m_TypeOfPath; }
            private set { m_TypeOfPath = value; }
        }

        private ADMSDocument m_DMSDoc;
        public ADMSDocument DMSDocument
        {
            get { return m_DMSDoc; }
            private set { m_DMSDoc = value; }
        }

        private ADMSFolder m_DMSFolder;
        public ADMSFolder DMSFolder
        {
            get { return m_DMSFolder; }
            private set { m_DMSFolder = value; }
        }

        /// <summary>
        /// Null when there is no store folder. Otherwise the folder's .pdf documents are fetched
        /// once through Redline.Core.GetInvoker() and cached, and clones share the cached array.
        /// </summary>
        public ADMSDocument[] DMSFolderDocs
        {
            get
            {
                if (DMSFolder == null)
                    return null;

                if (m_DMSFolderDocs == null)
                    m_DMSFolderDocs = (ADMSDocument[])Redline.Core.GetInvoker().Invoke(new Func<string, ADMSDocument[]>(DMSFolder.GetDMSDocuments), ".pdf");
                return m_DMSFolderDocs;
            }
        }

        /// <summary>
        /// Invalid and NewDocument, a path that only matches an open document, count as not valid.
        /// Every other type, PreValidated included, counts as valid.
        /// </summary>
        public bool IsValid { get { return Type != LocationType.Invalid && Type != LocationType.NewDocument; } }

        public BatchSearchLocation() : this(true, null)
        {
        }

        public BatchSearchLocation(string pPath) : this(true, pPath)
        {
        }

        /// <summary>
        /// Use a path that you are sure to be valid in all cases. Prevents doing any additional validation after.
        /// </summary>
        public static BatchSearchLocation CreatePreValidatedLocation(string pPath)
        {
            // Because pCheckPath is false, CheckPath doesn't run. Without the initializer, Type
            // would stay at its default, File.
            return new BatchSearchLocation(true, pPath, false)
            {
                Type = LocationType.PreValidated
            };
        }

        /// <summary>
        /// With pCheckPath true, Type is decided from the path at once, using Redline.Core's store
        /// manager since none is given here.
        /// </summary>
        public BatchSearchLocation(bool pDoSearch, string pPath, bool pCheckPath = true)
        {
            Path = pPath;
            DoSearch = pDoSearch;
            if (pCheckPath)
                CheckPath();
        }

        public BatchSearchLocation(Mirilix.Windows.DMS.IWinDMSManager pDMSManager) : this(true, null, pDMSManager, true)
        {
        }

        public BatchSearchLocation(string pPath, Mirilix.Windows.DMS.IWinDMSManager pDMSManager) : this(true, pPath, pDMSManager, true)
        {
        }

        /// <summary>
        /// The same location, its path checked through the caller's document-store manager.
        /// </summary>
        public BatchSearchLocation(bool pDoSearch, string pPath, Mirilix.Windows.DMS.IWinDMSManager pDMSManager, bool pCheckPath)
        {
            m_oDMSManager = pDMSManager;
            Path = pPath;
            DoSearch = pDoSearch;
            if (pCheckPath)
                CheckPath();
        }

        /// <summary>
        /// Type comes from the object alone, and no path check runs.
        /// </summary>
        public BatchSearchLocation(ADMSDocument pDMSDoc)
        {
            Path = pDMSDoc != null ? pDMSDoc.RemoteFilePathDisplay : null;
            DoSearch = true;
            DMSDocument = pDMSDoc;
            if (pDMSDoc != null)
                Type = LocationType.DMSFile;
            else
                Type = LocationType.Invalid;
        }

        public BatchSearchLocation(ADMSFolder pDMSFolder)
        {
            Path = pDMSFolder != null ? pDMSFolder.Path : null;
            DoSearch = true;
            DMSFolder = pDMSFolder;
            if (pDMSFolder != null)
                Type = LocationType.DMSFolder;
            else
                Type = LocationType.Invalid;
        }

        /// <summary>
        /// The parameterless constructor first runs CheckPath on a null path. The initializer then
        /// overwrites Type and the store fields with this instance's values, so the clone's type
        /// isn't rechecked.
        /// </summary>
        public BatchSearchLocation Clone()
        {
            return new BatchSearchLocation()
            {
                DoSearch = DoSearch,
                Path = Path,
                Type = this.Type,
                DMSDocument = DMSDocument,
                DMSFolder = DMSFolder,
                m_DMSFolderDocs = m_DMSFolderDocs,
                m_oDMSManager = m_oDMSManager
            };
        }

        public void CheckPath()
        {
            // The manager passed in takes precedence; otherwise Redline.Core's is used.
            var dmsManager = m_oDMSManager ?? Redline.Core.DMSManager;
            if (dmsManager.IsADMS(Path))
            {
                // Inside the store, no extension means a folder and .pdf in any case means a
                // document; any other extension is invalid.
                string ext = System.IO.Path.GetExtension(Path);
                if (string.IsNullOrEmpty(ext))
                {
                    Type = LocationType.DMSFolder;
                    DMSFolder = dmsManager.CreateDMSFolder(Path, false);
                    if (DMSFolder == null)
                    {
                        Type = LocationType.Invalid;
                        return;
                    }
                }
                else if (ext.ToLower() == ".pdf")
                {
                    Type = LocationType.DMSFile;
                    DocumentOpenResultEnu openResult;
                    // The document is opened read-only through the "/dmsreadonly:" prefix. On any
                    // result other than Success, the document is dropped and the location is
                    // marked invalid.
                    DMSDocument = dmsManager.OpenDMSDocument("/dmsreadonly:" + Path, false, false, true, out openResult, false, false, int.MaxValue);

                    if (openResult != DocumentOpenResultEnu.Success)
                    {
                        DMSDocument = null;
                        Type = LocationType.Invalid;
                        return;
                    }
                }
                else
                {
                    Type = LocationType.Invalid;
                    return;
                }
            }
            else if (File.Exists(Path))
            {
                // A local file counts only if its extension is .pdf in any case. An existing
                // folder is accepted whatever it holds.
                if (System.IO.Path.GetExtension(Path).ToLower() == ".pdf")
                    Type = LocationType.File;
                else
                    Type = LocationType.Invalid;
            }
            else if (Directory.Exists(Path))
            {
                Type = LocationType.Folder;
            }
            else if (Redline.Core.Documents.GetActiveAndInactiveDocument(Path) != null)
            {
                // The path is not a store item, file or folder, but it names an open document, so
                // it becomes NewDocument, which IsValid rejects.
                Type = LocationType.NewDocument;
            }
            else
            {
                Type = LocationType.Invalid;
            }
        }

        /// <summary>
        /// Writes a Location element holding DoSearch and Path, with the path as CDATA. Type and
        /// the store objects aren't written.
        /// </summary>
        internal void ToXML(XmlTextWriter pWriter)
        {
            pWriter.WriteStartElement(KEY_LOCATION);
            {
                pWriter.WriteStartElement(KEY_DOSEARCH);
                pWriter.WriteValue(DoSearch);
                pWriter.WriteEndElement();
                pWriter.WriteStartElement(KEY_PATH);
                pWriter.WriteCData(Path);
                pWriter.WriteEndElement();
            }
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Only Path decides equality, compared ordinally and case-sensitively. Two null paths are
        /// equal, and DoSearch and Type are ignored.
        /// </summary>
        public bool Equals(BatchSearchLocation pOther)
        {
            if (pOther == null)
                return false;

            if (Path == null && pOther.Path == null)
                return true;

            if ((Path == null) ^ (pOther.Path == null))
                return false;

            return Path.Equals(pOther.Path);
        }

        #region Support Classes

        public enum LocationType
        {
            File, Folder, DMSFile, DMSFolder, Invalid, NewDocument, PreValidated
        }

        #endregion
    }
}
