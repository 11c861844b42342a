/*
 * Models a folder tree stored as PDF dictionaries in a package document. Each folder dictionary
 * refers to its first child, next sibling and parent by indirect reference, and this class mirrors
 * those links in memory, adding a previous-sibling pointer that exists only in memory. CreateRoot
 * loads the root from the collection dictionary's Folders entry, and Parse then builds the whole
 * tree from it recursively; when no root exists, an empty one is created and linked inside a
 * transaction. Mutating methods call Edit on a dictionary before writing to it and keep the
 * dictionary entries and the in-memory links in step. File attachments are not held in the tree:
 * they belong to a folder through its numeric ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.IO;
using DradeZa.Properties;

namespace DradeZa
{
    public class PackageFolder
    {
        #region Constants
        /// <summary>
        /// Keys of the folder dictionaries. KEY_FOLDERS is the collection dictionary's entry for
        /// the root, and KEY_TYPE is the value written under Type.
        /// </summary>
        private const String KEY_FOLDERS = "Folders";
        private const String KEY_TYPE = "Folder";
        private const String KEY_PARENT = "Parent";
        private const String KEY_CHILD = "Child";
        private const String KEY_NEXT = "Next";
        private const String KEY_ID = "ID";
        private const String KEY_CREATION_DATE = "CreationDate";
        private const String KEY_MOD_DATE = "ModDate";
        private const String KEY_NAME = "Name";
        private const String KEY_FREE = "Free";
        private const String KEY_DESC = "Desc";
        #endregion Constants

        #region Data
        private Document m_oDoc;
        private PDFDictionary m_oDict;
        private PackageFolder m_oParent;
        private PackageFolder m_oChild;
        private PackageFolder m_oNext;
        /// <summary>
        /// Has no dictionary entry. It is set by Parse or by the edit methods, and it is null for a
        /// first child.
        /// </summary>
        private PackageFolder m_oPrev;
        private String m_sName;
        private DateTime m_dCreationDate;
        private DateTime m_dModDate;
        /// <summary>
        /// Stays -1 until it is parsed or assigned; attachments are tied to a folder through this
        /// value.
        /// </summary>
        private Int32 m_iID;
        private String m_sDesc;
        #endregion Data

        #region Factory
        /// <summary>
        /// Returns null when there is no collection dictionary, or when creating a missing root
        /// fails and the transaction is cancelled.
        /// </summary>
        internal static PackageFolder CreateRoot(Document pDoc, PDFDictionary pCollectionDict)
        {
            if (pCollectionDict != null)
            {
                PDFDictionary FolderDict = pDoc.GetXRefItem(pCollectionDict[KEY_FOLDERS]) as PDFDictionary;
                if (FolderDict != null)
                {
                    return new PackageFolder(pDoc, null, null, FolderDict);
                }
                else
                {
                    try
                    {
                        // Creating the root and storing it under Folders share one transaction, so
                        // a failure cancels both.
                        pDoc.TransactionStart("*", DocTransRebuildEnum.doc);
                        // A root with no parent gets ID 0 and an empty name, and its constructor's
                        // Rebuild registers the dictionary whose pointer is stored next.
                        PackageFolder PackageRoot = new PackageFolder(pDoc, null, "");
                        pDoc.Edit(pCollectionDict.PDFXRefPtrRoot);
                        pCollectionDict[KEY_FOLDERS] = PackageRoot.PDFXRefPtr;
                        pDoc.TransactionEnd();
                        return PackageRoot;
                    }
                    catch (Exception e)
                    {
                        Util.PDFUtil.Report.Err(e);
                        pDoc.TransactionCancel(true);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Parse runs here and constructs the Child and Next folders, so constructing one folder
        /// loads everything reachable through those entries, recursing once per sibling and per
        /// level.
        /// </summary>
        internal PackageFolder(Document pDocument, PackageFolder pParent, PackageFolder pPrevious, PDFDictionary pDict)
        {
            m_oDoc = pDocument;
            m_oDict = pDict;
            m_oParent = pParent;
            m_oNext = null;
            m_oPrev = pPrevious;
            m_oChild = null;
            m_sName = "";
            m_sDesc = "";
            m_dCreationDate = DateTime.MinValue;
            m_dModDate = DateTime.MinValue;
            m_iID = -1;

            Parse();
        }

        /// <summary>
        /// Builds a new folder that isn't linked yet: Rebuild(false) writes its own entries,
        /// including Parent, but the caller must still link it from the parent's Child or a
        /// sibling's Next.
        /// </summary>
        internal PackageFolder(Document pDocument, PackageFolder pParent, String pFolderName)
        {
            m_oDoc = pDocument;
            m_oDict = new PDFDictionary();
            m_oParent = pParent;
            m_oNext = null;
            m_oPrev = null;
            m_oChild = null;
            m_sName = pFolderName;
            m_dCreationDate =  DateTime.Now;
            m_dModDate = DateTime.Now;
            // The ID is one more than the largest ID in the tree. For example, if the tree holds
            // IDs 0, 1 and 4, a new folder gets 5, whichever parent it goes under.
            m_iID = (pParent == null) ? 0 : pParent.MaxID + 1;
            Rebuild(false);
        }
        #endregion Constructor


        #region Properties
        /// <summary>
        /// Climbs to the folder with no parent and takes the maximum ID over it, its descendants
        /// and its later siblings.
        /// </summary>
        private Int32 MaxID
        {
            get
            {
                return (m_oParent != null) ? m_oParent.MaxID : MaxIDTrace;
            }
        }

        /// <summary>
        /// Recursive maximum over this folder's ID, everything below it through Child and every
        /// later sibling through Next; earlier siblings are not visited.
        /// </summary>
        private Int32 MaxIDTrace
        {
            get
            {
                Int32 iLastID = m_iID;
                if(m_oNext != null)
                {
                    iLastID = System.Math.Max(m_oNext.MaxIDTrace, iLastID);
                }
                if(m_oChild != null)
                {
                    iLastID = System.Math.Max(m_oChild.MaxIDTrace, iLastID);
                }
                return iLastID;
            }
        }
        #endregion Properties

        #region Private
        /// <summary>
        /// Missing or mistyped entries keep the defaults: an empty name, ID -1 and an empty
        /// description, while missing dates become the current time.
        /// </summary>
        private void Parse()
        {
            PDFObject oObj = m_oDoc.GetXRefItem(m_oDict[KEY_NAME]);
            if (oObj is PDFString)
            {
                // The name is decoded as a text string and the description is read as a raw
                // string, matching how Rebuild writes each of them.
                m_sName = new PDFTextString(oObj as PDFString).Value;
            }

            oObj = m_oDoc.GetXRefItem(m_oDict[KEY_ID]);

            if (oObj is PDFNumber)
            {
                m_iID = (oObj as PDFNumber).ValueInt;
            }

            oObj = m_oDoc.GetXRefItem(m_oDict[KEY_CREATION_DATE]);
            if (oObj is PDFString)
            {
                m_dCreationDate = new PDFDate(oObj as PDFString).DateTime;
            }
            else
            {
                m_dCreationDate = DateTime.Now;
            }
            oObj = m_oDoc.GetXRefItem(m_oDict[KEY_MOD_DATE]);
            if (oObj is PDFString)
            {
                m_dModDate = new PDFDate(oObj as PDFString).DateTime;
            }
            else
            {
                m_dModDate = DateTime.Now;
            }
            oObj = m_oDoc.GetXRefItem(m_oDict[KEY_DESC]);
            if (oObj is PDFString)
            {
                m_sDesc = (oObj as PDFString).Value;
            }

            oObj = m_oDoc.GetXRefItem(m_oDict[KEY_CHILD]);
            if (oObj is PDFDictionary)
            {
                m_oChild = new PackageFolder(m_oDoc, this, null, oObj as PDFDictionary);
            }
            oObj = m_oDoc.GetXRefItem(m_oDict[KEY_NEXT]);
            if (oObj is PDFDictionary)
            {
                // The next sibling shares this folder's parent and takes this folder as its
                // previous sibling.
                m_oNext = new PackageFolder(m_oDoc, m_oParent, this, oObj as PDFDictionary);
            }
        }
        #endregion Private
        
        #region Methods
        /// <summary>
        /// Rewrites the entries from the in-memory fields, and with pRebuildAll it rewrites the
        /// children and later siblings too. Child, Next and Parent are written only when present,
        /// so an absent link is never removed here.
        /// </summary>
        public void Rebuild(bool pRebuildAll)
        {
            if (m_oDict.PDFXRefPtr != null)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }
            m_oDict["Type"] = new PDFName(KEY_TYPE, false);

            m_oDict[KEY_NAME] = new PDFTextString(m_sName).Encode();
            m_oDict[KEY_ID] = new PDFNumberInt(m_iID);
            m_oDict[KEY_CREATION_DATE] = new PDFDate(m_dCreationDate).DateString;
            m_oDict[KEY_MOD_DATE] = new PDFDate(m_dModDate).DateString;
            // An empty or null description removes Desc, whereas the Description setter writes it
            // even when the value is empty.
            if (String.IsNullOrEmpty(m_sDesc))
            {
                m_oDict.Remove(KEY_DESC);
            }
            else
            {
                m_oDict[KEY_DESC] = new PDFString(m_sDesc, PDFStringEncodeEnum.Literal);
            }

            if (m_oParent != null)
            {
                m_oDict[KEY_PARENT] = m_oParent.PDFXRefPtr;
            }
            if (m_oChild != null)
            {
                m_oDict[KEY_CHILD] = m_oChild.PDFXRefPtr;
                if (pRebuildAll)
                {
                    m_oChild.Rebuild(pRebuildAll);
                }
            }
            if (m_oNext != null)
            {
                m_oDict[KEY_NEXT] = m_oNext.PDFXRefPtr;
                if (pRebuildAll)
                {
                    m_oNext.Rebuild(pRebuildAll);
                }
            }

            // The dictionary has no pointer yet, so it is added to the document here, after its
            // entries are filled in.
            if (m_oDict.PDFXRefPtr == null)
            {
                m_oDoc.Add(m_oDict);
            }
        }
        #endregion Methods

        #region Internal
        internal PDFXRefPtr PDFXRefPtr
        {
            get { return m_oDict.PDFXRefPtr; }
        }
        #endregion Internal

        #region Public
        #region Public Properties
        public String Name
        {
            get { return m_sName; }
            // Writes the entry at once, so renaming needs no Rebuild; the modification date is
            // left as it is.
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oDict[KEY_NAME] = new PDFTextString(value).Encode();
                m_sName = value;
            }
        }

        /// <summary>
        /// Joins the ancestors' names with Path.Combine. For example, a root with an empty name, a
        /// child "A" and a grandchild "B" give the home-folder string combined with "A" and then
        /// "B".
        /// </summary>
        public String FolderPath
        {
            get {
                if (m_oParent != null)
                {
                    return Path.Combine(m_oParent.FolderPath, m_sName);
                }
                else if (String.IsNullOrEmpty(m_sName))
                {
                    return Resources.StrPackageHome;
                }
                return m_sName;
            }
        }

        public String Description
        {
            get { return m_sDesc; }
            set
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oDict[KEY_DESC] = new PDFString(value, PDFStringEncodeEnum.Literal);
                m_sDesc = value;
            }
        }

        public PackageFolder Parent
        {
            get { return m_oParent; }
        }

        public PackageFolder Child
        {
            get { return m_oChild; }
        }

        public PackageFolder Next
        {
            get { return m_oNext; }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// 0 for the root, plus one for each parent link above this folder.
        /// </summary>
        public Int32 FolderDepth
        {
            get
            {
                return (m_oParent == null) ? 0 : 1 + m_oParent.FolderDepth;
            }
        }

        
        public DateTime ModDate
        {
          get { return m_dModDate; }
        }

        public DateTime CreationDate
        {
          get { return m_dCreationDate; }
        }
        /// <summary>
        /// A new list of the catalog attachments whose folder is this folder's ID; the attachments
        /// of subfolders are not included, and the list is empty when there are none.
        /// </summary>
        public List<FileAttachment> FileAttachments
        {
            get
            {
                List<FileAttachment> oList = new List<FileAttachment>();

                List<FileAttachment> fileAttachs = m_oDoc.DocCatalog.FileAttachments;
                if (fileAttachs != null)
                {
                    foreach (FileAttachment a in fileAttachs)
                    {
                        if (a.InFolder(m_iID))
                        {
                            oList.Add(a);
                        }
                    }
                }

                return oList;
            }
        }

        /// <summary>
        /// A new list of the direct children in sibling order.
        /// </summary>
        public List<PackageFolder> SubFolders
        {
            get
            {
                List<PackageFolder> oList = new List<PackageFolder>();

                for (PackageFolder oChild = m_oChild; oChild != null; oChild = oChild.Next)
                {
                    oList.Add(oChild);
                }

                return oList;
            }
        }

        /// <summary>
        /// Climbs to the ancestor at depth pParentIndex. For example, a folder at depth 3 with
        /// index 1 climbs two parents; an index at or above its own depth returns this folder, and
        /// 0 or a negative index stops at the root.
        /// </summary>
        public PackageFolder GetParent(Int32 pParentIndex)
        {
            PackageFolder oFolder = this;
            for(Int32 i = FolderDepth; 
                i > pParentIndex && oFolder.Parent != null;
                oFolder = oFolder.Parent, --i) ;
            return oFolder;
        }

        /// <summary>
        /// Deletes the attachments of this folder and, recursively, of every descendant. Folder
        /// dictionaries and links are left in place, and the loops run over freshly built lists, so
        /// the deletions don't disturb them.
        /// </summary>
        private void DeleteChild()
        {
            //delete file attachments here
            foreach (FileAttachment oAttachment in FileAttachments)
            {
               m_oDoc.DocCatalog.DeleteFileAttachment(oAttachment);
            }
            //delete the contents of the child folders
            foreach (PackageFolder oSubFolder in SubFolders)
            {
               oSubFolder.DeleteChild();
            }
        }
        /// <summary>
        /// The next sibling takes this folder's place under the previous sibling or the parent. All
        /// fields are then cleared, so any later use of this object dereferences null; a root only
        /// loses its attachments and its fields.
        /// </summary>
        public void DeleteFolder()
        {
           DeleteChild();
           if (m_oPrev != null)
           {
              m_oDoc.Edit(m_oPrev.m_oDict);
              if (m_oNext != null)
              {
                 m_oPrev.m_oDict[KEY_NEXT] = m_oNext.m_oDict.PDFXRefPtr;
                 m_oNext.m_oPrev = m_oPrev;
              }
              else
              {
                 m_oPrev.m_oDict.Remove(KEY_NEXT);
              }
              

              // The in-memory Next link is updated whether or not a next sibling exists.
              m_oPrev.m_oNext = m_oNext;
           }
           else if (m_oParent != null)
           {
              m_oDoc.Edit(m_oParent.m_oDict);
              if (m_oNext != null)
              {
                 m_oParent.m_oDict[KEY_CHILD] = m_oNext.m_oDict.PDFXRefPtr;
                 m_oNext.m_oPrev = null;
              }
              else
              {
                 m_oParent.m_oDict.Remove(KEY_CHILD);
              }
            
            m_oParent.m_oChild = m_oNext;
          }
          m_oDoc = null;
          m_oDict = null;
          m_oParent = null;
          m_oNext = null;
          m_oPrev = null;
          m_oChild = null;
          m_sName = null;
          m_iID = -1;
        }

        /// <summary>
        /// The new folder is appended as the last child inside a transaction. On failure the error
        /// is reported, the open transaction is cancelled and null is returned.
        /// </summary>
        public PackageFolder AddSubFolder(String pFolderName)
        {
            Boolean bTransOpen = false;
            try
            {
                m_oDoc.TransactionStart(Resources.StrAddNewFolder, DocTransRebuildEnum.doc);
                bTransOpen = true;

                PackageFolder pkgFolder = new PackageFolder(m_oDoc, this, pFolderName);
                if (m_oChild == null)
                {
                    m_oDoc.Edit(m_oDict);
                    m_oDict[KEY_CHILD] = pkgFolder.PDFXRefPtr;
                    m_oChild = pkgFolder;
                }
                else
                {
                    PackageFolder siblingFolder = m_oChild;

                    while (siblingFolder.Next != null)
                    {
                        siblingFolder = siblingFolder.Next;
                    }
                    m_oDoc.Edit(siblingFolder.m_oDict);
                    siblingFolder.m_oDict[KEY_NEXT] = pkgFolder.PDFXRefPtr;
                    siblingFolder.m_oNext = pkgFolder;
                    pkgFolder.m_oPrev = siblingFolder;
                }

                m_oDoc.TransactionEnd();
                bTransOpen = false;
                return pkgFolder;
            }
            catch (Exception e)
            {
                Util.PDFUtil.Report.Err(e);
                if (bTransOpen) { m_oDoc.TransactionCancel(true); }
                return null;
            }
        }

        public FileAttachment AddFileAtachment(String filename)
        {
            return m_oDoc.DocCatalog.AddFileAttachment(filename, m_iID);
        }

        /// <summary>
        /// The attachment is stored under the bare file name, while the full path and the stream
        /// are passed on as well.
        /// </summary>
        public FileAttachment AddFileAtachment(String filename, Stream pFileStream)
        {
            return
            m_oDoc.DocCatalog.AddFileAttachment(Path.GetFileName(filename), filename,
                                          pFileStream, m_iID);
        }

        /// <summary>
        /// A null attachment is ignored; otherwise the attachment is moved to this folder's ID.
        /// </summary>
        public void MoveFileAttachment(FileAttachment pFileAttachment)
        {
            if (pFileAttachment != null)
            {
                m_oDoc.DocCatalog.MoveFileAttachment(pFileAttachment, m_iID);
            }
        }

        /// <summary>
        /// Appends pPackageFolder as this folder's last child, then unlinks it from its old
        /// previous sibling or old parent, and finally sets its previous sibling and parent. It
        /// keeps its ID, so its attachments and subtree go with it, and no transaction is opened
        /// here.
        /// </summary>
        public void MovePackageFolder(PackageFolder pPackageFolder)
        {
            PackageFolder siblingFolder = null;
            if (m_oChild == null)
            {
                m_oDoc.Edit(m_oDict);
                m_oDict[KEY_CHILD] = pPackageFolder.PDFXRefPtr;
                m_oChild = pPackageFolder;
            }
            else
            {
                siblingFolder = m_oChild;

                while (siblingFolder.Next != null)
                {
                    siblingFolder = siblingFolder.Next;
                }
                m_oDoc.Edit(siblingFolder.m_oDict);
                siblingFolder.m_oDict[KEY_NEXT] = pPackageFolder.PDFXRefPtr;
                siblingFolder.m_oNext = pPackageFolder;
            }

            // Unlinking: the old previous sibling's Next skips over it, or the old parent's Child
            // moves on to its next sibling, and its own Next is cleared because it is now the last
            // sibling.
            if (pPackageFolder.m_oPrev != null)
            {
                m_oDoc.Edit(pPackageFolder.m_oPrev.m_oDict);
                if (pPackageFolder.m_oNext != null)
                {
                    pPackageFolder.m_oPrev.m_oDict[KEY_NEXT] = pPackageFolder.m_oNext.PDFXRefPtr;
                    pPackageFolder.m_oPrev.m_oNext = pPackageFolder.m_oNext;
                    pPackageFolder.m_oNext.m_oPrev = pPackageFolder.m_oPrev;
                    m_oDoc.Edit(pPackageFolder.m_oDict);
                    pPackageFolder.m_oDict.Remove(KEY_NEXT);
                    pPackageFolder.m_oNext = null;
                }
                else
                {
                    pPackageFolder.m_oPrev.m_oDict.Remove(KEY_NEXT);
                    pPackageFolder.m_oPrev.m_oNext = null;
                }
            }
            else if (pPackageFolder.Parent != null)
            {
                m_oDoc.Edit(pPackageFolder.m_oParent.m_oDict);
                if (pPackageFolder.m_oNext != null)
                {
                    pPackageFolder.m_oParent.m_oDict[KEY_CHILD] = pPackageFolder.m_oNext.PDFXRefPtr;
                    pPackageFolder.m_oParent.m_oChild = pPackageFolder.m_oNext;
                    pPackageFolder.m_oNext.m_oPrev = null;
                    m_oDoc.Edit(pPackageFolder.m_oDict);
                    pPackageFolder.m_oDict.Remove(KEY_NEXT);
                    pPackageFolder.m_oNext = null;
                }
                else
                {
                    pPackageFolder.m_oParent.m_oDict.Remove(KEY_CHILD);
                    pPackageFolder.m_oParent.m_oChild = null;
                }
            }
            // siblingFolder is the former last child, or null when the moved folder became the
            // only child.
            pPackageFolder.m_oPrev = siblingFolder;
            m_oDoc.Edit(pPackageFolder.m_oDict);
            pPackageFolder.m_oDict[KEY_PARENT] = this.PDFXRefPtr;
            pPackageFolder.m_oParent = this;
        }

        /// <summary>
        /// A depth-first search by dictionary pointer over this folder, then its later siblings,
        /// then its children. Only folders reachable through Next and Child are searched, so
        /// calling it on the root searches the whole tree; null means no match.
        /// </summary>
        public PackageFolder GetFolder(PackageFolder pPackageFolder)
        {
            if (pPackageFolder.m_oDict.PDFXRefPtr.Equals(m_oDict.PDFXRefPtr))
            {
                return this;
            }
            PackageFolder oFolder = null;
            if (m_oNext != null)
            {
                oFolder = m_oNext.GetFolder(pPackageFolder);
            }
            if (oFolder == null && m_oChild != null)
            {
                oFolder = m_oChild.GetFolder(pPackageFolder);
            }

            return oFolder;
        }
        #endregion Public Methods
        #endregion Public
    }
}
