/*
 * Represents a waste terminal type read from tokenised IFC text, extending the base flow terminal
 * type with one trailing predefined-type value. The static factory uses the current token to
 * choose between skipping an optional marker, returning a reference placeholder, or filling a new
 * instance from the attribute list that follows. The base attributes are read first and the
 * predefined type after them. ResolveReferences later swaps a predefined type that is still only a
 * reference for the dictionary entry with that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWasteTerminalType : IfcFlowTerminalType
    {
        #region Constructors and Destructors
        public IfcWasteTerminalType(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        { }

        public IfcWasteTerminalType(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        #endregion


        #region Instance Fields, Properties, and Methods

        #region Fields and Properties
        /// <summary>
        /// Select Type
        /// </summary>
        public IfcWasteTerminalTypeEnum PredefinedType { get; set; }
        #endregion



        #region Member Methods
        /// <summary>
        /// Must run after the base implementation because the predefined type is the final
        /// attribute at the shared position. An optional marker there leaves PredefinedType null
        /// while still using that token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = IfcWasteTerminalTypeEnum.GenerateIfcWasteTerminalTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcWasteTerminalTypeEnum;
        }
        #endregion




        /// <summary>
        /// Moves position by one for an optional marker or a reference and by two for a type-name
        /// token plus attribute list. For example, a type name at 3 with its list at 4 leaves
        /// position at 5.
        /// </summary>
        public static IFCBasicObject GenerateIfcWasteTerminalTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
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
            if ("IFCWASTETERMINALTYPE" == typeName)
            {
                ++position;
            }
            else
            {
                // Only reached when the type name differs; a non-negative index produces a
                // placeholder holding just that index.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWasteTerminalType(new IFCObjectReference(referenceIndex));
                }
            }

            // Without a matching type name or a reference, the current token must itself be the
            // attribute list; any other token gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;

            // Populate the instance members
            IfcWasteTerminalType newObj = new IfcWasteTerminalType(index);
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

            // Only a reference placeholder is resolved. For instance, reference index 30 found in
            // the dictionary makes PredefinedType the entry 30 cast to IfcWasteTerminalTypeEnum,
            // which is null if that entry has another type. A missing index clears PredefinedType.
            if (null != PredefinedType && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (false == PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcWasteTerminalTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new instance whose index is the reference index
                        // replaces the placeholder and resolves itself against the same
                        // dictionary.
                        PredefinedType = new IfcWasteTerminalTypeEnum(referenceIndex);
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
