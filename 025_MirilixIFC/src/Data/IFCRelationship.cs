namespace Mirilix.IFC.Data
{
    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcRelationship
    ///
    /// IfcRelationship defines the general concept of relationships between objectified definitions in IFC. An IfcRelationship is an abstract supertype. All types of relationships are derived from this entity.
    /// </summary>
    public class IFCRelationship : IFCRoot
    {
        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRelationship(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRelationship(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion
    }
}
