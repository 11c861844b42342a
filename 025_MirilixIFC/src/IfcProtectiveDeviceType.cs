/*
 * Represents a protective device type that adds one PredefinedType enumeration after the fields
 * read by IfcFlowControllerType. The static generator either returns a reference placeholder or
 * parses the entity's argument list, in which the enumeration follows the inherited arguments.
 * ResolveReferences later swaps a referenced enumeration for the object indexed under its number.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Base;
    using Data;

    public class IfcProtectiveDeviceType : IfcFlowControllerType
    {
        public IfcProtectiveDeviceType( int index = -1 )
            : base( index )
        {
        }

        public IfcProtectiveDeviceType( IFCObjectReference objectReference )
            : base( objectReference )
        {
        }

        public IfcProtectiveDeviceTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Reads the enumeration from the token after those the base class consumed. The enum
        /// generator advances position itself. An optional token there leaves PredefinedType null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            PredefinedType =
                (IfcProtectiveDeviceTypeEnum)IfcProtectiveDeviceTypeEnum.GenerateIfcProtectiveDeviceTypeEnumFromEntityTokenList(
                    entityTokens,
                    ref
                    position );
        }

        /// <summary>
        /// Follows the same lookup as the other entity generators. It returns null for a null or
        /// exhausted list, and null after skipping an optional token. It returns a placeholder for
        /// a reference. Otherwise it returns a new object filled from the children of the argument
        /// list, with position left one past that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcProtectiveDeviceTypeFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1 )
        {
            if( entityTokens == null
                || position >= entityTokens.Count )
            {
                return null;
            }

            if( entityTokens[position].IsOptional() )
            {
                position++;
                return null;
            }

#region Check for entity type

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType( entityToken );
            if( entityType == "IFCPROTECTIVEDEVICETYPE" )
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcProtectiveDeviceType( new IFCObjectReference( referenceIndex ) );
                }
            }

#endregion

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // If the token is not a list, null is returned and position is not advanced past that
            // token.
            if( tokenList == null )
            {
                return null;
            }

            var result = new IfcProtectiveDeviceType( index );
            position++;
            var pos = 0;
            result.GenerateMembersFromEntityTokens( tokenList.Children, ref pos );
            return result;
        }

        /// <summary>
        /// Inherited references are resolved first, then PredefinedType. A dictionary hit replaces
        /// it, giving null if the stored object is not an IfcProtectiveDeviceTypeEnum. A miss
        /// clears it to null.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
            var index = 0;

            // A literal enumeration parsed directly from the file is not a reference, so it is
            // kept unchanged.
            if( PredefinedType == null
                || !PredefinedType.IsReference() )
            {
                return;
            }

            index = PredefinedType.ObjectReference.ReferenceIndex;
            if( objectDictionary.ContainsKey( index ) )
            {
                if( !PredefinedType.IsSelectType() )
                {
                    PredefinedType = objectDictionary[index] as IfcProtectiveDeviceTypeEnum;
                }
                else
                {
                    PredefinedType = new IfcProtectiveDeviceTypeEnum( index );
                    PredefinedType.ResolveReferences( objectDictionary );
                }
            }
            else
            {
                PredefinedType = null;
            }
        }
    }
}
