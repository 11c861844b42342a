/*
 * Holds the attributes of a space thermal load property set and builds them from parsed entity
 * tokens in two passes. The static generator at the bottom is the entry point. It either returns a
 * placeholder that carries only an object reference, or it creates a fresh object and fills its
 * attributes from the entity's child token list, with inherited attributes read first. Any
 * attribute read this way may itself be a placeholder. ResolveReferences must therefore be called
 * afterwards with the dictionary of all parsed objects keyed by index, so that each placeholder is
 * replaced by the real object or by null.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpaceThermalLoadProperties : IfcPropertySetDefinition
	{
		public IfcSpaceThermalLoadProperties(int index = -1) : base(index) {}
		/// <summary>
		/// Builds a placeholder that only records which indexed object it stands for; the
		/// resolution pass of the object that owns it replaces it later.
		/// </summary>
		public IfcSpaceThermalLoadProperties(IFCObjectReference objectReference) : base(objectReference) {}
		public IfcPositiveRatioMeasure ApplicableValueRatio { get; set; }
		public IfcThermalLoadSourceEnum ThermalLoadSource { get; set; }
		public IfcPropertySourceEnum PropertySource { get; set; }
		public IfcText SourceDescription { get; set; }
		public IfcPowerMeasure MaximumValue { get; set; }
		public IfcPowerMeasure MinimumValue { get; set; }
		public IfcTimeSeries ThermalLoadTimeSeriesValues { get; set; }
		public IfcLabel UserDefinedThermalLoadSource { get; set; }
		public IfcLabel UserDefinedPropertySource { get; set; }
		public IfcThermalLoadTypeEnum ThermalLoadType { get; set; }
		/// <summary>
		/// Applies one rule to each of the ten attributes in turn, after the base class has
		/// resolved the inherited ones. A placeholder whose index is in the dictionary is replaced,
		/// and a placeholder whose index is missing becomes null. Attributes that are already real
		/// objects, or already null, are left alone.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			// A null dictionary also skips the base call, so inherited placeholders stay
			// unresolved as well.
			if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
			int nRef = 0;
			if (ApplicableValueRatio != null && ApplicableValueRatio.IsReference())
			{
				nRef = ApplicableValueRatio.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					// A non-select attribute takes the dictionary entry directly; the as cast
					// yields null if the entry at that index has a different type, so a mismatched
					// reference also clears the attribute.
					if (!ApplicableValueRatio.IsSelectType())
					{
						ApplicableValueRatio = objectDictionary[nRef] as IfcPositiveRatioMeasure;
					}
					else
					{
						// A select attribute becomes a new instance whose own index is the
						// referenced index, and it then resolves itself, which lets it pick its
						// member value from the dictionary entry at that index.
						ApplicableValueRatio = new IfcPositiveRatioMeasure(nRef);
						ApplicableValueRatio.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A dangling reference is dropped rather than kept, so callers must treat
					// every attribute as possibly null after resolution.
					ApplicableValueRatio = null;
				}
			}
			// Same rule as above; for example, a placeholder for index 42 becomes the entry at 42
			// cast to IfcThermalLoadSourceEnum, or null if 42 is absent or holds another type.
			if (ThermalLoadSource != null && ThermalLoadSource.IsReference())
			{
				nRef = ThermalLoadSource.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!ThermalLoadSource.IsSelectType())
					{
						ThermalLoadSource = objectDictionary[nRef] as IfcThermalLoadSourceEnum;
					}
					else
					{
						ThermalLoadSource = new IfcThermalLoadSourceEnum(nRef);
						ThermalLoadSource.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ThermalLoadSource = null;
				}
			}
			if (PropertySource != null && PropertySource.IsReference())
			{
				nRef = PropertySource.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!PropertySource.IsSelectType())
					{
						PropertySource = objectDictionary[nRef] as IfcPropertySourceEnum;
					}
					else
					{
						PropertySource = new IfcPropertySourceEnum(nRef);
						PropertySource.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					PropertySource = null;
				}
			}
			if (SourceDescription != null && SourceDescription.IsReference())
			{
				nRef = SourceDescription.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!SourceDescription.IsSelectType())
					{
						SourceDescription = objectDictionary[nRef] as IfcText;
					}
					else
					{
						SourceDescription = new IfcText(nRef);
						SourceDescription.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					SourceDescription = null;
				}
			}
			if (MaximumValue != null && MaximumValue.IsReference())
			{
				nRef = MaximumValue.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!MaximumValue.IsSelectType())
					{
						MaximumValue = objectDictionary[nRef] as IfcPowerMeasure;
					}
					else
					{
						MaximumValue = new IfcPowerMeasure(nRef);
						MaximumValue.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					MaximumValue = null;
				}
			}
			if (MinimumValue != null && MinimumValue.IsReference())
			{
				nRef = MinimumValue.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!MinimumValue.IsSelectType())
					{
						MinimumValue = objectDictionary[nRef] as IfcPowerMeasure;
					}
					else
					{
						MinimumValue = new IfcPowerMeasure(nRef);
						MinimumValue.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					MinimumValue = null;
				}
			}
			if (ThermalLoadTimeSeriesValues != null && ThermalLoadTimeSeriesValues.IsReference())
			{
				nRef = ThermalLoadTimeSeriesValues.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!ThermalLoadTimeSeriesValues.IsSelectType())
					{
						ThermalLoadTimeSeriesValues = objectDictionary[nRef] as IfcTimeSeries;
					}
					else
					{
						ThermalLoadTimeSeriesValues = new IfcTimeSeries(nRef);
						ThermalLoadTimeSeriesValues.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ThermalLoadTimeSeriesValues = null;
				}
			}
			if (UserDefinedThermalLoadSource != null && UserDefinedThermalLoadSource.IsReference())
			{
				nRef = UserDefinedThermalLoadSource.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!UserDefinedThermalLoadSource.IsSelectType())
					{
						UserDefinedThermalLoadSource = objectDictionary[nRef] as IfcLabel;
					}
					else
					{
						UserDefinedThermalLoadSource = new IfcLabel(nRef);
						UserDefinedThermalLoadSource.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					UserDefinedThermalLoadSource = null;
				}
			}
			if (UserDefinedPropertySource != null && UserDefinedPropertySource.IsReference())
			{
				nRef = UserDefinedPropertySource.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!UserDefinedPropertySource.IsSelectType())
					{
						UserDefinedPropertySource = objectDictionary[nRef] as IfcLabel;
					}
					else
					{
						UserDefinedPropertySource = new IfcLabel(nRef);
						UserDefinedPropertySource.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					UserDefinedPropertySource = null;
				}
			}
			if (ThermalLoadType != null && ThermalLoadType.IsReference())
			{
				nRef = ThermalLoadType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!ThermalLoadType.IsSelectType())
					{
						ThermalLoadType = objectDictionary[nRef] as IfcThermalLoadTypeEnum;
					}
					else
					{
						ThermalLoadType = new IfcThermalLoadTypeEnum(nRef);
						ThermalLoadType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ThermalLoadType = null;
				}
			}
		}
		/// <summary>
		/// Reads attributes in file order from one shared position. The base call consumes the
		/// inherited attributes first, then each generator below reads one attribute and moves
		/// position on. The assignment order must match the entity's attribute order, or every
		/// later value is read from the wrong token.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			// With no tokens, nothing is read and position does not move.
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			ApplicableValueRatio = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			ThermalLoadSource = (IfcThermalLoadSourceEnum)IfcThermalLoadSourceEnum.GenerateIfcThermalLoadSourceEnumFromEntityTokenList(entityTokens, ref position);
			PropertySource = (IfcPropertySourceEnum)IfcPropertySourceEnum.GenerateIfcPropertySourceEnumFromEntityTokenList(entityTokens, ref position);
			SourceDescription = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
			MaximumValue = (IfcPowerMeasure)IfcPowerMeasure.GenerateIfcPowerMeasureFromEntityTokenList(entityTokens, ref position);
			// MaximumValue and MinimumValue use the same generator, so only their order in the
			// token list tells them apart.
			MinimumValue = (IfcPowerMeasure)IfcPowerMeasure.GenerateIfcPowerMeasureFromEntityTokenList(entityTokens, ref position);
			ThermalLoadTimeSeriesValues = (IfcTimeSeries)IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position);
			UserDefinedThermalLoadSource = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			UserDefinedPropertySource = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			ThermalLoadType = (IfcThermalLoadTypeEnum)IfcThermalLoadTypeEnum.GenerateIfcThermalLoadTypeEnumFromEntityTokenList(entityTokens, ref position);
		}
		/// <summary>
		/// Parses one entity starting at position and leaves position after what it consumed. An
		/// optional token is skipped and yields null, and a reference token yields a placeholder.
		/// Otherwise the entity name, or nothing, must be followed by the token list that holds the
		/// attributes.
		/// </summary>
		public static IFCBasicObject GenerateIfcSpaceThermalLoadPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Running past the end returns null without moving position.
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);

			// The name token only marks what follows; stepping past it makes the next token the
			// attribute list.
			if (sBlockName == "IFCSPACETHERMALLOADPROPERTIES")
			{
				position++;
			}
			else
			{
				// When the name does not match, a token that carries an object index of 0 or more
				// is treated as a reference, consumed and turned into a placeholder; anything else
				// falls through and must be the attribute list itself.
				int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
				if (nRef >= 0)
				{
					position++;
					return new IfcSpaceThermalLoadProperties(new IFCObjectReference(nRef));
				}
			}

			// If the token here is not a list, null is returned and this token is not consumed,
			// although a matched name token before it already was.
			IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
			if (tl == null) { return null; }

			IfcSpaceThermalLoadProperties oObj = new IfcSpaceThermalLoadProperties(index);
			position++;
			// The children are read with their own counter starting at 0, so the outer position
			// moves by only one for the whole list.
			int iPosition = 0;
			oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
			return oObj;
		}
	}
}
