using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa
{
    /// <summary>
    /// A model object that represents a single Mirilix package folder.
    /// </summary>
    public class PackageFolder
    {
        private Document mDocument;
        private PDFDictionary mDictionary;
        private PackageFolder mParent;
        private PackageFolder mChild;
        private PackageFolder mNext;
        private PackageFolder mPrevious;

        private String mName;
        private DateTime mCreationDate;
        private DateTime mModDate;
        private int mID;
        private String mDescription;

        internal static PackageFolder LoadRootFolder(Document pDocument, PDFDictionary pCatalogDict)
        {
            if (pCatalogDict != null)
            {
                PDFDictionary vFolders = pDocument.ovo(pCatalogDict["Folders"]) as PDFDictionary;
                if (vFolders != null)
                {
                    return new PackageFolder(pDocument, null, null, vFolders);
                }
                else
                {
                    //Create the Folders entry.
                    try
                    {
                        pDocument.TransactionStart("*", DocTransRebuildEnum.doc, null);

                        PackageFolder vFolder = new PackageFolder(pDocument, null, "");

                        // The catalog is passed to the document inside the transaction before its
                        // Folders entry is set, so the change can be cancelled.
                        pDocument.ᐁ(pCatalogDict.PDFXRefPtrRoot);
                        pCatalogDict["Folders"] = vFolder.GetXRefPtr();

                        pDocument.TransactionEnd();
                        return vFolder;
                    }
                    catch (Exception vEx)
                    {
                        PDFUtil.Report.Err(vEx);
                        // A failure cancels the transaction and the method returns null, the same
                        // result as when there is no catalog.
                        pDocument.TransactionCancel(true);
                    }
                }
            }
            return null;
        }

        internal PackageFolder(Document pDocument, PackageFolder pParent
                               , PackageFolder pPrevious, PDFDictionary pDict)
        {
            this.mDocument = pDocument;
            this.mDictionary = pDict;
            this.mParent = pParent;
            // Siblings are loaded in a chain: each folder creates its Next and hands itself on as
            // that folder's Previous.
            this.mNext = null; //pNext will be set when next folder loads.
            this.mPrevious = pPrevious;
            this.mChild = null;

            this.mName = "";
            this.mDescription = "";
            this.mCreationDate = DateTime.MinValue;
            this.mModDate = DateTime.MinValue;
            // An ID of -1 remains when the dictionary has no numeric ID entry.
            this.mID = -1;

            this.Load();
        }

        internal PackageFolder(Document pDocument, PackageFolder pParent, String pFolderName)
        {
            this.mDocument = pDocument;
            this.mDictionary = new PDFDictionary();
            this.mParent = pParent;
            this.mNext = null; //pNext will be set when next folder loads.
            this.mPrevious = null;
            this.mChild = null;

            this.mName = pFolderName;
            this.mCreationDate = DateTime.Now;
            this.mModDate = DateTime.Now;
            // The root gets ID 0. Other folders get one more than the highest ID in the whole
            // tree; for example, with IDs 0, 1 and 4 the new folder gets 5.
            this.mID = pParent == null ? 0 : pParent.GetRootMaxID() + 1;

            // Rebuild with false writes only this folder; a brand-new folder has no child or
            // sibling yet.
            this.Rebuild(false);
        }

        //finds the Max ID starting from the parent with depth = 0
        private int GetRootMaxID()
        {
            // Walks to the top folder so that IDs are unique across the whole tree, not just among
            // siblings.
            if (mParent != null)
            {
                return mParent.GetRootMaxID();
            }
            else
            {
                return GetMaxID();
            }
        }

        //finds the Max ID in this folder, its Child (then its Next) and Next(Next)
        private int GetMaxID()
        {
            int vCurID = this.mID;

            if (this.mNext != null)
            {
                // The recursion goes into siblings and children, so the result covers this folder
                // and everything after it in the tree.
                vCurID = Math.Max(this.mNext.GetMaxID(), vCurID);
            }

            if (this.mChild != null)
            {
                vCurID = Math.Max(this.mChild.GetMaxID(), vCurID);
            }

            return vCurID;
        }

        private void Load()
        {
            PDFObject vNameObj = this.mDocument.ovo(this.mDictionary["Name"]);
            if (vNameObj is PDFString)
            {
                this.mName = new PDFTextString(vNameObj as PDFString).Value;
            }
            vNameObj = this.mDocument.ovo(this.mDictionary["ID"]);
            if (vNameObj is PDFNumber)
            {
                this.mID = (vNameObj as PDFNumber).ValueInt;
            }

            vNameObj = this.mDocument.ovo(this.mDictionary["CreationDate"]);
            if (vNameObj is PDFString)
            {
                this.mCreationDate = new PDFDate(vNameObj as PDFString).DateTime;
            }
            else
            {
                // A missing date is replaced by the current time, and the next Rebuild writes that
                // time back.
                this.mCreationDate = DateTime.Now;
            }

            vNameObj = this.mDocument.ovo(this.mDictionary["ModDate"]);
            if (vNameObj is PDFString)
            {
                this.mModDate = new PDFDate(vNameObj as PDFString).DateTime;
            }
            else
            {
                this.mModDate = DateTime.Now;
            }

            vNameObj = this.mDocument.ovo(this.mDictionary["Desc"]);
            if (vNameObj is PDFString)
            {
                this.mDescription = (vNameObj as PDFString).Value;
            }

            vNameObj = this.mDocument.ovo(this.mDictionary["Child"]);
            // Skips a Child or Next entry that points back at a folder already being loaded, which
            // stops endless recursion on cyclic folder links.
            if (vNameObj is PDFDictionary && !this.IsOnLoadPath(vNameObj as PDFDictionary))
            {
                this.mChild = new PackageFolder(this.mDocument, this, null, vNameObj as PDFDictionary);
            }

            vNameObj = this.mDocument.ovo(this.mDictionary["Next"]);
            if (vNameObj is PDFDictionary && !this.IsOnLoadPath(vNameObj as PDFDictionary))
            {
                // The sibling shares this folder's parent and gets this folder as its Previous.
                this.mNext = new PackageFolder(this.mDocument, this.mParent, this, vNameObj as PDFDictionary);
            }
        }

        //determines if a folder dictionary is already being loaded by this folder or one of the folders that lead to it
        private bool IsOnLoadPath(PDFDictionary pDict)
        {
            PDFXRefPtr vPtr = pDict.ᐂ();
            // Follows Previous links, and Parent links where there is no Previous, which retraces
            // exactly the load path that led to this folder.
            for (PackageFolder vFolder = this; vFolder != null; vFolder = vFolder.mPrevious ?? vFolder.mParent)
            {
                // Matches either the same dictionary instance or the same object reference.
                if (ReferenceEquals(vFolder.mDictionary, pDict)
                    || (vPtr != null && vPtr.Equals(vFolder.mDictionary.ᐂ())))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method rebuilds a BB Folder for writing.
        /// </summary>
        /// <param name="pRebuildAll">Set this to true if you want this folder to rebuild its children as well</param>
        public void Rebuild(Boolean pRebuildAll)
        {
            if (this.mDictionary.ᐂ() != null)
            {
                this.mDocument.ᐁ(this.mDictionary.ᐂ());
            }

            //Set the common info.
            this.mDictionary["Type"] = new PDFName("Folder");
            this.mDictionary["Name"] = new PDFTextString(this.mName).Encode();
            this.mDictionary["ID"] = new PDFNumber(this.mID);
            this.mDictionary["CreationDate"] = new PDFDate(this.mCreationDate).DateString;
            this.mDictionary["ModDate"] = new PDFDate(this.mModDate).DateString;
            // An empty or null description removes the Desc key instead of writing an empty
            // string.
            if (string.IsNullOrEmpty(mDescription))
            {
                this.mDictionary.Remove("Desc");
            }
            else
            {
                this.mDictionary["Desc"] = new PDFString(this.mDescription);
            }

            //Parent is optional
            if (this.mParent != null)
            {
                this.mDictionary["Parent"] = this.mParent.GetXRefPtr();
            }

            //The child and next pointers are also optional, and most likely need
            //    to be modefied.
            if (this.mChild != null)
            {
                // Child and Next references must already exist here. With pRebuildAll the children
                // and siblings are rebuilt after the reference is taken, so a folder never written
                // before adds a null reference at this point.
                this.mDictionary["Child"] = mChild.GetXRefPtr();
                if (pRebuildAll)
                {
                    this.mChild.Rebuild(pRebuildAll);
                }
            }

            if (this.mNext != null)
            {
                this.mDictionary["Next"] = mNext.GetXRefPtr();
                if (pRebuildAll)
                {
                    this.mNext.Rebuild(pRebuildAll);
                }
            }

            // Write the folder
            if (this.mDictionary.ᐂ() == null)
            {
                this.mDocument.ᐂ(this.mDictionary);
            }
        }

        /// <summary>
        /// This method gets the object reference of the BB Folder dictionary.
        /// </summary>
        internal PDFXRefPtr GetXRefPtr()
        {
            return this.mDictionary.ᐂ();
        }

        /// <summary>
        /// This method gets/sets the Name of the folder
        /// </summary>
        public String Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                //Change the name.
                this.mDocument.ᐁ(this.mDictionary.ᐂ());
                this.mDictionary["Name"] = new PDFTextString(value).Encode();
                this.mName = value;
            }
        }

        /// <summary>
        /// This method gets/sets the Path of the folder. The path is all parent folder names
        /// and this folder's name joined by the OS file delimiter.
        /// </summary>
        public String FolderPath
        {
            get
            {
                if (null != Parent)
                {
                    return System.IO.Path.Combine(Parent.FolderPath, mName);
                }
                else
                {
                    // The root folder normally has an empty name, so the resource text is shown in
                    // its place.
                    return (String.IsNullOrEmpty(mName)) ? Mirilix.Properties.Resources.StrPackageHome : mName;
                }
            }
        }

        /// <summary>
        /// This method gets/sets the descriptin of the folder
        /// </summary>
        public String Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                //Change the description.
                this.mDocument.ᐁ(this.mDictionary.ᐂ());
                this.mDictionary["Desc"] = new PDFString(value);
                this.mDescription = value;
            }
        }

        /// <summary>
        /// This method returns the parent object of the folder, and will return null if it is the root folder
        /// </summary>
        public PackageFolder Parent
        {
            get
            {
                return this.mParent;
            }
        }

        /// <summary>
        /// This method returns the child of the folder, may be null
        /// </summary>
        public PackageFolder Child
        {
            get
            {
                return this.mChild;
            }
        }

        /// <summary>
        /// This method returns the next object at the same depth. Null if it doesn't exist
        /// </summary>
        public PackageFolder Next
        {
            get
            {
                return this.mNext;
            }
        }

        /// <summary>
        /// This method returns the depth of the folder.
        /// </summary>
        public int FolderDepth
        {
            get
            {
                if (this.mParent == null)
                {
                    return 0;
                }
                else
                {
                    return 1 + this.mParent.FolderDepth;
                }
            }
        }

        /// <summary>
        /// This method gets the last modified date.
        /// </summary>
        public DateTime ModDate
        {
            get
            {
                return this.mModDate;
            }
        }
        
        /// <summary>
        /// This method gets the creation date.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                return this.mCreationDate;
            }
        }

        /// <summary>
        /// This method gets the file attachment's associated with this folder.
        /// If no files are attached an empty list is returned.
        /// </summary>
        public List<FileAttachment> FileAttachments
        {
            get
            {
                List<FileAttachment> vAttachments = new List<FileAttachment>();

                List<FileAttachment> vFileAttachments = this.mDocument.DocCatalog.FileAttachments;
                if (vFileAttachments != null)
                {
                    foreach (FileAttachment vFileAttachment in vFileAttachments)
                    {
                        // Attachments belong to a folder through its numeric ID, not through a
                        // link in the dictionary, so IDs must stay unique.
                        if (vFileAttachment.ᐁ(this.mID))
                        {
                            vAttachments.Add(vFileAttachment);
                        }
                    }
                }
                return vAttachments;
            }
        }

        /// <summary>
        /// This method gets the folders associated with this folder.
        /// If no folders are attached an empty list is returned
        /// </summary>
        public List<PackageFolder> SubFolders
        {
            get
            {
                List<PackageFolder> vSubFolders = new List<PackageFolder>();

                // The children are the Child folder followed by its chain of Next links.
                for (PackageFolder vChild = this.mChild; vChild != null; vChild = vChild.Next)
                {
                    vSubFolders.Add(vChild);
                }

                return vSubFolders;
            }
        }

        /// <summary>
        /// This method iterates up the folder heirachy, returns the requested parent folder
        /// </summary>
        /// <param name="pParentIndex">Parents zero indexed, such that the root parent is 0, the first child parent 1, the second child parent 2 etc</param>
        /// <returns></returns>
        public PackageFolder GetParent(int pParentIndex)
        {
            PackageFolder vFolder = this;
            // The walk stops at the root, so an index below 0 returns the root and an index at or
            // above the depth returns this folder.
            for (int vDepth = FolderDepth; vDepth > pParentIndex && vFolder.Parent != null; vFolder = vFolder.Parent, vDepth--) { };
            return vFolder;
        }


        private void DeleteContents()
        {
            // The list is built before deletion starts, so removing attachments from the catalog
            // does not change the collection being looped over.
            List<FileAttachment> vFileAttachments = FileAttachments;
            foreach (FileAttachment vFileAttachment in vFileAttachments)
            {
                this.mDocument.DocCatalog.DeleteFileAttachment(vFileAttachment);
            }

            {
                List<PackageFolder> vSubFolders = SubFolders;
                foreach (PackageFolder vSubFolder in vSubFolders)
                {
                    // Removes only attachments in descendant folders; the folder dictionaries of
                    // descendants stay as they are and become unreachable once this folder is
                    // unlinked.
                    vSubFolder.DeleteContents();
                }
            }
        }

        /// <summary>
        /// This method deletes the folder
        /// </summary>
        public void DeleteFolder()
        {
            //Have to delete all FileAttachments first and call recursively on sub folders.
            DeleteContents();

            //Repair links
            if (mPrevious != null)
            {
                // When there is a previous sibling, that sibling's Next is redirected past this
                // folder; when there is none, the parent's Child is redirected.
                this.mDocument.ᐁ(this.mPrevious.mDictionary);
                if (this.mNext != null)
                {
                    this.mPrevious.mDictionary["Next"] = this.mNext.mDictionary.ᐂ();
                    this.mNext.mPrevious = this.mPrevious;
                }
                else
                {
                    this.mPrevious.mDictionary.Remove("Next");
                }

                this.mPrevious.mNext = this.mNext;
            }
            else if (this.mParent != null)
            {
                this.mDocument.ᐁ(this.mParent.mDictionary);
                if (this.mNext != null)
                {
                    this.mParent.mDictionary["Child"] = this.mNext.mDictionary.ᐂ();
                    this.mNext.mPrevious = null;
                }
                else
                {
                    this.mParent.mDictionary.Remove("Child");
                }

                // When this folder was the first child, mNext.mPrevious is cleared, which fits its
                // new place at the head of the list.
                this.mParent.mChild = this.mNext;
            }

            // All references are cleared, so any later use of this object throws.
            this.mDocument = null;
            this.mDictionary = null;
            this.mParent = null;
            this.mNext = null;
            this.mPrevious = null;
            this.mChild = null;

            this.mName = null;
            this.mID = -1;
        }

        /// <summary>
        /// This method adds a folder to this folder
        /// </summary>
        /// <param name="pFolderName">Folder name</param>
        /// <returns>Newly create folder></returns>
        public PackageFolder AddSubFolder(String pFolderName)
        {
            Boolean vTransActive = false;
            try
            {
                // The whole add runs in one transaction; vTransActive makes sure a transaction is
                // cancelled only after it has really started.
                mDocument.TransactionStart(Mirilix.Properties.Resources.StrAddNewFolder, DocTransRebuildEnum.doc, null);
                vTransActive = true;
                // The ID is taken before the folder is linked in, so the new folder is not part of
                // the maximum it is compared against.
                PackageFolder vNewFolder = new PackageFolder(this.mDocument, this, pFolderName);
                if (this.mChild == null)
                {
                    this.mDocument.ᐁ(this.mDictionary);
                    this.mDictionary["Child"] = vNewFolder.GetXRefPtr();
                    this.mChild = vNewFolder;
                }
                else
                {
                    // New folders are added to the end of the sibling chain.
                    PackageFolder vNext = this.mChild;
                    while (vNext.Next != null)
                    {
                        vNext = vNext.Next;
                    }

                    this.mDocument.ᐁ(vNext.mDictionary);
                    vNext.mDictionary["Next"] = vNewFolder.GetXRefPtr();
                    vNext.mNext = vNewFolder;
                    vNewFolder.mPrevious = vNext;
                }
                
                mDocument.TransactionEnd();
                vTransActive = false;
                return vNewFolder;
            }
            catch (Exception vEx)
            {
                PDFUtil.Report.Err(vEx);
                if (vTransActive)
                {
                    mDocument.TransactionCancel(true);
                }
                // Returns null on failure after reporting the error.
                return null;
            }
        }

        /// <summary>
        /// This method adds a FileAtachment to the parent folder. Just calls Document.DocCatalog.AddFileAttachment, which will be added to package root
        /// </summary>
        /// <param name="filename">Filename for the file attachment</param>
        /// <returns>The newly created FileAttachment</returns>
        public FileAttachment AddFileAtachment(String filename)
        {
            return mDocument.DocCatalog.AddFileAttachment(filename, this.mID);
        }

        /// <summary>
        /// This method adds a FileAtachment to the parent folder using a file Stream. Just calls Document.DocCatalog.AddFileAttachment, which will be added to package root
        /// </summary>
        /// <param name="filename">Filename for the file attachment</param>
        /// <param name="pFileStream">Open stream of data for the file attachment</param>
        /// <returns>The newly created FileAttachment</returns>
        public FileAttachment AddFileAtachment(String filename, Stream pFileStream)
        {
            return mDocument.DocCatalog.AddFileAttachment(Path.GetFileName(filename), filename, pFileStream, this.mID);
        }

        /// <summary>
        /// This method moves an existing FileAtachment to the parent folder. Just calls Document.DocCatalog.MoveFileAttachment, resulting in a 'move' to the package root
        /// </summary>
        /// <param name="pFileAttachment">The FileAttachment you want to move</param>
        public void MoveFileAttachment(FileAttachment pFileAttachment)
        {
            if (pFileAttachment != null)
            {
                // The attachment is moved by giving it this folder's ID.
                mDocument.DocCatalog.MoveFileAttachment(pFileAttachment, this.mID);
            }
        }

        /// <summary>
        /// This method moves an existing PackageFolder to become a child of the this parent folder
        /// </summary>
        /// <param name="pPackageFolder">The PackageFolder you want to move to this agent folder</param>
        public void MovePackageFolder(PackageFolder pPackageFolder)
        {

            // The folder is linked at the new position before it is removed from the old one;
            // vNext holds the tail it is attached after.
            PackageFolder vNext = null;
            if (this.mChild == null)
            {
                //Insert at head
                mDocument.ᐁ(this.mDictionary);
                this.mDictionary["Child"] = pPackageFolder.GetXRefPtr();
                this.mChild = pPackageFolder;
            }
            else
            {
                //Insert at end
                vNext = this.mChild;
                while (vNext.Next != null)
                {
                    vNext = vNext.Next;
                }

                mDocument.ᐁ(vNext.mDictionary);
                vNext.mDictionary["Next"] = pPackageFolder.GetXRefPtr();
                vNext.mNext = pPackageFolder;
            }


            // When the moved folder had a previous sibling, that sibling is linked to the moved
            // folder's next sibling; otherwise the old parent's Child is moved on.
            if (pPackageFolder.mPrevious != null)
            {
                //Old removal
                mDocument.ᐁ(pPackageFolder.mPrevious.mDictionary);
                if (pPackageFolder.mNext != null)
                {
                    pPackageFolder.mPrevious.mDictionary["Next"] = pPackageFolder.mNext.GetXRefPtr();
                    pPackageFolder.mPrevious.mNext = pPackageFolder.mNext;
                    pPackageFolder.mNext.mPrevious = pPackageFolder.mPrevious;
                    mDocument.ᐁ(pPackageFolder.mDictionary);
                    pPackageFolder.mDictionary.Remove("Next");
                    pPackageFolder.mNext = null;
                }
                else
                {
                    pPackageFolder.mPrevious.mDictionary.Remove("Next");
                    pPackageFolder.mPrevious.mNext = null;
                }
            }
            else if (pPackageFolder.Parent != null)
            {
                //Old removal
                mDocument.ᐁ(pPackageFolder.mParent.mDictionary);
                if (pPackageFolder.mNext != null)
                {
                    pPackageFolder.mParent.mDictionary["Child"] = pPackageFolder.mNext.GetXRefPtr();
                    pPackageFolder.mParent.mChild = pPackageFolder.mNext;
                    pPackageFolder.mNext.mPrevious = null;
                    mDocument.ᐁ(pPackageFolder.mDictionary);
                    pPackageFolder.mDictionary.Remove("Next");
                    pPackageFolder.mNext = null;
                }
                else
                {
                    pPackageFolder.mParent.mDictionary.Remove("Child");
                    // The old parent's Child is cleared only when the moved folder was its only
                    // child.
                    pPackageFolder.mParent.mChild = null;
                }
            }

            // When the folder became the head of an empty child list, vNext is null, so its
            // Previous is cleared.
            pPackageFolder.mPrevious = vNext;

            //Change parent
            mDocument.ᐁ(pPackageFolder.mDictionary);
            // Sets the new parent; the folder's ID stays the same, so attachments in it remain
            // with the folder.
            pPackageFolder.mDictionary["Parent"] = this.GetXRefPtr();
            pPackageFolder.mParent = this;
        }

        /// <summary>
        /// This method returns the folder object of the of a foler
        /// </summary>
        /// <param name="pFolder">The folder that want the object of</param>
        /// <returns></returns>
        internal PackageFolder FindFolder(PackageFolder pFolder)
        {
            //Returns folder object of pFolder
            if ((pFolder.mDictionary.ᐂ()).Equals(this.mDictionary.ᐂ()))
            {
                return this;
            }

            PackageFolder vFolder = null;
            if (this.mNext != null)
            {
                vFolder = this.mNext.FindFolder(pFolder);
            }

            if (vFolder == null && this.mChild != null)
            {
                vFolder = this.mChild.FindFolder(pFolder);
            }

            return vFolder;
        }
    }
}
