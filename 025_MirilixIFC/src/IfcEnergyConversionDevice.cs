/*
 * Parses an energy conversion device entity that adds no attributes of its own, so everything it
 * holds comes from IfcDistributionFlowElement. The static factory moves position over one token or
 * over one name-plus-list pair, and for full entities it has the base read the attributes from the
 * child tokens. ResolveReferences only forwards to the base and needs the dictionary of parsed
 * objects.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcEnergyConversionDevice : IfcDistributionFlowElement
    {
        public IfcEnergyConversionDevice(int index = -1)
            : base(index)
        {

        }

        public IfcEnergyConversionDevice(IFCObjectReference objectReference)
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

            // No own attributes follow, so position is left wherever the inherited attributes end.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcEnergyConversionDeviceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when the list is null or position is past its
            // end.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            string sourceText = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(sourceText);
            if (entityTypeName == "IFCENERGYCONVERSIONDEVICE")
            {
                position = position + 1;
            }
            else
            {
                // With no matching type name, the token may hold a reference; a non-negative index
                // yields a placeholder holding only that index, and position moves past the token.
                int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
                if (refIndex >= 0)
                {
                    position = position + 1;
                    return new IfcEnergyConversionDevice(new IFCObjectReference(refIndex));
                }
            }

            // A token that is neither the type name nor a reference is taken as the attribute list
            // itself. If it is not a list, the method returns null and position is not advanced
            // past it.
            IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
            if (mergedEntityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
                return null;
            }

            IfcEnergyConversionDevice newObject = new IfcEnergyConversionDevice(index);
            position = position + 1;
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

            base.ResolveReferences(objectDictionary);
        }
        #endregion
    }
}
