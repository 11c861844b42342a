/*
 * Parses an IFC styled item, which pairs a representation item with a list of presentation style
 * assignments and a label. GenerateMembersFromEntityTokens reads the base attributes, then Item,
 * then one token holding the style list, then Name, all through the shared position. The static
 * generator returns a reference stub or a filled instance. ResolveReferences swaps Item, each list
 * element and Name for the dictionary objects with their indices.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcStyledItem : IfcRepresentationItem
    {
        public IfcStyledItem(int index = -1) : base(index){}

        public IfcStyledItem(IFCObjectReference objectReference) : base(objectReference){}
			
		public IfcRepresentationItem Item
        {
            get;
            set;
        } 
			
		public List<IfcPresentationStyleAssignment> Styles
        {
            get;
            set;
        } 
			
		public IfcLabel Name
        {
            get;
            set;
        } 
		

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			// Base attributes come first. The following reads depend on the exact order Item,
			// style list, Name, because each one moves position for the next.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			Item = (IfcRepresentationItem)IfcRepresentationItem.GenerateIfcRepresentationItemFromEntityTokenList(entityTokens, ref position);
			
			int i = 0;
			int cnt = 0;
			int j = 0;
			// Styles is reset to a new list every time. If the token is not a list it stays empty,
			// and the post-increment still consumes that token.
			Styles = new List<IfcPresentationStyleAssignment>();
			var eTList = (entityTokens[position++] as IFCEntityTokenList);
			if (eTList != null && eTList.Children != null)
            {
				i = 0;
				j = 0;
				cnt = eTList.Children.Count();
				// The generator call advances i, and j caps the loop at cnt passes so it ends even
				// if i stops moving. For example, two children give at most two calls. Null
				// results from optional children are still added, keeping slots in file order.
				while (j++ < cnt && i < cnt)
				{
	                IfcPresentationStyleAssignment obj = (IfcPresentationStyleAssignment)IfcPresentationStyleAssignment.GenerateIfcPresentationStyleAssignmentFromEntityTokenList(eTList.Children, ref i);
	                Styles.Add(obj);
				}
            }			
				
			// Read from the outer list, after the style list token has been consumed.
			Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcStyledItem and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcStyledItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // At the end of the list the method returns null. An optional token is consumed and
            // also yields null.
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenEntityType = IFCDataTransformation.GetType(token);

            // A matching type name is consumed, and the attribute list must follow. A non-negative
            // reference index gives a stub. Any other token is tried as the list itself.
            if (tokenEntityType == "IFCSTYLEDITEM")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStyledItem(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null without moving position.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcStyledItem entity = new IfcStyledItem(index);
            position++;
			int tokenPosition = 0;
			entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

            return entity;
        }

		
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

			base.ResolveReferences(objectDictionary);	
			
			int entityIndex =0;
        
			
            // A reference becomes the dictionary object with that index, cast with as, so an
            // object of the wrong type gives null. A select type is rebuilt from the index and
            // resolved in turn. A missing index sets Item to null.
            if (Item != null && Item.IsReference()) 
            {
                entityIndex = Item.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!Item.IsSelectType())
                        Item = objectDictionary[entityIndex] as IfcRepresentationItem;
                    else
                    {
                        Item = new IfcRepresentationItem(entityIndex);
                        Item.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Item = null;
            
            }
			
			
            // Elements are replaced in place by RemoveAt and Insert, so count and order never
            // change, which is why the loop bound in i stays valid. Unresolved indices leave null.
            // Example: [ref 3, ref 8] with only 8 in the dictionary becomes [null, object 8].
            if (Styles != null)
            {
                for (int i = Styles.Count, j = 0; j < i; j++)
                {
                    if (Styles[j] != null && Styles[j].IsReference())
                    {
                        entityIndex = Styles[j].ObjectReference.ReferenceIndex;
                        IfcPresentationStyleAssignment entitySelect = null;
                        if (objectDictionary.ContainsKey(entityIndex))
                        {
                            if (!Styles[j].IsSelectType())
                                entitySelect = objectDictionary[entityIndex] as IfcPresentationStyleAssignment;
                            else
                            {
                                entitySelect = new IfcPresentationStyleAssignment(entityIndex);
                                entitySelect.ResolveReferences(objectDictionary);
                            }
                        }
                        
                        Styles.RemoveAt(j);
                        Styles.Insert(j, entitySelect);
                    }
                }
            }
			
            // Same lookup as for Item, reusing entityIndex.
            if (Name != null && Name.IsReference()) 
            {
                entityIndex = Name.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!Name.IsSelectType())
                        Name = objectDictionary[entityIndex] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(entityIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Name = null;
            
            }
			
		}
			
    }
}
