/*
 * Wraps one electric time control type value as a parsed model object, with time clock, time
 * delay, relay, user-defined and not-defined kinds. A static factory reads a token list at a
 * shared cursor. It skips an optional token, reads a typed form from the next token list, turns a
 * reference token into a placeholder, or reads the value in place. String2EnumType and
 * EnumType2String convert between dotted text such as .RELAY. and the nested enum, and
 * EMPTY_STRING covers text that matches nothing.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricTimeControlTypeEnum : IFCBasicObject
        {
            /// <summary>
            /// EMPTY_STRING is the fallback for unmatched text and the only member written back as
            /// an empty string.
            /// </summary>
            public enum IfcElectricTimeControlTypeEnumEnum
            {
                TIMECLOCK,
                TIMEDELAY,
                RELAY,
                USERDEFINED,
                NOTDEFINED,
                EMPTY_STRING,
            };
    
    
             
            
            					/// <summary>
            					/// Defaults to EMPTY_STRING in the index and reference
            					/// constructors. Only the string constructor and member parsing
            					/// derive it from text.
            					/// </summary>
            					public IfcElectricTimeControlTypeEnumEnum Value 
            					{get; set;} 
            
            public IfcElectricTimeControlTypeEnum(Int32 index = -1): base(index)
            {
                Value = IfcElectricTimeControlTypeEnumEnum.EMPTY_STRING;
            }    											
    
            /// <summary>
            /// Placeholder for a reference. Its Value stays EMPTY_STRING because the value belongs
            /// to the referenced object.
            /// </summary>
            public IfcElectricTimeControlTypeEnum(IFCObjectReference objectReference): base(objectReference)
            {
                Value = IfcElectricTimeControlTypeEnumEnum.EMPTY_STRING;
            }
    
            public IfcElectricTimeControlTypeEnum(string enumTypeName, Int32 index = -1) : base(index)
            {
                Value = String2EnumType(enumTypeName);
            }
    
          
            /// <summary>
            /// The base members are consumed first, then exactly one token is read as the enum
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
            /// Example: a type-name token followed by a list that holds .TIMEDELAY. yields Value
            /// TIMEDELAY and moves position by two.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricTimeControlTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                // The optional marker is consumed so that later attributes are read at the right
                // positions, and null represents the omitted value.
                if (entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                IfcElectricTimeControlTypeEnum instance = new IfcElectricTimeControlTypeEnum(index);
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                // In the typed form the value comes from the children of the following list, read
                // with a cursor from zero. The outer cursor then steps past the list.
                if (sType == "IFCELECTRICTIMECONTROLTYPEENUM")
                {
                    ++position;
                    IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                    // When the token after the type name is not a list, null is returned and
                    // position has already moved past the name.
                    if (list == null)
                        return null;
    
                    int listPosition = 0;
                    instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                    ++position;
                }
                else
                {
                    // A token with a non-negative reference index becomes a placeholder and is
                    // consumed. Any other token is taken as the value at the current position.
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
    
                    if (iIndex >= 0)
                    {
                        ++position;
                        return new IfcElectricTimeControlTypeEnum(new IFCObjectReference(iIndex));
                    }
                    else
                    {
                        instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    }
                }
                return instance;
            }
    
         											
            /// <summary>
            /// Trims surrounding whitespace and folds case, but the dots must be present. For
            /// example, ".timeclock. " gives TIMECLOCK, while TIMECLOCK without dots, null or an
            /// empty string give EMPTY_STRING.
            /// </summary>
            public static IfcElectricTimeControlTypeEnumEnum String2EnumType(string enumTypeName)
            {
                 IfcElectricTimeControlTypeEnumEnum result = IfcElectricTimeControlTypeEnumEnum.EMPTY_STRING;
                 if (!string.IsNullOrEmpty(enumTypeName))
                 {
                    enumTypeName = enumTypeName.Trim().ToUpperInvariant();
                 }
                 switch (enumTypeName)
                 {									
        			case ".TIMECLOCK.":
        				     result = IfcElectricTimeControlTypeEnumEnum.TIMECLOCK;
        					 break;
        			case ".TIMEDELAY.":
        				     result = IfcElectricTimeControlTypeEnumEnum.TIMEDELAY;
        					 break;
        			case ".RELAY.":
        				     result = IfcElectricTimeControlTypeEnumEnum.RELAY;
        					 break;
        			case ".USERDEFINED.":
        				     result = IfcElectricTimeControlTypeEnumEnum.USERDEFINED;
        					 break;
        			case ".NOTDEFINED.":
        				     result = IfcElectricTimeControlTypeEnumEnum.NOTDEFINED;
        					 break;
        					default:
                     result = IfcElectricTimeControlTypeEnumEnum.EMPTY_STRING;
                     break;
                 };
                 return result;
            }
    
            /// <summary>
            /// Places the member name between dots, so TIMECLOCK gives .TIMECLOCK. and reads back
            /// to the same member through String2EnumType. EMPTY_STRING gives an empty string.
            /// </summary>
            public static string EnumType2String(IfcElectricTimeControlTypeEnumEnum enumTypeConstant)
            {
                if(enumTypeConstant == IfcElectricTimeControlTypeEnumEnum.EMPTY_STRING)
                        return string.Empty;
    
                string result = "." + Enum.GetName(typeof(IfcElectricTimeControlTypeEnumEnum), enumTypeConstant) + ".";
                return result;
            }
    											
        }
    }
