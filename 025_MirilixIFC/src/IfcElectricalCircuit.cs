/*
 * Represents an electrical circuit entity that adds no attributes of its own, so parsing and
 * reference resolution both pass straight to the base class. The static generator still matches
 * its own type name and returns a reference stub for a non-negative reference index. Otherwise it
 * reads the parameter list into a new object through GenerateMembersFromEntityTokens.
 */
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricalCircuit : IfcSystem
    {
        public IfcElectricalCircuit(int index = -1) : base(index) { }

        public IfcElectricalCircuit(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            // All of the entity's attributes are inherited, so the base call consumes the whole
            // list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static Mirilix.IFC.Base.IFCBasicObject
            GenerateIfcElectricalCircuitFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position; return null; }

            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityTokenBuffer);

            // When the type name matches, the cursor moves to the list; an untyped token that is
            // not a reference is itself tried as the list.
            if (typeName == "IFCELECTRICALCIRCUIT") { ++position; }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcElectricalCircuit(new IFCObjectReference(referenceIndex));
                }
            }

            var subList = entityTokens[position] as IFCEntityTokenList;
            if (subList == null) { return null; }

            var outputObject = new IfcElectricalCircuit(index);
            ++position; int subPosition = 0;
            outputObject.GenerateMembersFromEntityTokens(subList.Children, ref subPosition);
            return outputObject;
        }

        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            // A null dictionary returns before the base class sees it.
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
        }
    }
}
