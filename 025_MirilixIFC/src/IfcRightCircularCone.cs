using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// Note this automatically generated code from EXPRESS

namespace Mirilix.IFC
{
    /// <summary>
    /// A right-circular cone is defined by its height and the radius of its base. The
    /// referenced placement location defines the centre of the base, the referenced position
    /// direction is a vector from the placement location to the apex.
    /// 
    /// HISTORY New entity in IFC2x
    /// 
    /// IFC2x Edition 3 NOTE All formerly inverse attributes are completely removed from
    /// the EXPRESS definition
    /// </summary>
    public class IfcRightCircularCone : IfcCsgPrimitive3D
    {
        public IfcRightCircularCone(int index = -1) :
            base(index)
        {
        }

        public IfcRightCircularCone(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        /// <summary>
        /// Height of the cone.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure Height { get; set; }

        /// <summary>
        /// Radius of the base of the cone.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure BottomRadius { get; set; }

        /// <summary>
        /// The base attributes must be read first, then Height and BottomRadius in attribute order.
        /// Each call advances position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Height = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            BottomRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);

            return;
        }

        /// <summary>
        /// Returns null for a missing list, a position past the end, an optional "$" token, or a
        /// token that is not followed by a token list. A "#n" reference returns a placeholder
        /// holding only the index.
        /// </summary>
        public static IFCBasicObject GenerateIfcRightCircularConeFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // if $, that means optional attribute is not initilized, return a null to indicate this
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // for select object, the first token is always the type name
            // if the first token is the object reference, set the objecReference property and return
            string stringBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(stringBuffer);
            if (type == "IFCRIGHTCIRCULARCONE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(stringBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRightCircularCone(new IFCObjectReference(referenceIndex));
                }
            }

            // check
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            // allocate the object
            IfcRightCircularCone created_object = new IfcRightCircularCone(index);

            // Skips the attribute list in the outer stream, and its children are read from local
            // index 0.
            position++;

            int localPosition = 0;
            created_object.GenerateMembersFromEntityTokens(tokenList.Children, ref localPosition);

            return created_object;
        }

        /// <summary>
        /// Replaces reference placeholders with the loaded objects. An index that is not in the
        /// dictionary sets the member to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (Height != null)
            {
                if (Height.IsReference())
                {
                    referenceIndex = Height.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        // A plain reference takes the stored object, and a failed cast gives null.
                        // A select type gets a new wrapper built from the index, which then
                        // resolves itself.
                        if (!Height.IsSelectType())
                            Height = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            Height = new IfcPositiveLengthMeasure(referenceIndex);
                            Height.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Height = null;
                }
            }

            if (BottomRadius != null)
            {
                if (BottomRadius.IsReference())
                {
                    referenceIndex = BottomRadius.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!BottomRadius.IsSelectType())
                            BottomRadius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            BottomRadius = new IfcPositiveLengthMeasure(referenceIndex);
                            BottomRadius.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        BottomRadius = null;
                }
            }
        }
    }
}
