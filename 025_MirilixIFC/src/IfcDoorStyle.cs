using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Door type definition holding the operation and construction kinds and two flags.
	/// </summary>
	public class IfcDoorStyle : IfcTypeProduct
	{
		public IfcDoorStyle( int index = -1 )
			: base( index )
		{
		}

		public IfcDoorStyle( IFCObjectReference objectReference )
			: base( objectReference )
		{
		}

		#region Public Properties

		public IfcDoorStyleOperationEnum OperationType
		{
			get;
			set;
		}

		public IfcDoorStyleConstructionEnum ConstructionType
		{
			get;
			set;
		}

		///
		/// The ParameterTakesPrecedence is an override in decision making based on the style attributes. If set to TRUE occurrences shall use the attributes of the type. If set to FALSE the occurrence specific parameters are taking precedence.
		/// 
		public bool ParameterTakesPrecedence
		{
			get;
			set;
		}

		///
		/// The Boolean value "Sizeable" signals whether the style allows for local modifications in size.
		/// 
		public bool Sizeable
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

			// Base attributes precede these in the token list and must be read first.
			base.GenerateMembersFromEntityTokens( entityTokens, ref position );


			// Read order must match attribute order: operation, construction, then the two
			// booleans. Each call advances position.
			OperationType = (IfcDoorStyleOperationEnum)IfcDoorStyleOperationEnum.GenerateIfcDoorStyleOperationEnumFromEntityTokenList( entityTokens, ref position );
			ConstructionType = (IfcDoorStyleConstructionEnum)IfcDoorStyleConstructionEnum.GenerateIfcDoorStyleConstructionEnumFromEntityTokenList( entityTokens, ref position );
			// The two flags are plain bools with no null state, so an absent value ends up as
			// whatever Convert2Bool returns for it.
			ParameterTakesPrecedence = IFCDataTransformation.Convert2Bool( entityTokens, ref position );
			Sizeable = IFCDataTransformation.Convert2Bool( entityTokens, ref position );
		}

		/// <summary>
		///		Method used to generate the object from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		/// <returns></returns>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcDoorStyleFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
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
			if ( sType == "IFCDOORSTYLE" )
				position++;
			else
			{
				// A reference token yields a placeholder carrying only the index until
				// ResolveReferences runs.
				int iReferenceIndex = IFCDataTransformation.GetReferenceIndex( buffer );
				if ( iReferenceIndex >= 0 )
				{
					position++;
					return new IfcDoorStyle( new Mirilix.IFC.Data.IFCObjectReference( iReferenceIndex ) );
				}
			}

			// The attribute list is expected at the current position, whether or not a type-name
			// token was consumed just before.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if ( entityTokenList == null )
				return null;

			IfcDoorStyle doorstyle = new IfcDoorStyle( index );
			position++;

			int iChildPosition = 0;
			doorstyle.GenerateMembersFromEntityTokens( entityTokenList.Children, ref iChildPosition );

			return doorstyle;
		}

		/// <summary>
		///         Must be overridden by dirived class to resolve reference based on objects in dictionary
		/// </summary>
		/// <param name="objectDictionary"></param>
		public override void ResolveReferences( Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary )
		{
			if ( objectDictionary == null )
				return;

			// Only the two enum members can be references; the bool flags are never resolved.
			base.ResolveReferences( objectDictionary );

			int iObjectIndex = 0;
			if ( OperationType != null && OperationType.IsReference() )
			{
				iObjectIndex = OperationType.ObjectReference.ReferenceIndex;
				// An index that cannot be found clears the member to null.
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !OperationType.IsSelectType() )
						OperationType = objectDictionary[iObjectIndex] as IfcDoorStyleOperationEnum;
					else
					{
						OperationType = new IfcDoorStyleOperationEnum( iObjectIndex );
						OperationType.ResolveReferences( objectDictionary );
					}
				}
				else
					OperationType = null;
			}
			if ( ConstructionType != null && ConstructionType.IsReference() )
			{
				iObjectIndex = ConstructionType.ObjectReference.ReferenceIndex;
				if ( objectDictionary.ContainsKey( iObjectIndex ) )
				{
					if ( !ConstructionType.IsSelectType() )
						ConstructionType = objectDictionary[iObjectIndex] as IfcDoorStyleConstructionEnum;
					else
					{
						ConstructionType = new IfcDoorStyleConstructionEnum( iObjectIndex );
						ConstructionType.ResolveReferences( objectDictionary );
					}
				}
				else
					ConstructionType = null;
			}
		}

	}
	/*
		ENTITY IfcDoorStyle
		SUBTYPE OF (IfcTypeProduct);
	*/
}
