/*
 * Parses an entity tagged IFCSTRUCTURALITEM. It declares no attributes, so every token it reads
 * and every reference it resolves belongs to the product type it extends. The factory moves a
 * shared cursor over the outer token list, while the entity's own attributes are read from the
 * child list with a separate cursor.
 */
namespace Mirilix.IFC
{

public class IfcStructuralItem : Mirilix.IFC.IfcProduct
{
    
    public IfcStructuralItem(int index = -1) : base(index)
    {
    }

    public IfcStructuralItem(Data.IFCObjectReference objectReference) : base(objectReference)
    {
    }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralItemFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
        // After a matching type name the cursor must land on the attribute list, and any other
        // token there ends parsing with null.
        if (type == "IFCSTRUCTURALITEM")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            // A negative index means the token is not a reference, so it is tried as an inline
            // attribute list.
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralItem(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        // The caller's index is kept only on fully parsed items; placeholders carry the reference
        // instead.
        Mirilix.IFC.IfcStructuralItem item = new IfcStructuralItem(index);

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
    }
}
}
