using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	/// <summary>
	///	ENTITY IfcReinforcingBar;
	///		NominalDiameter : OPTIONAL IfcPositiveLengthMeasure;
	///		CrossSectionArea : OPTIONAL IfcAreaMeasure;
	///		BarLength : OPTIONAL IfcPositiveLengthMeasure;
	///		BarRole : IfcReinforcingBarRoleEnum;
	///		BarSurface : OPTIONAL IfcReinforcingBarSurfaceEnum;
	///	END_ENTITY;
	/// An IfcReinforcingBar represents a reinforcing bar of a concrete element.
	/// </summary>
	public class IfcReinforcingBar : IfcReinforcingElement
	{
		/// <summary>
		/// c'tor
		/// </summary>
		public IfcReinforcingBar(int index = -1) : base(index)
		{
		}

		/// <summary>
		/// c'tor by IFCObjectReference
		/// </summary>
		public IfcReinforcingBar(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		#region Set/Get methods

		// The nominal diameter of the reinforcing bar.
		public IfcPositiveLengthMeasure NominalDiameter { get; set; }

		// The cross section area of the reinforcing bar.
		public IfcAreaMeasure CrossSectionArea { get; set; }

		// The bar length of the reinforcing bar.
		public IfcPositiveLengthMeasure BarLength { get; set; }

		// The role of the reinforcing bar.
		public IfcReinforcingBarRoleEnum BarRole { get; set; }

		// The surface type of the reinforcing bar: textured or plain.
		public IfcReinforcingBarSurfaceEnum BarSurface { get; set; }

		#endregion

		#region Generate Rules

		/// <summary>
		/// Generate class members from EntityTokens
		/// Derived classes are obligated to call the base class method GenerateMembersFromEntityTokens 
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			// A null token list leaves every member unset, including the inherited ones.
			if (entityTokens == null)
			{
				return;
			}

			// process base class
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// NominalDiameter
			this.NominalDiameter = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);

			// CrossSectionArea
			this.CrossSectionArea = (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position);

			// BarLength
			this.BarLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);

			// BarRole
			this.BarRole = (IfcReinforcingBarRoleEnum)IfcReinforcingBarRoleEnum.GenerateIfcReinforcingBarRoleEnumFromEntityTokenList(entityTokens, ref position);

			// BarSurface
			this.BarSurface = (IfcReinforcingBarSurfaceEnum)IfcReinforcingBarSurfaceEnum.GenerateIfcReinforcingBarSurfaceEnumFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Static generator
		/// </summary>
		public static IFCBasicObject GenerateIfcReinforcingBarFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (type == "IFCREINFORCINGBAR")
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
					return new IfcReinforcingBar(new IFCObjectReference(reference));
				}
			}

			// Reached for a typed entity or for a bare attribute list; anything else yields null
			// and leaves the position unchanged.
			IFCEntityTokenList child = (entityTokens[position] as IFCEntityTokenList);
			if (child == null)
			{
				return null;
			}

			IfcReinforcingBar c_IfcReinforcingBar = new IfcReinforcingBar(index);

			position++;
			int start = 0;
			// Members are read from the child list's own start.
			c_IfcReinforcingBar.GenerateMembersFromEntityTokens(child.Children, ref start);
			return c_IfcReinforcingBar;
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

			// NominalDiameter
			if (this.NominalDiameter != null)
			{
				// Handle IFCObjectReference
				if (this.NominalDiameter.IsReference())
				{
					key = this.NominalDiameter.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.NominalDiameter.IsSelectType())
						{
							// A dictionary entry of another type casts to null, which clears the
							// diameter.
							this.NominalDiameter = objectDictionary[key] as IfcPositiveLengthMeasure;
						}
						else // if the objectReference is referring to select type object
						{
							this.NominalDiameter = new IfcPositiveLengthMeasure(key);
							this.NominalDiameter.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						this.NominalDiameter = null;
					}
				}
			}


			// CrossSectionArea
			if (this.CrossSectionArea != null)
			{
				// Handle IFCObjectReference
				if (this.CrossSectionArea.IsReference())
				{
					key = this.CrossSectionArea.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.CrossSectionArea.IsSelectType())
						{
							// As above, a mismatched type leaves the area null.
							this.CrossSectionArea = objectDictionary[key] as IfcAreaMeasure;
						}
						else // if the objectReference is referring to select type object
						{
							this.CrossSectionArea = new IfcAreaMeasure(key);
							this.CrossSectionArea.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						this.CrossSectionArea = null;
					}
				}
			}


			// BarLength
			if (this.BarLength != null)
			{
				// Handle IFCObjectReference
				if (this.BarLength.IsReference())
				{
					key = this.BarLength.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.BarLength.IsSelectType())
						{
							this.BarLength = objectDictionary[key] as IfcPositiveLengthMeasure;
						}
						else // if the objectReference is referring to select type object
						{
							this.BarLength = new IfcPositiveLengthMeasure(key);
							this.BarLength.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						this.BarLength = null;
					}
				}
			}


			// BarRole
			if (this.BarRole != null)
			{
				// Handle IFCObjectReference
				if (this.BarRole.IsReference())
				{
					key = this.BarRole.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.BarRole.IsSelectType())
						{
							// Enumerations can also arrive as references and are resolved in the
							// same way as the measures.
							this.BarRole = objectDictionary[key] as IfcReinforcingBarRoleEnum;
						}
						else // if the objectReference is referring to select type object
						{
							this.BarRole = new IfcReinforcingBarRoleEnum(key);
							this.BarRole.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						// A missing key clears the role even though the schema makes it mandatory.
						this.BarRole = null;
					}
				}
			}


			// BarSurface
			if (this.BarSurface != null)
			{
				// Handle IFCObjectReference
				if (this.BarSurface.IsReference())
				{
					key = this.BarSurface.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.BarSurface.IsSelectType())
						{
							this.BarSurface = objectDictionary[key] as IfcReinforcingBarSurfaceEnum;
						}
						else // if the objectReference is referring to select type object
						{
							this.BarSurface = new IfcReinforcingBarSurfaceEnum(key);
							this.BarSurface.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						this.BarSurface = null;
					}
				}
			}
		}
		#endregion

	}
}
