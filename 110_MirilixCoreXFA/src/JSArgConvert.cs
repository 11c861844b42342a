/*
 * Coerces loosely typed script arguments into int, double, bool, XFA node or string, and throws
 * ArgumentException for values of other types.
 */
using System;

using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA
{
    static class JSArgConvert
    {
        internal static int ToInt32(object pArg)
        {
            if (pArg is int)
                return (int)pArg;
            // Only whole-valued doubles pass: 3.0 gives 3, while 3.5 and NaN throw
            // ArgumentException. An infinity passes the Floor test, and then Convert.ToInt32
            // throws OverflowException.
            if (pArg is double && (double)pArg == Math.Floor((double)pArg))
                return Convert.ToInt32(pArg);
            else
                throw new ArgumentException();
        }

        internal static double ToDouble(object pArg)
        {
            // Other numeric types, such as long or float, are rejected rather than widened.
            if (pArg is int)
                return Convert.ToDouble(pArg);
            if (pArg is double)
                return (double)pArg;

            throw new ArgumentException();
        }

        internal static bool ToBool(object pArg)
        {
            if (pArg is bool)
                return (bool)pArg;
            // Only 0 and 1 map to bool; any other int, such as 2, falls through to the exception.
            if (pArg is int)
            {
                if ((int)pArg == 0)
                    return false;
                if ((int)pArg == 1)
                    return true;
            }
            throw new ArgumentException();
        }

        internal static XFATreeNode ToXFAObj(object pArg)
        {
            // return the XFA object if the parameter is an XFA
            if (pArg is XFATreeNode)
                return pArg as XFATreeNode;

            throw new ArgumentException();
        }

        internal static string ToStr(this object pArg) // its callers read it as an extension (x.ToStr())
        {
            // Return the value as a string
            if (pArg is string)
                return pArg as string;

            // A null argument makes ToString throw NullReferenceException, which the catch turns
            // into ArgumentException.
            try
            {
                return pArg.ToString();
            }
            catch (Exception)
            {
                throw new ArgumentException();
            }
        }
    }
}
