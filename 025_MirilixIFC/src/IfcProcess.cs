/*
 * Builds process objects from entity tokens. It adds no attributes of its own, so both parsing and
 * reference resolution defer to IfcObject. The generator accepts three forms: the IFCPROCESS type
 * name followed by a token list, a reference token that gives an unresolved placeholder, or a
 * token list on its own. In the list cases the members are read from the list's children starting
 * at index 0.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProcess : Mirilix.IFC.IfcObject
    {
        public IfcProcess(int index = -1) : base(index)
        {
        }
        public IfcProcess(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // All attributes come from the base class; this override only adds the null check.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcProcessFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCPROCESS")
            {
                position++;
                // Guards the read of the list token that must follow the type name.
                if (position >= entityTokens.Count)
                {
                    return null;
                }
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProcess(new IFCObjectReference(referenceIndex));
                }
            }
            // Reached after the type name, or when the current token is neither a type name nor a
            // reference. Anything other than a token list gives null.
            IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (iFCEntityTokenList == null)
            {
                return null;
            }
            IfcProcess ifcProcess = new IfcProcess(index);
            // Position moves past the whole list. Its children are parsed with their own counter,
            // so nesting does not disturb the outer position.
            position++;
            int childPosition = 0;
            ifcProcess.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
            return ifcProcess;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Reference resolution is left entirely to IfcObject.
            base.ResolveReferences(objectDictionary);
        }
    }
}
