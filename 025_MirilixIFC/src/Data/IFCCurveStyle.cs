/*
 * Represents a curve style that adds no members of its own. The factory requires exactly two
 * entity tokens with a non-null attribute list as the second. It creates the style at the given
 * index and runs the inherited member parse on that list; otherwise it returns null.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCCurveStyle : IFCPresentationStyle
    {
        public IFCCurveStyle(int index = -1) : base(index) { }
        public IFCCurveStyle(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
        }

        static public IFCBasicObject GenerateCurveStyleFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return null;

            IFCCurveStyle oCurveStyle = new IFCCurveStyle(index);
            oCurveStyle.GenerateMembersFromEntityTokens(oChildren.Children);

            return oCurveStyle;
        }
    }
}
