/*
 * Parses a cost schedule entity with eight attributes, among them a list of target users, and
 * later replaces by-number placeholders with parsed objects. After the base class reads inherited
 * attributes, members are read in fixed order from one shared position, and the TargetUsers list
 * is parsed from its own child tokens by a separate cursor. The static generator recognises the
 * entity by name, returns a placeholder for a reference token, and otherwise parses the following
 * argument list. ResolveReferences walks each member, and each list entry, after all entities are
 * stored in the dictionary.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCostSchedule : IfcControl
	{
		public IfcCostSchedule(int index = -1)
			: base(index)
		{
		}

		public IfcCostSchedule(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcActorSelect SubmittedBy { get; set; }
		public IfcActorSelect PreparedBy { get; set; }
		public IfcDateTimeSelect SubmittedOn { get; set; }
		public IfcLabel Status { get; set; }
		public List<IfcActorSelect> TargetUsers { get; set; }
		public IfcDateTimeSelect UpdateDate { get; set; }
		public IfcIdentifier ID { get; set; }
		public IfcCostScheduleTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// SubmittedBy and PreparedBy use the same select generator; only their place in the
			// token order tells them apart.
			this.SubmittedBy = (Mirilix.IFC.IfcActorSelect)Mirilix.IFC.IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
			this.PreparedBy = (Mirilix.IFC.IfcActorSelect)Mirilix.IFC.IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
			this.SubmittedOn = (Mirilix.IFC.IfcDateTimeSelect)Mirilix.IFC.IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
			this.Status = (Mirilix.IFC.IfcLabel)Mirilix.IFC.IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			// Counters used only by the TargetUsers loop below.
			int nEntityTokenListLength = 0;
			int kCounter = 0;
			int lCounter = 0;
            IFCEntityTokenList entityTokenList = null;

			// TargetUsers is always a new list, which stays empty when the token is not a list or
			// has no children.
			this.TargetUsers = new List<IfcActorSelect>();
            // The list token is consumed by the post-increment whether or not it is a list,
            // keeping later attributes aligned.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if ((null != entityTokenList) && (null != entityTokenList.Children))
			{
				nEntityTokenListLength = 0;
				lCounter = 0;
                // The loop runs at most once per child and also stops when the inner cursor
                // reaches the end; with three children each consuming one token, three elements
                // are added.
                kCounter = System.Linq.Enumerable.Count<IFCEntityToken>(entityTokenList.Children);
				while ((lCounter++ < kCounter) && (nEntityTokenListLength < kCounter))
				{
					// Each call advances nEntityTokenListLength, the cursor inside the list, not
					// the outer position.
					var newElem = (Mirilix.IFC.IfcActorSelect)Mirilix.IFC.IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokenList.Children, ref nEntityTokenListLength);
					// A null result, such as from an optional entry, is still added, so the list
					// length matches the entries read.
					this.TargetUsers.Add(newElem);
				}
			}
			// The remaining attributes continue from the outer position just past the list token.
			this.UpdateDate = (Mirilix.IFC.IfcDateTimeSelect)Mirilix.IFC.IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
			this.ID = (Mirilix.IFC.IfcIdentifier)Mirilix.IFC.IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
			this.PredefinedType = (Mirilix.IFC.IfcCostScheduleTypeEnum)Mirilix.IFC.IfcCostScheduleTypeEnum.GenerateIfcCostScheduleTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCostScheduleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Null input or a position past the end returns null without consuming anything.
			if ((null == entityTokens) || (position >= entityTokens.Count))
				return null;
			if (entityTokens[position].IsOptional())
			{
				position += 1;
				return null;
			}
			string entityName = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityName);
			if ("IFCCOSTSCHEDULE" == entityType)
				position += 1;
			else
			{
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					return new IfcCostSchedule(new IFCObjectReference(referenceNumber));
				}
			}
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (null == entityList)
				return null;
			// The index argument goes to the new object; placeholders built from references use
			// the reference constructor instead.
			IfcCostSchedule newObject = new IfcCostSchedule(index);
			position += 1;
			int Position = 0;
			newObject.GenerateMembersFromEntityTokens(entityList.Children, ref Position);
			return newObject;
		}



		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
		{
			if (null == objectDictionary)
				return;
			base.ResolveReferences(objectDictionary);

			// Scratch variable shared by every member check below.
			int itemReferenceNumber = 0;

			// A placeholder whose number is in the dictionary takes the stored object, or for a
			// select type a new wrapper that resolves itself; an unknown number clears the member
			// to null.
			if ((null != this.SubmittedBy) && this.SubmittedBy.IsReference())
			{
				itemReferenceNumber = this.SubmittedBy.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.SubmittedBy.IsSelectType())
						this.SubmittedBy = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcActorSelect;
					else
					{
						this.SubmittedBy = new Mirilix.IFC.IfcActorSelect(itemReferenceNumber);
						this.SubmittedBy.ResolveReferences(objectDictionary);
					}
				}
				else
					this.SubmittedBy = null;
			}

			if ((null != this.PreparedBy) && this.PreparedBy.IsReference())
			{
				itemReferenceNumber = this.PreparedBy.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.PreparedBy.IsSelectType())
						this.PreparedBy = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcActorSelect;
					else
					{
						this.PreparedBy = new Mirilix.IFC.IfcActorSelect(itemReferenceNumber);
						this.PreparedBy.ResolveReferences(objectDictionary);
					}
				}
				else
					this.PreparedBy = null;
			}

			if ((null != this.SubmittedOn) && this.SubmittedOn.IsReference())
			{
				itemReferenceNumber = this.SubmittedOn.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.SubmittedOn.IsSelectType())
						this.SubmittedOn = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcDateTimeSelect;
					else
					{
						this.SubmittedOn = new Mirilix.IFC.IfcDateTimeSelect(itemReferenceNumber);
						this.SubmittedOn.ResolveReferences(objectDictionary);
					}
				}
				else
					this.SubmittedOn = null;
			}

			// Status and the later single members follow the same rule, each independently of the
			// others.
			if ((null != this.Status) && this.Status.IsReference())
			{
				itemReferenceNumber = this.Status.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.Status.IsSelectType())
						this.Status = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcLabel;
					else
					{
						this.Status = new Mirilix.IFC.IfcLabel(itemReferenceNumber);
						this.Status.ResolveReferences(objectDictionary);
					}
				}
				else
					this.Status = null;
			}


			if (null != this.TargetUsers)
			{
				int nCount = this.TargetUsers.Count;
				// Entries are replaced in place by index, so the order and count of TargetUsers
				// are kept; an unknown number leaves null at that index instead of removing the
				// entry.
				for (int kCounter = 0; kCounter < nCount; kCounter++)
					if ((null != this.TargetUsers[kCounter]) && (this.TargetUsers[kCounter].IsReference()))
					{
						itemReferenceNumber = this.TargetUsers[kCounter].ObjectReference.ReferenceIndex;
						// Stays null when the number is not in the dictionary.
						Mirilix.IFC.IfcActorSelect item = null;
						if (objectDictionary.ContainsKey(itemReferenceNumber))
						{
							if (false == this.TargetUsers[kCounter].IsSelectType())
								item = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcActorSelect;
							else
							{
								item = new Mirilix.IFC.IfcActorSelect(itemReferenceNumber);
								item.ResolveReferences(objectDictionary);
							}
						}
						// Removing and then inserting at the same index overwrites that slot.
						this.TargetUsers.RemoveAt(kCounter);
						this.TargetUsers.Insert(kCounter, item);
					}
			}


			if ((null != this.UpdateDate) && this.UpdateDate.IsReference())
			{
				itemReferenceNumber = this.UpdateDate.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.UpdateDate.IsSelectType())
						this.UpdateDate = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcDateTimeSelect;
					else
					{
						this.UpdateDate = new Mirilix.IFC.IfcDateTimeSelect(itemReferenceNumber);
						this.UpdateDate.ResolveReferences(objectDictionary);
					}
				}
				else
					this.UpdateDate = null;
			}

			if ((null != this.ID) && this.ID.IsReference())
			{
				itemReferenceNumber = this.ID.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.ID.IsSelectType())
						this.ID = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcIdentifier;
					else
					{
						this.ID = new Mirilix.IFC.IfcIdentifier(itemReferenceNumber);
						this.ID.ResolveReferences(objectDictionary);
					}
				}
				else
					this.ID = null;
			}

			// PredefinedType is checked last and, like the others, changes only when it is a
			// reference placeholder.
			if ((null != this.PredefinedType) && this.PredefinedType.IsReference())
			{
				itemReferenceNumber = this.PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.PredefinedType.IsSelectType())
						this.PredefinedType = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcCostScheduleTypeEnum;
					else
					{
						this.PredefinedType = new Mirilix.IFC.IfcCostScheduleTypeEnum(itemReferenceNumber);
						this.PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
					this.PredefinedType = null;
			}
		}
	}
}
