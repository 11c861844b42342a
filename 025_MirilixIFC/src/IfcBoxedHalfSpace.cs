/*
 * Reads a boxed half space from parsed tokens. It lets the base half-space solid consume its
 * attributes first, then reads an enclosing bounding box. The static factory treats the current
 * token as absent, as a reference, or as an inline entity, and parses child tokens only for an
 * inline entity. After parsing, ResolveReferences swaps a referenced enclosure for the parsed
 * bounding box.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoxedHalfSpace : IfcHalfSpaceSolid
	{
		public IfcBoundingBox Enclosure { get; set; }

		public IfcBoxedHalfSpace( int index = -1 ) : base( index )
		{
		}

		public IfcBoxedHalfSpace( Data.IFCObjectReference objectReference ) : base( objectReference )
		{
		}


		protected override void GenerateMembersFromEntityTokens( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );
			// The box factory accepts a $, a reference or an inline box list here, so Enclosure
			// ends up null, a reference placeholder, or a complete box.
			Enclosure = ( IfcBoundingBox )IfcBoundingBox.GenerateIfcBoundingBoxFromEntityTokenList( entityTokens, ref position );
		}


		/// <summary>
		/// Returns null with position unchanged for a null list or an exhausted position. A $ token
		/// or a reference moves position one step.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoxedHalfSpaceFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( type == "IFCBOXEDHALFSPACE" )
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
					return new IfcBoxedHalfSpace( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoxedHalfSpace ifcBoxedHalfSpace = new IfcBoxedHalfSpace( index );
			// The outer position moves only past the list; its children are read with a separate
			// cursor that starts at 0.
			position++; // Move position indices away from type;

			int position2 = 0;
			ifcBoxedHalfSpace.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoxedHalfSpace;
		}


		public override void ResolveReferences( System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
			{
				return;
			}

			base.ResolveReferences( objectDictionary );

			int index = 0;
			// A missing key or an entry that is not a bounding box sets Enclosure to null.
			if ( Enclosure != null && Enclosure.IsReference() )
			{
				index = Enclosure.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !Enclosure.IsSelectType() )
					{
						Enclosure = objectDictionary[ index ] as IfcBoundingBox;
					}
					else
					{
						Enclosure = new IfcBoundingBox( index );
						Enclosure.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					Enclosure = null;
				}
			}

		}
	}
}
