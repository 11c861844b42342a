using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Defines the Relaxation behavior of the material required for the loss in tension due to creep.
    /// </summary>
    public class IfcRelaxation : IFCBasicObject
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelaxation(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelaxation(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Ratio between the relaxation force e.g., loss in tension due to creep and the initial prestressing force.
        /// </summary>
        public IfcNormalisedRatioMeasure RelaxationValue { get; set; }

        /// <summary>
        /// Ratio of the initial stress in the tendon to the characteristic strength of the tendon.
        /// </summary>
        public IfcNormalisedRatioMeasure InitialStress { get; set; }
        #endregion

        #region Override Function
        /// <summary>
        /// Generates the members base on the list of the entity tokens.
        /// The definitions of the interested tokens within the list will be marked for subsequent handling.
        /// </summary>
        /// <param name="entityTokens">Entity Token List to be processed (containing at least one entity token).</param>
        /// <param name="position">The starting position of the tokens to be processed.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Note: this property may return a null value.
            RelaxationValue =
                (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);

            // Note: this property may return a null value.
            InitialStress =
                (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Generate the entity instance using the corresponding entity tokens.
        /// </summary>
        /// <param name="entityTokens">Entity Token List to be processed (containing at least one entity token).</param>
        /// <param name="position">The starting position of the tokens to be processed.</param>
        /// <param name="index">Identification Number of Current Instance.</param>
        /// <returns>Generated Entity.</returns>
        public static IFCBasicObject GenerateIfcRelaxationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // If the entity is optional, it may return a null value.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string ifcType = IFCDataTransformation.GetType(token);
            if (ifcType == "IFCRELAXATION")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelaxation(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelaxation tmp = new IfcRelaxation(index);
            position++;

            int pos = 0;
            tmp.GenerateMembersFromEntityTokens(tokenListInfo.Children, ref pos);
            return tmp;
        }
        #endregion

        #region Override Function
        /// <summary>
        /// Resolve the references of the object.
        /// </summary>
        /// <param name="objectDictionary">Dictionary of all objects</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Resolve the reference
            if (null != RelaxationValue && RelaxationValue.IsReference())
            {
                referenceIndex = RelaxationValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelaxationValue.IsSelectType())
                    {
                        RelaxationValue = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        RelaxationValue = new IfcNormalisedRatioMeasure(referenceIndex);
                        RelaxationValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelaxationValue = null;
                }
            }

            if (null != InitialStress && InitialStress.IsReference())
            {
                referenceIndex = InitialStress.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!InitialStress.IsSelectType())
                    {
                        InitialStress = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        InitialStress = new IfcNormalisedRatioMeasure(referenceIndex);
                        InitialStress.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    InitialStress = null;
                }
            }
        }
        #endregion
    }
}
