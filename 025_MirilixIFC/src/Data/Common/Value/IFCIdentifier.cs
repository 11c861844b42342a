/*
 * An identifier value whose text is capped at LENGTH characters whenever it is set, including
 * through the constructor.
 */
using System;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCIdentifier : IFCSimpleValue
    {
        #region Static Data

        public const int LENGTH = 255;

        #endregion

        #region Type Attributes

        protected string m_sValue;

        #endregion

        #region Getter / Setter

        public string Value
        {
            get { return m_sValue; }
            set
            {
                m_sValue = value;

                // For example, a 300-character string keeps its first 255 characters, while null
                // and empty values are stored unchanged.
                if (!string.IsNullOrEmpty(m_sValue) && m_sValue.Length > LENGTH)
                {
                    m_sValue = m_sValue.Substring(0, LENGTH);
                }
            }
        }
 
        #endregion

        #region Constructors

        public IFCIdentifier(string value, int index = (-1))
            : base(index)
        {
            if (value != null)
            {
                this.Value = value;
                return;
            }
            // A null argument becomes an empty string, so a newly constructed identifier never
            // holds null, though the setter still accepts null later.
            this.Value = String.Empty;
        }

        public IFCIdentifier(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
