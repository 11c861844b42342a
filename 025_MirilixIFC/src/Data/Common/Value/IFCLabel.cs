/*
 * A label value capped at LENGTH characters by its setter, which the constructor also goes
 * through.
 */
using System;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCLabel : IFCSimpleValue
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

                // For example, a 256-character label is cut to 255 characters; a null value skips
                // the cut and is stored as null.
                if (!string.IsNullOrEmpty(m_sValue) && m_sValue.Length > LENGTH)
                {
                    m_sValue = m_sValue.Substring(0, LENGTH);
                }
            }
        }
               
        #endregion

        #region Constructors

        public IFCLabel(string value, int index = (-1))
            : base(index)
        {
            if (value != null)
            {
                this.Value = value;
                return;
            }
            // Turns a null argument into an empty string, so a label built from a null buffer has
            // an empty Value rather than null.
            this.Value = String.Empty;
        }

        public IFCLabel(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #endregion
    }
}
