/*
 * Wraps one electric motor type value as a parsed model object, with DC, induction, polyphase,
 * reluctance synchronous, synchronous, user-defined and not-defined kinds. A static factory reads
 * a token list at a shared cursor. It skips an optional token, reads a typed form from the
 * following token list, turns a reference token into a placeholder, or reads the value in place.
 * String2EnumType and EnumType2String convert between dotted text such as .DC. and the nested
 * enum, with EMPTY_STRING for text that matches nothing.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricMotorTypeEnum : IFCBasicObject
        {
            /// <summary>
            /// EMPTY_STRING marks unmatched or absent text, and it is written back as an empty
            /// string.
            /// </summary>
            public enum IfcElectricMotorTypeEnumEnum
            {
                DC,
                INDUCTION,
                POLYPHASE,
                RELUCTANCESYNCHRONOUS,
                SYNCHRONOUS,
                USERDEFINED,
                NOTDEFINED,
                EMPTY_STRING,
            };
    
    
             
            
            					/// <summary>
            					/// Starts as EMPTY_STRING in the index and reference constructors.
            					/// Only the string constructor and member parsing set it from text.
            					/// </summary>
            					public IfcElectricMotorTypeEnumEnum Value 
            					{get; set;} 
            
            public IfcElectricMotorTypeEnum(Int32 index = -1): base(index)
            {
                Value = IfcElectricMotorTypeEnumEnum.EMPTY_STRING;
            }    											
    
            /// <summary>
            /// Reference placeholder. Value stays EMPTY_STRING because the actual value lives in
            /// the referenced object.
            /// </summary>
            public IfcElectricMotorTypeEnum(IFCObjectReference objectReference): base(objectReference)
            {
                Value = IfcElectricMotorTypeEnumEnum.EMPTY_STRING;
            }
    
            public IfcElectricMotorTypeEnum(string enumTypeName, Int32 index = -1) : base(index)
            {
                Value = String2EnumType(enumTypeName);
            }
    
          
            /// <summary>
            /// After the base members, exactly one token is read as the enum text and consumed.
            /// Position must point at an existing token.
            /// </summary>
            protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    
                 											
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        					
                								
            }
    
            /// <summary>
            /// Returns null and leaves the cursor unchanged for a null list or a cursor at or
            /// beyond the end. Example: a type-name token followed by a list that holds .POLYPHASE.
            /// gives Value POLYPHASE and advances position by two.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricMotorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                // The optional marker is still consumed so later attributes line up. Null
                // represents the omitted value.
                if (entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                IfcElectricMotorTypeEnum instance = new IfcElectricMotorTypeEnum(index);
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                // In the typed form the type name is skipped and the value comes from the children
                // of the next list, read with its own cursor from zero. Position then moves past
                // that list.
                if (sType == "IFCELECTRICMOTORTYPEENUM")
                {
                    ++position;
                    IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                    // Without a list after the type name, null is returned and position already
                    // points past the name.
                    if (list == null)
                        return null;
    
                    int listPosition = 0;
                    instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                    ++position;
                }
                else
                {
                    // A token that gives a non-negative reference index becomes a placeholder and
                    // is consumed. Any other token is read as the value at the current position.
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
    
                    if (iIndex >= 0)
                    {
                        ++position;
                        return new IfcElectricMotorTypeEnum(new IFCObjectReference(iIndex));
                    }
                    else
                    {
                        instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    }
                }
                return instance;
            }
    
         											
            /// <summary>
            /// The match ignores surrounding whitespace and letter case but requires the dots. For
            /// example, " .synchronous." gives SYNCHRONOUS, while ".RELUCTANCE SYNCHRONOUS." with
            /// an inner space, plain SYNCHRONOUS, null or an empty string all give EMPTY_STRING.
            /// </summary>
            public static IfcElectricMotorTypeEnumEnum String2EnumType(string enumTypeName)
            {
                 IfcElectricMotorTypeEnumEnum result = IfcElectricMotorTypeEnumEnum.EMPTY_STRING;
                 if (!string.IsNullOrEmpty(enumTypeName))
                 {
                    enumTypeName = enumTypeName.Trim().ToUpperInvariant();
                 }
                 switch (enumTypeName)
                 {									
        			case ".DC.":
        				     result = IfcElectricMotorTypeEnumEnum.DC;
        					 break;
        			case ".INDUCTION.":
        				     result = IfcElectricMotorTypeEnumEnum.INDUCTION;
        					 break;
        			case ".POLYPHASE.":
        				     result = IfcElectricMotorTypeEnumEnum.POLYPHASE;
        					 break;
        			case ".RELUCTANCESYNCHRONOUS.":
        				     result = IfcElectricMotorTypeEnumEnum.RELUCTANCESYNCHRONOUS;
        					 break;
        			case ".SYNCHRONOUS.":
        				     result = IfcElectricMotorTypeEnumEnum.SYNCHRONOUS;
        					 break;
        			case ".USERDEFINED.":
        				     result = IfcElectricMotorTypeEnumEnum.USERDEFINED;
        					 break;
        			case ".NOTDEFINED.":
        				     result = IfcElectricMotorTypeEnumEnum.NOTDEFINED;
        					 break;
        					default:
                     result = IfcElectricMotorTypeEnumEnum.EMPTY_STRING;
                     break;
                 };
                 return result;
            }
    
            /// <summary>
            /// Puts the member name between dots, so every named member round-trips through
            /// String2EnumType, for example INDUCTION to .INDUCTION. EMPTY_STRING yields an empty
            /// string.
            /// </summary>
            public static string EnumType2String(IfcElectricMotorTypeEnumEnum enumTypeConstant)
            {
                if(enumTypeConstant == IfcElectricMotorTypeEnumEnum.EMPTY_STRING)
                        return string.Empty;
    
                string result = "." + Enum.GetName(typeof(IfcElectricMotorTypeEnumEnum), enumTypeConstant) + ".";
                return result;
            }
    											
        }
    }
