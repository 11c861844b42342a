/*
 * Reads a sanitary terminal type from parsed tokens and resolves its one enumeration attribute
 * afterwards. That attribute follows the attributes of the flow terminal type it extends. The
 * factory turns a reference into an empty placeholder, and parses a type name or a bare attribute
 * list into a new instance. ResolveReferences runs the base resolution before its own and expects
 * a dictionary holding every parsed object by index.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.IFC;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSanitaryTerminalType : IfcFlowTerminalType
    {
        public IfcSanitaryTerminalType(int index = -1) : base(index) { }
            
        public IfcSanitaryTerminalType(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcSanitaryTerminalTypeEnum PredefinedType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Inherited attributes come before PredefinedType in the token list, so the base must
            // advance position first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The cast only passes an IfcSanitaryTerminalTypeEnum or null; a null result leaves
            // PredefinedType null.
            PredefinedType = (IfcSanitaryTerminalTypeEnum)IfcSanitaryTerminalTypeEnum.GenerateIfcSanitaryTerminalTypeEnumFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcSanitaryTerminalTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (type == "IFCSANITARYTERMINALTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    // One token is consumed; the returned object holds only the reference index
                    // until it is resolved.
                    position ++;

                    return new IfcSanitaryTerminalType(new IFCObjectReference(referenceIndex));
                }
            }

            var tokenList = entityTokens[position] as IFCEntityTokenList;

            if (tokenList == null)
            {
                return null;
            }

            // The index argument becomes the new object's own index, -1 when the caller gives
            // none.
            var value = new IfcSanitaryTerminalType(index);

            position++;

            // Children are counted from zero, independent of the outer position, which moves just
            // one step for the whole list.
            int innerPosition = 0;

            value.GenerateMembersFromEntityTokens(tokenList.Children, ref innerPosition);

            return value;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int index = 0;

            if (PredefinedType != null && PredefinedType.IsReference())
            {
                index = PredefinedType.ObjectReference.ReferenceIndex;
                // A referenced index missing from the dictionary clears PredefinedType rather than
                // keeping the placeholder.
                if (objectDictionary.ContainsKey(index))
                {
                    if(!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[index] as IfcSanitaryTerminalTypeEnum;                        
                    }
                    else
                    {
                        PredefinedType = new IfcSanitaryTerminalTypeEnum(index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null;
                }
            }
        }
    }
}
