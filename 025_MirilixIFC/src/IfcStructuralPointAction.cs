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
    /// The Class IfcStructuralPointAction defines the data representation for supporting the IFC entity IfcStructuralPointAction that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralPointAction : IfcStructuralAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPointAction" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralPointAction(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPointAction" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralPointAction(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        #endregion
        #region Methods

        /// <summary>
        /// This class adds no attributes, so only the inherited action members are read.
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
        ///    This function create an instance of the <see cref="IfcStructuralPointAction" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralPointAction" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralPointActionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned and position stays unchanged.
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
            IfcStructuralPointAction structuralPointAction;
            int p;

            // Only this exact type name is read inline; anything else is tried as a reference.
            if (type == "IFCSTRUCTURALPOINTACTION")
            {
                position++;
            }
            else
            {
                // A reference token gives an index-only placeholder that ResolveReferences fills
                // later.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralPointAction(new IFCObjectReference(referenceIndex));
                }
            }

            // No attribute list after the type gives null, with position left on that token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralPointAction = new IfcStructuralPointAction(index);

            position++;

            // The attribute list is read with a zero-based local counter, and the outer position
            // moves by one.
            p = 0;
            structuralPointAction.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralPointAction;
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
            // Nothing of its own to resolve, so only the base action references are handled.
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
