/*
 * Represents a wall type read from tokenised IFC text, adding one trailing predefined-type value
 * to the attributes of its base type. The static factory uses the current token to decide whether
 * to skip an optional marker, return a reference placeholder, or create an instance and fill it
 * from the attribute list that follows. Member parsing reads the inherited attributes first and
 * the predefined type last. ResolveReferences swaps a predefined type that is still only a
 * reference for the matching object in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWallType : IfcBuildingElementType
    {
        #region Constructors and Destructors
        public IfcWallType(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        { }

        public IfcWallType(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        #endregion


        #region Instance Fields, Properties, and Methods

        #region Fields and Properties
        /// <summary>
        /// Select Type
        /// </summary>
        public IfcWallTypeEnum PredefinedType { get; set; }
        #endregion



        #region Member Methods
        /// <summary>
        /// The predefined type is the last attribute, so it must be read after the base class has
        /// used the same position. If its token is an optional marker, PredefinedType stays null
        /// and position still moves past that token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = IfcWallTypeEnum.GenerateIfcWallTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcWallTypeEnum;
        }
        #endregion




        /// <summary>
        /// Uses one token for an optional marker or a reference and two for the typed form, which
        /// is a type name plus an attribute list. Nested tokens are read with their own counter
        /// from 0, so they never move position.
        /// </summary>
        public static IFCBasicObject GenerateIfcWallTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string entType = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entType);
            if ("IFCWALLTYPE" == typeName)
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWallType(new IFCObjectReference(referenceIndex));
                }
            }

            // Also reached when the type name differs and no reference index was found; the
            // current token must then be the attribute list itself, or null is returned.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;

            // Populate the instance members
            IfcWallType newObj = new IfcWallType(index);
            ++position;
            int pos = 0;
            newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

            return newObj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Only a placeholder created from a reference is resolved. For example, if reference
            // index 12 is in the dictionary, PredefinedType becomes entry 12 cast to
            // IfcWallTypeEnum, which is null if that entry has another type. If index 12 is
            // absent, PredefinedType is cleared.
            if (null != PredefinedType && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcWallTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new instance whose own index is the reference index
                        // replaces the placeholder and is then resolved against the same
                        // dictionary.
                        PredefinedType = new IfcWallTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null;
                }
            }
        }
        #endregion
    }
}
