using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using System.Xml;
using System.Drawing;
using DradeZa.PDFTypes.Extended;


namespace DradeZa.Annotations.Status
{
    /// <summary>
    /// Represents a BSIStatus.
    /// </summary>
    public class BSIStatus
    {
        #region Members
        /// <summary>
        /// Keeps a list of per model and status properties that mirrors one PDF array in the
        /// document. The list index always matches the array index.
        /// </summary>
        Document m_Doc;
        PDFXRefPtr m_XrefPtr;
        PDFArray m_PDFArray;

        List<BSIStatusProperties> m_BSIStatusProperties;
        #endregion

        internal BSIStatus(Document pDoc, PDFXRefPtr pXRefPtr)
        {
            m_Doc = pDoc;
            m_XrefPtr = pXRefPtr;
            // If the referenced object is not an array, this field becomes null and loading then
            // throws.
            this.m_PDFArray = m_Doc.GetObject(m_XrefPtr) as PDFArray;
            LoadFromPDFArray();
        }

        internal BSIStatus(Document pDoc)
        {
            m_Doc = pDoc;
            this.m_PDFArray = new PDFArray();
            // A new, empty array is registered as a document object at once so that the status has
            // a reference from the start.
            PDFXRef tmpXref = m_Doc.AddObject(this.m_PDFArray);
            this.m_XrefPtr = tmpXref.GetXRefPtr();
            LoadFromPDFArray();
        }

        /// <summary>
        /// Saves the current status properties to the supplied XMLTextWriter
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            for (int i = 0; i < m_BSIStatusProperties.Count; i++)
            {
                BSIStatusProperties tmpPSM = m_BSIStatusProperties[i];
                pXmlTextWriter.WriteStartElement("Properties");    // PropertiesSetForModel

                pXmlTextWriter.WriteElementString("Model", tmpPSM.Model);
                pXmlTextWriter.WriteElementString("Status", tmpPSM.Status);

                Color? tmpColor = tmpPSM.Color;
                string tmpComment = tmpPSM.Comment;

                if (tmpColor.HasValue)
                {
                    pXmlTextWriter.WriteElementString("Color", tmpColor.Value.ToArgb().ToString());
                }
                if (tmpComment != null)
                {
                    pXmlTextWriter.WriteElementString("Comment", tmpComment);
                }

                pXmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Loads values into the current BSIStatus from the supplied XMLNode
        /// </summary>
        public void LoadFromXml(XmlNode pNode)
        {
            // Marks the object as being updated before any change, so the document records the
            // edit.
            BeginSetBSIStatus();

            this.m_PDFArray.Clear();
            this.m_BSIStatusProperties.Clear();

            XmlNodeList tmpNodes = pNode.SelectNodes("Properties");   // PropertiesSetForModel
            if (tmpNodes != null)
            {
                foreach (XmlNode tmpSetNode in tmpNodes)
                {
                    XmlNode tmpModelNode = tmpSetNode.SelectSingleNode("Model");
                    // Model and Status must exist and have text. A missing node, or an empty
                    // element with no child, throws.
                    string tmpModel = tmpModelNode.FirstChild.Value;

                    XmlNode tmpStatusNode = tmpSetNode.SelectSingleNode("Status");
                    string tmpStatus = tmpStatusNode.FirstChild.Value;

                    XmlNode tmpColorNode = tmpSetNode.SelectSingleNode("Color");
                    // Color is stored as the signed ARGB integer that SaveToXml writes, so the
                    // values round-trip. A non-numeric value throws a FormatException.
                    Color? tmpColor = (tmpColorNode == null) ? null : (Color?)Color.FromArgb(Int32.Parse(tmpColorNode.FirstChild.Value));

                    XmlNode tmpCommentNode = tmpSetNode.SelectSingleNode("Comment");
                    string tmpComment = (tmpCommentNode != null) ? tmpCommentNode.InnerText : null;

                    BSIStatusProperties tmpPSM = new BSIStatusProperties(this, tmpModel, tmpStatus);
                    tmpPSM.Color = tmpColor;
                    tmpPSM.Comment = tmpComment;

                    m_PDFArray.Add(tmpPSM.GetPDFDict());
                    m_BSIStatusProperties.Add(tmpPSM);
                }
            }
        }

        public void LoadFromExisting(BSIStatus pExisting)
        {
            BeginSetBSIStatus();

            m_PDFArray.Clear();
            m_BSIStatusProperties.Clear();

            // copy the ones from exising, just into ourselves (means they have to get remapped)
            for (int j = 0; j < pExisting.m_PDFArray.Length; j++)
            {
                PDFObject tmpObj = pExisting.m_PDFArray[j];
                m_PDFArray.Add(tmpObj.Clone());
            }

            // remap the object references
            Dictionary<PDFXRefPtr, PDFObject> tmpXRefPtrMap = new Dictionary<PDFXRefPtr, PDFObject>();
            // PDFArray is our root, so we know that there should be no non PDFXRefComputed ptrs (even if they were incoming)
            PDFObject.FindPDFRefPtrAndObjs(pExisting.GetDocument(), this.m_PDFArray, tmpXRefPtrMap, false);

            List<PDFXRefPtr> tmpKeys = new List<PDFXRefPtr>(tmpXRefPtrMap.Keys);
            foreach (PDFXRefPtr tmpOld in tmpKeys)
            {
                PDFObject tmpObj = tmpXRefPtrMap[tmpOld];
                // A reference that resolves to nothing becomes a new null object, so the remapped
                // pointer stays valid.
                if (tmpObj != null)
                {
                    tmpObj = tmpObj.Clone();
                }
                else
                {
                    tmpObj = PDFNull.PDF_NULL;
                }

                PDFXRef tmpNewRef = m_Doc.AddObject(tmpObj);
                // Each old pointer maps to a newly added object in this document. This lets
                // RemapPointers rewrite every reference in the cloned array.
                tmpXRefPtrMap[tmpOld] = tmpNewRef;
            }

            PDFObject.RemapPointers(tmpXRefPtrMap, this.m_PDFArray);

            LoadFromPDFArray();
        }

        /// <summary>
        /// Order matters: the same entries in a different order compare unequal. Comment is not
        /// compared.
        /// </summary>
        public bool Equals(BSIStatus pExisting)
        {
            if (this.m_BSIStatusProperties.Count != pExisting.m_BSIStatusProperties.Count)
                return false;

            for (int i = 0; i < m_BSIStatusProperties.Count; i++)
            {
                BSIStatusProperties tmpLeft = m_BSIStatusProperties[i];
                BSIStatusProperties tmpRight = pExisting.m_BSIStatusProperties[i];

                if (tmpLeft.Model != tmpRight.Model)
                    return false;
                if (tmpLeft.Status != tmpRight.Status)
                    return false;

                if (tmpLeft.Color.HasValue)
                {
                    if (tmpRight.Color.HasValue)
                    {
                        if (tmpLeft.Color.Value.ToArgb() != tmpRight.Color.Value.ToArgb())
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (tmpRight.Color.HasValue)
                        return false;
                }
            }

            return true;
        }

        #region Accessors

        internal PDFXRefPtr GetPDFXRefPtr()
        {
            return m_XrefPtr;
        }
        internal Document GetDocument()
        {
            return m_Doc;
        }

        #endregion

        internal void BeginSetBSIStatus()
        {
            this.m_Doc.BeginUpdateObject(m_XrefPtr);
        }

        private void LoadFromPDFArray()
        {
            // Array items that are not dictionaries are skipped. From then on list indices can
            // differ from array indices.
            m_BSIStatusProperties = new List<BSIStatusProperties>();

            // for each key -
            for (int i = 0; i < m_PDFArray.Length; i++)
            {
                PDFDictionary tmpChildDict = m_PDFArray[i] as PDFDictionary;
                if (tmpChildDict != null)
                {
                    m_BSIStatusProperties.Add(new BSIStatusProperties(this, tmpChildDict));
                }
            }
        }

        /// <summary>
        /// Gets the BSIStatusProperties for the given Model and Status.
        /// Returns null if it can not find the associated BSIStatusProperties.
        /// </summary>
        public BSIStatusProperties GetProperties(String pModelKey, String pStatusKey)
        {
            // Returns the first match. AddProperties does not stop duplicates, so later entries
            // with the same keys are never found.
            foreach (BSIStatusProperties tmpPSM in m_BSIStatusProperties)
            {
                if (tmpPSM.Model == pModelKey
                    && tmpPSM.Status == pStatusKey)
                {
                    return tmpPSM;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true if there are BSIStatusProperties in this BSIStatus.
        /// </summary>
        public bool HasProperties
        {
            get
            {
                return m_BSIStatusProperties.Count > 0;
            }
        }

        /// <summary>
        /// Adds a new PropertyModel for the given Model and Status to this BSIStatus,
        /// and returns it.
        /// </summary>
        public BSIStatusProperties AddProperties(String pModelKey, String pStatusKey)
        {
            BSIStatusProperties tmpNew = new BSIStatusProperties(this, pModelKey, pStatusKey);

            BeginSetBSIStatus();
            m_PDFArray.Add(tmpNew.GetPDFDict());
            m_BSIStatusProperties.Add(tmpNew);

            return tmpNew;
        }

        /// <summary>
        /// Deletes the associated BSIStatusProperties for the given Model and Status in this BSIStatus.
        /// </summary>
        public void DeleteProperties(String pModelKey, String pStatusKey)
        {
            for (int i = 0; i < m_BSIStatusProperties.Count; i++)
            {
                BSIStatusProperties tmpPSM = m_BSIStatusProperties[i];
                if (tmpPSM.Model == pModelKey
                    && tmpPSM.Status == pStatusKey)
                {
                    BeginSetBSIStatus();
                    m_BSIStatusProperties.RemoveAt(i);
                    // Removes the array entry that is the same dictionary as the list entry, as
                    // the array can hold items that are not dictionaries and so no list entry.
                    m_PDFArray.Remove(tmpPSM.GetPDFDict());
                    return;
                }
            }
        }
    }
}
