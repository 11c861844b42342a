using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoundedSurface : IfcSurface
	{

		/// <summary>
		/// Adds no members of its own; parsing and resolving are passed to the surface base.
		/// </summary>
		public IfcBoundedSurface( int index = -1 ) : base( index )
		{
		}

		public IfcBoundedSurface( Data.IFCObjectReference objectReference ) : base( objectReference )
		{
		}


		protected override void GenerateMembersFromEntityTokens( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );
		}


		/// <summary>
		/// Optional tokens are consumed and give null; references give a placeholder to be resolved
		/// after loading.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoundedSurfaceFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( type == "IFCBOUNDEDSURFACE" )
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
					return new IfcBoundedSurface( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoundedSurface ifcBoundedSurface = new IfcBoundedSurface( index );
			position++; // Move position indices away from type;

			int position2 = 0;
			// Only the base members exist, so they are read from the nested list starting at zero.
			ifcBoundedSurface.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoundedSurface;
		}


		public override void ResolveReferences( System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
			{
				return;
			}

			base.ResolveReferences( objectDictionary );

		}
	}
}
