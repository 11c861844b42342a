/*
 * Holds shared culture, number-format and date-format settings plus a read-only table of string
 * pairs, all set once when the class is first touched. Every literal key and value is run through
 * StringDecoder.Decode during type initialization. The field initializers run first, in textual
 * order, and then the static constructor builds TranslationMap. A failure in any of these steps
 * becomes a TypeInitializationException, and the class then stays unusable for the rest of the
 * AppDomain. Counter is the only member that can change after initialization.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Mirilix.XFA.PictureClause;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

/// <summary>
/// Static-only holder with no instance members, so callers read its fields directly and share one
/// copy process-wide. Every field is hidden from the debugger's variable windows by
/// DebuggerBrowsable(Never).
/// </summary>
internal static class LocalizationSettings
{
        /// <summary>
        /// The name is decoded first, then passed with useUserOverride false, so the user's own
        /// regional overrides in the OS are not applied. If the decoded name is not a known
        /// culture, the constructor throws CultureNotFoundException, and that happens during type
        /// initialization. This value is separate from DateTimeFormat and NumberFormat below, which
        /// come from LocaleInfo rather than from this field, so changing this name does not change
        /// those two.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly CultureInfo Culture = new CultureInfo(StringDecoder.Decode("ᓎᓗᒖᒾᒼ"), false);

        /// <summary>
        /// Taken from LocaleInfo.EN_US_CULTUREINFO, not from Culture above. Code that formats with
        /// this field and code that formats with Culture can therefore produce different output if
        /// the two cultures differ.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DateTimeFormatInfo DateTimeFormat = LocaleInfo.EN_US_CULTUREINFO.DateTimeFormat;

        /// <summary>
        /// Like DateTimeFormat, this comes from LocaleInfo.EN_US_CULTUREINFO. It is read once when
        /// the type initializes and is not refreshed afterwards.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly NumberFormatInfo NumberFormat = LocaleInfo.EN_US_CULTUREINFO.NumberFormat;

        /// <summary>
        /// Immutable F# map, assigned only in the static constructor. Its string keys use ordinal
        /// comparison, so lookups are case-sensitive and culture-independent. Map.find on a missing
        /// key throws KeyNotFoundException, while Map.tryFind returns None, so callers should pick
        /// whichever fits an absent key. Because every key and value here is interned by Decode,
        /// entries that share an encoded value hold the very same string instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpMap<string, string> TranslationMap;

        /// <summary>
        /// Plain mutable static int, not readonly, starting at zero by default. Every caller in the
        /// process shares it, and nothing here guards concurrent updates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;

        /// <summary>
        /// Runs once, after all the field initializers above. TranslationMap is readonly, so this
        /// constructor is the only place it can be assigned.
        /// </summary>
        static LocalizationSettings()
        {
            // The pairs are chained with nested Cons calls ending in Empty, so the list order
            // matches the textual order of the tuples. MapModule.OfList folds that list into a
            // map, and if two tuples ever share a decoded key, the later one replaces the earlier.
            // Each Decode call runs eagerly here, so an added pair costs decoding work at type
            // initialization rather than at lookup. To add an entry, insert another Cons layer and
            // keep the closing parentheses balanced.
            TranslationMap = MapModule.OfList<string, string>(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒚᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒼᓞᓗᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒛᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒶᓘᓗᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒜᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒽᓞᓎᓜᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒝᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᓀᓎᓍᓗᓎᓜᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒞᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒽᓑᓞᓛᓜᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒟᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒯᓛᓒᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒠᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒼᓊᓝᓞᓛᓍᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒚᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒼᓞᓗ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒛᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒶᓘᓗ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒜᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒽᓞᓎᓜ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒝᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᓀᓎᓍ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒞᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒽᓑᓞᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒟᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒯᓛᓒ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᓂᒠᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒼᓊᓝ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒮᒻᒪᓈᒫᒬ"), StringDecoder.Decode("ᒫᒬ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒮᒻᒪᓈᒪᒭ"), StringDecoder.Decode("ᒪᒭ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒮᒻᓈᒪᒶ"), StringDecoder.Decode("ᒪᒶ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒮᒻᓈᒹᒶ"), StringDecoder.Decode("ᒹᒶ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒳᓊᓗᓞᓛᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒛᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒯᓎᓋᓛᓞᓊᓛᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒜᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒶᓊᓛᓌᓑ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒝᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒪᓙᓛᓒᓕ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒞᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒶᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒟᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒳᓞᓗᓎ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒠᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒳᓞᓕᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒡᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒪᓞᓐᓞᓜᓝ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒢᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒼᓎᓙᓝᓎᓖᓋᓎᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᒙᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒸᓌᓝᓘᓋᓎᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᒚᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒷᓘᓟᓎᓖᓋᓎᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᒛᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒭᓎᓌᓎᓖᓋᓎᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒳᓊᓗ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒛᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒯᓎᓋ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒜᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒶᓊᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒝᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒪᓙᓛ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒞᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒶᓊᓢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒟᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒳᓞᓗ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒠᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒳᓞᓕ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒡᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒪᓞᓐ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒢᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒼᓎᓙ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᒙᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒸᓌᓝ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᒚᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒷᓘᓟ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒶᒸᒷᒽᒱᒚᒛᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒭᓎᓌ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒬᒾᒻᓈᒼᓂᒶᒫᒸᒵ"), StringDecoder.Decode("ᒍ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒬᒾᒻᓈᒲᒼᒸᒷᒪᒶᒮ"), StringDecoder.Decode("ᒾᒼᒭ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒬᒾᒻᓈᒭᒮᒬᒲᒶᒪᒵ"), StringDecoder.Decode("ᒗ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᒶᒘᒭᒘᓂᓂ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒶᒮᒭ"), StringDecoder.Decode("ᒶᒶᒶᒉᒭᒕᒉᓂᓂᓂᓂ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒵᒸᒷᒰ"), StringDecoder.Decode("ᒶᒶᒶᒶᒉᒭᒕᒉᓂᓂᓂᓂ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᒽᒮᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᒮᒮᒮᒮᒕᒉᒶᒶᒶᒶᒉᒭᒕᒉᓂᓂᓂᓂ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒭᒪᒽᒮᒽᒲᒶᒮᓈᒼᓂᒶᒫᒸᒵᒼ"), StringDecoder.Decode("")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒷᒾᒶᒮᒻᒲᒬ"), StringDecoder.Decode("ᓣᒕᓣᓣᒢᒗᓣᓣᓣ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒲᒷᒽᒮᒰᒮᒻ"), StringDecoder.Decode("ᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒡᒢ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒬᒾᒻᒻᒮᒷᒬᓂ"), StringDecoder.Decode("ᒍᓣᒕᓣᓣᒢᒗᒢᒢᓥᒑᒍᓣᒕᓣᓣᒢᒗᒢᒢᒒ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒪᒽᓈᒹᒮᒻᒬᒮᒷᒽ"), StringDecoder.Decode("ᓣᒕᓣᓣᒢᒎ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒭᒮᒬᒲᒶᒪᒵ"), StringDecoder.Decode("ᒗ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒰᒻᒸᒾᒹᒲᒷᒰ"), StringDecoder.Decode("ᒕ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒹᒮᒻᒬᒮᒷᒽ"), StringDecoder.Decode("ᒎ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᒶᒲᒷᒾᒼ"), StringDecoder.Decode("ᒖ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒷᒾᒶᓈᓃᒮᒻᒸ"), StringDecoder.Decode("ᒙ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒼᒱᒸᒻᒽ"), StringDecoder.Decode("ᓑᒣᒶᒶᒉᒪ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒶᒮᒭ"), StringDecoder.Decode("ᓑᒣᒶᒶᒣᒼᒼᒉᒪ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒵᒸᒷᒰ"), StringDecoder.Decode("ᓑᒣᒶᒶᒣᒼᒼᒉᒪᒉᓃ")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(StringDecoder.Decode("ᒽᒲᒶᒮᓈᒯᒾᒵᒵ"), StringDecoder.Decode("ᓑᒣᒶᒶᒣᒼᒼᒉᒪᒉᓃ")), FSharpList<Tuple<string, string>>.Empty))))))))))))))))))))))))))))))))))))))))))))))))))))))))))))))));
        }
}
