/*
 * Builds a structural profile properties object from a parsed entity token list, then swaps
 * reference placeholders in its sixteen measure properties for the objects they point to. The
 * static factory looks at the token at the current position. An optional token gives null, a bare
 * reference gives an object holding only the reference index, and a token list gives a new
 * instance whose attributes GenerateMembersFromEntityTokens reads in order. ResolveReferences only
 * replaces a reference whose index is already a key in the dictionary it receives, so that
 * dictionary must be filled before it runs.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	/// <summary>
	/// Adds sixteen section measures to the attributes inherited from IfcGeneralProfileProperties;
	/// ResolveReferences sets any of them to null when its reference index is missing from the
	/// dictionary.
	/// </summary>
	public class IfcStructuralProfileProperties : IfcGeneralProfileProperties
	{
		/// <summary>
		/// The index is forwarded to the base unchanged; the factory passes its own index argument
		/// here when it builds a full instance from a token list.
		/// </summary>
		public IfcStructuralProfileProperties(int index = -1) : base(index)
		{
		}

		/// <summary>
		/// Used by the factory when the token is only a reference; none of the measures are read
		/// for an object built this way.
		/// </summary>
		public IfcStructuralProfileProperties(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		// IfcMomentOfInertiaMeasure
		public IfcMomentOfInertiaMeasure TorsionalConstantX { get; set; }

		// IfcMomentOfInertiaMeasure
		public IfcMomentOfInertiaMeasure MomentOfInertiaYZ { get; set; }

		// IfcMomentOfInertiaMeasure
		public IfcMomentOfInertiaMeasure MomentOfInertiaY { get; set; }

		// IfcMomentOfInertiaMeasure
		public IfcMomentOfInertiaMeasure MomentOfInertiaZ { get; set; }

		// IfcWarpingConstantMeasure
		public IfcWarpingConstantMeasure WarpingConstant { get; set; }

		// IfcLengthMeasure
		public IfcLengthMeasure ShearCentreZ { get; set; }

		// IfcLengthMeasure
		public IfcLengthMeasure ShearCentreY { get; set; }

		// IfcAreaMeasure
		public IfcAreaMeasure ShearDeformationAreaZ { get; set; }

		// IfcAreaMeasure
		public IfcAreaMeasure ShearDeformationAreaY { get; set; }

		// IfcSectionModulusMeasure
		public IfcSectionModulusMeasure MaximumSectionModulusY { get; set; }

		// IfcSectionModulusMeasure
		public IfcSectionModulusMeasure MinimumSectionModulusY { get; set; }

		// IfcSectionModulusMeasure
		public IfcSectionModulusMeasure MaximumSectionModulusZ { get; set; }

		// IfcSectionModulusMeasure
		public IfcSectionModulusMeasure MinimumSectionModulusZ { get; set; }

		// IfcSectionModulusMeasure
		public IfcSectionModulusMeasure TorsionalSectionModulus { get; set; }

		// IfcLengthMeasure
		public IfcLengthMeasure CentreOfGravityInX { get; set; }

		// IfcLengthMeasure
		public IfcLengthMeasure CentreOfGravityInY { get; set; }

		/// <summary>
		/// Reads attributes in sequence from one shared cursor. Each Generate call consumes tokens
		/// at position and advances it, so the assignment order here must match the attribute order
		/// of the entity's token list. Swapping two lines would shift every later value into the
		/// wrong property.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens is null)
				return;

			// The inherited attributes come first in the token list, so the base reads them and
			// leaves position at the first attribute of this class; if the base consumed three
			// tokens starting at 0, TorsionalConstantX would be read from index 3.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// A direct cast, unlike the as casts in ResolveReferences, throws if the returned
			// object is not an IfcMomentOfInertiaMeasure; a null result passes through as null.
			TorsionalConstantX = (IfcMomentOfInertiaMeasure)IfcMomentOfInertiaMeasure.GenerateIfcMomentOfInertiaMeasureFromEntityTokenList(entityTokens, ref position);

			MomentOfInertiaYZ = (IfcMomentOfInertiaMeasure)IfcMomentOfInertiaMeasure.GenerateIfcMomentOfInertiaMeasureFromEntityTokenList(entityTokens, ref position);

			MomentOfInertiaY = (IfcMomentOfInertiaMeasure)IfcMomentOfInertiaMeasure.GenerateIfcMomentOfInertiaMeasureFromEntityTokenList(entityTokens, ref position);

			MomentOfInertiaZ = (IfcMomentOfInertiaMeasure)IfcMomentOfInertiaMeasure.GenerateIfcMomentOfInertiaMeasureFromEntityTokenList(entityTokens, ref position);

			WarpingConstant = (IfcWarpingConstantMeasure)IfcWarpingConstantMeasure.GenerateIfcWarpingConstantMeasureFromEntityTokenList(entityTokens, ref position);

			// ShearCentreZ is read before ShearCentreY, and the shear deformation areas below keep
			// the same Z-then-Y order, because the property order follows the token order.
			ShearCentreZ = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);

			ShearCentreY = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);

			ShearDeformationAreaZ = (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position);

			ShearDeformationAreaY = (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position);

			MaximumSectionModulusY = (IfcSectionModulusMeasure)IfcSectionModulusMeasure.GenerateIfcSectionModulusMeasureFromEntityTokenList(entityTokens, ref position);

			MinimumSectionModulusY = (IfcSectionModulusMeasure)IfcSectionModulusMeasure.GenerateIfcSectionModulusMeasureFromEntityTokenList(entityTokens, ref position);

			MaximumSectionModulusZ = (IfcSectionModulusMeasure)IfcSectionModulusMeasure.GenerateIfcSectionModulusMeasureFromEntityTokenList(entityTokens, ref position);

			MinimumSectionModulusZ = (IfcSectionModulusMeasure)IfcSectionModulusMeasure.GenerateIfcSectionModulusMeasureFromEntityTokenList(entityTokens, ref position);

			TorsionalSectionModulus = (IfcSectionModulusMeasure)IfcSectionModulusMeasure.GenerateIfcSectionModulusMeasureFromEntityTokenList(entityTokens, ref position);

			CentreOfGravityInX = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);

			// After this read, position points past the sixteenth measure, which is where a
			// subclass such as IfcStructuralSteelProfileProperties begins reading its own
			// attributes.
			CentreOfGravityInY = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Reads one attribute or entity from entityTokens at position and returns null, a
		/// reference-only object or a filled instance. Position is advanced past whatever was
		/// consumed so the caller's next read starts at the right token.
		/// </summary>
		public static IFCBasicObject GenerateIfcStructuralProfilePropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Null or exhausted input returns null without moving position.
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			// An optional token still occupies one slot, so position moves past it even though no
			// object is produced.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenData = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenData);
			// A matching type name is a separate token ahead of the attribute list, and stepping
			// over it makes position point at that list; for tokens [name, list] starting at 0,
			// position becomes 1 here and 2 once the list is taken.
			if (type == "IFCSTRUCTURALPROFILEPROPERTIES")
			{
				++position;
			}
			else
			{
				// Any other token is tried as a reference. A non-negative index such as 12 yields
				// an object holding only IFCObjectReference(12) and consumes that single token,
				// while a negative index leaves the same token to be examined as an attribute
				// list.
				int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenData);
				if (refIndex >= 0)
				{
					++position;
					return new IfcStructuralProfileProperties(new IFCObjectReference(refIndex));
				}
			}

			// A token that is not an IFCEntityTokenList ends parsing with null without advancing
			// past it, though position may already have moved past a matching type name.
			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
				return null;

			IfcStructuralProfileProperties member = new IfcStructuralProfileProperties(index);
			++position;
			// The children are parsed with their own cursor starting at 0, so the outer position
			// moves by only one for the whole list, however many attributes it holds.
			int containedTokenCount = 0;
			member.GenerateMembersFromEntityTokens(tokenList.Children, ref containedTokenCount);
			return member;
		}

		/// <summary>
		/// Replaces each measure that is still only a reference with an object from
		/// objectDictionary, after letting the base resolve the inherited attributes; measures that
		/// are null or not references are left as they are.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary is null)
				return;

			base.ResolveReferences(objectDictionary);

			// refIndex is shared by every block below, and each block assigns it before reading
			// it.
			int refIndex = 0;
			// Each block follows the same three-way rule: an index missing from the dictionary
			// sets the property to null, a non-select value takes the dictionary entry, and a
			// select value is rebuilt and resolved recursively.
			if (TorsionalConstantX is not null && TorsionalConstantX.IsReference())
			{
				refIndex = TorsionalConstantX.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!TorsionalConstantX.IsSelectType())
					{
						// The as cast gives null when the dictionary entry is not an
						// IfcMomentOfInertiaMeasure, so an entry of another type leaves the
						// property null instead of throwing.
						TorsionalConstantX = objectDictionary[refIndex] as IfcMomentOfInertiaMeasure;
					}
					else
					{
						// For a select type, a new measure is built with refIndex as its
						// constructor index and then resolves its own references against the same
						// dictionary.
						TorsionalConstantX = new IfcMomentOfInertiaMeasure(refIndex);
						TorsionalConstantX.ResolveReferences(objectDictionary);
					}   
				}
				else
					TorsionalConstantX = null;
			}

			if (MomentOfInertiaYZ is not null && MomentOfInertiaYZ.IsReference())
			{
				refIndex = MomentOfInertiaYZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MomentOfInertiaYZ.IsSelectType())
					{
						MomentOfInertiaYZ = objectDictionary[refIndex] as IfcMomentOfInertiaMeasure;
					}
					else
					{
						MomentOfInertiaYZ = new IfcMomentOfInertiaMeasure(refIndex);
						MomentOfInertiaYZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					MomentOfInertiaYZ = null;
			}

			if (MomentOfInertiaY is not null && MomentOfInertiaY.IsReference())
			{
				refIndex = MomentOfInertiaY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MomentOfInertiaY.IsSelectType())
					{
						MomentOfInertiaY = objectDictionary[refIndex] as IfcMomentOfInertiaMeasure;
					}
					else
					{
						MomentOfInertiaY = new IfcMomentOfInertiaMeasure(refIndex);
						MomentOfInertiaY.ResolveReferences(objectDictionary);
					}   
				}
				else
					MomentOfInertiaY = null;
			}

			if (MomentOfInertiaZ is not null && MomentOfInertiaZ.IsReference())
			{
				refIndex = MomentOfInertiaZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MomentOfInertiaZ.IsSelectType())
					{
						MomentOfInertiaZ = objectDictionary[refIndex] as IfcMomentOfInertiaMeasure;
					}
					else
					{
						MomentOfInertiaZ = new IfcMomentOfInertiaMeasure(refIndex);
						MomentOfInertiaZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					MomentOfInertiaZ = null;
			}

			if (WarpingConstant is not null && WarpingConstant.IsReference())
			{
				refIndex = WarpingConstant.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!WarpingConstant.IsSelectType())
					{
						WarpingConstant = objectDictionary[refIndex] as IfcWarpingConstantMeasure;
					}
					else
					{
						WarpingConstant = new IfcWarpingConstantMeasure(refIndex);
						WarpingConstant.ResolveReferences(objectDictionary);
					}   
				}
				else
					WarpingConstant = null;
			}

			if (ShearCentreZ is not null && ShearCentreZ.IsReference())
			{
				refIndex = ShearCentreZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ShearCentreZ.IsSelectType())
					{
						ShearCentreZ = objectDictionary[refIndex] as IfcLengthMeasure;
					}
					else
					{
						ShearCentreZ = new IfcLengthMeasure(refIndex);
						ShearCentreZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					ShearCentreZ = null;
			}

			if (ShearCentreY is not null && ShearCentreY.IsReference())
			{
				refIndex = ShearCentreY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ShearCentreY.IsSelectType())
					{
						ShearCentreY = objectDictionary[refIndex] as IfcLengthMeasure;
					}
					else
					{
						ShearCentreY = new IfcLengthMeasure(refIndex);
						ShearCentreY.ResolveReferences(objectDictionary);
					}   
				}
				else
					ShearCentreY = null;
			}

			if (ShearDeformationAreaZ is not null && ShearDeformationAreaZ.IsReference())
			{
				refIndex = ShearDeformationAreaZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ShearDeformationAreaZ.IsSelectType())
					{
						ShearDeformationAreaZ = objectDictionary[refIndex] as IfcAreaMeasure;
					}
					else
					{
						ShearDeformationAreaZ = new IfcAreaMeasure(refIndex);
						ShearDeformationAreaZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					ShearDeformationAreaZ = null;
			}

			if (ShearDeformationAreaY is not null && ShearDeformationAreaY.IsReference())
			{
				refIndex = ShearDeformationAreaY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ShearDeformationAreaY.IsSelectType())
					{
						ShearDeformationAreaY = objectDictionary[refIndex] as IfcAreaMeasure;
					}
					else
					{
						ShearDeformationAreaY = new IfcAreaMeasure(refIndex);
						ShearDeformationAreaY.ResolveReferences(objectDictionary);
					}   
				}
				else
					ShearDeformationAreaY = null;
			}

			if (MaximumSectionModulusY is not null && MaximumSectionModulusY.IsReference())
			{
				refIndex = MaximumSectionModulusY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MaximumSectionModulusY.IsSelectType())
					{
						MaximumSectionModulusY = objectDictionary[refIndex] as IfcSectionModulusMeasure;
					}
					else
					{
						MaximumSectionModulusY = new IfcSectionModulusMeasure(refIndex);
						MaximumSectionModulusY.ResolveReferences(objectDictionary);
					}   
				}
				else
					MaximumSectionModulusY = null;
			}

			if (MinimumSectionModulusY is not null && MinimumSectionModulusY.IsReference())
			{
				refIndex = MinimumSectionModulusY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MinimumSectionModulusY.IsSelectType())
					{
						MinimumSectionModulusY = objectDictionary[refIndex] as IfcSectionModulusMeasure;
					}
					else
					{
						MinimumSectionModulusY = new IfcSectionModulusMeasure(refIndex);
						MinimumSectionModulusY.ResolveReferences(objectDictionary);
					}   
				}
				else
					MinimumSectionModulusY = null;
			}

			if (MaximumSectionModulusZ is not null && MaximumSectionModulusZ.IsReference())
			{
				refIndex = MaximumSectionModulusZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MaximumSectionModulusZ.IsSelectType())
					{
						MaximumSectionModulusZ = objectDictionary[refIndex] as IfcSectionModulusMeasure;
					}
					else
					{
						MaximumSectionModulusZ = new IfcSectionModulusMeasure(refIndex);
						MaximumSectionModulusZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					MaximumSectionModulusZ = null;
			}

			if (MinimumSectionModulusZ is not null && MinimumSectionModulusZ.IsReference())
			{
				refIndex = MinimumSectionModulusZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MinimumSectionModulusZ.IsSelectType())
					{
						MinimumSectionModulusZ = objectDictionary[refIndex] as IfcSectionModulusMeasure;
					}
					else
					{
						MinimumSectionModulusZ = new IfcSectionModulusMeasure(refIndex);
						MinimumSectionModulusZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					MinimumSectionModulusZ = null;
			}

			if (TorsionalSectionModulus is not null && TorsionalSectionModulus.IsReference())
			{
				refIndex = TorsionalSectionModulus.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!TorsionalSectionModulus.IsSelectType())
					{
						TorsionalSectionModulus = objectDictionary[refIndex] as IfcSectionModulusMeasure;
					}
					else
					{
						TorsionalSectionModulus = new IfcSectionModulusMeasure(refIndex);
						TorsionalSectionModulus.ResolveReferences(objectDictionary);
					}   
				}
				else
					TorsionalSectionModulus = null;
			}

			if (CentreOfGravityInX is not null && CentreOfGravityInX.IsReference())
			{
				refIndex = CentreOfGravityInX.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!CentreOfGravityInX.IsSelectType())
					{
						CentreOfGravityInX = objectDictionary[refIndex] as IfcLengthMeasure;
					}
					else
					{
						CentreOfGravityInX = new IfcLengthMeasure(refIndex);
						CentreOfGravityInX.ResolveReferences(objectDictionary);
					}   
				}
				else
					CentreOfGravityInX = null;
			}

			// This is the last property handled; a property added to the class without a matching
			// block here is never resolved.
			if (CentreOfGravityInY is not null && CentreOfGravityInY.IsReference())
			{
				refIndex = CentreOfGravityInY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!CentreOfGravityInY.IsSelectType())
					{
						CentreOfGravityInY = objectDictionary[refIndex] as IfcLengthMeasure;
					}
					else
					{
						CentreOfGravityInY = new IfcLengthMeasure(refIndex);
						CentreOfGravityInY.ResolveReferences(objectDictionary);
					}   
				}
				else
					CentreOfGravityInY = null;
			}

		}
	}
}
