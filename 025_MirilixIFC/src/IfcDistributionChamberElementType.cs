/*
 * Parses and links one chamber element type record from a tokenized entity list. The static
 * factory looks at the token at the cursor. It returns null for an optional marker, a
 * reference-only placeholder for a reference token, or a new instance filled from the token list
 * that follows. Filling runs the base class's attribute reader first and then reads PredefinedType
 * from the next token, which keeps attributes in declaration order. After all objects exist,
 * ResolveReferences replaces a placeholder PredefinedType with the object it points to in the
 * dictionary.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// IfcDistributionChamberElementType
    /// </summary>
    public class IfcDistributionChamberElementType : IfcDistributionFlowElementType
    {
        /// <summary>
        /// The index defaults to -1 and is forwarded to the base; the factory passes its own index
        /// argument through here.
        /// </summary>
        public IfcDistributionChamberElementType(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Used by the factory when the token is a reference rather than inline data; no attributes
        /// are read into this instance.
        /// </summary>
        public IfcDistributionChamberElementType(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Null when the enumeration token was optional or its reference could not be resolved; may
        /// hold a reference-only placeholder until ResolveReferences runs.
        /// </summary>
        public IfcDistributionChamberElementTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// generate attributes from a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">0 based list.</param>
        /// <param name="position">postion to start.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Inherited attributes come first in the token list, so the base reader must run
            // before PredefinedType; afterwards position points at the first token after them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The enumeration factory advances position past every token it consumes, so the
            // cursor is ready for any attribute read after this one.
            this.PredefinedType = (IfcDistributionChamberElementTypeEnum)IfcDistributionChamberElementTypeEnum.GenerateIfcDistributionChamberElementTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionChamberElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end of the list there is nothing to read, so null is returned and position
            // is left unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An unset optional attribute consumes its single token and yields null.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // A matching type name is a token on its own; the attribute list is expected in the
            // token after it.
            if (type == "IFCDISTRIBUTIONCHAMBERELEMENTTYPE")
            {
                ++position;
            }
            else
            {
                // Any other token is tried as a reference: a non-negative index gives a
                // placeholder and consumes only that token, while a negative index falls through
                // and the current token itself is tried as an attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionChamberElementType(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // If the token at the cursor is not a list, null is returned, even though position may
            // already have moved past a type-name token.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcDistributionChamberElementType result = new IfcDistributionChamberElementType(index);
            ++position;
            // Child tokens get their own cursor starting at zero, so the caller's position moves
            // by exactly one for the whole list.
            int localPostion = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref localPostion);
            return result;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Only a placeholder that holds a reference needs linking; an inline value or null is
            // left as it is.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // For a non-select type the dictionary entry replaces the placeholder
                    // directly; the as cast yields null if that entry is not this enum type.
                    if (!this.PredefinedType.IsSelectType())
                    {
                        this.PredefinedType = objectDictionary[referenceIndex] as IfcDistributionChamberElementTypeEnum;
                    }
                    else
                    {
                        // For a select type a fresh instance is built with the referenced index
                        // and resolves itself against the same dictionary.
                        this.PredefinedType = new IfcDistributionChamberElementTypeEnum(referenceIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference index that is missing from the dictionary clears the attribute
                    // to null.
                    this.PredefinedType = null;
                }
            }
        }
    }
}
