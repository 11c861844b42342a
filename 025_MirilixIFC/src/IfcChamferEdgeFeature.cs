/*
 * Parses a chamfer edge feature, which adds a Width and a Height measure after its base feature's
 * attributes, and later resolves either one that was read as a reference. The static generator
 * takes a type name plus attribute list, a bare attribute list, or a reference token, and feeds
 * the list's children to GenerateMembersFromEntityTokens. ResolveReferences runs after all
 * entities are collected and handles Width and Height independently with the same lookup rule.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcChamferEdgeFeature : IfcEdgeFeature
    {
        public IfcChamferEdgeFeature(int index = -1) : base(index) { }
        public IfcChamferEdgeFeature(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPositiveLengthMeasure Width { get; set; }
        public IfcPositiveLengthMeasure Height { get; set; }

        /// <summary>
        /// Width is read before Height, matching their order in the attribute list; both advance
        /// the shared cursor after the base class has consumed its attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Width = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            Height = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// A null or exhausted list gives null with the cursor unmoved; an IsOptional token is
        /// consumed and gives null; a reference token is consumed and gives an instance that holds
        /// only the reference index.
        /// </summary>
        public static IFCBasicObject GenerateIfcChamferEdgeFeatureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCHAMFEREDGEFEATURE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcChamferEdgeFeature(new IFCObjectReference(referenceIndex));
                }
            }

            // The cursor is on the attribute list, after the type name or unchanged when the token
            // was neither name nor reference; a token that is not a list gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList is null) return null;

            IfcChamferEdgeFeature objInstance = new IfcChamferEdgeFeature(index);
            position++;

            // The attributes inside the list are read with a fresh cursor from zero, separate from
            // the outer one, which already points past the list.
            int pos = 0;
            objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return objInstance;
        }

        /// <summary>
        /// Width and Height each go through the same rule: a reference whose index is in the
        /// dictionary becomes that object, or null if it is of another type; a select-type one is
        /// rebuilt from the index and resolves itself; a missing index sets the member to null. For
        /// example, Height referencing 7 with no entry under 7 ends up null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
            int index = 0;

            if ((Width != null) && Width.IsReference())
            {
                index = Width.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (Width.IsSelectType() == false)
                        Width = objectDictionary[index] as IfcPositiveLengthMeasure;
                    else
                    {
                        // The rebuilt Width keeps the referenced index and is resolved against the
                        // same dictionary.
                        Width = new IfcPositiveLengthMeasure(index);
                        Width.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Width = null;
            }

            if ((Height != null) && Height.IsReference())
            {
                index = Height.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (Height.IsSelectType() == false)
                        Height = objectDictionary[index] as IfcPositiveLengthMeasure;
                    else
                    {
                        // As for Width, the rebuilt Height keeps the index and resolves itself.
                        Height = new IfcPositiveLengthMeasure(index);
                        Height.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Height = null;
            }
        }
    }
}
