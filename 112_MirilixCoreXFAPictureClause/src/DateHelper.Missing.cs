// The date-token readers that InputParser.inputParseDateToken calls (parseD .. parseWW), in the form of parseYY /
// parseYYYY in DateHelper.cs: each reads its field from the start of the input and returns (rest, day, month, year);
// a field that is already set, missing digits or a value out of range is a FormatException (InputParser turns that
// into "not parsed"). 0 means "not set"; J / JJJ set month -1, which validateDate reads as an ordinal date. Names of
// months, days and eras are the en-US defaults of LocaleInfo, the only locale this generation's InputParser reads.
// Day-of-week and week fields are read and checked, and do not change the date.
using System;
using Microsoft.FSharp.Core;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class DateHelper
    {
        private static Tuple<string, int> readNumber(string input, int maxDigits, bool exact, int low, int high)
        {
            string rest;
            int value;
            if (exact)
            {
                Tuple<string, int> read = HelperOperations.getNumCharsExact(maxDigits, input);
                rest = read.Item1;
                value = read.Item2;
            }
            else
            {
                Tuple<string, int, int> read = HelperOperations.getNumChars(maxDigits, input);
                if (read.Item3 == 0)
                    throw new FormatException();
                rest = read.Item1;
                value = read.Item2;
            }
            if (value < low || value > high)
                throw new FormatException();
            return new Tuple<string, int>(rest, value);
        }

        /// <summary>The 1-based index of the first of the LocaleInfo names KEY1..KEYcount (with suffix) that starts the input, and the input after it.</summary>
        private static Tuple<string, int> readName(string input, string key, int count, string suffix)
        {
            for (int i = 1; i <= count; i++)
            {
                string name = LocaleInfo.DEFAULT_LOCALE_INFO[key + i + suffix];
                if (input.StartsWith(name, StringComparison.Ordinal))
                    return new Tuple<string, int>(input.Substring(name.Length), i);
            }
            throw new FormatException();
        }

        private static Tuple<string, int, int, int> setDay(Tuple<string, int> read, int day, int month, int year)
        {
            if (day != 0)
                throw new FormatException();
            return new Tuple<string, int, int, int>(read.Item1, read.Item2, month, year);
        }

        private static Tuple<string, int, int, int> setMonth(Tuple<string, int> read, int day, int month, int year)
        {
            if (month != 0)
                throw new FormatException();
            return new Tuple<string, int, int, int>(read.Item1, day, read.Item2, year);
        }

        private static Tuple<string, int, int, int> setDayOfYear(Tuple<string, int> read, int day, int month, int year)
        {
            if (day != 0 || month != 0)
                throw new FormatException();
            return new Tuple<string, int, int, int>(read.Item1, read.Item2, -1, year);
        }

        private static Tuple<string, int, int, int> skip(Tuple<string, int> read, int day, int month, int year)
        {
            return new Tuple<string, int, int, int>(read.Item1, day, month, year);
        }

        public static Tuple<string, int, int, int> parseD(string input, int day, int month, int year) => setDay(readNumber(input, 2, false, 1, 31), day, month, year);

        public static Tuple<string, int, int, int> parseDD(string input, int day, int month, int year) => setDay(readNumber(input, 2, true, 1, 31), day, month, year);

        public static Tuple<string, int, int, int> parseJ(string input, int day, int month, int year) => setDayOfYear(readNumber(input, 3, false, 1, 366), day, month, year);

        public static Tuple<string, int, int, int> parseJJJ(string input, int day, int month, int year) => setDayOfYear(readNumber(input, 3, true, 1, 366), day, month, year);

        public static Tuple<string, int, int, int> parseM(string input, int day, int month, int year) => setMonth(readNumber(input, 2, false, 1, 12), day, month, year);

        public static Tuple<string, int, int, int> parseMM(string input, int day, int month, int year) => setMonth(readNumber(input, 2, true, 1, 12), day, month, year);

        public static Tuple<string, int, int, int> parseMMM(string input, int day, int month, int year) => setMonth(readName(input, "MONTH", 12, "_SHORT"), day, month, year);

        public static Tuple<string, int, int, int> parseMMMM(string input, int day, int month, int year) => setMonth(readName(input, "MONTH", 12, "_FULL"), day, month, year);

        /// <summary>E: day of the week as one digit, 1 (Sunday) to 7.</summary>
        public static Tuple<string, int, int, int> parseE(string input, int day, int month, int year) => skip(readNumber(input, 1, true, 1, 7), day, month, year);

        public static Tuple<string, int, int, int> parseEEE(string input, int day, int month, int year) => skip(readName(input, "DAY", 7, "_SHORT"), day, month, year);

        public static Tuple<string, int, int, int> parseEEEE(string input, int day, int month, int year) => skip(readName(input, "DAY", 7, "_FULL"), day, month, year);

        /// <summary>e: day of the week as one digit, 1 (Monday) to 7.</summary>
        public static Tuple<string, int, int, int> parsee(string input, int day, int month, int year) => skip(readNumber(input, 1, true, 1, 7), day, month, year);

        public static Tuple<string, int, int, int> parseG(string input, int day, int month, int year)
        {
            foreach (string key in new[] { "ERA_AD", "ERA_BC" })
            {
                string era = LocaleInfo.DEFAULT_LOCALE_INFO[key];
                if (input.StartsWith(era, StringComparison.Ordinal))
                    return new Tuple<string, int, int, int>(input.Substring(era.Length), day, month, year);
            }
            throw new FormatException();
        }

        /// <summary>w: week of the month, one digit 0 to 5.</summary>
        public static Tuple<string, int, int, int> parsew(string input, int day, int month, int year) => skip(readNumber(input, 1, true, 0, 5), day, month, year);

        /// <summary>WW: week of the year, two digits 00 to 53.</summary>
        public static Tuple<string, int, int, int> parseWW(string input, int day, int month, int year) => skip(readNumber(input, 2, true, 0, 53), day, month, year);
    }
}
