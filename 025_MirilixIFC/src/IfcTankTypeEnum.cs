namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcTankTypeEnum : IFCBasicObject
  {
    /// <summary>
    /// The attribute holds the value for ENUM types according to the IFC specification.
    /// </summary>
    public IfcTankTypeEnumEnum Value { get; set; }

    /// <summary>
    /// This enum defines the IFC ENUMs for the IFC schema IfcTankTypeEnum.
    /// </summary>
    public enum IfcTankTypeEnumEnum
    {
      /// <summary>
      /// IFC ENUM value PREFORMED
      /// </summary>
      PREFORMED,
      /// <summary>
      /// IFC ENUM value SECTIONAL
      /// </summary>
      SECTIONAL,
      /// <summary>
      /// IFC ENUM value EXPANSION
      /// </summary>
      EXPANSION,
      /// <summary>
      /// IFC ENUM value PRESSUREVESSEL
      /// </summary>
      PRESSUREVESSEL,
      /// <summary>
      /// IFC ENUM value USERDEFINED
      /// </summary>
      USERDEFINED,
      /// <summary>
      /// IFC ENUM value NOTDEFINED
      /// </summary>
      NOTDEFINED,
      /// <summary>
      /// Enum type used for IFC constructs which are undefined, e.g. $, so IFC value of a IfcTankTypeEnumEnum type is $, which will be shown as an empty string in the IFC export.
      /// </summary>
      EMPTY_STRING
    }    

    /// <summary>
    /// Initializes a new instance of the IfcTankTypeEnum class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcTankTypeEnum(int index = -1) : base(index)
    {
      // A new instance starts unset as EMPTY_STRING.
      this.Value = IfcTankTypeEnumEnum.EMPTY_STRING;
    }

    /// <summary>
    /// Initializes a new instance of the IfcTankTypeEnum class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcTankTypeEnum(IFCObjectReference objectReference) : base(objectReference)
    {
      // A placeholder keeps EMPTY_STRING until its link is resolved.
      this.Value = IfcTankTypeEnumEnum.EMPTY_STRING;
    }
    
    /// <summary>
    /// Initializes a new instance of the IfcTankTypeEnum class.
    /// </summary>
    /// <param name="enumTypeName">The name of the enum, as a string, that should be set in the enum property.</param>
    /// <param name="index">The index for this object in the list, as an integer.</param>
    public IfcTankTypeEnum(string enumTypeName, int index = -1) : base(index)
    {
      // An unknown name gives EMPTY_STRING instead of an exception.
      this.Value = String2EnumType(enumTypeName);
    }
        
    /// <summary>
    /// Generates the IFC entity members from the token list
    /// </summary>
    /// <param name="entityTokens">The IFC raw data represented in enities and their tokens</param>
    /// <param name="position">The position to stat parsing the token list</param>
    protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
    {
      if (entityTokens == null)
      {
        return;
      }

      base.GenerateMembersFromEntityTokens(entityTokens, ref position);
      // The enum token is consumed after the inherited attributes.
      this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
    }
    
    /// <summary>
    /// Generates the <see cref="IfcTankTypeEnum"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcTankTypeEnum entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcTankTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
    {
      if (entityTokens == null || position >= entityTokens.Count)
      {
        return null;
      }

      // An optional token is skipped and the attribute stays null.
      if (entityTokens[position].IsOptional())
      {
        position++;
        return null;
      }

      IfcTankTypeEnum oIfcTankTypeEnum = new IfcTankTypeEnum(index);

      string sBuffer = entityTokens[position].EntityTokenBuffer;
      string sType = IFCDataTransformation.GetType(sBuffer);

      // Find the type, check if we directly have the matching type or if we need
      // to use the object reference. 
      if (sType == "IFCTANKTYPEENUM")
      {
        // Step past the type name to its bracketed list.
        position++;
        IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
        if (oEntityTokenList == null)
        {
          return null;
        }

        int iTempPosition = 0;
        // The list's children are parsed with their own counter; the outer position moves past the
        // list next.
        oIfcTankTypeEnum.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
        position++;
      } 
      else
      {
        // A link gives a placeholder resolved later by index.
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          return new IfcTankTypeEnum(new IFCObjectReference(iRef));
        }

        // Otherwise the current token is taken as the bare dotted literal.
        oIfcTankTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
      }
      return oIfcTankTypeEnum;
    }

    /// <summary>
    /// Converts a String to the correct <see cref="IfcTankTypeEnumEnum"/> enum type.
    /// </summary>
    /// <param name="enumTypeName">The <see cref="IfcTankTypeEnumEnum"/> as a string.</param>
    /// <returns>Returns the <see cref="IfcTankTypeEnumEnum"/> as enum, or IfcTankTypeEnumEnum.EMPTY_STRING if the string is not a valid IfcTankTypeEnumEnum type.</returns>
    public static IfcTankTypeEnumEnum String2EnumType(string enumTypeName)
    {
      IfcTankTypeEnumEnum enumType = IfcTankTypeEnumEnum.EMPTY_STRING;

      // Null or empty input falls through to EMPTY_STRING.
      if (!string.IsNullOrEmpty(enumTypeName))
      {
        // Case and surrounding spaces are ignored, so ".expansion." maps to EXPANSION.
        enumTypeName = enumTypeName.Trim().ToUpperInvariant();
      }

      switch (enumTypeName)
      {
        case ".PREFORMED.": 
          enumType = IfcTankTypeEnumEnum.PREFORMED;
          break;
        case ".SECTIONAL.": 
          enumType = IfcTankTypeEnumEnum.SECTIONAL;
          break;
        case ".EXPANSION.": 
          enumType = IfcTankTypeEnumEnum.EXPANSION;
          break;
        case ".PRESSUREVESSEL.": 
          enumType = IfcTankTypeEnumEnum.PRESSUREVESSEL;
          break;
        case ".USERDEFINED.": 
          enumType = IfcTankTypeEnumEnum.USERDEFINED;
          break;
        case ".NOTDEFINED.": 
          enumType = IfcTankTypeEnumEnum.NOTDEFINED;
          break;
        default: 
          enumType = IfcTankTypeEnumEnum.EMPTY_STRING;
          break;
      }

      return enumType;
    }

    /// <summary>
    /// Converts a <see cref="IfcTankTypeEnumEnum"/> enum to a string in the correct IFC format.
    /// </summary>
    /// <param name="enumTypeConstant">The <see cref="IfcTankTypeEnumEnum"/> type that should be evaluated.</param>
    /// <returns>
    /// Returns a string with the correct IFC format. 
    /// </returns>
    public static string EnumType2String(IfcTankTypeEnumEnum enumTypeConstant)
    {
      // EMPTY_STRING writes as an empty string.
      if (enumTypeConstant == IfcTankTypeEnumEnum.EMPTY_STRING)
      {
        return string.Empty;
      }
      
      // Wraps the name in dots, e.g. PREFORMED becomes ".PREFORMED.", matching what
      // String2EnumType reads.
      string enumTypeName = "." + System.Enum.GetName(typeof(IfcTankTypeEnumEnum), enumTypeConstant) + ".";
      return enumTypeName;
    }
  }
}
