// The time-token readers that InputParser.inputParseTimeToken calls (parseh .. parsezz, parseTimeM / parseTimeMM), in
// the form of parseA in TimeHelper.cs: each reads its field from the start of the input and returns the ten-value time
// state (rest, hour, minute, second, millisecond, zone name, offset hours, (offset minutes, meridiem flag, meridiem
// name)); int.MaxValue means "not set" (the seed inputParseTime uses), a field set twice, missing digits or a value out
// of range is a FormatException. The 12-hour tokens (h hh k kk) set the meridiem flag, which
// inputParseTime.hourAdjuster reads to add 12 for "PM"; h / hh keep 12 as 0 so that 12 AM is 00 and 12 PM is 12.
// K / KK (1..24) keep 24 as 0. Z reads "Z" or an offset without colon, z one with colon (the zone readers of
// TimeHelper.cs); zz reads a zone name, which inputParseTime refuses (NotImplementedException) as it stands.
using System;

namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class TimeHelper
    {
        private static int readTimeNumber(ref string input, int maxDigits, bool exact, int low, int high)
        {
            int value;
            if (exact)
            {
                Tuple<string, int> read = HelperOperations.getNumCharsExact(maxDigits, input);
                input = read.Item1;
                value = read.Item2;
            }
            else
            {
                Tuple<string, int, int> read = HelperOperations.getNumChars(maxDigits, input);
                if (read.Item3 == 0)
                    throw new FormatException();
                input = read.Item1;
                value = read.Item2;
            }
            if (value < low || value > high)
                throw new FormatException();
            return value;
        }

        private static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> setHour(string input, int maxDigits, bool exact, int low, int high, bool twelveHour, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (hour != int.MaxValue)
                throw new FormatException();
            int value = readTimeNumber(ref input, maxDigits, exact, low, high);
            // 12 on the 1..12 clock and 24 on the 1..24 clock are hour 0.
            if (value == 12 && twelveHour || value == 24)
                value = 0;
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input, value, min, sec, thou, zone, offH, new Tuple<int, bool, string>(offM, twelveHour || meri, meriName));
        }

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseh(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, false, 1, 12, true, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parsehh(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, true, 1, 12, true, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parsek(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, false, 0, 11, true, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parsekk(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, true, 0, 11, true, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseH(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, false, 0, 23, false, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseHH(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, true, 0, 23, false, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseK(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, false, 1, 24, false, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseKK(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
            => setHour(input, 2, true, 1, 24, false, hour, min, sec, thou, zone, offH, offM, meri, meriName);

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseTimeM(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (min != int.MaxValue)
                throw new FormatException();
            int value = readTimeNumber(ref input, 2, false, 0, 59);
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input, hour, value, sec, thou, zone, offH, new Tuple<int, bool, string>(offM, meri, meriName));
        }

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseTimeMM(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (min != int.MaxValue)
                throw new FormatException();
            int value = readTimeNumber(ref input, 2, true, 0, 59);
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input, hour, value, sec, thou, zone, offH, new Tuple<int, bool, string>(offM, meri, meriName));
        }

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseS(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (sec != int.MaxValue)
                throw new FormatException();
            int value = readTimeNumber(ref input, 2, false, 0, 59);
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input, hour, min, value, thou, zone, offH, new Tuple<int, bool, string>(offM, meri, meriName));
        }

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseSS(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (sec != int.MaxValue)
                throw new FormatException();
            int value = readTimeNumber(ref input, 2, true, 0, 59);
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input, hour, min, value, thou, zone, offH, new Tuple<int, bool, string>(offM, meri, meriName));
        }

        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseFFF(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (thou != int.MaxValue)
                throw new FormatException();
            int value = readTimeNumber(ref input, 3, true, 0, 999);
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input, hour, min, sec, value, zone, offH, new Tuple<int, bool, string>(offM, meri, meriName));
        }

        /// <summary>Z: "Z" (UTC) or +hh[mm] / -hh[mm].</summary>
        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parseZ(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (offH != int.MaxValue || input.Length == 0)
                throw new FormatException();
            if (input[0] == 'Z')
                return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input.Substring(1), hour, min, sec, thou, zone, 0, new Tuple<int, bool, string>(0, meri, meriName));
            if (input[0] == '+')
                return parseZonePlus(thou, sec, min, meriName, meri, input, hour, null);
            if (input[0] == '-')
                return parseZoneMinus(thou, sec, min, meriName, meri, input, hour, null);
            throw new FormatException();
        }

        /// <summary>z: "Z" (UTC) or +hh[:mm] / -hh[:mm].</summary>
        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parsez(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (offH != int.MaxValue || input.Length == 0)
                throw new FormatException();
            if (input[0] == 'Z')
                return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input.Substring(1), hour, min, sec, thou, zone, 0, new Tuple<int, bool, string>(0, meri, meriName));
            if (input[0] == '+')
                return parseZoneColonPlus(thou, sec, min, meriName, meri, input, hour, null);
            if (input[0] == '-')
                return parseZoneColonMinus(thou, sec, min, meriName, meri, input, hour, null);
            throw new FormatException();
        }

        /// <summary>zz: a zone name (letters), kept as the zone.</summary>
        public static Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>> parsezz(string input, int hour, int min, int sec, int thou, string zone, int offH, int offM, bool meri, string meriName)
        {
            if (zone.Length != 0)
                throw new FormatException();
            int length = 0;
            while (length < input.Length && char.IsLetter(input[length]))
                length++;
            if (length == 0)
                throw new FormatException();
            return new Tuple<string, int, int, int, int, string, int, Tuple<int, bool, string>>(input.Substring(length), hour, min, sec, thou, input.Substring(0, length), offH, new Tuple<int, bool, string>(offM, meri, meriName));
        }
    }
}
