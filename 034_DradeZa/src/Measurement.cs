/*
 * Formats measurement values as text according to PDF number format dictionaries, and reads and
 * writes those dictionaries. NumberFormat parses one dictionary into typed fields, filling in
 * fixed defaults for absent keys, and Rebuild writes the fields back, leaving out keys that hold
 * those defaults. NumberFormatChain holds an ordered list of these formats and passes one value
 * through them in Format. Each format but the last prints the whole-unit part of the value and
 * hands the fractional remainder on to the next one, and the last format prints what is left in
 * its decimal, fraction, round or truncate mode. Convert and ConvertSquare scale by the first
 * format's factor only.
 */
namespace DradeZa
{
    namespace Measurement
    {
        using System;
        using System.Collections;
        using System.Collections.Generic;
        using System.Globalization;
        using System.Text;
        using Mirilix.Core.Graphics;
        using DradeZa.PDFTypes;
        using DradeZa.PDFTypes.Extended;
        using DradeZa.Util;


        /// <summary>
        /// Number format object
        /// </summary>
        public class NumberFormat
        {
            /// <summary>
            /// Dictionary keys read by Parse and written by Rebuild; Type is only written, never
            /// read.
            /// </summary>
            private const string KEY_TYPE = "Type";
            private const string KEY_U = "U"; // Units
            private const string KEY_C = "C"; // Conversion Factor
            private const string KEY_F = "F"; // Decimal Mode
            private const string KEY_D = "D"; // Disired Precision
            private const string KEY_FD = "FD"; // Fraction/Decimal Conversion
            private const string KEY_RT = "RT"; // Thousands Separator
            private const string KEY_RD = "RD"; // Decimal Separator
            private const string KEY_PS = "PS"; // Prefix Separator
            private const string KEY_SS = "SS"; // Suffix Separator
            private const string KEY_O = "O";  // Units Order

            private const string NUMBER_FORMAT = "NumberFormat";

            /// <summary>
            /// Values of the F key; Parse maps any other name to Decimal, and Rebuild writes no F
            /// key for Decimal.
            /// </summary>
            private const string DECIMAL_MODE_DECIMAL = "D";
            private const string DECIMAL_MODE_FRACTION = "F";
            private const string DECIMAL_MODE_ROUND = "R";
            private const string DECIMAL_MODE_TRUNCATE = "T";

            /// <summary>
            /// Values of the O key; Rebuild writes O only for Prefix, because Suffix is what Parse
            /// assumes when O is absent.
            /// </summary>
            private const string UNITS_ORDER_S = "S";
            private const string UNITS_ORDER_P = "P";

            /// <summary>
            /// Used to resolve indirect references through GetXRefItem and to register the
            /// dictionary for editing in Rebuild.
            /// </summary>
            private Document m_oDoc;
            /// <summary>
            /// Backing dictionary: Parse reads from it and Rebuild overwrites its keys in place, so
            /// a parsed format keeps its identity as the same PDF object.
            /// </summary>
            private PDFDictionary m_oDict;
            private string m_sUnits;
            /// <summary>
            /// Multiplier applied to the incoming value at this format's step in
            /// NumberFormatChain.Format; Convert and ConvertSquare use only the first format's
            /// factor.
            /// </summary>
            private float m_fConversion;
            private NumberFormatDecimalModeEnu m_eDecimalMode;
            /// <summary>
            /// Meaning depends on the mode: in Decimal mode it is a power of ten whose exponent
            /// gives the number of decimal digits (100 gives two), in Fraction mode it is the
            /// denominator (16 gives sixteenths), and Round and Truncate ignore it.
            /// </summary>
            private int m_iPrecision;
            /// <summary>
            /// Decimal mode strips trailing zeros when this is set, and Fraction mode reduces the
            /// fraction by the greatest common divisor.
            /// </summary>
            private bool m_bTruncateOrReduce;
            /// <summary>
            /// An empty or null string turns digit grouping off in Format.
            /// </summary>
            private string m_sThousands;
            private string m_sDecimal;
            private string m_sUnitsPrefix;
            private string m_sUnitsSuffix;
            private NumberFormatUnitsOrderEnu m_eUnitsOrder;

            /// <summary>
            /// Reads every field from the given dictionary at once, so the dictionary must already
            /// hold the keys or defaults will be used.
            /// </summary>
            internal NumberFormat(Document pDoc, PDFDictionary pDict)
            {
                m_oDoc = pDoc;
                m_oDict = pDict;
                Parse();
            }

            /// <summary>
            /// Starts with an empty dictionary and does not parse, so every field keeps its zero or
            /// null value until SetDefault, LoadFromExisting or the property setters fill it.
            /// </summary>
            internal NumberFormat(Document pDoc)
            {
                m_oDoc = pDoc;
                m_oDict = new PDFDictionary();
            }

            internal PDFDictionary Dict
            {
                get { return m_oDict; }
            }

            public string Units
            {
                get { return m_sUnits; }
                set { m_sUnits = value; }
            }

            public float Conversion
            {
                get { return m_fConversion; }
                set { m_fConversion = value; }
            }

            public NumberFormatDecimalModeEnu DecimalMode
            {
                get { return m_eDecimalMode; }
                set { m_eDecimalMode = value; }
            }

            public int Precision
            {
                get { return m_iPrecision; }
                set { m_iPrecision = value; }
            }

            public bool TruncateOrReduce
            {
                get { return m_bTruncateOrReduce; }
                set { m_bTruncateOrReduce = value; }
            }

            public string Thousands
            {
                get { return m_sThousands; }
                set { m_sThousands = value; }
            }

            public string Decimal
            {
                get { return m_sDecimal; }
                set { m_sDecimal = value; }
            }

            public string UnitsPrefix
            {
                get { return m_sUnitsPrefix; }
                set { m_sUnitsPrefix = value; }
            }

            public string UnitsSuffix
            {
                get { return m_sUnitsSuffix; }
                set { m_sUnitsSuffix = value; }
            }

            public NumberFormatUnitsOrderEnu UnitsOrder
            {
                get { return m_eUnitsOrder; }
                set { m_eUnitsOrder = value; }
            }

            /// <summary>
            /// Fills the separator, units and order fields for a format that has no dictionary
            /// behind it, taking the separators from PDFUtil.NFI rather than the "," and "." that
            /// Parse falls back to. Conversion, DecimalMode and Precision are not touched here and
            /// keep whatever values they already hold.
            /// </summary>
            internal void SetDefault()
            {
                m_bTruncateOrReduce = true;
                m_sThousands = PDFUtil.NFI.NumberGroupSeparator;
                m_sDecimal = PDFUtil.NFI.NumberDecimalSeparator;
                m_sUnitsPrefix = " ";
                m_sUnits = string.Empty;
                m_sUnitsSuffix = string.Empty;
                m_eUnitsOrder = NumberFormatUnitsOrderEnu.Suffix;
            }

            /// <summary>
            /// Resolves each key through GetXRefItem so direct and indirect values are handled
            /// alike; a value of the wrong PDF type casts to null and is treated like an absent
            /// key.
            /// </summary>
            private void Parse()
            {
                PDFString str = m_oDoc.GetXRefItem(m_oDict[KEY_U]) as PDFString;
                m_sUnits = new PDFTextString(str).Value;

                // Conversion is required: when it is absent an error is reported and 1 is used,
                // and when it is NaN it becomes 0, which makes every later product in Format zero.
                PDFNumber conv = m_oDoc.GetXRefItem(m_oDict[KEY_C]) as PDFNumber;

                if (conv == null)
                {
                    PDFUtil.Report.Err("NumberFormat XRef item missing required Conversion value. Defaulting to 1.");
                    m_fConversion = 1.0f;
                }
                else
                {
                    if (float.IsNaN(conv.ValueFloat))
                    {
                        m_fConversion = 0;
                    }
                    else
                    {
                        m_fConversion = conv.ValueFloat;
                    }
                }

                PDFName name = m_oDoc.GetXRefItem(m_oDict[KEY_F]) as PDFName;

                if (name != null)
                {
                    // The default label shares the Decimal branch, so an unrecognised mode name is
                    // read as Decimal.
                    switch (name.Value)
                    {
                        case DECIMAL_MODE_DECIMAL:
                        default:
                            m_eDecimalMode = NumberFormatDecimalModeEnu.Decimal;
                            break;
                        case DECIMAL_MODE_FRACTION:
                            m_eDecimalMode = NumberFormatDecimalModeEnu.Fraction;
                            break;
                        case DECIMAL_MODE_ROUND:
                            m_eDecimalMode = NumberFormatDecimalModeEnu.Round;
                            break;
                        case DECIMAL_MODE_TRUNCATE:
                            m_eDecimalMode = NumberFormatDecimalModeEnu.Truncate;
                            break;
                    }
                }
                else
                {
                    m_eDecimalMode = NumberFormatDecimalModeEnu.Decimal;
                }

                // An explicit D wins; otherwise the default depends on the mode just parsed, which
                // is why F must be read before D.
                PDFNumber number = m_oDoc.GetXRefItem(m_oDict[KEY_D]) as PDFNumber;
                if (number != null)
                {
                    m_iPrecision = number.ValueInt;
                }
                else
                {
                    switch (m_eDecimalMode)
                    {
                        case NumberFormatDecimalModeEnu.Decimal:
                            m_iPrecision = 100;
                            break;
                        case NumberFormatDecimalModeEnu.Fraction:
                            m_iPrecision = 16;
                            break;
                        default:
                            m_iPrecision = 0;
                            break;
                    }
                }

                PDFBool fdBool = m_oDoc.GetXRefItem(m_oDict[KEY_FD]) as PDFBool;
                // An absent FD means no trimming and no reduction.
                m_bTruncateOrReduce = (fdBool != null ? fdBool.Value : false);

                PDFString rt = m_oDoc.GetXRefItem(m_oDict[KEY_RT]) as PDFString;
                // Absent separators fall back to "," and ".", the same values for which Rebuild
                // removes RT and RD, so a round trip leaves those keys absent.
                if (rt != null)
                {
                    m_sThousands = new PDFTextString(rt).Value;
                }
                else
                {
                    m_sThousands = ",";
                }

                PDFString rd = m_oDoc.GetXRefItem(m_oDict[KEY_RD]) as PDFString;
                if (rd != null)
                {
                    m_sDecimal = new PDFTextString(rd).Value;
                }
                else
                {
                    m_sDecimal = ".";
                }

                // Absent PS and SS both fall back to a single space.
                PDFString pS = m_oDoc.GetXRefItem(m_oDict[KEY_PS]) as PDFString;
                if (pS != null)
                {
                    m_sUnitsPrefix = new PDFTextString(pS).Value;
                }
                else
                {
                    m_sUnitsPrefix = " ";
                }

                PDFString sS = m_oDoc.GetXRefItem(m_oDict[KEY_SS]) as PDFString;
                if (sS != null)
                {
                    m_sUnitsSuffix = new PDFTextString(sS).Value;
                }
                else
                {
                    m_sUnitsSuffix = " ";
                }

                // The name variable is reused for O; a name other than S or P matches no case and
                // leaves m_eUnitsOrder as it was.
                name = m_oDoc.GetXRefItem(m_oDict[KEY_O]) as PDFName;
                if (name != null)
                {
                    switch (name.Value)
                    {
                        case UNITS_ORDER_S:
                            m_eUnitsOrder = NumberFormatUnitsOrderEnu.Suffix;
                            break;
                        case UNITS_ORDER_P:
                            m_eUnitsOrder = NumberFormatUnitsOrderEnu.Prefix;
                            break;
                    }
                }
                else
                {
                    m_eUnitsOrder = NumberFormatUnitsOrderEnu.Suffix;
                }
            }

            /// <summary>
            /// Writes the fields back into m_oDict and returns what a parent container should hold:
            /// the indirect reference when the dictionary is an indirect object, or the dictionary
            /// itself otherwise. Keys whose values match the parse defaults are removed rather than
            /// written.
            /// </summary>
            internal PDFObject Rebuild()
            {
                // An indirect dictionary is registered with the document through Edit before its
                // keys are rewritten.
                if (m_oDict.PDFXRefPtr != null)
                {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                }

                // Type, U and C are always written, even when the units string is empty.
                m_oDict[KEY_TYPE] = new PDFName(NUMBER_FORMAT);
                m_oDict[KEY_U] = new PDFTextString(m_sUnits).Encode();
                m_oDict[KEY_C] = PDFNumber.Create(m_fConversion);

                // D is kept only for the modes that use Precision (Fraction and Decimal); Round
                // and Truncate drop it, and Decimal drops F because an absent F parses as Decimal.
                switch (m_eDecimalMode)
                {
                    case NumberFormatDecimalModeEnu.Fraction:
                        m_oDict[KEY_F] = new PDFName(DECIMAL_MODE_FRACTION);
                        m_oDict[KEY_D] = new PDFNumberInt(m_iPrecision);
                        break;
                    case NumberFormatDecimalModeEnu.Round:
                        m_oDict[KEY_F] = new PDFName(DECIMAL_MODE_ROUND);
                        m_oDict.Remove(KEY_D);
                        break;
                    case NumberFormatDecimalModeEnu.Truncate:
                        m_oDict[KEY_F] = new PDFName(DECIMAL_MODE_TRUNCATE);
                        m_oDict.Remove(KEY_D);
                        break;
                    case NumberFormatDecimalModeEnu.Decimal:
                    default:
                        m_oDict.Remove(KEY_F);
                        m_oDict[KEY_D] = new PDFNumberInt(m_iPrecision);
                        break;
                }

                // FD is written only when true, since an absent FD parses as false.
                if (m_bTruncateOrReduce)
                {
                    m_oDict[KEY_FD] = new PDFBool(true);
                }
                else
                {
                    m_oDict.Remove(KEY_FD);
                }

                if (m_sThousands != ",")
                {
                    m_oDict[KEY_RT] = new PDFTextString(m_sThousands).Encode();
                }
                else
                {
                    m_oDict.Remove(KEY_RT);
                }

                if (m_sDecimal != ".")
                {
                    m_oDict[KEY_RD] = new PDFTextString(m_sDecimal).Encode();
                }
                else
                {
                    m_oDict.Remove(KEY_RD);
                }

                // PS and SS are removed when the value is a single space, the read default.
                if (m_sUnitsPrefix != " ")
                {
                    m_oDict[KEY_PS] = new PDFTextString(m_sUnitsPrefix).Encode();
                }
                else
                {
                    m_oDict.Remove(KEY_PS);
                }

                if (m_sUnitsSuffix != " ")
                {
                    m_oDict[KEY_SS] = new PDFTextString(m_sUnitsSuffix).Encode();
                }
                else
                {
                    m_oDict.Remove(KEY_SS);
                }

                // Suffix falls through to the default branch and removes O.
                switch (m_eUnitsOrder)
                {
                    case NumberFormatUnitsOrderEnu.Suffix:
                    default:
                        m_oDict.Remove(KEY_O);
                        break;
                    case NumberFormatUnitsOrderEnu.Prefix:
                        m_oDict[KEY_O] = new PDFName(UNITS_ORDER_P);
                        break;
                }


                // Returning the reference keeps the parent pointing at the same indirect object
                // instead of inlining a copy.
                if (m_oDict.PDFXRefPtr != null)
                {
                    return m_oDict.PDFXRefPtr;
                }
                else
                {
                    return m_oDict;
                }
            }

            /// <summary>
            /// Copies values only; this object keeps its own dictionary, so a later Rebuild writes
            /// into that dictionary and not the source's.
            /// </summary>
            internal void LoadFromExisting(NumberFormat pNumberFormat)
            {
                m_sUnits = pNumberFormat.Units;
                m_fConversion = pNumberFormat.Conversion;
                m_eDecimalMode = pNumberFormat.DecimalMode;
                m_iPrecision = pNumberFormat.Precision;
                m_bTruncateOrReduce = pNumberFormat.TruncateOrReduce;
                m_sThousands = pNumberFormat.Thousands;
                m_sDecimal = pNumberFormat.Decimal;
                m_sUnitsPrefix = pNumberFormat.UnitsPrefix;
                m_sUnitsSuffix = pNumberFormat.UnitsSuffix;
                m_eUnitsOrder = pNumberFormat.UnitsOrder;
            }
        }

        /// <summary>
        /// NumberFormat array object
        /// </summary>
        public class NumberFormatChain : IEnumerable<NumberFormat>
        {
            private Document m_oDoc;
            private List<NumberFormat> m_oNumberFormats;

            /// <summary>
            /// Builds one NumberFormat for each array element, in array order. An empty array
            /// yields a single format filled by SetDefault, so Format always has at least one step
            /// to run.
            /// </summary>
            internal NumberFormatChain(Document pDoc, PDFArray pArray)
            {
                m_oDoc = pDoc;
                m_oNumberFormats = new List<NumberFormat>();
                Parse(pArray);
                if (m_oNumberFormats.Count == 0)
                {
                    NumberFormat oNumberFormat = new NumberFormat(pDoc);
                    oNumberFormat.SetDefault();
                    m_oNumberFormats.Add(oNumberFormat);
                }
            }

            /// <summary>
            /// Leaves the list empty; callers fill it with Add or LoadFromExisting.
            /// </summary>
            internal NumberFormatChain(Document pDoc)
            {
                m_oDoc = pDoc;
                m_oNumberFormats = new List<NumberFormat>();
            }

            public int Count
            {
                get { return m_oNumberFormats.Count; }
            }

            internal void Add(NumberFormat pNumberFormat)
            {
                m_oNumberFormats.Add(pNumberFormat);
            }

            internal void Clear()
            {
                m_oNumberFormats.Clear();
            }

            public NumberFormat this[int pIndex]
            {
                get { return m_oNumberFormats[pIndex]; }
            }

            /// <summary>
            /// Both enumerators walk the list directly, so adding or clearing formats while
            /// enumerating makes the List enumerator throw.
            /// </summary>
            IEnumerator<NumberFormat> IEnumerable<NumberFormat>.GetEnumerator()
            {
                foreach (NumberFormat nf in m_oNumberFormats)
                {
                    yield return nf;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                foreach (NumberFormat nf in m_oNumberFormats)
                {
                    yield return nf;
                }
            }

            /// <summary>
            /// Each element is resolved through GetXRefItem, so the array may hold dictionaries or
            /// references to them.
            /// </summary>
            private void Parse(PDFArray pArray)
            {
                foreach (PDFObject o in pArray)
                {
                    PDFDictionary dict = m_oDoc.GetXRefItem(o) as PDFDictionary;
                    m_oNumberFormats.Add(new NumberFormat(m_oDoc, dict));
                }
            }

            /// <summary>
            /// A new array is built on every call, holding whatever each format's Rebuild returns:
            /// an indirect reference or the dictionary itself.
            /// </summary>
            internal PDFArray Rebuild()
            {
                PDFArray pdfarr = new PDFArray();
                foreach (NumberFormat nf in m_oNumberFormats)
                {
                    pdfarr.Add(nf.Rebuild());
                }
                return pdfarr;
            }

            /// <summary>
            /// Runs the value through the formats in list order. Each non-last format multiplies by
            /// its Conversion, prints the whole part, and carries the fraction on. For example,
            /// with factors 1 and 12 and units ft and in, 5.5 prints "5 ft" and carries 0.5, which
            /// the last format turns into 6 inches. Pieces are appended with no separator between
            /// them, so any spacing comes from the units prefix and suffix strings.
            /// </summary>
            public string Format(float pValue)
            {
                StringBuilder sb = new StringBuilder();
                int count = m_oNumberFormats.Count;
                for (int i = 0; i < count; i++)
                {
                    NumberFormat nf = m_oNumberFormats[i];
                    // Only the last format uses DecimalMode; the earlier ones always print a
                    // truncated whole number.
                    if (i == count - 1)
                    {
                        // last element, no recursion
                        pValue *= nf.Conversion;
                        StringBuilder number = new StringBuilder();
                        switch (nf.DecimalMode)
                        {
                            case NumberFormatDecimalModeEnu.Round:
                                // Math.Round on a double rounds halves to even, so 2.5 gives 2 and
                                // 3.5 gives 4.
                                double droundNumber = Math.Round(pValue);
                                string sround = null;
                                // The "0,0" pattern has two digit placeholders, so for values
                                // below 10 it would print a leading zero (5 as "05"); the
                                // single-placeholder pattern is used there instead.
                                if ((!string.IsNullOrEmpty(nf.Thousands)) && (droundNumber >= 10))
                                {
                                    sround = "{0:0,0}";
                                }
                                else
                                {
                                    sround = "{0:0}";
                                }
                                StringBuilder sbround = new StringBuilder();
                                sbround.AppendFormat(sround, droundNumber);
                                number.Append(UpdateDecimalAndThousands(sbround.ToString(), nf.Thousands, nf.Decimal));
                                break;
                            case NumberFormatDecimalModeEnu.Truncate:
                                // Math.Truncate drops the fraction toward zero, so 7.9 prints 7
                                // and -7.9 prints -7.
                                double dtNumber = Math.Truncate(pValue);
                                string strunc = null;
                                if ((!string.IsNullOrEmpty(nf.Thousands)) && (dtNumber >= 10))
                                {
                                    strunc = "{0:0,0}";
                                }
                                else
                                {
                                    strunc = "{0:0}";
                                }
                                StringBuilder sbtrunc = new StringBuilder();
                                sbtrunc.AppendFormat(strunc, dtNumber);
                                number.Append(UpdateDecimalAndThousands(sbtrunc.ToString(), nf.Thousands, nf.Decimal));
                                break;
                            case NumberFormatDecimalModeEnu.Decimal:
                                var sbDecimal = new StringBuilder();
                                // The format string is built as text: an integer part with or
                                // without grouping, then as many zero placeholders after the point
                                // as the loop below counts.
                                if (!string.IsNullOrEmpty(nf.Thousands) && pValue >= 10)
                                {
                                    sbDecimal.Append("{0:0,0");
                                }
                                else
                                {
                                    sbDecimal.Append("{0:0");
                                }
                                float fNum = 0;
                                // Counts divisions by ten until the value is at most 1: Precision
                                // 100 gives 100, 10, 1, two digits and "{0:0.00}", while 1 or 0
                                // gives no decimal part at all. A Precision that is not a power of
                                // ten, such as 50, still gives two digits (50, 5, 0).
                                for (int x = nf.Precision; x > 1; x /= 10)
                                {
                                    fNum++;
                                }
                                if (fNum > 0)
                                {
                                    sbDecimal.Append(".");
                                }
                                for (int j = 0; j < fNum; j++)
                                {
                                    sbDecimal.Append('0');
                                }
                                sbDecimal.Append('}');
                                string dec = null;
                                StringBuilder sbdec = new StringBuilder();
                                // With trimming on, trailing zeros are stripped and then a
                                // trailing current-culture decimal separator: "12.50" becomes
                                // "12.5", and "12.00" becomes "12." and then "12". Trimming runs
                                // before the separators are swapped, because it looks for the
                                // current culture's separator.
                                if (nf.TruncateOrReduce && fNum > 0)
                                {
                                    sbdec.AppendFormat(sbDecimal.ToString(), pValue);
                                    dec = sbdec.ToString();
                                    while (dec.EndsWith("0"))
                                    {
                                        dec = dec.Substring(0, dec.Length - 1);
                                    }
                                    if (dec.EndsWith(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                                    {
                                        dec = dec.Substring(0, dec.Length - CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Length);
                                    }
                                }
                                else
                                {
                                    sbdec.AppendFormat(sbDecimal.ToString(), pValue);
                                    dec = sbdec.ToString();
                                }
                                dec = UpdateDecimalAndThousands(dec, nf.Thousands, nf.Decimal);
                                number.Append(dec);
                                break;
                            case NumberFormatDecimalModeEnu.Fraction:
                                // The numerator is the fraction of a unit scaled by the
                                // denominator and rounded. For example, 2.75 with Precision 16
                                // gives 44 % 16 = 12, which reduces by the gcd of 4 to 3/4, and
                                // the whole part 2 prints as "2 3/4".
                                double d = pValue;
                                double precision = nf.Precision;
                                double remainder = Math.Round(((d * precision) % precision));
                                if (nf.TruncateOrReduce)
                                {
                                    double ggd = BBMath.Gcd(remainder, precision);
                                    remainder /= ggd;
                                    precision /= ggd;
                                }
                                // A fraction that rounds up to a whole unit is folded into the
                                // integer part. For example, 2.999 with Precision 16 gives 47.98 %
                                // 16, which rounds to 16, so d becomes 3.999, truncates to 3, and
                                // prints "3" with no fraction. Reduction does not change this
                                // case, since 16/16 becomes 1/1.
                                if (remainder == precision)
                                {
                                    remainder = 0;
                                    precision = 0;
                                    d++;
                                }
                                d = Math.Truncate(d);
                                // Three shapes result: a whole part with an optional " n/d" after
                                // it, a bare "n/d" when the whole part is 0, or "0" when both are
                                // zero.
                                if (d > 0)
                                {
                                    string s2 = null;
                                    if ((!string.IsNullOrEmpty(nf.Thousands)) && (d >= 10))
                                    {
                                        s2 = "{0:0,0}";
                                    }
                                    else
                                    {
                                        s2 = "{0:0}";
                                    }
                                    StringBuilder sb2 = new StringBuilder();
                                    sb2.AppendFormat(s2, d);
                                    number.Append(UpdateDecimalAndThousands(sb2.ToString(), nf.Thousands, nf.Decimal));
                                    if (remainder > 0)
                                    {
                                        number.AppendFormat(" {0:0}/{1:0}", remainder, precision);
                                    }
                                }
                                else if (remainder > 0)
                                {
                                    number.AppendFormat("{0:0}/{1:0}", remainder, precision);
                                }
                                else
                                {
                                    number.Append('0');
                                }
                                break;
                            default:
                                break;
                        }
                        // Units are appended only when some text was produced, so a mode that
                        // matches no case prints nothing, units included.
                        if (number.Length > 0)
                        {
                            switch (nf.UnitsOrder)
                            {
                                case NumberFormatUnitsOrderEnu.Prefix:
                                    sb.Append(nf.UnitsPrefix);
                                    sb.Append(nf.Units);
                                    sb.Append(nf.UnitsSuffix);
                                    sb.Append(number.ToString());
                                    break;
                                case NumberFormatUnitsOrderEnu.Suffix:
                                    sb.Append(number.ToString());
                                    sb.Append(nf.UnitsPrefix);
                                    sb.Append(nf.Units);
                                    sb.Append(nf.UnitsSuffix);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // not the last element, carry the remainder to the next format
                        pValue *= nf.Conversion;
                        // The whole part is printed by this format and the fraction becomes the
                        // input of the next format, which applies its own Conversion; a fraction
                        // within 0.0001 of zero is treated as zero so float noise does not surface
                        // as a tiny remainder.
                        double major = Math.Truncate(pValue);
                        double minor = pValue - major;
                        if (BBMath.Compare(minor, 0, 0.0001) != 0)
                        {
                            pValue = (float)minor;
                        }
                        else
                        {
                            pValue = 0;
                        }

                        // if the next number format is in fraction mode, we should make sure we didn't round/truncate up a unit
                        NumberFormat nextnf = m_oNumberFormats[i + 1];
                        if (nextnf.DecimalMode == NumberFormatDecimalModeEnu.Fraction)
                        {
                            double d = pValue * nextnf.Conversion;
                            double precision = nextnf.Precision;
                            if (Math.Round(((d * precision) % precision)) == precision)
                            {
                                d++;
                                while (d >= nextnf.Conversion)
                                {
                                    d -= nextnf.Conversion;
                                    major++;
                                }
                                d = (float)Math.Truncate(d);
                                pValue = (float)(d / nextnf.Conversion);
                            }
                        }

                        // Prefix order puts the units text before the whole number and Suffix
                        // order after it; any other order value prints nothing for this step.
                        switch (nf.UnitsOrder)
                        {
                            case NumberFormatUnitsOrderEnu.Prefix:
                                sb.Append(nf.UnitsPrefix);
                                sb.Append(nf.Units);
                                sb.Append(nf.UnitsSuffix);
                                string s1 = null;
                                if ((!string.IsNullOrEmpty(nf.Thousands)) && (major >= 10))
                                {
                                    s1 = "{0:0,0}";
                                }
                                else
                                {
                                    s1 = "{0:0}";
                                }
                                StringBuilder sb1 = new StringBuilder();
                                sb1.AppendFormat(s1, major);
                                sb.Append(UpdateDecimalAndThousands(sb1.ToString(), nf.Thousands, nf.Decimal));
                                break;
                            case NumberFormatUnitsOrderEnu.Suffix:
                                string s2 = null;
                                if ((!string.IsNullOrEmpty(nf.Thousands)) && (major >= 10))
                                {
                                    s2 = "{0:0,0}";
                                }
                                else
                                {
                                    s2 = "{0:0}";
                                }
                                StringBuilder sb2 = new StringBuilder();
                                sb2.AppendFormat(s2, major);
                                sb.Append(UpdateDecimalAndThousands(sb2.ToString(), nf.Thousands, nf.Decimal));
                                sb.Append(nf.UnitsPrefix);
                                sb.Append(nf.Units);
                                sb.Append(nf.UnitsSuffix);
                                break;
                        }
                    }
                }

                // Non-breaking spaces, which some cultures use as group separators, become plain
                // spaces, and Trim removes outer whitespace such as the default " " units prefix
                // or suffix at either end of the result.
                sb.Replace('\u00A0', ' ');
                return sb.ToString().Trim();
            }

            /// <summary>
            /// Swaps PDFUtil.NFI's decimal and group separators in pString for the given ones, and
            /// returns the input unchanged when both already match. The scan is a single pass that
            /// checks for the decimal separator first at each position and does not re-read text it
            /// has written. So exchanging the two separators works: with NFI using "," and ".",
            /// "1,234.5" with pThousands "." and pDecimal "," gives "1.234,5".
            /// </summary>
            private string UpdateDecimalAndThousands(string pString, string pThousands, string pDecimal)
            {
                int j;
                bool match;
                var decimalSep = PDFUtil.NFI.NumberDecimalSeparator;
                var thousandSep = PDFUtil.NFI.NumberGroupSeparator;
                if (pThousands == thousandSep && pDecimal == decimalSep) return pString;
                var sb = new StringBuilder();
                for (int i = 0; i < pString.Length; i++)
                {
                    match = true;
                    for (j = 0; j < decimalSep.Length; j++)
                    {
                        if (decimalSep[j] != pString[i + j])
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        sb.Append(pDecimal);
                        i += decimalSep.Length - 1;
                    }
                    else
                    {
                        match = true;
                        for (j = 0; j < thousandSep.Length; j++)
                        {
                            if (thousandSep[j] != pString[i + j])
                            {
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            sb.Append(pThousands);
                            i += thousandSep.Length - 1;
                        }
                        else
                        {
                            sb.Append(pString[i]);
                        }
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Uses only the first format's factor, ignoring the rest of the chain, and returns the
            /// value unchanged when the chain is empty.
            /// </summary>
            public float Convert(float pValue)
            {
                if (m_oNumberFormats.Count > 0)
                {
                    return pValue * m_oNumberFormats[0].Conversion;
                }
                else
                {
                    return pValue;
                }
            }

            /// <summary>
            /// Applies the first factor twice so areas scale as the square of the length
            /// conversion: a factor of 2 multiplies an area by 4.
            /// </summary>
            public float ConvertSquare(float pValue)
            {
                if (m_oNumberFormats.Count > 0)
                {
                    return pValue * m_oNumberFormats[0].Conversion * m_oNumberFormats[0].Conversion;
                }
                else
                {
                    return pValue;
                }
            }

            /// <summary>
            /// Appends fresh copies with their own empty dictionaries to the current list without
            /// clearing it, so a caller that wants a replacement calls Clear first.
            /// </summary>
            internal void LoadFromExisting(NumberFormatChain pNumberFormatChain)
            {
                foreach (NumberFormat nf in pNumberFormatChain)
                {
                    NumberFormat oNewNumberFormat = new NumberFormat(m_oDoc);
                    oNewNumberFormat.LoadFromExisting(nf);
                    m_oNumberFormats.Add(oNewNumberFormat);
                }
            }

            /// <summary>
            /// Compares only the count and the Precision of each pair in order; units, factors and
            /// modes are ignored, and a null argument gives false.
            /// </summary>
            public bool PrecisionEquals(NumberFormatChain pOther)
            {
                if (pOther == null || this.Count != pOther.Count) return false;
                bool result = true;
                for (int i = 0; i < m_oNumberFormats.Count; i++)
                {
                    if (m_oNumberFormats[i].Precision != pOther.m_oNumberFormats[i].Precision)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }

        }
    }
}
