/*
 * Builds a work control object from a parsed token stream and later swaps its reference
 * placeholders for the objects they point to. The static factory returns null for an optional
 * token, a placeholder for a reference, or a new object whose attribute list is handed to
 * GenerateMembersFromEntityTokens. That method lets the supertype consume its attributes, then
 * reads ten attributes in fixed order, including a creators list built from a nested token list.
 * ResolveReferences runs after parsing against a dictionary keyed by reference index and resolves
 * each field and each creator entry.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Mirilix.IFC
{
    /// <summary>
    /// Each attribute property may hold a parsed value, a reference placeholder until
    /// ResolveReferences runs, or null.
    /// </summary>
    public class IfcWorkControl : IfcControl
    {
        // Construct
        public IfcWorkControl(int index = -1) : base(index) { }
        public IfcWorkControl(IFCObjectReference objectReference) : base(objectReference) { }
        // Member
        public IfcIdentifier Identifier
        {
            get;
            set;
        }
        public IfcDateTimeSelect CreationDate
        {
            get;
            set;
        }
        public List<IfcPerson> Creators
        {
            get;
            set;
        }
        public IfcLabel Purpose
        {
            get;
            set;
        }
        public IfcTimeMeasure Duration
        {
            get;
            set;
        }
        public IfcTimeMeasure TotalFloat
        {
            get;
            set;
        }
        public IfcDateTimeSelect StartTime
        {
            get;
            set;
        }
        public IfcDateTimeSelect FinishTime
        {
            get;
            set;
        }
        public IfcWorkControlTypeEnum WorkControlType
        {
            get;
            set;
        }
        public IfcLabel UserDefinedControlType
        {
            get;
            set;
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // Supertype
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Every reader shares position by ref, so the order of these assignments is the order
            // of attributes in the token list. Inserting or moving one shifts all later fields.
            Identifier = IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position) as IfcIdentifier;//IfcIdentifier
            CreationDate = IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position) as IfcDateTimeSelect;//IfcDateTimeSelect
            // Creators is always a fresh list, left empty when the token at position is not a
            // token list or has no children.
            Creators = new List<IfcPerson>();
            // Position advances past this token whether or not it is a list, so a non-list token
            // in the creators slot is skipped and parsing continues with Purpose.
            if ((entityTokens[position++] as IFCEntityTokenList) is IFCEntityTokenList creatorsTokenList && creatorsTokenList.Children != null)
            {
                int tempPos = 0;
                int totalCount = creatorsTokenList.Children.Count();
                int loopCount = 0;
                // loopCount caps the loop at one pass per child, so it ends even if a child parse
                // fails to advance tempPos. With three children each consuming one token, three
                // entries are added.
                while (loopCount++ < totalCount && tempPos < totalCount)
                {
                    IfcPerson creatorEntity = IfcPerson.GenerateIfcPersonFromEntityTokenList(creatorsTokenList.Children, ref tempPos) as IfcPerson;
                    // A null result is added as is, so Creators can hold null entries.
                    Creators.Add(creatorEntity);
                }
            }
            Purpose = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;//IfcLabel
            Duration = IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position) as IfcTimeMeasure;//IfcTimeMeasure
            TotalFloat = IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position) as IfcTimeMeasure;//IfcTimeMeasure
            StartTime = IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position) as IfcDateTimeSelect;//IfcDateTimeSelect
            FinishTime = IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position) as IfcDateTimeSelect;//IfcDateTimeSelect
            WorkControlType = IfcWorkControlTypeEnum.GenerateIfcWorkControlTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcWorkControlTypeEnum;//IfcWorkControlTypeEnum
            UserDefinedControlType = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;//IfcLabel
        }
        public new static IFCBasicObject GenerateIfcWorkControlFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { ++position; return null; /* no object */ }
            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(buffer);
            if (typeStr == "IFCWORKCONTROL")
            {
                ++position;
            }
            else
            {
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if(referenceIndex >= 0)
				{
                    ++position;
					return new IfcWorkControl(new IFCObjectReference(referenceIndex));
				}
			}
			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that was neither the type name nor a reference arrives here with position
            // unchanged and is itself tried as the attribute list; a non-list gives null.
            if (tokenList == null) return null;
            IfcWorkControl newIfcWorkControl = new IfcWorkControl(index);
            ++position;
            int tempPos = 0;
            // Children are parsed from their own index 0, independent of the outer position, which
            // has already moved one past the list.
            newIfcWorkControl.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPos);
            return newIfcWorkControl;
        }
        /// <summary>
        /// Resolve references if exist
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
			if (objectDictionary == null) return;
            // Supertype
            base.ResolveReferences(objectDictionary);
            // Reused by every block below; each block sets its own index before use.
            int referenceIndex = 0;
			// Every field follows the same pattern. A reference whose index is not in the
			// dictionary sets the field to null, and an entry of another type also becomes null
			// via the as cast. A select type gets a fresh object built with the reference index,
			// which then resolves itself.
			if (Identifier != null && Identifier.IsReference())
			{
				referenceIndex = Identifier.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(Identifier.IsSelectType() == false)
						Identifier = objectDictionary[referenceIndex] as IfcIdentifier;
					else
					{
						Identifier = new IfcIdentifier(referenceIndex);
						Identifier.ResolveReferences(objectDictionary);
					}
				}
				else
					Identifier = null;
			}
			if (CreationDate != null && CreationDate.IsReference())
			{
				referenceIndex = CreationDate.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(CreationDate.IsSelectType() == false)
						CreationDate = objectDictionary[referenceIndex] as IfcDateTimeSelect;
					else
					{
						CreationDate = new IfcDateTimeSelect(referenceIndex);
						CreationDate.ResolveReferences(objectDictionary);
					}
				}
				else
					CreationDate = null;
			}
			// Unlike scalar fields, a creator reference that cannot be found leaves a null entry
			// in its slot rather than shrinking the list.
			if (Creators != null)
			{
                int memberCount = Creators.Count;
                for (int i = 0; i < memberCount; ++i)
				{
					if (Creators[i] != null && Creators[i].IsReference() == true)
					{
						referenceIndex = Creators[i].ObjectReference.ReferenceIndex;
						IfcPerson memberEntity = null;
						if (objectDictionary.ContainsKey(referenceIndex) == true)
						{
							if(Creators[i].IsSelectType() == false)
								memberEntity = objectDictionary[referenceIndex] as IfcPerson;
							else
							{
								memberEntity = new IfcPerson(referenceIndex);
								memberEntity.ResolveReferences(objectDictionary);
							}
						}
						// RemoveAt followed by Insert at the same index replaces the entry in
						// place, so the count and memberCount stay equal and later indices do not
						// shift.
						Creators.RemoveAt(i);
						Creators.Insert(i, memberEntity);
					}
				}
			}
			// Purpose, Duration, TotalFloat, StartTime, FinishTime, WorkControlType and
			// UserDefinedControlType follow the same rule as Identifier; values that are not
			// references are left untouched.
			if (Purpose != null && Purpose.IsReference())
			{
				referenceIndex = Purpose.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(Purpose.IsSelectType() == false)
						Purpose = objectDictionary[referenceIndex] as IfcLabel;
					else
					{
						Purpose = new IfcLabel(referenceIndex);
						Purpose.ResolveReferences(objectDictionary);
					}
				}
				else
					Purpose = null;
			}
			if (Duration != null && Duration.IsReference())
			{
				referenceIndex = Duration.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(Duration.IsSelectType() == false)
						Duration = objectDictionary[referenceIndex] as IfcTimeMeasure;
					else
					{
						Duration = new IfcTimeMeasure(referenceIndex);
						Duration.ResolveReferences(objectDictionary);
					}
				}
				else
					Duration = null;
			}
			if (TotalFloat != null && TotalFloat.IsReference())
			{
				referenceIndex = TotalFloat.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(TotalFloat.IsSelectType() == false)
						TotalFloat = objectDictionary[referenceIndex] as IfcTimeMeasure;
					else
					{
						TotalFloat = new IfcTimeMeasure(referenceIndex);
						TotalFloat.ResolveReferences(objectDictionary);
					}
				}
				else
					TotalFloat = null;
			}
			if (StartTime != null && StartTime.IsReference())
			{
				referenceIndex = StartTime.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(StartTime.IsSelectType() == false)
						StartTime = objectDictionary[referenceIndex] as IfcDateTimeSelect;
					else
					{
						StartTime = new IfcDateTimeSelect(referenceIndex);
						StartTime.ResolveReferences(objectDictionary);
					}
				}
				else
					StartTime = null;
			}
			if (FinishTime != null && FinishTime.IsReference())
			{
				referenceIndex = FinishTime.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(FinishTime.IsSelectType() == false)
						FinishTime = objectDictionary[referenceIndex] as IfcDateTimeSelect;
					else
					{
						FinishTime = new IfcDateTimeSelect(referenceIndex);
						FinishTime.ResolveReferences(objectDictionary);
					}
				}
				else
					FinishTime = null;
			}
			// A found non-select entry replaces the placeholder itself, so WorkControlType then
			// carries the Value of that dictionary object.
			if (WorkControlType != null && WorkControlType.IsReference())
			{
				referenceIndex = WorkControlType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(WorkControlType.IsSelectType() == false)
						WorkControlType = objectDictionary[referenceIndex] as IfcWorkControlTypeEnum;
					else
					{
						WorkControlType = new IfcWorkControlTypeEnum(referenceIndex);
						WorkControlType.ResolveReferences(objectDictionary);
					}
				}
				else
					WorkControlType = null;
			}
			if (UserDefinedControlType != null && UserDefinedControlType.IsReference())
			{
				referenceIndex = UserDefinedControlType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex) == true)
				{
					if(UserDefinedControlType.IsSelectType() == false)
						UserDefinedControlType = objectDictionary[referenceIndex] as IfcLabel;
					else
					{
						UserDefinedControlType = new IfcLabel(referenceIndex);
						UserDefinedControlType.ResolveReferences(objectDictionary);
					}
				}
				else
					UserDefinedControlType = null;
			}
		}
	}
}
