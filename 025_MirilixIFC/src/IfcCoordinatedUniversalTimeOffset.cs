/*
 * Parses a UTC offset entity made of an hour, a minute and a sense-of-direction member, then
 * resolves each one against already parsed objects. The generator recognises the entity by name or
 * turns a reference token into a placeholder, and fills members from the following argument list
 * with a fresh cursor. Members are read in the fixed order hour, minute, sense, each generator
 * advancing the shared position. ResolveReferences treats each member independently.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCoordinatedUniversalTimeOffset : Mirilix.IFC.Base.IFCBasicObject
	{
		public IfcCoordinatedUniversalTimeOffset(int index = -1)
			: base(index)
		{
		}

		public IfcCoordinatedUniversalTimeOffset(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcHourInDay HourOffset { get; set; }
		public IfcMinuteInHour MinuteOffset { get; set; }
		public IfcAheadOrBehind Sense { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Each call advances position past what it reads, so reordering these three lines
			// would assign tokens to the wrong members.
			this.HourOffset = (Mirilix.IFC.IfcHourInDay)Mirilix.IFC.IfcHourInDay.GenerateIfcHourInDayFromEntityTokenList(entityTokens, ref position);
			this.MinuteOffset = (Mirilix.IFC.IfcMinuteInHour)Mirilix.IFC.IfcMinuteInHour.GenerateIfcMinuteInHourFromEntityTokenList(entityTokens, ref position);
			this.Sense = (Mirilix.IFC.IfcAheadOrBehind)Mirilix.IFC.IfcAheadOrBehind.GenerateIfcAheadOrBehindFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCoordinatedUniversalTimeOffsetFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if ((null == entityTokens) || (position >= entityTokens.Count))
				return null;
			if (entityTokens[position].IsOptional())
			{
				position += 1;
				return null;
			}
			string entityName = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityName);
			// A matching name means the argument list is the next token; if the name neither
			// matches nor yields a reference, the current token itself is tried as the list.
			if ("IFCCOORDINATEDUNIVERSALTIMEOFFSET" == entityType)
				position += 1;
			else
			{
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					return new IfcCoordinatedUniversalTimeOffset(new IFCObjectReference(referenceNumber));
				}
			}
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			// A current token that is not a token list gives null, though position may already
			// have moved past the name.
			if (null == entityList)
				return null;
			IfcCoordinatedUniversalTimeOffset newObject = new IfcCoordinatedUniversalTimeOffset(index);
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

			// Scratch variable reused by all three member checks below.
			int itemReferenceNumber = 0;

			if ((null != this.HourOffset) && this.HourOffset.IsReference())
			{
				itemReferenceNumber = this.HourOffset.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.HourOffset.IsSelectType())
						this.HourOffset = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcHourInDay;
					else
					{
						this.HourOffset = new Mirilix.IFC.IfcHourInDay(itemReferenceNumber);
						this.HourOffset.ResolveReferences(objectDictionary);
					}
				}
				else
					this.HourOffset = null;
			}

			// A missing reference number nulls only this member; the hour and sense results are
			// unaffected.
			if ((null != this.MinuteOffset) && this.MinuteOffset.IsReference())
			{
				itemReferenceNumber = this.MinuteOffset.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.MinuteOffset.IsSelectType())
						this.MinuteOffset = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcMinuteInHour;
					else
					{
						this.MinuteOffset = new Mirilix.IFC.IfcMinuteInHour(itemReferenceNumber);
						this.MinuteOffset.ResolveReferences(objectDictionary);
					}
				}
				else
					this.MinuteOffset = null;
			}

			// Same rule as the two members above: only placeholders are touched, and direct values
			// stay as parsed.
			if ((null != this.Sense) && this.Sense.IsReference())
			{
				itemReferenceNumber = this.Sense.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.Sense.IsSelectType())
						this.Sense = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcAheadOrBehind;
					else
					{
						// For a select type, a fresh wrapper built from the number resolves its
						// own choice from the dictionary.
						this.Sense = new Mirilix.IFC.IfcAheadOrBehind(itemReferenceNumber);
						this.Sense.ResolveReferences(objectDictionary);
					}
				}
				else
					this.Sense = null;
			}
		}
	}
}
