/*
 * Models an electric heater type entity that adds a predefined heater kind to the flow terminal
 * type. The static factory turns a type-name token plus an attribute list, or a bare attribute
 * list, into an object, or turns a reference token into a placeholder.
 * GenerateMembersFromEntityTokens reads the inherited attributes and then the kind from that list,
 * in order. ResolveReferences runs once a dictionary of parsed objects keyed by index exists, and
 * it swaps a placeholder kind for the parsed enum object.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricHeaterType: IfcFlowTerminalType
        {
            //ENTITY IfcFlowTerminalType 
    
    
             
            
    												public IfcElectricHeaterType(Int32 index = -1): base(index)
            						{}    											
    
            
                                    public IfcElectricHeaterType(IFCObjectReference objectReference): base(objectReference)
            						{}
    
                    
            		/// <summary>
            		/// Null when the attribute was optional. Between parsing and ResolveReferences
            		/// it can hold a reference placeholder.
            		/// </summary>
            		public IfcElectricHeaterTypeEnum PredefinedType
                    {
                        get; set;
                    }
    
                    /// <summary>
                    /// Attributes are positional, so the base type's attributes must be consumed
                    /// before the kind, which is the last token read here.
                    /// </summary>
                    protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    
                 									// The enum factory returns null for an optional
                 									// token, and casting that null yields null instead
                 									// of throwing.
                 									PredefinedType = (IfcElectricHeaterTypeEnum)IfcElectricHeaterTypeEnum.GenerateIfcElectricHeaterTypeEnumFromEntityTokenList(entityTokens, ref position);
        					
                							
            }
    
            /// <summary>
            /// Both the typed form and a non-reference untyped token end at the same list read. The
            /// current token must then be a token list, or null is returned, with the cursor moved
            /// past the type name if there was one.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricHeaterTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                if(entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                if (sType == "IFCELECTRICHEATERTYPE")
                {
                    ++position;
                } 
                else
                {
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
                    if (iIndex >= 0)
                    {
                        ++position;
                        // A reference token is consumed and becomes a placeholder that holds only
                        // its index.
                        return new IfcElectricHeaterType(new IFCObjectReference(iIndex));
                    }
                }
    
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null)
                    return null;
    
                // The instance takes the caller's index. The list's children are parsed with a
                // separate cursor from zero, and the outer cursor steps over the whole list at
                // once.
                IfcElectricHeaterType instance = new IfcElectricHeaterType(index);
                ++position;
                int listPosition = 0;
                instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                return instance;
            }
                                        
                    /// <summary>
                    /// Base references are resolved first. A placeholder kind whose index is
                    /// missing from the dictionary is cleared to null. If the index is present and
                    /// the kind is not a select type, the dictionary entry replaces it, and the
                    /// kind becomes null when that entry is of another type.
                    /// </summary>
                    public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
            {
                if (objectDictionary == null)
                    return;
    
                base.ResolveReferences(objectDictionary);
    
                int referenceIndex = 0;
    
                									if (PredefinedType != null)
                  {
                  if (PredefinedType.IsReference())
                  {
                          referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                          if (objectDictionary.ContainsKey(referenceIndex))
                          {
                              if (!PredefinedType.IsSelectType())
                                  PredefinedType = objectDictionary[referenceIndex] as IfcElectricHeaterTypeEnum;
                              else
                              {
                                        // For a select type, a fresh enum object is built with the
                                        // reference index as its own index and then resolved
                                        // against the same dictionary.
                                        PredefinedType = new IfcElectricHeaterTypeEnum(referenceIndex);
                                        PredefinedType.ResolveReferences(objectDictionary);
                                  }
                          }
                          else 
                          {
                              PredefinedType = null;
                          }
                  }
                  }
                  					
    
                            }										
        }
        }
