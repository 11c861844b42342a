/*
 * Parses and links an IFC structural analysis model: a predefined type, a 3D placement for the 2D
 * plane, and two lists of load groups and result groups, added to the inherited system attributes.
 * The generator reads the members in that order from a token list at a ref position. Each list
 * occupies one token whose children are parsed one by one. ResolveReferences later replaces
 * reference placeholders, both single members and list entries, with objects from the dictionary
 * keyed by reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcStructuralAnalysisModel : IfcSystem
    {
        public IfcStructuralAnalysisModel(int index = -1) : base(index) { }
        public IfcStructuralAnalysisModel(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcAnalysisModelTypeEnum PredefinedType { get; set; }
        public IfcAxis2Placement3D OrientationOf2DPlane { get; set; }
        public List<IfcStructuralLoadGroup> LoadedBy { get; set; }
        public List<IfcStructuralResultGroup> HasResults { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = IfcAnalysisModelTypeEnum.GenerateIfcAnalysisModelTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcAnalysisModelTypeEnum;
            OrientationOf2DPlane = IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position) as IfcAxis2Placement3D;

            // These counters are reused by both list regions and reset before each one.
            int index = 0, count = 0, counter = 0;
            IFCEntityTokenList subEntityTokenList = null;
            #region Loaded By
            this.LoadedBy = new List<IfcStructuralLoadGroup>();
            // Exactly one token is consumed for the list whether or not it is a token list;
            // anything else, such as an optional value, leaves LoadedBy empty. A missing token
            // makes the List indexer throw ArgumentOutOfRangeException.
            subEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (subEntityTokenList != null && subEntityTokenList.Children != null)
            {
                index = 0; counter = 0; count = subEntityTokenList.Children.Count();
                // counter caps the loop at the child count even if a generator does not advance
                // index, and index < count stops the loop once the children are used up. For
                // example, three reference children give three iterations and three placeholders.
                while (counter++ < count && index < count)
                {
                    IfcStructuralLoadGroup item = IfcStructuralLoadGroup.GenerateIfcStructuralLoadGroupFromEntityTokenList(subEntityTokenList.Children, ref index) as IfcStructuralLoadGroup;
                    // Null results are added too, so LoadedBy may hold null entries.
                    this.LoadedBy.Add(item);
                }
            }
            #endregion

            #region has Results
            this.HasResults = new List<IfcStructuralResultGroup>();
            // The same single-token rule as LoadedBy applies, so a non-list token leaves
            // HasResults empty.
            subEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (subEntityTokenList != null && subEntityTokenList.Children != null)
            {
                index = 0; counter = 0; count = subEntityTokenList.Children.Count();
                while (counter++ < count && index < count)
                {
                    // Each child generator advances index, and null results are kept in
                    // HasResults.
                    IfcStructuralResultGroup item = IfcStructuralResultGroup.GenerateIfcStructuralResultGroupFromEntityTokenList(subEntityTokenList.Children, ref index) as IfcStructuralResultGroup;
                    this.HasResults.Add(item);
                }
            }
            #endregion
        }
        public static IFCBasicObject GenerateIfcStructuralAnalysisModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An optional token is skipped and yields null.
            if (entityTokens[position].IsOptional()) { position += 1; return null; }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCSTRUCTURALANALYSISMODEL") position += 1;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0) { position += 1; return new IfcStructuralAnalysisModel(new IFCObjectReference(referenceIndex)); }
            }

            IFCEntityTokenList subEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (subEntityTokenList == null) return null;

            // The object is created only once a token list is found, and position moves one token
            // past that list.
            IfcStructuralAnalysisModel obj = new IfcStructuralAnalysisModel(index); position += 1;
            int subPosition = 0;
            obj.GenerateMembersFromEntityTokens(subEntityTokenList.Children, ref subPosition);

            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Placeholders whose index is missing become null, and non-placeholders stay as they
            // are.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.PredefinedType.IsSelectType()) { this.PredefinedType = objectDictionary[referenceIndex] as IfcAnalysisModelTypeEnum; }
                    else { this.PredefinedType = new IfcAnalysisModelTypeEnum(referenceIndex); this.PredefinedType.ResolveReferences(objectDictionary); }
                }
                else { this.PredefinedType = null; }
            }

            if (this.OrientationOf2DPlane != null && this.OrientationOf2DPlane.IsReference())
            {
                referenceIndex = this.OrientationOf2DPlane.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // Select placeholders are rebuilt from the index and resolved recursively
                    // instead of taking the dictionary entry.
                    if (!this.OrientationOf2DPlane.IsSelectType()) { this.OrientationOf2DPlane = objectDictionary[referenceIndex] as IfcAxis2Placement3D; }
                    else { this.OrientationOf2DPlane = new IfcAxis2Placement3D(referenceIndex); this.OrientationOf2DPlane.ResolveReferences(objectDictionary); }
                }
                else { this.OrientationOf2DPlane = null; }
            }
            
            if (this.LoadedBy != null)
            {
                // count is read once; RemoveAt followed by Insert keeps the length fixed, so the
                // loop bounds stay valid.
                int count = this.LoadedBy.Count;
                for (int i = 0; i < count; i++)
                {
                    if (this.LoadedBy[i] != null && this.LoadedBy[i].IsReference())
                    {
                        referenceIndex = this.LoadedBy[i].ObjectReference.ReferenceIndex;
                        IfcStructuralLoadGroup temp = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!this.LoadedBy[i].IsSelectType()) { temp = objectDictionary[referenceIndex] as IfcStructuralLoadGroup; }
                            else { temp = new IfcStructuralLoadGroup(referenceIndex); temp.ResolveReferences(objectDictionary); }
                        }
                        // The placeholder is swapped in place, keeping the order; if index 7 is
                        // not in the dictionary, slot i becomes null.
                        this.LoadedBy.RemoveAt(i);
                        this.LoadedBy.Insert(i, temp);
                    }
                }
            }

            if (this.HasResults != null)
            {
                int count = this.HasResults.Count;
                // The same in-place replacement is done for result groups, and entries that are
                // null or already real objects are skipped.
                for (int i = 0; i < count; i++)
                {
                    if (this.HasResults[i] != null && this.HasResults[i].IsReference())
                    {
                        referenceIndex = this.HasResults[i].ObjectReference.ReferenceIndex;
                        IfcStructuralResultGroup temp = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!this.HasResults[i].IsSelectType()) { temp = objectDictionary[referenceIndex] as IfcStructuralResultGroup; }
                            else { temp = new IfcStructuralResultGroup(referenceIndex); temp.ResolveReferences(objectDictionary); }
                        }
                        this.HasResults.RemoveAt(i);
                        // temp stays null when the index is missing or the entry is not an
                        // IfcStructuralResultGroup.
                        this.HasResults.Insert(i, temp);
                    }
                }
            }
        }
    }
}
