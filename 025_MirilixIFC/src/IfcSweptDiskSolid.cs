/*
 * Parses a swept disk solid from five attributes, a directrix curve, an outer and an inner radius,
 * and start and end parameters, then resolves each one that was read as a reference. The static
 * factory either returns a placeholder for a reference token or builds an instance and reads its
 * attribute list's children from index zero. GenerateMembersFromEntityTokens reads the attributes
 * by position after IfcSolidModel's own. ResolveReferences treats every attribute the same way: a
 * dictionary lookup and cast, a select-type rebuild, or null when the index is missing.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcSweptDiskSolid : IfcSolidModel
	{
		public IfcSweptDiskSolid(int index = -1) : base(index)
		{
		}

		public IfcSweptDiskSolid(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCurve Directrix { get; set; }

		public IfcPositiveLengthMeasure Radius { get; set; }

		/// <summary>
		/// InnerRadius uses the same measure type and factory as Radius; an optional token leaves
		/// it null.
		/// </summary>
		public IfcPositiveLengthMeasure InnerRadius { get; set; }

		public IfcParameterValue StartParam { get; set; }

		public IfcParameterValue EndParam { get; set; }

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Inherited attributes precede these five in the token list, so the base must read
			// them first.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The five reads share position, so their order must match the attribute order in the
			// token list; adding or dropping a read would shift every later attribute.
			Directrix = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
			Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			// A placeholder returned here is kept until ResolveReferences replaces it.
			InnerRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			// StartParam and EndParam follow the radii; optional tokens leave them null, and null
			// values are skipped when resolving.
			StartParam = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
			EndParam = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcSweptDiskSolidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			// An optional token is skipped and yields no solid.
			if (entityTokens[position].IsOptional())
			{
				position++;

				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			// A typed token is consumed and its attribute list is expected next; any other
			// non-reference token is treated as the list itself.
			if (type == "IFCSWEPTDISKSOLID")
			{
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					// A reference becomes a placeholder carrying only the index, to be replaced
					// during resolving.
					return new IfcSweptDiskSolid(new IFCObjectReference(referenceIndex));
				}
			}

			// A token that is not a list gives null and leaves position unchanged.
			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null)
				return null;

			IfcSweptDiskSolid iIfcSweptDiskSolid = new IfcSweptDiskSolid(index);
			position++;
			int newPosition = 0;
			// Only the single increment above moves the caller's position, because the children
			// are read with their own counter.
			iIfcSweptDiskSolid.GenerateMembersFromEntityTokens(list.Children, ref newPosition);
			return iIfcSweptDiskSolid;
		}

		#endregion IFC parser

		#region IFC resolve references

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			// The base resolves inherited attributes before the five below.
			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			// Each attribute is resolved on its own, so a missing index clears only that
			// attribute.
			if (Directrix != null && Directrix.IsReference())
			{
				referenceIndex = Directrix.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!Directrix.IsSelectType())
					{
						// The as cast yields null when the stored object is not a curve.
						Directrix = objectDictionary[referenceIndex] as IfcCurve;
					}
					else
					{
						// A select type is rebuilt from the reference index and resolved
						// recursively rather than taken from the dictionary.
						Directrix = new IfcCurve(referenceIndex);
						Directrix.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					Directrix = null;
				}
			}

			if (Radius != null && Radius.IsReference())
			{
				referenceIndex = Radius.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!Radius.IsSelectType())
					{
						// If Radius and InnerRadius reference the same index and are not select
						// types, both end up pointing to the same stored object.
						Radius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						Radius = new IfcPositiveLengthMeasure(referenceIndex);
						Radius.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					Radius = null;
				}
			}

			if (InnerRadius != null && InnerRadius.IsReference())
			{
				referenceIndex = InnerRadius.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!InnerRadius.IsSelectType())
					{
						InnerRadius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						// A select type is rebuilt here as well, so InnerRadius never shares an
						// instance with Radius on this path.
						InnerRadius = new IfcPositiveLengthMeasure(referenceIndex);
						InnerRadius.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					InnerRadius = null;
				}
			}

			if (StartParam != null && StartParam.IsReference())
			{
				referenceIndex = StartParam.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!StartParam.IsSelectType())
					{
						// The as cast gives null when the stored object is not a parameter value.
						StartParam = objectDictionary[referenceIndex] as IfcParameterValue;
					}
					else
					{
						StartParam = new IfcParameterValue(referenceIndex);
						StartParam.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					StartParam = null;
				}
			}

			if (EndParam != null && EndParam.IsReference())
			{
				referenceIndex = EndParam.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!EndParam.IsSelectType())
					{
						// EndParam is resolved after StartParam, but neither depends on the
						// other's result.
						EndParam = objectDictionary[referenceIndex] as IfcParameterValue;
					}
					else
					{
						EndParam = new IfcParameterValue(referenceIndex);
						EndParam.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					EndParam = null;
				}
			}
		}

		#endregion IFC resolve references
	}
}
