/*
 * Tracks documents opened from a package document's embedded files, mapping each open Document to
 * the xref pointer of the file specification it was attached from. Lookups run both ways:
 * FindAttachment turns a Document back into its FileAttachment, and FindDocument turns an
 * attachment into the open Document. Dirty state, saving and closing pass between the package and
 * its attached documents. A dirty attachment makes IsDirty true, saving the package saves the
 * dirty attachments, and closing the package closes every attachment, while other documents are
 * only released from the map. UpdateAttachedDocument either copies an attached document's file
 * back into the package's embedded stream or releases it.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Collections.Generic;
using System.IO;

namespace DradeZa
{
    public class PackageDocument
    {
        #region Data
        /// <summary>
        /// The document whose catalog holds the embedded files; it gets a forced dirty refresh
        /// whenever an attached document is released.
        /// </summary>
        private Document m_oPackageDocument;
        /// <summary>
        /// Keyed by the open attached Document, valued by the xref pointer of its file
        /// specification dictionary; re-adding a document overwrites its pointer.
        /// </summary>
        private Dictionary<Document, PDFXRefPtr> m_oAttachedDocuments;
        #endregion Data

        #region Constructor
        internal PackageDocument(Document pPackageDocument)
        {
            m_oPackageDocument = pPackageDocument;
            m_oAttachedDocuments = new Dictionary<Document, PDFXRefPtr>();
        }
        #endregion Constructor
        #region Properties
        public Document PackageDoc
        {
            get { return m_oPackageDocument; }
        }

        /// <summary>
        /// Only the attached documents are checked, not the package document itself; an empty map
        /// gives false.
        /// </summary>
        internal bool IsDirty
        {
            get 
            {
                foreach (Document attachment in m_oAttachedDocuments.Keys)
                {
                    if (attachment.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns null for a document that was never added. The catalog list is tried first, and
        /// the much slower page scan runs only when no catalog entry matches.
        /// </summary>
        public FileAttachment FindAttachment(Document pDocument)
        {
            PDFXRefPtr oRef;
            if (m_oAttachedDocuments.TryGetValue(pDocument, out oRef))
            {
                //Many Portfloio documents have the File Attachment embedded in the X-ref,
                //We don't have to go through pages for this because they will be saved 
                //in the X Ref.
                List<FileAttachment> fas = m_oPackageDocument.DocCatalog.FileAttachments;
                if (fas != null)
                {
                    foreach (FileAttachment fa in fas)
                    {
                        if (fa.PDFFileSpec.PDFXrefPtr == oRef)
                        {
                            return fa;
                        }
                    }
                }

                //In rare situations, he FileAttachment won't be in the X-Ref but rather
                //tied to an Annotation. We need to go through the pages and see if any
                //of the annots are pointing to the document attachment.
                //This is significantly slower.
                foreach (Page p in m_oPackageDocument.DocCatalog.Pages)
                {
               
                    // Each page's annotations are loaded before they are enumerated, so the scan
                    // may load annotations for every page of the package.
                    p.Annotations.Load(false, true);
                    foreach (Annotations.Annotation ann in p.Annotations)
                    {
               
                        Annotations.AnnotationFileAttachment fileAtt = ann as Annotations.AnnotationFileAttachment;
                        if (fileAtt != null)
                        {
                            FileAttachment fa = fileAtt.FileAttachment;
                            // File-attachment annotations with no FileAttachment are skipped.
                            if (fa != null && fa.PDFFileSpec.PDFXrefPtr == oRef)
                            {
                                return fa;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A linear scan over the map; pAttachment is dereferenced at once, and null is returned
        /// when no open document carries its pointer.
        /// </summary>
        public Document FindDocument(FileAttachment pAttachment)
        {
          PDFXRefPtr oRef  = pAttachment.PDFFileSpecDict.PDFXRefPtr;

          foreach (Document attPDF in new List<Document>(m_oAttachedDocuments.Keys))
          {
            if (m_oAttachedDocuments[attPDF] == oRef)
            {
              return attPDF;
            }
          }
          return null;
        }

        public bool ContainsAttachedDocument(Document pDocument)
        {
            return m_oAttachedDocuments.ContainsKey(pDocument);
        }

        /// <summary>
        /// A null document is ignored. Registering links the document back to this package and
        /// forces a dirty refresh on it, so its later dirty notifications reach DoDirtyUpdate and
        /// DoDocDirty here.
        /// </summary>
        public void AddAttachedDocument(FileAttachment pFileAttachment, Document pDocument)
        {
            if(pDocument != null)
            {
                m_oAttachedDocuments[pDocument] = pFileAttachment.PDFFileSpecDict.PDFXRefPtr;
                pDocument.ParentPackageDocument = this;
                pDocument.DoDirtyUpdate(true);
            }
        }

        /// <summary>
        /// Does nothing for a document that isn't in the map; otherwise it clears the
        /// back-reference, drops the entry and refreshes the package's dirty state.
        /// </summary>
        internal void ReleaseAttachedDocument(Document pAttachedDocument)
        {
            if(m_oAttachedDocuments.ContainsKey(pAttachedDocument))
            {
                pAttachedDocument.ParentPackageDocument = null;
                m_oAttachedDocuments.Remove(pAttachedDocument);
                m_oPackageDocument.DoDirtyUpdate(true);
            }
        }

        /// <summary>
        /// Documents not in the map are ignored.
        /// </summary>
        internal void UpdateAttachedDocument(Document pAttachedDocument, bool pKeepAttached)
        {
            PDFXRefPtr oRef;
            if (m_oAttachedDocuments.TryGetValue(pAttachedDocument, out oRef))
            {
                if (pKeepAttached)
                {
                    try
                    {
                        List<FileAttachment> fas = m_oPackageDocument.DocCatalog.FileAttachments;
                        PDFFileSpec oFS = null;
                        if (fas != null)
                        {
                            foreach (FileAttachment fa in fas)
                            {
                                // The attachment is matched by its temp file name against the
                                // document's local file name, ignoring case. Its preview is
                                // cleared because the embedded content is about to change.
                                if (fa.GetTempFileName().Equals(pAttachedDocument.LocalFileName, StringComparison.CurrentCultureIgnoreCase))//localFileName
                                {
                                    fa.Preview = null;
                                    oFS = fa.PDFFileSpec;
                                    break;
                                }
                            }
                        }
                        // When no catalog attachment matches, a file spec is built directly from
                        // the stored xref pointer.
                        if (oFS == null)
                        {
                            oFS = new PDFFileSpec(new Dependencies.WinMIMETypeResolver(), m_oPackageDocument, m_oPackageDocument.GetXRefItem(oRef));
                        }
                        Mirilix.Core.Utilities.IO.IFileSource fs = pAttachedDocument.FileSource;
                        // If the source file no longer exists, the embedded stream is left
                        // unchanged.
                        if (fs.FileExists())
                        {
                            using (Stream fsStream = fs.OpenFile(Mirilix.Core.Utilities.IO.BBFileMode.Open, Mirilix.Core.Utilities.IO.BBFileAccess.Read, Mirilix.Core.Utilities.IO.BBFileShare.Read))
                            {
                                oFS.UpdateEmbeddedStream(fsStream);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure is reported and swallowed, and the document stays attached.
                        Util.PDFUtil.Report.Err(e);
                    }
                }
                else
                {
                    ReleaseAttachedDocument(pAttachedDocument);
                }
            }
        }

        /// <summary>
        /// Acts only when called for the package itself, and saves only dirty attachments, with the
        /// same save type and progress id.
        /// </summary>
        internal void SaveAttachedDocuments(Document pDocument, Document.SaveTypeEnum pSaveType, Int32 pProgressID)
        {
            if (m_oPackageDocument == pDocument)
            {
                foreach (Document attachedDoc in m_oAttachedDocuments.Keys)
                {
                    if (attachedDoc.IsDirty)
                    {
                        attachedDoc.Save(pSaveType, pProgressID);
                    }
                }
            }
        }

        internal void CloseAttachedDocuments(Document pDocument, bool pExiting)
        {
            if (m_oPackageDocument == pDocument && m_oAttachedDocuments.Count > 0)
            {
                //Close all the document attached
                foreach (Document attachedDoc in new List<Document>(m_oAttachedDocuments.Keys))
                {
                    m_oPackageDocument.Documents.Close(attachedDoc, pExiting, false, false);
                }
            }
            else
            {
                //If we are the attached document then we should release it from the package
                ReleaseAttachedDocument(pDocument);
            }
        }

        /// <summary>
        /// Only notifications from documents in the map are forwarded to the package; the package's
        /// own notifications are ignored here.
        /// </summary>
        internal void DoDirtyUpdate(Document pDocument, bool pForceRefresh)
        {
            if (m_oAttachedDocuments.ContainsKey(pDocument))
            {
                m_oPackageDocument.DoDirtyUpdate(pForceRefresh);
            }
        }

        internal void DoDocDirty(Document pDocument)
        {
            if (m_oAttachedDocuments.ContainsKey(pDocument))
            {
                m_oPackageDocument.DoDocDirty();
            }
        }
        #endregion Methods
    }
}
