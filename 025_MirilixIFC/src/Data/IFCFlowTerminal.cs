using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// Flow terminals are physical elements that transport medium, like air, water, fuel, waste, that are consumed or provided at a specific location within a distribution system.
    ///Flow terminals are the primary purpose, and thus output of a distribution system.
    /// </summary>
    public class IFCFlowTerminal : IFCDistributionFlowElement
    {
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCFlowTerminal(int index = -1) : base (index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCFlowTerminal(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns null for a malformed record; the attributes are filled by the inherited member
        /// parser.
        /// </summary>
        public static IFCBasicObject GenerateFlowTerminalFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null || entityTokens.Children == null) { return null; }

            // Has no attributes of its own, so only the base class members are filled.
            IFCFlowTerminal elementObject = new IFCFlowTerminal(index);
            elementObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return elementObject;
        }
        #endregion
    }
}
