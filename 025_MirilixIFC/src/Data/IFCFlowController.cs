using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// Flow controllers are physical elements that allow to adjust the medium flowing within distribution systems.
    /// They typically serve safety functions or the manual or automatic control of a flow (damper, valves).
    /// Because they actively modify the flow, they do not classify as a medium flow terminal. They can provide
    /// hard and soft connection points to other elements of the same system.
    /// </summary>
    public class IFCFlowController : IFCDistributionFlowElement
    {
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCFlowController(int index = -1) : base (index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCFlowController(IFCObjectReference objectReference):base(objectReference)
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
            // Adds no attributes; parsing is done by IFCDistributionFlowElement and its bases.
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
        /// Expects exactly two top-level tokens with a child list in the second; otherwise it
        /// returns null.
        /// </summary>
        public static IFCBasicObject GenerateFlowControllerFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null || entityTokens.Children == null) { return null; }

            // Subclasses such as IFCElectricDistributionPoint use their own factory, because this
            // one always creates the base type.
            IFCFlowController elementObject = new IFCFlowController(index);
            elementObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return elementObject;
        }
        #endregion
    }
}
