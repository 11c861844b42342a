/*
 * Extends the single displacement load with a curvature value named Distortion. Parsing and
 * resolution both defer to IfcStructuralLoadSingleDisplacement first, so the six displacement
 * values are handled before Distortion in each pass.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// Because it derives from IfcStructuralLoadSingleDisplacement, an instance also passes an as
    /// cast to that type when it is the target of a reference.
    /// </summary>
    public class IfcStructuralLoadSingleDisplacementDistortion : IfcStructuralLoadSingleDisplacement
    {
        public IfcStructuralLoadSingleDisplacementDistortion(int index = -1) : base(index)
        {

        }

        public IfcStructuralLoadSingleDisplacementDistortion(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        public IfcCurvatureMeasure Distortion { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // The base call consumes the inherited attributes and the six displacement values;
            // Distortion is read from wherever position stands after them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // A null generator result passes through the cast, leaving Distortion null.
            Distortion = (IfcCurvatureMeasure)IfcCurvatureMeasure.GenerateIfcCurvatureMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Same token handling as the base generator, but matched against the exact name
        /// IFCSTRUCTURALLOADSINGLEDISPLACEMENTDISTORTION; a name at position 0 with its list at 1
        /// returns a filled instance and leaves position at 2.
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralLoadSingleDisplacementDistortionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            if (type != "IFCSTRUCTURALLOADSINGLEDISPLACEMENTDISTORTION")
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadSingleDisplacementDistortion(new IFCObjectReference(refIndex));
                }
            }
            else
            {
                position++;
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }
            IfcStructuralLoadSingleDisplacementDistortion ifcStructuralLoadSingleDisplacementDistortion = new IfcStructuralLoadSingleDisplacementDistortion(index);
            position++;
            int childPosition = 0;
            ifcStructuralLoadSingleDisplacementDistortion.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);
            return ifcStructuralLoadSingleDisplacementDistortion;
        }

        /// <summary>
        /// Runs the base resolution for the six displacement values before Distortion; a null
        /// dictionary changes nothing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            // Distortion: IfcCurvatureMeasure;
            int index = 0;
            if (Distortion != null && Distortion.IsReference())
            {
                index = Distortion.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Distortion.IsSelectType())
                    {
                        // A target that is not an IfcCurvatureMeasure yields null from the as
                        // cast.
                        Distortion = objectDictionary[index] as IfcCurvatureMeasure;
                    }
                    else
                    {
                        Distortion = new IfcCurvatureMeasure(index);
                        Distortion.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears Distortion, so the dictionary
                    // must be complete before this runs.
                    Distortion = null;
                }
            }
        }

    }

}
