using System;
using System.Text;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// Counts how often a resource item of a DocObject is used.
    /// </summary>
    class ResourceItemCounter
    {
        /// <summary>
        /// Pairs one resource name in one DocObject with the number of times it is used; the count
        /// starts at zero.
        /// </summary>
        private ResourceItemType   m_ResType;
        private string             m_sName;
        private DocObject          m_docObj;
        private int                m_iCounter;

        /// <summary>
        /// Gets the name of the resource item
        /// </summary>
        internal string ResourceItemName
        {
            get { return m_sName; }
        }

        /// <summary>
        /// Gets the parent object
        /// </summary>
        internal DocObject ResourceItemDocObject
        {
            get { return m_docObj; }
        }

        /// <summary>
        /// Initializes a new instance of the ResourceItemCounter class
        /// </summary>
        /// <param name="pDocObject">parent DocObject</param>
        /// <param name="pResType">type of item</param>
        /// <param name="pName">name of item</param>
        internal ResourceItemCounter( DocObject pDocObject, ResourceItemType pResType, string pName )
        {
            m_docObj   = pDocObject;
            m_ResType  = pResType;
            m_sName    = pName;
            m_iCounter = 0;
        }

        /// <summary>
        /// Gets an item key that uniquely identifies this DocObject/Resource Item pair
        /// </summary>
        /// <returns>string</returns>
        internal string GetItemKey()
        {
            // Builds the same key as the static overload, so a counter can be found by DocObject
            // and name.
            return GetItemKey( m_docObj, m_sName );
        }

        /// <summary>
        /// Gets the size of the Resouce Name as a page resource reference, such as /F2
        /// </summary>
        /// <returns>length of the resource name reference</returns>
        internal int ResourceItemNameSize()
        {
            PDFXRefPtr xrefObj;
            xrefObj = m_docObj.XRefForResource( this.GetKeyTypeString(), m_sName );

            // Adds one for the leading slash of the name, plus the length of the xref text if one
            // is found. Example: "F2" with xref "12 0 R" gives 2 + 1 + 6 = 9.
            return ( m_sName.Length + 1 + ( ( xrefObj == null ) ? 0 : xrefObj.ToPDFString().Length ) );
        }

        /// <summary>
        /// Makes a unique key to identify a resource item
        /// </summary>
        /// <param name="pDoc">parent docobject</param>
        /// <param name="pName">name of resource item</param>
        /// <returns>string</returns>
        internal static string GetItemKey(DocObject pDoc, string pName)
        {
            StringBuilder sKey = new StringBuilder();

            if (pDoc != null)
            {
                // The key uses the Resources entry when it is an indirect reference, so DocObjects
                // that share a Resources object also share keys for the same name.
                PDFXRefPtr pXRef = pDoc.PDFXRefPtrRoot;

                if (pDoc.PDFXRefPtrRoot["Resources"] is PDFXRefPtr)
                {
                    pXRef = pDoc.PDFXRefPtrRoot["Resources"] as PDFXRefPtr;
                }

                if (pXRef != null)
                {
                    sKey.Append(pXRef.ToString());
                }
            }

            // The separator is always written, even when pDoc or pName is null; a null DocObject
            // gives "|name".
            sKey.Append('|');

            if (pName != null)
            {
                sKey.Append(pName);
            }

            return sKey.ToString();
        }

        /// <summary>
        /// Increments the usage counter for this resource item
        /// </summary>
        internal void UpdateUsage()
        {
            // A count of zero at removal time means no use was recorded, so the item can be
            // cleared.
            m_iCounter++;
        }

        /// <summary>
        /// Images and xobjects both map to XObject. An unlisted type gives "", which no resource
        /// category will match.
        /// </summary>
        public string GetKeyTypeString()
        {
            String strKeyType = "";

            switch (m_ResType)
            {
                case ResourceItemType.font:       strKeyType = "Font";       break;
                case ResourceItemType.gs:         strKeyType = "ExtGState";  break;
                case ResourceItemType.image:      strKeyType = "XObject";     break;
                case ResourceItemType.xobj:       strKeyType = "XObject";     break;
                case ResourceItemType.colorspace: strKeyType = "ColorSpace";  break;
            }
            return strKeyType;
        }

        /// <summary>
        /// Removes a resource item if it is no longer used in the document.
        /// </summary>
        /// <returns>true if the item was removed</returns>
        internal bool RemoveIfUnused()
        {
            // Any recorded use keeps the item.
            if( m_iCounter == 0 )
            {
                string sResType = this.GetKeyTypeString();

                if ( m_docObj != null )
                {
                    // Resources are initialised before the lookup, so the item is looked for in
                    // the current resource dictionary.
                    m_docObj.InitResources();
                    // Returns false when the name is already gone, for example when another
                    // counter has cleared it from a shared dictionary.
                    if (m_docObj.GetResourceItem( sResType, m_sName ) == null)
                    {
                        return false;
                    }
                    else
                    {
                        m_docObj.ClearResourceItem( sResType, m_sName );
                        return true;
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            return m_sName + " : " + m_iCounter.ToString();
        }
    }
}
