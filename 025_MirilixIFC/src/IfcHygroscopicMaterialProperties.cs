/*
 * Reads a hygroscopic material-properties entity from a flat list of entity tokens, then swaps its
 * reference placeholders for the objects they point to.
 * GenerateIfcHygroscopicMaterialPropertiesFromEntityTokenList recognises one of three token forms.
 * For an inline entity it hands the children of the attribute list to
 * GenerateMembersFromEntityTokens, which reads the parent's attributes and then the five measures
 * in a fixed order through one shared position. ResolveReferences must run after every object has
 * been parsed and indexed, since it looks up each pending reference in the dictionary passed to
 * it.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcHygroscopicMaterialProperties : IfcMaterialProperties
    {
        #region constructors
        public IfcHygroscopicMaterialProperties(int index = -1)
            : base(index)
        { }
        
        public IfcHygroscopicMaterialProperties(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        
        #endregion

        #region Attributes
        
        #region Attribute UpperVaporResistanceFactor
        public IfcPositiveRatioMeasure UpperVaporResistanceFactor
        {
            get;
            set;
        }
        #endregion Attribute UpperVaporResistanceFactor
        
        #region Attribute LowerVaporResistanceFactor
        public IfcPositiveRatioMeasure LowerVaporResistanceFactor
        {
            get;
            set;
        }
        #endregion Attribute LowerVaporResistanceFactor
        
        #region Attribute IsothermalMoistureCapacity
        public IfcIsothermalMoistureCapacityMeasure IsothermalMoistureCapacity
        {
            get;
            set;
        }
        #endregion Attribute IsothermalMoistureCapacity
        
        #region Attribute VaporPermeability
        public IfcVaporPermeabilityMeasure VaporPermeability
        {
            get;
            set;
        }
        #endregion Attribute VaporPermeability
        
        #region Attribute MoistureDiffusivity
        public IfcMoistureDiffusivityMeasure MoistureDiffusivity
        {
            get;
            set;
        }
        #endregion Attribute MoistureDiffusivity
        
        #endregion Attributes
        
        /// <summary>
        /// Reads attributes by position. The base class consumes its own attributes first, then
        /// each measure is read where the previous read left position, so these calls must follow
        /// the order of attributes in the token list. A null list returns at once and leaves
        /// position untouched.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Parent properties
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            
            #region Read UpperVaporResistanceFactor
            // The generator returns the base type, so its result is cast back; reordering these
            // reads would assign each value to the wrong property.
            UpperVaporResistanceFactor = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read LowerVaporResistanceFactor
            LowerVaporResistanceFactor = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read IsothermalMoistureCapacity
            IsothermalMoistureCapacity = (IfcIsothermalMoistureCapacityMeasure)IfcIsothermalMoistureCapacityMeasure.GenerateIfcIsothermalMoistureCapacityMeasureFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read VaporPermeability
            VaporPermeability = (IfcVaporPermeabilityMeasure)IfcVaporPermeabilityMeasure.GenerateIfcVaporPermeabilityMeasureFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read MoistureDiffusivity
            MoistureDiffusivity = (IfcMoistureDiffusivityMeasure)IfcMoistureDiffusivityMeasure.GenerateIfcMoistureDiffusivityMeasureFromEntityTokenList(entityTokens, ref position);
            #endregion
            
        }

        /// <summary>
        /// Static factory that hides the parent's with new, so callers get this entity type only by
        /// naming this class. It reads from entityTokens at position and returns null when the list
        /// is null or already exhausted.
        /// </summary>
        public static new IFCBasicObject GenerateIfcHygroscopicMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token stands for an absent value: it is consumed and null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            IfcHygroscopicMaterialProperties element;
            // The type-name token is consumed here so that the next token, which must be the
            // attribute list, is read below.
            if (type == "IFCHYGROSCOPICMATERIALPROPERTIES")
            {
                position++;
            }
            else
            {
                // Without the type name, a non-negative reference index yields a placeholder
                // holding only the reference, which ResolveReferences replaces later. A negative
                // index falls through, and the current token itself is tried as the attribute
                // list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcHygroscopicMaterialProperties(new IFCObjectReference(referenceIndex));
                }
            }

            // A token that is not a list gives null; in the type-name case position has already
            // moved past the name.
            IFCEntityTokenList entityBufferList = entityTokens[position] as IFCEntityTokenList;
            if (entityBufferList == null)
            {
                return null;
            }

            // The outer position moves exactly one token for the whole list, while the children
            // are read with their own counter starting at 0. For a list of seven child tokens the
            // outer position still advances by one.
            element = new IfcHygroscopicMaterialProperties(index);
            position++;
            int subPosition = 0;
            element.GenerateMembersFromEntityTokens(entityBufferList.Children, ref subPosition);
            return element;
        }

        /// <summary>
        /// After the base class resolves its attributes, each measure that is still a reference
        /// placeholder is replaced. A found non-select entry is taken from the dictionary with as,
        /// so an entry of another type leaves null. A found select entry becomes a new object built
        /// with the reference index, which then resolves itself. A missing key sets the property to
        /// null, and values read inline stay as they are.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Parent properties
            base.ResolveReferences(objectDictionary);

            // Scratch holder for the reference index, reused by every block below.
            int index = 0;
            #region Resolving UpperVaporResistanceFactor
            if (UpperVaporResistanceFactor != null && UpperVaporResistanceFactor.IsReference())
            {
                index = UpperVaporResistanceFactor.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!UpperVaporResistanceFactor.IsSelectType())
                    {
                        UpperVaporResistanceFactor = objectDictionary[index] as IfcPositiveRatioMeasure;
                    }
                    else
                    {
                        UpperVaporResistanceFactor = new IfcPositiveRatioMeasure(index);
                        UpperVaporResistanceFactor.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unresolved reference is dropped rather than kept as a placeholder.
                    UpperVaporResistanceFactor = null;
                }
            }
            #endregion
            
            #region Resolving LowerVaporResistanceFactor
            // Same three-way resolution as for UpperVaporResistanceFactor.
            if (LowerVaporResistanceFactor != null && LowerVaporResistanceFactor.IsReference())
            {
                index = LowerVaporResistanceFactor.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LowerVaporResistanceFactor.IsSelectType())
                    {
                        LowerVaporResistanceFactor = objectDictionary[index] as IfcPositiveRatioMeasure;
                    }
                    else
                    {
                        LowerVaporResistanceFactor = new IfcPositiveRatioMeasure(index);
                        LowerVaporResistanceFactor.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LowerVaporResistanceFactor = null;
                }
            }
            #endregion
            
            #region Resolving IsothermalMoistureCapacity
            // Each block stands alone, so a missing reference in one measure leaves the other
            // measures unaffected.
            if (IsothermalMoistureCapacity != null && IsothermalMoistureCapacity.IsReference())
            {
                index = IsothermalMoistureCapacity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!IsothermalMoistureCapacity.IsSelectType())
                    {
                        IsothermalMoistureCapacity = objectDictionary[index] as IfcIsothermalMoistureCapacityMeasure;
                    }
                    else
                    {
                        IsothermalMoistureCapacity = new IfcIsothermalMoistureCapacityMeasure(index);
                        IsothermalMoistureCapacity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    IsothermalMoistureCapacity = null;
                }
            }
            #endregion
            
            #region Resolving VaporPermeability
            if (VaporPermeability != null && VaporPermeability.IsReference())
            {
                index = VaporPermeability.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!VaporPermeability.IsSelectType())
                    {
                        VaporPermeability = objectDictionary[index] as IfcVaporPermeabilityMeasure;
                    }
                    else
                    {
                        VaporPermeability = new IfcVaporPermeabilityMeasure(index);
                        VaporPermeability.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    VaporPermeability = null;
                }
            }
            #endregion
            
            #region Resolving MoistureDiffusivity
            if (MoistureDiffusivity != null && MoistureDiffusivity.IsReference())
            {
                index = MoistureDiffusivity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!MoistureDiffusivity.IsSelectType())
                    {
                        MoistureDiffusivity = objectDictionary[index] as IfcMoistureDiffusivityMeasure;
                    }
                    else
                    {
                        MoistureDiffusivity = new IfcMoistureDiffusivityMeasure(index);
                        MoistureDiffusivity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    MoistureDiffusivity = null;
                }
            }
            #endregion
            
        }
    }
}
