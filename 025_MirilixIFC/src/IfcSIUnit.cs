/*
 * Builds an SI unit entity, which is a named unit plus a prefix and a unit name, from parsed
 * tokens. Later it swaps reference objects for the objects they point to.
 * GenerateIfcSIUnitFromEntityTokenList reads the outer form and calls
 * GenerateMembersFromEntityTokens on the inner attribute list. ResolveReferences must run
 * afterwards, once the object dictionary holds the parsed entities, because attributes written as
 * references stay unresolved until then.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcSIUnit : IfcNamedUnit
    {
        public IfcSIUnit(int index = -1)
            : base(index)
        {
        }

        public IfcSIUnit(IFC.Data.IFCObjectReference objectReference)
          : base(objectReference)
        {
        }

        /// <summary>
        /// Reference to IfcSIPrefix
        /// </summary>
        public IFC.IfcSIPrefix Prefix { get; set; }
        
        /// <summary>
        /// Reference to IfcSIUnitName
        /// </summary>
        public IFC.IfcSIUnitName Name { get; set; }
        
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // Inherited attributes come first in the inner list, so the base call must run before
            // Prefix and Name. Both then read from the same position in that order. A missing or
            // optional token leaves the property null while still keeping position aligned.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Prefix = IFC.IfcSIPrefix.GenerateIfcSIPrefixFromEntityTokenList(entityTokens, ref position) as IFC.IfcSIPrefix;	
            Name = IFC.IfcSIUnitName.GenerateIfcSIUnitNameFromEntityTokenList(entityTokens, ref position) as IFC.IfcSIUnitName;	
        }
        
        public static IFC.Base.IFCBasicObject GenerateIfcSIUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if(entityTokens[position].IsOptional()) 
            {
                ++ position;
                return null;
            }

            String typeWord = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(typeWord);

            // With the IFCSIUNIT type word, the word is skipped and the attribute list must follow
            // it. Without the word, a non-reference token is expected to be the attribute list
            // itself.
            if (type == "IFCSIUNIT")
            {	
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeWord);

                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcSIUnit(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }
            }
            
            // A token that is not a list gives null. Position then sits past the type word if one
            // was read, and is unmoved otherwise.
            IFCEntityTokenList inner = entityTokens[position] as IFCEntityTokenList;
            
            if (inner == null) return null;
            
            IfcSIUnit obj = new IfcSIUnit(index);
            // The whole attribute list is consumed as one token, and its children are parsed with
            // a separate counter starting at zero.
            ++position;

            int innerPosition = 0;
            obj.GenerateMembersFromEntityTokens(inner.Children, ref innerPosition);

            return obj;
        }

        /// <summary>
        /// Resolve WEAK references by mapping a member as a reference to a certain IFCObject in the objectDictionary.
        /// 
        /// Example:
        /// 
        /// IFCDISTRIBUTIONPORT( 's8jx0YNN9BSOhZB2b2ATIl' , $,$,$,$,$,.NULL., .SINK., .PIPE.,.NOTDEFINED.);
        /// 
        /// 
        ///  ( ,  ,  ,  ,  , IfcPort????FlowType, IfcPort????FlowDirection, IfcPort????PredefinedType, IfcPort????FlowTypeOverride, IfcPort????FlowDirectionOverride, IfcPort????PredefinedTypeOverride, IfcDistributionPort????UserDefinedFlowType, IfcDistributionPort????UserDefinedFlowDirection)
        /// 
        /// In this case, .PIPE. is IfcPort????PredefinedType. and the others just remain NULL.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // Inherited members are resolved before this class's own references.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (Prefix != null && Prefix.IsReference())
            {
                referenceIndex = Prefix.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Prefix.IsSelectType())
                    {
                        // For a plain reference, the stored object replaces the reference. The
                        // as-cast gives null if the stored object is not an IfcSIPrefix.
                        Prefix = objectDictionary[referenceIndex] as IFC.IfcSIPrefix;
                    }
                    else
                    {
                        // convert select type into its own type
                        Prefix = new IfcSIPrefix(referenceIndex);
                        // The new object carries the reference index as its own index before it is
                        // resolved against the same dictionary.
                        Prefix.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference whose index is absent from the dictionary is dropped, so Prefix
                    // becomes null rather than keeping the reference.
                    Prefix = null;
                }
            }
            // Name goes through the same three cases as Prefix. referenceIndex is simply
            // overwritten.
            if (Name != null && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Name.IsSelectType())
                    {
                        Name = objectDictionary[referenceIndex] as IFC.IfcSIUnitName;
                    }
                    else
                    {
                        // convert select type into its own type
                        Name = new IfcSIUnitName(referenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }
        }
    }
}
