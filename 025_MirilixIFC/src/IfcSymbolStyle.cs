namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcSymbolStyle : IfcPresentationStyle
  {
    /// <summary>
    /// Initializes a new instance of the IfcSymbolStyle class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcSymbolStyle(int index = -1) : base(index)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IfcSymbolStyle class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcSymbolStyle(IFCObjectReference objectReference) : base(objectReference)
    {
    }

    /// <summary>
    /// This attribute is the StyleOfSymbol attribute of the IfcSymbolStyle entity.
    /// </summary>
    public IfcSymbolStyleSelect StyleOfSymbol { get; set; }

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
      // StyleOfSymbol is the last attribute and is read after every inherited attribute, so the
      // order must follow the schema.
      this.StyleOfSymbol = (IfcSymbolStyleSelect)IfcSymbolStyleSelect.GenerateIfcSymbolStyleSelectFromEntityTokenList(entityTokens, ref position);
    }
        
    /// <summary>
    /// Generates the <see cref="IfcSymbolStyle"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcSymbolStyle entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcSymbolStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

      // A matching type name is consumed so the attribute list that follows can be read.
      if (sType == "IFCSYMBOLSTYLE")
      {
        position++;
      }
      else
      {
        // A link token yields a placeholder that holds only the reference index.
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          return new IfcSymbolStyle(new IFCObjectReference(iRef));
        }
      }

      // With neither a matching name nor a link, the current token itself must be the attribute
      // list, or null is returned.
      IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
      if (oEntityTokenList == null)
      {
        return null;
      }

      IfcSymbolStyle oIfcSymbolStyle = new IfcSymbolStyle(index);
      position++;
      
      int iTempPosition = 0;
      oIfcSymbolStyle.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
            
      return oIfcSymbolStyle;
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

      if (this.StyleOfSymbol != null)
      {
        // Only placeholders are replaced; a value parsed inline is left as it is.
        if (this.StyleOfSymbol.IsReference())
        {
          objRef = this.StyleOfSymbol.ObjectReference.ReferenceIndex;

          if (objectDictionary.ContainsKey(objRef))
          {
              if (!this.StyleOfSymbol.IsSelectType())
              {
                  // If the linked entity is of another type, the cast yields null and the
                  // attribute is cleared.
                  this.StyleOfSymbol = objectDictionary[objRef] as IfcSymbolStyleSelect;
              }
              else
              {
                  // For a select, a new wrapper is built from the index and resolves its own
                  // content.
                  this.StyleOfSymbol = new IfcSymbolStyleSelect(objRef);
                  this.StyleOfSymbol.ResolveReferences(objectDictionary);
              }
          }else {
              // A link to an index absent from the dictionary drops the attribute instead of
              // keeping an unresolved placeholder.
              this.StyleOfSymbol = null;
          }          
        } 
      }
    }
  }
}
