/*
 * Represents an operator by its PSName and the SystemDict that carries it out. Executing it passes
 * itself as the key to the dictionary's ExecuteKey. Equality compares names, with two null
 * operands counting as equal and one null as unequal.
 */
using Mirilix.PostScript.Dictionaries;

namespace Mirilix.PostScript.PSTypes
{
    class PSOperator : PSObject
    {
        private SystemDict m_oSystemDict;
        private PSName m_PSName;

        /// <summary>
        /// Casting to object prevents the null checks from calling this operator recursively.
        /// </summary>
        public static bool operator ==(PSOperator x, PSOperator y)
        {
            // If both are null, return true.
            if ((object)x == null)
            {
                if ((object)y == null)
                    return true;
                return false;
            }

            // Return true if the fields match
            if ((object)y == null)
                return false;

            // Uses PSName's own == to compare the two names.
            return x.m_PSName == y.m_PSName;
        }

        public static bool operator !=(PSOperator x, PSOperator y)
        {
            if ((object)x == null)
            {
                if ((object)y == null)
                    return false;
                return true;
            }

            if ((object)y == null)
                return true;

            // Mirrors == so the two operators always give opposite results.
            return x.m_PSName != y.m_PSName;
        }

        internal PSOperator(SystemDict pSystemDict, PSName pName)
        {
            m_PSName = pName;
            m_oSystemDict = pSystemDict;
        }

        public PSName Name
        {
            get { return m_PSName; }
        }

        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            // The dictionary looks up the behaviour with this operator as the key.
            return m_oSystemDict.ExecuteKey(pInterpreter, this);
        }

        public override bool Equals(object obj)
        {
            // `is` is false for null, so Equals(null) returns false.
            if (!(obj is PSOperator))
                return false;
            return this == (PSOperator)obj;
        }
        public override int GetHashCode()
        {
            // Hash on the name, matching Equals, so equal operators hash alike.
            return (object)m_PSName == null ? 0 : m_PSName.GetHashCode();
        }

    }
}
