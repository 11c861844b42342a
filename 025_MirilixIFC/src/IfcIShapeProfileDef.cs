/*
 * Reads an I-shaped profile record from a tokenised entity and later links its measures to the
 * objects they reference. The static generator picks the form of the current token: absent, typed
 * with an attribute list, a bare reference, or a plain attribute list.
 * GenerateMembersFromEntityTokens then fills the inherited fields and the five dimensions in order
 * from one shared position. Measures that were read as references stay placeholders until
 * ResolveReferences swaps them for entries in the object dictionary, so parsing must finish before
 * resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// IFC2x3 IFC I Shape Profile Def
	/// </summary>
	/// <remarks>ENTITY IfcIShapeProfileDef; 	OverallWidth :	IfcPositiveLengthMeasure; 	OverallDepth :	IfcPositiveLengthMeasure; 	WebThickness :	IfcPositiveLengthMeasure; 	FlangeThickness :	IfcPositiveLengthMeasure; 	FilletRadius :	OPTIONAL IfcPositiveLengthMeasure; END_ENTITY; </remarks>
	public class IfcIShapeProfileDef : IfcParameterizedProfileDef
	{
		/// <summary>
        /// get/set for IfcIShapeProfileDef
        /// </summary>
		public IfcPositiveLengthMeasure OverallWidth { get; set; }

		/// <summary>
		/// get/set for IfcIShapeProfileDef
		/// </summary>
		public IfcPositiveLengthMeasure OverallDepth { get; set; }

		/// <summary>
		/// get/set for IfcIShapeProfileDef
		/// </summary>
		public IfcPositiveLengthMeasure WebThickness { get; set; }

		/// <summary>
		/// get/set for IfcIShapeProfileDef
		/// </summary>
		public IfcPositiveLengthMeasure FlangeThickness { get; set; }

		/// <summary>
		/// get/set for IfcIShapeProfileDef
		/// </summary>
		public IfcPositiveLengthMeasure FilletRadius { get; set; }

		/// <summary>
        /// Constructor
        /// </summary>
		public IfcIShapeProfileDef(int index = -1) : base(index)
        {
        }

		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
		public IfcIShapeProfileDef(IFCObjectReference objectReference) : base(objectReference)
        {
        }

		/// <summary>
		/// Builder from entity tokens.
		/// </summary>
		/// <param name="entityTokens">The entity tokens.</param>
		/// <param name="position">The position.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			// With null tokens nothing is read and all five dimensions stay null.
			if (entityTokens == null)
			{ return; }

			// The base class reads the inherited attributes first and moves position past them, so
			// the dimensions below start at the first token after those.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The five reads share one position, and each call moves it past what it used, so they
			// must keep the order width, depth, web, flange, fillet. An optional token yields null
			// and still advances one step; that is how an absent FilletRadius ends up null.
			OverallWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			OverallDepth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			WebThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			FlangeThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			FilletRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);

		}

		/// <summary>
		/// Generates IfcIShapeProfileDef from as a list of entity tokens.
		/// </summary>
		/// <param name="entityTokens">List of entities.</param>
		/// <param name="position">The position.</param>
		/// <param name="index">index.</param>
		/// <returns>IFCBasicObject.</returns>
		public static IFCBasicObject GenerateIfcIShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// A null list or a position past the end returns null and leaves position unchanged.
			if (entityTokens == null || position >= entityTokens.Count)
			{ return null; }
			// An optional token marks an absent value, so it is consumed and null is returned.
			if(entityTokens[position].IsOptional())
			{
				position++;	
				return null;
			}

			string s = entityTokens[position].EntityTokenBuffer;
			string dataType = IFCDataTransformation.GetType(s);

			// In the typed form the type-name token is skipped, and the next token must hold the
			// attribute list.
			if (dataType == "IFCISHAPEPROFILEDEF")
			{
				position++;
			}
			else
			{
				// Otherwise, a reference index of zero or more gives a placeholder that carries
				// only the reference, and ResolveReferences replaces it later. With no reference,
				// control falls through and the current token itself is tried as the attribute
				// list.
				int reference = IFCDataTransformation.GetReferenceIndex(s);
				if (reference >= 0)
				{
					position++;
					return new IfcIShapeProfileDef(new IFCObjectReference(reference));
				}
			}

			// Example: a type name at position p and a list at p+1 leave position at p+2 when the
			// method returns. If the token is not a list, null is returned.
			var children = entityTokens[position] as IFCEntityTokenList;
			if(children == null)
			{ return null; }

			var obj = new IfcIShapeProfileDef(index);
			position++;
			int i = 0;
			// Children are read with their own counter that starts at 0, so the outer position
			// moves only past the one list token.
			obj.GenerateMembersFromEntityTokens(children.Children, ref i);
			return obj;
		}
		
		/// <summary>
		/// Resolve all object references.
		/// </summary>
		/// <param name="objectDictionary">The object dictionary.</param>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
		    if (objectDictionary == null) 
		    { return; }

		    base.ResolveReferences(objectDictionary);

			int refIndex = 0;

			// Every dimension is resolved the same way. A placeholder's index is looked up. For a
			// non-select type the dictionary entry is cast with as, so an entry of another type
			// gives null. For a select type a new measure is built with that index and resolves
			// itself.
			if (OverallWidth != null && OverallWidth.IsReference())
			{
				refIndex = OverallWidth.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!OverallWidth.IsSelectType())
					{
						OverallWidth = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						OverallWidth = new IfcPositiveLengthMeasure(refIndex);
						OverallWidth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// When the dictionary has no entry for the index, the field becomes null
					// rather than keeping the placeholder.
					OverallWidth = null;
				}
			}

			if (OverallDepth != null && OverallDepth.IsReference())
			{
				refIndex = OverallDepth.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!OverallDepth.IsSelectType())
					{
						OverallDepth = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						OverallDepth = new IfcPositiveLengthMeasure(refIndex);
						OverallDepth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					OverallDepth = null;
				}
			}

			if (WebThickness != null && WebThickness.IsReference())
			{
				refIndex = WebThickness.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!WebThickness.IsSelectType())
					{
						WebThickness = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						WebThickness = new IfcPositiveLengthMeasure(refIndex);
						WebThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					WebThickness = null;
				}
			}

			if (FlangeThickness != null && FlangeThickness.IsReference())
			{
				refIndex = FlangeThickness.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!FlangeThickness.IsSelectType())
					{
						FlangeThickness = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						FlangeThickness = new IfcPositiveLengthMeasure(refIndex);
						FlangeThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					FlangeThickness = null;
				}
			}

			if (FilletRadius != null && FilletRadius.IsReference())
			{
				refIndex = FilletRadius.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!FilletRadius.IsSelectType())
					{
						FilletRadius = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						FilletRadius = new IfcPositiveLengthMeasure(refIndex);
						FilletRadius.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					FilletRadius = null;
				}
			}
		}
	}
}
