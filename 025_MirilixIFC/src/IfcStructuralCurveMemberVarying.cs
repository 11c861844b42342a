/*
 * Parses an entity tagged IFCSTRUCTURALCURVEMEMBERVARYING. It adds nothing to the curve member it
 * extends, so its token layout and resolution are exactly the inherited ones, PredefinedType
 * included. Only its factory tells the two apart: here the type name yields this class, and a
 * reference token yields a placeholder of this class whatever the referenced entity is, until the
 * owning object's ResolveReferences swaps it.
 */
namespace Mirilix.IFC
{

public class IfcStructuralCurveMemberVarying : Mirilix.IFC.IfcStructuralCurveMember
{
    
    public IfcStructuralCurveMemberVarying(int index = -1) : base(index)
    {
    }

    public IfcStructuralCurveMemberVarying(Data.IFCObjectReference objectReference) : base(objectReference)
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
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralCurveMemberVaryingFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
    {        
        if (entityTokens == null || position >= entityTokens.Count)
        {
            return null;
        }
        // An optional marker is consumed so that the caller's next attribute lines up, and null
        // stands for the missing value.
        if (entityTokens[position].IsOptional())
        {
            position = position + 1;
            return null;
        }
        string value = entityTokens[position].EntityTokenBuffer;
        string type = IFCDataTransformation.GetType(value);
        if (type == "IFCSTRUCTURALCURVEMEMBERVARYING")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralCurveMemberVarying(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        Mirilix.IFC.IfcStructuralCurveMemberVarying item = new IfcStructuralCurveMemberVarying(index);

        position = position + 1;
        int position2 = 0;
        item.GenerateMembersFromEntityTokens(tokenList.Children, ref position2);

        return item;
    }
    public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
    {
        // With a null dictionary nothing is resolved, not even the inherited attributes, because
        // the base call is skipped.
        if (objectDictionary == null) 
        {
            return;
        }
        base.ResolveReferences(objectDictionary);
    }
}
}
