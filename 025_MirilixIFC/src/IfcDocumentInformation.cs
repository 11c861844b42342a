/*
 * Builds a document-information entity from tokenized entity data and links its references once
 * parsing is done. The static generator returns one of three results: null for an omitted value, a
 * placeholder holding a reference index, or an object whose attributes
 * GenerateMembersFromEntityTokens reads from the entity's child tokens. That reader walks the
 * attributes in one fixed order, using nested token lists for the two collections, document
 * references and editors. ResolveReferences then runs against the index-to-object dictionary,
 * after all entities exist, and replaces every placeholder, in the scalar properties and in the
 * lists, with the object it points to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDocumentInformation : IFCBasicObject
	{
		public IfcDocumentInformation(int index = -1) : base(index) { }
		public IfcDocumentInformation(IFCObjectReference objectReference) : base(objectReference) { }

		public IfcIdentifier DocumentId { get; set; }
		public IfcLabel Name { get; set; }
		public IfcText Description { get; set; }
		public List<IfcDocumentReference> DocumentReferences { get; set; }
		public IfcText Purpose { get; set; }
		public IfcText IntendedUse { get; set; }
		public IfcText Scope { get; set; }
		public IfcLabel Revision { get; set; }
		public IfcActorSelect DocumentOwner { get; set; }
		public List<IfcActorSelect> Editors { get; set; }
		public IfcDateAndTime CreationTime { get; set; }
		public IfcDateAndTime LastRevisionTime { get; set; }
		public IfcDocumentElectronicFormat ElectronicFormat { get; set; }
		public IfcCalendarDate ValidFrom { get; set; }
		public IfcCalendarDate ValidUntil { get; set; }
		public IfcDocumentConfidentialityEnum Confidentiality { get; set; }
		public IfcDocumentStatusEnum Status { get; set; }

		/// <summary>
		/// Consumes one token per attribute in a fixed order: id, name and description, the
		/// document-reference list, purpose, intended use, scope and revision, the owner, the
		/// editor list, the two times, the electronic format, the two validity dates, then
		/// confidentiality and status. Inserting or reordering a line shifts every later attribute
		/// onto the wrong token.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			DocumentId =  IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position, -1) as IfcIdentifier;
			Name =  IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;
			Description =  IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1) as IfcText;

			// These counters and the child cursor are shared by both list attributes, and each
			// list resets them before its own loop.
			int i = 0, c = 0;
			int childPosition = 0;
			IFCEntityTokenList entityTokenList = null;
			DocumentReferences = new List<IfcDocumentReference>();
			// The token is consumed with position++ even when it is not a token list. In that case
			// DocumentReferences stays an empty list instead of null, and later attributes stay
			// aligned.
			entityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if(entityTokenList != null && entityTokenList.Children != null)
			{
				childPosition = 0;
				i = 0; c = entityTokenList.Children.Count();
				// At most c items are produced, where c is the child count, and the loop also
				// stops once childPosition reaches c. A child generator can return null, for
				// example for an omitted child, and that null is still added. So with three
				// children where the second is omitted, the list holds [ref, null, ref].
				while(i++ < c && childPosition < c)
				{
					var tokenValue =  IfcDocumentReference.GenerateIfcDocumentReferenceFromEntityTokenList(entityTokenList.Children, ref childPosition, -1) as IfcDocumentReference;
					DocumentReferences.Add(tokenValue);
				}
			}

			// Parsing goes back to the outer token list, at the position just past the
			// document-reference list.
			Purpose =  IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1) as IfcText;
			IntendedUse =  IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1) as IfcText;
			Scope =  IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1) as IfcText;
			Revision =  IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;
			DocumentOwner =  IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position, -1) as IfcActorSelect;
			// Editors is parsed the same way as DocumentReferences. One outer token is always
			// consumed, and a non-list token leaves the list empty.
			Editors = new List<IfcActorSelect>();
			entityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if(entityTokenList != null && entityTokenList.Children != null)
			{
				childPosition = 0;
				i = 0; c = entityTokenList.Children.Count();
				while(i++ < c && childPosition < c)
				{
					var tokenValue =  IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokenList.Children, ref childPosition, -1) as IfcActorSelect;
					Editors.Add(tokenValue);
				}
			}

			CreationTime =  IfcDateAndTime.GenerateIfcDateAndTimeFromEntityTokenList(entityTokens, ref position, -1) as IfcDateAndTime;
			LastRevisionTime =  IfcDateAndTime.GenerateIfcDateAndTimeFromEntityTokenList(entityTokens, ref position, -1) as IfcDateAndTime;
			// A nested electronic-format entity can appear inline and is parsed in place, or it
			// can be a reference that becomes a placeholder resolved later.
			ElectronicFormat =  IfcDocumentElectronicFormat.GenerateIfcDocumentElectronicFormatFromEntityTokenList(entityTokens, ref position, -1) as IfcDocumentElectronicFormat;
			ValidFrom =  IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position, -1) as IfcCalendarDate;
			ValidUntil =  IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position, -1) as IfcCalendarDate;
			// The two enumeration attributes come last. Each is read through its type's generator,
			// so an omitted value gives null rather than a default enumeration member.
			Confidentiality =   IfcDocumentConfidentialityEnum.GenerateIfcDocumentConfidentialityEnumFromEntityTokenList(entityTokens, ref position, -1) as IfcDocumentConfidentialityEnum;
			Status =   IfcDocumentStatusEnum.GenerateIfcDocumentStatusEnumFromEntityTokenList(entityTokens, ref position, -1) as IfcDocumentStatusEnum;

		}


		/// <summary>
		/// An omitted token returns null and is consumed. A token naming this type is skipped, and
		/// the following token must be the attribute list. A reference token returns a placeholder
		/// built from the reference index alone.
		/// </summary>
		public static new IFCBasicObject GenerateIfcDocumentInformationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) { return null; }

			if(entityTokens[position].IsOptional()) { ++position; return null; }

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			if(type == "IFCDOCUMENTINFORMATION") { ++position; }
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if(refIndex >= 0)
				{
					++position;
					return new IfcDocumentInformation(new IFCObjectReference(refIndex));
				}
			}

			// Fall-through for a token that neither names this type nor carries a reference index.
			// The current token must itself be the attribute list, or null is returned without
			// moving the position.
			if(!(entityTokens[position] is IFCEntityTokenList entityTokenList)) { return null; }

			var ifcDocumentInformation = new IfcDocumentInformation(index);
			++position;

			int childPosition = 0;
			// The children are read with their own cursor, so the outer position moves by one
			// token for the whole attribute list.
			ifcDocumentInformation.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcDocumentInformation;
		}

		/// <summary>
		/// Each property that is still a reference is replaced by the dictionary object at its
		/// index. A non-select property is cast with as, so a wrong-typed entry gives null. A
		/// select-typed property is rebuilt from the index and resolved recursively. A missing
		/// index sets the property to null.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);

			int index = 0;
			if(DocumentId != null && DocumentId.IsReference())
			{
				index = DocumentId.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!DocumentId.IsSelectType()){ DocumentId = objectDictionary[index] as IfcIdentifier; }
					else
					{
						DocumentId = new IfcIdentifier(index);
						DocumentId.ResolveReferences(objectDictionary);
					}
				}
				else { DocumentId = null;  }
			}
			if(Name != null && Name.IsReference())
			{
				index = Name.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Name.IsSelectType()){ Name = objectDictionary[index] as IfcLabel; }
					else
					{
						Name = new IfcLabel(index);
						Name.ResolveReferences(objectDictionary);
					}
				}
				else { Name = null;  }
			}
			if(Description != null && Description.IsReference())
			{
				index = Description.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Description.IsSelectType()){ Description = objectDictionary[index] as IfcText; }
					else
					{
						Description = new IfcText(index);
						Description.ResolveReferences(objectDictionary);
					}
				}
				else { Description = null;  }
			}
			// List items are resolved in place by index, and the count is read once because
			// replacing an item never changes the length. An item that does not resolve becomes
			// null at the same slot, so positions stay stable.
			if(DocumentReferences != null)
			{
				int c = DocumentReferences.Count;
				for(int i = 0; i < c; ++i)
				{
					if(DocumentReferences[i] != null && DocumentReferences[i].IsReference()) 
					{
						index = DocumentReferences[i].ObjectReference.ReferenceIndex;
						IfcDocumentReference tokenValue = null;
						if(objectDictionary.ContainsKey(index))
						{
							if(!DocumentReferences[i].IsSelectType()) { tokenValue = objectDictionary[index] as IfcDocumentReference; }
							else
							{
								tokenValue = new IfcDocumentReference(index);
								tokenValue.ResolveReferences(objectDictionary);
							}
						}
						// Removing and reinserting at i puts the resolved value, or null, into the
						// slot the placeholder held.
						DocumentReferences.RemoveAt(i);
						DocumentReferences.Insert(i, tokenValue);
					}
				}
			}
			if(Purpose != null && Purpose.IsReference())
			{
				index = Purpose.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Purpose.IsSelectType()){ Purpose = objectDictionary[index] as IfcText; }
					else
					{
						Purpose = new IfcText(index);
						Purpose.ResolveReferences(objectDictionary);
					}
				}
				else { Purpose = null;  }
			}
			if(IntendedUse != null && IntendedUse.IsReference())
			{
				index = IntendedUse.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!IntendedUse.IsSelectType()){ IntendedUse = objectDictionary[index] as IfcText; }
					else
					{
						IntendedUse = new IfcText(index);
						IntendedUse.ResolveReferences(objectDictionary);
					}
				}
				else { IntendedUse = null;  }
			}
			if(Scope != null && Scope.IsReference())
			{
				index = Scope.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Scope.IsSelectType()){ Scope = objectDictionary[index] as IfcText; }
					else
					{
						Scope = new IfcText(index);
						Scope.ResolveReferences(objectDictionary);
					}
				}
				else { Scope = null;  }
			}
			if(Revision != null && Revision.IsReference())
			{
				index = Revision.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Revision.IsSelectType()){ Revision = objectDictionary[index] as IfcLabel; }
					else
					{
						Revision = new IfcLabel(index);
						Revision.ResolveReferences(objectDictionary);
					}
				}
				else { Revision = null;  }
			}
			if(DocumentOwner != null && DocumentOwner.IsReference())
			{
				index = DocumentOwner.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!DocumentOwner.IsSelectType()){ DocumentOwner = objectDictionary[index] as IfcActorSelect; }
					else
					{
						DocumentOwner = new IfcActorSelect(index);
						DocumentOwner.ResolveReferences(objectDictionary);
					}
				}
				else { DocumentOwner = null;  }
			}
			// Editors uses the same in-place slot replacement as DocumentReferences, so an
			// unresolved editor becomes a null entry rather than being removed.
			if(Editors != null)
			{
				int c = Editors.Count;
				for(int i = 0; i < c; ++i)
				{
					if(Editors[i] != null && Editors[i].IsReference()) 
					{
						index = Editors[i].ObjectReference.ReferenceIndex;
						IfcActorSelect tokenValue = null;
						if(objectDictionary.ContainsKey(index))
						{
							if(!Editors[i].IsSelectType()) { tokenValue = objectDictionary[index] as IfcActorSelect; }
							else
							{
								tokenValue = new IfcActorSelect(index);
								tokenValue.ResolveReferences(objectDictionary);
							}
						}
						Editors.RemoveAt(i);
						Editors.Insert(i, tokenValue);
					}
				}
			}
			if(CreationTime != null && CreationTime.IsReference())
			{
				index = CreationTime.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!CreationTime.IsSelectType()){ CreationTime = objectDictionary[index] as IfcDateAndTime; }
					else
					{
						CreationTime = new IfcDateAndTime(index);
						CreationTime.ResolveReferences(objectDictionary);
					}
				}
				else { CreationTime = null;  }
			}
			if(LastRevisionTime != null && LastRevisionTime.IsReference())
			{
				index = LastRevisionTime.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!LastRevisionTime.IsSelectType()){ LastRevisionTime = objectDictionary[index] as IfcDateAndTime; }
					else
					{
						LastRevisionTime = new IfcDateAndTime(index);
						LastRevisionTime.ResolveReferences(objectDictionary);
					}
				}
				else { LastRevisionTime = null;  }
			}
			// The electronic format is swapped for the dictionary instance. It does not resolve
			// its own labels here, so that object's own ResolveReferences call handles them.
			if(ElectronicFormat != null && ElectronicFormat.IsReference())
			{
				index = ElectronicFormat.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!ElectronicFormat.IsSelectType()){ ElectronicFormat = objectDictionary[index] as IfcDocumentElectronicFormat; }
					else
					{
						ElectronicFormat = new IfcDocumentElectronicFormat(index);
						ElectronicFormat.ResolveReferences(objectDictionary);
					}
				}
				else { ElectronicFormat = null;  }
			}
			if(ValidFrom != null && ValidFrom.IsReference())
			{
				index = ValidFrom.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!ValidFrom.IsSelectType()){ ValidFrom = objectDictionary[index] as IfcCalendarDate; }
					else
					{
						ValidFrom = new IfcCalendarDate(index);
						ValidFrom.ResolveReferences(objectDictionary);
					}
				}
				else { ValidFrom = null;  }
			}
			if(ValidUntil != null && ValidUntil.IsReference())
			{
				index = ValidUntil.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!ValidUntil.IsSelectType()){ ValidUntil = objectDictionary[index] as IfcCalendarDate; }
					else
					{
						ValidUntil = new IfcCalendarDate(index);
						ValidUntil.ResolveReferences(objectDictionary);
					}
				}
				else { ValidUntil = null;  }
			}
			// Enumeration values can also arrive as references and are resolved like any other
			// property. A missing index clears the value to null.
			if(Confidentiality != null && Confidentiality.IsReference())
			{
				index = Confidentiality.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Confidentiality.IsSelectType()){ Confidentiality = objectDictionary[index] as IfcDocumentConfidentialityEnum; }
					else
					{
						Confidentiality = new IfcDocumentConfidentialityEnum(index);
						Confidentiality.ResolveReferences(objectDictionary);
					}
				}
				else { Confidentiality = null;  }
			}
			if(Status != null && Status.IsReference())
			{
				index = Status.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!Status.IsSelectType()){ Status = objectDictionary[index] as IfcDocumentStatusEnum; }
					else
					{
						Status = new IfcDocumentStatusEnum(index);
						Status.ResolveReferences(objectDictionary);
					}
				}
				else { Status = null;  }
			}
		}
	}
}
