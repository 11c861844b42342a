using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifcsharedbldgserviceselements/lexical/ifcstackterminaltypeenum.htm
    /// </summary>
    public class IfcStackTerminalTypeEnum : IFCBasicObject
    {
        #region Properties

        /// <summary>
        /// Enum Value.
        /// </summary>
#pragma warning disable 1591
        public enum IfcStackTerminalTypeEnumEnum
        {
            /// <summary>
            /// EMPTY_STRING, the last member, stands for a missing or unrecognised value; every
            /// constructor starts from it.
            /// </summary>
            BIRDCAGE,
            COWL,
            RAINWATERHOPPER,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
#pragma warning restore 1591
        /// <summary>
        /// This class is a select type wrapper. select list: 
        ///     BIRDCAGE: 
        ///     COWL: 
        ///     RAINWATERHOPPER: 
        ///     USERDEFINED: 
        ///     NOTDEFINED: 
        /// </summary>
        public IfcStackTerminalTypeEnumEnum Value { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize an IfcStackTerminalTypeEnum object. 
        /// </summary>
        /// <param name="index">the index of this object in IFC encodinig file</param>
        public IfcStackTerminalTypeEnum(int index = -1) : base(index)
        {
            // Starts as EMPTY_STRING until a token is parsed.
            this.Value = IfcStackTerminalTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Initialize an IfcStackTerminalTypeEnum object. 
        /// </summary>
        /// <param name="objectReference">the index of this object in IFC encodinig file</param>
        public IfcStackTerminalTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            // A reference placeholder has no value of its own until it is resolved.
            this.Value = IfcStackTerminalTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// construct an object of Mirilix.IFC.IfcStackTerminalTypeEnum type from enumTypeName
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <param name="index">the object index from IFC</param>
        public IfcStackTerminalTypeEnum(string enumTypeName,int index = -1) : base(index)
        {
            // An unrecognised or empty name gives EMPTY_STRING rather than an error.
            this.Value = IfcStackTerminalTypeEnum.String2EnumType(enumTypeName);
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
        /// Generate a stackTerminalTypeEnum object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcStackTerminalTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            IfcStackTerminalTypeEnum thisObject = new IfcStackTerminalTypeEnum(index);

            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string instanceType = IFCDataTransformation.GetType(entityTokenString);
            if (instanceType == "IFCSTACKTERMINALTYPEENUM")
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
                // enum literal.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStackTerminalTypeEnum((new IFCObjectReference(referenceIndex)));
                }
                // A bare enum token such as .COWL. is read directly and advances the position.
                thisObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return thisObject;
        }

        /// <summary>
        /// Convert the string type to an enum type
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns></returns>
        public static IfcStackTerminalTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcStackTerminalTypeEnumEnum enumTypeConstant = IfcStackTerminalTypeEnumEnum.EMPTY_STRING;
            // Null and empty strings skip normalising and fall to the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Matching ignores surrounding spaces and letter case; for example " .cowl. "
                // becomes ".COWL." and gives COWL.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // Literals keep the surrounding dots they have in the file, so "COWL" without them
            // gives EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".BIRDCAGE.":
                    enumTypeConstant = IfcStackTerminalTypeEnumEnum.BIRDCAGE;
                    break;
                case ".COWL.":
                    enumTypeConstant = IfcStackTerminalTypeEnumEnum.COWL;
                    break;
                case ".RAINWATERHOPPER.":
                    enumTypeConstant = IfcStackTerminalTypeEnumEnum.RAINWATERHOPPER;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcStackTerminalTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcStackTerminalTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcStackTerminalTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        ///  Convert the enum type to a type in EXPRESS
        /// </summary>
        /// <param name="enumTypeConstant"></param>
        /// <returns></returns>
        public static string EnumType2String(IfcStackTerminalTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, not as ".EMPTY_STRING.".
            if (enumTypeConstant == IfcStackTerminalTypeEnumEnum.EMPTY_STRING) return string.Empty;
            // Adds back the dots that String2EnumType strips; for example RAINWATERHOPPER becomes
            // ".RAINWATERHOPPER.".
            string typeString = "." + System.Enum.GetName(typeof(IfcStackTerminalTypeEnumEnum), enumTypeConstant) + ".";
            return typeString;
        }
        #endregion
    }
}
