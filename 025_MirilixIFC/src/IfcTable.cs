namespace Mirilix.IFC
{
  using System.Collections.Generic;
  using System.Linq;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcTable : IFCBasicObject
  {
    /// <summary>
    /// Initializes a new instance of the IfcTable class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcTable(int index = -1) : base(index)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IfcTable class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcTable(IFCObjectReference objectReference) : base(objectReference)
    {
    }

    /// <summary>
    /// This attribute is the Name attribute of the IfcTable entity.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// This attribute is the Rows attribute of the IfcTable entity.
    /// </summary>
    public List<IfcTableRow> Rows { get; set; }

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
      // Name is read before Rows, following the schema's attribute order.
      this.Name = IFCDataTransformation.Convert2String(entityTokens, ref position);

      int iStart = 0;
      int iEnd = 0;
      int iGuard = 0;
      IFCEntityTokenList oEntityTokenList = null;
      // Rows is always a new list, even when the token is not a list.
      this.Rows = new List<IfcTableRow>();
    
      // The Rows token is consumed whether or not it is a list, keeping later attributes aligned.
      oEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
      if (oEntityTokenList != null && oEntityTokenList.Children != null)
      {
        iStart = 0;
        iGuard = 0;
        iEnd = oEntityTokenList.Children.Count();
        // The guard caps the loop at one pass per child, so a row parser that leaves iStart
        // unchanged cannot loop forever.
        while((iGuard++ < iEnd) && (iStart < iEnd))
        {
            IfcTableRow oRow = (IfcTableRow)IfcTableRow.GenerateIfcTableRowFromEntityTokenList(oEntityTokenList.Children, ref iStart);
            // Null results are added too, so list positions match the source entries.
            this.Rows.Add(oRow);        
        }
      }
    }
        
    /// <summary>
    /// Generates the <see cref="IfcTable"/> entitiy from entityTokenList.
    /// </summary>
    /// <param name="entityTokens">The entity token list.</param>
    /// <param name="position">The position within the token list.</param>
    /// <param name="index">The index for this object in the list.</param>
    /// <returns>Returns the new IfcTable entitiy or null if the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcTableFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

      if (sType == "IFCTABLE")
      {
        position++;
      }
      else
      {
        // A link yields a placeholder holding only the index.
        int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
        if (iRef >= 0)
        {
          position++;
          return new IfcTable(new IFCObjectReference(iRef));
        }
      }

      // An attribute list is required at this position.
      IFCEntityTokenList oEntityTokenList = entityTokens[position] as IFCEntityTokenList;
      if (oEntityTokenList == null)
      {
        return null;
      }

      IfcTable oIfcTable = new IfcTable(index);
      position++;
      
      int iTempPosition = 0;
      oIfcTable.GenerateMembersFromEntityTokens(oEntityTokenList.Children, ref iTempPosition);
            
      return oIfcTable;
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

      if (this.Rows != null)
      {
        for (int i = 0, imax = this.Rows.Count; i < imax; i++)
        {
          if (this.Rows[i] != null && this.Rows[i].IsReference())
          {
            objRef = this.Rows[i].ObjectReference.ReferenceIndex;
            IfcTableRow oRow = null;
            if (objectDictionary.ContainsKey(objRef))
            {
              if (!this.Rows[i].IsSelectType())
              {
                  oRow = objectDictionary[objRef] as IfcTableRow;
              }
              else
              {
                  oRow = new IfcTableRow(objRef);
                  oRow.ResolveReferences(objectDictionary);
              }
            }
            // A missing or wrong-typed target leaves null in this slot, keeping the list length
            // and row order.
            this.Rows.RemoveAt(i);
            this.Rows.Insert(i, oRow);
          }
        }
      }
    }
  }
}
