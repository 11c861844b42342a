using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// A footing is a building element that transfers the loads of the structure above it into the ground,
    /// such as a pad footing, strip footing, footing beam or pile cap.
    /// </summary>
    public class IFCFooting : IFCBuildingElement
    {
        #region Protected
        /// <summary>
        /// Identifies the predefined types of a footing element
        /// </summary>
        protected IFCFootingTypeEnum m_ePredefinedType;
        #endregion
        #region Properties
        /// <summary>
        /// Not set by the factory below, so a parsed footing keeps the enum's default value unless
        /// the base parser sets it.
        /// </summary>
        public IFCFootingTypeEnum PredefinedType { get { return m_ePredefinedType; } set { m_ePredefinedType = value; } }
        #endregion
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCFooting(int index = -1) : base(index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCFooting(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion

        #region Functions

        /// <summary>
        /// Compares the trimmed, upper-cased STEP enumeration text, dots included, so
        /// ".pad_footing." matches but "PAD_FOOTING" does not.
        /// </summary>
        public static IFCFootingTypeEnum String2IFCFootingTypeEnum(string buffer)
        {
            IFCFootingTypeEnum result = IFCFootingTypeEnum.NULL;
            if (string.IsNullOrEmpty(buffer)) { return result; }
            buffer = buffer.Trim().ToUpperInvariant();

            switch(buffer)
            {
                case ".FOOTING_BEAM.":
                    result = IFCFootingTypeEnum.FOOTING_BEAM;
                    break;
                case ".PAD_FOOTING.":
                    result = IFCFootingTypeEnum.PAD_FOOTING;
                    break;
                case ".PILE_CAP.":
                    result = IFCFootingTypeEnum.PILE_CAP;
                    break;
                case ".STRIP_FOOTING.":
                    result = IFCFootingTypeEnum.STRIP_FOOTING;
                    break;
                case ".USERDEFINED.":
                    result = IFCFootingTypeEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    result = IFCFootingTypeEnum.NOTDEFINED;
                    break;
                // Unknown, null or empty text maps to NULL, not to NOTDEFINED.
                default:
                    result = IFCFootingTypeEnum.NULL;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns null when there are not exactly two top-level tokens or when the child list is
        /// missing.
        /// </summary>
        public static IFCBasicObject GenerateFootingFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null || entityTokens.Children == null) { return null; }

            IFCFooting footingObject = new IFCFooting(index);
            // Only the inherited members are filled here; String2IFCFootingTypeEnum is not called
            // in this method.
            footingObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return footingObject;
        }
        #endregion
    }
}
