namespace Mirilix.IFC
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Base;
  using Data;

  /// <summary>
  /// This is a generated class based on a data scheme, created from the open Building Information Model standard (version IFC4). See the <see href="http://www.buildingsmart.org/standards/ifc">IFC specification</see> for more information.
  /// </summary>
  public class IfcSymbolStyleSelect : IFCSelectType
  {
    /// <summary>
    /// This member holds the value for the IfcColour type.
    /// </summary>
    protected IfcColour m_oIfcColour;

    /// <summary>
    /// Initializes a new instance of the IfcSymbolStyleSelect class.
    /// </summary>
    /// <param name="index">The index for this object in the list.</param>
    public IfcSymbolStyleSelect(int index = -1) : base(index) 
    {
      // All constructors clear the held value, so GetValue returns null until a member is set.
      this.Reset();
    }
    
    /// <summary>
    /// Initializes a new instance of the IfcSymbolStyleSelect class.
    /// </summary>
    /// <param name="objectReference">The object reference to construct the objectEntity from.</param>
    public IfcSymbolStyleSelect(IFCObjectReference objectReference) : base(objectReference) 
    {
      this.Reset();
    }
    
    /// <summary>
    /// Initializes a new instance of the IfcSymbolStyleSelect class.
    /// </summary>
    /// <param name="obj">The basic IFC object to construct the select type construct value.</param>
    /// <param name="index">The index for this object in the list</param>
    public IfcSymbolStyleSelect(IFCBasicObject obj, int index = -1) : base(index) 
    {
      this.Reset();
      // SetValue keeps only an IfcColour; any other object leaves the select empty.
      SetValue(obj);
    }

    /// <summary>
    /// Generates the <see cref="IfcSymbolStyleSelect"/> entity from the IFC entity token list.
    /// </summary>
    /// <param name="entityTokens">The IFC entity token list.</param>
    /// <param name="position">The position in the token list.</param>
    /// <param name="index">The index for this object in the list</param>
    /// <returns>Returns the generated IfcSymbolStyleSelect entitiy or null, when the entityToken are not correct.</returns>
    public static IFCBasicObject GenerateIfcSymbolStyleSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

      IfcSymbolStyleSelect tmp = new IfcSymbolStyleSelect(index);

      // Upper-casing the buffer copy does not change the token itself.
      string sBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
      int iRef = IFCDataTransformation.GetReferenceIndex(sBuffer);
      if (iRef >= 0)
      {
        position++;
        // A link becomes a placeholder for the whole select; its target is chosen during reference
        // resolution.
        return new IfcSymbolStyleSelect(new IFCObjectReference(iRef));
      }

      // IfcColour is the only alternative tried; when it fails, null is returned and the colour
      // parser decides the position.
      tmp.m_oIfcColour = (IfcColour)IfcColour.GenerateIfcColourFromEntityTokenList(entityTokens, ref position, index);
      if (tmp.m_oIfcColour != null) 
      {
        return tmp;
      }
    
      return null;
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

      int iObjRef = 0;
      iObjRef = this.m_iIndex;

      // Resolution happens only when this select's own index is present in the dictionary.
      if (!objectDictionary.ContainsKey(iObjRef))
      {
        return;
      }

      if (this.m_oIfcColour != null && this.m_oIfcColour.IsReference())
      {
        // A linked colour is swapped for its target; a target of another type leaves the member
        // null.
        IFCBasicObject resolved;
        if (objectDictionary.TryGetValue(this.m_oIfcColour.ObjectReference.ReferenceIndex, out resolved))
          this.m_oIfcColour = resolved as IfcColour;
        return;
      }

      if (this.m_oIfcColour == null)
      {
        // An empty select takes the entity stored under its own index, if that entity is an
        // IfcColour.
        this.m_oIfcColour = objectDictionary[iObjRef] as IfcColour;
      }
    }

    /// <summary>
    /// Sets the IfcSymbolStyleSelect value from the IFCBasicObject
    /// </summary>
    /// <param name="obj">The basic IFC object to construct the IfcSymbolStyleSelect value</param>
    public override void SetValue(IFCBasicObject obj)
    {
      if (obj is IfcColour)
      {
        this.m_oIfcColour = obj as IfcColour;
      }
    }

    /// <summary>
    /// Gets the IfcSymbolStyleSelect value as an IFCBasicObject
    /// </summary>
    public override IFCBasicObject GetValue()
    {
      if (this.m_oIfcColour != null)
      {
        return this.m_oIfcColour;
      }

      return null;
    }

    /// <summary>
    /// Resets the IfcSymbolStyleSelect variable members
    /// </summary>
    protected void Reset()
    { 
      this.m_oIfcColour = null;
    }
  }
}
