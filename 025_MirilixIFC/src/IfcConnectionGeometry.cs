/*
 * Serves as the common base of the curve, point, port and surface connection classes and adds no
 * attributes of its own. Its factory follows the same pattern as theirs: an optional marker gives
 * null, a bare reference gives a placeholder holding only the index, and an inline attribute list
 * gives a new instance parsed from the list's children. GenerateMembersFromEntityTokens and
 * ResolveReferences only forward to IFCBasicObject, and each subclass calls them before handling
 * its own members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcConnectionGeometry : Mirilix.IFC.Base.IFCBasicObject
    {
        #region IfcConnectionGeometry

        #region Constructor

        public IfcConnectionGeometry(int index = -1) : base(index)
        {
        }

        public IfcConnectionGeometry(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region Members
        #endregion

        #region Implements
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Adds no tokens at this level, so subclasses continue from whatever position the
            // IFCBasicObject parse leaves.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

        }

        public static Base.IFCBasicObject GenerateIfcConnectionGeometryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
     
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			// Only this exact uppercase type name is skipped. Any other name, including a
			// subclass's, goes to the reference check, and if that fails it is treated as the
			// start of an attribute list.
			if (type == "IFCCONNECTIONGEOMETRY")
			{
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionGeometry(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if(entityTokenList == null)
				return null;
			IfcConnectionGeometry ifcConnectionGeometry = new IfcConnectionGeometry(index);
			++position;
			// The counter restarts at 0 because the children are indexed within their own list,
			// not the outer one.
			int position1 = 0;
			ifcConnectionGeometry.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
			return ifcConnectionGeometry;
        }

        public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // No members of its own to resolve, so resolution stops after the base call.
            base.ResolveReferences(objectDictionary);

        }
        #endregion

        #endregion


    }
}
