namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcPropertySet.
    /// 
    /// IfcPropertySet defines a container for a named set of properties. 
    /// 
    /// A property set provides the extension mechanism for adding project specific properties to any object in an instantiated IFC project model.
    /// </summary>
    public class IFCPropertySet : IFCPropertySetDefinition
    {
        #region Member Variables
        /// <summary>
        /// A set of IfcProperty.
        /// 
        /// The property set defines a set of properties by referencing the list of IfcProperty objects (each representing the name and value information). 
        /// 
        /// The actual instances of property objects are determined by the property set implementation.Usually the table of valid properties is a flexible set that can be set up for a local project environment.For such flexible property sets the HasProperties also might be an empty list.
        /// </summary>
        protected List<IFCProperty> m_oHasProperties = new List<IFCProperty>();
        #endregion

        #region Public Properties
        /// <summary>
        /// A set of IfcProperty
        /// 
        /// The property set defines a set of properties by referencing the list of IfcProperty objects (each representing the name and value information).
        /// 
        /// The actual instances of property objects are determined by the property set implementation.Usually the table of valid properties is a flexible set that can be set up for a local project environment.For such flexible property sets the HasProperties also might be an empty list.
        /// </summary>
        public List<IFCProperty> HasProperties
        {
            get { return m_oHasProperties; }
            set { m_oHasProperties = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCPropertySet(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCPropertySet(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            // References from the base classes are resolved first, then the property list.
            base.ResolveReferences(objectDictionary);

            // An empty or null list needs no work, so the method returns early.
            if (objectDictionary == null || m_oHasProperties == null || m_oHasProperties.Count == 0) { return; }
            int nCount = this.m_oHasProperties.Count;
            for (int i = 0; i < nCount; ++i)
            {
                IFCProperty currentProperty = this.m_oHasProperties[i];
                // Null slots come from null references in the file and are left as null; objects
                // that are already resolved are skipped, so running this again changes nothing.
                if (currentProperty == null || currentProperty.IsReference() == false)
                {
                    continue;
                }

                IFCProperty propertty = null;
                int nReferenceIndex = currentProperty.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nReferenceIndex) == true)
                {
                    // The dictionary holds the concrete subtype of the property, which is why the
                    // placeholder was built with the base IFCProperty type.
                    propertty = objectDictionary[nReferenceIndex] as IFCProperty;
                }

                // The replacement is done in place so Count stays at nCount; if the target is
                // missing or of the wrong type, the slot becomes null.
                this.m_oHasProperties.RemoveAt(i);
                this.m_oHasProperties.Insert(i, propertty);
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
            // The list is reset so that parsing a second record does not add to the properties of
            // the first.
            m_oHasProperties = new List<IFCProperty>();

            if (entityTokens == null) { return; }
            int nParamCount = entityTokens.Count;
            // HasProperties is the fifth parameter, index 4; the first four are read by the base
            // classes.
            if (nParamCount < 5) { return; }/*or HasProperties doesn't exist*/


            //HasProperties
            IFCEntityTokenList paramSubList = entityTokens[4] as IFCEntityTokenList; //Parameter 5 is list of HasProperties
            if (paramSubList == null || paramSubList.Children == null) { return; }
            foreach (IFCEntityToken paramSubListToken in paramSubList.Children)
            {
                string buffer = paramSubListToken.EntityTokenBuffer;

                // Unlike other lists in this reader, null references are kept as null entries, so
                // positions match the file.
                IFCProperty property = null;
                int refIndex = IFCUtil.GetReferenceIndex(buffer);
                if (refIndex != -1)
                {
                    //We need to introduce 1 level of resolution here because We don't know the type of the token until we
                    //try to read the entity
                    property = new IFCProperty(new IFCObjectReference(refIndex));
                }

                // ResolveReferences relies on every entry being either null or a reference
                // placeholder.
                m_oHasProperties.Add(property);
            }
        }
        #endregion

        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCPropertySet from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>PropertySetDefinition</returns>
        public static IFCBasicObject GeneratePropertySetFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            // No other members are set here; all parameters are read through
            // GenerateMembersFromEntityTokens.
            IFCPropertySet newPropertySet = new IFCPropertySet(index);
            newPropertySet.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newPropertySet;
        }
        #endregion
    }
}
