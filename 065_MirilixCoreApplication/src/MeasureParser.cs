/*
 * Parses measurement text into IMeasurementValue objects: plain decimals with an optional unit, or
 * feet-and-inch values. The MeasureParser constructor builds a list of alternative grammars from
 * small combinators (sequence, disjunction, optional) and the helper parsers below. It picks a
 * foot-and-inch set when any supplied unit is flagged foot-and-inch, and a smaller decimal set
 * otherwise. Parse(string) trims the input, wraps it in a ParseState and hands it to that list.
 * Each alternative's lambda then turns the pieces its sequence matched into a value, reading them
 * by list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Parser;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The constructor fills the inherited m_listParsers once. DecimalPrecision and IsFootAndInch
    /// stay settable and are read again each time a value is built.
    /// </summary>
    public class MeasureParser : DisjunctionParser
    {
        /// <summary>
        /// Holds a digit count, not a power of ten, because the constructor passes the argument
        /// through CheckPercision.
        /// </summary>
        public int DecimalPrecision { get; set; }

        /// <summary>
        /// Not set by the constructor. DefaultValue and the bare-number lambda in the foot-and-inch
        /// grammar read it on each use, so changing it later changes what those return.
        /// </summary>
        public bool IsFootAndInch { get; set; }

        /// <summary>
        /// Builds a fresh zero value on every read, in the current mode and precision. Parse
        /// returns it for null or blank input.
        /// </summary>
        public IMeasurementValue DefaultValue
        {
            get
            {
                return IsFootAndInch ? (IMeasurementValue) new FootAndInchValue(0f, DecimalPrecision) : new DecimalValue(0f, DecimalPrecision);
            }
        }

        public MeasureParser(List<MeasureUnit> units, int decimalPrecision)
        {
            // Normalises before the lambdas below capture it through this. For example, 1000
            // becomes 3.
            DecimalPrecision = CheckPercision(decimalPrecision);

            // Any one unit flagged IsFootAndInch switches the whole grammar. An empty list falls
            // to the decimal grammar, whose UnitsParser then has no unit alternatives to match.
            if (units.FirstOrDefault(i => i.IsFootAndInch) != null)
            {
                m_listParsers = new List<Parser>
                {
                    new JustInchesParser(false),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new RealParser(8, 6),
                            new UnitsParser(units),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // A number followed by one of the supplied units, for example "2.5 mm"
                            // with an mm unit. UnitsParser yields the MeasureUnit itself as
                            // list[1].
                            return new DecimalValue((float) list[0], list[1] as MeasureUnit, DecimalPrecision);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new IntegerFeetParser(),
                            new SeparatorParser(),
                            new InchesParser()
                        },
                        (List<object> list) =>
                        {
                            // Feet, a separator, then an inch amount; list[1] is the separator's
                            // output and is ignored. InchesParser has already built the Inches, so
                            // no arithmetic happens here.
                            int feet = (int) list[0];
                            Inches inches = (Inches) list[2];

                            return new FootAndInchValue(feet, inches);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new IntegerFeetParser(),
                            new SeparatorParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // Feet followed by a separator and nothing else. The boxed int must be
                            // unboxed as int before converting to float, since a direct (float)
                            // cast on a boxed int throws.
                            return new FootAndInchValue((float) (int) list[0], DecimalPrecision);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new RealParser(8, 6),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // A bare number's meaning depends on IsFootAndInch at parse time. With
                            // it set, "5.5" becomes a foot-and-inch value; otherwise it becomes a
                            // plain decimal with no unit.
                            return IsFootAndInch ? (object) new FootAndInchValue((float) list[0], DecimalPrecision) : new DecimalValue((float) list[0], DecimalPrecision);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new FractionalFeetParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // FractionalFeetParser already returns a FootAndInchValue (or null),
                            // so it is passed through unchanged.
                            return list[0];
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new IntegerFeetParser(),
                            new InchesParser()
                        },
                        (List<object> list) =>
                        {
                            // Feet directly followed by inches with no separator, such as "5'3\"".
                            // IntegerFeetParser's feet marker is optional, so "5 3\"" fits as
                            // well, with the inches at index 1 here.
                            int feet = (int) list[0];
                            Inches inches = (Inches) list[1];

                            return new FootAndInchValue(feet, inches);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new IntegerFeetParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // Whole feet alone, for example "5'", held as a float foot count.
                            return new FootAndInchValue((float) (int) list[0], DecimalPrecision);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new DecimalFeetParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // DecimalFeetParser returns a finished FootAndInchValue, so nothing is
                            // converted here.
                            return list[0];
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new FractionParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // The fraction comes back as a KeyValuePair of numerator (Key) and
                            // denominator (Value). Casting Key to float first forces float
                            // division, so "3/4" gives 0.75 rather than the integer result 0.
                            if (list[0] is KeyValuePair<int, int> fraction)
                            {
                                return new DecimalValue((float) fraction.Key / fraction.Value, null, DecimalPrecision);
                            }

                            // Reached only if FractionParser produced something other than the
                            // expected pair. The sequence then yields null as its value.
                            return null;
                        }
                    )
                };
            }
            else
            {
                m_listParsers = new List<Parser>
                {
                    new SequenceParser(
                        new List<Parser>
                        {
                            new RealParser(8, 6),
                            new UnitsParser(units),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // Same number-plus-unit form as in the foot-and-inch grammar, for
                            // example "12 cm" returning a DecimalValue tagged with that unit.
                            return new DecimalValue((float) list[0], list[1] as MeasureUnit, DecimalPrecision);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new RealParser(8, 6),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // A bare number becomes a unitless DecimalValue.
                            return new DecimalValue((float) list[0], null, DecimalPrecision);
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new RealParser(8, 0),
                            new WhiteSpaceParser(),
                            new FractionParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // A mixed number such as "2 1/2": lead 2 plus 1/2 gives 2.5. list[1]
                            // is the whitespace match and is skipped. The pattern checks protect
                            // against a list that is shorter or holds other types.
                            if (list.Count >= 3 && list[0] is float lead &&
                                list[2] is KeyValuePair<int, int> fraction)
                            {
                                return new DecimalValue(lead + ((float) fraction.Key / fraction.Value), null,
                                    DecimalPrecision);
                            }

                            // Yields null when the matched pieces are not a float and a fraction
                            // pair.
                            return null;
                        }
                    ),

                    new SequenceParser(
                        new List<Parser>
                        {
                            new FractionParser(),
                            new EndOfLineParser()
                        },
                        (List<object> list) =>
                        {
                            // A lone fraction such as "1/8" gives 0.125, with no unit.
                            if (list[0] is KeyValuePair<int, int> fraction)
                            {
                                return new DecimalValue((float) fraction.Key / fraction.Value, null, DecimalPrecision);
                            }

                            return null;
                        }
                    )
                };
            }
        }

        /// <summary>
        /// Maps a power of ten from 10 to 1,000,000,000 onto its exponent, so 100 becomes 2. Any
        /// other value, including 1 and values already given as digit counts such as 4, is returned
        /// unchanged.
        /// </summary>
        private int CheckPercision(int pDecimalPrecision)
        {
            switch (pDecimalPrecision)
            {
                case 10:
                    return 1;
                case 100:
                    return 2;
                case 1000:
                    return 3;
                case 10000:
                    return 4;
                case 100000:
                    return 5;
                case 1000000:
                    return 6;
                case 10000000:
                    return 7;
                case 100000000:
                    return 8;
                case 1000000000:
                    return 9;
            }

            return pDecimalPrecision;
        }

        public IMeasurementValue Parse(string input)
        {
            // Blank input yields a zero value rather than null, and never reaches the grammar.
            if (string.IsNullOrWhiteSpace(input))
            {
                return DefaultValue;
            }

            // Outer whitespace is removed before NumberUtil.TrimNumericString runs, and parsing
            // starts at position 0.
            ParseState tokens = new ParseState(NumberUtil.TrimNumericString(input.Trim()), 0);

            if (Parse(tokens, out object output))
            {
                // This cast relies on every alternative producing an IMeasurementValue or null.
                return (IMeasurementValue) output;
            }

            // Returns null, not DefaultValue, when no alternative matches, so callers can tell bad
            // input apart from blank input.
            return null;
        }

        /// <summary>
        /// With optional set, the inch marker may be left out. With it clear, a marker must be
        /// present.
        /// </summary>
        public static Parser InchUnits(bool optional)
        {
            return optional ? new OptionalParser(new InchUnitParser()) : (Parser) new InchUnitParser();
        }

        /// <summary>
        /// Same choice as InchUnits, for the feet marker.
        /// </summary>
        public static Parser FeetUnits(bool optional)
        {
            return optional ? new OptionalParser(new FeetUnitParser()) : (Parser) new FeetUnitParser();
        }
    }

    /// <summary>
    /// Matches a double quote, or "in" with at most one leading space. It passes null as the create
    /// function, so no value is built from the marker.
    /// </summary>
    public class InchUnitParser : DisjunctionParser
    {
        public InchUnitParser() : base(new List<Parser>
            {
                new CharParser('"'),
                new SequenceParser(
                    new List<Parser>
                    {
                        new OptionalParser(new CharParser(' ')),
                        new StringParser("in")
                    },
                    null
                )
            },
            null
        )
        {
        }
    }

    /// <summary>
    /// Matches an apostrophe, or "ft" with at most one leading space.
    /// </summary>
    public class FeetUnitParser : DisjunctionParser
    {
        public FeetUnitParser() : base(new List<Parser>
            {
                new CharParser('\''),
                new SequenceParser(
                    new List<Parser>
                    {
                        new OptionalParser(new CharParser(' ')),
                        new StringParser("ft")
                    },
                    null
                )
            },
            null
        )
        {
        }
    }

    /// <summary>
    /// Matches the unit's ToString text but reports the MeasureUnit object itself as output, so
    /// callers get the unit rather than the string.
    /// </summary>
    public class UnitParser : StringParser
    {
        private readonly MeasureUnit m_measureUnit;

        public UnitParser(MeasureUnit unit) : base(unit.ToString())
        {
            m_measureUnit = unit;
        }

        public override bool Parse(ParseState toks, out object output)
        {
            // The matched string from the base parser is thrown away; only success matters.
            if (base.Parse(toks, out _))
            {
                output = m_measureUnit;
                return true;
            }

            output = null;
            return false;
        }
    }

    /// <summary>
    /// Matches an optional single space followed by any one supplied unit. It sets the inherited
    /// fields directly instead of passing them to a base constructor.
    /// </summary>
    public class UnitsParser : SequenceParser
    {
        public UnitsParser(List<MeasureUnit> units)
        {
            List<Parser> unitParsers = new List<Parser>();

            foreach (MeasureUnit unitType in units)
            {
                unitParsers.Add(new UnitParser(unitType));
            }

            m_listParsers = new List<Parser>
            {
                new OptionalParser(new CharParser(' ')),
                new DisjunctionParser(unitParsers, null)
            };
            // Index 1 is the disjunction's output, the MeasureUnit reported by UnitParser; index 0
            // is the optional space.
            m_funcCreate = (List<object> list) => { return list[1]; };
        }
    }

    /// <summary>
    /// An integer with an optional feet marker. It returns the boxed int alone, which is why
    /// callers cast list[0] to int.
    /// </summary>
    internal class IntegerFeetParser : SequenceParser
    {
        public IntegerFeetParser() : base(
            new List<Parser>
            {
                new IntegerParser(5),
                MeasureParser.FeetUnits(true)
            },
            (List<object> list) =>
            {
                return list[0];
            }
        )
        {
        }
    }

    internal class DecimalFeetParser : SequenceParser
    {
        public DecimalFeetParser() : base(
            new List<Parser>
            {
                new RealParser(5, 4),
                MeasureParser.FeetUnits(true)
            },
            (List<object> list) =>
            {
                // A real number of feet with an optional marker, for example "2.75'". Unlike the
                // constructor's own lambdas, it passes a fixed 10000 instead of DecimalPrecision.
                return new FootAndInchValue((float) list[0], 10000);
            }
        )
        {
        }
    }

    internal class FractionalFeetParser : DisjunctionParser
    {
        /// <summary>
        /// Two forms: a whole-plus-fraction foot amount with an optional marker, or a lone fraction
        /// that must carry a feet marker. The marker requirement keeps a bare "1/2" from being read
        /// as feet.
        /// </summary>
        public FractionalFeetParser() : base(new List<Parser>
            {
                new SequenceParser(
                    new List<Parser>
                    {
                        new IntegerFeetParser(),
                        new CharParser(' '),
                        new FractionParser(),
                        MeasureParser.FeetUnits(true)
                    },
                    (List<object> list) =>
                    {
                        // The feet part must be followed by exactly one space, then the fraction.
                        // For example, "2 1/2'" gives 2 + 1/2 = 2.5 feet.
                        if (list[2] is KeyValuePair<int, int> fraction)
                        {
                            // The boxed int is unboxed as int, then widened to float for the sum.
                            float lead  = (int) list[0];
                            float num   = fraction.Key;
                            float denom = fraction.Value;

                            return new FootAndInchValue(lead + num / denom, 10000);
                        }

                        return null;
                    }
                ),
                new SequenceParser(
                    new List<Parser>
                    {
                        new FractionParser(),
                        MeasureParser.FeetUnits(false)
                    },
                    (List<object> list) =>
                    {
                        // For example "3/4 ft" gives 0.75 feet. Without the feet unit this
                        // sequence does not match.
                        if (list[0] is KeyValuePair<int, int> fraction)
                        {
                            float num   = fraction.Key;
                            float denom = fraction.Value;

                            return new FootAndInchValue(num / denom, 10000);
                        }

                        return null;
                    }
                )
            },
            null
        )
        {
        }
    }

    /// <summary>
    /// Four inch forms, each of which must end the input: whole plus fraction ("3 1/2\""), real
    /// ("3.25\""), fraction ("1/2\"") and whole ("3\""). isUnitOptional decides whether the marker
    /// is required.
    /// </summary>
    public class InchesParser : DisjunctionParser
    {
        public InchesParser(bool isUnitOptional = true) : base(new List<Parser>
            {
                new SequenceParser(
                    new List<Parser>
                    {
                        new PositiveIntegerParser(2, false),
                        new CharParser(' '),
                        new FractionParser(),
                        MeasureParser.InchUnits(isUnitOptional),
                        new EndOfLineParser()
                    },
                    (List<object> list) => { return CreateInchesValue((int) list[0], list[2]); }
                ),
                new SequenceParser(
                    new List<Parser>
                    {
                        new PositiveRealParser(5, 6),
                        MeasureParser.InchUnits(isUnitOptional),
                        new EndOfLineParser()
                    },
                    (List<object> list) => { return new Inches((float) list[0], 10000); }
                ),
                new SequenceParser(
                    new List<Parser>
                    {
                        new FractionParser(),
                        MeasureParser.InchUnits(isUnitOptional),
                        new EndOfLineParser()
                    },
                    (List<object> list) => { return CreateInchesValue(0, list[0]); }
                ),
                new SequenceParser(
                    new List<Parser>
                    {
                        new PositiveIntegerParser(5, false),
                        MeasureParser.InchUnits(isUnitOptional),
                        new EndOfLineParser()
                    },
                    (List<object> list) => { return new Inches((float) (int) list[0], 10000); }
                )
            },
            null
        )
        {
        }

        /// <summary>
        /// Keeps whole inches and the fraction separately instead of collapsing them to a float.
        /// For example, 3 and 1/2 become Inches(3, 1, 2).
        /// </summary>
        private static Inches CreateInchesValue(int nWholeInches, object fraction)
        {
            // Without a fraction, only whole inches are recorded.
            if (fraction == null)
            {
                return new Inches((float) nWholeInches, 10000);
            }

            // An unboxing cast: anything other than an int pair throws InvalidCastException.
            KeyValuePair<int, int> fr = (KeyValuePair<int, int>) fraction;

            return new Inches(nWholeInches, fr.Key, fr.Value);
        }
    }

    /// <summary>
    /// MeasureParser builds it with false, so the inch marker is required. "7\"" becomes 0 feet 7
    /// inches, while a bare "7" is left for the other alternatives.
    /// </summary>
    public class JustInchesParser : InchesParser
    {
        public JustInchesParser(bool optional) : base(optional)
        {
        }

        public override bool Parse(ParseState toks, out object output)
        {
            if (base.Parse(toks, out object inches))
            {
                // The Inches from InchesParser are wrapped with zero feet, so the result fits
                // IMeasurementValue like the other alternatives.
                output = new FootAndInchValue(0, (Inches) inches);
                return true;
            }

            output = null;
            return false;
        }
    }
}
