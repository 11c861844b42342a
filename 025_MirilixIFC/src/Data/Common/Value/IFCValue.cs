/*
 * The base for value objects, and a factory that turns a typed-value pair of tokens, a type
 * keyword followed by a parenthesised list, into an IFCInteger, IFCReal or IFCLabel. The keyword
 * must match exactly. Any other keyword, a non-list second token or a too-short token list yields
 * null. Only the first child of the list is used.
 */
using System.Collections.Generic;
using System.Globalization;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCValue : IFCBasicObject
    {
        public IFCValue(int index)
            : base(index)
        {
        }

        public IFCValue(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public static IFCValue GetValueFromEntityToken(int position, List<IFCEntityToken> entityTokens)
        {
            if (entityTokens == null)
            {
                return null;
            }
            int iMaximumPosition = entityTokens.Count;
            // Requires position to be at most Count - 2. For example, with Count 5, position 3
            // passes and position 4 returns null.
            if (position + 1 >= iMaximumPosition)
            {
                return null;
            }
            //   #143=IFCTRIANGULATEDIRREGULARNETWORK((IFCCARTESIANPOINT((0.,0.,3.))),(IFCINTEGER(1),IFCINTEGER(1),IFCINTEGER(2)),$,(IFCREAL(.0175)),$);
         
            // Token at position = IFCINTEGER
            IFCEntityToken oEntityToken = entityTokens[position];

            // Token at position + 1 = (1)
            IFCEntityTokenList oEntityTokenList;
            oEntityTokenList = entityTokens[position + 1] as IFCEntityTokenList;
            if (oEntityTokenList == null || oEntityTokenList.Children == null)
            {
                return null;
            }
            // Token at position 0 = 1
            IFCEntityToken valueEntityToken = oEntityTokenList.Children[0];

            string buffer = oEntityToken.EntityTokenBuffer;
            string valueBuffer = valueEntityToken.EntityTokenBuffer;
 
            // The comparison is case-sensitive, so "ifcreal" falls to the default branch and the
            // method returns null.
            switch (buffer)
            {
                case "IFCINTEGER":
                    {
                        int iValue = 0;
                        // A buffer that fails to parse leaves 0, so an integer token with an
                        // unparsable value becomes an IFCInteger of 0 rather than null.
                        int.TryParse(valueBuffer, out iValue);
                        return new IFCInteger(iValue);
                    }
                case "IFCREAL":
                    {
                        float fValue = 0.0f;
                        // The invariant culture reads ".0175" as 0.0175 whatever the machine's
                        // decimal separator is; a failed parse gives 0.
                        float.TryParse(valueBuffer, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fValue);
                        return new IFCReal(fValue);
                    }
                case "IFCLABEL":
                    {
                        // The buffer is passed as read, and IFCLabel's setter cuts it to LENGTH
                        // characters.
                        return new IFCLabel(valueBuffer);
                    }

                default:
                    {
                        break;
                    }
            }
            return null;
        }

    }
}
