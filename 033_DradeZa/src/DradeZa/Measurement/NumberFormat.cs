/*
 * Holds a set of number-format settings (units text, conversion factor, decimal mode, precision,
 * separators, unit prefix and suffix, and units order) and maps them to and from a PDF dictionary.
 * The dictionary constructor calls Load, which reads keys U, C, F, D, FD, RT, RD, PS, SS and O and
 * supplies defaults for absent optional ones. Save writes the fields back and removes any optional
 * key whose value equals the default Load would supply, so on reload those keys yield the same
 * values. The empty-dictionary constructor skips Load, so callers set fields, for example through
 * SetLocaleDefaults and the properties, before calling Save. CopyFrom copies only the settings and
 * keeps this instance's document and dictionary.
 */
namespace DradeZa.Measurement
{
    using DradeZa.Content;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.ToolSets;
    using DradeZa.Util;
    using System;

    public class NumberFormat
    {
        // Fields
        private Document document;
        /// <summary>
        /// Load reads from this object and Save rewrites keys in it in place, so Save returns this
        /// same dictionary unless its ᐂ() result is non-null.
        /// </summary>
        private PDFDictionary dictionary;
        private NumberFormatDecimalModeEnu decimalMode;
        /// <summary>
        /// Read from D; when D is absent, Load picks 100 for Decimal, 16 for Fraction and 0 for
        /// Round or Truncate.
        /// </summary>
        private int precision;
        private NumberFormatUnitsOrderEnu unitsOrder;
        private string units;
        private float conversion;
        private bool truncateOrReduce;
        /// <summary>
        /// Load defaults these to "," and "." when RT and RD are absent, and Save compares against
        /// the same literals to decide whether to write RT and RD.
        /// </summary>
        private string thousands;
        private string decimalSeparator;
        /// <summary>
        /// Both default to a single space in Load, and Save omits PS or SS when the value is
        /// exactly one space.
        /// </summary>
        private string unitsPrefix;
        private string unitsSuffix;

        // Methods
        internal NumberFormat(Document pDoc)
        {
            // Load is not called, so every setting field keeps its C# default (null strings, zero
            // numbers) until it is assigned.
            this.document = pDoc;
            this.dictionary = new PDFDictionary();
        }

        internal NumberFormat(Document pDoc, PDFDictionary pDict)
        {
            this.document = pDoc;
            this.dictionary = pDict;
            // Load runs at once and reads C without a null check, so the dictionary must already
            // hold a C number.
            this.Load();
        }

        internal PDFDictionary GetDictionary()
        {
            return this.dictionary;
        }

        /// <summary>
        /// Takes the separators from PDFUtil.NFI rather than the "," and "." that Load assumes, and
        /// sets truncateOrReduce to true, so Save writes FD. An empty suffix is not the single
        /// space Save treats as the default, so Save writes SS as well. Units, conversion, mode and
        /// precision are left unchanged.
        /// </summary>
        internal void SetLocaleDefaults()
        {
            this.truncateOrReduce = true;
            this.thousands = PDFUtil.NFI.NumberGroupSeparator;
            this.decimalSeparator = PDFUtil.NFI.NumberDecimalSeparator;
            this.unitsPrefix = " ";
            this.unitsSuffix = "";
            this.unitsOrder = NumberFormatUnitsOrderEnu.Suffix;
        }

        private void Load()
        {
            // Each key's value goes through document.ovo before the as-cast, so a result that is
            // not of the cast type becomes null here.
            PDFString str = this.document.ovo(this.dictionary["U"]) as PDFString;
            this.units = new PDFTextString(str).Value;
            PDFNumber number = this.document.ovo(this.dictionary["C"]) as PDFNumber;
            this.conversion = number.ValueFloat;
            PDFName modeName = this.document.ovo(this.dictionary["F"]) as PDFName;
            // A missing F, or a name other than F, R or T, selects Decimal mode, because a null
            // string falls through to default.
            switch ((modeName != null) ? modeName.Value : null)
            {
                case "F":
                    this.decimalMode = NumberFormatDecimalModeEnu.Fraction;
                    break;

                case "R":
                    this.decimalMode = NumberFormatDecimalModeEnu.Round;
                    break;

                case "T":
                    this.decimalMode = NumberFormatDecimalModeEnu.Truncate;
                    break;

                default:
                    this.decimalMode = NumberFormatDecimalModeEnu.Decimal;
                    break;
            }
            // D is read after F because its default depends on the chosen mode; for example, F =
            // /F with no D gives a precision of 16.
            PDFNumber number2 = this.document.ovo(this.dictionary["D"]) as PDFNumber;
            if (number2 != null)
            {
                this.precision = number2.ValueInt;
            }
            else
            {
                switch (this.decimalMode)
                {
                    case NumberFormatDecimalModeEnu.Decimal:
                        this.precision = 100;
                        break;

                    case NumberFormatDecimalModeEnu.Fraction:
                        this.precision = 0x10;
                        break;

                    default:
                        this.precision = 0;
                        break;
                }
            }
            PDFBool @bool = this.document.ovo(this.dictionary["FD"]) as PDFBool;
            // An FD that is absent or not a boolean means false.
            this.truncateOrReduce = (@bool != null) ? @bool.Value : false;
            PDFString str2 = this.document.ovo(this.dictionary["RT"]) as PDFString;
            if (str2 != null)
            {
                this.thousands = new PDFTextString(str2).Value;
            }
            else
            {
                this.thousands = ",";
            }
            PDFString str3 = this.document.ovo(this.dictionary["RD"]) as PDFString;
            if (str3 != null)
            {
                this.decimalSeparator = new PDFTextString(str3).Value;
            }
            else
            {
                this.decimalSeparator = ".";
            }
            PDFString str4 = this.document.ovo(this.dictionary["PS"]) as PDFString;
            if (str4 != null)
            {
                this.unitsPrefix = new PDFTextString(str4).Value;
            }
            else
            {
                this.unitsPrefix = " ";
            }
            PDFString str5 = this.document.ovo(this.dictionary["SS"]) as PDFString;
            if (str5 != null)
            {
                this.unitsSuffix = new PDFTextString(str5).Value;
            }
            else
            {
                this.unitsSuffix = " ";
            }
            // O accepts S or P, and an absent O gives Suffix. Any other name returns early and
            // leaves unitsOrder as it was.
            PDFName name = this.document.ovo(this.dictionary["O"]) as PDFName;
            if (name != null)
            {
                switch (name.Value)
                {
                    case "S":
                        {
                            this.unitsOrder = NumberFormatUnitsOrderEnu.Suffix;
                            return;
                        }
                    case "P":
                        {
                            this.unitsOrder = NumberFormatUnitsOrderEnu.Prefix;
                            return;
                        }
                    default:
                        {
                            return;
                        }
                }
            }
            this.unitsOrder = NumberFormatUnitsOrderEnu.Suffix;
        }

        internal PDFObject Save()
        {
            // When ᐂ() is non-null, it is passed to document.ᐁ before any keys are written, and it
            // is also what the method returns at the end.
            if (this.dictionary.ᐂ() != null)
            {
                this.document.ᐁ(this.dictionary.ᐂ());
            }
            // Type, U and C are always written, and U is encoded as a text string.
            this.dictionary["Type"] = new PDFName("NumberFormat", false);
            this.dictionary["U"] = new PDFTextString(this.units).Encode();
            this.dictionary["C"] = new PDFNumber(this.conversion);
            // F and D are handled as a pair. Decimal drops F but keeps D, Fraction writes both,
            // and Round and Truncate write F and drop D. So Round with a precision of 3 reloads
            // with a precision of 0.
            switch (this.decimalMode)
            {
                case NumberFormatDecimalModeEnu.Decimal:
                    this.dictionary.Remove("F");
                    this.dictionary["D"] = new PDFNumber(this.precision);
                    break;

                case NumberFormatDecimalModeEnu.Fraction:
                    this.dictionary["F"] = new PDFName("F", false);
                    this.dictionary["D"] = new PDFNumber(this.precision);
                    break;

                case NumberFormatDecimalModeEnu.Round:
                    this.dictionary["F"] = new PDFName("R", false);
                    this.dictionary.Remove("D");
                    break;

                case NumberFormatDecimalModeEnu.Truncate:
                    this.dictionary["F"] = new PDFName("T", false);
                    this.dictionary.Remove("D");
                    break;
            }
            // FD is stored only when true, which matches Load's false default.
            if (this.truncateOrReduce)
            {
                this.dictionary["FD"] = new PDFBool(true);
            }
            else
            {
                this.dictionary.Remove("FD");
            }
            // In C#, != on strings compares contents, so a value equal to the default literal is
            // left out; for example, thousands "," removes an RT that the source dictionary had.
            if (this.thousands != ",")
            {
                this.dictionary["RT"] = new PDFTextString(this.thousands).Encode();
            }
            else
            {
                this.dictionary.Remove("RT");
            }
            if (this.decimalSeparator != ".")
            {
                this.dictionary["RD"] = new PDFTextString(this.decimalSeparator).Encode();
            }
            else
            {
                this.dictionary.Remove("RD");
            }
            // A single space is the default on both sides, so only other values, including the
            // empty string, are written.
            if (this.unitsPrefix != " ")
            {
                this.dictionary["PS"] = new PDFTextString(this.unitsPrefix).Encode();
            }
            else
            {
                this.dictionary.Remove("PS");
            }
            if (this.unitsSuffix != " ")
            {
                this.dictionary["SS"] = new PDFTextString(this.unitsSuffix).Encode();
            }
            else
            {
                this.dictionary.Remove("SS");
            }
            // Suffix is expressed by leaving O out, and only Prefix writes /P.
            switch (this.unitsOrder)
            {
                case NumberFormatUnitsOrderEnu.Suffix:
                    this.dictionary.Remove("O");
                    break;

                case NumberFormatUnitsOrderEnu.Prefix:
                    this.dictionary["O"] = new PDFName("P", false);
                    break;
            }
            if (this.dictionary.ᐂ() != null)
            {
                return this.dictionary.ᐂ();
            }
            return this.dictionary;
        }

        /// <summary>
        /// Reads each setting through the other instance's properties. The document and dictionary
        /// stay this instance's own, so a later Save writes the copied values into this dictionary.
        /// </summary>
        internal void CopyFrom(NumberFormat other)
        {
            this.units = other.Units;
            this.conversion = other.Conversion;
            this.decimalMode = other.DecimalMode;
            this.precision = other.Precision;
            this.truncateOrReduce = other.TruncateOrReduce;
            this.thousands = other.Thousands;
            this.decimalSeparator = other.Decimal;
            this.unitsPrefix = other.UnitsPrefix;
            this.unitsSuffix = other.UnitsSuffix;
            this.unitsOrder = other.UnitsOrder;
        }

        // Properties
        public float Conversion
        {
            get
            {
                return this.conversion;
            }
            set
            {
                this.conversion = value;
            }
        }

        public NumberFormatDecimalModeEnu DecimalMode
        {
            get
            {
                return this.decimalMode;
            }
            set
            {
                this.decimalMode = value;
            }
        }

        /// <summary>
        /// Returns the decimal separator string stored under RD, not the decimal mode.
        /// </summary>
        public string Decimal
        {
            get
            {
                return this.decimalSeparator;
            }
            set
            {
                this.decimalSeparator = value;
            }
        }

        /// <summary>
        /// The meaning of Precision depends on DecimalMode, and Save writes it only in Decimal and
        /// Fraction modes.
        /// </summary>
        public int Precision
        {
            get
            {
                return this.precision;
            }
            set
            {
                this.precision = value;
            }
        }

        public string Thousands
        {
            get
            {
                return this.thousands;
            }
            set
            {
                this.thousands = value;
            }
        }

        public bool TruncateOrReduce
        {
            get
            {
                return this.truncateOrReduce;
            }
            set
            {
                this.truncateOrReduce = value;
            }
        }

        public string Units
        {
            get
            {
                return this.units;
            }
            set
            {
                this.units = value;
            }
        }

        public string UnitsPrefix
        {
            get
            {
                return this.unitsPrefix;
            }
            set
            {
                this.unitsPrefix = value;
            }
        }

        public string UnitsSuffix
        {
            get
            {
                return this.unitsSuffix;
            }
            set
            {
                this.unitsSuffix = value;
            }
        }

        public NumberFormatUnitsOrderEnu UnitsOrder
        {
            get
            {
                return this.unitsOrder;
            }
            set
            {
                this.unitsOrder = value;
            }
        }
    }
}
