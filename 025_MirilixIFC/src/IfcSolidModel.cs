/*
 * Parses a solid-model entity that has no attributes of its own. Every token in its list belongs
 * to the parent class, so both GenerateMembersFromEntityTokens and ResolveReferences just delegate
 * to the base. The static factory works like the other entity factories: it skips the type name or
 * accepts a reference, and it reads the following list's children from index zero.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSolidModel : IfcGeometricRepresentationItem
    {
        public IfcSolidModel(int index = -1) : base(index)
        {
        }

        public IfcSolidModel(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Returns early on a null list. Otherwise all tokens are consumed by the base
        /// implementation.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
        }

        /// <summary>
        /// The result is null in three cases: when the list is null or exhausted, when the token is
        /// optional, or when the token at the list position is not an IFCEntityTokenList. Position
        /// advances by one only in the optional case.
        /// </summary>
        public static IFCBasicObject GenerateIfcSolidModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //get and check the token type
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            if (tokenType == "IFCSOLIDMODEL")
            {
                //if token type is IFCSOLIDMODEL, then create a new IfcSolidModel object
                position++;
            }
            else
            {
                //if token type is reference type, then create object reference, and return it with position + 1
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSolidModel(new IFCObjectReference(referenceIndex));
                }
            }

            // After a type name, position points at the attribute list. For an untyped token it
            // still points at the original token, which must itself be the list.
            IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
            if (rootToken == null)
                return null;

            IfcSolidModel objectInstance = new IfcSolidModel(index);

            //other properties
            position++;
            int elementPosition = 0;
            objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
            return objectInstance;
        }

        /// <summary>
        /// No attribute of this class holds a reference, so only the parent's references need
        /// resolving.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            //process parent
            base.ResolveReferences(objectDictionary);
            
        }
    }
}
