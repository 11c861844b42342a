namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcRelDefines
    /// 
    /// <para>IfcRelDefines represents an abstract particular of IfcRelationships.</para>
    /// <para>IfcRelDefinesByProperties is concrete supertype of IfcRelationships, representing the particular aggregation of a property definition with similar objects.</para>
    /// A given product, a project, or an object of type IfcTypeProduct may have any number of property sets assigned.
    /// For type instances, the property sets are defined directly at the type level via the HasPropertySets inverse.
    /// For occurrence instances, the property sets are defined indirectly at the occurrence level via the IsDefinedBy inverse attribute.
    /// </summary>
    public class IFCRelDefines : IFCRelationship
    {
        #region Member Variables
        /// <summary>
        /// RelatedObjects
        /// 
        /// <list type="table">
        ///    <item>
        ///         <description>Upper Bound</description>
        ///         <description>-1 (unbounded)</description>
        ///    </item>
        ///    <item>
        ///         <description>Lower Bound</description>
        ///         <description>1</description>
        ///    </item>
        /// </list>
        ///  
        /// The relationship between this PropertyDefinition (IfcProperty) and the element(s) which have the properties assigned. 
        /// 
        /// This inverse relationship provides navigation back to the IfcObject instances that have the properties assigned.
        /// </summary>
        protected List<IFCObject> m_oRelatedObjects = new List<IFCObject>();
        #endregion

        #region Public Properties
        /// <summary>
        /// RelatedObjects
        /// 
        /// <list type="table">
        ///    <item>
        ///         <description>Upper Bound</description>
        ///         <description>-1 (unbounded)</description>
        ///    </item>
        ///    <item>
        ///         <description>Lower Bound</description>
        ///         <description>1</description>
        ///    </item>
        /// </list>
        ///  
        /// The relationship between this PropertyDefinition (IfcProperty) and the element(s) which have the properties assigned. 
        /// 
        /// This inverse relationship provides navigation back to the IfcObject instances that have the properties assigned.
        /// </summary>
        public List<IFCObject> RelatedObjects
        {
            get { return m_oRelatedObjects; }
            set { m_oRelatedObjects = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRelDefines(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRelDefines(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null || RelatedObjects == null) { return; }

            int nCount = this.RelatedObjects.Count;
            for (int i = 0; i < nCount; ++i)
            {
                // Entries that are null or already resolved are skipped, so running this twice
                // changes nothing.
                if (this.RelatedObjects[i] == null || this.RelatedObjects[i].IsReference() == false)
                {
                    continue;
                }
                IFCObject relatedObject = null;
                int nReferenceIndex = this.RelatedObjects[i].ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nReferenceIndex) == true)
                {
                    // Only IFCObject targets are kept; any other type, or an absent number, leaves
                    // null in that slot.
                    relatedObject = objectDictionary[nReferenceIndex] as IFCObject;
                }

                // The replacement is done in place so Count stays equal to nCount.
                this.RelatedObjects.RemoveAt(i);
                this.RelatedObjects.Insert(i, relatedObject);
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
            // The list is reset for each parse; the related objects are the fifth parameter, index
            // 4.
            m_oRelatedObjects = new List<IFCObject>();
            if (entityTokens == null || entityTokens.Count < 5)
            {
                return;
            }

            //RelatedObjects
            IFCEntityTokenList paramTokenList = entityTokens[4] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return; }

            foreach (IFCEntityToken paramToken in paramTokenList.Children)
            {
                string paramTokenBuffer = paramToken.EntityTokenBuffer;
                // A null reference is not filtered out here; it becomes a placeholder holding -1.
                int refIndex = IFCUtil.GetReferenceIndex(paramTokenBuffer);
                
                //We need to introduce 1 level of resolution here because
                //We don't know the type of the token until we try to read the entity
                IFCObject relatedObject = new IFCObject(new IFCObjectReference(refIndex));
                // Resolution later replaces a -1 placeholder with null, unless the dictionary has
                // a key of -1.
                m_oRelatedObjects.Add(relatedObject);
            }
        }
        #endregion
    }
}
