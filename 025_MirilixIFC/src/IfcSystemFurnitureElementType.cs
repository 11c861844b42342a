namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcSystemFurnitureElementType : IfcFurnishingElementType
  {
    /// <summary>
    /// Initializes a new instance of the IfcSystemFurnitureElementType class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcSystemFurnitureElementType(int index = -1) : base(index)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IfcSystemFurnitureElementType class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcSystemFurnitureElementType(IFCObjectReference objectReference) : base(objectReference)
    {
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

      // No attributes of its own; parsing is done by IfcFurnishingElementType.
      base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    }
        
    /// <summary>
    /// Generates the <see cref="IfcSystemFurnitureElementType"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcSystemFurnitureElementType entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcSystemFurnitureElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

      // The type name is consumed so the attribute list comes next.
      if (sType == "IFCSYSTEMFURNITUREELEMENTTYPE")
      {
        position++;
      }
      else
      {
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        // A link returns a placeholder to be resolved later.
        if (iRef >= 0)
        {
          position++;
          return new IfcSystemFurnitureElementType(new IFCObjectReference(iRef));
        }
      }

      // Without an attribute list at this position, the result is null.
      IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
      if (oEntityTokenList == null)
      {
        return null;
      }

      IfcSystemFurnitureElementType oIfcSystemFurnitureElementType = new IfcSystemFurnitureElementType(index);
      // The outer position steps over the whole list; the children use their own counter.
      position++;
      
      int iTempPosition = 0;
      oIfcSystemFurnitureElementType.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
            
      return oIfcSystemFurnitureElementType;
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

      // Only inherited references need resolving.
      base.ResolveReferences(objectDictionary);
    }
  }
}
