using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Fonts.Cache.FontItem;

namespace DradeZa.Fonts
{
    /// <summary>
    /// This class contains all the neccessarry info for the PDFPage object to mark the respective resource inside a documents 
    /// internal resource dictionary. The page object will retain this item until no other resource marks are found.
    /// </summary>
    class FontResourceItem
    {
        PDFFont _PDFFont;
        FontInfoItem _FontInfoItem;
        List<DocObject> _DepandancyList;

        /// <summary>
        /// A null dependant is allowed and just starts the list empty.
        /// </summary>
        public FontResourceItem(PDFFont pFont, FontInfoItem pFontInfoItem, DocObject pDependancy)
        {
            _PDFFont = pFont;
            _FontInfoItem = pFontInfoItem;
            _DepandancyList = new List<DocObject>();

            if (pDependancy != null)
            {
                this._DepandancyList.Add(pDependancy);
            }
        }

        /// <summary>
        /// Gets the PDFFont associated with the font resource.
        /// </summary>
        public PDFFont PDFFont
        {
            get { return this._PDFFont; }
        }

        /// <summary>
        /// Gets the FontInfoitem associated with the font resource.
        /// </summary>
        public FontInfoItem FontInfoItem
        {
            get { return this._FontInfoItem; }
        }

        /// <summary>
        /// Add a new mark.
        /// </summary>
        public void AddDependancy(DocObject pDependancy)
        {
            // Duplicates and nulls are skipped so each object is counted once.
            if (pDependancy != null && !_DepandancyList.Contains(pDependancy))
            {
                this._DepandancyList.Add(pDependancy);
            }
        }

        /// <summary>
        /// Is the resource associated with the document object.
        /// </summary>
        public bool IsDependant(DocObject pDependancy)
        {
            return (_DepandancyList.Contains(pDependancy));
        }

        /// <summary>
        /// Removes the document object mark.
        /// </summary>
        public void RemoveDependancy(DocObject pDependancy)
        {
            // Removing an object not in the list does nothing.
            if (_DepandancyList.Contains(pDependancy))
            {
                this._DepandancyList.Remove(pDependancy);
            }
        }

        /// <summary>
        /// How many document people are interested in this resource.
        /// </summary>
        public int DependancyCount
        {
            get { return this._DepandancyList.Count; }
        }

        /// <summary>
        /// Disposes the shared font and clears the list; any later call on this item throws because
        /// the list is null.
        /// </summary>
        public void Dispose()
        {
            _PDFFont.Dispose();
            _DepandancyList.Clear();

            _PDFFont = null;
            _DepandancyList = null;
        }
    }
}
