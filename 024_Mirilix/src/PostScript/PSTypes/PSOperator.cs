/*
 * Represents a built-in operator by its name and the SystemDict that implements it; executing it
 * hands the operator to that dictionary's ExecuteKey. Equality and hashing go through the name, so
 * two operators with the same name text are equal even if they belong to different SystemDict
 * instances.
 */
using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;

namespace Mirilix.PostScript.PSTypes
{
	public class PSOperator : PSObject
	{
		private SystemDict m_oSystemDict;
		private PSName m_oName;

		public static bool operator ==(PSOperator x, PSOperator y)
		{
            if (ReferenceEquals(x, null))
            {
                if (ReferenceEquals(y, null))
                {
                    return true;
                }

                return false;
            }

            if (ReferenceEquals(y, null))
            {
                return false;
            }

			// PSName's == compares the name text, so this is a text comparison, not a reference
			// check.
			return x.m_oName == y.m_oName;
		}

		public static bool operator !=(PSOperator x, PSOperator y)
		{
            if (ReferenceEquals(x, null))
            {
                if (ReferenceEquals(y, null))
                {
                    return false;
                }

                return true;
            }

            if (ReferenceEquals(y, null))
            {
                return true;
            }

            return x.m_oName != y.m_oName;
		}

		internal PSOperator(SystemDict pSystemDict, PSName pName)
		{
			m_oName = pName;
			m_oSystemDict = pSystemDict;
		}

		public PSName Name
		{
			get
			{
				return m_oName;
			}
		}

        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
		{
            // pDirect is not passed on, so an operator behaves the same inside and outside a
            // procedure.
            return m_oSystemDict.ExecuteKey(pInterpreter, this);
		}

        public override bool Equals(object obj)
        {
            if (obj is PSOperator == false)
            {
                return false;
            }

            return this == (PSOperator)obj;
        }

        public override int GetHashCode()
        {
            return m_oName.GetHashCode();
        }
	}
}
