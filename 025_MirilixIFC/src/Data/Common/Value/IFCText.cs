/*
 * A free-text value that, unlike IFCLabel and IFCIdentifier, is stored at any length; the
 * constructor turns null into an empty string.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Value
{
    public class IFCText : IFCSimpleValue
    {
        #region Type Attributes

        protected string m_sValue;

        #endregion

        #region Getter / Setter

        public string Value
        {
            get { return m_sValue; }
            // The setter applies no cap and no null check, so null can be assigned after
            // construction.
            set { m_sValue = value; }
        }

        #endregion
        #region Constructors

        public IFCText(string value, int index = (-1))
            : base(index)
        {
            if (value != null)
            {
                m_sValue = value;
                return;
            }
            m_sValue = string.Empty;
        }

        public IFCText(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion
    }
}
