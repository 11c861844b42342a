namespace Mirilix.IFC.Data
{
    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcPropertyDefinition
    /// 
    /// IfcPropertyDefinition represents an abstract supertype of property sets that may be assigned to any other IfcRoot entity. 
    /// 
    /// A specialization of IfcPropertyDefinition is IfcPropertySetDefinition, from which two concrete subtypes are derived:
    ///  - IfcPropertySet, which provides the capability for attaching named properties to objects.
    ///  - IfcPreDefinedPropertySet, which provides the capability for attaching named properties to objects, where the properties are pre-defined as a class, with named properties and named property types, and are not extendable.
    /// 
    /// Each instance of IfcPropertyDefinition is identified by its GlobalId.A given property set might also have an OwnerHistory, reference to a discipline user who created or modified the property presenting same GlobalId.
    /// IfcPropertyDefinition is defined within the schema IfcKernel.
    /// </summary>    
    public class IFCPropertyDefinition : IFCRoot
    {
        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCPropertyDefinition(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCPropertyDefinition(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion
    }
}
