/*
 * Parses IFC material entities (layer sets, layer set usages, material lists, material properties
 * and a select wrapper) out of tokenized entity data, then links them together. Each class's
 * static Generate...FromEntityTokenList reads at a cursor owned by the caller. An optional token
 * gives null, and a bare reference gives a placeholder that holds only the reference index.
 * Otherwise the method builds an instance and fills its members from the child token list, using a
 * fresh cursor that starts at zero. Parsing therefore leaves placeholders in the graph, so
 * ResolveReferences must run afterwards with an index-to-object dictionary to swap them for the
 * parsed objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// An ordered list of material layers plus an optional name. Both are read from the entity's
    /// child tokens, and list entries can stay placeholders or nulls until ResolveReferences runs.
    /// </summary>
    public class IfcMaterialLayerSet : IFCBasicObject
    {
        public IfcMaterialLayerSet(int index = -1) : base(index)
        {

        }
        /// <summary>
        /// Builds a placeholder from a reference, as the Generate method does for a bare reference
        /// token; the owner's ResolveReferences later replaces it.
        /// </summary>
        public IfcMaterialLayerSet(IFCObjectReference objectReference) : base(objectReference)
        {

        }
        /// <summary>
        /// Assigned a fresh list on every parse, so after a parse it is never null, but it can hold
        /// null entries and unresolved placeholders.
        /// </summary>
        public List<IfcMaterialLayer> MaterialLayers { get; set; }
        public IfcLabel LayerSetName { get; set; }
        /// <summary>
        /// Reads the base members first, then the layer list token, then the name token, all on one
        /// shared cursor; changing this order desynchronises every later read.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int iListSize = 0;
            int iListCount = 0;
            int iiter = 0;
            IFCEntityTokenList lstList = null;
            // The list is created before the token is checked, so a token that is missing its
            // children or is not a list still leaves an empty list rather than null.
            this.MaterialLayers = new List<IfcMaterialLayer>();
            // The token is consumed even when it is not a list, so the name is always read from
            // the next token; if the cursor is already past the end, List indexing throws
            // ArgumentOutOfRangeException.
            lstList = entityTokens[position++] as IFCEntityTokenList;
            if (lstList != null && lstList.Children != null)
            {
                iListSize = 0;
                iiter = 0;
                iListCount = lstList.Children.Count();
                // iListSize is the child cursor that each layer parse advances, and iiter caps the
                // loop at one pass per child, so a parse that consumes nothing cannot spin
                // forever. Example: with 4 children where each layer takes a type token plus a
                // list (2 tokens), the cursor reaches 4 after two passes and the loop stops with 2
                // layers.
                while (iiter++ < iListCount && iListSize < iListCount)
                {
                    // A null result from the layer parser, for an optional or unreadable child, is
                    // still added, so the list may contain null entries.
                    IfcMaterialLayer layer = (IfcMaterialLayer)IfcMaterialLayer.GenerateIfcMaterialLayerFromEntityTokenList(lstList.Children, ref iListSize);
                    this.MaterialLayers.Add(layer);
                }
            }
            this.LayerSetName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Reads one layer set at the caller's cursor and advances it past everything consumed. It
        /// returns null for end of input, an optional token or a missing argument list, and returns
        /// a placeholder for a reference.
        /// </summary>
        public static IFCBasicObject GenerateIfcMaterialLayerSetFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional token is consumed and stands for an absent value.
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);
            // In the typed form the type token is skipped, and the token after it must be the
            // argument list.
            if (sObjectType == "IFCMATERIALLAYERSET")
            {
                position += 1;
            }
            else
            {
                // A negative index means the token is not a reference, and the current token
                // itself is then tried as the argument list.
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    position += 1;
                    return new IfcMaterialLayerSet(new IFCObjectReference(iRefIndex));
                }
            }
            IFCEntityTokenList lstEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            // On this null return, a type token already consumed stays consumed while the cursor
            // stays on the non-list token.
            if (lstEntityTokenList == null)
            {
                return null;
            }
            IfcMaterialLayerSet obj = new IfcMaterialLayerSet(index);
            position += 1;
            // The children get their own cursor starting at 0, so the outer cursor moves only past
            // the list token as a whole.
            int newPos = 0;
            obj.GenerateMembersFromEntityTokens(lstEntityTokenList.Children, ref newPos);
            return obj;
        }
        /// <summary>
        /// Swaps placeholder members for the objects in the dictionary keyed by reference index.
        /// Members that are already built are left alone and are not resolved further here.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int rIndx = 0;
            if (MaterialLayers != null)
            {
                for (int i = 0, l = MaterialLayers.Count; i < l; i++)
                {
                    if (MaterialLayers[i] != null)
                    {
                        // Only placeholder entries are replaced; null entries and built layers
                        // stay as they are.
                        if (MaterialLayers[i].IsReference())
                        {
                            rIndx = MaterialLayers[i].ObjectReference.ReferenceIndex;
                            IfcMaterialLayer resolvedLayer = null;
                            if (objectDictionary.ContainsKey(rIndx))
                            {
                                // A select-type placeholder gets a new layer built with the
                                // reference index, which resolves itself, instead of taking the
                                // dictionary object directly.
                                if (!MaterialLayers[i].IsSelectType())
                                {
                                    // The as cast yields null when the dictionary holds an object
                                    // of another type at that index.
                                    resolvedLayer = objectDictionary[rIndx] as IfcMaterialLayer;
                                }
                                else
                                {
                                    resolvedLayer = new IfcMaterialLayer(rIndx);
                                    resolvedLayer.ResolveReferences(objectDictionary);
                                }
                            }
                            // The entry is replaced in place, so order is kept, and a missing key
                            // turns the entry into null rather than leaving the placeholder.
                            // Example: references to 12 and 40 with only 12 in the dictionary give
                            // [layer12, null].
                            MaterialLayers.RemoveAt(i);
                            MaterialLayers.Insert(i, resolvedLayer);
                        }
                    }
                }
            }
            if (LayerSetName != null)
            {
                // Same rule for the single name field: a found key replaces the placeholder, and a
                // missing key sets it to null.
                if (LayerSetName.IsReference())
                {
                    rIndx = LayerSetName.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(rIndx))
                    {
                        if (!LayerSetName.IsSelectType())
                        {
                            LayerSetName = objectDictionary[rIndx] as IfcLabel;
                        }
                        else
                        {
                            LayerSetName = new IfcLabel(rIndx);
                            LayerSetName.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                    {
                        LayerSetName = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Couples a layer set with a layer direction, a direction sense and an offset from the
    /// reference line. The four members are read in that order from the child tokens, each by its
    /// own type's generator on one shared cursor.
    /// </summary>
    public class IfcMaterialLayerSetUsage : IFCBasicObject
    {
        public IfcMaterialLayerSetUsage(int index = -1) : base(index)
        {

        }
        public IfcMaterialLayerSetUsage(IFCObjectReference objectReference) : base(objectReference)
        {

        }
        public IfcMaterialLayerSet ForLayerSet { get; set; }
        public IfcLayerSetDirectionEnum LayerSetDirection { get; set; }
        public IfcDirectionSenseEnum DirectionSense { get; set; }
        public IfcLengthMeasure OffsetFromReferenceLine { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each generator advances the cursor by what it consumed, so the read order must match
            // the token order. The layer set may come back as a placeholder when its token is a
            // reference.
            this.ForLayerSet = (IfcMaterialLayerSet)IfcMaterialLayerSet.GenerateIfcMaterialLayerSetFromEntityTokenList(entityTokens, ref position);
            this.LayerSetDirection = (IfcLayerSetDirectionEnum)IfcLayerSetDirectionEnum.GenerateIfcLayerSetDirectionEnumFromEntityTokenList(entityTokens, ref position);
            this.DirectionSense = (IfcDirectionSenseEnum)IfcDirectionSenseEnum.GenerateIfcDirectionSenseEnumFromEntityTokenList(entityTokens, ref position);
            this.OffsetFromReferenceLine = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Same token handling as the layer set factory, matching the type name
        /// IFCMATERIALLAYERSETUSAGE instead.
        /// </summary>
        public static IFCBasicObject GenerateIfcMaterialLayerSetUsageFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);
            if (sObjectType == "IFCMATERIALLAYERSETUSAGE")
            {
                position += 1;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    position += 1;
                    return new IfcMaterialLayerSetUsage(new IFCObjectReference(iRefIndex));
                }
            }
            IFCEntityTokenList lstEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (lstEntityTokenList == null)
            {
                return null;
            }
            IfcMaterialLayerSetUsage obj = new IfcMaterialLayerSetUsage(index);
            position += 1;
            int newPos = 0;
            // Members are read from the child list with a new cursor, so the caller's cursor has
            // already moved past the list token.
            obj.GenerateMembersFromEntityTokens(lstEntityTokenList.Children, ref newPos);
            return obj;
        }
        /// <summary>
        /// Resolves all four members with the same rule: a placeholder whose key is found becomes
        /// the dictionary object (or a new self-resolving instance for select types), a placeholder
        /// whose key is missing becomes null, and anything else stays untouched.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int rIndx = 0;
            if (ForLayerSet != null)
            {
                if (ForLayerSet.IsReference())
                {
                    rIndx = ForLayerSet.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(rIndx))
                    {
                        if (!ForLayerSet.IsSelectType())
                        {
                            // The as cast gives null when the object at that index is not a layer
                            // set, which clears the member.
                            ForLayerSet = objectDictionary[rIndx] as IfcMaterialLayerSet;
                        }
                        else
                        {
                            ForLayerSet = new IfcMaterialLayerSet(rIndx);
                            ForLayerSet.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                    {
                        ForLayerSet = null;
                    }
                }
            }
            // The two enum members and the offset are resolved exactly like ForLayerSet, so any of
            // them can become null after this call.
            if (LayerSetDirection != null)
            {
                if (LayerSetDirection.IsReference())
                {
                    rIndx = LayerSetDirection.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(rIndx))
                    {
                        if (!LayerSetDirection.IsSelectType())
                        {
                            LayerSetDirection = objectDictionary[rIndx] as IfcLayerSetDirectionEnum;
                        }
                        else
                        {
                            LayerSetDirection = new IfcLayerSetDirectionEnum(rIndx);
                            LayerSetDirection.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                    {
                        LayerSetDirection = null;
                    }
                }
            }
            if (DirectionSense != null)
            {
                if (DirectionSense.IsReference())
                {
                    rIndx = DirectionSense.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(rIndx))
                    {
                        if (!DirectionSense.IsSelectType())
                        {
                            DirectionSense = objectDictionary[rIndx] as IfcDirectionSenseEnum;
                        }
                        else
                        {
                            DirectionSense = new IfcDirectionSenseEnum(rIndx);
                            DirectionSense.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                    {
                        DirectionSense = null;
                    }
                }
            }
            if (OffsetFromReferenceLine != null)
            {
                if (OffsetFromReferenceLine.IsReference())
                {
                    rIndx = OffsetFromReferenceLine.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(rIndx))
                    {
                        if (!OffsetFromReferenceLine.IsSelectType())
                        {
                            OffsetFromReferenceLine = objectDictionary[rIndx] as IfcLengthMeasure;
                        }
                        else
                        {
                            OffsetFromReferenceLine = new IfcLengthMeasure(rIndx);
                            OffsetFromReferenceLine.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                    {
                        OffsetFromReferenceLine = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// A flat list of materials read from a single list token; its entries follow the same
    /// placeholder and null rules as the layers of a layer set.
    /// </summary>
    public class IfcMaterialList : IFCBasicObject
    {
        public IfcMaterialList(int index = -1) : base(index)
        {

        }
        public IfcMaterialList(IFCObjectReference objectReference) : base(objectReference)
        {

        }
        public List<IfcMaterial> Materials { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int iListSize = 0;
            int iListCount = 0;
            int iiter = 0;
            IFCEntityTokenList lstList = null;
            this.Materials = new List<IfcMaterial>();
            // As in the layer set, the token is consumed even when it is not a list, and nothing
            // is read after it.
            lstList = entityTokens[position++] as IFCEntityTokenList;
            if (lstList != null && lstList.Children != null)
            {
                iListSize = 0;
                iiter = 0;
                iListCount = lstList.Children.Count();
                // Same bounded loop as for layers: one pass per child at most, stopping early once
                // the child cursor reaches the child count.
                while (iiter++ < iListCount && iListSize < iListCount)
                {
                    // Null results are added as well, so the list length can include absent
                    // materials.
                    IfcMaterial material = (IfcMaterial)IfcMaterial.GenerateIfcMaterialFromEntityTokenList(lstList.Children, ref iListSize);
                    this.Materials.Add(material);
                }
            }
        }
        /// <summary>
        /// Reads one material list at the cursor, with null or placeholder returns on the same
        /// terms as the other factories here.
        /// </summary>
        public static IFCBasicObject GenerateIfcMaterialListFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);
            if (sObjectType == "IFCMATERIALLIST")
            {
                position += 1;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    position += 1;
                    return new IfcMaterialList(new IFCObjectReference(iRefIndex));
                }
            }
            IFCEntityTokenList lstEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (lstEntityTokenList == null)
            {
                return null;
            }
            IfcMaterialList obj = new IfcMaterialList(index);
            position += 1;
            int newPos = 0;
            obj.GenerateMembersFromEntityTokens(lstEntityTokenList.Children, ref newPos);
            return obj;
        }
        /// <summary>
        /// Replaces placeholder materials with dictionary objects in list order; an entry whose key
        /// is missing becomes null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int rIndx = 0;
            if (Materials != null)
            {
                for (int i = 0, l = Materials.Count; i < l; i++)
                {
                    if (Materials[i] != null)
                    {
                        if (Materials[i].IsReference())
                        {
                            rIndx = Materials[i].ObjectReference.ReferenceIndex;
                            IfcMaterial resolvedMaterial = null;
                            if (objectDictionary.ContainsKey(rIndx))
                            {
                                if (!Materials[i].IsSelectType())
                                {
                                    resolvedMaterial = objectDictionary[rIndx] as IfcMaterial;
                                }
                                else
                                {
                                    resolvedMaterial = new IfcMaterial(rIndx);
                                    resolvedMaterial.ResolveReferences(objectDictionary);
                                }
                            }
                            // Remove then insert at the same index keeps the entry's position
                            // while swapping the object.
                            Materials.RemoveAt(i);
                            Materials.Insert(i, resolvedMaterial);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Associates a single material with a property set. Only the material is read beyond the base
    /// members.
    /// </summary>
    public class IfcMaterialProperties : IFCBasicObject
    {
        public IfcMaterialProperties(int index = -1) : base(index)
        {

        }
        public IfcMaterialProperties(IFCObjectReference objectReference) : base(objectReference)
        {

        }
        public IfcMaterial Material { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The material generator may return null, for an optional token, or a placeholder, for
            // a reference, and ResolveReferences handles the placeholder.
            this.Material = (IfcMaterial)IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Reads material properties at the cursor, with the same return rules as the other
        /// factories.
        /// </summary>
        public static IFCBasicObject GenerateIfcMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);
            if (sObjectType == "IFCMATERIALPROPERTIES")
            {
                position += 1;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    position += 1;
                    return new IfcMaterialProperties(new IFCObjectReference(iRefIndex));
                }
            }
            IFCEntityTokenList lstEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (lstEntityTokenList == null)
            {
                return null;
            }
            IfcMaterialProperties obj = new IfcMaterialProperties(index);
            position += 1;
            int newPos = 0;
            obj.GenerateMembersFromEntityTokens(lstEntityTokenList.Children, ref newPos);
            return obj;
        }
        /// <summary>
        /// The material placeholder is swapped for the dictionary object, or cleared when its key
        /// is missing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int rIndx = 0;
            if (Material != null)
            {
                if (Material.IsReference())
                {
                    rIndx = Material.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(rIndx))
                    {
                        if (!Material.IsSelectType())
                        {
                            Material = objectDictionary[rIndx] as IfcMaterial;
                        }
                        else
                        {
                            Material = new IfcMaterial(rIndx);
                            Material.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                    {
                        Material = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Holds one slot for each material kind the select allows. Parsing fills at most one slot, and
    /// GetValue returns the first non-null slot in declaration order.
    /// </summary>
    public class IfcMaterialSelect : IFCSelectType
    {
        protected IfcMaterial m_oIfcMaterial;
        protected IfcMaterialList m_oIfcMaterialList;
        protected IfcMaterialLayerSetUsage m_oIfcMaterialLayerSetUsage;
        protected IfcMaterialLayerSet m_oIfcMaterialLayerSet;
        protected IfcMaterialLayer m_oIfcMaterialLayer;
        /// <summary>
        /// Every constructor clears all five slots first, so a new select holds no value until
        /// parsing, SetValue or resolution fills one.
        /// </summary>
        public IfcMaterialSelect(int index = -1) : base(index)
        {
            Reset();
        }
        public IfcMaterialSelect(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }
        /// <summary>
        /// Wraps an existing object by routing it through SetValue into the slot that matches its
        /// type.
        /// </summary>
        public IfcMaterialSelect(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }
        /// <summary>
        /// Chooses which slot to fill from the current token. A reference returns a placeholder
        /// select with every slot empty, and an unrecognised token returns null without moving the
        /// cursor.
        /// </summary>
        public static IFCBasicObject GenerateIfcMaterialSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            // Created before the kind is known, so it is returned with just the matched slot
            // filled; the reference path builds a separate placeholder instead.
            IfcMaterialSelect obj = new IfcMaterialSelect(index);
            // The buffer is uppercased and compared whole, so the match ignores case but only
            // succeeds when the buffer is exactly the type name.
            string sBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
            if (refIndex >= 0)
            {
                position += 1;
                return new IfcMaterialSelect(new IFCObjectReference(refIndex));
            }
            else if (sBuffer == "IFCMATERIAL")
            {
                // The cursor still points at the type token, and the member generator consumes it
                // along with the argument list that follows.
                obj.m_oIfcMaterial = (IfcMaterial)IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            else if (sBuffer == "IFCMATERIALLIST")
            {
                obj.m_oIfcMaterialList = (IfcMaterialList)IfcMaterialList.GenerateIfcMaterialListFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            else if (sBuffer == "IFCMATERIALLAYERSETUSAGE")
            {
                obj.m_oIfcMaterialLayerSetUsage = (IfcMaterialLayerSetUsage)IfcMaterialLayerSetUsage.GenerateIfcMaterialLayerSetUsageFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            else if (sBuffer == "IFCMATERIALLAYERSET")
            {
                obj.m_oIfcMaterialLayerSet = (IfcMaterialLayerSet)IfcMaterialLayerSet.GenerateIfcMaterialLayerSetFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            else if (sBuffer == "IFCMATERIALLAYER")
            {
                obj.m_oIfcMaterialLayer = (IfcMaterialLayer)IfcMaterialLayer.GenerateIfcMaterialLayerFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            return null;
        }
        /// <summary>
        /// Resolves the slots in declaration order, but only when the select's own index is a key
        /// in the dictionary; otherwise nothing changes.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int rIndx = 0;
            // rIndx is the select's own index, and every empty slot below is filled from it.
            rIndx = m_iIndex;
            if (!objectDictionary.ContainsKey(rIndx))
            {
                return;
            }
            // A slot that is already filled and not a placeholder is left as it is.
            if (m_oIfcMaterial != null)
            {
                if (m_oIfcMaterial.IsReference())
                {
                    // The slot's own reference index is looked up directly, so every empty slot
                    // checked after this one still looks up m_iIndex. A missing key leaves the
                    // slot as it is.
                    IFCBasicObject resolved;
                    if (objectDictionary.TryGetValue(m_oIfcMaterial.ObjectReference.ReferenceIndex, out resolved))
                        m_oIfcMaterial = resolved as IfcMaterial;
                }
            }
            else
            {
                // Indexing is safe here because the key was checked above. The as cast leaves the
                // slot null unless the object at the select's index is a material, so only the
                // slot of the matching type ends up filled. Example: if index 7 holds a material
                // list, only m_oIfcMaterialList is set.
                if (m_oIfcMaterial == null)
                {
                    m_oIfcMaterial = objectDictionary[rIndx] as IfcMaterial;
                }
            }
            // The list, layer set usage, layer set and layer slots below repeat the same two paths
            // as the material slot.
            if (m_oIfcMaterialList != null)
            {
                if (m_oIfcMaterialList.IsReference())
                {
                    IFCBasicObject resolved;
                    if (objectDictionary.TryGetValue(m_oIfcMaterialList.ObjectReference.ReferenceIndex, out resolved))
                        m_oIfcMaterialList = resolved as IfcMaterialList;
                }
            }
            else
            {
                if (m_oIfcMaterialList == null)
                {
                    m_oIfcMaterialList = objectDictionary[rIndx] as IfcMaterialList;
                }
            }
            if (m_oIfcMaterialLayerSetUsage != null)
            {
                if (m_oIfcMaterialLayerSetUsage.IsReference())
                {
                    IFCBasicObject resolved;
                    if (objectDictionary.TryGetValue(m_oIfcMaterialLayerSetUsage.ObjectReference.ReferenceIndex, out resolved))
                        m_oIfcMaterialLayerSetUsage = resolved as IfcMaterialLayerSetUsage;
                }
            }
            else
            {
                if (m_oIfcMaterialLayerSetUsage == null)
                {
                    m_oIfcMaterialLayerSetUsage = objectDictionary[rIndx] as IfcMaterialLayerSetUsage;
                }
            }
            if (m_oIfcMaterialLayerSet != null)
            {
                if (m_oIfcMaterialLayerSet.IsReference())
                {
                    IFCBasicObject resolved;
                    if (objectDictionary.TryGetValue(m_oIfcMaterialLayerSet.ObjectReference.ReferenceIndex, out resolved))
                        m_oIfcMaterialLayerSet = resolved as IfcMaterialLayerSet;
                }
            }
            else
            {
                if (m_oIfcMaterialLayerSet == null)
                {
                    m_oIfcMaterialLayerSet = objectDictionary[rIndx] as IfcMaterialLayerSet;
                }
            }
            if (m_oIfcMaterialLayer != null)
            {
                if (m_oIfcMaterialLayer.IsReference())
                {
                    IFCBasicObject resolved;
                    if (objectDictionary.TryGetValue(m_oIfcMaterialLayer.ObjectReference.ReferenceIndex, out resolved))
                        m_oIfcMaterialLayer = resolved as IfcMaterialLayer;
                }
            }
            else
            {
                if (m_oIfcMaterialLayer == null)
                {
                    m_oIfcMaterialLayer = objectDictionary[rIndx] as IfcMaterialLayer;
                }
            }
        }
        /// <summary>
        /// Each type check stands alone and no slot is cleared first, so earlier values survive,
        /// and a null argument changes nothing. Example: SetValue(list) then SetValue(material)
        /// leaves both slots filled, and GetValue returns the material because its slot is checked
        /// first.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcMaterial)
            {
                m_oIfcMaterial = obj as IfcMaterial;
            }
            if (obj is IfcMaterialList)
            {
                m_oIfcMaterialList = obj as IfcMaterialList;
            }
            if (obj is IfcMaterialLayerSetUsage)
            {
                m_oIfcMaterialLayerSetUsage = obj as IfcMaterialLayerSetUsage;
            }
            if (obj is IfcMaterialLayerSet)
            {
                m_oIfcMaterialLayerSet = obj as IfcMaterialLayerSet;
            }
            if (obj is IfcMaterialLayer)
            {
                m_oIfcMaterialLayer = obj as IfcMaterialLayer;
            }
        }
        /// <summary>
        /// Checks the slots in fixed priority order, material, list, layer set usage, layer set,
        /// then layer, and returns null when all are empty.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcMaterial != null)
            {
                return m_oIfcMaterial;
            }
            if (m_oIfcMaterialList != null)
            {
                return m_oIfcMaterialList;
            }
            if (m_oIfcMaterialLayerSetUsage != null)
            {
                return m_oIfcMaterialLayerSetUsage;
            }
            if (m_oIfcMaterialLayerSet != null)
            {
                return m_oIfcMaterialLayerSet;
            }
            if (m_oIfcMaterialLayer != null)
            {
                return m_oIfcMaterialLayer;
            }
            return null;
        }
        /// <summary>
        /// Empties every slot; the constructors call it so a new select holds no value.
        /// </summary>
        protected void Reset()
        {
            m_oIfcMaterial = null;
            m_oIfcMaterialList = null;
            m_oIfcMaterialLayerSetUsage = null;
            m_oIfcMaterialLayerSet = null;
            m_oIfcMaterialLayer = null;
        }
    }
}
