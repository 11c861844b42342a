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
    /// The Class IfcStructuralPlanarActionVarying defines the data representation for supporting the IFC entity IfcStructuralPlanarActionVarying that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralPlanarActionVarying : IfcStructuralPlanarAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPlanarActionVarying" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralPlanarActionVarying(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralPlanarActionVarying" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralPlanarActionVarying(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        /// <summary>Gets or sets the VaryingAppliedLoadLocation data member.</summary>
        /// <value>An IfcShapeAspect representing the VaryingAppliedLoadLocation IFC data member.</value>
        public IfcShapeAspect VaryingAppliedLoadLocation { get; set; }

        /// <summary>Gets or sets the SubsequentAppliedLoads data member.</summary>
        /// <value>An List of IfcStructuralLoad representing the SubsequentAppliedLoads IFC data member.</value>
        public List<IfcStructuralLoad> SubsequentAppliedLoads { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// After the planar action attributes, this reads the shape aspect and then one list of
        /// loads, in that order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Class members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            VaryingAppliedLoadLocation = (IfcShapeAspect)IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position, -1);
            // A new list replaces SubsequentAppliedLoads on every call, so it holds only the loads
            // from this token list.
            int p = 0;
            int listCount = 0;
            int i = 0;
            IfcStructuralLoad structuralLoad;
            IFCEntityTokenList list = null;
            SubsequentAppliedLoads = new List<IfcStructuralLoad>();

            // The list slot is consumed even when it is not a list. If position is already at the
            // end, this indexing throws.
            list = entityTokens[position++] as IFCEntityTokenList;
            if ((list != null) && (list.Children != null))
            {
                p = 0;
                i = 0;
                listCount = list.Children.Count();
                // The loop stops after listCount iterations or when p passes the end, whichever
                // comes first. A null or optional child adds a null entry, so the list can hold
                // nulls.
                while (i++ < listCount && p < listCount)
                {
                    structuralLoad = (IfcStructuralLoad)IfcStructuralLoad.GenerateIfcStructuralLoadFromEntityTokenList(list.Children, ref p, -1);
                    SubsequentAppliedLoads.Add(structuralLoad);
                }
            }
        }

        /// <summary>
        ///    This function create an instance of the <see cref="IfcStructuralPlanarActionVarying" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralPlanarActionVarying" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralPlanarActionVaryingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned and position does not move.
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
            IfcStructuralPlanarActionVarying structuralPlanarActionVarying;
            int p;

            if (type == "IFCSTRUCTURALPLANARACTIONVARYING")
            {
                position++;
            }
            else
            {
                // A reference token gives an index-only placeholder, filled in during
                // ResolveReferences.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralPlanarActionVarying(new IFCObjectReference(referenceIndex));
                }
            }

            // If no attribute list follows, null is returned.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralPlanarActionVarying = new IfcStructuralPlanarActionVarying(index);

            position++;

            // The children use a zero-based local counter; the outer position moves by one for the
            // list.
            p = 0;
            structuralPlanarActionVarying.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralPlanarActionVarying;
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
            // Base members, including ProjectedOrTrue, are resolved before this class's own
            // members.
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // An index missing from the dictionary makes VaryingAppliedLoadLocation null.
            if ((this.VaryingAppliedLoadLocation != null) && (this.VaryingAppliedLoadLocation.IsReference()))
            {
                objectIndex = this.VaryingAppliedLoadLocation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.VaryingAppliedLoadLocation.IsSelectType())
                    {
                        this.VaryingAppliedLoadLocation = objectDictionary[objectIndex] as IfcShapeAspect;
                    }
                    else
                    {
                        this.VaryingAppliedLoadLocation = new IfcShapeAspect(objectIndex);
                        this.VaryingAppliedLoadLocation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.VaryingAppliedLoadLocation = null;
                }
            }
            if (this.SubsequentAppliedLoads != null)
            {
                // The count is taken once. This is fine because each entry is replaced in place
                // and the length never changes.
                for (int i = this.SubsequentAppliedLoads.Count, j = 0; j < i; j++)
                {
                    if ((this.SubsequentAppliedLoads[j] != null) && (this.SubsequentAppliedLoads[j].IsReference()))
                    {
                        objectIndex = this.SubsequentAppliedLoads[j].ObjectReference.ReferenceIndex;
                        // This stays null when the index is not found, so an unresolved load
                        // becomes a null entry rather than being removed.
                        IfcStructuralLoad structuralLoad = null;
                        if (objectDictionary.ContainsKey(objectIndex))
                        {
                            if (!this.SubsequentAppliedLoads[j].IsSelectType())
                            {
                                structuralLoad = objectDictionary[objectIndex] as IfcStructuralLoad;
                            }
                            else
                            {
                                structuralLoad = new IfcStructuralLoad(objectIndex);
                                structuralLoad.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and inserting at j swaps the entry in place, keeping the order
                        // of the loads.
                        this.SubsequentAppliedLoads.RemoveAt(j);
                        this.SubsequentAppliedLoads.Insert(j, structuralLoad);
                    }
                }
            }
        }

        #endregion
    }
}
