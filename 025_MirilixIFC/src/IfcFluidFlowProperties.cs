/*
 * Parses a fluid-flow property set from tokenized entity data and later swaps reference
 * placeholders for the objects they point to. The static generator reads the token at the caller's
 * position. That token may be an omitted value, a reference number, or the type name followed by a
 * nested token list. For the nested list, the children are handed to the member reader with a
 * fresh counter. The member reader first lets the base class consume its own attributes, then
 * reads fifteen attributes in a fixed order. ResolveReferences has to run after every object is in
 * the dictionary keyed by reference number, because it looks up each placeholder there.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// IfcFluidFlowProperties defines a package of fluid flow characteristics for systems design and analysis. It is typically associated with occurrences such as IfcPipeSegment and IfcDuctSegment.
    /// 
    /// HISTORY: New entity in IFC2x2
    /// 
    /// Note on remodification (change in geometry) in IFC2x3:
    /// IfcTimeSeriesValue list in attributes FlowConditionTimeSeries, VelocityTimeSeries and FlowrateTimeSeries need to have same number and pairwise set of instance values, as of not following global rule bs3.
    /// </summary>
    public class IfcFluidFlowProperties : IfcPropertySetDefinition
    { 
		/// <summary>
		/// The empty constructor.
		/// </summary>
        public IfcFluidFlowProperties(int index = -1) : base(index) { }
        
        /// <summary>
        /// The constructor with model object reference.
        /// </summary>
        public IfcFluidFlowProperties(IFCObjectReference objectReference) : base(objectReference) { }
		
		/// <summary>
		/// Each of these holds one of three things: null when its attribute was omitted or could
		/// not be resolved, a placeholder carrying only a reference number between parsing and
		/// ResolveReferences, or a value read in full. Their declaration order mirrors the read
		/// order in GenerateMembersFromEntityTokens, and that read order is the one that matters.
		/// </summary>
		public IfcPropertySourceEnum PropertySource { get; set; }
        public IfcTimeSeries FlowConditionTimeSeries { get; set; }
        public IfcTimeSeries VelocityTimeSeries { get; set; }
        public IfcTimeSeries FlowrateTimeSeries { get; set; }
        public IfcMaterial Fluid { get; set; }
        public IfcTimeSeries PressureTimeSeries { get; set; }
        public IfcLabel UserDefinedPropertySource { get; set; }
        public IfcThermodynamicTemperatureMeasure TemperatureSingleValue { get; set; }
        public IfcThermodynamicTemperatureMeasure WetBulbTemperatureSingleValue { get; set; }
        public IfcTimeSeries WetBulbTemperatureTimeSeries { get; set; }
        public IfcTimeSeries TemperatureTimeSeries { get; set; }
        public IfcDerivedMeasureValue FlowrateSingleValue { get; set; }
        public IfcPositiveRatioMeasure FlowConditionSingleValue { get; set; }
        public IfcLinearVelocityMeasure VelocitySingleValue { get; set; }
        public IfcPressureMeasure PressureSingleValue { get; set; }
		
		/// <summary>
        /// This method generates the members of the object from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Do not go on if the entity token list is null
            if (entityTokens == null)
            {
                // Returning here also skips the base reader, so inherited attributes stay unset
                // and position is left unchanged.
                return;
            }

            // Invoke the base method.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Generate members.
			this.PropertySource = (IfcPropertySourceEnum)IfcPropertySourceEnum.GenerateIfcPropertySourceEnumFromEntityTokenList(entityTokens, ref position);
			// Each generator reads at position and advances it past what it consumed, so these
			// calls must keep this order; swapping two lines would put one attribute's token into
			// another property. An omitted attribute still consumes its token and leaves its
			// property null, so the attributes after it stay aligned.
			this.FlowConditionTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position) as IfcTimeSeries;
			this.VelocityTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position) as IfcTimeSeries;
			this.FlowrateTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position) as IfcTimeSeries;
			this.Fluid = IfcMaterial.GenerateIfcMaterialFromEntityTokenList(entityTokens, ref position) as IfcMaterial;
			this.PressureTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position) as IfcTimeSeries;
			// The enum, label and measure results use explicit casts, which throw
			// InvalidCastException if a generator returns another IFCBasicObject subtype. The as
			// casts on the time series and material lines turn such a result into null instead. A
			// null result passes through either kind of cast.
			this.UserDefinedPropertySource = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			this.TemperatureSingleValue = IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position) as IfcThermodynamicTemperatureMeasure;
			this.WetBulbTemperatureSingleValue = IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position) as IfcThermodynamicTemperatureMeasure;
			this.WetBulbTemperatureTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position) as IfcTimeSeries;
			this.TemperatureTimeSeries = IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position) as IfcTimeSeries;
			this.FlowrateSingleValue = (IfcDerivedMeasureValue)IfcDerivedMeasureValue.GenerateIfcDerivedMeasureValueFromEntityTokenList(entityTokens, ref position);
			this.FlowConditionSingleValue = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.VelocitySingleValue = (IfcLinearVelocityMeasure)IfcLinearVelocityMeasure.GenerateIfcLinearVelocityMeasureFromEntityTokenList(entityTokens, ref position);
			// After this read, position points past PressureSingleValue. When called from the
			// static generator it is a local counter over the nested list's children, so the
			// caller's own position is not moved by these reads.
			this.PressureSingleValue = (IfcPressureMeasure)IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// This method generates an object data from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        /// <param name="index">The index of the object data that to be generated.</param>
        /// <returns>A new object generated.</returns>
		public static IFCBasicObject GenerateIfcFluidFlowPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			// Running off the end returns null and leaves position where it was.
			if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // A token marked optional stands for an omitted attribute. It is consumed so the next
            // attribute stays aligned, and null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The current token is taken as one of three things: a type name that introduces an
            // inline entity, a reference to an entity stored elsewhere, or, when neither applies,
            // the nested attribute list itself.
            var entityToken = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityToken);
			if (typeName == "IFCFLUIDFLOWPROPERTIES")
            {
                // After the type name, position points at the token that should hold this entity's
                // attribute list.
                position++;
            }
            else
            {
                // Get the reference number.
                var referenceNumber = IFCDataTransformation.GetReferenceIndex(entityToken);
                // A non-negative reference number means the entity is defined elsewhere. The
                // returned object holds only the reference and is swapped for the real one in
                // ResolveReferences. Example: a reference token at position 5 yields a placeholder
                // and leaves position at 6. The index argument is not carried by this placeholder.
                if (referenceNumber >= 0)
                {
                    position++;
                    return new IfcFluidFlowProperties(new IFCObjectReference(referenceNumber));
                }
            }

            // Get the complex entity token list.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // If the expected token is not a list, null is returned. On the type-name path,
            // position has already moved one step past the name but not past this token.
            if (entityTokenList == null)
            {
                return null;
            }

            // Create the base object.
			var basicObj = new IfcFluidFlowProperties(index);

            // Go to the next position.
            position++;

            // Fill the inner member.
            var nums = 0;
            // The children are read with their own counter starting at 0, so the whole nested list
            // costs the caller exactly one token. Example: with the type name at position 2 and
            // its list at 3, the caller gets the object back with position at 4, however many
            // attributes the list held.
            basicObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nums);
            return basicObj;
        }
		
		/// <summary>
        /// This method resolves the references for the members.
        /// </summary>
        /// <param name="objectDictionary">The models containing all objects with reference number as the key.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // The dictionary must not be null.
            if (objectDictionary == null)
            {
                // With no dictionary there is nothing to look up, so even inherited members stay
                // unresolved.
                return;
            }

            // Invode the base method.
            base.ResolveReferences(objectDictionary);

            // Resolve the references for each field.
            int refNum = 0;
            // Every member below follows the same steps and reuses refNum. Members that are null
            // or not references are left alone. A placeholder whose number is in the dictionary is
            // replaced. A placeholder whose number is missing is set to null, so a dangling
            // reference disappears instead of staying as a placeholder.
            if (this.PropertySource != null && this.PropertySource.IsReference())
            {
                refNum = this.PropertySource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    // For a non-select member the dictionary entry is taken through an as cast, so
                    // an entry of another type leaves the member null. The taken object's own
                    // references are not resolved here; that happens only when ResolveReferences
                    // is called on that object.
                    if (!this.PropertySource.IsSelectType())
                    {                                                
                        this.PropertySource = objectDictionary[refNum] as IfcPropertySourceEnum;
                    }
                    else
                    {
                        // For a select member, a new instance is built with the reference number
                        // passed as its index, and it then resolves its own members against the
                        // same dictionary.
                        this.PropertySource = new IfcPropertySourceEnum(refNum);
                        this.PropertySource.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Example: a PropertySource placeholder pointing at number 42, with no key 42
                    // in the dictionary, ends up null after this call.
                    this.PropertySource = null;
                } 
            }
            if (this.FlowConditionTimeSeries != null && this.FlowConditionTimeSeries.IsReference())
            {
                refNum = this.FlowConditionTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.FlowConditionTimeSeries.IsSelectType())
                    {                                                
                        this.FlowConditionTimeSeries = objectDictionary[refNum] as IfcTimeSeries;
                    }
                    else
                    {
                        this.FlowConditionTimeSeries = new IfcTimeSeries(refNum);
                        this.FlowConditionTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.FlowConditionTimeSeries = null;
                } 
            }
            if (this.VelocityTimeSeries != null && this.VelocityTimeSeries.IsReference())
            {
                refNum = this.VelocityTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.VelocityTimeSeries.IsSelectType())
                    {                                                
                        this.VelocityTimeSeries = objectDictionary[refNum] as IfcTimeSeries;
                    }
                    else
                    {
                        this.VelocityTimeSeries = new IfcTimeSeries(refNum);
                        this.VelocityTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.VelocityTimeSeries = null;
                } 
            }
            if (this.FlowrateTimeSeries != null && this.FlowrateTimeSeries.IsReference())
            {
                refNum = this.FlowrateTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.FlowrateTimeSeries.IsSelectType())
                    {                                                
                        this.FlowrateTimeSeries = objectDictionary[refNum] as IfcTimeSeries;
                    }
                    else
                    {
                        this.FlowrateTimeSeries = new IfcTimeSeries(refNum);
                        this.FlowrateTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.FlowrateTimeSeries = null;
                } 
            }
            // Fluid is resolved like the time series members, but the entry is cast to
            // IfcMaterial, so a reference to any other kind of entity clears it.
            if (this.Fluid != null && this.Fluid.IsReference())
            {
                refNum = this.Fluid.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.Fluid.IsSelectType())
                    {                                                
                        this.Fluid = objectDictionary[refNum] as IfcMaterial;
                    }
                    else
                    {
                        this.Fluid = new IfcMaterial(refNum);
                        this.Fluid.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Fluid = null;
                } 
            }
            if (this.PressureTimeSeries != null && this.PressureTimeSeries.IsReference())
            {
                refNum = this.PressureTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.PressureTimeSeries.IsSelectType())
                    {                                                
                        this.PressureTimeSeries = objectDictionary[refNum] as IfcTimeSeries;
                    }
                    else
                    {
                        this.PressureTimeSeries = new IfcTimeSeries(refNum);
                        this.PressureTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.PressureTimeSeries = null;
                } 
            }
            // UserDefinedPropertySource goes through the same check, so if its generator returned
            // a reference placeholder, it is replaced here like the entity-valued members.
            if (this.UserDefinedPropertySource != null && this.UserDefinedPropertySource.IsReference())
            {
                refNum = this.UserDefinedPropertySource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.UserDefinedPropertySource.IsSelectType())
                    {                                                
                        this.UserDefinedPropertySource = objectDictionary[refNum] as IfcLabel;
                    }
                    else
                    {
                        this.UserDefinedPropertySource = new IfcLabel(refNum);
                        this.UserDefinedPropertySource.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.UserDefinedPropertySource = null;
                } 
            }
            if (this.TemperatureSingleValue != null && this.TemperatureSingleValue.IsReference())
            {
                refNum = this.TemperatureSingleValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.TemperatureSingleValue.IsSelectType())
                    {                                                
                        // Both temperature single values share a type, so either one resolves to
                        // whatever thermodynamic temperature measure entry its number names.
                        this.TemperatureSingleValue = objectDictionary[refNum] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        this.TemperatureSingleValue = new IfcThermodynamicTemperatureMeasure(refNum);
                        this.TemperatureSingleValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.TemperatureSingleValue = null;
                } 
            }
            if (this.WetBulbTemperatureSingleValue != null && this.WetBulbTemperatureSingleValue.IsReference())
            {
                refNum = this.WetBulbTemperatureSingleValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.WetBulbTemperatureSingleValue.IsSelectType())
                    {                                                
                        this.WetBulbTemperatureSingleValue = objectDictionary[refNum] as IfcThermodynamicTemperatureMeasure;
                    }
                    else
                    {
                        this.WetBulbTemperatureSingleValue = new IfcThermodynamicTemperatureMeasure(refNum);
                        this.WetBulbTemperatureSingleValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.WetBulbTemperatureSingleValue = null;
                } 
            }
            if (this.WetBulbTemperatureTimeSeries != null && this.WetBulbTemperatureTimeSeries.IsReference())
            {
                refNum = this.WetBulbTemperatureTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.WetBulbTemperatureTimeSeries.IsSelectType())
                    {                                                
                        this.WetBulbTemperatureTimeSeries = objectDictionary[refNum] as IfcTimeSeries;
                    }
                    else
                    {
                        this.WetBulbTemperatureTimeSeries = new IfcTimeSeries(refNum);
                        this.WetBulbTemperatureTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.WetBulbTemperatureTimeSeries = null;
                } 
            }
            if (this.TemperatureTimeSeries != null && this.TemperatureTimeSeries.IsReference())
            {
                refNum = this.TemperatureTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.TemperatureTimeSeries.IsSelectType())
                    {                                                
                        this.TemperatureTimeSeries = objectDictionary[refNum] as IfcTimeSeries;
                    }
                    else
                    {
                        this.TemperatureTimeSeries = new IfcTimeSeries(refNum);
                        this.TemperatureTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.TemperatureTimeSeries = null;
                } 
            }
            // FlowrateSingleValue is resolved against IfcDerivedMeasureValue. When its select
            // branch runs, the new instance resolves its own nested members before this method
            // moves on.
            if (this.FlowrateSingleValue != null && this.FlowrateSingleValue.IsReference())
            {
                refNum = this.FlowrateSingleValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.FlowrateSingleValue.IsSelectType())
                    {                                                
                        this.FlowrateSingleValue = objectDictionary[refNum] as IfcDerivedMeasureValue;
                    }
                    else
                    {
                        this.FlowrateSingleValue = new IfcDerivedMeasureValue(refNum);
                        this.FlowrateSingleValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.FlowrateSingleValue = null;
                } 
            }
            if (this.FlowConditionSingleValue != null && this.FlowConditionSingleValue.IsReference())
            {
                refNum = this.FlowConditionSingleValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.FlowConditionSingleValue.IsSelectType())
                    {                                                
                        this.FlowConditionSingleValue = objectDictionary[refNum] as IfcPositiveRatioMeasure;
                    }
                    else
                    {
                        this.FlowConditionSingleValue = new IfcPositiveRatioMeasure(refNum);
                        this.FlowConditionSingleValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.FlowConditionSingleValue = null;
                } 
            }
            if (this.VelocitySingleValue != null && this.VelocitySingleValue.IsReference())
            {
                refNum = this.VelocitySingleValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.VelocitySingleValue.IsSelectType())
                    {                                                
                        this.VelocitySingleValue = objectDictionary[refNum] as IfcLinearVelocityMeasure;
                    }
                    else
                    {
                        this.VelocitySingleValue = new IfcLinearVelocityMeasure(refNum);
                        this.VelocitySingleValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.VelocitySingleValue = null;
                } 
            }
            // Once this last block finishes, each member is null, a value that was never a
            // reference, a dictionary entry, or a newly built select instance.
            if (this.PressureSingleValue != null && this.PressureSingleValue.IsReference())
            {
                refNum = this.PressureSingleValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.PressureSingleValue.IsSelectType())
                    {                                                
                        this.PressureSingleValue = objectDictionary[refNum] as IfcPressureMeasure;
                    }
                    else
                    {
                        this.PressureSingleValue = new IfcPressureMeasure(refNum);
                        this.PressureSingleValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.PressureSingleValue = null;
                } 
            }
		}
    }
}
