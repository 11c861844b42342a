/*
 * Defines the failure connection condition entity, which extends the structural connection
 * condition with six force limits: tension and compression along X, Y and Z. The static generator
 * reads the entity from a token list, either as a placeholder that holds only a reference index or
 * as a full object whose attribute values sit in a nested token list.
 * GenerateMembersFromEntityTokens fills the inherited attributes first and then the six forces, in
 * order. ResolveReferences runs after parsing, once every object is in the dictionary, and swaps
 * each placeholder force for its target object.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Each force property may hold a parsed value, a placeholder carrying only a reference index,
	/// or null when the attribute was absent or could not be resolved.
	/// </summary>
	public class IfcFailureConnectionCondition : IfcStructuralConnectionCondition
	{
		public IfcFailureConnectionCondition(int index = -1)
			: base(index) { }

		public IfcFailureConnectionCondition(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFailureConnectionCondition

		public IfcForceMeasure TensionFailureX { get; set; }
		public IfcForceMeasure TensionFailureY { get; set; }
		public IfcForceMeasure TensionFailureZ { get; set; }
		public IfcForceMeasure CompressionFailureX { get; set; }
		public IfcForceMeasure CompressionFailureY { get; set; }
		public IfcForceMeasure CompressionFailureZ { get; set; }

		#endregion

		/// <summary>
		/// Entity attributes are positional, so the base class must consume its attributes before
		/// the six forces are read; position is shared by reference and ends just after the last
		/// token used.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The read order tension X, Y, Z then compression X, Y, Z must match the token order;
			// swapping two lines would store values under the wrong axis without any error.
			this.TensionFailureX = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position);
			this.TensionFailureY = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position);
			this.TensionFailureZ = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position);
			this.CompressionFailureX = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position);
			this.CompressionFailureY = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position);
			this.CompressionFailureZ = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Returns null when the list is null, the position is past the end, the token is optional
		/// or no attribute list is found. An optional token is still consumed, so the caller stays
		/// aligned with the next attribute.
		/// </summary>
		public static IFCBasicObject GenerateIfcFailureConnectionConditionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenBuffer = (string)entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(entityTokenBuffer);

			// We traverse all and collect all the members
			if (ifcType == "IFCFAILURECONNECTIONCONDITION")
			{
				// Skips the type-name token so that position points at the attribute list that
				// follows it.
				++position;
			}
			// 1. We might have a pure reference
			else 
			{
				// A token that is neither this type's name nor a reference falls through and is
				// itself tried as the attribute list. For example, if GetReferenceIndex returns 12
				// with position 5, position becomes 6 and a placeholder with reference index 12 is
				// returned.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFailureConnectionCondition(new IFCObjectReference(referenceIndex));
				}
			}

			// A null check on entityTokenList guards the case where the token at the current
			// position is not a list.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFailureConnectionCondition ifcFailureConnectionCondition = new IfcFailureConnectionCondition(index);
			// Position moves past the whole attribute list: a type name at 5 and its list at 6
			// leave position at 7. The list's children are then parsed with their own counter that
			// starts at 0.
			++position;

			int childPosition = 0;
			ifcFailureConnectionCondition.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFailureConnectionCondition;
		}

		/// <summary>
		/// Called with every parsed object keyed by reference index. The base class resolves the
		/// inherited attributes first.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			// IfcForceMeasure
			if (this.TensionFailureX != null && this.TensionFailureX.IsReference())
			{
				// Only placeholders are looked up; values that were parsed in place are left as
				// they are.
				referenceIndex = this.TensionFailureX.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.TensionFailureX.IsSelectType())
					{
						// The as cast stores null when the dictionary entry is not an
						// IfcForceMeasure.
						this.TensionFailureX = objectDictionary[referenceIndex] as IfcForceMeasure;
					}
					else
					{
						// For a select type, a new IfcForceMeasure is built with the reference
						// index as its own index, and it resolves its own references.
						this.TensionFailureX = new IfcForceMeasure(referenceIndex);
						this.TensionFailureX.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A reference with no dictionary entry clears the property instead of keeping
					// the placeholder.
					this.TensionFailureX = null;
				}
			}

			// IfcForceMeasure
			if (this.TensionFailureY != null && this.TensionFailureY.IsReference())
			{
				// The remaining five forces follow the same three outcomes: they are replaced from
				// the dictionary, rebuilt as a select and resolved, or set to null.
				referenceIndex = this.TensionFailureY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.TensionFailureY.IsSelectType())
					{
						this.TensionFailureY = objectDictionary[referenceIndex] as IfcForceMeasure;
					}
					else
					{
						this.TensionFailureY = new IfcForceMeasure(referenceIndex);
						this.TensionFailureY.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.TensionFailureY = null;
				}
			}

			// IfcForceMeasure
			if (this.TensionFailureZ != null && this.TensionFailureZ.IsReference())
			{
				referenceIndex = this.TensionFailureZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.TensionFailureZ.IsSelectType())
					{
						this.TensionFailureZ = objectDictionary[referenceIndex] as IfcForceMeasure;
					}
					else
					{
						this.TensionFailureZ = new IfcForceMeasure(referenceIndex);
						this.TensionFailureZ.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.TensionFailureZ = null;
				}
			}

			// IfcForceMeasure
			if (this.CompressionFailureX != null && this.CompressionFailureX.IsReference())
			{
				referenceIndex = this.CompressionFailureX.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.CompressionFailureX.IsSelectType())
					{
						this.CompressionFailureX = objectDictionary[referenceIndex] as IfcForceMeasure;
					}
					else
					{
						this.CompressionFailureX = new IfcForceMeasure(referenceIndex);
						this.CompressionFailureX.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.CompressionFailureX = null;
				}
			}

			// IfcForceMeasure
			if (this.CompressionFailureY != null && this.CompressionFailureY.IsReference())
			{
				referenceIndex = this.CompressionFailureY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.CompressionFailureY.IsSelectType())
					{
						this.CompressionFailureY = objectDictionary[referenceIndex] as IfcForceMeasure;
					}
					else
					{
						this.CompressionFailureY = new IfcForceMeasure(referenceIndex);
						this.CompressionFailureY.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.CompressionFailureY = null;
				}
			}

			// IfcForceMeasure
			if (this.CompressionFailureZ != null && this.CompressionFailureZ.IsReference())
			{
				referenceIndex = this.CompressionFailureZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.CompressionFailureZ.IsSelectType())
					{
						this.CompressionFailureZ = objectDictionary[referenceIndex] as IfcForceMeasure;
					}
					else
					{
						this.CompressionFailureZ = new IfcForceMeasure(referenceIndex);
						this.CompressionFailureZ.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.CompressionFailureZ = null;
				}
			}

		}
	}
}
