// The JSON values: JSONObject and JSONString derive from JSONBase and call JSONBase.ParseValue, and
// 100_MirilixWindows reads JSONNumber, JSONBool and JSONArray values. As in JSONObject/JSONString,
// each value parses itself from pStart and sets pEnd to the index of its own last character.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.Utilities.JSON
{
    public abstract class JSONBase
    {
        protected JSONBase() { }

        protected JSONBase(string pData, int pStart, out int pEnd)
        {
            ParseData(pData, pStart, out pEnd);
        }

        protected abstract void ParseData(string pData, int pStart, out int pEnd);

        /// <summary>
        /// Parses the value that starts at pStart (after spaces and carriage returns); a JSON null
        /// gives null.
        /// </summary>
        public static JSONBase ParseValue(string pData, int pStart, out int pEnd)
        {
            for (int i = pStart; i < pData.Length; i++)
            {
                char c = pData[i];
                switch (c)
                {
                    case ' ':
                    case '\r':
                        continue;
                    case '{':
                        return new JSONObject(pData, i, out pEnd);
                    case '"':
                        return new JSONString(pData, i, out pEnd);
                    case '[':
                        return new JSONArray(pData, i, out pEnd);
                    case 't':
                    case 'f':
                        return new JSONBool(pData, i, out pEnd);
                    case 'n':
                        if (string.CompareOrdinal(pData, i, "null", 0, 4) != 0)
                        {
                            break;
                        }
                        pEnd = i + 3;
                        return null;
                    default:
                        if (c == '-' || char.IsDigit(c))
                        {
                            return new JSONNumber(pData, i, out pEnd);
                        }
                        break;
                }
                throw new Exception(string.Format("Error: Unexpected Object '{0}' when parsing value.", c));
            }
            throw new Exception("Error: Reached locale unexpectedly.");
        }
    }

    public class JSONNumber : JSONBase
    {
        public double Value { get; private set; }

        internal JSONNumber(string pData, int pStart, out int pEnd) : base(pData, pStart, out pEnd) { }

        protected override void ParseData(string pData, int pStart, out int pEnd)
        {
            int i = pStart;
            while (i < pData.Length && "+-0123456789.eE".IndexOf(pData[i]) >= 0)
            {
                i++;
            }
            Value = double.Parse(pData.Substring(pStart, i - pStart), NumberStyles.Float, CultureInfo.InvariantCulture);
            pEnd = i - 1;
        }

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class JSONBool : JSONBase
    {
        public bool Value { get; private set; }

        internal JSONBool(string pData, int pStart, out int pEnd) : base(pData, pStart, out pEnd) { }

        protected override void ParseData(string pData, int pStart, out int pEnd)
        {
            if (string.CompareOrdinal(pData, pStart, "true", 0, 4) == 0)
            {
                Value = true;
                pEnd = pStart + 3;
            }
            else if (string.CompareOrdinal(pData, pStart, "false", 0, 5) == 0)
            {
                Value = false;
                pEnd = pStart + 4;
            }
            else
            {
                throw new Exception(string.Format("Error: Unexpected Object '{0}' when parsing bool.", pData[pStart]));
            }
        }

        public override string ToString() => Value ? "true" : "false";
    }

    public class JSONArray : JSONBase
    {
        private List<JSONBase> mItems;

        internal JSONArray(string pData, int pStart, out int pEnd) : base(pData, pStart, out pEnd) { }

        public int Count => mItems.Count;

        public JSONBase this[int pIndex] => mItems[pIndex];

        protected override void ParseData(string pData, int pStart, out int pEnd)
        {
            mItems = new List<JSONBase>();
            bool bExpectValue = true;
            for (int i = pStart + 1; i < pData.Length; i++)
            {
                char c = pData[i];
                switch (c)
                {
                    case ' ':
                    case '\r':
                        break;
                    case ']':
                        pEnd = i;
                        return;
                    case ',':
                        if (bExpectValue)
                        {
                            throw new Exception("Error: ',' without value");
                        }
                        bExpectValue = true;
                        break;
                    default:
                        if (!bExpectValue)
                        {
                            throw new Exception("Error: value without ','");
                        }
                        mItems.Add(ParseValue(pData, i, out int bEnd));
                        i = bEnd;
                        bExpectValue = false;
                        break;
                }
            }
            throw new Exception("Error: Reached locale unexpectedly.");
        }
    }
}
