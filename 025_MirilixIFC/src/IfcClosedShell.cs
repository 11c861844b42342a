/*
 * Parses an IfcClosedShell from entity tokens. The class adds no members of its own, so member
 * parsing and reference resolution both pass straight to IfcConnectedFaceSet. The static generator
 * skips an optional token and returns a placeholder for an index token. Otherwise it steps into
 * the bracketed child list and fills the inherited members from position zero.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcClosedShell : IfcConnectedFaceSet
    {
        public IfcClosedShell(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcClosedShell(IFCObjectReference objectReference) : base(objectReference)
        {
        }

      
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // All fields come from the base class, so this call alone consumes the child tokens.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcClosedShellFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token means the value is omitted; it is consumed and null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            if (type == "IFCCLOSEDSHELL")
            {
                position++;
            }
            else
            { 
                // A non-negative index yields an unresolved placeholder that ResolveReferences on
                // the owning object later replaces.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcClosedShell(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned when no child list follows. If the type name matched, position has
            // already advanced by one step.
            if (null == tokenList)
            {
                return null;
            }

            // do the generation
            var rst = new IfcClosedShell(index);
            // Steps over the whole child list so that the caller resumes after this entity.
            position++;
            int tmpPosition = 0;
            rst.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPosition);

            #endregion * sanify check

            return rst;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            // Only inherited members need resolving here.
            base.ResolveReferences(objectDictionary);
        }  
    }
}
