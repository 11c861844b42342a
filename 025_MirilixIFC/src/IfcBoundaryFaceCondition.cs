/*
 * Reads a boundary face condition from parsed tokens into three subgrade-reaction stiffness
 * values, one per axis, then swaps reference placeholders for the objects they point to. The
 * static factory looks at the current token and treats it as absent, as a reference, or as an
 * inline entity. Only for an inline entity does it call the member reader on the entity's child
 * tokens. The member reader lets the base class consume its attributes first, then reads X, Y and
 * Z in that order from a shared cursor. ResolveReferences looks objects up in a dictionary keyed
 * by reference index, so it can only do its work once every object has been parsed.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoundaryFaceCondition : IfcBoundaryCondition
	{
		public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaX { get; set; }
		public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaY { get; set; }
		public IfcModulusOfSubgradeReactionMeasure LinearStiffnessByAreaZ { get; set; }

		public IfcBoundaryFaceCondition( int index = -1 ) : base( index )
		{
		}

		/// <summary>
		/// Builds a placeholder that carries only a reference index, which a containing object's
		/// ResolveReferences later swaps for the real object.
		/// </summary>
		public IfcBoundaryFaceCondition( Data.IFCObjectReference objectReference ) : base( objectReference )
		{
		}


		/// <summary>
		/// The cursor is shared, and each reader moves position past what it consumed, so the three
		/// reads must stay after the base call and in attribute order; reordering them would give
		/// every later property the wrong token. A null list leaves position and all properties
		/// untouched.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );
			LinearStiffnessByAreaX = ( IfcModulusOfSubgradeReactionMeasure )IfcModulusOfSubgradeReactionMeasure.GenerateIfcModulusOfSubgradeReactionMeasureFromEntityTokenList( entityTokens, ref position );
			LinearStiffnessByAreaY = ( IfcModulusOfSubgradeReactionMeasure )IfcModulusOfSubgradeReactionMeasure.GenerateIfcModulusOfSubgradeReactionMeasureFromEntityTokenList( entityTokens, ref position );
			LinearStiffnessByAreaZ = ( IfcModulusOfSubgradeReactionMeasure )IfcModulusOfSubgradeReactionMeasure.GenerateIfcModulusOfSubgradeReactionMeasureFromEntityTokenList( entityTokens, ref position );
		}


		/// <summary>
		/// Returns null without moving position when the list is null or position is past its end.
		/// For a $ token it moves one step and returns null, and for a reference token it moves one
		/// step and returns a reference-only instance.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoundaryFaceConditionFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( type == "IFCBOUNDARYFACECONDITION" )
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
					return new IfcBoundaryFaceCondition( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			// Reached after a matching type name and also when the token is neither that name nor
			// a reference. In the first case position already points past the name, so a missing
			// list returns null with position moved by one.
			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoundaryFaceCondition ifcBoundaryFaceCondition = new IfcBoundaryFaceCondition( index );
			// Example: with the name at 4 and its list at 5, position ends at 6, because the child
			// tokens are read with their own cursor.
			position++; // Move position indices away from type;

			int position2 = 0;
			ifcBoundaryFaceCondition.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoundaryFaceCondition;
		}


		public override void ResolveReferences( System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
			{
				return;
			}

			base.ResolveReferences( objectDictionary );

			int index = 0;
			// Only reference placeholders are replaced, and inline values are kept. A missing key
			// sets the property to null, and because the lookup uses as, an entry of another type
			// also leaves it null.
			if ( LinearStiffnessByAreaX != null && LinearStiffnessByAreaX.IsReference() )
			{
				index = LinearStiffnessByAreaX.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !LinearStiffnessByAreaX.IsSelectType() )
					{
						LinearStiffnessByAreaX = objectDictionary[ index ] as IfcModulusOfSubgradeReactionMeasure;
					}
					else
					{
						// A select type gets a fresh instance indexed by the reference, which then
						// resolves its own references against the same dictionary.
						LinearStiffnessByAreaX = new IfcModulusOfSubgradeReactionMeasure( index );
						LinearStiffnessByAreaX.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					LinearStiffnessByAreaX = null;
				}
			}

			// Same steps as for X, reusing the index variable.
			if ( LinearStiffnessByAreaY != null && LinearStiffnessByAreaY.IsReference() )
			{
				index = LinearStiffnessByAreaY.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !LinearStiffnessByAreaY.IsSelectType() )
					{
						LinearStiffnessByAreaY = objectDictionary[ index ] as IfcModulusOfSubgradeReactionMeasure;
					}
					else
					{
						LinearStiffnessByAreaY = new IfcModulusOfSubgradeReactionMeasure( index );
						LinearStiffnessByAreaY.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					LinearStiffnessByAreaY = null;
				}
			}

			// Same steps again; after this, every property still holding a reference has either
			// become an object or null.
			if ( LinearStiffnessByAreaZ != null && LinearStiffnessByAreaZ.IsReference() )
			{
				index = LinearStiffnessByAreaZ.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !LinearStiffnessByAreaZ.IsSelectType() )
					{
						LinearStiffnessByAreaZ = objectDictionary[ index ] as IfcModulusOfSubgradeReactionMeasure;
					}
					else
					{
						LinearStiffnessByAreaZ = new IfcModulusOfSubgradeReactionMeasure( index );
						LinearStiffnessByAreaZ.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					LinearStiffnessByAreaZ = null;
				}
			}

		}
	}
}
