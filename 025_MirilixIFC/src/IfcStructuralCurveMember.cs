/*
 * Parses an entity tagged IFCSTRUCTURALCURVEMEMBER, which extends the inherited member attributes
 * with one PredefinedType enumeration read last. Parsing and resolution both defer to the base
 * type first and then handle PredefinedType, so token order and resolution order follow the
 * inheritance chain. The enumeration comes back as a placeholder when its token is a reference.
 * ResolveReferences later exchanges that placeholder for the dictionary entry, or clears it.
 */
namespace Mirilix.IFC
{

public class IfcStructuralCurveMember : Mirilix.IFC.IfcStructuralMember
{
    
    public IfcStructuralCurveMember(int index = -1) : base(index)
    {
    }

    public IfcStructuralCurveMember(Data.IFCObjectReference objectReference) : base(objectReference)
    {
    }

    public IfcStructuralCurveTypeEnum PredefinedType { get; set; }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        // The enumeration factory returns null for an optional token, so PredefinedType stays null
        // when the file leaves it unset, and the explicit cast passes that null through.
        this.PredefinedType = (IfcStructuralCurveTypeEnum)IfcStructuralCurveTypeEnum.GenerateIfcStructuralCurveTypeEnumFromEntityTokenList(entityTokens, ref position);
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralCurveMemberFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
        // Only an exact match of this string counts. Any other type name falls to the reference
        // check and, failing that, to the list cast on the same token.
        if (type == "IFCSTRUCTURALCURVEMEMBER")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralCurveMember(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        Mirilix.IFC.IfcStructuralCurveMember item = new IfcStructuralCurveMember(index);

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
        if (this.PredefinedType != null && this.PredefinedType.IsReference()) 
        {
            referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(referenceIndex))
            {
                // A plain reference is taken straight from the dictionary, and the as cast leaves
                // null if that entry is of a different type. A select type is rebuilt from the
                // reference index and resolved in turn.
                if(!this.PredefinedType.IsSelectType()) 
                {
                    this.PredefinedType = objectDictionary[referenceIndex] as Mirilix.IFC.IfcStructuralCurveTypeEnum;
                } 
                else 
                {
                    this.PredefinedType = new Mirilix.IFC.IfcStructuralCurveTypeEnum(referenceIndex);
                    this.PredefinedType.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                this.PredefinedType = null;
            }
        }
    }
}
}
