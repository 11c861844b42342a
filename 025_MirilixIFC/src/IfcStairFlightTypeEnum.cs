using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifccivilelements/lexical/ifcstairflighttypeenum.htm
    /// </summary>
    public class IfcStairFlightTypeEnum : IFCBasicObject
    {
        #region Properties

        /// <summary>
        /// Enum Value.
        /// </summary>
#pragma warning disable 1591
        public enum IfcStairFlightTypeEnumEnum
        {
            /// <summary>
            /// The order matters only inside this program; EMPTY_STRING, the last member, stands
            /// for a missing or unrecognised value.
            /// </summary>
            STRAIGHT,
            WINDER,
            SPIRAL,
            CURVED,
            FREEFORM,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
#pragma warning restore 1591
        /// <summary>
        /// This class is a select type wrapper. select list: 
        ///     STRAIGHT: 
        ///     WINDER: 
        ///     SPIRAL: 
        ///     CURVED: 
        ///     FREEFORM: 
        ///     USERDEFINED: 
        ///     NOTDEFINED: 
        /// </summary>
        public IfcStairFlightTypeEnumEnum Value { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize an IfcStairFlightTypeEnum object. 
        /// </summary>
        /// <param name="index">the index of this object in IFC encodinig file</param>
        public IfcStairFlightTypeEnum(int index = -1) : base(index)
        {
            // Starts as EMPTY_STRING until a token is parsed.
            this.Value = IfcStairFlightTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Initialize an IfcStairFlightTypeEnum object. 
        /// </summary>
        /// <param name="objectReference">the index of this object in IFC encodinig file</param>
        public IfcStairFlightTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            // A reference placeholder has no value of its own until it is resolved.
            this.Value = IfcStairFlightTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// construct an object of Mirilix.IFC.IfcStairFlightTypeEnum type from enumTypeName
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <param name="index">the object index from IFC</param>
        public IfcStairFlightTypeEnum(string enumTypeName,int index = -1) : base(index)
        {
            // An unrecognised or empty name gives EMPTY_STRING rather than an error.
            this.Value = IfcStairFlightTypeEnum.String2EnumType(enumTypeName);
        }
        #endregion

        #region methods

        /// <summary>
        /// generate members from the entity tokens
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base attributes are read before the enum token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            //generate real data
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Generate a stairFlightTypeEnum object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcStairFlightTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted attribute uses one token and gives no object.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            IfcStairFlightTypeEnum thisObject = new IfcStairFlightTypeEnum(index);

            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string instanceType = IFCDataTransformation.GetType(entityTokenString);
            if (instanceType == "IFCSTAIRFLIGHTTYPEENUM")
            {
                // A typed value is written as the type name followed by a bracketed list, so the
                // list is the next token.
                position++; // hop to the list. 

                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                // A missing list returns null with the position left on the token after the type
                // name.
                if (tokenList == null) return null;

                int pos = 0;
                thisObject.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

                // Steps past the list so the caller continues at the next attribute.
                position++; // hop to next token
            }
            else
            {
                // A negative index means the token is not a reference, so it is parsed as a bare
                // literal.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStairFlightTypeEnum((new IFCObjectReference(referenceIndex)));
                }
                // A bare literal such as .SPIRAL. is read directly and advances the position.
                thisObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return thisObject;
        }

        /// <summary>
        /// Convert the string type to an enum type
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns></returns>
        public static IfcStairFlightTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcStairFlightTypeEnumEnum enumTypeConstant = IfcStairFlightTypeEnumEnum.EMPTY_STRING;
            // Null and empty strings skip normalising and fall to the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Matching ignores surrounding spaces and letter case; for example " .winder. "
                // becomes ".WINDER." and gives WINDER.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // Literals must keep their surrounding dots, so "STRAIGHT" without them gives
            // EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".STRAIGHT.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.STRAIGHT;
                    break;
                case ".WINDER.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.WINDER;
                    break;
                case ".SPIRAL.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.SPIRAL;
                    break;
                case ".CURVED.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.CURVED;
                    break;
                case ".FREEFORM.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.FREEFORM;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcStairFlightTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        ///  Convert the enum type to a type in EXPRESS
        /// </summary>
        /// <param name="enumTypeConstant"></param>
        /// <returns></returns>
        public static string EnumType2String(IfcStairFlightTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, not as a dotted literal.
            if (enumTypeConstant == IfcStairFlightTypeEnumEnum.EMPTY_STRING) return string.Empty;
            // Reverses String2EnumType; for example FREEFORM becomes ".FREEFORM.".
            string typeString = "." + System.Enum.GetName(typeof(IfcStairFlightTypeEnumEnum), enumTypeConstant) + ".";
            return typeString;
        }
        #endregion
    }
}
