namespace Mirilix.IFC.Data
{
    /// <summary>
    /// This is the generalization of a distribution element. It can be a distribution flow element, or a distribution control element.
    /// </summary>
    public class IFCDistributionElement : IFCElement
    {
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCDistributionElement(int index = -1) : base (index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCDistributionElement(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion
    }
}
