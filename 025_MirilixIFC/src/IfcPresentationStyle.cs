/*
 * Holds the Name attribute of a presentation style, parsing it from STEP entity tokens and later
 * resolving it against the index-keyed object dictionary. The static generator consumes an omitted
 * value, turns a "#n" token into a placeholder, or passes the children of a type token's attribute
 * list to GenerateMembersFromEntityTokens. ResolveReferences runs after all instances exist.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
  public class IfcPresentationStyle : IFCBasicObject
    {
        public IfcPresentationStyle(int index = -1)
            : base(index)
        {

        }
        public IfcPresentationStyle(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        public IfcLabel Name { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Name is read right after the base attributes; if the label generator returns null,
            // Name stays null.
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcPresentationStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string data = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(data);
            if (type == "IFCPRESENTATIONSTYLE")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(data);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcPresentationStyle(new IFCObjectReference(refIndex));
                }
            }

            // A token that is not a list returns null; by then position has moved only past a
            // matched type token.
            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
                return null;

            IfcPresentationStyle entity = new IfcPresentationStyle(index);
            position++;
            int i = 0;
            entity.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref i);
            return entity;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int index = 0;
            if (Name != null && Name.IsReference())
            {
                index = Name.ObjectReference.ReferenceIndex;
                // A reference absent from the dictionary clears Name to null; a select-type label
                // is rebuilt from the same index and resolved in turn.
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Name.IsSelectType())
                        Name = objectDictionary[index] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(index);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Name = null;
            }
        }
    }
}
