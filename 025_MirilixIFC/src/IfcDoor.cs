/*
 * Reads a door entity with its overall height and width, and later replaces reference-only values
 * in those two fields with the objects they point to. The static factory consumes a type name or
 * reference token and then an argument list. The list's children are read in order: the base
 * class's attributes, then height, then width. ResolveReferences looks indices up in a dictionary,
 * so that dictionary must already hold the parsed objects.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDoor : IfcBuildingElement
	{
		public IfcDoor(int index = -1) : base(index) 
		{
		}

		public IfcDoor(IFCObjectReference objectReference)
			: base(objectReference) 
		{
		}
		
		public IfcPositiveLengthMeasure OverallHeight { get; set; }
		public IfcPositiveLengthMeasure OverallWidth { get; set; }
		
		#region Factory
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null)
			{
				return;
			}
			
			#region Base Type
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			#endregion Base Type

			#region Defined Type Specific
			
			// Attributes are positional, so height must be read before width. Each call advances
			// position, and an optional token gives null.
			this.OverallHeight = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));
			this.OverallWidth = (IfcPositiveLengthMeasure)(IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position));

			#endregion Defined Type Specific

		}
		
		public static IFCBasicObject GenerateIfcDoorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			IFCEntityTokenList argsEntityTokenList;
			IfcDoor ifcDoor;
			int pos;
			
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
				// A matching type name is skipped. An unmatched token that is not a reference is
				// not consumed, so the following line expects it to be the argument list itself.
				if(tokenBufferType == "IFCDOOR")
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
						return new IfcDoor(new IFCObjectReference(refIndex));
					}
				}
			}
			#endregion Type

			// If this token is not a list, the factory returns null with position left on it.
			argsEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			
			if (argsEntityTokenList == null)
			{
				return null;
			}
			
			ifcDoor = new IfcDoor(index);
			position++;
			
			pos = 0;
			
			#region Generate Current Type Attributes
			
			// Children are parsed from index 0 with a local position, so the outer position moves
			// only past the one list token.
			ifcDoor.GenerateMembersFromEntityTokens(argsEntityTokenList.Children, ref pos);

			#endregion Generate Current Type Attributes
			
			return ifcDoor;
		}
		
		public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null)
			{
				return;
			}
			
			// Base fields are resolved before this type's two measures.
			base.ResolveReferences(objectDictionary);
			
			int index = 0;
			#region OverallHeight

			// Only a field that still holds a reference is looked up. A found value that is not a
			// select type is taken from the dictionary, and becomes null if that object is not an
			// IfcPositiveLengthMeasure. A select type is rebuilt with the reference index and
			// resolved recursively. A missing index clears the field to null.
			if(this.OverallHeight != null && this.OverallHeight.IsReference())
			{
				index = this.OverallHeight.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.OverallHeight.IsSelectType())
					{
						this.OverallHeight = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.OverallHeight = new IfcPositiveLengthMeasure(index);
						this.OverallHeight.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.OverallHeight = null;
				}
			}
			#endregion OverallHeight
			#region OverallWidth

			if(this.OverallWidth != null && this.OverallWidth.IsReference())
			{
				index = this.OverallWidth.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!this.OverallWidth.IsSelectType())
					{
						this.OverallWidth = objectDictionary[index] as IfcPositiveLengthMeasure;
					}
					else
					{
						this.OverallWidth = new IfcPositiveLengthMeasure(index);
						this.OverallWidth.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.OverallWidth = null;
				}
			}
			#endregion OverallWidth
		}
		
		#endregion Factory
		
	}
	
}
