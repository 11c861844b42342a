/*
 * Parses an entity tagged IFCSTRUCTURALLINEARACTION, adding one ProjectedOrTrue enumeration after
 * the attributes of the action type it extends. The enumeration is read by its own factory on the
 * same cursor, so it can arrive as a value, a reference placeholder, or null for an optional
 * token. ResolveReferences first lets the base resolve its attributes, then settles
 * ProjectedOrTrue against the dictionary of parsed objects.
 */
namespace Mirilix.IFC
{

public class IfcStructuralLinearAction : Mirilix.IFC.IfcStructuralAction
{
    
    public IfcStructuralLinearAction(int index = -1) : base(index)
    {
    }

    public IfcStructuralLinearAction(Data.IFCObjectReference objectReference) : base(objectReference)
    {
    }

    public IfcProjectedOrTrueLengthEnum ProjectedOrTrue { get; set; }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        // This must follow the base call: the enumeration is the last attribute, and reading it
        // earlier would consume a token that belongs to the base.
        this.ProjectedOrTrue = (IfcProjectedOrTrueLengthEnum)IfcProjectedOrTrueLengthEnum.GenerateIfcProjectedOrTrueLengthEnumFromEntityTokenList(entityTokens, ref position);
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralLinearActionFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
        if (type == "IFCSTRUCTURALLINEARACTION")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                // Only the reference token is consumed here, because no child list follows a
                // reference.
                position = position + 1;
                return new IfcStructuralLinearAction(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        Mirilix.IFC.IfcStructuralLinearAction item = new IfcStructuralLinearAction(index);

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
        // Values parsed in place are not references and are left untouched; only placeholders are
        // looked up.
        if (this.ProjectedOrTrue != null && this.ProjectedOrTrue.IsReference()) 
        {
            referenceIndex = this.ProjectedOrTrue.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(referenceIndex))
            {
                if(!this.ProjectedOrTrue.IsSelectType()) 
                {
                    this.ProjectedOrTrue = objectDictionary[referenceIndex] as Mirilix.IFC.IfcProjectedOrTrueLengthEnum;
                } 
                else 
                {
                    // For a select type the dictionary entry itself is not used. Instead, a new
                    // enumeration built from the index resolves itself against the same
                    // dictionary.
                    this.ProjectedOrTrue = new Mirilix.IFC.IfcProjectedOrTrueLengthEnum(referenceIndex);
                    this.ProjectedOrTrue.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                // A reference with no entry in the dictionary is dropped, leaving ProjectedOrTrue
                // null instead of a placeholder.
                this.ProjectedOrTrue = null;
            }
        }
    }
}
}
