/*
 * Stores an angle given as a list of integers, read from one list token. The static generator
 * accepts optional, typed, reference and inline forms at a shared position.
 * GenerateMembersFromEntityTokens converts each child of the list token to an int, in order.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCompoundPlaneAngleMeasure : IFCBasicObject //List<Integer>
	{
		public List<int> Value
		{ get; set; }

		public IfcCompoundPlaneAngleMeasure(int index = -1) : base(index) {}

		public IfcCompoundPlaneAngleMeasure(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Value starts empty on every parse, so a non-list token leaves it empty while still
			// consuming that token.
			Value = new List<int>();

			IFCEntityTokenList tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList == null) return;

			if (tokenList.Children != null)
			{
				int tmp;

				var pos = 0;
				var k = 0;
				var count = tokenList.Children.Count();
				// For children 12, 30 and 5, each Convert2Int call advances pos by one, giving
				// [12, 30, 5]; k also stops the loop after one pass per child.
				while (k++ < count && pos < count)
				{
					tmp = IFCDataTransformation.Convert2Int(tokenList.Children, ref pos);
					Value.Add(tmp);
				}
			}
		}

		public static IFCBasicObject GenerateIfcCompoundPlaneAngleMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			IfcCompoundPlaneAngleMeasure ifcCompoundPlaneAngleMeasure = new IfcCompoundPlaneAngleMeasure(index);
			string bufer = entityTokens[position].EntityTokenBuffer;

			string ifcType = IFCDataTransformation.GetType(bufer);
			// The typed form consumes the type token and its list; a reference instead returns a
			// placeholder whose Value stays null.
			if( ifcType == "IFCCOMPOUNDPLANEANGLEMEASURE" ) // IfcEntity
			{
				position++;
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (entityList == null) return null;
				int childPosition = 0;
				ifcCompoundPlaneAngleMeasure.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if( refIndex >= 0 )
				{
					position++;
					return new IfcCompoundPlaneAngleMeasure(new IFCObjectReference(refIndex));
				}
				// Otherwise the current token itself is read as the list.
				ifcCompoundPlaneAngleMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return ifcCompoundPlaneAngleMeasure;
		}

		public override string GetValueString()
		{
			// Each element is prefixed with a comma and a space, so [12, 30, 5] renders as ", 12,
			// 30, 5".
			return Value.Aggregate("", (s, d) => s + ", " + XmlConvert.ToString(d));
		}
	}
}
