/*
 * Reads a boundary node condition from parsed tokens: three linear and three rotational stiffness
 * values, one of each per axis. It then replaces reference placeholders with objects from the
 * parsed set. The static factory sorts the current token into absent, reference or inline entity.
 * For an inline entity, the member reader consumes the base class attributes and then the six
 * values in a fixed order from one shared cursor. The warping subclass builds on this by calling
 * the member reader and ResolveReferences through base, so their order also fixes where its own
 * value sits.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoundaryNodeCondition : IfcBoundaryCondition
	{
		public IfcLinearStiffnessMeasure LinearStiffnessX { get; set; }
		public IfcLinearStiffnessMeasure LinearStiffnessY { get; set; }
		public IfcLinearStiffnessMeasure LinearStiffnessZ { get; set; }
		public IfcRotationalStiffnessMeasure RotationalStiffnessX { get; set; }
		public IfcRotationalStiffnessMeasure RotationalStiffnessY { get; set; }
		public IfcRotationalStiffnessMeasure RotationalStiffnessZ { get; set; }

		/// <summary>
		/// Index defaults to -1 when the caller gives none; the factory forwards its own index
		/// argument here.
		/// </summary>
		public IfcBoundaryNodeCondition( int index = -1 ) : base( index )
		{
		}

		/// <summary>
		/// Placeholder holding only a reference index, to be replaced by a containing object's
		/// ResolveReferences.
		/// </summary>
		public IfcBoundaryNodeCondition( Data.IFCObjectReference objectReference ) : base( objectReference )
		{
		}


		/// <summary>
		/// Reads in the order linear X, Y, Z, then rotational X, Y, Z, each moving the shared
		/// position. The token list must follow that order, and any change here also shifts the
		/// attributes that the warping subclass reads after this method returns. A null list
		/// returns at once with nothing read.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );
			LinearStiffnessX = ( IfcLinearStiffnessMeasure )IfcLinearStiffnessMeasure.GenerateIfcLinearStiffnessMeasureFromEntityTokenList( entityTokens, ref position );
			LinearStiffnessY = ( IfcLinearStiffnessMeasure )IfcLinearStiffnessMeasure.GenerateIfcLinearStiffnessMeasureFromEntityTokenList( entityTokens, ref position );
			LinearStiffnessZ = ( IfcLinearStiffnessMeasure )IfcLinearStiffnessMeasure.GenerateIfcLinearStiffnessMeasureFromEntityTokenList( entityTokens, ref position );
			RotationalStiffnessX = ( IfcRotationalStiffnessMeasure )IfcRotationalStiffnessMeasure.GenerateIfcRotationalStiffnessMeasureFromEntityTokenList( entityTokens, ref position );
			RotationalStiffnessY = ( IfcRotationalStiffnessMeasure )IfcRotationalStiffnessMeasure.GenerateIfcRotationalStiffnessMeasureFromEntityTokenList( entityTokens, ref position );
			RotationalStiffnessZ = ( IfcRotationalStiffnessMeasure )IfcRotationalStiffnessMeasure.GenerateIfcRotationalStiffnessMeasureFromEntityTokenList( entityTokens, ref position );
		}


		/// <summary>
		/// Returns null with position unchanged for a null list or an exhausted position. A $ token
		/// is skipped by one step and yields null, and a reference token is skipped by one step and
		/// yields a reference-only instance.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoundaryNodeConditionFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
		{
			if ( entityTokens == null || position >= entityTokens.Count )
			{
				return null;
			}

			// Check to see if this is an optional IFC Baisc Type, i.e., $.
			if ( entityTokens[ position ].IsOptional() )
			{
				position++;
				return null;
			}

			string typeName = entityTokens[ position ].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType( typeName );

			// Check to see if this is the exact name of a class
			if ( type == "IFCBOUNDARYNODECONDITION" )
			{
				position++;
			}
			else
			{
				// Check to see if this is a reference
				int referenceIndex = IFCDataTransformation.GetReferenceIndex( typeName );
				if ( referenceIndex >= 0 )
				{
					position++;
					return new IfcBoundaryNodeCondition( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			// This is reached after a matching type name or when the token is neither that name
			// nor a reference. A non-list token then returns null, and in the first case position
			// has already moved past the name.
			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoundaryNodeCondition ifcBoundaryNodeCondition = new IfcBoundaryNodeCondition( index );
			// Example: name at 10 and list at 11 leaves position at 12, since the children are
			// read with the separate cursor below.
			position++; // Move position indices away from type;

			// Attributes are counted from the start of the entity's own child list, so this cursor
			// starts at 0.
			int position2 = 0;
			ifcBoundaryNodeCondition.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoundaryNodeCondition;
		}


		/// <summary>
		/// A null dictionary returns before even the base class resolves anything.
		/// </summary>
		public override void ResolveReferences( System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
			{
				return;
			}

			base.ResolveReferences( objectDictionary );

			int index = 0;
			// Inline values are left alone, and only reference placeholders are looked up. A
			// missing key clears the property to null, and so does an entry of another type,
			// because of the as cast.
			if ( LinearStiffnessX != null && LinearStiffnessX.IsReference() )
			{
				index = LinearStiffnessX.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !LinearStiffnessX.IsSelectType() )
					{
						LinearStiffnessX = objectDictionary[ index ] as IfcLinearStiffnessMeasure;
					}
					else
					{
						// For a select type a new instance is built with the reference index and
						// resolves itself against the same dictionary.
						LinearStiffnessX = new IfcLinearStiffnessMeasure( index );
						LinearStiffnessX.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					LinearStiffnessX = null;
				}
			}

			if ( LinearStiffnessY != null && LinearStiffnessY.IsReference() )
			{
				index = LinearStiffnessY.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !LinearStiffnessY.IsSelectType() )
					{
						LinearStiffnessY = objectDictionary[ index ] as IfcLinearStiffnessMeasure;
					}
					else
					{
						LinearStiffnessY = new IfcLinearStiffnessMeasure( index );
						LinearStiffnessY.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					LinearStiffnessY = null;
				}
			}

			if ( LinearStiffnessZ != null && LinearStiffnessZ.IsReference() )
			{
				index = LinearStiffnessZ.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !LinearStiffnessZ.IsSelectType() )
					{
						LinearStiffnessZ = objectDictionary[ index ] as IfcLinearStiffnessMeasure;
					}
					else
					{
						LinearStiffnessZ = new IfcLinearStiffnessMeasure( index );
						LinearStiffnessZ.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					LinearStiffnessZ = null;
				}
			}

			// The rotational values follow the same lookup pattern, with their own measure type in
			// the cast.
			if ( RotationalStiffnessX != null && RotationalStiffnessX.IsReference() )
			{
				index = RotationalStiffnessX.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !RotationalStiffnessX.IsSelectType() )
					{
						RotationalStiffnessX = objectDictionary[ index ] as IfcRotationalStiffnessMeasure;
					}
					else
					{
						RotationalStiffnessX = new IfcRotationalStiffnessMeasure( index );
						RotationalStiffnessX.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					RotationalStiffnessX = null;
				}
			}

			if ( RotationalStiffnessY != null && RotationalStiffnessY.IsReference() )
			{
				index = RotationalStiffnessY.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !RotationalStiffnessY.IsSelectType() )
					{
						RotationalStiffnessY = objectDictionary[ index ] as IfcRotationalStiffnessMeasure;
					}
					else
					{
						RotationalStiffnessY = new IfcRotationalStiffnessMeasure( index );
						RotationalStiffnessY.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					RotationalStiffnessY = null;
				}
			}

			// Last of the six; once it is done, no property holds an unresolved reference that was
			// in the dictionary.
			if ( RotationalStiffnessZ != null && RotationalStiffnessZ.IsReference() )
			{
				index = RotationalStiffnessZ.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !RotationalStiffnessZ.IsSelectType() )
					{
						RotationalStiffnessZ = objectDictionary[ index ] as IfcRotationalStiffnessMeasure;
					}
					else
					{
						RotationalStiffnessZ = new IfcRotationalStiffnessMeasure( index );
						RotationalStiffnessZ.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					RotationalStiffnessZ = null;
				}
			}

		}
	}
}
