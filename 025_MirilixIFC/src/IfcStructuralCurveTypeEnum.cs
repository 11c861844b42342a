/*
 * Wraps one enumeration literal written between dots, such as .CABLE., and converts it in both
 * directions. Unlike the entity classes, its factory reads either a typed form (the type name
 * followed by a list holding the literal) or a bare literal token at the cursor. A reference token
 * still yields a placeholder. String2EnumType and EnumType2String are inverses for every constant,
 * and EMPTY_STRING stands for a value that is missing or not recognised.
 */
namespace Mirilix.IFC
{

public class IfcStructuralCurveTypeEnum : Mirilix.IFC.Base.IFCBasicObject
{
    public enum IfcStructuralCurveTypeEnumEnum
    {
        RIGID_JOINED_MEMBER, 
        PIN_JOINED_MEMBER, 
        CABLE, 
        TENSION_MEMBER, 
        COMPRESSION_MEMBER, 
        USERDEFINED, 
        NOTDEFINED, 
        /// <summary>
        /// EMPTY_STRING is the default for new instances and the result for any text that matches
        /// no case.
        /// </summary>
        EMPTY_STRING,
    };
    public IfcStructuralCurveTypeEnumEnum Value { get; set; }
    
    public IfcStructuralCurveTypeEnum(int index = -1) : base(index)
    {
        this.Value = IfcStructuralCurveTypeEnumEnum.EMPTY_STRING;
    }

    public IfcStructuralCurveTypeEnum(Data.IFCObjectReference objectReference) : base(objectReference)
    {
        this.Value = IfcStructuralCurveTypeEnumEnum.EMPTY_STRING;
    }

	public IfcStructuralCurveTypeEnum(string enumTypeName, int index = -1) : base(index)
    {
        this.Value = String2EnumType(enumTypeName);
    }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        // Reads exactly one token as the literal and moves the shared cursor past it. The base
        // call runs first on the same cursor.
        this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralCurveTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
    {        
        if (entityTokens == null || position >= entityTokens.Count)
        {
            return null;
        }
        if (entityTokens[position].IsOptional())
        {
            position = position + 1;
            return null;
        }
        // The item is created up front but is discarded on the null and reference paths.
        Mirilix.IFC.IfcStructuralCurveTypeEnum item = new IfcStructuralCurveTypeEnum(index);
        string value = entityTokens[position].EntityTokenBuffer;
        string type = IFCDataTransformation.GetType(value);
        if (type == "IFCSTRUCTURALCURVETYPEENUM")
        {
            position = position + 1;
            Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            int position2 = 0;
            item.GenerateMembersFromEntityTokens(tokenList.Children, ref position2);
            // This second step moves past the list, so a typed literal consumes two outer tokens:
            // the type name and its list.
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralCurveTypeEnum(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            // A bare literal is read from the outer list itself, consuming just that one token.
            item.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }        
        return item;
    }
    
    public static IfcStructuralCurveTypeEnumEnum String2EnumType(string enumTypeName)
    {
        IfcStructuralCurveTypeEnumEnum result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.EMPTY_STRING;
        if (!string.IsNullOrEmpty(enumTypeName))
        {
            // Input is trimmed and upper-cased, so " .cable. " maps to CABLE. Null and empty input
            // skip this step and reach the default branch.
            enumTypeName = enumTypeName.Trim().ToUpperInvariant();
        }
        switch(enumTypeName)
        {
            case ".RIGID_JOINED_MEMBER.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.RIGID_JOINED_MEMBER;
                break;
            case ".PIN_JOINED_MEMBER.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.PIN_JOINED_MEMBER;
                break;
            case ".CABLE.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.CABLE;
                break;
            case ".TENSION_MEMBER.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.TENSION_MEMBER;
                break;
            case ".COMPRESSION_MEMBER.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.COMPRESSION_MEMBER;
                break;
            case ".USERDEFINED.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.USERDEFINED;
                break;
            case ".NOTDEFINED.": 
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.NOTDEFINED;
                break;
            default:
                // Any other text, for example ".FOO.", gives EMPTY_STRING rather than an error, so
                // callers cannot tell unknown text from a missing value.
                result = IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.EMPTY_STRING;
                break;
        }
        return result;
    }

    public static string EnumType2String(IfcStructuralCurveTypeEnumEnum enumTypeConstant)
    {
        // EMPTY_STRING maps to an empty string rather than ".EMPTY_STRING.", so writing an unset
        // value and reading it back gives EMPTY_STRING again.
        if (enumTypeConstant == IfcStructuralCurveTypeEnum.IfcStructuralCurveTypeEnumEnum.EMPTY_STRING)
        {
            return string.Empty;
        }
        string result = "." + System.Enum.GetName(typeof(IfcStructuralCurveTypeEnumEnum), enumTypeConstant) + ".";
        return result;
    }
}
}
