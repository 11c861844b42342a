namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data.Common.Value;

    /// <summary>
    /// IfcRelDefinesByProperties
    /// 
    /// <para>IfcRelDefinesByProperties is concrete supertype of IfcRelationships, representing the particular aggregation of a property definition with similar objects.</para>
    /// <para>IfcRelDefines represents an abstract particular of IfcRelationships.</para>
    /// 
    /// A given product, a project, or an object of type IfcTypeProduct may have any number of property sets assigned.
    /// For type instances, the property sets are defined directly at the type level via the HasPropertySets inverse.
    /// For occurrence instances, the property sets are defined indirectly at the occurrence level via the IsDefinedBy inverse attribute.
    /// </summary>
    public class IFCRelDefinesByProperties : IFCRelDefines
    {
        #region Member Variables
        
        /// <summary>
        /// IFCPropertySetDefinition
        /// 
        /// The property definitions relating to this relationship.
        /// A set of properties that will be assigned to the collection of related objects.
        /// </summary>
        protected IFCPropertySetDefinition m_oRelatingPropertyDefinition;
        #endregion

        #region Public Properties
        /// <summary>
        /// IFCPropertySetDefinition
        /// 
        /// The property definitions relating to this relationship.
        /// A set of properties that will be assigned to the collection of related objects.
        /// </summary>
        public IFCPropertySetDefinition RelatingPropertyDefinition
        {
            get { return m_oRelatingPropertyDefinition; }
            set { m_oRelatingPropertyDefinition = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRelDefinesByProperties(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRelDefinesByProperties(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            // The base call resolves RelatedObjects first, and the property sets added below are
            // attached to those resolved objects.
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null) { return; }
            // Returning when the definition is not a reference means a second call does not add
            // the property set to the objects again.
            if (m_oRelatingPropertyDefinition == null || m_oRelatingPropertyDefinition.IsReference() == false) { return; }
            int nReferenceIndex = m_oRelatingPropertyDefinition.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(nReferenceIndex) == true)
            {
                // A target of the wrong type gives null, and nothing is attached to the objects.
                m_oRelatingPropertyDefinition = objectDictionary[nReferenceIndex] as IFCPropertySetDefinition;
            }
            else
            {
                m_oRelatingPropertyDefinition = null;
            }

            // Only IFCPropertySet definitions are attached; other subtypes are resolved but not
            // linked to any object.
            if (m_oRelatingPropertyDefinition == null
                || (m_oRelatingPropertyDefinition is IFCPropertySet) == false
                || this.RelatedObjects == null)
            {
                return;
            }

            IFCPropertySet propertySet = m_oRelatingPropertyDefinition as IFCPropertySet;
            //populate the PropertySets of each RelatedObjects
            foreach (IFCObject relatedObject in RelatedObjects)
            {
                // Related objects that could not be resolved are null and are skipped.
                if (relatedObject == null)
                {
                    continue;
                }

                // The set is added with no check for duplicates; this method runs once per
                // relationship, so an object named by several relationships collects one entry
                // from each.
                relatedObject.PropertySets.Add(propertySet);
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If the object has the formal entity parameters, this method can be used to populate the object with those parameters.
        /// </summary>
        /// <param name="entityTokens">Entity parameter tokens.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // If there are fewer than six parameters, m_oRelatingPropertyDefinition keeps its
            // previous value, because it is only reset after this check.
            if (entityTokens == null || entityTokens.Count < 6)
            {
                return;
            }

            m_oRelatingPropertyDefinition = null;
            IFCEntityToken paramToken = entityTokens[5];
            if (paramToken == null) { return; }

            string buffer = paramToken.EntityTokenBuffer;
            // A null reference gives -1, and resolution then turns the definition into null.
            int refIndex = IFCUtil.GetReferenceIndex(buffer);            
            // The base type is used because the concrete subtype is only known once the referenced
            // object has been read.
            m_oRelatingPropertyDefinition = new IFCPropertySetDefinition(new IFCObjectReference(refIndex));
        }
        #endregion

        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCRelDefinesByProperties from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>Object definition</returns>
        public static IFCBasicObject GenerateRelDefinesByPropertiesFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            IFCRelDefinesByProperties newIfcObjDef = new IFCRelDefinesByProperties(index);
            newIfcObjDef.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newIfcObjDef;
        }
        #endregion
    }
}
