/*
 * Stores an ordered list of doubles read from one list token and renders them as text. The static
 * generator handles optional, typed, reference and inline token forms against a shared position.
 * GenerateMembersFromEntityTokens turns the children of a single list token into Value, one double
 * per conversion.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcComplexNumber : IFCBasicObject
	{
		public List<double> Value
		{ get; set; }

		public IfcComplexNumber(int index = -1) : base(index) {}

		public IfcComplexNumber(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Value is reset to an empty list before the token is checked, so a non-list token
			// leaves Value empty while still consuming that token.
			Value = new List<Double>();

			IFCEntityTokenList tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList == null) return;

			if (tokenList.Children != null)
			{
				var pos = 0;
				var k = 0;
				var count = tokenList.Children.Count();
				// k caps the loop at one pass per child even if a conversion does not advance pos;
				// for children 3.0 and 4.0, each call consumes one token, giving [3.0, 4.0].
				while (k++ < count && pos < count)
				{
					var x = IFCDataTransformation.Convert2Double(tokenList.Children, ref pos);
					Value.Add(x);
				}
			}
		}

		public static IFCBasicObject GenerateIfcComplexNumberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			IfcComplexNumber ifcComplexNumber = new IfcComplexNumber(index);
			string bufer = entityTokens[position].EntityTokenBuffer;

			string ifcType = IFCDataTransformation.GetType(bufer);
			// The typed form consumes the type token and the list after it; the reference form
			// returns a placeholder that holds only the index and a null Value.
			if( ifcType == "IFCCOMPLEXNUMBER" ) // IfcEntity
			{
				position++;
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if( entityList == null ) return null;
				int childPosition = 0;
				ifcComplexNumber.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if( refIndex >= 0 )
				{
					position++;
					return new IfcComplexNumber(new IFCObjectReference(refIndex));
				}
				ifcComplexNumber.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return ifcComplexNumber;
		}

		public override string GetValueString()
		{
			// Every element, including the first, is prefixed with a comma and a space in XML
			// number format, so [3.0, 4.0] gives ", 3, 4".
			return Value.Aggregate("", (s, d) => s + ", " + XmlConvert.ToString(d));
		}
	}
}
