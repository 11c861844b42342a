/*
 * Models an electric motor type entity that adds a predefined motor kind to the energy conversion
 * device type. The static factory turns a type-name token with an attribute list, or a bare
 * attribute list, into an object, or turns a reference token into a placeholder.
 * GenerateMembersFromEntityTokens reads the inherited attributes and then the kind from that list,
 * in order. ResolveReferences runs after parsing, against a dictionary of parsed objects keyed by
 * index, and replaces a placeholder kind with the parsed enum object.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;



namespace Mirilix.IFC
    {
        public class IfcElectricMotorType: IfcEnergyConversionDeviceType
        {
            //ENTITY IfcEnergyConversionDeviceType 
    
    
             
            
    												public IfcElectricMotorType(Int32 index = -1): base(index)
            						{}    											
    
            
                                    public IfcElectricMotorType(IFCObjectReference objectReference): base(objectReference)
            						{}
    
                    
            		/// <summary>
            		/// Null when the attribute was optional. Before ResolveReferences runs it may
            		/// be a reference placeholder.
            		/// </summary>
            		public IfcElectricMotorTypeEnum PredefinedType
                    {
                        get; set;
                    }
    
                    /// <summary>
                    /// The base attributes come first in the token order, so reading the kind
                    /// before them would shift every attribute by one.
                    /// </summary>
                    protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    
                 									// An optional kind makes the factory return null,
                 									// and casting that null leaves PredefinedType null.
                 									PredefinedType = (IfcElectricMotorTypeEnum)IfcElectricMotorTypeEnum.GenerateIfcElectricMotorTypeEnumFromEntityTokenList(entityTokens, ref position);
        					
                							
            }
    
            /// <summary>
            /// For a type-name token, and for any untyped token that is not a reference, the
            /// current token must be a token list, or null is returned. When a type name was
            /// present, the cursor has already moved past it.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricMotorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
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
    
                if (sType == "IFCELECTRICMOTORTYPE")
                {
                    ++position;
                } 
                else
                {
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
                    if (iIndex >= 0)
                    {
                        ++position;
                        // A reference token is consumed and turned into a placeholder that holds
                        // only its index.
                        return new IfcElectricMotorType(new IFCObjectReference(iIndex));
                    }
                }
    
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null)
                    return null;
    
                // The instance receives the caller's index. The list's children are read with a
                // cursor from zero, and the outer cursor moves past the list in one step.
                IfcElectricMotorType instance = new IfcElectricMotorType(index);
                ++position;
                int listPosition = 0;
                instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                return instance;
            }
                                        
                    /// <summary>
                    /// Base references resolve first. A placeholder kind whose index is absent from
                    /// the dictionary becomes null. If the index is present and the kind is not a
                    /// select type, the dictionary entry replaces it, or null if that entry is not
                    /// this enum type.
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
                                  PredefinedType = objectDictionary[referenceIndex] as IfcElectricMotorTypeEnum;
                              else
                              {
                                        // For a select type, a new enum object is created with the
                                        // reference index as its own index and resolved against
                                        // the same dictionary.
                                        PredefinedType = new IfcElectricMotorTypeEnum(referenceIndex);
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
