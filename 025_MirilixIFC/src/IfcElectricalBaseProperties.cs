/*
 * Parses the electrical base properties, eight positional attributes that follow those of the base
 * class, and then replaces their reference placeholders with resolved objects. The static
 * generator hands the parameter list to GenerateMembersFromEntityTokens, which reads the
 * attributes in a fixed order through each type's own generator; seven of them may come back as
 * reference stubs. ResolveReferences expects the dictionary to hold parsed objects by index and
 * swaps each stub for its entry. InputPhase is a plain int and takes no part in resolution.
 */
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricalBaseProperties : IfcEnergyProperties
    {
        public IfcElectricalBaseProperties(int index = -1) : base(index) { }

        public IfcElectricalBaseProperties(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Like the six measure properties below, this may hold a stub with only a reference index
        /// until ResolveReferences runs.
        /// </summary>
        public IfcElectricCurrentEnum ElectricCurrentType { get; set; }

        public IfcElectricVoltageMeasure InputVoltage { get; set; }

        public IfcFrequencyMeasure InputFrequency { get; set; }

        public IfcElectricCurrentMeasure FullLoadCurrent { get; set; }

        public IfcElectricCurrentMeasure MinimumCircuitCurrent { get; set; }

        public IfcPowerMeasure MaximumPowerInput { get; set; }

        public IfcPowerMeasure RatedPowerInput { get; set; }

        /// <summary>
        /// A plain int read by Convert2Int; it is never a reference stub, so ResolveReferences
        /// leaves it unchanged.
        /// </summary>
        public int InputPhase { get; set; }

        /// <summary>
        /// Reads attributes in file order: the base class's attributes first, then the eight below.
        /// Each generator advances position itself, so an omitted optional attribute still moves
        /// the cursor and leaves its property null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The as casts give null if a generator returns nothing or an object of another type.
            ElectricCurrentType = IfcElectricCurrentEnum.GenerateIfcElectricCurrentEnumFromEntityTokenList(entityTokens, ref position) as IfcElectricCurrentEnum;
            InputVoltage = IfcElectricVoltageMeasure.GenerateIfcElectricVoltageMeasureFromEntityTokenList(entityTokens, ref position) as IfcElectricVoltageMeasure;
            InputFrequency = IfcFrequencyMeasure.GenerateIfcFrequencyMeasureFromEntityTokenList(entityTokens, ref position) as IfcFrequencyMeasure;
            FullLoadCurrent = IfcElectricCurrentMeasure.GenerateIfcElectricCurrentMeasureFromEntityTokenList(entityTokens, ref position) as IfcElectricCurrentMeasure;
            // FullLoadCurrent and MinimumCircuitCurrent use the same generator; only their
            // position in the list tells them apart.
            MinimumCircuitCurrent = IfcElectricCurrentMeasure.GenerateIfcElectricCurrentMeasureFromEntityTokenList(entityTokens, ref position) as IfcElectricCurrentMeasure;
            MaximumPowerInput = IfcPowerMeasure.GenerateIfcPowerMeasureFromEntityTokenList(entityTokens, ref position) as IfcPowerMeasure;
            // MaximumPowerInput precedes RatedPowerInput in the list, and both are read as power
            // measures.
            RatedPowerInput = IfcPowerMeasure.GenerateIfcPowerMeasureFromEntityTokenList(entityTokens, ref position) as IfcPowerMeasure;
            // The last attribute, read as an int by Convert2Int using the shared cursor.
            InputPhase = IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }

        public static Mirilix.IFC.Base.IFCBasicObject
            GenerateIfcElectricalBasePropertiesFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // An optional token is consumed and yields null.
            if (entityTokens[position].IsOptional()) { ++position; return null; }

            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityTokenBuffer);

            // A matching type name is consumed so the cursor moves to its parameter list.
            // Otherwise a reference yields a stub, and any other token is itself tried as the
            // list.
            if (typeName == "IFCELECTRICALBASEPROPERTIES") { ++position; }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcElectricalBaseProperties(new IFCObjectReference(referenceIndex));
                }
            }

            var subList = entityTokens[position] as IFCEntityTokenList;
            // Anything but a token list here yields null.
            if (subList == null) { return null; }

            var outputObject = new IfcElectricalBaseProperties(index);
            // The outer cursor moves past the whole list, while the attributes are read with a
            // separate cursor starting at 0.
            ++position; int subPosition = 0;
            outputObject.GenerateMembersFromEntityTokens(subList.Children, ref subPosition);
            return outputObject;
        }

        /// <summary>
        /// Each of the seven object attributes follows one pattern. A stub whose index is in the
        /// dictionary is replaced, a stub whose index is absent becomes null, and attributes that
        /// are not stubs stay as they are.
        /// </summary>
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            // Reused by every block below; each block sets it before use.
            var referenceIndex = 0;

            if (ElectricCurrentType != null && ElectricCurrentType.IsReference())
            {
                referenceIndex = ElectricCurrentType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // For a non-select type the dictionary entry is used directly through as, so
                    // an entry of another type also gives null. For a select type a new object is
                    // built from the index and resolves itself against the same dictionary.
                    if (!ElectricCurrentType.IsSelectType())
                    { ElectricCurrentType = objectDictionary[referenceIndex] as IfcElectricCurrentEnum; }
                    else
                    {
                        ElectricCurrentType = new IfcElectricCurrentEnum(referenceIndex);
                        ElectricCurrentType.ResolveReferences(objectDictionary);
                    }
                }
                else { ElectricCurrentType = null; }
            }

            // InputVoltage and every block after it repeat the pattern, with their own type in the
            // cast and constructor.
            if (InputVoltage != null && InputVoltage.IsReference())
            {
                referenceIndex = InputVoltage.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!InputVoltage.IsSelectType())
                    { InputVoltage = objectDictionary[referenceIndex] as IfcElectricVoltageMeasure; }
                    else
                    {
                        InputVoltage = new IfcElectricVoltageMeasure(referenceIndex);
                        InputVoltage.ResolveReferences(objectDictionary);
                    }
                }
                else { InputVoltage = null; }
            }

            if (InputFrequency != null && InputFrequency.IsReference())
            {
                referenceIndex = InputFrequency.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!InputFrequency.IsSelectType())
                    { InputFrequency = objectDictionary[referenceIndex] as IfcFrequencyMeasure; }
                    else
                    {
                        InputFrequency = new IfcFrequencyMeasure(referenceIndex);
                        InputFrequency.ResolveReferences(objectDictionary);
                    }
                }
                else { InputFrequency = null; }
            }

            if (FullLoadCurrent != null && FullLoadCurrent.IsReference())
            {
                referenceIndex = FullLoadCurrent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!FullLoadCurrent.IsSelectType())
                    { FullLoadCurrent = objectDictionary[referenceIndex] as IfcElectricCurrentMeasure; }
                    else
                    {
                        FullLoadCurrent = new IfcElectricCurrentMeasure(referenceIndex);
                        FullLoadCurrent.ResolveReferences(objectDictionary);
                    }
                }
                else { FullLoadCurrent = null; }
            }

            if (MinimumCircuitCurrent != null && MinimumCircuitCurrent.IsReference())
            {
                referenceIndex = MinimumCircuitCurrent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!MinimumCircuitCurrent.IsSelectType())
                    { MinimumCircuitCurrent = objectDictionary[referenceIndex] as IfcElectricCurrentMeasure; }
                    else
                    {
                        MinimumCircuitCurrent = new IfcElectricCurrentMeasure(referenceIndex);
                        MinimumCircuitCurrent.ResolveReferences(objectDictionary);
                    }
                }
                else { MinimumCircuitCurrent = null; }
            }

            // Example: a MaximumPowerInput stub with index 42 becomes the power measure stored
            // under key 42, or null if key 42 is missing.
            if (MaximumPowerInput != null && MaximumPowerInput.IsReference())
            {
                referenceIndex = MaximumPowerInput.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!MaximumPowerInput.IsSelectType())
                    { MaximumPowerInput = objectDictionary[referenceIndex] as IfcPowerMeasure; }
                    else
                    {
                        MaximumPowerInput = new IfcPowerMeasure(referenceIndex);
                        MaximumPowerInput.ResolveReferences(objectDictionary);
                    }
                }
                else { MaximumPowerInput = null; }
            }

            if (RatedPowerInput != null && RatedPowerInput.IsReference())
            {
                referenceIndex = RatedPowerInput.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RatedPowerInput.IsSelectType())
                    { RatedPowerInput = objectDictionary[referenceIndex] as IfcPowerMeasure; }
                    else
                    {
                        RatedPowerInput = new IfcPowerMeasure(referenceIndex);
                        RatedPowerInput.ResolveReferences(objectDictionary);
                    }
                }
                else { RatedPowerInput = null; }
            }
        }
    }
}
