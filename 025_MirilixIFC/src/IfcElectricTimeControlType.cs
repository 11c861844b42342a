/*
 * Models an electric time control type entity that adds a predefined control kind to the flow
 * controller type. The static factory turns a type-name token with an attribute list, or a bare
 * attribute list, into an object, or turns a reference token into a placeholder.
 * GenerateMembersFromEntityTokens reads the inherited attributes and then the kind from that list,
 * in order. ResolveReferences runs once parsing has filled a dictionary of objects keyed by index,
 * and it swaps a placeholder kind for the parsed enum object.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricTimeControlType: IfcFlowControllerType
        {
            //ENTITY IfcFlowControllerType 
    
    
             
            
    												public IfcElectricTimeControlType(Int32 index = -1): base(index)
            						{}    											
    
            
                                    public IfcElectricTimeControlType(IFCObjectReference objectReference): base(objectReference)
            						{}
    
                    
            		/// <summary>
            		/// Null when the attribute was optional. It can hold a reference placeholder
            		/// until ResolveReferences replaces it.
            		/// </summary>
            		public IfcElectricTimeControlTypeEnum PredefinedType
                    {
                        get; set;
                    }
    
                    /// <summary>
                    /// Attribute order matters: the base type's attributes are consumed first, and
                    /// the kind is the token right after them.
                    /// </summary>
                    protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    
                 									// For an optional token the factory returns null,
                 									// and the cast of that null leaves PredefinedType
                 									// null without throwing.
                 									PredefinedType = (IfcElectricTimeControlTypeEnum)IfcElectricTimeControlTypeEnum.GenerateIfcElectricTimeControlTypeEnumFromEntityTokenList(entityTokens, ref position);
        					
                							
            }
    
            /// <summary>
            /// After a type-name token, or for an untyped token that is not a reference, the
            /// current token must be a token list, or null is returned. In the typed case the
            /// cursor has already moved past the type name.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricTimeControlTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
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
    
                if (sType == "IFCELECTRICTIMECONTROLTYPE")
                {
                    ++position;
                } 
                else
                {
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
                    if (iIndex >= 0)
                    {
                        ++position;
                        // A reference token is consumed and returned as a placeholder holding only
                        // its index.
                        return new IfcElectricTimeControlType(new IFCObjectReference(iIndex));
                    }
                }
    
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null)
                    return null;
    
                // The instance takes the caller's index. Children are parsed with a separate
                // cursor from zero, and the outer cursor then jumps over the whole list.
                IfcElectricTimeControlType instance = new IfcElectricTimeControlType(index);
                ++position;
                int listPosition = 0;
                instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                return instance;
            }
                                        
                    /// <summary>
                    /// Base references resolve first. A placeholder kind whose index is not in the
                    /// dictionary is set to null. If the index is found and the kind is not a
                    /// select type, the dictionary entry replaces it, and the kind becomes null if
                    /// that entry is of another type.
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
                                  PredefinedType = objectDictionary[referenceIndex] as IfcElectricTimeControlTypeEnum;
                              else
                              {
                                        // For a select type, a new enum object is built with the
                                        // reference index as its own index and resolved against
                                        // the same dictionary.
                                        PredefinedType = new IfcElectricTimeControlTypeEnum(referenceIndex);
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
