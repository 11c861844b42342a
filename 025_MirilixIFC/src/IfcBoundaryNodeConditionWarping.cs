/*
 * Extends the boundary node condition with one warping stiffness value. The member reader and
 * ResolveReferences both call the base class first, so the six inherited stiffness values are read
 * and resolved before the warping value. The static factory decides from the current token whether
 * the entity is absent, a reference, or inline, and parses child tokens only in the inline case.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoundaryNodeConditionWarping : IfcBoundaryNodeCondition
	{
		public IfcWarpingMomentMeasure WarpingStiffness { get; set; }

		public IfcBoundaryNodeConditionWarping( int index = -1 ) : base( index )
		{
		}

		public IfcBoundaryNodeConditionWarping( Data.IFCObjectReference objectReference ) : base( objectReference )
		{
		}


		/// <summary>
		/// The base call consumes the boundary condition attributes and then six stiffness values;
		/// the warping value is the next token after those.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );
			WarpingStiffness = ( IfcWarpingMomentMeasure )IfcWarpingMomentMeasure.GenerateIfcWarpingMomentMeasureFromEntityTokenList( entityTokens, ref position );
		}


		/// <summary>
		/// Returns null, keeping position, for a null list or an exhausted position. A $ or a
		/// reference moves position one step, giving null or a reference-only instance. Otherwise
		/// it expects an entity token list.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoundaryNodeConditionWarpingFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( type == "IFCBOUNDARYNODECONDITIONWARPING" )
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
					return new IfcBoundaryNodeConditionWarping( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			// A non-list token here returns null, after position has already moved past a matching
			// type name.
			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoundaryNodeConditionWarping ifcBoundaryNodeConditionWarping = new IfcBoundaryNodeConditionWarping( index );
			position++; // Move position indices away from type;

			int position2 = 0;
			ifcBoundaryNodeConditionWarping.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoundaryNodeConditionWarping;
		}


		public override void ResolveReferences( System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
			{
				return;
			}

			base.ResolveReferences( objectDictionary );

			int index = 0;
			// A missing dictionary key or an entry of another type leaves WarpingStiffness null; a
			// select type is rebuilt from the index and resolves itself.
			if ( WarpingStiffness != null && WarpingStiffness.IsReference() )
			{
				index = WarpingStiffness.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !WarpingStiffness.IsSelectType() )
					{
						WarpingStiffness = objectDictionary[ index ] as IfcWarpingMomentMeasure;
					}
					else
					{
						WarpingStiffness = new IfcWarpingMomentMeasure( index );
						WarpingStiffness.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					WarpingStiffness = null;
				}
			}

		}
	}
}
