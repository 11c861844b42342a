using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoundedCurve : IfcCurve
	{

		/// <summary>
		/// Adds no members of its own; all parsing and resolving is passed to the curve base.
		/// </summary>
		public IfcBoundedCurve( int index = -1 ) : base( index )
		{
		}

		public IfcBoundedCurve( Data.IFCObjectReference objectReference ) : base( objectReference )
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
		/// An unmatched type name that is not a reference falls through and needs an argument list
		/// at the current position, else null is returned.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoundedCurveFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( type == "IFCBOUNDEDCURVE" )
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
					return new IfcBoundedCurve( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoundedCurve ifcBoundedCurve = new IfcBoundedCurve( index );
			position++; // Move position indices away from type;

			int position2 = 0;
			// Only base members are read, from the nested list's children.
			ifcBoundedCurve.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoundedCurve;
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
