/*
 * Holds two immutable F# maps whose string literals pass through StringDecoder.Decode once, during
 * static initialization, so a failure there surfaces as a TypeInitializationException on first use
 * of the class. The first map takes an identifier to a three-string tuple, and the second takes a
 * string key to an integer. A lookup can chain from a tuple's second or third member into the
 * second map, but not every member has a key there, so such a chain must handle a missing key.
 */
using System;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
  public static class TimeZones
  {
    /// <summary>
    /// The keys are distinct, so OfList's last-one-wins rule drops no entry. The eighth and ninth
    /// entries repeat the tuple literals of the fourth and sixth, so those pairs of identifiers map
    /// to equal values.
    /// </summary>
    public static FSharpMap<string, Tuple<string, string, string>> TimeZonesIdToAbbrev { get; } = MapModule.OfList(ListModule.OfArray(new[]
    {
      Tuple.Create(StringDecoder.Decode("ᒪᓕᓊᓜᓔᓊᓗᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒢᒣᒙᒙ"), StringDecoder.Decode("ᒪᒴᒼᒽ"), StringDecoder.Decode("ᒪᒴᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒪᓝᓕᓊᓗᓝᓒᓌᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒝᒣᒙᒙ"), StringDecoder.Decode("ᒪᒼᒽ"), StringDecoder.Decode("ᒪᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒬᓎᓗᓝᓛᓊᓕᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒟᒣᒙᒙ"), StringDecoder.Decode("ᒬᒼᒽ"), StringDecoder.Decode("ᒬᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒮᓊᓜᓝᓎᓛᓗᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒞᒣᒙᒙ"), StringDecoder.Decode("ᒮᒼᒽ"), StringDecoder.Decode("ᒮᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒱᓊᓠᓊᓒᓒᓊᓗᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒚᒙᒣᒙᒙ"), StringDecoder.Decode("ᒱᒪᒼᒽ"), StringDecoder.Decode("ᒱᒪᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒶᓘᓞᓗᓝᓊᓒᓗᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒠᒣᒙᒙ"), StringDecoder.Decode("ᒶᒼᒽ"), StringDecoder.Decode("ᒶᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒹᓊᓌᓒᓏᓒᓌᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒡᒣᒙᒙ"), StringDecoder.Decode("ᒹᒼᒽ"), StringDecoder.Decode("ᒹᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒾᒼᒉᒮᓊᓜᓝᓎᓛᓗᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒞᒣᒙᒙ"), StringDecoder.Decode("ᒮᒼᒽ"), StringDecoder.Decode("ᒮᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒾᒼᒉᒶᓘᓞᓗᓝᓊᓒᓗᒉᒼᓝᓊᓗᓍᓊᓛᓍᒉᒽᓒᓖᓎ"), Tuple.Create(StringDecoder.Decode("ᒖᒙᒠᒣᒙᒙ"), StringDecoder.Decode("ᒶᒼᒽ"), StringDecoder.Decode("ᒶᒭᒽ"))),
      Tuple.Create(StringDecoder.Decode("ᒾᒽᒬ"), Tuple.Create(StringDecoder.Decode("ᒙᒙᒣᒙᒙ"), StringDecoder.Decode("ᒾᒽᒬ"), string.Empty))
    }));

    /// <summary>
    /// The values range from -10 to 0. The third key is the only one that is neither the second nor
    /// the third member of any tuple in the first map.
    /// </summary>
    public static FSharpMap<string, int> TimeZonesAbbrevToOff { get; } = MapModule.OfList(ListModule.OfArray(new[]
    {
      Tuple.Create(StringDecoder.Decode("ᒪᒴᒼᒽ"), -9),
      Tuple.Create(StringDecoder.Decode("ᒪᒴᒭᒽ"), -8),
      Tuple.Create(StringDecoder.Decode("ᒪᒼᒴ"), -4),
      Tuple.Create(StringDecoder.Decode("ᒪᒭᒽ"), -3),
      Tuple.Create(StringDecoder.Decode("ᒬᒼᒽ"), -6),
      Tuple.Create(StringDecoder.Decode("ᒬᒭᒽ"), -5),
      Tuple.Create(StringDecoder.Decode("ᒮᒼᒽ"), -5),
      Tuple.Create(StringDecoder.Decode("ᒮᒭᒽ"), -4),
      Tuple.Create(StringDecoder.Decode("ᒱᒪᒼᒽ"), -10),
      Tuple.Create(StringDecoder.Decode("ᒱᒪᒭᒽ"), -9),
      Tuple.Create(StringDecoder.Decode("ᒶᒼᒽ"), -7),
      Tuple.Create(StringDecoder.Decode("ᒶᒭᒽ"), -6),
      Tuple.Create(StringDecoder.Decode("ᒹᒼᒽ"), -8),
      Tuple.Create(StringDecoder.Decode("ᒹᒭᒽ"), -7),
      Tuple.Create(StringDecoder.Decode("ᒾᒽᒬ"), 0)
    }));
  }
}
