/*
 * Pairs an optional profile name with a profile definition, read in that order after the base
 * members. Each attribute is parsed by the generator of its type, so the definition can be a
 * nested entity with its own token list or a reference placeholder. ResolveReferences later swaps
 * placeholders for the objects in the dictionary, using the same parse-then-resolve steps as the
 * other classes here.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProfileProperties : Mirilix.IFC.Base.IFCBasicObject
    {
        public IfcLabel ProfileName { get; set; }
        public IfcProfileDef ProfileDefinition { get; set; }
        public IfcProfileProperties(int index = -1) : base(index)
        {
        }
        public IfcProfileProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The name consumes one token, or one optional marker, before the definition is read.
            this.ProfileName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
            // The definition generator returns a placeholder when the attribute is a reference.
            // When the attribute holds its own token list, it returns a fully parsed
            // IfcProfileDef.
            this.ProfileDefinition = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position, -1);
        }
        public static IFCBasicObject GenerateIfcProfilePropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCPROFILEPROPERTIES")
            {
                // Skips the type name; the attribute list must follow.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProfileProperties(new IFCObjectReference(referenceIndex));
                }
            }
            // Reached after the type name or for a bare token; anything other than a token list
            // gives null.
            IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (iFCEntityTokenList == null)
            {
                return null;
            }
            IfcProfileProperties ifcProfileProperties = new IfcProfileProperties(index);
            position++;
            int childPosition = 0;
            // Children are parsed from index 0 with their own counter.
            ifcProfileProperties.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
            return ifcProfileProperties;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Base attributes are resolved before ProfileName and ProfileDefinition.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (this.ProfileName != null && this.ProfileName.IsReference())
            {
                referenceIndex = this.ProfileName.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.ProfileName.IsSelectType())
                    {
                        // The as-cast gives null if the stored object is not an IfcLabel.
                        this.ProfileName = (objectDictionary[referenceIndex] as IfcLabel);
                    }
                    else
                    {
                        this.ProfileName = new IfcLabel(referenceIndex);
                        this.ProfileName.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A name whose index is unknown is dropped.
                    this.ProfileName = null;
                }
            }
            // Only a placeholder definition is looked up; a definition parsed inline is left as it
            // was parsed.
            if (this.ProfileDefinition != null && this.ProfileDefinition.IsReference())
            {
                referenceIndex = this.ProfileDefinition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.ProfileDefinition.IsSelectType())
                    {
                        // IfcProfileDef is a class, so this assigns the dictionary's own object
                        // and shares it with every other owner that references the same index.
                        this.ProfileDefinition = (objectDictionary[referenceIndex] as IfcProfileDef);
                        return;
                    }
                    // For a select type, a new IfcProfileDef is built from the index and resolves
                    // its own attributes against the dictionary.
                    this.ProfileDefinition = new IfcProfileDef(referenceIndex);
                    this.ProfileDefinition.ResolveReferences(objectDictionary);
                    return;
                }
                else
                {
                    // An unknown index leaves ProfileDefinition null.
                    this.ProfileDefinition = null;
                }
            }
        }
    }
}
