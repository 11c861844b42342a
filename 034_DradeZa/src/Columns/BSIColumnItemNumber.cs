/*
 * Adds optional lower and upper bounds, kept under "Min" and "Max" in the backing dictionary, to
 * the numeric column item. A bound is either fully present or absent: the XML constructor and
 * SetData store it when the text parses as a decimal and remove it otherwise, and SaveToXml and
 * GetData emit it only when present. Every write narrows the value through decimal.ToSingle, so
 * bounds hold single-precision float accuracy. The public setters and Clear methods call the
 * owning columns' Edit before they change the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using DradeZa.PDFTypes;

namespace DradeZa.Columns {
    /// <summary>
    /// Columns Item for Number data.
    /// </summary>
    public class BSIColumnItemNumber : BSIColumnItemNumeric {
        /// <summary>
        /// Key for dictionary min value.
        /// </summary>
        public const string KEY_MIN = "Min";
        /// <summary>
        /// Key for dictionary max value.
        /// </summary>
        public const string KEY_MAX = "Max";
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pColumns"><p>The columns this item belongs to.</p></param>
        /// <param name="pDict"><p>The backing dictionary for this instance.</p></param>
        /// <param name="pRealIndex"><p>The column index in the backing PDF array. -1 for non PDF backed columns.</p></param>
        internal BSIColumnItemNumber( BSIColumns pColumns, PDFDictionary pDict, int pRealIndex ) : base( pColumns, pDict, pRealIndex ) {
        }
        /// <summary>
        /// This runs after the numeric base constructor has read Format, Currency, Precision and
        /// Totals from the same element. A missing element, empty text, or text that
        /// decimal.TryParse rejects under the current culture all leave no bound, so a bad value is
        /// dropped rather than thrown.
        /// </summary>
        internal BSIColumnItemNumber( BSIColumns pColumns, XElement pXel ) : base (pColumns, pXel ) {
            XElement vXel;
            /* Min */
            vXel = pXel.Element( KEY_MIN );
            string vMin = vXel != null ? vXel.Value : string.Empty;
            if (!string.IsNullOrEmpty( vMin ) ) {
                decimal vDecimal;
                if ( decimal.TryParse( vMin, out vDecimal ) ) {
                    // The decimal is narrowed to a float here, so a value such as 1234567.89 is
                    // stored as the nearest single-precision number, not with every digit.
                    m_oDict[ KEY_MIN ] = new PDFNumberFloat( decimal.ToSingle( vDecimal ) );
                } else {
                    m_oDict.Remove( KEY_MIN );
                }
            } else {
                m_oDict.Remove( KEY_MIN );
            }
            /* Max */
            vXel = pXel.Element( KEY_MAX );
            string vMax = vXel != null ? vXel.Value : string.Empty;
            if ( !string.IsNullOrEmpty( vMax ) ) {
                decimal vDecimal;
                if ( decimal.TryParse( vMax, out vDecimal ) ) {
                    m_oDict[KEY_MAX] = new PDFNumberFloat( decimal.ToSingle( vDecimal ) );
                } else {
                    m_oDict.Remove( KEY_MAX );
                }
            } else {
                m_oDict.Remove( KEY_MAX );
            }
        }
        /// <summary>
        /// Base and numeric elements are written first, then Min and Max only when present.
        /// Min.ToString formats with the current culture, and the XML constructor parses with the
        /// current culture too.
        /// </summary>
        internal override void SaveToXml( XmlWriter pXmlTextWriter ) {
            base.SaveToXml( pXmlTextWriter );
            if ( HasMin ) {
                pXmlTextWriter.WriteElementString( KEY_MIN, Min.ToString() );
            }
            if ( HasMax ) {
                pXmlTextWriter.WriteElementString( KEY_MAX, Max.ToString() );
            }
        }

        /// <summary>
        /// The indexer is used rather than Add, so an existing Min or Max entry in pData is
        /// overwritten instead of raising a duplicate-key error.
        /// </summary>
        protected override void GetData( Dictionary<string,string> pData ) {
            base.GetData( pData );
            if ( HasMin ) {
                pData[KEY_MIN] = Min.ToString();
            }
            if ( HasMax ) {
                pData[KEY_MAX] = Max.ToString();
            }
        }

        /// <summary>
        /// This mirrors the XML constructor. A key missing from pData, or text that fails
        /// decimal.TryParse, removes that bound, so an empty map clears both. Unlike the public
        /// setters, it does not call Edit.
        /// </summary>
        protected internal override void SetData( Dictionary<string,string> pData ) {
            base.SetData( pData );
            string vVal;
            if (pData.TryGetValue(KEY_MIN, out vVal)) {
                decimal vMin;
                if ( decimal.TryParse( vVal, out vMin ) ) {
                    m_oDict[KEY_MIN] = new PDFNumberFloat( decimal.ToSingle( vMin ) );
                } else {
                    m_oDict.Remove( KEY_MIN );
                }
            } else {
                m_oDict.Remove( KEY_MIN );
            }
            if ( pData.TryGetValue( KEY_MAX, out vVal ) ) {
                decimal vMax;
                if ( decimal.TryParse( vVal, out vMax) ) {
                    m_oDict[KEY_MAX] = new PDFNumberFloat( decimal.ToSingle( vMax ) );
                } else {
                    m_oDict.Remove( KEY_MAX );
                }
            } else {
                m_oDict.Remove( KEY_MAX );
            }
        }

        // base overrides
        internal override string Subtype {
            get {
                return KEY_NUMBER;
            }
        }
        public override BSIColumnItemType Type {
            get {
                return BSIColumnItemType.Number;
            }
        }

        // public access properties
        public bool HasMin {
            // A bound counts as set only when its key is present. Read Min only when this is true,
            // because the getter's 0 fallback hides the difference between no bound and a stored
            // entry that is not a PDFNumber.
            get {
                return m_oDict.ContainsKey( KEY_MIN );
            }
        }
        /// <summary>
        /// Removing the key is the only way back to an unbounded column. Setting Min to 0 would
        /// store an explicit bound of zero instead.
        /// </summary>
        public void ClearMin() {
            m_oColumns.Edit();
            m_oDict.Remove( KEY_MIN );
        }
        public decimal Min {
            get {
                PDFNumber vMin = m_oDict[KEY_MIN] as PDFNumber;
                if ( vMin != null ) {
                    return vMin.ToDecimal();
                }
                return 0m;
            }
            set {
                m_oColumns.Edit();
                m_oDict[KEY_MIN] = new PDFNumberFloat( decimal.ToSingle( value ) );
            }
        }
        public bool HasMax {
            get {
                return m_oDict.ContainsKey( KEY_MAX );
            }
        }
        public void ClearMax() {
            m_oColumns.Edit();
            m_oDict.Remove( KEY_MAX );
        }
        public decimal Max {
            get {
                PDFNumber vMax = m_oDict[KEY_MAX] as PDFNumber;
                if ( vMax != null ) {
                    return vMax.ToDecimal();
                }
                return 0m;
            }
            set {
                m_oColumns.Edit();
                m_oDict[KEY_MAX] = new PDFNumberFloat( decimal.ToSingle( value ) );
            }
        }
    }
}
