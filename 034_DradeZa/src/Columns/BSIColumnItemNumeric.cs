/*
 * Holds the numeric settings shared by number columns, kept in the item's backing PDF dictionary:
 * format, currency, decimal precision and a totals flag. It also holds the code that turns a
 * decimal into text. Settings enter through the XML constructor or SetData and leave through
 * SaveToXml or GetData. The public properties read and write the same dictionary, and their
 * setters call the owning columns' Edit first. Three static maps, built once, tie each currency to
 * a symbol, a layout pattern and a localized name, and EncodeNumberForDisplay combines them with
 * Precision. EncodeNumberForPDF writes plain digits through Util.PDFUtil.NFI instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.PDFTypes;

namespace DradeZa.Columns {
    /// <summary>
    /// BSIColumnItemNumber chains its XML constructor, SaveToXml, GetData and SetData to these, so
    /// the numeric keys are handled before its own Min and Max.
    /// </summary>
    public abstract class BSIColumnItemNumeric : BSIColumnItem {
        // number format choices
        public enum BSIColumnItemNumberFormat {
            Normal,
            Currency,
            Percentage
        }
        /// <summary>
        /// Key for dictionary format value.
        /// </summary>
        public const string KEY_FORMAT = "Format";

        // number currency format choices
        public enum BSIColumnItemNumberCurrency {
            Deutschmark,
            Dollar,
            Euro,
            Franc,
            Guilder,
            Krona,
            Lira,
            Peseta,
            Pound,
            Wan,
            Yen,
            Bitcoin,
            Etherium,
            GreatBritishPound,
            CambodianRiel,
            NoSymbol
        }
        // mappings from currency choices to currency symbols
        private static Dictionary<BSIColumnItemNumberCurrency, string> CURRENCY_SYMBOL_MAP;
        // mappings from currency choices to format strings
        private static Dictionary<BSIColumnItemNumberCurrency, string> CURRENCY_FORMAT_MAP;
        // mappings from currency choices to UI string names
        private static Dictionary<BSIColumnItemNumberCurrency, string> CURRENCY_NAME_MAP;
        // currency symbols
        private const string CURRENCY_SYMBOL_DEUTSCHMARK = "DM";
        private const string CURRENCY_SYMBOL_DOLLAR = "$";
        private const string CURRENCY_SYMBOL_EURO = "€";
        private const string CURRENCY_SYMBOL_FRANC = "F";
        private const string CURRENCY_SYMBOL_GUILDER = "fl";
        private const string CURRENCY_SYMBOL_KRONA = "kr";
        private const string CURRENCY_SYMBOL_LIRA = "L.";
        private const string CURRENCY_SYMBOL_PESETA = "Pts";
        private const string CURRENCY_SYMBOL_POUND = "£";
        private const string CURRENCY_SYMBOL_WAN = "￦";
        private const string CURRENCY_SYMBOL_YEN = "¥";
        private const string CURRENCY_SYMBOL_BITCOIN = "₿";
        private const string CURRENCY_SYMBOL_ETHERIUM = "Ξ";
        private const string CURRENCY_SYMBOL_RIEL = "៛";
        private const string CURRENCY_SYMBOL_NONE = "";
        // string formatters for currency representation e.g $1.0 vs 1.0 USD
        private const string CURRENCY_FORMAT_PREPEND = "{0}{1}{2}";
        private const string CURRENCY_FORMAT_APPEND = "{0}{2} {1}";
        private const string CURRENCY_FORMAT_PREPEND_SPACE = "{0}{1} {2}";
        /// <summary>
        /// Key for dictionary currency value.
        /// </summary>
        public const string KEY_CURRENCY = "Currency";
        /// <summary>
        /// Key for dictionary precision value.
        /// </summary>
        public const string KEY_PRECISION = "Precision";
        /// <summary>
        /// Key for Totals flags.
        /// </summary>
        public const string KEY_TOTALS = "Totals";

        /// <summary>
        /// Runs once, before the type is first used. GreatBritishPound reuses the Pound symbol, so
        /// the two differ only in name. Names are copied from the resource strings at this moment,
        /// so later changes to the resource culture do not alter them.
        /// </summary>
        static BSIColumnItemNumeric() {
            CURRENCY_SYMBOL_MAP = new Dictionary<BSIColumnItemNumberCurrency, string>();
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Deutschmark ] = CURRENCY_SYMBOL_DEUTSCHMARK;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Dollar ] = CURRENCY_SYMBOL_DOLLAR;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Euro ] = CURRENCY_SYMBOL_EURO;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Franc ] = CURRENCY_SYMBOL_FRANC;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Guilder ] = CURRENCY_SYMBOL_GUILDER;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Krona ] = CURRENCY_SYMBOL_KRONA;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Lira ] = CURRENCY_SYMBOL_LIRA;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Peseta ] = CURRENCY_SYMBOL_PESETA;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Pound ] = CURRENCY_SYMBOL_POUND;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Wan ] = CURRENCY_SYMBOL_WAN;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Yen ] = CURRENCY_SYMBOL_YEN;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Bitcoin ] = CURRENCY_SYMBOL_BITCOIN;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.Etherium ] = CURRENCY_SYMBOL_ETHERIUM;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.GreatBritishPound ] = CURRENCY_SYMBOL_POUND;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.CambodianRiel ] = CURRENCY_SYMBOL_RIEL;
            CURRENCY_SYMBOL_MAP[ BSIColumnItemNumberCurrency.NoSymbol ] = CURRENCY_SYMBOL_NONE;
            CURRENCY_FORMAT_MAP = new Dictionary<BSIColumnItemNumberCurrency, string>();
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Deutschmark ] = CURRENCY_FORMAT_APPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Dollar ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Euro ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Franc ] = CURRENCY_FORMAT_APPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Guilder ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Krona ] = CURRENCY_FORMAT_APPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Lira ] = CURRENCY_FORMAT_PREPEND_SPACE;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Peseta ] = CURRENCY_FORMAT_APPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Pound ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Wan ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Yen ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Bitcoin ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.Etherium ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.GreatBritishPound ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.CambodianRiel ] = CURRENCY_FORMAT_APPEND;
            CURRENCY_FORMAT_MAP[ BSIColumnItemNumberCurrency.NoSymbol ] = CURRENCY_FORMAT_PREPEND;
            CURRENCY_NAME_MAP = new Dictionary<BSIColumnItemNumberCurrency, string>();
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Deutschmark ] = Properties.Resources.StrCurrencyDeutschmark;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Dollar ] = Properties.Resources.StrCurrencyDollar;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Euro ] = Properties.Resources.StrCurrencyEuro;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Franc ] = Properties.Resources.StrCurrencyFranc;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Guilder ] = Properties.Resources.StrCurrencyGuilder;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Krona ] = Properties.Resources.StrCurrencyKrona;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Lira ] = Properties.Resources.StrCurrencyLira;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Peseta ] = Properties.Resources.StrCurrencyPeseta;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Pound ] = Properties.Resources.StrCurrencyPound;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Wan ] = Properties.Resources.StrCurrencyWan;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Yen ] = Properties.Resources.StrCurrencyYen;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Bitcoin ] = Properties.Resources.StrCurrencyBitcoin;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.Etherium ] = Properties.Resources.StrCurrencyEtherium;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.GreatBritishPound ] = Properties.Resources.StrCurrencyGreatBritishPound;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.CambodianRiel ] = Properties.Resources.StrCurrencyCambodianRiel;
            CURRENCY_NAME_MAP[ BSIColumnItemNumberCurrency.NoSymbol ] = Properties.Resources.StrCurrencyNoSymbol;
        }

        /// <summary>
        /// This is a plain dictionary lookup, so an enum value outside the 16 named members, such
        /// as one cast from an integer, throws KeyNotFoundException. LookupFormat and LookupName
        /// behave the same way.
        /// </summary>
        public static string LookupSymbol( BSIColumnItemNumberCurrency pCurrency ) {
            return CURRENCY_SYMBOL_MAP[pCurrency];
        }
        public static string LookupFormat( BSIColumnItemNumberCurrency pCurrency ) {
            return CURRENCY_FORMAT_MAP[pCurrency];
        }
        public static string LookupName( BSIColumnItemNumberCurrency pCurrency ) {
            return CURRENCY_NAME_MAP[pCurrency];
        }

        internal BSIColumnItemNumeric( BSIColumns pColumns, PDFDictionary pDict, int pRealIndex ) : base( pColumns, pDict, pRealIndex ) {
        }
        /// <summary>
        /// Reads the numeric settings from an XML element. Format and Currency text that is not an
        /// exact member name falls back to Normal and Dollar through the Parse helpers. Precision
        /// and Totals go through int.Parse and bool.Parse and throw on malformed text. A missing
        /// Precision element stores 0.
        /// </summary>
        internal BSIColumnItemNumeric( BSIColumns pColumns, System.Xml.Linq.XElement pXel ) : base( pColumns, pXel ) {
            System.Xml.Linq.XElement vXel;
            // Format: If we don't find a format, use the default i.e. Normal
            vXel = pXel.Element( KEY_FORMAT );
            BSIColumnItemNumberFormat vFormat = BSIColumnItemNumberFormat.Normal;
            if ( vXel != null ) {
                vFormat = ParseFormat( vXel.Value );
            }
            // The PDFName is built from the enum name, so the stored value is always one that
            // ParseFormat can read back.
            m_oDict[KEY_FORMAT] = new PDFName( vFormat.ToString(), false );
            if ( vFormat == BSIColumnItemNumberFormat.Currency ) {
                // Currency: If we don't find the currency, use the default i.e. Dollar
                vXel = pXel.Element( KEY_CURRENCY );
                BSIColumnItemNumberCurrency vCurrency = BSIColumnItemNumberCurrency.Dollar;
                if ( vXel != null ) {
                    vCurrency = ParseCurrency( vXel.Value );
                }
                m_oDict[KEY_CURRENCY] = new PDFName( vCurrency.ToString(), false );
            }
            // Precision: If we don't find the element, use default value i.e. 0
            vXel = pXel.Element( KEY_PRECISION );
            int vPrecision = 0;
            if ( vXel != null ) {
                vPrecision = int.Parse( vXel.Value );
            }
            m_oDict[KEY_PRECISION] = new PDFNumberInt( vPrecision );
            // Totals: If we don't find the element, use default value i.e. true
            vXel = pXel.Element( KEY_TOTALS );
            // The default is true, so an item with no Totals element is totaled; only an element
            // whose text parses to false stores the flag.
            bool vTotals = true;
            if ( vXel != null ) {
                vTotals = bool.Parse( vXel.Value );
            }
            if ( vTotals ) {
                // true is represented by an absent key
                m_oDict.Remove( KEY_TOTALS );
            } else {
                m_oDict[KEY_TOTALS] = new PDFBool( false );
            }
        }
        /// <summary>
        /// Elements are written in the order Format, Currency (only for the Currency format),
        /// Precision, then Totals (only when false). The XML constructor reads them by name, so
        /// their order does not matter on load. Values come from the getters, so fallbacks such as
        /// Dollar are written as explicit values.
        /// </summary>
        internal override void SaveToXml( System.Xml.XmlWriter pXmlTextWriter ) {
            base.SaveToXml( pXmlTextWriter );
            BSIColumnItemNumberFormat vFormat = Format;
            pXmlTextWriter.WriteElementString( KEY_FORMAT, vFormat.ToString() );
            if ( vFormat == BSIColumnItemNumberFormat.Currency ) {
                pXmlTextWriter.WriteElementString( KEY_CURRENCY, Currency.ToString() );
            }
            pXmlTextWriter.WriteElementString( KEY_PRECISION, Precision.ToString() );
            bool vTotals = Totals;
            if ( ! vTotals ) {
                pXmlTextWriter.WriteElementString( KEY_TOTALS, vTotals.ToString() );
            }
        }

        /// <summary>
        /// Add is used here, so pData must not already hold any of these keys, including any the
        /// base class added; a duplicate throws ArgumentException. Totals.ToString yields "False",
        /// which bool.Parse in SetData accepts.
        /// </summary>
        protected override void GetData( Dictionary<string,string> pData ) {
            base.GetData( pData );
            BSIColumnItemNumberFormat vFormat = Format;
            pData.Add( KEY_FORMAT, vFormat.ToString() );
            if (vFormat == BSIColumnItemNumberFormat.Currency ) {
                pData.Add( KEY_CURRENCY, Currency.ToString() );
            }
            pData.Add( KEY_PRECISION, Precision.ToString() );
            if (!Totals ) {
                pData.Add( KEY_TOTALS, Totals.ToString() );
            }
        }

        /// <summary>
        /// Rebuilds every numeric key from the string map. An absent Format gives Normal, an absent
        /// Currency under the Currency format gives Dollar, an absent Precision gives 2, and an
        /// absent Totals gives true. Currency is removed for any other format, so the key exists
        /// only alongside the Currency format. Malformed Precision or Totals text throws, and Edit
        /// is not called.
        /// </summary>
        protected internal override void SetData( Dictionary<string,string> pData ) {
            base.SetData( pData );
            string vStringValue;
            // Format: If we don't find a format, use the default i.e. Normal
            BSIColumnItemNumberFormat vFormat = BSIColumnItemNumberFormat.Normal;
            if ( pData.TryGetValue( KEY_FORMAT, out vStringValue ) ) {
                vFormat = ParseFormat( vStringValue );
            }
            m_oDict[KEY_FORMAT] = new PDFName( vFormat.ToString(), false );
            if ( vFormat == BSIColumnItemNumberFormat.Currency) {
                // Currency: If we don't find the currency, use the default i.e. Dollar
                BSIColumnItemNumberCurrency vCurrency = BSIColumnItemNumberCurrency.Dollar;
                if ( pData.TryGetValue( KEY_CURRENCY, out vStringValue ) ) {
                    vCurrency = ParseCurrency( vStringValue );
                }
                m_oDict[KEY_CURRENCY] = new PDFName( vCurrency.ToString(), false );
            } else {
                m_oDict.Remove( KEY_CURRENCY );
            }
            // Precision: If we don't find the element, use default value i.e. 2
            int vPrecision = 2;
            if ( pData.TryGetValue( KEY_PRECISION, out vStringValue ) ) {
                vPrecision = int.Parse( vStringValue );
            }
            m_oDict[KEY_PRECISION] = new PDFNumberInt( vPrecision );
            // Totals: If we don't find the element, use default value i.e. true
            bool vTotals = true;
            if ( pData.TryGetValue( KEY_TOTALS, out vStringValue ) ) {
                vTotals = bool.Parse( vStringValue );
            }
            if ( vTotals ) {
                // true is represented by an absent key
                m_oDict.Remove( KEY_TOTALS );
            } else {
                m_oDict[KEY_TOTALS] = new PDFBool( false );
            }
        }

        // public access properties
        public BSIColumnItemNumberFormat Format {
            get {
                // An entry that is not a PDFName, or a name that matches no member, reads as
                // Normal.
                PDFName vFormat = m_oDict[KEY_FORMAT] as PDFName;
                if ( vFormat != null ) {
                    return ParseFormat( vFormat.Value );
                }
                return BSIColumnItemNumberFormat.Normal;
            }
            set {
                m_oColumns.Edit();
                m_oDict[KEY_FORMAT] = new PDFName( value.ToString(), false );
                // Leaving the Currency format drops the stored currency, so switching back reads
                // Dollar until Currency is set again.
                if ( value != BSIColumnItemNumberFormat.Currency ) {
                    m_oDict.Remove( KEY_CURRENCY );
                }
            }
        }
        public BSIColumnItemNumberCurrency Currency {
            get {
                // Reads Dollar when the entry is not a PDFName. SaveToXml and GetData emit
                // Currency only while Format is Currency, whatever is stored here.
                PDFName vCurrency = m_oDict[KEY_CURRENCY] as PDFName;
                if ( vCurrency != null ) {
                    return ParseCurrency( vCurrency.Value ); ;
                }
                return BSIColumnItemNumberCurrency.Dollar;
            }
            set {
                m_oColumns.Edit();
                m_oDict[KEY_CURRENCY] = new PDFName( value.ToString(), false );
            }
        }
        public int Precision {
            get {
                // Any PDFNumber kind is read through ValueInt; an entry of another type gives 2.
                PDFNumber vPrecision = m_oDict[KEY_PRECISION] as PDFNumber;
                if ( vPrecision != null ) {
                    return vPrecision.ValueInt;
                }
                return 2;
            }
            set {
                // Only 0 through 8 are accepted. Any other value is ignored without an error and
                // without calling Edit, so setting 9 leaves the previous precision in place.
                if ( value >= 0 && value <= 8 ) {
                    m_oColumns.Edit();
                    m_oDict[KEY_PRECISION] = new PDFNumberInt( value );
                }
            }
        }
        public bool Totals {
            get {
                // Only an explicit PDFBool false turns totals off; an absent entry or any other
                // entry type reads as true.
                PDFBool vTotals = m_oDict[ KEY_TOTALS ] as PDFBool;
                return vTotals == null || vTotals.Value;
            }
            set {
                m_oColumns.Edit();
                if (value) {
                    // true is represented by an absent key
                    m_oDict.Remove( KEY_TOTALS );
                } else {
                    m_oDict[KEY_TOTALS] = new PDFBool( false );
                }
            }
        }

        // static utility methods
        public static BSIColumnItemNumberFormat ParseFormat( string pFormat ) {
            Type vFormatEnum = typeof( BSIColumnItemNumberFormat );
            if (Enum.IsDefined( vFormatEnum, pFormat)) {
                return (BSIColumnItemNumberFormat) Enum.Parse( vFormatEnum, pFormat );
            }
            return BSIColumnItemNumberFormat.Normal;
        }
        /// <summary>
        /// Same rules as ParseFormat, with Dollar as the fallback for any unmatched name.
        /// </summary>
        public static BSIColumnItemNumberCurrency ParseCurrency( string pCurrency ) {
            Type vCurrencyEnum = typeof( BSIColumnItemNumberCurrency );
            if ( Enum.IsDefined( vCurrencyEnum, pCurrency ) ) {
                return (BSIColumnItemNumberCurrency) Enum.Parse( vCurrencyEnum, pCurrency );
            }
            return BSIColumnItemNumberCurrency.Dollar;
        }

        // base overrides
        internal override string Subtype {
            // Returns the same subtype and Type that BSIColumnItemNumber overrides with, so both
            // report a Number column.
            get {
                return KEY_NUMBER;
            }
        }
        public override BSIColumnItemType Type {
            get {
                return BSIColumnItemType.Number;
            }
        }

        /// <summary>
        /// Produces digits for the PDF side, with no grouping or symbols, using Util.PDFUtil.NFI
        /// rather than the current culture. Percentage keeps two extra decimals because the value
        /// is a fraction. With Precision 1, 0.12345 rounds to 0.123 under the format "0.000", which
        /// displays as 12.3%.
        /// </summary>
        public String EncodeNumberForPDF( decimal pNumber ) {
            BSIColumnItemNumberFormat vFormat = Format;
            int vPrecision = Precision;
            if ( vFormat == BSIColumnItemNumberFormat.Percentage ) {
                vPrecision += 2;
            }
            // decimal.Round uses banker's rounding by default, so a midpoint goes to the even
            // digit: 2.125 at two decimals becomes 2.12, not 2.13.
            decimal vRounded = decimal.Round( pNumber, vPrecision );
            StringBuilder vNumberFormat = new StringBuilder();
            vNumberFormat.Append( '0' );
            if ( vPrecision > 0) {
                vNumberFormat.Append( '.' );
                for ( int vPrec = 0; vPrec < vPrecision; vPrec++) {
                    vNumberFormat.Append( '0' );
                }
            }
            return vRounded.ToString( vNumberFormat.ToString(), Util.PDFUtil.NFI );
        }

        /// <summary>
        /// Passes this item's Format, Currency and Precision to the static overload.
        /// </summary>
        public String EncodeNumberForDisplay( decimal pNumber ) {
            return EncodeNumberForDisplay( pNumber, Format, Currency, Precision );
        }

        /// <summary>
        /// Dispatches on format. Normal and Percentage go through FormatDefault. Currency formats
        /// the absolute value and supplies the sign separately, so the currency pattern can put it
        /// before the symbol. Separators follow the current culture because string.Format gets no
        /// provider.
        /// </summary>
        public static String EncodeNumberForDisplay( decimal pNumber, BSIColumnItemNumberFormat format, BSIColumnItemNumberCurrency currency, int precision ) {
            switch ( format ) {
            case BSIColumnItemNumberFormat.Normal:
                return FormatDefault( pNumber, precision );
            case BSIColumnItemNumberFormat.Currency: {
                // For Dollar at precision 2 and -1234.567, vValue is 1234.57 and vSign is "-". The
                // digits format becomes {0:0,0.00}, and the result is -$1,234.57 under a culture
                // that groups with commas.
                decimal vValue = decimal.Round( Math.Abs( pNumber ), precision );
                string vSign = pNumber < decimal.Zero ? "-" : "";
                string vSymbol = LookupSymbol( currency );
                string vFormat = LookupFormat( currency );
                StringBuilder vDigitsFormat = new StringBuilder();
                vDigitsFormat.Append( "{0:0" );
                // Grouping starts only at 1000 because the pattern 0,0 has two zero placeholders,
                // which would pad a value like 5 to 05.
                if ( vValue >= 1000 ) {
                    vDigitsFormat.Append( ",0" );
                }
                if ( precision > 0 ) {
                    vDigitsFormat.Append( "." );
                    for ( int vPrec = 0; vPrec < precision; vPrec++ ) {
                        vDigitsFormat.Append( '0' );
                    }
                }
                vDigitsFormat.Append( '}' );
                return string.Format( vFormat, vSign, vSymbol, string.Format( vDigitsFormat.ToString(), vValue ) );
            }
            case BSIColumnItemNumberFormat.Percentage:
                // The value is multiplied by 100 before rounding, so precision applies to the
                // percent figure: 0.1234 at precision 1 gives 12.3%.
                return string.Format( "{0}%", FormatDefault( pNumber * 100, precision ) );
            }
            return FormatDefault( pNumber, precision ); // should never get executed
        }
        /// <summary>
        /// Rounds first, then builds a {0:0[,0][.00…]} pattern. Grouping is tested on the absolute
        /// rounded value, so negatives such as -1500 are grouped too.
        /// </summary>
        private static String FormatDefault( decimal pValue, int pPrecision ) {
            decimal vValue = decimal.Round( pValue, pPrecision );
            StringBuilder vNumberFormat = new StringBuilder();
            vNumberFormat.Append( "{0:0" );
            if ( Math.Abs( vValue ) >= 1000 ) {
                vNumberFormat.Append( ",0" );
            }
            if ( pPrecision > 0 ) {
                vNumberFormat.Append( "." );
                for ( int vPrec = 0; vPrec < pPrecision; vPrec++ ) {
                    vNumberFormat.Append( '0' );
                }
            }
            vNumberFormat.Append( '}' );
            return string.Format( vNumberFormat.ToString(), vValue );
        }


        /// <summary>
        /// Accepts only digits, a decimal point and a leading sign under Util.PDFUtil.NFI. Group
        /// separators, surrounding whitespace and exponents are rejected, so display text with
        /// symbols or percent signs fails. Output from EncodeNumberForPDF, written with the same
        /// provider, parses.
        /// </summary>
        public static bool TryParse( String pValue, out decimal pDecimal ) {
            return decimal.TryParse( pValue, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, Util.PDFUtil.NFI, out pDecimal );
        }

        /// <summary>
        /// Formats with the same provider that TryParse reads, and decimal's default format never
        /// uses an exponent, so this output parses back with TryParse.
        /// </summary>
        public String ToString( decimal pDecimal ) {
            return pDecimal.ToString( Util.PDFUtil.NFI );
        }
    }
}
