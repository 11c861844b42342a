/*
 * Holds the five attributes of a door panel property set and converts them between token form and
 * object form. GenerateIfcDoorPanelPropertiesFromEntityTokenList reads the token at the caller's
 * position and returns null, a placeholder that holds only a reference, or a filled instance.
 * Filling goes through GenerateMembersFromEntityTokens, which lets the base class consume its
 * leading tokens first. After the objects of a model are built, ResolveReferences swaps each
 * placeholder attribute for the object with the same key in the shared dictionary, so it needs
 * that dictionary to be complete before it runs.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDoorPanelProperties : IfcPropertySetDefinition
	{
		public IfcDoorPanelProperties( int index = -1 )
			: base( index )
		{
		}

		public IfcDoorPanelProperties( IFCObjectReference objectReference )
			: base( objectReference )
		{
		}

		#region Public Properties

		public IfcPositiveLengthMeasure PanelDepth
		{
			get;
			set;
		}

		public IfcDoorPanelOperationEnum PanelOperation
		{
			get;
			set;
		}

		public IfcNormalisedRatioMeasure PanelWidth
		{
			get;
			set;
		}

		public IfcDoorPanelPositionEnum PanelPosition
		{
			get;
			set;
		}

		public IfcShapeAspect ShapeAspectStyle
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
			// A null token list leaves every attribute untouched and position unchanged.
			if ( entityTokens == null )
				return;

			// The base class reads its attributes first, so position arrives here at the first
			// door-panel token. The five calls below must keep this order because they share
			// position and each one consumes the next slot.
			base.GenerateMembersFromEntityTokens( entityTokens, ref position );


			PanelDepth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position );
			PanelOperation = (IfcDoorPanelOperationEnum)IfcDoorPanelOperationEnum.GenerateIfcDoorPanelOperationEnumFromEntityTokenList( entityTokens, ref position );
			PanelWidth = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList( entityTokens, ref position );
			PanelPosition = (IfcDoorPanelPositionEnum)IfcDoorPanelPositionEnum.GenerateIfcDoorPanelPositionEnumFromEntityTokenList( entityTokens, ref position );
			ShapeAspectStyle = (IfcShapeAspect)IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList( entityTokens, ref position );
		}

		/// <summary>
		///		Method used to generate the object from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		/// <returns></returns>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcDoorPanelPropertiesFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
		{
			// Returns null without advancing position when there is nothing left to read.
			if ( entityTokens == null || position >= entityTokens.Count )
				return null;

			//	Test optional
			if ( entityTokens[position].IsOptional() )
			{
				// An optional token consumes its slot and yields null, so the caller's following
				// attributes stay aligned.
				position++;
				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string sType = IFCDataTransformation.GetType( buffer );
			// A matching type name means the next token holds the attribute list.
			if ( sType == "IFCDOORPANELPROPERTIES" )
				position++;
			else
			{
				// Otherwise a non-negative reference index yields a placeholder that holds only
				// the reference. A negative value falls through, and the current token itself is
				// tried as the attribute list.
				int iReferenceIndex = IFCDataTransformation.GetReferenceIndex( buffer );
				if ( iReferenceIndex >= 0 )
				{
					position++;
					return new IfcDoorPanelProperties( new Mirilix.IFC.Data.IFCObjectReference( iReferenceIndex ) );
				}
			}

			// Anything other than a token list here gives null, and position is left at that
			// token.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if ( entityTokenList == null )
				return null;

			// The caller's index becomes this object's index. Position then moves past the list so
			// the caller continues after it.
			IfcDoorPanelProperties doorpanelproperties = new IfcDoorPanelProperties( index );
			position++;

			// Children are read with their own counter starting at zero, independent of the outer
			// position.
			int iChildPosition = 0;
			doorpanelproperties.GenerateMembersFromEntityTokens( entityTokenList.Children, ref iChildPosition );

			return doorpanelproperties;
		}

		/// <summary>
		///         Must be overridden by dirived class to resolve reference based on objects in dictionary
		/// </summary>
		/// <param name="objectDictionary"></param>
		public override void ResolveReferences( Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
				return;

			// Base attributes are resolved before the five below.
			base.ResolveReferences( objectDictionary );

			int iObjectIndex = 0;
			// Each block follows the same steps. A reference whose key is present is replaced by
			// the dictionary object, cast with as, so a stored object of another type gives null.
			// For a select type, a new instance keyed by that index resolves itself instead. An
			// absent key sets the attribute to null. Example: a PanelDepth referencing key 42,
			// with entry 42 present and not a select type, becomes the stored measure.
			if ( PanelDepth != null && PanelDepth.IsReference() )
			{
				iObjectIndex = PanelDepth.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !PanelDepth.IsSelectType() )
						PanelDepth = objectDictionary[iObjectIndex] as IfcPositiveLengthMeasure;
					else
					{
						PanelDepth = new IfcPositiveLengthMeasure( iObjectIndex );
						PanelDepth.ResolveReferences( objectDictionary );
					}
				}
				else
					PanelDepth = null;
			}
			if ( PanelOperation != null && PanelOperation.IsReference() )
			{
				iObjectIndex = PanelOperation.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !PanelOperation.IsSelectType() )
						PanelOperation = objectDictionary[iObjectIndex] as IfcDoorPanelOperationEnum;
					else
					{
						PanelOperation = new IfcDoorPanelOperationEnum( iObjectIndex );
						PanelOperation.ResolveReferences( objectDictionary );
					}
				}
				else
					PanelOperation = null;
			}
			if ( PanelWidth != null && PanelWidth.IsReference() )
			{
				iObjectIndex = PanelWidth.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !PanelWidth.IsSelectType() )
						PanelWidth = objectDictionary[iObjectIndex] as IfcNormalisedRatioMeasure;
					else
					{
						PanelWidth = new IfcNormalisedRatioMeasure( iObjectIndex );
						PanelWidth.ResolveReferences( objectDictionary );
					}
				}
				else
					PanelWidth = null;
			}
			if ( PanelPosition != null && PanelPosition.IsReference() )
			{
				iObjectIndex = PanelPosition.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !PanelPosition.IsSelectType() )
						PanelPosition = objectDictionary[iObjectIndex] as IfcDoorPanelPositionEnum;
					else
					{
						PanelPosition = new IfcDoorPanelPositionEnum( iObjectIndex );
						PanelPosition.ResolveReferences( objectDictionary );
					}
				}
				else
					PanelPosition = null;
			}
			if ( ShapeAspectStyle != null && ShapeAspectStyle.IsReference() )
			{
				iObjectIndex = ShapeAspectStyle.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !ShapeAspectStyle.IsSelectType() )
						ShapeAspectStyle = objectDictionary[iObjectIndex] as IfcShapeAspect;
					else
					{
						ShapeAspectStyle = new IfcShapeAspect( iObjectIndex );
						ShapeAspectStyle.ResolveReferences( objectDictionary );
					}
				}
				else
					ShapeAspectStyle = null;
			}
		}

	}
	/*
		ENTITY IfcDoorPanelProperties
		SUBTYPE OF (IfcPropertySetDefinition);
	*/
}
