/*
 * Reads an IfcRelDefinesByType relationship, which links objects to a type object, and later
 * resolves its references. Through IfcRelDefines it reads and resolves RelatedObjects first and
 * RelatingType second, so RelatingType must follow the related objects list in the attribute
 * tokens.
 */
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcRelDefinesByType : IfcRelDefines
    {
        public IfcRelDefinesByType(int index = -1)
            : base(index)
        {
        }

        public IfcRelDefinesByType(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcTypeObject RelatingType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads the attribute after the RelatedObjects list; the base call above is what
            // leaves position on this token.
            RelatingType = (IfcTypeObject)IfcTypeObject.GenerateIfcTypeObjectFromEntityTokenList(entityTokens, ref position);
        }

        public static Base.IFCBasicObject GenerateIfcRelDefinesByTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // A matching type name is one token and the attribute list is the next, so a full
            // entity advances position by two.
            if (type == "IFCRELDEFINESBYTYPE")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelDefinesByType(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelDefinesByType entityIfc = new IfcRelDefinesByType(index);

            position++;

            int term = 0;
            entityIfc.GenerateMembersFromEntityTokens(tokenList.Children, ref term);

            return entityIfc;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Runs after the base has resolved RelatedObjects. A missing index sets RelatingType
            // to null. A found one is assigned through an as-cast, or, for a select type, rebuilt
            // as a new IfcTypeObject that resolves itself.
            if (RelatingType != null && RelatingType.IsReference())
            {
                referenceIndex = RelatingType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingType.IsSelectType())
                        RelatingType = objectDictionary[referenceIndex] as IfcTypeObject;
                    else
                    {
                        RelatingType = new IfcTypeObject(referenceIndex);
                        RelatingType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingType = null;
                }
            }
        }
    }
}
