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
    /// The Class IfcStructuralLoadStatic defines the data representation for supporting the IFC entity IfcStructuralLoadStatic that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralLoadStatic : IfcStructuralLoad
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadStatic" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralLoadStatic(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadStatic" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralLoadStatic(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        #endregion
        #region Methods

        /// <summary>
        /// This class adds no attributes of its own, so it reads only the base members and leaves
        /// position where the base class stops.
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
        ///    This function create an instance of the <see cref="IfcStructuralLoadStatic" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralLoadStatic" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralLoadStaticFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end of the tokens, null is returned and position is unchanged.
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
            IfcStructuralLoadStatic structuralLoadStatic;
            int p;

            // Only an exact match of this type name counts as an inline entity here; a subtype
            // name falls through to the reference check.
            if (type == "IFCSTRUCTURALLOADSTATIC")
            {
                position++;
            }
            else
            {
                // A reference token yields an index-only placeholder that is filled in during
                // ResolveReferences.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadStatic(new IFCObjectReference(referenceIndex));
                }
            }

            // If no attribute list follows, null is returned and position stays on that token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralLoadStatic = new IfcStructuralLoadStatic(index);

            position++;

            // The attribute list is read with its own zero-based counter; the outer position moves
            // one token for it.
            p = 0;
            structuralLoadStatic.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralLoadStatic;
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
            // There are no members of its own to resolve, so only the base class work is done.
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
