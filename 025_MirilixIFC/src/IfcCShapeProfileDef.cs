/*
 * Builds a C-shaped profile definition from a parsed token list, then swaps its placeholder
 * attributes for the real objects they point to. The static factory looks at the token at
 * position. An optional token yields null, a typed header or a bare list is parsed through the
 * list's children, and a reference token yields a placeholder that carries only the index.
 * GenerateMembersFromEntityTokens lets the base class read first and then reads the six lengths in
 * a fixed order. ResolveReferences must run after every object is in the dictionary, because it
 * looks up each placeholder by index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
/// <summary>
/// ENTITY IfcCShapeProfileDef
/// </summary>
	public class IfcCShapeProfileDef : IfcParameterizedProfileDef
	{
	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCShapeProfileDef" /> class.
	/// </summary>
		public IfcCShapeProfileDef(int index = -1) : base(index) 
		{
		}

	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCShapeProfileDef" /> class.
	/// </summary>
		public IfcCShapeProfileDef(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// Each of the six lengths may be null, or, until ResolveReferences runs, a placeholder
		/// that carries only a reference index.
		/// </summary>
		public IfcPositiveLengthMeasure Depth { get; set; }
		public IfcPositiveLengthMeasure Width { get; set; }
		public IfcPositiveLengthMeasure WallThickness { get; set; }
		public IfcPositiveLengthMeasure Girth { get; set; }
		public IfcPositiveLengthMeasure InternalFilletRadius { get; set; }
		public IfcPositiveLengthMeasure CentreOfGravityInX { get; set; }

	/// <summary>
	/// read data from IFCEntityToken's buffer, and assign the value to members of my class 
	/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			// The base runs first on the same position, so the reads below start after whatever
			// attributes it consumes; reordering these calls would shift values into the wrong
			// properties.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Reads are positional: the first value after the base attributes goes to Depth, the
			// next to Width, and so on, each call continuing from where the previous one left
			// position.
			this.Depth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			this.Width = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			this.WallThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			this.Girth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			this.InternalFilletRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
			this.CentreOfGravityInX = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
		}

	/// <summary>
	/// create an instance of the class IfcCShapeProfileDef, and assign its members according to the entities in entityTokens[position], the i(position) is increased by calling function IfcCShapeProfileDef.GenerateMembersFromEntityToken()   
	/// </summary>
		public static IFCBasicObject GenerateIfcCShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			
			// A null list, or a position at or past the end, returns null with position unchanged,
			// so the caller gets no index error.
			if (entityTokens == null || position >= entityTokens.Count) return null;
			// An optional token still takes one slot: position moves past it and null is returned,
			// which keeps later attributes aligned with their tokens.
			if(entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			} 
			

			IfcCShapeProfileDef instance = null;
			string currentTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(currentTokenBuffer);

			// A token typed IFCCSHAPEPROFILEDEF is only a header; position moves to the token
			// after it, which must be the attribute list.
			if (type == "IFCCSHAPEPROFILEDEF") position++;
			else 
			{
				//see if the value has already been defined (i.e. is a reference but not the first occurence of it)
				int refIndex = IFCDataTransformation.GetReferenceIndex(currentTokenBuffer);
				// A non-negative index marks a reference: one token is consumed and a placeholder
				// holding only that index is returned, for ResolveReferences to replace. A
				// negative value falls through, and the current token itself is tried as an
				// untyped attribute list.
				if (refIndex >= 0)
				{
					position ++;
					return new IfcCShapeProfileDef(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList etl = entityTokens[position] as IFCEntityTokenList;
			// If the expected list is missing, null is returned; position has moved past the
			// header in the typed case but not in the untyped one.
			if(etl == null)
			{
				return null;
			}

			// index goes to the base constructor unchanged; it is -1 when the caller supplies
			// none.
			instance = new IfcCShapeProfileDef(index);
			position++;//Forward position to step over this definition 
			// Attributes are read from the list's own children starting at 0, independent of the
			// outer position, which already sits after the whole list.
			int childPosition = 0;
			instance.GenerateMembersFromEntityTokens(etl.Children, ref childPosition);

			return instance;
		}




	/// <summary>
	/// resolve the forward reference
	/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			// Without a dictionary nothing can be looked up, so every placeholder stays, including
			// any the base class would handle.
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			// Only reference placeholders are touched; null and already-built values pass through
			// unchanged.
			if (this.Depth!=null && this.Depth.IsReference())
			{    // SELF\IfcCShapeProfileDef.Depth - IfcPositiveLengthMeasure
				referenceIndex = this.Depth.ObjectReference.ReferenceIndex;
				// An index absent from the dictionary clears the property to null instead of
				// keeping a placeholder.
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// For a non-select attribute the stored object is taken directly; the as cast
					// yields null when that object is not an IfcPositiveLengthMeasure.
					if (!this.Depth.IsSelectType())
						this.Depth = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					else
					{
						// For a select attribute a fresh object is built with the index as its
						// constructor argument and then resolves itself against the same
						// dictionary.
						this.Depth = new IfcPositiveLengthMeasure(referenceIndex);
						this.Depth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Depth = null;
				}
			}
			if (this.Width!=null && this.Width.IsReference())
			{    // SELF\IfcCShapeProfileDef.Width - IfcPositiveLengthMeasure
				referenceIndex = this.Width.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.Width.IsSelectType())
						this.Width = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					else
					{
						this.Width = new IfcPositiveLengthMeasure(referenceIndex);
						this.Width.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Width = null;
				}
			}
			if (this.WallThickness!=null && this.WallThickness.IsReference())
			{    // SELF\IfcCShapeProfileDef.WallThickness - IfcPositiveLengthMeasure
				referenceIndex = this.WallThickness.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.WallThickness.IsSelectType())
						this.WallThickness = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					else
					{
						this.WallThickness = new IfcPositiveLengthMeasure(referenceIndex);
						this.WallThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.WallThickness = null;
				}
			}
			if (this.Girth!=null && this.Girth.IsReference())
			{    // SELF\IfcCShapeProfileDef.Girth - IfcPositiveLengthMeasure
				referenceIndex = this.Girth.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.Girth.IsSelectType())
						this.Girth = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					else
					{
						this.Girth = new IfcPositiveLengthMeasure(referenceIndex);
						this.Girth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Girth = null;
				}
			}
			if (this.InternalFilletRadius!=null && this.InternalFilletRadius.IsReference())
			{    // SELF\IfcCShapeProfileDef.InternalFilletRadius - IfcPositiveLengthMeasure
				referenceIndex = this.InternalFilletRadius.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.InternalFilletRadius.IsSelectType())
						this.InternalFilletRadius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					else
					{
						this.InternalFilletRadius = new IfcPositiveLengthMeasure(referenceIndex);
						this.InternalFilletRadius.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.InternalFilletRadius = null;
				}
			}
			// Same lookup as for Depth: an unknown index leaves CentreOfGravityInX null.
			if (this.CentreOfGravityInX!=null && this.CentreOfGravityInX.IsReference())
			{    // SELF\IfcCShapeProfileDef.CentreOfGravityInX - IfcPositiveLengthMeasure
				referenceIndex = this.CentreOfGravityInX.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.CentreOfGravityInX.IsSelectType())
						this.CentreOfGravityInX = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
					else
					{
						this.CentreOfGravityInX = new IfcPositiveLengthMeasure(referenceIndex);
						this.CentreOfGravityInX.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.CentreOfGravityInX = null;
				}
			}
		}

	}
}
