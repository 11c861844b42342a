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
    /// The Class IfcStructuralLoadSingleForceWarping defines the data representation for supporting the IFC entity IfcStructuralLoadSingleForceWarping that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralLoadSingleForceWarping : IfcStructuralLoadSingleForce
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadSingleForceWarping" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralLoadSingleForceWarping(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadSingleForceWarping" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralLoadSingleForceWarping(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        /// <summary>Gets or sets the WarpingMoment data member.</summary>
        /// <value>An IfcWarpingMomentMeasure representing the WarpingMoment IFC data member.</value>
        public IfcWarpingMomentMeasure WarpingMoment { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Reads the six force and moment values through the base class first and then
        /// WarpingMoment, which is the seventh attribute in the token list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Class members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // This must stay after the base call, because position only reaches the warping slot
            // once the six base values have been consumed.
            WarpingMoment = (IfcWarpingMomentMeasure)IfcWarpingMomentMeasure.GenerateIfcWarpingMomentMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        ///    This function create an instance of the <see cref="IfcStructuralLoadSingleForceWarping" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralLoadSingleForceWarping" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralLoadSingleForceWarpingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned and position is not moved.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is skipped and gives null so later attributes keep their slots.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            IFCEntityTokenList entityTokenList;
            IfcStructuralLoadSingleForceWarping structuralLoadSingleForceWarping;
            int p;

            if (type == "IFCSTRUCTURALLOADSINGLEFORCEWARPING")
            {
                position++;
            }
            else
            {
                // A reference token gives a placeholder with only the index set; members come from
                // ResolveReferences after the file is read.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadSingleForceWarping(new IFCObjectReference(referenceIndex));
                }
            }

            // A missing attribute list after the type gives null with position left on that token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralLoadSingleForceWarping = new IfcStructuralLoadSingleForceWarping(index);

            position++;

            // Children are parsed with a local counter from zero, so the outer position advances
            // by one for the whole list.
            p = 0;
            structuralLoadSingleForceWarping.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralLoadSingleForceWarping;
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
            // The six inherited members are resolved before WarpingMoment.
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // An index absent from the dictionary leaves WarpingMoment null, not an unresolved
            // placeholder.
            if ((this.WarpingMoment != null) && (this.WarpingMoment.IsReference()))
            {
                objectIndex = this.WarpingMoment.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.WarpingMoment.IsSelectType())
                    {
                        this.WarpingMoment = objectDictionary[objectIndex] as IfcWarpingMomentMeasure;
                    }
                    else
                    {
                        this.WarpingMoment = new IfcWarpingMomentMeasure(objectIndex);
                        this.WarpingMoment.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.WarpingMoment = null;
                }
            }
        }

        #endregion
    }
}
