namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcSystem : IfcGroup
  {
    /// <summary>
    /// Initializes a new instance of the IfcSystem class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcSystem(int index = -1) : base(index)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IfcSystem class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcSystem(IFCObjectReference objectReference) : base(objectReference)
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

      // IfcSystem adds no attributes; all parsing is inherited from IfcGroup.
      base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    }
        
    /// <summary>
    /// Generates the <see cref="IfcSystem"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcSystem entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcSystemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

      if (sType == "IFCSYSTEM")
      {
        // After the type name the position sits on the attribute list read below.
        position++;
      }
      else
      {
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          // The placeholder keeps only the index until ResolveReferences swaps it.
          return new IfcSystem(new IFCObjectReference(iRef));
        }
      }

      // Both the named path and the bare path require an attribute list at this position.
      IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
      if (oEntityTokenList == null)
      {
        return null;
      }

      IfcSystem oIfcSystem = new IfcSystem(index);
      // The whole list counts as one token for the caller.
      position++;
      
      int iTempPosition = 0;
      // Children are parsed with a separate counter starting at zero.
      oIfcSystem.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
            
      return oIfcSystem;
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

      // No links of its own to resolve; only inherited ones.
      base.ResolveReferences(objectDictionary);
    }
  }
}
