using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// Note this automatically generated code from EXPRESS

namespace Mirilix.IFC
{
    /// <summary>
    /// Right-circular cylinder is defined by its height and the radius of the circular
    /// cross section.The center of the cross section lays on the position direction which
    /// is defined by the Position line and located in the x-y plane ( z=0 ).The height
    /// of a right cylinder is measured parallel to the position direction.
    /// 
    /// IFC2x Edition 3 NOTE All formerly inverse attributes are completely removed from
    /// the EXPRESS definition
    /// </summary>
    public class IfcRightCircularCylinder : IfcCsgPrimitive3D
    {
        public IfcRightCircularCylinder(int index = -1) :
            base(index)
        {
        }

        public IfcRightCircularCylinder(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        /// <summary>
        /// height/length of the swept cylinder.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure Height { get; set; }

        /// <summary>
        /// Radius of the swept disc.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure Radius { get; set; }

        /// <summary>
        /// The base attributes must be read first, then Height and Radius in attribute order. Each
        /// call advances position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Height = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);

            return;
        }

        /// <summary>
        /// Returns null for a missing list, a position past the end, an optional "$" token, or a
        /// token that is not followed by a token list. A "#n" reference returns a placeholder
        /// holding only the index.
        /// </summary>
        public static IFCBasicObject GenerateIfcRightCircularCylinderFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCRIGHTCIRCULARCYLINDER")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(stringBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRightCircularCylinder(new IFCObjectReference(referenceIndex));
                }
            }

            // check
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            // allocate the object
            IfcRightCircularCylinder created_object = new IfcRightCircularCylinder(index);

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

            if (Radius != null)
            {
                if (Radius.IsReference())
                {
                    referenceIndex = Radius.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!Radius.IsSelectType())
                            Radius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            Radius = new IfcPositiveLengthMeasure(referenceIndex);
                            Radius.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Radius = null;
                }
            }
        }
    }
}
