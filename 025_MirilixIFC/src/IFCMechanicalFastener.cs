/*
 * Parses a mechanical fastener entity from a token list, then swaps its attributes that are still
 * references for the parsed objects they point to. The static factory reads one entry. It yields
 * null, a placeholder that holds only a reference index, or a new object whose attributes come
 * from the child tokens of the entry's attribute list. GenerateMembersFromEntityTokens reads the
 * inherited attributes first, then the two lengths, all from one shared position.
 * ResolveReferences must run after every entity has been parsed into the index-keyed dictionary,
 * because any attribute still holding a reference is replaced from it or cleared.
 */
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Define a IfcMechanicalFastener
    /// </summary>
    public class IfcMechanicalFastener : IfcFastener
    {
        public IfcMechanicalFastener(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only a reference index. Its attributes stay unset, and
        /// an owner's ResolveReferences replaces it with the real object.
        /// </summary>
        public IfcMechanicalFastener(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPositiveLengthMeasure NominalDiameter { get; set; }
        public IfcPositiveLengthMeasure NominalLength { get; set; }

        /// <summary>
        /// Attributes are positional, so the base class must consume its own first and the two
        /// lengths must be read in this order. Each call advances position past what it used, and
        /// an optional marker gives null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            NominalDiameter = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            NominalLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Example: with the matching type token at position 5, position moves to 6 for the
        /// attribute list and to 7 on return. A bare reference entry moves it by one only.
        /// </summary>
        public static IFCBasicObject GenerateIfcMechanicalFastenerFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An optional entry still consumes its token, so the caller's next attribute lines up.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // When the type differs and no reference index is found, position is not advanced and
            // the same token is tried as an attribute list.
            if (type != "IFCMECHANICALFASTENER")
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMechanicalFastener(new IFCObjectReference(referenceIndex));
                }
            }
            else
            {
                position++;
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null) return null;
            IfcMechanicalFastener ifcMechanicalFastener = new IfcMechanicalFastener(index);
            position++;
            int subPos = 0;
            // Children are read with their own counter from 0, so the outer position only steps
            // over the whole list.
            ifcMechanicalFastener.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPos);
            return ifcMechanicalFastener;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int objectReference = 0;
            // Only attributes still in reference form are touched; values parsed inline stay as
            // they are.
            if (NominalDiameter != null && NominalDiameter.IsReference())
            {
                objectReference = NominalDiameter.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!NominalDiameter.IsSelectType())
                    {
                        // The `as` cast yields null when the dictionary entry has another type.
                        NominalDiameter = objectDictionary[objectReference] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // For a select type, a new measure is built from the reference number and
                        // resolved on its own against the same dictionary.
                        NominalDiameter = new IfcPositiveLengthMeasure(objectReference);
                        NominalDiameter.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference with no matching dictionary entry is cleared to null rather than
                    // kept as a placeholder.
                    NominalDiameter = null;
                }
            }
            if (NominalLength != null && NominalLength.IsReference())
            {
                objectReference = NominalLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectReference))
                {
                    if (!NominalLength.IsSelectType())
                    {
                        NominalLength = objectDictionary[objectReference] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        NominalLength = new IfcPositiveLengthMeasure(objectReference);
                        NominalLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    NominalLength = null;
                }
            }
        }

    }
}
