/*
 * Represents an IFC control, an IfcObject subtype with no attributes of its own; parsing and
 * reference resolution both hand everything to IfcObject. The factory still checks its own type
 * name. A typed token list yields an IfcControl instance whose members IfcObject reads from the
 * list's children, and a reference token yields a placeholder for later resolution.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcControl : IfcObject
    {
        public IfcControl(int index = -1) : base(index) { }
        public IfcControl(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token is consumed and yields null. A missing list token, where one is
        /// needed, also yields null, with any type-name token already consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcControlFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            if (entityTypeName == "IFCCONTROL")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcControl(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcControl ifcControl = new IfcControl(index);

            position++;

            int nestedPosition = 0;

            ifcControl.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcControl;
        }

        /// <summary>
        /// Returns without resolving anything, including the base attributes, when the map is null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
