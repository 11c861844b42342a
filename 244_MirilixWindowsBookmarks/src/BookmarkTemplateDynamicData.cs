/*
 * Holds per-child text overrides for a template, keyed by BookmarkTemplateChild. GetText falls
 * back to the child's Name when no non-empty override exists, and GetDynamic returns the override
 * or null. SetDynamic removes the entry on null or empty text, so stored values are never empty.
 * Clone gives an independent dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Bookmarks.Template;
using System.Windows.Forms;

namespace Mirilix.Windows.Bookmarks
{
    internal class BookmarkTemplateDynamicData : ICloneable
    {
        private Dictionary<BookmarkTemplateChild, string> m_oData;


        public BookmarkTemplateDynamicData()
        {
            m_oData = new Dictionary<BookmarkTemplateChild, string>();
        }

        /// <summary>
        /// Copies each pair into a new dictionary; the child keys and strings are shared, not
        /// duplicated.
        /// </summary>
        private BookmarkTemplateDynamicData(Dictionary<BookmarkTemplateChild, string> pSource )
        {
            m_oData = new Dictionary<BookmarkTemplateChild, string>();
            foreach ( BookmarkTemplateChild key in pSource.Keys )
            {
                m_oData[ key ] = pSource[ key ];
            }
        }

        #region Indexer/Accessors/Members

        public String GetText(BookmarkTemplateChild pChild)
        {
            String sRetVal;
            if (m_oData.TryGetValue(pChild, out sRetVal) && !String.IsNullOrEmpty(sRetVal))
            {
                return sRetVal;
            }

            return pChild.Name;
        }

        public String GetDynamic(BookmarkTemplateChild pChild)
        {
            String sRetVal;
            if (m_oData.TryGetValue(pChild, out sRetVal))
            {
                return sRetVal;
            }

            return null;
        }

        public void SetDynamic( BookmarkTemplateChild pChild, String pText )
        {
            if( String.IsNullOrEmpty( pText ) )
            {
                m_oData.Remove( pChild );
            }
            else
            {
                m_oData[ pChild ] = pText;
            }
        }

        #endregion

        /*
         * Cloning
        */
        public object Clone()
        {
            return new BookmarkTemplateDynamicData( m_oData );
        }

    }
}
