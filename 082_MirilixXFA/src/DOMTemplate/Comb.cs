using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> <para>
    /// Subform for exclGroup: comb
    /// </para><para>
    /// Property of container for field: comb
    ///  </para> </summary>
    [DOMXFAName("comb")]
    class Comb : TemplateElement, IComb
    {
        /// <summary>
        /// Number of cells to use to calculate the width a comb container
        /// </summary>
        [XFAXMLProperty("numberOfCells")]
        private Integer numberOfCells = new Integer(-1);

        /// <summary>
        /// The cell count starts at minus one and keeps that value when the attribute is absent.
        /// </summary>
        public Comb(TemplateElement parent) : base(parent) { }
        public Comb() : this(null) { }

        public Integer NumberOfCells { get { return numberOfCells; } }

        #region IComb Members

        /// <summary>
        /// Returns the same Integer instance as the public property.
        /// </summary>
        IInteger IComb.NumberOfCells
        {
            get { return NumberOfCells; }
        }

        #endregion
    }
}
