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
    /// The Class IfcStructuralPointReaction defines the data representation for supporting the IFC entity IfcStructuralPointReaction that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralPointReaction : IfcStructuralReaction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPointReaction" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralPointReaction(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPointReaction" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralPointReaction(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        #endregion
        #region Methods

        /// <summary>
        /// This class adds no attributes, so only the inherited reaction members are read.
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
        ///    This function create an instance of the <see cref="IfcStructuralPointReaction" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralPointReaction" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralPointReactionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, keeping later attributes aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            IFCEntityTokenList entityTokenList;
            IfcStructuralPointReaction structuralPointReaction;
            int p;

            // Only this exact type name is read inline; anything else is tried as a reference.
            if (type == "IFCSTRUCTURALPOINTREACTION")
            {
                position++;
            }
            else
            {
                // A reference token gives an index-only placeholder that is resolved after the
                // file is read.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralPointReaction(new IFCObjectReference(referenceIndex));
                }
            }

            // A missing attribute list gives null with position left on that token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralPointReaction = new IfcStructuralPointReaction(index);

            position++;

            // The attribute list is read with a local counter from zero, and the outer position
            // moves one token.
            p = 0;
            structuralPointReaction.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralPointReaction;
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
            // Only base reaction references are resolved here.
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
