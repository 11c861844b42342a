namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcTankType : IfcFlowStorageDeviceType
  {
    /// <summary>
    /// Initializes a new instance of the IfcTankType class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcTankType(int index = -1) : base(index)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IfcTankType class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcTankType(IFCObjectReference objectReference) : base(objectReference)
    {
    }

    /// <summary>
    /// This attribute is the PredefinedType attribute of the IfcTankType entity.
    /// </summary>
    public IfcTankTypeEnum PredefinedType { get; set; }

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
      // PredefinedType is read last, after the inherited attributes.
      this.PredefinedType = (IfcTankTypeEnum)IfcTankTypeEnum.GenerateIfcTankTypeEnumFromEntityTokenList(entityTokens, ref position);
    }
        
    /// <summary>
    /// Generates the <see cref="IfcTankType"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcTankType entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcTankTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
    {
      if (entityTokens == null || position >= entityTokens.Count)
      {
        return null;
      }

      if (entityTokens[position].IsOptional())
      {
        position++;
        return null;
      }

      string sBuffer = entityTokens[position].EntityTokenBuffer;
      string sType = IFCDataTransformation.GetType(sBuffer);

      // The type name is consumed to reach its attribute list.
      if (sType == "IFCTANKTYPE")
      {
        position++;
      }
      else
      {
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          return new IfcTankType(new IFCObjectReference(iRef));
        }
      }

      // An attribute list must follow, or null is returned.
      IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
      if (oEntityTokenList == null)
      {
        return null;
      }

      IfcTankType oIfcTankType = new IfcTankType(index);
      position++;
      
      int iTempPosition = 0;
      oIfcTankType.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
            
      return oIfcTankType;
    }
        
    /// <summary>
    /// Resolves all reference links in this IFC entity.
    /// </summary>
    /// <param name="objectDictionary">The dictionary containing all generated instance references.</param>
    public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
    {
      if (objectDictionary == null)
      {
        return;
      }

      base.ResolveReferences(objectDictionary);

      int objRef = 0;

      if (this.PredefinedType != null)
      {
        // Only a placeholder is swapped; an inline value is kept.
        if (this.PredefinedType.IsReference())
        {
          objRef = this.PredefinedType.ObjectReference.ReferenceIndex;

          if (objectDictionary.ContainsKey(objRef))
          {
              if (!this.PredefinedType.IsSelectType())
              {
                  // A target of another type yields null after the cast.
                  this.PredefinedType = objectDictionary[objRef] as IfcTankTypeEnum;
              }
              else
              {
                  this.PredefinedType = new IfcTankTypeEnum(objRef);
                  this.PredefinedType.ResolveReferences(objectDictionary);
              }
          }else {
              // An index absent from the dictionary clears PredefinedType.
              this.PredefinedType = null;
          }          
        } 
      }
    }
  }
}
