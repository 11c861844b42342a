/*
 * Links one document-information entity to a list of related ones, with a label giving the kind of
 * relationship. The static generator builds the object from tokens, as an inline entity, a
 * reference placeholder, or null for an omitted value. GenerateMembersFromEntityTokens reads the
 * relating document, then the nested list of related documents, then the label. ResolveReferences
 * runs after all entities are built and replaces placeholders with dictionary objects, nulling
 * those whose index is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDocumentInformationRelationship : IFCBasicObject
	{
		public IfcDocumentInformationRelationship(int index = -1) : base(index) { }
		public IfcDocumentInformationRelationship(IFCObjectReference objectReference) : base(objectReference) { }

		public IfcDocumentInformation RelatingDocument { get; set; }
		public List<IfcDocumentInformation> RelatedDocuments { get; set; }
		public IfcLabel RelationshipType { get; set; }

		/// <summary>
		/// Reads the relating document, then one outer token for the related list, then the
		/// relationship label. Each step consumes tokens from the same position, so this order is
		/// required.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			RelatingDocument =  IfcDocumentInformation.GenerateIfcDocumentInformationFromEntityTokenList(entityTokens, ref position, -1) as IfcDocumentInformation;

			int i = 0, c = 0;
			int childPosition = 0;
			IFCEntityTokenList entityTokenList = null;
			RelatedDocuments = new List<IfcDocumentInformation>();
			// Exactly one outer token is consumed here. If it is not a list, RelatedDocuments
			// stays empty, and the label is still read from the next token.
			entityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if(entityTokenList != null && entityTokenList.Children != null)
			{
				childPosition = 0;
				i = 0; c = entityTokenList.Children.Count();
				// The loop is capped at the child count c and stops once the child cursor passes
				// the end. Null results from omitted children are kept as null entries in the
				// list.
				while(i++ < c && childPosition < c)
				{
					var tokenValue =  IfcDocumentInformation.GenerateIfcDocumentInformationFromEntityTokenList(entityTokenList.Children, ref childPosition, -1) as IfcDocumentInformation;
					RelatedDocuments.Add(tokenValue);
				}
			}

			RelationshipType =  IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;

		}


		/// <summary>
		/// Returns null for an omitted token, a placeholder for a reference token, or a fully
		/// parsed object when the type name is followed by an attribute list.
		/// </summary>
		public static new IFCBasicObject GenerateIfcDocumentInformationRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) { return null; }

			if(entityTokens[position].IsOptional()) { ++position; return null; }

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			if(type == "IFCDOCUMENTINFORMATIONRELATIONSHIP") { ++position; }
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if(refIndex >= 0)
				{
					++position;
					return new IfcDocumentInformationRelationship(new IFCObjectReference(refIndex));
				}
			}

			if(!(entityTokens[position] is IFCEntityTokenList entityTokenList)) { return null; }

			var ifcDocumentInformationRelationship = new IfcDocumentInformationRelationship(index);
			++position;

			int childPosition = 0;
			ifcDocumentInformationRelationship.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcDocumentInformationRelationship;
		}

		/// <summary>
		/// Resolves the relating document and the label like single properties: a missing index
		/// gives null. Related documents are replaced slot by slot in the list.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);

			int index = 0;
			if(RelatingDocument != null && RelatingDocument.IsReference())
			{
				index = RelatingDocument.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!RelatingDocument.IsSelectType()){ RelatingDocument = objectDictionary[index] as IfcDocumentInformation; }
					else
					{
						RelatingDocument = new IfcDocumentInformation(index);
						RelatingDocument.ResolveReferences(objectDictionary);
					}
				}
				else { RelatingDocument = null;  }
			}
			if(RelatedDocuments != null)
			{
				int c = RelatedDocuments.Count;
				for(int i = 0; i < c; ++i)
				{
					if(RelatedDocuments[i] != null && RelatedDocuments[i].IsReference()) 
					{
						index = RelatedDocuments[i].ObjectReference.ReferenceIndex;
						IfcDocumentInformation tokenValue = null;
						if(objectDictionary.ContainsKey(index))
						{
							if(!RelatedDocuments[i].IsSelectType()) { tokenValue = objectDictionary[index] as IfcDocumentInformation; }
							else
							{
								tokenValue = new IfcDocumentInformation(index);
								tokenValue.ResolveReferences(objectDictionary);
							}
						}
						// The slot keeps its position, and an unresolved related document leaves a
						// null entry in its place.
						RelatedDocuments.RemoveAt(i);
						RelatedDocuments.Insert(i, tokenValue);
					}
				}
			}
			if(RelationshipType != null && RelationshipType.IsReference())
			{
				index = RelationshipType.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!RelationshipType.IsSelectType()){ RelationshipType = objectDictionary[index] as IfcLabel; }
					else
					{
						RelationshipType = new IfcLabel(index);
						RelationshipType.ResolveReferences(objectDictionary);
					}
				}
				else { RelationshipType = null;  }
			}
		}
	}
}
