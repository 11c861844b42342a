/*
 * Parses an entity tagged IFCSTRUCTURALCURVECONNECTION. It adds no attributes of its own, so
 * member reading and reference resolution pass straight to the inherited type. The factory accepts
 * three shapes at the cursor: an optional marker, which is skipped and gives null; the type name
 * followed by an attribute list; or a reference token, which gives a placeholder. A bare attribute
 * list with no type name in front is also read, because that branch falls through to the list
 * cast.
 */
namespace Mirilix.IFC
{

public class IfcStructuralCurveConnection : Mirilix.IFC.IfcStructuralConnection
{
    
    public IfcStructuralCurveConnection(int index = -1) : base(index)
    {
    }

    public IfcStructuralCurveConnection(Data.IFCObjectReference objectReference) : base(objectReference)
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
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralCurveConnectionFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
        if (type == "IFCSTRUCTURALCURVECONNECTION")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralCurveConnection(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        // When the cast fails, null comes back and the cursor stays on the non-list token, which
        // is already past the type name if one matched.
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        Mirilix.IFC.IfcStructuralCurveConnection item = new IfcStructuralCurveConnection(index);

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
