namespace Mirilix.IFC.Data
{
    /// <summary>
    /// The IFC class IfcDistributionFlowElement is an abstraction of all physical elements providing or receiving medium
    /// that flows through the distribution system. This can be air, data, fuel (gaseous and liquid), water, waste,
    /// solids, or a mixtures of these.
    /// </summary>
    public class IFCDistributionFlowElement : IFCDistributionElement
    {
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCDistributionFlowElement(int index = -1) : base (index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCDistributionFlowElement(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion
    }
}
