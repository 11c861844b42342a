/*
 * Parses an entity tagged IFCSTRUCTURALCONNECTIONCONDITION into an object whose one own attribute
 * is a Name label. The static factory reads the token at a shared cursor and yields a full
 * instance, a placeholder that holds only a reference index, or null.
 * GenerateMembersFromEntityTokens fills the inherited attributes and then Name, in that order,
 * from the entity's child tokens. ResolveReferences must run after every entity is in the
 * dictionary, since it replaces a placeholder Name with the object it points to.
 */
namespace Mirilix.IFC
{

public class IfcStructuralConnectionCondition : Mirilix.IFC.Base.IFCBasicObject
{
    
    public IfcStructuralConnectionCondition(int index = -1) : base(index)
    {
    }

    public IfcStructuralConnectionCondition(Data.IFCObjectReference objectReference) : base(objectReference)
    {
    }

    public IfcLabel Name { get; set; }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        // Base attributes come first in the positional token list, so reading Name before this
        // call would take the wrong token.
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralConnectionConditionFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
        if (type == "IFCSTRUCTURALCONNECTIONCONDITION")
        {
            position = position + 1;
        }
        else
        {
            // A token that is neither optional nor the type name may be a reference. A
            // non-negative index yields a placeholder that ResolveReferences later swaps out, and
            // the cursor moves past only that one token.
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralConnectionCondition(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        Mirilix.IFC.IfcStructuralConnectionCondition item = new IfcStructuralConnectionCondition(index);

        position = position + 1;
        // Children are read with their own cursor starting at zero, while the outer cursor has
        // already stepped past the whole list.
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
        if (this.Name != null && this.Name.IsReference()) 
        {
            referenceIndex = this.Name.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(referenceIndex))
            {
                if(!this.Name.IsSelectType()) 
                {
                    this.Name = objectDictionary[referenceIndex] as Mirilix.IFC.IfcLabel;
                } 
                else 
                {
                    this.Name = new Mirilix.IFC.IfcLabel(referenceIndex);
                    this.Name.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                this.Name = null;
            }
        }
    }
}
}
