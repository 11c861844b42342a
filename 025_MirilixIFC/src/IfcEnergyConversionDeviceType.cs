/*
 * Parses an energy conversion device type entity, which declares no attributes of its own and
 * relies on IfcDistributionFlowElementType for all of them. The factory turns the token at
 * position into null, a reference placeholder, or a new object whose inherited attributes are read
 * from the children of a token list.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcEnergyConversionDeviceType : IfcDistributionFlowElementType
    {
        public IfcEnergyConversionDeviceType(int index = -1)
            : base(index)
        {

        }

        public IfcEnergyConversionDeviceType(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null.");
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcEnergyConversionDeviceTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
                return null;
            }

            // An omitted value still takes one token, so it is skipped before null is returned.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            string sourceText = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(sourceText);
            // A matching type name is consumed here, and the attribute list is expected in the
            // very next token.
            if (entityTypeName == "IFCENERGYCONVERSIONDEVICETYPE")
            {
                position = position + 1;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
                if (refIndex >= 0)
                {
                    // Only the index is kept; the placeholder carries no attributes until a lookup
                    // in the object dictionary replaces it.
                    position = position + 1;
                    return new IfcEnergyConversionDeviceType(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
            if (mergedEntityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
                return null;
            }

            IfcEnergyConversionDeviceType newObject = new IfcEnergyConversionDeviceType(index);
            position = position + 1;
            // The children have their own cursor starting at 0, and the outer position already
            // points past the list, so the number of children read does not affect it.
            int newPosition = 0;
            newObject.GenerateMembersFromEntityTokens(mergedEntityTokens.Children, ref newPosition);
            return newObject;
        }

        #region Reference Resolution

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                System.Diagnostics.Trace.TraceWarning("objectDictionary is null.");
                return;
            }

            // Nothing is resolved at this level; the base handles references in the inherited
            // attributes.
            base.ResolveReferences(objectDictionary);
        }
        #endregion
    }
}
