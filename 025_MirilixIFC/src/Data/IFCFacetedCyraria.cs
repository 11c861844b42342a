using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// A faceted B-rep; its only parsed attribute is the outer closed shell.
    /// </summary>
    public class IFCFacetedCyraria : IFCManifoldSolidCyraria
    {
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCFacetedCyraria(int index = -1) : base(index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCFacetedCyraria(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion

        #region Functions

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            // nothing to resolve in this object extension
        }

        /// <summary>
        /// Reads only the first attribute, the shell reference; the object is returned even when
        /// that token is not a reference, with Outer left unset.
        /// </summary>
        public static IFCBasicObject GenerateFacetedCyrariaFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return null;
            }

            // Children is indexed without checking its count, so an empty attribute list would
            // throw.
            IFCEntityToken entityToken = entityTokens.Children[0];
            if (entityToken == null)
            {
                return null;
            }

            IFCFacetedCyraria prototypeObject = new IFCFacetedCyraria(index);
            int refIndex = IFCUtil.GetReferenceIndex(entityToken.EntityTokenBuffer);
            if (refIndex != -1)
            {
                // The outer shell is a placeholder reference, resolved by the base class
                // ResolveReferences.
                prototypeObject.Outer = new IFCClosedShell(new IFCObjectReference(refIndex));
            }

            return prototypeObject;
        }
        #endregion
    }
}
