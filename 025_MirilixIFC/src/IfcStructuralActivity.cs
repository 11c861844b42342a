/*
 * Parses and links the IFC structural activity attributes, an applied load and a global-or-local
 * flag, on top of the inherited product attributes.
 * GenerateIfcStructuralActivityFromEntityTokenList accepts a typed token, a reference token or a
 * bare token list at a ref position. ResolveReferences swaps any reference placeholders for
 * objects from the dictionary. Subclasses such as IfcStructuralAction call both base steps before
 * their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcStructuralActivity : IfcProduct
    {
        public IfcStructuralActivity(int index = -1) : base(index) { }
        public IfcStructuralActivity(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcStructuralLoad AppliedLoad { get; set; }
        public IfcGlobalOrLocalEnum GlobalOrLocal { get; set; }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // AppliedLoad and GlobalOrLocal are read right after the product attributes, and each
            // generator advances position past what it consumes.
            this.AppliedLoad = IfcStructuralLoad.GenerateIfcStructuralLoadFromEntityTokenList(entityTokens, ref position) as IfcStructuralLoad;

            this.GlobalOrLocal = IfcGlobalOrLocalEnum.GenerateIfcGlobalOrLocalEnumFromEntityTokenList(entityTokens, ref position) as IfcGlobalOrLocalEnum;
        }
        public static IFCBasicObject GenerateIfcStructuralActivityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { position += 1; return null; }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            // The type name is only skipped; the members come from the token list that follows.
            if (typeName == "IFCSTRUCTURALACTIVITY") position += 1;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0) { position += 1; return new IfcStructuralActivity(new IFCObjectReference(referenceIndex)); }
            }

            IFCEntityTokenList subEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (subEntityTokenList == null) return null;

            // Children are read from index 0 of the sub-list, and the outer position moves one
            // token, past the whole list.
            IfcStructuralActivity obj = new IfcStructuralActivity(index); position += 1;
            int subPosition = 0;
            obj.GenerateMembersFromEntityTokens(subEntityTokenList.Children, ref subPosition);

            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Members that are already real objects or null are left alone.
            if (this.AppliedLoad != null && this.AppliedLoad.IsReference())
            {
                referenceIndex = this.AppliedLoad.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A non-select placeholder takes the dictionary object cast to
                    // IfcStructuralLoad, or null on mismatch; a select placeholder is rebuilt from
                    // the index and resolved.
                    if (!this.AppliedLoad.IsSelectType()) { this.AppliedLoad = objectDictionary[referenceIndex] as IfcStructuralLoad; }
                    else { this.AppliedLoad = new IfcStructuralLoad(referenceIndex); this.AppliedLoad.ResolveReferences(objectDictionary); }
                }
                else { this.AppliedLoad = null; }
            }

            // The same rule applies to GlobalOrLocal, and for either member an index missing from
            // the dictionary sets it to null.
            if (this.GlobalOrLocal != null && this.GlobalOrLocal.IsReference())
            {
                referenceIndex = this.GlobalOrLocal.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.GlobalOrLocal.IsSelectType()) { this.GlobalOrLocal = objectDictionary[referenceIndex] as IfcGlobalOrLocalEnum; }
                    else { this.GlobalOrLocal = new IfcGlobalOrLocalEnum(referenceIndex); this.GlobalOrLocal.ResolveReferences(objectDictionary); }
                }
                else { this.GlobalOrLocal = null; }
            }
        }
    }
}
