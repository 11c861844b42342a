/*
 * Consumes an AM or PM meridiem marker from the front of an input string while parsing a time. It
 * returns the remaining text, with every other parsed time field passed through unchanged.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Mirilix.XFA.PictureClause
{
    public static class TimeHelper
    {
        public static FSharpList<char> WhiteSpaces { get; } = FSharpList<char>.Cons('\u0009', FSharpList<char>.Cons('\u000B', FSharpList<char>.Cons('\u000C', FSharpList<char>.Cons('\u0020', FSharpList<char>.Empty))));

        /// <summary>
        /// meriName must still be empty, so a second marker fails. The match is case-sensitive.
        /// Because a tuple holds at most seven items before its rest, offM, meri and the matched
        /// "AM" or "PM" travel in the nested last tuple.
        /// </summary>
        public static Tuple<string, a, b, c, d, e, f, Tuple<g, h, string>> parseA<a, b, c, d, e, f, g, h>(string input, a hr, b min, c sec, d thou, e zone, f offH, g offM, h meri, string meriName)
        {
            if (!string.Equals(meriName, string.Empty)) throw new FormatException();

            if (input.StartsWith("AM"))
                return new Tuple<string, a, b, c, d, e, f, Tuple<g, h, string>>(input.Substring(2), hr, min, sec, thou, zone, offH, new Tuple<g, h, string>(offM, meri, "AM"));
            else if (input.StartsWith("PM"))
                return new Tuple<string, a, b, c, d, e, f, Tuple<g, h, string>>(input.Substring(2), hr, min, sec, thou, zone, offH, new Tuple<g, h, string>(offM, meri, "PM"));

            throw new FormatException();
        }
    }
}
