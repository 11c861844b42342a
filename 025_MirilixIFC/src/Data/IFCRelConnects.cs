namespace Mirilix.IFC.Data
{
    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcRel_Connects represents an abstract supertype of relationships from this IFC object. It either defines a port connectivity from an element to another, or internal structural connectivity between two objects.
    /// </summary>
    public class IFCRelConnects : IFCRelationship
    {
        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRelConnects(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRelConnects(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion
    }
}
