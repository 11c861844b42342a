/*
 * Represents a proxy product that carries a ProxyType enumeration and a Tag label after the fields
 * read by IfcProduct. The static generator either returns a reference placeholder or builds a
 * proxy from the entity's argument list. ResolveReferences runs once all entities are indexed. It
 * replaces a referenced ProxyType or Tag with the object stored under its number, or with null
 * when that number is missing.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Base;
    using Data;

    public class IfcProxy : IfcProduct
    {
        public IfcProxy( int index = -1 )
            : base( index )
        {
        }

        public IfcProxy( IFCObjectReference objectReference )
            : base( objectReference )
        {
        }

        public IfcObjectTypeEnum ProxyType { get; set; }
        public IfcLabel Tag { get; set; }

        /// <summary>
        /// Reads ProxyType and then Tag from the tokens after the inherited arguments, in that
        /// order. Each generator advances position itself, and an optional token gives null for its
        /// field.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens,
            ref int position )
        {
            if( entityTokens == null )
            {
                return;
            }

            base.GenerateMembersFromEntityTokens( entityTokens, ref position );

            ProxyType = (IfcObjectTypeEnum)IfcObjectTypeEnum.GenerateIfcObjectTypeEnumFromEntityTokenList( entityTokens,
                                                                                        ref position );

            Tag = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList( entityTokens, ref position );
        }

        /// <summary>
        /// Returns null and leaves position unchanged when no tokens are left. It skips an optional
        /// token and returns null. It returns a placeholder for a reference. Otherwise it returns a
        /// proxy parsed from the argument list and leaves position just past that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcProxyFromEntityTokenList(List<IFCEntityToken> entityTokens,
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
            // A matching type name is consumed. An unmatched token that is not a reference falls
            // through, and the current token is then expected to be the argument list.
            if( entityType == "IFCPROXY" )
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex( entityToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcProxy( new IFCObjectReference( referenceIndex ) );
                }
            }

#endregion

            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if( tokenList == null )
            {
                return null;
            }

            var result = new IfcProxy( index );
            position++;
            var pos = 0;
            // Children are read with their own cursor from zero, so the outer position moves by
            // one whatever number of arguments the proxy has.
            result.GenerateMembersFromEntityTokens( tokenList.Children, ref pos );
            return result;
        }

        /// <summary>
        /// Call this only after objectDictionary holds every parsed entity under its number. The
        /// base class resolves its fields first; ProxyType and Tag are then handled independently,
        /// and a missing number clears the field.
        /// </summary>
        public override void ResolveReferences( Dictionary<int, IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
            {
                return;
            }

            base.ResolveReferences( objectDictionary );
            var index = 0;

            // Resolve ProxyType reference if necessary
            if( ProxyType != null
                && ProxyType.IsReference() )
            {
                index = ProxyType.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( index ) )
                {
                    if( !ProxyType.IsSelectType() )
                    {
                        // as gives null when the stored object has another type, so ProxyType can
                        // become null even when the number is found.
                        ProxyType = objectDictionary[index] as IfcObjectTypeEnum;
                    }
                    else
                    {
                        ProxyType = new IfcObjectTypeEnum( index );
                        ProxyType.ResolveReferences( objectDictionary );
                    }
                }
                else
                {
                    ProxyType = null;
                }
            }

            // Resolve Tag if necessary
            if( Tag == null
                || !Tag.IsReference() )
            {
                // Ends the method. Tag is the last field handled, so nothing further is skipped.
                return;
            }

            index = Tag.ObjectReference.ReferenceIndex;
            if( objectDictionary.ContainsKey( index ) )
            {
                if( !Tag.IsSelectType() )
                {
                    Tag = objectDictionary[index] as IfcLabel;
                }
                else
                {
                    Tag = new IfcLabel( index );
                    Tag.ResolveReferences( objectDictionary );
                }
            }
            else
            {
                Tag = null;
            }
        }
    }
}
