using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	/// <summary>
	/// IfcServiceLifeFactor, defined in IFC 4.3.
	/// </summary>
	public class IfcServiceLifeFactor : IfcPropertySetDefinition
	{
		/// <summary>
		/// The PredefinedType attribute for IfcServiceLifeFactor.
		/// </summary>
		public IfcServiceLifeFactorTypeEnum PredefinedType { get; set; }
		/// <summary>
		/// The UpperValue attribute for IfcServiceLifeFactor.
		/// </summary>
		public IfcMeasureValue UpperValue { get; set; }
		/// <summary>
		/// The MostUsedValue attribute for IfcServiceLifeFactor.
		/// </summary>
		public IfcMeasureValue MostUsedValue { get; set; }
		/// <summary>
		/// The LowerValue attribute for IfcServiceLifeFactor.
		/// </summary>
		public IfcMeasureValue LowerValue { get; set; }

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		public IfcServiceLifeFactor(int index = -1)
			: base(index)
		{
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="objectReference">The IFC object reference for the definition.</param>
		public IfcServiceLifeFactor(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}

		/// <summary>
		/// Gets the members from a part21 parsed entity token list.
		/// </summary>
		/// <param name="entityTokens">The part21 entity tokens.</param>
		/// <param name="position">The current entity token list position.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Base attributes occupy the first tokens, so they must be read before PredefinedType.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Attribute order is fixed: PredefinedType, UpperValue, MostUsedValue, LowerValue;
			// reordering these calls would assign values to the wrong fields.
			PredefinedType = IfcServiceLifeFactorTypeEnum.GenerateIfcServiceLifeFactorTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcServiceLifeFactorTypeEnum;
			// Each measure call consumes its own tokens, including an optional marker that leaves
			// the field null.
			UpperValue = IfcMeasureValue.GenerateIfcMeasureValueFromEntityTokenList(entityTokens, ref position) as IfcMeasureValue;
			MostUsedValue = IfcMeasureValue.GenerateIfcMeasureValueFromEntityTokenList(entityTokens, ref position) as IfcMeasureValue;
			LowerValue = IfcMeasureValue.GenerateIfcMeasureValueFromEntityTokenList(entityTokens, ref position) as IfcMeasureValue;
		}

		/// <summary>
		/// A static factory method based upon a list of IFCEntityTokens.
		/// </summary>
		/// <param name="entityTokens">The associated IFCEntityTokens (parsed from the part21 file).</param>
		/// <param name="position">Current position in the entity token list.</param>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		/// <returns>An IFC object.</returns>
		public static IFCBasicObject GenerateIfcServiceLifeFactorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position,
			int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			string objectDef = entityTokens[position].EntityTokenBuffer;
			string objectDefType = IFCDataTransformation.GetType(objectDef);
			// The typed form consumes its type-name token; otherwise a "#n" reference or a bare
			// attribute list is expected.
			if (objectDefType == "IFCSERVICELIFEFACTOR")
				position++;
			else
			{
				int objectRefIndex = IFCDataTransformation.GetReferenceIndex(objectDef);
				if (objectRefIndex >= 0)
				{
					position++;
					return new IfcServiceLifeFactor(new IFCObjectReference(objectRefIndex));
				}
			}
			// A non-list token here yields null without advancing position.
			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (entityList == null)
				return null;
			IfcServiceLifeFactor newObject = new IfcServiceLifeFactor(index);
			// Steps past the attribute list; its children are parsed with their own index from
			// zero.
			position++;
			int listPosition = 0;
			newObject.GenerateMembersFromEntityTokens(entityList.Children, ref listPosition);
			return newObject;
		}

		/// <summary>
		/// Resolves a reference to an actual referenced value, e.g <c>#101;</c> to the actual
		/// object indexed by <c>#101</c> in the file.
		/// </summary>
		/// <param name="objectDictionary">A dictionary of referenced objects found in the part21 file.</param>
		/// <remarks>Note that in some instances, references to dependent objects cannot be
		/// resolved until other additional references are resolved, so this function
		/// may require multiple passes over the unknown entities.</remarks>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;
			// Inherited references are resolved before this type's four attributes.
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			// Only unresolved references are looked up; inline values keep their parsed content.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// For non-select types the dictionary entry replaces the placeholder; a type
					// mismatch makes the cast null.
					if (!PredefinedType.IsSelectType())
						PredefinedType = objectDictionary[referenceIndex] as IfcServiceLifeFactorTypeEnum;
					else
					{
						// Select types are rebuilt from the index and resolve their own nested
						// references.
						PredefinedType = new IfcServiceLifeFactorTypeEnum(referenceIndex);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
					PredefinedType = null;
			}
			// The three measure values are resolved independently; one failing lookup does not
			// affect the others.
			if (UpperValue != null && UpperValue.IsReference())
			{
				referenceIndex = UpperValue.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!UpperValue.IsSelectType())
						UpperValue = objectDictionary[referenceIndex] as IfcMeasureValue;
					else
					{
						UpperValue = new IfcMeasureValue(referenceIndex);
						UpperValue.ResolveReferences(objectDictionary);
					}
				}
				else
					UpperValue = null;
			}
			if (MostUsedValue != null && MostUsedValue.IsReference())
			{
				referenceIndex = MostUsedValue.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!MostUsedValue.IsSelectType())
						MostUsedValue = objectDictionary[referenceIndex] as IfcMeasureValue;
					else
					{
						MostUsedValue = new IfcMeasureValue(referenceIndex);
						MostUsedValue.ResolveReferences(objectDictionary);
					}
				}
				else
					MostUsedValue = null;
			}
			if (LowerValue != null && LowerValue.IsReference())
			{
				referenceIndex = LowerValue.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!LowerValue.IsSelectType())
						LowerValue = objectDictionary[referenceIndex] as IfcMeasureValue;
					else
					{
						LowerValue = new IfcMeasureValue(referenceIndex);
						LowerValue.ResolveReferences(objectDictionary);
					}
				}
				else
					LowerValue = null;
			}
		}
	}
}
