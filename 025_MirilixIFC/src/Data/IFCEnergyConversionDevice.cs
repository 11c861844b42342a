using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An energy conversion device is a physical device at which the conversion into a flowing medium, like BOILER,
    /// CHILLER, HEAT_EXCHANGE, HUMIDIFIER. The energy conversion takes place happens either with electricity, natural
    /// gas, oil, or similar. An energy conversion device can also be a drive motor or generator, which is a type
    /// of electrical distribution flow element.
    /// </summary>
    public class IFCEnergyConversionDevice : IFCDistributionFlowElement
    {
        #region Protected

        #endregion
        #region Properties

        #endregion
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCEnergyConversionDevice(int index = -1) : base (index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCEnergyConversionDevice(IFCObjectReference objectReferences):base(objectReferences)
        {

        }
        #endregion

        #region Functions

        /// <summary>
        /// This method fills in all the class members based on the input STP file line
        /// </summary>
        /// <param name="entityTokens"> This parameter is the STP file line.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            // Adds no attributes of its own; everything comes from the base classes.
            base.GenerateMembersFromEntityTokens(entityTokens);
        }
        /// <summary>
        /// Has no references of its own; only the base class references are resolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        /// <summary>
        /// Accepts exactly two top-level tokens with a child list in the second, and returns null
        /// otherwise.
        /// </summary>
        public static IFCBasicObject GenerateEnergyConversionDeviceFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Returns null, not an IFCUnknownObject, on a malformed record.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }
            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null || entityTokens.Children == null) { return null; }

            IFCEnergyConversionDevice elementObject = new IFCEnergyConversionDevice(index);
            elementObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return elementObject;
        }
        #endregion
    }
}
