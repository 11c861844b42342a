/*
 * Parses an equipment element entity that carries only the attributes inherited from IfcElement.
 * The factory reads one token at position and yields null for an omitted value, a placeholder for
 * a reference index, or a new object whose base attributes come from the children of the attribute
 * list. ResolveReferences just passes the object dictionary to the base.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcEquipmentElement : IfcElement
    {
        public IfcEquipmentElement(int index = -1)
            : base(index)
        {

        }

        public IfcEquipmentElement(IFCObjectReference objectReference)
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

            // All attributes belong to IfcElement, so the base call does all the reading.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcEquipmentElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
                return null;
            }

            // An omitted value takes one token, which is skipped so that the caller's next read
            // starts at the right place.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            string sourceText = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(sourceText);
            // When the type name matches, the attribute list must be the next token.
            if (entityTypeName == "IFCEQUIPMENTELEMENT")
            {
                position = position + 1;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
                if (refIndex >= 0)
                {
                    // A reference carries only its index; position moves past the single reference
                    // token.
                    position = position + 1;
                    return new IfcEquipmentElement(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
            // Anything other than a list here gives null, and position is left on that token.
            if (mergedEntityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
                return null;
            }

            IfcEquipmentElement newObject = new IfcEquipmentElement(index);
            // Position is advanced past the list before its children are read with their own
            // cursor starting at 0.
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
