using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes;

namespace DradeZa.Annotations.Status
{
    /// <summary>
    /// PDF 2.0 data structure for maintaining an array of status properties
    /// for the various models defined for BSI A202-2014. 
    /// </summary>
    public class BSIStatus
    {      

        #region member data

        // The document containing this object.
        private Document m_oDoc;

        // Xref to this object in the PDF document.
        private PDFXRefPtr m_oXRefPtr;

        // The underlying array holding the status definitions
        private PDFArray m_oArray;

        // the list of status properties for the strudture
        private List<BSIStatusProperties> m_oItems;

        #endregion        
      
        #region construction

        /// <summary>
        /// Constructs a new object by fetching it from the PDF document
        /// </summary>
        /// <param name="pDoc">containing document</param>
        /// <param name="pXRefPtr">location of object in pdf document</param>
        internal  BSIStatus(Document pDoc, PDFXRefPtr pXRefPtr) 
        {
            // m_oArray is null if the xref item is not an array, and Parse would then fail.
            m_oDoc = pDoc;
            m_oXRefPtr = pXRefPtr;
            m_oArray = pDoc.GetXRefItem(pXRefPtr) as PDFArray;
            Parse();
        }

        /// <summary>
        /// Constructs an entirely new and empty sequence of status properties in the 
        /// given document object.
        /// </summary>
        /// <param name="pDoc">containing document</param>
        internal BSIStatus(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oArray = new PDFArray();
            // The new array is registered in the document at once, so the pointer is valid from
            // the start.
            PDFXRef oXRef = m_oDoc.Add(m_oArray);
            m_oXRefPtr = oXRef.GetXRefPtr();
            Parse();
        }
        #endregion

        #region IO

        /// <summary>
        /// Copy this objects data to an xml writer as XData
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public void SaveToXml(XmlWriter pXmlTextWriter)
        {
            // Writes one Properties element per entry. Color and Comment appear only when set,
            // matching what LoadFromXml treats as optional.
            for (int i = 0; i < m_oItems.Count; i++)
            {
                BSIStatusProperties oProps = m_oItems[i];

                pXmlTextWriter.WriteStartElement("Properties");

                pXmlTextWriter.WriteElementString("Model", oProps.Model);
                pXmlTextWriter.WriteElementString("Status", oProps.Status);

                BBColor? oColor = oProps.Color;
                string sComment = oProps.Comment;

                if (oColor.HasValue)
                {
                    // The colour is written as a signed ARGB integer, which LoadFromXml parses
                    // back with int.Parse.
                    pXmlTextWriter.WriteElementString("Color", oColor.Value.ToArgb().ToString());
                }

                if (sComment != null)
                {
                    pXmlTextWriter.WriteElementString("Comment", sComment);
                }
                pXmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Modify this objects data from an XData Dom
        /// </summary>
        /// <param name="pXel">Top level element containing this data</param>
        public void LoadFromXml(XElement pXel)
        {
            // Edit comes before clearing, so shared data is never mutated.
            Edit();
            m_oArray.Clear();
            m_oItems.Clear();

            IEnumerable<XElement> oItems = pXel.Elements("Properties");

            if (oItems != null)
            {
                foreach (XElement oItem in oItems)
                {
                    // Model and Status are required. A Properties element missing either throws
                    // here.
                    XElement oElem = oItem.Element("Model");
                    String sModel = oElem.Value;

                    oElem = oItem.Element("Status");
                    String sStatus = oElem.Value;

                    oElem = oItem.Element("Color");
                    BBColor? oColor = oElem != null ? BBColor.FromArgb(int.Parse(oElem.Value)) : default(BBColor?);

                    oElem = oItem.Element("Comment");
                    string sComment = oElem != null ? oElem.Value : null;

                    // Setting Color and Comment calls Edit again. That repeats the call made
                    // above.
                    BSIStatusProperties oProp = new BSIStatusProperties(this, sModel, sStatus);
                    oProp.Color = oColor;
                    oProp.Comment = sComment;
                    m_oArray.Add(oProp.Dict);

                    m_oItems.Add(oProp);
                }
            }
        }

        #endregion


        #region merging

        /// <summary>
        /// Given an existing Status structure, this replaces this structure's
        /// data with that of the existing.
        /// </summary>
        /// <param name="pExisting">what to copy from</param>
        public void LoadFromExisting(BSIStatus pExisting)
        {
            Edit();
            m_oArray.Clear();
            m_oItems.Clear();

            // Cloning copies the entries, but their indirect references still point into the
            // source document. They are remapped below.
            for (int i = 0; i < pExisting.m_oArray.Length; i++)
            {
                PDFObject o = pExisting.m_oArray[i];
                m_oArray.Add(o.Clone());
            }

            // collect referrent xrefs in a map 
            Dictionary<PDFXRefPtr, PDFObject> oXrefs = new Dictionary<PDFXRefPtr, PDFObject>();
            // Gathers every object the copied entries point to, keyed by its source pointer.
            PDFObject.GetPtrBasedObjects(pExisting.Document, m_oArray, oXrefs, false);

            List<PDFXRefPtr> oPtrs = new List<PDFXRefPtr>(oXrefs.Keys);
            for (int i = 0; i < oPtrs.Count; i++)
            {
                PDFXRefPtr oPtr = oPtrs[i];
                
                PDFObject o = oXrefs[oPtr];
                if (o != null)
                {
                    o = o.Clone();
                }
                else
                {
                    // A dangling reference becomes an explicit null, so every pointer still gets a
                    // target.
                    o = PDFNull.PDF_NULL;
                }
                
                PDFXRef oXRef = m_oDoc.Add(o);
                // Each source pointer now maps to a new xref in this document. RemapPointers then
                // rewrites the copies to use it.
                oXrefs[oPtr] = oXRef;
            }

            PDFObject.RemapPointers(oXrefs, m_oArray);
            // Rebuilds the wrappers from the new array contents.
            Parse();
        }


        /// <summary>
        /// For certain uses, it is desirable to merge two BSI Status structures.
        /// This method has this SData merge with the given data. Any duplicated
        /// pieces of data will take precedence to this structure's object.
        /// </summary>
        /// <param name="pSource">the properties to merge in</param>
        public void MergeInExisting(BSIStatus pSource)
        {
            List<BSIStatusProperties> oAdd = new List<BSIStatusProperties>();
            
            for (int i = 0; i < pSource.m_oItems.Count; i++)
            {
                BSIStatusProperties oExeProp = pSource.m_oItems[i];
                bool bFound = false;
                for (int j = 0; j < m_oItems.Count; j++)
                {
                    BSIStatusProperties oProp = m_oItems[j];
                    // An entry is a duplicate when Model and Status both match. The existing entry
                    // is kept and the source entry is dropped.
                    if (oProp.Model == oExeProp.Model && oProp.Status == oExeProp.Status )
                    {
                        bFound = true;
                        break;
                    }                
                }

                if (!bFound)
                {
                    oAdd.Add(oExeProp);
                }
            }

            // When nothing is new the document is left untouched, and Edit is not called.
            if (oAdd.Count > 0)
            {
                Edit();

                // collect unique objects pointed to from the status props to add
                Dictionary<PDFXRefPtr, PDFObject> oRefs = new Dictionary<PDFXRefPtr, PDFObject>();
                PDFArray oNewDicts = new PDFArray();
                for (int i = 0; i < oAdd.Count; i++)
                {
                    BSIStatusProperties oProp = oAdd[i];

                    // Only the clone is remapped, so the source dictionary keeps its own pointers.
                    PDFObject oPropDictClone = oProp.Dict.Clone();
                    oNewDicts.Add(oPropDictClone);

                    // get ptr ref for prop data
                    PDFObject.GetPtrBasedObjects(pSource.Document, oPropDictClone, oRefs, false);
                }

                List<PDFXRefPtr> oPtrs = new List<PDFXRefPtr>(oRefs.Keys);
                for (int i = 0; i < oPtrs.Count; i++)
                {
                    PDFXRefPtr oPtr = oPtrs[i];

                    PDFObject o = oRefs[oPtr];
                    if (o != null)
                    {
                        o = o.Clone();
                    }
                    else
                    {
                        o = PDFNull.PDF_NULL;
                    }

                    PDFXRef oXRef = m_oDoc.Add(o);
                    oRefs[oPtr] = oXRef;
                }

                PDFObject.RemapPointers(oRefs, oNewDicts);
                for (int i = 0; i < oNewDicts.Length; i++)
                {
                    m_oArray.Add(oNewDicts[i]);
                }
                Parse();
            }
        }

        /// <summary>
        /// Given an existing Status structure, this compares it and this structure
        /// to determine if the two are indeed equivalent.
        /// </summary>
        /// <param name="pExisting">structure to compare to</param>
        /// <returns>true iff the two are equal structures</returns>
        public bool Equals(BSIStatus pExisting)
        {
            // Comparison is by position, so the same entries in a different order count as
            // unequal.
            if (m_oItems.Count != pExisting.m_oItems.Count)
            {
                return false;
            }

            for (int i = 0; i < m_oItems.Count; i++)
            {
                BSIStatusProperties oProp1 = m_oItems[i];
                BSIStatusProperties oProp2 = pExisting.m_oItems[i];
                
                if (oProp1.Model != oProp2.Model)
                {
                    return false;
                }

                if (oProp1.Status != oProp2.Status)
                {
                    return false;
                }

                if(oProp1.Color.HasValue)
                {
                    if (oProp2.Color.HasValue)
                    {
                        if(oProp1.Color.Value.ToArgb() != oProp2.Color.Value.ToArgb())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else if(oProp2.Color.HasValue)
                {
                    return false; // already checked for both having value
                }
                
                // comments don't matter
            
            }        
            return true;
        }
        #endregion

        #region helpers

        /// <summary>
        /// Xref to this object in the PDF document.
        /// </summary>
        internal PDFXRefPtr PDFXRefPtr
        {
            get { return m_oXRefPtr; }
        }

        /// <summary>
        /// The document containing this object.
        /// </summary>
        internal Document Document
        {
            get { return m_oDoc; }
        }

        /// <summary>
        /// Called to ensure that the underlying array data is not shared
        /// and can safely be modified. Implicitly modifies this instance to
        /// point to the new mutable data.
        /// </summary>
        internal void Edit()
        {
            // The document may swap in an unshared copy for this pointer. m_oArray is not
            // refetched here.
            m_oDoc.Edit(m_oXRefPtr);
        }

        /// <summary>
        /// Parses underlying array data into a list that contains object wrappers.
        /// </summary>
        private void Parse()
        {
            m_oItems = new List<BSIStatusProperties>();
            for (int i = 0; i < m_oArray.Length; i++)
            {
                // Entries that are not dictionaries are skipped. Item and array indices then no
                // longer line up.
                PDFDictionary oDict = m_oArray[i] as PDFDictionary;
                if (oDict != null)
                {
                    m_oItems.Add(new BSIStatusProperties(this, oDict));
                }
            }
        }


        /// <summary>
        /// Fetches existing properties given the model and status keys
        /// </summary>
        /// <param name="pModelKey">model key</param>
        /// <param name="pStatusKey">status key</param>
        /// <returns>props or null</returns>
        public BSIStatusProperties GetProperties(String pModelKey, String pStatusKey)
        {
            foreach (BSIStatusProperties props in m_oItems)
            {
                if(props.Model == pModelKey && props.Status == pStatusKey)
                {
                    return props;
                }
            }
            return null;
        }

        /// <summary>
        /// True iff their are any properties defbined iin this structure
        /// </summary>
        public bool HasProperties
        {
            get { return m_oItems.Count > 0; }
        }

        /// <summary>
        /// Add a new properties object to this structure exclusively for 
        /// given model and status keys. The caller is responsible for
        /// not calling for a model/status pair that already exists.
        /// </summary>
        /// <param name="pModelKey">model</param>
        /// <param name="pStatusKey">status</param>
        /// <returns>new props</returns>
        public BSIStatusProperties AddProperties(String pModelKey, String pStatusKey)
        {
            BSIStatusProperties oProps = new BSIStatusProperties(this, pModelKey, pStatusKey);
            Edit();
            m_oArray.Add(oProps.Dict);
            m_oItems.Add(oProps);
            return oProps;
        }


        /// <summary>
        /// Delete the properties having the given model and status keys
        /// </summary>
        /// <param name="pModelKey">model</param>
        /// <param name="pStatusKey">status</param>
        public void DeleteProperties(String pModelKey, String pStatusKey)
        {
            for (int i = 0; i < m_oItems.Count; i++)
            {
                BSIStatusProperties oProps = m_oItems[i];
                if (oProps.Model == pModelKey && oProps.Status == pStatusKey)
                {
                    Edit();
                    // The item's own dictionary is removed from the array, as the array can hold
                    // entries that are not dictionaries and so no item.
                    m_oItems.RemoveAt(i);
                    m_oArray.Remove(oProps.Dict);
                    return;
                }
            }
        }
        #endregion
    }
}
