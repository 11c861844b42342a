using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoxAlignment : IfcLabel
	{

		/// <summary>
		/// A label type with no members of its own; reading is passed to IfcLabel.
		/// </summary>
		public IfcBoxAlignment( int index = -1 ) : base( index )
		{
		}

		public IfcBoxAlignment( Data.IFCObjectReference objectReference ) : base( objectReference )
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


		public static IFCBasicObject GenerateIfcBoxAlignmentFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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

			// Created before the type check so the inline and bare-value paths can both fill it.
			IfcBoxAlignment instance = new IfcBoxAlignment( index );

			string typeName = entityTokens[ position ].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType( typeName );

			// Check to see if this is the exact name of a class
			if ( type == "IFCBOXALIGNMENT" )
			{
				position++;
				// With the type name matched, the following token must be the argument list,
				// otherwise null is returned.
				IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
				if ( list == null )
				{
					return null;
				}

				int position2 = 0;
				instance.GenerateMembersFromEntityTokens( list.Children, ref position2 );

				// Steps past the argument list after its children are read.
				position++; // Move position indices away from type;
			}
			else
			{
				// Check to see if this is a reference
				int referenceIndex = IFCDataTransformation.GetReferenceIndex( typeName );
				if ( referenceIndex >= 0 )
				{
					position++;
					return new IfcBoxAlignment( new Data.IFCObjectReference( referenceIndex ) );
				}
				else
				{
					// base class only
					instance.GenerateMembersFromEntityTokens( entityTokens, ref position );
				}
			}

			return instance;
		}
	}
}
