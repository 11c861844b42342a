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
    /// The Class IfcStructuralPointConnection defines the data representation for supporting the IFC entity IfcStructuralPointConnection that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralPointConnection : IfcStructuralConnection
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPointConnection" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralPointConnection(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPointConnection" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralPointConnection(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        #endregion
        #region Methods

        /// <summary>
        /// This class adds no attributes, so only the inherited connection members are read.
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
        ///    This function create an instance of the <see cref="IfcStructuralPointConnection" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralPointConnection" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralPointConnectionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned and position is unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, so the following attributes stay
            // aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            IFCEntityTokenList entityTokenList;
            IfcStructuralPointConnection structuralPointConnection;
            int p;

            // Only this exact type name is read inline; other names are tried as references.
            if (type == "IFCSTRUCTURALPOINTCONNECTION")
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
                    return new IfcStructuralPointConnection(new IFCObjectReference(referenceIndex));
                }
            }

            // If no attribute list follows, null is returned and position stays on that token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralPointConnection = new IfcStructuralPointConnection(index);

            position++;

            // The children are read with their own counter from zero; the outer position moves by
            // one token.
            p = 0;
            structuralPointConnection.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralPointConnection;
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
            // Only the base connection references are resolved, as this class has no members of
            // its own.
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
