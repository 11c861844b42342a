/*
 * Reads a calendar date made of day, month and year components from a token stream, and later
 * resolves any component that arrived as a reference. The static generator recognises an optional
 * marker, a bare reference or the type name followed by a nested list. For the list, it reads the
 * three components in order from the children, starting at index 0. ResolveReferences handles each
 * component on its own with the same rule: a placeholder is replaced from the dictionary, rebuilt
 * when it is a select type, or cleared when its index is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCalendarDate : Mirilix.IFC.Base.IFCBasicObject
	{
		public IfcCalendarDate(int index = -1) : base(index)
		{
		}

		public IfcCalendarDate(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcDayInMonthNumber DayComponent { get; set; }

		public IfcMonthInYearNumber MonthComponent { get; set; }

		public IfcYearNumber YearComponent { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// Base attributes come first, then day, month and year, because each generator
			// advances the same position. Swapping two of these lines would put, say, the month
			// token into DayComponent.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Each component may come back null when its token is an optional marker. The cast
			// then leaves the property null and parsing continues with the next token.
			DayComponent = (IfcDayInMonthNumber)IfcDayInMonthNumber.GenerateIfcDayInMonthNumberFromEntityTokenList(entityTokens, ref position);

			MonthComponent = (IfcMonthInYearNumber)IfcMonthInYearNumber.GenerateIfcMonthInYearNumberFromEntityTokenList(entityTokens, ref position);

			YearComponent = (IfcYearNumber)IfcYearNumber.GenerateIfcYearNumberFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCalendarDateFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}
			
			// Consuming the optional marker keeps the caller's position aligned with the following
			// attribute.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string bufferString = entityTokens[position].EntityTokenBuffer;
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			if (entityTypeString == "IFCCALENDARDATE")
			{
				++position;
			}
			else
			{
				// A non-negative index yields a date placeholder holding only that index; for
				// example, 30 gives ObjectReference 30.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCalendarDate(new IFCObjectReference(refIndex));
				}
			}
			    
			// The current token must be the attribute list, either after the type name or
			// unchanged when the token was neither a name nor a reference. Otherwise the result is
			// null.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcCalendarDate newObj = new IfcCalendarDate(index);
			++position;

			int listPosition = 0;
			newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref listPosition);
				
			return newObj;
		}

		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}
			
			base.ResolveReferences(objectDictionary);
			// refIndex is reused for all three components. Each block overwrites it before use, so
			// no value carries between them.
			int refIndex = 0;
			
			// Only a placeholder day is touched. A stored object of another class becomes null
			// through the as cast.
			if (DayComponent != null && DayComponent.IsReference())
			{
				refIndex = DayComponent.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!DayComponent.IsSelectType())
					{
						DayComponent = objectDictionary[refIndex] as IfcDayInMonthNumber;
					}
					else
					{
						DayComponent = new IfcDayInMonthNumber(refIndex);
						DayComponent.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					DayComponent = null;
				}
			}
			
			// The month follows the same rule: found and not select takes the stored object,
			// select rebuilds and resolves from refIndex, and not found clears the property.
			if (MonthComponent != null && MonthComponent.IsReference())
			{
				refIndex = MonthComponent.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MonthComponent.IsSelectType())
					{
						MonthComponent = objectDictionary[refIndex] as IfcMonthInYearNumber;
					}
					else
					{
						MonthComponent = new IfcMonthInYearNumber(refIndex);
						MonthComponent.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					MonthComponent = null;
				}
			}
			
			// The year is resolved independently, so a missing month entry does not stop the year
			// from being filled in.
			if (YearComponent != null && YearComponent.IsReference())
			{
				refIndex = YearComponent.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!YearComponent.IsSelectType())
					{
						YearComponent = objectDictionary[refIndex] as IfcYearNumber;
					}
					else
					{
						YearComponent = new IfcYearNumber(refIndex);
						YearComponent.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					YearComponent = null;
				}
			}
		}
	}
}
