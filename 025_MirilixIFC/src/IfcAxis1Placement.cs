using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //An IfcAxis1Placement defines the placement of a single axis: its location (inherited from IfcPlacement) and an optional axis direction.
    public class IfcAxis1Placement : IfcPlacement
    {
        public IfcAxis1Placement(int index = -1)
            : base(index)
        {
        }

        public IfcAxis1Placement(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #region Atrributes

        //The direction of the z axis of the placement coordinate system. If not given then the z axis of the placement is in the direction of the z axis of the world coordinate system.
        public IfcDirection Axis { get; set; } // : OPTIONAL IfcDirection;


        #endregion


        /// <summary>
        /// Axis is read after the inherited location. An optional "$" token leaves Axis null, which
        /// means the world z direction.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Axis = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
        }


        /// <summary>
        /// Returns null for an optional token, a placeholder for a reference, or a placement parsed
        /// from the attribute list that follows the type name.
        /// </summary>
        public static IFCBasicObject GenerateIfcAxis1PlacementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string tempString = entityTokens[position].EntityTokenBuffer;
            string strParseName = IFCDataTransformation.GetType(tempString);

            // it does exist as a normal token within the definition of something else
            if (strParseName == "IFCAXIS1PLACEMENT") position++;
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                if (referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcAxis1Placement(new IFCObjectReference(referenceIndex));
                }
            }


            // The header has been consumed, so this token should be the attribute list. If it is
            // not, the result is null.
            IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
            if (eT == null) return null;

            IfcAxis1Placement newObj = new IfcAxis1Placement(index);
            position++; 
            int i = 0;
            newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

            return newObj;
        }


        /// <summary>
        /// The inherited location is resolved first, then Axis. An Axis index missing from the
        /// dictionary sets Axis to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int lookupIndex = 0;


            // IfcDirection (OPTIONAL LABEL)
            if (Axis != null && Axis.IsReference())
            {
                lookupIndex = Axis.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!Axis.IsSelectType())
                    {
                        // The "as" cast gives null if the dictionary entry is not an IfcDirection.
                        Axis = objectDictionary[lookupIndex] as IfcDirection;
                    }
                    else
                    {
                        Axis = new IfcDirection(lookupIndex);
                        Axis.ResolveReferences(objectDictionary);
                    }
                }
                else Axis = null;
            }
        }
    }
}
