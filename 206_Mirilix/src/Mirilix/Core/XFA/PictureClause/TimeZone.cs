/*
 * Provides two fixed lookup tables for time-zone handling in picture clauses. One maps a zone name
 * to its UTC offset text plus standard and daylight abbreviations, and the other maps each
 * abbreviation to an offset in whole hours. The public class forwards to internal fields that are
 * built once at type initialization and shared. A name lookup followed by an abbreviation lookup
 * yields a number: "Pacific Standard Time" gives "PST", which gives -8.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace Mirilix.Core.XFA.PictureClause
{
  public static class TimeZones
  {
    /// <summary>
    /// Item1 is the offset as text, "-hh:mm" for the US zones and "00:00" for UTC. Item2 is the
    /// standard-time abbreviation, and Item3 is the daylight abbreviation, which is string.Empty
    /// for UTC.
    /// </summary>
    public static FSharpMap<string, Tuple<string, string, string>> TimeZonesIdToAbbrev
    {
      get
      {
        return Mirilix.Core.Startup.XFA.PictureClause.TimeZones.TimeZonesIdToAbbrev;
      }
    }
    
    /// <summary>
    /// Throws KeyNotFoundException through the Item indexer for an abbreviation that is not listed.
    /// </summary>
    public static FSharpMap<string, int> TimeZonesAbbrevToOff
    {
      get
      {
        return Mirilix.Core.Startup.XFA.PictureClause.TimeZones.TimeZonesAbbrevToOff;
      }
    }
  }
}

namespace Mirilix.Core.Startup.XFA.PictureClause
{
  internal static class TimeZones
  {
    /// <summary>
    /// Every Item2 and every non-empty Item3 here is a key in TimeZonesAbbrevToOff, and the
    /// standard abbreviation's hours match Item1 (AKST -09:00 to -9), so a new zone needs entries
    /// in both maps. "Eastern Standard Time" and "US Eastern Standard Time" share one tuple, as do
    /// the two Mountain names.
    /// </summary>
    internal static readonly FSharpMap<string, Tuple<string, string, string>> TimeZonesIdToAbbrev = MapModule.OfList<string, Tuple<string, string, string>>(
      ListModule.OfArray<Tuple<string, Tuple<string, string, string>>>(
        new Tuple<string, Tuple<string, string, string>>[] {
          new Tuple<string, Tuple<string, string, string>>("Alaskan Standard Time", new Tuple<string, string, string>("-09:00", "AKST", "AKDT")),
          new Tuple<string, Tuple<string, string, string>>("Atlantic Standard Time", new Tuple<string, string, string>("-04:00", "AST", "ADT")),
          new Tuple<string, Tuple<string, string, string>>("Central Standard Time", new Tuple<string, string, string>("-06:00", "CST", "CDT")),
          new Tuple<string, Tuple<string, string, string>>("Eastern Standard Time", new Tuple<string, string, string>("-05:00", "EST", "EDT")),
          new Tuple<string, Tuple<string, string, string>>("Hawaiian Standard Time", new Tuple<string, string, string>("-10:00", "HAST", "HADT")),
          new Tuple<string, Tuple<string, string, string>>("Mountain Standard Time", new Tuple<string, string, string>("-07:00", "MST", "MDT")),
          new Tuple<string, Tuple<string, string, string>>("Pacific Standard Time", new Tuple<string, string, string>("-08:00", "PST", "PDT")),
          new Tuple<string, Tuple<string, string, string>>("US Eastern Standard Time", new Tuple<string, string, string>("-05:00", "EST", "EDT")),
          new Tuple<string, Tuple<string, string, string>>("US Mountain Standard Time", new Tuple<string, string, string>("-07:00", "MST", "MDT")),
          new Tuple<string, Tuple<string, string, string>>("UTC", new Tuple<string, string, string>("00:00", "UTC", string.Empty)) }));
    
    /// <summary>
    /// Values are integer hours, so only whole-hour offsets fit. Each daylight entry is its
    /// standard entry plus one, as with EST -5 and EDT -4.
    /// </summary>
    internal static readonly FSharpMap<string, int> TimeZonesAbbrevToOff = MapModule.OfList<string, int>(
      ListModule.OfArray<Tuple<string, int>>(
        new Tuple<string, int>[] {
          new Tuple<string, int>("AKST", -9),
          new Tuple<string, int>("AKDT", -8),
          new Tuple<string, int>("AST", -4),
          new Tuple<string, int>("ADT", -3),
          new Tuple<string, int>("CST", -6),
          new Tuple<string, int>("CDT", -5),
          new Tuple<string, int>("EST", -5),
          new Tuple<string, int>("EDT", -4),
          new Tuple<string, int>("HAST", -10),
          new Tuple<string, int>("HADT", -9),
          new Tuple<string, int>("MST", -7),
          new Tuple<string, int>("MDT", -6),
          new Tuple<string, int>("PST", -8),
          new Tuple<string, int>("PDT", -7),
          new Tuple<string, int>("UTC", 0) }));
  }
}
