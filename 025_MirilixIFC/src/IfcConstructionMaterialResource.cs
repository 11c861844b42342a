/*
 * Represents an IFC construction material resource that adds a supplier list and a usage ratio to
 * the attributes parsed by IfcConstructionResource. The static factory turns the token at a
 * position into null, a reference placeholder or a new instance. It fills an instance through
 * GenerateMembersFromEntityTokens, which lets the base consume its attributes first and then reads
 * the two new ones after them. ResolveReferences takes a map from reference index to parsed object
 * and swaps placeholder values for the objects they point to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcConstructionMaterialResource : IfcConstructionResource
    {
        public IfcConstructionMaterialResource(int index = -1) : base(index) { }
        public IfcConstructionMaterialResource(IFCObjectReference objectReference) : base(objectReference) { }

        #region IFC Entity Attributes

        /// <summary>
        /// Suppliers
        /// </summary>
        public List<IfcActorSelect> Suppliers { get; set; }
        
        /// <summary>
        /// UsageRatio
        /// </summary>
        public IfcRatioMeasure UsageRatio { get; set; }

        #endregion

        /// <summary>
        /// Consumes tokens in attribute order and advances position past each one; the base call
        /// has to run first so that position lands on the supplier list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            IFCEntityTokenList entityTokenList = null;
            // Suppliers is a fresh list after every parse and stays empty when the next token is
            // not a list or has no children, so no value from an earlier parse survives.
            Suppliers = new List<IfcActorSelect>();
            // This token is consumed even when it is not a list, for example an omitted value, so
            // UsageRatio is still read from the token after it.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                var pos = 0;
                var loop = 0;
                var count = entityTokenList.Children.Count();
                // pos advances by whatever each supplier call consumes, while loop caps the
                // iterations at the child count. With 3 children the loop ends after 3 calls even
                // if a call leaves pos unchanged. Null results are added to the list too.
                while (loop++ < count && pos < count)
                {
                    var supplier = IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokenList.Children, ref pos) as IfcActorSelect;
                    Suppliers.Add(supplier);
                }
            }

            UsageRatio = IfcRatioMeasure.GenerateIfcRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcRatioMeasure;
        }

        /// <summary>
        /// Returns null for a null or exhausted list and for an optional token, which it consumes.
        /// A token with a non-negative reference index becomes a placeholder that ResolveReferences
        /// swaps later. Otherwise the token at position, after a matching type name if one is
        /// present, must be a list whose children hold the attributes; those children are parsed
        /// from child 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstructionMaterialResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            if (entityTypeName == "IFCCONSTRUCTIONMATERIALRESOURCE")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcConstructionMaterialResource(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcConstructionMaterialResource ifcConstructionMaterialResource = new IfcConstructionMaterialResource(index);

            position++;

            int nestedPosition = 0;

            ifcConstructionMaterialResource.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcConstructionMaterialResource;
        }

        /// <summary>
        /// Resolves the base attributes first, then each supplier, then the usage ratio.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int refNum = 0;
            if (Suppliers != null)
            {
                var count = Suppliers.Count;
                for (int i = 0; i < count; i++)
                {
                    if (Suppliers[i] == null)
                        continue;
                    // Inline suppliers are kept as parsed; only reference placeholders are
                    // replaced.
                    if (Suppliers[i].IsReference() == false)
                        continue;

                    refNum = Suppliers[i].ObjectReference.ReferenceIndex;

                    IfcActorSelect ifcRef = null;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        // A plain reference takes the mapped object, or null if that object is not
                        // an IfcActorSelect. A select type is rebuilt with the reference index and
                        // resolves itself.
                        if (Suppliers[i].IsSelectType() == false)
                            ifcRef = objectDictionary[refNum] as IfcActorSelect;
                        else
                        {
                            ifcRef = new IfcActorSelect(refNum);
                            ifcRef.ResolveReferences(objectDictionary);
                        }
                    }
                    // Replacing at the same index keeps the supplier order; an index missing from
                    // the map leaves null in that slot.
                    Suppliers.RemoveAt(i);
                    Suppliers.Insert(i, ifcRef);
                }
            }

            // Follows the same rule as the suppliers, except that an unmatched reference index
            // clears UsageRatio.
            if (UsageRatio != null)
            {
                if (UsageRatio.IsReference())
                {
                    refNum = UsageRatio.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (UsageRatio.IsSelectType() == false)
                            UsageRatio = objectDictionary[refNum] as IfcRatioMeasure;
                        else
                        {
                            UsageRatio = new IfcRatioMeasure(refNum);
                            UsageRatio.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        UsageRatio = null;
                }
            }
        }
    }
}
