/*
 * Builds a building storey from a parsed entity token stream, and later replaces its reference
 * placeholders with the real objects. The static generator looks at the token at the current
 * position and decides whether it is an optional marker, a bare reference or an inline entity. For
 * an inline entity it passes the nested list's children to the member reader. That reader runs the
 * base class reading first and then reads Elevation, all from one shared position.
 * ResolveReferences runs once a dictionary from index to object exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcBuildingStorey : IfcSpatialStructureElement
	{
		public IfcBuildingStorey(int index = -1) : base(index)
		{
		}

		public IfcBuildingStorey(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcLengthMeasure Elevation { get; set; }

		/// <summary>
		/// Base attributes come before Elevation in the same token list, and position is shared
		/// between the calls, so reordering these calls would shift every field that follows.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			Elevation = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcBuildingStoreyFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// When the list is missing or exhausted, this returns null and leaves position where
			// it was. An optional marker is consumed and also gives null.
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}
			
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string bufferString = entityTokens[position].EntityTokenBuffer;
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			if (entityTypeString == "IFCBUILDINGSTOREY")
			{
				++position;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				// A non-negative index marks a reference. The result is a placeholder that carries
				// only that index; for example, index 12 gives an object whose ObjectReference is
				// 12, to be filled in by ResolveReferences.
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcBuildingStorey(new IFCObjectReference(refIndex));
				}
			}
			    
			// This is reached either after the type name token was consumed, or with position
			// unchanged when the token was neither a type name nor a reference. Either way, the
			// current token must be a nested list. For example, a type name at 0 and a list at 1
			// leaves position at 2.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcBuildingStorey newObj = new IfcBuildingStorey(index);
			++position;

			// Members are read from the nested children with a fresh index starting at 0, not with
			// the outer position.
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
			int refIndex = 0;
			
			// Only a placeholder is replaced. If the key is present, a non-select type takes the
			// stored object, or null when that object is not an IfcLengthMeasure. A select type
			// gets a new instance built with refIndex and resolved in turn. A missing key clears
			// Elevation.
			if (Elevation != null && Elevation.IsReference())
			{
				refIndex = Elevation.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!Elevation.IsSelectType())
					{
						Elevation = objectDictionary[refIndex] as IfcLengthMeasure;
					}
					else
					{
						Elevation = new IfcLengthMeasure(refIndex);
						Elevation.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					Elevation = null;
				}
			}
		}
	}
}
