/*
 * Parses and links an IFC structural connection, which adds an applied boundary condition to the
 * inherited structural-item attributes. The generator takes a typed token, a reference token or a
 * bare token list at a ref position. It reads the base attributes and then AppliedCondition from
 * the list's children. ResolveReferences replaces an AppliedCondition placeholder with its
 * dictionary object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcStructuralConnection : IfcStructuralItem
    {
        public IfcStructuralConnection(int index = -1) : base(index) { }
        public IfcStructuralConnection(IFCObjectReference objectReference) : base(objectReference) { }


        #region Attributes
        public IfcBoundaryCondition AppliedCondition { get; set; }
        #endregion


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The boundary condition is the last attribute, read after every inherited one.
            AppliedCondition = IfcBoundaryCondition.GenerateIfcBoundaryConditionFromEntityTokenList(entityTokens, ref position) as IfcBoundaryCondition;
        }
        public static IFCBasicObject GenerateIfcStructuralConnectionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An optional token is skipped by one position and gives null.
            if (entityTokens[position].IsOptional()) { position += 1; return null; }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCSTRUCTURALCONNECTION") position += 1;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // Reference tokens yield a placeholder, to be resolved once all objects are known.
                if (referenceIndex >= 0) { position += 1; return new IfcStructuralConnection(new IFCObjectReference(referenceIndex)); }
            }

            IFCEntityTokenList subEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a token list at position the result is null, and a skipped type name is not
            // undone.
            if (subEntityTokenList == null) return null;

            IfcStructuralConnection obj = new IfcStructuralConnection(index); position += 1;
            int subPosition = 0;
            obj.GenerateMembersFromEntityTokens(subEntityTokenList.Children, ref subPosition);

            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // An index missing from the dictionary clears AppliedCondition to null.
            if (this.AppliedCondition != null && this.AppliedCondition.IsReference())
            {
                referenceIndex = this.AppliedCondition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain placeholder becomes the dictionary object cast to
                    // IfcBoundaryCondition, or null on mismatch; a select placeholder is recreated
                    // from the index and resolved.
                    if (!this.AppliedCondition.IsSelectType()) { this.AppliedCondition = objectDictionary[referenceIndex] as IfcBoundaryCondition; }
                    else { this.AppliedCondition = new IfcBoundaryCondition(referenceIndex); this.AppliedCondition.ResolveReferences(objectDictionary); }
                }
                else { this.AppliedCondition = null; }
            }
        }
    }
}
