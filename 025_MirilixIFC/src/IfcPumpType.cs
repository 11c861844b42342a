/*
 * Represents a pump type that adds one PredefinedType enumeration after the fields read by
 * IfcFlowMovingDeviceType. The static generator returns either a reference placeholder or an
 * object parsed from the entity's argument list. ResolveReferences, called once all entities are
 * indexed, replaces a referenced enumeration with the stored object, or with null when the number
 * is missing.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Base;
    using Data;

    public class IfcPumpType : IfcFlowMovingDeviceType
    {
        public IfcPumpType( int index = -1 )
            : base( index )
        {
        }

        public IfcPumpType( IFCObjectReference objectReference )
            : base( objectReference )
        {
        }

        public IfcPumpTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Reads the enumeration from the token that follows the inherited arguments. The enum
        /// generator moves position itself, and an optional token leaves PredefinedType null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref
            int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            PredefinedType =
                (IfcPumpTypeEnum)IfcPumpTypeEnum.GenerateIfcPumpTypeEnumFromEntityTokenList( entityTokens, ref position );
        }

        /// <summary>
        /// Uses the shared lookup. It returns null without moving position for a null or exhausted
        /// list, and null after skipping an optional token. It returns a placeholder for a
        /// reference. Otherwise it returns a pump type filled from the children of the argument
        /// list, with position one past that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcPumpTypeFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                            ref int position, int index = -1 )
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
            if( entityType == "IFCPUMPTYPE" )
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcPumpType( new IFCObjectReference( referenceIndex ) );
                }
            }

#endregion

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // When the token is not a list, the generator returns null and position still points
            // at that token.
            if( tokenList == null )
            {
                return null;
            }

            var result = new IfcPumpType( index );
            position++;
            var pos = 0;
            result.GenerateMembersFromEntityTokens( tokenList.Children, ref pos );
            return result;
        }

        /// <summary>
        /// Inherited references are resolved first. PredefinedType is then replaced by the
        /// dictionary object under its number, which is null if that object is not an
        /// IfcPumpTypeEnum, or cleared when the number is absent.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
            var index = 0;

            // A literal enumeration read from the file is not a reference and stays unchanged.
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
                    PredefinedType = objectDictionary[index] as IfcPumpTypeEnum;
                }
                else
                {
                    PredefinedType = new IfcPumpTypeEnum( index );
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
