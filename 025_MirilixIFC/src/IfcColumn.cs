/*
 * Parses an IfcColumn entity. It declares no members of its own and delegates both member parsing
 * and reference resolution to IfcBuildingElement. The static generator returns null for an omitted
 * value and a placeholder for a reference index. Otherwise it steps into the bracketed child list
 * and fills the inherited members from position zero.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcColumn : IfcBuildingElement
    {
        public IfcColumn(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcColumn(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // Every field is inherited, so this call consumes the whole child list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcColumnFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed, and null marks the column as absent.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            if (type == "IFCCOLUMN")
            {
                position++;
            }
            else
            { 
                // A non-negative index yields a placeholder, to be replaced when the owner
                // resolves its references.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcColumn(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // Null when no child list follows; after a matched type name, position has already
            // moved by one.
            if (null == tokenList)
            {
                return null;
            }
            

            // do the generation
            var rst = new IfcColumn(index);
            // Skips the child list so that the caller resumes after this entity.
            position++; // from x tp ((xxx,yyy))
            int tempPosition = 0;
            rst.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPosition);

            #endregion * sanify check

            return rst;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            // There is nothing column-specific to resolve; the inherited members are resolved by
            // the base.
            base.ResolveReferences(objectDictionary);
        }  
    }
}
