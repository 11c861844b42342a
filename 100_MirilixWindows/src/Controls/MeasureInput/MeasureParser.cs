/*
 * Turns typed measurement text into IMeasurementValue objects. The MeasureParser constructor fills
 * m_listParsers with alternative step sequences: a full set when any unit is foot-and-inch, and a
 * shorter decimal-only set otherwise. Parse(string) trims the input and runs the inherited Parse
 * over them. Each create lambda receives the step results in step order and builds a DecimalValue
 * or a FootAndInchValue, and the small classes below match unit marks, unit names and feet forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Parser;
using Mirilix.Windows.Tabs.Measurement;

namespace Mirilix.Windows.Controls.MeasureInput
{
  public class MeasureParser : DisjunctionParser
  {
    public int DecimalPrecision { get; set; }
    public bool IsFootAndInch { get; set; }

    /// <summary>
    /// The zero value returned for blank input. Its kind follows IsFootAndInch at the moment it is
    /// read.
    /// </summary>
    public IMeasurementValue DefaultValue
    {
      get 
      {
        if (IsFootAndInch)
        {
          return new FootAndInchValue(0, DecimalPrecision);
        }
        return new DecimalValue(0, DecimalPrecision);
      }
    }

    /// <summary>
    /// The create lambdas read DecimalPrecision and IsFootAndInch when they run, not when they are
    /// built, so changing these properties after construction changes later parses.
    /// </summary>
    public MeasureParser(List<MeasureUnit> units, int decimalPrecision)
    {
      DecimalPrecision = decimalPrecision;
      // Only whether such a unit exists matters here; the unit found is not used further.
      var foot = units.FirstOrDefault(a => a.IsFootAndInch);
      if (foot != null)
      {
        this.m_listParsers = new List<Parser>
        {
          new JustInchesParser(false),
          new SequenceParser(
            new List<Parser>
            {
              new RealParser(8, 6),
              new UnitsParser(units),
              new EndOfLineParser()
            },
            create: a => new DecimalValue((float)a[0], a[1] as MeasureUnit, DecimalPrecision)),
          new SequenceParser(
            new List<Parser>
            {
              new IntegerFeetParser(),
              new SeparatorParser(),
              new InchesParser(true)
            },
            create: a =>
            {
              // a[1] holds the separator result and is skipped.
              var feet = (int) a[0];
              var inches = (Inches) a[2];
              return new FootAndInchValue(feet, inches);
            }),
          new SequenceParser(
            new List<Parser>
            {
              new IntegerFeetParser(),
              new SeparatorParser(),
              new EndOfLineParser()
            },
            create: a =>
            {
              var feet = (int) a[0];
              // The int feet goes through the float constructor, so the inches part is zero and
              // the precision is applied.
              return new FootAndInchValue(feet, DecimalPrecision);
            }),
          new SequenceParser(
            steps: new List<Parser>
            {
              new RealParser(8, 6),
              new EndOfLineParser()
            },
            create: a =>
            {
              // A bare number such as 2.5 becomes 2'-6" when IsFootAndInch is set, and a plain
              // decimal otherwise.
              if (IsFootAndInch)
              {
                return new FootAndInchValue((float)a[0], DecimalPrecision);
              }

              return new DecimalValue((float)a[0], DecimalPrecision);
            }),
          new SequenceParser (
            steps: new List<Parser>
            {
              new FractionalFeetParser(),
              new EndOfLineParser()
            },
          create: (a) => a[0]),
          new SequenceParser(
            steps: new List<Parser>
            {
              new IntegerFeetParser(),
              new InchesParser(true)
            },
            create: a =>
            {
              // Same as the separated form, except the inches follow the feet directly and so sit
              // in a[1].
              var feet = (int)a[0];
              var inches = (Inches)a[1];
              return new FootAndInchValue(feet, inches);
            }),
          new SequenceParser(
            steps: new List<Parser>
            {
              new IntegerFeetParser(),
              new EndOfLineParser()
            },
            create: a =>
            {
              var feet = (int)a[0];
              return new FootAndInchValue(feet, DecimalPrecision);
            }),
          new SequenceParser(new List<Parser>
          {
            new DecimalFeetParser(),
            new EndOfLineParser()
          },
          create: a => a[0]),
          new SequenceParser(
            steps: new List<Parser>
            {
              new FractionParser(),
              new EndOfLineParser()
            },
            create: a =>
            {
              // Key is cast to float before dividing, so 3/4 gives 0.75 instead of integer
              // division to 0. Any other result makes this alternative return null.
              if (a[0] is KeyValuePair<int, int>)
              {
                return new DecimalValue(
                  (float)((KeyValuePair<int, int>)a[0]).Key / ((KeyValuePair<int, int>)a[0]).Value,
                  decimalPrecision: DecimalPrecision);
              }
              return null;
            })
        };
      }
      else
      {
        // With no foot-and-inch unit, only a number with a unit, a bare number and a fraction are
        // offered.
        this.m_listParsers = new List<Parser>
        {
          new SequenceParser ( steps: new List<Parser>
            {
              new RealParser(8, 6),
              new UnitsParser(units),
              new EndOfLineParser()
            },
          create: (a) => new DecimalValue((float)a[0], a[1] as MeasureUnit, DecimalPrecision)),
          new SequenceParser (
             steps: new List<Parser>
             {
              new RealParser(8, 6),
              new EndOfLineParser()
             },
          create: (a) => new DecimalValue((float)a[0],  DecimalPrecision)),
          new SequenceParser(
            steps: new List<Parser>
            {
              new FractionParser(),
              new EndOfLineParser()
            },
            create: a =>
            {
              if (a[0] is KeyValuePair<int, int>)
              {
                return new DecimalValue(
                  (float)((KeyValuePair<int, int>)a[0]).Key/((KeyValuePair<int, int>)a[0]).Value,
                  decimalPrecision: DecimalPrecision);
              }
              return null;
            })
        };
      } 
    }

    /// <summary>
    /// Null or blank input yields DefaultValue. Input that the alternatives do not accept yields
    /// null.
    /// </summary>
    public IMeasurementValue Parse(string input)
    {
      if (string.IsNullOrWhiteSpace(input))
      {
        return DefaultValue;
      }

      object output;
      var toks = new ParseState(input.Trim(), 0);

      var isOk = Parse(toks, out output);
      if (isOk)
      {
        return (IMeasurementValue)output;
      }
      return null;
    }

    /// <summary>
    /// When optional is set the inch mark may be absent; otherwise it is required.
    /// </summary>
    public static Parser InchUnits(bool optional)
    {
      if (!optional)
      {
        Parser parser = new InchUnitParser();
        return parser;
      }
      var parser2 = new OptionalParser(new InchUnitParser());
      return parser2;
    }

    /// <summary>
    /// Same choice as InchUnits, for the feet mark.
    /// </summary>
    public static Parser FeetUnits(bool optional)
    {
      if (!optional)
      {
        Parser parser = new FeetUnitParser();
        return parser;
      }
      var parser2 = new OptionalParser(new FeetUnitParser());
      return parser2;
    }
  }

  internal class IntegerFeetParser : SequenceParser
  {
    /// <summary>
    /// Hides the base create and passes the first step's result through unchanged.
    /// </summary>
    new static Func<List<object>, object> create = (a) => a[0];
  }

  class DecimalFeetParser : SequenceParser
  {
    /// <summary>
    /// Wraps decimal feet with the default precision of 10000, so 1.25 gives 1'-3".
    /// </summary>
    new static Func<List<object>, object> create = (a) => new FootAndInchValue((float)a[0]); 
  }

  class FractionalFeetParser : DisjunctionParser
  {
    /// <summary>
    /// Adds the fraction pair in a[2] to the feet in a[0], so 2 and 1/2 gives 2.5 feet, shown as
    /// 2'-6". Without a pair it returns null.
    /// </summary>
    static Func<List<object>, object> create = (a) =>
    {
      if (a[2] is KeyValuePair<int, int>)
      {
        var feet = (int)a[0];
        var val = ((KeyValuePair<int, int>)a[2]).Key;
        var den = ((KeyValuePair<int, int>)a[2]).Value;
        return new FootAndInchValue(feet + (float)val / den);
      }
      return null;
    };

    /// <summary>
    /// A fraction alone is read as feet, so 3/4 gives 9 inches.
    /// </summary>
    static Func<List<object>, object> create2 = (a) =>
    {
      if (a[0] is KeyValuePair<int, int>)
      {
        var val = ((KeyValuePair<int, int>)a[0]).Key;
        var den = ((KeyValuePair<int, int>)a[0]).Value;
        return new FootAndInchValue((float)val / den);
      }
      return null;
    };
  }

  public class InchUnitParser : DisjunctionParser
  {
    /// <summary>
    /// Accepts either a double-quote mark or "in", with an optional single space before "in".
    /// </summary>
    public InchUnitParser()
      : base(
        new List<Parser>
          {
            new CharParser('\"'),
            new SequenceParser(new List<Parser>
              {
                new OptionalParser(new CharParser(' ')),
                new StringParser("in")
              })
          })
    {
    }
  }

  public class FeetUnitParser : DisjunctionParser
  {
    /// <summary>
    /// Accepts either an apostrophe or "ft", with an optional single space before "ft".
    /// </summary>
    public FeetUnitParser()
      : base(
        new List<Parser>
          {
            new CharParser('\''),
            new SequenceParser(new List<Parser>
              {
                new OptionalParser(new CharParser(' ')),
                new StringParser("ft")
              })
          })
    {
    }
  }

  /// <summary>
  /// Matches the unit's ToString text, but outputs the MeasureUnit itself so the create lambdas can
  /// read it with as MeasureUnit.
  /// </summary>
  public class UnitParser : StringParser
  {
    private MeasureUnit m_cUnit;

    public UnitParser(MeasureUnit unit)
      : base(unit.ToString())
    {
      m_cUnit = unit;
    }

    public override bool Parse(ParseState toks, out object output)
    {
      object output2;
      if (base.Parse(toks, out output2))
      {
        output = m_cUnit;
        return true;
      }
      output = null;
      return false;
    }
  }

  public class UnitsParser : SequenceParser
  {
    /// <summary>
    /// Returns a[1], the matched unit, and drops the optional space result in a[0].
    /// </summary>
    new static Func<List<object>, object> create = (a) => a[1];

    /// <summary>
    /// Builds one UnitParser per supplied unit; an empty list leaves the disjunction with no
    /// alternatives.
    /// </summary>
    public UnitsParser(List<MeasureUnit> units)
    {
      var listUnitP = new List<Parser>();
      foreach (var unit in units)
      {
        listUnitP.Add(new UnitParser(unit));
      }
      m_listParsers = new List<Parser>
                    {
                      new OptionalParser(new CharParser(' ')),
                      new DisjunctionParser(listUnitP)
                    };
      // Installs the create above as this sequence's builder.
      this.m_funcCreate = UnitsParser.create;
    }
  }
}
