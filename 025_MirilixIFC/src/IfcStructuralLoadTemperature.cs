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
    /// The Class IfcStructuralLoadTemperature defines the data representation for supporting the IFC entity IfcStructuralLoadTemperature that is defined by ISO-16739 in the EXPRESS schema.
    /// </summary>
    public class IfcStructuralLoadTemperature : IfcStructuralLoadStatic
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadTemperature" /> class.
        /// </summary>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        public IfcStructuralLoadTemperature(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcStructuralLoadTemperature" /> class.
        /// </summary>
        /// <param name="objectReference">The external reference to this IFC entity in the IFC file.</param>
        public IfcStructuralLoadTemperature(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region IFC Properties

        /// <summary>Gets or sets the Constant data member.</summary>
        /// <value>An IfcThermodynamicTemperatureMeasure representing the Constant IFC data member.</value>
        public IfcThermodynamicTemperatureMeasure Constant { get; set; }

        /// <summary>Gets or sets the Y data member.</summary>
        /// <value>An IfcThermodynamicTemperatureMeasure representing the Y IFC data member.</value>
        public IfcThermodynamicTemperatureMeasure Y { get; set; }

        /// <summary>Gets or sets the Z data member.</summary>
        /// <value>An IfcThermodynamicTemperatureMeasure representing the Z IFC data member.</value>
        public IfcThermodynamicTemperatureMeasure Z { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// After the base members, the three temperature values are read in the order Constant, Y,
        /// Z.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Class members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each call consumes one slot, so the order of these three lines must follow the
            // attribute order in the file.
            Constant = (IfcThermodynamicTemperatureMeasure)IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position, -1);
            Y = (IfcThermodynamicTemperatureMeasure)IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position, -1);
            Z = (IfcThermodynamicTemperatureMeasure)IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        ///    This function create an instance of the <see cref="IfcStructuralLoadTemperature" /> class using the entityTokenList.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index of this IFC entity in the IFC file.</param>
        /// <returns>The instance of the <see cref="IfcStructuralLoadTemperature" /> class.
        /// </returns>
        public static IFCBasicObject GenerateIfcStructuralLoadTemperatureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Past the end, null is returned and position does not move.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is skipped and gives null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            IFCEntityTokenList entityTokenList;
            IfcStructuralLoadTemperature structuralLoadTemperature;
            int p;

            if (type == "IFCSTRUCTURALLOADTEMPERATURE")
            {
                position++;
            }
            else
            {
                // A reference token gives an index-only placeholder that is resolved after the
                // whole file is read.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadTemperature(new IFCObjectReference(referenceIndex));
                }
            }

            // No attribute list means null, with position left on the token.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
            {
                return null;
            }

            structuralLoadTemperature = new IfcStructuralLoadTemperature(index);

            position++;

            // The children use a local counter from zero; the outer position moves by one for the
            // list.
            p = 0;
            structuralLoadTemperature.GenerateMembersFromEntityTokens(entityTokenList.Children, ref p);

            return structuralLoadTemperature;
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
            // Base references are resolved before Constant, Y and Z.
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // Each of the three members is resolved in the same way: an index missing from the
            // dictionary makes the member null.
            if ((this.Constant != null) && (this.Constant.IsReference()))
            {
                objectIndex = this.Constant.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // A non-select member takes the stored object, which is null if that object is
                    // of another type.
                    if (!this.Constant.IsSelectType())
                    {
                        this.Constant = objectDictionary[objectIndex] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        // A select member is rebuilt from the index and resolves itself against
                        // the dictionary.
                        this.Constant = new IfcThermodynamicTemperatureMeasure(objectIndex);
                        this.Constant.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Constant = null;
                }
            }
            if ((this.Y != null) && (this.Y.IsReference()))
            {
                objectIndex = this.Y.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.Y.IsSelectType())
                    {
                        this.Y = objectDictionary[objectIndex] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        this.Y = new IfcThermodynamicTemperatureMeasure(objectIndex);
                        this.Y.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Y = null;
                }
            }
            if ((this.Z != null) && (this.Z.IsReference()))
            {
                objectIndex = this.Z.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.Z.IsSelectType())
                    {
                        this.Z = objectDictionary[objectIndex] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        this.Z = new IfcThermodynamicTemperatureMeasure(objectIndex);
                        this.Z.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Z = null;
                }
            }
        }

        #endregion
    }
}
