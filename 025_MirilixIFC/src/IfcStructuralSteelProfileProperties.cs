/*
 * Extends the structural profile parse with four steel-specific measures that are read after all
 * the inherited ones. GenerateMembersFromEntityTokens first lets IfcStructuralProfileProperties
 * read the general and structural attributes, then takes two shear areas and two plastic shape
 * factors from the same cursor. ResolveReferences likewise resolves the inherited measures before
 * its own. The static factory builds this class when the type name is its own or when the token is
 * an attribute list.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcStructuralSteelProfileProperties : IfcStructuralProfileProperties
	{
		public IfcStructuralSteelProfileProperties(int index = -1) : base(index)
		{
		}

		public IfcStructuralSteelProfileProperties(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		// IfcAreaMeasure
		public IfcAreaMeasure ShearAreaZ { get; set; }

		// IfcAreaMeasure
		public IfcAreaMeasure ShearAreaY { get; set; }

		// IfcPositiveRatioMeasure
		public IfcPositiveRatioMeasure PlasticShapeFactorY { get; set; }

		// IfcPositiveRatioMeasure
		public IfcPositiveRatioMeasure PlasticShapeFactorZ { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens is null)
				return;

			// The base reads its sixteen measures after its own base attributes, so position
			// arrives here just after CentreOfGravityInY, and these four reads must stay last.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Z again precedes Y for the shear areas, matching the token order.
			ShearAreaZ = (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position);

			ShearAreaY = (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position);

			// The direct casts throw if the factory returns another class, and a null result is
			// kept as null.
			PlasticShapeFactorY = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);

			PlasticShapeFactorZ = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Apart from the type name and the class it builds, this factory has the same steps as the
		/// parent's, so a change to the token rules has to be made in each.
		/// </summary>
		public static IFCBasicObject GenerateIfcStructuralSteelProfilePropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenData = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenData);
			if (type == "IFCSTRUCTURALSTEELPROFILEPROPERTIES")
			{
				++position;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenData);
				if (refIndex >= 0)
				{
					++position;
					return new IfcStructuralSteelProfileProperties(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
				return null;

			IfcStructuralSteelProfileProperties member = new IfcStructuralSteelProfileProperties(index);
			++position;
			int containedTokenCount = 0;
			member.GenerateMembersFromEntityTokens(tokenList.Children, ref containedTokenCount);
			return member;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary is null)
				return;

			// Calling the base first resolves all sixteen inherited measures before the four added
			// here.
			base.ResolveReferences(objectDictionary);

			int refIndex = 0;
			// Each of the four blocks sets its property to null when the index is missing, takes
			// the dictionary entry through an as cast otherwise, or rebuilds and resolves a select
			// value.
			if (ShearAreaZ is not null && ShearAreaZ.IsReference())
			{
				refIndex = ShearAreaZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ShearAreaZ.IsSelectType())
					{
						ShearAreaZ = objectDictionary[refIndex] as IfcAreaMeasure;
					}
					else
					{
						ShearAreaZ = new IfcAreaMeasure(refIndex);
						ShearAreaZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					ShearAreaZ = null;
			}

			if (ShearAreaY is not null && ShearAreaY.IsReference())
			{
				refIndex = ShearAreaY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ShearAreaY.IsSelectType())
					{
						ShearAreaY = objectDictionary[refIndex] as IfcAreaMeasure;
					}
					else
					{
						ShearAreaY = new IfcAreaMeasure(refIndex);
						ShearAreaY.ResolveReferences(objectDictionary);
					}   
				}
				else
					ShearAreaY = null;
			}

			if (PlasticShapeFactorY is not null && PlasticShapeFactorY.IsReference())
			{
				refIndex = PlasticShapeFactorY.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PlasticShapeFactorY.IsSelectType())
					{
						PlasticShapeFactorY = objectDictionary[refIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						// The select branch passes refIndex as the index of the new measure before
						// resolving it.
						PlasticShapeFactorY = new IfcPositiveRatioMeasure(refIndex);
						PlasticShapeFactorY.ResolveReferences(objectDictionary);
					}   
				}
				else
					PlasticShapeFactorY = null;
			}

			if (PlasticShapeFactorZ is not null && PlasticShapeFactorZ.IsReference())
			{
				refIndex = PlasticShapeFactorZ.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PlasticShapeFactorZ.IsSelectType())
					{
						PlasticShapeFactorZ = objectDictionary[refIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						PlasticShapeFactorZ = new IfcPositiveRatioMeasure(refIndex);
						PlasticShapeFactorZ.ResolveReferences(objectDictionary);
					}   
				}
				else
					PlasticShapeFactorZ = null;
			}
		}
	}
}
