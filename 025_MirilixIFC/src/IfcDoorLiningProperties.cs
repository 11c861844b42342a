/*
 * Parses a door's lining, threshold, transom and casing dimensions, plus a shape aspect, from a
 * token list. Afterwards it swaps any reference values among those eleven fields for the objects
 * they point to. The static factory checks the leading token: a matching type name is skipped, and
 * a reference returns an instance holding only that reference. Otherwise the argument list that
 * follows is read. GenerateMembersFromEntityTokens reads the base class's attributes first, then
 * the eleven fields in declaration order. ResolveReferences works on a dictionary keyed by
 * reference index, which must already hold the parsed objects.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDoorLiningProperties : IfcPropertySetDefinition
	{
		public IfcDoorLiningProperties(int index = -1) : base(index) 
		{
		}

		public IfcDoorLiningProperties(IFCObjectReference objectReference)
			: base(objectReference) 
		{
		}
		
		/// LiningDepth : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure LiningDepth { get; set; }
		/// LiningThickness : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure LiningThickness { get; set; }
		/// ThresholdDepth : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure ThresholdDepth { get; set; }
		/// ThresholdThickness : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure ThresholdThickness { get; set; }
		/// TransomThickness : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure TransomThickness { get; set; }
		/// TransomOffset : OPTIONAL IfcLengthMeasure;
		public IfcLengthMeasure TransomOffset { get; set; }
		/// LiningOffset : OPTIONAL IfcLengthMeasure;
		public IfcLengthMeasure LiningOffset { get; set; }
		/// ThresholdOffset : OPTIONAL IfcLengthMeasure;
		public IfcLengthMeasure ThresholdOffset { get; set; }
		/// CasingThickness : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure CasingThickness { get; set; }
		/// CasingDepth : OPTIONAL IfcPositiveLengthMeasure;
		public IfcPositiveLengthMeasure CasingDepth { get; set; }
		/// ShapeAspectStyle : OPTIONAL IfcShapeAspect;
		public IfcShapeAspect ShapeAspectStyle { get; set; }
		
		#region Factory
		
		/// <summary>
		/// A null list leaves every field unset.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null)
			{
				return;
			}
			
			#region Base Type
			
			// Base attributes come first in the argument list, so this call must run before the
			// field reads; that leaves position on LiningDepth.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			#endregion Base Type

			#region Defined Type Specific
			
			// Each factory reads at the shared position and advances it. An optional token gives
			// null while still moving position, which keeps the later fields aligned. Reordering
			// these lines would assign values to the wrong fields.
			this.LiningDepth = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.LiningThickness = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.ThresholdDepth = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.ThresholdThickness = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.TransomThickness = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			// The three offsets use IfcLengthMeasure rather than the positive measure, so their
			// factory and cast differ from the neighbouring lines.
			this.TransomOffset = (IfcLengthMeasure)(IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.LiningOffset = (IfcLengthMeasure)(IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.ThresholdOffset = (IfcLengthMeasure)(IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.CasingThickness = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.CasingDepth = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			// The last attribute is read with the shape aspect's own factory. A reference result
			// here is replaced later in ResolveReferences.
			this.ShapeAspectStyle = (IfcShapeAspect)(IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position));

			#endregion Defined Type Specific

		}
		
		public static IFCBasicObject GenerateIfcDoorLiningPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			IFCEntityTokenList argsEntityTokenList;
			IfcDoorLiningProperties ifcDoorLiningProperties;
			int pos;
			
			// A null list or a position past the end returns null without moving. An optional
			// marker is consumed and also returns null.
			if(entityTokens == null || position >= entityTokens.Count) 
			{
				return null;
			}
			
			if(entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			
			#region Type
			{
				string buffer = entityTokens[position].EntityTokenBuffer;
				string tokenBufferType = IFCDataTransformation.GetType(buffer);
				// A non-matching token that is not a reference is left in place and is expected to
				// be the argument list itself.
				if(tokenBufferType == "IFCDOORLININGPROPERTIES")
				{
					position++;
				}
				else
				{
					int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
					if( refIndex >= 0)
					{
						//Reference
						position++;
						// The reference index comes from the token text. The instance carries no
						// attribute values, and the object holding it swaps it out during
						// reference resolution.
						return new IfcDoorLiningProperties(new IFCObjectReference(refIndex));
					}
				}
			}
			#endregion Type

			// If the token is not a list, null is returned with position still on that token.
			argsEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			
			if (argsEntityTokenList == null)
			{
				return null;
			}
			
			// The instance is created only after the argument list is confirmed, so a failed parse
			// builds nothing.
			ifcDoorLiningProperties = new IfcDoorLiningProperties(index);
			position++;
			
			pos = 0;
			
			#region Generate Current Type Attributes
			
			// Children are parsed with a local position starting at 0. The outer position has
			// already moved past the list, so nested tokens never shift the caller's place.
			ifcDoorLiningProperties.GenerateMembersFromEntityTokens(argsEntityTokenList.Children, ref pos);

			#endregion Generate Current Type Attributes
			
			return ifcDoorLiningProperties;
		}
		
		public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null)
			{
				return;
			}
			
			// Base fields are resolved before this type's eleven fields.
			base.ResolveReferences(objectDictionary);
			
			int index = 0;
			#region LiningDepth

			// Only fields that still hold a reference are touched; fields parsed inline or left
			// null are skipped.
			if(this.LiningDepth != null && this.LiningDepth.IsReference())
			{
				index = this.LiningDepth.ObjectReference.ReferenceIndex;
				// Example: LiningDepth references index 42 and key 42 is in the dictionary. If
				// LiningDepth is not a select type, it becomes the stored object, or null if that
				// object is not an IfcPositiveLengthMeasure. If key 42 is absent, the field is
				// cleared to null.
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.LiningDepth.IsSelectType())
					{
						this.LiningDepth = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						// For a select type, a new measure is built with the reference index and
						// resolves its own references against the same dictionary.
						this.LiningDepth = new IfcPositiveLengthMeasure(index);
						this.LiningDepth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.LiningDepth = null;
				}
			}
			#endregion LiningDepth
			#region LiningThickness

			if(this.LiningThickness != null && this.LiningThickness.IsReference())
			{
				index = this.LiningThickness.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.LiningThickness.IsSelectType())
					{
						this.LiningThickness = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.LiningThickness = new IfcPositiveLengthMeasure(index);
						this.LiningThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.LiningThickness = null;
				}
			}
			#endregion LiningThickness
			#region ThresholdDepth

			if(this.ThresholdDepth != null && this.ThresholdDepth.IsReference())
			{
				index = this.ThresholdDepth.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.ThresholdDepth.IsSelectType())
					{
						this.ThresholdDepth = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.ThresholdDepth = new IfcPositiveLengthMeasure(index);
						this.ThresholdDepth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ThresholdDepth = null;
				}
			}
			#endregion ThresholdDepth
			#region ThresholdThickness

			if(this.ThresholdThickness != null && this.ThresholdThickness.IsReference())
			{
				index = this.ThresholdThickness.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.ThresholdThickness.IsSelectType())
					{
						this.ThresholdThickness = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.ThresholdThickness = new IfcPositiveLengthMeasure(index);
						this.ThresholdThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ThresholdThickness = null;
				}
			}
			#endregion ThresholdThickness
			#region TransomThickness

			if(this.TransomThickness != null && this.TransomThickness.IsReference())
			{
				index = this.TransomThickness.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.TransomThickness.IsSelectType())
					{
						this.TransomThickness = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.TransomThickness = new IfcPositiveLengthMeasure(index);
						this.TransomThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.TransomThickness = null;
				}
			}
			#endregion TransomThickness
			#region TransomOffset

			// From here through ThresholdOffset the lookup casts to IfcLengthMeasure, so a stored
			// object not assignable to that type yields null.
			if(this.TransomOffset != null && this.TransomOffset.IsReference())
			{
				index = this.TransomOffset.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.TransomOffset.IsSelectType())
					{
						this.TransomOffset = objectDictionary[index] as IfcLengthMeasure;
					}
					else
					{
						this.TransomOffset = new IfcLengthMeasure(index);
						this.TransomOffset.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.TransomOffset = null;
				}
			}
			#endregion TransomOffset
			#region LiningOffset

			if(this.LiningOffset != null && this.LiningOffset.IsReference())
			{
				index = this.LiningOffset.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.LiningOffset.IsSelectType())
					{
						this.LiningOffset = objectDictionary[index] as IfcLengthMeasure;
					}
					else
					{
						this.LiningOffset = new IfcLengthMeasure(index);
						this.LiningOffset.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.LiningOffset = null;
				}
			}
			#endregion LiningOffset
			#region ThresholdOffset

			if(this.ThresholdOffset != null && this.ThresholdOffset.IsReference())
			{
				index = this.ThresholdOffset.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.ThresholdOffset.IsSelectType())
					{
						this.ThresholdOffset = objectDictionary[index] as IfcLengthMeasure;
					}
					else
					{
						this.ThresholdOffset = new IfcLengthMeasure(index);
						this.ThresholdOffset.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ThresholdOffset = null;
				}
			}
			#endregion ThresholdOffset
			#region CasingThickness

			if(this.CasingThickness != null && this.CasingThickness.IsReference())
			{
				index = this.CasingThickness.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.CasingThickness.IsSelectType())
					{
						this.CasingThickness = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.CasingThickness = new IfcPositiveLengthMeasure(index);
						this.CasingThickness.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.CasingThickness = null;
				}
			}
			#endregion CasingThickness
			#region CasingDepth

			if(this.CasingDepth != null && this.CasingDepth.IsReference())
			{
				index = this.CasingDepth.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.CasingDepth.IsSelectType())
					{
						this.CasingDepth = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.CasingDepth = new IfcPositiveLengthMeasure(index);
						this.CasingDepth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.CasingDepth = null;
				}
			}
			#endregion CasingDepth
			#region ShapeAspectStyle

			// The shape aspect follows the same steps. A select-typed reference is rebuilt as a
			// new IfcShapeAspect carrying the reference index.
			if(this.ShapeAspectStyle != null && this.ShapeAspectStyle.IsReference())
			{
				index = this.ShapeAspectStyle.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.ShapeAspectStyle.IsSelectType())
					{
						this.ShapeAspectStyle = objectDictionary[index] as IfcShapeAspect;
					}
					else
					{
						this.ShapeAspectStyle = new IfcShapeAspect(index);
						this.ShapeAspectStyle.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ShapeAspectStyle = null;
				}
			}
			#endregion ShapeAspectStyle
		}
		
		#endregion Factory
		
	}
	
}
