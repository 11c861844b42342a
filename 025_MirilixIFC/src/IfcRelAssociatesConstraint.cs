/*
 * Reads an association of objects with a constraint, carrying an intent label and the relating
 * constraint. After the base consumes the relationship attributes and related objects,
 * GenerateMembersFromEntityTokens reads Intent and then RelatingConstraint from consecutive
 * positions, matching their order in the token list. The static factory supplies the attribute
 * list's children, or returns an index-only placeholder for a reference token. ResolveReferences
 * resolves the base members, then each of the two attributes independently against the same
 * dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesConstraint : IfcRelAssociates
    {
        public IfcRelAssociatesConstraint(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesConstraint(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region Intent
        //! This member is mandatory.
        //! This member is further defined for a specific constraint usage, by setting a type definition.
        public IfcLabel Intent { get; set; }
        #endregion

        #region RelatingConstraint
        public IfcConstraint RelatingConstraint { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Intent precedes RelatingConstraint in the token list; swapping these two calls would
            // feed each parser the other's token.
            Intent = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);

            RelatingConstraint = (IfcConstraint)IfcConstraint.GenerateIfcConstraintFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesConstraintFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            // Only the exact type name counts as an inline entity; any other name that is not a
            // reference still falls through to the list check.
            if (type == "IFCRELASSOCIATESCONSTRAINT")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesConstraint(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociatesConstraint ifcRelAssociatesConstraint = new IfcRelAssociatesConstraint(index);

            position++;

            // posn is local, so the nested parse cannot disturb the outer position, which already
            // points past the list.
            int posn = 0;
            ifcRelAssociatesConstraint.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesConstraint;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            // contentReference is shared by both lookups; each block overwrites it before use, so
            // no value carries over from Intent to RelatingConstraint.
            int contentReference = 0;

            // Intent is looked up only when it is a placeholder. A missing index sets it to null,
            // and an entry of another type also yields null through the as cast.
            if (Intent != null && Intent.IsReference())
            {
                contentReference = Intent.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!Intent.IsSelectType())
                        Intent = objectDictionary[contentReference] as IfcLabel;
                    else
                    {
                        Intent = new IfcLabel(contentReference);
                        Intent.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Intent = null;
            }

            // Resolved whatever the outcome for Intent. With index 30 present, a non-select
            // placeholder takes entry 30, and a select one is rebuilt from 30 and resolved
            // recursively.
            if (RelatingConstraint != null && RelatingConstraint.IsReference())
            {
                contentReference = RelatingConstraint.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingConstraint.IsSelectType())
                        RelatingConstraint = objectDictionary[contentReference] as IfcConstraint;
                    else
                    {
                        RelatingConstraint = new IfcConstraint(contentReference);
                        RelatingConstraint.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingConstraint = null;
            }
        }
        #endregion
    }
}
