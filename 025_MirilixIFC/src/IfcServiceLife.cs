using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	/// <summary>
	/// IfcServiceLife, defined in IFC 4.3.
	/// </summary>
	public class IfcServiceLife : IfcControl
	{
		/// <summary>
		/// The ServiceLifeType attribute for IfcServiceLife.
		/// </summary>
		public IfcServiceLifeTypeEnum ServiceLifeType { get; set; }
		/// <summary>
		/// The ServiceLifeDuration attribute for IfcServiceLife.
		/// </summary>
		public IfcTimeMeasure ServiceLifeDuration { get; set; }

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		public IfcServiceLife(int index = -1)
			: base(index)
		{
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="objectReference">The IFC object reference for the definition.</param>
		public IfcServiceLife(IFCObjectReference objectReference)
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

			// Inherited attributes come first in the token list, so the base must consume them
			// before this type's own attributes.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Order must match the attribute order in the file: service life type, then duration;
			// each call advances position by its own tokens.
			ServiceLifeType = IfcServiceLifeTypeEnum.GenerateIfcServiceLifeTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcServiceLifeTypeEnum;
			ServiceLifeDuration = IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position) as IfcTimeMeasure;
		}

		/// <summary>
		/// A static factory method based upon a list of IFCEntityTokens.
		/// </summary>
		/// <param name="entityTokens">The associated IFCEntityTokens (parsed from the part21 file).</param>
		/// <param name="position">Current position in the entity token list.</param>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		/// <returns>An IFC object.</returns>
		public static IFCBasicObject GenerateIfcServiceLifeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position,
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
			// The typed form skips its type-name token; otherwise the current token must already
			// be the attribute list.
			if (objectDefType == "IFCSERVICELIFE")
				position++;
			else
			{
				int objectRefIndex = IFCDataTransformation.GetReferenceIndex(objectDef);
				if (objectRefIndex >= 0)
				{
					position++;
					// References are returned unpopulated and filled in by ResolveReferences
					// later.
					return new IfcServiceLife(new IFCObjectReference(objectRefIndex));
				}
			}
			// If the token here is not a list, null is returned and position is left at that
			// token.
			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (entityList == null)
				return null;
			IfcServiceLife newObject = new IfcServiceLife(index);
			// Advances past the whole attribute list before its children are parsed with a
			// separate index.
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
			// Base attributes are resolved first, in the same order they were parsed.
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			// Only placeholder references need lookup; values parsed inline are left untouched.
			if (ServiceLifeType != null && ServiceLifeType.IsReference())
			{
				referenceIndex = ServiceLifeType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// Non-select types take the dictionary object directly; the cast yields null
					// if the entry has another type.
					if (!ServiceLifeType.IsSelectType())
						ServiceLifeType = objectDictionary[referenceIndex] as IfcServiceLifeTypeEnum;
					else
					{
						// Select types get a fresh object that resolves its own references from
						// the dictionary.
						ServiceLifeType = new IfcServiceLifeTypeEnum(referenceIndex);
						ServiceLifeType.ResolveReferences(objectDictionary);
					}
				}
				else
					ServiceLifeType = null;
			}
			if (ServiceLifeDuration != null && ServiceLifeDuration.IsReference())
			{
				referenceIndex = ServiceLifeDuration.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!ServiceLifeDuration.IsSelectType())
						ServiceLifeDuration = objectDictionary[referenceIndex] as IfcTimeMeasure;
					else
					{
						ServiceLifeDuration = new IfcTimeMeasure(referenceIndex);
						ServiceLifeDuration.ResolveReferences(objectDictionary);
					}
				}
				else
					ServiceLifeDuration = null;
			}
		}
	}
}
