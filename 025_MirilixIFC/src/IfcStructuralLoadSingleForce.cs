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
    /// The Class IfcStructuralLoadSingleForce defines the data representation for supporting the IFC entity IfcStructuralLoadSingleForce that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralLoadSingleForce : IfcStructuralLoadStatic
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadSingleForce" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralLoadSingleForce(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadSingleForce" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralLoadSingleForce(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        /// <summary>Gets or sets the ForceX data member.</summary>
        /// <value>An IfcForceMeasure representing the ForceX IFC data member.</value>
        public IfcForceMeasure ForceX { get; set; }

        /// <summary>Gets or sets the ForceY data member.</summary>
        /// <value>An IfcForceMeasure representing the ForceY IFC data member.</value>
        public IfcForceMeasure ForceY { get; set; }

        /// <summary>Gets or sets the ForceZ data member.</summary>
        /// <value>An IfcForceMeasure representing the ForceZ IFC data member.</value>
        public IfcForceMeasure ForceZ { get; set; }

        /// <summary>Gets or sets the MomentX data member.</summary>
        /// <value>An IfcTorqueMeasure representing the MomentX IFC data member.</value>
        public IfcTorqueMeasure MomentX { get; set; }

        /// <summary>Gets or sets the MomentY data member.</summary>
        /// <value>An IfcTorqueMeasure representing the MomentY IFC data member.</value>
        public IfcTorqueMeasure MomentY { get; set; }

        /// <summary>Gets or sets the MomentZ data member.</summary>
        /// <value>An IfcTorqueMeasure representing the MomentZ IFC data member.</value>
        public IfcTorqueMeasure MomentZ { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Fills the members from the child tokens of one entity, starting where the base class
        /// stopped, so position must point at the first attribute of the base part.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null token list leaves every member unset and position unchanged.
            if (entityTokens == null)
            {
                return;
            }

            // Base Class members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads the six components in the fixed order ForceX, ForceY, ForceZ, MomentX,
            // MomentY, MomentZ, each call advancing position by one slot; reordering these lines
            // would assign file values to the wrong axis.
            ForceX = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            ForceY = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            ForceZ = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            MomentX = (IfcTorqueMeasure)IfcTorqueMeasure.GenerateIfcTorqueMeasureFromEntityTokenList(entityTokens, ref position, -1);
            MomentY = (IfcTorqueMeasure)IfcTorqueMeasure.GenerateIfcTorqueMeasureFromEntityTokenList(entityTokens, ref position, -1);
            MomentZ = (IfcTorqueMeasure)IfcTorqueMeasure.GenerateIfcTorqueMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        ///    This function create an instance of the <see cref="IfcStructuralLoadSingleForce" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralLoadSingleForce" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralLoadSingleForceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Running past the end of the tokens yields null without moving position, so a caller
            // reading further attributes stays at the same slot.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, keeping the following attributes
            // aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            IFCEntityTokenList entityTokenList;
            IfcStructuralLoadSingleForce structuralLoadSingleForce;
            int p;

            // An inline entity of exactly this type is followed by its attribute list, which is
            // read below.
            if (type == "IFCSTRUCTURALLOADSINGLEFORCE")
            {
                position++;
            }
            else
            {
                // A token that is a reference, not an inline entity, yields a placeholder holding
                // only the reference index; its members are filled later by ResolveReferences.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadSingleForce(new IFCObjectReference(referenceIndex));
                }
            }

            // Here position points at the attribute list; if that token is not a list, null is
            // returned and position is left on it.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralLoadSingleForce = new IfcStructuralLoadSingleForce(index);

            position++;

            // The children are read with their own counter starting at zero, so the outer position
            // moves by exactly one token for the whole list.
            p = 0;
            structuralLoadSingleForce.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralLoadSingleForce;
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
            // Base members are resolved first so this class's own references are handled after the
            // inherited ones.
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // Each reference placeholder is replaced by the parsed object with that index; an
            // index missing from the dictionary sets the member to null rather than keeping an
            // unresolved placeholder.
            if ((this.ForceX != null) && (this.ForceX.IsReference()))
            {
                objectIndex = this.ForceX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // For a non-select type the stored object is taken as is, and the as-cast
                    // gives null if the object has some other type.
                    if (!this.ForceX.IsSelectType())
                    {
                        this.ForceX = objectDictionary[objectIndex] as IfcForceMeasure;
                    }
                    else
                    {
                        // For a select type a new measure is built from the index and resolves
                        // itself against the same dictionary.
                        this.ForceX = new IfcForceMeasure(objectIndex);
                        this.ForceX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.ForceX = null;
                }
            }
            if ((this.ForceY != null) && (this.ForceY.IsReference()))
            {
                objectIndex = this.ForceY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.ForceY.IsSelectType())
                    {
                        this.ForceY = objectDictionary[objectIndex] as IfcForceMeasure;
                    }
                    else
                    {
                        this.ForceY = new IfcForceMeasure(objectIndex);
                        this.ForceY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.ForceY = null;
                }
            }
            if ((this.ForceZ != null) && (this.ForceZ.IsReference()))
            {
                objectIndex = this.ForceZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.ForceZ.IsSelectType())
                    {
                        this.ForceZ = objectDictionary[objectIndex] as IfcForceMeasure;
                    }
                    else
                    {
                        this.ForceZ = new IfcForceMeasure(objectIndex);
                        this.ForceZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.ForceZ = null;
                }
            }
            if ((this.MomentX != null) && (this.MomentX.IsReference()))
            {
                objectIndex = this.MomentX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.MomentX.IsSelectType())
                    {
                        this.MomentX = objectDictionary[objectIndex] as IfcTorqueMeasure;
                    }
                    else
                    {
                        this.MomentX = new IfcTorqueMeasure(objectIndex);
                        this.MomentX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.MomentX = null;
                }
            }
            if ((this.MomentY != null) && (this.MomentY.IsReference()))
            {
                objectIndex = this.MomentY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.MomentY.IsSelectType())
                    {
                        this.MomentY = objectDictionary[objectIndex] as IfcTorqueMeasure;
                    }
                    else
                    {
                        this.MomentY = new IfcTorqueMeasure(objectIndex);
                        this.MomentY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.MomentY = null;
                }
            }
            if ((this.MomentZ != null) && (this.MomentZ.IsReference()))
            {
                objectIndex = this.MomentZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.MomentZ.IsSelectType())
                    {
                        this.MomentZ = objectDictionary[objectIndex] as IfcTorqueMeasure;
                    }
                    else
                    {
                        this.MomentZ = new IfcTorqueMeasure(objectIndex);
                        this.MomentZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.MomentZ = null;
                }
            }
        }

        #endregion
    }
}
