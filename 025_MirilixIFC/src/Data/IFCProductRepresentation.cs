namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data.Common.Value;
    /// <summary>
    /// IfcProductRepresentation
    /// 
    /// IfcProductRepresentation defines a representation for an IfcProduct. A representation is defined by its IfcRepresentation entities.
    /// 
    /// An IfcProductRepresentation consists typically of different representation types of a product, i.e. the 'Body' representation, the 'Axis' representation or the 'FootPrint' representation.
    /// 
    /// It is also possible to have several representations of the same type to provide different levels of detail.
    /// </summary>
    public class IFCProductRepresentation : IFCBasicObject
    {
        #region Member Variables
        /// <summary>
        /// Label
        ///
        /// The optional name by which the product representation may be referred.
        /// </summary>
        protected IFCLabel m_oName;
        /// <summary>
        /// Text
        ///
        /// An optional description of the product representation.
        /// </summary>
        protected IFCText m_oDescription;
        /// <summary>
        /// The collection of representations which define the product representations’ shape, including material.
        ///
        /// All representations shall have the same dimensions; i.e. a product that will be located in 3D space and have a 2D representation that has been mapped into 3D space is allowed, while a product wanting a 3D and a 4D (three plus time) representation is not - in that case the product has to instantiate two product definition shape entities (switching on a representation as required).
        /// </summary>
        protected List<IFCRepresentation> m_oRepresentations = new List<IFCRepresentation>();
        #endregion

        #region Public Properties
        /// <summary>
        /// Label
        ///
        /// The optional name by which the product representation may be referred.
        /// </summary>
        public IFCLabel Name
        {
            get { return m_oName; }
            set { m_oName = value; }
        }

        /// <summary>
        /// Text
        ///
        /// An optional description of the product representation.
        /// </summary>
        public IFCText Description
        {
            get { return m_oDescription; }
            set { m_oDescription = value; }
        }

        /// <summary>
        /// A list of representations which define the product representations’ shape, including material.
        /// </summary>
        public List<IFCRepresentation> Representations
        {
            get { return m_oRepresentations; }
            set { m_oRepresentations = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCProductRepresentation(int index = -1)
            : base(index)
        {
            return;
        }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCProductRepresentation(IFCObjectReference objectReference)
            :
            base(objectReference)
        {
            return;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If the object has the formal entity parameters, this method can be used to populate the object with those parameters.
        /// </summary>
        /// <param name="entityTokens">Entity parameter tokens.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            // All members are reset after the base call, so calling this twice on one object never
            // leaves values from an earlier record behind.
            base.GenerateMembersFromEntityTokens(entityTokens);
            m_oName = null;
            m_oDescription = null;
            // A fresh list is used so that an earlier list handed out through Representations is
            // left unchanged.
            m_oRepresentations = new List<IFCRepresentation>();

            if (entityTokens == null || entityTokens.Count == 0) //No point going further
            {
                return;
            }

            int entityTokenCount = entityTokens.Count;

            //Name - IFCLabel
            IFCEntityToken paramToken = entityTokens[0];
            string buffer = paramToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(buffer) == false)
            {
                // Unlike the shape subclass, the buffer is kept untrimmed.
                m_oName = new IFCLabel(buffer, -1);
            }

            if (entityTokenCount < 2)
            {
                return;
            }

            //Description - IFCText
            paramToken = entityTokens[1];
            buffer = paramToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(buffer) == false)
            {
                m_oDescription = new IFCText(buffer, -1);
            }

            if (entityTokenCount < 3)
            {
                return;
            }

            //Representations - Collection of Representations
            IFCEntityTokenList paramTokenList = entityTokens[2] as IFCEntityTokenList;
            // A third parameter that is not a list is ignored and leaves Representations empty.
            if (paramTokenList == null || paramTokenList.Children == null)
            {
                return;
            }

            //Store each representation to the list.
            foreach (IFCEntityToken paramToken2 in paramTokenList.Children)
            {
                buffer = paramToken2.EntityTokenBuffer;
                int refIndex = IFCUtil.GetReferenceIndex(buffer);
                // Null references are skipped, so after parsing every entry in the list is a
                // reference placeholder.
                if (refIndex != -1) //Representation can also be NULL, in that case just ignore
                {
                    m_oRepresentations.Add(new IFCRepresentation(new IFCObjectReference(refIndex)));
                }
            }
        }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            // Representations can be set to null through the public setter, which is why it is
            // checked here.
            if (objectDictionary == null || Representations == null)
            {
                return;
            }

            int nCount = this.Representations.Count;
            int nReferenceIndex = -1;
            // Each reference is replaced in place, so the list keeps its count and order. For
            // example, three references where the second is missing from the dictionary become
            // object, null, object.
            for (int i = 0; i < nCount; ++i)
            {
                //For every valid references, get the object using object dictionary.
                if (this.Representations[i].IsReference() == true)
                {
                    nReferenceIndex = this.Representations[i].ObjectReference.ReferenceIndex;
                    IFCRepresentation representation = null;
                    if (objectDictionary.ContainsKey(nReferenceIndex) == true)
                    {
                        // A number that is present but points to an object of another type also
                        // gives null, just like a number that is absent.
                        representation = objectDictionary[nReferenceIndex] as IFCRepresentation;
                    }

                    // RemoveAt followed by Insert at the same index replaces the item without
                    // changing Count, which keeps nCount and the loop bound valid.
                    this.Representations.RemoveAt(i);
                    this.Representations.Insert(i, representation);
                }
            }
        }
        #endregion

        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCProductRepresentation from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>ProductRepresentation</returns>
        public static Base.IFCBasicObject GenerateProductRepresentationFromEntity(IFCEntity ifcEntity, Dictionary<int, Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            // This is the generator for plain product representations; the shape subclass has its
            // own generator.
            IFCProductRepresentation newProductRep = new IFCProductRepresentation(index);
            // The parameter list is passed as it is; GenerateMembersFromEntityTokens treats an
            // empty list as meaning no members.
            newProductRep.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newProductRep;
        }
        #endregion
    }
}
