using System;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace DradeZa
{
  namespace Forms.Signature
  { }
  namespace OptionalContent
  { }
  namespace Actions
  { }
  namespace Annotations
  { }
  namespace Util.Clipping
  { }
  namespace Fonts
  {
    /// <summary>
    /// Enum defining the writing mode used in a font (Currently only Horizontal supported)
    /// </summary>
    public enum WritingModeEnum
    {
      /// <summary>
      /// In horizontal mode, glyphs are positioned basedupon small up-down changes (used for horizontal writing)
      /// </summary>
      Horizontal,
      /// <summary>
      /// In vertical mode, glyphs are positioned basedupon of left-right changes (used for vertical writing)
      /// </summary>
      Vertical
    }

    namespace RTF
    { }
  }
  namespace Measurement
  {
    /// <summary>
    /// Defines how Markups (Measure) handle conversions between number formats
    /// </summary>
    public enum NumberFormatDecimalModeEnu
    {
      /// <summary>
      /// Keeps track of highest denominator, i.e. 1/32 is saved as 1/32
      /// </summary>
      Decimal,
      /// <summary>
      /// Rounds up the highest denominator, i.e. 1/32 is saved as 1/64
      /// </summary>
      Fraction,
      /// <summary>
      /// Rounds off decimal, i.e. 3.453 becomes 3.45
      /// </summary>
      Round,
      /// <summary>
      /// Truncates at modified decimal, i.e. 3.457 becomes 3.45
      /// </summary>
      Truncate
    }
    /// <summary>
    /// Defines the position of the units in a number format 
    /// </summary>
    public enum NumberFormatUnitsOrderEnu
    {
      /// <summary>
      /// Prefix, i.e. $6
      /// </summary>
      Prefix,
      /// <summary>
      /// Suffix, i.e. 45°
      /// </summary>
      Suffix
    }
  }
}

namespace DradeZa.Measurement.Vector
{
  namespace Filters
  { }
}

namespace DradeZa.Forms
{ }
namespace DradeZa.Script.Commands
{ }

namespace DradeZa.XFA
{
  namespace StaticXFA
  { }
}
