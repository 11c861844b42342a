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
    /// The Class IfcStructuralPlanarAction defines the data representation for supporting the IFC entity IfcStructuralPlanarAction that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralPlanarAction : IfcStructuralAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPlanarAction" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralPlanarAction(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPlanarAction" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralPlanarAction(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        /// <summary>Gets or sets the ProjectedOrTrue data member.</summary>
        /// <value>An IfcProjectedOrTrueLengthEnum representing the ProjectedOrTrue IFC data member.</value>
        public IfcProjectedOrTrueLengthEnum ProjectedOrTrue { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// ProjectedOrTrue follows all the inherited action attributes, so the base call must come
        /// first.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Class members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // This reads one slot; an optional token here leaves ProjectedOrTrue null.
            ProjectedOrTrue = (IfcProjectedOrTrueLengthEnum)IfcProjectedOrTrueLengthEnum.GenerateIfcProjectedOrTrueLengthEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        ///    This function create an instance of the <see cref="IfcStructuralPlanarAction" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralPlanarAction" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralPlanarActionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned and position is not moved.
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
            IfcStructuralPlanarAction structuralPlanarAction;
            int p;

            if (type == "IFCSTRUCTURALPLANARACTION")
            {
                position++;
            }
            else
            {
                // A reference token gives an index-only placeholder, resolved later.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralPlanarAction(new IFCObjectReference(referenceIndex));
                }
            }

            // No attribute list gives null, with position left on the token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralPlanarAction = new IfcStructuralPlanarAction(index);

            position++;

            // The children are read with a local counter from zero; the outer position moves by
            // one.
            p = 0;
            structuralPlanarAction.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralPlanarAction;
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
            // Inherited members are resolved before ProjectedOrTrue.
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // An index that is not in the dictionary makes ProjectedOrTrue null.
            if ((this.ProjectedOrTrue != null) && (this.ProjectedOrTrue.IsReference()))
            {
                objectIndex = this.ProjectedOrTrue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.ProjectedOrTrue.IsSelectType())
                    {
                        this.ProjectedOrTrue = objectDictionary[objectIndex] as IfcProjectedOrTrueLengthEnum;
                    }
                    else
                    {
                        this.ProjectedOrTrue = new IfcProjectedOrTrueLengthEnum(objectIndex);
                        this.ProjectedOrTrue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.ProjectedOrTrue = null;
                }
            }
        }

        #endregion
    }
}
