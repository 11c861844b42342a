namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcRelContainedInSpatialStructure
    /// 
    /// IfcRelContainedInSpatialStructure defines the containment relationship of products within their associated spatial structure element. Typically each product is contained in a single spatial structure element only. Any other containment relationship should be avoided. In some exceptional situations though, where an object has extensions over several spatial structural elements, the use of simultaneous containment might be applied.
    ///
    /// For elements that span multiple levels of containment, it is recommended to explicitly assign the object's vertical extension property (this is also encouraged for container elements).
    /// </summary>
    public class IFCRelContainedInSpatialStructure : IFCRelConnects
    {
        #region Member Variables

        /// <summary>
        /// A set of IfcProduct.
        ///
        /// List of all elements, being assigned to this spatial container as defined by this relationship.
        /// </summary>
        protected List<IFCProduct> m_oRelatedElements = new List<IFCProduct>();

        /// <summary>
        /// IfcSpatialStructureElement.
        /// 
        /// Related spatial structure element, in which the indicated products are located.
        /// </summary>
        protected IFCSpatialStructureElement m_oRelatingStructure;

        #endregion

        #region Public Properties

        /// <summary>
        /// A set of IfcProduct.
        ///
        /// List of all elements, being assigned to this spatial container as defined by this relationship.
        /// </summary>
        public List<IFCProduct> RelatedElements
        {
            get { return m_oRelatedElements; }
            set { m_oRelatedElements = value; }
        }

        /// <summary>
        /// IfcSpatialStructureElement.
        /// 
        /// Related spatial structure element, in which the indicated products are located.
        /// </summary>
        public IFCSpatialStructureElement RelatingStructure
        {
            get { return m_oRelatingStructure; }
            set { m_oRelatingStructure = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRelContainedInSpatialStructure(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRelContainedInSpatialStructure(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            // The base call comes first so inherited references are resolved even when the
            // dictionary is null.
            if (objectDictionary == null) { return; }


            //Resolve RelatedElements
            if (this.RelatedElements != null)
            {
                int nCount = this.RelatedElements.Count;
                // Replacements are made in place, so the list keeps its count and order and the
                // loop bound stays valid.
                for (int i = 0; i < nCount; ++i)
                {
                    // Entries are not checked for null here; the parsing below only ever adds
                    // non-null placeholders.
                    if (this.RelatedElements[i].IsReference() == false)
                    {
                        continue;
                    }
                    int nReferenceIndex = this.RelatedElements[i].ObjectReference.ReferenceIndex;
                    IFCProduct product = null;
                    if (objectDictionary.ContainsKey(nReferenceIndex) == true)
                    {
                        // An element missing from the dictionary or of the wrong type becomes a
                        // null entry.
                        product = objectDictionary[nReferenceIndex] as IFCProduct;
                    }

                    this.m_oRelatedElements.RemoveAt(i);
                    this.m_oRelatedElements.Insert(i, product);
                }
            }

            //Resolve related spatial structure element
            if (this.RelatingStructure != null && this.RelatingStructure.IsReference() == true)
            {
                int nReferenceIndex = this.RelatingStructure.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nReferenceIndex) == true)
                {
                    // A target that exists but is not a spatial structure element gives null, the
                    // same as a missing one.
                    this.RelatingStructure = objectDictionary[nReferenceIndex] as IFCSpatialStructureElement;
                }
                else
                {
                    this.RelatingStructure = null;
                }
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
            // Both members are reset so that parsing again never combines two records.
            m_oRelatedElements = new List<IFCProduct>();
            m_oRelatingStructure = null;
            if (entityTokens == null) { return; }
            int nParamCount = entityTokens.Count;
            // RelatedElements is at index 4 and RelatingStructure at index 5; the earlier
            // parameters belong to the base classes.
            if (nParamCount < 5) { return; }/*Parameter 5 holds RelatedElements*/

            int nParamIndex = -1;
            string buffer = null;

            //RelatedElements
            IFCEntityTokenList paramSubList = entityTokens[4] as IFCEntityTokenList; //Parameter 5 is list of RelatedElements
            if (paramSubList != null && paramSubList.Children != null)
            {
                foreach (IFCEntityToken paramSubListToken in paramSubList.Children)
                {
                    buffer = paramSubListToken.EntityTokenBuffer;
                    nParamIndex = IFCUtil.GetReferenceIndex(buffer);
                    // Null references are dropped, so the list can be shorter than the list in the
                    // file.
                    if (nParamIndex != -1)
                    {
                        m_oRelatedElements.Add(new IFCProduct(new IFCObjectReference(nParamIndex)));
                    }
                }
            }

            // Elements that were read are kept even when the structure parameter is absent.
            if (nParamCount < 6) { return; }
            //RelatingStructure
            IFCEntityToken paramToken = entityTokens[5]; //Parameter 6 is RelatingStructure
            buffer = paramToken.EntityTokenBuffer;
            nParamIndex = IFCUtil.GetReferenceIndex(buffer);
            // Without a valid reference the structure stays null, and resolution then skips it.
            if (nParamIndex != -1)
            {
                this.m_oRelatingStructure = new IFCSpatialStructureElement(new IFCObjectReference(nParamIndex));
            }
        }
        #endregion

        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCRelContainedInSpatialStructure from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>RelContainedInSpatialStructure</returns>
        public static IFCBasicObject GenerateRelContainedInSpatialStructureFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < 2)
            {
                // It returns an unknown object instead of null, so the index still gets an entry.
                return new IFCUnknownObject(index);
            }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return new IFCUnknownObject(index); }

            IFCRelContainedInSpatialStructure newRelContainedInSpatialStructure = new IFCRelContainedInSpatialStructure(index);

            newRelContainedInSpatialStructure.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newRelContainedInSpatialStructure;

        }
        #endregion
    }
}
