/*
 * Reads a relationship that links assigned objects to one relating product from a parsed token
 * list, and later links it to the other parsed entities. The static factory returns either a
 * placeholder that carries only a reference index, or, after the type-name token, a new instance
 * whose attribute list GenerateMembersFromEntityTokens consumes by position. ResolveReferences
 * runs afterwards against the shared dictionary of entities and replaces a placeholder
 * RelatingProduct with the registered object.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToProduct : IfcRelAssigns
    {
        public IfcRelAssignsToProduct(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssignsToProduct(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingProduct
        //! This member is mandatory.
        public IfcProduct RelatingProduct { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Attributes are positional, so the inherited ones must be consumed first;
            // RelatingProduct is then read from wherever the base left position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatingProduct = (IfcProduct)IfcProduct.GenerateIfcProductFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssignsToProductFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // An inline entity starts with its type name, so that token is skipped to reach its
            // attribute list. Otherwise a reference token, say to entity 42, yields a placeholder
            // after consuming only that one token.
            if (type == "IFCRELASSIGNSTOPRODUCT")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssignsToProduct(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssignsToProduct ifcRelAssignsToProduct = new IfcRelAssignsToProduct(index);

            position++;

            int posn = 0;
            // The children get their own cursor starting at zero, because the outer position has
            // already stepped past the whole list.
            ifcRelAssignsToProduct.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssignsToProduct;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // Inline objects are kept as they are. A placeholder for index 42 becomes dictionary
            // entry 42 when that key is present, or null if the entry is not an IfcProduct or the
            // index is absent.
            if (RelatingProduct != null && RelatingProduct.IsReference())
            {
                contentReference = RelatingProduct.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingProduct.IsSelectType())
                        RelatingProduct = objectDictionary[contentReference] as IfcProduct;
                    else
                    {
                        RelatingProduct = new IfcProduct(contentReference);
                        RelatingProduct.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingProduct = null;
            }
        }
        #endregion
    }
}
