/*
 * Column item for text data with a single setting, whether the text is multiline, kept as a
 * PDFBool under "Multiline" in the backing dictionary. The setting is read from XML or a string
 * map and written back by SaveToXml and GetData. The Multiline property exposes it, and its setter
 * calls the owning columns' Edit first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using DradeZa.PDFTypes;

namespace DradeZa.Columns {
    public class BSIColumnItemText : BSIColumnItem {
        /// <summary>
        /// Key for dictionary multiline value.
        /// </summary>
        public const string KEY_MULTILINE = "Multiline";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pColumns"><p>The columns this item belongs to.</p></param>
        /// <param name="pDict"><p>The backing dictionary for this instance.</p></param>
        /// <param name="pRealIndex"><p>The column index in the backing PDF array. -1 for non PDF backed columns.</p></param>
        internal BSIColumnItemText( BSIColumns pColumns, PDFDictionary pDict, int pRealIndex ) : base( pColumns, pDict, pRealIndex ) {
        }
        internal BSIColumnItemText( BSIColumns pColumns, XElement pXel ) : base( pColumns, pXel ) {
            XElement vXel = pXel.Element( KEY_MULTILINE);
            // A missing element means true. Present text goes through bool.Parse, which accepts
            // True or False in any letter case and throws on anything else.
            bool vMulti = vXel != null ? bool.Parse( vXel.Value ) : true;
            m_oDict[KEY_MULTILINE] = new PDFBool( vMulti );
        }

        internal override void SaveToXml( XmlWriter pXmlTextWriter ) {
            base.SaveToXml( pXmlTextWriter );
            // The value is always written, so a saved item reloads with the same setting instead
            // of relying on the true default.
            pXmlTextWriter.WriteElementString( KEY_MULTILINE, Multiline.ToString() );
        }

        protected override void GetData( Dictionary<string,string> pData ) {
            base.GetData( pData );
            pData.Add( KEY_MULTILINE, Multiline.ToString() );
        }

        protected internal override void SetData( Dictionary<string,string> pData ) {
            base.SetData( pData );
            // Unlike the XML path, there is no default: the indexer throws KeyNotFoundException
            // when pData lacks Multiline. Callers must pass the key, as GetData always does.
            bool vMulti = bool.Parse( pData[ KEY_MULTILINE ] );
            m_oDict[KEY_MULTILINE] = new PDFBool( vMulti );
        }

        // base overrides
        internal override string Subtype {
            get {
                return KEY_TEXT;
            }
        }
        public override BSIColumnItemType Type {
            get {
                return BSIColumnItemType.Text;
            }
        }

        // public access properties
        public bool Multiline {
            get {
                PDFBool vMulti = m_oDict[KEY_MULTILINE] as PDFBool;
                // An absent or non-boolean entry reads as true, matching the XML default.
                return vMulti == null || vMulti.Value;
            }
            set {
                m_oColumns.Edit();
                m_oDict[KEY_MULTILINE] = new PDFBool( value );
            }
        }
    }
}
