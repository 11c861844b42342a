/*
 * Reads a mechanical fastener type entity from tokens and resolves its references, adding no
 * attributes of its own. Parsing and resolving both delegate entirely to the base fastener type,
 * so only the type name checked in the factory sets it apart. The factory returns a reference
 * placeholder, null for an optional or malformed entry, or a new object filled from the child
 * tokens of its attribute list.
 */
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Define a IfcMechanicalFastenerType
    /// </summary>
    public class IfcMechanicalFastenerType : IfcFastenerType
    {
        public IfcMechanicalFastenerType(int index = -1)
            : base(index)
        {
        }

        public IfcMechanicalFastenerType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Only inherited attributes exist, so the base consumes every child token this entity
        /// reads.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcMechanicalFastenerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Type names are compared exactly, so any other name falls through to the reference
            // check.
            if (type != "IFCMECHANICALFASTENERTYPE")
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMechanicalFastenerType(new IFCObjectReference(referenceIndex));
                }
            }
            else
            {
                position++;
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A missing attribute list returns null after the type token has already been
            // consumed.
            if (entityTokenList == null) return null;
            IfcMechanicalFastenerType ifcMechanicalFastenerType = new IfcMechanicalFastenerType(index);
            position++;
            int subPos = 0;
            ifcMechanicalFastenerType.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPos);
            return ifcMechanicalFastenerType;
        }

        /// <summary>
        /// There is nothing beyond the base attributes to resolve. A null dictionary skips the base
        /// call as well.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
        }

    }
}
