namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using System.Linq;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcTableRow : IFCBasicObject
  {
    /// <summary>
    /// Initializes a new instance of the IfcTableRow class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcTableRow(int index = -1) : base(index)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IfcTableRow class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcTableRow(IFCObjectReference objectReference) : base(objectReference)
    {
    }

    /// <summary>
    /// This attribute is the RowCells attribute of the IfcTableRow entity.
    /// </summary>
    public List<IfcValue> RowCells { get; set; }

    /// <summary>
    /// This attribute is the IsHeading attribute of the IfcTableRow entity.
    /// </summary>
    public bool IsHeading { get; set; }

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

      // The inherited attributes come first, then RowCells, then IsHeading, in schema order.
      base.GenerateMembersFromEntityTokens(entityTokens, ref position);

      int iStart = 0;
      int iEnd = 0;
      int iGuard = 0;
      IFCEntityTokenList oEntityTokenList = null;
      this.RowCells = new List<IfcValue>();
    
      // The cell token is consumed even when it is not a list, so IsHeading is read from the next
      // token.
      oEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
      if (oEntityTokenList != null && oEntityTokenList.Children != null)
      {
        iStart = 0;
        iGuard = 0;
        iEnd = oEntityTokenList.Children.Count();
        // The guard limits the loop to one pass per child, in case a cell parser does not advance.
        while((iGuard++ < iEnd) && (iStart < iEnd))
        {
            IfcValue oRowCells = (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList(oEntityTokenList.Children, ref iStart);
            // Null cells are kept, so cell positions match the columns in the source.
            this.RowCells.Add(oRowCells);        
        }
      }
      // IsHeading comes after the cell list.
      this.IsHeading = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
    }
        
    /// <summary>
    /// Generates the <see cref="IfcTableRow"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcTableRow entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcTableRowFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

      if (sType == "IFCTABLEROW")
      {
        position++;
      }
      else
      {
        // A link returns a placeholder to be resolved later.
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          return new IfcTableRow(new IFCObjectReference(iRef));
        }
      }

      // An attribute list is required here; otherwise null is returned.
      IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
      if (oEntityTokenList == null)
      {
        return null;
      }

      IfcTableRow oIfcTableRow = new IfcTableRow(index);
      position++;
      
      int iTempPosition = 0;
      oIfcTableRow.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
            
      return oIfcTableRow;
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

      if (this.RowCells != null)
      {
        for (int i = 0, imax = this.RowCells.Count; i < imax; i++)
        {
          if (this.RowCells[i] != null && this.RowCells[i].IsReference())
          {
            // Only placeholder cells are replaced, and in place.
            objRef = this.RowCells[i].ObjectReference.ReferenceIndex;
            IfcValue oRowCells = null;
            if (objectDictionary.ContainsKey(objRef))
            {
              if (!this.RowCells[i].IsSelectType())
              {
                  oRowCells = objectDictionary[objRef] as IfcValue;
              }
              else
              {
                  oRowCells = new IfcValue(objRef);
                  oRowCells.ResolveReferences(objectDictionary);
              }
            }
            // An unresolved cell becomes null while its slot remains, so cell order is kept.
            this.RowCells.RemoveAt(i);
            this.RowCells.Insert(i, oRowCells);
          }
        }
      }
    }
  }
}
