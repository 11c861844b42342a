namespace Mirilix.IFC
{
    #region Imports

    using Mirilix.IFC.Data;
    using Mirilix.IFC.Base;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// The Class IfcStructuralMember defines the data representation for supporting the IFC entity IfcStructuralMember that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralMember : IfcStructuralItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralMember" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralMember(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralMember" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralMember(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        #endregion
        #region Methods

        /// <summary>
        /// This class adds no attributes, so only the base members are read from the tokens.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Class members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

        }

        /// <summary>
        ///    This function create an instance of the <see cref="IfcStructuralMember" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralMember" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralMemberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned with position unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            IFCEntityTokenList entityTokenList;
            IfcStructuralMember structuralMember;
            int p;

            // Only this exact type name is read inline; other names are tried as references.
            if (type == "IFCSTRUCTURALMEMBER")
            {
                position++;
            }
            else
            {
                // A reference token yields a placeholder holding only the index, filled in by
                // ResolveReferences.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralMember(new IFCObjectReference(referenceIndex));
                }
            }

            // If the token after the type name is not a list, null is returned.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralMember = new IfcStructuralMember(index);

            position++;

            // The attribute list is read with a zero-based local counter, and the outer position
            // moves one token.
            p = 0;
            structuralMember.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralMember;
        }

        /// <summary>
        /// This function resolves the references.
        /// </summary>
        /// <param name="objectDictionary">The object dictionary.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Only base class references are resolved, because this class has no members of its
            // own.
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
