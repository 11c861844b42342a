using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	/// <summary>
	///	ENTITY IfcReinforcingElement;
	///		SteelGrade : OPTIONAL IfcLabel;
	///	END_ENTITY;
	/// Reinforcing elements form a family of building element components made of steel.
	/// </summary>
	public class IfcReinforcingElement : IfcBuildingElementComponent
	{
		/// <summary>
		/// c'tor
		/// </summary>
		public IfcReinforcingElement(int index = -1) : base(index)
		{
		}

		/// <summary>
		/// c'tor by IFCObjectReference
		/// </summary>
		public IfcReinforcingElement(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		#region Set/Get methods

		// The grade of steel used to produce the steel component.
		public IfcLabel SteelGrade { get; set; }

		#endregion

		#region Generate Rules

		/// <summary>
		/// Generate class members from EntityTokens
		/// Derived classes are obligated to call the base class method GenerateMembersFromEntityTokens 
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			// A null token list leaves SteelGrade and the inherited members unset.
			if (entityTokens == null)
			{
				return;
			}

			// process base class
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// SteelGrade
			this.SteelGrade = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Static generator
		/// </summary>
		public static IFCBasicObject GenerateIfcReinforcingElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Null is returned without moving the position when the tokens are exhausted.
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			// An optional marker consumes one token and yields no object.
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			String raw = entityTokens[position].EntityTokenBuffer;
			String type = IFCDataTransformation.GetType(raw);
			// A typed entity is followed by its attribute list, so the type token is skipped here.
			if (type == "IFCREINFORCINGELEMENT")
			{
				position++;
			}
			else
			{
				// A reference token becomes a placeholder that ResolveReferences later replaces.
				int reference = IFCDataTransformation.GetReferenceIndex(raw);
				if (reference >= 0)
				{
					position++;
					return new IfcReinforcingElement(new IFCObjectReference(reference));
				}
			}

			// Reached for a typed entity or for a bare attribute list; anything else yields null
			// and leaves the position unchanged.
			IFCEntityTokenList child = (entityTokens[position] as IFCEntityTokenList);
			if (child == null)
			{
				return null;
			}

			IfcReinforcingElement c_IfcReinforcingElement = new IfcReinforcingElement(index);

			position++;
			int start = 0;
			c_IfcReinforcingElement.GenerateMembersFromEntityTokens(child.Children, ref start);
			return c_IfcReinforcingElement;
		}

		/// <summary>
		/// From the implementer: In general, if an attribute is declared to be of a certain entity data type
		/// then it is optional.  Options are making null check or check against empty string (e.g. for strings).
		/// Derived classes are obligated to call the base class method ResolveReferences.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			// Without a dictionary nothing is resolved, the base class included.
			if (objectDictionary == null) 
			{ 
				return;
			}

			// Process base class
			base.ResolveReferences(objectDictionary);

			int key = 0;

			// SteelGrade
			if (this.SteelGrade != null)
			{
				// Handle IFCObjectReference
				if (this.SteelGrade.IsReference())
				{
					key = this.SteelGrade.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.SteelGrade.IsSelectType())
						{
							// A dictionary entry that is not an IfcLabel casts to null, which
							// clears the grade.
							this.SteelGrade = objectDictionary[key] as IfcLabel;
						}
						else // if the objectReference is referring to select type object
						{
							// A select type is rebuilt around the key and resolves its own inner
							// references.
							this.SteelGrade = new IfcLabel(key);
							this.SteelGrade.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						this.SteelGrade = null;
					}
				}
			}
		}
		#endregion

	}
}
