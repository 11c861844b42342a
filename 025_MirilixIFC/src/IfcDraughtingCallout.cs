/*
 * Holds a geometric representation item whose contents are a list of callout elements, and
 * converts it between tokens and objects. GenerateIfcDraughtingCalloutFromEntityTokenList finds
 * the attribute list at the caller's position. GenerateMembersFromEntityTokens then reads one
 * nested list and parses each child in turn into Contents. ResolveReferences later replaces each
 * reference-only element with the object found in the shared dictionary, keeping list positions.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcDraughtingCallout : IfcGeometricRepresentationItem
	{
		public IfcDraughtingCallout( int index = -1 )
			: base( index )
		{
		}

		public IfcDraughtingCallout( IFCObjectReference objectReference )
			: base( objectReference )
		{
		}

		#region Public Properties

		public List<IfcDraughtingCalloutElement> Contents
		{
			get;
			set;
		}
		#endregion

		/// <summary>
		///		Must be overridden by dirived class to pull members from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
				return;

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );

			int i = 0;
			int iCount = 0;
			int iSafetyCount = 0;

			IFCEntityTokenList entityTokenList = null;
			// Contents is replaced on every parse, discarding earlier entries. It stays empty when
			// the next token is not a list with children.
			Contents = new List<IfcDraughtingCalloutElement>();

			// The whole contents occupy one token slot, which is consumed whether or not it is a
			// list.
			entityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if ( entityTokenList != null && entityTokenList.Children != null )
			{
				i = 0;
				iSafetyCount = 0;
				iCount = entityTokenList.Children.Count();
				// The element parser advances i itself. iSafetyCount caps the loop at one pass per
				// child, so a call that does not advance i cannot loop forever. Example: three
				// children give at most three parse calls.
				while ( ( iSafetyCount++ < iCount ) && ( i < iCount ) )
				{
					IfcDraughtingCalloutElement entity = (IfcDraughtingCalloutElement)IfcDraughtingCalloutElement.GenerateIfcDraughtingCalloutElementFromEntityTokenList( entityTokenList.Children, ref i, -1 );
					Contents.Add( entity );

				}
			}
		}

		/// <summary>
		///		Method used to generate the object from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		/// <returns></returns>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcDraughtingCalloutFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
		{
			if ( entityTokens == null || position >= entityTokens.Count )
				return null;

			//	Test optional
			if ( entityTokens[position].IsOptional() )
			{
				position++;
				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string sType = IFCDataTransformation.GetType( buffer );
			// A matching type name means the next token holds the attribute list.
			if ( sType == "IFCDRAUGHTINGCALLOUT" )
				position++;
			else
			{
				// A non-negative reference index returns a placeholder. Otherwise the current
				// token itself is tried as the list.
				int iReferenceIndex = IFCDataTransformation.GetReferenceIndex( buffer );
				if ( iReferenceIndex >= 0 )
				{
					position++;
					return new IfcDraughtingCallout( new Mirilix.IFC.Data.IFCObjectReference( iReferenceIndex ) );
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if ( entityTokenList == null )
				return null;

			IfcDraughtingCallout draughtingcallout = new IfcDraughtingCallout( index );
			position++;

			// Children are parsed with a counter starting at zero, and the outer position already
			// points past the list.
			int iChildPosition = 0;
			draughtingcallout.GenerateMembersFromEntityTokens( entityTokenList.Children, ref iChildPosition );

			return draughtingcallout;
		}

		/// <summary>
		///         Must be overridden by dirived class to resolve reference based on objects in dictionary
		/// </summary>
		/// <param name="objectDictionary"></param>
		public override void ResolveReferences( Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
				return;

			base.ResolveReferences( objectDictionary );

			int iObjectIndex = 0;
			if ( Contents != null )
				for ( int i = Contents.Count, j = 0; j < i; j++ )
				{
					// Null entries and entries that are not references are left as they are.
					if ( Contents[j] != null && Contents[j].IsReference() )
					{
						iObjectIndex = Contents[j].ObjectReference.ReferenceIndex;
						IfcDraughtingCalloutElement entityCapsule = null;
						if ( objectDictionary.ContainsKey( iObjectIndex ) )
						{
							// A present key gives the stored object, or null through as when the
							// stored object is of another type. A select type instead gets a new
							// element keyed by that index, which resolves itself.
							if ( !Contents[j].IsSelectType() )
								entityCapsule = objectDictionary[iObjectIndex] as IfcDraughtingCalloutElement;
							else
							{
								entityCapsule = new IfcDraughtingCalloutElement( iObjectIndex );
								entityCapsule.ResolveReferences( objectDictionary );
							}
						}
						// The slot is replaced in place, so order and count are kept. An absent
						// key leaves null in that position.
						Contents.RemoveAt( j );
						Contents.Insert( j, entityCapsule );
					}
				}
		}

	}
	/*
		ENTITY IfcDraughtingCallout
		SUBTYPE OF (IfcGeometricRepresentationItem);
	*/
}
