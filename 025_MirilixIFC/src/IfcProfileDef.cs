/*
 * Describes a profile by its type and an optional name, read in that order from an entity's
 * attribute tokens. The generator builds an instance from the IFCPROFILEDEF type name plus a token
 * list, or from a bare list, and returns a placeholder for a reference. ResolveReferences then
 * replaces placeholder attributes with the objects registered under their indexes.
 * IfcProfileProperties uses this class for its ProfileDefinition attribute.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProfileDef : Mirilix.IFC.Base.IFCBasicObject
    {
        public IfcProfileTypeEnum ProfileType { get; set; }
        public IfcLabel ProfileName { get; set; }
        public IfcProfileDef(int index = -1) : base(index)
        {
        }
        public IfcProfileDef(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The profile type generator also accepts a bare enumeration token such as .AREA., so
            // the type can take a single token; the name is read from the next attribute.
            this.ProfileType = (IfcProfileTypeEnum)IfcProfileTypeEnum.GenerateIfcProfileTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
            this.ProfileName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
        }
        public static IFCBasicObject GenerateIfcProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCPROFILEDEF")
            {
                // Skips the type name; the token list of attributes is expected next.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProfileDef(new IFCObjectReference(referenceIndex));
                }
            }
            // An object is created only when a token list is present; any other token gives null.
            IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (iFCEntityTokenList == null)
            {
                return null;
            }
            IfcProfileDef ifcProfileDef = new IfcProfileDef(index);
            position++;
            int childPosition = 0;
            // The list's children are read from index 0 with a separate counter, leaving the outer
            // position just past the list.
            ifcProfileDef.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
            return ifcProfileDef;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Base attributes are resolved first.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            // ProfileType is resolved before ProfileName. Both follow the same steps: look up the
            // index, handle the select-type case, and clear the field when the index is missing.
            if (this.ProfileType != null && this.ProfileType.IsReference())
            {
                referenceIndex = this.ProfileType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.ProfileType.IsSelectType())
                    {
                        // A stored object of another type makes the as-cast null.
                        this.ProfileType = (objectDictionary[referenceIndex] as IfcProfileTypeEnum);
                    }
                    else
                    {
                        // For a select type, a new wrapper is built from the index and resolves
                        // itself against the dictionary.
                        this.ProfileType = new IfcProfileTypeEnum(referenceIndex);
                        this.ProfileType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary leaves ProfileType null.
                    this.ProfileType = null;
                }
            }
            if (this.ProfileName != null && this.ProfileName.IsReference())
            {
                referenceIndex = this.ProfileName.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.ProfileName.IsSelectType())
                    {
                        this.ProfileName = (objectDictionary[referenceIndex] as IfcLabel);
                        // ProfileName is the last attribute, so returning here skips nothing.
                        return;
                    }
                    this.ProfileName = new IfcLabel(referenceIndex);
                    this.ProfileName.ResolveReferences(objectDictionary);
                    return;
                }
                else
                {
                    // An unknown index drops the name.
                    this.ProfileName = null;
                }
            }
        }
    }
}
