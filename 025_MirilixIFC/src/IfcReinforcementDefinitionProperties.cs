using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	/// <summary>
	///	ENTITY IfcReinforcementDefinitionProperties;
	///		DefinitionType : OPTIONAL IfcLabel;
	///		ReinforcementSectionDefinitions : LIST [1:?] OF IfcSectionReinforcementProperties;
	///	END_ENTITY;
	/// The IfcReinforcementDefinitionProperties defines the reinforcement arrangement within a section.
	/// </summary>
	public class IfcReinforcementDefinitionProperties : IfcPropertySetDefinition
	{
		/// <summary>
		/// c'tor
		/// </summary>
		public IfcReinforcementDefinitionProperties(int index = -1) : base(index)
		{
		}

		/// <summary>
		/// c'tor by IFCObjectReference
		/// </summary>
		public IfcReinforcementDefinitionProperties(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		#region Set/Get methods

		// The descriptive label of the reinforcement definition.
		public IfcLabel DefinitionType { get; set; }

		// The section reinforcement properties of this definition.
		public List<IfcSectionReinforcementProperties> ReinforcementSectionDefinitions { get; set; }

		#endregion

		#region Generate Rules

		/// <summary>
		/// Generate class members from EntityTokens
		/// Derived classes are obligated to call the base class method GenerateMembersFromEntityTokens 
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			// A null token list leaves every member unset, including those of the base class.
			if (entityTokens == null)
			{
				return;
			}

			// process base class
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// size is the read cursor inside the nested list and cycles caps the loop, so a
			// generator that fails to advance size cannot spin forever.
			int size = 0;
			int cycles = 0;

			// DefinitionType
			this.DefinitionType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

			// ReinforcementSectionDefinitions
			this.ReinforcementSectionDefinitions = new List<IfcSectionReinforcementProperties>();
			// The list attribute is always one nested token list; the position advances past it
			// even when it is not a list.
			IFCEntityTokenList child = (entityTokens[position++] as IFCEntityTokenList);
			if (child != null && child.Children != null)
			{
				size = 0; cycles = 0;
				int count = child.Children.Count();
				// Both limits stop at the child count: for three children the loop runs at most
				// three times, and stops sooner once size reaches three.
				while (cycles++ < count && size < count)
				{
					// An optional or unrecognised child can add a null entry, so the list may hold
					// nulls.
					IfcSectionReinforcementProperties i_ReinforcementSectionDefinitions = (IfcSectionReinforcementProperties)IfcSectionReinforcementProperties.GenerateIfcSectionReinforcementPropertiesFromEntityTokenList(child.Children, ref size);
					this.ReinforcementSectionDefinitions.Add(i_ReinforcementSectionDefinitions);
				}
			}
		}

		/// <summary>
		/// Static generator
		/// </summary>
		public static IFCBasicObject GenerateIfcReinforcementDefinitionPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (type == "IFCREINFORCEMENTDEFINITIONPROPERTIES")
			{
				position++;
			}
			else
			{
				// A reference token becomes a placeholder that ResolveReferences later replaces
				// with the real object.
				int reference = IFCDataTransformation.GetReferenceIndex(raw);
				if (reference >= 0)
				{
					position++;
					return new IfcReinforcementDefinitionProperties(new IFCObjectReference(reference));
				}
			}

			// Reached for a typed entity or for a bare attribute list; anything else yields null
			// and leaves the position unchanged.
			IFCEntityTokenList child = (entityTokens[position] as IFCEntityTokenList);
			if (child == null)
			{
				return null;
			}

			IfcReinforcementDefinitionProperties c_IfcReinforcementDefinitionProperties = new IfcReinforcementDefinitionProperties(index);

			position++;
			int start = 0;
			// Members are read from the child list's own start, not from the outer position.
			c_IfcReinforcementDefinitionProperties.GenerateMembersFromEntityTokens(child.Children, ref start);
			return c_IfcReinforcementDefinitionProperties;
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

			// DefinitionType
			if (this.DefinitionType != null)
			{
				// Handle IFCObjectReference
				if (this.DefinitionType.IsReference())
				{
					key = this.DefinitionType.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(key))
					{
						// if the objectReference is referring an object
						if (!this.DefinitionType.IsSelectType())
						{
							// If the stored object is not an IfcLabel, the cast yields null and
							// the label is dropped.
							this.DefinitionType = objectDictionary[key] as IfcLabel;
						}
						else // if the objectReference is referring to select type object
						{
							// A select type is rebuilt around the key and resolves its own inner
							// references.
							this.DefinitionType = new IfcLabel(key);
							this.DefinitionType.ResolveReferences(objectDictionary);
						}
					}
					else // unresolved references or derived values vanish.
					{
						this.DefinitionType = null;
					}
				}
			}


			// ReinforcementSectionDefinitions
			if (this.ReinforcementSectionDefinitions != null)
			{
				// The count is fixed before the loop; this is sound because each entry is replaced
				// in place, so the count never changes.
				for (int i = 0, n = this.ReinforcementSectionDefinitions.Count; i < n; i++)
				{
					// Stays null when the key is missing, so an unresolved entry becomes null
					// while its slot is kept.
					IfcSectionReinforcementProperties i_ReinforcementSectionDefinitions = null;

					// Handle IFCObjectReference
					if (this.ReinforcementSectionDefinitions[i] != null && this.ReinforcementSectionDefinitions[i].IsReference())
					{
						key = this.ReinforcementSectionDefinitions[i].ObjectReference.ReferenceIndex;
						if (objectDictionary.ContainsKey(key))
						{
							// if the objectReference is referring an object
							if (!this.ReinforcementSectionDefinitions[i].IsSelectType())
							{
								i_ReinforcementSectionDefinitions = objectDictionary[key] as IfcSectionReinforcementProperties;
							}
							else // if the objectReference is referring to select type object
							{
								i_ReinforcementSectionDefinitions = new IfcSectionReinforcementProperties(key);
								i_ReinforcementSectionDefinitions.ResolveReferences(objectDictionary);
							}
						}

						// unresolved references or derived values vanish.
						this.ReinforcementSectionDefinitions.RemoveAt(i);
						// Replacing in place keeps the order of the section definitions.
						this.ReinforcementSectionDefinitions.Insert(i, i_ReinforcementSectionDefinitions);
					}
				}
			}
		}
		#endregion

	}
}
