namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcSwitchingDeviceTypeEnum : IFCBasicObject
  {
    /// <summary>
    /// The attribute holds the value for ENUM types according to the IFC specification.
    /// </summary>
    public IfcSwitchingDeviceTypeEnumEnum Value { get; set; }

    /// <summary>
    /// This enum defines the IFC ENUMs for the IFC schema IfcSwitchingDeviceTypeEnum.
    /// </summary>
    public enum IfcSwitchingDeviceTypeEnumEnum
    {
      /// <summary>
      /// IFC ENUM value CONTACTOR
      /// </summary>
      CONTACTOR,
      /// <summary>
      /// IFC ENUM value EMERGENCYSTOP
      /// </summary>
      EMERGENCYSTOP,
      /// <summary>
      /// IFC ENUM value STARTER
      /// </summary>
      STARTER,
      /// <summary>
      /// IFC ENUM value SWITCHDISCONNECTOR
      /// </summary>
      SWITCHDISCONNECTOR,
      /// <summary>
      /// IFC ENUM value TOGGLESWITCH
      /// </summary>
      TOGGLESWITCH,
      /// <summary>
      /// IFC ENUM value USERDEFINED
      /// </summary>
      USERDEFINED,
      /// <summary>
      /// IFC ENUM value NOTDEFINED
      /// </summary>
      NOTDEFINED,
      /// <summary>
      /// Enum type used for IFC constructs which are undefined, e.g. $, so IFC value of a IfcSwitchingDeviceTypeEnumEnum type is $, which will be shown as an empty string in the IFC export.
      /// </summary>
      EMPTY_STRING
    }    

    /// <summary>
    /// Initializes a new instance of the IfcSwitchingDeviceTypeEnum class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcSwitchingDeviceTypeEnum(int index = -1) : base(index)
    {
      // A new instance starts as EMPTY_STRING, the value that stands for an unset attribute.
      this.Value = IfcSwitchingDeviceTypeEnumEnum.EMPTY_STRING;
    }

    /// <summary>
    /// Initializes a new instance of the IfcSwitchingDeviceTypeEnum class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcSwitchingDeviceTypeEnum(IFCObjectReference objectReference) : base(objectReference)
    {
      // A reference placeholder carries no value of its own; it stays EMPTY_STRING until the
      // reference is resolved.
      this.Value = IfcSwitchingDeviceTypeEnumEnum.EMPTY_STRING;
    }
    
    /// <summary>
    /// Initializes a new instance of the IfcSwitchingDeviceTypeEnum class.
    /// </summary>
    /// <param name="enumTypeName">The name of the enum, as a string, that should be set in the enum property.</param>
    /// <param name="index">The index for this object in the list, as an integer.</param>
    public IfcSwitchingDeviceTypeEnum(string enumTypeName, int index = -1) : base(index)
    {
      // An unrecognised name does not throw; it falls back to EMPTY_STRING.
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
      // The enum token is read and consumed after the base members, so the position ends one past
      // it.
      this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
    }
    
    /// <summary>
    /// Generates the <see cref="IfcSwitchingDeviceTypeEnum"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcSwitchingDeviceTypeEnum entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcSwitchingDeviceTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
    {
      // Running off the end of the list gives null without moving the position.
      if (entityTokens == null || position >= entityTokens.Count)
      {
        return null;
      }

      // An optional token is consumed so the caller's next attribute lines up, and the attribute
      // is left null.
      if (entityTokens[position].IsOptional())
      {
        position++;
        return null;
      }

      IfcSwitchingDeviceTypeEnum oIfcSwitchingDeviceTypeEnum = new IfcSwitchingDeviceTypeEnum(index);

      string sBuffer = entityTokens[position].EntityTokenBuffer;
      string sType = IFCDataTransformation.GetType(sBuffer);

      // Find the type, check if we directly have the matching type or if we need
      // to use the object reference. 
      if (sType == "IFCSWITCHINGDEVICETYPEENUM")
      {
        // Step past the type name; the next token must be the bracketed attribute list.
        position++;
        IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
        if (oEntityTokenList == null)
        {
          // When the type name has no attribute list, the position is left on that token and null
          // is returned.
          return null;
        }

        // Members are parsed from the child list with a separate counter, so the outer position
        // moves by one for the whole list.
        int iTempPosition = 0;
        oIfcSwitchingDeviceTypeEnum.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
        position++;
      } 
      else
      {
        // A non-negative index means the token is a link to another entity; only a placeholder is
        // returned here, to be swapped during reference resolution.
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          return new IfcSwitchingDeviceTypeEnum(new IFCObjectReference(iRef));
        }

        // Otherwise the token is taken as a bare enum literal at the current position.
        oIfcSwitchingDeviceTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
      }
      return oIfcSwitchingDeviceTypeEnum;
    }

    /// <summary>
    /// Converts a String to the correct <see cref="IfcSwitchingDeviceTypeEnumEnum"/> enum type.
    /// </summary>
    /// <param name="enumTypeName">The <see cref="IfcSwitchingDeviceTypeEnumEnum"/> as a string.</param>
    /// <returns>Returns the <see cref="IfcSwitchingDeviceTypeEnumEnum"/> as enum, or IfcSwitchingDeviceTypeEnumEnum.EMPTY_STRING if the string is not a valid IfcSwitchingDeviceTypeEnumEnum type.</returns>
    public static IfcSwitchingDeviceTypeEnumEnum String2EnumType(string enumTypeName)
    {
      IfcSwitchingDeviceTypeEnumEnum enumType = IfcSwitchingDeviceTypeEnumEnum.EMPTY_STRING;

      // Null and empty skip the trim and fall through to the default case, giving EMPTY_STRING.
      if (!string.IsNullOrEmpty(enumTypeName))
      {
        // Matching ignores case and surrounding spaces, so " .contactor. " maps to CONTACTOR.
        enumTypeName = enumTypeName.Trim().ToUpperInvariant();
      }

      switch (enumTypeName)
      {
        case ".CONTACTOR.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.CONTACTOR;
          break;
        case ".EMERGENCYSTOP.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.EMERGENCYSTOP;
          break;
        case ".STARTER.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.STARTER;
          break;
        case ".SWITCHDISCONNECTOR.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.SWITCHDISCONNECTOR;
          break;
        case ".TOGGLESWITCH.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.TOGGLESWITCH;
          break;
        case ".USERDEFINED.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.USERDEFINED;
          break;
        case ".NOTDEFINED.": 
          enumType = IfcSwitchingDeviceTypeEnumEnum.NOTDEFINED;
          break;
        default: 
          enumType = IfcSwitchingDeviceTypeEnumEnum.EMPTY_STRING;
          break;
      }

      return enumType;
    }

    /// <summary>
    /// Converts a <see cref="IfcSwitchingDeviceTypeEnumEnum"/> enum to a string in the correct IFC format.
    /// </summary>
    /// <param name="enumTypeConstant">The <see cref="IfcSwitchingDeviceTypeEnumEnum"/> type that should be evaluated.</param>
    /// <returns>
    /// Returns a string with the correct IFC format. 
    /// </returns>
    public static string EnumType2String(IfcSwitchingDeviceTypeEnumEnum enumTypeConstant)
    {
      // EMPTY_STRING writes as an empty string, not as ".EMPTY_STRING.".
      if (enumTypeConstant == IfcSwitchingDeviceTypeEnumEnum.EMPTY_STRING)
      {
        return string.Empty;
      }
      
      // Produces the dotted form that String2EnumType reads, e.g. TOGGLESWITCH becomes
      // ".TOGGLESWITCH.".
      string enumTypeName = "." + System.Enum.GetName(typeof(IfcSwitchingDeviceTypeEnumEnum), enumTypeConstant) + ".";
      return enumTypeName;
    }
  }
}
