#if CHAPTERIFCKERNEL
using System;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {

public class IfcReflectanceMethodEnum : IFCBasicObject {

	public enum IfcReflectanceMethodEnumEnum {
		BLINN,
		FLAT,
		GLASS,
		MATT,
		METAL,
		MIRROR,
		PHONG,
		PLASTIC,
		STRAUSS,
		NOTDEFINED,
		EMPTY_STRING,
	}

#region IfcReflectanceMethodEnum Properties

	public IfcReflectanceMethodEnumEnum Value
	{
		get;
		set;
	}

#endregion

#region IfcReflectanceMethodEnum Constructors

	public IfcReflectanceMethodEnum(int index = -1) : base(index) {
		Value = IfcReflectanceMethodEnumEnum.EMPTY_STRING;
	}

	public IfcReflectanceMethodEnum(IFCObjectReference objectReference) : base(objectReference) {
		Value = IfcReflectanceMethodEnumEnum.EMPTY_STRING;
	}

	public IfcReflectanceMethodEnum(string enumTypeName, int index = -1) : base(index) {
		Value = String2EnumType(enumTypeName);
	}

#endregion

#region IFCBasicObject Methods

	// This method converts the Ifc Entity token list into the C# object.
	protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position) {
		if (entityTokens == null) {
			return;
		}
		base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
	}

#endregion

#region IfcReflectanceMethodEnum Static methods

	public static IFCBasicObject GenerateIfcReflectanceMethodEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
		// Sanity check.
		if (entityTokens == null || position >= entityTokens.Count) {
			return null;
		}
		// Asking for optional data can return both a null object and a NULL entity token.
		if (entityTokens[position].IsOptional()) {
			++position;
			return null;
		}

		IfcReflectanceMethodEnum myIfcReflectanceMethodEnum = new IfcReflectanceMethodEnum(index);

		// Most non-trivial data is expressed as a nested IFC List, 
		// but several are defined as a typed value, such as Label, Length, etc.
		// This can also be a type reference instead of a type definition. 
		// It normally takes the form #xxx = IFCxxx(data definition) where xxx is an index number.
		string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
		string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
		if (entityType == "IFCREFLECTANCEMETHODENUM") {
			++position;
			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null) {
				return null;
			}
			// The use of GenerateIfcXXXFromEntityTokenList makes this a recursive function,
			// so we need to preserve both the stream position and define our own stream index for the 
			// sub list that will define the properties for this object.
			int subLocation = 0;
			myIfcReflectanceMethodEnum.GenerateMembersFromEntityTokens(list.Children, ref subLocation);
			++position;
		}
		// Currently, we only support direct references instead of bi-directional references.
		else {
			int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (referenceIndex >= 0) {
				++position;
				return new IfcReflectanceMethodEnum(new IFCObjectReference(referenceIndex));
			}
			myIfcReflectanceMethodEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}
		return myIfcReflectanceMethodEnum;
	}

	public static IfcReflectanceMethodEnumEnum String2EnumType(string enumTypeName) {
		IfcReflectanceMethodEnumEnum retVal = IfcReflectanceMethodEnumEnum.EMPTY_STRING;
		if (!string.IsNullOrEmpty(enumTypeName)) {
			enumTypeName = enumTypeName.Trim().ToUpperInvariant();
		}
		switch (enumTypeName) {
		case ".BLINN.":retVal = IfcReflectanceMethodEnumEnum.BLINN;break;
		case ".FLAT.":retVal = IfcReflectanceMethodEnumEnum.FLAT;break;
		case ".GLASS.":retVal = IfcReflectanceMethodEnumEnum.GLASS;break;
		case ".MATT.":retVal = IfcReflectanceMethodEnumEnum.MATT;break;
		case ".METAL.":retVal = IfcReflectanceMethodEnumEnum.METAL;break;
		case ".MIRROR.":retVal = IfcReflectanceMethodEnumEnum.MIRROR;break;
		case ".PHONG.":retVal = IfcReflectanceMethodEnumEnum.PHONG;break;
		case ".PLASTIC.":retVal = IfcReflectanceMethodEnumEnum.PLASTIC;break;
		case ".STRAUSS.":retVal = IfcReflectanceMethodEnumEnum.STRAUSS;break;
		case ".NOTDEFINED.":retVal = IfcReflectanceMethodEnumEnum.NOTDEFINED;break;
		default : retVal = IfcReflectanceMethodEnumEnum.EMPTY_STRING;break;
	}
		return retVal;
	}
	public static string EnumType2String (IfcReflectanceMethodEnumEnum enumTypeConstant) {
		if (enumTypeConstant == IfcReflectanceMethodEnumEnum.EMPTY_STRING) {
			return string.Empty;
		}
		string retVal = "." + Enum.GetName(typeof(IfcReflectanceMethodEnumEnum), enumTypeConstant) + ".";
		return retVal;
	}

#endregion

}
}
#endif
