using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// Note this automatically generated code from EXPRESS

namespace Mirilix.IFC
{
    /// <summary>
    /// A revolved area solid is defined by sweeping the area around a rotation axis.
    /// 
    /// HISTORY New entity in IFC2x.
    /// </summary>
    public class IfcRevolvedAreaSolid : IfcSweptAreaSolid
    {
        public IfcRevolvedAreaSolid(int index = -1) :
            base(index)
        {
        }

        public IfcRevolvedAreaSolid(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        /// <summary>
        /// Axis around which the area described in the profile definition of the underlying 
        /// swept area solid is being revolved. The axis is given by its location, its axis
        /// (in z direction), and its reference direction (in x direction).
        /// 
        /// NOTE older name: revolveAxis.
        /// </summary>
        /// IfcAxis1Placement
        public IfcAxis1Placement Axis { get; set; }

        /// <summary>
        /// Angle, measured in the xy-plane from the positive x-axis, i.e. the x Axis of 
        /// the object coordinate system.
        /// 
        /// NOTE Angle greater then 360 degrees are provided if the underlying swept area 
        /// solid needs to be revolved more then once.
        /// </summary>
        /// IfcPlaneAngleMeasure
        public IfcPlaneAngleMeasure Angle { get; set; }

        /// <summary>
        /// The base class attributes come first in the token list, so the base call must run before
        /// Axis and Angle are read. Each read advances position, so the order must follow the
        /// attribute order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Axis = (IfcAxis1Placement)IfcAxis1Placement.GenerateIfcAxis1PlacementFromEntityTokenList(entityTokens, ref position, -1);
            Angle = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, -1);

            return;
        }

        /// <summary>
        /// Returns null for a missing list, a position past the end, an optional "$" token, or a
        /// token that is not followed by a token list. A "#n" reference returns a placeholder
        /// holding only the reference index.
        /// </summary>
        public static IFCBasicObject GenerateIfcRevolvedAreaSolidFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCREVOLVEDAREASOLID")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(stringBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRevolvedAreaSolid(new IFCObjectReference(referenceIndex));
                }
            }

            // check
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            // allocate the object
            IfcRevolvedAreaSolid created_object = new IfcRevolvedAreaSolid(index);

            // The attribute list is consumed here as a whole, and its children are parsed with
            // their own index starting at 0.
            position++;

            int localPosition = 0;
            created_object.GenerateMembersFromEntityTokens(tokenList.Children, ref localPosition);

            return created_object;
        }

        /// <summary>
        /// Swaps placeholder references for the loaded objects. An index that is not in the
        /// dictionary sets the member to null instead of leaving the placeholder.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (Axis != null)
            {
                if (Axis.IsReference())
                {
                    referenceIndex = Axis.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        // A non-select reference takes the stored object directly, and a cast that
                        // fails gives null. Select types get a fresh wrapper built from the index,
                        // which then resolves itself.
                        if (!Axis.IsSelectType())
                            Axis = objectDictionary[referenceIndex] as IfcAxis1Placement;
                        else
                        {
                            Axis = new IfcAxis1Placement(referenceIndex);
                            Axis.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Axis = null;
                }
            }

            if (Angle != null)
            {
                if (Angle.IsReference())
                {
                    referenceIndex = Angle.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!Angle.IsSelectType())
                            Angle = objectDictionary[referenceIndex] as IfcPlaneAngleMeasure;
                        else
                        {
                            Angle = new IfcPlaneAngleMeasure(referenceIndex);
                            Angle.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Angle = null;
                }
            }
        }
    }
}
