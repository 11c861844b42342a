using System;
using System.Collections.Generic;
using System.IO;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa
{
    /// <summary>
    /// An object that manages the association between a document in the Package
    /// and its corresponding file attachment.
    /// </summary>
    public class PackageDocument
    {
        private Document mPackageDoc;
        /// <summary>
        /// Each opened document is keyed to the object reference of its attachment's file
        /// specification, and that reference is used to find the attachment again.
        /// </summary>
        private Dictionary<Document, PDFXRefPtr> mAttachedDocuments;

        internal PackageDocument(Document pPackageDocument)
        {
            this.mPackageDoc = pPackageDocument;
            this.mAttachedDocuments = new Dictionary<Document, PDFXRefPtr>();
        }

        /// <summary>
        /// The Package document to which this package document belongs.
        /// </summary>
        public Document PackageDoc
        {
            get { return this.mPackageDoc; }
        }

        /// <summary>
        /// Determines if any of the related documents are dirty.
        /// </summary>
        internal bool HasDirtyDocuments
        {
            get
            {
                // Only documents opened from this package's attachments are checked; the package
                // document's own dirty state is not included.
                foreach (Document vDoc in this.mAttachedDocuments.Keys)
                {
                    if (vDoc.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This method finds the attachment that corresponds to a particular
        /// document.
        /// </summary>
        /// <param name="pDocument">The document to be attached</param>
        /// <returns>The associated file attachment</returns>
        public FileAttachment FindAttachment(Document pDocument)
        {
            PDFXRefPtr vDocObjectId; 
            if (this.mAttachedDocuments.TryGetValue(pDocument, out vDocObjectId))
            {
                // some attachments may not be in a folder
                List<FileAttachment> vFiles = this.mPackageDoc.DocCatalog.FileAttachments;
                if (vFiles != null)
                {
                    foreach (FileAttachment vFileAttachment in vFiles)
                    {
                        if (vFileAttachment.ᐁ().PDFXrefPtr == vDocObjectId)
                        {
                            return vFileAttachment;
                        }
                    }
                }

                // may be a link wrapper instead
                foreach (Page vPage in this.mPackageDoc.DocCatalog.Pages)
                {
                    // Annotations are loaded on demand, so this search can load every page's
                    // annotations.
                    vPage.LoadAnnotations();

                    foreach (Annotations.Annotation vAnnotation in vPage.Annotations)
                    {
                        Annotations.AnnotationFileAttachment vFileAttachmentWrapper = vAnnotation as Annotations.AnnotationFileAttachment;
                        if (vFileAttachmentWrapper != null)
                        {
                            FileAttachment vFileAttachment = vFileAttachmentWrapper.FileAttachment;
                            if (vFileAttachment != null 
                                && vFileAttachment.ᐁ().PDFXrefPtr == vDocObjectId)
                            {
                                return vFileAttachment;
                            }
                        }
                    }
                }
            }

            // Returns null when the document is not attached or when no attachment with the stored
            // reference is found.
            return null;
        }

        /// <summary>
        /// This method finds the document that corresponds to a particular
        /// attachment.
        /// </summary>
        /// <param name="pAttachment">The file attachment to be found</param>
        /// <returns>The associated document</returns>
        public Document FindDocument(FileAttachment pAttachment)
        {
            PDFXRefPtr vAttachmentId = pAttachment.ᐁ().ᐂ();

            // The keys are copied to a list before the loop; the reference comparison uses the
            // type's == operator.
            List<Document> vDocs = new List<Document>(this.mAttachedDocuments.Keys);
            foreach (Document vDoc in vDocs)
            {
                if (this.mAttachedDocuments[vDoc] == vAttachmentId)
                {
                    return vDoc;
                }
            }

            return null;
        }

        /// <summary>
        /// This method determines if a document has an attachment.
        /// </summary>
        /// <param name="pDocument">The document in question</param>
        /// <returns>True if the document has a corresponding attachment</returns>
        public bool ContainsAttachedDocument(Document pDocument)
        {
            return this.mAttachedDocuments.ContainsKey(pDocument);
        }

        /// <summary>
        /// This method associates an attachment with a document. It fails if
        /// the attachment already has a doc; attachments are intended to be
        /// the owners of docs, not vice-versa.
        /// </summary>
        /// <param name="pFileAttachment">The attachment in question</param>
        /// <param name="pDocument">The document to use</param>
        public void AddAttachedDocument(FileAttachment pFileAttachment, Document pDocument)
        {
            // A null document is ignored; a document that is already attached is re-pointed to the
            // new attachment instead of failing.
            if (pDocument != null)
            {
                this.mAttachedDocuments[pDocument] = pFileAttachment.ᐁ().ᐂ();
                pDocument.ParentPackageDocument = this;
                // Marks the newly attached document dirty so that it is saved with the package.
                pDocument.DoDirtyUpdate(true);
            }
        }

        /// <summary>
        /// Detaches an attached document without changing either the file
        /// attachment or the document as they are today.
        /// </summary>
        /// <param name="pDocument">The document to detach</param>
        internal void DetachDocument(Document pDocument)
        {
            if (this.mAttachedDocuments.ContainsKey(pDocument))
            {
                pDocument.ParentPackageDocument = null;
                this.mAttachedDocuments.Remove(pDocument);
                // The package is marked dirty because it loses the attached document.
                this.mPackageDoc.DoDirtyUpdate(true);
            }
        }

        /// <summary>
        /// Copies the changes of an attached document to its attachment, or
        /// detaches the document if the attachment is not to be updated.
        /// </summary>
        /// <param name="pDocument">The attached document</param>
        /// <param name="pUpdateAttachment">True to copy the document to its attachment</param>
        internal void DetachDocument(Document pDocument, bool pUpdateAttachment)
        {
            PDFXRefPtr vAttachmentId;
            if (this.mAttachedDocuments.TryGetValue(pDocument, out vAttachmentId))
            {
                // On update the document stays in the map and only the attachment's content is
                // replaced; the document is detached only when no update is requested.
                if (pUpdateAttachment)
                {
                    Stream vExistingFileStream = null;
                    try
                    {
                        // IMPORTANT! Stream must be a locally loaded file, can't use memory stream
                        // because it's a child and set to null (rebuild) after we change .Document

                        //some attachments may not be in a folder
                        List<FileAttachment> vFiles = this.mPackageDoc.DocCatalog.FileAttachments;
                        PDFFileSpec vFileSpec = null;
                        if (vFiles != null)
                        {
                            foreach (FileAttachment vFileAttachment in vFiles)
                            {
                                // The attachment is matched by its temporary file name, compared
                                // with the document's local file name ignoring case.
                                if(vFileAttachment.GetTempFileName().Equals(pDocument.LocalFileName,StringComparison.CurrentCultureIgnoreCase))
                                {
                                    vFileAttachment.Preview = null;//preview is nonsense for existing file (we only move pages).
                                    vFileSpec= vFileAttachment.ᐁ();
                                    break;
                                }
                            }
                        }

                        // Falls back to a file spec built from the stored reference when no
                        // attachment's temporary file matches.
                        if(vFileSpec==null)
                        {
                            vFileSpec = new PDFFileSpec(mPackageDoc, mPackageDoc.ovl(vAttachmentId));
                        }
                        
                        String vPath = pDocument.LocalFileName;
                        // A missing local file leaves the attachment unchanged without reporting
                        // an error.
                        if (File.Exists(vPath))
                        {
                            // The file is opened read-only with shared reading, and the finally
                            // block closes it even if writing the attachment fails.
                            vExistingFileStream = File.Open(vPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                            vFileSpec.ᐂ(vExistingFileStream);
                        }
                    }
                    catch (Exception vEx)
                    {
                        // Errors are reported and swallowed, so the caller is not told that the
                        // attachment was not updated.
                        PDFUtil.Report.Err(vEx);
                    }
                    finally
                    {
                        if (vExistingFileStream != null)
                        {
                            vExistingFileStream.Close();
                        }
                    }
                }
                else
                {
                    this.DetachDocument(pDocument);
                }
            }
        }


        /// <summary>
        /// Allows the package manager to save the documents.
        /// </summary>
        /// <param name="pParentDoc">The parent doc being saved</param>
        /// <param name="pFlags">The save options</param>
        /// <param name="pFileVersion">The save version</param>
        internal void SaveDocuments(Document pParentDoc, Document.SaveTypeEnum pFlags, int pFileVersion)
        {
            // Saves only when called for the package document itself; only dirty attached
            // documents are saved.
            if (this.mPackageDoc == pParentDoc)
            {
                foreach (Document vChildDoc in this.mAttachedDocuments.Keys)
                {
                    if (vChildDoc.IsDirty)
                    {
                        vChildDoc.Save(pFlags, pFileVersion);
                    }
                }
            }
        }

        /// <summary>
        /// Allows the package manager to close the documents.
        /// </summary>
        /// <param name="pParentDoc">The parent doc being closed</param>
        /// <param name="pQueryFailMessage">Determines if the user should be notified if one was not saved</param>
        internal void CloseDocuments(Document pParentDoc, Boolean pQueryFailMessage)
        {
            //Only close the packagedocunents of the parentdoc
            if (this.mPackageDoc == pParentDoc && this.mAttachedDocuments.Count > 0)
            {
                // The keys are copied first because closing a child detaches it and removes it
                // from the dictionary during the loop.
                List<Document> vChildDocs = new List<Document>(mAttachedDocuments.Keys);
                foreach (Document vChildDoc in vChildDocs)
                {
                    this.mPackageDoc.Documents.Close(vChildDoc, pQueryFailMessage);
                }
            }
            //else child doc being closed  : detach instead
            else
            {
                // Also runs for the package document when nothing is attached; DetachDocument then
                // does nothing because the package is not one of its own keys.
                this.DetachDocument(pParentDoc);
            }
        }

        /// <summary>
        /// Lets the document know it has an update going on.
        /// </summary>
        /// <param name="pDoc">The attached document that changed</param>
        /// <param name="pIsDirty">The dirty state to pass on</param>
        internal void NotifyDirtyUpdate(Document pDoc, Boolean pIsDirty)
        {
            if (this.mAttachedDocuments.ContainsKey(pDoc))
            {
                // A dirty-state change in an attached document is passed on to the package
                // document.
                this.mPackageDoc.DoDirtyUpdate(pIsDirty);
            }
        }

        internal void NotifyDocumentChanged(Document pDoc)
        {
            if (this.mAttachedDocuments.ContainsKey(pDoc))
            {
                this.mPackageDoc.ᐈ();
            }
        }
    }
}
