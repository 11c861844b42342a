using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //An IfcAsymmetricIShapeProfileDef defines an I-shaped profile with un-symmetric flanges. The cross section through the profile is asymmetric only in the plane defined by Ox and Oy axis.
    //Its position is defined by the two dimensional axis placement, Oxy.
    //NOTE The use of an IfcAsymmetricIShapeProfileDef with its position parameters set to zero or as null will create coordinates that are relative to the coordinate system of the shape representation.
    public class IfcAsymmetricIShapeProfileDef : IfcIShapeProfileDef
    {
        public IfcAsymmetricIShapeProfileDef(int index = -1)
            : base(index)
        {
        }

        public IfcAsymmetricIShapeProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #region Attributes

        //Width of top flange. The value shall be positive.
        public IfcPositiveLengthMeasure TopFlangeWidth { get; set; } // : IfcPositiveLengthMeasure;

        //Thickness of top flange. The value shall be positive and smaller than OverallDepth/2.
        public IfcPositiveLengthMeasure TopFlangeThickness { get; set; } // : IfcPositiveLengthMeasure;

        //Fillet radii to web. The value shall be positive or zero and smaller than half the difference between overall 
        //depth and the thickness of this flange and half bottom flange.
        public IfcPositiveLengthMeasure TopFlangeFilletRadius { get; set; } // : IfcPositiveLengthMeasure;

        //Location of the centre of gravity along the y axis.
        public IfcPositiveLengthMeasure CentreOfGravityInY { get; set; } // : IfcPositiveLengthMeasure;
        #endregion


        /// <summary>
        /// These are read after the inherited I-shape attributes and in schema order: top flange
        /// width, thickness, fillet radius, then centre of gravity. Changing the order would
        /// misassign the values, because each call advances the position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            TopFlangeWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            TopFlangeThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            TopFlangeFilletRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            CentreOfGravityInY = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }


        /// <summary>
        /// Returns null for an optional token, a placeholder for a reference, or a profile parsed
        /// from the attribute list that follows the type name.
        /// </summary>
        public static IFCBasicObject GenerateIfcAsymmetricIShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (strParseName == "IFCASYMMETRICISHAPEPROFILEDEF") position++;
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                // A reference produces a placeholder holding only the index. ResolveReferences of
                // the owning object replaces it later.
                if (referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcAsymmetricIShapeProfileDef(new IFCObjectReference(referenceIndex));
                }
            }


            // The header has been consumed, so this token should be the attribute list. If it is
            // not, the result is null and the position is not advanced.
            IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
            if (eT == null) return null;

            IfcAsymmetricIShapeProfileDef newObj = new IfcAsymmetricIShapeProfileDef(index);
            position++; 
            int i = 0;
            newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

            return newObj;
        }


        /// <summary>
        /// The base class resolves the inherited I-shape attributes first. After that, each
        /// top-flange attribute that is still a reference is replaced, and an index missing from
        /// the dictionary clears it to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int lookupIndex = 0;


            // IfcPositiveLengthMeasure
            if (TopFlangeWidth != null && TopFlangeWidth.IsReference())
            {
                lookupIndex = TopFlangeWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!TopFlangeWidth.IsSelectType())
                    {
                        // The "as" cast gives null if the dictionary entry has a different type.
                        TopFlangeWidth = objectDictionary[lookupIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // A select type is wrapped in a new object under the same index and
                        // resolved recursively.
                        TopFlangeWidth = new IfcPositiveLengthMeasure(lookupIndex);
                        TopFlangeWidth.ResolveReferences(objectDictionary);
                    }
                }
                else TopFlangeWidth = null;
            }
            

            // IfcPositiveLengthMeasure
            if (TopFlangeThickness != null && TopFlangeThickness.IsReference())
            {
                lookupIndex = TopFlangeThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!TopFlangeThickness.IsSelectType())
                    {
                        TopFlangeThickness = objectDictionary[lookupIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        TopFlangeThickness = new IfcPositiveLengthMeasure(lookupIndex);
                        TopFlangeThickness.ResolveReferences(objectDictionary);
                    }
                }
                else TopFlangeThickness = null;
            }


            // IfcPositiveLengthMeasure
            if (TopFlangeFilletRadius != null && TopFlangeFilletRadius.IsReference())
            {
                lookupIndex = TopFlangeFilletRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!TopFlangeFilletRadius.IsSelectType())
                    {
                        TopFlangeFilletRadius = objectDictionary[lookupIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        TopFlangeFilletRadius = new IfcPositiveLengthMeasure(lookupIndex);
                        TopFlangeFilletRadius.ResolveReferences(objectDictionary);
                    }
                }
                else TopFlangeFilletRadius = null;
            }


            // IfcPositiveLengthMeasure
            if (CentreOfGravityInY != null && CentreOfGravityInY.IsReference())
            {
                lookupIndex = CentreOfGravityInY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!CentreOfGravityInY.IsSelectType())
                    {
                        CentreOfGravityInY = objectDictionary[lookupIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        CentreOfGravityInY = new IfcPositiveLengthMeasure(lookupIndex);
                        CentreOfGravityInY.ResolveReferences(objectDictionary);
                    }
                }
                else CentreOfGravityInY = null;
            }
        }
    }
}
