/*
 * Reads a bounding box from parsed tokens: a corner point and three positive lengths along X, Y
 * and Z. It then replaces any of these that are references with the parsed objects they point to.
 * The static factory sorts the current token into absent, reference or inline entity. For an
 * inline entity it hands the child tokens to the member reader, which reads the base attributes
 * first and then the four members from a shared cursor. The boxed half space reads its enclosure
 * through this factory.
 */
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	/* IFC Schema File */
	public class IfcBoundingBox : IfcGeometricRepresentationItem
	{
		public IfcCartesianPoint Corner { get; set; }
		public IfcPositiveLengthMeasure XDim { get; set; }
		public IfcPositiveLengthMeasure YDim { get; set; }
		public IfcPositiveLengthMeasure ZDim { get; set; }

		public IfcBoundingBox( int index = -1 ) : base( index )
		{
		}

		/// <summary>
		/// Reference-only placeholder, replaced later by a containing object's ResolveReferences.
		/// </summary>
		public IfcBoundingBox( Data.IFCObjectReference objectReference ) : base( objectReference )
		{
		}


		/// <summary>
		/// Order is base, Corner, XDim, YDim, ZDim, each advancing the shared position, and it must
		/// match the attribute order in the token list. A null list reads nothing.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );
			// The point factory may return null for a $ token or a reference-only point, and
			// ResolveReferences below fills in the point.
			Corner = ( IfcCartesianPoint )IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList( entityTokens, ref position );
			XDim = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position );
			YDim = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position );
			ZDim = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position );
		}


		/// <summary>
		/// Returns null with position unchanged for a null list or an exhausted position. A $ token
		/// or a reference moves position one step and gives null or a reference-only box.
		/// </summary>
		public static IFCBasicObject GenerateIfcBoundingBoxFromEntityTokenList( System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( type == "IFCBOUNDINGBOX" )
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
					return new IfcBoundingBox( new Data.IFCObjectReference( referenceIndex ) );
				}
			}


			// Reached after a matching type name or for a token that is neither that name nor a
			// reference. A non-list token gives null.
			IFCEntityTokenList list = entityTokens[ position ] as IFCEntityTokenList;
			if ( list == null )
			{
				return null;
			}

			IfcBoundingBox ifcBoundingBox = new IfcBoundingBox( index );
			// Example: name at 7 and list at 8 leaves position at 9, since the children use their
			// own cursor.
			position++; // Move position indices away from type;

			int position2 = 0;
			ifcBoundingBox.GenerateMembersFromEntityTokens( list.Children, ref position2 );

			return ifcBoundingBox;
		}


		public override void ResolveReferences( System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
			{
				return;
			}

			base.ResolveReferences( objectDictionary );

			int index = 0;
			// Only references are looked up. A missing key or an entry of another type sets Corner
			// to null, and a select type is rebuilt from the index and resolves itself.
			if ( Corner != null && Corner.IsReference() )
			{
				index = Corner.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !Corner.IsSelectType() )
					{
						Corner = objectDictionary[ index ] as IfcCartesianPoint;
					}
					else
					{
						Corner = new IfcCartesianPoint( index );
						Corner.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					Corner = null;
				}
			}

			// The three dimensions follow the same steps, reusing the index variable.
			if ( XDim != null && XDim.IsReference() )
			{
				index = XDim.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !XDim.IsSelectType() )
					{
						XDim = objectDictionary[ index ] as IfcPositiveLengthMeasure;
					}
					else
					{
						XDim = new IfcPositiveLengthMeasure( index );
						XDim.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					XDim = null;
				}
			}

			if ( YDim != null && YDim.IsReference() )
			{
				index = YDim.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !YDim.IsSelectType() )
					{
						YDim = objectDictionary[ index ] as IfcPositiveLengthMeasure;
					}
					else
					{
						YDim = new IfcPositiveLengthMeasure( index );
						YDim.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					YDim = null;
				}
			}

			if ( ZDim != null && ZDim.IsReference() )
			{
				index = ZDim.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( index ) )
				{
					if ( !ZDim.IsSelectType() )
					{
						ZDim = objectDictionary[ index ] as IfcPositiveLengthMeasure;
					}
					else
					{
						ZDim = new IfcPositiveLengthMeasure( index );
						ZDim.ResolveReferences( objectDictionary );
					}
				}
				else
				{
					ZDim = null;
				}
			}

		}
	}
}
