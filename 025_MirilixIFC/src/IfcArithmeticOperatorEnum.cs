/*
 * Wraps one arithmetic-operator enumeration value read from a parsed entity token stream. Parsing
 * starts at GenerateIfcArithmeticOperatorEnumFromEntityTokenList. It either returns a reference
 * placeholder or fills Value through GenerateMembersFromEntityTokens, which maps the token text
 * with String2EnumType. EnumType2String is the inverse mapping and produces the dotted form that
 * String2EnumType accepts, so each of the four real operators round-trips.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    //The IfcArithmeticOperatorEnum is an enumeration of terminals that denotes the type of operator that is used for the calculation of values.  
    //Available values:
    //ADD FirstOperand + SecondOperand.
    //DIVIDE FirstOperand / SecondOperand.
    //MULTIPLY FirstOperand * SecondOperand.
    //SUBTRACT FirstOperand - SecondOperand.	
    public class IfcArithmeticOperatorEnum : IFCBasicObject
    {
        #region Enums

        public enum IfcArithmeticOperatorEnumEnum
        {
            ADD ,
            DIVIDE ,
            MULTIPLY ,
            SUBTRACT ,
            /// <summary>
            /// Sentinel outside the schema list. The index and reference constructors start with
            /// it, and String2EnumType returns it for any text it does not recognise.
            /// </summary>
            EMPTY_STRING
        }   //TYPE IfcArithmeticOperatorEnum = ENUMERATION OF (ADD,DIVIDE,MULTIPLY,SUBTRACT);

        #endregion


        #region Attributes

        public IfcArithmeticOperatorEnumEnum Value { get; set; }

        #endregion
        

        public IfcArithmeticOperatorEnum(int index = -1)
            : base(index)
        {
            Value = IfcArithmeticOperatorEnumEnum.EMPTY_STRING;                               
        }

        public IfcArithmeticOperatorEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcArithmeticOperatorEnumEnum.EMPTY_STRING;
        }

        public IfcArithmeticOperatorEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads exactly one token and moves the shared position past it, so a caller parsing
            // further attributes continues at the next token.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcArithmeticOperatorEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            // Built before the branch below, and thrown away when the token turns out to be a
            // reference.
            IfcArithmeticOperatorEnum newObj = new IfcArithmeticOperatorEnum(index);


            string tempString = entityTokens[position].EntityTokenBuffer;
            string strParseName = IFCDataTransformation.GetType(tempString);

            // it does exist as a normal token within the definition of something else
            if (strParseName == "IFCARITHMETICOPERATORENUM")
            {
                // Typed form: the type-name token is followed by a token list. Its children are
                // parsed from index 0, and the outer position then steps over that whole list.
                position++;
                IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
                if (eT == null) return null;

                int i = 0;
                newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

                position++;
            }
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                if (referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcArithmeticOperatorEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // The token is neither typed nor a reference, so it is taken as the bare
                    // enumeration text, for example ".DIVIDE.", and consumed in place.
                    newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return newObj;
        }

        public static IfcArithmeticOperatorEnumEnum String2EnumType(string enumTypeName)
        {
            IfcArithmeticOperatorEnumEnum enumType = IfcArithmeticOperatorEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Trimming and upper-casing let " .add. " match the ".ADD." case. Null or empty
                // input skips this and falls to the default case.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {                
                case ".ADD.":
                    enumType = IfcArithmeticOperatorEnumEnum.ADD;
                    break;

                case ".DIVIDE.":
                    enumType = IfcArithmeticOperatorEnumEnum.DIVIDE;
                    break;

                case ".MULTIPLY.":
                    enumType = IfcArithmeticOperatorEnumEnum.MULTIPLY;
                    break;

                case ".SUBTRACT.":
                    enumType = IfcArithmeticOperatorEnumEnum.SUBTRACT;
                    break;

                // Text without the surrounding dots, such as "ADD", also ends up here.
                default:
                    enumType = IfcArithmeticOperatorEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        public static string EnumType2String(IfcArithmeticOperatorEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcArithmeticOperatorEnumEnum.EMPTY_STRING) return string.Empty;
            // For SUBTRACT this gives ".SUBTRACT.", which String2EnumType maps back to SUBTRACT.
            string rString = @"." + Enum.GetName(typeof(IfcArithmeticOperatorEnumEnum), enumTypeConstant) + @".";
            return rString;
        }
    }
}
