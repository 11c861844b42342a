/*
 * Holds the outer closed shell of a solid model. After the base resolving has run, it replaces a
 * reference-only Outer with the IFCClosedShell stored under that index in the object dictionary.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCManifoldSolidCyraria
    /// </summary>
    public class IFCManifoldSolidCyraria : IFCSolidModel
    {
        #region Members

        protected IFCClosedShell m_oOuter;
        #endregion

        #region Properties

        public IFCClosedShell Outer
        {
            get { return m_oOuter; }
            set { m_oOuter = value; }
        }
        #endregion

        #region Interface

        public IFCManifoldSolidCyraria(int index = -1)
            : base(index)
        {
        }

        public IFCManifoldSolidCyraria(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            // Resolve the pointer to the outer closed shell
            if (objectDictionary == null || Outer == null)
                return;

            // An Outer that is already a concrete shell is left as it is.
            if (!Outer.IsReference())
                return;

            // Get the reference index
            int objectIndex = Outer.ObjectReference.ReferenceIndex;
            // A missing index, or an entry that is not an IFCClosedShell, sets Outer to null
            // instead of keeping the reference-only object, so callers must expect null after
            // resolving.
            IFCClosedShell closedShell = null;
            if (objectDictionary.ContainsKey(objectIndex))
                closedShell = objectDictionary[objectIndex] as IFCClosedShell;

            Outer = closedShell;
        }
        #endregion
    }
}
