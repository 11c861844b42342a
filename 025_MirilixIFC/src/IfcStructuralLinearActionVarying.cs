/*
 * Parses an entity tagged IFCSTRUCTURALLINEARACTIONVARYING. After the inherited linear action
 * attributes it reads a VaryingAppliedLoadLocation shape aspect and then a list of
 * SubsequentAppliedLoads. Each load is read by the load factory from the list's own children, so
 * an entry may be a full load, a reference placeholder or null. ResolveReferences resolves the
 * base first, then the shape aspect, then replaces each placeholder in the list in place, keeping
 * the list's length and order.
 */
using System.Linq;

namespace Mirilix.IFC
{

public class IfcStructuralLinearActionVarying : Mirilix.IFC.IfcStructuralLinearAction
{
    
    public IfcStructuralLinearActionVarying(int index = -1) : base(index)
    {
    }

    public IfcStructuralLinearActionVarying(Data.IFCObjectReference objectReference) : base(objectReference)
    {
    }

    public IfcShapeAspect VaryingAppliedLoadLocation { get; set; }
    
    /// <summary>
    /// Rebuilt on each parse with one entry per item read; after resolution an entry can be null.
    /// </summary>
    public System.Collections.Generic.List<Mirilix.IFC.IfcStructuralLoad> SubsequentAppliedLoads { get; set; }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        this.VaryingAppliedLoadLocation = (IfcShapeAspect)IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position);
   
        int i = 0;
        int length = 0;
        IFCEntityTokenList list = null;
        // A fresh list is assigned before the token is checked, so when that token is not a list
        // the property is an empty list, not null.
        this.SubsequentAppliedLoads = new System.Collections.Generic.List<Mirilix.IFC.IfcStructuralLoad>();         
        // The cursor moves past this token whether or not it is a list, which keeps the outer
        // attribute order aligned.
        list = entityTokens[position++] as IFCEntityTokenList;
        if(list != null && list.Children != null) 
        {    
            i = 0;
            length = 0;
            int count = list.Children.Count();
            // The length counter caps the loop at count passes even when the factory returns
            // without moving i, which it does when a child is neither a reference nor a list. With
            // three children, at most three items are read.
            while (length++ < count && i < count) 
            {
                // Null results are added as well, so an optional child still takes its slot.
                Mirilix.IFC.IfcStructuralLoad item = (IfcStructuralLoad)IfcStructuralLoad.GenerateIfcStructuralLoadFromEntityTokenList(list.Children, ref i);
                this.SubsequentAppliedLoads.Add(item);
            }
        }                
       
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralLinearActionVaryingFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
        string value = entityTokens[position].EntityTokenBuffer;
        string type = IFCDataTransformation.GetType(value);
        if (type == "IFCSTRUCTURALLINEARACTIONVARYING")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralLinearActionVarying(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        Mirilix.IFC.IfcStructuralLinearActionVarying item = new IfcStructuralLinearActionVarying(index);

        position = position + 1;
        int position2 = 0;
        item.GenerateMembersFromEntityTokens(tokenList.Children, ref position2);

        return item;
    }
    public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
    {
        if (objectDictionary == null) 
        {
            return;
        }
        base.ResolveReferences(objectDictionary);
        int referenceIndex = 0;
        // Found entries replace the placeholder, and a reference missing from the dictionary
        // clears the property.
        if (this.VaryingAppliedLoadLocation != null && this.VaryingAppliedLoadLocation.IsReference()) 
        {
            referenceIndex = this.VaryingAppliedLoadLocation.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(referenceIndex))
            {
                if(!this.VaryingAppliedLoadLocation.IsSelectType()) 
                {
                    this.VaryingAppliedLoadLocation = objectDictionary[referenceIndex] as Mirilix.IFC.IfcShapeAspect;
                } 
                else 
                {
                    this.VaryingAppliedLoadLocation = new Mirilix.IFC.IfcShapeAspect(referenceIndex);
                    this.VaryingAppliedLoadLocation.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                this.VaryingAppliedLoadLocation = null;
            }
        }
        if (this.SubsequentAppliedLoads != null)
        {
            // The count is taken once. Replacing an entry with RemoveAt and Insert leaves the
            // count unchanged, so the bound stays valid.
            for (int i = this.SubsequentAppliedLoads.Count, j = 0; j < i; j++) 
            {
                if (this.SubsequentAppliedLoads[j] != null && this.SubsequentAppliedLoads[j].IsReference()) 
                {
                    referenceIndex = this.SubsequentAppliedLoads[j].ObjectReference.ReferenceIndex;
                    // Starts as null, so a reference missing from the dictionary puts null in that
                    // slot instead of leaving the placeholder.
                    Mirilix.IFC.IfcStructuralLoad referencedObject = null;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if(!this.SubsequentAppliedLoads[j].IsSelectType()) 
                        {
                            // The as cast gives null when the entry is not a load, and that null
                            // is stored.
                            referencedObject = objectDictionary[referenceIndex] as Mirilix.IFC.IfcStructuralLoad;
                        } 
                        else 
                        {
                            referencedObject = new Mirilix.IFC.IfcStructuralLoad(referenceIndex);
                            referencedObject.ResolveReferences(objectDictionary);
                        }
                    }
                    this.SubsequentAppliedLoads.RemoveAt(j);
                    this.SubsequentAppliedLoads.Insert(j, referencedObject);
                }
            }
        }
    }
}
}
