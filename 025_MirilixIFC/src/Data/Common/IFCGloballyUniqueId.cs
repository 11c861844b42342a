/*
 * Stores an identifier string capped at 22 characters, turning null into an empty string and
 * cutting any longer input. It can also build one from a parsed token after trimming the token's
 * buffer.
 */
using System;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common
{
    public class IFCGloballyUniqueId : IFCBasicObject
    {
        public const int LENGTH = 22;

        protected string m_sValue;
        public string Value
        {
            get { return m_sValue; }
            set
            {
                m_sValue = (value == null ? string.Empty : value);
                if (m_sValue.Length > LENGTH)
                {
                    // For example, a 30-character input keeps only its first 22 characters.
                    m_sValue = m_sValue.Substring(0, LENGTH);
                }
            }
        }

        public IFCGloballyUniqueId(string value) : base(-1)
        {
            if (value != null)
            {
                this.Value = value;
                return;
            }

            this.Value = string.Empty;
        }

        public static IFCGloballyUniqueId GenerateGloballyUniqueIdFromToken(IFCEntityToken entityToken)
        {
            if (entityToken == null)
            {
                // A null token gives null rather than an empty identifier.
                return null;
            }

            string strValue = entityToken.EntityTokenBuffer.Trim();
            return new IFCGloballyUniqueId(strValue);
        }
    }
}
