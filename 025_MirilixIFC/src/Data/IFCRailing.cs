namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    /// <summary>
    /// IfcRailing
    /// 
    /// IfcRailing represents railings within the building environment, used to protect openings or equipment. The railings may or may not be associated to structural member elements.
    /// </summary>
    public class IFCRailing : IFCBuildingElement
    {
        #region Member Variables
        /// <summary>
        /// IfcRailingTypeEnum.
        /// 
        /// The generic types of railings as represented by IfcRailingTypeEnum. It comprises the pre-defined types of.
        /// </summary>
        protected IFCRailingTypeEnum m_ePredefinedType;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the type of the predefined handrail.
        /// </summary>
        /// <value>
        /// The type of the predefined handrail.
        /// </value>
        public IFCRailingTypeEnum PredefinedType
        {
            get { return m_ePredefinedType; }
            set { m_ePredefinedType = value; }
        }
        #endregion

        #region Constructors        
        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRailing(int index = -1)
            : base(index)
        { return; }
                
        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRailing(IFCObjectReference objectReference)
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
            // The supertype parameters come first, so the railing type is the ninth token.
            base.GenerateMembersFromEntityTokens(entityTokens); //Call the base class and get all the entity parameter populated for supertype.
            // Reset to NULL so that a short or missing parameter never keeps an earlier value.
            m_ePredefinedType = IFCRailingTypeEnum.NULL;
            if (entityTokens == null || entityTokens.Count < 9) //Parameter 9 is PreDefinedType
            {
                return;
            }

            IFCEntityToken paramToken = entityTokens[8];
            // A null token leaves the type as NULL instead of throwing.
            if (paramToken == null) { return; }
            string buffer = paramToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(buffer) == true) { return; }
            
            // An unrecognised value also ends up as NULL, through the default branch of the
            // conversion.
            m_ePredefinedType = String2IFCRailingTypeEnum(buffer);
        }
        #endregion


        #region Generator Methods
        /// <summary>
        /// Converts String to IFC Enum
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns>IFCRailingTypeEnum</returns>
        public static IFCRailingTypeEnum String2IFCRailingTypeEnum(string buffer)
        {
            // NULL is the result for null, empty or unknown input.
            IFCRailingTypeEnum eType = IFCRailingTypeEnum.NULL;
            //No point going further
            if (string.IsNullOrEmpty(buffer))
            {
                return eType;
            }
            // Trimming and upper-casing makes the match ignore spaces and letter case, so "
            // .handrail. " gives HANDRAIL.
            buffer = buffer.Trim().ToUpperInvariant();

            // Values must keep their surrounding dots; "HANDRAIL" without them gives NULL.
            switch (buffer)
            {
                case (".HANDRAIL."):
                    eType = IFCRailingTypeEnum.HANDRAIL;
                    break;
                case (".GUARDRAIL."):
                    eType = IFCRailingTypeEnum.GUARDRAIL;
                    break;
                case (".BALUSTRADE."):
                    eType = IFCRailingTypeEnum.BALUSTRADE;
                    break;
                case (".USERDEFINED."):
                    eType = IFCRailingTypeEnum.USERDEFINED;
                    break;
                case (".NOTDEFINED."):
                    eType = IFCRailingTypeEnum.NOTDEFINED;
                    break;
                default:
                    eType = IFCRailingTypeEnum.NULL;
                    break;
            }

            return eType;
        }

        /// <summary>
        /// This will return newly created IFCRailing from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>Railing</returns>
        public static IFCBasicObject GenerateRailingFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            IFCRailing newRailing = new IFCRailing(index);
            newRailing.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newRailing;
        }
        #endregion
    }
}
