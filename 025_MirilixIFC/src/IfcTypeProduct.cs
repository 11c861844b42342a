/*
 * Reads a type-product entity from a tokenised record and later replaces its reference
 * placeholders with real objects. The static generator either returns a placeholder that holds
 * only a reference index, or builds a new instance and fills it from the children of the entity's
 * attribute list. In that list the base class consumes the inherited attributes first, and this
 * class then reads the representation-map list and the tag, in that positional order.
 * ResolveReferences runs afterwards with a dictionary keyed by reference index and swaps
 * placeholder entries in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcTypeProduct : IfcTypeObject
    {
        public IfcTypeProduct(int index = -1)
            : base(index)
        {
        }

        public IfcTypeProduct(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public List<IfcRepresentationMap> RepresentationMaps { get; set; }
        public IfcLabel Tag { get; set; }


        /// <summary>
        /// Attributes are positional, so the base call must run first; that leaves position on the
        /// representation-map list when this override starts reading. Reversing the order would
        /// read the wrong tokens.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int index = 0;
            int count = 0;
            int i = 0;
            IFCEntityTokenList internalListToken = null;
            // RepresentationMaps

            this.RepresentationMaps = new List<IfcRepresentationMap>();
            // The list slot is consumed even when it is not a list token, so the tag is still read
            // from the following slot. In that case RepresentationMaps stays empty rather than
            // null.
            internalListToken = entityTokens[position++] as IFCEntityTokenList;
            if (internalListToken != null && internalListToken.Children != null)
            {
                index = 0;
                i = 0;
                count = internalListToken.Children.Count();
                // The counter i caps the loop at count passes, so it ends even if a call leaves
                // index unchanged. The index < count test stops it once the children are used up.
                // Example: three children that are each consumed in one step give three items.
                while (i++ < count && index < count)
                {
                    var RepresentationMaps_Item = IfcRepresentationMap.GenerateIfcRepresentationMapFromEntityTokenList(internalListToken.Children, ref index) as IfcRepresentationMap;
                    this.RepresentationMaps.Add(RepresentationMaps_Item);
                }
            }

            this.Tag = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
        }

        /// <summary>
        /// Null tokens or a position past the end return null without moving. An optional marker is
        /// skipped and yields null. A reference token that yields, say, index 7 gives a placeholder
        /// holding reference 7, and position advances by one. Otherwise the token after the name
        /// must be a list, and position ends just past it.
        /// </summary>
        public static IFCBasicObject GenerateIfcTypeProductFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            string nameInFile = IFCDataTransformation.GetType(entityTokenBuffer);
            if (nameInFile == "IFCTYPEPRODUCT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTypeProduct(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList internalListToken = null;
            internalListToken = entityTokens[position] as IFCEntityTokenList;
            if (internalListToken == null)
            {
                return null;
            }
            
            IfcTypeProduct ifcTypeProduct = new IfcTypeProduct(index);
            position++;

            // Children are counted from their own start, independent of where position stands in
            // the outer token list.
            int childPosition = 0;
            ifcTypeProduct.GenerateMembersFromEntityTokens(internalListToken.Children, ref childPosition);
            
            return ifcTypeProduct;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (this.RepresentationMaps != null)
            {
                int count = this.RepresentationMaps.Count;
                for (int i = 0; i < count; i++)
                {
                    // Each reference entry is replaced in place by RemoveAt plus Insert, which
                    // keeps the order and the count read before the loop valid. If the index is
                    // absent, or the dictionary object is not an IfcRepresentationMap, the slot
                    // becomes null.
                    if (RepresentationMaps[i] != null && RepresentationMaps[i].IsReference())
                    {
                        referenceIndex = RepresentationMaps[i].ObjectReference.ReferenceIndex;
                        IfcRepresentationMap item = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            // A select-type reference does not take the dictionary entry directly.
                            // Instead, a new object carrying the index resolves itself against the
                            // dictionary.
                            if (!RepresentationMaps[i].IsSelectType())
                            {
                                item = objectDictionary[referenceIndex] as IfcRepresentationMap;
                            }
                            else
                            {
                                item = new IfcRepresentationMap(referenceIndex);
                                item.ResolveReferences(objectDictionary);
                            }
                        }
                        this.RepresentationMaps.RemoveAt(i);
                        this.RepresentationMaps.Insert(i, item);
                    }
                }
            }

            if (this.Tag != null && this.Tag.IsReference())
            {
                referenceIndex = this.Tag.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.Tag.IsSelectType())
                    {
                        this.Tag = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else
                    {
                        this.Tag = new IfcLabel(referenceIndex);
                        this.Tag.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   // A tag whose referenced index is absent is dropped to null. A tag that is not
                   // a reference is left untouched.
                   this.Tag = null;
                }
            }
        }
    }
}
