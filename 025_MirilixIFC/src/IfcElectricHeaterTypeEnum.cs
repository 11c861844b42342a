/*
 * Wraps one electric heater type value as a parsed model object, with point, cable, mat,
 * user-defined and not-defined kinds. A static factory reads a token list at a shared cursor and
 * handles four cases: an optional token it skips, a typed form whose value lies in the next token
 * list, a reference token that gives a placeholder, and a value read in place. String2EnumType and
 * EnumType2String map between dotted text such as .ELECTRICMATHEATER. and the nested enum.
 * EMPTY_STRING stands for unrecognised or absent text.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricHeaterTypeEnum : IFCBasicObject
        {
            /// <summary>
            /// EMPTY_STRING is the catch-all for unmatched text and is never written out as a
            /// dotted name.
            /// </summary>
            public enum IfcElectricHeaterTypeEnumEnum
            {
                ELECTRICPOINTHEATER,
                ELECTRICCABLEHEATER,
                ELECTRICMATHEATER,
                USERDEFINED,
                NOTDEFINED,
                EMPTY_STRING,
            };
    
    
             
            
            					/// <summary>
            					/// Defaults to EMPTY_STRING in the index and reference
            					/// constructors. Only the string constructor and member parsing
            					/// derive it from text.
            					/// </summary>
            					public IfcElectricHeaterTypeEnumEnum Value 
            					{get; set;} 
            
            public IfcElectricHeaterTypeEnum(Int32 index = -1): base(index)
            {
                Value = IfcElectricHeaterTypeEnumEnum.EMPTY_STRING;
            }    											
    
            /// <summary>
            /// Placeholder for a reference. Its Value stays EMPTY_STRING, since the real value
            /// belongs to the referenced object.
            /// </summary>
            public IfcElectricHeaterTypeEnum(IFCObjectReference objectReference): base(objectReference)
            {
                Value = IfcElectricHeaterTypeEnumEnum.EMPTY_STRING;
            }
    
            public IfcElectricHeaterTypeEnum(string enumTypeName, Int32 index = -1) : base(index)
            {
                Value = String2EnumType(enumTypeName);
            }
    
          
            /// <summary>
            /// The base members are consumed first, then exactly one token is taken as the enum
            /// text. Position must point at an existing token when this runs.
            /// </summary>
            protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    
                 											
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        					
                								
            }
    
            /// <summary>
            /// Returns null without moving the cursor for a null list or an exhausted cursor.
            /// Example: a type-name token followed by a list that holds .ELECTRICCABLEHEATER.
            /// yields Value ELECTRICCABLEHEATER and moves position by two.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricHeaterTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                // The optional marker is consumed so the following attributes are still read at
                // the right positions. Null stands for the missing value.
                if (entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                IfcElectricHeaterTypeEnum instance = new IfcElectricHeaterTypeEnum(index);
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                // In the typed form the value is taken from the children of the next list with its
                // own cursor from zero, and the outer cursor then moves past that list.
                if (sType == "IFCELECTRICHEATERTYPEENUM")
                {
                    ++position;
                    IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                    // When no list follows the type name, null is returned and position has
                    // already moved past the name.
                    if (list == null)
                        return null;
    
                    int listPosition = 0;
                    instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                    ++position;
                }
                else
                {
                    // A token with a non-negative reference index becomes a placeholder and is
                    // consumed. Any other token is parsed in place at the current position.
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
    
                    if (iIndex >= 0)
                    {
                        ++position;
                        return new IfcElectricHeaterTypeEnum(new IFCObjectReference(iIndex));
                    }
                    else
                    {
                        instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    }
                }
                return instance;
            }
    
         											
            /// <summary>
            /// Leading and trailing whitespace is trimmed and case is folded, but the surrounding
            /// dots are required. For example, ".electricpointheater. " gives ELECTRICPOINTHEATER,
            /// while ELECTRICPOINTHEATER without dots, null or an empty string give EMPTY_STRING.
            /// </summary>
            public static IfcElectricHeaterTypeEnumEnum String2EnumType(string enumTypeName)
            {
                 IfcElectricHeaterTypeEnumEnum result = IfcElectricHeaterTypeEnumEnum.EMPTY_STRING;
                 if (!string.IsNullOrEmpty(enumTypeName))
                 {
                    enumTypeName = enumTypeName.Trim().ToUpperInvariant();
                 }
                 switch (enumTypeName)
                 {									
        			case ".ELECTRICPOINTHEATER.":
        				     result = IfcElectricHeaterTypeEnumEnum.ELECTRICPOINTHEATER;
        					 break;
        			case ".ELECTRICCABLEHEATER.":
        				     result = IfcElectricHeaterTypeEnumEnum.ELECTRICCABLEHEATER;
        					 break;
        			case ".ELECTRICMATHEATER.":
        				     result = IfcElectricHeaterTypeEnumEnum.ELECTRICMATHEATER;
        					 break;
        			case ".USERDEFINED.":
        				     result = IfcElectricHeaterTypeEnumEnum.USERDEFINED;
        					 break;
        			case ".NOTDEFINED.":
        				     result = IfcElectricHeaterTypeEnumEnum.NOTDEFINED;
        					 break;
        					default:
                     result = IfcElectricHeaterTypeEnumEnum.EMPTY_STRING;
                     break;
                 };
                 return result;
            }
    
            /// <summary>
            /// Writes the member name between dots, so RELAY-style names round-trip through
            /// String2EnumType; for example, USERDEFINED gives .USERDEFINED. EMPTY_STRING gives an
            /// empty string.
            /// </summary>
            public static string EnumType2String(IfcElectricHeaterTypeEnumEnum enumTypeConstant)
            {
                if(enumTypeConstant == IfcElectricHeaterTypeEnumEnum.EMPTY_STRING)
                        return string.Empty;
    
                string result = "." + Enum.GetName(typeof(IfcElectricHeaterTypeEnumEnum), enumTypeConstant) + ".";
                return result;
            }
    											
        }
    }
