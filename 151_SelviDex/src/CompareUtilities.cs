using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelviDex
{
    /// <summary>
    /// Provides generic comparison functions for objects
    /// </summary>
    public class CompareUtilities
    {
        #region Reusable diffs

        /// <summary>
        /// Stores a reference of which comparison functions should be used
        /// given a specific type
        /// </summary>
        private static Dictionary<Type, Func<object, object, bool>> m_oComparers = new Dictionary<Type, Func<object, object, bool>>();

        /// <summary>
        /// Only these four exact types have comparers; any other type gets null from GetComparer
        /// and is treated as not comparable.
        /// </summary>
        static CompareUtilities()
        {
            m_oComparers.Add(typeof(int), CompareInt);
            m_oComparers.Add(typeof(bool), CompareBool);
            m_oComparers.Add(typeof(string), CompareString);
            m_oComparers.Add(typeof(double), CompareDouble);
        }

        /// <summary>
        /// Compares two integers
        /// </summary>
        /// <param name="lhs">Left hand side of the comparison</param>
        /// <param name="rhs">Right hand side of the comparison</param>
        /// <returns>true if equal, false otherwise</returns>
        public static bool CompareInt(object lhs, object rhs)
        {
            // Both sides are converted to the comparer's type first, so "1", 1 and true all
            // compare equal as ints, and a null counts as 0.
            int lint = ConversionUtilities.GetInt(lhs);
            int rint = ConversionUtilities.GetInt(rhs);

            if (lint == rint)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares two booleans
        /// </summary>
        /// <param name="lhs">Left hand side of the comparison</param>
        /// <param name="rhs">Right hand side of the comparison</param>
        /// <returns>true if equal, false otherwise</returns>
        public static bool CompareBool(object lhs, object rhs)
        {
            // Null counts as false, so null and false compare equal.
            bool lint = ConversionUtilities.GetBool(lhs);
            bool rint = ConversionUtilities.GetBool(rhs);

            if (lint == rint)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares two strings
        /// </summary>
        /// <param name="lhs">Left hand side of the comparison</param>
        /// <param name="rhs">Right hand side of the comparison</param>
        /// <returns>true if equal, false otherwise</returns>
        public static bool CompareString(object lhs, object rhs)
        {
            // Null becomes "", so null and "" compare equal; the comparison is ordinal and
            // case-sensitive.
            string lint = ConversionUtilities.GetString(lhs);
            string rint = ConversionUtilities.GetString(rhs);

            if (lint == rint)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares two doubles
        /// </summary>
        /// <param name="lhs">Left hand side of the comparison</param>
        /// <param name="rhs">Right hand side of the comparison</param>
        /// <returns>true if equal, false otherwise</returns>
        public static bool CompareDouble(object lhs, object rhs)
        {
            // This is exact equality after conversion, so 0.1+0.2 and 0.3 compare unequal.
            double lint = ConversionUtilities.GetDouble(lhs);
            double rint = ConversionUtilities.GetDouble(rhs);

            if (lint == rint)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Returns a comparison function given a specific type
        /// </summary>
        /// <param name="t">Type t</param>
        /// <returns>Comparison function if it exists, null otherwise</returns>
        public static Func<object, object, bool> GetComparer(Type t)
        {
            Func<object, object, bool> comparer;
            // The lookup is by exact type; derived or boxed-enum types are not found.
            if(m_oComparers.TryGetValue(t, out comparer))
            {
                return comparer;
            }

            return null;
        }

        /// <summary>
        /// Returns a comparison function given a specific object.
        /// The object's type is used to look up the appropriate function.
        /// </summary>
        /// <param name="o">An object o</param>
        /// <returns></returns>
        public static Func<object, object, bool> GetComparer(object o)
        {
            // A null argument throws a NullReferenceException here.
            Type oType = o.GetType();
            return GetComparer(oType);
        }
    }
}
