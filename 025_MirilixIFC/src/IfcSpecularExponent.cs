/*
 * Wraps one double value that serves as the specular exponent member of the highlight select. It
 * parses the value from tokens the same way the other measure types do: a list wrapped by the type
 * name, a reference placeholder, or a bare value read in place.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpecularExponent : IFCBasicObject
	{
		public double Value { get; set; }
		public IfcSpecularExponent(int index = -1) : base(index) {}
		public IfcSpecularExponent(IFCObjectReference objectReference) : base(objectReference) {}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}
		public static IFCBasicObject GenerateIfcSpecularExponentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			// The object is created before the token shape is known, and it is discarded when the
			// token turns out to be a reference.
			IfcSpecularExponent oObj = new IfcSpecularExponent(index);
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);
				if (sBlockName == "IFCSPECULAREXPONENT")
				{
					position++;
					IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
					if (tl == null) { return null; }
					int iPosition = 0;
					oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
					position++;
				}
				else
				{
					int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
					if (nRef >= 0)
					{
						position++;
						return new IfcSpecularExponent(new IFCObjectReference(nRef));
					}
					// A bare value is read from the caller's token list at the caller's position,
					// not from a nested list.
					oObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			return oObj;
		}
	}
}
