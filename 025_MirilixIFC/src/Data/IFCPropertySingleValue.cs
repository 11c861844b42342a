namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data.Common.Value;
    using Mirilix.IFC.Data.Common.Unit;

    /// <summary>
    /// Definition from IAI:
    /// IfcPropertySingleValue represents a simple value of a property, implemented as a composition of an optional measured value (with certain unit), and of an optional nominal value (of normally a simpler, but independent data type).
    /// </summary>
    public class IFCPropertySingleValue : IFCSimpleProperty
    {
        #region Member Variables
        /// <summary>
        /// IfcValue
        /// 
        /// NominalValue defines the value (in the data type of IfcValue) of the given property (as defined by referring property definition).
        /// </summary>
        protected IFCValue m_oNominalValue;

        /// <summary>
        /// IFCUnit.
        /// 
        /// A reference to the unit definition (of the units in which the NominalValue is defined).
        /// </summary>
        protected IFCUnit m_oUnit;
        #endregion

        #region Public Properties
        /// <summary>
        /// IfcValue.
        /// 
        /// NominalValue defines the value (in the data type of IfcValue) of the given property (as defined by referring property definition).
        /// </summary>
        public IFCValue NominalValue
        {
            get { return m_oNominalValue; }
            set { m_oNominalValue = value; }
        }

        /// <summary>
        /// IFCUnit.
        /// 
        /// A reference to the unit definition (of the units in which the NominalValue is defined).
        /// </summary>
        public IFCUnit Unit
        {
            get { return m_oUnit; }
            set { m_oUnit = value; }
        }
        #endregion
        
        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCPropertySingleValue(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCPropertySingleValue(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If the object has the formal entity parameters, this method can be used to populate the object with those parameters.
        /// </summary>
        /// <param name="entityTokens">Entity parameter tokens.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // Both members are cleared after the base call so a parse with few tokens leaves them
            // null.
            m_oNominalValue = null;
            m_oUnit = null;
            //No point going further
            if (entityTokens == null || entityTokens.Count < 3)
            {
                return;
            }
            //NominalValue
            int tokenIndex = 2;

            IFCEntityToken paramToken = entityTokens[tokenIndex];
            string buffer = paramToken.EntityTokenBuffer;            

            if (IFCUtil.IsMissingIdentifier(buffer) == false)
            {
                int refIndex = IFCUtil.GetReferenceIndex(buffer);
                if (refIndex != -1)
                {
                    m_oNominalValue = new IFCValue(new IFCObjectReference(refIndex));
                    // A reference takes one token, so the unit is at index 3.
                    ++tokenIndex;//Reference consumes 1 entity token
                }
                else
                {
                    // A typed value such as a type name followed by its value is spread over two
                    // tokens, which puts the unit at index 4.
                    m_oNominalValue = IFCValue.GetValueFromEntityToken(tokenIndex, entityTokens);
                    tokenIndex += 2;//one for IFCValue Entity Token another for the value entity token
                }
            }
            else
            {
                ++tokenIndex;//Missing value consumes 1 entity token
            }

            // A missing value moves tokenIndex forward by one, so the unit is then read from
            // index 3.
            if (entityTokens.Count <= tokenIndex)
            {
                return;
            }
            
            //Unit
            paramToken = entityTokens[tokenIndex];
            buffer = paramToken.EntityTokenBuffer;
            // A missing unit or one that is not a reference leaves Unit null; only units given by
            // reference are kept.
            if (IFCUtil.IsMissingIdentifier(buffer) == false)
            {
                int refIndex = IFCUtil.GetReferenceIndex(buffer);
                if (refIndex != -1)
                {
                    // This is a placeholder whose reference number is stored for later linking to
                    // the real unit.
                    m_oUnit = new IFCUnit(new IFCObjectReference(refIndex));
                }
            }
        }
        #endregion


        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCPropertySingleValue from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>PropertySingleValue</returns>
        public static IFCBasicObject GeneratePropertySingleValueFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            IFCPropertySingleValue newPropertySingleValue = new IFCPropertySingleValue(index);
            newPropertySingleValue.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newPropertySingleValue;
        }
        #endregion
    }
}
