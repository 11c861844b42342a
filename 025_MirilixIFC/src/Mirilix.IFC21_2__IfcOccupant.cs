/*
 * Reads an occupant entity, made of the attributes inherited from IfcActor followed by one
 * PredefinedType value. The static generator accepts the type-name token followed by an attribute
 * list, a bare attribute list, or a reference that yields a placeholder occupant.
 * ResolveReferences runs the base resolution first and then replaces a PredefinedType placeholder,
 * so it needs a dictionary that already holds every parsed object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOccupant : IfcActor
    {
        public IfcOccupant(int index = -1)
            : base(index)
        {
        }

        public IfcOccupant(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcOccupantTypeEnum PredefinedType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // PredefinedType is read only after the base class has consumed the inherited
            // attributes, so it must be the last attribute in the list. An optional token here
            // leaves it null.
            this.PredefinedType = IfcOccupantTypeEnum.GenerateIfcOccupantTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcOccupantTypeEnum;
        }

        public static IFCBasicObject GenerateIfcOccupantFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                            ref int position,
                                                                            int index = -1)

        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }

            //resolve optional entity token
            if (entityTokens[position].IsOptional() == true)
            {
                ++position;
                return null;
            }

            var valString = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType(valString);
            // If the token is neither this type name nor a reference, position does not move, and
            // the current token itself must be the attribute list.
            if (entityType == "IFCOCCUPANT")
            {
                ++position;
            }
            else
            {
                //try to pass reference first
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(valString);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcOccupant(new IFCObjectReference(referenceIndex));
                }
            }

            var childToken = entityTokens[position] as IFCEntityTokenList;
            if (null == childToken)
            {
                // The token is not a list: null is returned, and position is left on that token.
                return null;
            }
            var theIfcOccupant = new IfcOccupant(index);
            // The outer position steps past the list before its children are parsed with a
            // separate index starting at 0, so the inner reads never move the caller's position.
            ++position;
            var tempPosition = 0;
            theIfcOccupant.GenerateMembersFromEntityTokens(childToken.Children, ref tempPosition);

            return theIfcOccupant;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            var referenceIndex = 0;

            // A present index gives a plain type the stored object, or null if that object is not
            // an IfcOccupantTypeEnum. A select type is rebuilt with the index and resolves itself.
            // An absent index clears the property, so no placeholder survives.
            if ((null != this.PredefinedType) &&
                (true == this.PredefinedType.IsReference()))
            {
                referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == this.PredefinedType.IsSelectType())
                    {
                        this.PredefinedType = objectDictionary[referenceIndex] as IfcOccupantTypeEnum;
                    }
                    else
                    {
                        this.PredefinedType = new IfcOccupantTypeEnum(referenceIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.PredefinedType = null;
                }
            }
        }
    }
}
