/*
 * Wraps one electric generator type value as a parsed model object. A static factory reads a token
 * list at a shared cursor and handles four cases: an optional token it skips, a typed form whose
 * value sits inside the following token list, a reference token that yields a placeholder, and a
 * value read in place. String2EnumType and EnumType2String convert between the dotted text form,
 * such as .USERDEFINED., and the nested enum. EMPTY_STRING stands for no recognised value.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricGeneratorTypeEnum : IFCBasicObject
        {
            /// <summary>
            /// EMPTY_STRING is the fallback for any text that matches no other member, and it is
            /// written back as an empty string.
            /// </summary>
            public enum IfcElectricGeneratorTypeEnumEnum
            {
                USERDEFINED,
                NOTDEFINED,
                EMPTY_STRING,
            };
    
    
             
            
            					/// <summary>
            					/// The index and reference constructors set this to EMPTY_STRING.
            					/// Only the string constructor and member parsing set it from text.
            					/// </summary>
            					public IfcElectricGeneratorTypeEnumEnum Value 
            					{get; set;} 
            
            public IfcElectricGeneratorTypeEnum(Int32 index = -1): base(index)
            {
                Value = IfcElectricGeneratorTypeEnumEnum.EMPTY_STRING;
            }    											
    
            /// <summary>
            /// Builds a placeholder that carries only the reference, so Value stays EMPTY_STRING
            /// until the holder swaps in the referenced object.
            /// </summary>
            public IfcElectricGeneratorTypeEnum(IFCObjectReference objectReference): base(objectReference)
            {
                Value = IfcElectricGeneratorTypeEnumEnum.EMPTY_STRING;
            }
    
            public IfcElectricGeneratorTypeEnum(string enumTypeName, Int32 index = -1) : base(index)
            {
                Value = String2EnumType(enumTypeName);
            }
    
          
            /// <summary>
            /// Base members are read first so the cursor lands on the enum token. That token is
            /// then consumed, which moves position exactly one past whatever the base read.
            /// Position must point at an existing token here.
            /// </summary>
            protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    
                 											
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        					
                								
            }
    
            /// <summary>
            /// Returns null and leaves position unchanged when the list is null or the cursor is
            /// past its end. Example: a type-name token followed by a list that holds .NOTDEFINED.
            /// moves position by two and yields Value NOTDEFINED.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricGeneratorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                // An optional-marker token is still consumed, so the caller's cursor stays in step
                // with the attribute order, and null marks the absent value.
                if (entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                IfcElectricGeneratorTypeEnum instance = new IfcElectricGeneratorTypeEnum(index);
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                // In the typed form the type name is skipped and the value is read from the
                // children of the following list with a fresh cursor from zero. The outer cursor
                // then steps past the list.
                if (sType == "IFCELECTRICGENERATORTYPEENUM")
                {
                    ++position;
                    IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                    // If the token after the type name is not a list, null comes back with
                    // position already moved past the type name.
                    if (list == null)
                        return null;
    
                    int listPosition = 0;
                    instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                    ++position;
                }
                else
                {
                    // Otherwise the token is either a reference, which becomes a placeholder with
                    // the index GetReferenceIndex found, or the value itself, read in place.
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
    
                    if (iIndex >= 0)
                    {
                        ++position;
                        return new IfcElectricGeneratorTypeEnum(new IFCObjectReference(iIndex));
                    }
                    else
                    {
                        instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    }
                }
                return instance;
            }
    
         											
            /// <summary>
            /// Matching ignores surrounding whitespace and letter case but needs the dots. For
            /// example, " .userdefined. " gives USERDEFINED, while USERDEFINED without dots, null
            /// or an empty string all fall to the default and give EMPTY_STRING.
            /// </summary>
            public static IfcElectricGeneratorTypeEnumEnum String2EnumType(string enumTypeName)
            {
                 IfcElectricGeneratorTypeEnumEnum result = IfcElectricGeneratorTypeEnumEnum.EMPTY_STRING;
                 if (!string.IsNullOrEmpty(enumTypeName))
                 {
                    enumTypeName = enumTypeName.Trim().ToUpperInvariant();
                 }
                 switch (enumTypeName)
                 {									
        			case ".USERDEFINED.":
        				     result = IfcElectricGeneratorTypeEnumEnum.USERDEFINED;
        					 break;
        			case ".NOTDEFINED.":
        				     result = IfcElectricGeneratorTypeEnumEnum.NOTDEFINED;
        					 break;
        					default:
                     result = IfcElectricGeneratorTypeEnumEnum.EMPTY_STRING;
                     break;
                 };
                 return result;
            }
    
            /// <summary>
            /// Inverts String2EnumType for the named members, so NOTDEFINED becomes .NOTDEFINED.;
            /// EMPTY_STRING gives an empty string instead of a dotted name.
            /// </summary>
            public static string EnumType2String(IfcElectricGeneratorTypeEnumEnum enumTypeConstant)
            {
                if(enumTypeConstant == IfcElectricGeneratorTypeEnumEnum.EMPTY_STRING)
                        return string.Empty;
    
                string result = "." + Enum.GetName(typeof(IfcElectricGeneratorTypeEnumEnum), enumTypeConstant) + ".";
                return result;
            }
    											
        }
    }
