/*
 * Parses an entity tagged IFCSTRUCTURALLOAD whose one attribute is a Name label; it is also the
 * element factory for load lists such as SubsequentAppliedLoads. The factory advances the caller's
 * cursor by one token for an optional marker, a reference or an inline list, and by two when the
 * type name precedes the list. The Name is read from the entity's child tokens after whatever the
 * base reads. ResolveReferences replaces a placeholder Name using the dictionary of parsed objects
 * and belongs after parsing is complete.
 */
namespace Mirilix.IFC
{

public class IfcStructuralLoad : Mirilix.IFC.Base.IFCBasicObject
{
    
    public IfcStructuralLoad(int index = -1) : base(index)
    {
    }

    public IfcStructuralLoad(Data.IFCObjectReference objectReference) : base(objectReference)
    {
    }

    public IfcLabel Name { get; set; }

    protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
    {
        if (entityTokens == null)
        {
            return;
        }
        base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        // Name is the last attribute, so it is read after the base has consumed its own tokens.
        this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
    }    
    
    public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcStructuralLoadFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
    {        
        if (entityTokens == null || position >= entityTokens.Count)
        {
            return null;
        }
        // An optional marker is skipped so the next attribute stays aligned. It yields null, which
        // a load list stores as a null entry.
        if (entityTokens[position].IsOptional())
        {
            position = position + 1;
            return null;
        }
        string value = entityTokens[position].EntityTokenBuffer;
        string type = IFCDataTransformation.GetType(value);
        if (type == "IFCSTRUCTURALLOAD")
        {
            position = position + 1;
        }
        else
        {
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(value);
            if (referenceIndex >= 0)
            {
                position = position + 1;
                return new IfcStructuralLoad(new Data.IFCObjectReference(referenceIndex)) as Base.IFCBasicObject;
            }
            
        }
        Mirilix.IFC.IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
        if (tokenList == null)
        {
            return null;
        }
        // The index stays -1 unless the caller passes one; placeholders never receive it.
        Mirilix.IFC.IfcStructuralLoad item = new IfcStructuralLoad(index);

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
        // A null Name, as left by an optional token, is skipped.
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
                // A Name that refers to no parsed object is cleared rather than left as a
                // placeholder.
                this.Name = null;
            }
        }
    }
}
}
