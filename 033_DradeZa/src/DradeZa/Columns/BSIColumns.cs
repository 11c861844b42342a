using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using System.Xml;

namespace DradeZa.Columns
{
    /// <summary>
    /// This class represents the custom columns defined in a document. It holds
    /// the custom column definitions and basic manipulation of the columns.
    /// </summary>
    public class BSIColumns : IEnumerable<BSIColumnItem>
    {
        // Related Key names
        public const string KEY_USERDEFINEDCOLUMNS_HEADER                       = "MirilixUserDefinedColumns";

        // The document these columns belong to
        private Document mDoc;
        // Our backing store
        private PDFXRefPtr _backingPdfXRefPtr;
        /// <summary>
        /// The indirect array in the document is the stored form of the columns; mColumns is
        /// rebuilt from it and excludes deleted items.
        /// </summary>
        private PDFArray _pdfColumnArray;
        // List of column items, maintained with the backing store
        private List<BSIColumnItem> mColumns;

        #region === Constructors ===

        /// <summary>
        /// Use this for an existing BSIColumns<para />
        /// This retrieves the BSIColumns backing array from the document.
        /// </summary>
        /// <param name="pDoc">The PDF document</param>
        /// <param name="pXRefPtr">Reference to the dict that holds stuff</param>
        internal BSIColumns(Document pDoc, PDFXRefPtr pXRefPtr)
        {
            mDoc = pDoc;

            _backingPdfXRefPtr = pXRefPtr;
            // If the reference does not resolve to an array, this stays null and the first refresh
            // throws.
            _pdfColumnArray = mDoc.GetObjFromXRefPtr(_backingPdfXRefPtr) as PDFArray;

            _refreshData();
        }

        /// <summary>
        /// Use this for a new set of BSIColumns<para />
        /// This creates a new set of columns for the document.
        /// </summary>
        /// <param name="pDoc">The PDF document</param>
        internal BSIColumns(Document pDoc)
        {
            mDoc = pDoc;

            _pdfColumnArray = new PDFArray();
            // The new empty array is registered as an indirect object straight away, so XRefPtr is
            // valid from the moment of construction.
            PDFXRef anXRef = mDoc.AddIndirectObject(_pdfColumnArray);
            _backingPdfXRefPtr = anXRef.GetXRefPtr();
            
            _refreshData();
        }

        #endregion

        #region === Storing Columns ===

        /// <summary>
        /// This serializes the list of columns
        /// </summary>
        /// <param name="pXmlTextWriter">Destination stream</param>
        public void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            // Save out all of the columns
            for (int i = 0; i < _pdfColumnArray.Length; i++)
            {
                // Deleted items are still written, since this reads the raw array and not the
                // filtered list. Entries that are not dictionaries are skipped.
                PDFDictionary data = _pdfColumnArray[i] as PDFDictionary;
                if (data != null)
                {
                    // Calling this function will create the proper member and call
                    //  its SetData function
                    BSIColumnItem item = BSIColumnItem.FromData(this, data, i);

                    // Write these objects to the desired stream
                    pXmlTextWriter.WriteStartElement("BSIColumnItem");
                    item.SaveToXml(pXmlTextWriter);
                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Replaces every stored column, including deleted ones, with the BSIColumnItem children of
        /// the node. Existing entries are discarded without confirmation.
        /// </summary>
        public void LoadFromXml(XmlNode pNode)
        {
            _checkIfLoadedIntoDocument();
            // This will remove all columns, you must ask the user to confirm they
            //  really want to overwrite the columns
            int len = _pdfColumnArray.Length;
            for (int i = 0; i < len; i++)
            {
                // Removing index 0 once per original length empties the array, because each
                // removal shifts the remaining entries down.
                _pdfColumnArray.Remove(0);
            }

            // Find all nodes of interest
            XmlNodeList itemNodes = pNode.SelectNodes("BSIColumnItem");

            // Load each of these nodes into column items
            foreach (XmlNode aNode in itemNodes)
            {
                // Calling this function will create the proper member and call
                //  its LoadFromXml function
                BSIColumnItem item = BSIColumnItem.FromXml(this, aNode);

                // Add this to our backing store
                _pdfColumnArray.Add(item._getPDFDictionary());
            }

            // Rebuild our list
            _refreshData();
        }
        #endregion

        #region === Management ===

        /// <summary>
        /// This copies the input columns. Assumes that the Document is the same.
        /// </summary>
        /// <param name="pExisting">Existing columns to copy into this one</param>
        public void LoadFromExisting(BSIColumns pExisting)
        {
            _checkIfLoadedIntoDocument();
          
            // Clear out existing
            int len = _pdfColumnArray.Length;
            for (int i = 0; i < len; i++)
            {
                _pdfColumnArray.Remove(0);
            }

            // We need to remap pointers when doing a deep copy. To do this, we first copy
            // the top level column objects, then build a map of the referenced objects,
            // copy each of them to a new indirect object (missing ones become null objects)
            // and finally remap the pointers to the new objects.
            // Copy the data into the new content first
            for (int i = 0; i < pExisting._pdfColumnArray.Length; i++)
            {
                PDFObject pdfObj = pExisting._pdfColumnArray[i];
                // Clones the top-level dictionaries only. Indirect objects they reference are
                // still shared with the source until the remapping below.
                _pdfColumnArray.Add(pdfObj.Clone());
            }
            Dictionary<PDFXRefPtr, PDFObject> xrefMap = new Dictionary<PDFXRefPtr, PDFObject>();

            // Build a map of existing objects and the new locations they point to
            PDFObject.BuildAuditTreeXRefMap(pExisting.Document, _pdfColumnArray, xrefMap, false);
                
            // The keys are copied first because the loop replaces values in xrefMap, and that map
            // must not be changed while its own key collection is being enumerated.
            List<PDFXRefPtr> arrayCopy = new List<PDFXRefPtr>(xrefMap.Keys);
            // Assign the new objects
            foreach (PDFXRefPtr pdfXref in arrayCopy)
            {
                PDFObject objToDupplicate = xrefMap[pdfXref];
                if(objToDupplicate != null)
                    objToDupplicate = objToDupplicate.Clone();
                else
                    objToDupplicate = PDFNull.PDF_NULL;

                PDFXRef newXRef = mDoc.AddIndirectObject(objToDupplicate);
                // After this step the map holds old pointer to new indirect object in this
                // document, which is the form RemapPointers consumes.
                xrefMap[pdfXref] = newXRef;
            }
            // Use our map to remap the objects, overwriting the shallowcopy with the deep one
            PDFObject.RemapPointers(xrefMap, _pdfColumnArray);

            _refreshData();
        }

        #endregion

        #region === Routines ===

        /// <summary>
        /// Helper function
        /// </summary>
        private void _refreshData()
        {
            mColumns = new List<BSIColumnItem>();

            // For each dictionary item, we need to make a markup out of it
            for (int i = 0; i < _pdfColumnArray.Length; i++)
            {
                // Handle each dictionary type - since this is a GENERIC dictionary
                PDFDictionary data = _pdfColumnArray[i] as PDFDictionary;
                if (data != null)
                {
                    // Calling this function will create the proper member and call
                    //  its _setData function
                    BSIColumnItem item = BSIColumnItem.FromData(this, data, i);
                                        
                    // Add this column item to the local list if it is not deleted
                    if (!item.Deleted)
                    {
                        mColumns.Add(item);
                    }
                }
            }

            // The list order follows DisplayOrder, not the position in the array. For example,
            // array items with orders 2, 0, 1 appear as items 1, 2, 0 in the list.
            _sortByOrder();
        }

        /// <summary>
        /// This will sort the columns based on DisplayOrder
        /// </summary>
        internal void _sortByOrder()
        {
            mColumns.Sort(delegate(BSIColumnItem p1, BSIColumnItem p2)
            {
                // List.Sort is unstable, so items with equal DisplayOrder may change relative
                // order from one refresh to the next.
                return p1.DisplayOrder.CompareTo(p2.DisplayOrder);
            });
        }

        #endregion

        #region === Properties ===

        /// <summary>
        /// This is the reference that represents the interface for the backing store for these columns,
        /// as such it is the only reference to the store that is guaranteed to not be Null.
        /// </summary>
        internal PDFXRefPtr XRefPtr
        {
            get
            {
                return _backingPdfXRefPtr;
            }
        }

        internal void _checkIfLoadedIntoDocument()
        {
            mDoc.CheckIfLoadedIntoDocument(_backingPdfXRefPtr);
        }

        internal Document Document
        {
            get
            {
                return mDoc;
            }
        }

        /// <summary>
        /// The number of columns
        /// </summary>
        public int Count
        {
            get
            {
                return mColumns.Count;
            }
        }

        internal int PDFArraySize
        {
            get
            {
                return _pdfColumnArray.Length;
            }
        }

        /// <summary>
        /// The column by index
        /// </summary>
        public BSIColumnItem this[int pIndex]
        {
            get
            {
                return mColumns[pIndex];
            }
        }

        /// <summary>
        ///  This will modify the provided column item data. It will search for the specified column item in the
        ///  currently tracked columns, update the data and update the backing store
        /// </summary>
        internal void ModifyColumnItemContent(BSIColumnItem pColumnItem, Dictionary<String, String> pData)
        {
            _checkIfLoadedIntoDocument();

            // If the subtype is unchanged, update the data in place
            string theSubType = pData["Subtype"];
            // Indexing pData throws if it has no "Subtype" key.
            if (theSubType == pColumnItem.Subtype)
            {
                pColumnItem.SetData(pData);
            }
            else
            {
                // This column is toggling from a standard to a formula or 
                // vice-versa delete it and create a new one
                int index = pColumnItem.GetPDFObjectIndex();
                // The replacement takes over the same array slot, so indexes held by the other
                // items stay valid.
                BSIColumnItem updatedColumnItem = BSIColumnItem.FromData(this, pData, index);
                _pdfColumnArray[index] = updatedColumnItem._getPDFDictionary();
                int listIndex = mColumns.IndexOf(pColumnItem);
                // A deleted item is not in the list; only its array slot is replaced.
                if (listIndex >= 0)
                {
                    mColumns[listIndex] = updatedColumnItem;
                }
            }
        }

        /// <summary>
        /// This will add a column to the backing store
        /// </summary>
        public BSIColumnItem Add(Dictionary<string, string> pData)
        {
            _checkIfLoadedIntoDocument();
          
            // First create the item to store in the dictionary
            BSIColumnItem item = BSIColumnItem.FromData(this, pData, _pdfColumnArray.Length);

            // Add this to our backing store
            _pdfColumnArray.Add(item._getPDFDictionary());

            // Add this to our managed collection
            mColumns.Add(item);

            return item;
        }

       

        /// <summary>
        /// This will remove a column from the backing store
        /// </summary>
        public void Delete(BSIColumnItem pItem)
        {
            // The dictionary stays in the backing array and is only flagged, so array indexes do
            // not shift and the item is filtered out on the next refresh.
            pItem.Deleted = true;
            mColumns.Remove(pItem);

            // Need to recalculate the display order
            _recalculateDisplayOrder();
        }

        private void _recalculateDisplayOrder()
        {
            int cnt = mColumns.Count;
            for (int i = 0; i < cnt; i++)
            {
                // Only changed orders are written, because each assignment also updates the
                // backing dictionary. Renumbering gives 0..Count-1 in list order, so orders 0, 2,
                // 3 become 0, 1, 2.
                if (i != mColumns[i].DisplayOrder)
                {
                    // This will sync the order with the backing dictionary
                    mColumns[i].DisplayOrder = i;
                }
            }
        }

        #endregion

        #region === IEnumerator<BSIColumnItem> Members ===

        public IEnumerator<BSIColumnItem> GetEnumerator()
        {
            for (int i = 0; i < mColumns.Count; i++)
            {
                yield return mColumns[i];
            }
        }

        #endregion

        #region === IEnumerable Members ===

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < mColumns.Count; i++)
            {
                yield return mColumns[i];
            }
        }

        #endregion

        #region === Routines ===

        /// <summary>
        /// Compare the data of another set of columns to this one
        /// </summary>
        public Boolean CompareData(BSIColumns pColumns)
        {
            // Compares only count, type and name of each column in display order. Other column
            // data does not affect the result.
            if (this.Count != pColumns.Count)
                return false;

            for (int i = 0; i < this.Count; i++)
            {
                BSIColumnItem mine = this[i];
                BSIColumnItem his = pColumns[i];
                if (mine.getType() != his.getType())
                    return false;
                if (mine.Name != his.Name)
                    return false;
            }
            return true;
        }

        #endregion
    }
}
