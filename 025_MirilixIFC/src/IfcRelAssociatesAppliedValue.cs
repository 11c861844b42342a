/*
 * Reads an association between objects and one applied value, extending IfcRelAssociates with a
 * single trailing attribute. The factory yields a placeholder for a reference token. After the
 * matching type name, it parses the attribute list so that the inherited attributes and the
 * related objects are taken first and RelatingAppliedValue last. ResolveReferences resolves the
 * inherited list through the base, then swaps a placeholder RelatingAppliedValue for the
 * dictionary entry with its index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesAppliedValue : IfcRelAssociates
    {
        public IfcRelAssociatesAppliedValue(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesAppliedValue(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        //An external value that is associated through this relationship with one or more items.

        #region RelatingAppliedValue
        //! This member is mandatory.
        public IfcAppliedValue RelatingAppliedValue { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base consumes the inherited attributes and the related-object list, leaving
            // position on the applied value's token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatingAppliedValue = (IfcAppliedValue)IfcAppliedValue.GenerateIfcAppliedValueFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesAppliedValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // This check runs before the type lookup, so an optional token yields null for the
            // whole entity and moves position by one.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            if (type == "IFCRELASSOCIATESAPPLIEDVALUE")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesAppliedValue(new IFCObjectReference(reference));
                }
            }

            // Here position is advanced past the list only once the list is confirmed.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociatesAppliedValue ifcRelAssociatesAppliedValue = new IfcRelAssociatesAppliedValue(index);

            position++;

            int posn = 0;
            ifcRelAssociatesAppliedValue.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesAppliedValue;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            if (RelatingAppliedValue != null && RelatingAppliedValue.IsReference())
            {
                contentReference = RelatingAppliedValue.ObjectReference.ReferenceIndex;

                // With reference 15 in the dictionary, a plain placeholder takes entry 15, or null
                // if that entry is not an IfcAppliedValue. A select placeholder is rebuilt from 15
                // and resolves its own references. A key not in the dictionary sets the member to
                // null.
                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingAppliedValue.IsSelectType())
                        RelatingAppliedValue = objectDictionary[contentReference] as IfcAppliedValue;
                    else
                    {
                        RelatingAppliedValue = new IfcAppliedValue(contentReference);
                        RelatingAppliedValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingAppliedValue = null;
            }
        }
        #endregion
    }
}
