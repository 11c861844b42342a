using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Annotations;

namespace DradeZa.Sequences
{
    /// <summary>
    /// This object represents the sequences stored in a document.
    /// There should only be one instance of this object per Document
    /// and that object should always be returned from Document.Sequences.
    /// </summary>
    /// <remarks>Not a real object contained in the PDF Document.</remarks>
    /// <exclude />
    public class BSISequences
    {
        #region Members and Constructors

        private Document mDoc;
        private PDFXRefPtr mXRefPtr;
        private PDFArray mDictionaries;
        private List<BSISequenceItem> mSequences;

        /// <summary>
        /// Loads itself from the array referenced in the Document specified
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pXRefPtr"></param>
        internal BSISequences(Document pDoc, PDFXRefPtr pXRefPtr)
        {
            mDoc = pDoc;
            mXRefPtr = pXRefPtr;
            // If the referenced object is not a PDFArray, mDictionaries becomes null and
            // LoadMembers throws when it reads Length.
            mDictionaries = mDoc.GetObject(mXRefPtr) as PDFArray;
            LoadMembers();
        }

        /// <summary>
        /// Initializes a new instance of the BSISequences class with an empty sequence
        /// </summary>
        /// <param name="pDoc"></param>
        internal BSISequences(Document pDoc)
        {
            mDoc = pDoc;
            mDictionaries = new PDFArray();
            // A new document gets an empty array registered as a PDF object. Its pointer is what
            // later loads and the pXRefPtr property use.
            PDFXRef newDocumentRef = mDoc.CreatePDFObjRef(mDictionaries);
            mXRefPtr = newDocumentRef.GetXRefPtr();
            LoadMembers();
        }

        /// <summary>
        /// Reference of the Document Sequence Owner
        /// </summary>
        internal PDFXRefPtr pXRefPtr
        {
            get
            {
                return mXRefPtr;
            }
        }

        /// <summary>
        /// Loads all sequences in the Document from its PDF Tree
        /// </summary>
        private void LoadMembers()
        {
            // Non-dictionary entries in the array are skipped, so mSequences can be shorter than
            // mDictionaries. After such a load, positions in the two lists no longer match.
            mSequences = new List<BSISequenceItem>();
            for (int index = 0; index < mDictionaries.Length; ++index)
            {
                PDFDictionary dict = mDictionaries[index] as PDFDictionary;
                if (dict != null)
                {
                    BSISequenceItem newSequence = new BSISequenceItem(mDoc, this, dict);
                    mSequences.Add(newSequence);
                }
            }
        }

        /// <summary>
        /// Finds all the instance ids of each current sequence
        /// </summary>
        /// <returns></returns>
        internal HashSet<string> GetAllInstanceIDs()
        {
            // Instance ids are expected to be unique, so the set holds one entry per sequence. A
            // duplicate id would appear only once.
            HashSet<string> returnVal = new HashSet<string>();

            foreach(BSISequenceItem item in mSequences)
            {
                returnVal.Add(item.InstanceID);
            }

            return returnVal;
        }

        #endregion
        #region XML Management

        /// <summary>
        /// Imports XML data for creation/modification of token sequences in this document.
        /// </summary> 
        /// <param name="pNode">You should pass in the prestored node for "TokenSequences".  
        /// Importing additional "Sequences" elements is preferred for additional sequnence definitions.</param>
        /// <param name="pNewInstanceIDs">Will be filled in with the instance ids not already loaded.</param>
        public void LoadFromXML(System.Xml.XmlNode pNode, out HashSet<string> pNewInstanceIDs)
        {
            pNewInstanceIDs = new HashSet<string>();

            // The sequence array is opened for editing before any new dictionary is added to it.
            // EditEnd is called after the loop, as in the create, remove and update methods.
            mDoc.UnsecureEdit(mXRefPtr);

            System.Xml.XmlNodeList nodes = pNode.SelectNodes("Sequence");

            foreach (System.Xml.XmlNode node in nodes)
            {
                // Each Sequence node must have an InstanceID child with a text node. Otherwise
                // FirstChild or SelectSingleNode returns null and this line throws.
                string readInstanceID = node.SelectSingleNode("InstanceID").FirstChild.Value;
                BSISequenceItem item = FindInstance(readInstanceID);

                // A new item is added to both the PDF array and the list, so they stay aligned.
                // Its instance id is reported back to the caller as newly loaded.
                if (FindInstance(readInstanceID) == null)
                {
                    item = new BSISequenceItem(mDoc, this, node);
                    mDictionaries.Add(item.PdfDictionary);
                    mSequences.Add(item);
                    pNewInstanceIDs.Add(item.InstanceID);
                }
                else
                {
                    // An existing sequence with the same instance id is updated in place instead
                    // of duplicated. Its id does not go into pNewInstanceIDs.
                    item.LoadFromXNode(node);
                }
            }

            mDoc.Documents.EditEnd(mDoc);
        }

        /// <summary>
        /// Exports all data for sequences in this document to an open XML stream.
        /// </summary>
        /// <param name="pXmlTextWriter">XmlTextWriter to write data to.</param>
        public void SaveToXml(System.Xml.XmlTextWriter pXmlTextWriter)
        {
            foreach (BSISequenceItem sequence in mSequences)
            {
                // Each sequence is wrapped in a Sequence element, the same element name
                // LoadFromXML selects, so exported data can be imported again.
                pXmlTextWriter.WriteStartElement("Sequence");
                sequence.SaveToXml(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        #endregion

        #region Public Sequence Methods


        /// <summary>
        /// Returns the sequence with a given unique instance id.
        /// </summary>
        /// <param name="pInstanceID">Instance Id</param>
        /// <returns>The sequence with the given unique instance id, or null if there is none.</returns>
        /// <remarks>Instance id is unique and assigned to every sequence at the time of 
        /// creation.  This is different from Sequence ID which is neither unique and is
        /// shared between multiple revisions of the document.</remarks>
        public BSISequenceItem FindInstance(string pInstanceID)
        {
            // This is a linear search that returns the first match. If instance ids were ever
            // duplicated, later ones could not be reached.
            foreach (BSISequenceItem sequence in mSequences)
            {
                if (sequence.InstanceID == pInstanceID)
                    return sequence;
            }

            return null;
        }

        /// <summary>
        /// Tries to find a unique instance.  Returns false if one doesn't exist or if there is
        /// more than one.
        /// </summary>
        /// <param name="pSequenceID">Sequence ID</param>
        /// <param name="pSequence">Sequence</param>
        /// <returns>True if a single unique instance is found.</returns>
        public bool TryFindUniqueInstance(string pSequenceID, out BSISequenceItem pSequence)
        {
            pSequence = null;

            foreach (BSISequenceItem sequence in mSequences)
            {
                if (sequence.SequenceID == pSequenceID)
                {
                    // A second match with the same sequence id means the id is not unique. The out
                    // value is cleared, so callers get null whenever the result is false.
                    if (pSequence != null)
                    {
                        pSequence = null;
                        return false;
                    }
                    else
                        pSequence = sequence;
                }
            }

            return pSequence != null;
        }


        /// <summary>
        /// Tries to find a unique sequence instance used on the page.  
        /// Returns false if none found or if there are multiple instances sharing the same sequence ID.
        /// </summary>
        /// <param name="pPage">Page to look at</param>
        /// <param name="pSequenceID">Sequence ID</param>
        /// <param name="pSequence">Sequence</param>
        /// <returns>True if unique sequence is found, false otherwise.</returns>
        public bool TryFindUniqueInstance(Page pPage, string pSequenceID, out BSISequenceItem pSequence)
        {
            pSequence = null;
            // Annotations are loaded first so that Page.Annotations holds the page's markups
            // before they are scanned.
            pPage.LoadAnnotations(false);

            foreach (Annotation annot in pPage.Annotations)
            {
                AnnotationFreeText freeText = annot as AnnotationFreeText;

                if (freeText != null)
                {
                    BSISequenceItem sequence = freeText.SequenceNoInherit;

                    if (sequence != null && sequence.SequenceID == pSequenceID)
                    {
                        if (pSequence == null)
                        {
                            pSequence = sequence;
                        }
                        else if (!object.ReferenceEquals(pSequence, sequence))
                        {
                            pSequence = null;
                            return false;
                        }
                    }
                }
            }

            return pSequence != null;
        }

        /// <summary>
        /// Creates a new sequence with the settings specified.
        /// </summary>
        /// <param name="pStyle">Style</param>
        /// <param name="pPrefix">Prefix</param>
        /// <param name="pSuffix">Suffix</param>
        /// <param name="pStart">Start</param>
        /// <param name="pIncrement">Increment</param>
        /// <param name="pResetMode">Reset Mode</param>
        /// <param name="pRenumber">Renumber all overlapping fields in the document</param>
        /// <param name="pSequenceID">If pSequenceID is not null, the value will be assigned to this sequence.  This is used to share sequences between documents, but generally you shouldn't ever need to do this.</param>
        /// <param name="pInstanceID">If pInstanceID is not null, this value will be assigned to this sequence.  This is used to share sequences between documents, but generally you shouldn't ever need to do this, and will cause problems if used incorrectly.</param>
        /// <returns>New Sequence structure</returns>
        public BSISequenceItem CreateSequence(Util.SequenceBuilder.SequenceStyle pStyle,
                                                string pPrefix,
                                                string pSuffix,
                                                int pStart,
                                                int pIncrement,
                                                BSISequenceItem.ResetModeEnum pResetMode,
                                                bool pRenumber,
                                                string pSequenceID,
                                                string pInstanceID)
        {
            BSISequenceItem newSequence = new BSISequenceItem(mDoc, this, pSequenceID,
                                                                            pInstanceID,
                                                                            pStyle,
                                                                            pPrefix,
                                                                            pSuffix,
                                                                            pStart,
                                                                            pIncrement,
                                                                            pResetMode,
                                                                            pRenumber);
            // Both lists get the new sequence between UnsecureEdit and EditEnd, so the PDF array
            // and the managed list change within one edit.
            mDoc.UnsecureEdit(pXRefPtr);
            mDictionaries.Add(newSequence.PdfDictionary);
            mSequences.Add(newSequence);
            mDoc.Documents.EditEnd(mDoc);

            return newSequence;
        }

        /// <summary>
        /// Removes a sequence from the list
        /// </summary>
        /// <param name="pSequenceDict"></param>
        internal void RemoveSequence(BSISequenceItem pSequenceDict)
        {
            // A sequence not in this list gives -1 and nothing is changed. Removing the same
            // sequence twice therefore has no effect.
            int index = mSequences.IndexOf(pSequenceDict);

            if (index >= 0)
            {
                mDoc.UnsecureEdit(pXRefPtr);
                // mDictionaries and mSequences are kept index-aligned, so one index removes the
                // same sequence from both. This holds only while every array entry is a
                // dictionary, since LoadMembers skips entries that are not.
                mDictionaries.RemoveAt(index);
                mSequences.RemoveAt(index);
                mDoc.Documents.EditEnd(mDoc);
            }
        }

        /// <summary>
        /// Updates all sequences with a given id with the given parameter.
        /// </summary>
        /// <param name="pStyle">Style</param>
        /// <param name="pPrefix">Prefix</param>
        /// <param name="pSuffix">Suffix</param>
        /// <param name="pStart">Start</param>
        /// <param name="pIncrement">Increment</param>
        /// <param name="pResetMode">Reset Mode</param>
        /// <param name="pRenumber">Renumber: If any old value was false and the new value is true, all annotations will be renumbered in the document, which may cause performance issues.</param>
        /// <param name="pSequenceID">Sequence ID</param>
        public void UpdateSequences(DradeZa.Util.SequenceBuilder.SequenceStyle pStyle,
                                                string pPrefix,
                                                string pSuffix,
                                                int pStart,
                                                int pIncrement,
                                                BSISequenceItem.ResetModeEnum pResetMode,
                                                bool pRenumber,
                                                string pSequenceID)
        {
            mDoc.UnsecureEdit(pXRefPtr);

            bool renumberAnnots = false;

            foreach (BSISequenceItem sequence in this.mSequences)
            {
                if (sequence.SequenceID == pSequenceID)
                {
                    sequence.Style = pStyle;
                    sequence.Prefix = pPrefix;
                    sequence.Suffix = pSuffix;
                    sequence.Start = pStart;
                    sequence.Increment = pIncrement;
                    sequence.ResetMode = pResetMode;

                    if (sequence.Renumber != pRenumber)
                    {
                        if (pRenumber)
                        {
                            // Renumbering runs only when at least one matching sequence goes from
                            // false to true. Setting true on sequences that already had it, or
                            // setting false, takes the refresh path instead.
                            renumberAnnots = true;//if there was no renumbering before and renumbering was requested we need to renumber only once
                        }
                    }
                    sequence.Renumber = pRenumber;
                }
            }

            if (renumberAnnots)
            {
                //renumber every sequence with this id - only renumber, don't refresh, that will be taken care of by the annotations later
                foreach (BSISequenceItem sequence in mSequences)
                {
                    if (sequence.SequenceID == pSequenceID)
                    {
                        sequence.RenumberAnnotations();
                    }
                }
            }
            else
            {
                //renumbering not requested, so refresh all sequences
                foreach (Page page in mDoc.DocCatalog.Pages)
                {
                    page.LoadAnnotations(false);
                    foreach (Annotation annot in page.Annotations)
                    {
                        AnnotationFreeText freeTextAnnot = annot as
                                                                            AnnotationFreeText;

                        // SequenceNoInherit is checked for null before its SequenceID is read,
                        // because free-text markups without their own sequence return null.
                        if (freeTextAnnot != null &&
                                        freeTextAnnot.SequenceNoInherit != null &&
                                        freeTextAnnot.SequenceNoInherit.SequenceID == pSequenceID)
                        {
                            // Edit comes before the refresh and Rebuild after it, so the markup is
                            // open for changes while its sequence text is refreshed and then
                            // rebuilt.
                            freeTextAnnot.Edit();
                            freeTextAnnot.RefreshSequence();
                            freeTextAnnot.Rebuild();
                        }
                    }
                }

            }


            mDoc.Documents.EditEnd(mDoc);
        }



        /// <summary>
        /// Returns true if some sequence items exist with the given sequence ID.
        /// </summary>
        /// <param name="pSequenceID">Sequence ID</param>
        /// <returns>True, if sequence ID is contained somewhere in the document</returns>
        public bool ContainsSequences(string pSequenceID)
        {
            // This returns true on the first matching sequence id. A null id matches only
            // sequences whose SequenceID is null.
            foreach (BSISequenceItem sequence in this.mSequences)
            {
                if (sequence.SequenceID == pSequenceID)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
