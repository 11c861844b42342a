/*
 * Links two monetary units with an exchange rate, a rate date-time and a rate source, built from a
 * parsed token list and later wired to the objects it references. The factory follows a fixed
 * scheme. An optional token gives null, a typed header or a bare list is parsed through the list's
 * children, and a reference token gives a placeholder that holds only the index. Members are read
 * by position in a fixed order. Once every object is in the dictionary, ResolveReferences replaces
 * each placeholder with the object registered under its index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
/// <summary>
/// ENTITY IfcCurrencyRelationship
/// </summary>
	public class IfcCurrencyRelationship : IFCBasicObject
	{
	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCurrencyRelationship" /> class.
	/// </summary>
		public IfcCurrencyRelationship(int index = -1) : base(index) 
		{
		}

	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCurrencyRelationship" /> class.
	/// </summary>
		public IfcCurrencyRelationship(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// Each of these five may be null, or, until resolved, a placeholder that carries only a
		/// reference index.
		/// </summary>
		public IfcMonetaryUnit RelatingMonetaryUnit { get; set; }
		public IfcMonetaryUnit RelatedMonetaryUnit { get; set; }
		public IfcPositiveRatioMeasure ExchangeRate { get; set; }
		public IfcDateAndTime RateDateTime { get; set; }
		public IfcLibraryInformation RateSource { get; set; }

	/// <summary>
	/// read data from IFCEntityToken's buffer, and assign the value to members of my class 
	/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			// Base attributes come first on the shared position; these five reads follow in the
			// listed order.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The first unit token after the base attributes becomes RelatingMonetaryUnit and the
			// second RelatedMonetaryUnit; swapping these lines would swap the two units.
			this.RelatingMonetaryUnit = (IfcMonetaryUnit)IfcMonetaryUnit.GenerateIfcMonetaryUnitFromEntityTokenList(entityTokens, ref position);
			this.RelatedMonetaryUnit = (IfcMonetaryUnit)IfcMonetaryUnit.GenerateIfcMonetaryUnitFromEntityTokenList(entityTokens, ref position);
			// Each reader is the factory of its own type and continues from the position left by
			// the previous read.
			this.ExchangeRate = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.RateDateTime = (IfcDateAndTime)IfcDateAndTime.GenerateIfcDateAndTimeFromEntityTokenList(entityTokens, ref position);
			this.RateSource = (IfcLibraryInformation)IfcLibraryInformation.GenerateIfcLibraryInformationFromEntityTokenList(entityTokens, ref position);
		}

	/// <summary>
	/// create an instance of the class IfcCurrencyRelationship, and assign its members according to the entities in entityTokens[position], the i(position) is increased by calling function IfcCurrencyRelationship.GenerateMembersFromEntityToken()   
	/// </summary>
		public static IFCBasicObject GenerateIfcCurrencyRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			
			// An out-of-range position or a null list returns null without moving position.
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if(entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			} 
			

			IfcCurrencyRelationship instance = null;
			string currentTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(currentTokenBuffer);

			// This is a header token only; the attribute list is expected at the next position.
			if (type == "IFCCURRENCYRELATIONSHIP") position++;
			else 
			{
				//see if the value has already been defined (i.e. is a reference but not the first occurence of it)
				int refIndex = IFCDataTransformation.GetReferenceIndex(currentTokenBuffer);
				// A non-negative index means a reference: one token is consumed and an index-only
				// placeholder is returned for ResolveReferences to replace.
				if (refIndex >= 0)
				{
					position ++;
					return new IfcCurrencyRelationship(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList etl = entityTokens[position] as IFCEntityTokenList;
			// Without a list nothing is built; position stays past the header in the typed case
			// and is unchanged otherwise.
			if(etl == null)
			{
				return null;
			}

			instance = new IfcCurrencyRelationship(index);
			position++;//Forward position to step over this definition 
			int childPosition = 0;
			// Children are walked from 0 on their own counter, while the outer position already
			// sits after the list.
			instance.GenerateMembersFromEntityTokens(etl.Children, ref childPosition);

			return instance;
		}




	/// <summary>
	/// resolve the forward reference
	/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			// A null dictionary leaves every placeholder in place, the base class's included.
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			// Only reference placeholders are replaced; null and concrete values stay as they are.
			if (this.RelatingMonetaryUnit!=null && this.RelatingMonetaryUnit.IsReference())
			{    // SELF\IfcCurrencyRelationship.RelatingMonetaryUnit - IfcMonetaryUnit
				referenceIndex = this.RelatingMonetaryUnit.ObjectReference.ReferenceIndex;
				// An index missing from the dictionary clears the attribute to null.
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// The as cast gives null if the object under that index is not an
					// IfcMonetaryUnit.
					if (!this.RelatingMonetaryUnit.IsSelectType())
						this.RelatingMonetaryUnit = objectDictionary[referenceIndex] as IfcMonetaryUnit;
					else
					{
						// For a select attribute a new object is built with the index and resolved
						// against the same dictionary.
						this.RelatingMonetaryUnit = new IfcMonetaryUnit(referenceIndex);
						this.RelatingMonetaryUnit.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.RelatingMonetaryUnit = null;
				}
			}
			if (this.RelatedMonetaryUnit!=null && this.RelatedMonetaryUnit.IsReference())
			{    // SELF\IfcCurrencyRelationship.RelatedMonetaryUnit - IfcMonetaryUnit
				referenceIndex = this.RelatedMonetaryUnit.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.RelatedMonetaryUnit.IsSelectType())
						this.RelatedMonetaryUnit = objectDictionary[referenceIndex] as IfcMonetaryUnit;
					else
					{
						this.RelatedMonetaryUnit = new IfcMonetaryUnit(referenceIndex);
						this.RelatedMonetaryUnit.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.RelatedMonetaryUnit = null;
				}
			}
			if (this.ExchangeRate!=null && this.ExchangeRate.IsReference())
			{    // SELF\IfcCurrencyRelationship.ExchangeRate - IfcPositiveRatioMeasure
				referenceIndex = this.ExchangeRate.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.ExchangeRate.IsSelectType())
						this.ExchangeRate = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					else
					{
						this.ExchangeRate = new IfcPositiveRatioMeasure(referenceIndex);
						this.ExchangeRate.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ExchangeRate = null;
				}
			}
			if (this.RateDateTime!=null && this.RateDateTime.IsReference())
			{    // SELF\IfcCurrencyRelationship.RateDateTime - IfcDateAndTime
				referenceIndex = this.RateDateTime.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.RateDateTime.IsSelectType())
						this.RateDateTime = objectDictionary[referenceIndex] as IfcDateAndTime;
					else
					{
						this.RateDateTime = new IfcDateAndTime(referenceIndex);
						this.RateDateTime.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.RateDateTime = null;
				}
			}
			if (this.RateSource!=null && this.RateSource.IsReference())
			{    // SELF\IfcCurrencyRelationship.RateSource - IfcLibraryInformation
				referenceIndex = this.RateSource.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.RateSource.IsSelectType())
						this.RateSource = objectDictionary[referenceIndex] as IfcLibraryInformation;
					else
					{
						this.RateSource = new IfcLibraryInformation(referenceIndex);
						this.RateSource.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// As with the other attributes, an unknown index leaves RateSource null.
					this.RateSource = null;
				}
			}
		}

	}
}
