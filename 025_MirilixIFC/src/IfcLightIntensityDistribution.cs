/*
 * Holds a light distribution curve kind and a list of distribution data items parsed from a
 * tokenized entity. The static generator finds the entity's parameter list, either after a
 * matching type token or at the current token. It hands the list's children to
 * GenerateMembersFromEntityTokens, which reads the base members, then the curve, then a nested
 * list of data items. References parsed as placeholders are swapped for real objects later by
 * ResolveReferences. A placeholder whose index is not in the dictionary becomes null, so resolving
 * against an incomplete dictionary loses those links.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightIntensityDistribution : IFCBasicObject
    {
        public IfcLightIntensityDistribution(int index = -1) :
            base(index)
        {
        }

        public IfcLightIntensityDistribution(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        public IfcLightDistributionCurveEnum LightDistributionCurve { get; set; }
        public List<IfcLightDistributionData> DistributionData { get; set; }

       protected  override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
       {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The curve generator advances position over its own tokens, so the data list is
            // expected at the very next token.
            LightDistributionCurve = (IfcLightDistributionCurveEnum)IfcLightDistributionCurveEnum.GenerateIfcLightDistributionCurveEnumFromEntityTokenList(entityTokens, ref position);
            int tempPosition = 0;
            int i = 0;
            int j = 0;

            IFCEntityTokenList entityTokenParams = null;

            DistributionData = new List<IfcLightDistributionData>();
            // Position moves past this token even when it is not a list, and in that case
            // DistributionData stays an empty list rather than null.
            entityTokenParams = entityTokens[position++] as IFCEntityTokenList;

            if (entityTokenParams != null && entityTokenParams.Children != null)
            {
                tempPosition = 0;
                j = 0;
                i = entityTokenParams.Children.Count();

                // j caps the loop at one pass per child, so a generator call that does not advance
                // tempPosition cannot spin forever, and tempPosition < i ends the loop once all
                // children are consumed; null results are added as they come.
                while (j++ < i && tempPosition < i)
                {
                    IfcLightDistributionData item =
                    (IfcLightDistributionData)
                    IfcLightDistributionData.GenerateIfcLightDistributionDataFromEntityTokenList(entityTokenParams.Children, ref tempPosition);

                    DistributionData.Add(item);
                }
            }
        }

        public static IFCBasicObject GenerateIfcLightIntensityDistributionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // A matching type token only advances position here, so both the typed and the untyped
            // path then need a parameter list at the current token.
            if (entityType == "IFCLIGHTINTENSITYDISTRIBUTION")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightIntensityDistribution(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
            // Without a list, null is returned, and position has moved only if a type token was
            // consumed.
            if (entityTokenParams == null) return null;

            IfcLightIntensityDistribution ifcLightIntensityDistribution = new IfcLightIntensityDistribution(index);
            position++;
            int tempPosition = 0;

            ifcLightIntensityDistribution.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

            return ifcLightIntensityDistribution;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // A placeholder curve becomes the dictionary object for its index. It becomes null if
            // that object is another type or the index is missing. For a select type, a fresh
            // object with that index resolves itself against the dictionary instead.
            if (LightDistributionCurve != null && LightDistributionCurve.IsReference())
            {
                referenceIndex = LightDistributionCurve.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!LightDistributionCurve.IsSelectType())
                        LightDistributionCurve = objectDictionary[referenceIndex] as IfcLightDistributionCurveEnum;
                    else
                    {
                        LightDistributionCurve = new IfcLightDistributionCurveEnum(referenceIndex);
                        LightDistributionCurve.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LightDistributionCurve = null;
                }
            }

            if (DistributionData != null)
            {
                // Count is taken once, which holds because each element is replaced in place and
                // the list never changes length.
                for (int i = DistributionData.Count, j = 0; j < i; j++)
                {
                    if (DistributionData[j] != null && DistributionData[j].IsReference())
                    {
                        referenceIndex = DistributionData[j].ObjectReference.ReferenceIndex;
                        IfcLightDistributionData temp = null;

                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!DistributionData[j].IsSelectType())
                                temp = objectDictionary[referenceIndex] as IfcLightDistributionData;
                            else
                            {
                                temp = new IfcLightDistributionData(referenceIndex);
                                temp.ResolveReferences(objectDictionary);
                            }
                        }

                        // RemoveAt followed by Insert replaces the element at j. A missing index
                        // leaves temp null, so that entry becomes null but keeps its place in the
                        // list.
                        DistributionData.RemoveAt(j);
                        DistributionData.Insert(j, temp);
                    }
                }
            }
        }
    }
}
