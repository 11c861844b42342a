using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    /// <summary>
    /// Partial of IAI IFC 4.0.2.1
    /// 
    /// IFC STEP syntax uses specific enumeration values declared as .(dot)ENUM_VALUE.(dot).  When we convert these
    /// to 'First-level' IFC entities, we have removed the (dot) decorators for readabililty and understanding.
    /// Please add the (dot)'s where appropriate.
    /// </summary>
    public class IfcProjectOrderTypeEnum : IFCBasicObject
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        public enum IfcProjectOrderTypeEnumEnum
        {
            /// <summary>
            /// Members are declared without explicit values, so CHANGEORDER through NOTDEFINED take
            /// 0 to 6 in order. EMPTY_STRING is pinned to 7, which keeps it after them.
            /// </summary>
            CHANGEORDER,
            MAINTENANCEWORKORDER,
            MOVEORDER,
            PURCHASEORDER,
            WORKORDER,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING = 7
        }
        //**********************************************************
        //    Properties...
        //**********************************************************
        #region Custom Entity Properties...
        public IfcProjectOrderTypeEnumEnum Value { get; set; }
        //**********************************************************
        //    Utility Methods...
        //**********************************************************
        #endregion
        #region Constructors...
        /// <summary>
        /// Default constructor...
        /// </summary>
        /// <param name="index"></param>
        public IfcProjectOrderTypeEnum(int index = -1) :
            base(index)
        {
            // Until a token is read, the value is the "unset" member rather than CHANGEORDER. Zero
            // is the default for an enum field, and here zero means CHANGEORDER.
            Value = IfcProjectOrderTypeEnumEnum.EMPTY_STRING;
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcProjectOrderTypeEnum(IFCObjectReference objectReference) :
            base(objectReference)
        {
            // A reference placeholder carries no enumeration text of its own, so it starts in the
            // same unset state as the default constructor.
            Value = IfcProjectOrderTypeEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Custom constructor for enumerated values...
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <param name="index"></param>
        public IfcProjectOrderTypeEnum(string enumTypeName, int index = -1) :
            base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        /// <summary>
        /// Virtual function to take the entity definition provided or derive each property value...
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The token text must still carry its surrounding dots, because String2EnumType only
            // matches dotted forms. The read advances position by exactly one token.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        /// <summary>
        /// Generate an IfcProjectOrderTypeEnum object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcProjectOrderTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                        ref int position,
                                                                                        int index = -1)
        {
            //  Ensure we are not trying to read past the end of the list...
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //  If this is an optional value, return...
            if (entityTokens[position].IsOptional())
            {
                // The optional marker uses up one token, so the caller's next field starts at the
                // following token.
                position++;
                return null;
            }
            //  We have a sub-type, so create an object and have it read itself...
            IfcProjectOrderTypeEnum dataObject = new IfcProjectOrderTypeEnum(index);

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // The typed form is a type name followed by a parenthesised list. The name token is
            // consumed here, and the list is then read from its own children, starting at zero.
            if (type == "IFCPROJECTORDERTYPEENUM")
            {
                position++;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // When the type name is not followed by a list, null is returned and position is
                // left just past the name.
                if (entityTokenList == null)
                    return null;

                int subPosition = 0;
                dataObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPosition);
                position++;
            }
            else
            {
                //  Access to an entity via an 'Instance Name'. For example, "#42='IFCFLOWTERMINAL'..."
                int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // A negative index means the token is not an instance reference. The token is then
                // read inline as the dotted enumeration text.
                if (refIndex >= 0)
                {
                    //  Set up Reference to item ID...
                    position++;
                    return new IfcProjectOrderTypeEnum(new IFCObjectReference(refIndex));
                }
                dataObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return dataObject;
        }
        /// <summary>
        /// Convert string name to enumerated type...
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns></returns>
        public static IfcProjectOrderTypeEnumEnum String2EnumType(string enumTypeName)
        {
            //  Assume the worst...
            IfcProjectOrderTypeEnumEnum returnEnumVal = IfcProjectOrderTypeEnumEnum.EMPTY_STRING;

            // Matching ignores case and surrounding spaces, so " .moveorder. " maps to MOVEORDER.
            // Null and empty input skip normalising and fall through to the default.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".CHANGEORDER.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.CHANGEORDER;
                    break;
                case ".MAINTENANCEWORKORDER.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.MAINTENANCEWORKORDER;
                    break;
                case ".MOVEORDER.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.MOVEORDER;
                    break;
                case ".PURCHASEORDER.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.PURCHASEORDER;
                    break;
                case ".WORKORDER.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.WORKORDER;
                    break;
                case ".USERDEFINED.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.NOTDEFINED;
                    break;
                // Unknown text, text without dots, null and empty all map to EMPTY_STRING rather
                // than throwing.
                default:
                    returnEnumVal = IfcProjectOrderTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return returnEnumVal;
        }
        /// <summary>
        /// Convert enum to IFC Step text string...
        /// </summary>
        /// <param name="enumTypeConstant"></param>
        /// <returns></returns>
        public static string EnumType2String(IfcProjectOrderTypeEnumEnum enumTypeConstant)
        {
            // The unset value is written as an empty string rather than ".EMPTY_STRING.".
            if (enumTypeConstant == IfcProjectOrderTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            // This re-adds the dots that String2EnumType strips, so WORKORDER becomes
            // ".WORKORDER.". The round trip holds for every member except EMPTY_STRING.
            string returnValue = "." + Enum.GetName(typeof(IfcProjectOrderTypeEnumEnum), enumTypeConstant) + ".";
            return returnValue;
        }
        #endregion
    }
}
